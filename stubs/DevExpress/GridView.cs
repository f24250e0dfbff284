// Stand-in of DevExpress WinForms (DevExpress.XtraGrid.Views.Base, .Views.Grid, .Views.Grid.ViewInfo):
// the grid view works on the bound DataTable: rows (filtered by the column filters, sorted by the
// grouped then the sorted columns; no group rows), cell values and texts, selection, summaries,
// grid menus, and its layout saved to and restored from XML.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Export;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return _gridControl; }
            set
            {
                _gridControl = value;
                if (value != null && value.MainView == null) value.MainView = this;
            }
        }

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseMove;
        public event KeyEventHandler KeyDown;

        internal void SetGridControl(GridControl gridControl)
        {
            _gridControl = gridControl;
        }

        internal void RaiseClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }

        internal void RaiseDoubleClick()
        {
            if (DoubleClick != null) DoubleClick(this, EventArgs.Empty);
        }

        internal void RaiseMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null) MouseMove(this, e);
        }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null) KeyDown(this, e);
        }

        /// <summary>Copies the selected cells' texts, tab separated, one line per row.</summary>
        public abstract void CopyToClipboard();

        public abstract GridViewExportLink CreateExportLink(IExportProvider provider);

        /// <summary>Writes the shown rows and columns to the file as tab-separated text.</summary>
        public abstract void ExportToXls(string filePath);

        /// <summary>Writes the shown rows and columns to the file as a zip package holding tab-separated text.</summary>
        public abstract void ExportToXlsx(string filePath);

        public abstract void BeginInit();
        public abstract void EndInit();
    }

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        internal RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, object cellValue, string displayText)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, RowCell, Column, ColumnFooter, Footer }

    public class GridHitInfo
    {
        public GridHitTest HitTest { get; internal set; }
        public GridColumn Column { get; internal set; }
        public int RowHandle { get; internal set; } = GridView.InvalidRowHandle;

        public bool InRowCell
        {
            get { return HitTest == GridHitTest.RowCell; }
        }

        /// <summary>
        /// Here this is true only for a data cell; in DevExpress InRow is also true for other parts
        /// of a row, such as its indicator.
        /// </summary>
        public bool InRow
        {
            get { return HitTest == GridHitTest.RowCell; }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public enum GridMultiSelectMode { RowSelect, CellSelect }

    public enum GridMenuType { Column, Summary, Row, Group, User }

    public class GridOptionsBehavior
    {
        public bool AllowIncrementalSearch { get; set; }
        public bool Editable { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool UseNewCustomFilterDialog { get; set; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowFooter { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    public class GridOptionsPrint
    {
        public bool AutoWidth { get; set; } = true;
        public bool ExpandAllDetails { get; set; }
        public bool ExpandAllGroups { get; set; } = true;
        public bool PrintDetails { get; set; }
        public bool PrintFilterInfo { get; set; }
        public bool PrintFooter { get; set; } = true;
        public bool PrintGroupFooter { get; set; } = true;
        public bool PrintHeader { get; set; } = true;
        public bool PrintHorzLines { get; set; } = true;
        public bool PrintVertLines { get; set; } = true;
        public bool UsePrintStyles { get; set; }

        public void Assign(GridOptionsPrint options)
        {
            AutoWidth = options.AutoWidth;
            ExpandAllDetails = options.ExpandAllDetails;
            ExpandAllGroups = options.ExpandAllGroups;
            PrintDetails = options.PrintDetails;
            PrintFilterInfo = options.PrintFilterInfo;
            PrintFooter = options.PrintFooter;
            PrintGroupFooter = options.PrintGroupFooter;
            PrintHeader = options.PrintHeader;
            PrintHorzLines = options.PrintHorzLines;
            PrintVertLines = options.PrintVertLines;
            UsePrintStyles = options.UsePrintStyles;
        }
    }

    public class GridViewAppearances
    {
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FixedLine { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
    }

    public class GridMenuEventArgs : EventArgs
    {
        internal GridMenuEventArgs(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo, Point point)
        {
            MenuType = menuType;
            Menu = menu;
            HitInfo = hitInfo;
            Point = point;
        }

        public GridMenuType MenuType { get; }
        public GridViewMenu Menu { get; set; }
        public GridHitInfo HitInfo { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    public class PopupMenuShowingEventArgs : GridMenuEventArgs
    {
        internal PopupMenuShowingEventArgs(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo, Point point)
            : base(menuType, menu, hitInfo, point) { }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>
    /// A grid menu item chosen. For the footer menu: SummaryType and SummaryFormat are what the
    /// column's summary item becomes unless a handler sets Handled.
    /// </summary>
    public class GridMenuItemClickEventArgs : EventArgs
    {
        internal GridMenuItemClickEventArgs(GridMenuType menuType, GridColumn column, GridSummaryItem summaryItem,
            SummaryItemType summaryType, string summaryFormat)
        {
            MenuType = menuType;
            Column = column;
            SummaryItem = summaryItem;
            SummaryType = summaryType;
            SummaryFormat = summaryFormat;
        }

        public GridMenuType MenuType { get; }
        public GridColumn Column { get; }
        public GridSummaryItem SummaryItem { get; }
        public SummaryItemType SummaryType { get; set; }
        public string SummaryFormat { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void GridMenuItemClickEventHandler(object sender, GridMenuItemClickEventArgs e);

    public class GridView : Base.BaseView
    {
        /// <summary>The row handle of no row.</summary>
        internal const int InvalidRowHandle = int.MinValue;

        private int _initCount;
        private int _lockCount;
        private DataView _rows;
        private bool _rowsValid;
        private bool _summariesValid;
        private bool _calculating;
        private HashSet<int> _selectedRows;
        private bool _selecting;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            GroupSummary = new GridGroupSummaryItemCollection(() => this);
        }

        public GridColumnCollection Columns { get; }
        public GridGroupSummaryItemCollection GroupSummary { get; }
        public GridColumnSortInfoCollection SortInfo { get; } = new GridColumnSortInfoCollection();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
        /// <summary>
        /// In this stub the text is only stored, since no group panel is drawn; DevExpress shows it
        /// in the group panel.
        /// </summary>
        public string GroupPanelText { get; set; } = "";

        /// <summary>The column chooser while it is open.</summary>
        public Form CustomizationForm { get; private set; }

        public event CustomSummaryEventHandler CustomSummaryCalculate;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event GridMenuEventHandler ShowGridMenu;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event GridMenuItemClickEventHandler GridMenuItemClick;
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler ShowCustomizationForm;

        #region Updates

        internal bool Initializing
        {
            get { return _initCount > 0; }
        }

        public override void BeginInit()
        {
            _initCount++;
        }

        public override void EndInit()
        {
            if (_initCount > 0) _initCount--;
            OnColumnChanged(false);
        }

        public void BeginUpdate()
        {
            _lockCount++;
        }

        public void EndUpdate()
        {
            if (_lockCount > 0) _lockCount--;
            OnColumnChanged(false);
        }

        public void BeginSort()
        {
            BeginUpdate();
        }

        public void EndSort()
        {
            EndUpdate();
        }

        internal void OnDataChanged()
        {
            _rowsValid = false;
            _summariesValid = false;
        }

        internal void OnColumnChanged(bool layoutOnly)
        {
            if (!layoutOnly) _rowsValid = false;
            _summariesValid = false;
            if (_initCount == 0 && _lockCount == 0 && GridControl != null) GridControl.SyncGrid();
        }

        #endregion

        #region Columns

        internal DataTable Table
        {
            get
            {
                object source = GridControl == null ? null : GridControl.DataSource;
                return source is DataView ? ((DataView)source).Table : source as DataTable;
            }
        }

        /// <summary>The shown columns that are not grouped, in VisibleIndex order.</summary>
        public List<GridColumn> VisibleColumns
        {
            get
            {
                return Columns.Where(c => c.Visible && c.GroupRaw < 0)
                    .OrderBy(c => c.VisibleRaw).ThenBy(c => Columns.IndexOf(c)).ToList();
            }
        }

        /// <summary>The grouped columns in GroupIndex order.</summary>
        public List<GridColumn> GroupedColumns
        {
            get
            {
                return Columns.Where(c => c.GroupRaw >= 0)
                    .OrderBy(c => c.GroupRaw).ThenBy(c => Columns.IndexOf(c)).ToList();
            }
        }

        internal List<GridColumn> SortedColumns
        {
            get
            {
                return Columns.Where(c => c.SortOrder != ColumnSortOrder.None)
                    .OrderBy(c => c.SortRaw).ThenBy(c => Columns.IndexOf(c)).ToList();
            }
        }

        /// <summary>What the grid shows: the grouped columns first (there are no group rows), then the visible ones.</summary>
        internal List<GridColumn> DisplayColumns
        {
            get
            {
                List<GridColumn> columns = GroupedColumns;
                columns.AddRange(VisibleColumns);
                return columns;
            }
        }

        internal int NextRaw(Func<GridColumn, int> raw)
        {
            int next = 0;
            foreach (GridColumn column in Columns) next = Math.Max(next, raw(column) == int.MaxValue ? 0 : raw(column) + 1);
            return next;
        }

        public GridColumn GetVisibleColumn(int index)
        {
            List<GridColumn> columns = VisibleColumns;
            return index >= 0 && index < columns.Count ? columns[index] : null;
        }

        /// <summary>Replaces the columns by one visible column per field of the data source.</summary>
        public void PopulateColumns()
        {
            BeginUpdate();
            try
            {
                Columns.Clear();
                DataTable table = Table;
                if (table != null)
                {
                    foreach (DataColumn dataColumn in table.Columns)
                    {
                        GridColumn column = new GridColumn();
                        column.Name = "col" + dataColumn.ColumnName;
                        column.FieldName = dataColumn.ColumnName;
                        column.Caption = dataColumn.Caption;
                        Columns.Add(column);
                        column.Visible = true;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public void ClearColumnsFilter()
        {
            BeginUpdate();
            foreach (GridColumn column in Columns) column.FilterInfo = new ColumnFilterInfo();
            EndUpdate();
        }

        public void ClearGrouping()
        {
            BeginUpdate();
            foreach (GridColumn column in Columns) column.GroupIndex = -1;
            EndUpdate();
        }

        public void ClearSorting()
        {
            BeginUpdate();
            foreach (GridColumn column in Columns) column.SortOrder = ColumnSortOrder.None;
            EndUpdate();
        }

        /// <summary>A click on a column header: sorts by that column alone, ascending then descending.</summary>
        internal void SortByClick(GridColumn column)
        {
            // A Shift-click is treated like a plain click here, so sorting is always by this one
            // column plus the grouped ones; DevExpress adds the column to the existing sorting on
            // a Shift-click.
            if (column.OptionsColumn.AllowSort == DefaultBoolean.False) return;
            ColumnSortOrder order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            BeginSort();
            foreach (GridColumn other in Columns)
            {
                if (other.GroupIndex < 0) other.SortOrder = ColumnSortOrder.None;
            }
            column.SortOrder = order;
            EndSort();
        }

        #endregion

        #region Rows

        private DataView Rows
        {
            get
            {
                if (!_rowsValid)
                {
                    DataTable table = Table;
                    _rows = table == null ? null : new DataView(table, GetRowFilter(table), GetSort(table), DataViewRowState.CurrentRows);
                    _rowsValid = true;
                }
                return _rows;
            }
        }

        private string GetSort(DataTable table)
        {
            List<string> parts = new List<string>();
            List<GridColumn> columns = GroupedColumns;
            columns.AddRange(SortedColumns.Where(c => c.GroupIndex < 0));
            foreach (GridColumn column in columns)
            {
                if (!table.Columns.Contains(column.FieldName)) continue;
                parts.Add("[" + column.FieldName.Replace("]", "\\]") + "]" + (column.SortOrder == ColumnSortOrder.Descending ? " DESC" : " ASC"));
            }
            return string.Join(", ", parts);
        }

        /// <summary>
        /// The column filters joined by AND, their decimal literals' m suffix dropped for the
        /// DataView.
        /// </summary>
        private string GetRowFilter(DataTable table)
        {
            List<string> parts = new List<string>();
            foreach (GridColumn column in Columns)
            {
                string filter = column.FilterInfo.FilterString;
                if (filter.Length == 0) continue;
                parts.Add("(" + Regex.Replace(filter, @"'(?:[^']|'')*'|(?<=\d)m\b", m => m.Value.StartsWith("'") ? m.Value : "") + ")");
            }
            return string.Join(" AND ", parts);
        }

        public int RowCount
        {
            get { return Rows == null ? 0 : Rows.Count; }
        }

        public int DataRowCount
        {
            get { return RowCount; }
        }

        public int GetVisibleRowHandle(int rowVisibleIndex)
        {
            return rowVisibleIndex >= 0 && rowVisibleIndex < RowCount ? rowVisibleIndex : InvalidRowHandle;
        }

        /// <summary>There are no group rows.</summary>
        public bool IsGroupRow(int rowHandle)
        {
            return false;
        }

        public bool GetRowExpanded(int rowHandle)
        {
            return false;
        }

        /// <summary>
        /// This does nothing in this stub; DevExpress expands or collapses the group row, and its
        /// child groups too when recursive is set.
        /// </summary>
        public void SetRowExpanded(int rowHandle, bool expanded, bool recursive) { }

        /// <summary>
        /// This does nothing in this stub; DevExpress expands every group row.
        /// </summary>
        public void ExpandAllGroups() { }

        public DataRow GetDataRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < RowCount ? Rows[rowHandle].Row : null;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            return column == null ? null : GetFieldValue(rowHandle, column.FieldName);
        }

        private object GetFieldValue(int rowHandle, string fieldName)
        {
            DataRow row = GetDataRow(rowHandle);
            return row == null || fieldName == null || !row.Table.Columns.Contains(fieldName) ? null : row[fieldName];
        }

        /// <summary>The text of a cell as the grid shows it: lookup or display format, then CustomDrawCell.</summary>
        internal string GetCellText(int rowHandle, GridColumn column)
        {
            object value = GetRowCellValue(rowHandle, column);
            string text;
            RepositoryItemLookUpEdit lookUp = column.ColumnEdit as RepositoryItemLookUpEdit;
            if (lookUp == null || !lookUp.TryGetDisplayText(value, out text))
            {
                text = column.DisplayFormat.GetDisplayText(value);
            }
            // Here the handler's DisplayText also becomes the text that CopyToClipboard and the
            // exports use; in DevExpress, CustomDrawCell only affects how the cell is painted.
            if (CustomDrawCell != null)
            {
                RowCellCustomDrawEventArgs e = new RowCellCustomDrawEventArgs(rowHandle, column, value, text);
                CustomDrawCell(this, e);
                text = e.DisplayText ?? "";
            }
            return text;
        }

        #endregion

        #region Selection

        public int SelectedRowsCount
        {
            get { return SelectedRows.Count; }
        }

        public bool IsRowSelected(int rowHandle)
        {
            return SelectedRows.Contains(rowHandle);
        }

        /// <summary>The rows with a selected cell in the grid.</summary>
        private HashSet<int> SelectedRows
        {
            get
            {
                if (_selectedRows == null)
                {
                    _selectedRows = new HashSet<int>();
                    if (GridControl != null)
                    {
                        foreach (DataGridViewCell cell in GridControl.Grid.SelectedCells) _selectedRows.Add(cell.RowIndex);
                    }
                }
                return _selectedRows;
            }
        }

        /// <summary>Selects the row's cells, as the user's click on the row does.</summary>
        public void SelectRow(int rowHandle)
        {
            if (GridControl == null || rowHandle < 0 || rowHandle >= GridControl.Grid.RowCount) return;
            _selecting = true;
            try
            {
                if (!OptionsSelection.MultiSelect) GridControl.Grid.ClearSelection();
                foreach (DataGridViewCell cell in GridControl.Grid.Rows[rowHandle].Cells) cell.Selected = true;
            }
            finally
            {
                _selecting = false;
            }
            OnGridSelectionChanged();
        }

        public void ClearSelection()
        {
            if (GridControl == null) return;
            _selecting = true;
            try
            {
                GridControl.Grid.ClearSelection();
            }
            finally
            {
                _selecting = false;
            }
            OnGridSelectionChanged();
        }

        internal void OnGridSelectionChanged()
        {
            _selectedRows = null;
            if (_selecting) return;
            // The event always reports a Refresh with no row handle here; DevExpress can report
            // which row was added to or removed from the selection.
            if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, InvalidRowHandle));
        }

        public override void CopyToClipboard()
        {
            if (GridControl == null) return;
            DataGridView grid = GridControl.Grid;
            List<DataGridViewCell> cells = grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            if (cells.Count == 0) return;
            List<int> rows = cells.Select(c => c.RowIndex).Distinct().OrderBy(r => r).ToList();
            List<int> columns = cells.Select(c => c.ColumnIndex).Distinct().OrderBy(c => grid.Columns[c].DisplayIndex).ToList();
            StringBuilder text = new StringBuilder();
            foreach (int row in rows)
            {
                List<string> line = new List<string>();
                foreach (int column in columns)
                {
                    line.Add(grid[column, row].Selected ? GetCellText(row, (GridColumn)grid.Columns[column].Tag) : "");
                }
                text.Append(string.Join("\t", line)).Append("\r\n");
            }
            Clipboard.SetText(text.ToString());
        }

        #endregion

        #region Summaries

        /// <summary>The summaries are calculated again when next read or shown.</summary>
        public void UpdateSummary()
        {
            _summariesValid = false;
            if (GridControl != null) GridControl.Footer.Invalidate();
        }

        internal string GetFooterText(GridColumn column)
        {
            return column.Summary.Count == 0 ? "" : column.SummaryItem.GetDisplayText();
        }

        /// <summary>Calculates the column (footer) summaries; there are no group rows to sum.</summary>
        internal void EnsureSummaries()
        {
            if (_summariesValid || _calculating) return;
            _calculating = true;
            try
            {
                foreach (GridColumn column in Columns)
                {
                    foreach (GridSummaryItem item in column.Summary)
                    {
                        item.Value = Calculate(item, item.FieldName.Length > 0 ? item.FieldName : column.FieldName);
                    }
                }
                _summariesValid = true;
            }
            finally
            {
                _calculating = false;
            }
        }

        private object Calculate(GridSummaryItem item, string fieldName)
        {
            int rowCount = RowCount;
            switch (item.SummaryType)
            {
                case SummaryItemType.None:
                    return null;
                case SummaryItemType.Count:
                    return rowCount;
                case SummaryItemType.Custom:
                    CustomSummaryEventArgs e = new CustomSummaryEventArgs(item, GetFieldValue);
                    e.SummaryProcess = CustomSummaryProcess.Start;
                    RaiseCustomSummary(e);
                    e.SummaryProcess = CustomSummaryProcess.Calculate;
                    for (int row = 0; row < rowCount; row++)
                    {
                        e.RowHandle = row;
                        e.FieldValue = GetFieldValue(row, fieldName);
                        RaiseCustomSummary(e);
                    }
                    e.RowHandle = InvalidRowHandle;
                    e.FieldValue = null;
                    e.SummaryProcess = CustomSummaryProcess.Finalize;
                    RaiseCustomSummary(e);
                    return e.TotalValue;
            }
            List<object> values = new List<object>();
            for (int row = 0; row < rowCount; row++)
            {
                object value = GetFieldValue(row, fieldName);
                if (value != null && !(value is DBNull)) values.Add(value);
            }
            switch (item.SummaryType)
            {
                case SummaryItemType.Sum:
                    return values.Sum(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                case SummaryItemType.Average:
                    return values.Count == 0 ? 0m : values.Average(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                case SummaryItemType.Min:
                    return values.Count == 0 ? null : values.OrderBy(v => v).First();
                default:
                    return values.Count == 0 ? null : values.OrderByDescending(v => v).First();
            }
        }

        private void RaiseCustomSummary(CustomSummaryEventArgs e)
        {
            if (CustomSummaryCalculate != null) CustomSummaryCalculate(this, e);
        }

        #endregion

        #region Hit test and menus

        /// <summary>What is at the point (in the grid control's client coordinates).</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            GridHitInfo hitInfo = new GridHitInfo();
            if (GridControl == null) return hitInfo;
            DataGridView grid = GridControl.Grid;
            Panel footer = GridControl.Footer;
            if (footer.Visible && footer.Bounds.Contains(point))
            {
                hitInfo.Column = GridControl.ColumnAtFooterX(point.X - grid.Left);
                hitInfo.HitTest = hitInfo.Column == null ? GridHitTest.Footer : GridHitTest.ColumnFooter;
            }
            else if (grid.Bounds.Contains(point))
            {
                DataGridView.HitTestInfo gridHit = grid.HitTest(point.X - grid.Left, point.Y - grid.Top);
                if (gridHit.ColumnIndex >= 0 && gridHit.ColumnIndex < grid.Columns.Count)
                {
                    if (gridHit.Type == DataGridViewHitTestType.Cell)
                    {
                        hitInfo.HitTest = GridHitTest.RowCell;
                        hitInfo.RowHandle = gridHit.RowIndex;
                        hitInfo.Column = (GridColumn)grid.Columns[gridHit.ColumnIndex].Tag;
                    }
                    else if (gridHit.Type == DataGridViewHitTestType.ColumnHeader)
                    {
                        hitInfo.HitTest = GridHitTest.Column;
                        hitInfo.Column = (GridColumn)grid.Columns[gridHit.ColumnIndex].Tag;
                    }
                }
            }
            return hitInfo;
        }

        /// <summary>
        /// The user's right-click on a column's footer cell: the footer menu (Sum, Min, Max,
        /// Average, Count, None) is made, ShowGridMenu and PopupMenuShowing are raised, and the
        /// menu is returned (null when a handler disallowed it). Choosing an item
        /// (DXMenuItem.PerformClick) raises GridMenuItemClick.
        /// </summary>
        public GridViewMenu ShowFooterMenu(GridColumn column)
        {
            GridHitInfo hitInfo = new GridHitInfo();
            hitInfo.HitTest = GridHitTest.ColumnFooter;
            hitInfo.Column = column;
            return RaiseMenu(GridMenuType.Summary, CreateFooterMenu(column), hitInfo, Point.Empty);
        }

        /// <summary>
        /// Test hook of the stand-in (DevExpress has no such member): the user's click on a shown
        /// cell: the cell is made current (scrolled into view), the mouse pointer moved over it and
        /// Click raised, as the grid raises it.
        /// </summary>
        public void ClickCell(int rowHandle, GridColumn column)
        {
            DataGridView grid = GridControl.Grid;
            int index = grid.Columns.Cast<DataGridViewColumn>().First(c => c.Tag == column).Index;
            grid.CurrentCell = grid[index, rowHandle];
            Rectangle cell = grid.GetCellDisplayRectangle(index, rowHandle, false);
            Cursor.Position = grid.PointToScreen(new Point(cell.Left + cell.Width / 2, cell.Top + cell.Height / 2));
            RaiseClick();
        }

        internal void ShowMenuAt(Point point, GridHitInfo hitInfo)
        {
            GridViewMenu menu;
            if (hitInfo.HitTest == GridHitTest.ColumnFooter)
            {
                menu = RaiseMenu(GridMenuType.Summary, CreateFooterMenu(hitInfo.Column), hitInfo, point);
            }
            else if (hitInfo.HitTest == GridHitTest.Column)
            {
                menu = RaiseMenu(GridMenuType.Column, CreateColumnMenu(hitInfo.Column), hitInfo, point);
            }
            else if (hitInfo.HitTest == GridHitTest.RowCell)
            {
                menu = RaiseMenu(GridMenuType.Row, null, hitInfo, point);
            }
            else
            {
                return;
            }
            if (menu == null || menu.Items.Count == 0) return;
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (DXMenuItem item in menu.Items)
            {
                DXMenuItem dxItem = item;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption);
                menuItem.Enabled = item.Enabled;
                menuItem.Checked = item is DXMenuCheckItem && ((DXMenuCheckItem)item).Checked;
                menuItem.Click += delegate { dxItem.PerformClick(); };
                strip.Items.Add(menuItem);
            }
            strip.Closed += delegate { GridControl.BeginInvoke(new MethodInvoker(strip.Dispose)); };
            strip.Show(GridControl, point);
        }

        private GridViewMenu RaiseMenu(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo, Point point)
        {
            PopupMenuShowingEventArgs e = new PopupMenuShowingEventArgs(menuType, menu, hitInfo, point);
            if (ShowGridMenu != null) ShowGridMenu(this, e);
            if (PopupMenuShowing != null) PopupMenuShowing(this, e);
            return e.Allow ? e.Menu : null;
        }

        private GridViewFooterMenu CreateFooterMenu(GridColumn column)
        {
            GridViewFooterMenu menu = new GridViewFooterMenu(this, column);
            if (column == null) return menu;
            SummaryItemType current = column.SummaryItem.SummaryType;
            bool numeric = GridColumn.IsNumeric(column.ColumnType);
            AddFooterItem(menu, "Sum", GridStringId.MenuFooterSum, SummaryItemType.Sum, current, numeric);
            AddFooterItem(menu, "Min", GridStringId.MenuFooterMin, SummaryItemType.Min, current, true);
            AddFooterItem(menu, "Max", GridStringId.MenuFooterMax, SummaryItemType.Max, current, true);
            AddFooterItem(menu, "Average", GridStringId.MenuFooterAverage, SummaryItemType.Average, current, numeric);
            AddFooterItem(menu, "Count", GridStringId.MenuFooterCount, SummaryItemType.Count, current, true);
            AddFooterItem(menu, "None", GridStringId.MenuFooterNone, SummaryItemType.None, current, true);
            return menu;
        }

        private void AddFooterItem(GridViewFooterMenu menu, string caption, GridStringId id, SummaryItemType type, SummaryItemType current, bool enabled)
        {
            DXMenuCheckItem item = new DXMenuCheckItem(caption, type == current);
            item.Tag = id;
            item.Enabled = enabled;
            GridColumn column = menu.Column;
            item.Click += delegate { FooterItemClick(column, type); };
            menu.Items.Add(item);
        }

        private void FooterItemClick(GridColumn column, SummaryItemType type)
        {
            GridSummaryItem summaryItem = column.SummaryItem;
            // The item chosen in a column's footer is calculated over that column's field.
            if (summaryItem.FieldName.Length == 0) summaryItem.FieldName = column.FieldName;
            string format = type == SummaryItemType.Sum ? "SUM={0:0.##}" : type == SummaryItemType.Min ? "MIN={0}"
                : type == SummaryItemType.Max ? "MAX={0}" : type == SummaryItemType.Average ? "AVG={0:0.##}"
                : type == SummaryItemType.Count ? "{0}" : "";
            GridMenuItemClickEventArgs e = new GridMenuItemClickEventArgs(GridMenuType.Summary, column, summaryItem, type, format);
            if (GridMenuItemClick != null) GridMenuItemClick(this, e);
            if (!e.Handled)
            {
                summaryItem.SummaryType = e.SummaryType;
                summaryItem.DisplayFormat = e.SummaryFormat;
            }
            UpdateSummary();
        }

        private GridViewColumnMenu CreateColumnMenu(GridColumn column)
        {
            GridViewColumnMenu menu = new GridViewColumnMenu(this, column);
            AddColumnItem(menu, "Sort Ascending", GridStringId.MenuColumnSortAscending, () => { ClearSorting(); column.SortOrder = ColumnSortOrder.Ascending; });
            AddColumnItem(menu, "Sort Descending", GridStringId.MenuColumnSortDescending, () => { ClearSorting(); column.SortOrder = ColumnSortOrder.Descending; });
            AddColumnItem(menu, "Clear Sorting", GridStringId.MenuColumnClearSorting, ClearSorting);
            if (column.GroupIndex < 0)
            {
                AddColumnItem(menu, "Group By This Column", GridStringId.MenuColumnGroup, () => column.GroupIndex = GroupedColumns.Count);
            }
            else
            {
                AddColumnItem(menu, "UnGroup", GridStringId.MenuColumnUnGroup, () => column.GroupIndex = -1);
            }
            AddColumnItem(menu, "Column Chooser", GridStringId.MenuColumnColumnCustomization, ShowCustomization);
            AddColumnItem(menu, "Best Fit", GridStringId.MenuColumnBestFit, column.BestFit);
            return menu;
        }

        private void AddColumnItem(GridViewColumnMenu menu, string caption, GridStringId id, Action action)
        {
            DXMenuItem item = new DXMenuItem(caption);
            item.Tag = id;
            GridColumn column = menu.Column;
            item.Click += delegate
            {
                GridMenuItemClickEventArgs e = new GridMenuItemClickEventArgs(GridMenuType.Column, column, null, SummaryItemType.None, "");
                if (GridMenuItemClick != null) GridMenuItemClick(this, e);
                if (!e.Handled) action();
            };
            menu.Items.Add(item);
        }

        /// <summary>The column chooser: a check list of the columns that may be shown or hidden.</summary>
        private void ShowCustomization()
        {
            if (CustomizationForm != null)
            {
                CustomizationForm.Activate();
                return;
            }
            Form form = new Form();
            form.Text = "Customization";
            form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = GridControl.PointToScreen(new Point(Math.Max(0, GridControl.Width - 200), Math.Max(0, GridControl.Height - 200)));
            form.Size = new Size(200, 200);
            CheckedListBox list = new CheckedListBox();
            list.Dock = DockStyle.Fill;
            list.CheckOnClick = true;
            List<GridColumn> columns = Columns.Where(c => c.OptionsColumn.ShowInCustomizationForm).ToList();
            foreach (GridColumn column in columns) list.Items.Add(column.GetCaption(), column.Visible);
            list.ItemCheck += delegate (object sender, ItemCheckEventArgs e) { columns[e.Index].Visible = e.NewValue == CheckState.Checked; };
            form.Controls.Add(list);
            form.FormClosed += delegate { CustomizationForm = null; };
            CustomizationForm = form;
            form.Show(GridControl.FindForm());
            if (ShowCustomizationForm != null) ShowCustomizationForm(this, EventArgs.Empty);
        }

        #endregion

        #region Layout

        public void SaveLayoutToStream(Stream stream)
        {
            SaveLayoutToStream(stream, OptionsLayoutBase.FullLayout);
        }

        /// <summary>
        /// Writes whether the footer shows, the columns (name, field, caption, positions, width,
        /// filter, display format, footer summaries) and the group summaries as XML; string tags
        /// are kept.
        /// </summary>
        public void SaveLayoutToStream(Stream stream, OptionsLayoutBase options)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;
            settings.CloseOutput = false;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement("GridView");
                writer.WriteAttributeString("ShowFooter", OptionsView.ShowFooter ? "true" : "false");
                foreach (GridColumn column in Columns)
                {
                    writer.WriteStartElement("Column");
                    writer.WriteAttributeString("Name", column.Name ?? "");
                    writer.WriteAttributeString("FieldName", column.FieldName);
                    writer.WriteAttributeString("Caption", column.Caption);
                    writer.WriteAttributeString("VisibleIndex", Int(column.Visible ? (column.GroupIndex >= 0 ? column.VisibleRaw : column.VisibleIndex) : -1));
                    writer.WriteAttributeString("Width", Int(column.Width));
                    writer.WriteAttributeString("SortOrder", column.SortOrder.ToString());
                    writer.WriteAttributeString("SortIndex", Int(column.SortIndex));
                    writer.WriteAttributeString("GroupIndex", Int(column.GroupIndex));
                    writer.WriteAttributeString("Filter", column.FilterInfo.FilterString);
                    writer.WriteAttributeString("FilterText", column.FilterInfo.DisplayText);
                    writer.WriteAttributeString("FormatType", column.DisplayFormat.FormatType.ToString());
                    writer.WriteAttributeString("FormatString", column.DisplayFormat.FormatString ?? "");
                    foreach (GridSummaryItem item in column.Summary) WriteSummary(writer, "Summary", item);
                    writer.WriteEndElement();
                }
                foreach (GridSummaryItem item in GroupSummary) WriteSummary(writer, "GroupSummary", item);
                writer.WriteEndElement();
            }
        }

        private static void WriteSummary(XmlWriter writer, string name, GridSummaryItem item)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString("SummaryType", item.SummaryType.ToString());
            writer.WriteAttributeString("FieldName", item.FieldName);
            writer.WriteAttributeString("DisplayFormat", item.DisplayFormat);
            GridGroupSummaryItem groupItem = item as GridGroupSummaryItem;
            if (groupItem != null) writer.WriteAttributeString("ShowInGroupColumnFooter", groupItem.ShowInGroupColumnFooterName ?? "");
            if (item.Tag is string) writer.WriteAttributeString("Tag", (string)item.Tag);
            writer.WriteEndElement();
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            RestoreLayoutFromStream(stream, OptionsLayoutBase.FullLayout);
        }

        /// <summary>
        /// Reads a layout that SaveLayoutToStream wrote: each column is matched by name (then by
        /// field name) or added, and takes the saved settings; the group summaries are replaced.
        /// </summary>
        public void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            BeginInit();
            try
            {
                if (document.DocumentElement.HasAttribute("ShowFooter")) OptionsView.ShowFooter = document.DocumentElement.GetAttribute("ShowFooter") == "true";
                foreach (XmlElement element in document.DocumentElement.SelectNodes("Column"))
                {
                    string name = element.GetAttribute("Name");
                    string fieldName = element.GetAttribute("FieldName");
                    GridColumn column = Columns.FirstOrDefault(c => name.Length > 0 && c.Name == name) ?? (name.Length == 0 ? Columns[fieldName] : null);
                    if (column == null)
                    {
                        column = new GridColumn();
                        column.Name = name;
                        Columns.Add(column);
                    }
                    column.FieldName = fieldName;
                    column.Caption = element.GetAttribute("Caption");
                    column.Width = int.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture);
                    column.SetLayout(int.Parse(element.GetAttribute("VisibleIndex"), CultureInfo.InvariantCulture),
                        (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), element.GetAttribute("SortOrder")),
                        int.Parse(element.GetAttribute("SortIndex"), CultureInfo.InvariantCulture),
                        int.Parse(element.GetAttribute("GroupIndex"), CultureInfo.InvariantCulture));
                    column.FilterInfo = new ColumnFilterInfo(element.GetAttribute("Filter"), element.GetAttribute("FilterText"));
                    column.DisplayFormat.FormatType = (FormatType)Enum.Parse(typeof(FormatType), element.GetAttribute("FormatType"));
                    column.DisplayFormat.FormatString = element.GetAttribute("FormatString");
                    int index = 0;
                    foreach (XmlElement summary in element.SelectNodes("Summary"))
                    {
                        if (index >= column.Summary.Count) column.Summary.Add(new GridColumnSummaryItem());
                        ReadSummary(summary, column.Summary[index++]);
                    }
                }
                GroupSummary.Clear();
                foreach (XmlElement summary in document.DocumentElement.SelectNodes("GroupSummary"))
                {
                    GridGroupSummaryItem item = new GridGroupSummaryItem();
                    ReadSummary(summary, item);
                    string footerColumn = summary.GetAttribute("ShowInGroupColumnFooter");
                    item.ShowInGroupColumnFooter = Columns.FirstOrDefault(c => footerColumn.Length > 0 && c.Name == footerColumn);
                    GroupSummary.Add(item);
                }
            }
            finally
            {
                EndInit();
            }
        }

        private static void ReadSummary(XmlElement element, GridSummaryItem item)
        {
            item.SummaryType = (SummaryItemType)Enum.Parse(typeof(SummaryItemType), element.GetAttribute("SummaryType"));
            item.FieldName = element.GetAttribute("FieldName");
            item.DisplayFormat = element.GetAttribute("DisplayFormat");
            if (element.HasAttribute("Tag")) item.Tag = element.GetAttribute("Tag");
        }

        private static string Int(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        #region Export

        public override GridViewExportLink CreateExportLink(IExportProvider provider)
        {
            return new GridViewExportLink(this, provider);
        }

        public override void ExportToXls(string filePath)
        {
            new GridViewExportLink(this, new ExportXlsProvider(filePath)).ExportTo(true);
        }

        public override void ExportToXlsx(string filePath)
        {
            new GridViewExportLink(this, new ExportXlsxProvider(filePath)).ExportTo(true);
        }

        /// <summary>The captions and cell texts of the shown columns, row by row.</summary>
        internal void GetTexts(out List<GridColumn> columns, out List<string[]> rows)
        {
            columns = DisplayColumns;
            rows = new List<string[]>();
            for (int row = 0; row < RowCount; row++)
            {
                string[] texts = new string[columns.Count];
                for (int i = 0; i < columns.Count; i++) texts[i] = GetCellText(row, columns[i]);
                rows.Add(texts);
            }
        }

        #endregion
    }
}

namespace DevExpress.XtraGrid.Menu
{
    public class GridViewMenu : DXPopupMenu
    {
        internal GridViewMenu(GridView view)
        {
            View = view;
        }

        public GridView View { get; }
    }

    /// <summary>A column footer's menu: the summary kinds.</summary>
    public class GridViewFooterMenu : GridViewMenu
    {
        internal GridViewFooterMenu(GridView view, GridColumn column) : base(view)
        {
            Column = column;
        }

        public GridColumn Column { get; }
    }

    /// <summary>A column header's menu: sorting, grouping, the column chooser, best fit.</summary>
    public class GridViewColumnMenu : GridViewMenu
    {
        internal GridViewColumnMenu(GridView view, GridColumn column) : base(view)
        {
            Column = column;
        }

        public GridColumn Column { get; }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    /// <summary>The ids of the grid menus' items (the items' Tag).</summary>
    public enum GridStringId
    {
        MenuFooterSum,
        MenuFooterMin,
        MenuFooterMax,
        MenuFooterCount,
        MenuFooterAverage,
        MenuFooterNone,
        MenuFooterCopySummary,
        MenuColumnSortAscending,
        MenuColumnSortDescending,
        MenuColumnClearSorting,
        MenuColumnGroup,
        MenuColumnUnGroup,
        MenuColumnColumnCustomization,
        MenuColumnFilterEditor,
        MenuColumnBestFit,
    }
}
