using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
	/// <summary>
	/// Class which creates <see cref="Site"/> objects
	/// </summary>
	public class SiteFactory
	{
		#region Private Fields

		/// <summary>
		/// Every factory is tied to one company, and each query runs on that company's own
		/// connection.
		/// </summary>
		private Company _company;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs SiteFactory object and sets the backing Company.
		/// </summary>
		/// <param name="company">Company object</param>
		///  <exception cref="System.ArgumentNullException">If company is null.</exception>
		internal SiteFactory(Company company)
		{
			// The factory cannot work without a company, so a null one is rejected at construction
			// time.
			if (company == null)
			{
				throw new ArgumentNullException("company");
			}
			_company = company;
		}

		#endregion

		#region Public Properties

        /// <summary>
        /// The Company object that the site object will link to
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

		///<overloads>Retrieves Site record.</overloads>
		///<summary>
		///Returns Site for the given key.
		///</summary>
		///<param name="siteId">A <see cref="string"/> object representing the id of the site to retrieve.</param>
		///<returns>
		///Site for the given key.
		///</returns>
		///<remarks>
		///If site is not found, throws <see cref="ArgumentOutOfRangeException"/>.
		///</remarks>
		///<exception cref="ArgumentOutOfRangeException">Thrown if the given id is not found.</exception>
		public Site GetById(string siteId)
		{
			// A new connection is opened and disposed on each call. Nothing is cached, so two
			// calls for the same id return separate Site objects. Those objects still compare
			// equal through Equals.
			using (IDbConnection c = _company.CreateConnection())
			{
				using (IDbCommand cmd = c.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM [dbo].[IV40700] " +
						"WHERE [LOCNCODE] = @SiteIdParam";
					IDbDataParameter siteIdParam = cmd.CreateParameter();
					siteIdParam.ParameterName = "@SiteIdParam";
					siteIdParam.DbType = DbType.String;
					siteIdParam.Value = siteId;
					cmd.Parameters.Add(siteIdParam);

					// Only the first matching row is read. Any further rows for the same code are
					// ignored.
					using (IDataReader reader = cmd.ExecuteReader())
					{
						if (!reader.Read())
						{
							// A missing site is reported as an exception, never as null. Callers
							// that only want to test whether a site exists must catch it.
							throw new ArgumentOutOfRangeException("siteId", siteId, "Site not found.");
						}

						return new Site(_company, reader);
					}
				}
			}
		}

		/// <summary>
		/// Retrieves all site records.
		/// </summary>
		/// <returns>List of Site objects.</returns>
		public List<Site> GetAll()
		{
			// When the table holds no rows, an empty list is returned rather than null.
			List<Site> sites = new List<Site>();

			using (IDbConnection c = _company.CreateConnection())
			{
				using (IDbCommand cmd = c.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM [dbo].[IV40700]";
					using (IDataReader r = cmd.ExecuteReader())
					{
						while (r.Read())
						{
							// The reader is passed on while it sits on the current row. The Site
							// constructor must copy every column it needs before the next Read
							// moves the reader on.
							sites.Add(new Site(_company, r));
						}
					}

					// The list is filled completely before the reader and connection are disposed.
					return sites;
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Class containing data about the Sites in Dynamics GP
	/// </summary>
	public class Site
	{
		#region Private Fields

		private Company _company;
		private string _id;
		private string _description;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs Site object
		/// </summary>
		/// <param name="company">A <see cref="Company"/> object.</param>
		/// <param name="reader">Data reader.</param>
		/// <exception cref="ArgumentNullException">If company is null.</exception>
		/// <exception cref="ArgumentNullException">If reader is null.</exception>
		internal Site(Company company, IDataReader reader)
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
			// Trailing spaces are trimmed so that Id matches trimmed codes in comparisons. The
			// string cast throws InvalidCastException if the column is DBNull.
			_id = ((string)reader["LOCNCODE"]).TrimEnd();
			_description = ((string)reader["LOCNDSCR"]).TrimEnd();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The Company that the site is limked to
		/// </summary>
		public Company Company
		{
			get
			{
				return _company;
			}
		}

		/// <summary>
		/// The PK ID of the site
		/// </summary>
		public string Id
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// The Description of the site
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the Description as a string
		/// </summary>
		/// <returns>Returns the Description as a string</returns>
		public override string ToString()
		{
			return _description;
		}

		/// <summary>
		/// Overriding default equals implicit
		/// Compares the Company and Id as  Site must be unique by company and Id
		/// </summary>
		/// <param name="obj">A Site object</param>
		/// <returns>true if the Company and Id are equal</returns>
		public override bool Equals(object obj)
		{
			if (obj is Site)
			{
				Site site = (Site)obj;
				// Two sites are equal only when both the company and the trimmed code match.
				// Company equality goes by company name.
				return site._company.Equals(_company) && site._id.Equals(_id);
			}

			return false;
		}

		/// <summary>
		/// Overriding default hash algorithm, returns the hash for Id.
		/// </summary>
		/// <returns>Hash for the Id</returns>
		public override int GetHashCode()
		{
			// Hashing uses the id alone. Equal sites always share an id, so they always share a
			// hash. Sites of different companies with the same code fall into the same bucket.
			return _id.GetHashCode();
		}
		#endregion
	}
}
