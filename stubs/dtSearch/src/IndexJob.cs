// Stand-in for dtSearch.Engine.IndexJob: builds and updates an index (a Lucene.Net index in IndexPath) from folders
// of files or from a DataSource.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace dtSearch.Engine
{
    public class IndexJob
    {
        private const string CreatedKey = "created";
        private const string UpdatedKey = "updated";
        private const string CompressedKey = "compressed";

        public string IndexPath { get; set; }
        public bool ActionCreate { get; set; }
        public bool ActionAdd { get; set; }
        public bool ActionCompress { get; set; }
        public bool ActionRemoveDeleted { get; set; }
        /// <summary>Removes the documents named in the file ToRemoveListName, one name a line.</summary>
        public bool ActionRemoveListed { get; set; }
        public string ToRemoveListName { get; set; }
        public bool ActionVerify { get; set; }
        /// <summary>Files, or folders indexed with their subfolders.</summary>
        public StringCollection FoldersToIndex { get; set; }
        /// <summary>File name patterns (* and ?) a file must match; none means every file.</summary>
        public StringCollection IncludeFilters { get; set; }
        public StringCollection ExcludeFilters { get; set; }
        public DataSource DataSourceToIndex { get; set; }
        /// <summary>Fields kept for SearchResultsItem.UserFields; "*" keeps all.</summary>
        public StringCollection StoredFields { get; set; }
        public bool CreateAccentSensitive { get; set; }
        public bool CreateCaseSensitive { get; set; }
        public bool CreateRelativePaths { get; set; }
        /// <summary>Megabytes of text after which the work so far is committed.</summary>
        public int AutoCommitIntervalMB { get; set; }
        public IndexingFlags IndexingFlags { get; set; }

        /// <summary>
        /// Runs the job: create or open the index, add the documents, remove those whose files are gone and those
        /// listed, compress, verify. Returns false when the index could not be opened or did not verify.
        /// </summary>
        public bool Execute()
        {
            using (FSDirectory directory = FSDirectory.Open(IndexPath))
            {
                bool exists = DirectoryReader.IndexExists(directory);
                if (!exists && !ActionCreate && !ActionAdd)
                    return false;
                IndexWriterConfig config = new IndexWriterConfig(LuceneIndex.Version, LuceneIndex.ForIndex)
                {
                    OpenMode = ActionCreate || !exists ? OpenMode.CREATE : OpenMode.APPEND
                };
                IDictionary<string, string> commitData = new Dictionary<string, string>();
                if (exists && config.OpenMode == OpenMode.APPEND)
                {
                    using (DirectoryReader reader = DirectoryReader.Open(directory))
                        commitData = new Dictionary<string, string>(reader.IndexCommit.UserData);
                }
                string now = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
                if (!commitData.ContainsKey(CreatedKey))
                    commitData[CreatedKey] = now;

                using (IndexWriter writer = new IndexWriter(directory, config))
                {
                    long pendingChars = 0;
                    Action<long> added = chars =>
                    {
                        pendingChars += chars;
                        if (AutoCommitIntervalMB > 0 && pendingChars * 2 > AutoCommitIntervalMB * 1024L * 1024L)
                        {
                            writer.Commit();
                            pendingChars = 0;
                        }
                    };
                    if (ActionAdd && DataSourceToIndex != null)
                        IndexDataSource(writer, added);
                    if (ActionAdd && FoldersToIndex != null)
                        IndexFolders(writer, added);
                    if (ActionRemoveDeleted)
                        RemoveDeleted(writer);
                    if (ActionRemoveListed && ToRemoveListName != null)
                    {
                        foreach (string name in File.ReadAllLines(ToRemoveListName).Where(line => line.Length > 0))
                            writer.DeleteDocuments(new Term(LuceneIndex.NameField, name));
                    }
                    if (ActionCompress)
                    {
                        writer.ForceMerge(1);
                        commitData[CompressedKey] = now;
                    }
                    commitData[UpdatedKey] = now;
                    writer.SetCommitData(commitData);
                    writer.Commit();
                }
                if (ActionVerify)
                    return new CheckIndex(directory).DoCheckIndex().Clean;
            }
            return true;
        }

        public static IndexInfo GetIndexInfo(string indexPath)
        {
            IndexInfo info = new IndexInfo();
            using (DirectoryReader reader = LuceneIndex.Open(indexPath))
            {
                if (reader == null)
                    return info;
                info.DocCount = reader.NumDocs;
                info.ObsoleteCount = reader.NumDeletedDocs;
                info.PercentFull = (int)(reader.MaxDoc * 100L / int.MaxValue);
                info.Fragmentation = reader.Leaves.Count;
                Terms terms = MultiFields.GetTerms(reader, LuceneIndex.TextField);
                if (terms != null)
                {
                    TermsEnum words = terms.GetEnumerator();
                    while (words.MoveNext())
                        info.WordCount++;
                }
                IDictionary<string, string> data = reader.IndexCommit.UserData;
                info.CreatedDate = DateOf(data, CreatedKey);
                info.UpdatedDate = DateOf(data, UpdatedKey);
                info.CompressedDate = DateOf(data, CompressedKey);
            }
            foreach (string file in System.IO.Directory.GetFiles(indexPath))
                info.IndexSize += (ulong)new FileInfo(file).Length;
            return info;
        }

        private static DateTime DateOf(IDictionary<string, string> data, string key)
        {
            string ticks;
            return data.TryGetValue(key, out ticks) ? new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture), DateTimeKind.Utc) : DateTime.MinValue;
        }

        private bool StoresField(string name)
        {
            return StoredFields != null && StoredFields.Cast<string>().Any(stored =>
                stored == "*" || string.Equals(stored, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Every document the source gives is read and added; a failure is reported on the source.</summary>
        private void IndexDataSource(IndexWriter writer, Action<long> added)
        {
            DataSource source = DataSourceToIndex;
            source.Rewind();
            while (source.GetNextDoc())
            {
                string text;
                long size;
                try
                {
                    if (source.DocIsFile)
                    {
                        int typeId;
                        text = TextExtractor.Extract(source.DocName, out typeId);
                        source.DocTypeId = typeId;
                        size = new FileInfo(source.DocName).Length;
                    }
                    else
                    {
                        text = source.DocText ?? string.Empty;
                        source.DocTypeId = TextExtractor.TypeText;
                        size = text.Length;
                    }
                }
                catch (Exception ex)
                {
                    source.SetDocResult(ex.Message);
                    continue;
                }
                added(LuceneIndex.AddDocument(writer, source.DocName, source.DocDisplayName, text, source.DocFields,
                    source.DocModifiedDate, size, source.DocIsFile, StoresField));
                source.SetDocResult(null);
            }
        }

        /// <summary>Files new or changed since they were indexed are added; with dtsAlwaysAdd every file is.</summary>
        private void IndexFolders(IndexWriter writer, Action<long> added)
        {
            Dictionary<string, long> indexed = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            if ((IndexingFlags & IndexingFlags.dtsAlwaysAdd) == 0)
            {
                using (DirectoryReader reader = DirectoryReader.Open(writer, false))
                    ForEachDocument(reader, document => indexed[LuceneIndex.GetString(document, LuceneIndex.NameField)] =
                        LuceneIndex.GetLong(document, LuceneIndex.ModifiedField));
            }
            foreach (string entry in FoldersToIndex)
            {
                IEnumerable<string> files = File.Exists(entry)
                    ? new[] { entry }
                    : System.IO.Directory.Exists(entry) ? System.IO.Directory.EnumerateFiles(entry, "*", SearchOption.AllDirectories) : Enumerable.Empty<string>();
                foreach (string file in files.Where(Selected))
                {
                    FileInfo info = new FileInfo(file);
                    long modified;
                    if (indexed.TryGetValue(file, out modified) && modified == info.LastWriteTimeUtc.Ticks)
                        continue;
                    int typeId;
                    string text = TextExtractor.Extract(file, out typeId);
                    added(LuceneIndex.AddDocument(writer, file, info.Name, text, null, info.LastWriteTimeUtc, info.Length, true, StoresField));
                }
            }
        }

        private bool Selected(string file)
        {
            string name = Path.GetFileName(file);
            bool included = IncludeFilters == null || IncludeFilters.Count == 0 || IncludeFilters.Cast<string>().Any(filter => Matches(filter, name));
            return included && (ExcludeFilters == null || !ExcludeFilters.Cast<string>().Any(filter => Matches(filter, name)));
        }

        private static bool Matches(string pattern, string name)
        {
            string regex = "^" + Regex.Escape(pattern.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(name, regex, RegexOptions.IgnoreCase);
        }

        /// <summary>Documents that came from files no longer on disk are removed.</summary>
        private static void RemoveDeleted(IndexWriter writer)
        {
            List<string> gone = new List<string>();
            using (DirectoryReader reader = DirectoryReader.Open(writer, true))
            {
                ForEachDocument(reader, document =>
                {
                    string name = LuceneIndex.GetString(document, LuceneIndex.NameField);
                    if (LuceneIndex.GetString(document, LuceneIndex.IsFileField) == "1" && !File.Exists(name))
                        gone.Add(name);
                });
            }
            foreach (string name in gone)
                writer.DeleteDocuments(new Term(LuceneIndex.NameField, name));
        }

        private static void ForEachDocument(IndexReader reader, Action<Document> action)
        {
            IBits live = MultiFields.GetLiveDocs(reader);
            for (int doc = 0; doc < reader.MaxDoc; doc++)
            {
                if (live == null || live.Get(doc))
                    action(reader.Document(doc));
            }
        }
    }
}
