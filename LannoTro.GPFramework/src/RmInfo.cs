/*
 * Holds the company's receivables setup. The default price level is read from the first row of
 * RM40101 when the object is built, and an RmEftInfo is created on first request.
 */
using System;
using System.Data;

namespace LannoTro.GPFramework
{
    public class RmInfo
    {
        private Company _company;
        private RmEftInfo _rmEftInfo;
        private string _priceLevelId;

        internal RmInfo(Company company)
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
        /// Gets the EFT information
        /// </summary>
        public RmEftInfo EftInfo
        {
            // The RmEftInfo is built, with this RmInfo passed in, on the first read and then
            // cached, so every later read returns the same instance.
            get
            {
                if (_rmEftInfo != null)
                {
                    return _rmEftInfo;
                }

                _rmEftInfo = new RmEftInfo(this);
                return _rmEftInfo;
            }
        }

        /// <summary>
        /// Gets the Price Level Id
        /// </summary>
        public string PriceLevelId
        {
            get { return _priceLevelId; }
        }


        /// <summary>
        /// Runs from the constructor. An empty setup table throws, so no RmInfo exists without a
        /// price level.
        /// </summary>
        private void Refresh()
        {
            using (IDbConnection cn = _company.CreateConnection())
            using (IDbCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM [dbo].[RM40101]";

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    if (!rdr.Read()) { throw new ArgumentOutOfRangeException("Rm setup not found."); }
                    _priceLevelId = ((string)rdr["PRCLEVEL"]).TrimEnd();
                }
            }
        }
    }
}
