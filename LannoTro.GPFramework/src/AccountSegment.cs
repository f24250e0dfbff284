/*
 * Reads the segment definitions of table SY00300 into an array ordered by segment number. Each
 * AccountSegment holds its number, trimmed name, maximum length and length. The collection fetches
 * a row count and the rows in a single two-statement batch, sizes the array from the count, then
 * fills it from the second result set.
 */
using System;
using System.Data;
using System.Collections;

namespace LannoTro.GPFramework
{
	public class AccountSegmentCollection : IEnumerable
	{
		#region Private Variables

		Company _company;
		AccountSegment[] _segments;

		#endregion

		#region Constructor

		internal AccountSegmentCollection(Company company)
		{
			_company = company;
			int numSegments;

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					command.CommandText = "SELECT COUNT(*) FROM [dbo].[SY00300]\r\nSELECT * FROM [dbo].[SY00300] ORDER BY [SGMTNUMB]";

					int i = 0;

					using (IDataReader reader = command.ExecuteReader())
					{
						reader.Read();
						numSegments = (int)reader[0];

						_segments = new AccountSegment[numSegments];

						// Rows arrive sorted by SGMTNUMB, so array position i holds the (i+1)th
						// segment in that order, and enumeration follows the same order.
						reader.NextResult();

						while (reader.Read())
						{
							_segments[i] = new AccountSegment(_company, reader);
							i++;
						}
					}
				}
			}
		}
		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		/// <summary>
		/// Lookup is by position and 1-based: segmentId 1 returns element 0, while 0 or anything
		/// above Count throws IndexOutOfRangeException from the array.
		/// </summary>
		public AccountSegment this[short segmentId]
		{
			get
			{ return _segments[segmentId - 1]; }
		}

		public int Count
		{
			get { return _segments.Length; }
		}

		#endregion

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _segments.GetEnumerator();
		}

		#endregion
	}

	public class AccountSegment
	{
		#region Private Variables

		Company _company;
		short _id;
		string _name;
		short _maxLength;
		short _length;

		#endregion

		#region Constructor

		internal AccountSegment(Company company, IDataReader reader)
		{
			_company = company;
			_id = (short)reader["SGMTNUMB"];
			_name = ((string)reader["SGMTNAME"]).Trim();
			_maxLength = (short)reader["MXLENSEG"];
			_length = (short)reader["LOFSGMNT"];
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		public short Id
		{ get { return _id; } }

		public string Name
		{ get { return _name; } }

		public short MaxLength
		{ get { return _maxLength; } }

		public short Length
		{ get { return _length; } }

		#endregion
	}
}
