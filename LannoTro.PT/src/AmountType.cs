/*
 * Defines the closed set of amount kinds as typed values, each with a short code, a name and a
 * display text, which the static properties pass to GetInstance. Codes run from 1 to 11, and the
 * three grouping methods split them with no overlap: codes 1 to 5 are revenue, 6 to 10 are expense
 * (Adjust included) and 11 is cash. Each grouping call builds a new array, so a caller may change
 * it without affecting later results. Stored int or short numbers become values only through the
 * explicit conversions, which hand the number to ExtEnum.ToEnum.
 */
using LannoTro.GPFramework;

namespace LannoTro.PT;

/// <summary />
public class AmountType : ExtEnumValue<AmountType, short>
{
	/// <summary>
	/// Private, so no code outside this class can create a value.
	/// </summary>
	private AmountType(short value, string name, string description) : base(value, name, description)
	{
	}

	/// <summary />
	public static AmountType Sales => GetInstance(1, "Sales", "Sales");

	/// <summary />
	public static AmountType TradeDiscount => GetInstance(2, "TradeDiscount", "Trade Discount");

	/// <summary />
	public static AmountType Freight => GetInstance(3, "Freight", "Freight");

	/// <summary />
	public static AmountType MiscCharge => GetInstance(4, "MiscCharge", "Misc Charge");

	/// <summary />
	public static AmountType SalesTax => GetInstance(5, "SalesTax", "Sales Tax");

	/// <summary />
	public static AmountType EstCostLabor => GetInstance(6, "EstCostLabor", "Est. Cost Labor");

	/// <summary />
	public static AmountType EstCostMaterial => GetInstance(7, "EstCostMaterial", "Est. Cost Material");

	/// <summary />
	public static AmountType ActualCostLabor => GetInstance(8, "ActualCostLabor", "Actual Cost Labor");

	/// <summary />
	public static AmountType ActualCostMaterial => GetInstance(9, "ActualCostMaterial", "Actual Cost Material");

	/// <summary />
	public static AmountType Adjust => GetInstance(10, "Adjust", "Adjust");

	/// <summary />
	public static AmountType Cash => GetInstance(11, "Cash", "Cash");

	/// <summary />
	public static explicit operator AmountType(int intValue) => ExtEnum.ToEnum<AmountType>(intValue);

	/// <summary />
	public static explicit operator AmountType(short shortValue) => ExtEnum.ToEnum<AmountType>(shortValue);

	/// <summary />
	public static AmountType[] GetRevenueTypes() => new AmountType[] { Sales, TradeDiscount, Freight, MiscCharge, SalesTax };

	/// <summary />
	public static AmountType[] GetExpenseTypes() => new AmountType[] { EstCostLabor, EstCostMaterial, ActualCostLabor, ActualCostMaterial, Adjust };

	/// <summary />
	public static AmountType[] GetCashTypes() => new AmountType[] { Cash };
}
