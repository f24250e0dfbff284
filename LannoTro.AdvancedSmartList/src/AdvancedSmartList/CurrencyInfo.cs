/*
 * Lets String.Format format decimals in a chosen currency: GetFormat returns the instance itself
 * as the ICustomFormatter, and Format reads a format string of the form ID;places. A blank or
 * absent ID falls back to the functional currency, and a blank or absent count falls back to that
 * currency's own digits, so a format of ;3 gives the functional currency with three places.
 */
using System;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// Represents data in multiple currencies.
	/// </summary>
	public class CurrencyInfo : IFormatProvider, ICustomFormatter
	{
		#region Internals

		internal CurrencyInfo(GPSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException();
			}
			_session = session;
		}

		#endregion

		#region Fields

		GPSession _session;

		#endregion

		#region Properties

		public GPSession Session
		{
			get
			{
				return _session;
			}
		}

		#endregion

		#region Methods

		object IFormatProvider.GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
			{
				return this;
			}
			return null;
		}

		string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null)
			{
				return "";
			}
			else if ((formatProvider is CurrencyInfo) && (arg is decimal))
			{
				GPSession session = ((CurrencyInfo)formatProvider).Session;
				string value;
				try
				{
					string[] args;
					if (format == null)
					{
						args = new string[0];
					}
					else
					{
						args = format.Split(';');
					}
					Currency currency;
					if (args.Length == 0 || args[0].Trim().Length == 0)
					{
						currency = _session.FunctionalCurrency;
					}
					else
					{
						currency = session.Currencies[args[0].Trim()];
					}
					int decimalPlaces;
					if (args.Length < 2 || args[1].Trim().Length == 0)
					{
						decimalPlaces = currency.NumberFormat.CurrencyDecimalDigits;
					}
					else
					{
						decimalPlaces = int.Parse(args[1].Trim());
					}
					value = currency.FormatValue((decimal)arg, decimalPlaces);
				}
				catch (Exception ex)
				{
					// Any failure, such as an unknown ID or a non-numeric count, surfaces as an
					// ArgumentException for the format parameter, with the cause kept as the inner
					// exception.
					throw new ArgumentException("Invalid format string specified.", "format", ex);
				}
				return value;
			}
			else
			{
				// Non-decimal arguments use their own formatting with the same format and
				// provider.
				if (arg is IFormattable)
				{
					return ((IFormattable)arg).ToString(format, formatProvider);
				}
				else
				{
					return arg.ToString();
				}
			}
		}

		#endregion
	}
}
