// Stand-in of the host ERP client (GP): the start. It reads its settings, creates the sample databases when
// they are missing, loads the add-in assemblies and calls each HostedApplication's Startup and AfterStartup.
// Start is public, so tests and tries begin the way the program does.
namespace GPHost
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Mono.Data.Sqlite;
    using Tamersoft.DexToNET;
    using Tamersoft.DexToNET.Data;

    public static class Host
    {
        private static readonly Dictionary<DexApplication, List<HostedApplication>> AddIns =
            new Dictionary<DexApplication, List<HostedApplication>>();

        private static string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>The settings from the program's configuration (appSettings); what is not set keeps its default.</summary>
        public static HostSettings ReadSettings()
        {
            var settings = new HostSettings();
            var app = ConfigurationManager.AppSettings;
            if (!string.IsNullOrEmpty(app["Products"]))
            {
                settings.Products = app["Products"].Split(';').Select(p => p.Split('='))
                    .ToDictionary(p => short.Parse(p[0].Trim(), CultureInfo.InvariantCulture), p => p[1].Trim());
            }

            if (!string.IsNullOrEmpty(app["CompanyId"]))
            {
                settings.CompanyId = short.Parse(app["CompanyId"], CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(app["UserDate"]))
            {
                settings.UserDate = DateTime.ParseExact(app["UserDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            settings.UserId = app["UserId"] ?? settings.UserId;
            settings.FunctionalCurrency = app["FunctionalCurrency"] ?? settings.FunctionalCurrency;
            settings.SystemDatabase = app["SystemDatabase"] ?? settings.SystemDatabase;
            settings.CompanyDatabase = app["CompanyDatabase"] ?? settings.CompanyDatabase;
            if (!string.IsNullOrEmpty(app["DataFolder"]))
            {
                settings.DataFolder = app["DataFolder"];
            }

            if (!string.IsNullOrEmpty(app["AddIns"]))
            {
                settings.AddIns = app["AddIns"].Split(';').Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
            }

            return settings;
        }

        /// <summary>
        /// Starts the host: databases made when missing, the host's globals set, the add-ins loaded and started
        /// (Startup, then AfterStartup), their queued calls run. Returns the started application.
        /// </summary>
        public static DexApplication Start(HostSettings settings)
        {
            DexScript.ExecutedScripts.Clear();
            DexMessageBox.Shown.Clear();

            Directory.CreateDirectory(settings.DataFolder);
            string seed = Path.Combine(BaseDirectory, "Seed");
            CreateDatabase(settings, settings.SystemDatabase, Directory.GetFiles(seed, "system*.sql"));
            CreateDatabase(settings, settings.CompanyDatabase,
                Directory.GetFiles(seed, "company*.sql").Concat(Directory.GetFiles(BaseDirectory, "*.Schema.sql")));

            var app = new DexApplication(settings);
            app.MainProduct.Globals["Company ID"].Value = settings.CompanyId;
            app.MainProduct.Globals["User ID"].Value = settings.UserId;
            app.MainProduct.Globals["User Date"].Value = settings.UserDate;
            app.MainProduct.Globals["Functional Currency"].Value = settings.FunctionalCurrency;
            int module = 1;
            foreach (KeyValuePair<string, bool> registered in settings.ModulesRegistered)
            {
                app.MainProduct.Constants[registered.Key].Value = module;
                app.MainProduct.Globals["Module Registered"][module++].Value = registered.Value;
            }

            var addIns = new List<HostedApplication>();
            foreach (string file in settings.AddIns)
            {
                Assembly assembly = Assembly.LoadFrom(Path.Combine(BaseDirectory, file));
                addIns.AddRange(assembly.GetTypes()
                    .Where(t => typeof(HostedApplication).IsAssignableFrom(t) && !t.IsAbstract)
                    .Select(t => (HostedApplication)Activator.CreateInstance(t)));
            }

            AddIns[app] = addIns;
            var services = new ServiceProvider(app);
            foreach (HostedApplication addIn in addIns)
            {
                addIn.Startup(services);
            }

            foreach (HostedApplication addIn in addIns)
            {
                addIn.AfterStartup();
            }

            app.RunQueuedInvokes();
            return app;
        }

        /// <summary>Calls each add-in's Shutdown, as the host does on exit.</summary>
        public static void Shutdown(DexApplication app)
        {
            List<HostedApplication> addIns;
            if (AddIns.TryGetValue(app, out addIns))
            {
                AddIns.Remove(app);
                foreach (HostedApplication addIn in addIns)
                {
                    addIn.Shutdown();
                }
            }

            app.Dispose();
        }

        /// <summary>Makes a database from its SQL files (in file-name order) when its file is missing.</summary>
        private static void CreateDatabase(HostSettings settings, string database, IEnumerable<string> sqlFiles)
        {
            string file = SqlServerConnection.DatabaseFile(settings.DataFolder, database);
            if (File.Exists(file))
            {
                return;
            }

            // Built under a temporary name, so a failed build leaves no half-made database behind.
            string building = file + ".new";
            File.Delete(building);
            using (var connection = new SqliteConnection("Data Source=" + building + ";Version=3;"))
            {
                connection.Open();
                foreach (string sqlFile in sqlFiles.OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = File.ReadAllText(sqlFile);
                        command.ExecuteNonQuery();
                    }
                }
            }

            File.Move(building, file);
        }

        private class ServiceProvider : IServiceProvider
        {
            private readonly DexApplication _app;

            public ServiceProvider(DexApplication app)
            {
                _app = app;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(DexApplication) ? _app : null;
            }
        }
    }
}
