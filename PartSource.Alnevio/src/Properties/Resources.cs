namespace PartSource.Alnevio.Properties
{
    using System.IO;

    /// <summary>
    /// The data files built into this assembly.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The supplier locations as JSON: Id, LocationName and Order of each.
        /// </summary>
        internal static byte[] SupplierLocations
        {
            get { return Read("SupplierLocations.json"); }
        }

        private static byte[] Read(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + "." + name))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
