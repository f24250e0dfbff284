/*
 * Reads unit-of-measure schedules from the IV40201 table and exposes each as a
 * UnitOfMeasureSchedule with its trimmed id and description. UnitOfMeasureScheduleFactory queries
 * through its Company and builds schedules from the reader's current row. Each schedule lazily
 * creates a UnitOfMeasureFactory over itself. That factory then queries the units, filtered by the
 * schedule's Id.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class UnitOfMeasureScheduleFactory
    {
        private readonly Company _company;

        internal UnitOfMeasureScheduleFactory(Company company)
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
        /// Binds the schedule id as a string parameter. A missing schedule raises
        /// ArgumentOutOfRangeException naming the id, and only the first matching row is read.
        /// </summary>
        public UnitOfMeasureSchedule GetById(string scheduleId)
        {
            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[IV40201] WHERE [UOMSCHDL] = @UnitOfMeasureScheduleIdParam";

                IDbDataParameter scheduleIdParam = command.CreateParameter();
                scheduleIdParam.ParameterName = "@UnitOfMeasureScheduleIdParam";
                scheduleIdParam.DbType = DbType.String;
                scheduleIdParam.Value = scheduleId;
                command.Parameters.Add(scheduleIdParam);

                using (IDataReader reader = command.ExecuteReader()) {
                    if (!reader.Read()) {
                        throw new ArgumentOutOfRangeException("scheduleId", scheduleId, "UnitOfMeasureSchedule not found.");
                    }

                    return new UnitOfMeasureSchedule(_company, reader);
                }
            }
        }

        /// <summary>
        /// Returns all schedules in reader order, or an empty list when the table has none.
        /// </summary>
        public List<UnitOfMeasureSchedule> GetAll()
        {
            List<UnitOfMeasureSchedule> list = new List<UnitOfMeasureSchedule>();

            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[IV40201]";

                using (IDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(new UnitOfMeasureSchedule(_company, reader));
                    }
                }
            }

            return list;
        }
    }

    public class UnitOfMeasureSchedule
    {
        private readonly Company _company;

        private readonly string _id, _description;
        /// <summary>
        /// Not readonly because it is created on first access to Units and kept afterwards.
        /// </summary>
        private UnitOfMeasureFactory _units;

        /// <summary>
        /// Uses ToString on both columns, so DBNull yields an empty string. The trimmed id is what
        /// the unit queries bind and what Item compares against when reusing a cached schedule.
        /// </summary>
        internal UnitOfMeasureSchedule(Company company, IDataReader reader)
        {
            if (company == null) {
                throw new ArgumentNullException("company");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            _company = company;

            _id = reader["UOMSCHDL"].ToString().TrimEnd();
            _description = reader["UMSCHDSC"].ToString().TrimEnd();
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
		/// Creates the factory on first access and returns the same instance after that. The
		/// factory caches no rows, so each of its calls still queries the database.
		/// </summary>
		public UnitOfMeasureFactory Units
		{
		    get {
		        if (_units != null) {
		            return _units;
		        }

		        _units = new UnitOfMeasureFactory(this);

		        return _units;
		    }
		}

        public override string ToString()
        {
            return _description;
        }

        /// <summary>
        /// Equal when the companies are equal and the trimmed ids match. Hashing on the id alone
        /// keeps GetHashCode consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is UnitOfMeasureSchedule)
            {
                UnitOfMeasureSchedule other = obj as UnitOfMeasureSchedule;

                return other._company.Equals(_company) && other._id.Equals(_id);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
    }
}
