namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// The running state of an average summary: the count of rows taken and their total. A value
	/// type, so the summary handlers store each updated copy back.
	/// </summary>
	internal struct CurrencySummaryInfo
	{
		public int Count;
		public decimal TotalValue;
	}
}
