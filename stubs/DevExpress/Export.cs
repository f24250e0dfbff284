// Stand-in of DevExpress WinForms (DevExpress.XtraExport, DevExpress.XtraGrid.Export): exports
// write a grid view's shown columns and rows (cell texts as the grid shows them) to a file: Excel
// (xls) as tab-separated text, Excel 2007 (xlsx) as a zip package holding that text, XML, an HTML
// table, or text in aligned columns.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraExport
{
    public interface IExportProvider { }

    public abstract class ExportProviderBase : IExportProvider
    {
        protected ExportProviderBase(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        internal abstract void Write(List<GridColumn> columns, List<string[]> rows);
    }

    /// <summary>The Excel export: a header line of captions, then one line per row, tab separated.</summary>
    public class ExportXlsProvider : ExportProviderBase
    {
        public ExportXlsProvider(string fileName) : base(fileName) { }

        internal override void Write(List<GridColumn> columns, List<string[]> rows)
        {
            File.WriteAllText(FileName, Text(columns, rows), Encoding.UTF8);
        }

        internal static string Text(List<GridColumn> columns, List<string[]> rows)
        {
            StringBuilder text = new StringBuilder();
            text.Append(string.Join("\t", columns.Select(c => c.GetCaption()))).Append("\r\n");
            foreach (string[] row in rows) text.Append(string.Join("\t", row)).Append("\r\n");
            return text.ToString();
        }
    }

    /// <summary>The Excel 2007 export: a zip package, as xlsx files are, whose one entry holds the Excel export's text.</summary>
    public class ExportXlsxProvider : ExportProviderBase
    {
        public ExportXlsxProvider(string fileName) : base(fileName) { }

        internal override void Write(List<GridColumn> columns, List<string[]> rows)
        {
            using (ZipArchive package = new ZipArchive(File.Create(FileName), ZipArchiveMode.Create))
            using (StreamWriter sheet = new StreamWriter(package.CreateEntry("sheet1.txt").Open(), Encoding.UTF8))
            {
                sheet.Write(ExportXlsProvider.Text(columns, rows));
            }
        }
    }

    /// <summary>The XML export: a Row element per row, holding an element per column named by its field.</summary>
    public class ExportXmlProvider : ExportProviderBase
    {
        public ExportXmlProvider(string fileName) : base(fileName) { }

        internal override void Write(List<GridColumn> columns, List<string[]> rows)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(FileName, settings))
            {
                writer.WriteStartElement("Rows");
                foreach (string[] row in rows)
                {
                    writer.WriteStartElement("Row");
                    for (int i = 0; i < columns.Count; i++)
                    {
                        writer.WriteElementString(XmlConvert.EncodeLocalName(columns[i].FieldName), row[i]);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>The HTML export: a table with a header row of captions.</summary>
    public class ExportHtmlProvider : ExportProviderBase
    {
        public ExportHtmlProvider(string fileName) : base(fileName) { }

        internal override void Write(List<GridColumn> columns, List<string[]> rows)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html>\r\n<body>\r\n<table border=\"1\">\r\n<tr>");
            foreach (GridColumn column in columns) html.Append("<th>").Append(WebUtility.HtmlEncode(column.GetCaption())).Append("</th>");
            html.Append("</tr>\r\n");
            foreach (string[] row in rows)
            {
                html.Append("<tr>");
                foreach (string text in row) html.Append("<td>").Append(WebUtility.HtmlEncode(text)).Append("</td>");
                html.Append("</tr>\r\n");
            }
            html.Append("</table>\r\n</body>\r\n</html>\r\n");
            File.WriteAllText(FileName, html.ToString(), Encoding.UTF8);
        }
    }

    /// <summary>The text export: captions and cells padded to aligned columns.</summary>
    public class ExportTxtProvider : ExportProviderBase
    {
        public ExportTxtProvider(string fileName) : base(fileName) { }

        internal override void Write(List<GridColumn> columns, List<string[]> rows)
        {
            int[] widths = columns.Select(c => c.GetCaption().Length).ToArray();
            foreach (string[] row in rows)
            {
                for (int i = 0; i < row.Length; i++) widths[i] = Math.Max(widths[i], row[i].Length);
            }
            StringBuilder text = new StringBuilder();
            text.Append(string.Join(" ", columns.Select((c, i) => c.GetCaption().PadRight(widths[i]))).TrimEnd()).Append("\r\n");
            foreach (string[] row in rows) text.Append(string.Join(" ", row.Select((t, i) => t.PadRight(widths[i]))).TrimEnd()).Append("\r\n");
            File.WriteAllText(FileName, text.ToString(), Encoding.UTF8);
        }
    }
}

namespace DevExpress.XtraGrid.Export
{
    public class GridViewExportLink
    {
        private readonly GridView _view;
        private readonly IExportProvider _provider;

        internal GridViewExportLink(GridView view, IExportProvider provider)
        {
            _view = view;
            _provider = provider;
        }

        public bool ExpandAll { get; set; }
        public bool ExportDetails { get; set; }
        public bool ExportAll { get; set; }

        /// <summary>Writes the view's shown columns and all its rows through the provider.</summary>
        public void ExportTo(bool closeProvider)
        {
            List<GridColumn> columns;
            List<string[]> rows;
            _view.GetTexts(out columns, out rows);
            ((ExportProviderBase)_provider).Write(columns, rows);
        }
    }
}
