/*
 * Looks up one currency record by ID or by index and turns it into a Currency. Both indexers call
 * LoadCurrency, which builds a script that ranges and reads the setup table and runs it in the
 * session's host application. The script returns 17 values in a fixed order into an
 * ArrayDataHandler, and those values feed the Currency constructor by position. Nothing is cached,
 * so every indexer read runs a new script.
 */
using System;
using System.Data;

using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// CurrencyCollection
	/// </summary>
	public class CurrencyCollection
	{
		#region Internal

		/// <summary>
		/// A null session is rejected here because every lookup goes through
		/// _session.HostApplication.
		/// </summary>
		internal CurrencyCollection(GPSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException();
			}

			_session = session;
		}

		#endregion

		#region Private

		private enum CriteriaType
		{
			Id = 0,
			Index
		}

		#endregion

		#region Fields

		private GPSession _session;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="Currency"/> with the specified index.
		/// </summary>
		public Currency this[short currencyIndex]
		{
			get
			{
				return LoadCurrency(currencyIndex, CriteriaType.Index);
			}
		}

		/// <summary>
		/// Gets the <see cref="Currency"/> with the specified name.
		/// </summary>
		public Currency this[string currencyId]
		{
			get
			{
				return LoadCurrency(currencyId, CriteriaType.Id);
			}
		}

		#endregion

		#region Methods

		private static string ToDexStringContent(string value)
		{
			if (value == null)
			{
				return "";
			}
			// Ends the literal at each double quote and splices in char(34), so A"B becomes A" +
			// char(34) + "B inside the surrounding quotes, and the criteria text stays one string
			// expression.
			return value.Replace("\"", "\" + char(34) + \"");
		}

		private Currency LoadCurrency(object criteria, CriteriaType criteriaType)
		{
			string criteriaStr;
			string keyStr;
			// An ID is matched as a quoted string with the first key, and an index as a bare
			// number with the third key. The same criteria line is written before both range start
			// and range end, so the range covers just that value.
			if (criteriaType == CriteriaType.Id)
			{
				criteriaStr = "'Currency ID' of table MC_Currency_SETP = \"" + ToDexStringContent((string)criteria) + "\";\r\n";
				keyStr = "MC_Currency_SETP_Key1";
			}
			else
			{
				criteriaStr = "'Currency Index' of table MC_Currency_SETP = " + Convert.ToString(criteria) + ";\r\n";
				keyStr = "MC_Currency_SETP_Key3";
			}
			// The size must equal the number of return statements added below, since each value is
			// read back by its position.
			ArrayDataHandler handler = new ArrayDataHandler(17);
			using (DexScript script = _session.HostApplication.CreateScript(handler))
			{																
				// If get first finds nothing, the table buffer is cleared, so the returned ID
				// comes back blank instead of holding a stale record.
				script.Append(
					"range clear table MC_Currency_SETP;\r\n" +
					"clear table MC_Currency_SETP;\r\n" +
					criteriaStr +
					"range start table MC_Currency_SETP by " + keyStr + ";\r\n" +
					"fill table MC_Currency_SETP;\r\n" +
					criteriaStr + 
					"range end table MC_Currency_SETP by " + keyStr + ";\r\n" +
					"get first table MC_Currency_SETP by " + keyStr + ";\r\n" +
					"if err() <> OKAY then\r\n" +
					"  clear table MC_Currency_SETP;\r\n" +
					"end if;\r\n"
				);
				// The order of these calls fixes the handler positions used in the constructor
				// call below; script array elements 1 to 3 map to positions 4 to 6.
				script.AddStringReturnStatement("'Currency ID' of table MC_Currency_SETP"); //0 - currencyId
				script.AddIntegerReturnStatement("'Currency Index' of table MC_Currency_SETP"); //1 - currencyIndex
				script.AddStringReturnStatement("'Currency Description' of table MC_Currency_SETP"); //2 - description
				script.AddStringReturnStatement("'Currency Symbol' of table MC_Currency_SETP"); //3 - currencySymbol
				script.AddIntegerReturnStatement("'Currency Symbol Array'[1] of table MC_Currency_SETP"); //4 - currencySymbolArray[0]
				script.AddIntegerReturnStatement("'Currency Symbol Array'[2] of table MC_Currency_SETP"); //5 - currencySymbolArray[1]
				script.AddIntegerReturnStatement("'Currency Symbol Array'[3] of table MC_Currency_SETP"); //6 - currencySymbolArray[2]
				script.AddIntegerReturnStatement("'Currency Symbol Placement' of table MC_Currency_SETP"); //7 - currencySymbolPlacement
				script.AddBooleanReturnStatement("'Include Space' of table MC_Currency_SETP"); //8 - includeSpace
				script.AddIntegerReturnStatement("'Negative Symbol' of table MC_Currency_SETP"); //9 - negativeSymbol
				script.AddIntegerReturnStatement("'Negative Symbol Amount Placement' of table MC_Currency_SETP"); //10 - negativeSymbolAmountPlacement
				script.AddIntegerReturnStatement("'Negative Symbol Placement' of table MC_Currency_SETP"); //11 - negativeSymbolCurrencyPlacement
				script.AddIntegerReturnStatement("'Decimal Symbol' of table MC_Currency_SETP"); //12 - decimalSymbol
				script.AddIntegerReturnStatement("'Decimal Places Currency' of table MC_Currency_SETP"); //13 - decimalPlacesCurrency
				script.AddIntegerReturnStatement("'Thousands Symbol' of table MC_Currency_SETP"); //14 - thousandsSymbol
				script.AddStringReturnStatement("'ISO Currency Code' of table MC_Currency_SETP"); //15 - isoCurrencyCode
				script.AddIntegerReturnStatement("'Currency Language ID' of table MC_Currency_SETP"); //16 - languageId
				script.Execute(_session.HostApplication.MainProduct);
			}
			// A blank ID means no record matched, and the lookup throws an ArithmeticException
			// that names the criteria.
			if (handler.GetString(0).Trim().Length == 0)
			{
				throw new ArithmeticException("Currency \"" + criteria.ToString() + "\" does not exist.");
			}
			return new Currency(_session,
				handler.GetString(0),
				handler.GetInt16(1),
				handler.GetString(2),
				handler.GetString(3),
				new short[] { handler.GetInt16(4), handler.GetInt16(5), handler.GetInt16(6) },
				handler.GetInt16(7),
				handler.GetBoolean(8),
				handler.GetInt16(9),
				handler.GetInt16(10),
				handler.GetInt16(11),
				handler.GetInt16(12),
				handler.GetInt16(13),
				handler.GetInt16(14),
				handler.GetString(15),
				handler.GetInt16(16));
		}

		#endregion
	}
}
