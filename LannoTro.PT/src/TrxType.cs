/*
 * Defines the kinds of source transaction as typed values, each with a short code, a name and a
 * display text, which the static properties pass to GetInstance. Codes run without gaps from 1 to
 * 16, one per property, so each stored number in that range matches exactly one property. A
 * display text can differ from its name: POReceipt, for example, is shown as Purchase Order
 * Receipt. Stored int or short numbers become values only through the explicit conversions, which
 * pass the number to ExtEnum.ToEnum.
 */
using LannoTro.GPFramework;

namespace LannoTro.PT;

/// <summary />
public class TrxType : ExtEnumValue<TrxType, short>
{
	/// <summary>
	/// Private, so a new kind can be added only here, as another property with a code not yet in
	/// use.
	/// </summary>
	private TrxType(short value, string name, string description) : base(value, name, description)
	{
	}

	/// <summary />
	public static TrxType APVoucher => GetInstance(1, "APVoucher", "AP Voucher");

	/// <summary />
	public static TrxType ARInvoice => GetInstance(2, "ARInvoice", "AR Invoice");

	/// <summary />
	public static TrxType InvoicingInvoice => GetInstance(3, "InvoicingInvoice", "Invoicing Invoice");

	/// <summary />
	public static TrxType GLAdjustment => GetInstance(4, "GLAdjustment", "GL Adjustment");

	/// <summary />
	public static TrxType PTAdjustment => GetInstance(5, "PTAdjustment", "Project Tracking Adjustments");

	/// <summary />
	public static TrxType SalesOrder => GetInstance(6, "SalesOrder", "Sales Order");

	/// <summary />
	public static TrxType PurchaseOrder => GetInstance(7, "PurchaseOrder", "Purchase Order");

	/// <summary />
	public static TrxType PayrollCheck => GetInstance(8, "PayrollCheck", "Payroll Check");

	/// <summary />
	public static TrxType CashReceipt => GetInstance(9, "CashReceipt", "Cash Receipt");

	/// <summary />
	public static TrxType POReceipt => GetInstance(10, "POReceipt", "Purchase Order Receipt");

	/// <summary />
	public static TrxType InventoryAdjustment => GetInstance(11, "InventoryAdjustment", "Inventory Adjustment");

	/// <summary />
	public static TrxType BankRecTransaction => GetInstance(12, "BankRecTransaction", "Bank Rec. Transaction");

	/// <summary />
	public static TrxType POInvoice => GetInstance(13, "POInvoice", "Purchase Order Invoice");

	/// <summary />
	public static TrxType TimeEntry => GetInstance(14, "TimeEntry", "Time Entry");

	/// <summary />
	public static TrxType ContractBill => GetInstance(15, "ContractBill", "Contract Bill");

	/// <summary />
	public static TrxType POReturns => GetInstance(16, "POReturns", "Purchase Order Return");

	/// <summary />
	public static explicit operator TrxType(int intValue) => ExtEnum.ToEnum<TrxType>(intValue);

	/// <summary />
	public static explicit operator TrxType(short shortValue) => ExtEnum.ToEnum<TrxType>(shortValue);
}
