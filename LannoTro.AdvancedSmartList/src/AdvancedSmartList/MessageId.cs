namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// Ids of the add-in's messages. ThisApplication.GetMessage looks each one up in
	/// Resources/MessageStrings under its number padded to five digits, so the numbers must stay
	/// as they are.
	/// </summary>
	internal enum MessageId
	{
		ProductName = 1,
		AboutFormReleaseNotes = 2,
		HotfixReleaseNotes = 3,
		ExtrasMenuTextOnOff = 4,
		ExtrasMenuTextAbout = 5,
		PromptRegisterASL = 6,
		WarningAlreadyEnabled = 7,
		PromptConfirmDisableASL = 8,
		DefaultGridText = 9,
		GroupPanelTextUpdating = 10,
		ErrorCouldNotLoadExcel = 11,
		SnapshotFormTitle = 12,
		SnapshotFormTitleNoFavorite = 13,
		SummaryPrefixSum = 14,
		SummaryPrefixMin = 15,
		SummaryPrefixMax = 16,
		SummaryPrefixAvg = 17,
		SummaryPrefixCount = 18,
		WarningNoDataForSnapshot = 19,
		WarningNoDataForExport = 20,
		WarningNoDataForPrintPreview = 21,
		WarningNoDataForPrint = 22
	}
}
