using System;
using System.Collections.Generic;
using System.IO;
using UglyToad.PdfPig;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Reads the standard PDF document information (Title, Author, Subject, Keywords, Creator,
    /// Producer, CreationDate, ModDate) so capture can fill search fields of the same names.
    /// </summary>
    public static class PdfMetadataExtractor
    {
        public static bool IsPdfFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            return string.Equals(Path.GetExtension(fileName), ".pdf", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Empty entries are left out. The caller's stream position is restored afterwards, so the
        /// file can still be copied from the same stream.
        /// </summary>
        public static Dictionary<string, string> ExtractMetadata(Stream pdfStream, string fileName)
        {
            var metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            long originalPosition = pdfStream.CanSeek ? pdfStream.Position : 0;
            try
            {
                var copy = new MemoryStream();
                if (pdfStream.CanSeek)
                {
                    pdfStream.Position = 0;
                }
                pdfStream.CopyTo(copy);
                using (PdfDocument document = PdfDocument.Open(copy.ToArray()))
                {
                    var information = document.Information;
                    Add(metadata, "Title", information.Title);
                    Add(metadata, "Author", information.Author);
                    Add(metadata, "Subject", information.Subject);
                    Add(metadata, "Keywords", information.Keywords);
                    Add(metadata, "Creator", information.Creator);
                    Add(metadata, "Producer", information.Producer);
                    Add(metadata, "CreationDate", information.CreationDate);
                    Add(metadata, "ModDate", information.ModifiedDate);
                }
            }
            finally
            {
                if (pdfStream.CanSeek)
                {
                    pdfStream.Position = originalPosition;
                }
            }
            return metadata;
        }

        /// <summary>
        /// Same matching as the DWG attributes: non line item search fields by name, never
        /// overwriting a value.
        /// </summary>
        public static void PopulateMatchingFields(Guid docTypeId,
            Dictionary<Guid, string> fieldsAndValues,
            Dictionary<string, string> metadata, string fileName)
        {
            DwgAttributeExtractor.PopulateMatchingFields(docTypeId, fieldsAndValues, metadata, fileName);
        }

        private static void Add(Dictionary<string, string> metadata, string key, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                metadata[key] = value.Trim();
            }
        }
    }
}
