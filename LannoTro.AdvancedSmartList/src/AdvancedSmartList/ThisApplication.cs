/*
 * Ties the hosted add-in to its host application, the SmartList explorer and the EPM registration
 * helper, and keeps the on/off state in static fields that every handler shares. Startup resolves
 * the host, builds the session, the EPM helper and the SmartList integrator, and adds two menu
 * items to the explorer. AfterStartup then loads the saved settings from the host's database
 * storage and finishes the SmartList setup. Setting Enabled closes any existing mask grid and
 * checks registration. It then saves the flag and, if enabled, shows a new mask grid over the
 * explorer window. Registration changes are ignored while _loading is true, so Startup must run
 * before AfterStartup clears it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

using DevExpress.LookAndFeel;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;

using Tamersoft.DexToNET;
using LannoTro.EPM;

namespace LannoTro.AdvancedSmartList
{
	//	-----------------------------------------------------------------------------
	/// <summary>
	/// The main application implementation class
	/// </summary>
	/// <seealso cref='Tamersoft.DexToNET.HostedApplication'/>
	///	<remarks>
	///	<para>
	/// The application's Startup, AfterStartup and Shutdown methods
	///	are implemented here.
	///	</para>
	///	</remarks>

	public class ThisApplication : HostedApplication
	{
		private const short EPM = 3259;

		private static DexApplication _hostApplication = null;
		private static GPSession _session = null;
		private static SmartListIntegrator _smartList = null;
		private static EPMHelper _epmHelper = null;
		private static EmbeddedSmartListGridControl _maskControl = null;

		/// <summary>
		/// Loaded once by the static constructor; GetMessage looks strings up in it by zero-padded
		/// message id.
		/// </summary>
		private static ResourceManager _messageResources = null;

		//	-----------------------------------------------------------------------------

		public ThisApplication()
		{
			// Each new instance replaces the static print options that PrintOptions exposes to the
			// rest of the add-in.
			_printOptions = new GridOptionsPrint();
			_printOptions.AutoWidth = true;
			_printOptions.ExpandAllDetails = false;
			_printOptions.ExpandAllGroups = false;
			_printOptions.PrintDetails = true;
			_printOptions.PrintFilterInfo = true;
			_printOptions.PrintFooter = true;
			_printOptions.PrintGroupFooter = true;
			_printOptions.PrintHeader = true;
			_printOptions.PrintGroupFooter = true;
			_printOptions.UsePrintStyles = true;
		}

		//	-----------------------------------------------------------------------------

		public static DexApplication HostApplication
		{
			get { return _hostApplication; }
		}

		//	-----------------------------------------------------------------------------

		internal static GPSession Session
		{
			get { return _session; }
		}

		//	-----------------------------------------------------------------------------

		internal static SmartListIntegrator SmartList
		{
			get { return _smartList; }
		}

		private static GridOptionsPrint _printOptions;

		internal static GridOptionsPrint PrintOptions
		{
			get
			{
				return _printOptions;
			}
			set
			{
				_printOptions = value;
			}
		}

		//	-----------------------------------------------------------------------------
		internal static Guid FavoritesStoreType
		{
			get
			{
				return new Guid("748FDC93-B6AF-46de-95E3-35DBB2353BC2");
			}
		}

		//	-----------------------------------------------------------------------------
		internal static Guid SettingsStoreType
		{
			get
			{
				// Used as both the store type and the key when the settings XML is read and
				// written, so both calls address the same stored entry.
				return new Guid("30F42585-FDA4-4248-8DC6-BDA4AD846072");
			}
		}
		static ThisApplication()
		{
			// The static constructor runs before any static member is used, so GetMessage already
			// works inside Startup.
			_messageResources = new ResourceManager("LannoTro.AdvancedSmartList.Resources.MessageStrings", Assembly.GetExecutingAssembly());
		}

		//	-----------------------------------------------------------------------------

		public static bool IsASLRegistered
		{
			get
			{
				// Every read asks EPM again, and a changed result can set Enabled or save settings
				// as a side effect.
				RefreshASLIsRegisteredFlag();
				return _registered;
			}
		}

		//	-----------------------------------------------------------------------------

		public static bool Enabled
		{
			get
			{
				// True only when the saved flag is on, database storage is available and EPM
				// reports the module registered; each read runs an EPM script.
				return _enabled && HostApplication.DbStorage.IsAvailable && _epmHelper.IsRegistered();
			}
			set
			{
				// The existing mask grid is always closed first, so assigning true again rebuilds
				// it and assigning false leaves none.
				if (_maskControl != null)
				{
					_maskControl.Close();
					_maskControl = null;
				}

				if (value) // If enabling ASL, make sure it's registered
				{
					if (!IsASLRegistered)  // If not registered
					{
						// Disable ASL (at least temporarily)
						_enabled = false;
						SaveASLSettings();

						// Prompt user to register ASL it now
						if (DexMessageBox.Show(HostApplication,
							GetMessage(MessageId.PromptRegisterASL),
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Question) == DialogResult.Yes)
						{
							// Show registration box
							HostApplication.QueueInvoke(new MethodInvoker(QueueShowRegistrationEntry), null);
						}

						// ASL is disabled
						return;
					}

					// If Db storage isn't available, can't enable ASL
					if (!_hostApplication.DbStorage.IsAvailable)
					{
						// Returns with _enabled unchanged, but the mask grid has already been
						// closed above.
						return;
					}
				}

				// Save setting if needed
				if (value != _enabled)
				{
					// Settings are written only when the flag actually changes.
					_enabled = value;
					SaveASLSettings();
				}

				// Do needed work
				if (_enabled)
				{
					// A fresh mask grid is shown whenever the result is enabled, even if the value
					// did not change; smartListExplorer_Loaded relies on this to bring the grid
					// back.
					_maskControl = new EmbeddedSmartListGridControl();
					_maskControl.Show(SmartList.ExplorerWindow);
				}
			}
		}

		/// <summary>
		/// The resource strings are used in order to support the possibility of localizing the library.
		/// </summary>
		internal static string GetMessage(MessageId messageId)
		{
			// Message ids map to five-digit keys; for example, id 12 becomes "00012".
			return _messageResources.GetString(Convert.ToString((int)messageId).PadLeft(5, '0'));
		}



		#region HostedApplication members

		//	-----------------------------------------------------------------------------

		public override void Startup(IServiceProvider serviceProvider)
		{
			// Blocks epm_RegistrationChanged until AfterStartup has loaded the saved settings.
			_loading = true;

			// The cast can yield null; AfterStartup checks for this and returns early.
			_hostApplication = new DexApplicationProvider()[serviceProvider] as DexApplication;
			_session = new GPSession(HostApplication);

			// Setup info for About boxes
			Version ver = Assembly.GetExecutingAssembly().GetName().Version;
			Version appVer = HostApplication.GetType().Assembly.GetName().Version;
			Version gpVer = HostApplication.MainProductVersionInfo.Version;
			// Two-digit major plus two-digit minor; host version 10.0 gives "1000".
			string supportedGPVersion = Convert.ToString(gpVer.Major).PadLeft(2, '0') + Convert.ToString(gpVer.Minor).PadLeft(2, '0');
			string releaseNotesFormat = GetMessage(MessageId.AboutFormReleaseNotes);
			// Build 7 becomes "007"; the host version below is formatted the same way, so 10.0
			// build 61 gives "10.00.061".
			string buildNumber = Convert.ToString(ver.Build).PadLeft(3, '0');
			string releaseNotes = string.Format(releaseNotesFormat,
				buildNumber,
				appVer.Major.ToString() + "." + appVer.Minor.ToString().PadLeft(2, '0') + "." + appVer.Build.ToString().PadLeft(3, '0'),
				GetMessage(MessageId.HotfixReleaseNotes));

			// Setup EPM Helper and registration handler
			_epmHelper = new EPMHelper(HostApplication, 4606, 1, 30);
			// Only caches the module data; EPMHelper sends it to EPM when EPM runs its
			// product-info update request.
			_epmHelper.UpdateModuleInfo(1, 30, GetMessage(MessageId.ProductName), GetMessage(MessageId.ProductName),
					supportedGPVersion, 1, (byte)ver.Major, (byte)ver.Minor, 0, releaseNotes, GetMessage(MessageId.ProductName));
			_epmHelper.RegistrationChanged += new EventHandler(epm_RegistrationChanged);

			// Loaded and Closed drive the mask grid's lifetime alongside the Enabled setter.
			_smartList = new SmartListIntegrator(HostApplication, _session);
			_smartList.Loaded += new EventHandler(smartListExplorer_Loaded);
			_smartList.Closed += new EventHandler(smartListExplorer_Closed);

			// Menu handlers are instance methods, so they stay bound to the instance the host
			// started.
			_smartList.ExplorerForm.MenuItems.Add(GetMessage(MessageId.ExtrasMenuTextOnOff), (string)null).Click += new EventHandler(this.EnableASL_ExtrasMenuClick);
			_smartList.ExplorerForm.MenuItems.Add(GetMessage(MessageId.ExtrasMenuTextAbout), (string)null).Click += new EventHandler(this.AboutASL_ExtrasMenuClick);
		}

		//	-----------------------------------------------------------------------------

		public override void AfterStartup()
		{
			// Startup did not resolve a host application, so nothing else can be initialized.
			if (HostApplication == null)
			{
				return;
			}

			XtraHelper.SetDefaultLookAndFeel(HostApplication);

			// Enabled flag isn't available at Startup
			LoadASLSettings();
			// Runs after LoadASLSettings so the integrator starts with the restored flags.
			SmartList.CompleteInitialization();

			// Registration events count from here on; the refresh queued next picks up any change
			// missed while loading.
			_loading = false;

			// Refresh registration status of ASL
			HostApplication.QueueInvoke(new MethodInvoker(RefreshASLIsRegisteredFlag), null);
		}

		//	-----------------------------------------------------------------------------

		public override void Shutdown()
		{
			if (_hostApplication != null)
			{
				try
				{
					// Errors while disposing are swallowed so that the field is cleared
					// regardless.
					_hostApplication.Dispose();
				}
				catch
				{
				}
				_hostApplication = null;
			}
		}
		#endregion

		/// <summary>
		/// Without database storage the add-in counts as enabled and unregistered. An unreadable
		/// store sets enabled and keeps _registered as it was. A missing Enabled node or any value
		/// other than "0" means enabled, and only "1" means registered.
		/// </summary>
		private static void LoadASLSettings()
		{
			// Can't toggle ASL if Db storage isn't available
			if (!HostApplication.DbStorage.IsAvailable)
			{
				_enabled = true;
				_registered = false;
				return;
			}

			// Load config file
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, loading never fetches external DTDs or entities.
			xmlDoc.XmlResolver = null;
			try
			{
				using(DbStorageInputStream inputStream =
					HostApplication.DbStorage.GetInputStream(DbStorageScope.User,
					SettingsStoreType,
					SettingsStoreType))
				{
					xmlDoc.Load(inputStream);
				}
			}
			catch
			{
				// _registered is left as it was when the stored settings cannot be read.
				_enabled = true;
				return;
			}

			// Get 'Enabled' setting
			XmlNode enabledNode = xmlDoc.SelectSingleNode("//GeneralSettings/Setting[@Name='Enabled']");
			if (enabledNode != null)
			{
				if (enabledNode.Attributes["Value"].Value == "0")
				{
					_enabled = false;
				}
				else
				{
					_enabled = true;
				}
			}
			else
			{
				_enabled = true;
			}

			// Get 'Registered' setting
			XmlNode registeredNode = xmlDoc.SelectSingleNode("//GeneralSettings/Setting[@Name='Registered']");
			if (registeredNode != null)
			{
				if (registeredNode.Attributes["Value"].Value == "1")
				{
					_registered = true;
				}
				else
				{
					_registered = false;
				}
			}
			else
			{
				_registered = false;
			}
		}

		/// <summary>
		/// Writes the Configuration/GeneralSettings/Setting shape that LoadASLSettings queries, one
		/// Setting each for Enabled and Registered, as "1" or "0".
		/// </summary>
		private static void SaveASLSettings()
		{
			if (!HostApplication.DbStorage.IsAvailable)
			{
				return;
			}

			XmlTextWriter w = null;
			try
			{
				// Same user scope and store ids as LoadASLSettings, so a save replaces what the
				// next load reads.
				w = new XmlTextWriter(HostApplication.DbStorage.GetOutputStream(DbStorageScope.User, SettingsStoreType, SettingsStoreType), System.Text.Encoding.Unicode);
				w.WriteStartDocument(true);
				w.WriteStartElement("Configuration");
					w.WriteStartElement("GeneralSettings");

						w.WriteStartElement("Setting");
							w.WriteAttributeString("Name", "Enabled");
							if (_enabled)
							{
								w.WriteAttributeString("Value", "1");
							}
							else
							{
								w.WriteAttributeString("Value", "0");
							}
						w.WriteEndElement();

						w.WriteStartElement("Setting");
							w.WriteAttributeString("Name", "Registered");
							if (_registered)
							{
								w.WriteAttributeString("Value", "1");
							}
							else
							{
								w.WriteAttributeString("Value", "0");
							}
						w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndDocument();
			}
			finally
			{
				// Closing the writer in finally also closes the storage stream even if a write
				// throws.
				if (w != null)
					w.Close();
			}
		}

		/// <summary>
		/// Acts only when EPM's answer differs from the cached flag. The cache is updated first, so
		/// when this sets Enabled to true and the setter calls back through IsASLRegistered, that
		/// nested call sees no difference and returns.
		/// </summary>
		private static void RefreshASLIsRegisteredFlag()
		{
			// Refresh EPM data
			bool registered = _epmHelper.IsRegistered();

			// Check against old status
			if (_registered != registered)
			{
				_registered = registered;
				if (registered)
				{
					if (_smartList.ExplorerWindow.IsOpen)
					{
						// When registration box is first registered, pop up ASL box
						Enabled = true;
					}
					else
					{
						// When registered while ASL isn't active, just save the new enabled value
						// When previously registered, and then de-registered prior to re-registering and re-enabling ASL
						_enabled = true;
						// Explorer closed: store the flag only; smartListExplorer_Loaded shows the
						// grid when the explorer next loads.
						SaveASLSettings();
					}
				}
				else
				{
					// If de-registered, disable ASL
					Enabled = false;
				}

			}
		}

		/// <summary>
		/// Queued by the Enabled setter, then queues the registration box itself, so the box opens
		/// two queued turns later, after the prompt and the setter have returned.
		/// </summary>
		private static void QueueShowRegistrationEntry()
		{
			// Show EPM registration box
			HostApplication.QueueInvoke(new MethodInvoker(_epmHelper.ShowRegistrationEntry), null);
		}

		#region ASL menu member functions

		private void EnableASL_ExtrasMenuClick(object sender, EventArgs e)
		{
			// Reading Enabled here queries EPM, so the warning reflects current registration.
			if (Enabled)
			{
				DexMessageBox.Show(HostApplication, GetMessage(MessageId.WarningAlreadyEnabled));
			}
			else
			{
				Enabled = true;
			}
		}
		private void AboutASL_ExtrasMenuClick(object sender, EventArgs e)
		{
			// Uses the main module with no name override and empty release notes.
			_epmHelper.ShowAboutBox();
		}

		private void myExtrasMenuHander(object sender, EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null, "ASL.chm");
		}

		#endregion

		#region event handling member functions

		private void epm_RegistrationChanged(object sender, EventArgs e)
		{
			// Changes during loading are picked up by the refresh that AfterStartup queues.
			if (!_loading)
			{
				RefreshASLIsRegisteredFlag();
			}
		}

		/// <summary>
		/// Refreshes registration first so the reassignment below sees current status; reassigning
		/// the same value still rebuilds the mask grid.
		/// </summary>
		private static void smartListExplorer_Loaded(object sender, EventArgs e)
		{
			// Refresh the registration flag
			RefreshASLIsRegisteredFlag();

			// This will turn on the Mask control as well.
			Enabled = _enabled;
		}

		private static void smartListExplorer_Closed(object sender, EventArgs e)
		{
			// The grid may already be disposed, so it is closed only if not; the reference is
			// dropped either way.
			if (_maskControl != null)
			{
				if (!_maskControl.IsDisposed)
				{
					_maskControl.Close();
				}
				_maskControl = null;
			}
		}
		#endregion

		/// <summary>
		/// Set by Startup and cleared by AfterStartup.
		/// </summary>
		static bool _loading = false;
		/// <summary>
		/// Saved flag restored by LoadASLSettings; the Enabled getter also requires storage and
		/// registration.
		/// </summary>
		static bool _enabled = false;
		/// <summary>
		/// Last registration status seen from EPM or loaded from settings.
		/// </summary>
		static bool _registered = false;
	}
}
