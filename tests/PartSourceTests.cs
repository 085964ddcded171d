/*
 * Tests the part source that turns service data into search results. MemoryRepository stands in
 * for stored settings, so each source starts from one serialized preference. The tests cover
 * keyword, supplier-part and manufacturer-part searches limited to the selected suppliers, and
 * lookups from a list of identifiers. They also cover the supplier and suggestion lists, the
 * choice of an offer's currency, prices and stock from the ordered locations and currencies, the
 * relative Updated texts, and the settings tables that join suppliers with locations. An address
 * whose server was started and then stopped exercises the failure paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Alnevio;
using Melnotro.Alnevio.Dto;
using Newtonsoft.Json;
using PartSource.Alnevio;
using PartSource.Alnevio.Settings;
using PartSource.Interface.Data;
using PartSource.Interface.Preference;
using Xunit;

namespace Tests.PartSource
{
    /// <summary>
    /// Keeps settings as one string in memory; LoadSettings returns null until Settings is set or
    /// something is saved.
    /// </summary>
    public class MemoryRepository : IPreferenceRepository
    {
        public string Settings;

        public string LoadSettings()
        {
            return Settings;
        }

        public void SaveSettings(string settings)
        {
            Settings = settings;
        }
    }

    public class PartSourceTests
    {
        /// <summary>
        /// Every include option; tests that check narrower requests pass a subset instead.
        /// </summary>
        private static readonly List<string> AllOptions = new List<string> { "IncludeManufactureDocuments", "IncludeManufactureParameters", "IncludeSupplierParts", "IncludeSupplierPrices", "IncludeSupplierStocks" };

        private static AlnevioPartSource NewSource(AlnevioPreference preference, IRequestLog log = null, Uri address = null)
        {
            // The preference passes through JSON, so the manager loads it exactly as it would load
            // stored settings.
            var repository = new MemoryRepository { Settings = JsonConvert.SerializeObject(preference) };
            var client = new AlnevioClient(address ?? TestServer.Address, TestServer.Key, TestServer.Secret, log);
            return new AlnevioPartSource(new AlnevioPreferenceManager(repository), AlnevioPartSource.AlnevioPartSourceGuid, client);
        }

        private static Uri DeadAddress()
        {
            // Starting a server and stopping it at once gives an address the client cannot reach.
            var server = TestServer.StartNew(TestServer.Key, TestServer.Secret);
            server.Stop();
            return TestServer.AddressOf(server);
        }

        [Fact]
        public void KeywordSearchPagesThroughTheSelectedSuppliersOffers()
        {
            var source = NewSource(AlnevioPreference.GetDefaultPreference());
            // PageSize 1 at Offset 1 asks for the second part. The page reports TotalNumber 2 and
            // Offset 2, which is the offset after this page (1 + 1).
            var page = source.SearchByKeyWord(new PartSearchRequest { SearchValue = "resistor", PageSize = 1, Offset = 1, Options = AllOptions }).Single();
            Assert.True(page.IsSuccess);
            Assert.Equal(2, page.TotalNumber);
            Assert.Equal(2, page.Offset);
            // TME offers this part too, but is not among the selected suppliers.
            Assert.Equal("OR0603-100K", page.PartItems.Single().Mpn);
            Assert.Equal(new[] { "Digikey" }, page.PartItems.Single().SupplierItems.Select(s => s.SupplierName));
        }

        [Fact]
        public void KeywordSearchWithoutSuppliersOrServiceGivesNoParts()
        {
            var log = new RequestLog();
            // An empty preference selects no suppliers. The search still succeeds, with no parts
            // and the offset of 4 echoed back, and the empty log shows the service was never
            // called.
            var none = NewSource(new AlnevioPreference(), log).SearchByKeyWord(new PartSearchRequest { SearchValue = "resistor", PageSize = 10, Offset = 4, Options = AllOptions }).Single();
            Assert.True(none.IsSuccess);
            Assert.Empty(none.PartItems);
            Assert.Equal(4, none.Offset);
            Assert.Empty(log.Entries);

            // An unreachable service yields a result with IsSuccess false and an error message,
            // not an exception.
            var failed = NewSource(AlnevioPreference.GetDefaultPreference(), null, DeadAddress()).SearchByKeyWord(new PartSearchRequest { SearchValue = "resistor", PageSize = 10, Options = AllOptions }).Single();
            Assert.False(failed.IsSuccess);
            Assert.False(string.IsNullOrEmpty(failed.ErrorMessage));
        }

        [Fact]
        public void SupplierPartSearchAsksOnlyForTheIncludedData()
        {
            var log = new RequestLog();
            var source = NewSource(AlnevioPreference.GetDefaultPreference(), log);
            var found = source.SearchBySupplierPartNumber(new SupplierSearchRequest { SearchValue = "M-81-KC0603X7R104", SupplierName = "Mouser", Options = AllOptions }).Single();
            var offer = found.PartItems.Single().SupplierItems.Single();
            Assert.Equal("KC0603X7R104", found.PartItems.Single().Mpn);
            Assert.Equal(2, found.PartItems.Single().DocumentItems.Count);
            Assert.Equal("http://127.0.0.1/parts/M-81-KC0603X7R104", offer.SupplierUrl);
            Assert.Equal(new[] { 1, 1000 }, offer.PriceItems.Select(p => p.BreakQuantity));

            source.SearchBySupplierPartNumber(new SupplierSearchRequest { SearchValue = "M-81-KC0603X7R104", SupplierName = "Mouser", Options = new List<string> { "IncludeManufactureDocuments", "IncludeSupplierStocks" } });
            // Only the two options asked for reach the request, as datasheets and stocks in its
            // Include list.
            Assert.Contains("\"Include\":[\"datasheets\",\"stocks\"]", log.Entries.Last().Request);
        }

        [Fact]
        public void ManufacturerPartSearchListsTheSelectedSuppliersOffers()
        {
            var found = NewSource(AlnevioPreference.GetDefaultPreference()).SearchByManufacturerPartNumber(new ManufacturerSearchRequest { SearchValue = "SM32F103C8", ManufacturerName = "Sundra Semiconductor", Options = AllOptions }).Single();
            var part = found.PartItems.Single();
            // PartId carries the manufacturer component id as text.
            Assert.Equal("1005", part.PartId);
            Assert.Equal(new[] { "Avnet", "Digikey", "Future Electronics" }, part.SupplierItems.Select(s => s.SupplierName).OrderBy(n => n));
            Assert.Contains(part.ParameterItems, p => p.Name == "Flash" && p.Value == "64 KB");
        }

        [Fact]
        public void IdentifiersFindPartsInTheirOrderAndSkipUnknownOnes()
        {
            var identifiers = new List<PartChoiceIdentifier>
            {
                new PartChoiceIdentifier { Mpn = "mx358d", ManufacturerName = "Mivex" },
                new PartChoiceIdentifier { PartId = "1003" },
                new PartChoiceIdentifier { PartId = "999999" },
                new PartChoiceIdentifier { Mpn = "NOPE-1", ManufacturerName = "Keltro" },
                new PartChoiceIdentifier { Mpn = "OR0603-10K", ManufacturerName = "Ovarin Passives" }
            };
            var results = NewSource(AlnevioPreference.GetDefaultPreference()).GetPartItemsByIdentifiers(identifiers, AllOptions).ToList();
            // Results keep the identifiers' order, and the unknown id and the unknown part number
            // get no entry at all. The lowercase part number still matches, so that lookup ignores
            // case.
            Assert.Equal(new[] { identifiers[0], identifiers[1], identifiers[4] }, results.Select(r => r.Identifier));
            Assert.Equal(new[] { "MX358D", "KC0603X7R104", "OR0603-10K" }, results.Select(r => r.Result.Mpn));
            Assert.All(results, r => Assert.True(r.IsSuccess));
        }

        [Fact]
        public void SuppliersAndSuggestionsComeFromTheService()
        {
            var source = NewSource(AlnevioPreference.GetDefaultPreference());
            var suppliers = source.GetAllSuppliers();
            Assert.Equal(11, suppliers.Count);
            // Suppliers come back sorted by name with ordinal comparison.
            Assert.Equal(suppliers.Select(s => s.SupName).OrderBy(n => n, StringComparer.Ordinal), suppliers.Select(s => s.SupName));

            Assert.Equal(new[] { "KC0603X7R104", "KC1206X5R106" }, source.GetPartNumberSuggestion("kc").Select(s => s.ManufacturerPartNumber));
            // Against an unreachable service the suggestion lookup returns null rather than an
            // empty list.
            Assert.Null(NewSource(AlnevioPreference.GetDefaultPreference(), null, DeadAddress()).GetPartNumberSuggestion("kc"));
        }

        /// <summary>
        /// Starts from the default preference, lets the caller change it, searches by part number
        /// without a manufacturer name, and returns the named supplier's single offer.
        /// </summary>
        private static SupplierItem OfferOf(string supplier, string mpn, Action<AlnevioPreference> prefer)
        {
            var preference = AlnevioPreference.GetDefaultPreference();
            prefer(preference);
            var found = NewSource(preference).SearchByManufacturerPartNumber(new ManufacturerSearchRequest { SearchValue = mpn, Options = AllOptions }).Single();
            return found.PartItems.Single().SupplierItems.Single(s => s.SupplierName == supplier);
        }

        [Fact]
        public void OffersArePricedByLocationThenCurrencyThenFirstBreakLocation()
        {
            // With the defaults the USA location leads, so the offer is priced in USD and shows
            // only its USA stock.
            var usaFirst = OfferOf("Mouser", "OR0603-10K", p => { });
            Assert.Equal("USD", usaFirst.Currency);
            Assert.Equal("USA 8000", string.Join(",", usaFirst.StockItems.Select(s => s.LocationName + " " + s.Quantity)));
            Assert.Equal(new DateTime(2026, 12, 10, 14, 0, 0), usaFirst.LastUpdatedAt.Value.ToUniversalTime());

            // Giving Europe order -1 puts it first, so the offer switches to EUR prices and Europe
            // stock.
            var europeFirst = OfferOf("Mouser", "OR0603-10K", p => p.OrderedLocations.Single(l => l.LocationName == "Europe").Order = -1);
            Assert.Equal("EUR", europeFirst.Currency);
            Assert.Equal(new[] { 0.1m, 0.015m }, europeFirst.PriceItems.Select(i => i.Price));
            Assert.Equal("Europe 0", string.Join(",", europeFirst.StockItems.Select(s => s.LocationName + " " + s.Quantity)));

            // No enabled location has prices: the preferred currency at the first break's location.
            var byCurrency = OfferOf("Future Electronics", "SM32F103C8", p => p.OrderedLocations.ForEach(l => l.Enabled = false));
            Assert.Equal("USD", byCurrency.Currency);
            Assert.Equal(new[] { 4.7m }, byCurrency.PriceItems.Select(i => i.Price));

            // The preferred currency is not offered there: every break at that location.
            var firstLocation = OfferOf("Avnet", "SM32F103C8", p =>
            {
                p.OrderedLocations.ForEach(l => l.Enabled = false);
                // Only CNY stays enabled among the currencies.
                p.OrderedCurrencies.ForEach(c => c.Enabled = c.CurrencyCode == "CNY");
            });
            Assert.Equal("USD", firstLocation.Currency);
            Assert.Equal(new[] { 2.95m }, firstLocation.PriceItems.Select(i => i.Price));
        }

        [Fact]
        public void UpdatedTextsCountDaysThenMonthsThenYears()
        {
            // Builds a model holding one offer last updated daysAgo days before now, and returns
            // the offer's Updated text.
            Func<double, string> updated = daysAgo =>
            {
                var offer = new MelnotroSupplierComponent { LastUpdated = DateTime.UtcNow.AddDays(-daysAgo) };
                var part = new PartIdentifierWithManufacturerComponentDetail { Details = new MelnotroManufacturerComponent() };
                var model = new AlnevioModelRelationship(new List<string> { "IncludeSupplierParts" }, new List<MelnotroSupplierComponent> { offer }, part);
                return new AlnevioSupplierItem(model, AlnevioPreference.GetDefaultPreference()).SupplierItems.Single().LastUpdated;
            };
            Assert.Equal("Updated today", updated(0));
            Assert.Equal("Updated yesterday", updated(1));
            Assert.Equal("Updated 5 days ago", updated(5));
            // 90 days read as 3 months, 365 as 1 year and 730 as 2 years.
            Assert.Equal("Updated 3 months ago", updated(90));
            Assert.Equal("Updated 1 year ago", updated(365));
            Assert.Equal("Updated 2 years ago", updated(730));
        }

        [Fact]
        public void SettingsJoinSuppliersAndLocations()
        {
            var unused = TestServer.Address;
            // Enables the Canada location alone.
            var canada = AlnevioSettings.AllLocations.Where(l => l.LocationName == "Canada").Select(l => new LocationOrder { Id = l.Id, Enabled = true });
            // Suppliers without a location entry are always offered.
            Assert.Equal(new[] { "Digikey", "Future Electronics", "TME", "Verical" }, AlnevioSettings.GetSuppliersByLocations(canada).Select(s => s.SupName).OrderBy(n => n));

            // The supplier with SupId 2 maps to two locations, numbered 0 and 1 in the shown
            // order.
            var farnell = AlnevioSettings.GetLocationsBySuppliers(new[] { new Supplier { SupId = 2 } }).OrderBy(l => l.Order).ToList();
            Assert.Equal(new[] { "Europe", "United Kingdom" }, farnell.Select(l => l.LocationName));
            Assert.Equal(new[] { 0, 1 }, farnell.Select(l => l.Order));
        }

        [Fact]
        public void PreferencesRoundTripAndDefaultWhenNothingIsStored()
        {
            var repository = new MemoryRepository();
            var manager = new AlnevioPreferenceManager(repository);
            // Nothing is stored yet, so the manager returns the default suppliers and locations.
            var defaults = (AlnevioPreference)manager.GetPreferences();
            Assert.True(AlnevioPreference.IsEqualsSuppliers(AlnevioSettings.DefaultSuppliers, defaults.SelectedSuppliers));
            Assert.True(AlnevioPreference.IsEqualsLocations(AlnevioSettings.DefaultLocations.ToList(), defaults.OrderedLocations));

            defaults.SelectedSuppliers.RemoveAll(s => s.SupName != "Mouser");
            defaults.OrderedCurrencies[0].Enabled = false;
            // Saving and reloading keeps the single supplier and the disabled currency, and the
            // reloaded currencies no longer equal the defaults.
            manager.SavePreference(defaults);
            var loaded = (AlnevioPreference)manager.GetPreferences();
            Assert.Equal("Mouser", loaded.SelectedSuppliers.Single().SupName);
            Assert.True(AlnevioPreference.IsEqualsCurrencies(defaults.OrderedCurrencies, loaded.OrderedCurrencies));
            Assert.False(AlnevioPreference.IsEqualsCurrencies(AlnevioSettings.DefaultCurrencies, loaded.OrderedCurrencies));
        }
    }
}
