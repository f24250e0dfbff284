/*
 * Supplies the framework session with state read from the running application: system database
 * name, company, user, user date, version and module registration. The constructor fetches the
 * system database name by running a generated script. It then snapshots the company, user and date
 * globals, and subscribes to the company-switch and date-change OK buttons and to the date-change
 * procedure. Those handlers re-read the globals and raise the base change notifications only when
 * a value differs from the snapshot. Version data is fetched once on demand, and Dispose or the
 * finalizer unmaps the subscriptions.
 */
namespace LannoTro.GPFramework
{
    using System;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Data.Common;
    using Tamersoft.DexToNET;
    using Tamersoft.DexToNET.Handlers;

    public class DexToNETGPSession : GPSession
    {
        private DexApplication _dexApp;
        private Version _version;
        private string _versionString;
        private string _systemDbName;
        private short _currentCompanyId;
        private string _currentUserId;
        private DateTime _currentUserDate;

        public DexToNETGPSession(DexApplication dexApp)
        {
            // Ensure that the argument is valid.
            if (dexApp == null)
            {
                throw new ArgumentNullException("dexApp");
            }

            _dexApp = dexApp;

            // Initialize the system database name.
            var arrayHandler = new StringArrayDataHandler(1);

            using (var script = _dexApp.CreateScript(arrayHandler))
            {
                script.Locals.Add("lSysDb", DexPrimitiveDataType.Char);
                script.Append("lSysDb = GetSystemDatabaseName();\r\n");
                script.AddStringReturnStatement("lSysDb");
                script.Execute(_dexApp.MainProduct);

                _systemDbName = arrayHandler.Array[0];
            }

            // Initialize the current company's identifier.
            _currentCompanyId = (short) _dexApp.MainProduct.Globals["Company ID"].Value;
            _currentUserId = (string) _dexApp.MainProduct.Globals["User ID"].Value;
            _currentUserDate = (DateTime) _dexApp.MainProduct.Globals["User Date"].Value;

            // The date built here is treated as unset and replaced by today's local date at
            // midnight.
            if (_currentUserDate == new DateTime(1900, 1, 1))
            {
                _currentUserDate = DateTime.Now.Date;
            }

            // Subscriptions are made after the snapshot fields are filled, so the handlers always
            // compare against initialized values. Dispose(bool) calls UnMapEvents on these same
            // window and procedure objects.
            _dexApp.MainProduct.Forms["Switch Company"].Windows["Switch Company"].Fields["OK Button"].ValueChanged +=
                switchCompanyWindow_OKButton_ValueChanged;

            _dexApp.MainProduct.Forms["Switch Date"].Windows["SY_Set_User_Date"].Fields["OK Button"].ValueChanged +=
                switchDateWindow_OKButton_ValueChanged;

            _dexApp.MainProduct.Procedures["smChangeUserDate"].Executed += smChangeUserDate_Executed;
        }

        ~DexToNETGPSession()
        {
            Dispose(false);
        }

        #region Protected Properties

        protected override short CurrentCompanyId
        {
            get { return _currentCompanyId; }
        }

        protected override string CurrentUserId
        {
            get { return _currentUserId; }
        }

        #endregion

        #region Public Properties

        public override Version Version
        {
            get
            {
                // CacheVersionInfo sets both version fields together, so the first read of either
                // property runs the script once and later reads use the cache.
                if (_version == null)
                {
                    CacheVersionInfo();
                }

                return _version;
            }
        }

        public override string VersionString
        {
            get
            {
                if (_versionString == null)
                {
                    CacheVersionInfo();
                }

                return _versionString;
            }
        }

        public override string SystemDbName
        {
            get { return _systemDbName; }
        }

        public override DateTime CurrentUserDate
        {
            get { return _currentUserDate; }
        }

        public override bool IsInventoryRegistered
        {
            get {
                // Not cached: each read indexes the Module Registered array global by the INVEN
                // constant's value, so it reflects the registration at that moment.
                return (bool)_dexApp.MainProduct.Globals["Module Registered"][
                    (int)_dexApp.MainProduct.Constants["INVEN"].Value].Value;
            }
        }

        #endregion

        #region Event Handlers

        private void switchCompanyWindow_OKButton_ValueChanged(object sender, EventArgs e)
        {
            var currentUserId = (string) _dexApp.MainProduct.Globals["User ID"].Value;

            // The user is checked before the company, so when both change, OnCurrentUserChanged
            // fires while _currentCompanyId still holds the old company.
            if (!currentUserId.Equals(_currentUserId))
            {
                _currentUserId = currentUserId;
                OnCurrentUserChanged();
            }

            var currentCompanyId = (short) _dexApp.MainProduct.Globals["Company ID"].Value;

            if (currentCompanyId != _currentCompanyId)
            {
                _currentCompanyId = currentCompanyId;
                OnCurrentCompanyChanged();
            }
        }

        private void switchDateWindow_OKButton_ValueChanged(object sender, EventArgs e)
        {
            // If both this handler and smChangeUserDate_Executed run for one date change, the
            // second finds the field already updated and raises nothing.
            var currentUserDate = (DateTime) _dexApp.MainProduct.Globals["User Date"].Value;

            if (currentUserDate != _currentUserDate)
            {
                _currentUserDate = currentUserDate;
                OnCurrentUserDateChanged();
            }
        }

        private void smChangeUserDate_Executed(object sender, EventArgs e)
        {
            var currentUserDate = (DateTime) _dexApp.MainProduct.Globals["User Date"].Value;

            if (currentUserDate != _currentUserDate)
            {
                _currentUserDate = currentUserDate;
                OnCurrentUserDateChanged();
            }
        }

        #endregion

        #region Other Protected Methods

        [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities",
            Justification = "This method is ensured to only be called by the core framework supplied by LannoTro.")]
        public override IDbDataAdapter CreateAdapter(IDbCommand selectCommand)
        {
            // NOTE: This is called on a different thread.
            // The adapter comes from the command's own provider, so on SQL Server it is a SqlDataAdapter.
            IDbDataAdapter adapter = DbProviderFactories.GetFactory((DbConnection) selectCommand.Connection).CreateDataAdapter();
            // The command's connection must derive from DbConnection, or the cast above throws
            // InvalidCastException. The command is attached unchanged, connection included.
            adapter.SelectCommand = selectCommand;
            return adapter;
        }

        #endregion

        #region Other Public Methods

        public override void Dispose()
        {
            // Events are unmapped before base.Dispose, and SuppressFinalize stops the finalizer
            // from repeating the unmapping.
            Dispose(true);
            GC.SuppressFinalize(this);
            base.Dispose();
        }

        #endregion

        #region Other Private Methods

        protected override IDbConnection CreateConnection(string databaseName)
        {
            // Create a database connection using the default settings.
            IDbConnection connection = _dexApp.CreateDbConnection(DefaultDb.Company);
            // The connection is created for the company default and then switched to the requested
            // database name.
            connection.ChangeDatabase(databaseName);

            return connection;
        }

        private void CacheVersionInfo()
        {
            int major, minor, build;
            char type;

            var arrayHandler = new Int16ArrayDataHandler(4);

            using (var script = _dexApp.CreateScript(arrayHandler))
            {
                script.Locals.Add("lMajor", DexPrimitiveDataType.Integer);
                script.Locals.Add("lMinor", DexPrimitiveDataType.Integer);
                script.Locals.Add("lBuild", DexPrimitiveDataType.Integer);
                script.Locals.Add("lType", DexPrimitiveDataType.Integer);

                // Both calls assign lMajor and lMinor, so the second call's values are the ones
                // returned. lType comes only from the first call and lBuild only from the second.
                script.Append("lMajor = Runtime_GetModuleInfo(0, 65, lMinor, lType);\r\n");
                script.Append("lMajor = Runtime_GetModuleInfo(0, 66, lMinor, lBuild);\r\n");

                // Return statements fill the handler array in this order, so indices 0 to 3 hold
                // major, minor, build and type.
                script.AddIntegerReturnStatement("lMajor");
                script.AddIntegerReturnStatement("lMinor");
                script.AddIntegerReturnStatement("lBuild");
                script.AddIntegerReturnStatement("lType");

                script.Execute(_dexApp.MainProduct);

                major = arrayHandler.Array[0];
                minor = arrayHandler.Array[1];
                build = arrayHandler.Array[2];
                short typeCode = arrayHandler.Array[3];

                // Type codes 1 to 5 each map to a letter; any other code, including 0, gives '.'.
                switch (typeCode)
                {
                    case 1:
                        type = 'a';
                        break;

                    case 2:
                        type = 'b';
                        break;

                    case 3:
                        type = 'c';
                        break;

                    case 4:
                        type = 'g';
                        break;

                    case 5:
                        type = 'm';
                        break;

                    default:
                        type = '.';
                        break;
                }

                _version = new Version(major, minor, build);
                // Example: major 10, minor 5, build 1061 and type code 4 give "10.05g1061". Minor
                // is padded to two digits, the build is not, and the type letter appears only in
                // the string, not in Version.
                _versionString = Convert.ToString(major) + '.' + Convert.ToString(minor).PadLeft(2, '0') + type +
                                Convert.ToString(build);
            }
        }

        private void Dispose(bool disposing)
        {
            // The disposing flag is ignored, so Dispose and the finalizer do the same unmapping.
            // Any exception from the lookups or UnMapEvents is swallowed inside the try.
            if (_dexApp != null)
            {
                try
                {
                    DexWindow switchCompanyWindow = _dexApp.MainProduct.Forms["Switch Company"].Windows["Switch Company"];
                    switchCompanyWindow.UnMapEvents(this);
                    _dexApp.MainProduct.Forms["Switch Date"].Windows["SY_Set_User_Date"].UnMapEvents(this);
                    _dexApp.MainProduct.Procedures["smChangeUserDate"].UnMapEvents(this);
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
