/*
 * Carries out supplier-part, manufacturer-part and keyword searches plus auto-suggest against the
 * part source. Each call builds a new AlnevioPartSource over a read-only wrapper of the current
 * Preference. It uses only the first result set returned and turns each part/supplier pair into a
 * TelviDexSourceRelationship. Results, errors and completion go back through the base class's
 * Report methods using the caller's handle. Exceptions are caught, reported and turned into a null
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DXP;
using PartSource.Alnevio;
using PartSource.Interface.Data;
using PartSource.Interface.Preference;
using SCH;

namespace TelviDex
{
    public class TelviDexSearchHandler : SupplierSearchHandler
    {
        private const string SourceId = AlnevioPartSource.AlnevioPartSourceGuid;

        private readonly TelviDexPreferences supplierPreferences;
        /// <summary>
        /// Sent on every search request so that results include documents, parameters, supplier
        /// parts, prices and stock.
        /// </summary>
        private readonly List<string> options = new List<string>() {
            "IncludeManufactureDocuments", 
            "IncludeManufactureParameters", 
            "IncludeSupplierParts",
            "IncludeSupplierParameters", 
            "IncludeSupplierPrices",
            "IncludeSupplierStocks"
        };

        public TelviDexSearchHandler(string argSupplierName, TelviDexPreferences supplierPreferences)
            : base(argSupplierName)
        {
            this.supplierPreferences = supplierPreferences;
        }

        #region Search By Supplier Part

        public override ISupplierSourceRelationship SearchBySupplierPartNumber(string argSupplierPartNumber, ITransportSet argSkipOptions, uint argHandle)
        {
            try
            {
                string supplierName;
                string supplierPartNumber;
                // Supplier part numbers must parse into exactly a supplier name and a part number.
                // Otherwise the search completes with no result and the source is never queried.
                if (!TryParsePartNumber(argSupplierPartNumber, out supplierName, out supplierPartNumber))
                {
                    ReportSearchCompleted(argHandle);
                    return null;
                }

                var searchRequest = new SupplierSearchRequest()
                {
                    SearchValue = supplierPartNumber,
                    SupplierName = supplierName,
                    Options = options,
                    PageSize = int.MaxValue
                };

                var search = new AlnevioPartSource(new InternalSupplierPreferenceManager(supplierPreferences.Preference), SourceId);
                var searchResult = search.SearchBySupplierPartNumber(searchRequest).FirstOrDefault();
                if (searchResult == null)
                {
                    ReportSearchCompleted(argHandle);
                    return null;
                }
                if (!searchResult.IsSuccess)
                {
                    ReportSearchError(searchResult.ErrorMessage, argHandle);
                    ReportSearchCompleted(argHandle);
                    return null;
                }

                // Prefers the first part item that has a supplier item whose name matches the
                // requested supplier, ignoring case. For example, a request for "abc" matches a
                // supplier item named "ABC".
                if (searchResult.TotalNumber > 0)
                {
                    PartItem partItemInfo = null;
                    SupplierItem pricingAvailabilityInfo = null;
                    foreach (var item in searchResult.PartItems)
                    {
                        if (item.SupplierItems == null) continue;
                        var priceInfo = item.SupplierItems.FirstOrDefault(
                            info => string.Equals(info.SupplierName, supplierName, StringComparison.OrdinalIgnoreCase));
                        if (priceInfo != null)
                        {
                            partItemInfo = item;
                            pricingAvailabilityInfo = priceInfo;
                            break;
                        }
                    }
                    // When no supplier name matches, falls back to the first part item and its
                    // first supplier item. A failure here lands in the catch block.
                    if (partItemInfo == null)
                    {
                        partItemInfo = searchResult.PartItems.First();
                        pricingAvailabilityInfo = partItemInfo.SupplierItems.First();
                    }

                    var result = new TelviDexSourceRelationship(partItemInfo, pricingAvailabilityInfo);
                    ReportSearchResult(result, argHandle);
                    ReportSearchCompleted(argHandle);
                    return result;
                }

                ReportSearchCompleted(argHandle);
                return null;
            }
            catch (Exception e)
            {
                ReportSearchCompleted(argHandle);
                ReportSearchError(e.Message, argHandle);
                return null;
            }
        }

        /// <summary>
        /// Splits at the first slash: "X/Y-1" gives supplier "X" and part "Y-1", and text without a
        /// slash becomes the part number alone.
        /// </summary>
        private SupplierPart GetSupplierPart(string supplierPartNumber)
        {
            int separatorIndex = supplierPartNumber.IndexOf("/", StringComparison.OrdinalIgnoreCase);
            if (separatorIndex > -1)
            {
                return new SupplierPart
                {
                    SupplierName = supplierPartNumber.Substring(0, separatorIndex),
                    SupplierPartNumber = supplierPartNumber.Substring(separatorIndex + 1, supplierPartNumber.Length - separatorIndex - 1)
                };
            }
            return new SupplierPart { SupplierPartNumber = supplierPartNumber };
        }

        #endregion

        #region Search By Manufacturer Part

        public override ISupplierSearchResults SearchByManufacturerPartNumber(string argManufacturerPartNumber, uint argHandle)
        {
            try
            {
                var manufacturerPartNumber = argManufacturerPartNumber;
                string manufacturerName;
                string parsedMpn;
                // A manufacturer name is optional. When parsing fails, the whole input is searched
                // and manufacturerName stays the empty string set by TryParsePartNumber.
                if (TryParsePartNumber(argManufacturerPartNumber, out manufacturerName, out parsedMpn))
                {
                    manufacturerPartNumber = parsedMpn;
                }

                var searchRequest = new ManufacturerSearchRequest()
                {
                    SearchValue = manufacturerPartNumber,
                    ManufacturerName = manufacturerName,
                    Options = options
                };

                var search = new AlnevioPartSource(new InternalSupplierPreferenceManager(supplierPreferences.Preference), SourceId);
                var searchResult = search.SearchByManufacturerPartNumber(searchRequest).FirstOrDefault();
                if (searchResult == null)
                {
                    ReportSearchCompleted(argHandle);
                    return null;
                }

                if (!searchResult.IsSuccess)
                {
                    ReportSearchError(searchResult.ErrorMessage, argHandle);
                    ReportSearchCompleted(argHandle);
                    return null;
                }

                // Produces one result per supplier item, not per part. For example, parts with 2
                // and 3 supplier items give 5 results, each reported as it is created. Parts
                // without supplier items are skipped.
                var results = new SupplierSearchResults();
                foreach (var item in searchResult.PartItems)
                {
                    if (item.SupplierItems == null) continue;
                    foreach (var priceInfo in item.SupplierItems)
                    {
                        var result = new TelviDexSourceRelationship(item, priceInfo);
                        ReportSearchResult(result, argHandle);
                        results.Add(result);
                    }
                }

                ReportSearchResult(results.GetSourceRelationship(0), argHandle);
                ReportSearchCompleted(argHandle);
                return results;
            }
            catch (Exception e)
            {
                ReportSearchError(e.Message, argHandle);
                ReportSearchCompleted(argHandle);
                return null;
            }
        }

        #endregion
        
        #region Search By Keyword

        public override ISupplierSearchResults SearchByKeyword(string argKeywords, int argRecordCount, int argStartRecord, ITransportSet argSearchFilters, object argCategory, object argParametricFilters,
            uint argHandle)
        {
            try
            {
                var startTime = Environment.TickCount;
                // Of the requested filters, only in-stock is passed to the source; any other
                // filter leaves the request unfiltered.
                var filters = SetHelper<PartItemFilter>.GetEnumSet(argSearchFilters, 3);
                var filter = PartItemFilter.None;
                if (filters.Contains(PartItemFilter.InStock))
                {
                    filter = PartItemFilter.InStock;
                }
                var searchRequest = new PartSearchRequest()
                {
                    SearchValue = argKeywords,
                    PageSize = argRecordCount,
                    Offset = argStartRecord,
                    Filter = filter,
                    Options = options
                };

                var search = new AlnevioPartSource(new InternalSupplierPreferenceManager(supplierPreferences.Preference), SourceId);
                var searchResult = search.SearchByKeyWord(searchRequest).FirstOrDefault();
                if (searchResult == null)
                {
                    ReportSearchCompleted(argHandle);
                    return null;
                }

                if (!searchResult.IsSuccess)
                {
                    ReportSearchError(searchResult.ErrorMessage, argHandle);
                    ReportEndSearchByKeyWord(argHandle);
                    return null;
                }

                var results = new SupplierSearchResults();
                foreach (var item in searchResult.PartItems)
                {
                    if (item.SupplierItems == null) continue;
                    foreach (var priceInfo in item.SupplierItems)
                    {
                        var result = new TelviDexSourceRelationship(item, priceInfo);
                        ReportSearchResult(result, argHandle);
                        results.Add(result);
                    }
                }

                // The result count is the number of relationships built here, while the record
                // count is the source's total number of matches, which may cover other pages.
                var searchStatistics = new SupplierSearchStatistics(SupplierName);
                searchStatistics.SetState_SearchResultCount(Convert.ToInt32(results.GetCount()));
                searchStatistics.SetState_RecordCount(Convert.ToInt32(searchResult.TotalNumber));
                // The tick count from the start of the search is handed over with the statistics,
                // as a uint, so elapsed time can be measured from it.
                ReportSearchStatistics(searchStatistics, (uint)startTime, argHandle);

                ReportEndSearchByKeyWord(argHandle);
                return results;
            }
            catch (Exception e)
            {
                ReportSearchError(e.Message, argHandle);
                ReportEndSearchByKeyWord(argHandle);
                return null;
            }
        }
        #endregion
        
        #region Category
        public override ISupplierCategoryParameters GetCategoryParameters(ISupplierCategory argCategory, uint argHandle)
        {
            return null;
        }
        #endregion

        #region Get Pricing and parameters

        public override ISupplierSearchResults GetPricingBySupplierPartNumber(string argSupplierPartNumber)
        {
            return null;
        }

        public override ISupplierPartPameters GetParametersBySupplierPartNumber(string argSupplierPartNumber)
        {
            return null;
        }
        #endregion

        #region Auto suggestion

        /// <summary>
        /// Returns null for an empty keyword, when the source gives no suggestions or on any error.
        /// Otherwise it lists the non-empty manufacturer part numbers in source order.
        /// </summary>
        public override IStrings GetAutoSuggestList(string argKeyword)
        {
            try
            {
                if (string.IsNullOrEmpty(argKeyword))
                    return null;
                
                var search = new AlnevioPartSource(new InternalSupplierPreferenceManager(supplierPreferences.Preference), SourceId);
                var partNumberSuggestions = search.GetPartNumberSuggestion(argKeyword);
                if (partNumberSuggestions == null)
                    return null;

                var results = new ADStrings();
                foreach (var suggestion in partNumberSuggestions)
                {
                    if (!string.IsNullOrEmpty(suggestion.ManufacturerPartNumber))
                        results.Add(suggestion.ManufacturerPartNumber);
                }
                return results;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region helper

        /// <summary>
        /// Both outputs start empty, so callers still get empty strings on failure.
        /// DeEscapingStrings must yield exactly two pieces; one or three pieces fail.
        /// </summary>
        bool TryParsePartNumber(string sourceNumber, out string parsedName, out string parsedPartNumber)
        {
            parsedName = string.Empty;
            parsedPartNumber = string.Empty;

            var result = EDP.Utils.DeEscapingStrings(sourceNumber).ToList();
            if (result.Count != 2)
                return false;
            parsedName = result[0];
            parsedPartNumber = result[1];
            return true;
        }

        #endregion

        private class SupplierPart
        {
            public string SupplierName { get; set; }
            public string SupplierPartNumber { get; set; }
        }

        /// <summary>
        /// Lets AlnevioPartSource read the preference captured when the search starts. Saving
        /// through this wrapper throws NotSupportedException, so searches cannot persist
        /// preferences.
        /// </summary>
        private class InternalSupplierPreferenceManager : IPartSourcePreferenceManager
        {
            private readonly AlnevioPreference preference;
            public InternalSupplierPreferenceManager(AlnevioPreference preference)
            {
                this.preference = preference;
            }

            #region Implementation of IPartSourcePreferenceManager

            public PartSourcePreference GetPreferences()
            {
                return preference;
            }

            public void SavePreference(PartSourcePreference preference)
            {
                throw new NotSupportedException();
            }

            #endregion
        }
    }
}
