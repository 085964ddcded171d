/*
 * Runs the example host program as a separate mono process to check which supplier settings take
 * effect. The constructor writes the user's saved settings to options.ini in the example folder
 * before every test. A test may also write system/Alnevio.ini with enterprise settings, which then
 * override the saved ones, and Dispose deletes both files afterwards. A further test stores
 * settings under a previous-version key and loads them through the options page's data manager.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DXP;
using Newtonsoft.Json;
using PartSource.Alnevio;
using SCH;
using SDKSupplier;
using Xunit;

namespace Tests.Plugin
{
    public class EnterpriseOptionsTests : IDisposable
    {
        private static readonly string ExampleFolder = Path.GetDirectoryName(typeof(Example.Program).Assembly.Location);
        private readonly string optionsPath = Path.Combine(ExampleFolder, "options.ini");
        private readonly string enterprisePath = Path.Combine(ExampleFolder, "system", "Alnevio.ini");

        public EnterpriseOptionsTests()
        {
            var unused = TestServer.Address;
            var saved = AlnevioPreference.GetDefaultPreference();
            // The saved settings keep only two of the default suppliers, which the no-enterprise
            // test expects back from the example.
            saved.SelectedSuppliers.RemoveAll(s => s.SupName != "Farnell" && s.SupName != "Arrow");
            new OptionsFile(optionsPath).WriteString("IntegratedLibrary\\Alnevio", "Settings", JsonConvert.SerializeObject(saved));
        }

        public void Dispose()
        {
            File.Delete(optionsPath);
            File.Delete(enterprisePath);
        }

        /// <summary>
        /// The example does the host's part in a process of its own, whose program folder holds the
        /// host's system libraries.
        /// </summary>
        private static string[] RunExample(string arguments)
        {
            // Output is redirected so the example's printed lines can be checked; mono runs the
            // executable from its own folder.
            var start = new ProcessStartInfo("mono", "Example.exe " + arguments) { WorkingDirectory = ExampleFolder, UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // pipe; a non-zero exit code fails the test and shows the output.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output);
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [Fact]
        public void EnterpriseOptionsWinOverSavedSettings()
        {
            var enterprise = new AlnevioPreference { SelectedSuppliers = AlnevioSettings.DefaultSuppliers.Where(s => s.SupName == "Mouser").ToList() };
            // The enterprise file holds an Alnevio section whose Settings key is the serialized
            // preference, here selecting one supplier.
            File.WriteAllText(enterprisePath, "[Alnevio]\nSettings=" + JsonConvert.SerializeObject(enterprise) + "\n");
            Assert.Equal(new[] { "Mouser" }, RunExample("suppliers"));
            // Only offer lines contain " at ", and there is just one because the enterprise list
            // limits the search to its single supplier.
            var offers = RunExample("keyword capacitor").Where(line => line.Contains(" at ")).ToList();
            Assert.Single(offers);
            Assert.Contains("at Mouser, SKU M-81-KC0603X7R104", offers[0]);
            // An enterprise value that equals its type's default still wins over the caller's.
            Assert.False(new TelviDex.TelviDexPreferences(new DXP.Client(optionsPath)).GetPropertyFromIni("[Alnevio]\nFlag=false\n", null, "Flag", true));
        }

        [Fact]
        public void WithoutEnterpriseOptionsSavedSettingsStand()
        {
            Assert.Equal(new[] { "Arrow", "Farnell" }, RunExample("suppliers").OrderBy(n => n));
        }

        [Fact]
        public void PreviousVersionSettingsAreLoadedWhenStored()
        {
            var supplier = (SCH.Supplier)new SupplierEntry().CreateSupplier(new DXP.Client(optionsPath));
            var previous = new AlnevioPreference { SelectedSuppliers = AlnevioSettings.AllSuppliers.Where(s => s.SupName == "TME").ToList() };
            new OptionsFile(optionsPath).WriteString("PreviousVersions\\1\\Preferences\\IntegratedLibrary\\Alnevio", "Settings", JsonConvert.SerializeObject(previous));
            var dataManager = supplier.GetOptionsPage().Form.DataManager;

            // Version 2 has nothing stored, so the two suppliers from options.ini remain; version
            // 1 holds the stored settings, which replace them with one supplier.
            dataManager.LoadSettingsFromPreviousVersion(2);
            Assert.Equal(2, ((IStrings)((ISupplierAggregator)supplier).Internal_GetSubSupplierNameList()).GetCount());
            dataManager.LoadSettingsFromPreviousVersion(1);
            var names = (IStrings)((ISupplierAggregator)supplier).Internal_GetSubSupplierNameList();
            Assert.Equal("TME", names.GetItem(0));
            Assert.Equal(1, names.GetCount());
        }
    }
}
