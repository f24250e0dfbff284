using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Grid;
using LannoTro.AdvancedSmartList;
using Tamersoft.DexToNET;
using Xunit;
using static LannoTro.Tests.WindowDriver;

namespace LannoTro.Tests
{
    /// <summary>
    /// ASL's data path and snapshot window. The host's SmartList window is played by the test: its columns, rows
    /// and selected favorite are the answers to the scripts ASL sends (DexScript.HostAnswers). The overlay's Win32
    /// embedding can't run here, so OpenOverlay does the rest of what its loading does.
    /// </summary>
    public class AslSnapshotTests
    {
        /// <summary>The SmartList's displayed columns: (datatype, field name), field sequence, (width, label).</summary>
        private static readonly object[][] ColumnAnswers =
        {
            new object[] { (short)1, "Customer Number" }, new object[] { (short)1 }, new object[] { (short)110, "Customer Number" },
            new object[] { (short)4, "Document Amount" }, new object[] { (short)4 }, new object[] { (short)120, "Document Amount" },
            new object[] { (short)5, "Document Date" }, new object[] { (short)2 }, new object[] { (short)90, "Document Date" },
            new object[] { (short)2, "Line Count" }, new object[] { (short)3 }, new object[] { (short)0, "Line Count" },
            new object[0], new object[] { (short)0 }, new object[] { true },
        };

        /// <summary>The list's rows, as the data script returns them (a currency or integer value, then its text).</summary>
        private static readonly object[][] Rows =
        {
            new object[] { "AARONFIT0001", 1250.5m, "$1,250.50", new DateTime(2017, 3, 1), 3m, "3" },
            new object[] { "ADAMPARK0001", -75.25m, "-$75.25", new DateTime(2017, 3, 15), 1m, "1" },
            new object[] { "ALTONMAN0001", 980m, "$980.00", new DateTime(2017, 4, 2), 5m, "5" },
            new object[] { "BAKERSEM0001", 15000m, "$15,000.00", new DateTime(2017, 4, 10), 12m, "12" },
        };

        /// <summary>The seed's Z-US$ row of MC40200 as the host's currency setup table returns it.</summary>
        private static readonly object[] FunctionalCurrency =
            { "Z-US$", (short)1007, "US Dollars", "$", (short)1, (short)0, (short)0, (short)0, false, (short)1, (short)0, (short)0, (short)2, (short)3, (short)3, "USD", (short)0 };

        /// <summary>The host with ASL loaded; its SmartList explorer shows the user's favorite "Open invoices" (saved at the user level, 4).</summary>
        private static HostFixture Start(object[][] rows = null)
        {
            var host = new HostFixture(s => s.AddIns = new List<string> { "LannoTro.AdvancedSmartList.dll" });
            // Each script is recognised by a call that its text contains; the answer is a sequence
            // of value groups that the script takes one after another.
            DexScript.HostAnswers = script =>
            {
                string text = script.Text;
                if (text.Contains("ListView_GetSortColumn"))
                {
                    // Four columns of three answers each (datatype with name, field sequence,
                    // width with label), then three trailing answers; the GetData test expects
                    // datatypes 1, 4, 5 and 2 to come out as string, currency, date and integer,
                    // and the sequences 1, 4, 2, 3 as the columns' physical indexes.
                    return ColumnAnswers;
                }

                if (text.Contains("ListView_ItemCount"))
                {
                    // Every value of every row is its own answer, row after row: four rows of six
                    // values give 24 answers. A rows argument built by RowsWith replaces the
                    // static Rows.
                    return (rows ?? Rows).SelectMany(r => r).Select(v => new[] { v }).ToList();
                }

                if (text.Contains("TreeView_GetSelectedNode"))
                {
                    // The selected favorite: the category name and the favorite name reappear in
                    // the snapshot's title, and the 0 and 1 reappear in the store key 1-0-Open
                    // invoices.
                    return new[] { new object[] { (short)0 }, new object[] { (short)1 }, new object[] { "Receivables Transactions" }, new object[] { (short)4 }, new object[] { "Open invoices" } };
                }

                if (text.Contains("MC_Currency_SETP"))
                {
                    // The functional currency row, one answer per column value.
                    return FunctionalCurrency.Select(v => new[] { v }).ToList();
                }

                // The search is told not to stop; every other script gets null.
                return text.Contains("ASI_Stop_Processing_Search") ? new[] { new object[] { false } } : null;
            };
            return host;
        }

        /// <summary>
        /// The overlay as ThisApplication opens it over the explorer, then the favorite chosen and its list loaded.
        /// Its LoadedInHostApplication handler maps the overlay's handlers, then stops where it reaches the list view
        /// through user32 (absent under Mono); what it does after that (the overlay no longer initializing) is set here.
        /// </summary>
        private static EmbeddedSmartListGridControl OpenOverlay()
        {
            var overlay = new EmbeddedSmartListGridControl();
            overlay.Show(ThisApplication.SmartList.ExplorerWindow);
            try
            {
                // The handler is private, so it is invoked by reflection, which wraps its
                // exceptions in TargetInvocationException; only a missing native library or entry
                // point is swallowed, and any other failure still fails the test.
                typeof(EmbeddedSmartListGridControl).GetMethod("EmbeddedSmartListGridControl_LoadedInHostApplication", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(overlay, new object[] { overlay, EventArgs.Empty });
            }
            catch (TargetInvocationException e) when (e.InnerException is DllNotFoundException || e.InnerException is EntryPointNotFoundException)
            {
            }

            // Clears by reflection the flag the handler would clear after its native step, so the
            // overlay no longer counts as initializing when the favorite is chosen next.
            typeof(EmbeddedSmartListGridControl).GetField("_initializing", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(overlay, false);
            // Firing the tree view's change plays the user choosing the favorite that the
            // TreeView_GetSelectedNode answers name, which loads the list through the ListView
            // scripts answered in Start.
            ThisApplication.SmartList.ExplorerWindow.Fields["ASI_ExplorerTreeView"].OnChange();
            overlay.RefreshGrid();
            return overlay;
        }

        /// <summary>The user's view of the list: amounts above zero, newest first, the amounts' sum and the customers' count in the footer.</summary>
        private static GridView Customize(GridControl grid)
        {
            var view = (GridView)grid.MainView;
            // Clearing the sort first leaves the date as the only sort column. The filter drops
            // the one negative row, leaving three of four, and their sum, 1,250.50 + 980.00 +
            // 15,000.00 = 17,230.50, is the total most tests expect.
            view.ClearSorting();
            view.Columns["Document Amount"].FilterInfo = new ColumnFilterInfo("[Document Amount] > 0m", "Document Amount > 0");
            view.Columns["Document Date"].SortOrder = ColumnSortOrder.Descending;
            // Footers are chosen through the footer menu, as a click would choose them, so
            // whatever the grid does for that menu item runs instead of a summary set directly.
            ChooseFooter(view, "Document Amount", GridStringId.MenuFooterSum);
            ChooseFooter(view, "Customer Number", GridStringId.MenuFooterCount);
            return view;
        }

        private static void ChooseFooter(GridView view, string column, GridStringId item)
        {
            // Finds the footer menu item whose Tag equals the given GridStringId and clicks it;
            // First throws if the menu has no such item.
            view.ShowFooterMenu(view.Columns[column]).Items.First(i => Equals(i.Tag, item)).PerformClick();
        }

        private static ToolStripItem ToolbarItem(Control form, string text)
        {
            // Collects every ToolStrip item under the form plus one level of drop-down items, so
            // entries inside a drop-down button are found too; deeper menus are not searched, and
            // First throws if no item has the text.
            IEnumerable<ToolStripItem> items = Descendants(form).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>());
            items = items.Concat(items.OfType<ToolStripDropDownItem>().SelectMany(i => i.DropDownItems.Cast<ToolStripItem>()));
            return items.First(i => i.Text == text);
        }

        /// <summary>Presses the form's Snapshot button: the snapshot window it opens (the caller disposes it).</summary>
        private static SnapshotForm TakeSnapshot(Control form)
        {
            ToolbarItem(form, "Snapshot").PerformClick();
            // Takes the last open snapshot window, the one this click opened: a snapshot taken of
            // a snapshot leaves the first one open as well.
            return Application.OpenForms.OfType<SnapshotForm>().Last();
        }

        /// <summary>Runs the job on the snapshot that the overlay's Snapshot button opens of the user's view of the list.</summary>
        private static void WithSnapshot(Action<SnapshotForm, GridView> job, object[][] rows = null)
        {
            // The usings dispose in reverse: the snapshot, then the overlay, then the host.
            using (Start(rows))
            using (EmbeddedSmartListGridControl overlay = OpenOverlay())
            {
                // The customized overlay view is passed on so tests can compare the snapshot's
                // columns and footers with it.
                GridView source = Customize(overlay.Grid);
                using (SnapshotForm snapshot = TakeSnapshot(overlay))
                {
                    job(snapshot, source);
                }
            }
        }

        private static string[] CustomersShown(GridView view)
        {
            // Reads the customer of each visible row in display order, so the result shows both
            // the filter and the sort.
            return Enumerable.Range(0, view.RowCount).Select(r => (string)view.GetRowCellValue(r, view.Columns["Customer Number"])).ToArray();
        }

        private static GridView SnapshotView(SnapshotForm snapshot)
        {
            // Single throws unless the window holds exactly one grid.
            return (GridView)Descendants(snapshot).OfType<GridControl>().Single().MainView;
        }

        /// <summary>The list's rows with values changed: each change's row and column set to its value.</summary>
        private static object[][] RowsWith(params (int Row, int Column, object Value)[] changes)
        {
            // Copies each row array so changes never reach the static Rows shared by every test.
            // Column indexes follow a row's layout: 2 is the amount's text, 3 the date.
            object[][] rows = Rows.Select(r => r.ToArray()).ToArray();
            foreach (var change in changes)
            {
                rows[change.Row][change.Column] = change.Value;
            }
            return rows;
        }

        /// <summary>Presses the snapshot's Print Preview and closes the preview: the footers printed, by caption.</summary>
        private static string[] PrintedFooters(SnapshotForm snapshot)
        {
            EventHandler idle = null;
            // The preview is closed from an Idle handler once it is visible, and the handler is
            // hooked before the click since the click may not return while the preview is open; it
            // unhooks itself first, so it closes only this one preview.
            idle = (sender, e) =>
            {
                PrintPreviewDialog preview = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault(f => f.Visible);
                if (preview != null)
                {
                    Application.Idle -= idle;
                    preview.Close();
                }
            };
            Application.Idle += idle;
            ToolbarItem(snapshot, "Print Preview").PerformClick();

            // The snapshot prints through a hidden helper form's copy of its grid.
            var helper = (Form)typeof(SnapshotForm).GetField("_xtraHelper", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(snapshot);
            GridView printed = (GridView)Descendants(helper).OfType<GridControl>().Single().MainView;
            // Each visible column gives its caption, a space and its footer value; a column
            // without a footer gives its caption and a trailing space, as Line Count does.
            return printed.VisibleColumns.Select(c => c.Caption + " " + c.SummaryItem.SummaryValue).ToArray();
        }

        [Fact]
        public void GetDataBuildsItsDataSetFromTheHostsAnswers()
        {
            using (Start())
            {
                SmartListDataSet data = ThisApplication.SmartList.GetData();

                Assert.Equal(new[] { "Customer Number", "Document Amount", "Document Date", "Line Count" }, data.Columns.Select(c => c.DisplayName).ToArray());
                Assert.Equal(new[] { SmartListDatatype.String, SmartListDatatype.Currency, SmartListDatatype.Date, SmartListDatatype.Integer }, data.Columns.Select(c => c.DataType).ToArray());
                // The physical indexes are the field sequences from ColumnAnswers, and the columns
                // keep the order in which the host listed them; Line Count's width of 0 stays 0.
                Assert.Equal(new short[] { 1, 4, 2, 3 }, data.Columns.Select(c => c.PhysicalIndex).ToArray());
                Assert.Equal(new short[] { 110, 120, 90, 0 }, data.Columns.Select(c => c.DisplayWidth).ToArray());
                Assert.Same(data.Columns[0], data.PrimarySortColumn);
                Assert.Equal(SortOrder.Ascending, data.PrimarySortOrder);

                DataTable table = data.Data;
                // The table starts with a Row Index column, and the currency and integer columns
                // each gain a formatted text column; the integer column is typed decimal, like the
                // amount.
                Assert.Equal(new[] { "Row Index", "Customer Number", "Document Amount", "Document Amount - Formatted", "Document Date", "Line Count", "Line Count - Formatted" },
                    table.Columns.Cast<DataColumn>().Select(c => c.Caption).ToArray());
                Assert.Equal(new[] { typeof(int), typeof(string), typeof(decimal), typeof(string), typeof(DateTime), typeof(decimal), typeof(string) },
                    table.Columns.Cast<DataColumn>().Select(c => c.DataType).ToArray());
                // Each table row is its position followed by that row's six answers unchanged, so
                // row 1 holds 1 and the negative amount with its text.
                Assert.Equal(Rows.Select((r, i) => new object[] { i }.Concat(r).ToArray()).ToArray(), table.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray());

                string dataScript = DexScript.ExecutedScripts.Single(s => s.Text.Contains("ListView_ItemCount")).Text;
                // The subitem numbers are the columns' display positions, counted from 1: the
                // amount (2) and the line count (4) are read as currency, and the date (3) as a
                // date.
                Assert.Contains("lCurrency = ListView_ItemGetCurrencySubitem(ASI_ExplorerListView, lItem, 2);", dataScript);
                Assert.Contains("lCurrency = ListView_ItemGetCurrencySubitem(ASI_ExplorerListView, lItem, 4);", dataScript);
                Assert.Contains("DexToNET_Return(3, ListView_ItemGetDateSubitem(ASI_ExplorerListView, lItem, 3));", dataScript);
            }
        }

        [Fact]
        public void SnapshotOfTheOverlaysGridCopiesItsFilteredRowsLayoutAndSummaryTags()
        {
            WithSnapshot((snapshot, source) =>
            {
                // A snapshot of the snapshot must carry the same state, so both windows are
                // checked the same way.
                using (SnapshotForm again = TakeSnapshot(snapshot))
                {
                    foreach (SnapshotForm form in new[] { snapshot, again })
                    {
                        Assert.Equal("Advanced SmartList Snapshot - Receivables Transactions - Open invoices", form.Text);
                        GridView view = SnapshotView(form);
                        // The data source holds only the three rows that passed the overlay's
                        // filter, in list order; the view then shows them by date, newest first.
                        Assert.Equal(new[] { "AARONFIT0001", "ALTONMAN0001", "BAKERSEM0001" },
                            ((DataTable)view.GridControl.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Customer Number"]).ToArray());
                        Assert.Equal(new[] { "BAKERSEM0001", "ALTONMAN0001", "AARONFIT0001" }, CustomersShown(view));
                        Assert.Equal(source.VisibleColumns.Select(c => c.Caption + " " + c.Width + " " + c.SortOrder).ToArray(),
                            view.VisibleColumns.Select(c => c.Caption + " " + c.Width + " " + c.SortOrder).ToArray());
                        // The rows are already filtered, so no column keeps a filter string.
                        Assert.All(view.Columns, c => Assert.Equal("", c.FilterInfo.FilterString));
                        Assert.Same(XtraHelper.CURRENCYSUM, view.Columns["Document Amount"].SummaryItem.Tag);
                        Assert.Same(XtraHelper.CURRENCYCNT, view.Columns["Customer Number"].SummaryItem.Tag);
                        // 1,250.50 + 980.00 + 15,000.00 = 17,230.50, with the negative row left
                        // out.
                        Assert.Equal("Sum=$17,230.50", view.Columns["Document Amount"].SummaryItem.SummaryValue);
                        Assert.Equal("Count=3", view.Columns["Customer Number"].SummaryItem.SummaryValue);
                    }
                }
            });
        }

        [Fact]
        public void SnapshotSummariesAreOverTheSelectedRows()
        {
            WithSnapshot((snapshot, source) =>
            {
                GridView view = SnapshotView(snapshot);
                GridColumn amount = view.Columns["Document Amount"];

                // Rows 0 and 2 (newest first): 15,000.00 and 1,250.50.
                view.SelectRow(0);
                view.SelectRow(2);
                // The count follows the selection: two selected rows give 2.
                Assert.Equal("Count=2", view.Columns["Customer Number"].SummaryItem.SummaryValue);
                var expected = new Dictionary<GridStringId, string>
                {
                    { GridStringId.MenuFooterSum, "Sum=$16,250.50" },
                    { GridStringId.MenuFooterAverage, "Avg=$8,125.25" },
                    { GridStringId.MenuFooterMin, "Min=$1,250.50" },
                    { GridStringId.MenuFooterMax, "Max=$15,000.00" },
                    { GridStringId.MenuFooterCount, "Count=2" },
                };
                // Switching the amount's footer through each kind computes it over the same two
                // rows, 15,000.00 and 1,250.50: the average is 16,250.50 / 2 = 8,125.25.
                foreach (KeyValuePair<GridStringId, string> summary in expected)
                {
                    ChooseFooter(view, "Document Amount", summary.Key);
                    Assert.Equal(summary.Value, amount.SummaryItem.SummaryValue);
                }

                // With no selection, the summaries go back to all three shown rows.
                view.ClearSelection();
                ChooseFooter(view, "Document Amount", GridStringId.MenuFooterSum);
                Assert.Equal("Sum=$17,230.50", amount.SummaryItem.SummaryValue);

                // A single selected row, as a click leaves it, is not a selection to sum over.
                view.SelectRow(1);
                Assert.Equal("Count=3", view.Columns["Customer Number"].SummaryItem.SummaryValue);
                Assert.Equal("Sum=$17,230.50", amount.SummaryItem.SummaryValue);
            });
        }

        [Fact]
        public void AnAmountWithoutListTextKeepsItsSummaryFormatAndIsDrawn()
        {
            // The host gave no text for the first row's amount.
            WithSnapshot((snapshot, source) =>
            {
                // The sum keeps its currency format in both the overlay and the snapshot even
                // though the first row has no text for its amount.
                Assert.Equal("Sum=$17,230.50", source.Columns["Document Amount"].SummaryItem.SummaryValue);
                Assert.Equal("Sum=$17,230.50", SnapshotView(snapshot).Columns["Document Amount"].SummaryItem.SummaryValue);
                SnapshotView(snapshot).Columns["Document Amount"].BestFit(); // the column menu's Best Fit measures every cell's text
            }, RowsWith((0, 2, null)));
        }

        [Fact]
        public void MinAndMaxFootersOnScreenAndInPrintCompareDatesAsDatesAndShowTheCurrency()
        {
            // The first customer's document is of the year before; the second's has the host's empty date (1900), which the list shows blank.
            WithSnapshot((snapshot, source) =>
            {
                GridView view = SnapshotView(snapshot);
                view.ClearSorting();
                ChooseFooter(view, "Document Date", GridStringId.MenuFooterMin);
                ChooseFooter(view, "Document Amount", GridStringId.MenuFooterMin);
                // The expected minimum is the date set to the year before, not the empty date, so
                // the empty date is left out of Min.
                string earliest = "Min=" + new DateTime(2016, 12, 31);
                Assert.Equal(earliest, view.Columns["Document Date"].SummaryItem.SummaryValue);
                // The printed copy shows the same footers: the count carried over from the
                // overlay, the amounts' minimum of 980.00 and the dates' minimum, while Line Count
                // has none.
                Assert.Equal(new[] { "Customer Number Count=3", "Document Amount Min=$980.00", "Document Date " + earliest, "Line Count " }, PrintedFooters(snapshot));

                ChooseFooter(view, "Document Date", GridStringId.MenuFooterMax);
                // The maximum is the newest of the three shown dates.
                string latest = "Max=" + new DateTime(2017, 4, 10);
                Assert.Equal(latest, view.Columns["Document Date"].SummaryItem.SummaryValue);
                Assert.Contains("Document Date " + latest, PrintedFooters(snapshot));
            }, RowsWith((0, 3, new DateTime(2016, 12, 31)), (2, 3, new DateTime(1900, 1, 1))));
        }

        [Fact]
        public void MinAndMaxFootersOfAnEmptySnapshotAreZero()
        {
            WithSnapshot((snapshot, source) =>
            {
                // No amount is above 100,000, so the snapshot taken of this filtered view has no
                // rows.
                SnapshotView(snapshot).Columns["Document Amount"].FilterInfo = new ColumnFilterInfo("[Document Amount] > 100000m", "Document Amount > 100000");
                using (SnapshotForm empty = TakeSnapshot(snapshot))
                {
                    GridView view = SnapshotView(empty);
                    ChooseFooter(view, "Document Amount", GridStringId.MenuFooterMax);
                    // Over no rows, Max and Min give a bare 0 with no currency symbol, on screen
                    // and in print.
                    Assert.Equal("Max=0", view.Columns["Document Amount"].SummaryItem.SummaryValue);
                    ChooseFooter(view, "Document Amount", GridStringId.MenuFooterMin);
                    Assert.Equal("Min=0", view.Columns["Document Amount"].SummaryItem.SummaryValue);
                    Assert.Contains("Document Amount Min=0", PrintedFooters(empty));
                }
            });
        }

        [Fact]
        public void TheOverlaysMinMaxAndCountFootersAreRightForCurrencyDatesAndOneSelectedRow()
        {
            // As in the snapshot: a document of the year before, and the host's empty date (1900), which the list shows blank.
            using (Start(RowsWith((0, 3, new DateTime(2016, 12, 31)), (2, 3, new DateTime(1900, 1, 1)))))
            using (EmbeddedSmartListGridControl overlay = OpenOverlay())
            {
                GridView view = Customize(overlay.Grid);
                ChooseFooter(view, "Document Amount", GridStringId.MenuFooterMin);
                // On the overlay too, the negative row is filtered out, so the amounts' minimum is
                // 980.00 and their maximum 15,000.00.
                Assert.Equal("Min=$980.00", view.Columns["Document Amount"].SummaryItem.SummaryValue);
                ChooseFooter(view, "Document Amount", GridStringId.MenuFooterMax);
                Assert.Equal("Max=$15,000.00", view.Columns["Document Amount"].SummaryItem.SummaryValue);
                ChooseFooter(view, "Document Date", GridStringId.MenuFooterMin);
                Assert.Equal("Min=" + new DateTime(2016, 12, 31), view.Columns["Document Date"].SummaryItem.SummaryValue);

                // A single selected row, as a click leaves it, is not a selection to count over.
                ChooseFooter(view, "Document Amount", GridStringId.MenuFooterCount);
                view.SelectRow(1);
                // All three shown rows are counted, not the one selected.
                Assert.Equal("Count=3", view.Columns["Document Amount"].SummaryItem.SummaryValue);
            }
        }

        /// <summary>Presses the form's Excel export item: the lines of the sheet that the Excel stand-in writes.</summary>
        private static string[] ExportToExcel(Control form, string item)
        {
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                ToolbarItem(form, item).PerformClick();
            }
            finally
            {
                Console.SetOut(console);
            }

            // The Excel stand-in, made visible, writes the sheet to a file and prints its path.
            string path = printed.ToString().Trim().Substring("Excel sheet written to ".Length);
            // The sheet is read, then its file is deleted so no export is left behind.
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            return lines;
        }

        [Theory]
        [InlineData("Export with currency symbol", "$")]
        [InlineData("Export without currency symbol", "")]
        public void ExcelExportHandsExcelTheHeaderRowsAndTotals(string item, string symbol)
        {
            WithSnapshot((snapshot, source) =>
            {
                // Dates are expected in the text that DateTime.ToString gives in the current
                // culture.
                string Date(int month, int day) => new DateTime(2017, month, day).ToString();
                // Header, then the three filtered rows newest first, then the totals row with each
                // total under its column and empty cells for the columns without a footer; the
                // symbol is $ or nothing, depending on the export item.
                Assert.Equal(new[]
                {
                    "Customer Number\tDocument Amount\tDocument Date\tLine Count",
                    "BAKERSEM0001\t" + symbol + "15,000.00\t" + Date(4, 10) + "\t12",
                    "ALTONMAN0001\t" + symbol + "980.00\t" + Date(4, 2) + "\t5",
                    "AARONFIT0001\t" + symbol + "1,250.50\t" + Date(3, 1) + "\t3",
                    "Count=3\tSum=" + symbol + "17,230.50\t\t",
                }, ExportToExcel(snapshot, item));
            });
        }

        [Fact]
        public void ExcelExportWritesEachTotalUnderItsColumn()
        {
            WithSnapshot((snapshot, source) =>
            {
                // Moving the date column first moves its empty total cell to the front of the
                // totals line.
                SnapshotView(snapshot).Columns["Document Date"].VisibleIndex = 0;
                string[] lines = ExportToExcel(snapshot, "Export with currency symbol");
                Assert.Equal("Document Date\tCustomer Number\tDocument Amount\tLine Count", lines[0]);
                Assert.Equal("\tCount=3\tSum=$17,230.50\t", lines.Last());
            });
        }

        [Theory]
        [InlineData("Export with currency symbol", "$")]
        [InlineData("Export without currency symbol", "")]
        public void TheOverlaysExcelExportKeepsNegativeAmountsAndPutsFootersUnderTheirColumns(string item, string symbol)
        {
            using (Start())
            using (EmbeddedSmartListGridControl overlay = OpenOverlay())
            {
                // This view is not customized: all four rows, the negative one too, stay in list
                // order, and with the date hidden only three columns are written.
                var view = (GridView)overlay.Grid.MainView;
                view.Columns["Line Count"].VisibleIndex = 0;
                view.Columns["Document Date"].Visible = false;
                ChooseFooter(view, "Document Amount", GridStringId.MenuFooterSum);
                ChooseFooter(view, "Customer Number", GridStringId.MenuFooterCount);

                // The sum is over all four rows, 17,230.50 - 75.25 = 17,155.25, and the negative
                // amount keeps its minus sign in front of the symbol.
                Assert.Equal(new[]
                {
                    "Line Count\tCustomer Number\tDocument Amount",
                    "3\tAARONFIT0001\t" + symbol + "1,250.50",
                    "1\tADAMPARK0001\t-" + symbol + "75.25",
                    "5\tALTONMAN0001\t" + symbol + "980.00",
                    "12\tBAKERSEM0001\t" + symbol + "15,000.00",
                    "\tCount=4\tSum=" + symbol + "17,155.25",
                }, ExportToExcel(overlay, item));
            }
        }

        [Fact]
        public void XmlExportSavesTheTableWithoutItsRowIndexToTheFileChosen()
        {
            // A unique temporary path, so separate runs never share the file.
            string path = Path.Combine(Path.GetTempPath(), "LannoTro.Snapshot." + Guid.NewGuid().ToString("N") + ".xml");
            WithSnapshot((snapshot, source) =>
            {
                try
                {
                    // The queued path is the answer given to the file dialog that the XML item
                    // opens.
                    FileDialogAnswers.Enqueue(path);
                    ToolbarItem(snapshot, "XML").PerformClick();

                    var saved = new DataSet();
                    saved.ReadXml(path);
                    // The table, named AdvanceSmartList, has no Row Index column; each formatted
                    // column is saved under its column's name with a fixed suffix added.
                    DataTable table = saved.Tables["AdvanceSmartList"];
                    Assert.Equal(new[] { "Customer Number", "Document Amount", "Document AmountF2CF3CC-53C4-4806-B78F-76D55DC283", "Document Date", "Line Count", "Line CountF2CF3CC-53C4-4806-B78F-76D55DC283" },
                        table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
                    // Only the three filtered rows are saved; r[2] is the amount's formatted text.
                    Assert.Equal(new[] { "AARONFIT0001 1250.5 $1,250.50", "ALTONMAN0001 980 $980.00", "BAKERSEM0001 15000 $15,000.00" },
                        table.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]).ToArray());
                }
                finally
                {
                    // Cleared and deleted in finally, so a leftover dialog answer or file cannot
                    // reach another test.
                    FileDialogAnswers.Clear();
                    File.Delete(path);
                }
            });
        }

        [Fact]
        public void TheFavoritesGridSettingsAreWrittenToItsStoreAndReadBack()
        {
            using (HostFixture host = Start())
            {
                using (EmbeddedSmartListGridControl overlay = OpenOverlay())
                {
                    Customize(overlay.Grid);
                    // Writing the grid's settings to the favorite sends the sort back to the host:
                    // column 3, the date's display position, descending.
                    overlay.UpdateFavoriteFromGridSettings();
                    Assert.Contains("ListView_SetSortColumn(ASI_ExplorerListView of window ASI_Explorer of form ASI_Explorer, 3, LV_SORT_DESCENDING, false);",
                        DexScript.ExecutedScripts.Last().Text);

                    // The user adds the favorite, visible to the user only, in the host's favorites window.
                    DexWindow favorites = ThisApplication.SmartList.FavoritesWindow;
                    // The favorite is added with save level 4 and its name, then the window is
                    // closed; the test next reads the store entry that this is expected to write.
                    favorites.Open();
                    favorites.Fields["Add Button"].OnChange();
                    favorites.Fields["ASI_Favorite_Save_Level"].Value = (short)4;
                    favorites.Fields["ASI_Favorite_Name"].Value = "Open invoices";
                    favorites.Close();
                }

                // The store id: the MD5 hash of the favorite's "category-product-name" as Unicode text (with its byte order mark).
                byte[] key = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("1-0-Open invoices")).ToArray();
                // The 16 bytes of the MD5 hash are used as a Guid; together with the fixed Guid
                // and the session user's scope, it locates the stored entry.
                var stored = new XmlDocument();
                using (Stream stream = host.App.DbStorage.GetInputStream(DbStorageScope.SessionUserId,
                    new Guid("748FDC93-B6AF-46de-95E3-35DBB2353BC2"), new Guid(MD5.Create().ComputeHash(key))))
                {
                    stored.Load(stream);
                }

                // The saved XML is expected to keep the amount filter, the date's sort index 0 and
                // sort order 2, a Count and a Sum summary as SummaryItemType numbers, and Line
                // Count's formatted column as hidden.
                Assert.Equal("[Document Amount] > 0m", stored.SelectSingleNode("/Favorite/Columns/Column[@FieldName='Document Amount']/@Filter").Value);
                Assert.Equal("0 2", string.Join(" ", stored.SelectNodes("/Favorite/Columns/Column[@FieldName='Document Date']/@*[name()='SortIndex' or name()='SortOrder']").Cast<XmlNode>().Select(n => n.Value)));
                Assert.Equal(new[] { "Customer Number " + (int)SummaryItemType.Count, "Document Amount " + (int)SummaryItemType.Sum },
                    stored.SelectNodes("/Favorite/ColumnSummaries/ColumnSummary").Cast<XmlElement>().Select(e => e.GetAttribute("FieldName") + " " + e.GetAttribute("SummaryType")).ToArray());
                Assert.Equal("False", stored.SelectSingleNode("/Favorite/Columns/ColumnVisibility[@FieldName='Line CountF2CF3CC-53C4-4806-B78F-76D55DC283']/@Visible").Value);

                // Choosing the favorite again loads its list with the saved settings.
                using (EmbeddedSmartListGridControl overlay = OpenOverlay())
                {
                    var view = (GridView)overlay.Grid.MainView;
                    // Choosing the favorite again applies the stored settings: three rows, newest
                    // first, with the same filter and footers.
                    Assert.Equal(new[] { "BAKERSEM0001", "ALTONMAN0001", "AARONFIT0001" }, CustomersShown(view));
                    Assert.Equal("[Document Amount] > 0m", view.Columns["Document Amount"].FilterInfo.FilterString);
                    Assert.Equal(ColumnSortOrder.Descending, view.Columns["Document Date"].SortOrder);
                    Assert.Same(XtraHelper.CURRENCYSUM, view.Columns["Document Amount"].SummaryItem.Tag);
                    Assert.Equal("Sum=$17,230.50", view.Columns["Document Amount"].SummaryItem.SummaryValue);
                    Assert.Equal("Count=3", view.Columns["Customer Number"].SummaryItem.SummaryValue);
                }
            }
        }
    }
}
