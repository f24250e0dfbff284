// Stand-in of the host bridge (Tamersoft.DexToNET): the settings the host stand-in (stubs/GPHost) runs with.
// They stand for what the real host knows on its own: its products, its globals, its databases.
namespace Tamersoft.DexToNET
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class HostSettings
    {
        /// <summary>Products present, by id: the main product (0), PT (977), the registration product (3259), SmartList (1493).</summary>
        public Dictionary<short, string> Products = new Dictionary<short, string>
        {
            { 0, "GP" },
            { 977, "Project Tracking" },
            { 3259, "EPM" },
            { 1493, "SmartList" },
        };

        public short CompanyId = 1;
        public string UserId = "sa";
        public DateTime UserDate = DateTime.Today;
        public string FunctionalCurrency = "Z-US$";

        /// <summary>
        /// The host's modules (by the name of their constant) and whether each is registered: the global array
        /// "Module Registered", indexed by the module's constant (numbered 1, 2, ... in this order).
        /// </summary>
        public Dictionary<string, bool> ModulesRegistered = new Dictionary<string, bool> { { "INVEN", true } };

        public string SystemDatabase = "DYNAMICS";
        public string CompanyDatabase = "TWO";

        /// <summary>The data folder: the databases (one SQLite file each) and the database storage's files.</summary>
        public string DataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LannoTro", "GPHost");

        /// <summary>The host's program folder (RuntimePath).</summary>
        public string RuntimePath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// What Runtime_GetModuleInfo(product, what, out a, out b) gives, by "product,what": the result, a and b.
        /// Main product: 65 gives major, minor and the build type (4 = 'g'); 66 major, minor and build.
        /// PT (977): 1 gives its release, service pack and build.
        /// </summary>
        public Dictionary<string, short[]> ModuleInfo = new Dictionary<string, short[]>
        {
            { "0,65", new short[] { 10, 0, 4 } },
            { "0,66", new short[] { 10, 0, 1193 } },
            { "977,1", new short[] { 1, 2, 15 } },
        };

        /// <summary>What GetSupportVersion() of form EBS gives (two digits major, two digits minor).</summary>
        public string SupportVersion = "1000";

        /// <summary>The add-in assemblies (file names in the host's folder) whose HostedApplication classes the host starts.</summary>
        public List<string> AddIns = new List<string>();
    }
}
