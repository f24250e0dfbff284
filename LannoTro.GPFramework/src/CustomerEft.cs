/*
 * Loads a customer's EFT bank details and wraps each row in a read-only CustomerEft. Both
 * CustomerEftFactory queries choose their table by the session's GP major version. From 10 up they
 * read SY06000 and rename its columns to the ME_ names of the older ME147214 table, so the single
 * CustomerEft constructor can read either shape. Each query opens its own connection from the
 * customer's company. Any failure while executing the query or converting rows is caught and
 * turned into a null result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class CustomerEftFactory
    {
        private Customer _customer;

        internal CustomerEftFactory(Customer customer)
        {
            if (customer == null) { throw new ArgumentNullException("customer"); }
            _customer = customer;
        }

        public Customer Customer
        {
            get { return _customer; }
        }

        public CustomerEft GetByNumber(string customerNumber, string addressCode)
        {
            using (IDbConnection cn = _customer.Company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                // From version 10 the query also filters on ADRSCODE, so it returns the row for
                // one address. The older table is filtered by customer alone.
                if(_customer.Company.Session.Version.Major >= 10) //Dynamics GP 2010
                {
                    // Prenote rejection is selected as the constant 0, which the constructor
                    // converts to false. INACTIVE is exposed as EFT_INACTIVE, a column the
                    // constructor reads only for version 10 and later.
                    cmd.CommandText = "SELECT CUSTNMBR, EFTPrenoteDate AS ME_Date_Prenote_Done, EFTBankAcct AS ME_Receiving_Account, EFTTransitRoutingNo AS ME_Receiving_DFI, 0 AS ME_Prenote_Rejected, EFTTerminationDate AS ME_Termination_Date, INACTIVE AS EFT_INACTIVE " +
                                      "FROM [dbo].[SY06000] " +
                                      "WHERE [CUSTNMBR] = @CustomerNumberParam AND [ADRSCODE] = @addressCodeParam";    
                }
                else
                {
                    cmd.CommandText = "SELECT * FROM [dbo].[ME147214] WHERE [CUSTNMBR] = @CustomerNumberParam";    
                }


                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@CustomerNumberParam";
                param.DbType = DbType.String;
                param.Value = customerNumber;
                cmd.Parameters.Add(param);

                // The address parameter is added in both branches, but only the version 10 query
                // refers to it.
                IDbDataParameter param2 = cmd.CreateParameter();
                param2.ParameterName = "@addressCodeParam";
                param2.DbType = DbType.String;
                param2.Value = addressCode;
                cmd.Parameters.Add(param2);

                CustomerEft item;
                // The not-found throw below sits inside this try, so a missing row, a failed query
                // and a bad column cast all end the same way: the method returns null.
                try
                {
                    using (IDataReader rdr = cmd.ExecuteReader())
                    {
                        if (!rdr.Read())
                        {
                            throw new ArgumentOutOfRangeException("customerNumber", customerNumber, "Customer not found.");
                        }

                        // Only the first matching row is used; any further rows for the same keys
                        // are ignored.
                        item = new CustomerEft(_customer, rdr);
                    }
                } catch
                {
                    item = null;
                }
                return item;
            }
        }

        /// <summary>
        /// Returns every EFT row of this factory's customer. If any read or conversion fails, it
        /// returns null rather than a partial list.
        /// </summary>
        public List<CustomerEft> GetAll()
        {
            List<CustomerEft> items = new List<CustomerEft>();

            using (IDbConnection cn = _customer.Company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {

                // Unlike GetByNumber, neither query filters on address code, so version 10 and
                // later returns one row per address the customer has in SY06000.
                if (_customer.Company.Session.Version.Major >= 10) //Dynamics GP 2010
                {                    
                    cmd.CommandText = "SELECT CUSTNMBR, EFTPrenoteDate AS ME_Date_Prenote_Done, EFTBankAcct AS ME_Receiving_Account, EFTTransitRoutingNo AS ME_Receiving_DFI, 0 AS ME_Prenote_Rejected, EFTTerminationDate AS ME_Termination_Date, INACTIVE AS EFT_INACTIVE " +
                                      "FROM [dbo].[SY06000] WHERE [CUSTNMBR] = @CustomerNumberParam";
                }
                else
                {
                    cmd.CommandText = "SELECT * FROM [dbo].[ME147214] WHERE [CUSTNMBR] = @CustomerNumberParam";
                }

                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = "@CustomerNumberParam";
                param.DbType = DbType.String;
                param.Value = _customer.Number;
                cmd.Parameters.Add(param);

                try
                {
                    using (IDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            items.Add(new CustomerEft(_customer, rdr));
                        }
                    }
                }
                catch
                {
                    items = null;
                }
                return items;
            }
        }
    }

    /// <summary>
    /// Read-only snapshot of one EFT row, built from a reader already positioned on a row.
    /// </summary>
    public class CustomerEft
    {
        private Customer _customer;
        private string _number;
        private DateTime _datePrenoteDone;
        private string _receivingAccount;
        private string _receivingDfi;
        private bool _preNoteRejected;
        private DateTime _TerminationDate;
        private bool _isEFTInactive;

        internal CustomerEft(Customer customer, IDataReader reader)
        {
            if (customer == null) { throw new ArgumentNullException("customer"); }
            if (reader == null) { throw new ArgumentNullException("reader"); }
            _customer = customer;
            // Direct casts need non-null values of exactly the read type. A DBNull in any of these
            // columns throws InvalidCastException, which the factory methods turn into a null
            // result.
            _number = ((string)reader["CUSTNMBR"]).TrimEnd();
            _datePrenoteDone = (DateTime)reader["ME_Date_Prenote_Done"];
            _receivingAccount = ((string)reader["ME_Receiving_Account"]).TrimEnd();
            _receivingDfi = ((string)reader["ME_Receiving_DFI"]).TrimEnd();
            // Convert.ToBoolean accepts the numeric 0 selected for version 10 and later as well as
            // the stored value of the older table; any non-zero number gives true.
            _preNoteRejected = Convert.ToBoolean(reader["ME_Prenote_Rejected"]);
            _TerminationDate = (DateTime)reader["ME_Termination_Date"];
            // EFT_INACTIVE exists only in the version 10 query, so on older versions the field
            // keeps its default of false.
            if (_customer.Company.Session.Version.Major >= 10) //Dynamics GP 2010
            {
                _isEFTInactive = Convert.ToBoolean(reader["EFT_INACTIVE"]);
            }
        }

        public Customer Customer
        {
            get { return _customer; }
        }

        public string Number
        {
            get { return _number; }
        }

        public DateTime DatePrenoteDone
        {
            get { return _datePrenoteDone; }
        }
        public string ReceivingAccount
        {
            get { return _receivingAccount; }
        }

        public string ReceivingDfi
        {
            get { return _receivingDfi; }
        }

        public bool PrenoteRejected
        {
            get { return _preNoteRejected; }
        }

        public DateTime TerminationDate
        {
            get { return _TerminationDate; }
        }

        public bool IsEFTInactive
        {
            get { return _isEFTInactive; }
        }

        public override string ToString()
        {
            return _number;
        }

        /// <summary>
        /// Two items are equal when they share customer and number. Because number comes from
        /// CUSTNMBR, all rows GetAll returns for one customer compare equal, even with different
        /// address codes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CustomerEft)
            {
                CustomerEft cmp = (CustomerEft)obj;
                return cmp._customer.Equals(_customer) && cmp._number.Equals(_number);
            }
            return false;
        }

        /// <summary>
        /// Hashing on the number alone stays consistent with Equals, because equal items always
        /// have equal numbers.
        /// </summary>
        public override int GetHashCode()
        {
            return _number.GetHashCode();
        }
    }
}
