// Stand-in of DevExpress WinForms (DevExpress.XtraGrid): the grid control shows its main view's
// rows in a plain DataGridView (virtual mode) with a footer strip for the column summaries; the
// summary items and their collections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControlNavigator
    {
        public string Name { get; set; }
    }

    public class ViewCollection : List<BaseView> { }

    public class GridControl : Control, ISupportInitialize
    {
        private BaseView _mainView;
        private object _dataSource;
        private int _lockCount;
        private bool _syncing;

        /// <summary>The rows and visible columns of the main view.</summary>
        internal readonly DataGridView Grid;

        /// <summary>The column summaries of the main view, under the columns they belong to.</summary>
        internal readonly Panel Footer;

        public GridControl()
        {
            Grid = new DataGridView();
            Grid.Dock = DockStyle.Fill;
            Grid.VirtualMode = true;
            // Cells cannot be edited in this stub, whatever OptionsBehavior.Editable says;
            // DevExpress lets the user edit cells while that option is true.
            Grid.ReadOnly = true;
            Grid.AllowUserToAddRows = false;
            Grid.AllowUserToDeleteRows = false;
            Grid.AllowUserToResizeRows = false;
            Grid.RowHeadersVisible = false;
            Grid.AutoGenerateColumns = false;
            Grid.CellValueNeeded += Grid_CellValueNeeded;
            Grid.CellClick += delegate { if (View != null) View.RaiseClick(); };
            Grid.CellDoubleClick += delegate { if (View != null) View.RaiseDoubleClick(); };
            Grid.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
            Grid.ColumnWidthChanged += Grid_ColumnWidthChanged;
            Grid.SelectionChanged += delegate { if (View != null) View.OnGridSelectionChanged(); };
            Grid.Scroll += delegate { Footer.Invalidate(); };
            Grid.MouseMove += delegate (object sender, MouseEventArgs e) { if (View != null) View.RaiseMouseMove(Translate(e, Grid)); };
            Grid.MouseDown += delegate (object sender, MouseEventArgs e) { OnMouseDown(Translate(e, Grid)); };
            Grid.MouseUp += Grid_MouseUp;
            Grid.KeyDown += Grid_KeyDown;

            Footer = new Panel();
            Footer.Dock = DockStyle.Bottom;
            Footer.Height = 20;
            Footer.Visible = false;
            Footer.BorderStyle = BorderStyle.FixedSingle;
            Footer.Paint += Footer_Paint;
            Footer.MouseUp += Footer_MouseUp;

            Controls.Add(Grid);
            Controls.Add(Footer);
        }

        public BaseView MainView
        {
            get { return _mainView; }
            set
            {
                _mainView = value;
                if (value != null)
                {
                    value.SetGridControl(this);
                    if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                }
                SyncGrid();
            }
        }

        public BaseView FocusedView
        {
            // This always gives the main view in this stub; in DevExpress a focused detail view
            // can be returned instead.
            get { return _mainView; }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                if (View != null) View.OnDataChanged();
                SyncGrid();
            }
        }

        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public GridControlNavigator EmbeddedNavigator { get; } = new GridControlNavigator();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        internal GridView View
        {
            get { return _mainView as GridView; }
        }

        public void ForceInitialize()
        {
            SyncGrid();
        }

        /// <summary>Shows the data source's current rows again.</summary>
        public void RefreshDataSource()
        {
            if (View != null) View.OnDataChanged();
            SyncGrid();
        }

        public void BeginUpdate()
        {
            _lockCount++;
        }

        public void EndUpdate()
        {
            if (_lockCount > 0) _lockCount--;
            SyncGrid();
        }

        public void BeginInit()
        {
            _lockCount++;
        }

        public void EndInit()
        {
            EndUpdate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Grid.Focus();
        }

        /// <summary>
        /// Makes the DataGridView show the view's display columns (grouped columns first, then the
        /// visible ones in VisibleIndex order) and its row count.
        /// </summary>
        internal void SyncGrid()
        {
            GridView view = View;
            if (_lockCount > 0 || _syncing) return;
            _syncing = true;
            try
            {
                List<GridColumn> columns = view == null ? new List<GridColumn>() : view.DisplayColumns;
                bool same = Grid.Columns.Count == columns.Count;
                for (int i = 0; same && i < columns.Count; i++)
                {
                    same = Grid.Columns[i].Tag == columns[i];
                }
                if (!same)
                {
                    Grid.RowCount = 0;
                    Grid.Columns.Clear();
                    foreach (GridColumn column in columns)
                    {
                        DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
                        gridColumn.Tag = column;
                        gridColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                        Grid.Columns.Add(gridColumn);
                    }
                }
                foreach (DataGridViewColumn gridColumn in Grid.Columns)
                {
                    GridColumn column = (GridColumn)gridColumn.Tag;
                    gridColumn.HeaderText = column.GetCaption();
                    gridColumn.Width = Math.Max(column.Width, 5);
                    gridColumn.HeaderCell.SortGlyphDirection =
                        column.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending :
                        column.SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
                    column.ApplyCellStyle(gridColumn.DefaultCellStyle);
                }
                if (view != null)
                {
                    Grid.MultiSelect = view.OptionsSelection.MultiSelect;
                    DataGridViewSelectionMode mode = view.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect
                        ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
                    if (Grid.SelectionMode != mode) Grid.SelectionMode = mode;
                    Footer.Visible = view.OptionsView.ShowFooter;
                }
                int rowCount = view == null || Grid.Columns.Count == 0 ? 0 : view.RowCount;
                if (Grid.RowCount != rowCount)
                {
                    Grid.RowCount = rowCount;
                    if (view != null) view.OnGridSelectionChanged();
                }
                Grid.Invalidate();
                Footer.Invalidate();
            }
            finally
            {
                _syncing = false;
            }
        }

        internal GridColumn ColumnAtFooterX(int x)
        {
            for (int i = 0; i < Grid.Columns.Count; i++)
            {
                Rectangle bounds = Grid.GetColumnDisplayRectangle(i, false);
                if (bounds.Width > 0 && x >= bounds.Left && x < bounds.Right) return (GridColumn)Grid.Columns[i].Tag;
            }
            return null;
        }

        private MouseEventArgs Translate(MouseEventArgs e, Control child)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + child.Left, e.Y + child.Top, e.Delta);
        }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (View != null && e.ColumnIndex < Grid.Columns.Count)
            {
                e.Value = View.GetCellText(e.RowIndex, (GridColumn)Grid.Columns[e.ColumnIndex].Tag);
            }
        }

        private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && View != null && e.ColumnIndex >= 0)
            {
                View.SortByClick((GridColumn)Grid.Columns[e.ColumnIndex].Tag);
            }
        }

        private void Grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!_syncing && e.Column.Tag is GridColumn)
            {
                ((GridColumn)e.Column.Tag).SetWidthFromGrid(e.Column.Width);
                Footer.Invalidate();
            }
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (View != null) View.RaiseKeyDown(e);
            if (!e.Handled) OnKeyDown(e);
        }

        private void Grid_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && View != null)
            {
                Point point = new Point(e.X + Grid.Left, e.Y + Grid.Top);
                View.ShowMenuAt(point, View.CalcHitInfo(point));
            }
        }

        private void Footer_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && View != null)
            {
                Point point = new Point(e.X + Footer.Left, e.Y + Footer.Top);
                View.ShowMenuAt(point, View.CalcHitInfo(point));
            }
        }

        private void Footer_Paint(object sender, PaintEventArgs e)
        {
            if (View == null) return;
            for (int i = 0; i < Grid.Columns.Count; i++)
            {
                Rectangle bounds = Grid.GetColumnDisplayRectangle(i, false);
                if (bounds.Width <= 0) continue;
                GridColumn column = (GridColumn)Grid.Columns[i].Tag;
                string text = View.GetFooterText(column);
                if (text.Length == 0) continue;
                Rectangle cell = new Rectangle(bounds.Left + Grid.Left, 0, bounds.Width, Footer.ClientSize.Height);
                TextRenderer.DrawText(e.Graphics, text, Font, cell, ForeColor,
                    TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }

    /// <summary>
    /// A summary: its kind, the field it is calculated over, its display format and tag. Its value
    /// is calculated by the view when read.
    /// </summary>
    public class GridSummaryItem
    {
        private SummaryItemType _summaryType = SummaryItemType.None;
        private string _fieldName = "";
        private string _displayFormat = "";
        private object _tag;
        internal object Value;

        public GridSummaryItem() { }

        public GridSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat, object tag)
        {
            _summaryType = summaryType;
            _fieldName = fieldName ?? "";
            _displayFormat = displayFormat ?? "";
            _tag = tag;
        }

        public GridSummaryItemCollection Collection { get; internal set; }

        public SummaryItemType SummaryType
        {
            get { return _summaryType; }
            set { _summaryType = value; Changed(); }
        }

        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value ?? ""; Changed(); }
        }

        public string DisplayFormat
        {
            get { return _displayFormat; }
            set { _displayFormat = value ?? ""; Changed(); }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; Changed(); }
        }

        public object SummaryValue
        {
            get
            {
                GridView view = Collection == null ? null : Collection.View;
                if (view != null) view.EnsureSummaries();
                return Value;
            }
        }

        internal string GetDisplayText()
        {
            object value = SummaryValue;
            if (value == null || _summaryType == SummaryItemType.None) return "";
            string format = _displayFormat.Length == 0 ? "{0}" : _displayFormat;
            try
            {
                return string.Format(format, value);
            }
            catch (FormatException)
            {
                return value.ToString();
            }
        }

        private void Changed()
        {
            if (Collection != null) Collection.OnChanged();
        }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        public GridColumnSummaryItem() { }

        public GridColumnSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat, object tag)
            : base(summaryType, fieldName, displayFormat, tag) { }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        private GridColumn _showInGroupColumnFooter;

        public GridGroupSummaryItem() { }

        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat, object tag)
            : base(summaryType, fieldName, displayFormat, tag)
        {
            _showInGroupColumnFooter = showInGroupColumnFooter;
            ShowInGroupColumnFooterName = showInGroupColumnFooter == null ? "" : showInGroupColumnFooter.Name;
        }

        public GridColumn ShowInGroupColumnFooter
        {
            get { return _showInGroupColumnFooter; }
            set
            {
                _showInGroupColumnFooter = value;
                ShowInGroupColumnFooterName = value == null ? "" : value.Name;
            }
        }

        public string ShowInGroupColumnFooterName { get; set; }
    }

    /// <summary>Summary items of a column's footer or of a view's groups.</summary>
    public class GridSummaryItemCollection : Collection<GridSummaryItem>
    {
        private int _lockCount;

        internal GridSummaryItemCollection(Func<GridView> view)
        {
            ViewGetter = view;
        }

        internal readonly Func<GridView> ViewGetter;

        internal GridView View
        {
            get { return ViewGetter(); }
        }

        public void AddRange(GridSummaryItem[] items)
        {
            foreach (GridSummaryItem item in items) Add(item);
        }

        public void BeginUpdate()
        {
            _lockCount++;
        }

        public void EndUpdate()
        {
            if (_lockCount > 0) _lockCount--;
            OnChanged();
        }

        internal void OnChanged()
        {
            GridView view = View;
            if (_lockCount == 0 && view != null) view.UpdateSummary();
        }

        protected override void InsertItem(int index, GridSummaryItem item)
        {
            item.Collection = this;
            base.InsertItem(index, item);
            OnChanged();
        }

        protected override void SetItem(int index, GridSummaryItem item)
        {
            item.Collection = this;
            base.SetItem(index, item);
            OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Collection = null;
            base.RemoveItem(index);
            OnChanged();
        }

        protected override void ClearItems()
        {
            foreach (GridSummaryItem item in this) item.Collection = null;
            base.ClearItems();
            OnChanged();
        }
    }

    public class GridGroupSummaryItemCollection : GridSummaryItemCollection
    {
        internal GridGroupSummaryItemCollection(Func<GridView> view) : base(view) { }

        public GridGroupSummaryItem Add(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter)
        {
            GridGroupSummaryItem item = new GridGroupSummaryItem(summaryType, fieldName, showInGroupColumnFooter, "", null);
            Add(item);
            return item;
        }
    }
}
