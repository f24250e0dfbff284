/*
 * Holds one general-ledger account row read from a data reader, tied to its Company. The
 * constructor copies the index, description, type and one trimmed number per segment. The segment
 * count and the separator come from the company's AccountInfo, which must therefore load before
 * any account is built.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
	public class Account
	{
		#region Private Variables

		Company _company;
		int _index;
		string[] _segmentedNumber;
		string _description;
		AccountType _accountType;

		#endregion

		#region Constructor

		internal Account(Company company, IDataReader reader)
		{
			if (company == null) { throw new ArgumentNullException("company"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			
			_company = company;
			
			_index = (int) reader["ACTINDX"];
			// The array is sized by the company's segment count, so with 3 segments the columns
			// ACTNUMBR_1, ACTNUMBR_2 and ACTNUMBR_3 are read.
			_segmentedNumber = new string[_company.AccountInfo.SegmentCount];
			for(int i=0; i < _segmentedNumber.Length; i++) {
				_segmentedNumber[i] = ((string) reader["ACTNUMBR_" + Convert.ToString(i+1)]).Trim();
			}
			_description = (string) reader["ACTDESCR"];
			// An ACCTTYPE outside 1 to 4 becomes AccountType.Undefined instead of throwing.
			_accountType = (AccountType) (short) reader["ACCTTYPE"];
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		public int Index
		{ get { return _index; } }
		
		/// <summary>
		/// Rebuilt on every call: segments "000" and "1100" with separator "-" give "000-1100".
		/// Equals and ToString both go through this joined value.
		/// </summary>
		public string Number
		{ get { return String.Join(_company.AccountInfo.SegmentSeparator, _segmentedNumber); } }

        public string[] SegmentedNumber
        { get { return _segmentedNumber; } }

		public string Description
		{ get { return _description; } }

		public AccountType AccountType
		{ get { return _accountType; } }

		#endregion

		#region Public Methods

		public override string ToString()
		{ return Number; }

		public override bool Equals(object obj)
		{ 
			if (obj is Account) 
			{ 
				Account account = obj as Account;
				return account._company.Equals(_company) && account.Number.Equals(Number); 
			}
			else
			{
				return false;
			}
		}

		//this overload is required in the event that Equals has been overloaded
		public override int GetHashCode()
		{ 
			return _index; 
		}

		#endregion
	}
}
