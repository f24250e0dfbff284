/*
 * Tests of Detail Inquiry favorites: save and pick, saving a name again, remove, refusing an empty
 * name, and keeping users apart. Each test opens the window through WithWindow and opens
 * FavoritesForm with the toolbar's Favorites button. It drives the form through Press, which fills
 * the name box and clicks a button. AnsweringMessageBoxes answers the modal WinForms boxes that a
 * click opens and collects their texts for the test to check. Shown reads the grid as rendered, so
 * the grid before a save can be compared with the grid after a pick. SwitchUser changes the host's
 * User ID and raises the Switch Company OK change, which lets a test check favorites across users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using LannoTro.AA;
using Tamersoft.DexToNET;
using Xunit;
using static LannoTro.Tests.WindowDriver;

namespace LannoTro.Tests
{
    /// <summary>
    /// Detail Inquiry favorites, behind the registration check: the window opened as its menu handler opens it,
    /// its Favorites button clicked, FavoritesForm driven through its name box and buttons as a user does.
    /// </summary>
    public class FavoritesTests
    {
        /// <summary>
        /// The form is read from FavForm after the press, so it is the one that press opened.
        /// </summary>
        private static FavoritesForm OpenFavorites(DetailInquiryForm form)
        {
            PressToolbar(form, "Favorites");
            return form.FavForm;
        }

        private static List<string> Names(FavoritesForm favorites)
        {
            // The name box's list items, as text, in the order the form listed them.
            return Find<ComboBoxEdit>(favorites, "cmbEdtName").Properties.Items.Cast<object>().Select(i => i.ToString()).ToList();
        }

        /// <summary>
        /// Puts the name in the favorites window's name box (picked from its list when listed, else typed), then
        /// presses the button, answering the WinForms message boxes it shows. Returns their messages.
        /// </summary>
        private static List<string> Press(FavoritesForm favorites, string button, string name = null)
        {
            // With no name the box keeps whatever it holds, which lets a test type straight into
            // its edit field first.
            if (name != null)
            {
                ComboBoxEdit box = Find<ComboBoxEdit>(favorites, "cmbEdtName");
                // FindStringExact gives -1 for an unlisted name. A listed name is picked by index,
                // as a choice from the list would be; anything else, "   " included, goes in as
                // typed text through EditValue.
                int index = box.FindStringExact(name);
                if (index >= 0)
                {
                    box.SelectedIndex = index;
                }
                else
                {
                    box.EditValue = name;
                }
            }

            // The button's control name is "btn" plus the label, e.g. "btnSave". The click runs
            // inside AnsweringMessageBoxes so that any modal box it opens gets answered.
            return AnsweringMessageBoxes(() => Find<Button>(favorites, "btn" + button).PerformClick());
        }

        /// <summary>
        /// Runs the action while playing the user at the WinForms message boxes it opens (modal): a timer on this
        /// thread ticks inside the box's message loop, reads the box's message (Mono's UI Automation text) and
        /// presses its first button. Returns the messages.
        /// </summary>
        private static List<string> AnsweringMessageBoxes(Action action)
        {
            var messages = new List<string>();
            // A WinForms Timer ticks through the thread's message loop, and a modal box runs its
            // own loop, so ticks still arrive while the click is blocked inside the box. Disposing
            // the timer at the end of the block stops it.
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += delegate
                {
                    // The box is found by its type name and visibility, and only one box is
                    // handled per tick. A box that follows another is caught on a later tick.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box != null)
                    {
                        // The text comes from a non-public property through reflection, since the
                        // box exposes no public message.
                        messages.Add((string)box.GetType().GetProperty("UIAMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box, null));
                        // The first button is pressed whatever it is, so a box that offers a
                        // choice always gets its first option.
                        box.Controls.OfType<Button>().First().PerformClick();
                    }
                };
                timer.Start();
                action();
            }

            // Messages in the order the boxes appeared; the list is empty when none opened.
            return messages;
        }

        /// <summary>What the grid shows: its header and each row, cells as displayed, tab-separated.</summary>
        private static List<string> Shown(DetailInquiryForm form)
        {
            // The grid control draws through exactly one nested DataGridView, which Single
            // enforces.
            DataGridView grid = Descendants(Find<GridControl>(form, "detailGridControl")).OfType<DataGridView>().Single();
            // The header comes first, so Count - 1 is the row count and a single entry means an
            // empty grid.
            var lines = new List<string> { string.Join("\t", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)) };
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Raw cell values are compared, not formatted text, so the comparison checks data
                // and row order only.
                lines.Add(string.Join("\t", row.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value))));
            }

            return lines;
        }

        /// <summary>Another user signs in: the host's User ID changes and its Switch Company window's OK is pressed.</summary>
        private static void SwitchUser(HostFixture host, string userId)
        {
            // The host's global changes first, so that the OK handler sees the new user.
            host.App.MainProduct.Globals["User ID"].Value = userId;
            // OnChange runs the host's handling of the OK button, as if the switch were confirmed.
            host.App.MainProduct.Forms["Switch Company"].Windows["Switch Company"].Fields["OK Button"].OnChange();
        }

        [Fact]
        public void SaveThenPickRestoresTheCriteriaAndTheLayoutAndTheSameGrid()
        {
            WithWindow((host, form) =>
            {
                Find<CheckEdit>(form, "includeHistoryCheckBox").Checked = true;
                Find<CheckEdit>(form, "amountTypeCashCheckBox").Checked = true;
                Find<CheckEdit>(form, "dateFromRadioButton").Checked = true;
                Find<DateEdit>(form, "dateFromDatePicker").EditValue = new DateTime(2023, 3, 1);
                Find<DateEdit>(form, "dateToDatePicker").EditValue = new DateTime(2024, 2, 29);
                Find<CheckEdit>(form, "accountFromRadioButton").Checked = true;
                Find<TextEdit>(form, "accountFromTextEdit").Text = "000-1200-00";
                Find<TextEdit>(form, "accountToTextEdit").Text = "100-5100-01";
                Find<CheckEdit>(form, "projectFromRadioButton").Checked = true;
                Find<TextEdit>(form, "projectFromTextEdit").Text = "PRJ-1001";
                Find<TextEdit>(form, "projectToTextEdit").Text = "PRJ-2001";
                // The layout change (DESCRIPTION shown, sorted by DOCDATE descending) must travel
                // with the favorite too.
                GridView view = View(form);
                view.Columns["DESCRIPTION"].Visible = true;
                view.ClearSorting();
                view.Columns["DOCDATE"].SortOrder = ColumnSortOrder.Descending;
                PressToolbar(form, "Refresh (F5)");
                List<string> grid = Shown(form);
                // Eight rows under these criteria, the header left out.
                Assert.Equal(8, grid.Count - 1);

                FavoritesForm favorites = OpenFavorites(form);
                // The host is fresh, so nothing is saved yet.
                Assert.Empty(Names(favorites));
                // One confirmation box; the form then closes and the saved name becomes the
                // window's current favorite.
                Assert.Equal(new[] { "Saved Successfully." }, Press(favorites, "Save", "History to Feb 2024"));
                Assert.True(favorites.IsDisposed);
                Assert.Equal("History to Feb 2024", form._Favorite);
                // Saving leaves the grid as it was.
                Assert.Equal(grid, Shown(form));

                // Cleared, and the layout changed: the pick brings back criteria, layout and grid.
                PressToolbar(form, "Clear");
                view.Columns["DESCRIPTION"].Visible = false;
                view.ClearSorting();
                view.Columns["ACTNUMST"].SortOrder = ColumnSortOrder.Ascending;
                // Clear empties the grid down to its header.
                Assert.Single(Shown(form));
                favorites = OpenFavorites(form);
                Assert.Equal(new[] { "History to Feb 2024" }, Names(favorites));
                // A good pick shows no box at all.
                Assert.Empty(Press(favorites, "Select", "History to Feb 2024"));
                Assert.True(favorites.IsDisposed);
                Assert.True(Find<CheckEdit>(form, "includeHistoryCheckBox").Checked);
                Assert.True(Find<CheckEdit>(form, "amountTypeCashCheckBox").Checked);
                Assert.True(Find<CheckEdit>(form, "dateFromRadioButton").Checked);
                Assert.Equal(new DateTime(2024, 2, 29), Find<DateEdit>(form, "dateToDatePicker").EditValue);
                Assert.Equal("100-5100-01", Find<TextEdit>(form, "accountToTextEdit").Text);
                Assert.True(Find<CheckEdit>(form, "projectFromRadioButton").Checked);
                Assert.Equal("PRJ-2001", Find<TextEdit>(form, "projectToTextEdit").Text);
                Assert.True(view.Columns["DESCRIPTION"].Visible);
                // The ACTNUMST sort set after the save is gone, and the saved layout is back.
                Assert.Equal(ColumnSortOrder.None, view.Columns["ACTNUMST"].SortOrder);
                // Row-for-row equality also shows the DOCDATE descending order came back.
                Assert.Equal(grid, Shown(form));
                // No unhandled-exception box was shown at any step of the run.
                Assert.DoesNotContain(DexMessageBox.Shown, m => m.StartsWith("Unhandled Exception"));
            });
        }

        [Fact]
        public void ReadingTheInquiryForASaveLeavesTheGroupCurrencySummariesInTheView()
        {
            WithWindow((host, form) =>
            {
                // As Save reads it, before its write (on a failed write no pick adds them back).
                form.GetSearchData();
                // The four group summaries must still be in the view, in this order, after only
                // the read.
                Assert.Equal("AMOUNT,NETAMOUNT,CREDIT,DEBIT", string.Join(",", View(form).GroupSummary.Cast<GridSummaryItem>().Select(s => s.FieldName)));
            });
        }

        [Fact]
        public void SavingTheSameNameAgainUpdatesIt()
        {
            WithWindow((host, form) =>
            {
                // The first save of "Mine", made without the cash amount type.
                Press(OpenFavorites(form), "Save", "Mine");
                Find<CheckEdit>(form, "amountTypeCashCheckBox").Checked = true;
                FavoritesForm favorites = OpenFavorites(form);
                // Saving under an existing name asks for no confirmation to overwrite and shows
                // the same message as a new save.
                Assert.Equal(new[] { "Saved Successfully." }, Press(favorites, "Save", "Mine"));

                PressToolbar(form, "Clear");
                favorites = OpenFavorites(form);
                // The second save updated the one entry rather than adding a duplicate.
                Assert.Equal(new[] { "Mine" }, Names(favorites));
                Press(favorites, "Select", "Mine");
                // The pick restores the later criteria.
                Assert.True(Find<CheckEdit>(form, "amountTypeCashCheckBox").Checked);
            });
        }

        [Fact]
        public void RemoveDeletesTheRowAndClearsTheCurrentNameOnlyWhenItWasRemoved()
        {
            WithWindow((host, form) =>
            {
                Press(OpenFavorites(form), "Save", "First");
                Press(OpenFavorites(form), "Save", "Second");
                // The current favorite is the last one saved.
                Assert.Equal("Second", form._Favorite);

                // The using block disposes the form, which stays open through both removes.
                using (FavoritesForm favorites = OpenFavorites(form))
                {
                    // The form's name field shows the window's current favorite.
                    Assert.Equal("Second", Find<TextBox>(favorites, "txtName").Text);
                    // Removing another name leaves the current favorite in place.
                    Assert.Equal(new[] { "Removed Successfully." }, Press(favorites, "Remove", "First"));
                    Assert.Equal(new[] { "Second" }, Names(favorites));
                    Assert.Equal("Second", form._Favorite);

                    // Typed in the name box's edit field (Mono's textbox_ctrl), not picked from its list.
                    var edit = (TextBox)typeof(ComboBox).GetField("textbox_ctrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<ComboBoxEdit>(favorites, "cmbEdtName"));
                    // This text is typed into the edit field rather than picked from the list.
                    edit.Text = "Second";
                    // No name is passed, so the typed text is what Remove uses.
                    Assert.Equal(new[] { "Removed Successfully." }, Press(favorites, "Remove"));
                    Assert.Empty(Names(favorites));
                    Assert.Equal("", Find<TextBox>(favorites, "txtName").Text);
                    // The removed name was the current one, so both the form and the window clear
                    // it.
                    Assert.Equal("", form._Favorite);
                }
            });
        }

        [Fact]
        public void AnEmptyNameIsRefusedAndCancelClosesWithoutSaving()
        {
            WithWindow((host, form) =>
            {
                FavoritesForm favorites = OpenFavorites(form);
                // A name of spaces counts as empty, and the form stays open.
                Assert.Equal(new[] { "Please enter a name." }, Press(favorites, "Save", "   "));
                Assert.False(favorites.IsDisposed);

                Press(favorites, "Cancel");
                Assert.True(favorites.IsDisposed);
                // Cancel saved nothing, so no current favorite is set.
                Assert.Equal("", form._Favorite);
                Assert.Empty(Names(OpenFavorites(form)));
            });
        }

        [Fact]
        public void OneUsersFavoritesAreNotAnothers()
        {
            WithWindow((host, form) =>
            {
                // The saved criteria include history, so a pick can be told apart from a cleared
                // window.
                Find<CheckEdit>(form, "includeHistoryCheckBox").Checked = true;
                Press(OpenFavorites(form), "Save", "Mine");

                // Another user neither lists nor picks sa's favorite; saving and removing the same name is theirs alone.
                SwitchUser(host, "LESSONUSER1");
                // Clear unchecks history again before the other user tries a pick.
                PressToolbar(form, "Clear");
                FavoritesForm favorites = OpenFavorites(form);
                Assert.Empty(Names(favorites));
                // Typed, not listed: the pick is refused and the criteria stay cleared.
                Assert.Equal(new[] { "This name doesn't exist." }, Press(favorites, "Select", "Mine"));
                Assert.False(Find<CheckEdit>(form, "includeHistoryCheckBox").Checked);
                // The other user can save a name that sa already uses.
                Press(favorites, "Save", "Mine");
                favorites = OpenFavorites(form);
                Assert.Equal(new[] { "Mine" }, Names(favorites));
                // The same open form's list drops the removed name.
                Press(favorites, "Remove", "Mine");
                Assert.Empty(Names(favorites));
                Press(favorites, "Cancel");

                SwitchUser(host, "sa");
                favorites = OpenFavorites(form);
                // sa's "Mine" survived the other user's save and removal.
                Assert.Equal(new[] { "Mine" }, Names(favorites));
                Press(favorites, "Select", "Mine");
                Assert.True(Find<CheckEdit>(form, "includeHistoryCheckBox").Checked);
            });
        }
    }
}
