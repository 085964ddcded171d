/*
 * Integration tests that drive the client against a shared test server over real HTTP. Sign-in
 * uses the key and secret, and the resulting session cookie is held in a CookieContainer inside
 * MemoryCache.Default, shared by every client in the process. The tests read and clear that
 * process-wide cache and the server's SignIns and Rejected counters, so some of them first drop
 * cached sessions to get exact counts. The rest call each typed request method for components,
 * supplier offers, prices, stock, rates, suggestions, suppliers and id mappings. They also check
 * the raw JSON method and the optional request log that records the endpoint, request body and
 * response body of each call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Caching;
using Melnotro.Alnevio;
using Melnotro.Alnevio.Attributes;
using Melnotro.Alnevio.Dto;
using Newtonsoft.Json;
using Xunit;

namespace Tests.Client
{
    public class ClientTests
    {
        /// <summary>
        /// Builds a client for the shared test server with its key and secret; a null log means
        /// nothing is recorded.
        /// </summary>
        private static AlnevioClient NewClient(IRequestLog log = null)
        {
            return new AlnevioClient(TestServer.Address, TestServer.Key, TestServer.Secret, log);
        }

        /// <summary>
        /// Drops every cached session, whatever client signed in.
        /// </summary>
        private static void ForgetSessions()
        {
            // ToList snapshots the cache first, so entries can be removed while looping.
            foreach (var entry in MemoryCache.Default.ToList())
            {
                MemoryCache.Default.Remove(entry.Key);
            }
        }

        private static string RouteOf<T>()
        {
            // GetCustomAttribute returns null for a type without a RouteAttribute, so Path then
            // throws NullReferenceException.
            return typeof(T).GetCustomAttribute<RouteAttribute>().Path;
        }

        [Fact]
        public void SignsInOnceAndReusesTheSessionCookie()
        {
            // Clearing the cache forces exactly one sign-in here, which the counter delta below
            // measures. The second client is a new instance and still signs in no further, because
            // it finds the cookie cached by the first.
            ForgetSessions();
            var server = TestServer.Instance;
            var signIns = server.SignIns;
            NewClient().GetExchangeRates(new RequestExchangeRates());
            NewClient().GetSubscriptionStatus(new RequestSubscriptionStatus());
            Assert.Equal(signIns + 1, server.SignIns);
            // Single proves that one cookie container serves both clients, and it holds the ss-id
            // session cookie for the server address.
            var cookies = MemoryCache.Default.Select(e => e.Value).OfType<CookieContainer>().Single();
            Assert.NotNull(cookies.GetCookies(TestServer.Address)["ss-id"]);
        }

        [Fact]
        public void LostSessionSignsInAgainAndRetriesOnce()
        {
            var client = NewClient();
            client.GetExchangeRates(new RequestExchangeRates());
            // Stop and Restart give a fresh server instance whose counters start at zero, so the
            // asserts below compare with 1 rather than with a delta.
            TestServer.Instance.Stop();
            TestServer.Restart();
            // The restarted server has lost the session and answers the cached cookie with 401 once.
            var rates = client.GetExchangeRates(new RequestExchangeRates());
            // The call succeeds with all five rates after one rejected attempt with the stale
            // cookie and one new sign-in.
            Assert.Equal(5, rates.Count);
            Assert.Equal(1, TestServer.Instance.Rejected);
            Assert.Equal(1, TestServer.Instance.SignIns);
        }

        [Fact]
        public void SecondUnauthorizedAndWrongKeyFail()
        {
            // Signs in with the right key so that a session for this address is cached before the
            // wrong-key client runs.
            NewClient().GetExchangeRates(new RequestExchangeRates());
            // Another key on the same service gets no session from the client already signed in.
            Assert.Throws<WebException>(() => new AlnevioClient(TestServer.Address, "other-key", TestServer.Secret).GetExchangeRates(new RequestExchangeRates()));
            // This server accepts only other-key, so every sign-in from a client using the usual
            // key is rejected.
            var other = TestServer.StartNew("other-key", TestServer.Secret);
            try
            {
                var client = new AlnevioClient(TestServer.AddressOf(other), TestServer.Key, TestServer.Secret);
                // The sign-in 401, then the retried sign-in 401: no further retry.
                Assert.Throws<WebException>(() => client.GetExchangeRates(new RequestExchangeRates()));
                Assert.Equal(2, other.Rejected);
                // A second call repeats the same pair of rejected sign-ins, taking the count from
                // 2 to 4; no session ever exists, so SignIns stays 0.
                Assert.Throws<WebException>(() => client.GetExchangeRates(new RequestExchangeRates()));
                Assert.Equal(4, other.Rejected);
                Assert.Equal(0, other.SignIns);
            }
            finally
            {
                other.Stop();
            }
        }

        [Fact]
        public void FindsManufacturerComponents()
        {
            var client = NewClient();
            var plain = client.GetManufacturerComponentsByDescriptiveSearch(new RequestManufacturerComponentsByDescriptiveSearch { Description = "keltro 0603", Limit = 20 });
            Assert.Equal(new[] { "KC0603X7R104" }, plain.Select(c => c.ManufacturerPartNumber));

            // The Ex variant wraps the same match in a result that also reports the total count.
            var ex = client.GetManufacturerComponentsByDescriptiveSearchForMelnotroEx(new RequestManufacturerComponentsForMelnotroEx { Description = "keltro 0603", Limit = 20 });
            Assert.Equal(1, ex.Total);
            Assert.Equal("KC0603X7R104", Assert.Single(ex.ManufacturerComponents).ManufacturerPartNumber);

            Assert.Equal(1001, Assert.Single(client.GetManufacturerComponentsByPartNumber(new RequestManufacturerComponentsByPartNumber { ManufacturerPartNumber = "OR0603-10K", ExactMatch = true, Limit = 5 })).ManufacturerComponentId);
            var many = client.GetMultipleManufacturerComponentsByPartNumber(new RequestMultipleManufacturerComponentsByPartNumber
            {
                ExactMatch = true,
                Limit = 5,
                QueryItems = new List<ManufacturerComponentByPartNumberQueryItem>
                {
                    new ManufacturerComponentByPartNumberQueryItem { ManufacturerPartNumber = "OR0603-10K" },
                    new ManufacturerComponentByPartNumberQueryItem { ManufacturerPartNumber = "MX358D" }
                }
            });
            // The multi-query method returns one list per query item, in query order, and each
            // list here holds a single exact match.
            Assert.Equal(new long[] { 1001, 1006 }, many.Select(l => Assert.Single(l).ManufacturerComponentId));

            Assert.Equal("SM32F103C8", client.GetManufacturerComponentById(new RequestManufacturerComponentById { ManufacturerComponentId = 1005 }).ManufacturerPartNumber);
            var byIds = client.GetManufacturerComponentsByIdForMelnotroRequest(new RequestComponentsByIdForMelnotro { ManufacturerComponentIds = new List<long> { 1006, 1003 } });
            // Components by id come back in the order the ids were given, 1006 before 1003, not
            // sorted by id.
            Assert.Equal(new[] { "MX358D", "KC0603X7R104" }, byIds.Select(c => c.ManufacturerPartNumber));
            var alternatives = client.GetAlternativeManufacturerComponentsById(new RequestAlternativeManufacturerComponentsById { ManufacturerComponentId = 1003, Limit = 20 });
            Assert.Contains(alternatives, a => a.ManufacturerPartNumber != null);
        }

        [Fact]
        public void FindsSupplierComponents()
        {
            var client = NewClient();
            Assert.Equal("RSComponents", client.GetSupplierComponentById(new RequestSupplierComponentById { SupplierComponentId = 5008 }).SupplierName);
            Assert.Equal(4, client.GetSupplierComponentsByManufacturerComponentId(new RequestSupplierComponentsByManufacturerComponentId { ManufacturerComponentId = 1005 }).Count);

            var offers = client.GetSupplierComponentsByManufacturerComponentIdsForMelnotro(new RequestSupplierComponentsForMelnotro { ManufacturerComponentIds = new List<long> { 1005 } });
            // Stock for an offer is split across stock items, so the check sums them; here they
            // total 350.
            Assert.Equal(350, offers.Single(s => s.SupplierComponentId == 5011).StockItems.Sum(i => i.Quantity));

            Assert.Equal(1004, Assert.Single(client.GetSupplierComponentsByPartNumber(new RequestSupplierComponentsByPartNumber { SupplierPartNumber = "F-1833817" })).ManufacturerComponentId);
            // The part-number variant returns pairs of the manufacturer component and the supplier
            // offer.
            var pair = Assert.Single(client.GetSupplierComponentsByPartNumberForMelnotroRequest(new RequestSupplierComponentsByPartNumberForMelnotro { SupplierPartNumber = "D-1001-10K", Limit = 10 }));
            Assert.Equal("OR0603-10K", pair.ManufactureComponent.ManufacturerPartNumber);
            Assert.Equal("Digikey", pair.SupplierComponent.SupplierName);
        }

        [Fact]
        public void GivesPricingAndStock()
        {
            var client = NewClient();
            var price = Assert.Single(client.GetPricingForSupplierComponentById(new RequestPricingForSupplierComponentById { SupplierComponentId = 5011 }));
            Assert.Equal(3.25m, price.PriceBreaks.Single(b => b.MinQuantity == 100).UnitPrice);
            var prices = client.GetPricingForMultipleSupplierComponentsById(new RequestPricingForMultipleSupplierComponentsById { SupplierComponentIds = new List<long> { 5002, 5009 } });
            // One offer can hold price breaks in several currencies; Distinct and OrderBy make the
            // check independent of break order.
            Assert.Equal(new[] { "EUR", "USD" }, prices[0].PriceBreaks.Select(b => b.CurrencyName).Distinct().OrderBy(c => c));
            Assert.Equal("GBP", prices[1].PriceBreaks.Select(b => b.CurrencyName).Distinct().Single());

            Assert.Equal(25000, client.GetStockForSupplierComponentById(new RequestStockForSupplierComponentById { SupplierComponentId = 5006 }).Single().StockItems.Sum(i => i.Quantity));
            var stocks = client.GetStockForMultipleSupplierComponentsById(new RequestStockForMultipleSupplierComponentsById { SupplierComponentIds = new List<long> { 5003, 5012 } });
            // An offer with no stock still appears, with a sum of 0, and results follow the order
            // of the ids asked for.
            Assert.Equal(new[] { 0, 1200 }, stocks.Select(s => s.StockItems.Sum(i => i.Quantity)));
        }

        [Fact]
        public void GivesExchangeRatesSuggestionsAndSuppliers()
        {
            var client = NewClient();
            Assert.Equal(0.92m, client.GetExchangeRates(new RequestExchangeRates()).Single(r => r.Acronym == "EUR").ExchangeRate);

            var suggestions = client.GetPartNumberSuggestion(new RequestPartNumberSuggestion { PartNumber = "or06", Limit = 10 });
            // The lowercase prefix matches uppercase part numbers, so matching ignores case.
            Assert.Equal(new[] { "OR0603-100K", "OR0603-10K" }, suggestions.Select(s => s.ManufacturerPartNumber));

            var all = client.GetAllSuppliers(new RequestSuppliers());
            Assert.Equal(11, all.Count);
            Assert.Equal("Future Electronics", all.Single(s => s.SupId == 13).SupName);
        }

        [Fact]
        public void RenewalReachesTheServiceWithItsBody()
        {
            var log = new RequestLog();
            NewClient(log).PaymentRenewalStatusRequest(new PaymentRenewalStatusRequest { AccountId = "A-1", Amount = 10m, Currency = "USD" });
            // The logged endpoint is the server address joined to the request type's route, and
            // the logged request is the serialized JSON body.
            Assert.Equal(TestServer.Address + RouteOf<PaymentRenewalStatusRequest>(), log.Entries.Last().EndPoint);
            Assert.Contains("\"AccountId\":\"A-1\"", log.Entries.Last().Request);
        }

        [Fact]
        public void SetAndClearIdMapping()
        {
            var client = NewClient();
            var ids = new RequestComponentsByIdForMelnotro { ManufacturerComponentIds = new List<long> { 1004 } };
            client.SetMelnotroIdToAlnevioId(new RequestSetMelnotroIdToAlnevioId { MelnotroId = "MEL-42", AlnevioId = 1004 });
            // Once the id is mapped, the lookup lists it on the component; clearing the same pair
            // leaves the list empty.
            Assert.Equal(new[] { "MEL-42" }, client.GetManufacturerComponentsByIdForMelnotroRequest(ids).Single().MelnotroIds);
            client.ClearMelnotroIdToAlnevioId(new RequestClearMelnotroIdToAlnevioId { MelnotroId = "MEL-42", AlnevioId = 1004 });
            Assert.Empty(client.GetManufacturerComponentsByIdForMelnotroRequest(ids).Single().MelnotroIds);
        }

        [Fact]
        public void PostsJsonToNamedEndpoint()
        {
            // The raw method takes the route without its leading slash plus a JSON body, and
            // returns the response text for the caller to deserialize.
            var json = NewClient().ExecuteJsonRequestToAlnevio(RouteOf<RequestPartNumberSuggestion>().TrimStart('/'), "{\"PartNumber\":\"KC\",\"Limit\":5}");
            var suggestions = JsonConvert.DeserializeObject<List<PartNumberSuggestion>>(json);
            Assert.Equal(new[] { "KC0603X7R104", "KC1206X5R106" }, suggestions.Select(s => s.ManufacturerPartNumber));
        }

        [Fact]
        public void LogsRequestsButNotSignInDetails()
        {
            // Dropping cached sessions makes the client sign in first, so the log holds exactly
            // the sign-in call and then the request.
            ForgetSessions();
            var log = new RequestLog();
            NewClient(log).GetExchangeRates(new RequestExchangeRates());
            Assert.Equal(2, log.Entries.Count);
            Assert.EndsWith("/auth/apikey", log.Entries[0].EndPoint);
            // The sign-in entry is logged with empty request and response text.
            Assert.Equal("", log.Entries[0].Request);
            Assert.Equal("", log.Entries[0].Response);
            Assert.Equal(TestServer.Address + RouteOf<RequestExchangeRates>(), log.Entries[1].EndPoint);
            // An empty request object serializes to {}.
            Assert.Equal("{}", log.Entries[1].Request);
            Assert.Contains("\"EUR\"", log.Entries[1].Response);
        }
    }
}
