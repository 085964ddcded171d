/*
 * Treats suppliers as equal when their SupName strings match with ordinal, case-sensitive
 * comparison; GetHashCode agrees with this.
 */
using Melnotro.Alnevio.Dto;
using System.Collections.Generic;

namespace Melnotro.Alnevio.System
{
	public class SupplierComparer : IEqualityComparer<Supplier>
	{
		public bool Equals(Supplier x, Supplier y)
		{
			// A null never equals anything, not even another null.
			if (x == null || y == null) { return false; }

			return x.SupName == y.SupName;
		}

		public int GetHashCode(Supplier obj)
		{
			if (obj == null) { return 0; }
			// Null and empty names share hash 0; an empty name still equals only another empty
			// name.
			if (string.IsNullOrEmpty(obj.SupName)) { return 0; }
			return obj.SupName.GetHashCode();
		}
	}
}
