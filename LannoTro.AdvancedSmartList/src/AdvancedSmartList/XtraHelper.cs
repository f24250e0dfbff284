/*
 * Copies a caller's grid into this form's own grid and prints or previews it, with custom footer
 * and group summaries for amount columns. PrintGrid and PrintPreviewGrid first call CloneGrid,
 * which copies the data table, the full layout, the summary tags and the expanded rows. They then
 * call PrepareGridForPrint, which hides each Decimal column and shows the text column after it in
 * its place. The grid's summary callback computes sum, min, max, average and count, choosing by
 * the sentinel object in each summary's Tag, and counts only selected rows when two or more rows
 * are selected. Two static helpers set the default look and feel and the toolbar colour from the
 * host's version and theme state.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.IO;
using Resources = System.Resources;
using Reflection = System.Reflection;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraPrinting;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Skins;

using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Interface;

namespace LannoTro.AdvancedSmartList
{
    internal class XtraHelper: Form
    {
        #region Local variables
        /// <summary>
        /// Required by the constructor; CloneGrid reads its functional currency on every print.
        /// </summary>
        private GPSession _session;
        private DevExpress.XtraGrid.Views.Grid.GridView detailGridView;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Refreshed from the session at the start of each CloneGrid.
        /// </summary>
        private Currency _functionalCurrency;
        /// <summary>
        /// Cache of FormattingOptions keyed by summary field name. It is filled lazily in the
        /// Finalize phase and replaced by an empty table on each CloneGrid, so formats from an
        /// earlier grid are never reused.
        /// </summary>
        private Hashtable _columnFormats;
        private DevExpress.XtraPrinting.PrintingSystem printingSystem;
        private DevExpress.XtraPrinting.PrintableComponentLink gridPrintLink;
        /// <summary>
        /// Receives the clone and is the component that gridPrintLink renders.
        /// </summary>
        private DevExpress.XtraGrid.GridControl detailGridControl;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit rightAlignTextEditor;
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components owns printingSystem and gridPrintLink, which were created with it, so
            // disposing it releases them as well.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Wires the view to the custom summary callback and binds gridPrintLink to the grid so
        /// that CreateDocument renders it. The print options set here are overwritten from
        /// ThisApplication.PrintOptions before each document is built.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraHelper));
            this.detailGridControl = new DevExpress.XtraGrid.GridControl();
            this.detailGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.rightAlignTextEditor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.printingSystem = new DevExpress.XtraPrinting.PrintingSystem(this.components);
            this.gridPrintLink = new DevExpress.XtraPrinting.PrintableComponentLink(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightAlignTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).BeginInit();
            this.SuspendLayout();
            // 
            // detailGridControl
            // 
            this.detailGridControl.EmbeddedNavigator.Name = "";
            this.detailGridControl.Location = new System.Drawing.Point(29, 25);
            this.detailGridControl.MainView = this.detailGridView;
            this.detailGridControl.Name = "detailGridControl";
            this.detailGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rightAlignTextEditor});
            this.detailGridControl.TabIndex = 0;
            this.detailGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.detailGridView});
            // 
            // detailGridView
            // 
            this.detailGridView.GridControl = this.detailGridControl;
            this.detailGridView.Name = "detailGridView";
            this.detailGridView.OptionsPrint.ExpandAllGroups = false;
            this.detailGridView.OptionsPrint.UsePrintStyles = true;
            this.detailGridView.CustomSummaryCalculate += new DevExpress.Data.CustomSummaryEventHandler(this.detailGridView_CustomSummaryCalculate);
            // 
            // rightAlignTextEditor
            // 
            this.rightAlignTextEditor.Appearance.Options.UseTextOptions = true;
            this.rightAlignTextEditor.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.rightAlignTextEditor.AutoHeight = false;
            this.rightAlignTextEditor.Name = "rightAlignTextEditor";
            // 
            // printingSystem
            // 
            this.printingSystem.Links.AddRange(new object[] {
            this.gridPrintLink});
            // 
            // gridPrintLink
            // 
            this.gridPrintLink.Component = this.detailGridControl;
            this.gridPrintLink.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("gridPrintLink.ImageStream")));
            this.gridPrintLink.PrintingSystem = this.printingSystem;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.XtraHelper_HelpRequested);
            // 
            // XtraHelper
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(516, 384);
            this.Controls.Add(this.detailGridControl);
            this.Name = "XtraHelper";
            ((System.ComponentModel.ISupportInitialize)(this.detailGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightAlignTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.printingSystem)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sentinels that select the summary kind in detailGridView_CustomSummaryCalculate. Each is
        /// a distinct plain object, so Tag.Equals matches only the same instance, which is why
        /// CloneGrid copies the references into the cloned summaries.
        /// </summary>
        internal static readonly object CURRENCYSUM = new object();
        internal static readonly object CURRENCYMIN = new object();
        internal static readonly object CURRENCYMAX = new object();
        internal static readonly object CURRENCYAVG = new object();
        internal static readonly object CURRENCYCNT = new object();

        /// <summary>
        /// Throws ArgumentNullException on a null session before any component is built.
        /// </summary>
        internal XtraHelper(GPSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            _session = session;
            InitializeComponent();
        }
        /// <summary>
        /// The grid calls this in three phases for each custom summary: Start seeds TotalValue,
        /// Calculate runs per row, and Finalize turns the total into display text. Each kind's
        /// branch returns at its end, so only one branch handles a summary. Any exception goes to
        /// the catch block, which changes only count, min and max results.
        /// </summary>
        private void detailGridView_CustomSummaryCalculate(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            try
            {
                CurrencySummaryInfo curSummaryInfo;
                FormattingOptions formatOptions = null;
                GridView view = (GridView)this.detailGridControl.MainView;
                GridSummaryItem item = (GridSummaryItem)e.Item;

                // Formatting is needed only when finishing. The options come from the data table
                // column named by the summary field name plus FIELDNAMESUFFIX, and they are cached
                // so later groups on the same field skip the lookup. If the grid is not bound to a
                // DataTable, formatOptions stays null.
                if (e.SummaryProcess == CustomSummaryProcess.Finalize)
                {
                    formatOptions = (FormattingOptions)_columnFormats[item.FieldName];
                    if (formatOptions == null)
                    {
                        DataTable table = this.detailGridControl.DataSource as DataTable;
                        if (table != null)
                        {
                            formatOptions = Misc.GetColumnFormatInfo(table, table.Columns[item.FieldName + SmartListIntegrator.FIELDNAMESUFFIX]);
                            _columnFormats[item.FieldName] = formatOptions;
                        }
                    }
                }

                #region CURRENCYSUM

                // Plain decimal sum; each field value is cast straight to decimal.
                if (item.Tag.Equals(CURRENCYSUM))
                {
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Calculate:
                            #region Calculate
                            // do not calculate rows above or below if there is a selection
                            if (view.SelectedRowsCount > 0 && (view.IsRowSelected(e.RowHandle) == true) || (view.SelectedRowsCount == 1 && view.IsRowSelected(e.RowHandle) != true) || view.SelectedRowsCount == 0)
                            {
                                // The test reduces to "fewer than two rows selected, or this row
                                // selected". With 1 of 10 rows selected, all 10 are added; with 3
                                // selected, only those 3 are added.
                                e.TotalValue = (decimal)e.TotalValue + (decimal)e.FieldValue;
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Start:
                            #region Start
                            // Seeded as a decimal so the cast in Calculate works on the first row.
                            e.TotalValue = (decimal)0.0;
                            break;
                        #endregion
                        case CustomSummaryProcess.Finalize:
                            #region Finalize
                            if (e.TotalValue == null)
                            {
                                e.TotalValue = (decimal)0.0;
                            }
                            // From here the total is a string: the localized prefix followed by
                            // the value formatted with the column's options.
                            e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixSum) + formatOptions.FormatValue((decimal)e.TotalValue);
                            break;
                            #endregion
                    }
                    return;
                }

                #endregion
                #region CURRENCYMIN

                // Decimal columns compare numerically from a Decimal.MaxValue seed. Other columns
                // use String.Empty as a "nothing taken yet" marker and keep the original cell
                // value.
                if (item.Tag.Equals(CURRENCYMIN))
                {
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Calculate:
                            #region Calculate
                            // do not calculate rows above or below if there is a selection
                            if ((view.SelectedRowsCount > 0 && view.IsRowSelected(e.RowHandle) == true) || (view.SelectedRowsCount == 1 && view.IsRowSelected(e.RowHandle) != true) || view.SelectedRowsCount == 0)
                            {
                                if (view.Columns[item.FieldName].ColumnType == typeof(Decimal))
                                {
                                    e.TotalValue = Math.Min((decimal)e.TotalValue, (decimal)e.FieldValue);
                                }
                                else if (e.FieldValue != DBNull.Value) // an empty cell holds no value to compare
                                {
                                    try
                                    {
                                        // The empty marker lets the first non-empty value in.
                                        // After that, values are compared as numbers when both
                                        // convert: cells "12" and "5" give "5", although a text
                                        // comparison would pick "12".
                                        if (e.TotalValue.ToString() == String.Empty || Convert.ToDecimal(e.FieldValue) < Convert.ToDecimal(e.TotalValue))
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                    catch
                                    {
                                        // If conversion fails, the values are compared as they
                                        // are: dates as dates, text as text. The value taken is
                                        // kept as it is and shown as its text.
                                        if (e.TotalValue.ToString() == String.Empty || (Comparer.Default.Compare(e.FieldValue, e.TotalValue) < 0))
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Start:
                            #region Start
                            if (view.Columns[item.FieldName].ColumnType == typeof(Decimal))
                            {
                                // Every real decimal is at most MaxValue, so the first counted row
                                // replaces the seed.
                                e.TotalValue = Decimal.MaxValue;
                            }
                            else
                            {
                                e.TotalValue = String.Empty;
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Finalize:
                            #region Finalize
                            if (view.Columns[item.FieldName].ColumnType == typeof(Decimal))
                            {
                                // If MaxValue is still in place, no row was counted, and the
                                // result is shown as 0.
                                if (e.TotalValue == null || (decimal)e.TotalValue == Decimal.MaxValue)
                                {
                                    e.TotalValue = (decimal)0.0;
                                }
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + formatOptions.FormatValue((decimal)e.TotalValue);
                            }
                            else
                            {
                                if (e.TotalValue == null)
                                {
                                    e.TotalValue = String.Empty;
                                }
                                // A non-decimal result is shown through ToString. If the empty
                                // marker is still there, only the prefix is shown.
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + e.TotalValue.ToString();
                            }
                            break;
                            #endregion
                    }
                    return;
                }

                #endregion
                #region CURRENCYMAX

                // Mirrors the minimum branch with the comparisons reversed and Decimal.MinValue as
                // the decimal seed.
                if (item.Tag.Equals(CURRENCYMAX))
                {
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Calculate:
                            #region Calculate
                            // do not calculate rows above or below if there is a selection
                            if ((view.SelectedRowsCount > 0 && view.IsRowSelected(e.RowHandle) == true) || (view.SelectedRowsCount == 1 && view.IsRowSelected(e.RowHandle) != true) || view.SelectedRowsCount == 0)
                            {
                                if (view.Columns[item.FieldName].ColumnType == typeof(Decimal))
                                {
                                    e.TotalValue = Math.Max((decimal)e.TotalValue, (decimal)e.FieldValue);
                                }
                                else if (e.FieldValue != DBNull.Value) // an empty cell holds no value to compare
                                {
                                    try
                                    {
                                        if (e.TotalValue.ToString() == String.Empty || Convert.ToDecimal(e.FieldValue) > Convert.ToDecimal(e.TotalValue))
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                    catch
                                    {
                                        // As for the minimum, values that do not convert to
                                        // decimal are compared with Comparer.Default; of two
                                        // dates, the later one wins.
                                        if (e.TotalValue.ToString() == String.Empty || (Comparer.Default.Compare(e.FieldValue, e.TotalValue) > 0))
                                        {
                                            e.TotalValue = e.FieldValue;
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Start:
                            #region Start
                            if (view.Columns[item.FieldName].ColumnType == typeof(Decimal))
                            {
                                e.TotalValue = Decimal.MinValue;
                            }
                            else
                            {
                                e.TotalValue = String.Empty;
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Finalize:
                            #region Finalize
                            if (view.Columns[item.FieldName].ColumnType == typeof(Decimal))
                            {
                                // If MinValue is still in place, no row was counted, and the
                                // result is shown as 0.
                                if (e.TotalValue == null || (decimal)e.TotalValue == Decimal.MinValue)
                                {
                                    e.TotalValue = (decimal)0.0;
                                }
                                e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + formatOptions.FormatValue((decimal)e.TotalValue);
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
                            #endregion
                    }
                    return;
                }

                #endregion
                #region CURRENCYAVG

                // Keeps a running count and total in a CurrencySummaryInfo and divides only once,
                // at the end.
                if (item.Tag.Equals(CURRENCYAVG))
                {
                    switch (e.SummaryProcess)
                    {
                        case CustomSummaryProcess.Calculate:
                            #region Calculate
                            // do not calculate rows above or below if there is a selection
                            if ((view.SelectedRowsCount > 0 && view.IsRowSelected(e.RowHandle) == true) || (view.SelectedRowsCount == 1 && view.IsRowSelected(e.RowHandle) != true) || view.SelectedRowsCount == 0)
                            {
                                // The info is read from TotalValue, updated and written back for
                                // each counted row.
                                curSummaryInfo = (CurrencySummaryInfo)e.TotalValue;
                                curSummaryInfo.Count++;
                                curSummaryInfo.TotalValue += (decimal)e.FieldValue;
                                e.TotalValue = curSummaryInfo;
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Start:
                            #region Start
                            curSummaryInfo = new CurrencySummaryInfo();
                            curSummaryInfo.Count = 0;
                            curSummaryInfo.TotalValue = 0.0M;
                            e.TotalValue = curSummaryInfo;
                            break;
                        #endregion
                        case CustomSummaryProcess.Finalize:
                            #region Finalize
                            if (e.TotalValue == null)
                            {
                                e.TotalValue = (decimal)0.0;
                            }
                            else
                            {
                                curSummaryInfo = (CurrencySummaryInfo)e.TotalValue;
                                // A zero count gives 0 instead of a division by zero.
                                if (curSummaryInfo.Count == 0)
                                {
                                    e.TotalValue = (decimal)0.0;
                                }
                                else
                                {
                                    // For example, rows 10, 20 and 45 give 75 / 3 = 25.
                                    e.TotalValue = curSummaryInfo.TotalValue / curSummaryInfo.Count;
                                }
                            }
                            e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixAvg) + formatOptions.FormatValue((decimal)e.TotalValue);
                            break;
                            #endregion
                    }
                    return;
                }

                #endregion
                #region CURRENCYCNT

                // The result is an int row count, shown without formatting options.
                if (item.Tag.Equals(CURRENCYCNT))
                {
                    switch (e.SummaryProcess)
                    {
                        // Count counts the same rows as the shared selection test used by the
                        // other summaries.
                        case CustomSummaryProcess.Calculate:
                            #region Calculate

                            // do not calculate rows above or below if there is a selection: with
                            // two or more rows selected, only the selected rows are counted. For
                            // example, 3 of 10 selected gives 3.
                            if (view.SelectedRowsCount <= 1 || view.IsRowSelected(e.RowHandle) == true)
                            {
                                e.TotalValue = (int)e.TotalValue + 1;
                            }
                            break;
                        #endregion
                        case CustomSummaryProcess.Start:
                            #region Start
                            e.TotalValue = 0;
                            break;
                        #endregion
                        case CustomSummaryProcess.Finalize:
                            #region Finalize
                            if (e.TotalValue == null)
                            {
                                e.TotalValue = 0;
                            }

                            // For example, three counted rows give the count prefix followed by
                            // "3".
                            e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + e.TotalValue.ToString();
                            break;
                            #endregion
                    }
                    return;
                }

                #endregion
            }
            catch (Exception)
            {
                // Reads the summary item again, because the one declared in the try block is out
                // of scope here. For count, minimum and maximum, the prefix is put before the text
                // of whatever TotalValue holds when the failure occurs; sum and average keep their
                // value unchanged.
                GridSummaryItem item = (GridSummaryItem)e.Item;

                #region CURRENCYCNT

                if (item.Tag.Equals(CURRENCYCNT))
                {
                    e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixCount) + e.TotalValue.ToString();
                }


                #endregion
                #region CURRENCYMIN

                if (item.Tag.Equals(CURRENCYMIN))
                {
                    e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMin) + e.TotalValue.ToString();
                }

                #endregion
                #region CURRENCYMAX

                if (item.Tag.Equals(CURRENCYMAX))
                {
                    e.TotalValue = ThisApplication.GetMessage(MessageId.SummaryPrefixMax) + e.TotalValue.ToString();
                }

                #endregion
            }
        }

        private void XtraHelper_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            // Any help request on the form opens ASL.chm with this form as the parent.
            Help.ShowHelp(this, "ASL.chm");
        }

        #region Printing
        /// <summary>
        /// Order matters: clone, then swap the columns, then load the stored print options before
        /// CreateDocument builds the pages. After the dialog closes, the view's options are copied
        /// back, so any change made to them while it was open is kept for the next print.
        /// </summary>
        internal void PrintPreviewGrid(System.Windows.Forms.IWin32Window owner, DevExpress.XtraGrid.GridControl grid)
        {
            CloneGrid(grid);
            PrepareGridForPrint();
            this.detailGridView.OptionsPrint.Assign(ThisApplication.PrintOptions);
            this.gridPrintLink.CreateDocument();
            this.gridPrintLink.ShowPreviewDialog(owner);
            ThisApplication.PrintOptions.Assign(this.detailGridView.OptionsPrint);
        }
        /// <summary>
        /// Same sequence as PrintPreviewGrid, but it opens the print dialog instead of a preview.
        /// </summary>
        internal void PrintGrid(DevExpress.XtraGrid.GridControl grid)
        {
            CloneGrid(grid);
            PrepareGridForPrint();
            this.detailGridView.OptionsPrint.Assign(ThisApplication.PrintOptions);
            this.gridPrintLink.CreateDocument();
            this.gridPrintLink.PrintingSystem.PrintDlg();
            ThisApplication.PrintOptions.Assign(this.detailGridView.OptionsPrint);
        }
        private void CloneGrid(DevExpress.XtraGrid.GridControl grid)
        {
            DataTable _printingDataSource = null;
            // The currency is refreshed and the format cache cleared, so the new grid's columns
            // are looked up afresh in Finalize.
            _functionalCurrency = _session.FunctionalCurrency;
            _columnFormats = new Hashtable();

            GridView originalGridView = grid.MainView as GridView;
            GridView gridView = this.detailGridControl.MainView as GridView;
            
            // Only DataTable sources are copied; Copy gives the print grid its own rows and leaves
            // the caller's table untouched. With any other source type, the print grid is bound to
            // null.
            if (grid.DataSource is DataTable)
            {
                _printingDataSource = grid.DataSource as DataTable;
                _printingDataSource = _printingDataSource.Copy();
            }

            using (MemoryStream stream = new MemoryStream())
            {
                // Saving with FullLayout and restoring from the rewound stream gives the clone the
                // original view's layout.
                originalGridView.SaveLayoutToStream(stream, DevExpress.Utils.OptionsLayoutBase.FullLayout);
                stream.Position = 0;
                gridView.RestoreLayoutFromStream(stream, DevExpress.Utils.OptionsLayoutBase.FullLayout);
            }
            // Tags are copied by index, relying on the restored layout listing columns and group
            // summaries in the same order. The summary callback needs these exact sentinel
            // references.
            for (int i = 0; i < originalGridView.Columns.Count; i++)
            {
                gridView.Columns[i].SummaryItem.Tag = originalGridView.Columns[i].SummaryItem.Tag;
            }
            for (int i = 0; i < originalGridView.GroupSummary.Count; i++)
            {
                gridView.GroupSummary[i].Tag = originalGridView.GroupSummary[i].Tag;
            }

            this.detailGridControl.DataSource = _printingDataSource;

            // RowCount counts visible rows. Walking top-down, each expansion is mirrored before
            // later indexes are read, so visible index i names the matching row in both views. The
            // false argument expands that row only, so nested groups open only where the original
            // has them open.
            for (int i = 0; i < originalGridView.RowCount; i++)
            {
                int originalHandle = originalGridView.GetVisibleRowHandle(i);
                int clonedHandle = gridView.GetVisibleRowHandle(i);
                if (originalGridView.GetRowExpanded(originalHandle))
                {
                    gridView.SetRowExpanded(clonedHandle, true, false);
                }
            }
        }
        /// <summary>
        /// Each Decimal column is taken to be followed by its display column, whose caption ends
        /// with FIELDCAPTIONSUFFIX. The display column takes the Decimal column's place, loses the
        /// suffix, is right-aligned and inherits its footer summary; the Decimal column is hidden
        /// and its summary switched off. Group summaries shown under the Decimal column move to the
        /// display column. The scan starts at index 1.
        /// </summary>
        public void PrepareGridForPrint()
        {
            GridView gridView = this.detailGridControl.MainView as GridView;
            for (int i = 1; i < gridView.Columns.Count; i++)
            {
                if (gridView.Columns[i].ColumnType == typeof(Decimal))
                {
                    // The VisibleIndex is taken before the Decimal column is hidden, so the
                    // display column lands where the Decimal column was.
                    gridView.Columns[i + 1].VisibleIndex = gridView.Columns[i].VisibleIndex;
                    gridView.Columns[i].VisibleIndex = -1;
                    string columnText = gridView.Columns[i + 1].Caption;
                    // Drops the suffix by length; for example, a 10-character caption with a
                    // 3-character suffix keeps its first 7 characters.
                    gridView.Columns[i + 1].Caption = columnText.Substring(0, columnText.Length - SmartListIntegrator.FIELDCAPTIONSUFFIX.Length);
                    gridView.Columns[i + 1].AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                    // The summary keeps the Decimal column's field name, so the callback still
                    // reads decimal values and builds its format lookup from that name.
                    gridView.Columns[i + 1].SummaryItem.FieldName = gridView.Columns[i].SummaryItem.FieldName;
                    gridView.Columns[i + 1].SummaryItem.Tag = gridView.Columns[i].SummaryItem.Tag;
                    gridView.Columns[i + 1].SummaryItem.SummaryType = gridView.Columns[i].SummaryItem.SummaryType;
                    gridView.Columns[i + 1].SummaryItem.DisplayFormat = gridView.Columns[i].SummaryItem.DisplayFormat;
                    // Switched off so the total appears only once, under the visible display
                    // column.
                    gridView.Columns[i].SummaryItem.SummaryType = SummaryItemType.None;

                    foreach (GridGroupSummaryItem groupSummaryitem in gridView.GroupSummary)
                    {
                        // Matches group footer summaries by column name and redirects them to the
                        // display column.
                        if (groupSummaryitem.ShowInGroupColumnFooterName == gridView.Columns[i].Name)
                        {
                            groupSummaryitem.ShowInGroupColumnFooter = gridView.Columns[i + 1];
                        }
                    }

                    // Skips the display column just handled, so it is not tested as a Decimal
                    // column in turn.
                    i++;
                }
            }
        }
        #endregion



        #region Methods dealing with Look and Feel
        /// <summary>
        /// Office2003 is chosen only when the host's main version is 8 or later and themes are
        /// enabled; otherwise Style3D is used. The XP theme flag follows the theme state alone, so
        /// an older host with themes enabled gets Style3D with UseWindowsXPTheme set.
        /// </summary>
        internal static void SetDefaultLookAndFeel(DexApplication dexApp)
        {
            DefaultLookAndFeel defLookAndFeel = new DefaultLookAndFeel();
            if (dexApp.MainProductVersionInfo.Version.Major >= 8 && DevExpress.Utils.WXPaint.Painter.ThemesEnabled)
            {
                defLookAndFeel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            }
            else
            {
                defLookAndFeel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            }
            if (DevExpress.Utils.WXPaint.Painter.ThemesEnabled)
            {
                defLookAndFeel.LookAndFeel.UseWindowsXPTheme = true;
            }
        }
        /// <summary>
        /// This method is used to manually override the bar's color for versions prior to 8 or if visual styles are not enabled at runtime.
        /// </summary>
        internal static void SetToolbarStyle(DexApplication dexApp, BarManager barManager)
        {
            BarAndDockingController bc = barManager.GetController();
            if (dexApp.MainProductVersionInfo.Version.Major >= 8 && DevExpress.Utils.WXPaint.Painter.ThemesEnabled)
            {
                return;
            }
            else
            {
                // The colour is the host's Control system colour, converted to a value through
                // ColorConstantToValue.
                bc.AppearancesBar.Bar.BackColor = dexApp.ColorConstantToValue(DexSystemColors.Control);
            }
        }
        #endregion
    }
}
