/*
 * Loads .ico resources from an assembly by name into a 16x16 and a 32x32 ImageList with 32-bit
 * colour, and remembers each name's index in a Hashtable. Icons are added to both lists together,
 * so one index refers to the same icon in each list. It also loads icons and other images from
 * resources as Image objects.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using dorlafen.Framework;

namespace dorlafen.Controls.Utils
{
	public class IconsKeeper : IIconsKeeper
	{
		private string _pathImages;
		private string _pathIcons;
		private string _resourcePrefics;
		ImageList _imageList = new ImageList();
		ImageList _largeIconsList = new ImageList();
		/// <summary>
		/// Maps an icon name to its index in both image lists; only successful loads are stored.
		/// </summary>
		Hashtable _iconkeys = new Hashtable();
		private Assembly _assembly;

		public IconsKeeper( Assembly assembly, string pathIcons, string pathImages, string resourcePrefics )
		{
			_assembly = assembly;
			_pathImages = pathImages;
			_pathIcons = pathIcons;
			_resourcePrefics = resourcePrefics;
			_imageList.ColorDepth = ColorDepth.Depth32Bit;
			_largeIconsList.ColorDepth = ColorDepth.Depth32Bit;
			_largeIconsList.ImageSize = new Size( 32, 32 );
		}
		
		public IconsKeeper(Assembly assembly, string pathIcons, string pathImages) : 
			this(assembly, pathIcons, pathImages, ""){}

		/// <summary>
		/// Locks are taken in the order _iconkeys, _imageList, _largeIconsList; new code taking
		/// them should use the same order.
		/// </summary>
		public virtual int GetIndex(string name)
		{
			lock( _iconkeys )
			{
				// A failed load is not cached, so each call for a missing icon loads again and
				// returns -1.
				// The lists keep their own copies, so the loaded icons are released after the add.
				if ( !_iconkeys.ContainsKey( name ) )
					using ( Icon icon = LoadIcon( name ), licon = LoadLargeIcon( name ) )
						return AddIcon(name, icon, licon);

				// Cached names skip loading; the boxed int is the index given at add time.
				return (int)_iconkeys[name];					
			}
		}

		#region Inner logic
		private int AddIcon(string key, Icon icon, Icon licon)
		{
			// Either size failing to load (including an empty name) gives -1 and nothing is added,
			// keeping the two lists in step.
			if ( icon == null )
				return -1;
			if ( licon == null )
				return -1;

			lock( _imageList )
			{
				lock( _largeIconsList )
				{
					_imageList.Images.Add(icon);
					_largeIconsList.Images.Add(licon);
					// Each call adds one image to each list, so the index counted in the small
					// list also holds for the large one; the third icon added gets 2 in both.
					int index  = _imageList.Images.Count - 1;
					_iconkeys.Add(key, index);
					return index;
				}
			}
		}

		private Icon LoadLargeIcon(string name)
		{
			if ( name == "" )
				return null;

			try
			{
				// The resource name is _pathIcons + name + ".ico"; with _pathIcons "App.Icons."
				// and name "save" it reads "App.Icons.save.ico". Any load failure yields null.
				return new Icon( _assembly.GetManifestResourceStream( _pathIcons + name + ".ico" ), 32, 32);
			}
			catch( Exception )
			{
			}

			return null;
		}

		private Icon LoadIcon(string name)
		{
			if ( name == "" )
				return null;

			try
			{
				return new Icon( _assembly.GetManifestResourceStream( _pathIcons + name + ".ico" ), 16, 16);
			}
			catch( Exception )
			{
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Registers the name in the image lists, then returns a separately loaded 16x16 icon for
		/// the caller, or null if it cannot be loaded.
		/// </summary>
		public Icon GetIcon( string name)
		{
			GetIndex( name );
			return LoadIcon( name );
		}

		public Image GetIconLikeImage( string name)
		{
			if ( name == "" )
				return null;

			// There is no catch here, so a failed load raises to the caller instead of returning
			// null.
			return Image.FromStream( _assembly.GetManifestResourceStream( _pathIcons + name + ".ico" ) );
		}

		public Image GetImage(string name)
		{
			if ( name == "" )
				return null;

			// No extension is appended, so name must include it.
			return Image.FromStream( _assembly.GetManifestResourceStream( _pathImages + name  ) );
		}

		public Image GetImageEx(string name)
		{
			if ( string.IsNullOrEmpty( name ) )
				return null;

			// Prepends the prefix, e.g. prefix "dark_" and name "logo.png" ask GetImage for
			// "dark_logo.png"; null or empty names give null.
			return GetImage( _resourcePrefics + name );
		}

		public ImageList ImageList
		{
			get { return _imageList; }
		}
		public ImageList LargeImageList
		{
			get { return _largeIconsList; }
		}

	}
}
