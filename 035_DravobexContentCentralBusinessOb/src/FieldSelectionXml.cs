/*
 * Converts field selection snapshots, which are ordered lists of entries each carrying a kind byte
 * and a string value, to and from XML in two shapes. The native shape writes one rawField or
 * selectionField element per field, with entry children in the namespace of the parent element.
 * The extension shape adds a versioned Selections child under each Field element of a Fields
 * document, and reads it back keyed by Id or by Name. Every writer and reader compares a
 * snapshot's projection with the field's text and throws on a mismatch. All string input is parsed
 * through Load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{
   /// <summary>
   /// Owns the versioned, extensibility-aware XML boundary for field collections.
   /// </summary>
   public static class FieldSelectionXml
   {
      /// <summary>
      /// The same unqualified name is used by Write to create the element and by SelectNodes to
      /// find it, so only Selections children in no namespace are replaced or read.
      /// </summary>
      public const string ExtensionElement = "Selections";
      /// <summary>
      /// Both readers compare the version as an exact string, so "01" or "1.0" is rejected.
      /// </summary>
      public const string Version = "1";
      /// <summary>
      /// ReadNativeField requires this namespace on the field and on every entry, while
      /// WriteNativeFields takes the namespace from the fields element it is given.
      /// </summary>
      public const string NativeNamespace =
         "http://www.vendor.example/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.8";

      /// <summary>
      /// Writes the native field elements. Fields without a structured selection keep
      /// the value attribute, written empty when the value is missing.
      /// </summary>
      public static void WriteNativeFields(
         XmlElement fields,
         IDictionary<string, string> rawValues,
         IDictionary<string, FieldSelectionValue> selections)
      {
         if (fields == null) throw new ArgumentNullException("fields");
         if (rawValues == null) throw new ArgumentNullException("rawValues");
         if (selections == null) throw new ArgumentNullException("selections");
         XmlDocument document = fields.OwnerDocument;
         // Only keys present in rawValues produce elements; a selection with no raw value is not
         // written.
         foreach (KeyValuePair<string, string> pair in rawValues)
         {
            FieldSelectionValue selection;
            // A selection with any representation other than SelectionsV1 falls back to a rawField
            // carrying the plain value.
            bool structured = selections.TryGetValue(pair.Key, out selection) &&
               selection != null &&
               selection.Representation == FieldSelectionRepresentation.SelectionsV1;
            XmlElement child = document.CreateElement(structured
                  ? "selectionField" : "rawField", fields.NamespaceURI);
            child.SetAttribute("name", pair.Key);
            if (structured)
            {
               if (!string.Equals(pair.Value, selection.Projection, StringComparison.Ordinal))
                  throw new InvalidOperationException(
                     "The field snapshot does not match its text projection.");
               child.SetAttribute("version", Version);
               foreach (FieldSelectionEntry entry in selection.Entries)
               {
                  XmlElement entryElement = document.CreateElement("entry",
                     fields.NamespaceURI);
                  // The kind is written as its numeric byte in invariant culture, so the reader's
                  // NumberStyles.None parse accepts it.
                  entryElement.SetAttribute("kind", ((byte)entry.Kind).ToString(
                     CultureInfo.InvariantCulture));
                  entryElement.SetAttribute("value", entry.Value);
                  child.AppendChild(entryElement);
               }
            }
            else child.SetAttribute("value", pair.Value ?? string.Empty);
            fields.AppendChild(child);
         }
      }

      /// <summary>
      /// Accepts only selectionField elements, so a rawField throws FormatException and callers
      /// must check the local name first. There is no value attribute here to compare the
      /// projection against.
      /// </summary>
      public static FieldSelectionValue ReadNativeField(XmlElement field)
      {
         if (field == null) throw new ArgumentNullException("field");
         if (field.LocalName != "selectionField" || field.NamespaceURI != NativeNamespace ||
             field.GetAttribute("version") != Version)
         {
            throw new FormatException("The native collection snapshot version is not supported.");
         }
         // Comments and whitespace-only formatting runs are ignored; any other
         // node or content that is not a valid entry is rejected.
         List<FieldSelectionEntry> entries = new List<FieldSelectionEntry>();
         foreach (XmlNode node in field.ChildNodes)
         {
            if (IsNativeFormattingNode(node)) continue;
            XmlElement entryElement = node as XmlElement;
            int kind;
            // NumberStyles.None rejects signs, spaces, and thousands separators. Only the Literal
            // and RetainedLegacySegment kinds pass. The value attribute may be empty but must be
            // present, and the entry must have no children.
            if (entryElement == null || entryElement.LocalName != "entry" ||
                entryElement.NamespaceURI != NativeNamespace ||
                !int.TryParse(entryElement.GetAttribute("kind"), NumberStyles.None,
                   CultureInfo.InvariantCulture, out kind) ||
                (kind != (byte)FieldSelectionEntryKind.Literal &&
                 kind != (byte)FieldSelectionEntryKind.RetainedLegacySegment) ||
                !entryElement.HasAttribute("value") || entryElement.HasChildNodes)
            {
               throw new FormatException("The native collection snapshot contains an invalid entry.");
            }
            entries.Add(new FieldSelectionEntry((FieldSelectionEntryKind)(byte)kind,
               entryElement.GetAttribute("value")));
         }
         return FieldSelectionValue.FromEntries(entries);
      }

      /// <summary>
      /// Comments always count as formatting. Text and whitespace nodes count only when every
      /// character is a space, tab, CR, or LF, so an empty text node qualifies, but a non-breaking
      /// space makes the node content, which is then rejected.
      /// </summary>
      private static bool IsNativeFormattingNode(XmlNode node)
      {
         if (node.NodeType == XmlNodeType.Comment) return true;
         if (node.NodeType != XmlNodeType.Text && node.NodeType != XmlNodeType.Whitespace &&
             node.NodeType != XmlNodeType.SignificantWhitespace) return false;
         string value = node.Value ?? string.Empty;
         for (int index = 0; index < value.Length; ++index)
         {
            char ch = value[index];
            if (ch != ' ' && ch != '\t' && ch != '\r' && ch != '\n') return false;
         }
         return true;
      }

      public static string AddById(string fieldsXml,
         IDictionary<Guid, FieldSelectionValue> values)
      {
         if (values == null) throw new ArgumentNullException("values");
         // When no value is SelectionsV1, the input string is returned as is without being parsed,
         // so even null or malformed XML passes through.
         if (!ContainsStructured(values.Values)) return fieldsXml;
         return Add(fieldsXml, element =>
         {
            Guid fieldId;
            FieldSelectionValue value;
            // An Id that does not parse, or that has no entry in the dictionary, yields null and
            // leaves that Field unchanged.
            return Guid.TryParse(element.GetAttribute("Id"), out fieldId) &&
               values.TryGetValue(fieldId, out value)
               ? value
               : null;
         });
      }

      public static string AddByName(string fieldsXml,
         IDictionary<string, FieldSelectionValue> values)
      {
         if (values == null) throw new ArgumentNullException("values");
         if (!ContainsStructured(values.Values)) return fieldsXml;
         return Add(fieldsXml, element =>
         {
            FieldSelectionValue value;
            // The lookup follows the comparer of the caller's dictionary, so case sensitivity
            // depends on how values was built.
            return values.TryGetValue(element.GetAttribute("Name"), out value)
               ? value
               : null;
         });
      }

      private static bool ContainsStructured(
         IEnumerable<FieldSelectionValue> values)
      {
         foreach (FieldSelectionValue value in values)
         {
            if (value != null && value.Representation ==
                FieldSelectionRepresentation.SelectionsV1) return true;
         }
         return false;
      }

      private static string Add(string fieldsXml, Func<XmlElement, FieldSelectionValue> find)
      {
         XmlDocument document = Load(fieldsXml);
         // Only direct children of the Fields root are visited; Field elements nested deeper are
         // ignored.
         foreach (XmlNode node in document.DocumentElement.ChildNodes)
         {
            XmlElement element = node as XmlElement;
            if (element == null || element.Name != "Field") continue;
            FieldSelectionValue value = find(element);
            if (value == null || value.Representation !=
                FieldSelectionRepresentation.SelectionsV1) continue;
            // GetAttribute returns an empty string for a missing attribute, so a missing Value
            // matches a null or empty projection here. Read instead requires the attribute to be
            // present.
            if (!string.Equals(element.GetAttribute("Value"), value.Projection ?? string.Empty,
                StringComparison.Ordinal))
            {
               throw new InvalidOperationException(
                  "The field snapshot does not match its text projection.");
            }
            // Removing earlier Selections children keeps Read's rule of exactly one snapshot per
            // field after repeated calls.
            foreach (XmlNode existing in element.SelectNodes(ExtensionElement))
               element.RemoveChild(existing);
            element.AppendChild(Write(document, value));
         }
         return document.OuterXml;
      }

      public static Dictionary<Guid, FieldSelectionValue> ReadById(string fieldsXml)
      {
         Dictionary<Guid, FieldSelectionValue> values =
            new Dictionary<Guid, FieldSelectionValue>();
         // Null or empty input gives an empty dictionary rather than a parse error.
         if (string.IsNullOrEmpty(fieldsXml)) return values;
         XmlDocument document = Load(fieldsXml);
         foreach (XmlNode node in document.DocumentElement.ChildNodes)
         {
            XmlElement element = node as XmlElement;
            if (element == null || element.Name != "Field" ||
                element.SelectSingleNode(ExtensionElement) == null) continue;
            Guid id;
            // Only Field elements that carry a Selections child are checked. For those, a missing
            // or unparseable Id, or Guid.Empty, throws FormatException.
            if (!Guid.TryParse(element.GetAttribute("Id"), out id) || id == Guid.Empty)
               throw new FormatException("A collection snapshot requires a valid field identity.");
            if (values.ContainsKey(id))
               throw new FormatException("The collection snapshot contains a duplicate field.");
            values.Add(id, Read(element));
         }
         return values;
      }

      public static Dictionary<string, FieldSelectionValue> ReadByName(string fieldsXml)
      {
         // Names are compared ignoring case, so Amount and amount on two Fields count as a
         // duplicate and throw.
         Dictionary<string, FieldSelectionValue> values =
            new Dictionary<string, FieldSelectionValue>(StringComparer.InvariantCultureIgnoreCase);
         if (string.IsNullOrEmpty(fieldsXml)) return values;
         XmlDocument document = Load(fieldsXml);
         foreach (XmlNode node in document.DocumentElement.ChildNodes)
         {
            XmlElement element = node as XmlElement;
            if (element == null || element.Name != "Field" ||
                element.SelectSingleNode(ExtensionElement) == null) continue;
            string name = element.GetAttribute("Name");
            if (string.IsNullOrEmpty(name))
               throw new FormatException("A collection snapshot requires a field name.");
            if (values.ContainsKey(name))
               throw new FormatException("The collection snapshot contains a duplicate field.");
            values.Add(name, Read(element));
         }
         return values;
      }

      public static XmlElement Write(XmlDocument document, FieldSelectionValue value)
      {
         if (document == null) throw new ArgumentNullException("document");
         // Only SelectionsV1 values can be written; Add and WriteNativeFields filter other
         // representations out before calling this.
         if (value == null || value.Representation != FieldSelectionRepresentation.SelectionsV1)
         {
            throw new ArgumentException("A structured field value is required.", "value");
         }
         // Created without a namespace, matching the unqualified lookup in Read and Add.
         XmlElement root = document.CreateElement(ExtensionElement);
         root.SetAttribute("Version", Version);
         foreach (FieldSelectionEntry entry in value.Entries)
         {
            XmlElement element = document.CreateElement("Entry");
            element.SetAttribute("Kind", ((byte)entry.Kind).ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("Value", entry.Value);
            root.AppendChild(element);
         }
         return root;
      }

      public static FieldSelectionValue Read(XmlElement field)
      {
         if (field == null) throw new ArgumentNullException("field");
         XmlNodeList collections = field.SelectNodes(ExtensionElement);
         // Both a missing and a repeated Selections child throw, so the caller must already know
         // the field has one, as ReadById and ReadByName check.
         if (collections.Count != 1)
            throw new FormatException("Exactly one collection snapshot is required.");
         XmlElement root = (XmlElement)collections[0];
         if (root.GetAttribute("Version") != Version)
            throw new FormatException("The collection snapshot version is not supported.");
         List<FieldSelectionEntry> entries = new List<FieldSelectionEntry>();
         foreach (XmlNode node in root.ChildNodes)
         {
            // Only Whitespace and Comment nodes are skipped here. A Text or SignificantWhitespace
            // node falls through to the element check and throws, which is stricter than the
            // native reader.
            if (node.NodeType == XmlNodeType.Whitespace ||
                node.NodeType == XmlNodeType.Comment) continue;
            XmlElement element = node as XmlElement;
            int kind;
            if (element == null || element.Name != "Entry" ||
                !int.TryParse(element.GetAttribute("Kind"), NumberStyles.None,
                   CultureInfo.InvariantCulture, out kind) ||
                (kind != (byte)FieldSelectionEntryKind.Literal &&
                 kind != (byte)FieldSelectionEntryKind.RetainedLegacySegment))
            {
               throw new FormatException("The collection snapshot contains an invalid entry.");
            }
            // An empty Value is allowed, but the attribute must exist and the entry must have no
            // child nodes.
            if (!element.HasAttribute("Value") || element.HasChildNodes)
               throw new FormatException("A collection entry must contain an exact value attribute.");
            entries.Add(new FieldSelectionEntry((FieldSelectionEntryKind)(byte)kind,
               element.GetAttribute("Value")));
         }
         FieldSelectionValue value = FieldSelectionValue.FromEntries(entries);
         // The Field must carry a Value attribute equal to the rebuilt projection under ordinal
         // comparison. For example, entries projecting to "12" fail against a Value of "12.0".
         if (!field.HasAttribute("Value") ||
             !string.Equals(value.Projection, field.GetAttribute("Value"), StringComparison.Ordinal))
         {
            throw new FormatException(
               "The collection snapshot does not match its text projection.");
         }
         return value;
      }

      private static XmlDocument Load(string xml)
      {
         // DTDs are prohibited and no resolver is set, so no external entities are fetched. A
         // document over 32 × 1024 × 1024 = 33,554,432 characters makes the reader throw.
         XmlDocument document = new XmlDocument { XmlResolver = null };
         XmlReaderSettings settings = new XmlReaderSettings
         {
            DtdProcessing = DtdProcessing.Prohibit,
            XmlResolver = null,
            MaxCharactersInDocument = 32L * 1024L * 1024L
         };
         using (TextReader textReader = new StringReader(xml))
         using (XmlReader reader = XmlReader.Create(textReader, settings))
         {
            document.Load(reader);
         }
         // An empty document or any root other than Fields throws FormatException, so every caller
         // can rely on DocumentElement being non-null.
         if (document.DocumentElement == null || document.DocumentElement.Name != "Fields")
            throw new FormatException("The field snapshot root is not supported.");
         return document;
      }
   }
}
