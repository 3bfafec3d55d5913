// Stand-in for dtSearch.Engine.SearchJob: runs a search request over one or more indexes (Lucene.Net).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace dtSearch.Engine
{
    public class SearchJob : IDisposable
    {
        private static readonly HashSet<string> NameOnly = new HashSet<string> { LuceneIndex.NameField };
        private static readonly HashSet<string> NameAndDate = new HashSet<string> { LuceneIndex.NameField, LuceneIndex.ModifiedField };
        private IndexCache indexCache;
        private SearchFilter filter;

        public SearchJob()
        {
            Request = string.Empty;
            BooleanConditions = string.Empty;
            Results = new SearchResults();
            Errors = new JobErrorInfo();
        }

        public StringCollection IndexesToSearch { get; set; }
        public string Request { get; set; }
        /// <summary>Conditions every document found must also meet.</summary>
        public string BooleanConditions { get; set; }
        public SearchFlags SearchFlags { get; set; }
        /// <summary>Most documents put in Results; 0 for all.</summary>
        public int MaxFilesToRetrieve { get; set; }
        /// <summary>The search stops after finding this many documents; 0 for no limit.</summary>
        public int AutoStopLimit { get; set; }
        public int TimeoutSeconds { get; set; }
        public ISearchStatusHandler StatusHandler { get; set; }
        public bool WantResultsAsFilter { get; set; }

        public SearchResults Results { get; private set; }
        public SearchFilter ResultsAsFilter { get; private set; }
        /// <summary>Documents found, which may be more than Results holds.</summary>
        public int FileCount { get; private set; }
        public JobErrorInfo Errors { get; private set; }

        public void SetIndexCache(IndexCache cache)
        {
            indexCache = cache;
        }

        /// <summary>Only documents in the filter can be found.</summary>
        public void SetFilter(SearchFilter searchFilter)
        {
            filter = searchFilter;
        }

        /// <summary>
        /// Runs the search. Returns false when it did not finish: a bad request, the time limit (error 13), the
        /// AutoStopLimit (error 122) or the status handler cancelling it.
        /// </summary>
        public bool Execute()
        {
            Errors.Clear();
            Results = new SearchResults();
            ResultsAsFilter = WantResultsAsFilter ? new SearchFilter() : null;
            FileCount = 0;
            string request = string.Join(" and ", new[] { Request, BooleanConditions }
                .Where(part => !string.IsNullOrWhiteSpace(part)).Select(part => "(" + part + ")"));
            if (request.Length == 0)
            {
                Errors.Add(ErrorCodes.BadRequest, "The search request is empty.");
                return false;
            }

            Stopwatch clock = Stopwatch.StartNew();
            List<Found> found = new List<Found>();
            List<DirectoryReader> readers = new List<DirectoryReader>();
            bool finished = true;
            try
            {
                foreach (string indexPath in IndexesToSearch ?? new StringCollection())
                {
                    if (StatusHandler != null)
                        StatusHandler.OnSearchingIndex(indexPath);
                    DirectoryReader reader = indexCache != null ? indexCache.Acquire(indexPath) : LuceneIndex.Open(indexPath);
                    if (reader == null)
                    {
                        Errors.Add(ErrorCodes.AccessIndex, "The index " + indexPath + " could not be opened.");
                        continue;
                    }
                    readers.Add(reader);
                    ParsedRequest parsed;
                    try
                    {
                        parsed = RequestParser.Parse(request, reader, SearchFlags);
                    }
                    catch (FormatException ex)
                    {
                        Errors.Add(ErrorCodes.BadRequest, ex.Message);
                        return false;
                    }
                    if (parsed == null)
                    {
                        Errors.Add(ErrorCodes.BadRequest, "The search request has nothing to search for.");
                        return false;
                    }
                    Collector collector = new Collector(this, indexPath, reader, parsed, found, clock);
                    try
                    {
                        new IndexSearcher(reader).Search(parsed.Query, collector);
                    }
                    catch (StopSearch stop)
                    {
                        if (stop.Code != 0)
                            Errors.Add(stop.Code, stop.Message);
                        finished = false;
                        break;
                    }
                }

                FileCount = found.Count;
                IEnumerable<Found> ordered = (SearchFlags & SearchFlags.dtsSearchSelectMostRecent) != 0
                    ? found.OrderByDescending(f => f.Modified)
                    : found.OrderByDescending(f => f.Score);
                if (MaxFilesToRetrieve > 0)
                    ordered = ordered.Take(MaxFilesToRetrieve);
                float best = found.Count == 0 ? 0 : found.Max(f => f.Score);
                foreach (Found hit in ordered)
                {
                    if (TimeoutSeconds > 0 && clock.Elapsed.TotalSeconds > TimeoutSeconds)
                    {
                        Errors.Add(ErrorCodes.Timeout, "The search took longer than its time limit.");
                        return false;
                    }
                    SearchResultsItem item = MakeItem(hit, best);
                    Results.Items.Add(item);
                    if (StatusHandler != null)
                        StatusHandler.OnFound(item);
                }
                return finished;
            }
            finally
            {
                foreach (DirectoryReader reader in readers)
                {
                    if (indexCache != null)
                        reader.DecRef();
                    else
                        reader.Dispose();
                }
            }
        }

        private SearchResultsItem MakeItem(Found hit, float best)
        {
            Document document = hit.Reader.Document(hit.Doc);
            string name = LuceneIndex.GetString(document, LuceneIndex.NameField);
            SearchResultsItem item = new SearchResultsItem
            {
                IndexPath = hit.IndexPath,
                Filename = name,
                Location = Path.GetDirectoryName(name),
                DisplayName = LuceneIndex.GetString(document, LuceneIndex.DisplayField),
                Size = (int)Math.Min(int.MaxValue, LuceneIndex.GetLong(document, LuceneIndex.SizeField)),
                WordCount = (int)LuceneIndex.GetLong(document, LuceneIndex.WordsField),
                Score = best > 0 ? (int)Math.Round(hit.Score * 100 / best) : 0
            };
            foreach (IIndexableField field in document.Fields)
            {
                if (field.Name.StartsWith(LuceneIndex.StoredFieldPrefix, StringComparison.Ordinal))
                    item.UserFields[field.Name.Substring(LuceneIndex.StoredFieldPrefix.Length)] = field.GetStringValue();
            }
            FindHits(item, LuceneIndex.GetString(document, LuceneIndex.BodyField), hit.Matchers);
            return item;
        }

        /// <summary>Marks the words of the document the request asked for, page by page.</summary>
        private static void FindHits(SearchResultsItem item, string body, List<HitMatcher> matchers)
        {
            bool stems = matchers.Any(m => m.Stemmed);
            SortedDictionary<string, List<int>> byWord = new SortedDictionary<string, List<int>>(StringComparer.Ordinal);
            int position = 0;
            string[] pages = body.Split(LuceneIndex.PageBreak);
            for (int page = 0; page < pages.Length; page++)
            {
                List<string> words = LuceneIndex.Words(LuceneIndex.Plain, pages[page]);
                List<string> stemmed = stems ? LuceneIndex.Words(LuceneIndex.Stemmed, pages[page]) : null;
                for (int i = 0; i < words.Count; i++, position++)
                {
                    int at = position;
                    bool isHit = matchers.Any(m =>
                        m.Position == 1 ? at == 0
                        : m.Position == 2 ? at == item.WordCount - 1
                        : m.Word(m.Stemmed ? stemmed[i] : words[i]));
                    if (!isHit)
                        continue;
                    item.Hits.Add(position);
                    item.HitPages.Add(new KeyValuePair<int, int>(page, i));
                    List<int> positions;
                    if (!byWord.TryGetValue(words[i], out positions))
                        byWord[words[i]] = positions = new List<int>();
                    positions.Add(position);
                }
            }
            item.HitCount = item.Hits.Count;
            item.HitDetails = byWord.Select(w => "word=\"" + SecurityElement.Escape(w.Key) + "\" hits=\"" + string.Join(" ", w.Value) + "\"").ToArray();
        }

        /// <summary>
        /// Does nothing in this stub, unlike dtSearch's SearchJob, which frees its engine resources
        /// on Dispose.
        /// </summary>
        public void Dispose()
        {
        }

        private sealed class Found
        {
            internal string IndexPath;
            internal IndexReader Reader;
            internal int Doc;
            internal float Score;
            internal long Modified;
            internal List<HitMatcher> Matchers;
        }

        private sealed class StopSearch : Exception
        {
            internal StopSearch(ErrorCodes code, string message)
                : base(message)
            {
                Code = code;
            }

            internal readonly ErrorCodes Code;
        }

        /// <summary>Gathers every match, applying the filter and the job's limits.</summary>
        private sealed class Collector : ICollector
        {
            private readonly SearchJob job;
            private readonly string indexPath;
            private readonly IndexReader reader;
            private readonly ParsedRequest parsed;
            private readonly List<Found> found;
            private readonly Stopwatch clock;
            private Scorer scorer;
            private int docBase;

            internal Collector(SearchJob job, string indexPath, IndexReader reader, ParsedRequest parsed, List<Found> found, Stopwatch clock)
            {
                this.job = job;
                this.indexPath = indexPath;
                this.reader = reader;
                this.parsed = parsed;
                this.found = found;
                this.clock = clock;
            }

            public bool AcceptsDocsOutOfOrder
            {
                get { return true; }
            }

            public void SetScorer(Scorer scorer)
            {
                this.scorer = scorer;
            }

            public void SetNextReader(AtomicReaderContext context)
            {
                docBase = context.DocBase;
            }

            public void Collect(int doc)
            {
                if (job.TimeoutSeconds > 0 && clock.Elapsed.TotalSeconds > job.TimeoutSeconds)
                    throw new StopSearch(ErrorCodes.Timeout, "The search took longer than its time limit.");
                if (job.StatusHandler != null && job.StatusHandler.CheckForAbort() != AbortValue.Continue)
                    throw new StopSearch(0, "The search was cancelled.");
                int global = docBase + doc;
                bool selectRecent = (job.SearchFlags & SearchFlags.dtsSearchSelectMostRecent) != 0;
                Document stored = job.filter != null || job.ResultsAsFilter != null || selectRecent
                    ? reader.Document(global, selectRecent ? NameAndDate : NameOnly)
                    : null;
                string name = stored == null ? null : LuceneIndex.GetString(stored, LuceneIndex.NameField);
                if (job.filter != null && !job.filter.Contains(indexPath, name))
                    return;
                if (job.ResultsAsFilter != null)
                    job.ResultsAsFilter.Add(indexPath, name);
                found.Add(new Found
                {
                    IndexPath = indexPath,
                    Reader = reader,
                    Doc = global,
                    Score = scorer.GetScore(),
                    Modified = selectRecent ? LuceneIndex.GetLong(stored, LuceneIndex.ModifiedField) : 0,
                    Matchers = parsed.Matchers
                });
                if (job.AutoStopLimit > 0 && found.Count >= job.AutoStopLimit)
                    throw new StopSearch(ErrorCodes.SearchLimitReached, "The search stopped at its limit of " + job.AutoStopLimit + " documents.");
            }
        }
    }
}
