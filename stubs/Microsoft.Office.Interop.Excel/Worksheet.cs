// Stand-in of Excel's interop assembly (Microsoft.Office.Interop.Excel): a worksheet keeps its
// cells in memory, keyed by one-based row and column.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        internal readonly Dictionary<long, object> CellValues = new Dictionary<long, object>();

        public Microsoft.Office.Interop.Excel.Range Cells
        {
            get { return new Microsoft.Office.Interop.Excel.Range(this, 1, 1, 1048576, 16384); }
        }

        public WorksheetRanges Range
        {
            get { return new WorksheetRanges(this); }
        }

        /// <summary>The block from the first to the last used row and column.</summary>
        public Microsoft.Office.Interop.Excel.Range UsedRange
        {
            get
            {
                int firstRow = int.MaxValue, firstColumn = int.MaxValue, lastRow = 0, lastColumn = 0;
                foreach (long key in CellValues.Keys)
                {
                    int row = (int)(key >> 32), column = (int)(key & 0xFFFFFFFF);
                    firstRow = Math.Min(firstRow, row);
                    firstColumn = Math.Min(firstColumn, column);
                    lastRow = Math.Max(lastRow, row);
                    lastColumn = Math.Max(lastColumn, column);
                }
                if (lastRow == 0)
                {
                    return new Microsoft.Office.Interop.Excel.Range(this, 1, 1, 1, 1);
                }
                return new Microsoft.Office.Interop.Excel.Range(this, firstRow, firstColumn, lastRow, lastColumn);
            }
        }

        public Microsoft.Office.Interop.Excel.Range get_Range(object Cell1, object Cell2)
        {
            // Cell1 must be a Range here, so a string address such as "A1" throws
            // InvalidCastException, whereas Excel also takes an address string.
            Microsoft.Office.Interop.Excel.Range first = (Microsoft.Office.Interop.Excel.Range)Cell1;
            Microsoft.Office.Interop.Excel.Range last = Cell2 is Microsoft.Office.Interop.Excel.Range ? (Microsoft.Office.Interop.Excel.Range)Cell2 : first;
            return new Microsoft.Office.Interop.Excel.Range(this,
                Math.Min(first.FirstRow, last.FirstRow), Math.Min(first.FirstColumn, last.FirstColumn),
                Math.Max(first.LastRow, last.LastRow), Math.Max(first.LastColumn, last.LastColumn));
        }

        internal static long Key(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }

        internal void SetValue(int row, int column, object value)
        {
            if (value == null || value == Type.Missing)
            {
                CellValues.Remove(Key(row, column));
            }
            else
            {
                CellValues[Key(row, column)] = value;
            }
        }

        /// <summary>
        /// The used cells as tab-separated lines, as Excel shows them: a leading apostrophe only
        /// marks text and is not shown.
        /// </summary>
        internal string ToText()
        {
            StringBuilder text = new StringBuilder();
            if (CellValues.Count == 0)
            {
                return "";
            }
            Microsoft.Office.Interop.Excel.Range used = UsedRange;
            for (int row = 1; row <= used.LastRow; row++)
            {
                for (int column = 1; column <= used.LastColumn; column++)
                {
                    if (column > 1)
                    {
                        text.Append('\t');
                    }
                    object value;
                    if (CellValues.TryGetValue(Key(row, column), out value))
                    {
                        string shown = Convert.ToString(value, CultureInfo.CurrentCulture);
                        if (value is string && shown.StartsWith("'"))
                        {
                            shown = shown.Substring(1);
                        }
                        text.Append(shown.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '));
                    }
                }
                text.Append("\r\n");
            }
            return text.ToString();
        }
    }

    /// <summary>The worksheet's Range[Cell1, Cell2] property.</summary>
    public class WorksheetRanges
    {
        private readonly Worksheet _sheet;

        internal WorksheetRanges(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Microsoft.Office.Interop.Excel.Range this[object Cell1, object Cell2]
        {
            get { return _sheet.get_Range(Cell1, Cell2); }
        }
    }
}
