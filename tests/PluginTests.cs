/*
 * Runs the supplier plugin end to end against the shared local HTTP service that TestServer
 * starts. Most tests build a fresh supplier bound to a temporary options file, drive its search
 * handler, and then check the offers, statistics, errors and completion counts that the handler
 * collects in its Report. Supplier selection comes from JSON preferences in that options file, so
 * writing the file before CreateSupplier changes which sub-suppliers are queried. The helpers
 * flatten string lists and results into sorted arrays, so assertions do not depend on the order
 * results arrive in.
 */
using System;
using System.IO;
using System.Linq;
using DXP;
using Newtonsoft.Json;
using PartSource.Alnevio;
using SCH;
using SDKSupplier;
using TelviDex;
using Xunit;

namespace Tests.Plugin
{
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file with a unique name. xUnit constructs this
        /// class once per test, so each test gets its own options file and saved preferences do not
        /// carry over between tests.
        /// </summary>
        private readonly string optionsPath = Path.GetTempFileName();

        public PluginTests()
        {
            // Reading Address forces TestServer.Instance to start the server and set the ALNEVIO_*
            // environment variables before any supplier is created. The returned value itself is
            // discarded.
            var unused = TestServer.Address;
        }

        public void Dispose()
        {
            // Deletes the per-test options file, including the empty one left by tests that never
            // wrote to it.
            File.Delete(optionsPath);
        }

        private SCH.Supplier CreateSupplier()
        {
            // Goes through SupplierEntry with a client bound to this test's options file, so the
            // supplier reads its preferences from that file when it is created.
            return (SCH.Supplier)new SupplierEntry().CreateSupplier(new DXP.Client(optionsPath));
        }

        private static string[] Names(object strings)
        {
            var list = (IStrings)strings;
            // Reads the list item by item by index. A null list yields an empty array, and an
            // argument that is not IStrings makes the cast throw.
            return list == null ? new string[0] : Enumerable.Range(0, list.GetCount()).Select(list.GetItem).ToArray();
        }

        private static string[] Offers(SearchReport report)
        {
            // A result for part P from supplier S becomes "P@S". Sorting the strings lets expected
            // arrays ignore the order results arrived in.
            return report.Results.Select(r => r.GetState_ManufacturerPartNumber() + "@" + r.GetState_SupplierName()).OrderBy(o => o).ToArray();
        }

        [Fact]
        public void CreatedSupplierLoadsSavedPreferencesElseDefaults()
        {
            var supplier = CreateSupplier();
            Assert.IsType<TelviDex.Supplier>(supplier);
            // With the options file still empty, the sub-supplier names equal the default supplier
            // names in their default order.
            Assert.Equal(AlnevioSettings.DefaultSuppliers.Select(s => s.SupName), Names(((ISupplierAggregator)supplier).Internal_GetSubSupplierNameList()));

            var saved = AlnevioPreference.GetDefaultPreference();
            // Keeps two of the defaults. Writing them to the "IntegratedLibrary\Alnevio" section
            // under "Settings" is what the next CreateSupplier picks up.
            saved.SelectedSuppliers.RemoveAll(s => s.SupName != "Farnell" && s.SupName != "Arrow");
            new OptionsFile(optionsPath).WriteString("IntegratedLibrary\\Alnevio", "Settings", JsonConvert.SerializeObject(saved));
            var aggregator = (ISupplierAggregator)CreateSupplier();
            Assert.Equal(new[] { "Arrow", "Farnell" }, Names(aggregator.Internal_GetSubSupplierNameList()));

            // Native suppliers are left out of supplier requests, not out of the sub-supplier list.
            aggregator.SetActiveNativeSuppliers(new ADStrings());
            var handler = ((SCH.Supplier)aggregator).GetSearchHandler();
            handler.SearchByKeyword("capacitor", 10, 0, null, null, null, 1);
            Assert.Equal(new[] { "KC0603X7R104@Arrow", "KC1206X5R106@Farnell" }, Offers(handler.Report));
            var natives = new ADStrings();
            // The name is given in lower case, yet it still removes that supplier's offer below,
            // so matching native names ignores case.
            natives.Add("farnell");
            aggregator.SetActiveNativeSuppliers(natives);
            // A handler's Report accumulates across its searches, as the Completed count of 2
            // further down shows, so a new handler is taken to see only this search.
            handler = ((SCH.Supplier)aggregator).GetSearchHandler();
            handler.SearchByKeyword("capacitor", 10, 0, null, null, null, 1);
            Assert.Equal(new[] { "KC0603X7R104@Arrow" }, Offers(handler.Report));
            // The sub-supplier list still holds both names even though one of them is now excluded
            // from requests.
            Assert.Equal(2, Names(aggregator.Internal_GetSubSupplierNameList()).Length);
        }

        [Fact]
        public void KeywordSearchReportsEachOfferThenStatistics()
        {
            var handler = CreateSupplier().GetSearchHandler();
            var results = handler.SearchByKeyword("capacitor", 10, 0, new TransportSet(), null, null, 7);
            Assert.Equal(new[] { "KC0603X7R104@Arrow", "KC0603X7R104@Mouser", "KC0603X7R104@RSComponents", "KC1206X5R106@Farnell", "KC1206X5R106@Newark" }, Offers(handler.Report));
            Assert.Equal(5, results.GetCount());
            var statistics = handler.Report.Statistics.Single();
            Assert.Equal(5, statistics.SearchResultCount);
            // Five offers spread over two manufacturer parts: three offers for the first part and
            // two for the second. SearchResultCount counts offers, while RecordCount counts parts.
            Assert.Equal(2, statistics.RecordCount);
            Assert.Equal(1, handler.Report.EndedKeywordSearches);

            var mouser = handler.Report.Results.Single(r => r.GetState_SupplierName() == "Mouser");
            Assert.Equal("M-81-KC0603X7R104", mouser.GetState_SupplierPartNumber());
            Assert.Equal("USD", mouser.GetState_Currency());
            // Pricing entries pair a quantity break with its unit price.
            Assert.Equal(new[] { "1=0.09", "1000=0.01" }, mouser.GetState_Pricing().Select(p => p.Key + "=" + p.Value));
            Assert.Equal("USA=20000", string.Join(",", mouser.GetState_Availability().Select(a => a.Key + "=" + a.Value)));
            Assert.Equal(20000, mouser.GetState_QuantityOnHand());

            handler = CreateSupplier().GetSearchHandler();
            // Passing a TransportSet built with 1 narrows the same search to three of the five
            // offers.
            handler.SearchByKeyword("capacitor", 10, 0, new TransportSet(1), null, null, 7);
            Assert.Equal(new[] { "KC0603X7R104@Mouser", "KC0603X7R104@RSComponents", "KC1206X5R106@Farnell" }, Offers(handler.Report));

            handler = CreateSupplier().GetSearchHandler();
            // With the second and third arguments at 1 and 1, both offers of the second part come
            // back, so paging here counts parts rather than offers.
            handler.SearchByKeyword("capacitor", 1, 1, new TransportSet(), null, null, 7);
            Assert.Equal(new[] { "KC1206X5R106@Farnell", "KC1206X5R106@Newark" }, Offers(handler.Report));
        }

        [Fact]
        public void ServiceFailureIsReportedAsAnError()
        {
            var handler = CreateSupplier().GetSearchHandler();
            // The server instance is shared by the whole run, so the finally block restarts it
            // even when an assertion fails; otherwise later tests would have no server.
            TestServer.Instance.Stop();
            try
            {
                Assert.Null(handler.SearchByKeyword("capacitor", 10, 0, null, null, null, 1));
                Assert.Null(handler.SearchByManufacturerPartNumber("KC0603X7R104", 2));
            }
            finally
            {
                TestServer.Restart();
            }
            // Each failed search returns null and records one error. The keyword failure still
            // counts as an ended keyword search, and the part-number failure as a completed
            // search.
            Assert.Equal(2, handler.Report.Errors.Count);
            Assert.Empty(handler.Report.Results);
            Assert.Equal(1, handler.Report.EndedKeywordSearches);
            Assert.Equal(1, handler.Report.Completed);
        }

        [Fact]
        public void ManufacturerPartSearchReportsOneResultPerOffer()
        {
            var handler = CreateSupplier().GetSearchHandler();
            // A part number prefixed with a manufacturer name still finds all three offers for
            // that part.
            var results = handler.SearchByManufacturerPartNumber("Keltro/KC0603X7R104", 3);
            Assert.Equal(3, results.GetCount());
            Assert.Equal(new[] { "KC0603X7R104@Arrow", "KC0603X7R104@Mouser", "KC0603X7R104@RSComponents" }, Offers(handler.Report));
            Assert.Equal(1, handler.Report.Completed);

            handler = CreateSupplier().GetSearchHandler();
            handler.SearchByManufacturerPartNumber("MX358D", 3);
            // A supplier name containing a space stays whole in the result.
            Assert.Equal(new[] { "MX358D@Allied Electronics", "MX358D@Mouser" }, Offers(handler.Report));
        }

        [Fact]
        public void SupplierPartSearchPrefersThatSuppliersOfferAndSkipsBadInput()
        {
            var handler = CreateSupplier().GetSearchHandler();
            // The input takes the form "supplier/number", and the named supplier's own offer is
            // the one returned.
            var result = handler.SearchBySupplierPartNumber("Farnell/F-1833817", null, 4);
            Assert.Equal("KC1206X5R106", result.GetState_ManufacturerPartNumber());
            Assert.Equal("Farnell", result.GetState_SupplierName());
            Assert.Same(result, handler.Report.Results.Single());

            handler = CreateSupplier().GetSearchHandler();
            Assert.Null(handler.SearchBySupplierPartNumber("F-1833817", null, 4));
            // Input with no supplier prefix, or with an extra slash, returns null without
            // recording an error, yet each still counts as completed.
            Assert.Null(handler.SearchBySupplierPartNumber("Farnell/F/1833817", null, 5));
            Assert.Empty(handler.Report.Results);
            Assert.Empty(handler.Report.Errors);
            Assert.Equal(2, handler.Report.Completed);
        }

        [Fact]
        public void AutoSuggestListsPartNumbersForAPrefix()
        {
            var handler = CreateSupplier().GetSearchHandler();
            // Sorting is ordinal because the two names first differ at '0' versus 'K'. Ordinal
            // places '0' (0x30) before 'K' (0x4B), so "OR0603-100K" comes first.
            Assert.Equal(new[] { "OR0603-100K", "OR0603-10K" }, Names(handler.GetAutoSuggestList("or06")).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Null(handler.GetAutoSuggestList(""));
        }

        [Fact]
        public void SearchUrlIsTheSuppliersProductLink()
        {
            var supplier = CreateSupplier();
            Assert.Equal("http://127.0.0.1/parts/F-1833817", supplier.GetSearchUrl("Farnell/F-1833817"));
            // Without a "supplier/" prefix, no link is built and the result is an empty string.
            Assert.Equal(string.Empty, supplier.GetSearchUrl("F-1833817"));
        }

        [Fact]
        public void ResultDetailsGiveUpdateAndLifecycle()
        {
            var supplier = CreateSupplier();
            Assert.True(supplier.SupportsService("SupplierAggregator"));
            Assert.False(supplier.SupportsService("Unknown"));
            var handler = supplier.GetSearchHandler();
            var result = handler.SearchBySupplierPartNumber("Newark/N-KC1206X5R106", null, 1);
            var details = (ISupplierSourceRelationship2)result;
            // The last-updated time is an OLE Automation date, compared to three decimal places.
            Assert.Equal(new DateTime(2024, 1, 15).ToOADate(), ((ISupplierSourceRelationship3)result).GetState_GetLastUpdatedAt(), 3);
            Assert.StartsWith("Updated ", details.GetState_LastUpdated());
            // Lifecycle ID 3 pairs with the status name checked on the next line.
            Assert.Equal(3, details.Internal_GetState_LifeCycleStatusID());
            Assert.Equal("Not recommended for new designs", details.GetState_LifeCycleStatusName());
            Assert.Equal("Melnotro Parts Provider", result.GetState_SupplierSource());
            Assert.True(result.SupportsService("SupplierSourceRelationship3"));
        }

        [Fact]
        public void PreferencesReadBackWhatWasSetInTheirSection()
        {
            var preferences = new TelviDexPreferences(new DXP.Client(optionsPath));
            // Each SetProperty reaches the options file right away, since a new preferences object
            // on a new client reads the values back.
            preferences.SetProperty("Flag", true);
            preferences.SetProperty("Count", 42);
            preferences.SetProperty("Ratio", 0.25);
            preferences.SetProperty("Name", "parts");
            var reread = new TelviDexPreferences(new DXP.Client(optionsPath));
            Assert.True(reread.GetProperty("Flag", false));
            Assert.Equal(42, reread.GetProperty("Count", 0));
            Assert.Equal(0.25, reread.GetProperty("Ratio", 0.0));
            // The three-argument overload names the section explicitly. It reads the same value
            // the two-argument SetProperty stored, and the direct file read below confirms that
            // section.
            Assert.Equal("parts", reread.GetProperty("IntegratedLibrary\\Alnevio", "Name", ""));
            // A key that was never set yields the given default.
            Assert.Equal("none", reread.GetProperty("Other", "none"));
            Assert.Equal("parts", new OptionsFile(optionsPath).ReadString("IntegratedLibrary\\Alnevio", "Name", null));
        }

        [Fact]
        public void HelperEncryptsAndDecryptsText()
        {
            var secret = SupplierPreferences.Helper.Encrypt("API key: ünï");
            Assert.NotEqual("API key: ünï", secret);
            // Encrypting the same text twice gives the same output, so encryption is
            // deterministic. Non-ASCII text also survives the round trip through Decrypt.
            Assert.Equal(secret, SupplierPreferences.Helper.Encrypt("API key: ünï"));
            Assert.Equal("API key: ünï", SupplierPreferences.Helper.Decrypt(secret));
            Assert.Null(SupplierPreferences.Helper.Decrypt(""));
        }
    }
}
