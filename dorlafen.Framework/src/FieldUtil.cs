using System;
using System.Text;

namespace dorlafen.Framework
{
	public class FieldUtil
	{
		/// <summary>
		/// Two hex digits and one space per byte, the form HexViewControl reads: 41 00 gives "41 00 ".
		/// </summary>
		public static string FormatRegestryData(byte[] data)
		{
			StringBuilder builder= new StringBuilder(data.Length * 3);
			foreach (byte item in data)
			{
				builder.Append(item.ToString("x2"));
				builder.Append(' ');
			}
			return builder.ToString();
		}
	}
}
