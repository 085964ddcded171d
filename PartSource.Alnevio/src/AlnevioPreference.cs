/*
 * Holds one user's Alnevio choices: selected suppliers, upper-cased native supplier names, and the
 * ordered, on/off lists of locations and currencies. Defaults are cloned from AlnevioSettings so
 * that editing a preference never changes the shared defaults. The static helpers compare two
 * lists while ignoring order, which lets a caller tell whether an edited preference differs from a
 * saved one.
 */
namespace PartSource.Alnevio
{
    using System.Collections.Generic;
    using System.Linq;
    using Melnotro.Alnevio.Dto;
    using PartSource.Alnevio.Settings;
    using PartSource.Interface.Preference;

    /// <summary>
    /// The user's suppliers, location order and currency order; stored as JSON.
    /// </summary>
    public class AlnevioPreference : PartSourcePreference
    {
        public List<Supplier> SelectedSuppliers { get; set; } = new List<Supplier>();

        /// <summary>
        /// Upper-cased names of the suppliers the host serves itself.
        /// </summary>
        public List<string> NativeSuppliers { get; set; } = new List<string>();

        public List<LocationOrder> OrderedLocations { get; set; } = new List<LocationOrder>();

        public List<CurrencyOrder> OrderedCurrencies { get; set; } = new List<CurrencyOrder>();

        public static AlnevioPreference GetDefaultPreference()
        {
            // NativeSuppliers is not set here, so it keeps its empty initializer.
            return new AlnevioPreference
            {
                SelectedSuppliers = Utils.Clone(AlnevioSettings.DefaultSuppliers),
                OrderedLocations = Utils.Clone(AlnevioSettings.DefaultLocations.ToList()),
                OrderedCurrencies = Utils.Clone(AlnevioSettings.DefaultCurrencies)
            };
        }

        public IEnumerable<Supplier> GetSelectedSuppliersWithoutNative()
        {
            // Lazy: the filter runs when the result is enumerated, so later changes to either list
            // show up. Names are upper-cased with the current culture before the lookup, so
            // NativeSuppliers must already hold upper-case entries; a supplier with a null SupName
            // throws NullReferenceException.
            return SelectedSuppliers.Where(s => !NativeSuppliers.Contains(s.SupName.ToUpper()));
        }

        public static bool IsEqualsLocations(List<LocationOrder> first, List<LocationOrder> second)
        {
            // LocationName is not part of the key, so a renamed location with the same Id, Order
            // and Enabled still compares equal.
            return IsEquals(first, second, l => string.Format("{0}|{1}|{2}", l.Id, l.Order, l.Enabled));
        }

        public static bool IsEqualsCurrencies(List<CurrencyOrder> first, List<CurrencyOrder> second)
        {
            return IsEquals(first, second, c => string.Format("{0}|{1}|{2}", c.CurrencyCode, c.Order, c.Enabled));
        }

        public static bool IsEqualsSuppliers(List<Supplier> first, List<Supplier> second)
        {
            // Suppliers compare by SupId only; a change to SupName or IsPreferred alone counts as
            // equal.
            return IsEquals(first, second, s => s.SupId.ToString());
        }

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise each item becomes a string key, both
        /// key lists are sorted and compared in sequence, so order is ignored but duplicates count:
        /// [A,B] equals [B,A], while [A,A] does not equal [A].
        /// </summary>
        private static bool IsEquals<T>(List<T> first, List<T> second, System.Func<T, string> key)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            return first.Select(key).OrderBy(k => k).SequenceEqual(second.Select(key).OrderBy(k => k));
        }
    }
}
