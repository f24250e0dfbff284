namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// The host's codes of the 'Currency Symbol Array' entries of MC_Currency_SETP.
	/// </summary>
	internal enum StandardCurrencySymbols : short
	{
		Dollar = 1,
		UKPound = 2,
		Yen = 3,
		Euro = 4
	}

	/// <summary>
	/// The host's codes of 'Negative Symbol'. Parenthesis falls to Currency's default branch.
	/// </summary>
	internal enum NegativeSymbols : short
	{
		Hyphen = 1,
		Parenthesis = 2,
		MixedCr = 3,
		UpperCr = 4,
		LowerCr = 5
	}

	/// <summary>
	/// The host's codes of 'Decimal Symbol'.
	/// </summary>
	internal enum DecimalSymbols : short
	{
		Space = 1,
		Period = 2,
		Comma = 3,
		Dollar = 4
	}

	/// <summary>
	/// The host's codes of 'Thousands Symbol'.
	/// </summary>
	internal enum ThousandsSymbols : short
	{
		Space = 1,
		Period = 2,
		Comma = 3,
		Apostrophe = 4
	}
}
