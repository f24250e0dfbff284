/*
 * Shows a frozen copy of another grid's rows and layout, and lets the user print it, copy it, take
 * further snapshots, and export it to Excel or XML. A caller creates the form, shows it and then
 * calls CloneGrid. CloneGrid copies only the rows that pass the source grid's column filters into
 * a new DataTable, restores the source's layout and summary tags, and resets the per-field format
 * cache. Several steps read a companion column: the cell drawer, the custom summary code and the
 * Excel export each look at the column beside a decimal field, named by the field name plus
 * SmartListIntegrator.FIELDNAMESUFFIX, for preformatted text or format options. The summary menu
 * handlers turn built-in summaries into Custom ones whose Tag names the operation, and
 * CustomSummaryCalculate dispatches on that Tag. Selection changes force the summaries to be
 * recalculated, so a summary covers either the selected rows or all rows.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Forms;
using Excel = Microsoft.Office.Interop.Excel;

#endregion

namespace LannoTro.AdvancedSmartList
{
    internal class SnapshotForm : DexMDIChildForm
    {
        #region Private Members

        /// <summary>
        /// Set by CloneGrid from the session's functional currency each time a grid is cloned.
        /// </summary>
        private Currency _functionalCurrency;
        /// <summary>
        /// Cache of FormattingOptions keyed by summary field name. It is filled lazily at the
        /// Finalize step of a custom summary. CloneGrid replaces it with an empty table, so custom
        /// summaries depend on CloneGrid having run: while it is null, the lookup throws into the
        /// summary's fallback catch.
        /// </summary>
        private Hashtable _columnFormats = null;
        /// <summary>
        /// Built from the session in the constructor and used for printing and print preview. It is
        /// disposed and cleared in Dispose.
        /// </summary>
        private XtraHelper _xtraHelper;

        #endregion

        #region Designer variables

        protected ImageList toolbarImageList;
        private GridControl detailGridControl;
        private GridView detailView;
        private BarManager barManager;
        private BarAndDockingController barController;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private Bar toolbar;
        private BarSubItem excelExportList;
        private BarButtonItem excelExportButton;
        public BarButtonItem excelExportButtonNoCurr;
        private BarButtonItem helpButton;
        private BarButtonItem printButton;
        private BarButtonItem printPreviewButton;
        private PrintingSystem printingSystem;
        private PrintableComponentLink gridPrintLink;
        private BarButtonItem snapshotButton;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Popup shown when a data row is right-clicked; it holds the single Copy item.
        /// </summary>
        internal ContextMenu ContextMenu1;
        internal MenuItem Copy;
        private BarEditItem spacerBarItem;
        private RepositoryItemTextEdit spacerBarItemEdit;
        private BarEditItem toolbarTitle;
        private BarEditItem barEditItem1;
        private BarEditItem barEditItem2;
        private BarButtonItem xmlExportButton;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent creates the controls and wires every event handler below, so the
        /// helper is built only after the form's controls exist.
        /// </summary>
        public SnapshotForm()
        {
            InitializeComponent();
            _xtraHelper = new XtraHelper(ThisApplication.Session);
        }

        #endregion

        #region DEX Events

        /// <summary>
        /// Applies the host application's toolbar styling to this form's bar manager once the form
        /// is loaded in the host.
        /// </summary>
        private void SnapshotForm_LoadedInHostApplication(object sender, EventArgs e)
        {
            XtraHelper.SetToolbarStyle(HostApplication, barManager);
        }

        #endregion 

        #region Events

        /// <summary>
        /// Runs for every cell painted. Cells of non-decimal columns keep the grid's own text.
        /// </summary>
        private void detailView_CustomDrawCell(Object sender, RowCellCustomDrawEventArgs e)
        {
            // If the column contains currency values, display its value in the FunctionalCurrency format
            if (e.Column.ColumnType == typeof(decimal))
            {
                // MainView is the detailView set in InitializeComponent, so the value is read from
                // the same view that is being drawn.
                GridView mainView = detailGridControl.MainView as GridView;
                // Display text comes from the companion column, named as the field name plus a
                // fixed suffix, which holds preformatted text; a cell without text keeps the value's
                // own display text.
                e.DisplayText = mainView.GetRowCellValue(e.RowHandle, detailView.Columns[e.Column.FieldName + SmartListIntegrator.FIELDNAMESUFFIX]) as string ?? e.DisplayText; 
            }
        }

        /// <summary>
        /// Handles PopupMenuShowing for three menus: the column header menu, the footer or
        /// group-footer summary menu, and the row menu.
        /// </summary>
        private void detailView_ShowGridMenu(object sender, PopupMenuShowingEventArgs e)
        {
            // Column header menu: the copy-summary and both sort commands are taken out before it
            // appears.
            if (e.MenuType == GridMenuType.Column)
            {
                // Deletes the Asc, Desc and Copy menu from DevExpress popup menu
                for (int i = 0; i < ((DXSubMenuItem)e.Menu).Items.Count; i++)  
                {
                    // Each built-in item is recognised by its Tag, which holds the GridStringId of
                    // the command it runs.
                    DXMenuItem menuItem = ((DXSubMenuItem)e.Menu).Items[i];
                    if (menuItem.Tag.Equals(DevExpress.XtraGrid.Localization.GridStringId.MenuFooterCopySummary) ||
                        menuItem.Tag.Equals(DevExpress.XtraGrid.Localization.GridStringId.MenuColumnSortAscending) ||
                        menuItem.Tag.Equals(DevExpress.XtraGrid.Localization.GridStringId.MenuColumnSortDescending))
                    {
                        ((DXSubMenuItem)e.Menu).Items.RemoveAt(i);
                        i--; // We have removed the current Menu, so decrement the counter
                    }
                }
            }
            else if (e.MenuType == GridMenuType.Summary)
            {
                // Summary menu: the column under the click. Without one, nothing is changed.
                GridColumn column = e.HitInfo.Column;

                if (column != null)
                {
                    GridSummaryItem summaryItem = null;

                    // Get the appropriate summary
                    if (e.HitInfo.HitTest == GridHitTest.ColumnFooter)  // When the menu is triggered from the Footer (not Group Footer)
                        summaryItem = column.SummaryItem;
                    else
                    {
                        // Group footer: the first group summary item whose field name matches the
                        // column's, ignoring case, is used.
                        foreach (GridSummaryItem item in detailView.GroupSummary)
                        {
                            if (item.FieldName.ToLower() == column.FieldName.ToLower())   // This might not be really accurate if you have two columns with identical FieldName
                            {
                                summaryItem = item;
                                break;
                            }
                        }
                    }

                    // A Custom summary's Tag is converted by Misc.ASLCustomTagToXtraSummaryMenuTag
                    // into the value compared with each menu item's Tag. The check item with that
                    // Tag is checked, so the menu shows the operation the custom summary computes.
                    if ((summaryItem != null) && (summaryItem.SummaryType == SummaryItemType.Custom))
                    {
                        Object menuTag = Misc.ASLCustomTagToXtraSummaryMenuTag(summaryItem.Tag);

                        foreach (DXMenuItem item in ((DXSubMenuItem)e.Menu).Items)
                        {
                            item.Enabled = true; // Bugfix: When I have options "None" and "Max", it disables max
                            if ((item is DXMenuCheckItem) && object.Equals(item.Tag, menuTag))
                            {
                                (item as DXMenuCheckItem).Checked = true;  // Check the currently used option
                            }
                        }
                    }
                }
            }
            else if (e.MenuType == GridMenuType.Row)
            {
                // Show the ContextMenu if right-clicking on a grid row
                ContextMenu1.Show(detailGridControl, e.Point);
            }
        }

        /// <summary>
        /// Handles a choice from the summary menu, before the grid applies it. Choices that set
        /// e.Handled become Custom summaries computed by CustomSummaryCalculate. Any other choice,
        /// such as None, is left to the grid.
        /// </summary>
        private void detailView_GridMenuItemClick(object sender, GridMenuItemClickEventArgs e)
        {
            if (e.MenuType == GridMenuType.Summary)
            {
                // Set the ColumnItem and GroupItem display format, as well as the actual tags
                if (e.Column.ColumnType == typeof(decimal))
                {
                    // Decimal columns: Sum, Min, Max, Average and Count all become Custom
                    // summaries. CustomSummaryCalculate then honours the row selection and formats
                    // the result with the column's currency options.
                    switch (e.SummaryType)
                    {
                        // Each case clears DisplayFormat because the custom calculation returns
                        // finished text with its own prefix. The type goes to None, then the Tag
                        // is written, then the type is set to Custom. e.Handled then stops the
                        // grid applying its built-in summary.
                        case SummaryItemType.Sum:
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYSUM;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                        case SummaryItemType.Min:
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYMIN;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                        case SummaryItemType.Max:
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYMAX;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                        case SummaryItemType.Average:
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYAVG;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                        case SummaryItemType.Count:
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYCNT;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                    }
                }
                else
                {
                    // Non-decimal columns: only Min, Max and Count are replaced, using the same
                    // tags as decimal columns. Sum and Average keep the grid's own handling.
                    // CustomSummaryCalculate branches on the column type inside the Min and Max
                    // handlers.
                    switch (e.SummaryType)
                    {
                        case SummaryItemType.Min:
                            // The summary format is set to the localized Min prefix followed by
                            // the {0} placeholder.
                            e.SummaryFormat = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + "{0}";
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYMIN;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                        case SummaryItemType.Max:
                            e.SummaryFormat = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + "{0}";
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYMAX;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                        case SummaryItemType.Count:
                            e.SummaryFormat = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + "{0}";
                            e.SummaryItem.DisplayFormat = "";
                            e.SummaryItem.SummaryType = SummaryItemType.None;  // To trick it into making the tag editable
                            e.SummaryItem.Tag = XtraHelper.CURRENCYCNT;
                            e.SummaryItem.SummaryType = SummaryItemType.Custom;
                            e.Handled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Called by the grid for each custom summary item: once with Start, once per row with
        /// Calculate, then once with Finalize. Each Tag keeps its own accumulator in e.TotalValue.
        /// Finalize always turns it into display text: the localized prefix followed by the value.
        /// Rows are counted by one rule: with fewer than two rows selected every row counts, and
        /// with two or more only the selected rows count.
        /// </summary>
        private void detailView_CustomSummaryCalculate(Object sender, CustomSummaryEventArgs e)
        {
            BaseView cv;
            FormattingOptions options = null;

            try
            {
                // Implementing a giant hack to deal with the FunctionalCurrency issue. This code will keep a hashtable with all the 
                // CultureInfo values of said decimal fields so we can then use them in currency summaries
                cv = detailGridControl.MainView;
                GridSummaryItem sumItem = (GridSummaryItem)e.Item;

                // Format options are needed only to render the final value, so they are looked up
                // at Finalize. They are built once per field from the companion column and then
                // cached.
                if (e.SummaryProcess == CustomSummaryProcess.Finalize)
                {
                    options = (FormattingOptions)_columnFormats[sumItem.FieldName];

                    if (options == null)
                    {
                        // The data source is the DataTable that CloneGrid bound to the grid. A
                        // missing companion column makes the lookup return null before it reaches
                        // Misc.GetColumnFormatInfo.
                        DataTable table = detailGridControl.DataSource as DataTable;
                        options = Misc.GetColumnFormatInfo(table, table.Columns[sumItem.FieldName + SmartListIntegrator.FIELDNAMESUFFIX]);
                        _columnFormats[sumItem.FieldName] = options;
                    }
                }
                // End hack

                if (sumItem.Tag.Equals(XtraHelper.CURRENCYSUM))
                {
                    // Sum over the counted rows. For example, with ten rows and three of them
                    // selected holding 5, 7 and 9, the total is 21. With only one row selected,
                    // all ten rows are added.
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Start:
                            // Zero out the accumulator
                            e.TotalValue = 0M;
                            break;

                        // A single selected row does not narrow the sum. The second clause lets
                        // the unselected rows through when exactly one row is selected, and the
                        // third does the same when none is.
                        case CustomSummaryProcess.Calculate:
                            // Calculate interim summaries
                            if ((detailView.SelectedRowsCount > 0 && detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 1 && !detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 0))
                                e.TotalValue = (decimal)e.TotalValue + (decimal)e.FieldValue;
                            break;

                        case CustomSummaryProcess.Finalize:
                            // Calculate the final summary
                            if (e.TotalValue == null)
                            {
                                // If the user changed the selection of the rows, such that there are no selected rows, e.TotalValue will be null, so we set to 0 instead
                                e.TotalValue = 0M;
                            }
                            // The decimal total becomes a string here. Because DisplayFormat was
                            // cleared, the grid shows this text as it stands.
                            e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixSum) + options.FormatValue((decimal)e.TotalValue);
                            break;
                    }
                }
                else if (sumItem.Tag.Equals(XtraHelper.CURRENCYMIN))
                {
                    // Minimum. Decimal columns compare as decimals. Other columns use an empty
                    // string as the mark for no value yet.
                    switch (e.SummaryProcess)
                    {
                        // Decimal.MaxValue is larger than any real value, so the first counted row
                        // always replaces it.
                        case CustomSummaryProcess.Start:
                            // Set the accumulator to a ridiculously high value, so that it gets properly calculated when summing
                            if (detailView.Columns[sumItem.FieldName].ColumnType == typeof(Decimal))
                            {
                                // Need to do this otherwise, if there're only positive currency values, min won't be set
                                e.TotalValue = Decimal.MaxValue;
                            }
                            else
                            {
                                // Assume this is a Date or String column
                                e.TotalValue = String.Empty;
                            }
                            break;

                        // Example for a text column holding "10" and "9": both convert to decimal,
                        // so "9" wins as 9 < 10. Comparing them as text would have picked "10". A
                        // value is taken at once when the accumulator is still the empty marker.
                        case CustomSummaryProcess.Calculate:
                            // Calculate interim summaries
                            if ((detailView.SelectedRowsCount > 0 && detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 1 && !detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 0))
                            {
                                if (detailView.Columns[sumItem.FieldName].ColumnType == typeof(Decimal))
                                {
                                    e.TotalValue = Math.Min((decimal)e.TotalValue, (decimal)e.FieldValue);
                                }
                                else if (e.FieldValue != DBNull.Value) // an empty cell holds no value to compare
                                {
                                    // Assume we're dealing with a string column
                                    try
                                    {
                                        // The value is first compared numerically. If either side
                                        // does not convert, the catch compares the values as they
                                        // are: dates as dates, text as text.
                                        if (e.TotalValue.ToString() == String.Empty || Convert.ToDecimal(e.FieldValue) < Convert.ToDecimal(e.TotalValue))
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                    catch // Fallback
                                    {
                                        if (e.TotalValue.ToString() == String.Empty || Comparer.Default.Compare(e.FieldValue, e.TotalValue) < 0)
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                }                                
                            }
                            break;

                        // Decimal: if the accumulator is still Decimal.MaxValue, no row was
                        // counted and 0 is shown. Other types: the empty marker leaves only the
                        // prefix.
                        case CustomSummaryProcess.Finalize:
                            if (detailView.Columns[sumItem.FieldName].ColumnType == typeof(Decimal))
                            {
                                if (e.TotalValue == null || (decimal)e.TotalValue == Decimal.MaxValue)
                                {
                                    // Set the TotalValue to 0 if it's still Decimal.MaxValue (no row was taken) OR if it's null and the user changed the selection
                                    e.TotalValue = 0M;
                                }
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + options.FormatValue((decimal)e.TotalValue);
                            }
                            else
                            {
                                if (e.TotalValue == null)
                                {
                                    e.TotalValue = String.Empty;
                                }
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + e.TotalValue.ToString();
                            }
                            break;
                    }
                }
                else if (sumItem.Tag.Equals(XtraHelper.CURRENCYMAX))
                {
                    // Maximum, mirroring the minimum branch. The decimal start value is
                    // Decimal.MinValue and the comparisons are reversed.
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Start:
                            if (detailView.Columns[sumItem.FieldName].ColumnType == typeof(Decimal))
                            {
                                // Need to do this otherwise, if there're only negative currency values, max won't be set
                                e.TotalValue = Decimal.MinValue;
                            }
                            else
                            {
                                // Assume this is a Date or String column
                                e.TotalValue = String.Empty;
                            }
                            break;

                        case CustomSummaryProcess.Calculate:
                            // Calculate interim summaries
                            if ((detailView.SelectedRowsCount > 0 && detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 1 && !detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 0))
                            {
                                if (detailView.Columns[sumItem.FieldName].ColumnType == typeof(Decimal))
                                {
                                    e.TotalValue = Math.Max((decimal)e.TotalValue, (decimal)e.FieldValue);
                                }
                                else if (e.FieldValue != DBNull.Value) // an empty cell holds no value to compare
                                {
                                    // Assume we're dealing with a string column
                                    try
                                    {
                                        // The same comparison as the minimum branch, with the
                                        // sense reversed.
                                        if (e.TotalValue.ToString() == String.Empty || Convert.ToDecimal(e.FieldValue) > Convert.ToDecimal(e.TotalValue))
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                    catch // Fallback
                                    {
                                        if (e.TotalValue.ToString() == String.Empty || Comparer.Default.Compare(e.FieldValue, e.TotalValue) > 0)
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                }
                            }
                            break;

                        // Decimal.MinValue left in place means no row was counted, so 0 is shown
                        // instead.
                        case CustomSummaryProcess.Finalize:
                            if (detailView.Columns[sumItem.FieldName].ColumnType == typeof(Decimal))
                            {
                                if (e.TotalValue == null || (decimal)e.TotalValue == Decimal.MinValue)
                                {
                                    // Set the TotalValue to 0 if the TotalValue is still the low value we set above OR if it's null and the user changed the selection
                                    e.TotalValue = 0M;
                                }
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + options.FormatValue((decimal)e.TotalValue);
                            }
                            else
                            {
                                if (e.TotalValue == null)
                                {
                                    e.TotalValue = String.Empty;
                                }
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + e.TotalValue.ToString();
                            }
                            break;
                    }
                }
                else if (sumItem.Tag.Equals(XtraHelper.CURRENCYAVG))
                {
                    // Average. The running count and total are kept in a CurrencySummaryInfo
                    // object stored in e.TotalValue.
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Start:
                            // Initiate the SummaryInfo struct
                            CurrencySummaryInfo c = new CurrencySummaryInfo();
                            // Need to do this because I'm outputting TotalValue/Count, and can't divide if Count == 0
                            c.Count = 0;   
                            c.TotalValue = 0;
                            // NOTE: Currently the TotalValue field is pretty much useless (it's always returning 0), so I wrote this custom struct
                            // to hold the actual totalvalue and then the count. Also, it's important that the TotalValue stays at 0, otherwise,
                            // if a user goes back and unchecks the Average option it'll display 2*actual value (since I'm adding the actual value
                            // to it each time I calculate). 
                            e.TotalValue = c;
                            break;

                        // The state is read out of e.TotalValue, updated and stored back, so the
                        // next row sees the new count and total. For example, counted rows of 10,
                        // 20 and 60 leave Count 3 and TotalValue 90.
                        case CustomSummaryProcess.Calculate:
                            // Calculate interim summaries
                            if ((detailView.SelectedRowsCount > 0 && detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 1 && !detailView.IsRowSelected(e.RowHandle)) ||
                                (detailView.SelectedRowsCount == 0))
                            {
                                CurrencySummaryInfo currInfo = (CurrencySummaryInfo)e.TotalValue;
                                currInfo.Count = currInfo.Count + 1;
                                currInfo.TotalValue = currInfo.TotalValue + (decimal)e.FieldValue;
                                e.TotalValue = currInfo;
                            }
                            break;

                        // Continuing the example, 90 / 3 gives 30, which is then formatted with
                        // the column's options. A Count of 0 means no row passed the selection
                        // test, so 0 is shown instead of dividing by zero.
                        case CustomSummaryProcess.Finalize:
                            // Calculate the final summary
                            if (e.TotalValue == null)
                            {
                                // If the user changed the selection of the rows, such that there are no selected rows, e.TotalValue will be null, so we set to 0 instead
                                e.TotalValue = 0M;
                            }
                            else
                            {
                                // Calculate actual average
                                CurrencySummaryInfo info = (CurrencySummaryInfo)e.TotalValue;
                                if (info.Count == 0)
                                {
                                    // Condition occurs if no rows were selected
                                    e.TotalValue = 0M;
                                }
                                else
                                {
                                    e.TotalValue = info.TotalValue / info.Count;
                                }
                            }
                            e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixAvg) + options.FormatValue((decimal)e.TotalValue);                            
                            break;
                    }
                }
                else if (sumItem.Tag.Equals(XtraHelper.CURRENCYCNT))
                {
                    // Count of counted rows. The cell value is not read, so empty cells count too.
                    // For example, 4 selected rows out of 12 give 4, and one selected row gives
                    // 12.
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Start:
                            // Zero out the accumulator
                            e.TotalValue = 0;
                            break;

                        case CustomSummaryProcess.Calculate:
                            // Calculate interim summaries
                            if (detailView.SelectedRowsCount <= 1 || detailView.IsRowSelected(e.RowHandle))
                            {
                                e.TotalValue = (int)e.TotalValue + 1;
                            }
                            break;

                        case CustomSummaryProcess.Finalize:
                            // Calculate the final summary
                            if (e.TotalValue == null)
                            {
                                // If the user changed the selection of the rows, such that there are no selected rows, e.TotalValue will be null, so we set to 0 instead
                                e.TotalValue = 0;
                            }
                            e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + e.TotalValue.ToString();
                            break;
                    }
                }
            }
            catch (Exception) // Fallback, should rarely occur
            {
                // Fallback when any step above throws. For the Count, Min and Max tags, the
                // accumulator as it stands is shown with the matching prefix. Sum and Average tags
                // get no text here.
                GridSummaryItem sumItem = (GridSummaryItem)e.Item;

                if (sumItem.Tag.Equals(XtraHelper.CURRENCYCNT))
                {
                    e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + e.TotalValue.ToString();
                }
                else if (sumItem.Tag.Equals(XtraHelper.CURRENCYMIN))
                {
                    e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + e.TotalValue.ToString();
                }
                else if (sumItem.Tag.Equals(XtraHelper.CURRENCYMAX))
                {
                    e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + e.TotalValue.ToString();
                }
            }
        }

        /// <summary>
        /// Builds a new Excel workbook from the grid through COM interop. Grouped columns come
        /// first, then the visible columns. The workbook gets a frozen, bold header, the data in
        /// on-screen order, an autofilter, nested Excel subtotals for each grouping level, and a
        /// row of footer totals. CurrencySymbol decides whether the currency symbol stays in the
        /// preformatted amounts.
        /// </summary>
        internal void ExportGridToExcel(Boolean CurrencySymbol)
        {
            // The symbol to strip is chosen in this order: the functional currency's symbol, then
            // the current culture's symbol, then "$". Any exception while reading them also gives
            // "$".
            Currency currency = ThisApplication.Session.FunctionalCurrency;
            NumberFormatInfo nfi = NumberFormatInfo.CurrentInfo;
            string curSymbol = string.Empty;

            try
            {
                if (currency != null && currency.NumberFormat.CurrencySymbol != string.Empty)
                {
                    curSymbol = currency.NumberFormat.CurrencySymbol;
                }
                else if (nfi.CurrencySymbol != string.Empty)
                {
                    curSymbol = nfi.CurrencySymbol;
                }
                else
                {
                    curSymbol = "$";
                }
            }
            catch
            {
                curSymbol = "$";
            }


            // This code "borrowed" from Microsoft knowledge base and modified to suit my needs (i.e. datatable datasource instead of grid datasource)
            Excel.Application app = null;
            Excel.Workbook book = null;
            Excel.Worksheet sheet = null;
            Excel.Range rangeToGet = null;
            try
            {
                GridView view = (GridView)detailGridControl.MainView;

                // Expanding every group gives each data row a visible row handle, so the loop over
                // visible rows below reaches all of them.
                view.ExpandAllGroups();

                int totalRows = view.DataRowCount;
                
                // An empty grid returns before Excel is started.
                if (totalRows < 1)
                {
                    return;
                }

                // Grouped columns are counted apart from the visible ones because each gets its
                // own leading Excel column.
                int totalColumns = view.GroupedColumns.Count + view.VisibleColumns.Count;

                // Maps a grid FieldName to its 1-based Excel column. The subtotal and footer steps
                // use it.
                Dictionary<string, int> grid2Excel = new Dictionary<string, int>(); // Map the DataView indexes (grid) to excel column indexes

                // Maps each Excel position to the grid column's AbsoluteIndex, which is then used
                // as the index into the DataRow. This requires the grid's columns to be in the
                // same order as the DataTable's.
                int[] gridIndexes = new int[totalColumns];
                List<int> sumColumns = new List<int>();
                List<int> minColumns = new List<int>(); // Stores the indexes to the columns that are to be summed, min, max, count, or average respectively
                List<int> maxColumns = new List<int>();
                List<int> countColumns = new List<int>();
                List<int> avgColumns = new List<int>();

                try
                {
                    // If Excel cannot be started, the user gets a message and the method returns.
                    // The finally block still runs with app still null.
                    app = new Excel.Application();
                }
                catch
                {
                    DexMessageBox.Show(ThisApplication.HostApplication, ThisApplication.GetMessage(MessageId.ErrorCouldNotLoadExcel), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                // Excel stays hidden and not under user control while it is filled. The finally
                // block hands it to the user afterwards.
                app.Visible = false;
                app.UserControl = false;
                // The xlWBATWorksheet template gives a workbook with one worksheet. Worksheet
                // indexes in Excel start at 1.
                book = app.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                sheet = (Excel.Worksheet)book.Worksheets[1];

                // The second objective of this chunk of code is to streamline the import/export process
                // I've created a 2-dimensional array that will store the grouped columns first so the user sees them in order
                // The process goes as follows:
                // 1) Populate the columnNames array with the groups names
                // 2) Populate the array with the non-grouped columns
                // 3) Enlarge the first row (column names), bold font and wrap text
                // 4) Freeze panes
                // 5) Populate gridIndexes with the grid indexes
                // 6) Increment array of columnNames object with the actual values - export to Excel
                // 7) Autofilter
                // 8) Create groups, subtotalling by SUM the grid column names in the groups, and grand totals if grid displays totals
                // 9) Calling autofit

                // STEP 1 and 2 - Create a string array with all the column names and remember the order they appear
                string[] columnNames = new string[totalColumns];
                foreach (GridColumn column in view.GroupedColumns)
                {
                    // GroupIndex runs from 0 for the outermost grouping. For example, a grid
                    // grouped by Customer then Date, showing Amount and Doc, exports Customer,
                    // Date, Amount and Doc as Excel columns 1 to 4.
                    columnNames[column.GroupIndex] = column.Caption;
                    gridIndexes[column.GroupIndex] = column.AbsoluteIndex;

                    grid2Excel[column.FieldName] = column.GroupIndex + 1;   // If the grid is grouped, the groupings show up as Excel columns first
                }
                for (int i = 0; i < view.VisibleColumns.Count; i++)
                {
                    GridColumn column = view.GetVisibleColumn(i);
                    columnNames[i + view.GroupedColumns.Count] = column.Caption;
                    gridIndexes[i + view.GroupedColumns.Count] = column.AbsoluteIndex;

                    grid2Excel[column.FieldName] = i + view.GroupedColumns.Count + 1;   // So if grid is grouped by TRX, amt, const date,  the indexes will go TRX (0), amt(1), cdate(2),date(3),time(4)
                }
                // Assigning a one-dimensional array to a one-row range fills the cells from left
                // to right.
                rangeToGet = sheet.Range[sheet.Cells[1, 1], sheet.Cells[1, totalColumns]]; // Just to make the code more readable...
                rangeToGet.Value2 = columnNames;
                rangeToGet.WrapText = true;

                rangeToGet = sheet.Range[sheet.Cells[1, 1], sheet.Cells[1, totalColumns]]; // Just to make the code more readable...
                rangeToGet.Font.Bold = true;


                // STEP 3 - Make first row bold and wrap text
                rangeToGet = (Excel.Range)sheet.Cells[2, 1];
                rangeToGet.Select();    // Select the first cell of the 2nd row - select then freeze the panes
                app.ActiveWindow.FreezePanes = true;


                // The third objective is to create two different functions: one will export with the currency symbol, the other one will export without it, 
                // leaving the user to input the decimals
                // STEP 4 and 5 - Populate the 2-dimensional array here
                object[,] Arr = new object[totalRows, totalColumns];
                // Indexes the next Arr row. It advances only for data rows, because group rows are
                // skipped.
                int xIndex = 0;
                for (int i = 0; i < view.RowCount; i++)
                {
                    // Turns the visible position into a row handle. Group rows have no DataRow and
                    // are skipped.
                    int iGetVisibGridRows = view.GetVisibleRowHandle(i);
                    if (!view.IsGroupRow(iGetVisibGridRows))
                    {

                        DataRow row = view.GetDataRow(iGetVisibGridRows);

                        for (int j = 0; j < totalColumns; j++)
                        {
                            // Values are taken from the DataRow in the Excel column order.
                            object value = row[gridIndexes[j]];
                            if (value is string) // If string, space a quote to prevent the CSV file from interpreting telephone numbers, routing numbers, etc as dates
                            {
                                // Excel stores a value that begins with an apostrophe as text.
                                // This stops digit strings such as account numbers from being
                                // turned into numbers or dates.
                                value = "'" + value;
                            }
                            // Added 2 Things ; Remove Currency Symbol before export, and change curency symbols to as per Currency Settings
                            // Don't replace any bit with currency.ToString() coz it might cause problems with range out of compatibilty issue if its blank
                            else if (value is decimal)
                            {
                                // A decimal is swapped for its companion column's text, read at
                                // the next DataTable index. This requires the companion to follow
                                // its decimal column directly. For example, with "$" as the
                                // symbol, 1234.5 with the companion text "$1,234.50" exports as
                                // "$1,234.50", or as "1,234.50" when CurrencySymbol is false. Text
                                // that contains neither the symbol, "%" nor "," leaves the raw
                                // decimal in place.
                                if (row.ItemArray[gridIndexes[j]+1].ToString().Contains(curSymbol))
                                {
                                    value = row.ItemArray[gridIndexes[j] + 1];
                                    if (CurrencySymbol == false)              // This causes problem in huge datasets, so the user has the option to turn this on and off
                                    value = value.ToString().Replace(curSymbol, "");
                                }
                                else if (row.ItemArray[gridIndexes[j]+1].ToString().Contains("%"))
                                {
                                    value = row.ItemArray[gridIndexes[j]+1];
                                }
                                else if (row.ItemArray[gridIndexes[j] + 1].ToString().Contains(","))        // If the value contains a ",", which happens to all decimal fields we need to replace the ","
                                {                                                                       // So now this would have the alternating Currency Format and next one being 12,456 type
                                    value = row.ItemArray[gridIndexes[j] + 1];
                                    
                                }

                            }
                            Arr[xIndex, j] = value;
                        }
                        xIndex++;
                    }
                }

              
                // The data block runs from row 2 to row totalRows + 1 and is written in a single
                // interop call.
                rangeToGet = sheet.Range[sheet.Cells[2, 1], sheet.Cells[2 + totalRows - 1, totalColumns]];
                rangeToGet.Value2 = Arr;

                for (int y = 0; y < totalColumns; y++ )
                {
                    string temp = Arr[0, y].ToString();
                    DateTime dateVal;
                    if (DateTime.TryParse(temp, out dateVal))                                   // If the first value converts as a datetime
                    {
                        if (temp.Contains(".") == false)                                        // If types time in Value (Decimal), Date shows up with a "." - make it consistent, use the "."
                            rangeToGet = sheet.Range[sheet.Cells[2, y+1], sheet.Cells[2 + totalRows - 1, y+1]];
                        
                    }
                }


                // STEP 6 - Autosize all columns to fit
                rangeToGet = sheet.Range[sheet.Cells[1, 1], sheet.Cells[totalRows + 1, totalColumns]];
                // The autofilter covers the header and the data rows. It is applied on field 1
                // with no criteria and with the drop-down shown.
                rangeToGet.AutoFilter(1, System.Reflection.Missing.Value, Excel.XlAutoFilterOperator.xlAnd, System.Reflection.Missing.Value, true);


                // STEP 7 - Figure out which columns need to be summed, min, max, count or average
                // Note that they can only have one type of summary per column
                for (int i = 0; i < view.GroupSummary.Count; i++)
                {
                    GridSummaryItem gsi = view.GroupSummary[i];
                    SummaryItemType type = gsi.SummaryType; // Bloody customsummaryitems being returned as custom instead of sum
                    if (type == SummaryItemType.Custom)
                        type = Misc.ASLCustomTagToXtraSummaryType(view.GroupSummary[i].Tag);

                    switch (type)
                    {
                        case SummaryItemType.Average:
                            avgColumns.Add(grid2Excel[gsi.FieldName]);
                            break;
                        case SummaryItemType.Count:
                            countColumns.Add(grid2Excel[gsi.FieldName]);
                            break;
                        case SummaryItemType.Custom:
                            sumColumns.Add(grid2Excel[gsi.FieldName]);
                            break;
                        case SummaryItemType.Max:
                            maxColumns.Add(grid2Excel[gsi.FieldName]);
                            break;
                        case SummaryItemType.Min:
                            minColumns.Add(grid2Excel[gsi.FieldName]);
                            break;
                        case SummaryItemType.Sum:
                            sumColumns.Add(grid2Excel[gsi.FieldName]);
                            break;
                    }
                }

                // STEP 8 - Use Excel's built-in subtotal and grand total functions
                bool doGrandTotal = true;
                // Excel widens a single-cell range to the data region around it when Subtotal is
                // applied.
                rangeToGet = (Excel.Range)sheet.Cells[1, 1];
                // i is the Excel column to group by. Grouped columns occupy columns 1 to n, so
                // each level adds subtotals nested inside the previous ones. For example, a
                // two-level grouping with a Sum column gives subtotals by column 1 and then by
                // column 2.
                for (int i = 1; i <= view.GroupedColumns.Count; i++)    // Fixed the problem where you could only subtotal by one column
                {
                    bool hadSubtotal = false;

                    if (sumColumns.Count > 0)
                    {
                        rangeToGet.Subtotal(i, Excel.XlConsolidationFunction.xlSum, sumColumns.ToArray(), doGrandTotal);
                        doGrandTotal = false;
                        hadSubtotal = true;
                    }
                    if (avgColumns.Count > 0)
                    {
                        rangeToGet.Subtotal(i, Excel.XlConsolidationFunction.xlAverage, avgColumns.ToArray(), doGrandTotal);
                        doGrandTotal = false;
                        hadSubtotal = true;
                    }
                    if (countColumns.Count > 0)
                    {
                        rangeToGet.Subtotal(i, Excel.XlConsolidationFunction.xlCount, countColumns.ToArray(), doGrandTotal);
                        doGrandTotal = false;
                        hadSubtotal = true;
                    }
                    if (maxColumns.Count > 0)
                    {
                        rangeToGet.Subtotal(i, Excel.XlConsolidationFunction.xlMax, maxColumns.ToArray(), doGrandTotal);
                        doGrandTotal = false;
                        hadSubtotal = true;
                    }
                    if (minColumns.Count > 0)
                    {
                        rangeToGet.Subtotal(i, Excel.XlConsolidationFunction.xlMin, minColumns.ToArray(), doGrandTotal);
                        doGrandTotal = false;
                        hadSubtotal = true;
                    }
                    if (!hadSubtotal)
                    {
                        // If a user checks none on all columns and tries to group,
                        // then we need to create a correct outline. Count is used by default.
                        rangeToGet.Subtotal(i, Excel.XlConsolidationFunction.xlCount, Type.Missing, doGrandTotal);
                        doGrandTotal = false;
                    }
                }
                // Step 9
                int startRow = sheet.UsedRange.Rows.Count + 1;
                for (int i = 0; i < view.GroupSummary.Count; i++)
                {
                    GridSummaryItem gsi = view.GroupSummary[i];
                    SummaryItemType type = gsi.SummaryType; // Bloody customsummaryitems being returned as custom instead of sum
                    if (type == SummaryItemType.Custom)
                        type = Misc.ASLCustomTagToXtraSummaryType(view.GroupSummary[i].Tag);
                    // Only summaries resolved to None reach this branch. For those, the column
                    // footer summary is used in place of the group summary item.
                    if (type == SummaryItemType.None)
                    {
                        gsi = view.Columns[view.GroupSummary[i].FieldName].SummaryItem;
                        // Only the column footer value is written, under its column's Excel column, and only when it
                        // is not "0" and the column is exported.
                        int excelColumn;
                        if (gsi.SummaryValue != null && !gsi.SummaryValue.ToString().Equals("0") && grid2Excel.TryGetValue(view.GroupSummary[i].FieldName, out excelColumn))
                        {
                            if (CurrencySymbol == false)                            // if CurrencySymbol == false, leave the currency symbol out
                                sheet.Cells[startRow, excelColumn] = gsi.SummaryValue.ToString().Replace(curSymbol, "");
                            else
                                sheet.Cells[startRow, excelColumn] = gsi.SummaryValue.ToString();

                            Excel.Range totalCell = (Excel.Range)sheet.Cells[startRow, excelColumn];
                            totalCell.Font.Bold = true;
                        }
                    }
                }
                // The column widths are fitted to the content of whole columns, taking the header
                // row's range as the anchor.
                rangeToGet = sheet.Range[sheet.Cells[1, 1], sheet.Cells[1, totalColumns]];
                rangeToGet.EntireColumn.AutoFit();
            }
            catch (Exception ex)
            {
                // Export failures are reported with the exception's message, source and target
                // site.
                String temp = "Exception Message:" + ex.Message + "; Exception Source:" + ex.Source + "; Exception Targetsite:" + ex.TargetSite.ToString();
                MessageBox.Show(temp);
            }
            finally
            {
                rangeToGet = null;
                sheet = null;
                book = null;
                // Excel is left open, visible and under user control, so the user keeps the new
                // workbook.
                if (app != null)
                {
                    app.Visible = true;
                    app.UserControl = true;
                    app = null;
                }
                // The interop references were cleared first, so this collection lets the runtime
                // release the COM wrappers it no longer reaches.
                GC.Collect();
            }
            // End code "borrowed" from MS
        }

        /// <summary>
        /// Opens a new snapshot of this grid, with the same title. The new form is shown before
        /// CloneGrid fills it, so a snapshot can itself be snapshotted.
        /// </summary>
        private void snapshotButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            SnapshotForm snapshot = new SnapshotForm();
            snapshot.Text = this.Text;
            snapshot.Show(HostApplication);
            snapshot.CloneGrid(detailGridControl);            
        }

        /// <summary>
        /// Saves the bound DataTable as XML. All its rows are written, whatever grouping, sorting
        /// or filtering the user has applied in this view. The first column is dropped, and the
        /// table name becomes the element name of each row.
        /// </summary>
        private void xmlExportButton_ItemClick(object sender, ItemClickEventArgs e)
        {

            DataTable dt = new DataTable();
            DataTable dtExportTable = new DataTable();
            string strXml = "";

            dt = (DataTable)detailGridControl.DataSource;

            // Clone copies only the schema. ImportRow then copies each row's values into the copy,
            // so removing a column leaves the grid's table untouched.
            dtExportTable = dt.Clone();

            foreach (DataRow drOld in dt.Rows)
            {
                dtExportTable.ImportRow(drOld);
            }

            dtExportTable.Columns.RemoveAt(0);

            dtExportTable.TableName = "AdvanceSmartList";

            using (StringWriter sw = new StringWriter())
            {
                // The XML is written to a string and parsed into an XmlDocument. Nothing is saved
                // unless the user confirms the file dialog.
                dtExportTable.WriteXml(new XmlTextWriter(sw));
                strXml = sw.ToString();
            }


            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(strXml);
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "XML-File | *.xml";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                xmldoc.Save(saveFileDialog1.FileName);
            }
        }

        private void excelExportButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // true keeps the currency symbol in exported amounts.
            ExportGridToExcel(true);              
        }

        private void excelExportButtonNoCurr_ItemClick(object sender, ItemClickEventArgs e)
        {
            // false strips the currency symbol from exported amounts.
            ExportGridToExcel(false);
        }

        private void helpButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            Help.ShowHelp(this, "ASL.chm");
        }

        /// <summary>
        /// HelpRequested fires on F1, so F1 opens the same help file as the toolbar button.
        /// </summary>
        private void SnapshotForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, "ASL.chm");
        }

        private void printPreviewButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Preview and printing are delegated to the helper built in the constructor.
            _xtraHelper.PrintPreviewGrid(this, detailGridControl);
        }

        private void printButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            _xtraHelper.PrintGrid(detailGridControl);
        }


        private void detailView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            // Recomputes every summary, so the selection tests in CustomSummaryCalculate run again
            // against the new selection.
            detailView.UpdateSummary();   // Force update summary to consider selected rows
        }


        private void Copy_Click(object sender, EventArgs e)
        {
            // Copies the focused view's selection to the clipboard.
            detailGridControl.FocusedView.CopyToClipboard();
        }


        #endregion

        #region Helper Methods

        // This method clones the grid passed as parameter with all its contents including formatting, etc.
        internal void CloneGrid(GridControl grid)
        {
            // A form with no data yet is first bound to the source's data. The filtered copy
            // replaces it further down.
            if (detailGridControl.DataSource == null)
            {
                detailGridControl.DataSource = grid.DataSource;
            }
            
            DataTable dtSourceTable = null;
            DataTable dtTargetTable = null;

            // Each clone starts with an empty format cache, so formats cached for an earlier
            // source are not reused.
            _functionalCurrency = ThisApplication.Session.FunctionalCurrency;
            _columnFormats = new Hashtable();

            // Clone layout
            GridView sourceView = grid.MainView as GridView;
            GridView targetView = detailGridControl.MainView as GridView;

            // Clone datasource 
            dtSourceTable = grid.DataSource as DataTable;
            // The target gets the same columns and types, with no rows.
            dtTargetTable = dtSourceTable.Clone();
            // Get filters from grid
            StringBuilder builder = new StringBuilder();
            // Each column's filter string is appended with " AND ", building one DataView row
            // filter. The row filter keeps only rows the source grid's column filters let through.
            foreach (GridColumn c in sourceView.Columns)
            {
                if (c.FilterInfo != null && c.FilterInfo.FilterString.Length > 0)
                {
                    // Stupid hack to deal with internal implementation
                    if (c.ColumnType == typeof(decimal))
                        builder.Append(c.FilterInfo.FilterString.Remove(c.FilterInfo.FilterString.Length - 1) + " AND ");
                    else
                        builder.Append(c.FilterInfo.FilterString + " AND ");
                }
            }
            // Removing five characters drops the final " AND ". For example, filters A and B give
            // "A AND B".
            if (builder.Length > 0)
                builder.Length = builder.Length - 5; // Kick off the trailing " AND "
            
            // The DataView applies the expression to current rows with no sort. An expression the
            // DataView cannot parse throws here.
            DataView view = new DataView(dtSourceTable, builder.ToString(), "", DataViewRowState.CurrentRows);
            // BeginLoadData suspends notifications, index upkeep and constraint checks while the
            // rows are added, and EndLoadData turns them back on.
            dtTargetTable.BeginLoadData();
            for (int i = 0; i < view.Count; i++)
            {
                DataRow oldRow = view[i].Row;
                DataRow newRow = dtTargetTable.NewRow();
                // Values are copied by column index, which works because both tables share the
                // cloned schema.
                for (int j = 0; j < dtSourceTable.Columns.Count; j++)
                {
                    newRow[j] = oldRow[j];
                }
                dtTargetTable.Rows.Add(newRow);
            }
            dtTargetTable.EndLoadData();
            // The table is detached from the view before the view is disposed.
            view.Table = null;
            view.Dispose();

            // Save the layout of the main grid and reload it onto the snapshot grid
            using (MemoryStream gridLayout = new MemoryStream())
            {
                // The full layout (columns, grouping, sorting and summaries) is written to memory.
                // The position is rewound before the target reads the same bytes back.
                sourceView.SaveLayoutToStream(gridLayout, OptionsLayoutBase.FullLayout);
                gridLayout.Position = 0;
                targetView.RestoreLayoutFromStream(gridLayout, OptionsLayoutBase.FullLayout);
            }
            ((GridView)detailGridControl.MainView).ClearColumnsFilter();  // The rows are already filtered, so clear the column filters of the cloned grid

            // The layout doesn't get kept for summaries, so let's do that now
            for (int i = 0; i < sourceView.Columns.Count; i++)
            {
                // Tags are copied by position, so the target must have at least as many columns
                // and group summary items as the source, in the same order. Without the tags,
                // custom summaries would match none of the branches in CustomSummaryCalculate.
                targetView.Columns[i].SummaryItem.Tag = sourceView.Columns[i].SummaryItem.Tag;
            }
            for (int i = 0; i < sourceView.GroupSummary.Count; i++)
            {
                targetView.GroupSummary[i].Tag = sourceView.GroupSummary[i].Tag;
            }

            // From here on, cell drawing, summaries and both exports read this filtered copy.
            detailGridControl.DataSource = dtTargetTable;

            // Finally, we need to expand the grid groups (to be consistent)
            for (int i = 0; i < sourceView.RowCount; i++)
            {
                // Rows are matched by visible index. This relies on the copied data and restored
                // layout putting the same row at each position. The final false expands only that
                // row, not its child groups.
                int s = sourceView.GetVisibleRowHandle(i);
                int t = targetView.GetVisibleRowHandle(i);
                if (sourceView.GetRowExpanded(s))
                {
                    targetView.SetRowExpanded(t, true, false);
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The helper is disposed on every call, including when disposing is false. The designer
        /// components are disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_xtraHelper != null)
            {
                _xtraHelper.Dispose();
                _xtraHelper = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the handlers above: CustomDrawCell, GridMenuItemClick,
        /// PopupMenuShowing to detailView_ShowGridMenu, CustomSummaryCalculate and SelectionChanged
        /// on the view; the toolbar ItemClick handlers; LoadedInHostApplication and HelpRequested
        /// on the form. The view is read-only and uses multi-cell selection with a footer, which
        /// the summary and selection code depend on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ResourceManager resources = new ResourceManager(typeof(SnapshotForm));
            this.toolbarImageList = new System.Windows.Forms.ImageList(components);
            this.detailGridControl = new DevExpress.XtraGrid.GridControl();
            this.detailView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.barManager = new DevExpress.XtraBars.BarManager(components);
            this.toolbar = new DevExpress.XtraBars.Bar();
            this.snapshotButton = new DevExpress.XtraBars.BarButtonItem();
            this.excelExportButtonNoCurr = new DevExpress.XtraBars.BarButtonItem();
            this.excelExportList = new DevExpress.XtraBars.BarSubItem();
            this.excelExportButton = new DevExpress.XtraBars.BarButtonItem();
            this.xmlExportButton = new DevExpress.XtraBars.BarButtonItem();
            this.spacerBarItem = new DevExpress.XtraBars.BarEditItem();
            this.spacerBarItemEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.helpButton = new DevExpress.XtraBars.BarButtonItem();
            this.printPreviewButton = new DevExpress.XtraBars.BarButtonItem();
            this.printButton = new DevExpress.XtraBars.BarButtonItem();
            this.barController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.ContextMenu1 = new System.Windows.Forms.ContextMenu();
            this.Copy = new System.Windows.Forms.MenuItem();
            this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem(this.components);
            this.gridPrintLink = new DevExpress.XtraPrinting.PrintableComponentLink(this.components);
            this.toolbarTitle = new DevExpress.XtraBars.BarEditItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.barEditItem2 = new DevExpress.XtraBars.BarEditItem();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerBarItemEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPrintLink.ImageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbarImageList
            // 
            this.toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImageList.ImageStream")));
            this.toolbarImageList.TransparentColor = System.Drawing.Color.Silver;
            this.toolbarImageList.Images.SetKeyName(0, "PrintPreview");
            this.toolbarImageList.Images.SetKeyName(1, "Print");
            this.toolbarImageList.Images.SetKeyName(2, "ExcelButton");
            this.toolbarImageList.Images.SetKeyName(3, "Snapshot");
            this.toolbarImageList.Images.SetKeyName(4, "Help");
            this.toolbarImageList.Images.SetKeyName(5, "XML");
            // 
            // detailGridControl
            // 
            this.detailGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailGridControl.Location = new System.Drawing.Point(0, 0);
            this.detailGridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.detailGridControl.MainView = this.detailView;
            this.detailGridControl.Name = "detailGridControl";
            this.detailGridControl.Size = new System.Drawing.Size(527, 301);
            this.detailGridControl.TabIndex = 10;
            this.detailGridControl.TabStop = false;
            this.detailGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.detailView});
            // 
            // detailView
            // 
            this.detailView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.detailView.Appearance.FixedLine.BackColor = System.Drawing.SystemColors.ControlDark;
            this.detailView.Appearance.FixedLine.Options.UseBackColor = true;
            this.detailView.Appearance.FocusedCell.BackColor = System.Drawing.SystemColors.Highlight;
            this.detailView.Appearance.FocusedCell.BackColor2 = System.Drawing.SystemColors.InactiveCaption;
            this.detailView.Appearance.FocusedCell.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.detailView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.detailView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.detailView.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Highlight;
            this.detailView.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.detailView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.detailView.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.detailView.Appearance.OddRow.BackColor = System.Drawing.SystemColors.ControlLight;
            this.detailView.Appearance.OddRow.BackColor2 = System.Drawing.Color.White;
            this.detailView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
            this.detailView.Appearance.OddRow.Options.UseBackColor = true;
            this.detailView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.detailView.GridControl = this.detailGridControl;
            this.detailView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.VisibleAlways;
            this.detailView.Name = "detailView";
            this.detailView.OptionsBehavior.AllowIncrementalSearch = true;
            this.detailView.OptionsBehavior.Editable = false;
            this.detailView.OptionsFilter.UseNewCustomFilterDialog = true;
            this.detailView.OptionsPrint.ExpandAllGroups = false;
            this.detailView.OptionsPrint.PrintDetails = true;
            this.detailView.OptionsPrint.PrintFilterInfo = true;
            this.detailView.OptionsPrint.PrintHorzLines = false;
            this.detailView.OptionsPrint.PrintVertLines = false;
            this.detailView.OptionsPrint.UsePrintStyles = true;
            this.detailView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.detailView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.detailView.OptionsSelection.MultiSelect = true;
            this.detailView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.detailView.OptionsView.ColumnAutoWidth = false;
            this.detailView.OptionsView.ShowFooter = true;
            this.detailView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.detailView_CustomDrawCell);
            this.detailView.GridMenuItemClick += new DevExpress.XtraGrid.Views.Grid.GridMenuItemClickEventHandler(this.detailView_GridMenuItemClick);
            this.detailView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.detailView_ShowGridMenu);
            this.detailView.CustomSummaryCalculate += new DevExpress.Data.CustomSummaryEventHandler(this.detailView_CustomSummaryCalculate);
            this.detailView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.detailView_SelectionChanged);
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolbar});
            this.barManager.Controller = this.barController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.toolbarImageList;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.excelExportList,
            this.xmlExportButton,
            this.helpButton,
            this.printButton,
            this.printPreviewButton,
            this.snapshotButton,
            this.spacerBarItem});
            this.barManager.MaxItemId = 6;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.spacerBarItemEdit});
            // 
            // toolbar
            // 
            this.toolbar.BarName = "Custom 1";
            this.toolbar.DockCol = 0;
            this.toolbar.DockRow = 0;
            this.toolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.snapshotButton, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.excelExportList, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.xmlExportButton, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.spacerBarItem),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.helpButton, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.printPreviewButton, DevExpress.XtraBars.BarItemPaintStyle.Standard),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.printButton, DevExpress.XtraBars.BarItemPaintStyle.Standard)});
            this.toolbar.OptionsBar.AllowQuickCustomization = false;
            this.toolbar.OptionsBar.DisableClose = true;
            this.toolbar.OptionsBar.DisableCustomization = true;
            this.toolbar.OptionsBar.DrawDragBorder = false;
            this.toolbar.OptionsBar.UseWholeRow = true;
            this.toolbar.Text = "Custom 1";
            // 
            // snapshotButton
            // 
            this.snapshotButton.Caption = "Snapshot";
            this.snapshotButton.Description = "Take a snapshot of the data";
            this.snapshotButton.Hint = "Take Advanced SmartList Snapshot";
            this.snapshotButton.Id = 4;
            this.snapshotButton.ImageIndex = 3;
            this.snapshotButton.Name = "snapshotButton";
            this.snapshotButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.snapshotButton_ItemClick);
            // 
            // excelExportButton
            // 
            this.excelExportButton.Caption = "Export with currency symbol";
            this.excelExportButton.Description = "Advanced SmartList Excel Export";
            this.excelExportButton.Hint = "Advanced SmartList Excel Export";
            this.excelExportButton.Id = 2;
            this.excelExportButton.Name = "excelExportButton";
            this.excelExportButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.excelExportButton_ItemClick);
            // 
            // excelExportButtonNoCurr
            // 
            this.excelExportButtonNoCurr.Caption = "Export without currency symbol";
            this.excelExportButtonNoCurr.Description = "Advanced SmartList Excel Export";
            this.excelExportButtonNoCurr.Hint = "Advanced SmartList Excel Export";
            this.excelExportButtonNoCurr.Id = 9;
            this.excelExportButtonNoCurr.Name = "excelExportButton";
            this.excelExportButtonNoCurr.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.excelExportButtonNoCurr_ItemClick);
            // 
            // excelExportList
            // 
            this.excelExportList.Caption = "Excel";
            this.excelExportList.Description = "Advanced SmartList Excel Export";
            this.excelExportList.Hint = "Advanced SmartList Excel Export";
            this.excelExportList.Id = 8;
            this.excelExportList.ImageIndex = 2;
            this.excelExportList.Name = "excelExportButton";
            this.excelExportList.AddItem(this.excelExportButton);
            this.excelExportList.AddItem(this.excelExportButtonNoCurr);
            // 
            // xmlExportButton
            // 
            this.xmlExportButton.Caption = "XML";
            this.xmlExportButton.Description = "Export to XML";
            this.xmlExportButton.Hint = "Export to XML";
            this.xmlExportButton.Id = 7;
            this.xmlExportButton.ImageIndex = 5;
            this.xmlExportButton.Name = "xmlExportButton";
            this.xmlExportButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.xmlExportButton_ItemClick);
            // 
            // spacerBarItem
            // 
            this.spacerBarItem.AutoFillWidth = true;
            this.spacerBarItem.CanOpenEdit = false;
            this.spacerBarItem.Edit = this.spacerBarItemEdit;
            this.spacerBarItem.EditValue = "";
            this.spacerBarItem.Id = 5;
            this.spacerBarItem.Name = "spacerBarItem";
            // 
            // spacerBarItemEdit
            // 
            this.spacerBarItemEdit.Appearance.Options.UseBackColor = true;
            this.spacerBarItemEdit.AutoHeight = false;
            this.spacerBarItemEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.spacerBarItemEdit.Name = "spacerBarItemEdit";
            this.spacerBarItemEdit.ReadOnly = true;
            // 
            // helpButton
            // 
            this.helpButton.Caption = "Help";
            this.helpButton.Description = "Help";
            this.helpButton.Hint = "Help";
            this.helpButton.Id = 6;
            this.helpButton.ImageIndex = 4;
            this.helpButton.Name = "helpButton";
            this.helpButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.helpButton_ItemClick);
            // 
            // printPreviewButton
            // 
            this.printPreviewButton.Caption = "Print Preview";
            this.printPreviewButton.Description = "Print preview";
            this.printPreviewButton.Hint = "Print Preview";
            this.printPreviewButton.Id = 2;
            this.printPreviewButton.ImageIndex = 0;
            this.printPreviewButton.Name = "printPreviewButton";
            this.printPreviewButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.printPreviewButton_ItemClick);
            // 
            // printButton
            // 
            this.printButton.Caption = "Print";
            this.printButton.Description = "Print";
            this.printButton.Hint = "Print";
            this.printButton.Id = 1;
            this.printButton.ImageIndex = 1;
            this.printButton.Name = "printButton";
            this.printButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.printButton_ItemClick);
            // 
            // barController
            // 
            this.barController.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(527, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 301);
            this.barDockControlBottom.Size = new System.Drawing.Size(527, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 301);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(527, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 301);
            // 
            // ContextMenu1
            // 
            this.ContextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Copy});
            // 
            // Copy
            // 
            this.Copy.Index = 0;
            this.Copy.Text = "Copy";
            this.Copy.Click += new System.EventHandler(this.Copy_Click);
            // 
            // printingSystem
            // 
            this.printingSystem.Links.AddRange(new object[] {
            this.gridPrintLink});
            // 
            // gridPrintLink
            // 
            this.gridPrintLink.Component = this.detailGridControl;
            this.gridPrintLink.ImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("gridPrintLink.ImageCollection.ImageStream")));
            this.gridPrintLink.PrintingSystem = this.printingSystem;
            this.gridPrintLink.PrintingSystemBase = this.printingSystem;
            // 
            // toolbarTitle
            // 
            this.toolbarTitle.AutoFillWidth = true;
            this.toolbarTitle.CanOpenEdit = false;
            this.toolbarTitle.Caption = "barEditItem1";
            this.toolbarTitle.Edit = null;
            this.toolbarTitle.EditValue = "Advanced SmartList";
            this.toolbarTitle.Id = 14;
            this.toolbarTitle.Name = "toolbarTitle";
            // 
            // barEditItem1
            // 
            this.barEditItem1.AutoFillWidth = true;
            this.barEditItem1.CanOpenEdit = false;
            this.barEditItem1.Caption = "barEditItem1";
            this.barEditItem1.Edit = null;
            this.barEditItem1.EditValue = "Advanced SmartList";
            this.barEditItem1.Id = 14;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // barEditItem2
            // 
            this.barEditItem2.AutoFillWidth = true;
            this.barEditItem2.CanOpenEdit = false;
            this.barEditItem2.Caption = "barEditItem1";
            this.barEditItem2.Edit = null;
            this.barEditItem2.EditValue = "Advanced SmartList";
            this.barEditItem2.Id = 14;
            this.barEditItem2.Name = "barEditItem2";
            // 
            // SnapshotForm
            // 
            this.ClientSize = new System.Drawing.Size(527, 301);
            this.Controls.Add(this.detailGridControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "SnapshotForm";
            this.LoadedInHostApplication += new System.EventHandler(this.SnapshotForm_LoadedInHostApplication);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SnapshotForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerBarItemEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPrintLink.ImageCollection)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
