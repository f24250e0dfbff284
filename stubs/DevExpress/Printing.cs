// Stand-in of DevExpress WinForms (DevExpress.XtraPrinting, DevExpress.XtraPrintingLinks): a link
// makes a document of its grid's shown columns, rows and footer summaries; printing goes through
// System.Drawing.Printing (PrintDlg shows a PrintDialog, ShowPreviewDialog a PrintPreviewDialog).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraPrinting
{
    public class PrintingSystemBase : Component
    {
        /// <summary>
        /// Test hook of the stand-in (DevExpress has no such member): when set, the print and
        /// preview dialogs (a PrintDialog or a PrintPreviewDialog, their Document set) are handed
        /// to it instead of being shown, and its answer is taken as the dialog's result, so
        /// unattended runs don't block.
        /// </summary>
        public static Func<Component, DialogResult> ShowDialogHook;

        /// <summary>The document that the last CreateDocument of a link made.</summary>
        internal PrintDocument Document;

        internal static DialogResult ShowDialog(Component dialog, IWin32Window owner)
        {
            if (ShowDialogHook != null) return ShowDialogHook(dialog);
            return dialog is CommonDialog ? ((CommonDialog)dialog).ShowDialog(owner) : ((Form)dialog).ShowDialog(owner);
        }
    }

    public class PrintingSystem : PrintingSystemBase, ISupportInitialize
    {
        public PrintingSystem() { }
        public PrintingSystem(IContainer container) { container.Add(this); }

        public List<object> Links { get; } = new List<object>();

        /// <summary>Shows the print dialog and prints the document when it is answered OK.</summary>
        public void PrintDlg()
        {
            PrintDocument document = Document ?? new PrintDocument();
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = document;
                dialog.UseEXDialog = true;
                if (ShowDialog(dialog, null) == DialogResult.OK) document.Print();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class PrintableComponentLink : Component
    {
        public PrintableComponentLink() { }
        public PrintableComponentLink(IContainer container) { container.Add(this); }

        public IComponent Component { get; set; }
        public PrintingSystem PrintingSystem { get; set; }
        public PrintingSystemBase PrintingSystemBase { get; set; }
        public ImageCollection ImageCollection { get; } = new ImageCollection();

        public ImageCollectionStreamer ImageStream
        {
            get { return ImageCollection.ImageStream; }
            set { ImageCollection.ImageStream = value; }
        }

        /// <summary>Makes the document of the grid's shown columns, its rows and its footer summaries.</summary>
        public void CreateDocument()
        {
            GridControl grid = Component as GridControl;
            GridView view = grid == null ? null : grid.MainView as GridView;
            GridDocument document = new GridDocument();
            if (view != null)
            {
                List<GridColumn> columns;
                List<string[]> rows;
                view.GetTexts(out columns, out rows);
                document.Rows = rows;
                document.Columns = columns.Select(c => c.GetCaption()).ToArray();
                document.Widths = columns.Select(c => Math.Max(c.Width, 10)).ToArray();
                if (view.OptionsView.ShowFooter && view.OptionsPrint.PrintFooter)
                {
                    document.Footer = columns.Select(c => view.GetFooterText(c)).ToArray();
                }
            }
            PrintingSystemBase system = PrintingSystem ?? PrintingSystemBase;
            if (system != null) system.Document = document;
        }

        /// <summary>Shows the document in a print preview window.</summary>
        public void ShowPreviewDialog(IWin32Window owner)
        {
            PrintingSystemBase system = PrintingSystem ?? PrintingSystemBase;
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = system != null && system.Document != null ? system.Document : new GridDocument();
                PrintingSystemBase.ShowDialog(dialog, owner);
            }
        }
    }

    /// <summary>The grid's texts drawn as a table, over as many pages as the rows need.</summary>
    internal class GridDocument : PrintDocument
    {
        internal string[] Columns = new string[0];
        internal int[] Widths = new int[0];
        internal List<string[]> Rows = new List<string[]>();
        internal string[] Footer;
        private int _nextRow;

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            _nextRow = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Rectangle area = e.MarginBounds;
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                float lineHeight = font.GetHeight(e.Graphics) + 2;
                float scale = Widths.Sum() > area.Width ? (float)area.Width / Widths.Sum() : 1f;
                float y = area.Top;
                DrawLine(e.Graphics, Columns, bold, area.Left, y, scale, lineHeight);
                y += lineHeight;
                e.Graphics.DrawLine(Pens.Black, area.Left, y, area.Right, y);
                while (_nextRow < Rows.Count && y + lineHeight <= area.Bottom - lineHeight)
                {
                    DrawLine(e.Graphics, Rows[_nextRow++], font, area.Left, y, scale, lineHeight);
                    y += lineHeight;
                }
                e.HasMorePages = _nextRow < Rows.Count;
                if (!e.HasMorePages && Footer != null)
                {
                    e.Graphics.DrawLine(Pens.Black, area.Left, y, area.Right, y);
                    DrawLine(e.Graphics, Footer, bold, area.Left, y, scale, lineHeight);
                }
            }
        }

        private void DrawLine(Graphics graphics, string[] texts, Font font, float x, float y, float scale, float height)
        {
            for (int i = 0; i < texts.Length && i < Widths.Length; i++)
            {
                RectangleF cell = new RectangleF(x, y, Widths[i] * scale, height);
                graphics.DrawString(texts[i], font, Brushes.Black, cell, new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter });
                x += Widths[i] * scale;
            }
        }
    }
}

namespace DevExpress.XtraPrintingLinks
{
    // The code imports this namespace and uses none of its types.
    internal static class PrintingLinksNamespace { }
}
