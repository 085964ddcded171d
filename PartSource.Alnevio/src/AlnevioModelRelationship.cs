namespace PartSource.Alnevio
{
    using System;
    using System.Collections.Generic;
    using Melnotro.Alnevio.Dto;

    /// <summary>
    /// The alnevio supplier relationship model.
    /// </summary>
    public class AlnevioModelRelationship
    {        /// <summary>
             /// The options.
             /// </summary>
        private readonly List<string> options;

        /// <summary>
        /// Initializes a new instance of the AlnevioModelRelationship class.
        /// </summary>
        /// <param name="supplierItems">
        /// The supplier items.
        /// </param>
        /// <param name="manufacturerComponent">
        /// The manufacturer component.
        /// </param>
        /// <exception cref="ArgumentNullException">manufacturerComponent is null.</exception>
        public AlnevioModelRelationship(List<string> options, List<MelnotroSupplierComponent> supplierItems, PartIdentifierWithManufacturerComponentDetail manufacturerComponent)
        {
            this.options = options;

            // The options are assigned before this check, but a null component still fails
            // construction, so no instance is left half set.
            if (manufacturerComponent == null)
            {
                throw new ArgumentNullException("manufacturerComponent");
            }

            this.SupplierItems = supplierItems;

            this.ManufacturerComponent = manufacturerComponent;
        }

        /// <summary>
        /// Gets or sets supplier items.
        /// </summary>
        public List<MelnotroSupplierComponent> SupplierItems { get; private set; }

        /// <summary>
        /// Gets or sets manufacturer component.
        /// </summary>
        public PartIdentifierWithManufacturerComponentDetail ManufacturerComponent { get; private set; }

        /// <summary>
        /// Gets options.
        /// </summary>
        public List<string> Options
        {
            get
            {
                return this.options;
            }
        }
    }
}
