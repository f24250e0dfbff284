/*
 * Loads ItemClass objects from table IV40400 for one company, one by code or all rows. Each call
 * opens its own connection from the company.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
	public class ItemClassFactory
	{
		#region Private Variables

		Company _company;

		#endregion

		#region Constructor

		internal ItemClassFactory(Company company)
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

		public ItemClass GetByCode(string itemClassCode)
		{
			ItemClass itemClass;

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					// The filter runs on the server through the parameter; the code value never
					// enters the SQL text.
					command.CommandText = "SELECT * FROM [dbo].[IV40400] WHERE [ITMCLSCD] = @ItemCodeParam";
					
					IDbDataParameter p = command.CreateParameter();
					p.ParameterName = "@ItemCodeParam";
					p.DbType = DbType.String;
					p.Value = itemClassCode;
					command.Parameters.Add(p);
					
					using (IDataReader reader = command.ExecuteReader())
					{
						// No row throws ArgumentOutOfRangeException instead of returning null, and
						// only the first matching row is read.
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("itemClassCode", itemClassCode, "Item Class not found.");
						}
						
						itemClass = new ItemClass(_company, reader);
					}
				}
			}

			return itemClass;
		}

		public List<ItemClass> GetAll()
		{
			List<ItemClass> itemClasses = new List<ItemClass>();

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					command.CommandText = "SELECT * FROM [dbo].[IV40400]";
					
					using (IDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							itemClasses.Add(new ItemClass(_company, reader));
						}
					}

					// An empty table yields an empty list.
					return itemClasses;
				}
			}
		}

		#endregion
	}
}
