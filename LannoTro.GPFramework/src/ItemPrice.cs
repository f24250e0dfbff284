/*
 * Gives one item's list prices per currency, read lazily from table IV00105. The collection's
 * indexer first checks a Hashtable cache keyed by currency id. On a miss it queries by item number
 * and currency, builds an ItemPrice and stores it, so a price once found is not queried again.
 * ItemPrice resolves its Currency through the session's currency list.
 */
using System;
using System.Data;
using System.Collections;

namespace LannoTro.GPFramework
{
	public class ItemPriceCollection
	{
		#region Private Variables
		
		Item _item;
		Hashtable _pricesByCurrencyId = new Hashtable();

		#endregion

		#region Constructor

		internal ItemPriceCollection(Item item)
		{
			_item = item;
		}
		#endregion

		#region Public Properties
		
		public ItemPrice this[string currencyId]
		{
			get
			{
				//If item price exists in hashtable (cache), return it..
				ItemPrice itemPrice = (ItemPrice)_pricesByCurrencyId[currencyId];
				if (itemPrice != null)
				{ return itemPrice; }

				//..otherwise, get it from database
				using (IDbConnection conn = _item.Company.CreateConnection()) 
				{
					using (IDbCommand command = conn.CreateCommand())
					{
						command.CommandText = "SELECT * FROM [dbo].[IV00105] WHERE [ITEMNMBR] = @ItemId AND [CURNCYID] = @CurrencyId";

						IDbDataParameter p0 = command.CreateParameter();
						p0.ParameterName = "@ItemId";
						p0.DbType = DbType.String;
						p0.Size = 30;
						p0.Value = _item.Number;
						command.Parameters.Add(p0);

						IDbDataParameter p1 = command.CreateParameter();
						p1.ParameterName = "@CurrencyId";
						p1.DbType = DbType.String;
						p1.Size = 15;
						p1.Value = currencyId;
						command.Parameters.Add(p1);

						using (IDataReader reader = command.ExecuteReader())
						{
							// A currency with no price row throws and nothing is cached, so the
							// next lookup for it queries the database again.
							if (!reader.Read())
							{ throw new ArgumentOutOfRangeException("currencyId", currencyId, "ItemPrice not found."); }

							itemPrice = new ItemPrice(_item, reader);
						}

						_pricesByCurrencyId.Add(currencyId, itemPrice);

						return itemPrice;
					}
				}
			}
		}

		#endregion
	}

	public class ItemPrice
	{
		#region Private Variables

		Item _item;
		Currency _currency;
		short _decimalPlacesCurrency;
		decimal _price;

		#endregion

		#region Constructor

		internal ItemPrice(Item item, IDataReader reader)
		{
			_item = item;
			// The trimmed CURNCYID selects the Currency from the session's list.
			_currency = item.Company.Session.Currencies[((string)reader["CURNCYID"]).Trim()];
			// The stored DECPLCUR is reduced by one: a stored 3 gives 2.
			_decimalPlacesCurrency = (short) (((short) reader["DECPLCUR"]) - 1);
			_price = (decimal) reader["LISTPRCE"];
		}

		#endregion

		#region Public Properties

		public Item Item
		{ get { return _item; } }

		public Currency Currency
		{ get { return _currency; } }

		public short DecimalPlacesCurrency
		{ get { return _decimalPlacesCurrency; } }

		public decimal Price
		{ get { return _price; } }

		#endregion
	}
}
