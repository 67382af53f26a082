using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using dorlafen.Controls.ListView;
using Elegant.Grid;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Updater over objects of T: each public field with a ColumnAttribute is a column, in the
	/// order the fields are declared, and each added object a row. The grid is bound to a
	/// DataTable whose cells hold DataValues.
	/// </summary>
	public class ColumnAttributeUpdater<T> : IUpdater
	{
		private List<T> _items = new List<T>();
		private List<FieldInfo> _fields = new List<FieldInfo>();
		private List<ColumnAttribute> _columns = new List<ColumnAttribute>();
		private int[] _sizes;

		public ColumnAttributeUpdater()
		{
			FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
			Array.Sort(fields, delegate(FieldInfo x, FieldInfo y) { return x.MetadataToken.CompareTo(y.MetadataToken); });
			foreach(FieldInfo field in fields)
			{
				object[] attributes = field.GetCustomAttributes(typeof(ColumnAttribute), true);
				if(attributes.Length == 0)
					continue;
				_fields.Add(field);
				_columns.Add((ColumnAttribute)attributes[0]);
			}
		}

		public void Add(T item)
		{
			_items.Add(item);
		}

		public bool Compare(IUpdater updater)
		{
			return updater is ColumnAttributeUpdater<T>;
		}

		public void OnColumns(LightListView list)
		{
			DataTable table = new DataTable(typeof(T).Name);
			list.SortRules.Clear();
			list.SortGroupCount = 0;
			list.Columns.Clear();
			for(int i = 0; i < _fields.Count; i++)
			{
				table.Columns.Add(_fields[i].Name, typeof(DataValue));
				list.Columns.Add(new Column(_fields[i].Name, _columns[i].Name, _columns[i].Width));
			}
			list.DataMember = null;
			list.DataSource = table;
		}

		/// <summary>Replaces the rows of the grid's table with the added objects.</summary>
		public void OnFillList(LightListView list)
		{
			DataTable table = (DataTable)list.DataSource;
			table.Rows.Clear();
			foreach(T item in _items)
			{
				DataRow row = table.NewRow();
				for(int i = 0; i < _fields.Count; i++)
					row[i] = new DataValue(item, row, _fields[i].GetValue(item), _columns[i]);
				table.Rows.Add(row);
			}
		}

		public void ClearList(LightListView list)
		{
			((DataTable)list.DataSource).Rows.Clear();
			list.UpdateBinding();
		}

		public void SaveColumnsSizes(LightListView list)
		{
			_sizes = new int[list.Columns.Count];
			for(int i = 0; i < _sizes.Length; i++)
				_sizes[i] = list.Columns[i].Width;
		}

		/// <summary>Gives the columns the widths of the last SaveColumnsSizes, if any.</summary>
		public void RestoreColumnsSizes(LightListView list)
		{
			if(_sizes == null)
				return;
			for(int i = 0; i < _sizes.Length; i++)
				list.Columns[i].Width = _sizes[i];
		}
	}
}
