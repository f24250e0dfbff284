/*
 * Loads PriceLevel objects from table IV40800 for one company, one by id or all rows. Each call
 * opens its own connection from the company.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
	public class PriceLevelFactory
	{
		#region Private Variables

		Company _company;

		#endregion

		#region Constructor

		internal PriceLevelFactory(Company company)
		{
			if (company == null) { throw new ArgumentNullException("company"); }
			
			_company = company;
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		#endregion

		#region Public Methods

		public PriceLevel GetById(string priceLevelId)
		{
			PriceLevel priceLevel;

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					// The id is bound as a parameter, not spliced into the SQL text.
					command.CommandText = "SELECT * FROM [dbo].[IV40800] WHERE [PRCLEVEL] = @PriceLevelIdParam";
					
					IDbDataParameter p = command.CreateParameter();
					p.ParameterName = "@PriceLevelIdParam";
					p.DbType = DbType.String;
					p.Value = priceLevelId;
					command.Parameters.Add(p);
					
					using (IDataReader reader = command.ExecuteReader())
					{
						// No row throws ArgumentOutOfRangeException rather than returning null,
						// and with several matches only the first is read.
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("priceLevelId", priceLevelId, "PriceLevelId not found.");
						}
						
						priceLevel = new PriceLevel(_company, reader);
					}
				}
			}

			return priceLevel;
		}

		public List<PriceLevel> GetAll()
		{
			List<PriceLevel> priceLevels = new List<PriceLevel>();

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					command.CommandText = "SELECT * FROM [dbo].[IV40800]";
					
					using (IDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							priceLevels.Add(new PriceLevel(_company, reader));
						}
					}

					// With no rows the list comes back empty, not null.
					return priceLevels;
				}
			}
		}

		#endregion
	}
}
