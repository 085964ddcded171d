// Stand-in for the Alnevio web service (not reachable here): answers the Melnotro.Alnevio client's
// requests on 127.0.0.1 from a small JSON data file, with API-key sign-in and a session cookie.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Melnotro.Alnevio.Attributes;
using Melnotro.Alnevio.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlnevioStub
{
    public class AlnevioServer
    {
        private class Part : MelnotroManufacturerComponent
        {
            public string Category { get; set; }
        }

        private class Data
        {
            public List<Part> ManufacturerComponents { get; set; }
            public List<Supplier> Suppliers { get; set; }
            public List<MelnotroSupplierComponent> SupplierComponents { get; set; }
            public List<ExchangeRateItem> ExchangeRates { get; set; }
        }

        private static readonly Dictionary<string, string[]> IncludeTerms = new Dictionary<string, string[]>
        {
            { "prices", new[] { "PriceBreaks" } },
            { "stocks", new[] { "StockItems" } },
            { "datasheets", new[] { "DatasheetURLs" } },
            { "techs", new[] { "TechnicalDetails", "NormalisedParametricParameter" } }
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<JObject, object>> routes = new Dictionary<string, Func<JObject, object>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly string key;
        private readonly string secret;
        private readonly Data data;
        private Thread thread;

        public static string DefaultDataFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "alnevio-data.json"); }
        }

        public AlnevioServer(int port, string key, string secret, string dataFile)
        {
            Port = port;
            this.key = key;
            this.secret = secret;
            data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
            data.ManufacturerComponents.ForEach(p => p.MelnotroIds = p.MelnotroIds ?? new List<string>());
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            AddRoutes();
        }

        public int Port { get; private set; }
        public int SignIns { get; private set; }
        public int Rejected { get; private set; }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "AlnevioServer" };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private static string PathOf<T>()
        {
            return typeof(T).GetCustomAttribute<RouteAttribute>().Path.Trim('/');
        }

        private void On<T>(Func<T, object> handler)
        {
            routes[PathOf<T>()] = body => handler(body.ToObject<T>());
        }

        // A copy of the item shaped as T, without the parts an Include list (when given) leaves out.
        private static T Shape<T>(object item, List<string> include)
        {
            var json = JObject.FromObject(item);
            foreach (var term in IncludeTerms.Where(t => include != null && !include.Contains(t.Key, StringComparer.OrdinalIgnoreCase)))
            {
                foreach (var name in term.Value)
                {
                    json.Remove(name);
                }
            }
            return json.ToObject<T>();
        }

        private static int Limit(int limit)
        {
            return limit > 0 ? Math.Min(limit, 100) : 20;
        }

        private static bool Matches(string value, string wanted, bool exact)
        {
            return value != null && wanted != null && (exact ? string.Equals(value, wanted, StringComparison.OrdinalIgnoreCase) : value.StartsWith(wanted, StringComparison.OrdinalIgnoreCase));
        }

        private List<Part> Search(string description)
        {
            var words = (description ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return data.ManufacturerComponents.Where(p => words.All(w =>
                (p.Description + " " + p.ManufacturerPartNumber + " " + p.ManufacturerName).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }

        private IEnumerable<Part> ByPartNumber(string partNumber, string manufacturer, bool exact)
        {
            return data.ManufacturerComponents.Where(p => Matches(p.ManufacturerPartNumber, partNumber, exact)
                && (string.IsNullOrEmpty(manufacturer) || string.Equals(p.ManufacturerName, manufacturer, StringComparison.OrdinalIgnoreCase)));
        }

        private Part PartById(long id)
        {
            return data.ManufacturerComponents.FirstOrDefault(p => p.ManufacturerComponentId == id);
        }

        private MelnotroSupplierComponent SupplierComponent(long id)
        {
            return data.SupplierComponents.FirstOrDefault(s => s.SupplierComponentId == id);
        }

        private int SupId(string supplierName)
        {
            var supplier = data.Suppliers.FirstOrDefault(s => string.Equals(s.SupName, supplierName, StringComparison.OrdinalIgnoreCase));
            return supplier == null ? 0 : supplier.SupId;
        }

        private void AddRoutes()
        {
            On<RequestManufacturerComponentsByDescriptiveSearch>(r => Search(r.Description).Skip(r.Start).Take(Limit(r.Limit)).Select(p => Shape<ManufacturerComponent>(p, null)).ToList());
            On<RequestManufacturerComponentsForMelnotroEx>(r =>
            {
                var found = Search(r.Description);
                return new ResponseManufacturerComponentsForMelnotroEx
                {
                    ManufacturerComponents = found.Skip(r.Start).Take(Limit(r.Limit)).Select(p => Shape<MelnotroManufacturerComponent>(p, r.Include)).ToList(),
                    Total = found.Count
                };
            });
            On<RequestManufacturerComponentsByPartNumber>(r => ByPartNumber(r.ManufacturerPartNumber, r.ManufacturerName, r.ExactMatch).Take(Limit(r.Limit)).Select(p => Shape<ManufacturerComponentDetail>(p, r.Include)).ToList());
            On<RequestMultipleManufacturerComponentsByPartNumber>(r => (r.QueryItems ?? new List<ManufacturerComponentByPartNumberQueryItem>())
                .Select(q => ByPartNumber(q.ManufacturerPartNumber, q.ManufacturerName, r.ExactMatch).Take(Limit(r.Limit)).Select(p => Shape<ManufacturerComponentDetail>(p, null)).ToList()).ToList());
            On<RequestManufacturerComponentById>(r => PartById(r.ManufacturerComponentId) == null ? null : Shape<ManufacturerComponentDetail>(PartById(r.ManufacturerComponentId), null));
            On<RequestComponentsByIdForMelnotro>(r => new
            {
                ManufacturerComponents = (r.ManufacturerComponentIds ?? new List<long>()).Select(PartById).Where(p => p != null).Select(p => Shape<MelnotroManufacturerComponent>(p, null)).ToList()
            });
            On<RequestAlternativeManufacturerComponentsById>(r =>
            {
                var part = PartById(r.ManufacturerComponentId);
                return data.ManufacturerComponents.Where(p => part != null && p != part && p.Category == part.Category).Take(Limit(r.Limit)).Select(p => Shape<ManufacturerComponent>(p, null)).ToList();
            });
            On<RequestSupplierComponentById>(r => SupplierComponent(r.SupplierComponentId) == null ? null : Shape<SupplierComponent>(SupplierComponent(r.SupplierComponentId), null));
            On<RequestSupplierComponentsByManufacturerComponentId>(r => data.SupplierComponents.Where(s => s.ManufacturerComponentId == r.ManufacturerComponentId).Select(s => Shape<SupplierComponent>(s, null)).ToList());
            On<RequestSupplierComponentsForMelnotro>(r => data.SupplierComponents
                .Where(s => r.ManufacturerComponentIds != null && r.ManufacturerComponentIds.Contains(s.ManufacturerComponentId))
                .Where(s => r.SupplierIds == null || r.SupplierIds.Count == 0 || r.SupplierIds.Contains(SupId(s.SupplierName)))
                .Where(s => !r.InStock || s.StockItems.Sum(i => i.Quantity) > 0).ToList());
            On<RequestSupplierComponentsByPartNumber>(r => data.SupplierComponents.Where(s => Matches(s.SupplierPartNumber, r.SupplierPartNumber, true)).Select(s => Shape<SupplierComponent>(s, null)).ToList());
            On<RequestSupplierComponentsByPartNumberForMelnotro>(r => new
            {
                ComponentPairs = data.SupplierComponents
                    .Where(s => Matches(s.SupplierPartNumber, r.SupplierPartNumber, r.ExactMatch))
                    .Where(s => string.IsNullOrEmpty(r.SupplierName) || string.Equals(s.SupplierName, r.SupplierName, StringComparison.OrdinalIgnoreCase))
                    .Take(Limit(r.Limit))
                    .Select(s => new
                    {
                        ManufacturerComponent = Shape<MelnotroManufacturerComponent>(PartById(s.ManufacturerComponentId), r.Include),
                        SupplierComponent = Shape<MelnotroSupplierComponent>(s, r.Include)
                    }).ToList()
            });
            On<RequestPricingForSupplierComponentById>(r => Prices(new List<long> { r.SupplierComponentId }));
            On<RequestPricingForMultipleSupplierComponentsById>(r => Prices(r.SupplierComponentIds));
            On<RequestStockForSupplierComponentById>(r => Stocks(new List<long> { r.SupplierComponentId }));
            On<RequestStockForMultipleSupplierComponentsById>(r => Stocks(r.SupplierComponentIds));
            On<RequestExchangeRates>(r => data.ExchangeRates);
            On<RequestPartNumberSuggestion>(r => data.ManufacturerComponents.Select(p => p.ManufacturerPartNumber)
                .Where(n => Matches(n, r.PartNumber ?? "", false)).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(n => n, StringComparer.Ordinal)
                .Take(Limit(r.Limit)).Select(n => new PartNumberSuggestion { ManufacturerPartNumber = n }).ToList());
            On<RequestSuppliers>(r => data.Suppliers.Where(s => !r.IsPreferred || s.IsPreferred).ToDictionary(s => s.SupId.ToString(), s => s));
            On<RequestSubscriptionStatus>(r => new SubscriptionStatus { IsPaid = false });
            On<PaymentRenewalStatusRequest>(r => "");
            On<RequestSetMelnotroIdToAlnevioId>(r => MapId(r.AlnevioId, r.MelnotroId, true));
            On<RequestClearMelnotroIdToAlnevioId>(r => MapId(r.AlnevioId, r.MelnotroId, false));
        }

        private List<CurrentPrice> Prices(List<long> ids)
        {
            return (ids ?? new List<long>()).Select(SupplierComponent).Where(s => s != null)
                .Select(s => new CurrentPrice { SupplierComponentId = s.SupplierComponentId, PriceBreaks = s.PriceBreaks }).ToList();
        }

        private List<Stock> Stocks(List<long> ids)
        {
            return (ids ?? new List<long>()).Select(SupplierComponent).Where(s => s != null)
                .Select(s => new Stock { SupplierComponentId = s.SupplierComponentId, StockItems = s.StockItems }).ToList();
        }

        private string MapId(long alnevioId, string melnotroId, bool set)
        {
            var part = PartById(alnevioId);
            if (part == null)
            {
                return "Unknown component";
            }
            part.MelnotroIds.Remove(melnotroId);
            if (set)
            {
                part.MelnotroIds.Add(melnotroId);
            }
            return "";
        }

        // Requests are answered one at a time, so the data needs no locking.
        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Reply(context.Response, 500, ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            // Paths arrive as /api/<route> (or /<route>); empty segments from a trailing slash are dropped.
            var segments = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (segments.Count > 0 && segments[0].Equals("api", StringComparison.OrdinalIgnoreCase))
            {
                segments.RemoveAt(0);
            }
            var path = string.Join("/", segments);
            string text;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            var body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);

            if (path.Equals(PathOf<AuthenticationRequest>(), StringComparison.OrdinalIgnoreCase))
            {
                var auth = body.ToObject<AuthenticationRequest>();
                if (auth.Username != key || auth.Password != secret)
                {
                    Rejected++;
                    Reply(context.Response, 401, "Invalid API key or secret");
                    return;
                }
                var session = Guid.NewGuid().ToString("N");
                sessions.Add(session);
                SignIns++;
                context.Response.AddHeader("Set-Cookie", "ss-id=" + session + "; path=/");
                Reply(context.Response, 200, new AuthenticationResponse { SessionId = session, Username = auth.Username });
                return;
            }

            var cookie = context.Request.Cookies["ss-id"];
            if (cookie == null || !sessions.Contains(cookie.Value))
            {
                Rejected++;
                Reply(context.Response, 401, "Not signed in");
                return;
            }
            Func<JObject, object> handler;
            if (!routes.TryGetValue(path, out handler))
            {
                Reply(context.Response, 404, "Unknown route " + path);
                return;
            }
            Reply(context.Response, 200, handler(body));
        }

        private static void Reply(HttpListenerResponse response, int status, object result)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
