/*
 * Reads sales user-defined table values from SOP40400 and wraps each row in a read-only
 * SalesUserDefinedTableSetup. Each row is identified by a small index and a table value string.
 * The factory fetches one row by index and value, or every row of the table, opening its own
 * connection from the company on each call.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
    public class SalesUserDefinedTableSetupFactory
    {
        private Company _company;

        internal SalesUserDefinedTableSetupFactory(Company company)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// Both keys must match. The index is bound as a 16-bit integer, matching the short the
        /// constructor reads back from INDEX1.
        /// </summary>
        public SalesUserDefinedTableSetup GetByIndexTableValue(short index, string tableValue)
        {

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM [dbo].[SOP40400] WHERE [INDEX1] = @IndexParam and [USTABVAL] = @TableValueParam";

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@IndexParam";
                param.DbType = DbType.Int16;
                param.Value = index;
                cmd.Parameters.Add(param);

                IDbDataParameter param2 = cmd.CreateParameter();
                param2.ParameterName = "@TableValueParam";
                param2.DbType = DbType.String;
                param2.Value = tableValue;
                cmd.Parameters.Add(param2);

                SalesUserDefinedTableSetup item;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read())
                    {
                        // The exception's parameter name lists both keys and its actual value
                        // joins them, so index 2 and value "RED" report "2; RED".
                        throw new ArgumentOutOfRangeException("SalesUserDefinedTableSetup Index; TableValue", index.ToString() + "; " + tableValue, "SalesUserDefinedTableSetup not found.");
                    }

                    item = new SalesUserDefinedTableSetup(_company, rdr);
                }
                return item;
            }
        }

        public List<SalesUserDefinedTableSetup> GetAll()
        {
            List<SalesUserDefinedTableSetup> items = new List<SalesUserDefinedTableSetup>();

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // No filter is applied, so rows of every index come back together in one list.
                cmd.CommandText = "SELECT * FROM [dbo].[SOP40400]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        items.Add(new SalesUserDefinedTableSetup(_company, rdr));
                    }
                }
                return items;
            }
        }
    }

    /// <summary>
    /// One row. Its identity needs both the index and the table value, as Equals below shows.
    /// </summary>
    public class SalesUserDefinedTableSetup
    {
        private Company _company;
        private short _index;
        private string _tableValue;

        internal SalesUserDefinedTableSetup(Company company, IDataReader reader)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _company = company;
            // INDEX1 is unboxed straight to short and USTABVAL is cast to string, so a different
            // column type or a DBNull throws InvalidCastException.
            _index = (short)reader["INDEX1"];
            _tableValue = ((string)reader["USTABVAL"]).TrimEnd();
        }

        public Company Company
        {
            get { return _company; }
        }

        public short Index
        {
            get { return _index; }
        }

        public string TableValue
        {
            get { return _tableValue; }
        }

        /// <summary>
        /// ToString shows the value alone, so rows with equal values under different indexes print
        /// the same.
        /// </summary>
        public override string ToString()
        {
            return _tableValue;
        }

        /// <summary>
        /// Equality compares company, index and TableValue. The hash uses the index alone, so equal
        /// rows always hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SalesUserDefinedTableSetup)
            {
                SalesUserDefinedTableSetup cmp = (SalesUserDefinedTableSetup)obj;
                return cmp._company.Equals(_company) && cmp._index.Equals(_index) && cmp._tableValue.Equals(_tableValue);
            }
            return false;
        }

        /// <summary>
        /// Rows sharing an index hash alike even when their values differ, so hashed collections
        /// fall back to Equals to tell them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return _index.GetHashCode();
        }
    }
}
