// Stand-in of Excel's interop assembly (Microsoft.Office.Interop.Excel): Excel is a host program
// that can't be had here. The application keeps its workbooks in memory; making it visible writes
// each sheet's used cells as tab-separated text to a file in the temp folder and prints its path,
// standing for Excel showing the sheet.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        private readonly Workbooks _workbooks = new Workbooks();
        private readonly Window _activeWindow = new Window();
        private bool _visible;

        public Workbooks Workbooks
        {
            get { return _workbooks; }
        }

        public Window ActiveWindow
        {
            get { return _activeWindow; }
        }

        public bool UserControl { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value && !_visible)
                {
                    foreach (Workbook workbook in _workbooks.Items)
                    {
                        foreach (Worksheet sheet in workbook.Worksheets.Items)
                        {
                            string path = Path.Combine(Path.GetTempPath(), "Excel-" + Guid.NewGuid().ToString("N") + ".txt");
                            File.WriteAllText(path, sheet.ToText());
                            Console.WriteLine("Excel sheet written to " + path);
                        }
                    }
                }
                _visible = value;
            }
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Window
    {
        // Freezing panes changes nothing in the stand-in.
        public bool FreezePanes { get; set; }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Items = new List<Workbook>();

        /// <summary>A new workbook with one worksheet, whatever the template.</summary>
        public Workbook Add(object Template)
        {
            Workbook workbook = new Workbook();
            Items.Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        private readonly Worksheets _worksheets = new Worksheets();

        public Workbook()
        {
            _worksheets.Items.Add(new Worksheet());
        }

        public Worksheets Worksheets
        {
            get { return _worksheets; }
        }
    }

    public class Worksheets
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        /// <summary>One-based, as in Excel.</summary>
        public object this[object Index]
        {
            get { return Items[Convert.ToInt32(Index) - 1]; }
        }
    }
}
