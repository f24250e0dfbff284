namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// The host's datatype codes of a SmartList column (ASI_Field_Datatype of
	/// ASI_Explorer_Favorites_Columns). Codes not listed here are read as text.
	/// </summary>
	internal enum SmartListDatatype : short
	{
		String = 1,
		Integer = 2,
		LongInteger = 3,
		Currency = 4,
		Date = 5,
		Time = 6
	}
}
