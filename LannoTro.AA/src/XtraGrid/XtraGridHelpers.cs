/*
 * Export and layout helpers for DevExpress grids. CreateExportContextMenu builds a four-item menu
 * whose click handlers all live on one handler object bound to the grid. ExportGrid asks for a
 * file name with a filter that matches the export type, then exports the grid's main view through
 * an export link. SetCustomizationFormSize gives a column customization form a fixed size while
 * keeping its right and bottom edges where they were.
 */
using System;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Handlers;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Export;
using System.Drawing;

namespace LannoTro.XtraGrid
{
	public class XtraGridHelpers
	{
		static XtraGridHelpers() {}

        public static ContextMenu CreateExportContextMenu(GridControl gridControl)
        {
            // One handler per menu; all four items call into it, so each item exports the same
            // grid.
            XtraGridExportMenuHandler handler = 
                new XtraGridExportMenuHandler(gridControl);

            ContextMenu exportMenu = new ContextMenu();
            MenuItem menuItem = new MenuItem("Export to Microsoft Excel Document", 
                new EventHandler(handler.ExportToExcel_Click));
            exportMenu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Export to XML Document", 
                new EventHandler(handler.ExportToXML_Click));
            exportMenu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Export to HTML Document", 
                new EventHandler(handler.ExportToHTML_Click));
            exportMenu.MenuItems.Add(menuItem);

            menuItem = new MenuItem("Export to Text File", 
                new EventHandler(handler.ExportToText_Click));
            exportMenu.MenuItems.Add(menuItem);        

            return exportMenu;
        }
        
        public static void ExportGrid(GridControl gridControl, ExportFileType fileType)
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            // Any type other than Xml, Xls or Html is treated as a text export, both here and when
            // choosing the provider.
            switch (fileType)
            {
                case ExportFileType.Xml:
                    saveFile.Filter = "XML Document (*.xml)|*.xml"; break;
                case ExportFileType.Xls:
                    saveFile.Filter = "Microsoft Excel Document (*.xls)|*.xls"; break;
                case ExportFileType.Html:
                    saveFile.Filter = "HTML Document (*.htm; *.html)|*.htm; *.html"; break;
                default:
                    saveFile.Filter = "Text File (*.txt)|*.txt"; break;
            }
    
            // If the dialog is cancelled, nothing is exported.
            if (saveFile.ShowDialog() != DialogResult.OK) return;

            string fileName = saveFile.FileName;
            
            IExportProvider provider;
            switch (fileType)
            {
                case ExportFileType.Xls:
                    // For Xls the view writes the file directly with ExportToXls, and afterwards
                    // the export link below also runs with an Xls provider on the same file name.
                    provider = new ExportXlsProvider (fileName);
                    gridControl.MainView.ExportToXls (fileName);
                    break;
                case ExportFileType.Xml:
                    provider = new ExportXmlProvider(fileName);
                    break;
                case ExportFileType.Html:
                    provider = new ExportHtmlProvider (fileName);
                    break;
                default:
                    provider = new ExportTxtProvider(fileName);
                    break;
            }

            // The cast requires the main view to create a GridViewExportLink; any other link type
            // throws.
            GridViewExportLink exportLink = 
                (GridViewExportLink)gridControl.MainView.CreateExportLink(provider);

            exportLink.ExpandAll = true;
            exportLink.ExportDetails = true;
            exportLink.ExportAll = true;
            
            // The wait cursor is restored in finally, even when the export throws.
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                exportLink.ExportTo(true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

		public static void SetCustomizationFormSize(Form customizationForm)
		{
			// A null form is ignored.
			if (customizationForm == null) return;

            Size orgSize = customizationForm.Size;
			Size newSize = new Size(250, 300);
			Point orgLocation = customizationForm.Location;
			// The location moves by the size growth: a 200x250 form at (500,400) becomes 250x300
			// at (450,350), so its right edge stays at 700 and its bottom edge at 650.
			Point newLocation = new Point(orgLocation.X - (newSize.Width - orgSize.Width), 
				orgLocation.Y - (newSize.Height - orgSize.Height));

			customizationForm.Location = newLocation;
			customizationForm.Size = newSize;
		}
	}
}
