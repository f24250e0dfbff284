/*
 * Defines the three transaction categories, Revenue, Expense and Cash, with byte codes 1 to 3, as
 * typed values obtained through GetInstance. Stored int or short numbers are converted to them
 * through ExtEnum.ToEnum.
 */
using LannoTro.GPFramework;

namespace LannoTro.PT;

/// <summary />
public class TrxCategory : ExtEnumValue<TrxCategory, byte>
{
	private TrxCategory(byte value, string name, string description) : base(value, name, description)
	{
	}

	/// <summary />
	public static TrxCategory Revenue => GetInstance(1, "Revenue", "Revenue");

	/// <summary />
	public static TrxCategory Expense => GetInstance(2, "Expense", "Expense");

	/// <summary />
	public static TrxCategory Cash => GetInstance(3, "Cash", "Cash");

	/// <summary />
	public static explicit operator TrxCategory(int intValue) => ExtEnum.ToEnum<TrxCategory>(intValue);

	/// <summary />
	public static explicit operator TrxCategory(short shortValue) => ExtEnum.ToEnum<TrxCategory>(shortValue);
}
