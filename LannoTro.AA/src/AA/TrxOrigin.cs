/*
 * Extensible enum of transaction origins: Work is 1, Open is 2 and History is 3, each got through
 * the base GetInstance. The explicit casts from int or short map a stored number back to its
 * instance through ExtEnum.ToEnum.
 */
using LannoTro.GPFramework;

namespace LannoTro.AA
{
	public sealed class TrxOrigin : ExtEnumValue<TrxOrigin, short>
	{
		private TrxOrigin(short value, string name, string description)
			: base(value, name, description) 
		{
		}

		public static TrxOrigin Work
		{
			get { return GetInstance(1, "Work", "Work"); }
		}

		public static TrxOrigin Open
		{
			get { return GetInstance(2, "Open", "Open"); }
		}

		public static TrxOrigin History
		{
			get { return GetInstance(3, "History", "History"); }
		}
		public static explicit operator TrxOrigin(int intValue)
		{
			return ExtEnum.ToEnum<TrxOrigin>(intValue);
		}

		public static explicit operator TrxOrigin(short shortValue)
		{
			return ExtEnum.ToEnum<TrxOrigin>(shortValue);
		}
	}
}
