/*
 * Reads payment terms from the SY03300 table and wraps each row's trimmed PYMTRMID in a
 * PaymentTerm bound to its Company. PaymentTermFactory opens a connection from the company for
 * each call and passes the reader's current row to the PaymentTerm constructor. It disposes the
 * reader, command and connection before returning, so the results hold no open database resources.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LannoTro.GPFramework
{
    public class PaymentTermFactory
    {
        private readonly Company _company;

        internal PaymentTermFactory(Company company)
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
        /// The id is sent as a string parameter. When no row matches, ArgumentOutOfRangeException
        /// reports the id; when several match, only the first is used.
        /// </summary>
        public PaymentTerm GetById(string paymentTermId)
        {
            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [dbo].[SY03300] WHERE [PYMTRMID] = @PaymentTermIdParam";

                IDbDataParameter paymentTermIdParam = command.CreateParameter();
                paymentTermIdParam.ParameterName = "@PaymentTermIdParam";
                paymentTermIdParam.DbType = DbType.String;
                paymentTermIdParam.Value = paymentTermId;
                command.Parameters.Add(paymentTermIdParam);

                using (IDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        throw new ArgumentOutOfRangeException("paymentTermId", paymentTermId, "Payment Term not found.");
                    }

                    return new PaymentTerm(_company, reader);
                }
            }
        }

        /// <summary>
        /// Returns one term per row, in the order the reader yields them. An empty table yields an
        /// empty list.
        /// </summary>
        public List<PaymentTerm> GetAll()
        {
            List<PaymentTerm> list = new List<PaymentTerm>();

            using (IDbConnection connection = _company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [dbo].[SY03300]";

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(new PaymentTerm(_company, reader));
                    }
                }
            }

            return list;
        }
    }

    public class PaymentTerm
    {
        private readonly Company _company;
        private readonly string _id;

        /// <summary>
        /// Only PYMTRMID is read, with trailing spaces removed, so 'NET 30   ' becomes 'NET 30'. A
        /// DBNull in that column fails the cast.
        /// </summary>
        internal PaymentTerm(Company company, IDataReader reader)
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
            _id = ((string)reader["PYMTRMID"]).TrimEnd();
        }

        public Company Company
        {
            get { return _company; }
        }

        public string Id
        {
            get { return _id; }
        }

        public override string ToString()
        {
            return _id;
        }

        /// <summary>
        /// Terms are equal when their companies are equal and their trimmed ids match ordinally.
        /// The hash uses the id alone, which keeps it consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PaymentTerm)
            {
                PaymentTerm other = obj as PaymentTerm;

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
