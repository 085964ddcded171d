// Stand-in for the CAD host program's SCH supplier interfaces: the supplier base the host calls,
// the search handler whose reports the host collects, and the result types.
using System;
using System.Collections.Generic;
using System.Linq;
using DXP;

namespace SCH
{
    public abstract class Supplier
    {
        private readonly string sourceName;

        protected Supplier(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public string SourceName()
        {
            return sourceName;
        }

        public SupplierSearchHandler GetSearchHandler()
        {
            return CreateSupplierSearchHandler();
        }

        public string GetSearchUrl(string partNumber)
        {
            return DoGetSearchUrl(partNumber);
        }

        public IOptionsPage GetOptionsPage()
        {
            return GetOptionsPageImpl();
        }

        public void SetState_Options(string value)
        {
            SetState_OptionsImpl(value);
        }

        public bool SupportsService(string serviceName)
        {
            return SupportsServiceImpl(serviceName);
        }

        protected abstract SupplierSearchHandler CreateSupplierSearchHandler();

        protected abstract string DoGetSearchUrl(string partNumber);

        protected abstract IOptionsPage GetOptionsPageImpl();

        protected abstract void SetState_OptionsImpl(string value);

        protected virtual bool SupportsServiceImpl(string serviceName)
        {
            return serviceName == "Supplier";
        }
    }

    public interface ISupplierAggregator
    {
        object Internal_GetSubSupplierNameList();
        void SetActiveNativeSuppliers(object supplierNames);
    }

    /// <summary>
    /// What a search handler reported to the host: each result once, errors, statistics and
    /// completions.
    /// </summary>
    public class SearchReport
    {
        public readonly List<ISupplierSourceRelationship> Results = new List<ISupplierSourceRelationship>();
        public readonly List<string> Errors = new List<string>();
        public readonly List<SupplierSearchStatistics> Statistics = new List<SupplierSearchStatistics>();
        public int Completed;
        public int EndedKeywordSearches;
    }

    public abstract class SupplierSearchHandler
    {
        protected SupplierSearchHandler(string supplierName)
        {
            SupplierName = supplierName;
            Report = new SearchReport();
        }

        public string SupplierName { get; private set; }

        public SearchReport Report { get; set; }

        public abstract ISupplierSourceRelationship SearchBySupplierPartNumber(string supplierPartNumber, ITransportSet skipOptions, uint handle);
        public abstract ISupplierSearchResults SearchByManufacturerPartNumber(string manufacturerPartNumber, uint handle);
        public abstract ISupplierSearchResults SearchByKeyword(string keywords, int recordCount, int startRecord, ITransportSet searchFilters, object category, object parametricFilters, uint handle);
        public abstract ISupplierSearchResults GetPricingBySupplierPartNumber(string supplierPartNumber);
        public abstract ISupplierCategoryParameters GetCategoryParameters(ISupplierCategory category, uint handle);
        public abstract ISupplierPartPameters GetParametersBySupplierPartNumber(string supplierPartNumber);
        public abstract IStrings GetAutoSuggestList(string keyword);

        protected void ReportSearchResult(ISupplierSourceRelationship result, uint handle)
        {
            // A result reported again updates the one the host already holds.
            if (result != null && !Report.Results.Contains(result))
            {
                Report.Results.Add(result);
            }
        }

        protected void ReportSearchError(string message, uint handle)
        {
            Report.Errors.Add(message);
        }

        protected void ReportSearchStatistics(SupplierSearchStatistics statistics, uint startTime, uint handle)
        {
            Report.Statistics.Add(statistics);
        }

        protected void ReportSearchCompleted(uint handle)
        {
            Report.Completed++;
        }

        protected void ReportEndSearchByKeyWord(uint handle)
        {
            Report.EndedKeywordSearches++;
        }
    }

    public interface ITransportSet
    {
        bool Contains(int value);
    }

    /// <summary>
    /// The host's set of selected filter values.
    /// </summary>
    public class TransportSet : ITransportSet
    {
        private readonly HashSet<int> values;

        public TransportSet(params int[] values)
        {
            this.values = new HashSet<int>(values);
        }

        public bool Contains(int value)
        {
            return values.Contains(value);
        }
    }

    public static class SetHelper<T>
    {
        /// <summary>
        /// The values 0 to count - 1 that the set holds, as values of the enum T.
        /// </summary>
        public static ICollection<T> GetEnumSet(ITransportSet set, int count)
        {
            return Enumerable.Range(0, count).Where(i => set != null && set.Contains(i)).Select(i => (T)Enum.ToObject(typeof(T), i)).ToList();
        }
    }

    public interface ISupplierSearchResults
    {
        int GetCount();
        ISupplierSourceRelationship GetSourceRelationship(int index);
    }

    public class SupplierSearchResults : ISupplierSearchResults
    {
        private readonly List<ISupplierSourceRelationship> items = new List<ISupplierSourceRelationship>();

        public void Add(ISupplierSourceRelationship item)
        {
            items.Add(item);
        }

        public int GetCount()
        {
            return items.Count;
        }

        public ISupplierSourceRelationship GetSourceRelationship(int index)
        {
            return index >= 0 && index < items.Count ? items[index] : null;
        }
    }

    public class SupplierSearchStatistics
    {
        public SupplierSearchStatistics(string supplierName)
        {
            SupplierName = supplierName;
        }

        public string SupplierName { get; private set; }
        public int SearchResultCount { get; private set; }
        public int RecordCount { get; private set; }

        public void SetState_SearchResultCount(int value)
        {
            SearchResultCount = value;
        }

        public void SetState_RecordCount(int value)
        {
            RecordCount = value;
        }
    }

    public interface ISupplierCategory
    {
    }

    public interface ISupplierCategoryParameters
    {
    }

    public interface ISupplierPartPameters
    {
    }

    public interface IItemParameter
    {
        string GetState_Name();
        string GetState_Value();
    }

    public interface ISupplierSourceRelationship
    {
        string GetState_SupplierName();
        string GetState_SupplierSource();
        string GetState_ManufacturerName();
        string GetState_ManufacturerPartNumber();
        string GetState_Description();
        string GetState_SupplierPartNumber();
        string GetState_ProductPhotoURL();
        string GetState_Currency();
        int GetState_QuantityOnHand();
        IList<string> GetState_SupportingDocuments();
        IList<KeyValuePair<string, string>> GetState_Parameters();
        IList<KeyValuePair<int, string>> GetState_Pricing();
        IList<KeyValuePair<string, int>> GetState_Availability();
        bool SupportsService(string serviceName);
    }

    public interface ISupplierSourceRelationship2
    {
        string GetState_LastUpdated();
        string GetState_LifeCycleStatus();
        int Internal_GetState_LifeCycleStatusID();
        string GetState_LifeCycleStatusName();
    }

    public interface ISupplierSourceRelationship3
    {
        double GetState_GetLastUpdatedAt();
    }

    /// <summary>
    /// One part offered by one supplier; a plug-in fills the protected fields.
    /// </summary>
    public abstract class SupplierSourceRelationship : ISupplierSourceRelationship
    {
        protected string manufacturerName;
        protected string manufacturerPartNumber;
        protected string description;
        protected string productPhotoURL;
        protected string supplierPartNumber;
        protected string currency;
        protected int quantityOnHand;
        protected List<string> supportingDocuments = new List<string>();
        protected List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
        protected List<KeyValuePair<int, string>> pricing = new List<KeyValuePair<int, string>>();
        protected List<KeyValuePair<string, int>> availability = new List<KeyValuePair<string, int>>();

        public string GetState_SupplierName() { return GetState_SupplierNameImpl(); }
        public string GetState_SupplierSource() { return GetState_SupplierSourceImpl(); }
        public string GetState_ManufacturerName() { return manufacturerName; }
        public string GetState_ManufacturerPartNumber() { return manufacturerPartNumber; }
        public string GetState_Description() { return description; }
        public string GetState_SupplierPartNumber() { return supplierPartNumber; }
        public string GetState_ProductPhotoURL() { return productPhotoURL; }
        public string GetState_Currency() { return currency; }
        public int GetState_QuantityOnHand() { return quantityOnHand; }
        public IList<string> GetState_SupportingDocuments() { return supportingDocuments; }
        public IList<KeyValuePair<string, string>> GetState_Parameters() { return parameters; }
        public IList<KeyValuePair<int, string>> GetState_Pricing() { return pricing; }
        public IList<KeyValuePair<string, int>> GetState_Availability() { return availability; }

        public bool SupportsService(string serviceName)
        {
            return SupportsServiceImpl(serviceName);
        }

        protected abstract string GetState_SupplierNameImpl();

        protected abstract string GetState_SupplierSourceImpl();

        protected virtual bool SupportsServiceImpl(string serviceName)
        {
            return serviceName == "SupplierSourceRelationship";
        }
    }

    public static class ISupplierSourceRelationshipHelper
    {
        public static IItemParameter GetState_ParameterByName(ISupplierSourceRelationship relationship, string name)
        {
            if (relationship == null)
            {
                return null;
            }
            var found = relationship.GetState_Parameters().Where(p => p.Key == name).ToList();
            return found.Count == 0 ? null : new ItemParameter(found[0].Key, found[0].Value);
        }

        private class ItemParameter : IItemParameter
        {
            private readonly string name;
            private readonly string value;

            public ItemParameter(string name, string value)
            {
                this.name = name;
                this.value = value;
            }

            public string GetState_Name() { return name; }
            public string GetState_Value() { return value; }
        }
    }

    public enum SupplierLifecycleStatus
    {
        Unknown = 0,
        Active = 1,
        New = 2,
        NotRecommended = 3,
        LastTimeBuy = 4,
        Obsolete = 5
    }

    public static class SupplierLifecycleStatusHelper
    {
        private static readonly string[] DisplayNames = { "Unknown", "Active", "New", "Not Recommended for New Designs", "Last Time Buy", "Obsolete" };

        public static SupplierLifecycleStatus GetIDFromInt(int? value)
        {
            return value.HasValue && Enum.IsDefined(typeof(SupplierLifecycleStatus), value.Value) ? (SupplierLifecycleStatus)value.Value : SupplierLifecycleStatus.Unknown;
        }

        public static string GetDisplayName(SupplierLifecycleStatus status)
        {
            return DisplayNames[(int)status];
        }
    }
}
