// Stand-in for dtSearch.Engine.WordListBuilder: lists the words of an index and how often each occurs.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lucene.Net.Index;
using Lucene.Net.Util;

namespace dtSearch.Engine
{
    public class WordListBuilder : IDisposable
    {
        private DirectoryReader reader;
        private readonly List<KeyValuePair<string, long>> words = new List<KeyValuePair<string, long>>();

        /// <summary>Words found by the last ListMatchingWords.</summary>
        public int Count
        {
            get { return words.Count; }
        }

        /// <summary>The error of the last call; 0 when none.</summary>
        public ErrorCodes LastError { get; private set; }

        public bool OpenIndex(string indexPath)
        {
            CloseIndex();
            reader = LuceneIndex.Open(indexPath);
            LastError = reader == null ? ErrorCodes.AccessIndex : 0;
            return reader != null;
        }

        public void CloseIndex()
        {
            if (reader != null)
                reader.Dispose();
            reader = null;
            words.Clear();
        }

        /// <summary>Lists up to maxWords indexed words matching the pattern (a word, or * and ? wildcards).</summary>
        public int ListMatchingWords(string pattern, int maxWords, SearchFlags flags, int fuzziness)
        {
            words.Clear();
            if (reader == null)
            {
                LastError = ErrorCodes.AccessIndex;
                return 0;
            }
            LastError = 0;
            string lower = (pattern ?? string.Empty).ToLowerInvariant();
            Terms terms = MultiFields.GetTerms(reader, LuceneIndex.TextField);
            if (terms == null)
                return 0;
            TermsEnum termsEnum = terms.GetEnumerator();
            if (lower.IndexOfAny(new[] { '*', '?' }) < 0)
            {
                if (termsEnum.SeekExact(new BytesRef(lower)))
                    words.Add(new KeyValuePair<string, long>(lower, termsEnum.TotalTermFreq));
                return words.Count;
            }
            Regex regex = new Regex("^" + Regex.Escape(lower).Replace("\\*", ".*").Replace("\\?", ".") + "$");
            while (termsEnum.MoveNext() && (maxWords <= 0 || words.Count < maxWords))
            {
                string word = termsEnum.Term.Utf8ToString();
                if (regex.IsMatch(word))
                    words.Add(new KeyValuePair<string, long>(word, termsEnum.TotalTermFreq));
            }
            return words.Count;
        }

        /// <summary>How many times the nth listed word occurs in the index.</summary>
        public int GetNthWordCount(int index)
        {
            return (int)Math.Min(int.MaxValue, words[index].Value);
        }

        public void Dispose()
        {
            CloseIndex();
        }
    }
}
