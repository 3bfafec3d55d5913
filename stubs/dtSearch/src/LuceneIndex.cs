// Stand-in internals for dtSearch: how a dtSearch index maps onto a Lucene.Net index (field names, analysis,
// adding documents, word positions of hits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.En;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace dtSearch.Engine
{
    /// <summary>
    /// Keeps each dtSearch index as a Lucene.Net index in this stub, unlike dtSearch, which uses
    /// its own index format, so indexes written here and by dtSearch cannot be read by each other.
    /// </summary>
    internal static class LuceneIndex
    {
        internal const LuceneVersion Version = LuceneVersion.LUCENE_48;

        /// <summary>Document text and field values, lower-cased and accent-folded words.</summary>
        internal const string TextField = "_text";
        /// <summary>The same words, stemmed, for stemming searches.</summary>
        internal const string StemField = "_stem";
        internal const string BodyField = "_body";
        internal const string NameField = "_name";
        internal const string DisplayField = "_display";
        internal const string SizeField = "_size";
        internal const string WordsField = "_words";
        internal const string ModifiedField = "_modified";
        internal const string IsFileField = "_isfile";
        internal const string AllField = "_all";
        /// <summary>Prefix of a searchable user field ("name contains (...)").</summary>
        internal const string FieldPrefix = "f:";
        /// <summary>Prefix of a user field's whole value, for numeric and date ranges.</summary>
        internal const string RawFieldPrefix = "r:";
        /// <summary>Prefix of a stored user field (SearchResultsItem.UserFields).</summary>
        internal const string StoredFieldPrefix = "u:";
        /// <summary>Separates pages in extracted text, so hits can be placed on their page.</summary>
        internal const char PageBreak = '\f';

        internal static readonly Analyzer Plain = new WordAnalyzer(false);
        internal static readonly Analyzer Stemmed = new WordAnalyzer(true);
        internal static readonly Analyzer ForIndex = new PerFieldAnalyzerWrapper(Plain,
            new Dictionary<string, Analyzer> { { StemField, Stemmed } });

        internal static bool Exists(string indexPath)
        {
            if (string.IsNullOrEmpty(indexPath) || !System.IO.Directory.Exists(indexPath))
                return false;
            using (Lucene.Net.Store.Directory directory = FSDirectory.Open(indexPath))
                return DirectoryReader.IndexExists(directory);
        }

        internal static DirectoryReader Open(string indexPath)
        {
            return Exists(indexPath) ? DirectoryReader.Open(FSDirectory.Open(indexPath)) : null;
        }

        /// <summary>Parses dtSearch's tab-delimited "name\tvalue\t..." field text; a leading '*' is dropped from names.</summary>
        internal static List<KeyValuePair<string, string>> ParseFields(string fields)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            if (string.IsNullOrEmpty(fields))
                return result;
            string[] parts = fields.Split('\t');
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                string name = parts[i].Trim().TrimStart('*');
                if (name.Length > 0)
                    result.Add(new KeyValuePair<string, string>(name, parts[i + 1]));
            }
            return result;
        }

        /// <summary>
        /// Adds (or replaces, by name) one document. Field values are searchable on their own and as part of the
        /// document text, after the body.
        /// </summary>
        internal static long AddDocument(IndexWriter writer, string name, string displayName, string text, string fields,
            DateTime? modified, long size, bool isFile, Predicate<string> storeField)
        {
            List<KeyValuePair<string, string>> fieldValues = ParseFields(fields);
            System.Text.StringBuilder body = new System.Text.StringBuilder(text ?? string.Empty);
            Document document = new Document();
            document.Add(new StringField(NameField, name ?? string.Empty, Field.Store.YES));
            document.Add(new StoredField(DisplayField, string.IsNullOrEmpty(displayName) ? Path.GetFileName(name ?? string.Empty) : displayName));
            document.Add(new StoredField(SizeField, size));
            document.Add(new StoredField(ModifiedField, (modified ?? DateTime.UtcNow).ToUniversalTime().Ticks));
            document.Add(new StringField(IsFileField, isFile ? "1" : "0", Field.Store.YES));
            document.Add(new StringField(AllField, "1", Field.Store.NO));
            foreach (KeyValuePair<string, string> field in fieldValues)
            {
                string value = field.Value ?? string.Empty;
                body.Append('\n').Append(value);
                foreach (string fieldName in FieldNames(field.Key))
                {
                    document.Add(new TextField(FieldPrefix + fieldName, value, Field.Store.NO));
                    document.Add(new StringField(RawFieldPrefix + fieldName, value.Trim().ToLowerInvariant(), Field.Store.NO));
                }
                if (storeField(field.Key))
                    document.Add(new StoredField(StoredFieldPrefix + field.Key, value));
            }
            string all = body.ToString();
            document.Add(new TextField(TextField, all, Field.Store.NO));
            document.Add(new TextField(StemField, all, Field.Store.NO));
            document.Add(new StoredField(BodyField, all));
            document.Add(new StoredField(WordsField, Words(Plain, all).Count));
            writer.UpdateDocument(new Term(NameField, name ?? string.Empty), document);
            return all.Length;
        }

        /// <summary>A line-item field "name/Line0001" is searchable under its own name and its parent's.</summary>
        private static IEnumerable<string> FieldNames(string name)
        {
            string lower = name.ToLowerInvariant();
            yield return lower;
            int slash = lower.IndexOf('/');
            if (slash > 0)
                yield return lower.Substring(0, slash);
        }

        internal static List<string> Words(Analyzer analyzer, string text)
        {
            List<string> words = new List<string>();
            using (TokenStream stream = analyzer.GetTokenStream(TextField, new StringReader(text ?? string.Empty)))
            {
                ICharTermAttribute term = stream.AddAttribute<ICharTermAttribute>();
                stream.Reset();
                while (stream.IncrementToken())
                    words.Add(term.ToString());
                stream.End();
            }
            return words;
        }

        /// <summary>Where each word of the text starts and ends.</summary>
        internal static List<KeyValuePair<int, int>> WordSpans(string text)
        {
            List<KeyValuePair<int, int>> spans = new List<KeyValuePair<int, int>>();
            using (TokenStream stream = Plain.GetTokenStream(TextField, new StringReader(text ?? string.Empty)))
            {
                IOffsetAttribute offset = stream.AddAttribute<IOffsetAttribute>();
                stream.Reset();
                while (stream.IncrementToken())
                    spans.Add(new KeyValuePair<int, int>(offset.StartOffset, offset.EndOffset));
                stream.End();
            }
            return spans;
        }

        internal static string Stem(string word)
        {
            List<string> words = Words(Stemmed, word);
            return words.Count == 0 ? string.Empty : words[0];
        }

        internal static string GetString(Document document, string field)
        {
            return document.Get(field) ?? string.Empty;
        }

        internal static long GetLong(Document document, string field)
        {
            IIndexableField value = document.GetField(field);
            return value == null || value.GetNumericValue() == null ? 0 : Convert.ToInt64(value.GetNumericValue(), CultureInfo.InvariantCulture);
        }

        /// <summary>Words are runs of letters and digits: punctuation acts as whitespace.</summary>
        private sealed class WordTokenizer : CharTokenizer
        {
            internal WordTokenizer(TextReader reader)
                : base(Version, reader)
            {
            }

            protected override bool IsTokenChar(int c)
            {
                return char.IsLetterOrDigit((char)c) && c <= char.MaxValue;
            }
        }

        private sealed class WordAnalyzer : Analyzer
        {
            private readonly bool stem;

            internal WordAnalyzer(bool stem)
            {
                this.stem = stem;
            }

            protected override TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
            {
                WordTokenizer source = new WordTokenizer(reader);
                TokenStream stream = new LowerCaseFilter(Version, source);
                stream = new ASCIIFoldingFilter(stream);
                if (stem)
                    stream = new PorterStemFilter(stream);
                return new TokenStreamComponents(source, stream);
            }
        }
    }
}
