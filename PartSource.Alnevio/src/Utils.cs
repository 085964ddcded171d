namespace PartSource.Alnevio
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public static class Utils
    {
        /// <summary>
        /// A new list holding a clone of every item.
        /// </summary>
        public static List<T> Clone<T>(List<T> list) where T : ICloneable
        {
            return list.Select(item => (T)item.Clone()).ToList();
        }

        /// <summary>
        /// The text of a JSON resource, its byte order mark read and dropped.
        /// </summary>
        public static string ConvertToJsonString(byte[] resource)
        {
            using (var reader = new StreamReader(new MemoryStream(resource)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
