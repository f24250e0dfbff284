/*
 * Checks on construction that the company's SOP40100 setup table has at least one row, throwing
 * ArgumentOutOfRangeException if it is empty. It then copies the inventory-registration flag from
 * the company's session; no column values are read.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{	
	public class InventoryInfo
	{
		private readonly Company _company;
		private bool _isRegistered;

		internal InventoryInfo(Company company)
		{
			_company = company;

			Refresh();
		}

		public Company Company
		{
			get { return _company; }
		}

		private void Refresh()
		{
			using (IDbConnection connection = _company.CreateConnection())
			using (IDbCommand command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM [dbo].[SOP40100]";

				using (IDataReader reader = command.ExecuteReader()) {
					if (!reader.Read()) {
						throw new ArgumentOutOfRangeException("Inventory setup not found.");
					}

				}
			}

		    _isRegistered = _company.Session.IsInventoryRegistered;
		}

	}
}
