/*
 * Adapts one part item and one of its supplier items to the host's source relationship interfaces.
 * The constructor copies manufacturer data, documents, parameters, the supplier URL, price breaks
 * and per-location stock into base-class fields, and derives quantity on hand. The getters then
 * serve lifecycle and last-updated values through the second and third relationship interfaces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using PartSource.Interface.Data;

namespace TelviDex
{
    public class TelviDexSourceRelationship : SCH.SupplierSourceRelationship, SCH.ISupplierSourceRelationship2, SCH.ISupplierSourceRelationship3
    {
        private string supplierName;

        public const string SupplierNumberDevider = "/";

        public DateTime? LastUpdatedAt { get; set; }

        public string LastUpdated { get; set; }

        public int? LifeCycleStatusId { get; set; }

        public string LifeCycleStatusName { get; set; }

        #region Constructors
        public TelviDexSourceRelationship(PartItem partItem, SupplierItem supplierItem)
        {
            // The supplier name comes from the supplier item, so two relationships for the same
            // part differ by supplier.
            supplierName = supplierItem.SupplierName;
            manufacturerName = partItem.ManufacturerName;
            manufacturerPartNumber = partItem.Mpn;
            description = partItem.Description;

            LifeCycleStatusId = partItem.LifeCycleStatusId;
            LifeCycleStatusName = partItem.LifeCycleStatusName;
            productPhotoURL = partItem.ProductPhotoUrl;

            supplierPartNumber = supplierItem.Sku;
            LastUpdatedAt = supplierItem.LastUpdatedAt;
            LastUpdated = supplierItem.LastUpdated;

            if (partItem.DocumentItems != null) supportingDocuments.AddRange(partItem.DocumentItems);
            if (partItem.ParameterItems != null) parameters.AddRange(partItem.ParameterItems.Select(p => new KeyValuePair<string, string>(p.Name, p.Value)));
            // Stored as an ordinary parameter under the name Supplier.DoGetSearchUrl looks up.
            if (supplierItem.SupplierUrl != null) parameters.Add(new KeyValuePair<string, string>("Alnevio Url", supplierItem.SupplierUrl));
            if (supplierItem.PriceItems != null)
            {
                // Currency is set only when price breaks exist, so a supplier item without prices
                // leaves it at its default.
                currency = supplierItem.Currency;
                // Prices are formatted with the invariant culture and at most four decimals. For
                // example, a break at 10 with price 0.12345 becomes (10, "0.1235"), and 2.5
                // becomes "2.5".
                pricing.AddRange(supplierItem.PriceItems.Select(p => new KeyValuePair<int, string>(p.BreakQuantity, p.Price.ToString("0.####", CultureInfo.InvariantCulture))));
            }

            // Without stock items, availability and quantity on hand keep their defaults.
            if (supplierItem.StockItems == null)
                return;

            availability.AddRange(supplierItem.StockItems.Select(i => new KeyValuePair<string, int>(i.LocationName, Convert.ToInt32(i.Quantity))));
            // Quantity on hand is the sum over locations. For example, stock of 100 and 25 at two
            // locations gives 125.
            quantityOnHand = availability.Select(a => a.Value).Sum();
        }
        #endregion

        #region overrides of SourceRelationship
        protected override string GetState_SupplierNameImpl()
        {
            return supplierName;
        }
        protected override string GetState_SupplierSourceImpl()
        {
            return "Melnotro Parts Provider";
        }
        #endregion

        #region Implementation of ISupplierSourceRelationship2

        [System.Runtime.InteropServices.DispId(512898)]
        public string GetState_LastUpdated()
        {
            return LastUpdated;
        }

        [System.Runtime.InteropServices.DispId(512899)]
        public string GetState_LifeCycleStatus()
        {
            // A missing lifecycle ID is passed through as null, and the helper maps it to a status
            // and display name.
            return SCH.SupplierLifecycleStatusHelper.GetDisplayName(SCH.SupplierLifecycleStatusHelper.GetIDFromInt(this.LifeCycleStatusId));
        }

        [System.Runtime.InteropServices.DispId(512900)]
        public int Internal_GetState_LifeCycleStatusID()
        {
            return (int)SCH.SupplierLifecycleStatusHelper.GetIDFromInt(this.LifeCycleStatusId);
        }

        [System.Runtime.InteropServices.DispId(512901)]
        public string GetState_LifeCycleStatusName()
        {
            return LifeCycleStatusName;
        }

        [System.Runtime.InteropServices.DispId(512902)]
        public double GetState_GetLastUpdatedAt()
        {
            // 0.0 stands for "no timestamp"; otherwise the date is returned as an OLE Automation
            // date.
            if (!LastUpdatedAt.HasValue)
                return 0.0;

            return LastUpdatedAt.Value.ToOADate();
        }

        #endregion

        #region SupportsService

        protected override bool SupportsServiceImpl(string argServiceName)
        {
            // Advertises the two extra interfaces so the host can query the last-updated and
            // lifecycle members.
            return base.SupportsServiceImpl(argServiceName) || argServiceName == "SupplierSourceRelationship2" || argServiceName == "SupplierSourceRelationship3";
        }

        #endregion
    }
}
