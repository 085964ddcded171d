/*
 * Provides process-wide lists of suppliers, supplier locations and currencies, each built once on
 * first use through a Lazy field and then cached. Suppliers come from the remote supplier service,
 * locations from a JSON resource, and currencies from a fixed list. The "all" sets are marked
 * disabled and the "default" sets enabled, and each set is built separately, so changing one does
 * not touch the other. The two lookup methods map suppliers to locations and back by joining on
 * the static AlnevioSupplierLocation table, matching SupId to the supplier and LocationId to the
 * location Id. The first read of AllSuppliers, or the first call to GetSuppliersByLocations,
 * triggers the service call.
 */
namespace PartSource.Alnevio
{
    using Melnotro.Alnevio.Dto;

    using Newtonsoft.Json;

    using PartSource.Alnevio.Properties;
    using PartSource.Alnevio.Settings;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>The ALNEVIO settings.</summary>
    public static class AlnevioSettings
    {
        /// <summary>Gets all ALNEVIO locations.</summary>
        public static IEnumerable<LocationOrder> AllLocations => AllAvailableLocations.Value;

        /// <summary>Gets the default locations.</summary>
        public static IEnumerable<LocationOrder> DefaultLocations => AllDefaultLocations.Value;

        /// <summary>Gets all ALNEVIO suppliers.</summary>
        public static List<Supplier> AllSuppliers => AllAvailableSuppliers.Value;

        /// <summary>Gets the default suppliers.</summary>
        public static List<Supplier> DefaultSuppliers => AllDefaultSuppliers.Value;

        /// <summary>Gets all ALNEVIO currencies.</summary>
        public static List<CurrencyOrder> AllCurrencies => AllAvailableCurrencies.Value;

        /// <summary>Gets the default currencies.</summary>
        public static List<CurrencyOrder> DefaultCurrencies => AllDefaultCurrencies.Value;

        #region Properties

        /// <summary>Lazy type, filled from internet service.</summary>
        private static readonly Lazy<List<Supplier>> AllAvailableSuppliers = new Lazy<List<Supplier>>(LoadSuppliers);

        /// <summary>Lazy type, filled with the built-in default suppliers.</summary>
        private static readonly Lazy<List<Supplier>> AllDefaultSuppliers = new Lazy<List<Supplier>>(GetDefaultSuppliers);

        /// <summary>Lazy type, filled with the built-in currencies, disabled.</summary>
        private static readonly Lazy<List<CurrencyOrder>> AllAvailableCurrencies = new Lazy<List<CurrencyOrder>>(GetAvailableCurrencies);

        /// <summary>Lazy type, filled with the built-in currencies, enabled.</summary>
        private static readonly Lazy<List<CurrencyOrder>> AllDefaultCurrencies = new Lazy<List<CurrencyOrder>>(GetDefaultCurrencies);

        /// <summary>Lazy type, filled from resources, disabled.</summary>
        private static readonly Lazy<IEnumerable<LocationOrder>> AllAvailableLocations = new Lazy<IEnumerable<LocationOrder>>(GetAvailableLocations);

        /// <summary>Lazy type, filled from resources, enabled.</summary>
        private static readonly Lazy<IEnumerable<LocationOrder>> AllDefaultLocations = new Lazy<IEnumerable<LocationOrder>>(GetDefaultLocations);

        /// <summary>The all supplier without location.</summary>
        private static readonly Lazy<IEnumerable<Supplier>> AllSupplierWithoutLocation = new Lazy<IEnumerable<Supplier>>(GetSupplierWithoutLocation);

        #endregion

        /// <summary>The get suppliers by locations.</summary>
        /// <param name="locations">The locations.</param>
        /// <returns>The <see cref="IEnumerable{Supplier}"/>.</returns>
        public static IEnumerable<Supplier> GetSuppliersByLocations(IEnumerable<LocationOrder> locations)
        {
            // ToList makes a new list, so the AddRange below grows this copy and not the cached
            // value held in the Lazy.
            List<Supplier> allSuppliers = AllSupplierWithoutLocation.Value.ToList();
            // Each supplier row is paired with every mapping row and every matching input
            // location, then kept only if that location is enabled; a supplier in two enabled
            // locations yields two rows here.
            IEnumerable<Supplier> supplierResult = (from supplier in AllAvailableSuppliers.Value
                                                    join alnevioSupplier in AlnevioSupplierLocation.AlnevioSupplierLocations on
                                                        supplier.SupId equals alnevioSupplier.SupId
                                                    join location in locations on alnevioSupplier.LocationId equals
                                                        location.Id
                                                    where location.Enabled //check is enabled for location
                                                    select new
                                                               {
                                                                   supplier,
                                                                   location
                                                               }).Select(p => p.supplier);
            // Suppliers with no location come first and the location-matched ones follow, and no
            // supplier can be in both groups, since one group needs a mapping row and the other
            // needs none. Distinct collapses the duplicate rows because they are the same cached
            // instances.
            allSuppliers.AddRange(supplierResult.Distinct().Select(l => (Supplier)l.Clone()).ToList());
            // With empty locations, or none enabled, only the suppliers that have no location are
            // returned.
            return allSuppliers;
        }

        /// <summary>The get locations by suppliers.</summary>
        /// <param name="suppliers">The suppliers.</param>
        /// <returns>The <see cref="IEnumerable{LocationOrder}"/>.</returns>
        public static IEnumerable<LocationOrder> GetLocationsBySuppliers(IEnumerable<Supplier> suppliers)
        {
            // Unlike GetSuppliersByLocations, this join does not filter on Enabled, so every
            // location linked to any given supplier is returned. Distinct works because the rows
            // share the same instances from AllLocations.
            List<LocationOrder> supplierResult = (from location in AllLocations
                                                  join alnevioSupplier in AlnevioSupplierLocation.AlnevioSupplierLocations
                                                      on location.Id equals alnevioSupplier.LocationId
                                                  join supplier in suppliers on alnevioSupplier.SupId equals
                                                      supplier.SupId
                                                  select new { location, alnevioSupplier, supplier }).Select(p => p.location)
                .Distinct()
                .Select(l => (LocationOrder)l.Clone()).ToList();

            // Renumbers Order densely from zero in the old Order sequence: locations with Order 3,
            // 7 and 12 become 0, 1 and 2.
            int order = 0;
            // The sorted copy holds the same objects as supplierResult, so setting Order here
            // changes the items that are returned.
            foreach (LocationOrder location in supplierResult.OrderBy(l => l.Order).ToList())
            {
                location.Order = order;
                order++;
            }

            // The list keeps its join order, and only the Order values reflect the sorted
            // sequence.
            return supplierResult;
        }

        /// <summary>Load available suppliers</summary>
        private static List<Supplier> LoadSuppliers()
        {
            // Any exception from creating the client or from the call ends in an empty list, and
            // because the Lazy stores that result, the list stays empty for the rest of the
            // process.
            try
            {
                // The request sets IsPreferred to false.
                List<Supplier> supplierList = AlnevioPartSource.CreateAlnevioClient()
                                               .GetAllSuppliers(new RequestSuppliers { IsPreferred = false });

                // Sorting by name fixes the order in which AllSuppliers and the lookup results
                // list suppliers; suppliers with equal names keep the service's order.
                return supplierList.OrderBy(s => s.SupName).ToList();
            }
            catch
            {
                return new List<Supplier>();
            }
        }

        /// <summary>Get default suppliers</summary>
        private static List<Supplier> GetDefaultSuppliers()
        {
            // The SupId values must match the ids used by the service and by
            // AlnevioSupplierLocation, since the lookups above join on SupId, not on name.
            return new List<Supplier>
                       {
                           new Supplier { SupName = "Newark", SupId = 9 },
                           new Supplier { SupName = "RSComponents", SupId = 7 },
                           new Supplier { SupName = "Mouser", SupId = 5 },
                           new Supplier { SupName = "Arrow", SupId = 4 },
                           new Supplier { SupName = "Allied Electronics", SupId = 11 },
                           new Supplier { SupName = "Farnell", SupId = 2 },
                           new Supplier { SupName = "Digikey", SupId = 1 },
                           new Supplier { SupName = "Avnet", SupId = 3 },
                           new Supplier { SupName = "Future Electronics", SupId = 13 },
                       };
        }

        /// <summary>Gets currency List.</summary>
        private static List<CurrencyOrder> GetCurrencyList(bool isEnabled)
        {
            // A new list is built on every call, so the available and default lazies hold separate
            // objects with the same fixed Order values, 0 to 12.
            return new List<CurrencyOrder>
                       {
                           new CurrencyOrder { CurrencyCode = "USD", Order = 0, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "AUD", Order = 1, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "TWD", Order = 2, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "RUB", Order = 3, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "SEK", Order = 4, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "KRW", Order = 5, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "JPY", Order = 6, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "HKD", Order = 7, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "GBP", Order = 8, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "EUR", Order = 9, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "DKK", Order = 10, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "CNY", Order = 11, Enabled = isEnabled },
                           new CurrencyOrder { CurrencyCode = "CHF", Order = 12, Enabled = isEnabled }
                       };
        }

        /// <summary>Gets available currencies.</summary>
        private static List<CurrencyOrder> GetAvailableCurrencies()
        {
            // Backs AllCurrencies, with every entry disabled.
            return GetCurrencyList(false);
        }

        /// <summary>Gets default currencies.</summary>
        private static List<CurrencyOrder> GetDefaultCurrencies()
        {
            // Backs DefaultCurrencies, with every entry enabled.
            return GetCurrencyList(true);
        }

        /// <summary>Load available locations</summary>
        private static IEnumerable<LocationOrder> GetLocationList(bool isEnabled)
        {
            // The resource is parsed again on each call, so the available and default location
            // lists never share LocationOrder objects.
            List<LocationOrder> locationOrders =
                JsonConvert.DeserializeObject<List<LocationOrder>>(
                    Utils.ConvertToJsonString(Resources.SupplierLocations),
                    new JsonSerializerSettings() { Formatting = Formatting.None });
            // Enabled is overwritten for every entry, whatever value the resource gave it.
            foreach (LocationOrder locationOrder in locationOrders)
            {
                // GetSuppliersByLocations filters on this flag, so locations taken straight from
                // AllLocations match no suppliers until a caller enables them.
                locationOrder.Enabled = isEnabled;
            }

            // If deserialization yields null, the loop above throws before this point, and the
            // Lazy then rethrows that exception on each read.
            return locationOrders;
        }

        /// <summary>Get available locations</summary>
        private static IEnumerable<LocationOrder> GetAvailableLocations()
        {
            // Backs AllLocations, with every location disabled.
            return GetLocationList(false);
        }

        /// <summary>Get default locations</summary>
        private static IEnumerable<LocationOrder> GetDefaultLocations()
        {
            // Backs DefaultLocations, with every location enabled.
            return GetLocationList(true);
        }

        /// <summary>The get supplier without location.</summary>
        /// <returns>The <see cref="List{Supplier}"/>.</returns>
        private static IEnumerable<Supplier> GetSupplierWithoutLocation()
        {
            // A left join where a null match means the supplier has no entry in
            // AlnevioSupplierLocations. Because the value is held in a Lazy, it is computed once,
            // from whatever the supplier service returned at first use.
            return (from supplier in AllAvailableSuppliers.Value
                         from locationSupplier in AlnevioSupplierLocation.AlnevioSupplierLocations
                             .Where(p => p.SupId == supplier.SupId).DefaultIfEmpty()
                         where locationSupplier == null
                    select supplier).Distinct().Select(l => (Supplier)l.Clone()).ToList();
        }
    }
}
