using System;
using System.Collections;
using System.Windows.Forms;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// Collects what SmartListIntegrator.GetData's column script returns: three return statements
	/// per displayed column (datatype and field name; field sequence; display width and label),
	/// then an empty return statement that ends the columns, then the sort column (0-based, -1 when
	/// the list is unsorted) and whether the sort is ascending.
	/// </summary>
	internal class SmartListColumnHandler : ArrayDataHandler
	{
		private ArrayList _columns = new ArrayList();
		private bool _columnsEnded = false;
		private bool _sortColumnRead = false;
		private int _sortColumnIndex = -1;
		private SortOrder _sortOrder = SortOrder.None;

		internal SmartListColumnHandler()
		{
		}

		internal SmartListColumn[] Columns
		{
			get
			{
				return (SmartListColumn[])this._columns.ToArray(typeof(SmartListColumn));
			}
		}

		internal int SortColumnIndex
		{
			get
			{
				return this._sortColumnIndex;
			}
		}

		internal SortOrder SortOrder
		{
			get
			{
				return this._sortOrder;
			}
		}

		public override void OnReturn(int index, object[] values)
		{
			if (this._columnsEnded)
			{
				if (!this._sortColumnRead)
				{
					this._sortColumnIndex = Convert.ToInt32(values[0]);
					this._sortColumnRead = true;
				}
				else
				{
					this._sortOrder = Convert.ToBoolean(values[0]) ? SortOrder.Ascending : SortOrder.Descending;
				}
				return;
			}

			// The empty return statement follows the last column.
			if (values.Length == 0)
			{
				this._columnsEnded = true;
				return;
			}

			switch (index % 3)
			{
				case 0:
					// The column's display index is its place among the displayed columns.
					SmartListColumn column = new SmartListColumn(Convert.ToString(values[1]).Trim(), (SmartListDatatype)Convert.ToInt16(values[0]));
					column.DisplayIndex = (short)this._columns.Count;
					this._columns.Add(column);
					break;
				case 1:
					this.CurrentColumn.PhysicalIndex = Convert.ToInt16(values[0]);
					break;
				case 2:
					this.CurrentColumn.DisplayWidth = Convert.ToInt16(values[0]);
					this.CurrentColumn.DisplayName = Convert.ToString(values[1]).Trim();
					break;
			}
		}

		private SmartListColumn CurrentColumn
		{
			get
			{
				return (SmartListColumn)this._columns[this._columns.Count - 1];
			}
		}
	}
}
