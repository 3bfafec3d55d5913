/*
 * Picks and merges ordered lists of document ids. Each result is capped at 100 ids and clamped at
 * zero, with Guid.Empty removed and duplicates dropped in first-seen order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.SemanticSearch.Core;

public sealed class FieldSearchValueEvidence
{
    public string DocumentId { get; set; } = string.Empty;
    public FieldSearchLanguageField Field { get; set; } = new();
    public string Value { get; set; } = string.Empty;
}

public sealed class FieldSearchCombinationProposal
{
    public string Syntax { get; set; } = string.Empty;
    public string ReplacementQuery { get; set; } = string.Empty;
    public string DocumentId { get; set; } = string.Empty;
    public IReadOnlyList<FieldSearchValueEvidence> Clauses { get; set; } = Array.Empty<FieldSearchValueEvidence>();
}

public static class FieldSearchSuggestionCandidatePolicy
{
    /// <summary>
    /// Keeps candidates in their given order only if the id is in both the permission set and the
    /// folder-scope set. A limit of 250 is treated as 100, and a negative limit returns an empty
    /// list.
    /// </summary>
    public static IReadOnlyList<Guid> SelectEligibleDocumentIds(
        IEnumerable<Guid> orderedCandidateIds,
        IEnumerable<Guid> permissionFilteredIds,
        IEnumerable<Guid> folderScopedIds,
        int maximumDocumentCount)
    {
        var maximum = Math.Max(0, Math.Min(maximumDocumentCount, 100));
        if (maximum == 0) return Array.Empty<Guid>();
        var permitted = new HashSet<Guid>(permissionFilteredIds ?? Enumerable.Empty<Guid>());
        var inScope = new HashSet<Guid>(folderScopedIds ?? Enumerable.Empty<Guid>());
        return (orderedCandidateIds ?? Enumerable.Empty<Guid>())
            .Where(id => id != Guid.Empty && permitted.Contains(id) && inScope.Contains(id))
            .Distinct()
            .Take(maximum)
            .ToArray();
    }

    /// <summary>
    /// Structured ids come first, so semantic ids only fill the slots that are left, and an id
    /// found in both keeps its structured position.
    /// </summary>
    public static IReadOnlyList<Guid> MergeDocumentIds(
        IEnumerable<Guid> structuredDocumentIds,
        IEnumerable<Guid> semanticDocumentIds,
        int maximumDocumentCount)
    {
        var maximum = Math.Max(0, Math.Min(maximumDocumentCount, 100));
        if (maximum == 0) return Array.Empty<Guid>();
        return (structuredDocumentIds ?? Enumerable.Empty<Guid>())
            .Concat(semanticDocumentIds ?? Enumerable.Empty<Guid>())
            .Where(id => id != Guid.Empty)
            .Distinct()
            .Take(maximum)
            .ToArray();
    }

    /// <summary>
    /// Gives each ranked group a fair share before filling the rest. Null groups and groups with no
    /// usable ids are removed first so they do not shrink the share.
    /// </summary>
    public static IReadOnlyList<Guid> MergeRankedDocumentIds(
        int maximumDocumentCount,
        params IEnumerable<Guid>[] rankedGroups)
    {
        var maximum = Math.Max(0, Math.Min(maximumDocumentCount, 100));
        if (maximum == 0) return Array.Empty<Guid>();
        var groups = (rankedGroups ?? Array.Empty<IEnumerable<Guid>>())
            .Where(group => group != null)
            .Select(group => group.Where(id => id != Guid.Empty).Distinct().ToArray())
            .Where(group => group.Length > 0)
            .ToArray();
        if (groups.Length == 0) return Array.Empty<Guid>();

        var result = new List<Guid>(maximum);
        var selected = new HashSet<Guid>();
        // A limit of 10 over 3 groups gives 3 per group, so up to 9 ids in the first pass; the
        // second pass then adds the next unselected id from the first group. With a limit of 2
        // over 3 groups the share is 1, so the third group gets nothing.
        var perGroupLimit = Math.Max(1, maximum / groups.Length);
        foreach (var group in groups)
        {
            var contributed = 0;
            foreach (var id in group)
            {
                // An id already taken by an earlier group is skipped and does not count toward
                // this group's share.
                if (!selected.Add(id)) continue;
                result.Add(id);
                contributed++;
                if (result.Count >= maximum || contributed >= perGroupLimit)
                {
                    break;
                }
            }
            if (result.Count >= maximum) return result;
        }
        // The second pass walks the groups in order again, topping up from leftover ids until the
        // limit is reached or the ids run out.
        foreach (var group in groups)
        {
            foreach (var id in group)
            {
                if (!selected.Add(id)) continue;
                result.Add(id);
                if (result.Count >= maximum) return result;
            }
        }
        return result;
    }
}
