/*
 * Drives the Detail Inquiry form through WithWindow, which hands each test the HostFixture and the
 * opened DetailInquiryForm. WindowDriver's Find, PressToolbar, ToolBarButton, View and
 * FileDialogAnswers reach controls and the grid view and answer file dialogs. Keys go in through
 * the protected OnKeyDown, and WhenShown answers the next modal window from Application.Idle.
 * Results are checked in the grid, in exported files, in rendered preview pages, and in
 * DexScript.ExecutedScripts, the log of scripts sent to the host. The help test builds its own
 * host window and points Mono's help viewer at a script that records each topic opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using LannoTro.AA;
using Tamersoft.DexToNET;
using Xunit;
using static LannoTro.Tests.WindowDriver;

namespace LannoTro.Tests
{
    /// <summary>
    /// Detail Inquiry's jobs around the listed lines, behind the registration check: the window opened as the menu
    /// handler opens it and driven as a user drives it (toolbar, menus, keys, clicks), the host stand-in playing the
    /// user's part in the dialogs and the host's lookup windows.
    /// </summary>
    public class DetailInquiryJobsTests
    {
        /// <summary>Lists all 18 seeded lines: the user checks History and Cash, then presses Refresh.</summary>
        private static void RefreshAll(DetailInquiryForm form)
        {
            // Both boxes are checked before Refresh is pressed. The criteria that Clear restores
            // leave History and Cash off, which lists fewer than the 18 lines later tests count.
            Find<CheckBox>(form, "includeHistoryCheckBox").Checked = true;
            Find<CheckBox>(form, "amountTypeCashCheckBox").Checked = true;
            PressToolbar(form, "Refresh (F5)");
        }

        /// <summary>
        /// A key pressed in the control: the form's KeyDown first (KeyPreview), then the control's, as WinForms raises
        /// them (there is no window manager under Xvfb to make the window active for SendKeys).
        /// </summary>
        private static void Key(Control control, Keys keyData)
        {
            var args = new KeyEventArgs(keyData);
            // OnKeyDown is protected, so it is reached through reflection. The one MethodInfo is
            // invoked first on the form and then on the control.
            MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            onKeyDown.Invoke(control.FindForm(), new object[] { args });
            // If a form handler sets Handled, the key never reaches the control. A key aimed at
            // the form itself is raised only once.
            if (!args.Handled && control != control.FindForm())
            {
                onKeyDown.Invoke(control, new object[] { args });
            }
        }

        [Fact]
        public void ClearPutsTheCriteriaBackAndEmptiesTheGridFavoriteAndFilters()
        {
            WithWindow((host, form) =>
            {
                // Gives Clear something to reset in every part: a project range, listed lines, a
                // favorite name and a column filter. The filter leaves 7 of the 18 lines visible.
                Find<CheckBox>(form, "projectFromRadioButton").Checked = true;
                Find<TextBox>(form, "projectFromTextEdit").Text = "PRJ-1001";
                Find<TextBox>(form, "projectToTextEdit").Text = "PRJ-2001";
                RefreshAll(form);
                form._Favorite = "Open work";
                View(form).Columns["PROJECTID"].FilterInfo = new ColumnFilterInfo("[PROJECTID] = 'PRJ-1001'", "Project ID = PRJ-1001");
                Assert.Equal(7, View(form).RowCount);

                PressToolbar(form, "Clear");

                // Row 0 of GetSearchData holds the criteria. The expected string shows Clear
                // restoring Work, Open, Revenue and Expense on, History and Cash off, All for each
                // range, and empty project bounds.
                DataRow criteria = form.GetSearchData().Rows[0];
                Assert.Equal(
                    "WORK=1 OPEN1=1 HISTORY=0 RevenueCB=1 ExpenseCB=1 CashCB=0 DateAllorRangeGB=1 AccountAllorRange=1 ProjectIDAllorRange=1 From_ProjectID= To_ProjectID=",
                    string.Join(" ", "WORK OPEN1 HISTORY RevenueCB ExpenseCB CashCB DateAllorRangeGB AccountAllorRange ProjectIDAllorRange From_ProjectID To_ProjectID"
                        .Split(' ').Select(c => c + "=" + criteria[c])));
                Assert.Equal(0, View(form).RowCount);
                Assert.Equal("", form._Favorite);
                Assert.Equal("", View(form).Columns["PROJECTID"].FilterInfo.FilterString);
            });
        }

        [Fact]
        public void ExportWritesTheGridToTheFileChosenInTheSaveDialogAndNothingWhenCancelled()
        {
            // A unique folder per run keeps files from other runs out of the final count. The
            // finally block deletes it even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "LannoTro.Export." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                WithWindow((host, form) =>
                {
                    RefreshAll(form);
                    Assert.Equal(18, View(form).RowCount);
                    Menu.MenuItemCollection items = ToolBarButton(form, "Export").DropDownMenu.MenuItems;
                    // Each export format is paired with a fragment of document RCV-000219 in that
                    // format's layout: a tab after the value, an XML element, an HTML cell and a
                    // space-padded text column.
                    var expected = new Dictionary<string, string>
                    {
                        { "Export to Microsoft Excel Document", "RCV-000219\t" },
                        { "Export to XML Document", "<DOCNUMBER>RCV-000219</DOCNUMBER>" },
                        { "Export to HTML Document", "<td>RCV-000219</td>" },
                        { "Export to Text File", "RCV-000219 " },
                    };
                    foreach (KeyValuePair<string, string> export in expected)
                    {
                        string file = Path.Combine(folder, export.Key.Replace(' ', '_') + ".out");
                        // The path is queued before the click because the save dialog takes its
                        // answer from FileDialogAnswers when it opens. The file is read right
                        // after the click, so the export must finish inside PerformClick.
                        FileDialogAnswers.Enqueue(file);
                        items.Cast<MenuItem>().Single(i => i.Text == export.Key).PerformClick();
                        string text = File.ReadAllText(file);
                        Assert.Contains(export.Value, text);
                        // Every format must also carry the currency-formatted amount and 18 lines
                        // that mention a project id, one per listed line.
                        Assert.Contains("$1,475.50", text);
                        Assert.Equal(18, text.Split('\n').Count(l => l.Contains("PRJ-")));
                    }

                    // A null answer cancels the dialog. Clicking the first export again must leave
                    // the folder with only the four files written above.
                    FileDialogAnswers.Enqueue(null);
                    items[0].PerformClick();
                    Assert.Equal(4, Directory.GetFiles(folder).Length);
                });
            }
            finally
            {
                // Leftover answers are cleared so a failed test cannot feed a later test's dialog.
                FileDialogAnswers.Clear();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PrintAndPrintPreviewShowTheGridsRowsInThePrintDialogAndThePreviewWindow()
        {
            WithWindow((host, form) =>
            {
                RefreshAll(form);

                // No printer here: the user cancels the print dialog.
                Form printDialog = null;
                // The print dialog is matched as a form whose type is nested in CommonDialog. The
                // handler is registered before Ctrl+P because the modal dialog blocks until the
                // idle callback cancels it.
                WhenShown<Form>(f => f.GetType().DeclaringType == typeof(CommonDialog), dialog =>
                {
                    printDialog = dialog;
                    dialog.CancelButton.PerformClick();
                });
                // Ctrl+P goes through Key, so the form's KeyPreview handler is the one that opens
                // the print dialog.
                Key(form, Keys.Control | Keys.P);
                Assert.Equal("Print", printDialog.Text);

                int textLines = 0;
                WhenShown<PrintPreviewDialog>(f => true, preview =>
                {
                    // The first PictureBox in the preview is taken as the rendered page. Its text
                    // bands are counted before the preview is closed.
                    textLines = TextLines((Bitmap)Descendants(preview).OfType<PictureBox>().First().Image);
                    preview.Close();
                });
                PressToolbar(form, "Print Preview");
                Assert.InRange(textLines, 19, 22); // the captions, the 18 lines, the footer (and its rules)
            });
        }

        /// <summary>The user's part in the next modal window of that kind: done once it shows.</summary>
        private static void WhenShown<T>(Func<T, bool> match, Action<T> play)
            where T : Form
        {
            // idle is declared before it is assigned so that the lambda can remove itself by name.
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                // Runs on every Idle event, which also fires while a modal loop waits. It picks
                // the first open form of type T that is modal and visible and that match accepts.
                T shown = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal && f.Visible && match(f));
                if (shown != null)
                {
                    // The handler is removed before play runs, so it acts only once even if play
                    // itself pumps messages.
                    Application.Idle -= idle;
                    play(shown);
                }
            };
            Application.Idle += idle;
        }

        /// <summary>The bands of rows with ink across the page's left part (the account and project columns).</summary>
        private static int TextLines(Bitmap page)
        {
            int lines = 0;
            bool inLine = false;
            for (int y = 0; y < page.Height; y++)
            {
                // A row counts as ink when any of its first 300 pixels has a red value below 128.
                // A page narrower than 300 pixels is scanned across its full width.
                bool ink = Enumerable.Range(0, Math.Min(page.Width, 300)).Any(x => page.GetPixel(x, y).R < 128);
                // A band is counted on its first inked row. For rows ink, ink, blank, ink the
                // count is 2.
                lines += ink && !inLine ? 1 : 0;
                inLine = ink;
            }

            return lines;
        }

        [Fact]
        public void CurrencyFooterSummariesAreComputedInTheFunctionalCurrencyOtherColumnsKeepTheGridsOwn()
        {
            WithWindow((host, form) =>
            {
                RefreshAll(form);
                GridView view = View(form);
                // Formats the column's summary value with its own display format, or with {0} when
                // that format is empty, as with the designer's Sum on AMOUNT.
                Func<string, string> footer = field => string.Format(
                    view.Columns[field].SummaryItem.DisplayFormat.Length == 0 ? "{0}" : view.Columns[field].SummaryItem.DisplayFormat,
                    view.Columns[field].SummaryItem.SummaryValue);
                Func<string, string, string> choose = (field, caption) =>
                {
                    // Opens the column's footer menu, clicks the named caption and returns every
                    // caption joined by commas, so a test can also check which summaries the
                    // column offers.
                    DXMenuItem[] items = view.ShowFooterMenu(view.Columns[field]).Items.ToArray();
                    items.Single(i => i.Caption == caption).PerformClick();
                    return string.Join(",", items.Select(i => i.Caption));
                };

                Assert.Equal("$27,643.00", footer("AMOUNT")); // the designer's Sum
                // The currency columns offer Sum, Min, Max and None. A chosen summary then shows
                // with its prefix, as in MAX=.
                Assert.Equal("Sum,Min,Max,None", choose("AMOUNT", "Max"));
                Assert.Equal("MAX=$4,200.00", footer("AMOUNT"));
                choose("CREDIT", "Min");
                Assert.Equal("MIN=$0.00", footer("CREDIT"));
                choose("NETAMOUNT", "Sum");
                Assert.Equal("$9,728.00", footer("NETAMOUNT"));

                // HOURSWORKED also offers Average and Count and keeps the grid's own format: the
                // average over the 18 lines is 10.33 and the count is 18.
                Assert.Equal("Sum,Min,Max,Average,Count,None", choose("HOURSWORKED", "Average"));
                Assert.Equal("AVG=10.33", footer("HOURSWORKED"));
                choose("HOURSWORKED", "Count");
                Assert.Equal("COUNT=18", footer("HOURSWORKED"));
            });
        }

        [Fact]
        public void LookupsOpenTheHostsWindowsAndTheSelectedValueFillsTheField()
        {
            WithWindow((host, form) =>
            {
                // The account lookup belongs to the main product and the project lookup to product
                // 977. The test sets each lookup's scroll field and presses Select, as a user
                // would.
                DexForm accountLookup = host.App.MainProduct.Forms["Account_Lookup"];
                DexForm projectLookup = host.App.Products[977].Forms["ME_Job_Cost_Lookup"];

                // Account: the range, the From lookup button, a pick and Select.
                Find<CheckBox>(form, "accountFromRadioButton").Checked = true;
                Find<Button>(form, "accountFromLookupButton").PerformClick();
                Assert.True(accountLookup.Windows["Account_Lookup"].IsOpen);
                Assert.Contains("default form to Account_Lookup;", DexScript.ExecutedScripts.Last().Text);
                accountLookup.ScrollingWindows["Account_Scroll"].Fields["Account Number"].Value = "100-5200-01";
                // OnChange on Select Button plays the press. The lookup closes and the picked
                // number fills both From and To, with the From radio button still checked.
                accountLookup.Windows["Account_Lookup"].Fields["Select Button"].OnChange();
                Assert.False(accountLookup.Windows["Account_Lookup"].IsOpen);
                Assert.Equal("100-5200-01", Find<TextBox>(form, "accountFromTextEdit").Text);
                Assert.Equal("100-5200-01", Find<TextBox>(form, "accountToTextEdit").Text);
                Assert.True(Find<CheckBox>(form, "accountFromRadioButton").Checked);

                // Project: Ctrl+L in the From field, a pick and Select.
                Find<CheckBox>(form, "projectFromRadioButton").Checked = true;
                // Ctrl+L in the From box opens the project lookup through the form's key handling.
                Key(Find<TextBox>(form, "projectFromTextEdit"), Keys.Control | Keys.L);
                Assert.True(projectLookup.Windows["ME_Job_Cost_Lookup"].IsOpen);
                Assert.Contains("call OPEN of form ME_Job_Cost_Lookup, 0;", DexScript.ExecutedScripts.Last().Text);
                projectLookup.ScrollingWindows["ME_Job_Cost_Lookup_Scroll"].Fields["ME_Job_ID"].Value = "PRJ-2001";
                projectLookup.Windows["ME_Job_Cost_Lookup"].Fields["Select Button"].OnChange();
                Assert.Equal("PRJ-2001", Find<TextBox>(form, "projectFromTextEdit").Text);
                Assert.Equal("PRJ-2001", Find<TextBox>(form, "projectToTextEdit").Text);

                // The To account's lookup closed without a pick changes nothing.
                Find<Button>(form, "accountToLookupButton").PerformClick();
                // A different account is in the scroll, but closing without Select must leave the
                // To field as it was.
                accountLookup.ScrollingWindows["Account_Scroll"].Fields["Account Number"].Value = "000-1100-00";
                accountLookup.Windows["Account_Lookup"].Close();
                Assert.Equal("100-5200-01", Find<TextBox>(form, "accountToTextEdit").Text);

                // Only the first segment typed: the lookup opens on it, and a pick fills the field.
                Find<TextBox>(form, "accountToTextEdit").Text = "100";
                Find<Button>(form, "accountToLookupButton").PerformClick();
                // With only "100" typed, the open script seeds component 1 of the lookup's account
                // field with that segment.
                Assert.Contains("component(1) of field '(L) Account Number' = \"100\";", DexScript.ExecutedScripts.Last().Text);
                accountLookup.ScrollingWindows["Account_Scroll"].Fields["Account Number"].Value = "100-5100-01";
                accountLookup.Windows["Account_Lookup"].Fields["Select Button"].OnChange();
                Assert.Equal("100-5100-01", Find<TextBox>(form, "accountToTextEdit").Text);
            });
        }

        [Fact]
        public void AClickOnAProjectOrDocumentCellSendsItsZoomToPtWithTheRowsValues()
        {
            WithWindow((host, form) =>
            {
                RefreshAll(form);
                GridView view = View(form);
                // Single fails unless exactly one listed line carries document RCV-000219.
                int row = Enumerable.Range(0, view.RowCount).Single(r => (string)view.GetDataRow(r)["DOCNUMBER"] == "RCV-000219");

                // A PROJECTID click sends a script to product 977 that sets the row's project id
                // and the user, then calls ME_Project_Maintenance_Zoom. Script lines are separated
                // by CRLF.
                view.ClickCell(row, view.Columns["PROJECTID"]);
                DexScript zoom = DexScript.ExecutedScripts.Last();
                Assert.Equal(977, zoom.Product.Id);
                Assert.Contains("lProjectId = \"PRJ-2001\";\r\nlUserId = \"sa\";\r\ncall ME_Project_Maintenance_Zoom, lProjectId, lUserId, lMessage;", zoom.Text);

                // A DOCNUMBER click passes the row's status, type, document, sequence, master id,
                // journal entry and project id to ME_Project_Document_Zoom.
                view.ClickCell(row, view.Columns["DOCNUMBER"]);
                Assert.Contains(
                    "lTrxStatus = 2;\r\nlTrxType = 10;\r\nlDocType = 1;\r\nlDocNumber = \"RCV-000219\";\r\nlSeqLine = 16384;\r\n"
                    + "lOrigMasterId = \"ACME0001\";\r\nlJournalEntry = 1611;\r\nlProjectId = \"PRJ-2001\";\r\n"
                    + "call ME_Project_Document_Zoom, lTrxStatus, lTrxType, lDocType, lDocNumber, lSeqLine, lOrigMasterId, lJournalEntry, lProjectId;",
                    DexScript.ExecutedScripts.Last().Text);

                // A line without a project id and document number has nothing to zoom to.
                int sent = DexScript.ExecutedScripts.Count;
                view.GetDataRow(row)["PROJECTID"] = DBNull.Value;
                view.GetDataRow(row)["DOCNUMBER"] = DBNull.Value;
                view.ClickCell(row, view.Columns["PROJECTID"]);
                view.ClickCell(row, view.Columns["DOCNUMBER"]);
                // The script count is unchanged, so neither click sent a script once both cells
                // were null.
                Assert.Equal(sent, DexScript.ExecutedScripts.Count);
            });
        }

        [Fact]
        public void F1AndTheHelpMenuOpenTheWindowsHelpTopic()
        {
            // The help viewer (Mono's Help.ShowHelp starts MONO_HELP_VIEWER with "file::/topic") notes what it opens.
            string folder = Path.Combine(Path.GetTempPath(), "LannoTro.Help." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string viewer = Path.Combine(folder, "viewer.sh");
            string opened = Path.Combine(folder, "opened.txt");
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" >> '" + opened + "'\n");
            // The script must be executable for the help call to start it. WaitForExit ensures
            // chmod has finished first.
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            // The previous value is kept and restored in finally, so later tests see the
            // environment unchanged.
            string previousViewer = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            try
            {
                // Only AA is loaded. GPHost.MainWindow has a non-public constructor, so it is
                // created by reflection with the host's application object.
                using (var host = new HostFixture(s => s.AddIns = new List<string> { "LannoTro.AA.dll" }))
                using (var hostWindow = (Form)Activator.CreateInstance(typeof(GPHost.Host).Assembly.GetType("GPHost.MainWindow"),
                    BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { host.App }, null))
                using (var form = new DetailInquiryForm())
                {
                    // As in the host, the window is an MDI child of the host's window, so it becomes the active one
                    // and its Help items merge into the host's Help menu.
                    hostWindow.Show();
                    form.Show(host.App);
                    // DoEvents processes the messages queued by showing both windows, so the child
                    // is active before F1 is filtered.
                    Application.DoEvents();

                    // The raw key-down for F1 is addressed to the project box's handle and offered
                    // to the application's message filters. true means a filter consumed it.
                    Message f1 = Message.Create(Find<TextBox>(form, "projectFromTextEdit").Handle, 0x100, (IntPtr)Keys.F1, IntPtr.Zero); // WM_KEYDOWN
                    Assert.True(Application.FilterMessage(ref f1));
                    var help = (ToolStripMenuItem)hostWindow.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Help");
                    // F1 plus these three Help items make four calls, and each is expected to open
                    // the same window topic.
                    foreach (string item in new[] { "&Window Help", "&Contents", "&Index" })
                    {
                        help.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
                    }

                    string topic = Path.Combine(host.Settings.RuntimePath, "AAforPT.chm") + "::/Using_Advanced_Analytics_Detail_Inquiry_window.htm";
                    // The viewer runs as a separate process, so the loop polls up to 100 times
                    // every 50 ms, about five seconds, until four lines appear.
                    for (int wait = 0; wait < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 4); wait++)
                    {
                        System.Threading.Thread.Sleep(50);
                    }

                    Assert.Equal(new[] { topic, topic, topic, topic }, File.ReadAllLines(opened));
                    form.Close();
                    // MainWindow is reset after the form closes and before the using blocks
                    // dispose the windows.
                    host.App.MainWindow = null;
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", previousViewer);
                Directory.Delete(folder, true);
            }
        }
    }
}
