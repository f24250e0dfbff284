using System;
using System.Collections;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Forms;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.EPM
{
    /// <summary>
    /// This class handles communication with EPM.
    /// </summary>
    internal class EPMHelper
    {
        /// <summary>
        /// Every script is executed against this product id and the constructor looks EPM up by it,
        /// so changing it cuts all EPM communication.
        /// </summary>
        private const short EPMPRODUCTID = 3259;    // <--- Please note that this id should NEVER change !
        private DexApplication _dexApp;
        private DexProduct _epm;
        private short _productId;
        private short _mainModuleId;
        private short _mainModuleIndex;
        private bool _epmInstalled;
        private Hashtable _moduleUpdates;

        // This class is used to store temporary information about a module that will be send to EPM
        private class ModuleInfo
        {
            public short ModuleId;
            public short ModuleIndex;
            public string ProductNameInSetFile;
            public string ProductTitle;
            public string SupportedGPVersion;
            public byte ReleaseNumber;
            public byte MajorVersion;
            public byte MinorVersion;
            public short BuildNumber;
            public string ReleaseNotes;
            public string ProductNameInAboutBox;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal EPMHelper(DexApplication dexApp, short productId, short mainModuleId, short mainModuleIndex)
        {
            _epm = null;
            _epmInstalled = false;
            _moduleUpdates = null;

            if (dexApp == null) {
                throw new ArgumentNullException("dexApp");
            }

            _dexApp = dexApp;
            _productId = productId;
            _mainModuleId = mainModuleId;
            _mainModuleIndex = mainModuleIndex;

            // See if EPM is installed
            try {
                // The indexer is expected to throw when the product is absent; any exception here
                // is read as "EPM not installed" and leaves _epm null.
                _epm = _dexApp.Products[EPMPRODUCTID];
                _epmInstalled = true;
            } catch {
                _epmInstalled = false;
            }

            // Callbacks are hooked only when EPM is present, so without it neither
            // RegistrationChanged nor the product info push ever fires.
            if (_epmInstalled) {
                // Register needed event handlers
                DexMethod method = new DexMethod(_epm, _epm.Forms["EBS_API_2"], DexMethodType.ExecuteCallback, "Request_ProductInfoUpdate");
                method.Executed += new EventHandler(EPMProductInfoUpdate_Executed);
                method = new DexMethod(_epm, _epm.Forms["EBS_API_1"], DexMethodType.ExecuteCallback, "Notify_RegistrationChange");
                method.Executed += new EventHandler(EPMNotifyRegistrationChange_Executed);
            }
        }

        /// <summary>
        /// Updates EPM module/library information for a particular module.
        /// NOTE: The changes WILL NOT go into effect until the next time
        /// the application is launched.
        /// </summary>
        internal void UpdateModuleInfo(short moduleId, short moduleIndex, string productNameInSetFile, string productTitle, string supportedGPVersion, byte releaseNumber, byte majorVersion, byte minorVersion, short buildNumber, string releaseNotes, string productNameInAboutBox)
        {
            // Created on the first update only. While it stays null the product info callback
            // sends nothing to EPM.
            if (_moduleUpdates == null) {
                _moduleUpdates = new Hashtable();
            }

            // Hashtable returns null for a missing key, so the first update for a module id
            // creates its entry and later calls overwrite it. Keyed by id only, so two calls with
            // the same id but different indexes keep just the last index.
            ModuleInfo module = (ModuleInfo)_moduleUpdates[moduleId];

            if (module == null) {
                module = new ModuleInfo();
                _moduleUpdates[moduleId] = module;
            }
            module.ModuleId = moduleId;
            module.ModuleIndex = moduleIndex;
            module.ProductNameInSetFile = productNameInSetFile;
            module.ProductTitle = productTitle;
            module.SupportedGPVersion = supportedGPVersion;
            module.ReleaseNumber = releaseNumber;
            module.MajorVersion = majorVersion;
            module.MinorVersion = minorVersion;
            module.BuildNumber = buildNumber;
            // Throws NullReferenceException when releaseNotes is null; pass an empty string
            // instead. Only "\n" is removed, so a "\r\n" pair leaves its "\r" in place.
            module.ReleaseNotes = releaseNotes.Replace("\n", "");
            module.ProductNameInAboutBox = productNameInAboutBox;
        }

        /// <summary>
        /// This handles the RegistrationChanged event.
        /// </summary>
        internal event EventHandler RegistrationChanged;

        /// <summary>
        /// Returns true if EPM is installed. False if not.
        /// </summary>
        internal bool EPMInstalled
        {
            get
            {
                return _epmInstalled;
            }
        }

        /// <summary>
        /// Shows the "About Box" within EPM. By default, it will show
        /// the main About box. To show a different screen
        /// (e.g., Advantage Analytic), specify the appropriate moduleId, etc.
        /// </summary>
        internal void ShowAboutBox(short moduleId, string ProductNameOverride, string releaseNotes)
        {
            // Passed unchanged as the third Open_AboutBox argument; every overload sends 1.
            short flag = 1;

            using (DexScript script = _dexApp.CreateScript()) {
                script.Append("call Open_AboutBox of form EBS_API_1, ");
                script.Append(_productId);
                script.Append(", ");
                script.Append(moduleId);
                script.Append(", ");
                script.Append(flag);
                script.Append(", ");
                script.AppendEscapedString(releaseNotes);
                script.Append(", ");
                script.AppendEscapedString(ProductNameOverride);
                script.Append(", ");
                // The last argument is always sent empty; Open_AboutBox still expects six
                // arguments.
                script.AppendEscapedString("");
                script.Append(";");
                // This and the other script calls below do not check EPMInstalled; only
                // IsRegistered and IsActivated do. Without EPM the product lookup here is the same
                // one that threw in the constructor.
                script.Execute(_dexApp.Products[EPMPRODUCTID]);
            }
        }

        internal void ShowAboutBox(short moduleId)
        {
            this.ShowAboutBox(moduleId, "", "");
        }

        internal void ShowAboutBox(short moduleId, string releaseNotes)
        {
            this.ShowAboutBox(moduleId, "", releaseNotes);
        }

        internal void ShowAboutBox(string releaseNotes)
        {
            this.ShowAboutBox(_mainModuleId, "", releaseNotes);
        }

        internal void ShowAboutBox()
        {
            this.ShowAboutBox(_mainModuleId, "", "");
        }

        /// <summary>
        /// Shows the "Registration" screen for the indicated module.
        /// By default, it will show the main Registration screen.
        /// To show a different screen (e.g., Advantage Analytic), specify
        /// the appropriate moduleId, etc.
        /// </summary>
        internal void ShowRegistrationEntry(short moduleId)
        {
            using (DexScript script = _dexApp.CreateScript()) {

                // From host major version 8 onward the registration screen is opened through
                // EBS_API_2; earlier versions use EBS_API_1. The remaining arguments are the same
                // for both.
                if (_dexApp.MainProductVersionInfo.Version.Major >= 8) {
                    script.Append("call Open_Registration of form EBS_API_2, ");
                }
                else {
                    script.Append("call Open_Registration of form EBS_API_1, ");
                }
                script.Append(_productId);
                script.Append(", ");
                script.Append(moduleId);
                script.Append(", true;");
                script.Execute(_dexApp.Products[EPMPRODUCTID]);
            }
        }

        internal void ShowRegistrationEntry()
        {
            this.ShowRegistrationEntry(_mainModuleId);
        }

        /// <summary>
        /// Activates the indicated module.  Returns true if it is now 
        /// activated (either by this method or by previous call to activate).
        /// Returns false if no module is activated.
        /// NOTE: Changes that occur here are immediately registered by EPM.
        /// </summary>
        internal bool ActivateModule(short moduleId)
        {
            // A one-slot buffer; AddBooleanReturnStatement copies lSuccess into slot 0 once the
            // script has run.
            BoolArrayDataHandler isOk = new BoolArrayDataHandler(1);

            using (DexScript script = _dexApp.CreateScript(isOk)) {

                script.Locals.Add("lSuccess", DexPrimitiveDataType.BOOL);
                script.Append("call ActivateMe of form EBS_API_1, ");
                script.Append(_productId);
                script.Append(", ");
                script.Append(moduleId);
                script.Append(", lSuccess;");
                script.AddBooleanReturnStatement("lSuccess");
                script.Execute(_dexApp.Products[EPMPRODUCTID]);
            }
            // The result is read only after the using block has disposed the script, so the
            // handler must already hold the value by then.
            return (isOk.Array[0]);
        }

        internal bool ActivateModule()
        {
            return this.ActivateModule(_mainModuleId);
        }

        /// <summary>
        /// Deactivates the indicated module.  Returns true if it is now 
        /// deactivated (either by this method or by previous call to deactivate).
        /// Returns false if no module is deactivated.
        /// NOTE: Changes that occur here are immediately registered by EPM.
        /// </summary>
        internal bool DeactivateModule(short moduleId)
        {
            BoolArrayDataHandler isOk = new BoolArrayDataHandler(1);

            using (DexScript script = _dexApp.CreateScript(isOk)) {

                script.Locals.Add("lSuccess", DexPrimitiveDataType.BOOL);
                script.Append("call DeactivateMe of form EBS_API_1, ");
                script.Append(_productId);
                script.Append(", ");
                script.Append(moduleId);
                script.Append(", lSuccess;");
                script.AddBooleanReturnStatement("lSuccess");
                script.Execute(_dexApp.Products[EPMPRODUCTID]);
            }
            return (isOk.Array[0]);
        }

        internal bool DeactivateModule()
        {
            return this.DeactivateModule(_mainModuleId);
        }

        /// <summary>
        /// Returns true if the indicated module is Registered.
        /// Returns false if the indicated module is NOT Registered.
        /// </summary>
        internal bool IsRegistered(short moduleId)
        {
            BoolArrayDataHandler isOk = new BoolArrayDataHandler(1);

            // Without EPM this reports false, never an error, so "not installed" and "not
            // registered" look the same to callers.
            if (this.EPMInstalled) {

                using (DexScript script = _dexApp.CreateScript(isOk)) {

                    script.Locals.Add("lSuccess", DexPrimitiveDataType.BOOL);
                    script.Append("call IsRegistered of form EBS_API_1, ");
                    script.Append(_productId);
                    script.Append(", ");
                    script.Append(moduleId);
                    script.Append(", lSuccess;");
                    script.AddBooleanReturnStatement("lSuccess");
                    script.Execute(_dexApp.Products[EPMPRODUCTID]);
                }
                return (isOk.Array[0]);
            }
            return (false);
        }

        internal bool IsRegistered()
        {
            return this.IsRegistered(_mainModuleId);
        }

        /// <summary>
        /// Returns true if the indicated module is Activated.
        /// Returns false if the indicated module is NOT Activated.
        /// </summary>
        internal bool IsActivated(short moduleId)
        {
            BoolArrayDataHandler isOk = new BoolArrayDataHandler(1);

            // Same rule as IsRegistered: with EPM absent the answer is false.
            if (this.EPMInstalled) {

                using (DexScript script = _dexApp.CreateScript(isOk)) {

                    script.Locals.Add("lSuccess", DexPrimitiveDataType.BOOL);
                    script.Append("call IsActivated of form EBS_API_1, ");
                    script.Append(_productId);
                    script.Append(", ");
                    script.Append(moduleId);
                    script.Append(", lSuccess;");
                    script.AddBooleanReturnStatement("lSuccess");
                    script.Execute(_dexApp.Products[EPMPRODUCTID]);
                }
                return (isOk.Array[0]);
            }
            return (false);
        }

        internal bool IsActivated()
        {
            return this.IsActivated(_mainModuleId);
        }

        /// <summary>
        /// This handles the Executed event for Request_ProductInfoUpdate callback from EPM.
        /// </summary>
        private void EPMProductInfoUpdate_Executed(object sender, EventArgs e)
        {
            // Both values are fixed at 1 for every module sent to Update_ProductInfo.
            short longFormat = 1;
            short flag = 1;

            // Runs when EPM asks for product info, and replays every module stored by
            // UpdateModuleInfo. Each module gets its own script, and the lSuccess result is never
            // read back.
            if (_moduleUpdates != null) {

                foreach (ModuleInfo module in _moduleUpdates.Values) {

                    using (DexScript script = _dexApp.CreateScript()) {
                        script.Locals.Add("lSuccess", DexPrimitiveDataType.BOOL);
                        script.Append("call Update_ProductInfo of form EBS_API_2, ");
                        script.Append(_productId);
                        script.Append(", ");
                        script.Append(module.ModuleId);
                        script.Append(", ");
                        script.Append(module.ModuleIndex);
                        script.Append(", ");
                        script.Append(longFormat);
                        script.Append(", ");
                        script.AppendEscapedString(module.ProductNameInSetFile);
                        script.Append(", ");
                        script.AppendEscapedString(module.ProductTitle);
                        script.Append(", ");
                        script.AppendEscapedString(module.SupportedGPVersion);
                        script.Append(", ");
                        script.Append(module.ReleaseNumber);
                        script.Append(", ");
                        script.Append(module.MajorVersion);
                        script.Append(", ");
                        script.Append(module.MinorVersion);
                        script.Append(", ");
                        script.Append(module.BuildNumber);
                        script.Append(", ");
                        script.Append(flag);
                        script.Append(", ");
                        script.AppendEscapedString(module.ReleaseNotes);
                        // The success flag sits between the release notes and the About box name
                        // in the argument list; the order must match what Update_ProductInfo
                        // expects.
                        script.Append(", lSuccess, ");
                        script.AppendEscapedString(module.ProductNameInAboutBox);
                        script.Append(";");
                        script.Execute(_dexApp.Products[EPMPRODUCTID]);
                    }
                }
            }
        }

        /// <summary>
        /// This handles the Executed event for Notify_RegistrationChange callback from EPM.
        /// </summary>
        private void EPMNotifyRegistrationChange_Executed(object sender, EventArgs e)
        {
            // The handler is copied to no local first, so unsubscribing on another thread between
            // the check and the call could raise a NullReferenceException.
            if (this.RegistrationChanged != null) {
                this.RegistrationChanged(this, EventArgs.Empty);
            }
        }
    }
}
