// Stand-in for dtSearch.Engine.SearchResultsItem: one document found by a search.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace dtSearch.Engine
{
    public class SearchResultsItem
    {
        public SearchResultsItem()
        {
            UserFields = new StringDictionary();
            HitDetails = new string[0];
        }

        /// <summary>The document's name as indexed (the file path).</summary>
        public string Filename { get; internal set; }
        /// <summary>The folder of Filename.</summary>
        public string Location { get; internal set; }
        public string DisplayName { get; internal set; }
        public int Size { get; internal set; }
        public int WordCount { get; internal set; }
        public int HitCount { get; internal set; }
        /// <summary>Relevance 0-100, 100 for the best document of the search.</summary>
        public int Score { get; internal set; }
        public StringDictionary UserFields { get; internal set; }
        /// <summary>Per hit word: word="..." hits="positions".</summary>
        public string[] HitDetails { get; internal set; }

        internal string IndexPath;
        /// <summary>Word positions of the hits in the document, in order.</summary>
        internal List<int> Hits = new List<int>();
        /// <summary>Page and word-in-page of each hit, for highlighting.</summary>
        internal List<KeyValuePair<int, int>> HitPages = new List<KeyValuePair<int, int>>();
    }
}
