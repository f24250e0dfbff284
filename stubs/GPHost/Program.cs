// Stand-in of the host ERP client (GP): the program. Starts the host (Host.Start) and runs its main window.
namespace GPHost
{
    using System;
    using System.Windows.Forms;
    using Tamersoft.DexToNET;

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            DexMessageBox.ShowWithoutHostWindow = true;
            DexApplication app = Host.Start(Host.ReadSettings());
            using (var window = new MainWindow(app))
            {
                Application.Run(window);
            }
        }
    }
}
