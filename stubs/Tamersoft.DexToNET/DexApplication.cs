// Stand-in of the host bridge (Tamersoft.DexToNET): the running host application as the add-ins see it.
// Made by the host stand-in (stubs/GPHost) from its settings; see the README.
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Tamersoft.DexToNET.Data;
    using Tamersoft.DexToNET.Handlers;
    using Tamersoft.DexToNET.Interface;

    public enum DefaultDb
    {
        System,
        Company
    }

    public class DexApplication : IDisposable
    {
        private readonly HostSettings _settings;
        private readonly DexProductCollection _products;
        private readonly Queue<KeyValuePair<Delegate, object[]>> _queued = new Queue<KeyValuePair<Delegate, object[]>>();
        private DbStorage _dbStorage;

        public DexApplication(HostSettings settings)
        {
            _settings = settings;
            _products = new DexProductCollection(this, settings.Products);
        }

        /// <summary>The host stand-in's settings.</summary>
        public HostSettings Settings
        {
            get { return _settings; }
        }

        /// <summary>The host's main window, set by the host stand-in; null when no window runs (tests).</summary>
        public Form MainWindow { get; set; }

        /// <summary>Raised when an add-in adds or removes a menu item of a host form, so the host window shows it.</summary>
        public event EventHandler MenusChanged;

        internal void OnMenusChanged()
        {
            if (MenusChanged != null)
            {
                MenusChanged(this, EventArgs.Empty);
            }
        }

        public DexApplication HostApplication
        {
            get { return this; }
        }

        public DexProduct MainProduct
        {
            get { return _products[0]; }
        }

        public DexProductCollection Products
        {
            get { return _products; }
        }

        public DexVersionInfo MainProductVersionInfo
        {
            get
            {
                short[] info = _settings.ModuleInfo["0,66"];
                return new DexVersionInfo(new Version(info[0], info[1], info[2]));
            }
        }

        public string RuntimePath
        {
            get { return _settings.RuntimePath; }
        }

        public DbStorage DbStorage
        {
            get
            {
                if (_dbStorage == null)
                {
                    _dbStorage = new DbStorage(this);
                }

                return _dbStorage;
            }
        }

        /// <summary>The host window that has the focus: the window of the active MDI child of the host window.</summary>
        public DexWindow ActiveWindow
        {
            get
            {
                Form active = MainWindow == null ? null : MainWindow.ActiveMdiChild;
                return active is HostWindowForm ? ((HostWindowForm)active).Window
                    : active is Forms.DexMDIChildForm ? ((Forms.DexMDIChildForm)active).ContainerWindow : null;
            }
        }

        public bool IsSDIMode
        {
            get { return false; }
        }

        public bool IsModalDialogActive
        {
            get { return Form.ActiveForm != null && Form.ActiveForm.Modal; }
        }

        public DexScript CreateScript()
        {
            return new DexScript(this, null);
        }

        public DexScript CreateScript(ArrayDataHandler handler)
        {
            return new DexScript(this, handler);
        }

        /// <summary>An open connection of the SQL Server stand-in on the current company's (or the system) database.</summary>
        public IDbConnection CreateDbConnection(DefaultDb database)
        {
            var connection = new SqlServerConnection(_settings.DataFolder, _settings.SystemDatabase,
                database == DefaultDb.Company ? _settings.CompanyDatabase : _settings.SystemDatabase);
            connection.Open();
            return connection;
        }

        /// <summary>Queues a call to run on the host's UI thread once the host is idle (see RunQueuedInvokes).</summary>
        public void QueueInvoke(Delegate method, object[] args)
        {
            lock (_queued)
            {
                _queued.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
            }

            if (MainWindow != null && MainWindow.IsHandleCreated)
            {
                MainWindow.BeginInvoke(new MethodInvoker(RunQueuedInvokes));
            }
        }

        /// <summary>Runs the queued calls; the host stand-in calls it when idle (and after the add-ins' start).</summary>
        public void RunQueuedInvokes()
        {
            while (true)
            {
                KeyValuePair<Delegate, object[]> call;
                lock (_queued)
                {
                    if (_queued.Count == 0)
                    {
                        return;
                    }

                    call = _queued.Dequeue();
                }

                call.Key.DynamicInvoke(call.Value);
            }
        }

        /// <summary>A string as a sanScript string literal.</summary>
        public static string EscapeString(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The colour of a host colour name, such as "System - Toolbar".</summary>
        public Color ColorNameToValue(string colorName)
        {
            switch (colorName)
            {
                case "System - Toolbar":
                case "System - Button Face":
                    return SystemColors.Control;
                case "System - Button Dark Shadow":
                    return SystemColors.ControlDarkDark;
                default:
                    return SystemColors.Window;
            }
        }

        public Color ColorConstantToValue(DexSystemColors color)
        {
            switch (color)
            {
                case DexSystemColors.InfoBack:
                    return SystemColors.Info;
                case DexSystemColors.DX_CC_RGB_GRAY:
                    return Color.FromArgb(192, 192, 192);
                default:
                    return SystemColors.Control;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Host colour constants.</summary>
    public enum DexSystemColors
    {
        Control,
        InfoBack,
        DX_CC_RGB_GRAY
    }

    public class DexProductCollection : IEnumerable<DexProduct>
    {
        private readonly Dictionary<short, DexProduct> _products = new Dictionary<short, DexProduct>();

        internal DexProductCollection(DexApplication application, Dictionary<short, string> products)
        {
            foreach (KeyValuePair<short, string> product in products)
            {
                _products.Add(product.Key, new DexProduct(application, product.Key, product.Value));
            }
        }

        /// <summary>The product of that id; throws when it is not present.</summary>
        public DexProduct this[short id]
        {
            get
            {
                DexProduct product;
                if (!_products.TryGetValue(id, out product))
                {
                    throw new ArgumentException("Product " + id + " is not installed.", "id");
                }

                return product;
            }
        }

        public int Count
        {
            get { return _products.Count; }
        }

        public IEnumerator<DexProduct> GetEnumerator()
        {
            return _products.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Finds the running host application for an add-in, from the service provider the host passes to Startup.</summary>
    public class DexApplicationProvider
    {
        public DexApplication this[IServiceProvider serviceProvider]
        {
            get { return (DexApplication)serviceProvider.GetService(typeof(DexApplication)); }
        }
    }

    /// <summary>An add-in's entry class: the host makes one of each and calls Startup, AfterStartup and Shutdown.</summary>
    public abstract class HostedApplication
    {
        public abstract void Startup(IServiceProvider serviceProvider);

        public virtual void AfterStartup()
        {
        }

        public virtual void Shutdown()
        {
        }
    }
}
