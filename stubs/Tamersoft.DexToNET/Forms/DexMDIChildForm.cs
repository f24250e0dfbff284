// Stand-in of the host bridge (Tamersoft.DexToNET): a .NET form shown inside the host, as an MDI child of the
// host stand-in's main window (a plain top-level form when no host window runs, as in tests). It carries the
// host's Help menu (Window Help on F1, Contents, Index) as its MainMenuStrip, merged into the host window's.
namespace Tamersoft.DexToNET.Forms
{
    using System;
    using System.Windows.Forms;

    public class DexMDIChildForm : Form
    {
        private DexApplication _hostApplication;
        private DexWindow _containerWindow;

        public DexMDIChildForm()
        {
            var help = new ToolStripMenuItem("&Help") { MergeAction = MergeAction.MatchOnly };
            help.DropDownItems.Add(new ToolStripMenuItem("&Window Help") { ShortcutKeys = Keys.F1 });
            help.DropDownItems.Add(new ToolStripMenuItem("&Contents"));
            help.DropDownItems.Add(new ToolStripMenuItem("&Index"));
            var menu = new MenuStrip { Visible = false };
            menu.Items.Add(help);
            MainMenuStrip = menu;
        }

        public event EventHandler LoadedInHostApplication;

        public DexApplication HostApplication
        {
            get { return _hostApplication; }
        }

        /// <summary>The host window that holds this form.</summary>
        public DexWindow ContainerWindow
        {
            get { return _containerWindow; }
        }

        public void Show(DexApplication hostApplication)
        {
            _hostApplication = hostApplication;
            _containerWindow = new DexWindow(hostApplication.MainProduct.Forms[Name], Name);
            if (hostApplication.MainWindow != null)
            {
                MdiParent = hostApplication.MainWindow;
            }

            Show();
            if (LoadedInHostApplication != null)
            {
                LoadedInHostApplication(this, EventArgs.Empty);
            }

            // The host window's menu takes the window's Help items once the add-in has had the window with them.
            Controls.Add(MainMenuStrip);
            if (MdiParent != null && MdiParent.MainMenuStrip != null)
            {
                ToolStripManager.Merge(MainMenuStrip, MdiParent.MainMenuStrip);
            }
        }
    }
}
