/*
 * Holds one transaction user-defined field setting: its title and two flags, set by the
 * constructor and read-only afterwards.
 */
namespace LannoTro.PT;

/// <summary />
public struct TrxUserDefinedFieldInfo
{
	private string _title;

	private bool _useForBudgets;

	private bool _useConstantValue;

	/// <summary />
	public string Title => _title;

	/// <summary />
	public bool UseForBudgets => _useForBudgets;

	/// <summary />
	public bool UseConstantValue => _useConstantValue;

	/// <summary />
	public TrxUserDefinedFieldInfo(string title, bool useForBudgets, bool useConstantValue)
	{
		// A default instance, made without this constructor, has a null title and both flags
		// false.
		_title = title;
		_useForBudgets = useForBudgets;
		_useConstantValue = useConstantValue;
	}
}
