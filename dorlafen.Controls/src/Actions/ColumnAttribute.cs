using System;
using System.Collections;
using Elegant.Grid;

namespace dorlafen.Controls.Actions
{
	/// <summary>
	/// Makes a field of a row class a grid column: title name, width in pixels, an IComparer type
	/// that sorts the cell texts (StringSorting when left out) and an IOnModifyCellStyle type that
	/// styles the column's cells.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ColumnAttribute : Attribute
	{
		private string _name;
		private int _width;
		private IComparer _sorting;
		private IOnModifyCellStyle _onModifyCellStyle;

		public ColumnAttribute(string name, int width)
			: this(name, width, typeof(StringSorting))
		{
		}

		public ColumnAttribute(string name, int width, Type sortType)
			: this(name, width, sortType, null)
		{
		}

		public ColumnAttribute(string name, int width, Type sortType, Type onModifyCellStyle)
		{
			_name = name;
			_width = width;
			_sorting = (IComparer)Activator.CreateInstance(sortType);
			if(onModifyCellStyle != null)
				_onModifyCellStyle = (IOnModifyCellStyle)Activator.CreateInstance(onModifyCellStyle);
		}

		public string Name
		{
			get { return _name; }
		}

		public int Width
		{
			get { return _width; }
		}

		public IComparer Sorting
		{
			get { return _sorting; }
		}

		/// <summary>null when the column's cells keep the grid's style.</summary>
		public IOnModifyCellStyle OnModifyCellStyle
		{
			get { return _onModifyCellStyle; }
		}
	}

	/// <summary>Styles one cell; obj is the row object of the cell.</summary>
	public interface IOnModifyCellStyle
	{
		void OnModifyCellStyle(object obj, ModifyCellStyleEventArgs e);
	}
}
