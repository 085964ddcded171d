/*
 * A console driver that plays the host. It removes an optional --native NAME,NAME pair from the
 * arguments and creates the plug-in's supplier over a Client reading options.ini next to the
 * executable. It gives the supplier an empty options state and the native supplier names before
 * getting its search handler, then dispatches on the verb. The search verbs print the handler's
 * report and exit 1 if it holds errors, otherwise 0; the other verbs print directly and exit 0,
 * and bad usage prints the help and exits 2.
 */
using System;
using System.IO;
using System.Linq;
using DXP;
using SCH;
using SDKSupplier;

namespace Example
{
    /// <summary>
    /// Does the host's part: creates the plug-in's supplier, calls it as the host would for one
    /// verb, and prints what the plug-in reports.
    /// </summary>
    public static class Program
    {
        const string Usage = @"usage: Example VERB [ARGS] [--native NAME,NAME]
  keyword WORDS [START] [COUNT] [instock]
  mpn MANUFACTURER/MPN | MPN
  spn SUPPLIER/SKU
  suggest PREFIX
  url SUPPLIER/SKU
  suppliers
  options";

        public static int Main(string[] args)
        {
            var words = args.ToList();
            // The flag and its value are removed together, so the positional indexes below ignore
            // them: "keyword cap --native A,B 0 5" becomes keyword cap 0 5. A --native given last,
            // with no value, is left in place as an ordinary word.
            var nativeAt = words.IndexOf("--native");
            var natives = new ADStrings();
            if (nativeAt >= 0 && nativeAt + 1 < words.Count)
            {
                foreach (var name in words[nativeAt + 1].Split(','))
                {
                    natives.Add(name.Trim());
                }
                words.RemoveRange(nativeAt, 2);
            }
            // Every verb except suppliers and options needs at least one argument; "mpn" alone
            // prints usage and exits 2.
            if (words.Count == 0 || (words.Count < 2 && words[0] != "suppliers" && words[0] != "options"))
            {
                Console.WriteLine(Usage);
                return 2;
            }

            var client = new Client(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "options.ini"));
            var supplier = (Supplier)new SupplierEntry().CreateSupplier(client);
            // The host hands a new supplier its options state, enterprise options included.
            supplier.SetState_Options(string.Empty);
            ((ISupplierAggregator)supplier).SetActiveNativeSuppliers(natives);
            var handler = supplier.GetSearchHandler();

            switch (words[0])
            {
                case "keyword":
                    // START and COUNT default to 0 and 10, and SearchByKeyword takes count before
                    // start: "keyword cap 20 5" asks for 5 results starting at 20. words[2] and
                    // words[3] are parsed whenever present, so instock must come after both
                    // numbers, or int.Parse throws FormatException.
                    var start = words.Count > 2 ? int.Parse(words[2]) : 0;
                    var count = words.Count > 3 ? int.Parse(words[3]) : 10;
                    var filters = words.Contains("instock") ? new TransportSet(1) : new TransportSet();
                    handler.SearchByKeyword(words[1], count, start, filters, null, null, 1);
                    break;
                case "mpn":
                    handler.SearchByManufacturerPartNumber(words[1], 1);
                    break;
                case "spn":
                    handler.SearchBySupplierPartNumber(words[1], null, 1);
                    break;
                case "suggest":
                    var suggestions = handler.GetAutoSuggestList(words[1]);
                    // A null suggestion list prints nothing and still exits 0.
                    for (var i = 0; suggestions != null && i < suggestions.GetCount(); i++)
                    {
                        Console.WriteLine(suggestions.GetItem(i));
                    }
                    return 0;
                case "url":
                    Console.WriteLine(supplier.GetSearchUrl(words[1]));
                    return 0;
                case "suppliers":
                    var names = (IStrings)((ISupplierAggregator)supplier).Internal_GetSubSupplierNameList();
                    for (var i = 0; i < names.GetCount(); i++)
                    {
                        Console.WriteLine(names.GetItem(i));
                    }
                    return 0;
                case "options":
                    // Opens a modal dialog over the supplier's options page and returns 0 once it
                    // closes.
                    new OptionsDialog(supplier.GetOptionsPage()).ShowDialog();
                    return 0;
                default:
                    Console.WriteLine(Usage);
                    return 2;
            }
            // Only keyword, mpn and spn reach this point; the others have already returned.
            Print(handler.Report);
            return handler.Report.Errors.Any() ? 1 : 0;
        }

        /// <summary>
        /// Writes each result, then the per-supplier statistics, then the errors. Each result is
        /// cast to ISupplierSourceRelationship2 for lifecycle status and last update, so a result
        /// that does not implement it throws InvalidCastException.
        /// </summary>
        static void Print(SearchReport report)
        {
            foreach (var result in report.Results)
            {
                var details = (ISupplierSourceRelationship2)result;
                Console.WriteLine("{0} {1} ({2}) at {3}, SKU {4}: {5}", result.GetState_ManufacturerPartNumber(), result.GetState_ManufacturerName(),
                    details.GetState_LifeCycleStatus(), result.GetState_SupplierName(), result.GetState_SupplierPartNumber(), result.GetState_Description());
                // Each price pair prints as "quantity+ price", for example "10+ 0.5"; stock pairs
                // print as "location quantity".
                Console.WriteLine("  prices {0}: {1}", result.GetState_Currency(), string.Join(", ", result.GetState_Pricing().Select(p => p.Key + "+ " + p.Value)));
                Console.WriteLine("  stock: {0}; total {1}", string.Join(", ", result.GetState_Availability().Select(a => a.Key + " " + a.Value)), result.GetState_QuantityOnHand());
                Console.WriteLine("  {0}", details.GetState_LastUpdated());
            }
            foreach (var statistics in report.Statistics)
            {
                Console.WriteLine("{0}: {1} offers shown of {2} parts found", statistics.SupplierName, statistics.SearchResultCount, statistics.RecordCount);
            }
            foreach (var error in report.Errors)
            {
                Console.WriteLine("error: " + error);
            }
            // "no result" appears only when there are neither results nor errors; statistics are
            // printed either way.
            if (!report.Results.Any() && !report.Errors.Any())
            {
                Console.WriteLine("no result");
            }
        }
    }
}
