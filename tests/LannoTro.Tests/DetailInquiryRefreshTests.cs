/*
 * Tests that Detail Inquiry's refresh lists the seeded PT lines, narrows them by each range,
 * refuses bad criteria and guards large results. Each test opens the window through WithWindow. It
 * then sets criteria through SetCriteria, which edits the first row of GetSearchData's table and
 * hands it back through SetSearchData, and that call also runs the refresh. The result is read as
 * the DataTable bound to the grid. AddOpenLines copies one seeded row in the company database so
 * the count passes the point where the user is asked first or the load is cut. Message-box answers
 * are queued on DexMessageBox.Answers before the call that shows the box, and the texts are read
 * back from DexMessageBox.Shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using LannoTro.AA;
using Tamersoft.DexToNET;
using Xunit;
using static LannoTro.Tests.WindowDriver;

namespace LannoTro.Tests
{
    /// <summary>
    /// Detail Inquiry's Refresh behind the registration check: the window opened as the menu handler opens it, the
    /// criteria set with SetSearchData as a favorite sets them (it refreshes), on the seed's 18 PT lines.
    /// </summary>
    public class DetailInquiryRefreshTests
    {
        /// <summary>
        /// Turns on the three origin flags and all three amount-type groups so that nothing is
        /// filtered out. Other tests append pairs after it, and since SetCriteria applies pairs in
        /// order, a later pair overrides an earlier one for the same column, e.g. "RevenueCB=0"
        /// after "RevenueCB=1".
        /// </summary>
        private const string AllLines = "WORK=1;OPEN1=1;HISTORY=1;RevenueCB=1;ExpenseCB=1;CashCB=1";

        /// <summary>The window's criteria with the given "column=value;..." changes, set as a favorite sets them.</summary>
        private static void SetCriteria(DetailInquiryForm form, string values)
        {
            // Only the named columns change; every other criterion keeps the value the window
            // already holds.
            DataTable criteria = form.GetSearchData();
            // Each pair is split on '=', so a value must hold neither ';' nor '='.
            // "From_Account_Description=" yields an empty second part and sets that column to "".
            foreach (string[] pair in values.Split(';').Select(v => v.Split('=')))
            {
                // The value goes in as a string, for the column to take in its own type.
                criteria.Rows[0][pair[0]] = pair[1];
            }

            // Because SetSearchData also refreshes, each SetCriteria call either runs the query or
            // shows a criteria error, with no separate RefreshResults needed.
            form.SetSearchData(criteria);
        }

        private static GridControl Grid(DetailInquiryForm form)
        {
            // With searchAllChildren true the search reaches nested containers, and Single throws
            // unless exactly one control has the name.
            return (GridControl)form.Controls.Find("detailGridControl", true).Single();
        }

        private static DataTable Lines(DetailInquiryForm form)
        {
            // This is the table the last accepted refresh bound. It is null until one binds, and
            // it stays the same object when a refresh is refused.
            return (DataTable)Grid(form).DataSource;
        }

        /// <summary>Adds copies of an open line through the company connection (the test's own temp database).</summary>
        private static void AddOpenLines(DexApplication app, int count)
        {
            using (IDbConnection connection = app.CreateDbConnection(DefaultDb.Company))
            using (IDbCommand command = connection.CreateCommand())
            {
                // A row id of 0 returns no rows, but the reader still gives the column names.
                // Column 0 is skipped because the INSERT names [DEX_ROW_ID] itself first.
                command.CommandText = "SELECT * FROM [ME97705] WHERE [DEX_ROW_ID] = 0";
                var columns = new List<string>();
                using (IDataReader reader = command.ExecuteReader())
                {
                    for (int i = 1; i < reader.FieldCount; i++)
                    {
                        columns.Add("[" + reader.GetName(i) + "]");
                    }
                }

                // Numbered 1 to 6^6 by the cross join of GL00105's six accounts with itself.
                command.CommandText = "INSERT INTO [ME97705] ([DEX_ROW_ID], " + string.Join(", ", columns) + ")\r\n"
                    + "  SELECT [N].[I] + 100, " + string.Join(", ", columns.Select(c => "[S]." + c)) + "\r\n"
                    + "  FROM [ME97705] AS [S]\r\n"
                    + "  CROSS JOIN (SELECT ROW_NUMBER() OVER (ORDER BY [A].[ACTINDX], [B].[ACTINDX], [C].[ACTINDX],\r\n"
                    + "    [D].[ACTINDX], [E].[ACTINDX], [F].[ACTINDX]) AS [I]\r\n"
                    + "    FROM [GL00105] AS [A] CROSS JOIN [GL00105] AS [B] CROSS JOIN [GL00105] AS [C]\r\n"
                    + "    CROSS JOIN [GL00105] AS [D] CROSS JOIN [GL00105] AS [E] CROSS JOIN [GL00105] AS [F]) AS [N]\r\n"
                    + "  WHERE [S].[DEX_ROW_ID] = 1 AND [N].[I] <= @Count";
                // Only the row with DEX_ROW_ID 1 is copied, and each copy takes I + 100, so a
                // count of 2600 adds ids 101 to 2700. The count is bound as a parameter and can
                // reach at most the 46656 numbers the join yields.
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@Count";
                parameter.DbType = DbType.Int32;
                parameter.Value = count;
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void RefreshOverAllOriginsAndAmountTypesListsTheSeededLinesWithTheirSegments()
        {
            WithWindow((host, form) =>
            {
                SetCriteria(form, AllLines);
                form.RefreshResults(); // what the toolbar's Refresh and F5 call

                DataTable lines = Lines(form);
                // Eighteen lines in all: the whole seed passes AllLines.
                Assert.Equal(18, lines.Rows.Count);
                // Per-origin counts 5 + 6 + 7 add back up to the 18.
                Assert.Equal(new[] { 5, 6, 7 }, new short[] { 1, 2, 3 }.Select(o => lines.Select("TRXORIGIN = " + o).Length));
                // Single throws if the document is missing or listed twice.
                DataRow airfare = lines.Select("DOCNUMBER = 'RCV-000219'").Single();
                Assert.Equal("100-5200-01", airfare["ACTNUMST"]);
                // The account string is also split into its three segment columns.
                Assert.Equal(new object[] { "100", "5200", "01" }, new[] { airfare["ACTNUMBR_1"], airfare["ACTNUMBR_2"], airfare["ACTNUMBR_3"] });
                Assert.Equal(1475.5m, airfare["AMOUNT"]);
                // No box was shown, so there was neither a criteria error nor a size prompt.
                Assert.Empty(DexMessageBox.Shown);

                // The grid shows the lines, amounts in the functional currency's format.
                var view = (GridView)Grid(form).MainView;
                // The view shows every bound row, so nothing hides or groups them away.
                Assert.Equal(18, view.RowCount);
                // Assert.Same requires the session's own CurrencyInfo object as the format, not an
                // equal copy.
                Assert.Same(ThisApplication.GPSession.CurrencyInfo, view.Columns["AMOUNT"].DisplayFormat.Format);
                DataGridView shown = Grid(form).Controls.OfType<DataGridView>().Single();
                // The row index is looked up because the view's order need not match the table's.
                int row = Enumerable.Range(0, view.RowCount).Single(r => view.GetDataRow(r) == airfare);
                // The inner DataGridView's columns carry their GridColumn in Tag; that link finds
                // the AMOUNT cell.
                int column = shown.Columns.Cast<DataGridViewColumn>().Single(c => c.Tag == view.Columns["AMOUNT"]).Index;
                // 1475.5 is shown with the currency symbol, a thousands separator and two
                // decimals.
                Assert.Equal("$1,475.50", shown.Rows[row].Cells[column].FormattedValue);
            });
        }

        /// <summary>
        /// Each case adds one restriction after AllLines, and a value of 2 in an "AllorRange"
        /// column switches that criterion to its range.
        /// </summary>
        [Theory]
        [InlineData("AccountAllorRange=2;From_Account_Description=100-5100-01;To_Account_Description=100-5200-01", 9)]
        [InlineData("DateAllorRangeGB=2;From_Date=2024-01-01;TODATE=2024-02-29", 6)]
        [InlineData("ProjectIDAllorRange=2;From_ProjectID=PRJ-3001;To_ProjectID=PRJ-3001", 4)]
        [InlineData("RevenueCB=0;ExpenseCB=0", 3)]
        [InlineData("WORK=0;OPEN1=0", 7)]
        public void EachRangeNarrowsTheList(string range, int expected)
        {
            WithWindow((host, form) =>
            {
                // The range comes last so it overrides AllLines for any column both name.
                SetCriteria(form, AllLines + ";" + range);
                Assert.Equal(expected, Lines(form).Rows.Count);
            });
        }

        [Theory]
        [InlineData("RevenueCB=0;ExpenseCB=0;CashCB=0", 13, "amountTypeRevenueCheckBox")]
        [InlineData("WORK=0;OPEN1=0;HISTORY=0", 17, "includeWorkCheckBox")]
        [InlineData("AccountAllorRange=2;From_Account_Description=;To_Account_Description=100-5200-01", 11, "accountFromTextEdit")]
        [InlineData("DateAllorRangeGB=2;From_Date=2024-02-01;TODATE=2024-01-31", 12, "dateToDatePicker")]
        public void ACriteriaErrorShowsItsMessageFocusesTheFieldAndRunsNoQuery(string criteria, int message, string field)
        {
            WithWindow((host, form) =>
            {
                SetCriteria(form, AllLines);
                // The table bound by the valid criteria, to compare by reference after the bad
                // ones.
                DataTable before = Lines(form);

                SetCriteria(form, AllLines + ";" + criteria);

                // Exactly one box was shown, and it holds the message with that number.
                Assert.Equal(new[] { ThisApplication.GetMessage(message) }, DexMessageBox.Shown);
                Assert.Same(before, Lines(form)); // no new result bound: the query did not run
                Assert.Empty(before.Rows);
                // The window moves focus to the field the error concerns.
                Assert.Equal(field, form.ActiveControl.Name);
            });
        }

        [Fact]
        public void AboveTwoThousandFiveHundredLinesTheUserIsAskedFirst()
        {
            WithWindow((host, form) =>
            {
                // 2600 copies plus the 18 seeded lines make 2618.
                AddOpenLines(host.App, 2600);

                // Queued before SetCriteria because that call refreshes and asks straight away.
                DexMessageBox.Answers.Enqueue(DialogResult.No);
                SetCriteria(form, AllLines);
                // Message 9 is filled with the line count the query would return.
                Assert.Equal(new[] { string.Format(ThisApplication.GetMessage(9), 2618) }, DexMessageBox.Shown);
                // Answering No binds nothing, so the grid keeps its initial null.
                Assert.Null(Lines(form));

                DexMessageBox.Answers.Enqueue(DialogResult.Yes);
                // Refresh asks again and this time gets Yes.
                form.RefreshResults();
                Assert.Equal(2618, Lines(form).Rows.Count);
                // Only the two prompts were shown, with no other box.
                Assert.Equal(2, DexMessageBox.Shown.Count);
            });
        }

        [Fact]
        public void AboveTenThousandLinesTheLoadIsCutAndTheUserIsTold()
        {
            WithWindow((host, form) =>
            {
                // 10000 copies plus 18 seeded lines make 10018, past both limits.
                AddOpenLines(host.App, 10000);

                DexMessageBox.Answers.Enqueue(DialogResult.Yes);
                SetCriteria(form, AllLines);

                // The prompt comes first and then message 10, which tells the user the load was
                // cut.
                Assert.Equal(new[] { string.Format(ThisApplication.GetMessage(9), 10018), ThisApplication.GetMessage(10) },
                    DexMessageBox.Shown);
                // Only 10000 of the 10018 lines are bound.
                Assert.Equal(10000, Lines(form).Rows.Count);
            });
        }
    }
}
