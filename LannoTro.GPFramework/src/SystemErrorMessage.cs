/*
 * Holds one system error message read from a reader row: its number, and its text with whitespace
 * trimmed from both ends.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
    public class SystemErrorMessage
    {
        private GPSession _session;
        private int _id;
        private string _messageText;

        //-------------------------------------------------------------------------
        // INIT & CLEANUP
        //-------------------------------------------------------------------------

        internal SystemErrorMessage(GPSession session, IDataReader reader)
        {
            // There are no null checks: a null reader throws NullReferenceException. ERMSGNUM must
            // unbox to int and ERMSGTXT must be a non-null string.
            _session = session;
            _id = (int)reader["ERMSGNUM"];
            _messageText = ((string)reader["ERMSGTXT"]).Trim();

        }

        public GPSession Session
        {
            get { return _session; }
        }

        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the message text of a System Error Message.
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
        }


        /// <summary>
        /// Equality and the hash use the message number only, not the session, so messages from
        /// different sessions or languages with the same number compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SystemErrorMessage)
            {
                SystemErrorMessage cmp = (SystemErrorMessage)obj;
                return cmp._id.Equals(_id);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _messageText;
        }
    }
}
