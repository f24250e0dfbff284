// Stand-in of DevExpress WinForms (DevExpress.XtraGrid.Columns): a grid view's columns with their
// visible, sort and group positions, display format, summaries and filter.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
    }

    /// <summary>
    /// A column filter: FilterString is a row filter expression over the view's data table
    /// (DataView.RowFilter syntax, with decimal literals marked by a trailing m, as in
    /// "[AMOUNT] > 100.5m").
    /// </summary>
    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() : this("", "") { }

        public ColumnFilterInfo(string filterString, string displayText)
        {
            FilterString = filterString ?? "";
            DisplayText = displayText ?? "";
        }

        public string FilterString { get; }
        public string DisplayText { get; }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    /// <summary>The view's sorting; adding a sort info sorts by its column after those sorted before.</summary>
    public class GridColumnSortInfoCollection
    {
        /// <summary>
        /// This stub keeps no list of the infos: each one only sets its column's SortOrder, which
        /// puts that column after the columns already sorted, unlike DevExpress, whose collection
        /// also holds the added sort infos.
        /// </summary>
        public void AddRange(GridColumnSortInfo[] sortInfos)
        {
            foreach (GridColumnSortInfo info in sortInfos)
            {
                info.Column.SortOrder = info.SortOrder;
            }
        }
    }

    public class GridColumn
    {
        private string _fieldName = "";
        private string _caption = "";
        private bool _visible;
        private int _visibleRaw = -1;
        private int _width = 75;
        private ColumnSortOrder _sortOrder;
        private int _sortRaw = -1;
        private int _groupRaw = -1;
        private ColumnFilterInfo _filterInfo = new ColumnFilterInfo();
        private RepositoryItem _columnEdit;

        public GridColumn()
        {
            Summary = new GridSummaryItemCollection(() => View);
        }

        public GridView View { get; internal set; }

        public string Name { get; set; } = "";

        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value ?? ""; Changed(false); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value ?? ""; Changed(true); }
        }

        public RepositoryItem ColumnEdit
        {
            get { return _columnEdit; }
            set { _columnEdit = value; Changed(true); }
        }

        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();

        /// <summary>The column's footer summaries; the first is its SummaryItem.</summary>
        public GridSummaryItemCollection Summary { get; }

        public GridSummaryItem SummaryItem
        {
            get
            {
                if (Summary.Count == 0) Summary.Add(new GridColumnSummaryItem());
                return Summary[0];
            }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; Changed(true); }
        }

        public int VisibleWidth
        {
            get { return Visible ? _width : 0; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value == _visible) return;
                _visible = value;
                if (value) _visibleRaw = View == null ? int.MaxValue : View.NextRaw(c => c._visible ? c._visibleRaw : -1);
                Changed(true);
            }
        }

        /// <summary>The column's place among the shown (not grouped) columns, -1 when hidden.</summary>
        public int VisibleIndex
        {
            get { return View == null ? (_visible ? _visibleRaw : -1) : View.VisibleColumns.IndexOf(this); }
            set
            {
                if (value < 0)
                {
                    _visible = false;
                }
                else if (View == null || View.Initializing)
                {
                    _visible = true;
                    _visibleRaw = value;
                }
                else
                {
                    List<GridColumn> order = View.VisibleColumns;
                    order.Remove(this);
                    order.Insert(Math.Min(value, order.Count), this);
                    for (int i = 0; i < order.Count; i++) order[i]._visibleRaw = i;
                    _visible = true;
                }
                Changed(true);
            }
        }

        public ColumnSortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (value != ColumnSortOrder.None && _sortOrder == ColumnSortOrder.None)
                {
                    _sortRaw = View == null ? 0 : View.NextRaw(c => c._sortOrder != ColumnSortOrder.None ? c._sortRaw : -1);
                }
                _sortOrder = value;
                Changed(false);
            }
        }

        /// <summary>The column's place among the sorted columns, -1 when not sorted.</summary>
        public int SortIndex
        {
            get { return _sortOrder == ColumnSortOrder.None ? -1 : View == null ? _sortRaw : View.SortedColumns.IndexOf(this); }
            set
            {
                if (value < 0)
                {
                    _sortOrder = ColumnSortOrder.None;
                }
                else
                {
                    if (_sortOrder == ColumnSortOrder.None) _sortOrder = ColumnSortOrder.Ascending;
                    if (View == null || View.Initializing)
                    {
                        _sortRaw = value;
                    }
                    else
                    {
                        List<GridColumn> order = View.SortedColumns;
                        order.Remove(this);
                        order.Insert(Math.Min(value, order.Count), this);
                        for (int i = 0; i < order.Count; i++) order[i]._sortRaw = i;
                    }
                }
                Changed(false);
            }
        }

        /// <summary>The column's grouping level, -1 when not grouped.</summary>
        public int GroupIndex
        {
            get { return _groupRaw < 0 ? -1 : View == null ? _groupRaw : View.GroupedColumns.IndexOf(this); }
            set
            {
                if (value < 0 || View == null || View.Initializing)
                {
                    _groupRaw = value < 0 ? -1 : value;
                }
                else
                {
                    List<GridColumn> order = View.GroupedColumns;
                    order.Remove(this);
                    order.Insert(Math.Min(value, order.Count), this);
                    for (int i = 0; i < order.Count; i++) order[i]._groupRaw = i;
                }
                Changed(true);
            }
        }

        public ColumnFilterInfo FilterInfo
        {
            get { return _filterInfo; }
            set { _filterInfo = value ?? new ColumnFilterInfo(); Changed(false); }
        }

        /// <summary>The type of the bound data column (object when the field is not in the data).</summary>
        public Type ColumnType
        {
            get
            {
                DataTable table = View == null ? null : View.Table;
                return table != null && table.Columns.Contains(_fieldName) ? table.Columns[_fieldName].DataType : typeof(object);
            }
        }

        public int AbsoluteIndex
        {
            get { return View == null ? -1 : View.Columns.IndexOf(this); }
        }

        /// <summary>Widens or narrows the column to its caption and the texts of its cells.</summary>
        public void BestFit()
        {
            Font font = View != null && View.GridControl != null ? View.GridControl.Font : Control.DefaultFont;
            int width = TextRenderer.MeasureText(GetCaption(), font).Width + 20;
            if (View != null)
            {
                for (int row = 0; row < View.RowCount; row++)
                {
                    width = Math.Max(width, TextRenderer.MeasureText(View.GetCellText(row, this), font).Width + 8);
                }
            }
            Width = width;
        }

        internal string GetCaption()
        {
            return _caption.Length > 0 ? _caption : _fieldName;
        }

        internal int VisibleRaw
        {
            get { return _visibleRaw; }
        }

        internal int SortRaw
        {
            get { return _sortRaw; }
        }

        internal int GroupRaw
        {
            get { return _groupRaw; }
        }

        /// <summary>Sets the raw positions as a saved layout holds them.</summary>
        internal void SetLayout(int visibleIndex, ColumnSortOrder sortOrder, int sortIndex, int groupIndex)
        {
            _visible = visibleIndex >= 0;
            _visibleRaw = visibleIndex;
            _sortOrder = sortOrder;
            _sortRaw = sortIndex;
            _groupRaw = groupIndex;
        }

        internal void SetWidthFromGrid(int width)
        {
            _width = width;
        }

        internal void ApplyCellStyle(DataGridViewCellStyle style)
        {
            if (AppearanceCell.Options.UseFont && AppearanceCell.Font != null) style.Font = AppearanceCell.Font;
            if (AppearanceCell.Options.UseForeColor) style.ForeColor = AppearanceCell.ForeColor;
            HorzAlignment alignment = AppearanceCell.TextOptions.HAlignment;
            if (alignment == HorzAlignment.Default && IsNumeric(ColumnType) && !(_columnEdit is RepositoryItemLookUpEdit)) alignment = HorzAlignment.Far;
            style.Alignment = alignment == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight
                : alignment == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : DataGridViewContentAlignment.MiddleLeft;
        }

        internal static bool IsNumeric(Type type)
        {
            return type == typeof(decimal) || type == typeof(double) || type == typeof(float) || type == typeof(int)
                || type == typeof(short) || type == typeof(long) || type == typeof(byte);
        }

        private void Changed(bool layoutOnly)
        {
            if (View != null) View.OnColumnChanged(layoutOnly);
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridView _view;

        internal GridColumnCollection(GridView view)
        {
            _view = view;
        }

        /// <summary>The column of the given field name, or null.</summary>
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (GridColumn column in this)
                {
                    if (column.FieldName == fieldName) return column;
                }
                return null;
            }
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns) Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = _view;
            base.InsertItem(index, item);
            _view.OnColumnChanged(false);
        }

        protected override void SetItem(int index, GridColumn item)
        {
            this[index].View = null;
            item.View = _view;
            base.SetItem(index, item);
            _view.OnColumnChanged(false);
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            _view.OnColumnChanged(false);
        }

        protected override void ClearItems()
        {
            foreach (GridColumn column in this) column.View = null;
            base.ClearItems();
            _view.OnColumnChanged(false);
        }
    }
}
