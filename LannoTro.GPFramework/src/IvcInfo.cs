/*
 * Reads the company's inventory setup row when the object is built, and exposes its location code
 * and its currency and quantity decimal places as read-only values.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
    public class IvcInfo
    {
        private Company _company;
        private String _locationCode;
        private short _decimalPlacesCurrency;
        private short _decimalPlacesQuantities;

        /// <summary>
        /// The constructor queries the database at once, so creating an IvcInfo needs a working
        /// connection and fails if the setup table is empty. The company is not null-checked before
        /// use.
        /// </summary>
        internal IvcInfo(Company company)
        {
            _company = company;
            //get the setup data for the company
            this.Refresh();
        }

        public Company Company
        {
            get { return _company; }
        }

        /// <summary>
        /// Gets the Location Id
        /// </summary>
        public string Location
        {
            get { return _locationCode; }
        }


        /// <summary>
        /// Gets the Decimal Place Currency
        /// </summary>
        public short DecimalPlacesCurrency
        {
            get { return _decimalPlacesCurrency;  }
        }

        /// <summary>
        /// Gets the Decimal Place Quantities
        /// </summary>
        public short DecimalPlacesQuantities
        {
            get { return _decimalPlacesQuantities; }
        }


        private void Refresh()
        {
            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM [dbo].[IVC40100]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read()) { throw new ArgumentOutOfRangeException("Ivc setup not found."); }
                    _locationCode = ((string)rdr["LOCNCODE"]).TrimEnd();
                    // These are unboxing casts, so both columns must come back as 16-bit integers.
                    // Only the first row of the table is read.
                    _decimalPlacesCurrency = (short)rdr["DECPLCUR"];
                    _decimalPlacesQuantities = (short)rdr["DECPLQTY"];
                }
            }
        }
    }
}
