using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace LannoTro.GPFramework
{
    /// <summary>
    /// Represents a currency.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class Currency : IFormatProvider
    {
        /// <summary>
        /// Formatting rules for one currency, built from a database row or from regional settings.
        /// Equality and hashing use only the ID.
        /// </summary>
        private static Currency _fromRegionalSettings;
        private GPSession _session;
        private string _id;
        private short _index;
        private string _description;
        private NumberFormatInfo _numberFormat;
        private bool _useParenthesisForNegatives;
        private string _isoCurrencyCode;
        private short _languageId;

        /// <summary>
        /// Initializes a new instance of the <see cref="Currency"/> class (for a currency created from current regional settings).
        /// </summary>
        private Currency()
        {
            // The culture's NumberFormatInfo can be read-only, so a writable clone is used. The
            // clone is taken once, so later culture changes are not reflected.
            this._numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            this._session = null;
            this._id = "";
            this._index = 0;
            this._description = "";
            this._isoCurrencyCode = "";
            this._languageId = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Currency"/> class.
        /// </summary>
        /// <param name="session">The session that created the currency.</param>
        /// <param name="reader">An IDataReader that holds the currency info.</param>
        /// <exception cref="System.Data.SqlTypes.SqlNullValueException">
        /// <paramref name="reader"/> is at the wrong position.
        /// </exception>
        /// <exception cref="System.IndexOutOfRangeException">
        /// <paramref name="reader"/> is at the wrong position.
        /// </exception>
        internal Currency(GPSession session, IDataReader reader)
        {
            // The reader must already be positioned on a currency row. Casts fail on DBNull or
            // mismatched column types, and the columns are read in the order shown.
            this._session = session;
            this._id = ((string)reader["CURNCYID"]).Trim();
            this._index = (short)reader["CURRNIDX"];
            this._description = ((string)reader["CRNCYDSC"]).Trim();
            this._numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            string currencySymbol = ((string)reader["CRNCYSYM"]).Trim();
            // The symbol is cleared so the loop builds it from scratch instead of appending to the
            // culture's own symbol. An empty CRNCYSYM leaves it empty.
            this._numberFormat.CurrencySymbol = "";
            for (int i = 0; i < currencySymbol.Length; i++)
            {
                // Each character of the trimmed CRNCYSYM has its own code column, numbered from 1
                // (CNYSYMAR_1, CNYSYMAR_2, ...). A code listed here replaces the character with
                // its symbol, and any other code keeps the character from CRNCYSYM at the same
                // position. A one-character symbol therefore reads only CNYSYMAR_1.
                StandardCurrencySymbol symbol = (StandardCurrencySymbol)reader["CNYSYMAR_" + (i + 1).ToString(CultureInfo.InvariantCulture)];
                switch (symbol)
                {
                    case StandardCurrencySymbol.Dollar:
                        {
                            this._numberFormat.CurrencySymbol += "$";
                            break;
                        }
                    case StandardCurrencySymbol.Euro:
                        {
                            this._numberFormat.CurrencySymbol += "€";
                            break;
                        }
                    case StandardCurrencySymbol.UKPound:
                        {
                            this._numberFormat.CurrencySymbol += "£";
                            break;
                        }
                    case StandardCurrencySymbol.Yen:
                        {
                            this._numberFormat.CurrencySymbol += "¥";
                            break;
                        }
                    default:
                        {
                            this._numberFormat.CurrencySymbol += currencySymbol[i];
                            break;
                        }
                }
            }

            SymbolPlacement currencySymbolPlacement = (SymbolPlacement)reader["CYSYMPLC"];
            // Only a stored 1 turns the space between symbol and amount on. Any other byte value
            // turns it off.
            bool hasExtraSpace = ((byte)reader["INCLSPAC"] == 1);

            switch ((NegativeSymbol)reader["NEGSYMBL"])
            {
                case NegativeSymbol.Hyphen:
                    {
                        this._numberFormat.NegativeSign = "-";
                        this._useParenthesisForNegatives = false;
                        break;
                    }
                case NegativeSymbol.MixedCr:
                    {
                        this._numberFormat.NegativeSign = "Cr";
                        this._useParenthesisForNegatives = false;
                        break;
                    }
                case NegativeSymbol.UpperCr:
                    {
                        this._numberFormat.NegativeSign = "CR";
                        this._useParenthesisForNegatives = false;
                        break;
                    }
                case NegativeSymbol.LowerCr:
                    {
                        this._numberFormat.NegativeSign = "cr";
                        this._useParenthesisForNegatives = false;
                        break;
                    }
                // Parenthesis and any unlisted code both end up here. NegativeSign keeps the
                // culture's value, which the regex mask then ignores.
                default:
                    {
                        this._useParenthesisForNegatives = true;
                        break;
                    }
            }

            SymbolPlacement negativeSignAmountPlacement = (SymbolPlacement)reader["NGSMAMPC"];
            SymbolPlacement negativeSymbolPlacement = (SymbolPlacement)reader["NEGSMPLC"];

            switch ((DecimalSymbol)reader["DECSYMBL"])
            {
                case DecimalSymbol.Period:
                    {
                        this._numberFormat.CurrencyDecimalSeparator = ".";
                        break;
                    }
                case DecimalSymbol.Comma:
                    {
                        this._numberFormat.CurrencyDecimalSeparator = ",";
                        break;
                    }
                case DecimalSymbol.Dollar:
                    {
                        this._numberFormat.CurrencyDecimalSeparator = "$";
                        break;
                    }
                case DecimalSymbol.Space:
                    {
                        this._numberFormat.CurrencyDecimalSeparator = " ";
                        break;
                    }
            }

            // The number and percent separators copy the currency one so that "n" output and the
            // input mask use the same decimal symbol. An unlisted DECSYMBL code keeps the
            // culture's separator.
            this._numberFormat.NumberDecimalSeparator = this._numberFormat.CurrencyDecimalSeparator;
            this._numberFormat.PercentDecimalSeparator = this._numberFormat.CurrencyDecimalSeparator;

            // DECPLCUR holds one more than the number of decimal digits, so a stored 3 gives 2
            // digits. The number and percent digit counts are copied from this value so that "n"
            // output matches "c" output.
            this._numberFormat.CurrencyDecimalDigits = (short)reader["DECPLCUR"] - 1;
            this._numberFormat.NumberDecimalDigits = this._numberFormat.CurrencyDecimalDigits;
            this._numberFormat.PercentDecimalDigits = this._numberFormat.CurrencyDecimalDigits;

            switch ((ThousandsSymbol)reader["THOUSSYM"])
            {
                case ThousandsSymbol.Comma:
                    {
                        this._numberFormat.CurrencyGroupSeparator = ",";
                        break;
                    }
                case ThousandsSymbol.Period:
                    {
                        this._numberFormat.CurrencyGroupSeparator = ".";
                        break;
                    }
                case ThousandsSymbol.Apostrophe:
                    {
                        this._numberFormat.CurrencyGroupSeparator = "'";
                        break;
                    }
                case ThousandsSymbol.Space:
                    {
                        this._numberFormat.CurrencyGroupSeparator = " ";
                        break;
                    }
            }

            // The group separator is copied the same way. An unlisted THOUSSYM code keeps the
            // culture's separator.
            this._numberFormat.NumberGroupSeparator = this._numberFormat.CurrencyGroupSeparator;
            this._numberFormat.PercentGroupSeparator = this._numberFormat.CurrencyGroupSeparator;

            // NumberNegativePattern 0 is "(n)", so "n" formatting also uses parentheses. Currency
            // patterns are set in the placement branches below.
            if (this._useParenthesisForNegatives)
            {
                this._numberFormat.NumberNegativePattern = 0;
            }

            // The pattern numbers below are the standard .NET NumberFormatInfo codes. Symbol
            // placement picks the positive pattern: 0 "$n", 1 "n$", 2 "$ n", 3 "n $". NGSMAMPC
            // places the sign before or after the amount. NEGSMPLC places it relative to the
            // symbol where both orders are possible.
            if (currencySymbolPlacement == SymbolPlacement.Before)
            {
                if (hasExtraSpace) 
                {
                    // "$ n". The negatives are 14 "($ n)", 9 "-$ n", 12 "$ -n" and 11 "$ n-". The
                    // number patterns are 2 "- n" and 4 "n -".
                    this._numberFormat.CurrencyPositivePattern = 2;
                    if (this._useParenthesisForNegatives)
                    {
                        this._numberFormat.CurrencyNegativePattern = 14;
                    }
                    else if (negativeSignAmountPlacement == SymbolPlacement.Before)
                    {
                        this._numberFormat.NumberNegativePattern = 2;
                        if (negativeSymbolPlacement == SymbolPlacement.Before)
                        {
                            this._numberFormat.CurrencyNegativePattern = 9;
                        }
                        else
                        {
                            this._numberFormat.CurrencyNegativePattern = 12;
                        }
                    }
                    else
                    {
                        this._numberFormat.NumberNegativePattern = 4;
                        this._numberFormat.CurrencyNegativePattern = 11;
                    }
                }
                else
                {
                    // "$n". The negatives are 0 "($n)", 1 "-$n", 2 "$-n" and 3 "$n-". The number
                    // patterns are 1 "-n" and 3 "n-".
                    this._numberFormat.CurrencyPositivePattern = 0;
                    if (this._useParenthesisForNegatives)
                    {
                        this._numberFormat.CurrencyNegativePattern = 0;
                    }
                    else if (negativeSignAmountPlacement == SymbolPlacement.Before)
                    {
                        this._numberFormat.NumberNegativePattern = 1;
                        if (negativeSymbolPlacement == SymbolPlacement.Before)
                        {
                            this._numberFormat.CurrencyNegativePattern = 1;
                        }
                        else
                        {
                            this._numberFormat.CurrencyNegativePattern = 2;
                        }
                    }
                    else
                    {
                        this._numberFormat.NumberNegativePattern = 3;
                        this._numberFormat.CurrencyNegativePattern = 3;
                    }
                }
            }
            else
            {
                if (hasExtraSpace)
                {
                    // "n $". The negatives are 15 "(n $)", 8 "-n $", 13 "n- $" and 10 "n $-".
                    this._numberFormat.CurrencyPositivePattern = 3;
                    if (this._useParenthesisForNegatives)
                    {
                        this._numberFormat.CurrencyNegativePattern = 15;
                    }
                    else if (negativeSignAmountPlacement == SymbolPlacement.Before)
                    {
                        this._numberFormat.NumberNegativePattern = 2;
                        this._numberFormat.CurrencyNegativePattern = 8;
                    }
                    else
                    {
                        this._numberFormat.NumberNegativePattern = 4;
                        if (negativeSymbolPlacement == SymbolPlacement.Before)
                        {
                            this._numberFormat.CurrencyNegativePattern = 13;
                        }
                        else
                        {
                            this._numberFormat.CurrencyNegativePattern = 10;
                        }
                    }
                }
                else
                {
                    // "n$". The negatives are 4 "(n$)", 5 "-n$", 6 "n-$" and 7 "n$-".
                    this._numberFormat.CurrencyPositivePattern = 1;
                    if (this._useParenthesisForNegatives)
                    {
                        this._numberFormat.CurrencyNegativePattern = 4;
                    }
                    else if (negativeSignAmountPlacement == SymbolPlacement.Before)
                    {
                        this._numberFormat.NumberNegativePattern = 1;
                        this._numberFormat.CurrencyNegativePattern = 5;
                    }
                    else
                    {
                        this._numberFormat.NumberNegativePattern = 3;
                        if (negativeSymbolPlacement == SymbolPlacement.Before)
                        {
                            this._numberFormat.CurrencyNegativePattern = 6;
                        }
                        else
                        {
                            this._numberFormat.CurrencyNegativePattern = 7;
                        }
                    }
                }
            }

            // The ISO code is trimmed like the ID and description.
            this._isoCurrencyCode = ((string)reader["ISOCURRC"]).Trim();
            this._languageId = (short)reader["CURLNGID"];
        }

        /// <summary>
        /// Gets the session that created the current instance.
        /// </summary>
        /// <value>An instance of the <see cref="GPSession"/> class.</value>
        public GPSession Session
        {
            get { return this._session; }
        }

        /// <summary>
        /// Gets the ID of the currency.
        /// </summary>
        /// <value>A <see cref="string"/> containing the ID of the currency, trimmed of white space.</value>
        /// <remarks>
        /// The ID is the set of up to 15 characters that is used to uniquely identify a currency.
        /// </remarks>
        public string Id
        {
            get { return this._id; }
        }

        /// <summary>
        /// Gets the index of the currency.
        /// </summary>
        /// <value>A <see cref="short"/> containing the index of the currency.</value>
        /// <remarks>
        /// The index is the integer value which is used to identify the currency within one company.
        /// </remarks>
        public short Index
        {
            get { return this._index; }
        }

        /// <summary>
        /// Gets the description of the currency.
        /// </summary>
        /// <value>A <see cref="string"/> containing the description of the currency, trimmed of white space.</value>
        /// <remarks>
        /// The description is the set of up to 30 characters that is used to provide a friendly name / description of a currency.
        /// </remarks>
        public string Description
        {
            get { return this._description; }
        }

        /// <summary>
        /// Gets the ISO currency code of the currency.
        /// </summary>
        /// <value>A <see cref="string"/> containing the ISO currency code of the currency.</value>
        /// <remarks>
        /// An ISO currency code is the three character set that matches up to the ISO Standard for currency codes.
        /// </remarks>
        public string IsoCurrencyCode
        {
            get { return this._isoCurrencyCode; }
        }

        /// <summary>
        /// Gets the language ID of the currency.
        /// </summary>
        /// <value>A <see cref="short"/> containing the language ID of the currency.</value>
        public short LanguageId
        {
            get { return this._languageId; }
        }

        /// <summary>
        /// Gets the <see cref="NumberFormatInfo"/> for the currency.
        /// </summary>
        /// <value>A <see cref="NumberFormatInfo"/> containing the number format for the currency.</value>
        public NumberFormatInfo NumberFormat
        {
            get { return this._numberFormat; }
        }

        /// <summary>
        /// Gets a <see cref="Currency"/> object based on the current regional settings.
        /// </summary>
        /// <value>A <see cref="Currency"/> object for currency formatting based on the regional settings.</value>
        static public Currency FromRegionalSettings
        {
            get
            {
                // The instance is created on first access and then reused by every caller.
                if (Currency._fromRegionalSettings == null)
                {
                    Currency._fromRegionalSettings = new Currency();
                }
                return Currency._fromRegionalSettings;
            }
        }

        /// <summary>
        /// Converts the specified <see cref="Decimal"/> value to the equivalent string representation.
        /// </summary>
        /// <param name="value">The <see cref="Decimal"/> value to convert.</param>
        /// <returns>A <see cref="String"/> containing the value converted to its string representation.</returns>
        public string FormatValue(decimal value)
        {
            // Uses the currency's own digit count and includes the symbol.
            return this.FormatValue(value, this._numberFormat.CurrencyDecimalDigits, true);
        }

        /// <summary>
        /// Converts the specified <see cref="Decimal"/> value to the equivalent string representation,
        /// optionally excluding the currency symbol.
        /// </summary>
        /// <param name="value">The <see cref="Decimal"/> value to convert.</param>
        /// <param name="includeCurrencySymbol"><b>true</b> to include the currency symbol, <b>false</b> to exclude the currency symbol.</param>
        /// <returns>A <see cref="String"/> containing the value converted to its string representation.</returns>
        public string FormatValue(decimal value, bool includeCurrencySymbol)
        {
            return this.FormatValue(value, this._numberFormat.CurrencyDecimalDigits, includeCurrencySymbol);
        }

        /// <summary>
        /// Converts the specified <see cref="Decimal"/> value to the equivalent string representation,
        /// using the specified number of decimal places.
        /// </summary>
        /// <param name="value">The <see cref="Decimal"/> value to convert.</param>
        /// <param name="decimalPlaces">The number of decimal places to use.</param>
        /// <returns>A <see cref="String"/> containing the value converted to its string representation.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="decimalPlaces"/> is less than zero.
        /// </exception>
        public string FormatValue(decimal value, int decimalPlaces)
        {
            return this.FormatValue(value, decimalPlaces, true);
        }

        /// <summary>
        /// Converts the specified <see cref="Decimal"/> value to the equivalent string representation,
        /// using the specified number of decimal places, optionally excluding the currency symbol.
        /// </summary>
        /// <param name="value">The <see cref="Decimal"/> value to convert.</param>
        /// <param name="decimalPlaces">The number of decimal places to use.</param>
        /// <param name="includeCurrencySymbol"><b>true</b> to include the currency symbol, <b>false</b> to exclude the currency symbol.</param>
        /// <returns>A <see cref="String"/> containing the value converted to its string representation.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="decimalPlaces"/> is less than zero.
        /// </exception>
        public string FormatValue(decimal value, int decimalPlaces, bool includeCurrencySymbol)
        {
            // Negative places are rejected before the power calculation. A zero value gives "c0"
            // or "n0" with no decimal part.
            if (decimalPlaces < 0)
            {
                throw new ArgumentOutOfRangeException("decimalPlaces");
            }

            // Amounts are truncated toward zero, not rounded, before formatting. With 2 places,
            // 1.239 becomes 1.23 and -1.239 becomes -1.23, so "c" and "n" never round the value
            // up. The divisor comes from a double power cast to decimal.
            decimal divisor = (decimal)Math.Pow(10.0, decimalPlaces);
            value = Decimal.Truncate(value * divisor) / divisor;

            if (includeCurrencySymbol)
            {
                // The format is built as "c" plus the places, for example "c2", and is always
                // applied with this currency's NumberFormatInfo.
                return String.Format(this._numberFormat, "{0:c" + Convert.ToString(decimalPlaces) + "}", value);
            }
            else
            {
                return String.Format(this._numberFormat, "{0:n" + Convert.ToString(decimalPlaces) + "}", value);
            }
        }

        /// <summary>
        /// Returns a regular expression for the current <see cref="Currency"/> using the <see cref="Currency"/>'s default number of digits.
        /// </summary>
        /// <returns>A <see cref="System.String"/> containng a regular expression for the specified <see cref="Currency"/>.</returns>
        public string GetRegexInputMask()
        {
            return this.GetRegexInputMask(this._numberFormat.CurrencyDecimalDigits, true);
        }

        /// <summary>
        /// Returns a regular expression for the current <see cref="Currency"/> using the supplied number of digits allowed after the decimal point.
        /// </summary>
        /// <param name="decimalPlaces">The number of decimal places allowed after the decimal point.</param>
        /// <returns>A <see cref="System.String"/> containng a regular expression for the specified <see cref="Currency"/>.</returns>
        public string GetRegexInputMask(int decimalPlaces)
        {
            return this.GetRegexInputMask(decimalPlaces, true);
        }

        /// <summary>
        /// Returns a regular expression for the current <see cref="Currency"/> using the supplied number of digits allowed after the decimal point.
        /// </summary>
        /// <param name="decimalPlaces">The number of decimal places allowed after the decimal point.</param>
        /// <param name="allowNegatives"><b>true</b> to allow a negative number, <b>false</b> to disallow a negative number.</param>
        /// <returns>A <see cref="System.String"/> containng a regular expression for the specified <see cref="Currency"/>.</returns>
        public string GetRegexInputMask(int decimalPlaces, bool allowNegatives)
        {
            // The integer part allows 0 to 14 digits, followed by an optional separator and up to
            // decimalPlaces digits. The pattern has no anchors and also matches an empty string.
            // With "." and 2 places it reads (\d{0,14})(\.\d{0,2})?. No group separator is
            // accepted.
            string regex = "(\\d{0,14})(" + Regex.Escape(this._numberFormat.CurrencyDecimalSeparator) + "\\d{0," + Convert.ToString(decimalPlaces) + "})?";

            if (allowNegatives)
            {
                if (this._useParenthesisForNegatives)
                {
                    // Parenthesis currencies accept either a plain amount or the whole amount
                    // wrapped in "(" and ")".
                    regex = "(" + regex + ")|(" + Regex.Escape("(") + regex + Regex.Escape(")") + ")";
                }
                else
                {
                    // Other currencies accept the negative sign either before or after the amount.
                    // Because the sign may be text such as "CR", it is escaped like any other
                    // literal.
                    regex = "(" + regex + ")|(" + Regex.Escape(this._numberFormat.NegativeSign) + regex + ")|(" + regex + Regex.Escape(this._numberFormat.NegativeSign) + ")";
                }
            }

            return regex;
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents this <see cref="Currency"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents this <see cref="Currency"/>.</returns>
        public override string ToString()
        {
            return this._description;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Currency"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare.</param>
        /// <returns><b>true</b> if the specified <see cref="Object"/> is equal to the current <see cref="Currency"/>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is Currency)
            {
                Currency tempCurrency = obj as Currency;
                // The ID comparison is ordinal and case-sensitive. Two currencies from different
                // sessions with the same ID compare equal.
                return tempCurrency._id.Equals(this._id);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A <see cref="Int32"/> containing a hash code for the current <see cref="Currency"/>.</returns>
        public override int GetHashCode()
        {
            return this._id.GetHashCode();
        }

        object System.IFormatProvider.GetFormat(Type formatType)
        {
            // Lets a Currency be passed directly to String.Format as the provider.
            return this._numberFormat.GetFormat(formatType);
        }
    }

    /// <summary>
    /// Represents currency information provider to be used for formatting a currency.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class CurrencyInfo : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Formatter that resolves a currency per call from the owning session.
        /// </summary>
        private GPSession _session;

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyInfo"/> class.
        /// </summary>
        /// <param name="session">The session that created the currency info provider.</param>
        internal CurrencyInfo(GPSession session)
        {
            this._session = session;
        }

        /// <summary>
        /// Gets the session that created the current instance.
        /// </summary>
        /// <value>An instance of the <see cref="GPSession"/> class.</value>
        public GPSession Session
        {
            get { return this._session; }
        }

        object System.IFormatProvider.GetFormat(Type formatType)
        {
            // Returning itself for ICustomFormatter routes every argument through Format below.
            // Other types get null, so the default formatting applies.
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            return null;
        }

        string System.ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
        {
            // A null argument formats as an empty string.
            if (arg == null)
            {
                return "";
            }
            // Non-decimal arguments, or calls made through another provider, fall back to the
            // argument's own formatting.
            if (!(formatProvider is CurrencyInfo) || !(arg is decimal))
            {
                if (arg is IFormattable)
                {
                    return ((IFormattable)arg).ToString(format, formatProvider);
                }
                else
                {
                    return arg.ToString();
                }
            }

            GPSession session = ((CurrencyInfo)formatProvider).Session;
            string result;
            try
            {
                // The format is "currencyId;places", for example "{0:USD;4}". An empty or missing
                // ID uses the current company's functional currency, and empty or missing places
                // use that currency's digit count. The symbol is always included.
                string[] param = (format == null ? new string[0] : format.Split(';'));
                Currency currency;
                if (param.Length == 0 || param[0].Trim().Length == 0)
                {
                    currency = session.CurrentCompany.FunctionalCurrency;
                }
                else
                {
                    // The lookup goes through the session's collection, and an unknown ID fails
                    // there.
                    currency = session.Currencies[param[0].Trim()];
                }

                int decimalPlaces;
                if (param.Length < 2 || param[1].Trim().Length == 0)
                {
                    decimalPlaces = currency.NumberFormat.CurrencyDecimalDigits;
                }
                else
                {
                    decimalPlaces = Int32.Parse(param[1].Trim());
                }

                result = currency.FormatValue((decimal)arg, decimalPlaces);
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown ID or unparsable places, is rethrown as an
                // ArgumentException on "format" with the original exception inside.
                throw new ArgumentException("Invalid format string specified.", "format", ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Enables functionality similar to <see cref="System.Enum"/> but with additional properties on the enumeration members.
    /// </summary>
    /// <threadsafety static="true"/>
    public static class ExtEnum
    {
        /// <summary>
        /// Retrieves a list of the names of all the members of the given extended enum type.
        /// </summary>
        /// <typeparam name="EnumType">The extended enum type to retrieve members of -- inferred if possible.</typeparam>
        /// <returns>
        /// An array of names for all the members of the extended enum type. If there are no members, this array is empty.
        /// </returns>
        static public string[] GetNames<EnumType>()
        {
            // Members are the public static properties whose type is the enum type itself. Other
            // static properties are skipped.
            List<String> names;
            PropertyInfo[] memberAccessors;
            
            // Reflect on the members we need to enumerate.
            memberAccessors = typeof(EnumType).GetProperties(BindingFlags.Static | BindingFlags.Public);
 
            int memberIndex;
                
            // Iterate over the member accessors to build the array of member names
            names = new List<String>();
            for (memberIndex = 0; memberIndex < memberAccessors.Length; memberIndex++)
            {
                if (memberAccessors[memberIndex].PropertyType == typeof(EnumType))
                {
                    names.Add(memberAccessors[memberIndex].Name);
                }
            }
            return names.ToArray();
        }
        /// <summary>
        /// Sees if the given value is a defined member of the given extended enumeration.
        /// </summary>
        /// <typeparam name="EnumType">The extended enum type to look at -- inferred if possible.</typeparam>
        /// <param name="value">The underlying value to check -- it must be of the type specified by IExtEnum.UnderlyingType.</param>
        /// <returns>True if the underlying value of an enumeration member is equal to <b>value</b>, or if the member name is equal to <b>value</b>. False in any other case.</returns>
        static public bool IsDefined<EnumType>(object value)
        {
            // A value is checked first as an underlying value and then by its ToString() as a
            // name. Null is never defined.
            if (value == null) return false;
            try
            {
                ExtEnum.ToEnum<EnumType>(value);
                return true;
            }
            catch
            {
                try
                {
                    ExtEnum.Parse<EnumType>(value.ToString());
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Retrieves a list of the values of all the members of the given extended enum type.
        /// </summary>
        /// <typeparam name="EnumType">The extended enum type to retrieve members of -- inferred if possible.</typeparam>
        /// <returns>An array containing all the enumeration members.</returns>
        static public EnumType[] GetValues<EnumType>()
        {
            List<EnumType> enumMembers = new List<EnumType>();
            
            // Reflect on the members we need to enumerate.
            PropertyInfo[] memberAccessors;
            memberAccessors = typeof(EnumType).GetProperties(BindingFlags.Static | BindingFlags.Public);
 
            int memberIndex;
            
            // Iterate over the member accessors to build an array of all the members
            for (memberIndex = 0; memberIndex < memberAccessors.Length; memberIndex++)
            {
                if (memberAccessors[memberIndex].PropertyType == typeof(EnumType))
                {
                    enumMembers.Add((EnumType)memberAccessors[memberIndex].GetValue(null, null));
                }
            }
            return enumMembers.ToArray();
        }

        /// <summary>
        /// Retrieves the underlying type of the given extended enum type.
        /// </summary>
        /// <typeparam name="EnumType">The extended enum type to retrieve the underlying type of -- inferred if possible.</typeparam>
        /// <returns />
        static public Type GetUnderlyingType<EnumType>()
        {
            EnumType[] values = ExtEnum.GetValues<EnumType>();
            // The type is read from the first member. A type with no members fails on the index.
            return ((object)values[0] as IExtEnum).ValueType;
        }

        /// <summary>
        /// Converts a string representation to the enum instance it represents.
        /// </summary>
        /// <typeparam name="EnumType">The extended enum type to parse the value of -- inferred if possible.</typeparam>
        /// <param name="value">The value to parse. Case-sensitive.</param>
        /// <returns>The enum member represented by the given string.</returns>
        /// <exception cref="ArgumentException">
        /// The given string did not represent any valid member of the enum.
        /// </exception>
        static public EnumType Parse<EnumType>(string value)
        {
            return Parse<EnumType>(value, false);
        }

        /// <summary>
        /// Converts a string representation to the enum instance it represents.
        /// </summary>
        /// <typeparam name="EnumType">The extended enum type to parse the value of - inferred if possible.</typeparam>
        /// <param name="value">The value to parse.</param>
        /// <param name="ignoreCase">If true, case is ignored, if false it is case-sensitive.</param>
        /// <returns>The enum member represented by the given string.</returns>
        /// <exception cref="ArgumentException">
        /// The given string did not represent any valid member of the enum.
        /// </exception>
        static public EnumType Parse<EnumType>(string value, bool ignoreCase)
        {
            // First look for a member whose name matches the string; failing that,
            // look for a member that compares equal to the string.
            if (value == null)
            {
                // Case-insensitive parsing lowercases both sides with the invariant culture.
                throw new ArgumentNullException("value");
            }

            // Set the case sensitivity
            if (ignoreCase) value = value.ToLowerInvariant();

            // Reflect on the members we need to parse
            PropertyInfo[] memberAccessors;
            memberAccessors = typeof(EnumType).GetProperties(BindingFlags.Static | BindingFlags.Public);
 
            int memberIndex;
            String name;
            EnumType enumMember;
            // Names are matched first, so a name always wins over a member whose value equals the
            // same text.
            for (memberIndex = 0; memberIndex < memberAccessors.Length; memberIndex++)
            {
                if (memberAccessors[memberIndex].PropertyType == typeof(EnumType))
                {
                    name = memberAccessors[memberIndex].Name;
                    if (ignoreCase) name = name.ToLowerInvariant();
                    if (value.Equals(name))
                    {
                        return (EnumType)memberAccessors[memberIndex].GetValue(null, null);
                    }                    
                }
            }
            for (memberIndex = 0; memberIndex < memberAccessors.Length; memberIndex++)
            {
                if(memberAccessors[memberIndex].PropertyType == typeof(EnumType))
                {
                    enumMember = (EnumType)memberAccessors[memberIndex].GetValue(null, null);
                    // The second pass compares each member to the string through the member's
                    // IComparable implementation.
                    if (((object)enumMember as IComparable).CompareTo(value) == 0)
                    {
                         return enumMember;
                    }
                }
            }
            throw new ArgumentException("Value not part of enumeration.", "value");
     
        }

        /// <summary>
        /// Converts a string representation of the description of a member of an extended enumeration type to the member it represents.
        /// </summary>
        /// <typeparam name="EnumType">The type of enumeration to obtain the member of -- inferred if possible.</typeparam>
        /// <param name="description">The string description to parse.</param>
        /// <returns>The enumeration member with the given description.</returns>
        /// <exception cref="ArgumentException">
        /// The given string did not represent the description of any valid member of the enum.
        /// </exception>
        static public EnumType ParseDescription<EnumType>(string description)
        {
            return ParseDescription<EnumType>(description, false);
        }


        /// <summary>
        /// Converts a string representation of the description of a member of an extended enumeration type to the member it represents.
        /// </summary>
        /// <typeparam name="EnumType">The type of enumeration to obtain the member of - inferred if possible.</typeparam>
        /// <param name="description">The string description to parse.</param>
        /// <param name="ignoreCase">If true, case is ignored, if false, parsing is case-sensitive.</param>
        /// <returns>The enumeration member with the given description.</returns>
        /// <exception cref="ArgumentException">
        /// The given string did not represent the description of any valid member of the enum.
        /// </exception>        
        static public EnumType ParseDescription<EnumType>(string description, bool ignoreCase)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // Set the case sensitivity
            if (ignoreCase) description = description.ToLowerInvariant();

            // Reflect on the members of the being-made enumeration, by loading the accessors
            PropertyInfo[] memberAccessors;
            memberAccessors = typeof(EnumType).GetProperties(BindingFlags.Static | BindingFlags.Public);
 
            // Set up to hold the member being considered at each iteration, and its string description
            int memberIndex;
            EnumType extEnum;
            String enumDescription;
            
            // Iterate over the members being considered
            for (memberIndex = 0; memberIndex < memberAccessors.Length; memberIndex++)
            {
                if (memberAccessors[memberIndex].PropertyType == typeof(EnumType))
                {
                    extEnum = (EnumType)memberAccessors[memberIndex].GetValue(null, null);
                    // The description is taken from ToString(), not from IExtEnum.Description.
                    enumDescription = extEnum.ToString();

                    // Drop case if necessary
                    if (ignoreCase) enumDescription = enumDescription.ToLowerInvariant();

                    // If the description matches the value passed in, we have a winner -- return it
                    if (Comparer.DefaultInvariant.Compare(description, enumDescription) == 0)
                    {
                        return extEnum;
                    }
                }
            }

            // If we've gotten, this far, we fell through the loop, and the description wasn't found.
            throw new ArgumentException("Value not part of enumeration.", "description");
        }

        /// <summary>
        /// Casts the given value to the member of EnumType that shares the same underlying type.
        /// </summary>
        /// <typeparam name="EnumType">The type of extended enum to cast to -- inferred if possible.</typeparam>
        /// <param name="value">A value to cast to the extended enum - MUST implement IComparable.</param>
        /// <returns>The instance</returns>
        /// <exception cref="ArgumentException">
        /// No member of the enumeration matched the given value.
        /// </exception>
        static public EnumType ToEnum<EnumType>(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // Get the member accessors
            PropertyInfo[] memberAccessors;
            memberAccessors = typeof(EnumType).GetProperties(BindingFlags.Static | BindingFlags.Public);
 
            // Set up to hold each member
            int memberIndex;
            EnumType extEnum;
            
            // Iterate over each member
            for (memberIndex = 0; memberIndex < memberAccessors.Length; memberIndex++)
            {
                // Members are tried in reflection order, and the first whose CompareTo returns 0
                // is returned.
                if (memberAccessors[memberIndex].PropertyType == typeof(EnumType))
                {
                    extEnum = (EnumType)memberAccessors[memberIndex].GetValue(null, null);
                    if (((object)extEnum as IComparable).CompareTo(value) == 0)
                    {
                        return extEnum;
                    }
                }
            }
            throw new ArgumentException("Value not part of enumeration.", "value");
        }
    }

    /// <summary>
    /// A type that extends the enumeration instances with a Name and Description value.
    /// </summary>
    public interface IExtEnum
    {
        /// <summary>
        /// The name of the current instance.
        /// </summary>
        string Name { get;}

        /// <summary>
        /// The description of the current instance.
        /// </summary>
        string Description { get;}

        /// <summary>
        /// The underlying value of the current instance.
        /// </summary>
        object Value { get;}

        /// <summary>
        /// The type of the underlying value of the current instance.
        /// </summary>
        Type ValueType { get;}
    }

    /// <summary>
    /// The base class for Dynamics GP sessions.
    /// </summary>
    public abstract class GPSession : IDisposable
    {
        #region Private data
        /// <summary>
        /// Shared helpers are built once per session and all hold a reference back to it.
        /// </summary>
        private CurrencyInfo _currencyInfo;
        private CompanyCollection _companies;
        private SystemErrorMessageCollection _systemErrorMessages;
        private CurrencyCollection _currencies;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GPSession"/> class.
        /// </summary>
        protected GPSession()
        {
            // The helpers receive the session before a subclass constructor has run, so they must
            // not read abstract members while being constructed.
            this._currencyInfo = new CurrencyInfo(this);
            this._companies = new CompanyCollection(this);
            this._systemErrorMessages = new SystemErrorMessageCollection(this);
            this._currencies = new CurrencyCollection(this);
        }
        #endregion

        #region Public events
        /// <summary>
        /// Occurs when the <see cref="GPSession.CurrentUser"/> property changes.
        /// </summary>
        public event EventHandler CurrentUserChanged;

        /// <summary>
        /// Occurs when the <see cref="GPSession.CurrentCompany"/> property changes.
        /// </summary>
        public event EventHandler CurrentCompanyChanged;

        /// <summary>
        /// Occurs when the <see cref="GPSession.CurrentUserDate"/> property changes.
        /// </summary>
        public event EventHandler CurrentUserDateChanged;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the version of Microsoft Dynamics GP to which this instance will connect.
        /// </summary>
        abstract public Version Version { get; }

        /// <summary>
        /// Gets a <see cref="string"/>: containing the version of Microsoft Dynamics GP to which this instance will connect.
        /// </summary>
        abstract public string VersionString { get; }

        /// <summary>
        /// Gets the name of the Dynamics GP system database against which this session is being run.
        /// </summary>
        abstract public string SystemDbName { get; }

        /// <summary>
        /// Gets the user in the context of whom GP will be operating.
        /// </summary>
        /// <value>A <see cref="User"/> instance descriping the user GP is using.</value>
        public User CurrentUser
        {
            get
            {
                // A new User is built on every read, so the cached language ID lasts only as long
                // as that instance.
                return new User(this, this.CurrentUserId);
            }
        }

        /// <summary>
        /// Gets the company in which GP is operating.
        /// </summary>
        /// <value>A <see cref="Company"/> instance descriping the company GP is using.</value>
        public Company CurrentCompany
        {
            get
            {
                // The company is looked up by the current ID on every read, so it follows company
                // switches.
                return this._companies[this.CurrentCompanyId];
            }
        }

        /// <summary>
        /// Gets the date to be used for posting transactions in GP.
        /// </summary>
        /// <value>A <see cref="DateTime"/> instance describing the user date GP is using.</value>
        abstract public DateTime CurrentUserDate { get; }
        
        /// <summary>
        /// Gets the company IDs configured in GP.
        /// </summary>
        /// <remarks>
        /// This collection should be considered readonly.
        /// </remarks>
        public CompanyCollection Companies
        {
            get { return this._companies; }
        }

        /// <summary>
        /// Gets the <see cref="SystemErrorMessage"/> objects in the collection.
        /// </summary>
        /// <remarks>
        /// This collection should be considered readonly.
        /// </remarks>
        public SystemErrorMessageCollection SystemErrorMessages
        {
            get { return this._systemErrorMessages; }
        }

        /// <summary>
        /// Gets a <see cref="CurrencyCollection"/> object for the currencies defined in the environment.
        /// </summary>
        /// <remarks>
        /// This collection should be considered readonly.
        /// </remarks>
        public CurrencyCollection Currencies
        {
            get { return this._currencies; }
        }

        /// <summary>
        /// Gets a <see cref="CurrencyInfo"/> object for currency formatting.
        /// </summary>
        public CurrencyInfo CurrencyInfo
        {
            get { return this._currencyInfo; }
        }

        /// <summary>
        /// Gets a value indicating whether inventory is registered in the environment.
        /// </summary>
        /// <value>
        /// <b>True</b> if inventory is registered in Dynamics GP, otherwise, <b>false</b>.
        /// </value>
        /// <remarks>
        /// If inventory is not registered in Dynamics GP, its related data tables will not exist. When false, <see cref="GPSession.Companies"/>
        /// will always reflect the <see cref="GPSession.CurrentCompany"/> even if others exist in the environment as well.
        /// </remarks>
        abstract public bool IsInventoryRegistered { get;}
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets the current company ID.
        /// </summary>
        abstract protected short CurrentCompanyId { get;}

        /// <summary>
        /// Gets the current user ID.
        /// </summary>
        abstract protected string CurrentUserId { get;}
        #endregion

        #region Public and Protected methods
        /// <summary>
        /// Creates a new <see cref="IDbDataAdapter"/> object for the Dynamics GP database being accessed.
        /// </summary>
        /// <param name="selectCommand">An <see cref="IDbCommand"/> used to execute a SELECT command.</param>
        /// <returns>An <see cref="IDbDataAdapter"/> implementation, based on the data store being accessed.</returns>
        /// <remarks>
        /// The caller must dispose the returned <see cref="IDbDataAdapter"/> implementation and the <paramref name="selectCommand"/> to ensure that the database connection is closed.
        /// </remarks>
        abstract public IDbDataAdapter CreateAdapter(IDbCommand selectCommand);

        /// <summary>
        /// Creates a new <see cref="IDbConnection"/> object for the database being accessed.
        /// </summary>
        /// <returns>An <see cref="IDbConnection"/> implementation, based on the data store being accessed.</returns>
        public IDbConnection CreateConnection()
        {
            // Connects to the system database named by SystemDbName.
            return this.CreateConnection(this.SystemDbName);
        }

        /// <summary>
        /// Returns a connection to the named database. The caller owns and disposes it.
        /// </summary>
        abstract protected internal IDbConnection CreateConnection(string databaseName);

        /// <summary>
        /// Releases all resource used by the <see cref="GPSession"/>.
        /// </summary>
        virtual public void Dispose()
        {
            // Dropping subscribers keeps handlers from holding the session, or being held by it,
            // after disposal.
            this.CurrentUserChanged = null;
            this.CurrentCompanyChanged = null;
            this.CurrentUserDateChanged = null;
        }
        #endregion

        #region Protected event methods
        /// <summary>
        /// Raises the <see cref="GPSession.CurrentUserChanged"/> event.
        /// </summary>
        virtual protected void OnCurrentUserChanged()
        {
            // Handlers receive the session as sender and empty EventArgs.
            if (this.CurrentUserChanged != null)
            {
                this.CurrentUserChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the <see cref="GPSession.CurrentCompanyChanged"/> event.
        /// </summary>
        virtual protected void OnCurrentCompanyChanged()
        {
            if (this.CurrentCompanyChanged != null)
            {
                this.CurrentCompanyChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the <see cref="GPSession.CurrentUserDateChanged"/> event.
        /// </summary>
        virtual protected void OnCurrentUserDateChanged()
        {
            if (this.CurrentUserDateChanged != null)
            {
                this.CurrentUserDateChanged(this, new EventArgs());
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a user defined in Dynamics GP.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class User
    {
        private GPSession _session;
        private string _id;
        /// <summary>
        /// -1 marks the language ID as not loaded yet.
        /// </summary>
        private short _languageId = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="session">The session that created the user.</param>
        /// <param name="userId">The ID of the user.</param>
        internal User(GPSession session, string userId)
        {
            this._session = session;
            this._id = userId;
        }

        /// <summary>
        /// Gets the ID of the user.
        /// </summary>
        /// <value>A <see cref="string"/> containing the ID of the user.</value>
        /// <remarks>
        /// The ID is the set of up to 15 characters that is used to uniquely identify a user.
        /// </remarks>
        public string Id
        {
            get { return this._id; }
        }

        /// <summary>
        /// Gets the language ID of the user.
        /// </summary>
        /// <value>A <see cref="short"/> containing the language ID of the user.</value>
        public short LanguageId
        {
            get
            {
                // The query runs at most once per instance. A missing row or a non-short result
                // caches 0.
                if (this._languageId == -1)
                {
                    using (IDbConnection conn = this._session.CreateConnection())
                    {
                        using (IDbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT [USERLANG] FROM [dbo].[SY01400] WHERE [USERID] = @UserIdParam";

                            IDbDataParameter param = cmd.CreateParameter();
                            param.ParameterName = "@UserIdParam";
                            param.DbType = DbType.String;
                            param.Value = this._id;
                            cmd.Parameters.Add(param);

                            object result = cmd.ExecuteScalar();

                            if (result is short)
                            {
                                this._languageId = (short)result;
                            }
                            else
                            {
                                this._languageId = 0;
                            }
                        }
                    }
                }
                return this._languageId;
            }
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents this <see cref="User"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents this <see cref="User"/>.</returns>
        public override string ToString()
        {
            return this._id;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="User"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare.</param>
        /// <returns><b>true</b> if the specified <see cref="Object"/> is equal to the current <see cref="User"/>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is User)
            {
                User tempUser = obj as User;
                // IDs compare ordinally and case-sensitively, so IDs differing only in case are
                // different users.
                return tempUser._id.Equals(this._id);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A <see cref="Int32"/> containing a hash code for the current <see cref="User"/>.</returns>
        public override int GetHashCode()
        {
            return this._id.GetHashCode();
        }
    }

    /// <summary>
    /// Values match the DECSYMBL codes read by Currency.
    /// </summary>
    internal enum DecimalSymbol : short
    {
        Space = 1,
        Period = 2,
        Comma = 3,
        Dollar = 4
    }

    /// <summary>
    /// Values match the NEGSYMBL codes. Parenthesis has no case of its own and falls to the default
    /// branch.
    /// </summary>
    internal enum NegativeSymbol : short
    {
        Hyphen = 1,
        Parenthesis = 2,
        MixedCr = 3,
        UpperCr = 4,
        LowerCr = 5
    }

    /// <summary>
    /// Values match the CNYSYMAR_n codes.
    /// </summary>
    internal enum StandardCurrencySymbol : short
    {
        Dollar = 1,
        UKPound = 2,
        Yen = 3,
        Euro = 4
    }

    /// <summary>
    /// Used for CYSYMPLC, NGSMAMPC and NEGSMPLC. Any value other than 0 is treated as After.
    /// </summary>
    internal enum SymbolPlacement : short
    {
        Before = 0,
        After = 1
    }

    /// <summary>
    /// Values match the THOUSSYM codes.
    /// </summary>
    internal enum ThousandsSymbol : short
    {
        Space = 1,
        Period = 2,
        Comma = 3,
        Apostrophe = 4
    }
}
