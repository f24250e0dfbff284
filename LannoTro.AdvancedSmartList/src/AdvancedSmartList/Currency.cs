/*
 * Builds a NumberFormatInfo from a stored currency record's symbol, sign, separator, digit and
 * placement codes, then formats decimals with it. LoadCurrency in CurrencyCollection reads the
 * record and passes each field to the internal constructor, which starts from a copy of the
 * current culture and overwrites only what the codes select. The FormatValue overloads all lead to
 * the four-argument one, which truncates and then applies the 'c' or 'n' standard format, so the
 * constructor sets both currency and number patterns. Equality and hashing go by ID alone, and
 * FromRegionalSettings gives a sessionless instance with the unmodified culture format.
 */
using System;
using System.Globalization;

using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// Currency
	/// </summary>
	public class Currency : IFormatProvider
	{
		#region Internals

		/// <summary>
		/// Created on the first read of FromRegionalSettings and reused afterwards, so it keeps the
		/// culture that was current at that moment.
		/// </summary>
		static Currency _fromRegionalSettings;

		GPSession _session;

		string _id;
		short _index;
		string _description;
		NumberFormatInfo _numberFormat;
		bool _useParenthesisForNegatives;
		string _isoCurrencyCode;
		short _languageId;

		private Currency()
		{
			// Clone gives a writable copy, so later edits never touch the culture's own
			// NumberFormatInfo; nothing else is changed, which leaves the regional format as it
			// is.
			_numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			_session = null;
			_id = "";
			_index = 0;
			_description = "";
			_isoCurrencyCode = "";
			_languageId = 0;
		}

		internal Currency(GPSession session,
			string currencyId,
			short currencyIndex,
			string description,
			string currencySymbol,
			short[] currencySymbolArray,
			short currencySymbolPlacement,
			bool includeSpace,
			short negativeSymbol,
			short negativeSymbolAmountPlacement,
			short negativeSymbolCurrencyPlacement,
			short decimalSymbol,
			short decimalPlacesCurrency,
			short thousandsSymbol,
			string isoCurrencyCode,
			short languageId)
		{
			_session = session;

			// ID and description are trimmed, so padded values read from the table compare and
			// display without trailing blanks; Equals and GetHashCode rely on this trimmed ID.
			_id = currencyId.Trim();
			_index = currencyIndex;
			_description = description.Trim();

			_numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			// The symbol is rebuilt character by character: a code in the parallel array that
			// names one of the four standard symbols replaces that character, and any other code
			// keeps the character from currencySymbol.
			_numberFormat.CurrencySymbol = "";
			for (int i = 0; i < currencySymbol.Length; i++)
			{
				switch ((StandardCurrencySymbols)currencySymbolArray[i])
				{
					case StandardCurrencySymbols.Dollar:
						_numberFormat.CurrencySymbol += "$";
						break;
					case StandardCurrencySymbols.Euro:
						_numberFormat.CurrencySymbol += "€";
						break;
					case StandardCurrencySymbols.UKPound:
						_numberFormat.CurrencySymbol += "£";
						break;
					case StandardCurrencySymbols.Yen:
						_numberFormat.CurrencySymbol += "¥";
						break;
					default:
						_numberFormat.CurrencySymbol += currencySymbol[i];
						break;
				}
			}

			// Each of the four named sign codes sets NegativeSign and plain sign placement; any
			// other code keeps the culture's sign and switches to parentheses, which the pattern
			// choice below then applies.
			switch ((NegativeSymbols)negativeSymbol)
			{
				case NegativeSymbols.Hyphen:
					_numberFormat.NegativeSign = "-";
					_useParenthesisForNegatives = false;
					break;
				case NegativeSymbols.MixedCr:
					_numberFormat.NegativeSign = "Cr";
					_useParenthesisForNegatives = false;
					break;
				case NegativeSymbols.UpperCr:
					_numberFormat.NegativeSign = "CR";
					_useParenthesisForNegatives = false;
					break;
				case NegativeSymbols.LowerCr:
					_numberFormat.NegativeSign = "cr";
					_useParenthesisForNegatives = false;
					break;
				default:
					_useParenthesisForNegatives = true;
					break;
			}

			// Codes not listed leave the separator from the cloned culture. The Number and Percent
			// separators are copied so that 'n' formatting in FormatValue matches the currency
			// output.
			switch ((DecimalSymbols)decimalSymbol)
			{
				case DecimalSymbols.Period:
					_numberFormat.CurrencyDecimalSeparator = ".";
					break;
				case DecimalSymbols.Comma:
					_numberFormat.CurrencyDecimalSeparator = ",";
					break;
				case DecimalSymbols.Dollar:
					_numberFormat.CurrencyDecimalSeparator = "$";
					break;
				case DecimalSymbols.Space:
					_numberFormat.CurrencyDecimalSeparator = " ";
					break;
			}
			_numberFormat.NumberDecimalSeparator = _numberFormat.CurrencyDecimalSeparator;
			_numberFormat.PercentDecimalSeparator = _numberFormat.CurrencyDecimalSeparator;

			// The stored count is one higher than the digits shown: a stored 3 gives 2 decimal
			// digits, and a stored 1 gives none.
			_numberFormat.CurrencyDecimalDigits = (short)(decimalPlacesCurrency - 1);
			_numberFormat.NumberDecimalDigits = _numberFormat.CurrencyDecimalDigits;
			_numberFormat.PercentDecimalDigits = _numberFormat.CurrencyDecimalDigits;

		    // As with the decimal symbol, an unlisted code keeps the culture's group separator,
		    // and the copies below keep number and percent output consistent.
		    switch ((ThousandsSymbols)thousandsSymbol)
			{
				case ThousandsSymbols.Comma:
					_numberFormat.CurrencyGroupSeparator = ",";
					break;
				case ThousandsSymbols.Period:
					_numberFormat.CurrencyGroupSeparator = ".";
					break;
				case ThousandsSymbols.Apostrophe:
					_numberFormat.CurrencyGroupSeparator = "'";
					break;
				case ThousandsSymbols.Space:
					_numberFormat.CurrencyGroupSeparator = " ";
					break;
			}
			_numberFormat.NumberGroupSeparator = _numberFormat.CurrencyGroupSeparator;
			_numberFormat.PercentGroupSeparator = _numberFormat.CurrencyGroupSeparator;

			if (_useParenthesisForNegatives)
			{
				// NumberNegativePattern 0 is (n), which 'n' formatting uses when parentheses are
				// chosen.
				_numberFormat.NumberNegativePattern = 0;
			}
			// Placement 0 puts the symbol before the amount, and includeSpace picks the spaced
			// patterns. Parentheses override sign placement; otherwise amount placement 0 puts the
			// sign before the digits and currency placement 0 puts it before the symbol. For
			// example, placement 0 with a space, a hyphen, amount placement 0 and currency
			// placement 1 gives positive pattern 2 and negative pattern 12, so -5 prints as $
			// -5.00 with two digits.
			if (currencySymbolPlacement == 0)
			{
				if (includeSpace)
				{
					_numberFormat.CurrencyPositivePattern = 2;			// $ n
					if (_useParenthesisForNegatives)
					{
						_numberFormat.CurrencyNegativePattern = 14;		// ($ n)
					}
					else
					{
						if (negativeSymbolAmountPlacement == 0)
						{
							_numberFormat.NumberNegativePattern = 2;	// - n
							if (negativeSymbolCurrencyPlacement == 0)
							{
								_numberFormat.CurrencyNegativePattern = 9;	// -$ n
							}
							else
							{
								_numberFormat.CurrencyNegativePattern = 12;	// $ -n
							}
						}
						else
						{
							_numberFormat.NumberNegativePattern = 4;	// n -
							_numberFormat.CurrencyNegativePattern = 11;	// $ n-
						}
					}
				}
				else
				{
					_numberFormat.CurrencyPositivePattern = 0;			// $n
					if (_useParenthesisForNegatives)
					{
						_numberFormat.CurrencyNegativePattern = 0;		// ($n)
					}
					else
					{
						if (negativeSymbolAmountPlacement == 0)
						{
							_numberFormat.NumberNegativePattern = 1;	// -n
							if (negativeSymbolCurrencyPlacement == 0)
							{
								_numberFormat.CurrencyNegativePattern = 1;	// -$n
							}
							else
							{
								_numberFormat.CurrencyNegativePattern = 2;	// $-n
							}
						}
						else
						{
							_numberFormat.NumberNegativePattern = 3;	// n-
							_numberFormat.CurrencyNegativePattern = 3;	// $n-
						}
					}
				}
			}
			else
			{
				if (includeSpace)
				{
					_numberFormat.CurrencyPositivePattern = 3;			// n $
					if (_useParenthesisForNegatives)
					{
						_numberFormat.CurrencyNegativePattern = 15;		// (n $)
					}
					else
					{
						if (negativeSymbolAmountPlacement == 0)
						{
							_numberFormat.NumberNegativePattern = 2;	// - n
							_numberFormat.CurrencyNegativePattern = 8;	// -n $
						}
						else
						{
							_numberFormat.NumberNegativePattern = 4;	// n -
							if (negativeSymbolCurrencyPlacement == 0)
							{
								_numberFormat.CurrencyNegativePattern = 13;	// n- $
							}
							else
							{
								_numberFormat.CurrencyNegativePattern = 10;	// n $-
							}
						}
					}
				}
				else
				{
					_numberFormat.CurrencyPositivePattern = 1;			// n$
					if (_useParenthesisForNegatives)
					{
						_numberFormat.CurrencyNegativePattern = 4;		// (n$)
					}
					else
					{
						if (negativeSymbolAmountPlacement == 0)
						{
							_numberFormat.NumberNegativePattern = 1;	// -n
							_numberFormat.CurrencyNegativePattern = 5;	// -n$
						}
						else
						{
							_numberFormat.NumberNegativePattern = 3;	// n-
							if (negativeSymbolCurrencyPlacement == 0)
							{
								_numberFormat.CurrencyNegativePattern = 6;	// n-$
							}
							else
							{
								_numberFormat.CurrencyNegativePattern = 7;	// n$-
							}
						}
					}
				}
			}

			_isoCurrencyCode = isoCurrencyCode;
			_languageId = languageId;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="GPSession"/> associated with this Currency.
		/// </summary>
		public GPSession Session
		{
			get
			{
				return _session;
			}
		}

		/// <summary>
		/// Gets the currency ID.
		/// </summary>
		public string Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// Gets the currency index.
		/// </summary>
		public short Index
		{
			get
			{
				return _index;
			}
		}

		/// <summary>
		/// Gets the currency description.
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
		}

		public string IsoCurrencyCode
		{
			get
			{
				return _isoCurrencyCode;
			}
		}

		public short LanguageId
		{
			get
			{
				return _languageId;
			}
		}

		/// <summary>
		/// Gets the standard number formatting info.
		/// </summary>
		public NumberFormatInfo NumberFormat
		{
			get
			{
				return _numberFormat;
			}
		}

		/// <summary>
		/// Gets the a non connected instance of <see cref="Currency"/> that was created from the regional settings.
		/// </summary>
		public static Currency FromRegionalSettings
		{
			get
			{
				if (_fromRegionalSettings != null)
				{
					return _fromRegionalSettings;
				}

				_fromRegionalSettings = new Currency();
				return _fromRegionalSettings;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Formats the value in the current currency format based on the FormattingInfo.
		/// </summary>
		public string FormatValue(decimal value)
		{
			// Uses the currency's own digit count, so the result is truncated, not rounded, to
			// that many places.
			return FormatValue(value, _numberFormat.CurrencyDecimalDigits);
		}
		/// <summary>
		/// Formats the value in the current currency format based on the FormattingInfo.
		/// </summary>
		public string FormatValue(decimal value, bool includeCurrencySymbol)
		{
			return FormatValue(value, _numberFormat.CurrencyDecimalDigits, includeCurrencySymbol);
		}

		/// <summary>
		/// Formats the value in the current currency format based on the FormattingInfo.
		/// </summary>
		public string FormatValue(decimal value, int decimalPlaces)
		{
			return FormatValue(value, decimalPlaces, true);
		}

		/// <summary>
		/// Formats the value in the current currency format based on the FormattingInfo.
		/// </summary>
		public string FormatValue(decimal value, int decimalPlaces, bool includeCurrencySymbol)
		{
			if (decimalPlaces < 0)
			{
				throw new ArgumentOutOfRangeException("decimalPlaces");
			}
			// Scaling up, truncating and scaling back drops extra digits toward zero instead of
			// rounding: 1.239 with 2 places becomes 123.9, then 123, then 1.23, and -1.239 becomes
			// -1.23.
			decimal factor = (decimal)Math.Pow(10, decimalPlaces);
			value = Decimal.Truncate(value * factor) / factor;
			if (includeCurrencySymbol)
			{
				// The 'c' specifier uses the currency symbol and the CurrencyPositivePattern and
				// CurrencyNegativePattern set in the constructor; the 'n' branch uses
				// NumberNegativePattern and no symbol.
				return String.Format(_numberFormat, "{0:c" + Convert.ToString(decimalPlaces) + "}", value);
			}
			else
			{
				return String.Format(_numberFormat, "{0:n" + Convert.ToString(decimalPlaces) + "}", value);
			}
		}

		/// <summary>
		/// Converts the value of this instance to its equivalent string representation.
		/// </summary>
		public override string ToString()
		{
			return _description;
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Currency)
			{
				Currency currency = obj as Currency;
				// Compares IDs with ordinal, case-sensitive string equality, so instances loaded
				// from different sessions, or one by index and one by ID, are equal when their
				// trimmed IDs match.
				return currency._id.Equals(_id);
			}
			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		object IFormatProvider.GetFormat(Type formatType)
		{
			// NumberFormatInfo answers only requests for its own type, so passing a Currency to
			// String.Format or ToString applies its number format.
			return _numberFormat.GetFormat(formatType);
		}

		#endregion
	}
}
