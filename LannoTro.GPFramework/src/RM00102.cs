/*
 * Looks up customer ship-to addresses in RM00102 and wraps each row in a read-only ShipToAddress
 * holding its address code and a one-line description. ShipToAddressCodeFactory either fetches one
 * row by customer number and address code or reads every row of the table. Both calls open and
 * dispose their own connection from the company.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
    public class ShipToAddressCodeFactory
    {
        private Company _company;

        internal ShipToAddressCodeFactory(Company company)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// Both keys must match. A missing pair throws ArgumentOutOfRangeException naming
        /// shipToAddressCode, and if several rows match, only the first is returned.
        /// </summary>
        public ShipToAddress GetById(string customerNumber, string shipToAddressCode)
        {

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM [dbo].[RM00102] WHERE [CUSTNMBR] = @CustomerNumberParam AND [ADRSCODE] = @AddressCodeParam";

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@CustomerNumberParam";
                param.DbType = DbType.String;
                param.Value = customerNumber;
                cmd.Parameters.Add(param);
                param = cmd.CreateParameter();
                param.ParameterName = "@AddressCodeParam";
                param.DbType = DbType.String;
                param.Value = shipToAddressCode;
                cmd.Parameters.Add(param);

                ShipToAddress item;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read())
                    {
                        throw new ArgumentOutOfRangeException("shipToAddressCode", shipToAddressCode, "ShipToAddressCode not found.");
                    }

                    item = new ShipToAddress(_company, rdr);
                }
                return item;
            }
        }

        public List<ShipToAddress> GetAll()
        {
            List<ShipToAddress> items = new List<ShipToAddress>();

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // No customer filter is applied, so the list holds the addresses of every customer
                // in the company.
                cmd.CommandText = "SELECT * FROM [dbo].[RM00102]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        items.Add(new ShipToAddress(_company, rdr));
                    }
                }
                return items;
            }
        }
    }

    public class ShipToAddress
    {
        private Company _company;
        private string _id;
        private string _description;

        internal ShipToAddress(Company company, IDataReader reader)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _company = company;
            _id = ((string)reader["ADRSCODE"]).TrimEnd();
            // The three address lines are trimmed and joined with single spaces, so blank lines
            // still leave their separators: "12 Main St", "", "" gives "12 Main St" followed by
            // two spaces. A DBNull in any of them throws InvalidCastException.
            _description = ((string)reader["ADDRESS1"]).TrimEnd() + " " + ((string)reader["ADDRESS2"]).TrimEnd() + " " + ((string)reader["ADDRESS3"]).TrimEnd();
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

        public override string ToString()
        {
            return _description;
        }

        /// <summary>
        /// Equality uses the company and address code only, not the customer number, so the same
        /// code under two customers compares equal. Hashing on the code alone keeps hashes
        /// consistent with that.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ShipToAddress)
            {
                ShipToAddress cmp = (ShipToAddress)obj;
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
