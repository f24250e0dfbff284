/*
 * Wraps one item class row, keeping its code and description with trailing blanks removed.
 * Equality needs equal companies and the same code, and the hash uses the code alone.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
	public class ItemClass
	{
		#region Private Variables

		Company _company;
		string _code;
		string _description;

		#endregion

		#region Constructor

		internal ItemClass(Company company, IDataReader reader)
		{
			if (company == null) { throw new ArgumentNullException("company"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }
			
			_company = company;
			// Going through ToString instead of a string cast turns a DBNull column into an empty
			// string rather than an exception.
			_code = reader["ITMCLSCD"].ToString().TrimEnd();
			_description = reader["ITMCLSDC"].ToString().TrimEnd();
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		public string Code
		{ get { return _code; } }

		public string Description
		{ get { return _description; } }

		#endregion

		#region Public Methods

		public override string ToString()
		{ return _description; }

		public override bool Equals(object obj)
		{ 
			if (obj is ItemClass) 
			{ 
				ItemClass itemClass = obj as ItemClass;
				return itemClass._company.Equals(_company) && itemClass._code.Equals(_code); 
			}
			else
			{
				return false;
			}
		}

		//this overload is required in the event that Equals has been overloaded
		public override int GetHashCode()
		{ 
			return _code.GetHashCode(); 
		}

		#endregion
	}
}
