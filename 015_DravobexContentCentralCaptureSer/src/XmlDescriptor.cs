using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// An XML capture descriptor dropped into an XML job's folder (or mailed to it): the files to
	/// capture and where and how to capture them. The format is the one Document.GetXmlDescriptor
	/// writes, matched by local name in whichever descriptor namespace the file uses:
	/// <code>
	/// &lt;document&gt;
	///   &lt;electronicFile&gt;scan.pdf&lt;/electronicFile&gt;            one or more; relative to the import folder
	///   &lt;destination&gt;
	///     &lt;catalog documentType="Invoice"&gt;Accounting&lt;/catalog&gt;   or &lt;postScan queue="User|Catalog" documentType=".."&gt;catalog&lt;/postScan&gt;
	///     &lt;folderOverride&gt;..&lt;/folderOverride&gt; &lt;filenameOverride&gt;..&lt;/filenameOverride&gt;
	///   &lt;/destination&gt;
	///   &lt;fields&gt;&lt;field name=".."&gt;value&lt;/field&gt; | &lt;rawField name=".." value=".."/&gt; | &lt;selectionField ..&gt;&lt;/fields&gt;
	///   &lt;user&gt;DOMAIN\name&lt;/user&gt; &lt;processing&gt;Direct|Express&lt;/processing&gt; &lt;deleteInputFiles&gt;true&lt;/deleteInputFiles&gt;
	///   &lt;totalPages&gt;3&lt;/totalPages&gt; &lt;captureForm&gt;..&lt;/captureForm&gt;
	///   &lt;append position="beginning|end" documentBaseName=".." documentId=".."/&gt; &lt;replace documentBaseName=".." documentId=".."/&gt;
	/// &lt;/document&gt;
	/// </code>
	/// Without a processing element the files are captured as electronic documents (Express).
	/// </summary>
	public class XmlDescriptor
	{
		public enum DestinationType
		{
			Catalog,
			PostScan
		}

		private readonly Dictionary<string, FieldSelectionValue> _selectionsByName = new Dictionary<string, FieldSelectionValue>(StringComparer.InvariantCultureIgnoreCase);

		public XmlDescriptor(CaptureJob captureJob, string xmlFilePath, string importFolder)
		{
			XmlDocument document = new XmlDocument();
			document.Load(xmlFilePath);
			XmlElement root = document.DocumentElement;

			this.FilePaths = new List<string>();
			foreach (XmlElement file in Children(root, "electronicFile"))
			{
				string path = file.InnerText.Trim();
				try
				{
					this.FilePaths.Add(Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(importFolder, path)));
				}
				catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
				{
					throw new InvalidPathException("The descriptor names a file that is not a valid path: " + path, ex);
				}
			}

			XmlElement destination = Child(root, "destination");
			XmlElement target = Child(destination, "catalog");
			this.Destination = DestinationType.Catalog;
			if (target == null)
			{
				target = Child(destination, "postScan");
				if (target != null)
				{
					this.Destination = DestinationType.PostScan;
					this.PostScanQueue = (QCardQueueType)Enum.Parse(typeof(QCardQueueType), Attribute(target, "queue") ?? QCardQueueType.User.ToString(), true);
				}
			}
			this.FolderOverride = Text(destination, "folderOverride");
			this.FileNameOverride = Text(destination, "filenameOverride");

			// The catalog and document type named by the descriptor are used when both exist;
			// otherwise the job's own document type is.
			string catalogName = target == null ? null : target.InnerText.Trim();
			string docTypeName = target == null ? null : Attribute(target, "documentType");
			Catalog catalog = new Catalog();
			DocType docType = new DocType();
			this.CatalogAndDocTypeProvidedAndExist = !String.IsNullOrEmpty(catalogName) && !String.IsNullOrEmpty(docTypeName)
				&& catalog.LoadCustom(catalogName) && docType.LoadByCatalogAndName(catalog.Id.Value, docTypeName);
			if (this.CatalogAndDocTypeProvidedAndExist)
			{
				this.CatalogName = catalogName;
				this.DocTypeId = docType.Id.Value;
			}
			else
			{
				this.CatalogName = captureJob.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				this.DocTypeId = captureJob.DocTypeId.Value;
			}

			this.Fields = new Dictionary<string, string>();
			foreach (XmlElement field in Children(Child(root, "fields"), null))
			{
				string name = Attribute(field, "name");
				switch (field.LocalName)
				{
					case "field":
						this.Fields[name] = field.InnerText;
						break;
					case "rawField":
						this.Fields[name] = Attribute(field, "value") ?? "";
						break;
					case "selectionField":
						FieldSelectionValue selection = FieldSelectionXml.ReadNativeField(field);
						_selectionsByName[name] = selection;
						this.Fields[name] = selection.Projection;
						break;
				}
			}

			this.DomainUserName = Text(root, "user");
			this.ProcessingType = String.Equals(Text(root, "processing"), CaptureProcessingType.Direct.ToString(), StringComparison.OrdinalIgnoreCase)
				? CaptureProcessingType.Direct : CaptureProcessingType.Express;
			string deleteInputFiles = Text(root, "deleteInputFiles");
			this.DeleteInputFiles = deleteInputFiles == null || Boolean.Parse(deleteInputFiles);
			string totalPages = Text(root, "totalPages");
			this.TotalPages = totalPages == null ? -1 : Int32.Parse(totalPages);
			this.CaptureForm = Text(root, "captureForm");

			XmlElement append = Child(root, "append");
			this.DocumentBaseNameForAppend = Attribute(append, "documentBaseName");
			this.DocumentIdForAppend = Attribute(append, "documentId");
			this.DocumentPositionForAppend = Attribute(append, "position");
			XmlElement replace = Child(root, "replace");
			this.DocumentBaseNameForReplace = Attribute(replace, "documentBaseName");
			this.DocumentIdForReplace = Attribute(replace, "documentId");
		}

		#region Properties

		public List<string> FilePaths { get; private set; }
		public DestinationType Destination { get; private set; }
		public QCardQueueType PostScanQueue { get; private set; }
		public string FolderOverride { get; private set; }
		public string FileNameOverride { get; private set; }
		public bool CatalogAndDocTypeProvidedAndExist { get; private set; }
		public string CatalogName { get; private set; }
		public Guid DocTypeId { get; private set; }
		/// <summary>Field values by field name; a selection field gives its projection.</summary>
		public Dictionary<string, string> Fields { get; private set; }
		public string DomainUserName { get; private set; }
		public CaptureProcessingType ProcessingType { get; private set; }
		public bool DeleteInputFiles { get; private set; }
		/// <summary>-1 when the descriptor gives no page count.</summary>
		public int TotalPages { get; private set; }
		public string CaptureForm { get; private set; }
		public string DocumentBaseNameForAppend { get; private set; }
		public string DocumentIdForAppend { get; private set; }
		public string DocumentPositionForAppend { get; private set; }
		public string DocumentBaseNameForReplace { get; private set; }
		public string DocumentIdForReplace { get; private set; }

		#endregion

		/// <summary>
		/// The structured selections of the descriptor, by field id of its document type. A
		/// selection for a field the document type lacks throws unless skipUnknownFields; with
		/// matchEffectiveValues only selections whose projection equals the effective value are kept.
		/// </summary>
		public Dictionary<Guid, FieldSelectionValue> GetValidatedFieldSelections(IDictionary<Guid, string> effectiveValues, bool matchEffectiveValues, bool skipUnknownFields)
		{
			Dictionary<Guid, FieldSelectionValue> selections = new Dictionary<Guid, FieldSelectionValue>();
			foreach (KeyValuePair<string, FieldSelectionValue> pair in _selectionsByName)
			{
				DocTypeField field = new DocTypeField();
				if (!field.LoadByDocTypeAndName(this.DocTypeId, pair.Key))
				{
					if (skipUnknownFields)
						continue;
					throw new FormatException("The descriptor has a selection for '" + pair.Key + "', which is not a field of its document type.");
				}
				selections[field.Id.Value] = pair.Value;
			}
			return matchEffectiveValues ? FieldSelectionSnapshotTransfer.MatchEffectiveValues(selections, effectiveValues) : selections;
		}

		/// <summary>
		/// Checks that the file is a descriptor: a document element naming at least one file and a
		/// destination.
		/// </summary>
		public static bool IsSchemaValid(string xmlFilePath, out string errorMessage)
		{
			errorMessage = null;
			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(xmlFilePath);
			}
			catch (XmlException ex)
			{
				errorMessage = ex.Message;
				return false;
			}
			XmlElement root = document.DocumentElement;
			if (root.LocalName != "document")
				errorMessage = "The descriptor's root element must be 'document', not '" + root.LocalName + "'.";
			else if (Child(root, "electronicFile") == null)
				errorMessage = "The descriptor names no 'electronicFile'.";
			else if (Child(Child(root, "destination"), "catalog") == null && Child(Child(root, "destination"), "postScan") == null)
				errorMessage = "The descriptor has no 'destination' with a 'catalog' or 'postScan'.";
			return errorMessage == null;
		}

		#region XML helpers

		private static IEnumerable<XmlElement> Children(XmlElement parent, string localName)
		{
			if (parent == null)
				yield break;
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element != null && (localName == null || element.LocalName == localName))
					yield return element;
			}
		}

		private static XmlElement Child(XmlElement parent, string localName)
		{
			foreach (XmlElement element in Children(parent, localName))
				return element;
			return null;
		}

		private static string Text(XmlElement parent, string localName)
		{
			XmlElement element = Child(parent, localName);
			return element == null ? null : element.InnerText.Trim();
		}

		private static string Attribute(XmlElement element, string name)
		{
			return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : null;
		}

		#endregion
	}
}
