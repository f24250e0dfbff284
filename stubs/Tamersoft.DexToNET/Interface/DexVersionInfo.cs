// Stand-in of the host bridge (Tamersoft.DexToNET): a host product's version (MainProductVersionInfo).
namespace Tamersoft.DexToNET.Interface
{
    using System;

    public class DexVersionInfo
    {
        public DexVersionInfo(Version version)
        {
            Version = version;
        }

        public Version Version { get; private set; }
    }
}
