/*
 * Wraps one comment row from a data reader, keeping its id and text with trailing blanks removed.
 * Two comments are equal when their companies are equal and their ids match. The hash uses the id
 * alone, so equal comments always share a hash.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
	public class Comment
	{
		#region Private Variables

		Company _company;
		string _id;
		string _text;

		#endregion

		#region Constructor

		internal Comment(Company company, IDataReader reader)
		{
			if (company == null) { throw new ArgumentNullException("company"); }
			if (reader == null) { throw new ArgumentNullException("reader"); }

			_company = company;
			_id = ((string)reader["COMMNTID"]).TrimEnd();
			// Only trailing spaces are cut, so leading spaces in the text are kept.
			_text = ((string)reader["CMMTTEXT"]).TrimEnd();
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		public string Id
		{ get { return _id; } }

		public string Text
		{ get { return _text; } }

		#endregion

		#region Public Methods

		public override string ToString()
		{ return _text; }

		public override bool Equals(object obj)
		{ 
			if (obj is Comment) 
			{ 
				Comment comment = obj as Comment;
				return comment._company.Equals(_company) && comment._id.Equals(_id); 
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
