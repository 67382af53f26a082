using System;
using System.Collections;
using System.Windows.Forms;

namespace dorlafen.Controls.Controls
{
	/// <summary>
	/// ListView c возможностью сортировки
	/// </summary>
	public class ListViewSorted : System.Windows.Forms.ListView
	{
		#region Delegates
		public delegate void CanStartSortingDelegate(ref bool canStart);
		public delegate void ProcessCmdKeyDelegate(ref Message msg, Keys keyData);
		#endregion

		#region Events
		/// <summary>
		/// Событие, сигнализирующее, что может начаться сортировка
		/// Если ему в подписчиках ничего нет, то сортировка начинается
		/// </summary>
		public event CanStartSortingDelegate CanStartSorting;
		public event ProcessCmdKeyDelegate  ProcessCmdKeyEvent;
		#endregion

		#region Public methods
		public ListViewSorted()
		{
			this.ColumnClick += new ColumnClickEventHandler(ListViewSorted_ColumnClick);
			this.AllowColumnReorder = true;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (this.ProcessCmdKeyEvent != null)
				ProcessCmdKeyEvent(ref msg, keyData);
			return base.ProcessCmdKey (ref msg, keyData);
		}

		/// <summary>
		/// Обработчик щелчка по колонке. Формирует сортировку.
		/// </summary>
		private void ListViewSorted_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Sorting goes ahead unless a CanStartSorting subscriber sets the flag to false. With
			// no subscribers it always sorts.
			bool canStart = true;
			if (CanStartSorting != null)
				CanStartSorting(ref canStart);
			if (!canStart)
				return;

			// determine if clicked column is already the column that is being sorted
			if ( e.Column != lastSortedColumn ) 
			{
				// set by click
				ascending = true;
				lastSortedColumn = e.Column;
			}
			else 
			{
				// reverse sort order
				ascending = !ascending;
			}
			// Clicking a new column always starts ascending. Clicking the same column again
			// reverses the order.
			ColumnHeaderSorter columnHeader = Columns[e.Column] as ColumnHeaderSorter;
			if (columnHeader != null)
			{
				switch (columnHeader.SortingType)
				{
					case SortingType.String:
						lastComparer = new StringComparer(e.Column, ascending);
						break;
					case SortingType.Int:
						lastComparer = new IntComparer(e.Column, ascending);
						break;
					case SortingType.DateTime:
						lastComparer = new DateTimeComparer(e.Column, ascending);
						break;
				}

				// The type-based comparer becomes the wrapper's prototype, and the wrapper is what
				// gets used. If SortingType matches no case, lastComparer keeps its previous
				// value.
				if (columnHeader.ComparerWrapper != null)
				{
					columnHeader.ComparerWrapper.PrototypeComparer = lastComparer;
					columnHeader.ComparerWrapper.Ascending = ascending;
					lastComparer = columnHeader.ComparerWrapper;
				}
			}
			else
			{
				// Plain ColumnHeader columns always sort by sub-item text.
				lastComparer = new ListViewComparer(e.Column, ascending ? SortOrder.Ascending : SortOrder.Descending);
			}

			// Clearing the sorter first makes the list re-sort even when the same wrapper instance
			// is assigned again.
			this.ListViewItemSorter = null;
			this.ListViewItemSorter = lastComparer;
		}

		/// <summary>
		/// Отсортировать таблицу по последнему сформированному критерию
		/// </summary>
		public void RestoreLastSorting()
		{
			// This does nothing until a sort has run once. It is subject to the same
			// CanStartSorting veto as a header click.
			if (lastComparer != null)
			{
				bool canStart = true;
				if (CanStartSorting != null)
					CanStartSorting(ref canStart);
				if (canStart)
				{
					// Cleared first, as in the click handler: the same instance again would not sort.
					this.ListViewItemSorter = null;
					ListViewItemSorter = lastComparer;
				}
			}
		}

		/// <summary>
		/// Отсортировать таблицу по критерию
		/// </summary>
		/// <param name="Ascending">Сортировка по возрастанию</param>
		/// <param name="columnName">Колнка, по значению которой мы отсортируем</param>
		public void PermanentSort(bool Ascending, string columnName)
		{
			// The header overload sorts in the given direction. Only the first header whose text
			// matches is used, and no match means no sort.
			ascending = Ascending;
			foreach (ColumnHeader cl in this.Columns)
				if (cl.Text == columnName)
				{
					this.PermanentSort(Ascending, cl);
					break;
				}
		}
		/// <summary>
		/// Отсортировать таблицу по критерию
		/// </summary>
		/// <param name="Ascending">Сортировка по возрастанию</param>
		/// <param name="column">Колнка, по значению которой мы отсортируем</param>
		public void PermanentSort(bool Ascending, System.Windows.Forms.ColumnHeader column)
		{
			// The click handler reverses a second click on the same column, so it is handed that
			// column in the opposite direction.
			lastSortedColumn = column.Index;
			ascending = !Ascending;
			ListViewSorted_ColumnClick(this, new ColumnClickEventArgs(column.Index));
		}

		/// <summary>
		/// Включить / Выключить двойную буфиризацию (позволяет уменьшить неприятные эффекты мелькания при добавлении новых элементов в элемент управления)
		/// </summary>
		/// <param name="enable"></param>
		public void SetDoubleBuffering(bool enable)
		{
			this.SetStyle(ControlStyles.DoubleBuffer, enable);
		}
		#endregion
		#region Private fields
		private bool ascending = true;
		private int lastSortedColumn = -1;
		private IComparer lastComparer = null;
		#endregion
		#region Private classes
		// Реализует интерфейс IComparer и осуществляет сравнения текстов в столбце столбце column таблицы ListView 
		private class ListViewComparer : IComparer
		{
			private SortOrder order;
			private int column = -1;

			public ListViewComparer(int column, SortOrder order) 
			{
				this.order = order;
				this.column = column;
			}

			public int Compare(object x, object y)

			{
				// SortOrder.None returns 0 for every pair.
				switch (order)
				{
					case SortOrder.Ascending:
						return string.Compare(((ListViewItem)x).SubItems[column].Text, ((ListViewItem)y).SubItems[column].Text);
					case SortOrder.Descending:
						return string.Compare(((ListViewItem)y).SubItems[column].Text, ((ListViewItem)x).SubItems[column].Text);
					default:
						return 0;
				}
			}
		}
		#endregion
		public enum SortingType {String, Int, DateTime};

		/// Коллекция ColumnHeader
		/// позволяет хранить ListView и его тип сортируемый по данной колонке 
		/// подробнее см. в Help'e библиотеки Common.ListView
		public class ColumnHeaderSorterCollection : CollectionBase
		{
			/// <summary>
			/// Получить или установить элемент коллекции по индексу
			/// </summary>
			public ColumnHeaderSorter this[int index] 
			{
				get { return (ColumnHeaderSorter) this.List[index]; }
				set { this.List[index] = value; }
			}

			public int Add(ColumnHeaderSorter value) 
			{
				return this.List.Add(value);
			}

			public void AddRange( ColumnHeaderSorter[] value) 
			{
				foreach (ColumnHeaderSorter colHeaderSorter in value)
					this.List.Add(colHeaderSorter);
			}

			public int IndexOf(ColumnHeaderSorter value) 
			{
				return this.List.IndexOf(value);
			}

			public void Insert(int index, ColumnHeaderSorter value) 
			{
				this.List.Insert(index, value);
			}

			public void Remove(ColumnHeaderSorter value) 
			{
				this.List.Remove(value);
			}

			public bool Contains(ColumnHeaderSorter value) 
			{
				// If value is not of type ColumnHeader, this will return false.
				return (this.List.Contains(value));
			}
		}

		/// <summary>
		/// ColumnHeader позволяющий задавать тип значений в колонке и обертку над компаратором
		/// </summary>
		public class ColumnHeaderSorter : ColumnHeader
		{
			#region Properties
			public SortingType SortingType
			{
				get
				{
					return this.sortingType;
				}
				set
				{
					this.sortingType = value;
				}
			}
			public ComparerWrapper ComparerWrapper
			{
				get {return comparerWrapper;}
				set {this.comparerWrapper = value;}
			}
			/// <summary>
			/// This is the same field as ComparerWrapper, under a second name.
			/// </summary>
			public ComparerWrapper Comparer
			{
				get {return comparerWrapper;}
				set {this.comparerWrapper = value;}
			}
			#endregion//Properties			
			#region Constructors
			/// <summary>
			/// Defaults are width 120, String sorting, left alignment and no wrapper.
			/// </summary>
			public ColumnHeaderSorter() : this("None", 120, SortingType.String, null, HorizontalAlignment.Left){}
			public ColumnHeaderSorter(string name) : this(name, 120, SortingType.String, null, HorizontalAlignment.Left){}
			public ColumnHeaderSorter(string name, SortingType type) : this(name, 120, type, null, HorizontalAlignment.Left){}
			public ColumnHeaderSorter(string name, int width, SortingType type) : this(name, width, type, null, HorizontalAlignment.Left){}
			public ColumnHeaderSorter(string name, int width, SortingType type, HorizontalAlignment textAlign) : this(name, width, type, null, textAlign){}
			public ColumnHeaderSorter(string name, int width, ComparerWrapper comparerWrapper) 
				: this(name, width, SortingType.String, comparerWrapper, HorizontalAlignment.Left){}
			public ColumnHeaderSorter(string name, int width, SortingType type, ComparerWrapper comparerWrapper)
				: this(name, width, type, comparerWrapper, HorizontalAlignment.Left){}
			public ColumnHeaderSorter(string name, int width, SortingType type, ComparerWrapper comparerWrapper, HorizontalAlignment textAlign)
			{
				this.Text = name;
				this.sortingType	  = type;
				this.Width			  = width;
				this.TextAlign		  = textAlign;
				this.comparerWrapper  = comparerWrapper;
			}
			//копирующий конструктор
			public ColumnHeaderSorter(ColumnHeaderSorter sorter)
			{
				this.Text			= sorter.Text;
				this.sortingType	= sorter.sortingType;
				this.Width			= sorter.Width;
				this.TextAlign		= sorter.TextAlign;
				// The wrapper reference is shared with the source header.
				this.comparerWrapper = sorter.comparerWrapper;
			}
			#endregion//Constructors
			private ComparerWrapper comparerWrapper;
			private SortingType sortingType;
		}

		/// <summary>
		/// Компоратор сортирующий по возрастанию / убыванию (sort=true/false для строки) 
		/// </summary>
		public class StringComparer : IComparer 
		{
			private int column; 
			private bool asc;
			public StringComparer(int column, bool asc) 
			{
				this.column = column;
				this.asc = asc;
			}
			#region IComparer Members

			public int Compare(object x, object y) 
			{
				string temp1 = ((ListViewItem)x).SubItems[column].Text;
				string temp2 = ((ListViewItem)y).SubItems[column].Text;
				int result = string.Compare(temp1, temp2);
				if ( !asc )
					result = -result;
				return result;
			}
			#endregion
		}

		/// <summary>
		/// Компоратор сортирующий по возрастанию / убыванию (sort=true/false) для целочисленных значений 
		/// все не числа отправляются в начало сортировки, undefined' а в недосягаемую даль списка
		/// </summary>
		public class IntComparer : IComparer
		{
			public static System.Globalization.NumberFormatInfo SizeFormat = new System.Globalization.NumberFormatInfo();

			private int column;
			private bool asc;
			public IntComparer(int column, bool asc) 
			{
				this.column = column;
				this.asc = asc;
			}

			#region IComparer Members

			public int Compare(object x, object y) 
			{
				string temp1 = ((ListViewItem)x).SubItems[column].Text;
				string temp2 = ((ListViewItem)y).SubItems[column].Text;
				int result = 0;
				try
				{
					// Blank or "undefined" cells go last when ascending and first when descending.
					// These early returns skip the negation below.
					if ("undefined"==temp1 || temp1.Trim()=="")
					{
						if ("undefined"==temp2 || temp2.Trim()=="")
							return 0;
						return asc ? 1 : -1;
					}
					else 
						if ("undefined"==temp2 || temp2.Trim()=="")
					{
						return asc ? -1 : 1;
					}
					else
					{
						// The group separator of a fresh NumberFormatInfo is stripped, so "1,234"
						// parses as 1234. Any parse failure falls back to a text comparison.
						long value1 = long.Parse(temp1.Replace(SizeFormat.CurrencyGroupSeparator, ""));
						long value2 = long.Parse(temp2.Replace(SizeFormat.CurrencyGroupSeparator, ""));

						long val = value1-value2;
						if(val>0)
							result=1;
						else
							if(val<0)
							result=-1;
						else
							result=0;
					}
				}catch(Exception){result = string.Compare(temp1, temp2);}
				if ( !asc )
					result=-result;
				return result;
			}
			#endregion
		}

		/// <summary>
		/// Компоратор сортирующий по возрастанию / убыванию (sort=true/false) для даты в формате string
		/// </summary>
		public class DateTimeComparer : IComparer 
		{
			private int column; 
			private bool asc;
			public DateTimeComparer(int column, bool asc) 
			{
				this.column = column;
				this.asc = asc;
			}

			#region IComparer Members

			public int Compare(object x, object y) 
			{
				string temp1 = ((ListViewItem)x).SubItems[column].Text;
				string temp2 = ((ListViewItem)y).SubItems[column].Text;
				// Blank or "undefined" dates are placed like blank values in IntComparer.
				if ("undefined"==temp1 || temp1.Trim()=="")
				{
					if ("undefined"==temp2 || temp2.Trim()=="") return 0;
					if (!asc) return -1; else return 1;
				}
				else 
					if ("undefined"==temp2 || temp2.Trim()=="")
				{
					if (!asc) return 1; else return -1;
				}
				// DateTime.Parse uses the current culture. Text it cannot parse is compared as text,
				// as IntComparer does.
				int result;
				try{result = System.DateTime.Compare(System.DateTime.Parse(temp1), System.DateTime.Parse(temp2));}
				catch(FormatException){result = string.Compare(temp1, temp2);}
				if ( !asc )
					result = -result;
				return result;
			}
			#endregion
		}

		/// <summary>
		/// Позволяет завернуть любой компаратор и при этом сохранить информацию о его типе. callBack результат сравнения 
		/// PrototypeComparer можно считать возвратом делегата.
		/// </summary>
		public class ComparerWrapper : IComparer
		{
			#region Constructors
			public ComparerWrapper(){}
			#endregion//Constructors

			#region IComparer Members
			/// <summary>
			/// Ascending is only stored here. The direction comes from the prototype, which must be
			/// set before sorting.
			/// </summary>
			public virtual int Compare(object x, object y)
			{
				return prototypeComparer.Compare(x, y);
			}
			#endregion

			#region Properties
			public IComparer PrototypeComparer
			{
				get
				{
					return this.prototypeComparer;
				}
				set
				{
					this.prototypeComparer = value;
				}
			}
			public bool Ascending
			{
				get
				{
					return this.asc;
				}
				set
				{
					this.asc = value;
				}
			}
			#endregion//Properties
			
			#region Private fields
			protected IComparer prototypeComparer;
			protected bool asc = true;
			#endregion
		}
	}
}
