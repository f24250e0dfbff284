using System;
using System.Globalization;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// How the values of a list column are shown, as Misc.GetColumnFormatInfo reads it from the
	/// column's formatted text: as currency or as a number, with a number format and a count of
	/// decimal places.
	/// </summary>
	internal class FormattingOptions
	{
		private NumberFormatInfo _numberFormatInfo = NumberFormatInfo.CurrentInfo;
		private bool _isCurrency;
		private short _decimalPlaces;

		internal NumberFormatInfo NumberFormatInfo
		{
			get
			{
				return _numberFormatInfo;
			}
			set
			{
				_numberFormatInfo = value;
			}
		}

		internal bool IsCurrency
		{
			get
			{
				return _isCurrency;
			}
			set
			{
				_isCurrency = value;
			}
		}

		internal short DecimalPlaces
		{
			get
			{
				return _decimalPlaces;
			}
			set
			{
				_decimalPlaces = value;
			}
		}

		/// <summary>
		/// Formats a value as the column shows it, for example "$1,234.50" for a currency column
		/// with two decimal places.
		/// </summary>
		internal string FormatValue(decimal value)
		{
			return value.ToString((_isCurrency ? "C" : "N") + Convert.ToString(_decimalPlaces), _numberFormatInfo);
		}
	}
}
