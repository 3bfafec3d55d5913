// Stand-in internals for dtSearch's search request syntax, turned into Lucene.Net queries: words, "phrases",
// wildcards (* ?), stemming (flag or trailing ~), and / or / not, w/N and pre/N, (groups),
// field contains (...), numeric ranges a~~b and date(a ~~ b), xfirstword / xlastword.
// It also records which words count as hits, for hit counts and positions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Search.Spans;

namespace dtSearch.Engine
{
    /// <summary>Decides whether the word at a position is a hit.</summary>
    internal sealed class HitMatcher
    {
        internal bool Stemmed;
        internal Func<string, bool> Word;
        /// <summary>0: by word; 1: the first word; 2: the last word.</summary>
        internal int Position;
    }

    internal sealed class ParsedRequest
    {
        internal Query Query;
        internal List<HitMatcher> Matchers = new List<HitMatcher>();
    }

    internal sealed class RequestParser
    {
        private static readonly Regex Proximity = new Regex("^(w|pre)/(\\d+)$", RegexOptions.IgnoreCase);
        private readonly IndexReader reader;
        private readonly bool stemming;
        private readonly bool allWords;
        private readonly List<string> tokens = new List<string>();
        private readonly List<HitMatcher> matchers = new List<HitMatcher>();
        private int next;

        static RequestParser()
        {
            BooleanQuery.MaxClauseCount = int.MaxValue;
        }

        private RequestParser(IndexReader reader, SearchFlags flags, string request)
        {
            this.reader = reader;
            stemming = (flags & SearchFlags.dtsSearchStemming) != 0;
            allWords = (flags & SearchFlags.dtsSearchTypeAllWords) != 0;
            Lex(request);
        }

        /// <summary>The request, or null when it holds nothing to search for.</summary>
        internal static ParsedRequest Parse(string request, IndexReader reader, SearchFlags flags)
        {
            RequestParser parser = new RequestParser(reader, flags, request);
            if (parser.tokens.Count == 0)
                return null;
            Node root = parser.ParseOr();
            if (parser.next < parser.tokens.Count)
                throw new FormatException("Unexpected '" + parser.tokens[parser.next] + "' in the search request.");
            ParsedRequest parsed = new ParsedRequest();
            parsed.Query = parser.Build(root, null, false);
            parsed.Matchers = parser.matchers;
            return parsed.Query == null ? null : parsed;
        }

        private void Lex(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '(' || c == ')')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else if (c == '"')
                {
                    int end = text.IndexOf('"', i + 1);
                    if (end < 0)
                        end = text.Length;
                    tokens.Add("\"" + text.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '(' && text[i] != ')' && text[i] != '"')
                        i++;
                    tokens.Add(text.Substring(start, i - start));
                }
            }
        }

        private string Peek()
        {
            return next < tokens.Count ? tokens[next] : null;
        }

        private bool PeekIs(string keyword)
        {
            return string.Equals(Peek(), keyword, StringComparison.OrdinalIgnoreCase);
        }

        private string Take()
        {
            if (next >= tokens.Count)
                throw new FormatException("The search request ends too early.");
            return tokens[next++];
        }

        private void Expect(string token)
        {
            if (Take() != token)
                throw new FormatException("'" + token + "' expected in the search request.");
        }

        private Node ParseOr()
        {
            Node left = ParseAnd();
            while (PeekIs("or"))
            {
                Take();
                left = new Node(NodeKind.Or, left, ParseAnd());
            }
            return left;
        }

        private Node ParseAnd()
        {
            Node left = ParseNear();
            while (true)
            {
                if (PeekIs("and"))
                {
                    Take();
                    left = new Node(NodeKind.And, left, ParseNear());
                }
                else if (Peek() != null && Peek() != ")" && !PeekIs("or") && !Proximity.IsMatch(Peek()))
                {
                    // Words side by side: all of them with dtsSearchTypeAllWords, else a phrase.
                    Node right = ParseNear();
                    if (!allWords && left.Kind == NodeKind.Words && right.Kind == NodeKind.Words && !left.Quoted && !right.Quoted)
                        left = new Node(NodeKind.Words) { Text = left.Text + " " + right.Text };
                    else
                        left = new Node(NodeKind.And, left, right);
                }
                else
                {
                    return left;
                }
            }
        }

        private Node ParseNear()
        {
            Node left = ParseUnary();
            while (Peek() != null && Proximity.IsMatch(Peek()))
            {
                Match match = Proximity.Match(Take());
                left = new Node(NodeKind.Near, left, ParseUnary())
                {
                    Distance = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture),
                    Ordered = match.Groups[1].Value.ToLowerInvariant() == "pre"
                };
            }
            return left;
        }

        private Node ParseUnary()
        {
            if (PeekIs("not"))
            {
                Take();
                return new Node(NodeKind.Not, ParseUnary(), null);
            }
            return ParsePrimary();
        }

        private Node ParsePrimary()
        {
            string token = Take();
            if (token == "(")
            {
                Node group = ParseOr();
                Expect(")");
                return group;
            }
            if (token.StartsWith("\""))
                return new Node(NodeKind.Words) { Text = token.Substring(1), Quoted = true };
            if (PeekIs("contains"))
            {
                Take();
                Node value = ParseUnary();
                return new Node(NodeKind.Field, value, null) { Text = token };
            }
            if (string.Equals(token, "date", StringComparison.OrdinalIgnoreCase) && Peek() == "(")
            {
                Take();
                Node range = RangeNode(Take(), true);
                Expect(")");
                return range;
            }
            return RangeNode(token, false);
        }

        /// <summary>"a~~b", "a ~~ b", or a plain word.</summary>
        private Node RangeNode(string token, bool date)
        {
            int split = token.IndexOf("~~", StringComparison.Ordinal);
            if (split > 0 && split + 2 < token.Length)
                return new Node(NodeKind.Range) { Low = token.Substring(0, split), High = token.Substring(split + 2), Date = date };
            if (token.EndsWith("~~") && token.Length > 2)
                return new Node(NodeKind.Range) { Low = token.Substring(0, token.Length - 2), High = Take(), Date = date };
            if (Peek() == "~~")
            {
                Take();
                return new Node(NodeKind.Range) { Low = token, High = Take(), Date = date };
            }
            return new Node(NodeKind.Words) { Text = token };
        }

        private Query Build(Node node, string field, bool negated)
        {
            switch (node.Kind)
            {
                case NodeKind.Words:
                    return WordsQuery(node.Text, field, negated);
                case NodeKind.Range:
                    return RangeQuery(node, field);
                case NodeKind.Field:
                    return Build(node.Left, node.Text.ToLowerInvariant(), negated);
                case NodeKind.Not:
                    return Exclude(Build(node.Left, field, !negated));
                case NodeKind.Near:
                    SpanQuery left = Span(node.Left, field, negated);
                    SpanQuery right = Span(node.Right, field, negated);
                    if (left != null && right != null && left.Field == right.Field)
                        return new SpanNearQuery(new[] { left, right }, node.Distance, node.Ordered);
                    return Combine(Occur.MUST, Build(node.Left, field, negated), Build(node.Right, field, negated));
                default:
                    return Combine(node.Kind == NodeKind.And ? Occur.MUST : Occur.SHOULD,
                        Build(node.Left, field, negated), Build(node.Right, field, negated));
            }
        }

        private static Query Exclude(Query query)
        {
            if (query == null)
                return null;
            BooleanQuery excluded = new BooleanQuery();
            excluded.Add(new MatchAllDocsQuery(), Occur.MUST);
            excluded.Add(query, Occur.MUST_NOT);
            return excluded;
        }

        private static Query Combine(Occur occur, Query left, Query right)
        {
            if (left == null || right == null)
                return left ?? right;
            BooleanQuery combined = new BooleanQuery();
            combined.Add(left, occur);
            combined.Add(right, occur);
            return combined;
        }

        private string LuceneField(string field, bool stem)
        {
            return field != null ? LuceneIndex.FieldPrefix + field : stem ? LuceneIndex.StemField : LuceneIndex.TextField;
        }

        private Query WordsQuery(string text, string field, bool negated)
        {
            string trimmed = text.Trim();
            if (field == null && (string.Equals(trimmed, "xfirstword", StringComparison.OrdinalIgnoreCase)
                || string.Equals(trimmed, "xlastword", StringComparison.OrdinalIgnoreCase)))
            {
                if (!negated)
                    matchers.Add(new HitMatcher { Position = trimmed.ToLowerInvariant() == "xfirstword" ? 1 : 2 });
                return new TermQuery(new Term(LuceneIndex.AllField, "1"));
            }
            bool stem = field == null && (stemming || trimmed.EndsWith("~"));
            // Drops '%' so a fuzzy term such as "ap%ple" is matched exactly in this stub, whereas
            // dtSearch lets such a term match misspellings after the letters before the '%'.
            trimmed = trimmed.TrimEnd('~').Replace("%", string.Empty);
            string luceneField = LuceneField(field, stem);
            if (trimmed.IndexOfAny(new[] { '*', '?' }) >= 0 && trimmed.All(c => char.IsLetterOrDigit(c) || c == '*' || c == '?'))
            {
                string pattern = trimmed.ToLowerInvariant();
                Regex regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$");
                if (!negated)
                    matchers.Add(new HitMatcher { Word = regex.IsMatch });
                return new WildcardQuery(new Term(LuceneField(field, false), pattern));
            }
            // The tokenizer treats '#' and '&' as whitespace, so a phonic "#word" or a synonym
            // "word&" search finds only the bare word in this stub, where dtSearch widens it to
            // similar-sounding words or synonyms.
            List<string> words = LuceneIndex.Words(stem ? LuceneIndex.Stemmed : LuceneIndex.Plain, trimmed.Replace("*", " ").Replace("?", " "));
            if (words.Count == 0)
                return null;
            if (!negated)
            {
                foreach (string word in words)
                {
                    string expected = word;
                    matchers.Add(new HitMatcher { Stemmed = stem, Word = candidate => candidate == expected });
                }
            }
            if (words.Count == 1)
                return new TermQuery(new Term(luceneField, words[0]));
            PhraseQuery phrase = new PhraseQuery();
            foreach (string word in words)
                phrase.Add(new Term(luceneField, word));
            return phrase;
        }

        private SpanQuery Span(Node node, string field, bool negated)
        {
            if (node.Kind == NodeKind.Or)
            {
                SpanQuery left = Span(node.Left, field, negated);
                SpanQuery right = Span(node.Right, field, negated);
                return left != null && right != null && left.Field == right.Field ? new SpanOrQuery(left, right) : null;
            }
            if (node.Kind != NodeKind.Words)
                return null;
            Query query = WordsQuery(node.Text, field, negated);
            TermQuery term = query as TermQuery;
            if (term != null)
                return new SpanTermQuery(term.Term);
            WildcardQuery wildcard = query as WildcardQuery;
            if (wildcard != null)
                return new SpanMultiTermQueryWrapper<WildcardQuery>(wildcard);
            PhraseQuery phrase = query as PhraseQuery;
            if (phrase != null)
                return new SpanNearQuery(phrase.GetTerms().Select(t => (SpanQuery)new SpanTermQuery(t)).ToArray(), 0, true);
            return null;
        }

        /// <summary>Numeric or date range over a field's whole values, or over the words of the text.</summary>
        private Query RangeQuery(Node node, string field)
        {
            string luceneField = field == null ? LuceneIndex.TextField : LuceneIndex.RawFieldPrefix + field;
            Func<string, bool> inRange;
            decimal lowNumber, highNumber;
            DateTime lowDate, highDate;
            if (node.Date && DateTime.TryParse(node.Low, CultureInfo.InvariantCulture, DateTimeStyles.None, out lowDate)
                && DateTime.TryParse(node.High, CultureInfo.InvariantCulture, DateTimeStyles.None, out highDate))
            {
                inRange = value =>
                {
                    DateTime date;
                    return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                        && date.Date >= lowDate.Date && date.Date <= highDate.Date;
                };
            }
            else if (decimal.TryParse(node.Low, NumberStyles.Any, CultureInfo.InvariantCulture, out lowNumber)
                && decimal.TryParse(node.High, NumberStyles.Any, CultureInfo.InvariantCulture, out highNumber))
            {
                inRange = value =>
                {
                    decimal number;
                    return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out number)
                        && number >= lowNumber && number <= highNumber;
                };
            }
            else
            {
                throw new FormatException("The range " + node.Low + "~~" + node.High + " has no numbers or dates.");
            }
            BooleanQuery any = new BooleanQuery();
            Terms terms = MultiFields.GetTerms(reader, luceneField);
            if (terms != null)
            {
                TermsEnum values = terms.GetEnumerator();
                while (values.MoveNext())
                {
                    string value = values.Term.Utf8ToString();
                    if (inRange(value))
                        any.Add(new TermQuery(new Term(luceneField, value)), Occur.SHOULD);
                }
            }
            return any;
        }

        private enum NodeKind
        {
            Words,
            Range,
            Field,
            Not,
            And,
            Or,
            Near
        }

        private sealed class Node
        {
            internal Node(NodeKind kind, Node left = null, Node right = null)
            {
                Kind = kind;
                Left = left;
                Right = right;
            }

            internal readonly NodeKind Kind;
            internal readonly Node Left;
            internal readonly Node Right;
            internal string Text;
            internal bool Quoted;
            internal string Low;
            internal string High;
            internal bool Date;
            internal int Distance;
            internal bool Ordered;
        }
    }
}
