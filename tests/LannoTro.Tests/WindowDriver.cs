using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using LannoTro.AA;

namespace LannoTro.Tests
{
    /// <summary>
    /// What the window tests share: the Detail Inquiry window opened behind the registration check as its menu handler
    /// opens it, controls found by name, toolbar buttons pressed as the toolbar raises a press.
    /// </summary>
    internal static class WindowDriver
    {
        /// <summary>Starts the host with LannoTro.AA, opens the Detail Inquiry window in it and runs the test.</summary>
        internal static void WithWindow(Action<HostFixture, DetailInquiryForm> test)
        {
            using (var host = new HostFixture(s => s.AddIns.Add("LannoTro.AA.dll")))
            using (var form = new DetailInquiryForm())
            {
                form.Show(host.App);
                Application.DoEvents();
                test(host, form);
            }
        }

        internal static T Find<T>(Control parent, string name)
            where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        internal static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        internal static GridView View(DetailInquiryForm form)
        {
            return (GridView)Find<GridControl>(form, "detailGridControl").MainView;
        }

        internal static ToolBarButton ToolBarButton(Control form, string toolTip)
        {
            return Descendants(form).OfType<ToolBar>().SelectMany(t => t.Buttons.Cast<ToolBarButton>())
                .Single(b => b.ToolTipText == toolTip);
        }

        /// <summary>A press of the toolbar button with that tool tip, as the toolbar raises it.</summary>
        internal static void PressToolbar(Control form, string toolTip)
        {
            ToolBarButton button = ToolBarButton(form, toolTip);
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(button.Parent, new object[] { new ToolBarButtonClickEventArgs(button) });
        }
    }
}
