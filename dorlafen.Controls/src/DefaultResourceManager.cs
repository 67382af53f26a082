/*
 * Gathers icon lookup, localized header and message strings, and error display behind one object
 * that acts as resource manager, language manager and error observer. The constructor builds an
 * IconsKeeper and two LanguageManager instances from the same assembly, then hands itself to
 * Common.ControlManager so other controls can reach all three services. Errors are shown as
 * message boxes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using dorlafen.Framework;
using dorlafen.Controls.Utils;

namespace dorlafen.Controls
{
	public class DefaultResourceManager : IResourceManager, ILanguageManager, IErrorObserver
	{
		#region IResourceManager Members

		private IconsKeeper _iconsKeeper;
		public IIconsKeeper IconsKeeper
		{
			get { return _iconsKeeper; }
		}

		public IErrorObserver ErrorObserver
		{
			get { return this; }
		}

		#endregion

		#region  IErrorObserver Members

		public void OnError(Exception ex)
		{
			OnError( null, ex );
		}

		public void OnError(object sender, Exception e)
		{
			// If the sender is a window, the message box is owned by it and stays in front of it;
			// otherwise the box has no owner.
			IWin32Window form = sender as IWin32Window;
			if( form == null )
				MessageBox.Show( e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
			else 
				MessageBox.Show( form, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		#endregion

		#region ILanguageManager Members
		public ILanguageManager LanguageManager
		{
			get { return this; }
		}

		private Utils.LanguageManager _headerResource;
		public string GetHeader(string text)
		{
			// Keys with no resource entry come back unchanged, as LanguageManager.Convert falls
			// back to its input.
			return _headerResource.Convert(text);
		}

		private Utils.LanguageManager _messageResource;
		public string GetMessage(string text)
		{
			return _messageResource.Convert(text);
		}
		#endregion

		public DefaultResourceManager( Assembly assembly, string icons, string images, string headers, string messages, string resourcePrefics )
		{
			_iconsKeeper = new Utils.IconsKeeper( assembly, icons, images, resourcePrefics );
			_headerResource  = new Utils.LanguageManager( assembly, headers );
			_messageResource = new Utils.LanguageManager( assembly, messages );

			// This runs only after all three helpers exist, so nothing reached through
			// Common.ControlManager sees a half-built object.
			Common.ControlManager.SetControlManager( this );
		}
	}
}
