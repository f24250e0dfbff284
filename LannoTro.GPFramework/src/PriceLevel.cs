/*
 * Wraps one price level row, keeping its id and description with trailing blanks removed. Equality
 * needs equal companies and the same id, and the hash uses the id alone.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
	public class PriceLevel
	{
		#region Private Variables

		Company _company;
		string _id;
		string _description;

		#endregion

		#region Constructor

		internal PriceLevel(Company company, IDataReader reader)
		{
			if (company == null) { throw new ArgumentNullException("company"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			
			_company = company;
			// ToString on the column values turns a DBNull into an empty string rather than
			// throwing, as a string cast would.
			_id = reader["PRCLEVEL"].ToString().TrimEnd();
			_description = reader["DSCRIPTN"].ToString().TrimEnd();
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		public string Id
		{ get { return _id; } }

		public string Description
		{ get { return _description; } }

		#endregion

		#region Public Methods

		public override string ToString()
		{ return _description; }

		public override bool Equals(object obj)
		{ 
			if (obj is PriceLevel) 
			{ 
				PriceLevel priceLevel = obj as PriceLevel;
				return priceLevel._company.Equals(_company) && priceLevel._id.Equals(_id); 
			}
			else
			{
				return false;
			}
		}

		//this overload is required in the event that Equals has been overloaded
		public override int GetHashCode()
		{ 
			return _id.GetHashCode(); 
		}

		#endregion
	}
}
