/*
 * Caches system error messages per session by number. The indexer returns a cached
 * SystemErrorMessage, or loads it from SY01700 in the current user's language and stores it.
 */
using System;
using System.Collections;
using System.Data;

namespace LannoTro.GPFramework
{
    public class SystemErrorMessageCollection
    {
        GPSession _session;
        /// <summary>
        /// Keyed by the boxed int message number. The language is not part of the key, so the first
        /// text loaded for a number keeps being returned for it, even if the user's language
        /// changes.
        /// </summary>
        Hashtable _systemErrorMessagesById = new Hashtable();

        //--------------------------------------------------------------------
        // INIT & CLEANUP
        //--------------------------------------------------------------------

        internal SystemErrorMessageCollection(GPSession session) { _session = session; }

        public GPSession Session { get { return _session; } }

        /// <summary>
        /// Gets a SystemErrorMessage by ID.
        /// </summary>
        /// <param name="systemErrorMessageId">The system error message ID.</param>
        /// <returns>Returns a SystemErrorMessage object.</returns>
        public SystemErrorMessage this[int systemErrorMessageId]
        {
            get
            {
                // Hashtable returns null for a missing key, and that null triggers the database
                // lookup.
                SystemErrorMessage item = (SystemErrorMessage)_systemErrorMessagesById[systemErrorMessageId];
                if (item == null)
                {
                    using (IDbConnection cn = _session.CreateConnection())
                    using (IDbCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM [dbo].[SY01700] WHERE [Language_ID] = @LanguageId and [ERMSGNUM] = @SystemErrorMessageIdParam";

                        IDbDataParameter param = cmd.CreateParameter();
                        param.ParameterName = "@LanguageId";
                        param.DbType = DbType.Int16;
                        param.Value = _session.CurrentUser.LanguageId;
                        cmd.Parameters.Add(param);

                        param = cmd.CreateParameter();
                        param.ParameterName = "@SystemErrorMessageIdParam";
                        param.DbType = DbType.Int32;
                        param.Value = systemErrorMessageId;
                        cmd.Parameters.Add(param);

                        using (IDataReader rdr = cmd.ExecuteReader())
                        {
                            if (!rdr.Read())
                            {
                                // A missing message throws before anything is cached, so a later
                                // request for that number queries again.
                                throw new ArgumentOutOfRangeException("systemErrorMessageId", systemErrorMessageId, "SystemErrorMessage not found.");
                            }

                            item = new SystemErrorMessage(_session, rdr);
                        }

                        // Add throws if the key is already present; here it runs only after the
                        // lookup above found no entry.
                        _systemErrorMessagesById.Add(systemErrorMessageId, item);

                        return item;

                    }
                }
                return item;
            }
        }
    }
}
