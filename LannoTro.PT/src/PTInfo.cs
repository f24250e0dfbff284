/*
 * Reads the setup row for the current company and turns its seven numbered field columns into
 * TrxUserDefinedFieldInfo entries, which are exposed as an array.
 */
using System;
using System.Data;
using LannoTro.GPFramework;

namespace LannoTro.PT;

/// <summary />
public class PTInfo
{
	private TrxUserDefinedFieldInfo[] _trxUserDefinedFields;

	/// <summary />
	public TrxUserDefinedFieldInfo[] TrxUserDefinedFields => _trxUserDefinedFields;

	internal PTInfo(GPSession gpSession)
	{
		using (IDbConnection dbConnection = gpSession.CurrentCompany.CreateConnection())
		{
			using IDbCommand dbCommand = dbConnection.CreateCommand();
			// The query text is the embedded script named PTInfo.GetPTSetup.
			dbCommand.CommandText = PTSession.GetSql("PTInfo.GetPTSetup");
			using IDataReader dataReader = dbCommand.ExecuteReader();
			// Only the first row is used.
			dataReader.Read();
			_trxUserDefinedFields = new TrxUserDefinedFieldInfo[7];
			for (int i = 1; i < 8; i++)
			{
				// For i = 3 this reads ME_Field_Titles_3 into slot 2, and a flag is true only when
				// its stored byte is exactly 1.
				_trxUserDefinedFields[i - 1] = new TrxUserDefinedFieldInfo((dataReader["ME_Field_Titles_" + Convert.ToString(i)] as string).Trim(), (byte)dataReader["ME_Used_In_Budgeting_" + Convert.ToString(i)] == 1, (byte)dataReader["ME_User_Defined_Budget_C_" + Convert.ToString(i)] == 1);
			}
		}
	}
}
