/*
 * Reads record notes from SY03900 and wraps each in a read-only RecordNote holding its decimal
 * note index and trimmed text. RecordNoteFactory fetches one note by index, throwing when none
 * matches, or loads every note in the company into a list. Each call opens and disposes its own
 * connection.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
    public class RecordNoteFactory
    {
        private Company _company;

        internal RecordNoteFactory(Company company)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            _company = company;
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// Gets a RecordNote by its index id.
        /// </summary>
        /// <param name="recordNoteIndex">The index id for a RecordNote.</param>
        /// <returns>A RecordNote object whose index id matches the specified id.</returns>
        /// <exception cref="ArgumentOutOfRangeException">No RecordNote whose index id matches the specified index could be found.</exception>
        public RecordNote GetByNumber(decimal recordNoteIndex)
        {
            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM [dbo].[SY03900] WHERE [NOTEINDX] = @RecordNoteNumberParam";

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@RecordNoteNumberParam";
                // NOTEINDX is bound as a decimal parameter, the same type the constructor reads
                // back from the column.
                param.DbType = DbType.Decimal;
                param.Value = recordNoteIndex;
                cmd.Parameters.Add(param);

                RecordNote item;
                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read())
                    {
                        throw new ArgumentOutOfRangeException("recordNoteIndex", recordNoteIndex, "RecordNote not found.");
                    }

                    // If several rows share the index, only the first becomes the result.
                    item = new RecordNote(_company, rdr);
                }
                return item;
            }
        }

        /// <summary>
        /// Gets a list of all RecordNotes.
        /// </summary>
        /// <returns>A list of all RecordNotes.</returns>
        public List<RecordNote> GetAll()
        {
            List<RecordNote> items = new List<RecordNote>();

            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // Reads the whole table without a filter, so every note text in the company is
                // held in memory at once.
                cmd.CommandText = "SELECT * FROM [dbo].[SY03900]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        items.Add(new RecordNote(_company, rdr));
                    }
                }
                return items;
            }
        }
    }

    /// <summary>
    /// One note row. Its identity is the company plus the decimal index, while the text is carried
    /// for display.
    /// </summary>
    public class RecordNote
    {
        private Company _company;
        private decimal _index;
        private string _text;

        /// <summary>
        /// Creates a RecordNote with the reader result.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <param name="reader">A DataReader opened on a response with the SY03900 table.</param>
        internal RecordNote(Company company, IDataReader reader)
        {
            if (company == null) { throw new ArgumentNullException("company"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _company = company;
            // These are unboxing casts: NOTEINDX must come back as a decimal and TXTFIELD as a
            // non-null string, otherwise InvalidCastException is thrown. Only trailing whitespace
            // is removed from the text.
            _index = (decimal)reader["NOTEINDX"];
            _text = ((string)reader["TXTFIELD"]).TrimEnd();
        }

        public Company Company
        {
            get { return _company; }
        }

        public decimal Index
        {
            get { return _index; }
        }

        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// ToString gives the note text rather than the index.
        /// </summary>
        public override string ToString()
        {
            return _text;
        }

        /// <summary>
        /// Notes are equal when they share company and index. Decimal equality is by value, so 5m
        /// and 5.00m count as the same index and also hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RecordNote)
            {
                RecordNote cmp = (RecordNote)obj;
                return cmp._company.Equals(_company) && cmp._index.Equals(_index);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _index.GetHashCode();
        }
    }
}
