// Stand-in of Excel's interop assembly (Microsoft.Office.Interop.Excel): a range is a block of a
// worksheet's in-memory cells. Formatting, AutoFilter, Subtotal and AutoFit change nothing.
using System;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        private readonly Worksheet _sheet;

        internal readonly int FirstRow, FirstColumn, LastRow, LastColumn;

        internal Range(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        /// <summary>The cell at a one-based row and column of this range; setting it sets its value.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = FirstRow + Convert.ToInt32(RowIndex) - 1;
                int column = FirstColumn + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(_sheet, row, column, row, column);
            }
            set
            {
                _sheet.SetValue(FirstRow + Convert.ToInt32(RowIndex) - 1, FirstColumn + Convert.ToInt32(ColumnIndex) - 1, value);
            }
        }

        public int Count
        {
            get { return (LastRow - FirstRow + 1) * (LastColumn - FirstColumn + 1); }
        }

        /// <summary>The rows of this range (their Count is the number of rows).</summary>
        public Range Rows
        {
            get { return new Range(_sheet, FirstRow, 1, LastRow, 1); }
        }

        public Range EntireColumn
        {
            get { return new Range(_sheet, 1, FirstColumn, 1048576, LastColumn); }
        }

        public Font Font { get; } = new Font();

        public object WrapText { get; set; }

        /// <summary>
        /// A single value fills every cell; a one-dimensional array fills the first row; a
        /// two-dimensional array fills the range row by row.
        /// </summary>
        public object Value2
        {
            set
            {
                object[,] table = value as object[,];
                Array row = value as Array;
                for (int r = FirstRow; r <= LastRow; r++)
                {
                    for (int c = FirstColumn; c <= LastColumn; c++)
                    {
                        object cell;
                        if (table != null)
                        {
                            cell = (r - FirstRow < table.GetLength(0) && c - FirstColumn < table.GetLength(1)) ? table[r - FirstRow, c - FirstColumn] : null;
                        }
                        else if (row != null && row.Rank == 1)
                        {
                            cell = (r == FirstRow && c - FirstColumn < row.Length) ? row.GetValue(c - FirstColumn) : null;
                        }
                        else
                        {
                            cell = value;
                        }
                        _sheet.SetValue(r, c, cell);
                    }
                }
            }
        }

        public void set_Value(object RangeValueDataType, object value)
        {
            Value2 = value;
        }

        public object Select()
        {
            return true;
        }

        public object AutoFilter(object Field, object Criteria1, XlAutoFilterOperator Operator, object Criteria2, object VisibleDropDown)
        {
            return true;
        }

        public object Subtotal(int GroupBy, XlConsolidationFunction Function, object TotalList, object Replace = null, object PageBreaks = null, XlSummaryRow SummaryBelowData = XlSummaryRow.xlSummaryBelow)
        {
            return true;
        }

        public object AutoFit()
        {
            return true;
        }
    }

    public class Font
    {
        public object Bold { get; set; }
    }
}
