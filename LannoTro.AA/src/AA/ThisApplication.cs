/*
 * Hosted add-in entry point: it starts up inside the host, tracks registration, adds or removes
 * menus, and gives the rest of the code shared access to the host, sessions, versions and resource
 * strings. Startup gets the host, installs this object as a message filter, and checks for product
 * PT. Without PT it shows a message and drops the host, so AfterStartup returns early. With PT it
 * posts module and version info through EPMHelper and listens for registration changes.
 * AfterStartup creates the GP and PT sessions, sets the DevExpress look and feel, ends loading and
 * queues the first registration refresh, which shows or hides the extras menu. F1 key presses are
 * caught to show help for the tracked active form.
 */
using System;
using System.Windows.Forms;

using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Forms;
using Tamersoft.DexToNET.Handlers;
using Tamersoft.DexToNET.Controls;
using System.IO;
using System.Reflection;
using System.Resources;
using LannoTro.GPFramework;
using LannoTro.EPM;
using DevExpress.LookAndFeel;

namespace LannoTro.AA
{
    public class ThisApplication : HostedApplication, IMessageFilter
	{
		private const short EPM = 3259;
		private const short PT = 977;
		private const short EUTIL = 2589;

		private static DexApplication _hostApplication = null;
		private static GPSession _gpSession = null;
		/// <summary>
		/// Always rebuilt from the current GP session, in InitializeSession and in the GPSession
		/// setter.
		/// </summary>
		private static PT.PTSession _ptSession = null;
		private static EPMHelper _epmHelper = null;
		private static Version _ptVersion = null;

		/// <summary>
		/// True from the start of Startup to the end of AfterStartup; registration events are
		/// ignored during that span because AfterStartup queues a refresh of its own.
		/// </summary>
		private static bool _loading = false;
		/// <summary>
		/// Cached registration state, changed only by RefreshAAIsRegisteredFlag.
		/// </summary>
		private static bool _registered = false;

		private static ResourceManager _messageResources = null;
		private static ResourceManager _sqlResources = null;
		private static ResourceManager _sanscriptResources = null;

		/// <summary>
		/// Last form assigned through ActiveForm; the getter clears it when it has gone stale.
		/// </summary>
		private static DexMDIChildForm _activeForm = null;

        public ThisApplication() {}

        #region Private Static Methods
		/// <summary>
		/// Binds the three embedded resource sets of this assembly that GetMessage, GetSql and
		/// GetSanscript read.
		/// </summary>
		static ThisApplication()
		{
			_messageResources = new ResourceManager("LannoTro.AA.Resources.MessageStrings", Assembly.GetExecutingAssembly());
			_sqlResources = new ResourceManager("LannoTro.AA.Resources.SqlScripts", Assembly.GetExecutingAssembly());
			_sanscriptResources = new ResourceManager("LannoTro.AA.Resources.Sanscripts", Assembly.GetExecutingAssembly());
		}
        #endregion

		#region Public Overrides
		public override void Startup(IServiceProvider serviceProvider)
		{
			_loading = true;
			_hostApplication = new DexApplicationProvider()[serviceProvider];
          
			// While installed, PreFilterMessage sees messages pumped on this thread; Shutdown
			// removes it.
			Application.AddMessageFilter(this);

			//Check for PT
			bool hasPT = false;
			foreach (DexProduct product in HostApplication.Products)
			{
				if (product.Id == PT)
				{
					hasPT = true;
					break;
				}
			}
			
			// Without PT the host reference is dropped, so AfterStartup returns early and no EPM
			// helper is made.
			if (!hasPT)
			{
                DexMessageBox.Show(HostApplication, GetMessage(16), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				_hostApplication.Dispose();
				_hostApplication = null;
			}
			else
			{
				Version aaVersion = AAVersion;
				Version gpVersion = HostApplication.GetType().Assembly.GetName().Version;
				Version runtimeVersion = HostApplication.MainProductVersionInfo.Version;

				// Two-digit major plus two-digit minor: runtime 10.0 gives "1000".
				string gpProductVersion = Convert.ToString(runtimeVersion.Major).PadLeft(2,'0') +
				Convert.ToString(runtimeVersion.Minor).PadLeft(2, '0');

				// Only the build part is used: build 7 gives "007".
				string aaVersionString = Convert.ToString(aaVersion.Build).PadLeft(3, '0');

				// For example, version 10.0.25 gives "10.00.025".
				string hyperLinkText = Convert.ToString(gpVersion.Major) + "."
					+ Convert.ToString(gpVersion.Minor).PadLeft(2, '0') + "."
					+ Convert.ToString(gpVersion.Build).PadLeft(3, '0');

				string description = String.Format(GetMessage(6), aaVersionString, hyperLinkText);

				//Make sure we're registered for update service.
				_epmHelper = new EPMHelper(HostApplication, PT, 6, 28);
				_epmHelper.UpdateModuleInfo(6, 28,
					GetMessage(23), GetMessage(23), gpProductVersion, 1, (byte)aaVersion.Major,
					(byte)aaVersion.Minor, 0, description, GetMessage(23));

				// Subscribed after the module info is posted; the handler does nothing while
				// loading.
				_epmHelper.RegistrationChanged += new EventHandler(epm_RegistrationChanged);
			}
		}

		public override void AfterStartup()
		{
			// Creates the sessions only when the host exists and no session is set yet.
			InitializeSession();

			if(HostApplication == null) return;

			// Check for Windows XP Themeing and set the appropriate L&F
			if(!OSFeature.Feature.IsPresent(OSFeature.Themes))
			{
				DefaultLookAndFeel defaultLookAndFeel1 = new DefaultLookAndFeel();
				defaultLookAndFeel1.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			}
			_loading = false;
			// The first registration check is queued through the host instead of run inline.
			HostApplication.QueueInvoke(new MethodInvoker(RefreshAAIsRegisteredFlag), null);
		}

		public override void Shutdown()
		{
			// The filter is removed first, so no F1 press reaches a host that is being disposed;
			// errors from disposal are swallowed so shutdown always finishes.
			Application.RemoveMessageFilter(this);

			if(_gpSession != null)
			{
				try { _gpSession.Dispose(); } catch {}
				_gpSession = null;
			}

			if(_hostApplication != null)
			{
				try { _hostApplication.Dispose(); } catch {}
				_hostApplication = null;
			}
		}
		#endregion

		#region Extras Menu Event Handlers
		/// <summary>
		/// Used both for the extras menu item and for the Closed event of the analytics form; it
		/// checks registration again and shows message 24 rather than the form when not registered.
		/// </summary>
		private void detailInquiry_ExtrasMenuClick(object sender, EventArgs e)
		{
			if(!IsAARegistered)
				DexMessageBox.Show(HostApplication, GetMessage(24));
			else
			{
				DetailInquiryForm detailInquiryForm = new DetailInquiryForm();
				detailInquiryForm.Show(_hostApplication);
			}
		}
		#endregion

		#region EPM Event Handlers
		private void epm_RegistrationChanged(object sender, EventArgs e)
		{
			if(!_loading)
				RefreshAAIsRegisteredFlag();
		}
		#endregion

		#region Public Static Properties
		public static DexApplication HostApplication
		{
			get { return _hostApplication; }
		}
		public static GPSession GPSession
		{
			get { return _gpSession; }
			// Setting the GP session also builds a new PT session around it, so the two stay
			// paired.
			set 
			{ 
				_gpSession = value;
				_ptSession = new PT.PTSession(_gpSession);
			}
		}
		public static PT.PTSession PTSession
		{
			get { return _ptSession; }
		}

		public static Version AAVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}
		public static string AAVersionString
		{
			get
			{
					return Convert.ToString(AAVersion.Major).PadLeft(2, '0') + "."
						+ Convert.ToString(AAVersion.Minor).PadLeft(2, '0') + "."
						+ Convert.ToString(AAVersion.Build).PadLeft(3, '0');
			}
		}
		public static bool IsAARegistered
		{
			get { return _registered; }
		}

		/// <summary>
		/// Computed once by script and cached. Major and minor come from the first four characters
		/// of the support version string, and release, SP and build from the module info. Revision
		/// packs SP and build as sp*100+build, so SP 2 build 15 gives 215. The five integer returns
		/// fill the handler array in the order they are added.
		/// </summary>
		public static Version PTVersion
		{
			get
			{
				if(_ptVersion != null) return _ptVersion;

				Int16ArrayDataHandler arrayHandler = new Int16ArrayDataHandler(5);
				using(DexScript script = HostApplication.CreateScript(arrayHandler))
				{
					script.Locals.Add("lSupportVersion", DexPrimitiveDataType.String);
					script.Locals.Add("lMajor", DexPrimitiveDataType.Integer);
					script.Locals.Add("lMinor", DexPrimitiveDataType.Integer);
					script.Locals.Add("lRelease", DexPrimitiveDataType.Integer);
					script.Locals.Add("lSP", DexPrimitiveDataType.Integer);
					script.Locals.Add("lBuild", DexPrimitiveDataType.Integer);
            	
					script.Append("lSupportVersion = GetSupportVersion() of form EBS;\r\n");
					script.Append("lMajor = value(substring(lSupportVersion, 1, 2));\r\n");
					script.Append("lMinor = value(substring(lSupportVersion, 3, 2));\r\n");
					script.Append("lRelease = Runtime_GetModuleInfo(977, 1, lSP, lBuild);\r\n");		
					
					script.AddIntegerReturnStatement("lMajor");
					script.AddIntegerReturnStatement("lMinor");
					script.AddIntegerReturnStatement("lRelease");
					script.AddIntegerReturnStatement("lSP");
					script.AddIntegerReturnStatement("lBuild");

					script.Execute(HostApplication.Products[PT]);

                    int major = arrayHandler.Array[0];
                    int minor = arrayHandler.Array[1];
                    int release = arrayHandler.Array[2];
                    int sp = arrayHandler.Array[3];
                    int build = arrayHandler.Array[4];

					_ptVersion = new Version(major, minor, release, (sp * 100 + build));
					return _ptVersion;
				}
			}
		}
		public static string PTVersionString
		{
			get
			{
				Version ptVersion = PTVersion;
				return Convert.ToString(ptVersion.Major).PadLeft(2, '0') + "."
					+ Convert.ToString(ptVersion.Minor).PadLeft(2, '0') + "."
					+ Convert.ToString(ptVersion.Build).PadLeft(2, '0') + "."
					+ Convert.ToString(ptVersion.Revision).PadLeft(3, '0');
			}
		}
		/// <summary>
		/// Not cached: each read runs a script in the EPM product, which is true when either of two
		/// registration checks passes.
		/// </summary>
		public static bool IsPTRegistered
		{
			get
			{
				BoolArrayDataHandler arrayHandler = new BoolArrayDataHandler(1);
				using(DexScript script = HostApplication.CreateScript(arrayHandler))
				{
					script.Append("if IsRegistered(977, 1) of form EBS_API_1 or IsRegistered(977, 3) of form EBS_API_1 then\r\n");
					script.AddBooleanReturnStatement("true");
					script.Append("else\r\n");
					script.AddBooleanReturnStatement("false");
					script.Append("end if;\r\n");

					script.Execute(HostApplication.Products[EPM]);
			
					return arrayHandler.Array[0];
				}
			}
		}
		/// <summary>
		/// Also runs a script on each read, with a single registration check.
		/// </summary>
		public static bool IsGTMRegistered
		{
			get
			{
				BoolArrayDataHandler arrayHandler = new BoolArrayDataHandler(1);
				using(DexScript script = HostApplication.CreateScript(arrayHandler))
				{
					script.AddBooleanReturnStatement("IsRegistered(977, 5) of form EBS_API_1");

					script.Execute(HostApplication.Products[EPM]);
			
					return arrayHandler.Array[0];
				}
			}
		}

		/// <summary>
		/// The getter drops the form when it is disposed or disposing, or when it has no focus and
		/// its container is not the host's active window, so F1 is only routed to a form that is
		/// still in front.
		/// </summary>
		public static DexMDIChildForm ActiveForm
		{
			get
			{
				if (_activeForm != null)
				{
					if (_activeForm.IsDisposed || _activeForm.Disposing || (!_activeForm.Focused && (_activeForm.ContainerWindow
						!= HostApplication.ActiveWindow)))
					{
						_activeForm = null;
					}
				}
				return _activeForm;
			}
			set { _activeForm = value; }
		}
		/// <summary>
		/// Keys are ids zero-padded to five digits: 16 looks up "00016".
		/// </summary>
		public static string GetMessage(int messageId)
		{
			return _messageResources.GetString(Convert.ToString(messageId).PadLeft(5, '0')); 
		}
		public static string GetSql(string scriptName)
		{
			return _sqlResources.GetString(scriptName);
		}
		public static string GetSanscript(string scriptName)
		{
			return _sanscriptResources.GetString(scriptName);
		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Only DetailInquiryForm has a help topic; for other forms nothing happens. The help file
		/// is read from the host's runtime path.
		/// </summary>
		public static void DisplayWindowHelp(Form form)
		{
			if(form is DetailInquiryForm)
				Help.ShowHelp(form, Path.Combine(HostApplication.RuntimePath, "AAforPT.chm"),
                    Resources.MessageStrings.DetailInquiryWindowHelp);
		}
		/// <summary>
		/// The form must have a MainMenuStrip. Each drop-down item with the F1 shortcut or the text
		/// &amp;Contents or &amp;Index is swapped for a new item with the same text and shortcut
		/// that opens this add-in's help. The new item is inserted at the old item's index and the
		/// old one removed, so the count and positions stay unchanged and the loop continues with
		/// the next item.
		/// </summary>
		public static void ReplaceWindowHelpMenu(Form form)
		{
			foreach ( ToolStripItem item in form.MainMenuStrip.Items)
			{
				if (item is ToolStripMenuItem)
				{
					ToolStripMenuItem menu = (ToolStripMenuItem)item;
					for (int i = 0; i < menu.DropDownItems.Count; i++)
					{
						ToolStripItem subItem = menu.DropDownItems[i];
						if (subItem is ToolStripMenuItem)
						{
							ToolStripMenuItem option = (ToolStripMenuItem)subItem;
							if (option.ShortcutKeys == Keys.F1 || option.Text == "&Contents" || option.Text == "&Index")
							{
								ToolStripMenuItem newOption = new ToolStripMenuItem();
								newOption.Text = option.Text;
								newOption.ShortcutKeys = option.ShortcutKeys;
								newOption.Click += new EventHandler(delegate(Object o, EventArgs a)
									{
										DisplayWindowHelp(form);
									});
								i = menu.DropDownItems.IndexOf(option);
								menu.DropDownItems.Insert(i, newOption);
								menu.DropDownItems.Remove(option);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Private Methods
		private void InitializeSession()
		{
			if(HostApplication == null || _gpSession != null) return;
			_gpSession = new DexToNETGPSession(HostApplication);
			_ptSession = new PT.PTSession(_gpSession);
		}

		/// <summary>
		/// Menus are rebuilt only when the state flips; since _registered starts false, an
		/// unregistered first check leaves the menus untouched.
		/// </summary>
		private void RefreshAAIsRegisteredFlag()
		{
			bool isRegistered = _epmHelper.IsRegistered();
			if(_registered != isRegistered)
			{
				_registered = isRegistered;
				HideShowMenus();
			}
		}
        
		private void HideShowMenus()
		{	
			// Job Cost Inquiry
			DexForm jobCostInquiryForm = HostApplication.Products[PT].Forms["ME_Job_Cost_Inquiry"];
			// The item is removed by its text before it is added again, so toggling registration
			// never leaves two copies.
			jobCostInquiryForm.MenuItems.Remove(GetMessage(7));

			if(IsAARegistered)
			{
				try
				{
					jobCostInquiryForm.MenuItems.Add(GetMessage(7), (string)null).Click 
						+= new EventHandler(detailInquiry_ExtrasMenuClick);
		
				}
				catch{}
			}

			DexForm advancedAnalyticsForm = HostApplication.Products[PT].Forms["PT_Advanced_Analytics"];
			// As with the menu item, the handler is removed first, so it is never added twice.
			advancedAnalyticsForm.Closed -= new EventHandler(detailInquiry_ExtrasMenuClick);
			if(IsAARegistered)
			{
				try
				{
					advancedAnalyticsForm.Closed += new EventHandler(detailInquiry_ExtrasMenuClick);
				}
				catch {}
			}
			
		}
        #endregion

        #region IMessageFilter Members

        /// <summary>
        /// 0x100 is WM_KEYDOWN. Returning true swallows the F1 press when a tracked form is active;
        /// otherwise the message passes on.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.Msg == 0x100 && (int)m.WParam == (int)Keys.F1)
            {
                if (ActiveForm != null)
                {
                    DisplayWindowHelp(ActiveForm);
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
