/*
 * Wraps a BoolHandler so that anything it throws goes to Common.ControlManager.ErrorObserver, with
 * the stored parent as sender, instead of reaching the caller.
 */
using System;
using dorlafen.Framework;
using dorlafen.Controls.Forms;

namespace dorlafen.Controls.Utils
{
	public class SafeBoolHandler
	{
		event BoolHandler _do;
		object _parent;
		BoolHandler _del;

		public SafeBoolHandler( object parent, BoolHandler del)
		{
			_parent = parent;
			_del    = del;
			_do += new BoolHandler(this.Do);
		}

		public SafeBoolHandler( BoolHandler del ) : this( null, del){	}

		public void Do( bool fValue)
		{
			try
			{
				_del( fValue );
			}
			catch( Exception e )
			{
				Common.ControlManager.ErrorObserver.OnError(_parent, e);
			}
		}
		public static implicit operator BoolHandler(SafeBoolHandler obj)
		{
			// Gives the private event's delegate, which calls Do and so the wrapped handler.
			return obj._do;
		}
	}	
}
