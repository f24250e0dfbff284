/*
 * Translates between the grid's summary types, the custom currency summary tags in XtraHelper and
 * the grid's footer-menu string IDs. It also guesses how a string column of formatted numbers
 * should be shown. The three tag mappings cover the same five summaries: sum, min, max, average
 * and count.
 */
using System;
using System.Data;
using System.Globalization;

using DevExpress.Data;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// Misc.
	/// </summary>
	internal class Misc
	{
		internal static object XtraSummaryTypeToASLCustomTag(SummaryItemType summaryType)
		{
			switch (summaryType)
			{
				case SummaryItemType.Sum:
					return XtraHelper.CURRENCYSUM;	// Sum
				case SummaryItemType.Min:
					return XtraHelper.CURRENCYMIN;	// Min
				case SummaryItemType.Max:
					return XtraHelper.CURRENCYMAX;	// Max
				case SummaryItemType.Average:
					return XtraHelper.CURRENCYAVG;	// Avg
				case SummaryItemType.Count:
					return XtraHelper.CURRENCYCNT;	// Count
				default:
					return null;
			}
		}

		internal static object ASLCustomTagToXtraSummaryMenuTag(object summaryTag)
		{
			// The parameter is object, so == compares references, and only the tag objects from
			// XtraHelper itself match; anything else falls through to MenuFooterNone.
			if (summaryTag == XtraHelper.CURRENCYSUM)
			{
				return DevExpress.XtraGrid.Localization.GridStringId.MenuFooterSum; // Sum
			}
			if (summaryTag == XtraHelper.CURRENCYMIN)
			{
				return DevExpress.XtraGrid.Localization.GridStringId.MenuFooterMin; // Min
			}
			if (summaryTag == XtraHelper.CURRENCYMAX)
			{
				return DevExpress.XtraGrid.Localization.GridStringId.MenuFooterMax; // Max
			}
			if (summaryTag == XtraHelper.CURRENCYAVG)
			{
				return DevExpress.XtraGrid.Localization.GridStringId.MenuFooterAverage; // Avg
			}
			if (summaryTag == XtraHelper.CURRENCYCNT)
			{
				return DevExpress.XtraGrid.Localization.GridStringId.MenuFooterCount; // Count
			}
			return DevExpress.XtraGrid.Localization.GridStringId.MenuFooterNone; // None
		}

		internal static SummaryItemType ASLCustomTagToXtraSummaryType(object summaryTag)
		{
			if (summaryTag == XtraHelper.CURRENCYSUM)
			{
				return SummaryItemType.Sum;
			}
			if (summaryTag == XtraHelper.CURRENCYMIN)
			{
				return SummaryItemType.Min;
			}
			if (summaryTag == XtraHelper.CURRENCYMAX)
			{
				return SummaryItemType.Max;
			}
			if (summaryTag == XtraHelper.CURRENCYAVG)
			{
				return SummaryItemType.Average;
			}
			if (summaryTag == XtraHelper.CURRENCYCNT)
			{
				return SummaryItemType.Count;
			}
			return SummaryItemType.None;
		}

		internal static FormattingOptions GetColumnFormatInfo(DataTable table, DataColumn column)
		{
			if (column.DataType != typeof(string))
			{
				throw new ArgumentException("String column expected.", "column");
			}

			Currency functionalCurrency = ThisApplication.Session.FunctionalCurrency;
			NumberFormatInfo currentNumberFormat = NumberFormatInfo.CurrentInfo;
			FormattingOptions info = new FormattingOptions();

			short decimals = 0;

			int inc;
			char[] numbers = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
			// Below 100 rows every row is read. From 100 rows on, the step is Count/100: 1,050
			// rows give a step of 10 and read rows 0, 10 … 1,040, which is 105 rows.
			if (table.Rows.Count < 100)
			{
				inc = 1;
			}
			else
			{
				inc = table.Rows.Count / 100;
			}

			for (int i = 0; i < table.Rows.Count; i += inc)
			{
				DataRow row = table.Rows[i];
				// A DBNull cell gives null here; it shows no text to read a format from.
				string value = row[column] as string;
				if (value == null)
				{
					continue;
				}

				// A cell showing the functional currency symbol decides the result at once and
				// takes that currency's digit count. A culture currency symbol, or no symbol, only
				// chooses which separator the digit count below looks for, and later rows can
				// change that choice.
				if (value.IndexOf(functionalCurrency.NumberFormat.CurrencySymbol) != -1)
				{
					info.NumberFormatInfo = functionalCurrency.NumberFormat;
					info.IsCurrency = true;

					info.DecimalPlaces = (short)functionalCurrency.NumberFormat.CurrencyDecimalDigits;

					return info;
				}
				else if (value.IndexOf(currentNumberFormat.CurrencySymbol) != -1)
				{
					info.NumberFormatInfo = currentNumberFormat;
					info.IsCurrency = true;
				}
				else
				{
					info.NumberFormatInfo = functionalCurrency.NumberFormat;
					info.IsCurrency = false;
				}

				int index = -1;
				if (info.IsCurrency)
				{
					index = value.LastIndexOf(info.NumberFormatInfo.CurrencyDecimalSeparator);
				}
				else
				{
					index = value.LastIndexOf(info.NumberFormatInfo.NumberDecimalSeparator);
				}

				if (index != -1)
				{
					int lastNumber = value.LastIndexOfAny(numbers);
					if (lastNumber != -1)
					{
						// The digits after the separator are the distance from it to the last
						// digit: in $1,234.56 the separator is at 6 and the last digit at 8,
						// giving 2. A zero or negative distance never raises the maximum.
						short decimalPlaces = (short)(lastNumber - index);
						if (decimalPlaces > decimals)
						{
							decimals = decimalPlaces;
						}
					}
				}
			}

			// Without an early return, the result keeps the format chosen for the last sampled
			// text cell and the largest digit count seen across all of them.
			info.DecimalPlaces = decimals;

			return info;
		}
	}
}
