/*
 * Extension methods that tell, from a request's option names, whether a search should include
 * manufacturer documents and parameters, supplier parts, prices and stock. Each one is a
 * case-sensitive, exact List.Contains check.
 */
namespace PartSource.Interface.Extensions
{
    using System.Collections.Generic;

    /// <summary>
    /// What a search asks the part source to include, by the option names in its request.
    /// </summary>
    public static class PartSourceOptions
    {
        /// <summary>
        /// The option text must match exactly, including case; calling this on a null list throws
        /// NullReferenceException.
        /// </summary>
        public static bool IncludeManufacturDocuments(this List<string> options)
        {
            return options.Contains("IncludeManufactureDocuments");
        }

        public static bool IncludeManufacturParameters(this List<string> options)
        {
            return options.Contains("IncludeManufactureParameters");
        }

        public static bool IncludeSupplierParts(this List<string> options)
        {
            return options.Contains("IncludeSupplierParts");
        }

        public static bool IncludeSupplierPrices(this List<string> options)
        {
            return options.Contains("IncludeSupplierPrices");
        }

        public static bool IncludeSupplierStocks(this List<string> options)
        {
            return options.Contains("IncludeSupplierStocks");
        }
    }
}
