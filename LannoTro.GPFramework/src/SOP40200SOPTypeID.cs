/*
 * Reads sales document type IDs from SOP40200 and wraps each row in a read-only SOPTypeId holding
 * the document ID, comment ID and numeric SOP type. SOPTypeIdFactory fetches one row by type and
 * ID, or every row, each call on its own connection from the company.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
    public class SOPTypeIdFactory
    {
        private Company _company;

        internal SOPTypeIdFactory(Company company)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// The int type is declared as a 16-bit parameter and matched together with DOCID. If
        /// nothing matches, it throws ArgumentOutOfRangeException naming pTypeId, and if several
        /// rows match, only the first is used.
        /// </summary>
        public SOPTypeId GetByTypeAndId(int pType, string pTypeId)
        {

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM [dbo].[SOP40200] WHERE [SOPTYPE] = @TypeParam AND [DOCID] = @TypeIdParam";

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@TypeParam";
                param.DbType = DbType.Int16;
                param.Value = pType;
                cmd.Parameters.Add(param);
                IDbDataParameter param2 = cmd.CreateParameter();
                param2.ParameterName = "@TypeIdParam";
                param2.DbType = DbType.String;
                param2.Value = pTypeId;
                cmd.Parameters.Add(param2);

                SOPTypeId item;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read())
                    {
                        throw new ArgumentOutOfRangeException("pTypeId", pTypeId, "ID not found for the Type.");
                    }

                    item = new SOPTypeId(_company, rdr);
                }
                return item;
            }
        }

        public List<SOPTypeId> GetAll()
        {
            List<SOPTypeId> items = new List<SOPTypeId>();

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // No type filter is applied, so rows of every SOP type come back in one list.
                cmd.CommandText = "SELECT * FROM [dbo].[SOP40200]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        items.Add(new SOPTypeId(_company, rdr));
                    }
                }
                return items;
            }
        }
    }

    public class SOPTypeId
    {
        private Company _company;
        private string _typeId;
        private string _commentId;
        private int _type;

        /// <summary>
        /// Creates a SOP Type Id with the reader result.
        /// </summary>
        /// <param name="company">The Company.</param>
        /// <param name="reader">A DataReader opened on a response with the SOP40200 table.</param>
        internal SOPTypeId(Company company, IDataReader reader)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _company = company;
            // These values go through ToString rather than casts, so a DBNull DOCID or COMMNTID
            // becomes an empty string instead of throwing.
            _typeId = reader["DOCID"].ToString().TrimEnd();
            _commentId = reader["COMMNTID"].ToString().TrimEnd();
            // SOPTYPE is turned into its string form and parsed as Int16, so any numeric column
            // that prints as a whole number, such as "3", works. A DBNull gives an empty string,
            // and Int16.Parse then throws FormatException.
            _type = Int16.Parse(reader["SOPTYPE"].ToString().TrimEnd());
        }

        public Company Company
        {
            get { return _company; }
        }

        public string TypeId
        {
            get { return _typeId; }
        }

        public string CommentId
        {
            get { return _commentId; }
        }

        public int Type
        {
            get { return _type; }
        }

        /// <summary>
        /// ToString shows the comment ID, not the document ID that identifies the row.
        /// </summary>
        public override string ToString()
        {
            return _commentId;
        }

        /// <summary>
        /// Equality and the hash use company and DOCID only, so the same DOCID under two SOP types
        /// compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SOPTypeId)
            {
                SOPTypeId cmp = (SOPTypeId)obj;
                return cmp._company.Equals(_company) && cmp._typeId.Equals(_typeId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _typeId.GetHashCode();
        }
    }
}
