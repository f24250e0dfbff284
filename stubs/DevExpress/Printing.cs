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
        /// <summary>The document that the last CreateDocument of a link made.</summary>
        internal PrintDocument Document;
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
                if (dialog.ShowDialog() == DialogResult.OK) document.Print();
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
            GridDocument document = (system == null ? null : system.Document as GridDocument) ?? new GridDocument();
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                if (!document.PrinterSettings.IsValid)
                {
                    // No printer installed: the preview control can't lay out pages (Mono), so
                    // the document's pages are shown as drawn images over it.
                    FlowLayoutPanel pages = new FlowLayoutPanel();
                    pages.Dock = DockStyle.Fill;
                    pages.AutoScroll = true;
                    pages.FlowDirection = FlowDirection.TopDown;
                    pages.WrapContents = false;
                    pages.BackColor = Color.Gray;
                    foreach (Bitmap page in document.RenderPages())
                    {
                        PictureBox box = new PictureBox();
                        box.Image = page;
                        box.Size = page.Size;
                        pages.Controls.Add(box);
                    }
                    dialog.Controls.Add(pages);
                    pages.BringToFront();
                    // Hidden, the preview control doesn't paint, so Mono's "No printers" box doesn't pop up.
                    foreach (PrintPreviewControl control in dialog.Controls.OfType<PrintPreviewControl>()) control.Visible = false;
                }
                dialog.ShowDialog(owner);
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
            e.HasMorePages = DrawPage(e.Graphics, e.MarginBounds, ref _nextRow);
        }

        /// <summary>The pages as images, for a preview where no printer is installed (Mono can't lay out pages then).</summary>
        internal List<Bitmap> RenderPages()
        {
            List<Bitmap> pages = new List<Bitmap>();
            int nextRow = 0;
            bool more;
            do
            {
                Bitmap page = new Bitmap(850, 1100);
                using (Graphics graphics = Graphics.FromImage(page))
                {
                    graphics.Clear(Color.White);
                    more = DrawPage(graphics, new Rectangle(50, 50, 750, 1000), ref nextRow);
                }
                pages.Add(page);
            }
            while (more);
            return pages;
        }

        /// <summary>Draws the header, the rows from nextRow on that fit, and after the last row the footer; true when rows remain.</summary>
        private bool DrawPage(Graphics graphics, Rectangle area, ref int nextRow)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                float lineHeight = font.GetHeight(graphics) + 2;
                float scale = Widths.Sum() > area.Width ? (float)area.Width / Widths.Sum() : 1f;
                float y = area.Top;
                DrawLine(graphics, Columns, bold, area.Left, y, scale, lineHeight);
                y += lineHeight;
                graphics.DrawLine(Pens.Black, area.Left, y, area.Right, y);
                while (nextRow < Rows.Count && y + lineHeight <= area.Bottom - lineHeight)
                {
                    DrawLine(graphics, Rows[nextRow++], font, area.Left, y, scale, lineHeight);
                    y += lineHeight;
                }
                if (nextRow < Rows.Count) return true;
                if (Footer != null)
                {
                    graphics.DrawLine(Pens.Black, area.Left, y, area.Right, y);
                    DrawLine(graphics, Footer, bold, area.Left, y, scale, lineHeight);
                }
                return false;
            }
        }

        private void DrawLine(Graphics graphics, string[] texts, Font font, float x, float y, float scale, float height)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
                for (int i = 0; i < texts.Length && i < Widths.Length; i++)
                {
                    graphics.DrawString(texts[i], font, Brushes.Black, new RectangleF(x, y, Widths[i] * scale, height), format);
                    x += Widths[i] * scale;
                }
            }
        }
    }
}

namespace DevExpress.XtraPrintingLinks
{
    // The code imports this namespace and uses none of its types.
    internal static class PrintingLinksNamespace { }
}
