/*
 * Runs part searches and lookups against the Alnevio service through an IAlnevioClient, and turns
 * the components it returns into PartItem results. Each search builds a request and calls the
 * client. For manufacturer results, it passes the components to AlnevioSupplierManager to attach
 * supplier data, then wraps each relationship in an AlnevioSupplierItem. Searches catch exceptions
 * and report them in a single PartSearchResult. Preferences are loaded lazily on first use and
 * reused for the life of the instance. Identifier lookups split identifiers into numeric ids and
 * part-number pairs, query both groups concurrently, then match the results back to the requested
 * identifiers.
 */
namespace PartSource.Alnevio
{
    using Melnotro.Alnevio;
    using Melnotro.Alnevio.System;
    using Melnotro.Alnevio.Dto;
    using PartSource.Interface;
    using PartSource.Interface.Data;
    using PartSource.Interface.Preference;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The alnevio part source.
    /// </summary>
    public class AlnevioPartSource : IAlnevioPartSource
    {
        #region === constants ===
        /// <summary>
        /// The name of the part source.
        /// </summary>
        public const string AlnevioPartSourceName = "Alnevio";

        /// <summary>
        /// Fixed identifier exposed as a constant; an instance reports whatever guid its
        /// constructor receives, not this value.
        /// </summary>
        public const string AlnevioPartSourceGuid = "7A819525-F41E-4ADC-9CD0-9D9FA8B5FCE8";

        #endregion

        #region === fields ===

        private readonly string partSourceGuid;

        private readonly IAlnevioClient alnevioClient;

        private readonly IPartSourcePreferenceManager preferenceManager;

        /// <summary>
        /// Resolved on first Value access, so the preference manager is read at most once per
        /// instance and later saved changes are not seen by it. The cast at resolution expects the
        /// manager to return an AlnevioPreference.
        /// </summary>
        private readonly Lazy<AlnevioPreference> preference;

        /// <summary>
        /// One client shared by every instance built through the two-argument constructor. Lazy
        /// creates it on the first CreateAlnevioClient call and reads ALNEVIO_URL, ALNEVIO_API_KEY
        /// and ALNEVIO_API_SECRET only then. Each unset variable falls back to the literal after
        /// ??, and later changes to the environment are not picked up.
        /// </summary>
        private static readonly Lazy<IAlnevioClient> AlnevioClientFactory = new Lazy<IAlnevioClient>(() => new AlnevioClient(new Uri(Environment.GetEnvironmentVariable("ALNEVIO_URL") ?? "https://api.alnevio.com/api"), Environment.GetEnvironmentVariable("ALNEVIO_API_KEY") ?? "YOUR_APP_ID", Environment.GetEnvironmentVariable("ALNEVIO_API_SECRET") ?? "YOUR_APP_KEY"));

        #endregion

        #region === constructor ===

        /// <summary>
        /// Uses the process-wide client from CreateAlnevioClient; the three-argument overload lets
        /// a caller supply its own client.
        /// </summary>
        public AlnevioPartSource(IPartSourcePreferenceManager preferenceManager, string partSourceGuid)
            : this(preferenceManager, partSourceGuid, CreateAlnevioClient())
        {

        }

        public AlnevioPartSource(IPartSourcePreferenceManager preferenceManager, string partSourceGuid, IAlnevioClient alnevioClient)
        {
            this.partSourceGuid = partSourceGuid;
            this.alnevioClient = alnevioClient;
            this.preferenceManager = preferenceManager;
            this.preference = new Lazy<AlnevioPreference>(() => (AlnevioPreference)this.preferenceManager.GetPreferences());
        }

        /// <summary>
        /// Gets the alnevio part source type.
        /// </summary>
        public int PartSourceType
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets the alnevio part source guid.
        /// </summary>
        public string PartSourceGuid
        {
            get
            {
                return this.partSourceGuid;
            }
        }

        /// <summary>
        /// Gets the alnevio part source name.
        /// </summary>
        public string PartSourceName
        {
            get
            {
                return AlnevioPartSourceName;
            }
        }

        #endregion
        #region === public methods ===

        /// <summary>
        /// Search the part items by key word.
        /// </summary>
        /// <param name="request">Search component information by key word from the component supplier.</param>
        /// <returns>The search response result.</returns>
        public IEnumerable<PartSearchResult> SearchByKeyWord(PartSearchRequest request)
        {
            // Name and guid are set before the try block so they appear on the result whether the
            // search succeeds or fails.
            var response = new PartSearchResult { PartSourceName = AlnevioPartSourceName, PartSourceGuid = partSourceGuid };

            // This read of preference.Value sits outside the try block, so a failure to load or
            // cast preferences propagates instead of landing in ErrorMessage. With no selected
            // suppliers the client is never called and an empty successful page is returned at the
            // requested offset.
            if (!this.preference.Value.SelectedSuppliers.Any())
            {
                response.IsSuccess = true;
                response.PartItems = new List<PartItem>();
                response.TotalNumber = 0;
                response.Offset = request.Offset;
                return new List<PartSearchResult>() { response };
            }
            // Paging maps directly: PageSize becomes Limit and Offset becomes Start; technical
            // data and datasheets are always requested.
            var requestData = new RequestManufacturerComponentsForMelnotroEx
                              {
                                  Limit = request.PageSize,
                                  Start = request.Offset,
                                  Description = request.SearchValue,
                                  Include = new List<string> { "techs", "datasheets" },
                                  MelnotroFilterMode = MelnotroFilterMode.KeywordWithSpecialConstraint
                              };
            try
            {
                var restResponse = this.alnevioClient.GetManufacturerComponentsByDescriptiveSearchForMelnotroEx(requestData);

                // The flag is on only when the InStock bit is set in the filter, whatever
                // other bits are set with it.
                var showInStockOnly = (request.Filter & PartItemFilter.InStock) == PartItemFilter.InStock;
                // A new supplier manager per search, built from the current preferences; it
                // receives the in-stock flag and the request options, and each relationship it
                // returns becomes one AlnevioSupplierItem.
                var alnevioSupplierManager = new AlnevioSupplierManager(this.preference.Value, this.alnevioClient);
                var partItems =
                    alnevioSupplierManager.BuildModelRelationships(
                        restResponse.ManufacturerComponents.Select(m => new PartIdentifierWithManufacturerComponentDetail { Details = m }), request.Options, showInStockOnly)
                        .Select(relationshipModel => new AlnevioSupplierItem(relationshipModel, this.preference.Value)).Cast<PartItem>().ToList();

                response.IsSuccess = true;
                response.PartItems = partItems;
                response.TotalNumber = restResponse.Total;
                // Next offset is the start plus the number of components the service returned,
                // whatever number of part items results: Offset 20 with 10 components returned
                // gives 30.
                response.Offset = requestData.Start + restResponse.ManufacturerComponents.Count;
            }
            catch (Exception ex)
            {
                // Any exception from the client or from supplier building becomes an unsuccessful
                // result carrying only the message.
                response.IsSuccess = false;
                response.ErrorMessage = ex.Message;
            }
            return new List<PartSearchResult>() { response };
        }

        public IEnumerable<PartSearchResult> SearchBySupplierPartNumber(SupplierSearchRequest request)
        {
            var response = new PartSearchResult { PartSourceName = AlnevioPartSourceName, PartSourceGuid = partSourceGuid };
            try
            {
                #region request include option
                // Each recognised option adds one include name; options are matched by exact
                // string, and a missing option leaves that data out of the request.
                var include = new List<string>();
                if (request.Options.Contains("IncludeManufactureDocuments"))
                {
                    include.Add("datasheets");
                }

                if (request.Options.Contains("IncludeSupplierPrices"))
                {
                    include.Add("prices");
                }

                if (request.Options.Contains("IncludeSupplierStocks"))
                {
                    include.Add("stocks");
                }
                #endregion

                // Exact match on the supplier part number, capped at 99 pairs.
                var requestData = new RequestSupplierComponentsByPartNumberForMelnotro
                {
                    SupplierPartNumber = request.SearchValue,
                    SupplierName = request.SupplierName,
                    Limit = 99,
                    Include = include,
                    ExactMatch = true
                };
                var componentPairs = this.alnevioClient.GetSupplierComponentsByPartNumberForMelnotroRequest(requestData);

                // When the service returns no pairs, none of the result fields are assigned and
                // the response goes back with only its name and guid set.
                if (componentPairs.Any())
                {
                    // Each pair becomes its own relationship holding a single supplier component,
                    // so no supplier manager is involved and the preferences go straight to
                    // AlnevioSupplierItem.
                    var partItems =
                        componentPairs
                            .Select(
                                pair =>
                                new AlnevioModelRelationship(request.Options, new List<MelnotroSupplierComponent> { pair.SupplierComponent }, new PartIdentifierWithManufacturerComponentDetail { Details = pair.ManufactureComponent })).ToList()
                                .Select(
                                alnevioModelRelationship => new AlnevioSupplierItem(alnevioModelRelationship, this.preference.Value))
                            .Cast<PartItem>().ToList();

                    response.IsSuccess = true;
                    response.PartItems = partItems;
                    // This search has no paging, so total and offset both equal the number of
                    // pairs returned.
                    response.TotalNumber = componentPairs.Count;
                    response.Offset = componentPairs.Count;
                }
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.ErrorMessage = ex.Message;
            }
            return new List<PartSearchResult>() { response };
        }

        public IEnumerable<PartSearchResult> SearchByManufacturerPartNumber(ManufacturerSearchRequest request)
        {
            var response = new PartSearchResult { PartSourceName = AlnevioPartSourceName, PartSourceGuid = this.partSourceGuid };
            try
            {
                // Exact match on part number and manufacturer name, capped at 99 components, with
                // extra information requested.
                var requestData = new RequestManufacturerComponentsByPartNumber
                {
                    ExactMatch = true,
                    ManufacturerPartNumber = request.SearchValue,
                    ManufacturerName = request.ManufacturerName,
                    ExtraInfo = true,
                    Limit = 99
                };
                var restResponse = this.alnevioClient.GetManufacturerComponentsByPartNumber(requestData);
                var alnevioSupplierManager = new AlnevioSupplierManager(this.preference.Value, this.alnevioClient);
                // In-stock filtering is fixed off here, whatever the request filter holds.
                var partItems =
                    alnevioSupplierManager.BuildModelRelationships(
                        restResponse.Select(m => new PartIdentifierWithManufacturerComponentDetail { Details = m }), request.Options, false)
                        .Select(relationshipModel => new AlnevioSupplierItem(relationshipModel, this.preference.Value)).Cast<PartItem>().ToList();

                response.IsSuccess = true;
                response.PartItems = partItems;
                // Total and offset both equal the count returned, since this search does not page.
                response.TotalNumber = restResponse.Count;
                response.Offset = restResponse.Count;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.ErrorMessage = ex.Message;
            }
            return new List<PartSearchResult>() { response };
        }

        public int GetTypeOfPartChoice()
        {
            return 1;
        }

        /// <summary>
        /// Returns at most one result per requested identifier, in request order. Identifiers with
        /// no match, or with neither a PartId nor both Mpn and ManufacturerName, are left out
        /// rather than reported as failures.
        /// </summary>
        public IEnumerable<PartItemResult> GetPartItemsByIdentifiers(IEnumerable<PartChoiceIdentifier> listOfIdentifier, List<string> options)
        {
            var result = new List<PartItemResult>();
            // Materialised once because the sequence is enumerated twice, here and in the fetch.
            var paramList = listOfIdentifier as IList<PartChoiceIdentifier> ?? listOfIdentifier.ToList();
            var listOfPartItem = this.GetSupplierItemsByMultiplePartIdentifier(paramList, options).ToList();

            foreach (var identifier in paramList)
            {
                PartItemWithPartIdentifier findItem = null;
                if (!string.IsNullOrEmpty(identifier.PartId))
                {
                    // A non-empty PartId takes precedence over Mpn. It is compared
                    // case-sensitively with the string form of the numeric id set in
                    // GetPartItemByAlnevioId. A PartId such as "042" is therefore fetched as 42,
                    // but its item carries "42", and the two are not paired.
                    findItem = listOfPartItem.FirstOrDefault(p => string.Equals(p.Identifier.PartId, identifier.PartId));
                }
                else if (!string.IsNullOrEmpty(identifier.Mpn) && !string.IsNullOrEmpty(identifier.ManufacturerName))
                {
                    // Used only when PartId is empty; both values are compared ignoring case, and
                    // the first match wins when several items share them.
                    findItem = listOfPartItem.FirstOrDefault(p => string.Equals(p.Identifier.Mpn, identifier.Mpn, StringComparison.OrdinalIgnoreCase) && string.Equals(p.Identifier.ManufacturerName, identifier.ManufacturerName, StringComparison.OrdinalIgnoreCase));
                }

                if (findItem != null)
                {
                    result.Add(new PartItemResult
                    {
                        IsSuccess = true,
                        Identifier = identifier,
                        Result = findItem.Item
                    });
                }

            }
            return result;
        }

        public List<Supplier> GetAllSuppliers()
        {
            return AlnevioSettings.AllSuppliers;
        }

        public List<PartNumberSuggestion> GetPartNumberSuggestion(string partNumber)
        {
            try
            {
                // At most 10 suggestions are requested.
                var requestData = new RequestPartNumberSuggestion { PartNumber = partNumber, Limit = 10 };
                return this.alnevioClient.GetPartNumberSuggestion(requestData);
            }
            catch
            {
                // Any exception is swallowed and null returned, so the result does not reveal why
                // a lookup failed.
                return null;
            }

        }

        internal static IAlnevioClient CreateAlnevioClient()
        {
            return AlnevioClientFactory.Value;
        }
        #endregion

        #region === extend ===
        /// <summary>
        /// Sorts identifiers by the same precedence used in matching. A non-empty PartId always
        /// goes to the numeric group, and is dropped if it does not parse as a long. Otherwise the
        /// identifier needs both Mpn and ManufacturerName.
        /// </summary>
        private IEnumerable<PartItemWithPartIdentifier> GetSupplierItemsByMultiplePartIdentifier(IEnumerable<PartChoiceIdentifier> listOfIdentifier, List<string> options)
        {
            var result = new List<PartItemWithPartIdentifier>();
            var paramList = listOfIdentifier as IList<PartChoiceIdentifier> ?? listOfIdentifier.ToList();
            var listOfManufacturerComponentId = new List<long>();
            var listOfMpn = new List<PartChoiceIdentifier>();
            foreach (var identifier in paramList)
            {
                if (!string.IsNullOrEmpty(identifier.PartId))
                {
                    long componentId;
                    if (long.TryParse(identifier.PartId, out componentId))
                    {
                        listOfManufacturerComponentId.Add(componentId);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(identifier.Mpn) && !string.IsNullOrEmpty(identifier.ManufacturerName))
                    {
                        listOfMpn.Add(identifier);
                    }
                }
            }

            var tasks = new List<Task<IEnumerable<PartItemWithPartIdentifier>>>();
            if (listOfManufacturerComponentId.Any())
            {
                // Tasks are created unstarted and only started together below, so the id lookup
                // and the part-number lookup run concurrently; a group with no identifiers gets no
                // task.
                tasks.Add(new Task<IEnumerable<PartItemWithPartIdentifier>>(() => this.GetPartItemByAlnevioId(listOfManufacturerComponentId, options)));
            }

            if (listOfMpn.Any())
            {
                tasks.Add(new Task<IEnumerable<PartItemWithPartIdentifier>>(() => this.GetPartItemByMpn(listOfMpn, options)));
            }

            try
            {
                tasks.ForEach(t => t.Start());
                // WaitAll blocks until every task finishes and throws an AggregateException if any
                // faulted; the first inner exception is rethrown so callers see the underlying
                // error.
                Task.WaitAll(tasks.ToArray());

                foreach (var t in tasks)
                {
                    // Results are enumerated here on the calling thread, so any deferred work in a
                    // task's returned sequence runs during AddRange.
                    result.AddRange(t.Result);
                }
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }

            return result;
        }

        private IEnumerable<PartItemWithPartIdentifier> GetPartItemByAlnevioId(IList<long> listOfComponentId, List<string> options)
        {
            var supplierManager = new AlnevioSupplierManager(this.preference.Value, this.alnevioClient);
            // Each identifier is rebuilt from ManufacturerComponentId, which is the value
            // GetPartItemsByIdentifiers compares with the requested PartId.
            IEnumerable<PartIdentifierWithManufacturerComponentDetail> manufacturerComponents = supplierManager.GetManufacturerComponentsById(listOfComponentId).Select(i => new PartIdentifierWithManufacturerComponentDetail { Details = i, Identifier = new PartIdentifier { PartId = i.ManufacturerComponentId.ToString() } });
            return PartItemByManufacturerComponents(manufacturerComponents, options);
        }

        private IEnumerable<PartItemWithPartIdentifier> GetPartItemByMpn(List<PartChoiceIdentifier> listOfIdentifier, List<string> options)
        {
            // ConcurrentBag because chunks add items from parallel threads; the order that results
            // is not request order, which is why matching back is done by identifier.
            var result = new ConcurrentBag<PartItemWithPartIdentifier>();
            // Identifiers are sent in chunks from ChunkBy(25), one service call per chunk, with
            // chunks processed in parallel.
            Parallel.ForEach(
                listOfIdentifier.ChunkBy(25),
                chunk =>
                {
                    var queryItems =
                        chunk.Select(
                            i =>
                            new ManufacturerComponentByPartNumberQueryItem 
                            {
                                ManufacturerName = i.ManufacturerName, ManufacturerPartNumber = i.Mpn
                            }).ToList();

                    var requestData = new RequestMultipleManufacturerComponentsByPartNumber
                    {
                        ExactMatch = true,
                        ExtraInfo = false,
                        Limit = 5,
                        HasModel = false,
                        QueryItems = queryItems
                    };

                    // Result groups are paired with query items by position, which holds only when
                    // the counts match; a mismatch throws and ends the whole parallel loop with an
                    // exception.
                    var resultGroups = this.alnevioClient.GetMultipleManufacturerComponentsByPartNumber(requestData);
                    var manufacturerComponents = new List<PartIdentifierWithManufacturerComponentDetail>();
                    if (queryItems.Count != resultGroups.Count)
                    {
                        throw new Exception("Alnevio resuls not equal to request.");
                    }

                    for (int i = 0; i < queryItems.Count; i++)
                    {
                        // A null or empty group means no match for that query and is skipped;
                        // otherwise only the first of up to 5 results is kept.
                        if (resultGroups[i] != null && resultGroups[i].Any())
                        {
                            var first = resultGroups[i].First();
                            var queryItem = queryItems[i];
                            // The identifier takes the queried manufacturer name and part number,
                            // not the returned ones, so later matching uses the caller's own
                            // values.
                            manufacturerComponents.Add(new PartIdentifierWithManufacturerComponentDetail { Details = first, Identifier = new PartIdentifier { ManufacturerName = queryItem.ManufacturerName, Mpn = queryItem.ManufacturerPartNumber } });
                        }
                    }
                    // Enumerated inside the chunk so supplier building runs on the parallel
                    // thread.
                    foreach (var item in this.PartItemByManufacturerComponents(manufacturerComponents, options))
                    {
                        result.Add(item);
                    }

                });
            return result;
        }

        private IEnumerable<PartItemWithPartIdentifier> PartItemByManufacturerComponents(IEnumerable<PartIdentifierWithManufacturerComponentDetail> manufacturerComponents, List<string> options)
        {
            var supplierManager = new AlnevioSupplierManager(this.preference.Value, this.alnevioClient);
            // The outer Select is deferred, so AlnevioSupplierItem objects are created only when
            // the result is enumerated, each keeping its component's identifier. In-stock
            // filtering is off for identifier lookups.
            return supplierManager.BuildModelRelationships(manufacturerComponents, options, false).Select(relationshipModel => new PartItemWithPartIdentifier { Item = new AlnevioSupplierItem(relationshipModel, this.preference.Value), Identifier = relationshipModel.ManufacturerComponent.Identifier });
        }

        #endregion
    }
}
