using System;
using System.Collections.Generic;
using System.Data;


namespace LannoTro.GPFramework
{
	/// <summary>
	/// Class which creates <see cref="Customer"/> objects.
	/// </summary>
	public class CustomerFactory
	{
		#region Private Fields

		/// <summary>
		/// This is the company whose database is queried for customer rows.
		/// </summary>
		private Company _company;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs CustomerFactory object and sets the backing Company.
		/// </summary>
		/// <param name="company">A <see cref="Company"/> object.</param>
		/// <exception cref="ArgumentNullException">If company is null.</exception>
		internal CustomerFactory(Company company)
		{
			// A null company is rejected so that no query ever runs without a connection source.
			if (company == null)
			{
				throw new ArgumentNullException("company");
			}
			_company = company;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The Company that customers belong to.
		/// </summary>
		public Company Company
		{
			get
			{
				return _company;
			}
		}

		#endregion

		#region Public Methods

		///<overloads>Retrieves Customer record.</overloads>
		///<summary>
		///Returns Customer for the given key.
		///</summary>
		/// <param name="customerNumber">A <see cref="string"/> object representing the id of the customer to retrieve.</param>
		///<returns>
		///Customer for the given key.
		///</returns>
		///<remarks>
		///If customer is not found, throws <see cref="ArgumentOutOfRangeException"/>.
		///</remarks>
		///<exception cref="ArgumentOutOfRangeException">Thrown if the given number is not found.</exception>
		public Customer GetByNumber(string customerNumber)
		{
			// Each call opens its own connection. The returned Customer does not depend on that
			// connection staying open.
			using (IDbConnection c = _company.CreateConnection())
			{
				using (IDbCommand cmd = c.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM [dbo].[RM00101] " +
						"WHERE [CUSTNMBR] = @CustomerNumberParam";
					IDbDataParameter customerNumberParam = cmd.CreateParameter();
					customerNumberParam.ParameterName = "@CustomerNumberParam";
					customerNumberParam.DbType = DbType.String;
					customerNumberParam.Value = customerNumber;
					cmd.Parameters.Add(customerNumberParam);

					using (IDataReader reader = cmd.ExecuteReader())
					{
						// Only the first row is used. A missing customer throws rather than
						// returning null.
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("customerNumber", customerNumber, "Customer not found.");
						}

						return new Customer(_company, reader);
					}
				}
			}
		}

		/// <summary>
		/// Retrieves all customer records.
		/// </summary>
		/// <returns>List of Customer objects.</returns>
		public List<Customer> GetAll()
		{
			// When the customer table is empty, an empty list is returned.
			List<Customer> customers = new List<Customer>();

			using (IDbConnection c = _company.CreateConnection())
			{
				using (IDbCommand cmd = c.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM [dbo].[RM00101]";
					using (IDataReader r = cmd.ExecuteReader())
					{
						while (r.Read())
						{
							// Each Customer constructor runs its own EFT lookup, so loading every
							// customer costs extra work per row.
							customers.Add(new Customer(_company, r));
						}
					}

					return customers;
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Class containing data about the Customers
	/// </summary>
	public class Customer
	{
		#region Private Fields

		private Company _company;
		private string _number;

		private string _name;
		private bool _isOnHold;
		private bool _isInactive;

		private string _paymentTermsId;
		private string _salespersonId;
		private string _salesTerritory;
		private string _primaryBilltoAddressCode;
		private string _primaryShiptoAddressCode;
		private string _priceLevel;
		private string _currencyId;
		private string _addressCode;
		private string _statementAddrCode;

		/// <summary>
		/// This stays null when the customer row holds no account index above zero.
		/// </summary>
		private Account _rmArAccount;

		private CustomerAddressFactory _addressFactory;
		private CustomerEftFactory _customerEftFactory;
		/// <summary>
		/// This is null when the EFT lookup failed or found nothing. IsEft reports that case as
		/// "not setup".
		/// </summary>
		private CustomerEft _customerEft;
		/// <summary>
		/// This holds the message from the most recent failed IsEft check. A later successful check
		/// leaves the old message in place.
		/// </summary>
		private string _EFTError;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs Customer object
		/// </summary>
		/// <param name="company">A <see cref="Company"/> object.</param>
		/// <param name="reader">Data reader.</param>
		/// <exception cref="ArgumentNullException">If company is null.</exception>
		/// <exception cref="ArgumentNullException">If reader is null.</exception>
		internal Customer(Company company, IDataReader reader)
		{
			if (company == null)
			{
				throw new ArgumentNullException("company");
			}
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			_company = company;
			// The number is trimmed so that Equals and GetHashCode work on trimmed values.
			_number = ((string)reader["CUSTNMBR"]).TrimEnd();

			_name = ((string)reader["CUSTNAME"]).TrimEnd();
			// The flag columns are converted with Convert.ToBoolean, which accepts numeric values
			// and maps zero to false.
			_isOnHold = Convert.ToBoolean(reader["HOLD"]);
			_isInactive = Convert.ToBoolean(reader["INACTIVE"]);

			_paymentTermsId = ((string)reader["PYMTRMID"]).TrimEnd();
			_salespersonId = ((string)reader["SLPRSNID"]).TrimEnd();
			_salesTerritory = ((string)reader["SALSTERR"]).TrimEnd();
			_primaryBilltoAddressCode = ((string)reader["PRBTADCD"]).TrimEnd();
			_primaryShiptoAddressCode = ((string)reader["PRSTADCD"]).TrimEnd();
			_priceLevel = ((string)reader["PRCLEVEL"]).TrimEnd();
			_currencyId = ((string)reader["CURNCYID"]).TrimEnd();
			_addressCode = ((string)reader["ADRSCODE"]).TrimEnd();
			_statementAddrCode = ((string)reader["STADDRCD"]).TrimEnd();


			// An index of zero or below means no receivables account is assigned. Only positive
			// values are looked up.
			int rmArAccountIndex = (int)reader["RMARACC"];
			if (rmArAccountIndex > 0)
			{
				_rmArAccount = _company.Accounts.GetByIndex(rmArAccountIndex);
			}
			else
			{
				_rmArAccount = null;
			}
			// The name CustomerEft here refers to the lazy factory property, so this lookup
			// creates the factory during construction. The statement address code is preferred,
			// and the primary address code is used only when the statement code is empty.
			if (String.IsNullOrEmpty(_statementAddrCode))
				_customerEft = CustomerEft.GetByNumber(_number, _addressCode);
			else
				_customerEft = CustomerEft.GetByNumber(_number, _statementAddrCode);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The Company the customer belongs to.
		/// </summary>
		public Company Company
		{
			get
			{
				return _company;
			}
		}

		/// <summary>
		/// The Customer Number.
		/// </summary>
		public string Number
		{
			get
			{
				return _number;
			}
		}

		/// <summary>
		/// The Name of the customer.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// True if the customer is on hold.
		/// </summary>
		public bool IsOnHold
		{
			get
			{
				return _isOnHold;
			}
		}

		/// <summary>
		/// True if the customer is inactive.
		/// </summary>
		public bool IsInactive
		{
			get
			{
				return _isInactive;
			}
		}
		/// <summary>
		/// The reason the last EFT check failed
		/// </summary>
		public string EFTError
		{
			get
			{
				return _EFTError;
			}
		}

		/// <summary>
		/// Determines if a EFT is allowed for the company.
		/// Used to make sure that the EFT setup is correct.
		/// </summary>
		public bool IsEft
		{
			// The checks run in a fixed order, and the first failing one sets EFTError and returns
			// false. Reordering them changes which message callers see.
			get
			{
				if (Eft == null)
				{
					_EFTError = "EFT is not setup. Bank Country/Region is 'None'.";
					return false;
				}
				else if (_company.Session.Version.Major >= 10 && Eft.IsEFTInactive)
				{
					_EFTError = "EFT is inactive";
					return false;
				}
				else if (Eft.ReceivingAccount == "")
				{
					_EFTError = "EFT Receiving Account is Required";
					return false;
				}
				else if (Eft.ReceivingDfi == "")
				{
					_EFTError = "EFT Transit Routing Number is required";
					return false;
				}
				else if (Eft.PrenoteRejected == true)
				{
					_EFTError = "EFT Prenote was rejected";
					return false;
				}
				else if (Eft.DatePrenoteDone.Year == 1900 && Eft.DatePrenoteDone.Month == 1 && Eft.DatePrenoteDone.Day == 1)
				{
					_EFTError = "No EFT Prenote has been sent";
					return false;
				}
				else if (Eft.TerminationDate.Year == 1900 && Eft.TerminationDate.Month == 1 && Eft.TerminationDate.Day == 1)
				{
					//no termination date set
				}
				else if (Eft.TerminationDate <= _company.Session.CurrentUserDate)
				{
					_EFTError = "EFT has expired";
					return false;
				}
				return true;
			}
		}
		/// <summary>
		/// The PaymentTermsId of the customer
		/// </summary>
		public string PaymentTermsId
		{
			get
			{
				return _paymentTermsId;
			}
		}

		/// <summary>
		/// The SalespersonId of the customer
		/// </summary>
		public string SalespersonId
		{
			get
			{
				return _salespersonId;
			}
		}

		/// <summary>
		/// The SalesTerritory of the customer
		/// </summary>
		public string SalesTerritory
		{
			get
			{
				return _salesTerritory;
			}
		}

		/// <summary>
		/// The PrimaryBilltoAddressCode of the customer
		/// </summary>
		public string PrimaryBilltoAddressCode
		{
			get
			{
				return _primaryBilltoAddressCode;
			}
		}

		/// <summary>
		/// The PrimaryShiptoAddressCode of the customer
		/// </summary>
		public string PrimaryShiptoAddressCode
		{
			get
			{
				return _primaryShiptoAddressCode;
			}
		}

		/// <summary>
		/// The PriceLevel of the customer
		/// </summary>
		public string PriceLevel
		{
			get
			{
				return _priceLevel;
			}
		}

		/// <summary>
		/// The CurrencyId of the customer
		/// </summary>
		public string CurrencyId
		{
			get
			{
				return _currencyId;
			}
		}

		/// <summary>
		/// The RmArAccount of the customer
		/// </summary>
		public Account RmArAccount
		{
			get
			{
				return _rmArAccount;
			}
		}

		/// <summary>
		/// The Eft settings
		/// </summary>
		public CustomerEft Eft
		{
			get
			{
				return _customerEft;
			}
		}

		/// <summary>
		/// The Date the EFT Prenote was done
		/// </summary>
		public DateTime EFTPrenoteDate
		{
			// This getter reads Eft without a null check. Check Eft or IsEft before using it.
			get
			{
				return Eft.DatePrenoteDone;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns Name of Customer.
		/// </summary>
		/// <returns>Name of Customer as string.</returns>
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Overriding default equals implicit
		/// Compares the Company and Number as Customers must be unique by company and Number
		/// </summary>
		/// <param name="obj">A Customer object</param>
		/// <returns>true if the Company and ID are equal</returns>
		public override bool Equals(object obj)
		{
			if (obj is Customer)
			{
				Customer customer = (Customer)obj;
				return customer._company.Equals(_company) && customer._number.Equals(_number);
			}

			return false;
		}

		/// <summary>
		/// Overriding default hash algorithm, returns the hash for Number.
		/// </summary>
		/// <returns>Hash for the Number</returns>
		public override int GetHashCode()
		{
			return _number.GetHashCode();
		}
		#endregion

		/// <summary>
		/// Lazy factory to create a <see cref="CustomerAddressFactory"/> for the customer.
		/// </summary>
		public CustomerAddressFactory Addresses
		{
			get
			{
				// The address factory is created on first access and then reused for this
				// customer.
				if (_addressFactory != null)
				{
					return _addressFactory;
				}

				_addressFactory = new CustomerAddressFactory(this);
				return _addressFactory;
			}
		}

		/// <summary>
		/// Lazily creates and returns a <see cref="CustomerEftFactory"/> for the customer
		/// </summary>
		public CustomerEftFactory CustomerEft
		{
			get
			{
				// The EFT factory is created on first access. The constructor already triggers
				// that access.
				if (_customerEftFactory != null)
					return _customerEftFactory;

				_customerEftFactory = new CustomerEftFactory(this);
				return _customerEftFactory;
			}
		}
	}
}
