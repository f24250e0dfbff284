using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using LannoTro.AA;
using Tamersoft.DexToNET;
using Xunit;

namespace LannoTro.Tests
{
    /// <summary>The AA add-in started by the host stand-in, as GPHost starts it; the registration product refuses.</summary>
    public class AAStartTests
    {
        [Fact]
        public void WithPTTheStartMakesTheSessionSendsTheModuleInfoAndAddsNoMenuItem()
        {
            using (var host = new HostFixture(s => s.AddIns = new List<string> { "LannoTro.AA.dll" }))
            {
                // A start with PT present must register the host application and open a GP session
                // on the company database TWO and a PT session, with no message shown.
                Assert.Same(host.App, ThisApplication.HostApplication);
                Assert.Equal("TWO", ThisApplication.GPSession.CurrentCompany.IntercompanyId);
                Assert.NotNull(ThisApplication.PTSession);
                Assert.Empty(DexMessageBox.Shown);

                // The registration product asks for the product info (its callback), then the module's info goes to it.
                DexProduct epm = host.App.Products[3259];
                // Plays the registration product calling back into the add-in; the test then
                // expects exactly one executed script calling Update_ProductInfo, run under
                // product 3259, with PT's id 977 first among its arguments.
                new DexMethod(epm, epm.Forms["EBS_API_2"], DexMethodType.ExecuteCallback, "Request_ProductInfoUpdate").Run();
                DexScript update = Assert.Single(DexScript.ExecutedScripts, s => s.Text.Contains("Update_ProductInfo"));
                Assert.Equal(3259, update.Product.Id);
                Assert.Contains("call Update_ProductInfo of form EBS_API_2, 977, 6, 28, 1, ", update.Text);

                // The check was asked and refused: no Detail Inquiry item on PT's inquiry window.
                Assert.Contains(DexScript.ExecutedScripts, s => s.Product.Id == 3259 && s.Text.Contains("call IsRegistered of form EBS_API_1, 977, 6"));
                // With the check refused, IsAARegistered stays false and PT's inquiry form gets no
                // menu item.
                Assert.False(ThisApplication.IsAARegistered);
                Assert.Empty(host.App.Products[977].Forms["ME_Job_Cost_Inquiry"].MenuItems);
            }
        }

        [Fact]
        public void WithoutPTTheStartShowsMessage16AndMakesNoSession()
        {
            using (new HostFixture(s =>
            {
                s.AddIns = new List<string> { "LannoTro.AA.dll" };
                // Removing 977 from the host's products makes the start stop before any session is
                // made: message 16 must be the only message shown, and nothing is sent to product
                // 3259.
                s.Products.Remove(977);
            }))
            {
                Assert.Equal(new[] { ThisApplication.GetMessage(16) }, DexMessageBox.Shown);
                Assert.Null(ThisApplication.HostApplication);
                Assert.Null(ThisApplication.GPSession);
                Assert.DoesNotContain(DexScript.ExecutedScripts, s => s.Product.Id == 3259);
            }
        }

        [Fact]
        public void BehindTheCheckTheDetailInquiryWindowOpensWithTheSeedsSegmentAndUserDefinedColumns()
        {
            using (var host = new HostFixture(s => s.AddIns = new List<string> { "LannoTro.AA.dll" }))
            using (var form = new DetailInquiryForm())
            {
                form.Show(host.App); // as the Detail Inquiry menu item's handler does once registered

                Assert.Equal(ThisApplication.GetMessage(8), form.Text);
                var view = (GridView)((GridControl)form.Controls.Find("detailGridControl", true).Single()).MainView;
                // The expected captions are message 14 formatted with each of the three account
                // segment names, then message 15 formatted with each of the three user-defined
                // names; only columns whose field names start with ACTNUMBR_ or UDF are compared,
                // in their order in the view.
                Assert.Equal(
                    new[] { "Division", "Account", "Department" }.Select(n => string.Format(ThisApplication.GetMessage(14), n))
                        .Concat(new[] { "Phase", "Task", "Region" }.Select(t => string.Format(ThisApplication.GetMessage(15), t))),
                    view.Columns.Where(c => c.FieldName.StartsWith("ACTNUMBR_") || c.FieldName.StartsWith("UDF")).Select(c => c.Caption));
                Assert.Equal(ThisApplication.GPSession.CurrentCompany.AccountInfo.Mask,
                    ((TextEdit)form.Controls.Find("accountFromTextEdit", true).Single()).Properties.Mask.EditMask);
                Assert.Equal(8, ((ToolBar)form.Controls.Find("topLeftToolBar", true).Single()).Buttons.Count);
                Assert.Empty(DexMessageBox.Shown);
            }
        }
    }
}
