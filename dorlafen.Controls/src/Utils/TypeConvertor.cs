/*
 * Turns names of the form "typecode" plus a number into icon names from a native library, and an
 * IconsKeeper subclass applies that step before its normal lookup.
 */
using System;
using System.Runtime.InteropServices;
using dorlafen.Framework;

namespace dorlafen.Controls.Utils
{
	public class MagicConvertor : ITypeConvertor
	{
		[DllImport("RPCNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetMagicIconByType")]
		private static extern IntPtr GetMagicIconByType(int code);

		#region Implementation Unit ITypeConvertor
		public bool IsSupport(string str)
		{
			return str.StartsWith("typecode");
		}

		public string Convert(string str)
		{
			// Drops the eight characters of "typecode": "typecode12" parses 12; text that is not a
			// number throws.
			int type	= Int32.Parse( str.Substring(8) );
			IntPtr ptr  = GetMagicIconByType( type );

			// A null pointer from the native call becomes an empty string.
			if (ptr == IntPtr.Zero)
				return "";

			return Marshal.PtrToStringAnsi(ptr);
		}
		#endregion
	}

	public class MagicIconsKeeper : IconsKeeper
	{
		private ITypeConvertor _convertor;
		public MagicIconsKeeper(System.Reflection.Assembly assembly, string pathIcons, string pathImages, ITypeConvertor convertor)
			: base(assembly, pathIcons, pathImages)
		{
			_convertor = convertor;
		}

		public override int GetIndex(string name)
		{
			if(_convertor.IsSupport(name))
			{
				String strValue = _convertor.Convert(name);
				// An empty result from the convertor falls back to the icon named "unknown".
				if (strValue == "")
				{
					return base.GetIndex("unknown");
				}
				else
				{
					return base.GetIndex(strValue);
				}

			}
			else
			{
				return base.GetIndex(name);
			}
		}
	}
}
