/*
 * Loads Account objects for one company from table GL00100: one by index, one by account-number
 * string, or every row. Each method opens its own connection from the company and runs a
 * parameterized or plain query. It then hands the positioned reader to the Account constructor,
 * which takes the segment layout from the company's AccountInfo.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
	public class AccountFactory
	{
		#region Private Variables

		Company _company;

		#endregion

		#region Constructor

		internal AccountFactory(Company company)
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

		public Account GetByIndex(int accountIndex)
		{
			Account account;

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					// The index is bound as a parameter, not spliced into the SQL text.
					command.CommandText = "SELECT * FROM [dbo].[GL00100] WHERE [ACTINDX] = @AccountIndexParam";
					
					IDbDataParameter p = command.CreateParameter();
					p.ParameterName = "@AccountIndexParam";
					p.DbType = DbType.Int32;
					p.Value = accountIndex;
					command.Parameters.Add(p);
					
					using (IDataReader reader = command.ExecuteReader())
					{
						// Only the first matching row is used. When there is no row, the method
						// throws ArgumentOutOfRangeException rather than returning null, so a
						// caller that only wants to test whether an account exists must catch it.
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("accountIndex", accountIndex, "Account not found.");
						}
						
						account = new Account(_company, reader);
					}
				}
			}

			return account;
		}

		public Account GetByNumber(string accountNumber)
		{
			Account account;

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					// GL00100 rows are reached through GL00105 on ACTINDX, and the input is
					// compared with ACTNUMST there. The Number property of the result is built
					// separately, from the segment columns and the separator.
					command.CommandText = "SELECT GLMaster.* FROM [dbo].[GL00100] GLMaster " +
						"INNER JOIN [dbo].[GL00105] GLIndex ON GLMaster.[ACTINDX] = GLIndex.[ACTINDX] " +
						"WHERE GLIndex.[ACTNUMST] = @AccountNumberParam";

					IDbDataParameter p = command.CreateParameter();
					p.ParameterName = "@AccountNumberParam";
					p.DbType = DbType.String;
					p.Value = accountNumber;
					command.Parameters.Add(p);

					using (IDataReader reader = command.ExecuteReader())
					{
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("accountNumber", accountNumber, "Account not found.");
						}
						
						account = new Account(_company, reader);
					}
				}
			}

			return account;
		}
		public List<Account> GetAll()
		{
			List<Account> accounts = new List<Account>();

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					command.CommandText = "SELECT * FROM [dbo].[GL00100]";
					
					using (IDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							accounts.Add(new Account(_company, reader));
						}
					}

					// With no rows the list comes back empty, not null.
					return accounts;
				}
			}
		}

		#endregion
	}
}
