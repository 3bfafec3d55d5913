namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Helpers for enumerable objects
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Only returns enough items to fit everything into chunks
        /// </summary>
        /// <typeparam name="T">The type of object to return</typeparam>
        /// <param name="enumerable">The enumerable collection to return chunks for.</param>
        /// <param name="chunkSize">The number of items per chunk</param>
        /// <returns>An object that when moved next returns the items</returns>
        public static IEnumerable<IEnumerable<T>> ToChunks<T>(this IEnumerable<T> enumerable,
                                                                int chunkSize)
        {
            // The source is materialized once so it is enumerated a single time and chunks can be
            // taken by range.
            var itemsReturned = 0;
            var list = enumerable.ToList();
            int count = list.Count;
            // An empty source yields no chunks; a chunkSize of zero or less never advances and
            // loops forever.
            while (itemsReturned < count)
            {
                // The last chunk holds the remainder, for example 10 items in chunks of 4 give 4,
                // 4 and 2.
                int currentChunkSize = Math.Min(chunkSize, count - itemsReturned);
                yield return list.GetRange(itemsReturned, currentChunkSize);
                itemsReturned += currentChunkSize;
            }
        }
    }
}
