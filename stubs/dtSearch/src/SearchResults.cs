// Stand-in for dtSearch.Engine.SearchResults: the documents a search found, one selected at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace dtSearch.Engine
{
    public class SearchResults : IDisposable
    {
        internal readonly List<SearchResultsItem> Items = new List<SearchResultsItem>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>The document selected by the last GetNthDoc.</summary>
        public SearchResultsItem CurrentItem { get; private set; }

        public bool GetNthDoc(int index)
        {
            if (index < 0 || index >= Items.Count)
                return false;
            CurrentItem = Items[index];
            return true;
        }

        /// <summary>The current document and its hits as URL query text, read back by UrlDecodeItem.</summary>
        public string UrlEncodeItem()
        {
            SearchResultsItem item = CurrentItem;
            if (item == null)
                return string.Empty;
            StringBuilder text = new StringBuilder();
            Append(text, "index", item.IndexPath);
            Append(text, "name", item.Filename);
            Append(text, "display", item.DisplayName);
            Append(text, "size", item.Size.ToString(CultureInfo.InvariantCulture));
            Append(text, "words", item.WordCount.ToString(CultureInfo.InvariantCulture));
            Append(text, "score", item.Score.ToString(CultureInfo.InvariantCulture));
            Append(text, "hits", string.Join(",", item.Hits));
            Append(text, "pages", string.Join(",", item.HitPages.Select(p => p.Key + ":" + p.Value)));
            Append(text, "details", string.Join("\n", item.HitDetails));
            return text.ToString();
        }

        private static void Append(StringBuilder text, string name, string value)
        {
            if (text.Length > 0)
                text.Append('&');
            text.Append(name).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }

        /// <summary>Replaces the results by the one document encoded by UrlEncodeItem; other parameters are ignored.</summary>
        public void UrlDecodeItem(string encoded)
        {
            Items.Clear();
            CurrentItem = null;
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (encoded ?? string.Empty).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    values[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
            }
            string name;
            if (!values.TryGetValue("name", out name) || name.Length == 0)
                return;
            SearchResultsItem item = new SearchResultsItem
            {
                IndexPath = Value(values, "index"),
                Filename = name,
                Location = Path.GetDirectoryName(name),
                DisplayName = Value(values, "display"),
                Size = Number(values, "size"),
                WordCount = Number(values, "words"),
                Score = Number(values, "score")
            };
            item.Hits.AddRange(Value(values, "hits").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(h => int.Parse(h, CultureInfo.InvariantCulture)));
            foreach (string page in Value(values, "pages").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = page.Split(':');
                item.HitPages.Add(new KeyValuePair<int, int>(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture)));
            }
            item.HitDetails = Value(values, "details").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            item.HitCount = item.Hits.Count;
            Items.Add(item);
        }

        private static string Value(Dictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static int Number(Dictionary<string, string> values, string name)
        {
            int number;
            return int.TryParse(Value(values, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// The current document's hits in Adobe's PDF highlight file format, by page and word in page.
        /// </summary>
        public string MakePdfWebHighlightFile()
        {
            StringBuilder xml = new StringBuilder();
            xml.AppendLine("<XML><Body units=words color=#ffff00 mode=active version=2>");
            xml.AppendLine("<Highlight>");
            if (CurrentItem != null)
            {
                foreach (KeyValuePair<int, int> hit in CurrentItem.HitPages)
                    xml.AppendFormat(CultureInfo.InvariantCulture, "<loc pg={0} pos={1} len=1>", hit.Key, hit.Value).AppendLine();
            }
            xml.AppendLine("</Highlight>");
            xml.Append("</Body></XML>");
            return xml.ToString();
        }

        /// <summary>
        /// Does nothing in this stub, unlike dtSearch's SearchResults, which frees its engine
        /// resources on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
