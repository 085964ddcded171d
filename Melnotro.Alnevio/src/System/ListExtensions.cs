/*
 * Splits a list into consecutive chunks of chunkSize by grouping on index / chunkSize; for example
 * five items with size 2 give [0,1],[2,3],[4]. A zero size throws DivideByZeroException.
 */
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Alnevio.System
{
	public static class ListExtensions
	{
		public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
		{
			return source
				.Select((x, i) => new { Index = i, Value = x })
				.GroupBy(x => x.Index / chunkSize)
				.Select(x => x.Select(v => v.Value).ToList())
				.ToList();
		}
	}
}
