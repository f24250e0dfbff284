/*
 * Reads shipping methods from SY03000 and wraps each row in a read-only ShippingMethodId holding
 * its code and description. ShippingMethodIdFactory fetches one method by code, throwing
 * ArgumentOutOfRangeException when none matches, or every row. Each call runs on its own
 * connection from the company.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
    public class ShippingMethodIdFactory
    {
        private Company _company;

        internal ShippingMethodIdFactory(Company company)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        public ShippingMethodId GetById(string shippingMethodId)
        {

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // Only the first row matching SHIPMTHD becomes the result.
                cmd.CommandText = "SELECT * FROM [dbo].[SY03000] WHERE [SHIPMTHD] = @ShippingMethodIdParam";

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@ShippingMethodIdParam";
                param.DbType = DbType.String;
                param.Value = shippingMethodId;
                cmd.Parameters.Add(param);

                ShippingMethodId item;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read())
                    {
                        throw new ArgumentOutOfRangeException("shippingMethodId", shippingMethodId, "Shipping Method not found.");
                    }

                    item = new ShippingMethodId(_company, rdr);
                }
                return item;
            }
        }

        public List<ShippingMethodId> GetAll()
        {
            List<ShippingMethodId> items = new List<ShippingMethodId>();

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // No filter is applied, so every shipping method of the company is returned. An
                // empty table gives an empty list rather than null.
                cmd.CommandText = "SELECT * FROM [dbo].[SY03000]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        items.Add(new ShippingMethodId(_company, rdr));
                    }
                }
                return items;
            }
        }
    }

    public class ShippingMethodId
    {
        private Company _company;
        private string _id;
        private string _description;

        internal ShippingMethodId(Company company, IDataReader reader)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _company = company;
            // Both columns are cast to string and trimmed at the end only. A DBNull in either
            // throws InvalidCastException and aborts the whole GetAll.
            _id = ((string)reader["SHIPMTHD"]).TrimEnd();
            _description = ((string)reader["SHMTHDSC"]).TrimEnd();
        }

        public Company Company
        {
            get { return _company; }
        }

        public string Id
        {
            get { return _id; }
        }

        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// ToString shows the description, while Equals and the hash use the code.
        /// </summary>
        public override string ToString()
        {
            return _description;
        }

        /// <summary>
        /// Equality uses company and code and ignores the description, so two reads of one method
        /// stay equal even if its description differs between them.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ShippingMethodId)
            {
                ShippingMethodId cmp = (ShippingMethodId)obj;
                return cmp._company.Equals(_company) && cmp._id.Equals(_id);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
    }
}
