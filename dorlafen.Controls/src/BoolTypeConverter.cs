/*
 * Converts between Boolean values and strings: ToString gives null for anything that is not a
 * Boolean, and ToObject treats every string except a case-insensitive "false" as true.
 */
using System;

namespace dorlafen.Controls
{
    public class BoolTypeConverter
    {
        public static string ToString(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (!(value is Boolean))
            {
                return null;
            }
            return ((Boolean)value).ToString();
        }

        public static object ToObject(string value)
        {
            if (value.ToLower() == "false")
            {
                return false;
            }
            return true;
        }
    }
}
