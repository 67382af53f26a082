using System;
using System.Drawing;
using System.Windows.Forms;

namespace dorlafen.Controls
{
	/// <summary>Icons looked up by name among the embedded resources.</summary>
	public interface IIconsKeeper
	{
		Icon GetIcon(string name);
		int GetIndex(string name);
		Image GetImage(string name);
		ImageList ImageList { get; }
	}

	public interface IErrorObserver
	{
		void OnError(Exception ex);
		void OnError(object sender, Exception e);
	}

	/// <summary>Header (control text) and message strings by key; an unknown key gives the key back.</summary>
	public interface ILanguageManager
	{
		string GetHeader(string text);
		string GetMessage(string text);
	}

	public interface IResourceManager
	{
		IIconsKeeper IconsKeeper { get; }
		IErrorObserver ErrorObserver { get; }
		ILanguageManager LanguageManager { get; }
	}

	public interface ITypeConvertor
	{
		bool IsSupport(string str);
		string Convert(string str);
	}
}

namespace dorlafen.Controls.Common
{
	/// <summary>
	/// The resource manager of the program, set once by DefaultResourceManager.
	/// </summary>
	public static class ControlManager
	{
		private static IResourceManager _manager;

		public static void SetControlManager(IResourceManager manager)
		{
			_manager = manager;
		}

		public static IIconsKeeper IconsKeeper
		{
			get { return _manager.IconsKeeper; }
		}

		public static IErrorObserver ErrorObserver
		{
			get { return _manager.ErrorObserver; }
		}

		public static ILanguageManager LanguageManager
		{
			get { return _manager.LanguageManager; }
		}
	}
}
