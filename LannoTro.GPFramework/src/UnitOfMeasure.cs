/*
 * Reads the units of measure that belong to one unit-of-measure schedule from the IV40202 table.
 * UnitOfMeasureFactory is bound to a UnitOfMeasureSchedule and reaches the database through that
 * schedule's Company. It filters every query by the schedule's Id, so units from other schedules
 * are not returned. Each UnitOfMeasure copies the trimmed UOFM and UOFMLONGDESC values and keeps a
 * reference to its schedule, which takes part in its equality.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class UnitOfMeasureFactory
    {
        private readonly UnitOfMeasureSchedule _schedule;

        /// <summary>
        /// A null schedule is refused here because both queries dereference _schedule.Company and
        /// _schedule.Id.
        /// </summary>
        internal UnitOfMeasureFactory(UnitOfMeasureSchedule schedule)
        {
            if (schedule == null) {
                throw new ArgumentNullException("schedule");
            }

            _schedule = schedule;
        }
        public UnitOfMeasureSchedule UnitOfMeasureSchedule
        {
            get { return _schedule; }
        }

        /// <summary>
        /// Binds both the schedule id and the unit id, so the same unit id under another schedule
        /// is not matched. No row raises ArgumentOutOfRangeException with the unit id, and only the
        /// first row is used.
        /// </summary>
        public UnitOfMeasure GetById(string unitOfMeasureId)
        {
            using (IDbConnection connection = _schedule.Company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[IV40202] WHERE [UOMSCHDL] = @ScheduleIdParam and [UOFM] = @UnitIdParam";

                IDbDataParameter scheduleIdParam = command.CreateParameter();
                scheduleIdParam.ParameterName = "@ScheduleIdParam";
                scheduleIdParam.DbType = DbType.String;
                scheduleIdParam.Value = _schedule.Id;
                command.Parameters.Add(scheduleIdParam);

                IDbDataParameter unitIdParam = command.CreateParameter();
                unitIdParam.ParameterName = "@UnitIdParam";
                unitIdParam.DbType = DbType.String;
                unitIdParam.Value = unitOfMeasureId;
                command.Parameters.Add(unitIdParam);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read()) {
                        throw new ArgumentOutOfRangeException("unitOfMeasureId", unitOfMeasureId, "UnitOfMeasure not found.");
                    }

                    return new UnitOfMeasure(_schedule, reader);
                }
            }
        }

        /// <summary>
        /// Returns every unit of this schedule, in reader order. A schedule without units gives an
        /// empty list.
        /// </summary>
        public List<UnitOfMeasure> GetAll()
        {
            List<UnitOfMeasure> list = new List<UnitOfMeasure>();

            using (IDbConnection connection = _schedule.Company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[IV40202]WHERE [UOMSCHDL] = @ScheduleIdParam";

                IDbDataParameter scheduleIdParam = command.CreateParameter();
                scheduleIdParam.ParameterName = "@ScheduleIdParam";
                scheduleIdParam.DbType = DbType.String;
                scheduleIdParam.Value = _schedule.Id;
                command.Parameters.Add(scheduleIdParam);

                using (IDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(new UnitOfMeasure(_schedule, reader));
                    }
                }
            }

            return list;
        }
    }

    public class UnitOfMeasure
    {
        private readonly UnitOfMeasureSchedule _schedule;
        private readonly string _id, _description;

        /// <summary>
        /// ToString on the columns turns DBNull into an empty string instead of throwing. TrimEnd
        /// then removes padding, so 'EACH   ' becomes 'EACH'.
        /// </summary>
        internal UnitOfMeasure(UnitOfMeasureSchedule schedule, IDataReader reader)
        {
            if (schedule == null) {
                throw new ArgumentNullException("schedule");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            _schedule = schedule;

            _id = reader["UOFM"].ToString().TrimEnd();
            _description = reader["UOFMLONGDESC"].ToString().TrimEnd();
        }

        public UnitOfMeasureSchedule UnitOfMeasureSchedule
        {
            get { return _schedule; }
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
        /// Units are equal only when their schedules are equal and their ids match. The same id
        /// under two different schedules makes two unequal units.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is UnitOfMeasure)
            {
                UnitOfMeasure other = obj as UnitOfMeasure;

                return other._schedule.Equals(_schedule) && other._id.Equals(_id);
            }

            return false;
        }

        /// <summary>
        /// Hashes the id alone, so equal units always hash alike, while same-id units of different
        /// schedules collide.
        /// </summary>
        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
    }
}
