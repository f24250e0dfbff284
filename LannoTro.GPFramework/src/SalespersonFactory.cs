/*
 * Reads salespeople from RM00301 and wraps each row in a read-only Salesperson holding its ID and
 * sales territory ID. SalespersonFactory fetches one salesperson by ID, throwing when none
 * matches, or every row. Each Salesperson resolves its territory on demand through the company's
 * SalesTerritories lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class SalespersonFactory
    {
        private Company _company;

        internal SalespersonFactory(Company company)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        public Salesperson GetById(string salespersonId)
        {
            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // The ID is compared as passed; if several rows match, only the first is used.
                cmd.CommandText = "SELECT * FROM [dbo].[RM00301] WHERE [SLPRSNID] = @SalespersonIdParam";

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@SalespersonIdParam";
                param.DbType = DbType.String;
                param.Value = salespersonId;
                cmd.Parameters.Add(param);

                Salesperson item;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read())
                    {
                        throw new ArgumentOutOfRangeException("salespersonId", salespersonId, "Salesperson not found.");
                    }

                    item = new Salesperson(_company, rdr);
                }
                return item;
            }
        }

        public List<Salesperson> GetAll()
        {
            List<Salesperson> items = new List<Salesperson>();

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // Returns every salesperson in the company, in whatever order the database returns
                // them.
                cmd.CommandText = "SELECT * FROM [dbo].[RM00301]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        items.Add(new Salesperson(_company, rdr));
                    }
                }
                return items;
            }
        }
    }

    public class Salesperson
    {
        private Company _company;
        private string _id;
        /// <summary>
        /// Kept as a raw ID, so the territory is looked up only when SalesTerritory is read.
        /// </summary>
        private string _salesTerritoryId;

        internal Salesperson(Company company, IDataReader reader)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _company = company;
            // Both columns are cast straight to string and trimmed at the end. A DBNull in either
            // throws InvalidCastException.
            _id = ((string)reader["SLPRSNID"]).TrimEnd();
            _salesTerritoryId = ((string)reader["SALSTERR"]).TrimEnd();
        }

        public Company Company
        {
            get { return _company; }
        }

        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the sales territory ID.
        /// </summary>
        public string SalesTerritoryId
        {
            get { return _salesTerritoryId; }
        }

        /// <summary>
        /// No territory is cached here: each read calls SalesTerritories.GetById with the stored
        /// ID, so repeated reads repeat that lookup.
        /// </summary>
        public SalesTerritory SalesTerritory
        {
            get { return _company.SalesTerritories.GetById(_salesTerritoryId); }
        }

        public override string ToString()
        {
            return _id;
        }

        /// <summary>
        /// Salespeople are equal when they share company and ID, and hashing on the ID alone agrees
        /// with that.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Salesperson)
            {
                Salesperson cmp = (Salesperson)obj;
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
