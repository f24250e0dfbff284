/*
 * Loads a company's account-number layout once, at construction. Refresh first builds the
 * AccountSegmentCollection with its own query. It then sends one batch of three SELECT statements
 * and reads the result sets in order with NextResult: system-wide limits, the company's separator,
 * and totals over the segment table. Last, it derives an input mask from segment lengths and
 * separator.
 */
using System;
using System.Data;
using System.Text;

namespace LannoTro.GPFramework
{

	public class AccountInfo
	{
		#region Private Variables

		Company _company;
		short _maxAccountLength;
		short _maxSegmentCount;
		short _accountLength;
		short _segmentCount;
		string _segmentSeparator;
		short _mainSegmentId;
		string _mask;
		AccountSegmentCollection _segments;

		#endregion

		#region Constructor

		internal AccountInfo(Company company)
		{
			_company = company;
			Refresh();
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		public short MaxAccountLength
		{ get { return _maxAccountLength; } }

		public short MaxSegmentCount
		{ get { return _maxSegmentCount; } }

		public short AccountLength
		{ get { return _accountLength; } }

		public short SegmentCount
		{ get { return _segmentCount; } }

		public string SegmentSeparator
		{ get { return _segmentSeparator; } }

		/// <summary>
		/// The collection is indexed by 1-based position, so the main segment number from the query
		/// maps straight onto it.
		/// </summary>
		public AccountSegment MainSegment
		{ get { return _segments[_mainSegmentId]; } }

		public string Mask
		{ get { return _mask; } }

		public AccountSegmentCollection Segments
		{ get { return _segments; } }

		#endregion

		#region Private Methods

		private void Refresh()
		{
			_segments = new AccountSegmentCollection(_company);

			StringBuilder sql = new StringBuilder(8191);

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					sql.Append("SELECT * FROM [" + _company.Session.SystemDbName + "].[dbo].[SY003001]\r\n");
					// Only this second statement uses the parameter; the other two take none.
					sql.Append("SELECT [ACSEGSEP] FROM [" + _company.Session.SystemDbName + "].[dbo].[SY01500] WHERE [CMPANYID] = @CompanyIdParam\r\n");
					IDbDataParameter p = command.CreateParameter();
					p.ParameterName = "@CompanyIdParam";
					p.DbType = DbType.Int16;
					p.Value = _company.Id;
					command.Parameters.Add(p);
					// The CASE keeps SGMTNUMB only on the row whose MNSEGIND is 1 and gives 0
					// elsewhere, so MAX yields the main segment's number.
					sql.Append("SELECT SUM([LOFSGMNT]) AS [LENGTH], COUNT(*) AS [COUNT], MAX([MAINSEGMENT]) AS [MAINSEGMENT]\r\n" +
						"FROM\r\n" +
						"  (SELECT [LOFSGMNT], (CAST((CASE [MNSEGIND] WHEN 1 THEN [SGMTNUMB] ELSE 0 END) AS smallint)) AS [MAINSEGMENT]\r\n" +
						"FROM [dbo].[SY00300]) AS [SEGMENTS]\r\n");
					command.CommandText = sql.ToString();

					using (IDataReader reader = command.ExecuteReader())
					{
						reader.Read();
						_maxAccountLength = (short)reader["MXLACNUM"];
						_maxSegmentCount = (short)reader["MXNUMSEG"];

						reader.NextResult();
						reader.Read();
						_segmentSeparator = ((string)reader["ACSEGSEP"]).Trim();

						reader.NextResult();
						reader.Read();
						// SUM and COUNT come back as int and must be unboxed as int before
						// narrowing to short. MAX over the smallint CAST is already a short.
						_accountLength = (short)(int)reader["LENGTH"];
						_segmentCount = (short)(int)reader["COUNT"];
						_mainSegmentId = (short)reader["MAINSEGMENT"];
					}
				}
			}

			//Build mask
			StringBuilder resultBuilder = new StringBuilder(256);
			// Each segment adds as many 'a' characters as its length, with a backslash and the
			// separator between segments: lengths 3 and 4 with separator "-" give aaa\-aaaa.
			for (short i = 1; i <= _segmentCount; i++)
			{
				resultBuilder.Append('a', _segments[i].Length);
				if (i != _segmentCount)
				{ resultBuilder.Append("\\" + _segmentSeparator); }
			}
			_mask = resultBuilder.ToString();
		}

		#endregion
	}
}
