namespace PartSource.Alnevio.Settings
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The locations each supplier ships from, by supplier id and location id.
    /// </summary>
    public class AlnevioSupplierLocation
    {
        public int SupId { get; set; }

        public int LocationId { get; set; }

        public static IEnumerable<AlnevioSupplierLocation> AlnevioSupplierLocations { get; } = new[]
        {
            new[] { 1, 1 }, new[] { 1, 5 },
            new[] { 2, 2 }, new[] { 2, 3 },
            new[] { 3, 1 }, new[] { 3, 4 },
            new[] { 4, 1 }, new[] { 4, 2 },
            new[] { 5, 1 }, new[] { 5, 4 },
            new[] { 7, 3 }, new[] { 7, 2 },
            new[] { 9, 1 },
            new[] { 11, 1 },
            new[] { 13, 5 }
        }.Select(p => new AlnevioSupplierLocation { SupId = p[0], LocationId = p[1] }).ToList();

        /// <summary>
        /// The location names that are enabled in the user's order, in that order.
        /// </summary>
        public static IEnumerable<string> OrderAlnevioSupplierByUserOrder(List<string> locationNames, List<LocationOrder> userLocations)
        {
            return (from name in locationNames
                    join location in userLocations.Where(l => l.Enabled) on name.ToUpperInvariant() equals location.LocationName.ToUpperInvariant()
                    orderby location.Order
                    select name).ToList();
        }
    }
}
