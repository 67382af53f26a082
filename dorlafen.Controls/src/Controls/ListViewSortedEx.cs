using System;
using System.Windows.Forms;
using System.Collections;

namespace dorlafen.Controls.Controls
{
#pragma warning disable 1574
	/// <summary>
	/// ListView с поддержкой колонок (добавление, удаление),
	/// сортировки (при сортировке выделение сохраняется) и
	/// контекстного меню
	/// 
	/// колонки являются элементами ColumnHeader, расширенными 
	/// для хранения типа структуры, сортируемой в данной колонке
	/// </summary>
	public class ListViewSortedEx : ListViewEx
	{
		/// <summary>
		/// Создать ListView с поддержкой колонок (добавление, удаление),
		/// сортировки (при сортировке выделение сохраняется) и
		/// контекстного меню
		/// </summary>
		public ListViewSortedEx() : base()
		{
			HeaderContextMenu = new ContextMenu();
			HideSelection = false;
			this.menuItemHide = new MenuItem( "Hide", new System.EventHandler(this.menu_hide_column_Click) );
			this.menuItemColumns = new MenuItem( "Columns...", new System.EventHandler(this.menu_customize_Click) );
			HeaderContextMenu.MenuItems.AddRange( new MenuItem[]{ menuItemColumns, menuItemHide } );
			HeaderContextMenu.Popup += new EventHandler( HeaderContextMenu_Popup );

			ComparerHolder = new ComparerHolderSorter( this );
		}

		private void HeaderContextMenu_Popup(object sender, EventArgs e)
		{
			menuItemColumns.Enabled = true;
			menuItemHide.Enabled = true;
			// An index below 1 means the first column or none. Hiding is then allowed only if
			// CanHideFirstColumn.
			if ( LastContextMenuHeaderItem<1 )
				menuItemHide.Enabled = CanHideFirstColumn;
		}
		private class ComparerHolderSorter : ListViewEx.IComparerHolder
		{
			ListViewSortedEx lv;
			public ComparerHolderSorter( ListViewSortedEx lv )
			{
				this.lv = lv;
			}
			#region IComparerHolder Members
			IComparer IComparerHolder.GetComparer(int column, bool asc)
			{
				// Columns that are not ColumnHeaderSorter always sort as strings.
				if (lv.ColumnsEx[ column ] is ListViewSorted.ColumnHeaderSorter)
				{
					ListViewSorted.ColumnHeaderSorter columnHeader = lv.ColumnsEx[ column ] as ListViewSorted.ColumnHeaderSorter;
					switch (columnHeader.SortingType)
					{
						case ListViewSorted.SortingType.DateTime:
							lv.lastComparer = new ListViewSorted.DateTimeComparer( column, asc );
							break;
						case ListViewSorted.SortingType.Int:
							lv.lastComparer = new ListViewSorted.IntComparer( column, asc );
							break;
						case ListViewSorted.SortingType.String:
							lv.lastComparer = new ListViewSorted.StringComparer( column, asc ); 
							break;
					}
					// The wrapper is returned, but lastComparer keeps the inner comparer, so
					// RestoreLastSorting uses it unwrapped.
					if ( (lv.ColumnsEx[ column ] as ListViewSorted.ColumnHeaderSorter).ComparerWrapper != null )
					{
						(lv.ColumnsEx[ column ] as ListViewSorted.ColumnHeaderSorter).ComparerWrapper.PrototypeComparer = lv.lastComparer;
						return (lv.ColumnsEx[ column ] as ListViewSorted.ColumnHeaderSorter).ComparerWrapper;
					}
				}
				else
					lv.lastComparer = new ListViewSorted.StringComparer( column, asc );
				return lv.lastComparer;
			}
			#endregion
		}

		/// <summary>
		/// Коллекция ColumnHeaderEx
		/// </summary>
		public ColumnHeaderCollectionEx Columns 
		{
			get
			{
				return ColumnsEx;
			}
		}

		/// <summary>
		/// Отобразить скрытые колонки (положить их в коллекцию columns) и
		/// вернуть перечень колонок, которые нужно спрятать обратно методом 
		/// RestoreHiddenColumns. (т.о. я осуществляю смешение методов в случае
		/// если вызывающий класс - вызывающему классу не нужно знать,
		/// что тут в недрах что-то показывается, а после него нужно вернуть
		/// в таком же виде, как было. 
		/// </summary>
		/// <returns>колонки, которые были спрятаны</returns>
		public ArrayList ShowHiddenColumns()
		{
			// Only the headers changed here are returned. Pass them to RestoreHiddenColumns to
			// hide them again.
			ArrayList result = new ArrayList();
			for (int i = 0; i < ColumnsEx.Count; i++)
			{
#pragma warning disable 612,618
				ColumnHeaderEx header = ColumnsEx[ i ];
#pragma warning restore 612,618
				if (!header.Visible) 
				{
					result.Add( header );
					header.Visible = true;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Вернуть обратно спрятанные методом ShowHiddenColumns колонки
		/// </summary>
		/// <param name="headers">колонки, которые были спрятаны</param>
		public void RestoreHiddenColumns( ArrayList headers )
		{
			foreach( ColumnHeaderEx header in headers )
				header.Visible = false;
		}
		private void menu_hide_column_Click(object sender, System.EventArgs e)
		{
			// At least two visible columns must exist, so the last one can never be hidden.
			int lenght = 0;
			//считаем количество отображаемых колонок
			for( int col=0; col<this.Columns.Count; col++ )
				if ( Columns[col].Visible )
					lenght ++;
			
			//если одна колонка (проверка другого значения на всякий пожарный)
			if (lenght<2)
				return;
			//вычисляем выбранную (не важно отображаемую или нет)
			int itm = LastContextMenuHeaderItem;
			if ( itm<0 )
				return;
			//приводим к нэйтив ному методу - спрятанные я сохраняю пустыми
			int i=0, j=0;
			// itm counts visible columns only. The loop steps to the itm-th visible column and
			// hides it, and it ends only through that return.
			while(true)
				if ( Columns[i++].Visible )
					if ( j==itm )
					{
						Columns[--i].Visible = false;
						return;
					}
					else
						j++;
		}


		/// <summary>
		/// Отсортировать таблицу по последнему сформированному критерию
		/// </summary>
		public void RestoreLastSorting()
		{
			if (lastComparer != null)
				this.ListViewItemSorter = lastComparer;
		}

		private IComparer lastComparer;
		MenuItem menuItemHide;
		MenuItem menuItemColumns;

		/// <summary>
		/// Обработчик нажатия для выбора / сокрытия видимых колонок
		/// </summary>
		private void menu_customize_Click(object sender, System.EventArgs e)
		{
			this.ShowCustomizeDialog();
		}
	}
#pragma warning restore 1574
}
