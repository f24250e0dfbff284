// Stand-in of the host ERP client (GP): its MDI main window. The menu items that add-ins add to host forms
// show under Additional (one submenu per host form); a click raises the item's Click. Tools opens the
// SmartList explorer. Queued calls run on this window's thread; closing it shuts the add-ins down.
namespace GPHost
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Tamersoft.DexToNET;
    using Tamersoft.DexToNET.Controls;

    internal class MainWindow : Form
    {
        private readonly DexApplication _app;
        private readonly ToolStripMenuItem _additional = new ToolStripMenuItem("&Additional");

        internal MainWindow(DexApplication app)
        {
            _app = app;
            Text = app.MainProduct.Name + " - " + app.Settings.CompanyDatabase + " (" + app.Settings.UserId + ", "
                + app.Settings.UserDate.ToShortDateString() + ")";
            IsMdiContainer = true;
            ClientSize = new Size(1024, 700);

            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("E&xit", null, (s, e) => Close());
            var tools = new ToolStripMenuItem("&Tools");
            if (app.Products.Any(p => p.Id == 1493))
            {
                // The SmartList explorer (product 1493, form ASI_Explorer) opens as a host window.
                tools.DropDownItems.Add("&SmartList", null,
                    (s, e) => app.Products[1493].Forms["ASI_Explorer"].Windows["ASI_Explorer"].Open());
            }

            var window = new ToolStripMenuItem("&Window");
            // The active window's Help items (DexMDIChildForm) merge into Help.
            var help = new ToolStripMenuItem("&Help");
            menu.Items.AddRange(new ToolStripItem[] { file, tools, _additional, window, help });
            menu.MdiWindowListItem = window;
            MainMenuStrip = menu;
            Controls.Add(menu);

            app.MainWindow = this;
            app.MenusChanged += (s, e) => BuildAdditionalMenu();
            BuildAdditionalMenu();
        }

        private void BuildAdditionalMenu()
        {
            _additional.DropDownItems.Clear();
            foreach (DexProduct product in _app.Products)
            {
                foreach (DexForm form in product.Forms.Where(f => f.MenuItems.Any()))
                {
                    var formMenu = new ToolStripMenuItem(form.Name);
                    foreach (DexMenuItem item in form.MenuItems)
                    {
                        DexMenuItem clicked = item;
                        formMenu.DropDownItems.Add(item.Text, null, (s, e) => clicked.PerformClick());
                    }

                    _additional.DropDownItems.Add(formMenu);
                }
            }

            _additional.Enabled = _additional.DropDownItems.Count > 0;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _app.RunQueuedInvokes();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Host.Shutdown(_app);
            _app.MainWindow = null;
            base.OnFormClosed(e);
        }
    }
}
