/*
 * Base for enumeration-like classes whose members carry a value of any type, a name and a
 * description. Derived types expose members through GetInstance. It keeps one instance per name in
 * a static dictionary (a separate one per closed generic type) and creates each instance by
 * reflection. Equality, hashing and ordering go by the value, not the name. The explicit operators
 * convert that value with System.Convert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace LannoTro.GPFramework
{
	public abstract class ExtEnumValue<EnumType, ValueType> : IExtEnum, IComparable
		where EnumType : ExtEnumValue<EnumType, ValueType>
	{
		#region Private Variables

		/// <summary>
		/// Keyed by name only: a later GetInstance call with a known name returns the cached
		/// instance and ignores the value and description it was given.
		/// </summary>
		static Dictionary<string, EnumType> _cachedEnums = new Dictionary<string, EnumType>();

		ValueType _value;
		string _name;
		string _description;

		#endregion

		#region Constructor

		protected ExtEnumValue(ValueType value, string name, string description)
		{
			if (name == null) { throw new ArgumentNullException("name"); }
			// A name may hold only ASCII letters, digits and underscores: "Posting" passes, while
			// "Unit Alloc" fails on the space.
			if (!ValidateName(name))
			{ throw new ArgumentException("Extended Enumeration name contains invalid characters.", "name"); }
			if (description == null) { throw new ArgumentNullException("description"); }

			_value = value;
			_name = name;
			_description = description;
		}

		#endregion

		#region Public Properties

		public ValueType Value
		{ get { return _value; } }

		object IExtEnum.Value
		{ get { return _value; } }

		Type IExtEnum.ValueType
		{ get { return typeof(ValueType); } }

		public string Name
		{ get { return _name; } }

		public string Description
		{ get { return _description; } }

		#endregion

		#region Public Methods

		public override bool Equals(object obj)
		{
			if (Object.ReferenceEquals(obj, this)) { return true; }
			if (obj == null) { return false; }

			// Equality goes by value only, and so does the hash.
			return (obj is ExtEnumValue<EnumType, ValueType>)
				&& Comparer.Default.Compare(_value, (obj as ExtEnumValue<EnumType, ValueType>)._value) == 0;
		}

		public override int GetHashCode()
		{
			return EqualityComparer<ValueType>.Default.GetHashCode(_value);
		}

		public override string ToString()
		{ return _description; }

		#endregion

		#region Private Methods

		private bool ValidateName(string name)
		{
			string lowerName = name.ToLowerInvariant();
			// An empty name passes, since the loop never runs.
			for (int i = 0; i < lowerName.Length; i++)
			{
				char c = lowerName[i];
				if ((c < 'a' || c > 'z') && (c < '0' || c > '9') && c != '_')
				{ return false; }
			}
			return true;
		}

		#endregion

		#region IComparable

		int IComparable.CompareTo(object obj)
		{
			// Null and DBNull rank below every instance, so the result is 1 for them.
			if (obj == null || obj == DBNull.Value) { return 1; }

			if (obj is ExtEnumValue<EnumType, ValueType>)
			{
				return Comparer.Default.Compare(_value, (obj as ExtEnumValue<EnumType, ValueType>).Value);
			}

			try
			{
				// Other objects are compared after converting this value to their type.
				// AccountType.Unit against the int 2 converts 2 to int and returns 0. If the
				// conversion or the comparison throws, the result is -1.
				return Comparer.Default.Compare(Convert.ChangeType(_value, obj.GetType()), obj);
			}
			catch
			{
				return -1;
			}
		}

		#endregion

		#region Operators

		public static bool operator ==(ExtEnumValue<EnumType, ValueType> enumValue1, ExtEnumValue<EnumType, ValueType> enumValue2)
		{
			// A null left side is equal only to null; otherwise CompareTo on the left operand decides.
			if (Object.ReferenceEquals(enumValue1, null)) { return Object.ReferenceEquals(enumValue2, null); }
			// Both operands are ExtEnumValue here, so CompareTo takes the value branch. A non-null
			// left side against null gets 1, and the operator yields false.
			return ((IComparable)enumValue1).CompareTo(enumValue2) == 0;
		}

		public static bool operator !=(ExtEnumValue<EnumType, ValueType> enumValue1, ExtEnumValue<EnumType, ValueType> enumValue2)
		{
			return !(enumValue1 == enumValue2);
		}

		public static explicit operator bool(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToBoolean(enumValue.Value); }

		public static explicit operator char(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToChar(enumValue.Value); }

		public static explicit operator byte(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToByte(enumValue.Value); }

		public static explicit operator short(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToInt16(enumValue.Value); }

		public static explicit operator int(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToInt32(enumValue.Value); }

		public static explicit operator long(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToInt64(enumValue.Value); }

		public static explicit operator decimal(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToDecimal(enumValue.Value); }

		public static explicit operator DateTime(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToDateTime(enumValue.Value); }

		public static explicit operator string(ExtEnumValue<EnumType, ValueType> enumValue)
		{ return Convert.ToString(enumValue.Value); }

		#endregion

		#region Static Members

		protected static EnumType GetInstance(ValueType value, string name, string description)
		{
			if (_cachedEnums.ContainsKey(name))
			{ return _cachedEnums[name]; }

			// A derived type must declare a non-public instance constructor taking exactly
			// (ValueType, string, string), because only that signature is looked up.
			ConstructorInfo constructor = typeof(EnumType).GetConstructor(
				BindingFlags.Instance | BindingFlags.NonPublic,
				null,
				new Type[] { typeof(ValueType), typeof(string), typeof(string) },
				null);

			EnumType instance;
			try
			{
				instance = (EnumType)constructor.Invoke(new object[] { value, name, description });
			}
			catch (Exception ex)
			{
				// Invoke wraps anything the constructor throws, so the inner exception, such as
				// the ArgumentException for a bad name, is rethrown instead.
				if (ex.InnerException != null)
				{ throw ex.InnerException; }
				throw;
			}

			_cachedEnums.Add(name, instance);
			return instance;
		}

		#endregion
	}
}
