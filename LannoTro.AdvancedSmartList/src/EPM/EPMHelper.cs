using System;
using System.Collections;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.EPM
{
	///  <summary>
	/// Helper class for interacting with EPM
	/// </summary>

	internal class EPMHelper
	{
		/// <summary>
		/// Product id under which the package manager is looked up in the host's product list;
		/// every script in this class is executed in that product's context.
		/// </summary>
		private const short EPMPRODUCTID = 3259;

		private DexApplication _dexApp = null;                          // Dynamics application used to call EPM methods
		private DexProduct _epm = null;                                 // EPM product

		private short _productId = 0;                                   // Dynamic product Id
		private short _mainModuleId = 0;                                // Dynamic module id used when the 'ModuleId' parameter (in helper methods) is 0
		private short _mainModuleIndex = 0;                             // Dynamic module index

		private bool _epmInstalled = false;                             // True if EPM is installed

		/// <summary>
		/// Keyed by module id, so a second UpdateModuleInfo call for the same module overwrites the
		/// earlier values instead of adding a second entry. Stays null until the first update.
		/// </summary>
		private Hashtable _moduleUpdates = null;                        // Contains updates maintained between calls

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Initialize the helper class
		/// </summary>
		/// <param name="dexApp">DexToNET Dynamics application</param>
		/// <param name="productId">Dynamics product Id</param>
		/// <param name="mainModuleId">Dynamics module Id</param>
		/// <param name="mainModuleIndex">Dynamics module index</param>

		internal EPMHelper(DexApplication dexApp, short productId, short mainModuleId, short mainModuleIndex)
		{
			// Every other member calls through _dexApp, so a null application is rejected here
			// rather than failing later inside a script call.
			if (dexApp == null)
			{
				throw new ArgumentNullException("dexApp");
			}

			_dexApp = dexApp;
			_productId = productId;
			_mainModuleId = mainModuleId;
			_mainModuleIndex = mainModuleIndex;

			// A failed lookup of the product is taken to mean the package manager is not
			// installed. Any exception counts, and no further detail is kept.
			try
			{
				_epm = _dexApp.Products[EPMPRODUCTID];
				_epmInstalled = true;
			}
			catch
			{
				_epmInstalled = false;
			}

			// The event hooks are wired only when the product exists, because the method objects
			// need its forms.
			if (_epmInstalled)
			{
				// These lines must be block controlled if any of the EPM methods are wrapped into a method in this class
				DexMethod reqProdInfoUpdateMethod = new DexMethod(_epm, _epm.Forms["EBS_API_2"], DexMethodType.Bitmap, "Request_ProductInfoUpdate");
				// When the package manager asks for product info, the cached module updates are
				// pushed to it.
				reqProdInfoUpdateMethod.Executed += new EventHandler(EPMProductInfoUpdate_Executed);
				DexMethod notifyRegChgMethod = new DexMethod(_epm, _epm.Forms["EBS_API_1"], DexMethodType.Bitmap, "Notify_RegistrationChange");
				notifyRegChgMethod.Executed += new System.EventHandler(EPMNotifyRegistrationChange_Executed);
			}
		}


		#region product name/version methods

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Update the module info cache with new version info
		/// </summary>
		/// <param name="moduleId">ModuleId #</param>
		/// <param name="moduleIndex">Module index</param>
		/// <param name="productNameInSetFile">Name of module in set file</param>
		/// <param name="productTitle">Title of module</param>
		/// <param name="supportedGPVersion">GP version module works with</param>
		/// <param name="releaseNumber">Release #</param>
		/// <param name="majorVersion">Major version</param>
		/// <param name="minorVersion">Minor version</param>
		/// <param name="buildNumber">Build #</param>
		/// <param name="releaseNotes">Release notes to show in module's 'About' box</param>
		/// <param name="productNameInAboutBox">Product name to show in module's 'About' box</param>
		///	<remarks>
		/// This function performs no validation of parameters
		/// </remarks>

		internal void UpdateModuleInfo(short moduleId, short moduleIndex, string productNameInSetFile, string productTitle, string supportedGPVersion,
										byte releaseNumber, byte majorVersion, byte minorVersion, short buildNumber, string releaseNotes,
										string productNameInAboutBox)
		{
			#region Create ModuleInfo structure

			// The table is created lazily, so the product info handler must still cope with a null
			// table.
			if (_moduleUpdates == null)
			{
				_moduleUpdates = new Hashtable();
			}

			ModuleInfo mInfo = (ModuleInfo)_moduleUpdates[moduleId];

			if (mInfo == null)
			{
				mInfo = new ModuleInfo();
				_moduleUpdates[moduleId] = mInfo;
			}

			#endregion

			mInfo.ModuleId = moduleId;
			mInfo.ModuleIndex = moduleIndex;
			mInfo.ProductNameInSetFile = productNameInSetFile;
			mInfo.ProductTitle = productTitle;
			mInfo.SupportedGPVersion = supportedGPVersion;
			mInfo.ReleaseNumber = releaseNumber;
			mInfo.MajorVersion = majorVersion;
			mInfo.MinorVersion = minorVersion;
			mInfo.BuildNumber = buildNumber;
			// Newlines are stripped from the release notes before they are stored. A null value
			// throws here, even though the method does no other validation.
			mInfo.ReleaseNotes = releaseNotes.Replace("\n", "");
			mInfo.ProductNameInAboutBox = productNameInAboutBox;
		}

		#endregion


		#region show 'About' and 'Registration' boxes

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Show the EPM 'About' box for a module
		/// </summary>
		/// <param name="moduleId">ModuleId #</param>
		/// <param name="ProductNameOverride">Product name to show instead of the registered one</param>
		/// <param name="releaseNotes">Release notes to show</param>

		internal void ShowAboutBox(short moduleId, string ProductNameOverride, string releaseNotes)
		{
			// Passed as the third argument of Open_AboutBox. It is always 1 here.
			short showAboutBoxText = (short)1;

			using (DexScript script = _dexApp.CreateScript())
			{
				script.Append("call Open_AboutBox of form EBS_API_1, ");
				script.Append(this._productId);
				script.Append(", ");
				script.Append(moduleId);
				script.Append(", ");
				script.Append(showAboutBoxText);
				script.Append(", ");
				// Strings go through AppendEscapedString so that quotes in the text cannot break
				// the generated script.
				script.AppendEscapedString(releaseNotes);
				script.Append(", ");
				script.AppendEscapedString(ProductNameOverride);
				script.Append(", ");
				// The icon argument is always passed empty.
				script.AppendEscapedString("");  // don't support overriding icon right now
				script.Append(";");

				script.Execute(_dexApp.Products[EPMPRODUCTID]);
			}
		}

		/// <summary>
		/// Convenience overloads: an empty product name and empty release notes fall back to the
		/// registered values, and the module defaults to the main module id.
		/// </summary>
		internal void ShowAboutBox(short moduleId)
		{
			ShowAboutBox(moduleId, "", "");
		}

		internal void ShowAboutBox(short moduleId, string releaseNotes)
		{
			ShowAboutBox(moduleId, "", releaseNotes);
		}

		internal void ShowAboutBox(string releaseNotes)
		{
			ShowAboutBox(this._mainModuleId, "", releaseNotes);
		}
		internal void ShowAboutBox()
		{
			ShowAboutBox(this._mainModuleId, "", "");
		}

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Show the EPM 'Enter Registration' box
		/// </summary>
		/// <param name="moduleId">Id for product that package was registered to</param>

		internal void ShowRegistrationEntry(short moduleId)
		{
			// ShowAboutBox and ShowRegistrationEntry do not check EPMInstalled, so without the
			// product they fail when the script runs.
			using (DexScript script = _dexApp.CreateScript())
			{
				// This logic must match the corresponding version check in EPM
				if (_dexApp.MainProductVersionInfo.Version.Major >= 8)
				{
					// Host major version 8 and above uses form EBS_API_2; older versions use
					// EBS_API_1. The trailing true is the third argument.
					script.Append("call Open_Registration of form EBS_API_2, ");
				}
				else
				{
					script.Append("call Open_Registration of form EBS_API_1, ");
				}

				script.Append(this._productId);
				script.Append(", ");
				script.Append(moduleId);
				script.Append(", true;");

				script.Execute(_dexApp.Products[EPMPRODUCTID]);
			}
		}

		internal void ShowRegistrationEntry()
		{
			ShowRegistrationEntry(this._mainModuleId);
		}

		#endregion


		#region registration related methods

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Activate a module
		/// </summary>
		/// <param name="moduleId">ModuleId #</param>
		/// <returns>True if activated successfully, false otherwise</returns>
		/// <seealso cref='DeactivateModule'/>

		internal bool ActivateModule(short moduleId)
		{
			// A one-slot handler receives the Boolean local lSuccess that the script returns. The
			// result is read back as Array[0].
			BoolArrayDataHandler handler = new BoolArrayDataHandler(1);

			using (DexScript script = _dexApp.CreateScript(handler))
			{
				script.Locals.Add("lSuccess", DexPrimitiveDataType.Bool);
				script.Append("call ActivateMe of form EBS_API_1, ");
				script.Append(this._productId);
				script.Append(", ");
				script.Append(moduleId);
				script.Append(", lSuccess;");
				script.AddBooleanReturnStatement("lSuccess");
				script.Execute(_dexApp.Products[EPMPRODUCTID]);
			}

			return handler.Array[0];
		}

		internal bool ActivateModule()
		{
			return ActivateModule(this._mainModuleId);
		}

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Deactivate a module
		/// </summary>
		/// <param name="moduleId">ModuleId #</param>
		/// <returns>True if deactivated successfully, false otherwise</returns>
		/// <seealso cref='ActivateModule'/>

		internal bool DeactivateModule(short moduleId)
		{
			// Same pattern as ActivateModule, calling DeactivateMe instead.
			BoolArrayDataHandler handler = new BoolArrayDataHandler(1);

			using (DexScript script = _dexApp.CreateScript(handler))
			{
				script.Locals.Add("lSuccess", DexPrimitiveDataType.Bool);
				script.Append("call DeactivateMe of form EBS_API_1, ");
				script.Append(this._productId);
				script.Append(", ");
				script.Append(moduleId);
				script.Append(", lSuccess;");
				script.AddBooleanReturnStatement("lSuccess");
				script.Execute(_dexApp.Products[EPMPRODUCTID]);
			}

			return handler.Array[0];
		}

		internal bool DeactivateModule()
		{
			return DeactivateModule(this._mainModuleId);
		}

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Check registration status of a module
		/// </summary>
		/// <param name="moduleId">ModuleId #</param>
		/// <returns>True if registered, false otherwise</returns>
		/// <seealso cref='IsActivated'/>

		internal bool IsRegistered(short moduleId)
		{
			// The handler is built before the installed check, so it is created even when the
			// method returns early.
			BoolArrayDataHandler handler = new BoolArrayDataHandler(1);

			// With the product missing this returns false rather than running a script, so "not
			// installed" reads the same as "not registered".
			if (!this.EPMInstalled)
			{
				return false;
			}

			using (DexScript script = _dexApp.CreateScript(handler))
			{
				script.Locals.Add("lSuccess", DexPrimitiveDataType.Bool);
				script.Append("call IsRegistered of form EBS_API_1, ");
				script.Append(this._productId);
				script.Append(", ");
				script.Append(moduleId);
				script.Append(", lSuccess;");
				script.AddBooleanReturnStatement("lSuccess");
				script.Execute(_dexApp.Products[EPMPRODUCTID]);
			}

			return handler.Array[0];
		}

		internal bool IsRegistered()
		{
			return IsRegistered(this._mainModuleId);
		}

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Check activation status of a module
		/// </summary>
		/// <param name="moduleId">ModuleId #</param>
		/// <returns>True if activated, false otherwise</returns>
		/// <seealso cref='IsRegistered'/>

		internal bool IsActivated(short moduleId)
		{
			BoolArrayDataHandler handler = new BoolArrayDataHandler(1);

			// Same fallback as IsRegistered: false when the package manager is absent.
			if (!this.EPMInstalled)
			{
				return false;
			}

			using (DexScript script = _dexApp.CreateScript(handler))
			{
				script.Locals.Add("lSuccess", DexPrimitiveDataType.Bool);
				script.Append("call IsActivated of form EBS_API_1, ");
				script.Append(this._productId);
				script.Append(", ");
				script.Append(moduleId);
				script.Append(", lSuccess;");
				script.AddBooleanReturnStatement("lSuccess");
				script.Execute(_dexApp.Products[EPMPRODUCTID]);
			}

			return handler.Array[0];

		}

		internal bool IsActivated()
		{
			return IsActivated(this._mainModuleId);
		}

		#endregion


		#region private members

		#region private methods

		#region DynamicsMethodExectuted handlers

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Update EPM with updated module versions
		/// </summary>
		/// <seealso cref='UpdateModuleInfo'/>

		private void EPMProductInfoUpdate_Executed(object sender, EventArgs e)
		{
			// Both flags are sent as 1 for every module.
			short pckgEnabled = (short)1;
			short pckgPresent = (short)1;

			// Nothing was ever registered through UpdateModuleInfo, so there is nothing to send.
			if (this._moduleUpdates == null)
			{
				return;
			}

			// Go through each updated module
			foreach (ModuleInfo mInfo in this._moduleUpdates.Values)
			{
				// One script per cached module. Argument order must follow Update_ProductInfo,
				// with lSuccess between the release notes and the About-box name.
				using (DexScript script = _dexApp.CreateScript())
				{
					// Build script for this module
					script.Locals.Add("lSuccess", DexPrimitiveDataType.Bool);
					script.Append("call Update_ProductInfo of form EBS_API_2, ");
					script.Append(this._productId);
					script.Append(", ");
					script.Append(mInfo.ModuleId);
					script.Append(", ");
					script.Append(mInfo.ModuleIndex);
					script.Append(", ");
					script.Append(pckgEnabled);
					script.Append(", ");
					script.AppendEscapedString(mInfo.ProductNameInSetFile);
					script.Append(", ");
					script.AppendEscapedString(mInfo.ProductTitle);
					script.Append(", ");
					script.AppendEscapedString(mInfo.SupportedGPVersion);
					script.Append(", ");
					script.Append(mInfo.ReleaseNumber);
					script.Append(", ");
					script.Append(mInfo.MajorVersion);
					script.Append(", ");
					script.Append(mInfo.MinorVersion);
					script.Append(", ");
					script.Append(mInfo.BuildNumber);
					script.Append(", ");
					script.Append(pckgPresent);
					script.Append(", ");
					script.AppendEscapedString(mInfo.ReleaseNotes);
					script.Append(", lSuccess, ");
					script.AppendEscapedString(mInfo.ProductNameInAboutBox);
					script.Append(";");

					// Update EPM
					script.Execute(_dexApp.Products[EPMPRODUCTID]);
				}
			}
		}

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Notify when EPM reports that a module's registration status has changed
		/// </summary>
		/// <seealso cref='IsRegistered'/>

		private void EPMNotifyRegistrationChange_Executed(object sender, EventArgs e)
		{
			// The null check avoids a NullReferenceException when nobody has subscribed.
			if (RegistrationChanged != null)
			{
				RegistrationChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#endregion


		#region private classes

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// Module info
		/// </summary>

		private class ModuleInfo
		{
			#region member variables

			public short ModuleId;												// ModuleId #
			public short ModuleIndex;                                           // Module index
			public string ProductNameInSetFile;									// No spaces.  Must match set file's product name
			public string ProductTitle;											// Title of the product
			public string SupportedGPVersion;									// Something like '10.00'
			public byte ReleaseNumber;											// Release #
			public byte MajorVersion;											// Major version #
			public byte MinorVersion;											// Minor version #
			public short BuildNumber;											// Build #
			public string ReleaseNotes;											// Release notes (displayed in EPM)
			public string ProductNameInAboutBox;								// Product name displayed in EPM.  Shouldn't contain register marks.

			#endregion

		}

		#endregion

		#region events

		//	-----------------------------------------------------------------------------
		/// <summary>
		/// Event notifying of registration changes from EPM
		/// </summary>
		///	<remarks>
		///	<para>
		/// Subscribe to this event to listen for changes to EPM registration status
		///	</para>
		///	</remarks>
		/// <seealso cref="EPMNotifyRegistrationChange_Executed"/>
		/// <seealso cref="IsRegistered"/>

		internal event EventHandler RegistrationChanged;

		#endregion

		#endregion


		#region properties

		//  -----------------------------------------------------------------------------
		/// <summary>
		/// True when EPM is installed
		/// </summary>
		/// <value>
		///	<para>Type: Boolean</para>
		///	</value>
		///	<remarks>
		///	<para>Access: Read-Only.</para>
		/// </remarks>

		internal bool EPMInstalled
		{
			get
			{
				return this._epmInstalled;
			}
		}
		#endregion
	}
}
