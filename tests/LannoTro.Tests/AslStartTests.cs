/*
 * Starts HostFixture with the AA and Advanced SmartList add-ins and checks what the add-in does on
 * start and from its menu items. Start can first write a settings document into user-scope
 * DbStorage, and StoredSetting parses that same entry back. Each test looks at three kinds of
 * effect: menu items on the ASI_Explorer form of product 1493, the scripts run against product
 * 3259 from DexScript.ExecutedScripts, and message boxes recorded in DexMessageBox.Shown. Answers
 * to prompts are queued on DexMessageBox.Answers before the action that shows the prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using LannoTro.AdvancedSmartList;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Controls;
using Xunit;

namespace LannoTro.Tests
{
    /// <summary>The ASL add-in started beside AA by the host stand-in, as GPHost starts it; the registration product refuses.</summary>
    public class AslStartTests
    {
        // ThisApplication.SettingsStoreType: the ASL settings' store type and id.
        private static readonly Guid SettingsStore = new Guid("30F42585-FDA4-4248-8DC6-BDA4AD846072");

        /// <summary>
        /// The message texts come from the add-in's own assembly, so assertions compare against the
        /// strings the add-in shows. Keys are five-digit ids such as 00004.
        /// </summary>
        private static readonly ResourceManager Messages =
            new ResourceManager("LannoTro.AdvancedSmartList.Resources.MessageStrings", typeof(ThisApplication).Assembly);

        /// <summary>
        /// With null the store is left empty. Any other value is written as the stored Enabled
        /// setting, with Registered fixed at 0.
        /// </summary>
        private static HostFixture Start(string storedEnabled = null)
        {
            return new HostFixture(s =>
            {
                s.AddIns = new List<string> { "LannoTro.AA.dll", "LannoTro.AdvancedSmartList.dll" };
                if (storedEnabled != null)
                {
                    // The write uses a new DexApplication over the same settings object s, inside
                    // the configuration callback. The same Guid is both store type and id,
                    // matching the pair StoredSetting reads.
                    using (var w = new XmlTextWriter(new DexApplication(s).DbStorage.GetOutputStream(
                        DbStorageScope.User, SettingsStore, SettingsStore), System.Text.Encoding.Unicode))
                    {
                        // WriteRaw emits the text unescaped, so storedEnabled must not contain
                        // quotes or angle brackets.
                        w.WriteRaw("<Configuration><GeneralSettings><Setting Name=\"Enabled\" Value=\"" + storedEnabled
                            + "\" /><Setting Name=\"Registered\" Value=\"0\" /></GeneralSettings></Configuration>");
                    }
                }
            });
        }

        private static DexMenuItem MenuItem(HostFixture host, int messageId)
        {
            // The id is padded to five digits to form the resource key (4 becomes "00004"). Single
            // throws unless exactly one menu item carries that text.
            return host.App.Products[1493].Forms["ASI_Explorer"].MenuItems.Single(i => i.Text == Messages.GetString(messageId.ToString("00000")));
        }

        private static string StoredSetting(HostFixture host, string name)
        {
            var xml = new XmlDocument();
            using (DbStorageInputStream stream = host.App.DbStorage.GetInputStream(DbStorageScope.User, SettingsStore, SettingsStore))
            {
                xml.Load(stream);
            }

            // The name is spliced into the XPath unescaped. If the setting is missing,
            // SelectSingleNode returns null and the Value access throws NullReferenceException.
            return xml.SelectSingleNode("/Configuration/GeneralSettings/Setting[@Name='" + name + "']/@Value").Value;
        }

        private static IEnumerable<string> RegistrationScripts()
        {
            // Filters the shared script log by product id 3259. The query is lazy, so each
            // enumeration sees the log as it is at that moment, including scripts added after the
            // call.
            return DexScript.ExecutedScripts.Where(s => s.Product.Id == 3259).Select(s => s.Text);
        }

        [Fact]
        public void StartAddsTheTwoMenuItemsChecksRegistrationAndSendsTheModuleInfo()
        {
            using (var host = Start())
            {
                Assert.Same(host.App, ThisApplication.HostApplication);
                // The explorer menu must hold exactly these two items, 00004 then 00005, in that
                // order.
                Assert.Equal(new[] { Messages.GetString("00004"), Messages.GetString("00005") },
                    host.App.Products[1493].Forms["ASI_Explorer"].MenuItems.Select(i => i.Text));
                Assert.Contains("call IsRegistered of form EBS_API_1, 4606, 1, lSuccess;", string.Join("\n", RegistrationScripts()));
                Assert.False(ThisApplication.IsASLRegistered);
                // Start shows no message box even though registration is not confirmed.
                Assert.Empty(DexMessageBox.Shown);

                // The registration product asks for the product info; ASL's module info goes to it.
                DexProduct epm = host.App.Products[3259];
                // Running Request_ProductInfoUpdate on product 3259's form is what makes the
                // add-in reply. Assert.Single then requires exactly one Update_ProductInfo script
                // carrying the module's values.
                new DexMethod(epm, epm.Forms["EBS_API_2"], DexMethodType.Bitmap, "Request_ProductInfoUpdate").Run();
                Assert.Single(RegistrationScripts(), t => t.Contains(
                    "call Update_ProductInfo of form EBS_API_2, 4606, 1, 30, 1, \"Advanced SmartList\", \"Advanced SmartList\", \"1000\", 1, "));
            }
        }

        [Theory]
        [InlineData(DialogResult.Yes, 1)]
        [InlineData(DialogResult.No, 0)]
        public void OnOffWhileUnregisteredSavesDisabledAndAsksToRegister(DialogResult answer, int registrationEntries)
        {
            using (var host = Start())
            {
                // The answer is queued before the click because the prompt takes it from
                // DexMessageBox.Answers when it shows. Yes leads to one Open_Registration script
                // and No to none.
                DexMessageBox.Answers.Enqueue(answer);
                MenuItem(host, 4).PerformClick();
                // Runs the work the click queued on the host before the stored settings and
                // scripts are checked.
                host.App.RunQueuedInvokes();

                Assert.Equal(new[] { Messages.GetString("00006") }, DexMessageBox.Shown);
                // Both stored settings read 0 whichever answer is given.
                Assert.Equal("0", StoredSetting(host, "Enabled"));
                Assert.Equal("0", StoredSetting(host, "Registered"));
                Assert.Equal(registrationEntries,
                    RegistrationScripts().Count(t => t.Contains("call Open_Registration of form EBS_API_2, 4606, 1, true;")));
            }
        }

        [Theory]
        [InlineData("1", 1)]
        [InlineData("0", 0)]
        public void OpeningTheExplorerFollowsTheStoredSettingAndTheRefusal(string storedEnabled, int prompts)
        {
            // With stored Enabled "1", opening the explorer prompts once (answered No) and Enabled
            // ends up "0". With "0" there is no prompt and it stays "0".
            using (var host = Start(storedEnabled))
            {
                DexMessageBox.Answers.Enqueue(DialogResult.No);
                host.App.Products[1493].Forms["ASI_Explorer"].Windows["ASI_Explorer"].Open();

                Assert.Equal(prompts, DexMessageBox.Shown.Count(m => m == Messages.GetString("00006")));
                Assert.Equal("0", StoredSetting(host, "Enabled"));
            }
        }

        [Fact]
        public void AboutSendsTheAboutBoxCall()
        {
            using (var host = Start())
            {
                // About, message 00005, sends Open_AboutBox during the click itself, so no queued
                // invokes need running first.
                MenuItem(host, 5).PerformClick();

                Assert.Contains("call Open_AboutBox of form EBS_API_1, 4606, 1, 1, \"\", \"\", \"\";", RegistrationScripts());
            }
        }
    }
}
