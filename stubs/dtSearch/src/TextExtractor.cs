// Stand-in internals for dtSearch's document filters: text out of PDF (PdfPig), text/markup files, and other
// files filtered as text with Options.BinaryFilterTextChars.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace dtSearch.Engine
{
    internal static class TextExtractor
    {
        internal const int TypeText = 1;
        internal const int TypeHtml = 2;
        internal const int TypePdf = 3;
        internal const int TypeBinary = 4;

        private static readonly string[] TextExtensions = { ".txt", ".csv", ".xml", ".json", ".log", ".eml", ".md", ".ini", ".tsv" };
        private static readonly Regex Tags = new Regex("<(script|style)[^>]*>.*?</\\1>|<[^>]+>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>The file's text; PDF pages are separated by LuceneIndex.PageBreak.</summary>
        internal static string Extract(string path, out int typeId)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".pdf")
            {
                typeId = TypePdf;
                StringBuilder text = new StringBuilder();
                using (PdfDocument pdf = PdfDocument.Open(path))
                {
                    foreach (Page page in pdf.GetPages())
                    {
                        if (text.Length > 0)
                            text.Append(LuceneIndex.PageBreak);
                        text.Append(string.Join(" ", page.GetWords().Select(word => word.Text)));
                    }
                }
                return text.ToString();
            }
            if (extension == ".htm" || extension == ".html")
            {
                typeId = TypeHtml;
                return WebUtility.HtmlDecode(Tags.Replace(File.ReadAllText(path), " "));
            }
            if (TextExtensions.Contains(extension))
            {
                typeId = TypeText;
                return File.ReadAllText(path);
            }
            // Formats such as Word or Excel documents, which dtSearch's document filters parse,
            // reach this line in this stub and are only scanned for runs of allowed byte
            // characters.
            typeId = TypeBinary;
            return FilterBinary(File.ReadAllBytes(path), Options.Current.BinaryFilterTextChars);
        }

        /// <summary>Keeps runs of at least four allowed characters, one run a word group.</summary>
        private static string FilterBinary(byte[] data, string allowed)
        {
            StringBuilder text = new StringBuilder();
            StringBuilder run = new StringBuilder();
            foreach (byte b in data)
            {
                char c = (char)b;
                if (allowed.IndexOf(c) >= 0)
                {
                    run.Append(c);
                    continue;
                }
                if (run.Length >= 4)
                    text.Append(run).Append(' ');
                run.Clear();
            }
            if (run.Length >= 4)
                text.Append(run);
            return text.ToString();
        }
    }
}
