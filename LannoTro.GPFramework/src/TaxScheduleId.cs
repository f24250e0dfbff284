/*
 * Reads tax schedules from the TX00101 table and wraps each row in a TaxScheduleId holding its
 * Company, trimmed id and trimmed description. TaxScheduleIdFactory opens a fresh connection from
 * the Company for each lookup and parameterizes the schedule id. It builds the objects from the
 * reader's current row before disposing the reader, command and connection.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class TaxScheduleIdFactory
    {
        private readonly Company _company;

        internal TaxScheduleIdFactory(Company company)
        {
            if (company == null) {
                throw new ArgumentNullException("company");
            }

            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// Filters TAXSCHID on the given id. No row raises ArgumentOutOfRangeException naming the
        /// id, and any matches beyond the first are ignored.
        /// </summary>
        public TaxScheduleId GetById(string taxScheduleId)
        {
            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[TX00101] WHERE [TAXSCHID] = @TaxScheduleIdParam";

                IDbDataParameter scheduleIdParam = command.CreateParameter();
                scheduleIdParam.ParameterName = "@TaxScheduleIdParam";
                scheduleIdParam.DbType = DbType.String;
                scheduleIdParam.Value = taxScheduleId;
                command.Parameters.Add(scheduleIdParam);

                using (IDataReader reader = command.ExecuteReader()) {
                    if (!reader.Read()) {
                        throw new ArgumentOutOfRangeException("taxScheduleId", taxScheduleId, "Tax Schedule Id not found.");
                    }

                    return new TaxScheduleId(_company, reader);
                }
            }
        }

        /// <summary>
        /// Reads the whole table in one pass. An empty table returns an empty list, not null.
        /// </summary>
        public List<TaxScheduleId> GetAll()
        {
            List<TaxScheduleId> list = new List<TaxScheduleId>();

            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[TX00101]";

                using (IDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(new TaxScheduleId(_company, reader));
                    }
                }
            }

            return list;
        }
    }

    public class TaxScheduleId
    {
        private readonly Company _company;
        private readonly string _id, _description;

        /// <summary>
        /// TAXSCHID and TXSCHDSC must be non-null strings, since the direct cast fails on DBNull.
        /// Trailing spaces are removed so ids compare without padding.
        /// </summary>
        internal TaxScheduleId(Company company, IDataReader reader)
        {
            if (company == null) {
                throw new ArgumentNullException("company");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            _company = company;
            _id = ((string)reader["TAXSCHID"]).TrimEnd();
            _description = ((string)reader["TXSCHDSC"]).TrimEnd();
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
        /// Equal when both companies are equal and the trimmed ids match exactly, case included.
        /// The description plays no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TaxScheduleId)
            {
                TaxScheduleId other = obj as TaxScheduleId;

                return other._company.Equals(_company) && other._id.Equals(_id);
            }

            return false;
        }

        /// <summary>
        /// Uses the id alone, which is consistent with Equals because equal schedules always have
        /// equal ids.
        /// </summary>
        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
    }
}
