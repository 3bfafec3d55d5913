using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Reads the document properties of Office Open XML files (.docx, .xlsx, .pptx): Title,
    /// Subject, Author, Keywords, Comments, Category, LastModifiedBy, Created and Modified from
    /// docProps/core.xml, Company and Manager from docProps/app.xml, so capture can fill search
    /// fields of the same names.
    /// </summary>
    public static class OfficeMetadataExtractor
    {
        private static readonly HashSet<string> OfficeExtensions =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".docx", ".xlsx", ".pptx"
        };

        // Part element name to the property name fields are matched against.
        private static readonly Dictionary<string, string> CoreProperties = new Dictionary<string, string>
        {
            { "title", "Title" },
            { "subject", "Subject" },
            { "creator", "Author" },
            { "keywords", "Keywords" },
            { "description", "Comments" },
            { "category", "Category" },
            { "lastModifiedBy", "LastModifiedBy" },
            { "created", "Created" },
            { "modified", "Modified" }
        };

        private static readonly Dictionary<string, string> AppProperties = new Dictionary<string, string>
        {
            { "Company", "Company" },
            { "Manager", "Manager" }
        };

        public static bool IsOfficeFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            return OfficeExtensions.Contains(Path.GetExtension(fileName));
        }

        public static Dictionary<string, string> ExtractMetadata(string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return ExtractMetadata(stream, Path.GetFileName(filePath));
            }
        }

        /// <summary>
        /// Empty entries are left out. The caller's stream position is restored afterwards, so the
        /// file can still be copied from the same stream.
        /// </summary>
        public static Dictionary<string, string> ExtractMetadata(Stream officeStream, string fileName)
        {
            var metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            long originalPosition = officeStream.CanSeek ? officeStream.Position : 0;
            try
            {
                var copy = new MemoryStream();
                if (officeStream.CanSeek)
                {
                    officeStream.Position = 0;
                }
                officeStream.CopyTo(copy);
                copy.Position = 0;
                using (var package = new ZipArchive(copy, ZipArchiveMode.Read))
                {
                    ReadPart(package, "docProps/core.xml", CoreProperties, metadata);
                    ReadPart(package, "docProps/app.xml", AppProperties, metadata);
                }
            }
            finally
            {
                if (officeStream.CanSeek)
                {
                    officeStream.Position = originalPosition;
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

        /// <summary>
        /// Does nothing for other files or missing files, and any read failure is swallowed, so
        /// saving a document never fails because of its properties.
        /// </summary>
        public static void TryPopulateFieldsFromFile(string filePath, Document doc)
        {
            if (!IsOfficeFile(filePath) || !File.Exists(filePath)) return;

            try
            {
                Dictionary<string, string> metadata = ExtractMetadata(filePath);
                if (metadata.Count > 0)
                {
                    Dictionary<Guid, string> fieldsAndValues =
                        doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
                    PopulateMatchingFields(doc.DocTypeId.Value, fieldsAndValues, metadata, filePath);
                    doc.SetFieldsAndValues(fieldsAndValues);
                }
            }
            catch
            {
            }
        }

        private static void ReadPart(ZipArchive package, string partName,
            Dictionary<string, string> properties, Dictionary<string, string> metadata)
        {
            ZipArchiveEntry entry = package.GetEntry(partName);
            if (entry == null)
            {
                return;
            }
            XDocument part;
            using (Stream stream = entry.Open())
            {
                part = XDocument.Load(stream);
            }
            foreach (XElement element in part.Root.Elements())
            {
                string name;
                if (properties.TryGetValue(element.Name.LocalName, out name) &&
                    !string.IsNullOrWhiteSpace(element.Value))
                {
                    metadata[name] = element.Value.Trim();
                }
            }
        }
    }
}
