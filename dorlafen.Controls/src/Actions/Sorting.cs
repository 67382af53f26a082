using System;
using System.Collections;
using System.Globalization;

namespace dorlafen.Controls.Actions
{
	/// <summary>Compares cell texts as strings.</summary>
	public class StringSorting : IComparer
	{
		public int Compare(object x, object y)
		{
			return string.Compare(Convert.ToString(x), Convert.ToString(y));
		}
	}

	/// <summary>
	/// Compares cell texts such as "1,000,000" as whole numbers. Texts that are no number (blank
	/// ones too) come before the numbers and are compared as strings.
	/// </summary>
	public class IntSorting : IComparer
	{
		public int Compare(object x, object y)
		{
			long value1, value2;
			bool number1 = Parse(Convert.ToString(x), out value1);
			bool number2 = Parse(Convert.ToString(y), out value2);
			if(number1 && number2)
				return value1.CompareTo(value2);
			if(number1 != number2)
				return number1 ? 1 : -1;
			return string.Compare(Convert.ToString(x), Convert.ToString(y));
		}

		private static bool Parse(string text, out long value)
		{
			return long.TryParse(text, NumberStyles.AllowThousands | NumberStyles.AllowLeadingSign, NumberFormatInfo.InvariantInfo, out value);
		}
	}
}
