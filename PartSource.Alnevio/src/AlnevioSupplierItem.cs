/*
 * Turns a manufacturer component and its supplier offers, delivered as an
 * AlnevioModelRelationship, into a PartItem, filling only the sections the option list asks for.
 * The constructor copies the manufacturer fields and then passes each supplier component through
 * ConvertSupplierItems. That step derives an ordered list of preferred locations from the
 * supplier's stock rows and reuses it for both price and stock selection. Prices and stock come
 * from the first preferred location that has matching rows. Otherwise prices fall back to the
 * first price break's location, filtered by the best enabled currency from the preference held in
 * the field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PartSource.Alnevio.Settings;
using PartSource.Interface.Data;
using PartSource.Interface.Extensions;
using Melnotro.Alnevio.Dto;
using StockItem = PartSource.Interface.Data.StockItem;

namespace PartSource.Alnevio
{
    public class AlnevioSupplierItem : PartItem
    {
        /// <summary>
        /// Ranks locations and currencies; read by GetPreferedLocation and GetPreferedCurrency for
        /// every supplier component.
        /// </summary>
        private readonly AlnevioPreference preference;

        public AlnevioSupplierItem(AlnevioModelRelationship alnevioModel, AlnevioPreference preference)
        {
            this.preference = preference;

            ManufacturerName = alnevioModel.ManufacturerComponent.Details.ManufacturerName;
            Mpn = alnevioModel.ManufacturerComponent.Details.ManufacturerPartNumber;
            Description = alnevioModel.ManufacturerComponent.Details.Description;
            LifeCycleStatusId = alnevioModel.ManufacturerComponent.Details.LifeCycleStatusId;
            LifeCycleStatusName = alnevioModel.ManufacturerComponent.Details.LifeCycleStatusName;
            ProductPhotoUrl = alnevioModel.ManufacturerComponent.Details.ManufacturerPartImageURL;
            // Formatted with the invariant culture so the id text does not depend on the thread
            // culture.
            PartId = alnevioModel.ManufacturerComponent.Details.ManufacturerComponentId.ToString(CultureInfo.InvariantCulture);

            // Datasheet links exist only on the MelnotroManufacturerComponent subtype, so other
            // detail types leave DocumentItems unset.
            var melnotroDetails = alnevioModel.ManufacturerComponent.Details as MelnotroManufacturerComponent;
            if (alnevioModel.Options.IncludeManufacturDocuments() && (melnotroDetails != null) && (melnotroDetails.DatasheetURLs != null))
            {
                // A new list is built from the datasheet URLs, so DocumentItems holds its own
                // sequence rather than the DTO's list.
                DocumentItems = new List<string>(melnotroDetails.DatasheetURLs);
            }

            if (alnevioModel.Options.IncludeManufacturParameters())
            {
                var tchParams = GetTechnicalParameters(alnevioModel.ManufacturerComponent.Details);
                // Null means the detail has neither normalised parameters nor technical details;
                // ParameterItems is then left unassigned.
                if (tchParams != null)
                {
                    ParameterItems = tchParams;
                }
            }

            // An empty supplier list leaves SupplierItems unassigned rather than set to an empty
            // sequence.
            if (alnevioModel.Options.IncludeSupplierParts() && alnevioModel.SupplierItems != null && alnevioModel.SupplierItems.Any())
            {
                SupplierItems = ConvertSupplierItems(alnevioModel.SupplierItems, alnevioModel.Options);
            }
        }

        private IEnumerable<SupplierItem> ConvertSupplierItems(List<MelnotroSupplierComponent> supplierComponents, List<string> options)
        {
            // ConvertAll keeps length and order, giving one SupplierItem per supplier component
            // via the single-component overload.
            return supplierComponents.ConvertAll(sc => ConvertSupplierItems(sc, options));
        }

        /// <summary>
        /// Builds a relative age text from whole days, rounded with Math.Round's default
        /// round-half-to-even rule; no date gives an empty string.
        /// </summary>
        private string ConvertDate(DateTime? date)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            var diff = Math.Round((DateTime.UtcNow - date.Value).TotalDays);

            // Under half a day rounds to 0, and future dates give a negative difference, so both
            // read "Updated today".
            if (diff < 1)
            {
                return "Updated today";
            }

            if (diff < 2)
            {
                return "Updated yesterday";
            }

            // Reached with 2 to 59 days, e.g. 45 days gives "Updated 45 days ago".
            if (diff < 60)
            {
                var needSingularForm = diff == 1;

                return string.Format("Updated {0} {1} ago", diff, needSingularForm ? "day" : "days");
            }

            // From 60 days on, months are days divided by 30 and rounded: 60 gives 2 and 344 gives
            // 11 (11.47), while 345 gives 11.5, which rounds to even 12 and moves on to years.
            var diffM = Math.Round(diff / 30);
            if (diffM < 12)
            {
                return string.Format("Updated {0} months ago", diffM);
            }

            // 365-day years. For example, 350 days gives a year count of 1.
            var diffY = Math.Round(diff / 365);
            var needSingularYearForm = diffY == 1;

            return string.Format("Updated {0} {1} ago", diffY, needSingularYearForm ? "year" : "years");
        }

        /// <summary>
        /// Maps one supplier component; prices and stock are filled only when their options are on,
        /// and both use the same preferred-location order.
        /// </summary>
        private SupplierItem ConvertSupplierItems(MelnotroSupplierComponent supplierComponent, List<string> options)
        {
            var supplierItem = new SupplierItem();
            supplierItem.SupplierName = supplierComponent.SupplierName;
            supplierItem.Sku = supplierComponent.SupplierPartNumber;
            supplierItem.SupplierUrl = supplierComponent.DetailUrl;
            supplierItem.LastUpdatedAt = supplierComponent.LastUpdated;
            supplierItem.LastUpdated = ConvertDate(supplierComponent.LastUpdated);

            List<string> preferedLocations = null;

            // Prices also need a preferred currency: if no enabled preference currency matches any
            // price break, GetPreferedCurrency returns null and Currency and PriceItems stay unset
            // even when breaks exist.
            if (options.IncludeSupplierPrices())
            {
                var prefLocations = GetPreferedLocation(supplierComponent);

                // Materialised once so GetPrices and, below, GetStockItems see the same ordering.
                preferedLocations = prefLocations == null ? null : prefLocations.ToList();

                var prefCur = GetPreferedCurrency(supplierComponent);
                if (prefCur != null)
                {
                    string prefCurrency = null;
                    var prices = GetPrices(supplierComponent, prefCur, preferedLocations, out prefCurrency);
                    if (prices != null)
                    {
                        supplierItem.Currency = prefCurrency;
                        supplierItem.PriceItems = prices;
                    }
                }
            }

            if (options.IncludeSupplierStocks())
            {
                // Recomputed when the price branch did not run, or when it ran but found no stock
                // rows, in which case the result is null again.
                if (preferedLocations == null)
                {
                    var prefLocations = GetPreferedLocation(supplierComponent);
                    preferedLocations = prefLocations == null ? null : prefLocations.ToList();
                }

                var stocks = GetStockItems(supplierComponent, preferedLocations);
                if (stocks != null)
                {
                    supplierItem.StockItems = stocks;
                }
            }

            return supplierItem;
        }

        /// <summary>
        /// Get prefered locations.
        /// </summary>
        /// <param name="supplierComponent"></param>
        /// <returns>
        /// Null if no stock item in supplier component.
        /// Non-null otherwise.
        /// </returns>
        private IEnumerable<string> GetPreferedLocation(MelnotroSupplierComponent supplierComponent)
        {
            if ((supplierComponent.StockItems == null) || (!supplierComponent.StockItems.Any()))
            {
                return null;
            }

            // Duplicates are not removed. The list keeps one entry per stock row, in source order.
            var locations = supplierComponent.StockItems.Select(l => l.LocationName).ToList();
            // A single stock row skips the user ordering and yields its own location.
            if (supplierComponent.StockItems.Count() == 1)
            {
                return new List<string>() { supplierComponent.StockItems.First().LocationName };
            }

            // With two or more rows, the locations, duplicates included, are handed to
            // OrderAlnevioSupplierByUserOrder together with the preference's location order.
            return AlnevioSupplierLocation.OrderAlnevioSupplierByUserOrder(locations, preference.OrderedLocations);
        }

        private IEnumerable<StockItem> GetStockItems(MelnotroSupplierComponent supplierComponent, IEnumerable<string> preferedLocations)
        {
            // Null stock rows give null, while an empty list gives an empty result because
            // GetPreferedLocation returned null for it.
            if (supplierComponent.StockItems == null)
            {
                return null;
            }

            if (preferedLocations != null)
            {
                // Locations are tried in order and matched case-insensitively, and the first with
                // any stock rows returns only those rows; e.g. order [Berlin, Austin] with rows at
                // Austin and Berlin returns only the Berlin rows.
                foreach (var prefLocation in preferedLocations)
                {
                    var items = supplierComponent.StockItems.Where(s => string.Equals(s.LocationName, prefLocation, StringComparison.OrdinalIgnoreCase)).ToList();
                    if (items.Any())
                    {
                        return ConvertStockItems(items);
                    }
                }
            }

            // No preferred location matched, or none were given, so every stock row is returned.
            return ConvertStockItems(supplierComponent.StockItems);
        }

        /// <summary>
        /// Get prices.
        /// </summary>
        /// <param name="supplierComponent"></param>
        /// <param name="preferedCurrency"></param>
        /// <param name="preferedLocations"></param>
        /// <param name="currency"></param>
        /// <returns>
        /// Null if no price break in supplier component.
        /// Non-null otherwise.
        /// </returns>
        private IEnumerable<PriceItem> GetPrices(MelnotroSupplierComponent supplierComponent, string preferedCurrency, IEnumerable<string> preferedLocations, out string currency)
        {
            // Stays empty whenever the method returns null.
            currency = string.Empty;

            IEnumerable<CurrentPriceBreak> preferedPrices = null;

            if ((supplierComponent.PriceBreaks == null) || (!supplierComponent.PriceBreaks.Any()))
            {
                return null;
            }

            // Location takes precedence over currency: the first preferred location with any
            // breaks returns all its breaks, and the currency reported is that of the first of
            // them.
            if (preferedLocations != null)
            {
                foreach (var prefLocation in preferedLocations)
                {
                    preferedPrices = supplierComponent.PriceBreaks.Where(p => p.LocationName.Equals(prefLocation, StringComparison.OrdinalIgnoreCase)).ToList();

                    if (preferedPrices.Any())
                    {
                        currency = preferedPrices.First().CurrencyName;
                        return ConvertPriceBreaks(preferedPrices);
                    }
                }
            }

            // The fallback works on the first price break's location; e.g. breaks (Paris, EUR),
            // (Paris, USD), (Dallas, USD) with currency USD give only (Paris, USD), while with GBP
            // nothing matches and both Paris breaks are kept, reported as EUR.
            var priceLocation = supplierComponent.PriceBreaks.First().LocationName;
            if (!string.IsNullOrEmpty(preferedCurrency))
            {
                preferedPrices = supplierComponent.PriceBreaks.Where(p => string.Equals(p.CurrencyName, preferedCurrency, StringComparison.OrdinalIgnoreCase) && string.Equals(priceLocation, p.LocationName, StringComparison.OrdinalIgnoreCase));
            }

            // The first break sits at priceLocation, so this fallback is never empty and currency
            // is set on this path.
            if (!preferedPrices.Any())
            {
                preferedPrices = supplierComponent.PriceBreaks.Where(p => string.Equals(priceLocation, p.LocationName, StringComparison.OrdinalIgnoreCase));
            }

            if (preferedPrices.Any())
            {
                currency = preferedPrices.First().CurrencyName;
            }

            return ConvertPriceBreaks(preferedPrices);
        }

        private IEnumerable<ParameterItem> GetTechnicalParameters(ManufacturerComponentDetail component)
        {
            // Normalised parameters take precedence over TechnicalDetails; values are comma-joined
            // with the unit appended, e.g. values 10 and 20 with unit V give "10,20V".
            if (component.NormalisedParametricParameter != null)
            {
                return component.NormalisedParametricParameter.Select(t => new ParameterItem()
                {
                    Name = t.ParameterName,
                    ValueUnit = t.ParameterUnit,
                    Value = string.Format("{0}{1}", string.Join(",", t.ParameterValue), t.ParameterUnit)
                }).ToList();
            }

            // Null only when neither source exists; an empty TechnicalDetails list gives an empty
            // result.
            if (component.TechnicalDetails == null)
            {
                return null;
            }

            return component.TechnicalDetails.Select(t => new ParameterItem()
            {
                Name = t.Name,
                Value = t.Value
            }).ToList();
        }

        private IEnumerable<PriceItem> ConvertPriceBreaks(IEnumerable<CurrentPriceBreak> priceBreaks)
        {
            if (priceBreaks == null)
            {
                return null;
            }

            // Keeps break order, mapping minimum quantity to break quantity and unit price to
            // price.
            return priceBreaks.Select(p => new PriceItem()
            {
                BreakQuantity = p.MinQuantity,
                Price = p.UnitPrice
            }).ToList();
        }

        private IEnumerable<StockItem> ConvertStockItems(IEnumerable<Melnotro.Alnevio.Dto.StockItem> stockItems)
        {
            if (stockItems == null)
            {
                return null;
            }

            return stockItems.Select(s => new StockItem()
            {
                LocationName = s.LocationName,
                Quantity = s.Quantity,
            }).ToList();
        }

        private string GetPreferedCurrency(MelnotroSupplierComponent supplierComponent)
        {
            if (supplierComponent.PriceBreaks == null)
            {
                return null;
            }

            // Joins breaks to the preference currencies by lower-cased code, keeps enabled entries
            // and returns the break's own spelling of the lowest-Order currency; e.g. breaks in
            // EUR and usd with USD at Order 1 and EUR at Order 2 give "usd", and no enabled match
            // gives null.
            return (from alnevioPrice in supplierComponent.PriceBreaks
                    join prefPrice in preference.OrderedCurrencies
                    on alnevioPrice.CurrencyName.ToLower() equals prefPrice.CurrencyCode.ToLower()
                    select new { alnevioPrice, prefPrice })
                    .Where(a => a.prefPrice.Enabled)
                    .OrderBy(a => a.prefPrice.Order)
                    .Select(a => a.alnevioPrice.CurrencyName)
                    .FirstOrDefault();
        }
    }
}
