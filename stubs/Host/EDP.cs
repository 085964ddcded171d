// Stand-in for the CAD host program's EDP helpers and the Melnotro.Controls style entry.
using System.Collections.Generic;
using System.Text;

namespace EDP
{
    public static class Utils
    {
        /// <summary>
        /// Splits the host's "Supplier/PartNumber" form at each slash not escaped by a backslash;
        /// "\/" stands for a slash and "\\" for a backslash within a part.
        /// </summary>
        public static IEnumerable<string> DeEscapingStrings(string value)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    current.Append(value[++i]);
                }
                else if (value[i] == '/')
                {
                    parts.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(value[i]);
                }
            }
            parts.Add(current.ToString());
            return parts;
        }
    }
}

namespace Melnotro.Controls
{
    public static class Style
    {
        /// <summary>
        /// The host sets up its shared visual style here; the stand-in keeps the system style.
        /// </summary>
        public static void Init()
        {
        }
    }
}
