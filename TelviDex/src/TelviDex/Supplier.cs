/*
 * Exposes the parts source to the host as a supplier and as a supplier aggregator. One
 * TelviDexPreferences instance is created and loaded in the constructor. The search handler, the
 * options page and the aggregator methods all share that instance, so a reload or change to it is
 * seen by each of them. The search URL is found by running a supplier part search and reading a
 * URL parameter from the result.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DXP;
using EDP;
using PartSource.Alnevio;
using SCH;

namespace TelviDex
{
    public class Supplier : SCH.Supplier, ISupplierAggregator
    {
        private readonly TelviDexPreferences supplierPreferences;
        private readonly IClient client;

        public Supplier(string sourceName, IClient client)
            : base(sourceName)
        {
            this.client = client;
            // Preferences must be loaded before any search handler reads Preference, so loading
            // happens here rather than lazily.
            supplierPreferences = new TelviDexPreferences(client);
            supplierPreferences.Load();
        }

        protected override SupplierSearchHandler CreateSupplierSearchHandler()
        {
            return new TelviDexSearchHandler(SourceName(), supplierPreferences);
        }

        protected override string DoGetSearchUrl(string partNumber)
        {
            // Runs a full supplier part search with no skip options and handle 0 just to get the
            // product URL. An unparsable part number or a search with no hit gives an empty
            // string.
            var searchHandler = new TelviDexSearchHandler(SourceName(), supplierPreferences);
            var searchResult = searchHandler.SearchBySupplierPartNumber(partNumber, null, 0);
            // The parameter name matches the one TelviDexSourceRelationship adds from the supplier
            // item's URL, so only results carrying that URL yield a link.
            IItemParameter productUrl = ISupplierSourceRelationshipHelper.GetState_ParameterByName(searchResult, "Alnevio Url");
            if (productUrl != null)
            {
                return productUrl.GetState_Value();
            }
            return string.Empty;
        }

        protected override IOptionsPage GetOptionsPageImpl()
        {
            var optionForm = new TelviDexOptionsForm(supplierPreferences, client);
            return new OptionsPage(optionForm);
        }

        protected override void SetState_OptionsImpl(string argValue)
        {
            // The argument is not used. Enterprise options, when present, win over the locally
            // stored settings; otherwise the local settings are reloaded.
            var optionData = supplierPreferences.GetEnterpriseOptions();
            if (!string.IsNullOrEmpty(optionData))
            {
                supplierPreferences.LoadFromString(optionData);
            }
            else
            {
                supplierPreferences.Load();
            }
        }
        #region Supports Service

        protected override bool SupportsServiceImpl(string argServiceName)
        {
            return base.SupportsServiceImpl(argServiceName) || argServiceName == "SupplierAggregator";
        }

        #endregion

        #region implement ISupplierAggregator

        [DispId(512896)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public object Internal_GetSubSupplierNameList()
        {
            // Builds the host string list from the names of the suppliers selected in the current
            // preferences, in their stored order.
            ADStrings result = new ADStrings();
            var selectedSuppliers = supplierPreferences.Preference.SelectedSuppliers;
            foreach (var supplier in selectedSuppliers)
            {
                result.Add(supplier.SupName);
            }
            return result;
        }

        [DispId(512897)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void SetActiveNativeSuppliers(object argSupplierNames)
        {
            // An argument that is not an IStrings is ignored, and the existing native supplier
            // list is kept as it is.
            var supplierNames = argSupplierNames as IStrings;
            if (supplierNames != null)
            {
                // The list is replaced, not merged, and names are upper-cased. For example, "abc"
                // and "Def" become "ABC" and "DEF".
                supplierPreferences.Preference.NativeSuppliers.Clear();
                for (int i = 0; i < supplierNames.GetCount(); i++)
                {
                    supplierPreferences.Preference.NativeSuppliers.Add(supplierNames.GetItem(i).ToUpper());
                }
            }
        }

        #endregion
    }
}
