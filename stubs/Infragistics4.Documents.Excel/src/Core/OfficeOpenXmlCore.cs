// Stand-in for the internal Office Open XML plumbing of the Infragistics Documents engine, written from what SpreadsheetML2009Main (038) calls: namespace definitions, part managers over XmlReader/XmlWriter, qualified names, ST_OnOff.
using System;
using System.Collections.Generic;
using System.Xml;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.OfficeOpenXml.Core
{
	internal enum ST_ConformanceClass
	{
		transitional,
		strict
	}

	/// <summary>The xsd on/off type: "1", "true", "on" or "0", "false", "off".</summary>
	internal struct ST_OnOff
	{
		private readonly bool value;

		private ST_OnOff(bool value)
		{
			this.value = value;
		}

		public static ST_OnOff Parse(string text)
		{
			switch ((text ?? String.Empty).Trim())
			{
				case "1":
				case "true":
				case "on":
					return new ST_OnOff(true);
				case "0":
				case "false":
				case "off":
					return new ST_OnOff(false);
				default:
					throw new FormatException("Not an ST_OnOff value: " + text);
			}
		}

		public static string ToString(ST_OnOff value)
		{
			return value.value ? "1" : "0";
		}

		public static explicit operator bool(ST_OnOff value)
		{
			return value.value;
		}

		public static explicit operator ST_OnOff(bool value)
		{
			return new ST_OnOff(value);
		}
	}

	/// <summary>An element or attribute name: its namespace uri (empty for none) and local name.</summary>
	internal sealed class QualifiedNameInfo
	{
		internal const string TransitionalRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		internal const string StrictRelationships = "http://purl.oclc.org/ooxml/officeDocument/relationships";

		public QualifiedNameInfo(string namespaceUri, string localName)
		{
			NamespaceUri = namespaceUri ?? String.Empty;
			LocalName = localName;
		}

		public string NamespaceUri { get; private set; }

		public string LocalName { get; private set; }

		/// <summary>
		/// The name as "namespace/local", with a transitional namespace replaced by its strict form, or the bare local
		/// name when there is no namespace.
		/// </summary>
		public string GetStrictQualifiedName(Core.PartManagers.XmlPartManagerBase.DocumentInfo document)
		{
			if (NamespaceUri.Length == 0)
			{
				return LocalName;
			}
			string ns = NamespaceUri;
			if (document.Conformance == ST_ConformanceClass.transitional && ns == TransitionalRelationships)
			{
				ns = StrictRelationships;
			}
			return ns + "/" + LocalName;
		}
	}

	internal sealed class AttributeValue
	{
		public AttributeValue(QualifiedNameInfo attributeName, string value)
		{
			AttributeName = attributeName;
			Value = value;
		}

		public QualifiedNameInfo AttributeName { get; private set; }

		public string Value { get; private set; }
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	internal abstract class XmlNamespaceDefinitionBase
	{
		public abstract string GetNamespaceUri(ST_ConformanceClass conformance);

		public abstract string NamespacePrefix { get; }
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core.PartManagers
{
	/// <summary>Reads or writes one xml part of a document.</summary>
	internal abstract class XmlPartManagerBase
	{
		protected XmlPartManagerBase(XmlReader reader, XmlWriter writer, ST_ConformanceClass conformance)
		{
			DocumentManager = new DocumentInfo { Conformance = conformance };
			XmlReadManager = new ReadManager(reader);
			XmlWriteManager = new WriteManager(writer, DocumentManager);
		}

		public DocumentInfo DocumentManager { get; private set; }

		public ReadManager XmlReadManager { get; private set; }

		public WriteManager XmlWriteManager { get; private set; }

		internal sealed class DocumentInfo
		{
			public ST_ConformanceClass Conformance { get; set; }
		}

		internal sealed class ReadManager
		{
			private readonly XmlReader reader;

			public ReadManager(XmlReader reader)
			{
				this.reader = reader;
			}

			/// <summary>The attributes of the element the reader stands on, namespace declarations left out.</summary>
			public IEnumerable<AttributeValue> CurrentElementAttributes
			{
				get
				{
					List<AttributeValue> attributes = new List<AttributeValue>();
					if (reader != null && reader.MoveToFirstAttribute())
					{
						do
						{
							if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
							{
								attributes.Add(new AttributeValue(new QualifiedNameInfo(reader.NamespaceURI, reader.LocalName), reader.Value));
							}
						}
						while (reader.MoveToNextAttribute());
						reader.MoveToElement();
					}
					return attributes;
				}
			}
		}

		internal sealed class WriteManager
		{
			private readonly XmlWriter writer;
			private readonly DocumentInfo document;

			public WriteManager(XmlWriter writer, DocumentInfo document)
			{
				this.writer = writer;
				this.document = document;
			}

			/// <summary>Opens an element named "namespace/local" with the given prefix.</summary>
			public void WriteStartElement(string qualifiedName, string prefix)
			{
				int slash = qualifiedName.LastIndexOf('/');
				writer.WriteStartElement(prefix, qualifiedName.Substring(slash + 1), slash < 0 ? String.Empty : qualifiedName.Substring(0, slash));
			}

			/// <summary>Writes an attribute named "local" or "namespace/local"; a null value writes nothing.</summary>
			public void WriteAttribute(string qualifiedName, string value)
			{
				if (value == null)
				{
					return;
				}
				int slash = qualifiedName.LastIndexOf('/');
				if (slash < 0)
				{
					writer.WriteAttributeString(qualifiedName, value);
					return;
				}
				string ns = qualifiedName.Substring(0, slash);
				string prefix = null;
				if (ns == QualifiedNameInfo.StrictRelationships)
				{
					prefix = "r";
					if (document.Conformance == ST_ConformanceClass.transitional)
					{
						ns = QualifiedNameInfo.TransitionalRelationships;
					}
				}
				writer.WriteAttributeString(prefix, qualifiedName.Substring(slash + 1), ns, value);
			}
		}
	}
}
