/*
 * Reads inventory items from the IV00101 table and exposes each as an Item snapshot. ItemType maps
 * the numeric item-type column to named values. ItemFactory runs the queries through its Company
 * and passes each reader row to the Item constructor. Each Item keeps its Company, so it can later
 * resolve its unit-of-measure schedule through Company.UnitOfMeasureSchedules and build a price
 * collection over itself.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class ItemFactory
    {
        private readonly Company _company;

        internal ItemFactory(Company company)
        {
            if (company == null)
            {
                throw new ArgumentNullException("company");
            }

            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// Looks up one item by number, passed as a string parameter. Only the first row is used,
        /// and an unknown number raises ArgumentOutOfRangeException with that number attached.
        /// </summary>
        public Item GetByNumber(string itemNumber)
        {
            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [dbo].[IV00101] WHERE [ITEMNMBR] = @ItemNumberParam";

                IDbDataParameter itemNumberParam = command.CreateParameter();
                itemNumberParam.ParameterName = "@ItemNumberParam";
                itemNumberParam.DbType = DbType.String;
                itemNumberParam.Value = itemNumber;
                command.Parameters.Add(itemNumberParam);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ArgumentOutOfRangeException("itemNumber", itemNumber, "Item not found.");
                    }

                    return new Item(_company, reader);
                }
            }
        }

        /// <summary>
        /// Loads every row of IV00101 into memory in one pass. An empty table returns an empty
        /// list.
        /// </summary>
        public List<Item> GetAll()
        {
            List<Item> list = new List<Item>();

            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [dbo].[IV00101]";

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(new Item(_company, reader));
                    }
                }
            }

            return list;
        }
    }

    public class Item
    {
        private readonly Company _company;

        private readonly string _number,
                                _description;

        private readonly ItemType _itemType;

        private readonly string _priceLevelId;

        private readonly string _itemClassCode;

        private readonly short _decimalPlacesCurrency;
        private readonly short _decimalPlacesQuantities;

        private readonly string _unitOfMeasureScheduleId;
        /// <summary>
        /// Not readonly: it is filled on the first read of UnitOfMeasureSchedule and replaced when
        /// it no longer matches the schedule id.
        /// </summary>
        private UnitOfMeasureSchedule _unitOfMeasureSchedule;

        private readonly ItemPriceCollection _itemPrices;

        /// <summary>
        /// Copies the current reader row. ToString on the text columns turns DBNull into an empty
        /// string. The direct casts on UOMSCHDL, ITMCLSCD and the short columns throw
        /// InvalidCastException on DBNull or on any other column type. UOMSCHDL and ITMCLSCD keep
        /// their trailing padding, unlike the trimmed fields.
        /// </summary>
        internal Item(Company company, IDataReader reader)
        {
            if (company == null)
            {
                throw new ArgumentNullException("company");
            }

            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            _company = company;

            _number = reader["ITEMNMBR"].ToString().TrimEnd();
            _description = reader["ITEMDESC"].ToString().TrimEnd();
            // The column value is unboxed to short first, then mapped by ItemType's explicit
            // operator.
            _itemType = (ItemType)(short)reader["ITEMTYPE"];
            _priceLevelId = reader["PRCLEVEL"].ToString().TrimEnd();
            _decimalPlacesCurrency = (short)reader["DECPLCUR"];
            _decimalPlacesQuantities = (short)reader["DECPLQTY"];
            _unitOfMeasureScheduleId = (string)reader["UOMSCHDL"];
            _itemClassCode = (string) reader["ITMCLSCD"];

            // The collection is given this item while the constructor is still running, after all
            // fields above are set.
            _itemPrices = new ItemPriceCollection(this);
        }

        public Company Company
        {
            get { return _company; }
        }

        public string Number
        {
            get { return _number; }
        }

        public string Description
        {
            get { return _description; }
        }

        public ItemType ItemType
        {
            get { return _itemType; }
        }

        public string PriceLevelId
        {
            get { return _priceLevelId; }
        }

        public short DecimalPlacesCurrency
        {
            get { return _decimalPlacesCurrency; }
        }

        public short DecimalPlacesQuantities
        {
            get { return _decimalPlacesQuantities; }
        }

        public string UnitOfMeasureScheduleId
        {
            get { return _unitOfMeasureScheduleId; }
        }

        /// <summary>
        /// Lazily loads the schedule and caches it. The cached object is reused only while its Id
        /// equals UnitOfMeasureScheduleId. Otherwise GetById queries again, and throws
        /// ArgumentOutOfRangeException if the id has no schedule row.
        /// </summary>
        public UnitOfMeasureSchedule UnitOfMeasureSchedule
        {
            get {
                if (_unitOfMeasureSchedule == null || _unitOfMeasureSchedule.Id != UnitOfMeasureScheduleId) {
                    _unitOfMeasureSchedule = this.Company.UnitOfMeasureSchedules.GetById(UnitOfMeasureScheduleId);
                }

                return _unitOfMeasureSchedule;
            }
        }

        public ItemPriceCollection Prices {
            get { return _itemPrices; }
        }

        public string ItemClassCode
        {
            get { return _itemClassCode; }
        }

        public override string ToString()
        {
            return _description;
        }

        /// <summary>
        /// Equality needs an equal Company and an identical item number. GetHashCode uses only the
        /// number, which equal items always share.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Item)
            {
                Item other = obj as Item;

                return other._company.Equals(_company) && other._number.Equals(_number);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return _number.GetHashCode();
        }
    }

    /// <summary>
    /// Named item-type values built on ExtEnumValue. Only the codes 1 and 3 have their own names;
    /// every other code maps to Undefined, whose value is -1.
    /// </summary>
    public sealed class ItemType : ExtEnumValue<ItemType, short>
    {

        private ItemType(short value, string name, string description) : base(value, name, description) {	}


        public static ItemType SalesInventory
        {
            get { return GetInstance(1, "SalesInventory", "SalesInventory");  }
        }

        public static ItemType Kit
        {
            get { return GetInstance(3, "Kit", "Kit"); }
        }

        public static ItemType Undefined
        {
            get { return GetInstance(-1, "Undefined", "Undefined"); }
        }

        /// <summary>
        /// Examples: 1 gives SalesInventory, 3 gives Kit, and 0 or 2 give Undefined.
        /// </summary>
        public static explicit operator ItemType(short value)
        {
            switch (value)
            {
                case 1:
                    return SalesInventory;
                case 3:
                    return Kit;
                default:
                    return Undefined;
            }
        }

        /// <summary>
        /// Narrows to short before mapping. In an unchecked context 65537 wraps to 1 and becomes
        /// SalesInventory.
        /// </summary>
        public static explicit operator ItemType(int value)
        {
            return (ItemType)(short)value;
        }
    }
}
