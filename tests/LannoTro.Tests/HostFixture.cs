using System;
using System.IO;
using Tamersoft.DexToNET;
using Xunit;

// The host stand-in keeps its test hooks in statics, and WinForms wants one thread: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LannoTro.Tests
{
    /// <summary>
    /// Starts the host stand-in as GPHost does, on a fresh temporary data folder, with the stand-in's test hooks
    /// cleared. Dispose shuts the host down and removes the folder.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        public HostFixture(Action<HostSettings> configure = null)
        {
            Settings = new HostSettings
            {
                DataFolder = Path.Combine(Path.GetTempPath(), "LannoTro.Tests." + Guid.NewGuid().ToString("N")),
                UserDate = new DateTime(2017, 4, 12),
            };
            configure?.Invoke(Settings);
            DexScript.HostAnswers = null;
            DexMessageBox.Answers.Clear();
            App = GPHost.Host.Start(Settings);
        }

        public HostSettings Settings { get; }

        public DexApplication App { get; }

        public void Dispose()
        {
            GPHost.Host.Shutdown(App);
            DexScript.HostAnswers = null;
            DexMessageBox.Answers.Clear();
            try
            {
                Directory.Delete(Settings.DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
