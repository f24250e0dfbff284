using System;
using System.Data;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// Fills the rows of SmartListIntegrator.GetData's table from what its data script returns. One
	/// run of the script loops over the list's items and, for each item, returns the values of the
	/// table columns StartColumnIndex to EndColumnIndex (column 0 is "Row Index"); so return value
	/// n of a run is item n / width, column StartColumnIndex + n % width. The first run adds the
	/// rows, numbering them by list item from 0; later runs fill the same rows.
	/// </summary>
	internal class SmartListDataHandler : ArrayDataHandler
	{
		private DataTable _data;
		private Currency _functionalCurrency;
		private int _startColumnIndex = 1;
		private int _endColumnIndex = 1;

		internal SmartListDataHandler(DataTable data, Currency functionalCurrency)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this._data = data;
			this._functionalCurrency = functionalCurrency;
		}

		internal int StartColumnIndex
		{
			get
			{
				return this._startColumnIndex;
			}
			set
			{
				this._startColumnIndex = value;
			}
		}

		internal int EndColumnIndex
		{
			get
			{
				return this._endColumnIndex;
			}
			set
			{
				this._endColumnIndex = value;
			}
		}

		public override void OnReturn(int index, object[] values)
		{
			int width = this._endColumnIndex - this._startColumnIndex + 1;
			int rowIndex = index / width;
			int columnIndex = this._startColumnIndex + index % width;
			if (width < 1 || columnIndex >= this._data.Columns.Count)
			{
				return;
			}

			while (this._data.Rows.Count <= rowIndex)
			{
				DataRow newRow = this._data.NewRow();
				newRow[0] = this._data.Rows.Count;
				this._data.Rows.Add(newRow);
			}
			DataRow row = this._data.Rows[rowIndex];
			DataColumn column = this._data.Columns[columnIndex];
			object value = (values.Length > 0) ? values[0] : null;

			if (value == null || value == DBNull.Value)
			{
				row[column] = DBNull.Value;
			}
			else if (column.DataType == typeof(decimal))
			{
				row[column] = Convert.ToDecimal(value);
			}
			else if (column.DataType == typeof(DateTime))
			{
				// A time comes as the time of day; it is kept on the first day of year 1, so that it
				// is not taken for the host's empty date (1900).
				if (value is TimeSpan)
				{
					row[column] = DateTime.MinValue + (TimeSpan)value;
				}
				else
				{
					row[column] = Convert.ToDateTime(value);
				}
			}
			else
			{
				string text = Convert.ToString(value);
				// The list text of a currency or integer value follows the value; when the list shows
				// none, the functional currency's text of the value stands in for it.
				if (text.Length == 0 && this._functionalCurrency != null && column.ColumnName.EndsWith(SmartListIntegrator.FIELDNAMESUFFIX)
					&& columnIndex > 1 && row[columnIndex - 1] is decimal)
				{
					text = this._functionalCurrency.FormatValue((decimal)row[columnIndex - 1]);
				}
				row[column] = text;
			}
		}
	}
}
