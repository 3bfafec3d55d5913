// Stand-in for dtSearch.Engine.SearchReportJob: the words around each hit of selected search results, as plain text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace dtSearch.Engine
{
    public class SearchReportJob
    {
        private SearchResults results;
        private readonly SortedSet<int> selected = new SortedSet<int>();

        /// <summary>
        /// OutputFormat is never read in this stub: Execute always writes plain text, whereas
        /// dtSearch formats the report in the chosen output format, such as HTML.
        /// </summary>
        public OutputFormats OutputFormat { get; set; }
        public bool OutputToString { get; set; }
        /// <summary>Words shown before and after each hit.</summary>
        public int WordsOfContextExact { get; set; }
        /// <summary>Most words shown per document; 0 for no limit.</summary>
        public int MaxWordsToRead { get; set; }
        public string OutputString { get; private set; }

        public void SetResults(SearchResults searchResults)
        {
            results = searchResults;
        }

        public void ClearSelections()
        {
            selected.Clear();
        }

        public void SelectItems(int first, int last)
        {
            for (int index = first; index <= last; index++)
                selected.Add(index);
        }

        public bool Execute()
        {
            StringBuilder report = new StringBuilder();
            foreach (int index in selected.Where(i => i >= 0 && i < results.Count))
            {
                SearchResultsItem item = results.Items[index];
                string body = ReadBody(item).Replace(LuceneIndex.PageBreak, ' ');
                List<KeyValuePair<int, int>> words = LuceneIndex.WordSpans(body);
                SortedSet<int> shown = new SortedSet<int>();
                foreach (int hit in item.Hits)
                {
                    for (int at = Math.Max(0, hit - WordsOfContextExact); at <= Math.Min(words.Count - 1, hit + WordsOfContextExact); at++)
                        shown.Add(at);
                }
                List<int> kept = (MaxWordsToRead > 0 ? shown.Take(MaxWordsToRead) : shown).ToList();
                // Neighbouring words are shown as they stand in the text, punctuation included.
                for (int run = 0; run < kept.Count; run++)
                {
                    int last = run;
                    while (last + 1 < kept.Count && kept[last + 1] == kept[last] + 1)
                        last++;
                    int start = words[kept[run]].Key;
                    report.Append(run == 0 ? string.Empty : " ").Append(body, start, words[kept[last]].Value - start);
                    run = last;
                }
                report.AppendLine();
            }
            OutputString = OutputToString ? report.ToString() : null;
            return true;
        }

        private static string ReadBody(SearchResultsItem item)
        {
            using (DirectoryReader reader = LuceneIndex.Open(item.IndexPath))
            {
                if (reader == null)
                    return string.Empty;
                TopDocs found = new IndexSearcher(reader).Search(new TermQuery(new Term(LuceneIndex.NameField, item.Filename)), 1);
                return found.ScoreDocs.Length == 0 ? string.Empty
                    : LuceneIndex.GetString(reader.Document(found.ScoreDocs[0].Doc), LuceneIndex.BodyField);
            }
        }
    }
}
