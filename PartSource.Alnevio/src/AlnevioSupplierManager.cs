/*
 * Fetches manufacturer components and their supplier offers through the injected client and pairs
 * them into AlnevioModelRelationship objects. BuildModelRelationships requests supplier components
 * only when the options ask for supplier parts, then matches them back to each manufacturer
 * component by ManufacturerComponentId. Supplier lookups go out in parallel batches restricted to
 * the supplier ids taken from the preference, so the client is called from several threads at
 * once.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melnotro.Alnevio.System;
using PartSource.Interface.Data;
using PartSource.Interface.Extensions;
using Dto = Melnotro.Alnevio.Dto;

namespace PartSource.Alnevio
{
    public class AlnevioSupplierManager
    {
        private readonly AlnevioPreference preferences;

        private readonly Melnotro.Alnevio.IAlnevioClient alnevioClient;

        public AlnevioSupplierManager(AlnevioPreference preferences, Melnotro.Alnevio.IAlnevioClient alnevioClient)
        {
            this.preferences = preferences;
            this.alnevioClient = alnevioClient;
        }

        public IEnumerable<Dto.ManufacturerComponentDetail> GetManufacturerComponentsById(
            IList<long> listOfManufacturerComponentId)
        {
            // An empty id list returns an empty list without calling the client; otherwise all ids
            // go in a single request.
            if (listOfManufacturerComponentId.Any())
            {
                var param = new Dto.RequestComponentsByIdForMelnotro
                {
                    ManufacturerComponentIds = listOfManufacturerComponentId.ToList()
                };

                return alnevioClient.GetManufacturerComponentsByIdForMelnotroRequest(param);
            }

            return new List<Dto.ManufacturerComponentDetail>();
        }

        public IEnumerable<AlnevioModelRelationship> BuildModelRelationships(
            IEnumerable<PartIdentifierWithManufacturerComponentDetail> manufacturerComponents,
            List<string> options,
            bool inStock)
        {
            var modelRelationships = new List<AlnevioModelRelationship>();

            if (!options.IncludeSupplierParts())
            {
                // Without supplier parts, each relationship is built with null supplier
                // components.
                modelRelationships.AddRange(
                    manufacturerComponents.Select(
                        manufacturerComponentDetail =>
                        new AlnevioModelRelationship(options, null, manufacturerComponentDetail)));
            }
            else
            {
                var supplierComponents =
                    this.GetSupplierComponentsByManufacturerComponents(
                        manufacturerComponents.Select(m => m.Details),
                        inStock).ToList();

                // Every manufacturer component gets a relationship, with an empty list when no
                // supplier component carries its id; the Where scans the whole fetched list once
                // per component.
                foreach (var manufacturerComponent in manufacturerComponents)
                {
                    var partSupplierComponents = supplierComponents
                        .Where(s => manufacturerComponent.Details.ManufacturerComponentId.Equals(s.ManufacturerComponentId)).ToList();
                    modelRelationships.Add(new AlnevioModelRelationship(options, partSupplierComponents, manufacturerComponent));
                }
            }

            return modelRelationships;
        }

        private IEnumerable<Dto.MelnotroSupplierComponent> GetSupplierComponentsByManufacturerComponents(
            IEnumerable<Dto.ManufacturerComponentDetail> manufacturerComponents,
            bool inStock)
        {
            // The ConcurrentBag collects results from concurrent requests, and its enumeration
            // order is not tied to request order, so supplier components come back in no fixed
            // order.
            var result = new ConcurrentBag<Dto.MelnotroSupplierComponent>();
            // Ids are split with ChunkBy(10), and each chunk becomes one client request that
            // carries the same supplier ids and inStock flag.
            var chunks = manufacturerComponents.Select(c => c.ManufacturerComponentId).ToList().ChunkBy(10);
            var supplierIds = preferences.GetSelectedSuppliersWithoutNative().Select(s => s.SupId).ToList();
            // With no supplier ids, no request is sent and the result is empty, so every
            // relationship then gets an empty supplier list.
            if (supplierIds.Count == 0)
            {
                return result;
            }

            // Chunks run concurrently, and a failure in any of them surfaces from Parallel.ForEach
            // as an AggregateException.
            Parallel.ForEach(
                chunks,
                chunk =>
                {
                    var param = new Dto.RequestSupplierComponentsForMelnotro()
                    {
                        ManufacturerComponentIds = chunk,
                        InStock = inStock,
                        SupplierIds = supplierIds
                    };

                    foreach (var supComponent in
                        alnevioClient.GetSupplierComponentsByManufacturerComponentIdsForMelnotro(param))
                    {
                        result.Add(supComponent);
                    }
                });

            return result;
        }
    }

    /// <summary>
    /// BuildModelRelationships reads Details both to request supplier components and to match them
    /// back by ManufacturerComponentId.
    /// </summary>
    public class PartIdentifierWithManufacturerComponentDetail
    {
        public PartIdentifier Identifier { get; set; }

        public Dto.ManufacturerComponentDetail Details { get; set; }
    }

    public class PartItemWithPartIdentifier
    {
        public PartItem Item { get; set; }

        public PartIdentifier Identifier { get; set; }
    }
}
