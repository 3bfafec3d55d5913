using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// Deterministic page boundaries come from the frozen fused list, not from the caller's current authorization.
    /// This preserves stable offsets while still returning only content the caller can see right now.
    /// </summary>
    public sealed class FrozenAuthorizedPage
    {
        public IReadOnlyList<FusedRank<Guid>> Ranks { get; private set; } = Array.Empty<FusedRank<Guid>>();
        public int TotalCount { get; private set; }
        public bool HasMore { get; private set; }

        public static FrozenAuthorizedPage Create(
            IReadOnlyList<Guid> frozenOrder, IEnumerable<FusedRank<Guid>> currentlyAuthorized,
            int pageIndex, int pageSize)
        {
            // The guard keeps pageIndex * pageSize within int range for Skip; for example,
            // pageSize 50 allows pageIndex up to 42949672.
            if (pageIndex < 0 || pageSize < 1 || pageIndex > int.MaxValue / pageSize)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));

            // Empty ids are dropped and duplicates keep their first position, so offsets follow
            // the first occurrence.
            var order = frozenOrder.Where(id => id != Guid.Empty).Distinct().ToArray();
            var allowed = currentlyAuthorized.GroupBy(rank => rank.Key).ToDictionary(group => group.Key, group => group.First());
            return new FrozenAuthorizedPage
            {
                Ranks = order.Skip(pageIndex * pageSize).Take(pageSize).Where(allowed.ContainsKey).Select(id => allowed[id]).ToArray(),
                TotalCount = order.Count(allowed.ContainsKey),
                HasMore = (pageIndex + 1L) * pageSize < order.Length
            };
        }
    }
}
