/*
 * Reads sales territories from the RM00303 table and turns each row into a SalesTerritory holding
 * its company, trimmed id and trimmed description. SalesTerritoryFactory performs every query
 * through its Company's connection. It builds each object from the reader's current row before the
 * usings close the reader, command and connection. Identity is the company plus the id, whereas
 * ToString shows the description.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class SalesTerritoryFactory
    {
        private readonly Company _company;

        internal SalesTerritoryFactory(Company company)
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
        /// Matches SALSTERR against the id, passed as a string parameter, and uses the first row
        /// only. A missing territory raises ArgumentOutOfRangeException carrying the id.
        /// </summary>
        public SalesTerritory GetById(string salesTerritoryId)
        {
            using (IDbConnection connection = _company.CreateConnection())

            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [dbo].[RM00303] WHERE [SALSTERR] = @SalesTerritoryIdParam";

                IDbDataParameter salesTerritoryIdParam = command.CreateParameter();
                salesTerritoryIdParam.ParameterName = "@SalesTerritoryIdParam";
                salesTerritoryIdParam.DbType = DbType.String;
                salesTerritoryIdParam.Value = salesTerritoryId;
                command.Parameters.Add(salesTerritoryIdParam);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ArgumentOutOfRangeException("salesTerritoryId", salesTerritoryId,
                                                              "Sales Territory not found.");
                    }

                    return new SalesTerritory(_company, reader);
                }
            }
        }

        /// <summary>
        /// Materializes every territory row before the connection is disposed. No rows gives an
        /// empty list.
        /// </summary>
        public List<SalesTerritory> GetAll()
        {
            List<SalesTerritory> list = new List<SalesTerritory>();

            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [dbo].[RM00303]";

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(new SalesTerritory(_company, reader));
                    }
                }
            }

            return list;
        }
    }

    public class SalesTerritory
    {
        private readonly Company _company;
        private readonly string _id, _description;

        /// <summary>
        /// Both columns are cast straight to string and then trimmed, so a DBNull in SALSTERR or
        /// SLTERDSC throws InvalidCastException here.
        /// </summary>
        internal SalesTerritory(Company company, IDataReader reader)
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
            _id = ((string)reader["SALSTERR"]).TrimEnd();
            _description = ((string)reader["SLTERDSC"]).TrimEnd();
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
        /// Returns the description rather than the id. Two territories with the same description
        /// display alike, while Equals still tells them apart.
        /// </summary>
        public override string ToString()
        {
            return _description;
        }

        public override bool Equals(object obj)
        {
            if (obj is SalesTerritory)
            {
                SalesTerritory other = obj as SalesTerritory;

                return other._company.Equals(_company) && other._id.Equals(_id);
            }

            return false;
        }

        /// <summary>
        /// Hashes the id only. Equal territories share an id, so the hash agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
    }
}
