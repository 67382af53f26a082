/*
 * Looks up localized strings by key, ignoring case, in a named resource set of an assembly; a key
 * with no entry is returned unchanged.
 */
using System;
using System.Reflection;
using System.Resources;

namespace dorlafen.Controls.Utils
{
	public class LanguageManager
	{
		private ResourceManager _resources;

	    public string Convert( string text )
	    {
			string conv = _resources.GetString(text);
			if(conv != null)
				return conv;

			return text;
	    }
		
		public LanguageManager(Assembly assembly, string filename)
		{
			_resources = new ResourceManager(filename,  assembly);
			_resources.IgnoreCase = true;
		}
	}
}
