/*
 * Loads the sales order setup from the SOP40100 table when constructed and exposes it read-only:
 * the default location code, currency and quantity decimal places, and ten user-defined prompt
 * labels. The constructor stores the Company and calls Refresh immediately, so a missing or
 * unreadable setup row makes construction itself fail. Fields are assigned only inside the private
 * Refresh, so the values stay as first loaded.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{	
	public class SopInfo
	{
		private readonly Company _company;

        private string _locationCode;
        private short _decimalPlacesCurrency;
	    private short _decimalPlacesQuantities;
        private string _userDefinedPrompt1, _userDefinedPrompt2, _userDefinedPrompt3, _userDefinedPrompt4, _userDefinedPrompt5, _userDefinedPrompt6, _userDefinedPrompt7, _userDefinedPrompt8, _userDefinedPrompt9, _userDefinedPrompt10;
				
		/// <summary>
		/// No null check here: a null company surfaces as a NullReferenceException from
		/// CreateConnection inside Refresh.
		/// </summary>
		internal SopInfo(Company company)
		{
			_company = company;

            Refresh();
		}

		public Company Company
		{
			get { return _company; }
		}

        public string Location
        {
            get { return _locationCode; }
        }

        public short DecimalPlacesCurrency
        {
            get { return _decimalPlacesCurrency; }
        }

        public short DecimalPlacesQuantities
        {
            get { return _decimalPlacesQuantities; }
        }

	    public string UserDefinedPrompt1
	    {
            get { return _userDefinedPrompt1; }
	    }
        public string UserDefinedPrompt2
        {
            get { return _userDefinedPrompt2; }
        }
        public string UserDefinedPrompt3
        {
            get { return _userDefinedPrompt3; }
        }
        public string UserDefinedPrompt4
        {
            get { return _userDefinedPrompt4; }
        }
        public string UserDefinedPrompt5
        {
            get { return _userDefinedPrompt5; }
        }
        public string UserDefinedPrompt6
        {
            get { return _userDefinedPrompt6; }
        }
        public string UserDefinedPrompt7
        {
            get { return _userDefinedPrompt7; }
        }
        public string UserDefinedPrompt8
        {
            get { return _userDefinedPrompt8; }
        }
        public string UserDefinedPrompt9
        {
            get { return _userDefinedPrompt9; }
        }
        public string UserDefinedPrompt10
        {
            get { return _userDefinedPrompt10; }
        }

		/// <summary>
		/// Reads only the first row of SOP40100. An empty table throws ArgumentOutOfRangeException
		/// before any field is set.
		/// </summary>
		private void Refresh()
		{

			using (IDbConnection connection = _company.CreateConnection())
			using (IDbCommand command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM [dbo].[SOP40100]";
									
				using (IDataReader reader = command.ExecuteReader()) {
					if (!reader.Read()) {
						throw new ArgumentOutOfRangeException("Sop setup not found.");
					}

                    // Only the location code is trimmed; the prompt strings keep any trailing
                    // padding the columns hold. Every column is cast directly, so a DBNull or a
                    // non-short decimal-place column throws InvalidCastException and leaves the
                    // remaining fields unset.
                    _locationCode = ((string)reader["LOCNCODE"]).TrimEnd();
                    _decimalPlacesCurrency = (short)reader["DECPLCUR"];
					_decimalPlacesQuantities = (short)reader["DECPLQTY"];
                    _userDefinedPrompt1 = (string)reader["USRDFPR1"];
                    _userDefinedPrompt2 = (string)reader["USRDRPR2"];
                    _userDefinedPrompt3 = (string)reader["USRDRPR3"];
                    _userDefinedPrompt4 = (string)reader["USRDRPR4"];
                    _userDefinedPrompt5 = (string)reader["USRDRPR5"];
                    _userDefinedPrompt6 = (string)reader["USRDRPR6"];
                    _userDefinedPrompt7 = (string)reader["USRDRPR7"];
                    _userDefinedPrompt8 = (string)reader["USRDRPR8"];
                    _userDefinedPrompt9 = (string)reader["USRDRPR9"];
                    _userDefinedPrompt10 = (string)reader["USRDRP10"];

				}
			}
		}

	}
}
