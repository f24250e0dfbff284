using System.Data.SqlTypes;
using LannoTro.GPFramework;

/// <summary>
/// Extended enumeration type.
/// You can use this type in the same way as default enumeration type (i.e. "enum" keyword).
/// 
/// There are some differences between the default enumeration types and the extended enumerations:
///		[-] unlike extended enumeration types, the default enumeration types can have only constant
///			values of integer types (by default it is "int")
///		[-] unlike extended enumeration types, the default enumeration types cannot have a description
///			that is not equal to a name of an enumeration value.
///		[v] extended enumeration types can have values of any enumeration type,
///			including strings, datetime objects, etc.
///		[v] you can extend the list of enumeration values in the third-party code without
///			having access to the code of enumeration.
///		[v] extended enumeration type allows you to perform operations with these types 
///			in more convenient and natural way, although it requires more complex code
///			(see the "Operations / operators that you can use with EEV" section)
/// </summary>
public sealed class AccountType : ExtEnumValue<AccountType, short>
{
	//
	// Extended Enumeration value constants
	//
    public static AccountType Posting
	{ get { return GetInstance(1, "Posting", "Posting");} }

    public static AccountType Unit
	{ get { return GetInstance(2, "Unit", "Unit");} }

    public static AccountType PostingAllocation
	{ get { return GetInstance(3, "PostingAllocation", "PostingAllocation");} }

    public static AccountType UnitAlloc
	{ get { return GetInstance(4, "UnitAlloc", "UnitAlloc");} }

    public static AccountType Undefined
	{ get { return GetInstance(-1, "Undefined", "Undefined");} }

	//
	// Constructors
	//

	private AccountType(short value, string name, string description) 
		: base(value, name, description)
	{	}

	// Operations / operators that you can use with EEV

	public static explicit operator AccountType(short value)
	{
		// Any value other than 1 to 4 maps to Undefined rather than throwing, so Account never
		// fails on an unknown ACCTTYPE.
		switch (value)
		{
			case 1: return AccountType.Posting;
			case 2: return AccountType.Unit;
			case 3: return AccountType.PostingAllocation;
			case 4: return AccountType.UnitAlloc;
			default: return AccountType.Undefined;
		}
	}
	/// <summary>
	/// The int is narrowed to short first; values outside the short range wrap before the lookup.
	/// </summary>
	public static explicit operator AccountType(int value)
	{
		return (AccountType)(short)value;
	}

	// END: Operations / operators that you can use with EEV
}
