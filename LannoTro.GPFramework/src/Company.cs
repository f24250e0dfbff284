using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;


namespace LannoTro.GPFramework
{
	/// <summary>
	/// A collection of companies
	/// </summary>
	public class CompanyCollection
	{
		#region Private Fields

		/// <summary>
		/// Companies are cached per collection by id. Each id is queried at most once as long as
		/// the load succeeds.
		/// </summary>
		private GPSession _session;
		private Hashtable _companiesById = new Hashtable();

		#endregion

		#region Constructor

		/// <summary>
		/// Constrcuts a CompanyCollection for the provided session.
		/// </summary>
		/// <param name="session"><see cref="GPSession"/> which provides access to this collection.</param>
		internal CompanyCollection(GPSession session)
		{
			_session = session;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The session used to access Company objects.
		/// </summary>
		public GPSession Session
		{
			get
			{
				return _session;
			}
		}

		/// <summary>
		/// Returns <see cref="Company"/> who has provided companyId
		/// </summary>
		public Company this[short companyId]
		{
			get
			{
				// Hashtable keys are boxed, so the lookup matches only entries stored under a
				// short key. Passing an int-typed id would always miss the cache.
				Company company = (Company)_companiesById[companyId];
				if (company != null)
				{
					return company;
				}

				using (IDbConnection connection = _session.CreateConnection())
				{
					using (IDbCommand command = connection.CreateCommand())
					{
						command.CommandText = "SELECT * FROM [dbo].[SY01500] " +
							"WHERE [CMPANYID] = @CompanyIdParam";
						IDbDataParameter param = command.CreateParameter();
						param.ParameterName = "@CompanyIdParam";
						param.DbType = DbType.Int16;
						param.Value = companyId;
						command.Parameters.Add(param);

						using (IDataReader reader = command.ExecuteReader())
						{
							if (!reader.Read())
							{
								// A company that is not found throws, and nothing is added to the
								// cache. A later call will query again.
								throw new ArgumentOutOfRangeException("companyId", companyId, "Company not found.");
							}

							company = new Company(_session, reader);
						}
						// Hashtable.Add throws if the key is already present. The cache is filled
						// only after a cache miss.
						_companiesById.Add(companyId, company);

						return company;
					}
				}
			}
		}

		#endregion

	}

	/// <summary>
	/// A company
	/// </summary>
	public class Company
	{
		#region Private Fields

		private GPSession _session;
		private short _id;
		private string _intercompanyId;
		private string _name;
		private Currency _functionalCurrency;

		private AccountInfo _accountInfo;
		private RmInfo _rmInfo;
		private IvcInfo _ivcInfo;
		private SopInfo _sopInfo;
		private InventoryInfo _inventoryInfo;

		private AccountFactory _accountFactory;
		private CustomerFactory _customerFactory;
		private RecordNoteFactory _recordNoteFactory;
		private ItemFactory _itemFactory;
		private UnitOfMeasureScheduleFactory _unitOfMeasureScheduleFactory;
		private PriceLevelFactory _priceLevelFactory;
		private SalespersonFactory _salespersonFactory;
		private ShippingMethodIdFactory _shippingMethodIdFactory;
		private TaxScheduleIdFactory _taxScheduleIdFactory;
		private ShipToAddressCodeFactory _shipToAddressCodeFactory;
		private SiteFactory _siteFactory;
		private PaymentTermFactory _paymentTermFactory;
		private CommentFactory _commentFactory;
		private SalesUserDefinedTableSetupFactory _salesUserDefinedTableSetupFactory;
		private SalesTerritoryFactory _salesTerritoryFactory;
		private ItemClassFactory _ItemClassFactory;
		private SOPTypeIdFactory _SOPTypeIdFactory;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructs Company object
		/// </summary>
		/// <param name="session">A <see cref="GPSession"/> object.</param>
		/// <param name="reader">Data reader.</param>
		internal Company(GPSession session, IDataReader reader)
		{
			// The ids are trimmed at both ends. The intercompany id selects the database used by
			// CreateConnection.
			_session = session;
			_id = (short)reader["CMPANYID"];
			_intercompanyId = ((string)reader["INTERID"]).Trim();
			_name = ((string)reader["CMPNYNAM"]).Trim();

			// Only the account info is built eagerly. The other infos and all factories are built
			// on demand.
			_accountInfo = new AccountInfo(this);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// The session the Company object is linked to.
		/// </summary>
		public GPSession Session
		{
			get
			{
				return _session;
			}
		}

		/// <summary>
		/// The Id of the Company.
		/// </summary>
		public short Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// The Intercompany Id of the company.
		/// </summary>
		public string IntercompanyId
		{
			get
			{
				return _intercompanyId;
			}
		}

		/// <summary>
		/// The Name of this Company
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Number format info to use when loading and saving values for the Company.
		/// </summary>
		public NumberFormatInfo NumberFormat
		{
			get
			{
				// Reading this can trigger the functional currency query on first use.
				return FunctionalCurrency.NumberFormat;
			}
		}

		/// <summary>
		/// Functional currency.
		/// </summary>
		public Currency FunctionalCurrency
		{
			get
			{
				// Once resolved, the currency is kept for the life of this Company, including a
				// regional-settings fallback.
				if (_functionalCurrency != null)
				{
					return _functionalCurrency;
				}

				object value;
				using (IDbConnection connection = CreateConnection())
				{
					using (IDbCommand command = connection.CreateCommand())
					{
						// ExecuteScalar returns the first column of the first row only. An empty
						// table yields null rather than DBNull, which also leads to the regional
						// fallback.
						command.CommandText = "SELECT [FUNCRIDX] FROM [dbo].[MC40000]";
						value = command.ExecuteScalar();
						if (value != null && !DBNull.Value.Equals(value))
						{
							try
							{
								// The session currency lookup throws when the index is unknown.
								// That case also falls back to regional settings instead of
								// failing; other failures are not cached.
								_functionalCurrency = _session.Currencies[(short)value];
							}
							catch (ArgumentOutOfRangeException)
							{
								_functionalCurrency = Currency.FromRegionalSettings;
							}
						}
						else
						{
							_functionalCurrency = Currency.FromRegionalSettings;
						}

						return _functionalCurrency;
					}
				}
			}
		}

		#region Infos
		/// <summary>
		/// Returns QuickInfo about the Accounts
		/// </summary>
		public AccountInfo AccountInfo
		{
			get
			{
				return _accountInfo;
			}
		}

		/// <summary>
		/// Returns QuickInfo about the Inventory module
		/// </summary>
		public IvcInfo IvcInfo
		{
			get
			{
				// A new IvcInfo is built on every read, so each access reflects current data and
				// no instance is shared between calls.
				_ivcInfo = new IvcInfo(this);
				return _ivcInfo;
			}
		}

		/// <summary>
		/// Returns QuickInfo about the Receivables Module
		/// </summary>
		public RmInfo RmInfo
		{
			get
			{
				// RmInfo is built once and reused afterwards.
				if (_rmInfo != null)
				{
					return _rmInfo;
				}

				_rmInfo = new RmInfo(this);
				return _rmInfo;
			}
		}

		/// <summary>
		/// Returns QuickInfo about the Sales Module
		/// </summary>
		public SopInfo SopInfo
		{
			get
			{
                // A new SopInfo is built on every read, the same as IvcInfo.
                _sopInfo = new SopInfo(this);
				return _sopInfo;
			}
		}

		/// <summary>
		/// Returns QuickInfo about the Inventory Module
		/// </summary>
		public InventoryInfo InventoryInfo
		{
			get
			{
				if (_inventoryInfo != null)
				{
					return _inventoryInfo;
				}

				// InventoryInfo is built once and reused afterwards.
				_inventoryInfo = new InventoryInfo(this);
				return _inventoryInfo;
			}
		}

		#endregion

		#region Retrieval of Collection records

		/// <summary>
		/// Lazily creates and returns an <see cref="AccountFactory"/>
		/// </summary>
		public AccountFactory Accounts
		{
			get
			{
				if (_accountFactory != null)
				{
					return _accountFactory;
				}

				// Every factory below follows the same pattern: it is created on first access and
				// then reused. Each one holds a reference back to this company.
				_accountFactory = new AccountFactory(this);
				return _accountFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns an <see cref="CustomerFactory"/>
		/// </summary>
		public CustomerFactory Customers
		{
			get
			{
				if (_customerFactory != null)
				{
					return _customerFactory;
				}

				_customerFactory = new CustomerFactory(this);
				return _customerFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="RecordNoteFactory"/>
		/// </summary>
		public RecordNoteFactory RecordNotes
		{
			get
			{
				if (_recordNoteFactory != null)
				{
					return _recordNoteFactory;
				}

				_recordNoteFactory = new RecordNoteFactory(this);
				return _recordNoteFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="ItemFactory"/>
		/// </summary>
		public ItemFactory Items
		{
			get
			{
				if (_itemFactory != null)
				{
					return _itemFactory;
				}

				_itemFactory = new ItemFactory(this);
				return _itemFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="PriceLevelFactory"/>
		/// </summary>
		public PriceLevelFactory PriceLevels
		{
			get
			{
				if (_priceLevelFactory != null)
				{
					return _priceLevelFactory;
				}

				_priceLevelFactory = new PriceLevelFactory(this);
				return _priceLevelFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="UnitOfMeasureScheduleFactory"/>
		/// </summary>
		public UnitOfMeasureScheduleFactory UnitOfMeasureSchedules
		{
			get
			{
				if (_unitOfMeasureScheduleFactory != null)
				{
					return _unitOfMeasureScheduleFactory;
				}

				_unitOfMeasureScheduleFactory = new UnitOfMeasureScheduleFactory(this);
				return _unitOfMeasureScheduleFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="SalespersonFactory"/>
		/// </summary>
		public SalespersonFactory Salespersons
		{
			get
			{
				if (_salespersonFactory != null)
				{
					return _salespersonFactory;
				}

				_salespersonFactory = new SalespersonFactory(this);
				return _salespersonFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="SiteFactory"/>
		/// </summary>
		public SiteFactory Sites
		{
			get
			{
				if (_siteFactory != null)
				{
					return _siteFactory;
				}

				_siteFactory = new SiteFactory(this);
				return _siteFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="PaymentTermFactory"/>
		/// </summary>
		public PaymentTermFactory PaymentTerms
		{
			get
			{
				if (_paymentTermFactory != null)
				{
					return _paymentTermFactory;
				}

				_paymentTermFactory = new PaymentTermFactory(this);
				return _paymentTermFactory;
			}
		}

		/// <summary>
		/// Returns the CommentFactory object for this company.
		/// </summary>
		public CommentFactory Comments
		{
			get
			{
				if (_commentFactory != null)
				{
					return _commentFactory;
				}

				_commentFactory = new CommentFactory(this);
				return _commentFactory;
			}
		}

		/// <summary>
		/// Returns the SalesUserDefinedTableSetupFactory object for this company.
		/// </summary>
		public SalesUserDefinedTableSetupFactory SalesUserDefinedTableSetups
		{
			get
			{
				if (_salesUserDefinedTableSetupFactory != null)
				{
					return _salesUserDefinedTableSetupFactory;
				}

				_salesUserDefinedTableSetupFactory = new SalesUserDefinedTableSetupFactory(this);
				return _salesUserDefinedTableSetupFactory;
			}
		}
		/// <summary>
		/// Returns the SalesTerritoryFactory object for this company.
		/// </summary>
		public SalesTerritoryFactory SalesTerritories
		{
			get
			{
				if (_salesTerritoryFactory!= null)
				{
					return _salesTerritoryFactory;
				}

				_salesTerritoryFactory= new SalesTerritoryFactory(this);
				return _salesTerritoryFactory;
			}
		}

		/// <summary>
		/// Returns the ShipToAddressCodeFactory object for this company.
		/// </summary>
		public ShipToAddressCodeFactory ShipToAddressCode
		{
			get
			{
				if (_shipToAddressCodeFactory != null)
				{
					return _shipToAddressCodeFactory;
				}

				_shipToAddressCodeFactory = new ShipToAddressCodeFactory(this);
				return _shipToAddressCodeFactory;
			}
		}

		/// <summary>
		/// Returns the ShippingMethodIdFactory object for this company.
		/// </summary>
		public ShippingMethodIdFactory ShippingMethodId
		{
			get
			{
				if (_shippingMethodIdFactory != null)
				{
					return _shippingMethodIdFactory;
				}

				_shippingMethodIdFactory = new ShippingMethodIdFactory(this);
				return _shippingMethodIdFactory;
			}
		}

		/// <summary>
		/// Returns the ItemClassFactory object for this company.
		/// </summary>
		public ItemClassFactory ItemClassCode
		{
			get
			{
				if (_ItemClassFactory != null)
				{
					return _ItemClassFactory;
				}

				_ItemClassFactory = new ItemClassFactory(this);
				return _ItemClassFactory;
			}
		}


		/// <summary>
		/// Returns the TaxScheduleIdFactory object for this company.
		/// </summary>
		public TaxScheduleIdFactory TaxScheduleId
		{
			get
			{
				if (_taxScheduleIdFactory != null)
				{
					return _taxScheduleIdFactory;
				}

				_taxScheduleIdFactory = new TaxScheduleIdFactory(this);
				return _taxScheduleIdFactory;
			}
		}

		/// <summary>
		/// Returns the SOPTypeIdFactory object for this company.
		/// </summary>
		public SOPTypeIdFactory SOPTypeId
		{
			get
			{
				if (_SOPTypeIdFactory != null)
				{
					return _SOPTypeIdFactory;
				}

				_SOPTypeIdFactory = new SOPTypeIdFactory(this);
				return _SOPTypeIdFactory;
			}
		}

		#endregion

		#endregion

		#region Support

		/// <summary>
		/// Creates a connection using the Intercompany ID of this Company.
		/// </summary>
		/// <returns>Connection</returns>
		public IDbConnection CreateConnection()
		{
			// Company-level queries go to the database named by the intercompany id. Session-level
			// queries use the session's own connection.
			return _session.CreateConnection(_intercompanyId);
		}
		#endregion
		#region Overridden Behavior

		/// <summary>
		/// Overriding default equals implicit
		/// Compares the Names as Companies must be unique by Name
		/// </summary>
		/// <param name="obj">A Company object</param>
		/// <returns>true if the Names are equal</returns>
		public override bool Equals(object obj)
		{
			if (obj is Company)
			{
				Company company = (Company)obj;
				// Company equality compares the name only. Customer and Site equality depend on
				// it, so two companies with the same name count as the same company.
				return company._name.Equals(_name);
			}

			return false;
		}

		/// <summary>
		/// Overriding default hash algorithm, returns the hash for Name.
		/// </summary>
		/// <returns>Hash for the Name</returns>
		public override int GetHashCode()
		{
			// The hash comes from the name, which keeps it consistent with Equals.
			return _name.GetHashCode();
		}

		/// <summary>
		/// Returns a string representation of the company, the Name.
		/// </summary>
		/// <returns>Returns the Name as a string.</returns>
		public override string ToString()
		{
			return _name;
		}

		#endregion
	}



	/// <summary>
	/// Provides access to site defined currencies.
	/// </summary>
	public class CurrencyCollection
	{
		#region Private Fields

		/// <summary>
		/// Currencies are loaded from the session database, not from a company database.
		/// </summary>
		private GPSession _session;

		// Currency caches
		private Hashtable _currenciesByIndex = new Hashtable();
		/// <summary>
		/// Both caches are filled on every load, so after one lookup by either key the other key
		/// also hits the cache.
		/// </summary>
		private Hashtable _currenciesById = new Hashtable();

		#endregion

		#region Constructors

		/// <summary>
		/// Constrcuts a CurrencyCollection for the provided session.
		/// </summary>
		/// <param name="session"><see cref="GPSession"/> which provides access to this collection.</param>
		internal CurrencyCollection(GPSession session)
		{
			_session = session;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Retrieves currency object by index into MC40200.
		/// </summary>
		/// <returns>Currency object for the given index.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when the currency index is not found.</exception>
		public Currency this[short currencyIndex]
		{
			get
			{
				// The key is boxed as a short, so only short-keyed entries match.
				Currency currency = (Currency)_currenciesByIndex[currencyIndex];
				if (currency != null)
				{
					return currency;
				}

				using (IDbConnection connection = _session.CreateConnection())
				{
					using (IDbCommand command = connection.CreateCommand())
					{
						command.CommandText = "SELECT * FROM [dbo].[MC40200] " +
							"WHERE [CURRNIDX] = @CurrencyIndexParam";
						IDbDataParameter param = command.CreateParameter();
						param.ParameterName = "@CurrencyIndexParam";
						param.DbType = DbType.Int16;
						param.Value = currencyIndex;
						command.Parameters.Add(param);

						using (IDataReader reader = command.ExecuteReader())
						{
							if (!reader.Read())
							{
								// An unknown index throws, and neither cache is changed.
								throw new ArgumentOutOfRangeException("currencyIndex", currencyIndex, "Currency not found.");
							}

							currency = new Currency(_session, reader);
						}

						// Both adds throw if the key already exists. This can happen when the same
						// currency was cached earlier under its id with a different key form.
						_currenciesByIndex.Add(currencyIndex, currency);
						_currenciesById.Add(currency.Id, currency);

						return currency;
					}
				}
			}
		}

		/// <summary>
		/// Retrieves currency object my PK.
		/// </summary>
		/// <returns>Currency object matching the given parameters.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when the currency ID is not found.</exception>
		public Currency this[string currencyId]
		{
			get
			{
				// The lookup uses the id string exactly as passed. A differently padded or cased
				// id misses the cache and queries again.
				Currency currency = (Currency)_currenciesById[currencyId];
				if (currency != null)
				{
					return currency;
				}

				using (IDbConnection connection = _session.CreateConnection())
				{
					using (IDbCommand command = connection.CreateCommand())
					{
						command.CommandText = "SELECT * FROM [dbo].[MC40200] " +
						"WHERE [CURNCYID] = @CurrencyIdParam";
						IDbDataParameter param = command.CreateParameter();
						param.ParameterName = "@CurrencyIdParam";
						param.DbType = DbType.String;
						// The parameter is declared as a string of length 15.
						param.Size = 15;
						param.Value = currencyId;
						command.Parameters.Add(param);

						using (IDataReader reader = command.ExecuteReader())
						{
							if (!reader.Read())
							{
								throw new ArgumentOutOfRangeException("currencyId", currencyId, "Currency not found.");
							}

							currency = new Currency(_session, reader);
						}

						// The entry is stored under the caller's id string, while the index cache
						// uses the currency's own Index value, which may already be cached.
						_currenciesById.Add(currencyId, currency);
						_currenciesByIndex[currency.Index] = currency;

						return currency;
					}
				}
			}
		}

		#endregion
	}
}
