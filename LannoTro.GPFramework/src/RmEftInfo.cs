/*
 * Reads the EFT prenote day count once, at construction, using the company of the given RmInfo.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
	public class RmEftInfo
	{
		#region Private Variables

		RmInfo _rmInfo;
		short _prenoteDays;

		#endregion

		#region Constructor

		internal RmEftInfo(RmInfo rmInfo)
		{
			_rmInfo = rmInfo;
			Refresh();
		}

		#endregion

		#region Public Properties

		public RmInfo RmInfo
		{ get { return _rmInfo; } }

		public short PrenoteDays
		{ get { return _prenoteDays; } }

		#endregion

		private void Refresh()
		{
			using (IDbConnection conn = _rmInfo.Company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					// With session major version 10 and up, the query reads CM00101 and aliases
					// EFTRMPrenoteGracePeriod to ME_Prenote_Days, so the one column read below
					// serves both branches. Earlier versions read ME147204.
					if (_rmInfo.Company.Session.Version.Major >= 10)
					{
						command.CommandText = "SELECT *, EFTRMPrenoteGracePeriod AS ME_Prenote_Days FROM [dbo].[CM00101]";
					}
					else
					{
						command.CommandText = "SELECT * FROM [dbo].[ME147204]";
					}
					
					using (IDataReader reader = command.ExecuteReader())
					{
						// Only the first row is used, and an empty table throws.
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("RM EFT setup not found.");
						}

						_prenoteDays = (short)reader["ME_Prenote_Days"];
					}
				}
			}
		}
	}
}
