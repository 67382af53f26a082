using System;
using System.Data;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// What a cell of a LightListView holds: the row object (Parent), the bound DataRow (Row) and
	/// the field's value. It shows as the value's text and sorts by its column's Sorting.
	/// </summary>
	public class DataValue : IComparable
	{
		private object _parent;
		private DataRow _row;
		private object _value;
		private ColumnAttribute _column;

		public DataValue(object parent, DataRow row, object value, ColumnAttribute column)
		{
			_parent = parent;
			_row = row;
			_value = value;
			_column = column;
		}

		public object Parent
		{
			get { return _parent; }
		}

		public DataRow Row
		{
			get { return _row; }
		}

		public object Value
		{
			get { return _value; }
		}

		public ColumnAttribute Column
		{
			get { return _column; }
		}

		public override string ToString()
		{
			return Convert.ToString(_value);
		}

		public int CompareTo(object obj)
		{
			return _column.Sorting.Compare(ToString(), Convert.ToString(obj));
		}
	}
}
