/*
 * Shapes shared by part sources and their host. A PartItem carries a found part with its
 * documents, parameters and supplier offers, and each offer lists price breaks and per-location
 * stock. Search requests carry the search text, paging, a flag filter and option names, and the
 * results report success, an error message, the total found and the offset of the page returned.
 * PartItemResult hands back the caller's PartChoiceIdentifier with each lookup.
 */
namespace PartSource.Interface.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One part found by a part source, with its documents, parameters and supplier offers.
    /// </summary>
    public class PartItem
    {
        public string PartId { get; set; }

        public string ManufacturerName { get; set; }

        public string Mpn { get; set; }

        public string Description { get; set; }

        public int? LifeCycleStatusId { get; set; }

        public string LifeCycleStatusName { get; set; }

        public string ProductPhotoUrl { get; set; }

        /// <summary>
        /// DocumentItems is a List, while ParameterItems and SupplierItems are IEnumerable, so the
        /// latter may be lazy queries that run again on each enumeration.
        /// </summary>
        public List<string> DocumentItems { get; set; }

        public IEnumerable<ParameterItem> ParameterItems { get; set; }

        public IEnumerable<SupplierItem> SupplierItems { get; set; }
    }

    /// <summary>
    /// One supplier's offer of a part.
    /// </summary>
    public class SupplierItem
    {
        public string SupplierName { get; set; }

        public string Sku { get; set; }

        public string SupplierUrl { get; set; }

        /// <summary>
        /// The text form and the DateTime? value are separate properties, and nothing here keeps
        /// them in step; LastUpdatedAt is null when no time is known.
        /// </summary>
        public string LastUpdated { get; set; }

        public DateTime? LastUpdatedAt { get; set; }

        public string Currency { get; set; }

        public IEnumerable<PriceItem> PriceItems { get; set; }

        public IEnumerable<StockItem> StockItems { get; set; }
    }

    public class PriceItem
    {
        /// <summary>
        /// One price break: the quantity it applies at and the price there.
        /// </summary>
        public int BreakQuantity { get; set; }

        public decimal Price { get; set; }
    }

    /// <summary>
    /// Has the same shape as Melnotro.Alnevio.Dto.StockItem but is a separate type, so converting
    /// between the two means copying the fields.
    /// </summary>
    public class StockItem
    {
        public string LocationName { get; set; }

        public int Quantity { get; set; }
    }

    public class ParameterItem
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string ValueUnit { get; set; }
    }

    /// <summary>
    /// Identifies a part by its part source id, or by manufacturer part number and manufacturer.
    /// </summary>
    public class PartIdentifier
    {
        public string PartId { get; set; }

        public string Mpn { get; set; }

        public string ManufacturerName { get; set; }
    }

    /// <summary>
    /// A part identifier as the caller chose it, handed back with its result.
    /// </summary>
    public class PartChoiceIdentifier : PartIdentifier
    {
    }

    /// <summary>
    /// Pairs each outcome with the identifier the caller used, so batched lookups can be matched to
    /// their requests.
    /// </summary>
    public class PartItemResult
    {
        public bool IsSuccess { get; set; }

        public PartChoiceIdentifier Identifier { get; set; }

        public PartItem Result { get; set; }
    }

    /// <summary>
    /// A flags enum whose values combine bitwise: None (0) asks for no filtering and InStock is bit
    /// 1, so a set filter should be tested with HasFlag or &amp; rather than ==.
    /// </summary>
    [Flags]
    public enum PartItemFilter
    {
        None = 0,
        InStock = 1
    }

    public class PartSearchRequest
    {
        public string SearchValue { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// The number of leading results to skip; PartSearchResult.Offset echoes it alongside
        /// TotalNumber.
        /// </summary>
        public int Offset { get; set; }

        public PartItemFilter Filter { get; set; }

        /// <summary>
        /// Option names are checked by the PartSourceOptions extensions.
        /// </summary>
        public List<string> Options { get; set; }
    }

    public class SupplierSearchRequest
    {
        public string SearchValue { get; set; }

        public string SupplierName { get; set; }

        public int PageSize { get; set; }

        public List<string> Options { get; set; }
    }

    public class ManufacturerSearchRequest
    {
        public string SearchValue { get; set; }

        public string ManufacturerName { get; set; }

        public List<string> Options { get; set; }
    }

    public class PartSearchResult
    {
        public string PartSourceName { get; set; }

        public string PartSourceGuid { get; set; }

        /// <summary>
        /// A failed search is reported as IsSuccess false plus ErrorMessage on this result.
        /// </summary>
        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }

        public List<PartItem> PartItems { get; set; }

        public int TotalNumber { get; set; }

        public int Offset { get; set; }
    }
}
