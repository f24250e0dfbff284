/*
 * Loads a customer's addresses from the RM00102 table and wraps each row in an immutable
 * CustomerAddress. CustomerAddressFactory is bound to one Customer. Each of its methods opens a
 * connection through that customer's Company, filters on the customer's Number, and hands the
 * current reader row to the CustomerAddress constructor. That constructor copies the code and
 * contact name and keeps no reference to the reader. The connection, command and reader are
 * disposed before the result returns, so the returned objects hold no database resources.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class CustomerAddressFactory
    {
        private readonly Customer _customer;

        /// <summary>
        /// Callable only inside this assembly. A null customer is rejected here because every query
        /// dereferences _customer.Company and _customer.Number.
        /// </summary>
        internal CustomerAddressFactory(Customer customer)
        {
            if (customer == null) {
                throw new ArgumentNullException("customer");
            }

            _customer = customer;
        }

        public Customer Customer
        {
            get { return _customer; }
        }

        /// <summary>
        /// Both the customer number and the address code go in as string parameters rather than
        /// being spliced into the SQL. Only the first matching row is read, and no row raises
        /// ArgumentOutOfRangeException carrying the requested code. The address is built while the
        /// reader is still positioned on that row, before the usings dispose it.
        /// </summary>
        public CustomerAddress GetByCode(string customerAddressCode)
        {
            using (IDbConnection connection = _customer.Company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[RM00102] WHERE [CUSTNMBR] = @CustomerNumberParam and [ADRSCODE] = @CustomerAddressCodeParam";

                IDbDataParameter customerNumberParam = command.CreateParameter();
                customerNumberParam.ParameterName = "@CustomerNumberParam";
                customerNumberParam.DbType = DbType.String;
                customerNumberParam.Value = _customer.Number;
                command.Parameters.Add(customerNumberParam);

                IDbDataParameter customerAddressCodeParam = command.CreateParameter();
                customerAddressCodeParam.ParameterName = "@CustomerAddressCodeParam";
                customerAddressCodeParam.DbType = DbType.String;
                customerAddressCodeParam.Value = customerAddressCode;
                command.Parameters.Add(customerAddressCodeParam);

                using (IDataReader reader = command.ExecuteReader()) {
                    if (!reader.Read()) {
                        throw new ArgumentOutOfRangeException("customerAddressCode", customerAddressCode, "Customer Address not found.");
                    }

                    return new CustomerAddress(_customer, reader);
                }
            }
        }

        /// <summary>
        /// Returns one address per matching row, in reader order. A customer with no addresses
        /// gives an empty list rather than an exception.
        /// </summary>
        public List<CustomerAddress> GetAll()
        {
            List<CustomerAddress> list = new List<CustomerAddress>();

            using (IDbConnection connection = _customer.Company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand()) {
                command.CommandText = "SELECT * FROM [dbo].[RM00102] WHERE [CUSTNMBR] = @CustomerNumberParam";

                IDbDataParameter customerNumberParam = command.CreateParameter();
                customerNumberParam.ParameterName = "@CustomerNumberParam";
                customerNumberParam.DbType = DbType.String;
                customerNumberParam.Value = _customer.Number;
                command.Parameters.Add(customerNumberParam);

                using (IDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(new CustomerAddress(_customer, reader));
                    }
                }
            }

            return list;
        }
    }

    public class CustomerAddress
    {
        private readonly Customer _customer;
        private readonly string _code, _contactName;

        /// <summary>
        /// Reads ADRSCODE and CNTCPRSN from the reader's current row, so the caller must already
        /// have advanced it with Read. TrimEnd strips trailing padding, so a stored 'PRIMARY   '
        /// becomes 'PRIMARY'. A DBNull in either column fails the string cast with
        /// InvalidCastException.
        /// </summary>
        internal CustomerAddress(Customer customer, IDataReader reader)
        {
            if (customer == null) {
                throw new ArgumentNullException("customer");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            _customer = customer;
            _code = ((string)reader["ADRSCODE"]).TrimEnd();
            _contactName = ((string)reader["CNTCPRSN"]).TrimEnd();
        }

        public Customer Customer
        {
            get { return _customer; }
        }

        public string Code
        {
            get { return _code; }
        }

        public string ContactName
        {
            get { return _contactName; }
        }

        public override string ToString()
        {
            return _code;
        }

        /// <summary>
        /// Two addresses are equal when they belong to equal customers and have the same trimmed
        /// code. The code comparison is ordinal and case-sensitive through string.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CustomerAddress)
            {
                CustomerAddress other = obj as CustomerAddress;

                return other._customer.Equals(_customer) && other._code.Equals(_code);
            }

            return false;
        }

        /// <summary>
        /// Hashes only the code. Equal addresses always share a code, so this stays consistent with
        /// Equals, while addresses of different customers with the same code collide.
        /// </summary>
        public override int GetHashCode()
        {
            return _code.GetHashCode();
        }
    }
}
