/*
 * Reads attribute tag/value pairs from block inserts in a DWG drawing through ACadSharp and copies
 * them into a document's matching search fields. TryPopulateFieldsFromFile checks the extension
 * and that the file exists, then ExtractAttributes reads the drawing. PopulateMatchingFields pairs
 * tags with field names, and the filled map is written back with SetFieldsAndValues. Tags and
 * field names match case-insensitively, and only fields that are absent or empty receive a value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ACadSharp.Entities;
using ACadSharp.IO;
using ACadSharp.Objects;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class DwgAttributeExtractor
    {
        /// <summary>
        /// Holds only ".dwg", compared case-insensitively, so "Plan.DWG" counts. A name without an
        /// extension yields an empty extension and false.
        /// </summary>
        private static readonly HashSet<string> DwgExtensions =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".dwg"
        };

        public static bool IsDwgFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            string extension = Path.GetExtension(fileName);
            return DwgExtensions.Contains(extension);
        }

        public static Dictionary<string, string> ExtractAttributes(string filePath)
        {
            // The file stream is disposed once extraction finishes or throws.
            using (var stream = new FileStream(filePath, FileMode.Open,
                FileAccess.Read))
            {
                return ExtractAttributes(stream, Path.GetFileName(filePath));
            }
        }

        public static void TryPopulateFieldsFromFile(string filePath,
            Document doc)
        {
            // Returns silently for other extensions or missing files. Any exception in the try
            // block is swallowed, so an unreadable drawing or a failure before SetFieldsAndValues
            // leaves the document's fields as they were.
            if (!IsDwgFile(filePath) || !File.Exists(filePath)) return;

            try
            {
                Dictionary<string, string> attributes =
                    ExtractAttributes(filePath);

                // Skips loading field definitions and rewriting values when the drawing has no
                // attribute tags.
                if (attributes.Count > 0)
                {
                    Dictionary<Guid, string> fieldsAndValues =
                        doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

                    PopulateMatchingFields(doc.DocTypeId.Value,
                        fieldsAndValues, attributes);

                    doc.SetFieldsAndValues(fieldsAndValues);
                }
            }
            catch
            {
            }
        }

        public static Dictionary<string, string> ExtractAttributes(
            Stream dwgStream)
        {
            return ExtractAttributes(dwgStream, null);
        }

        public static Dictionary<string, string> ExtractAttributes(
            Stream dwgStream, string fileName)
        {
            var attributes = new Dictionary<string, string>(
                StringComparer.OrdinalIgnoreCase);
            // A seekable stream is copied into memory from its start, and any other stream from
            // wherever it currently is. The finally block returns a seekable caller stream to its
            // original position even if reading fails.
            long originalPosition = dwgStream.CanSeek
                ? dwgStream.Position
                : 0;
            try
            {
                var copy = new MemoryStream();
                if (dwgStream.CanSeek)
                {
                    dwgStream.Position = 0;
                }
                dwgStream.CopyTo(copy);
                copy.Position = 0;
                var document = DwgReader.Read(copy, null);

                CollectAttributesFromEntities(
                    document.ModelSpace.Entities, attributes);

                // Model space was already scanned, so a layout whose block is model space is
                // skipped rather than read twice.
                foreach (var layout in document.Layouts)
                {
                    if (layout.AssociatedBlock != null &&
                        layout.AssociatedBlock != document.ModelSpace)
                    {
                        CollectAttributesFromEntities(
                            layout.AssociatedBlock.Entities, attributes);
                    }
                }
            }
            finally
            {
                if (dwgStream.CanSeek)
                {
                    dwgStream.Position = originalPosition;
                }
            }
            return attributes;
        }

        public static void PopulateMatchingFields(Guid docTypeId,
            Dictionary<Guid, string> fieldsAndValues,
            Dictionary<string, string> dwgAttributes)
        {
            PopulateMatchingFields(docTypeId, fieldsAndValues,
                dwgAttributes, null);
        }

        public static void PopulateMatchingFields(Guid docTypeId,
            Dictionary<Guid, string> fieldsAndValues,
            Dictionary<string, string> dwgAttributes, string fileName)
        {
            if (dwgAttributes == null || dwgAttributes.Count == 0)
            {
                return;
            }

            // Only non-line-item search fields of the document type are candidates.
            var docTypeFields = new DocTypeFieldCollection();
            docTypeFields.LoadByDocTypeIdAndFieldType(
                docTypeId,
                DocTypeFieldType.Search,
                DocTypeFieldLineItemType.NonLineItem);

            var fieldByName = new Dictionary<string, DocTypeField>(
                StringComparer.OrdinalIgnoreCase);
            // Fields without an Id or a name are ignored. Among names that differ only in case,
            // the first one loaded wins.
            foreach (var f in docTypeFields)
            {
                if (f.Id.HasValue && !string.IsNullOrEmpty(f.Name) &&
                    !fieldByName.ContainsKey(f.Name))
                {
                    fieldByName[f.Name] = f;
                }
            }

            foreach (var pair in dwgAttributes)
            {
                DocTypeField matchedField;
                if (!fieldByName.TryGetValue(pair.Key, out matchedField))
                {
                    continue;
                }

                // A field that already holds a non-empty value is never overwritten; absent or
                // empty entries are filled.
                if (fieldsAndValues.ContainsKey(matchedField.Id.Value))
                {
                    if (!string.IsNullOrEmpty(
                        fieldsAndValues[matchedField.Id.Value]))
                    {
                        continue;
                    }
                }

                // Empty values and values failing Security.StringIsXssSafe are dropped. Writes go
                // into the caller's dictionary in place and add keys that were absent.
                if (!string.IsNullOrEmpty(pair.Value) &&
                    Security.StringIsXssSafe(pair.Value))
                {
                    fieldsAndValues[matchedField.Id.Value] = pair.Value;
                }
            }
        }

        private static void CollectAttributesFromEntities(
            IEnumerable<Entity> entities,
            Dictionary<string, string> attributes)
        {
            foreach (Entity entity in entities)
            {
                Insert insert = entity as Insert;
                if (insert == null)
                {
                    continue;
                }

                // The first non-empty value for each tag wins, case-insensitively. An empty value
                // records the tag as "" only if the tag is not present yet, and a later non-empty
                // value replaces that placeholder. For example, TITLE "" then "Plan A" then "Plan
                // B" ends as "Plan A".
                foreach (AttributeEntity attribute in insert.Attributes)
                {
                    string tag = attribute.Tag;
                    string value = attribute.Value;
                    // Attributes with a blank tag cannot be matched to a field name, so they are
                    // skipped.
                    if (string.IsNullOrWhiteSpace(tag))
                    {
                        continue;
                    }

                    string existing;
                    if (attributes.TryGetValue(tag, out existing) &&
                        !string.IsNullOrEmpty(existing))
                    {
                        continue;
                    }

                    if (!string.IsNullOrEmpty(value))
                    {
                        attributes[tag] = value;
                    }
                    else if (!attributes.ContainsKey(tag))
                    {
                        attributes[tag] = value ?? string.Empty;
                    }
                }
            }
        }
    }
}
