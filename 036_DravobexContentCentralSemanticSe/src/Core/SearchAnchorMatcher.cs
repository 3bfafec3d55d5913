using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.SemanticSearch.Core
{
    /// <summary>
    /// Finds where a required anchor occurs in passage text.
    /// </summary>
    public static class SearchAnchorMatcher
    {
        /// <summary>
        /// The start index of every non-overlapping occurrence of anchor in text, ignoring case;
        /// empty when either is blank.
        /// </summary>
        public static int[] GetMatchIndexes(string text, string anchor)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(anchor))
                return Array.Empty<int>();
            var value = anchor.Trim();
            var indexes = new List<int>();
            var index = text.IndexOf(value, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                indexes.Add(index);
                index = text.IndexOf(value, index + value.Length, StringComparison.OrdinalIgnoreCase);
            }
            return indexes.ToArray();
        }
    }
}
