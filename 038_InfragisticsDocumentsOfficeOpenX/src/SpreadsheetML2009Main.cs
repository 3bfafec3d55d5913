using System;
using System.Diagnostics;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	/// <summary>
	/// Represents readers and writers for elements and attributes in the 'http://schemas.microsoft.com/office/spreadsheetml/2009/9/main' namespace.
	/// </summary>
	internal sealed class SpreadsheetML2009Main : XmlNamespaceDefinitionBase
	{
		#region Member Variables

		// the xml namespace for this namespace
		private const string Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";

		// the prefix for the namespace
		private const string _NamespacePrefix = "x14";

		#endregion Member Variables

		#region Element Name Constants

		/// <summary>
		/// Unqualified name for the oleItem element.
		/// </summary>
		public const string oleItem = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/oleItem";

		/// <summary>
		/// Unqualified name for the slicer element.
		/// </summary>
		public const string slicer = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicer";

		/// <summary>
		/// Unqualified name for the slicerCache element.
		/// </summary>
		public const string slicerCache = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicerCache";

		/// <summary>
		/// Unqualified name for the slicerCaches element.
		/// </summary>
		public const string slicerCaches = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicerCaches";

		/// <summary>
		/// Unqualified name for the slicerList element.
		/// </summary>
		public const string slicerList = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicerList";

		#endregion Element Name Constants

		#region Attribute Name Constants

		/// <summary>
		/// These are unqualified attribute names. They match the strict qualified name of
		/// attributes that carry no namespace.
		/// </summary>
		private const string advise_Attribute = "advise";
		private const string icon_Attribute = "icon";
		private const string name_Attribute = "name";
		private const string preferPic_Attribute = "preferPic";

		#endregion Attribute Name Constants

		#region Uri Constants

		/// <summary>
		/// The Uri of the extension to add to the extension list of the WorkbookPart when serializing a slicerCaches element.
		/// </summary>
		public const string SlicerCacheUri = "{BBE1A952-AA13-448e-AADC-164F8A28A991}";

		/// <summary>
		/// The Uri of the extension to add to the extension list of the WorkbookPart when serializing a slicerList element.
		/// </summary>
		public const string SlicerListUri = "{A8765BA9-456A-4dab-B4F3-ACF838C121DE}";

		#endregion Uri Constants

		#region Constructor

		/// <summary>
		/// The constructor is private so that the shared Instance is the only object of this type.
		/// </summary>
		private SpreadsheetML2009Main( )
		{ }

		#endregion Constructor

		#region Methods

		#region Public Methods

		#region GetNamespaceUri

		/// <summary>
		/// Returns the namespace url for the specified conformance.
		/// </summary>
		/// <param name="conformance">The <see cref="ST_ConformanceClass"/> of the document.</param>
		/// <returns>The namespace url for the namespace.</returns>
		public override string GetNamespaceUri(ST_ConformanceClass conformance)
		{
			// Both conformance classes return the same URI, because this 2009 extension namespace
			// has only one form. A new conformance value also falls through to it.
			switch (conformance)
			{
				case ST_ConformanceClass.transitional:
				case ST_ConformanceClass.strict:
					return Namespace;
				default:
					return Namespace;
			}
		}

		#endregion GetNamespaceUri

		#endregion Public Methods

		#region Internal Methods

		#region ReadOleItemElement

		/// <summary>
		/// Reads the attributes of the curret 'oleItem' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		/// <param name="nameValue">The name of the OLE object in the Microsoft Office program.</param>
		/// <param name="iconValue">Specifies whether the object is represented as an icon or not. The default value for this attribute is 'false'.</param>
		/// <param name="adviseValue">Specifies whether the linked object supports the OLE Link Advise interface. The default value for this attribute is 'false'.</param>
		/// <param name="preferPicValue">
		/// <para>Specifies if a picture representation is given preference over a non-picture presentation. The default value for this attribute is 'false'.</para>
		/// <para>Example: Microsoft Equation Editor 3.0 has two presentations, a picture format specified in the drawing element and an OLE presentation. This attribute indicates the preferred version; when these two are in conflict, you can choose this object over the specified picture where desired.</para>
		/// </param>
		public static void ReadOleItemElement(
			XmlPartManagerBase partManager,

			out string nameValue,
			out bool iconValue,
			out bool adviseValue,
			out bool preferPicValue)
		{
			// These are the schema defaults. An element without a given attribute yields null for
			// the name and false for each flag.
			nameValue = null;
			iconValue = false;
			adviseValue = false;
			preferPicValue = false;

			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo qualifiedName = attribute.AttributeName;

				// Attribute names are normalized to their strict qualified form before matching.
				// Case labels therefore use the strict spelling, and documents of either
				// conformance class match the same labels. If an attribute appears more than once,
				// the last value wins.
				switch (qualifiedName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					case name_Attribute:
						nameValue = attribute.Value;
						break;
					case icon_Attribute:
						// Each ST_OnOff value is converted to bool. A value that appears twice
						// keeps the last one parsed.
						iconValue = (bool)ST_OnOff.Parse(attribute.Value);
						break;
					case advise_Attribute:
						adviseValue = (bool)ST_OnOff.Parse(attribute.Value);
						break;
					case preferPic_Attribute:
						preferPicValue = (bool)ST_OnOff.Parse(attribute.Value);
						break;
				}
			}
		}

		#endregion ReadOleItemElement

		#region WriteOleItemElement

		/// <summary>
		/// Writes the opening tag and attributes of the current 'oleItem' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		/// <param name="nameValue">The name of the OLE object in the Microsoft Office program.</param>
		/// <param name="iconValue">Specifies whether the object is represented as an icon or not. The default value for this attribute is 'false'.</param>
		/// <param name="adviseValue">Specifies whether the linked object supports the OLE Link Advise interface. The default value for this attribute is 'false'.</param>
		/// <param name="preferPicValue">
		/// <para>Specifies if a picture representation is given preference over a non-picture presentation. The default value for this attribute is 'false'.</para>
		/// <para>Example: Microsoft Equation Editor 3.0 has two presentations, a picture format specified in the drawing element and an OLE presentation. This attribute indicates the preferred version; when these two are in conflict, you can choose this object over the specified picture where desired.</para>
		/// </param>
		public static void WriteOleItemElement(
			XmlPartManagerBase partManager,

			string nameValue = null,
			bool iconValue = false,
			bool adviseValue = false,
			bool preferPicValue = false)
		{
			// Only the opening tag and its attributes are written here. The caller writes any
			// children and closes the element.
			partManager.XmlWriteManager.WriteStartElement(oleItem, _NamespacePrefix);
			string value = nameValue;
			// The name is written unconditionally, whether or not a value was supplied.
			partManager.XmlWriteManager.WriteAttribute(name_Attribute, value);
			// Each flag is written only when true, because false is its schema default. Reading an
			// omitted flag back gives false, so the round trip is preserved.
			if (iconValue)
			{
				value = ST_OnOff.ToString((ST_OnOff)iconValue);
				partManager.XmlWriteManager.WriteAttribute(icon_Attribute, value);
			}
			if (adviseValue)
			{
				value = ST_OnOff.ToString((ST_OnOff)adviseValue);
				partManager.XmlWriteManager.WriteAttribute(advise_Attribute, value);
			}
			if (preferPicValue)
			{
				value = ST_OnOff.ToString((ST_OnOff)preferPicValue);
				partManager.XmlWriteManager.WriteAttribute(preferPic_Attribute, value);
			}
		}

		#endregion WriteOleItemElement

		#region ReadSlicerElement

		/// <summary>
		/// Reads the attributes of the currect 'slicer' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		/// <param name="idValue">The id of the elmeent. The id must be set which is used when rebinding to an object</param>
		public static void ReadSlicerElement(
			XmlPartManagerBase partManager,

			out string idValue)
		{
			// Stays null when the element carries no relationship id. Callers that rebind through
			// this id must handle that case.
			idValue = null;

			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo qualifiedName = attribute.AttributeName;

				switch (qualifiedName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					// The relationship id is matched by its strict relationships namespace name.
					// This also catches a transitional r:id, because the switch compares
					// normalized names.
					case "http://purl.oclc.org/ooxml/officeDocument/relationships/id":
						idValue = attribute.Value;
						break;
				}
			}
		}

		#endregion ReadSlicerElement

		#region WriteSlicerElement

		/// <summary>
		/// Writes the opening tag and attributes of the current 'slicer' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		/// <param name="idValue">The id of the element. The id must be set which is used when rebinding to an object</param>
		public static void WriteSlicerElement(
			XmlPartManagerBase partManager,

			string idValue)
		{
			// Only the opening tag and the relationship id are written. The caller closes the
			// element.
			partManager.XmlWriteManager.WriteStartElement(slicer, _NamespacePrefix);
			string value = idValue;
			// The relationship id is written with its strict qualified name, matching what the
			// reader compares against.
			partManager.XmlWriteManager.WriteAttribute("http://purl.oclc.org/ooxml/officeDocument/relationships/id", value);
		}

		#endregion WriteSlicerElement

		#region ReadSlicerCacheElement

		/// <summary>
		/// Reads the attributes of the currect 'slicerCache' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		/// <param name="idValue">The id of the elmeent. The id must be set which is used when rebinding to an object</param>
		public static void ReadSlicerCacheElement(
			XmlPartManagerBase partManager,

			out string idValue)
		{
			// Stays null when no relationship id is present. Callers must handle that before
			// rebinding.
			idValue = null;

			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo qualifiedName = attribute.AttributeName;

				switch (qualifiedName.GetStrictQualifiedName(partManager.DocumentManager))
				{
					// Matches the strict relationships namespace for the same reason as the slicer
					// reader. A transitional r:id resolves here too.
					case "http://purl.oclc.org/ooxml/officeDocument/relationships/id":
						idValue = attribute.Value;
						break;
				}
			}
		}

		#endregion ReadSlicerCacheElement

		#region WriteSlicerCacheElement

		/// <summary>
		/// Writes the opening tag and attributes of the current 'slicerCache' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		/// <param name="idValue">The id of the element. The id must be set which is used when rebinding to an object</param>
		public static void WriteSlicerCacheElement(
			XmlPartManagerBase partManager,

			string idValue)
		{
			// Only the opening tag and the relationship id are written. The caller closes the
			// element.
			partManager.XmlWriteManager.WriteStartElement(slicerCache, _NamespacePrefix);
			string value = idValue;
			// The relationship id is written with the same strict name that ReadSlicerCacheElement
			// matches.
			partManager.XmlWriteManager.WriteAttribute("http://purl.oclc.org/ooxml/officeDocument/relationships/id", value);
		}

		#endregion WriteSlicerCacheElement

		#region ReadSlicerCachesElement

		/// <summary>
		/// Reads the attributes of the currect 'slicerCaches' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		[Conditional("DEBUG")]
		public static void ReadSlicerCachesElement(
			XmlPartManagerBase partManager)
		{
			// The switch is empty, so no attribute is read. Because the method is marked
			// Conditional("DEBUG"), the compiler drops calls to it from release builds, so callers
			// must not rely on any side effect.
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo qualifiedName = attribute.AttributeName;

				switch (qualifiedName.GetStrictQualifiedName(partManager.DocumentManager))
				{ }
			}
		}

		#endregion ReadSlicerCachesElement

		#region WriteSlicerCachesElement

		/// <summary>
		/// Writes the opening tag and attributes of the current 'slicerCaches' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		public static void WriteSlicerCachesElement(
			XmlPartManagerBase partManager)
		{
			// slicerCaches has no attributes. The caller writes its slicerCache children and the
			// end tag.
			partManager.XmlWriteManager.WriteStartElement(slicerCaches, _NamespacePrefix);
		}

		#endregion WriteSlicerCachesElement

		#region ReadSlicerListElement

		/// <summary>
		/// Reads the attributes of the currect 'slicerList' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		[Conditional("DEBUG")]
		public static void ReadSlicerListElement(
			XmlPartManagerBase partManager)
		{
			// This is the same as the slicerCaches reader. It reads nothing, and calls to it exist
			// only in DEBUG builds.
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				QualifiedNameInfo qualifiedName = attribute.AttributeName;

				switch (qualifiedName.GetStrictQualifiedName(partManager.DocumentManager))
				{ }
			}
		}

		#endregion ReadSlicerListElement

		#region WriteSlicerListElement

		/// <summary>
		/// Writes the opening tag and attributes of the current 'slicerList' element.
		/// </summary>
		/// <param name="partManager">The part manager processing the element.</param>
		public static void WriteSlicerListElement(
			XmlPartManagerBase partManager)
		{
			// slicerList has no attributes. The caller writes its slicer children and the end tag.
			partManager.XmlWriteManager.WriteStartElement(slicerList, _NamespacePrefix);
		}

		#endregion WriteSlicerListElement

		#endregion Internal Methods

		#endregion Methods

		#region Properties

		#region NamespacePrefix

		/// <summary>
		/// Returns the namespace prefix for elements in this namespace.
		/// </summary>
		public override string NamespacePrefix
		{
			// This is the same "x14" prefix passed to WriteStartElement by every writer in this
			// class.
			get { return _NamespacePrefix; }
		}

		#endregion NamespacePrefix

		#endregion Properties

		#region Singleton instance

		/// <summary>
		/// The singleton instance of the namespace.
		/// </summary>
		public static readonly SpreadsheetML2009Main Instance = new SpreadsheetML2009Main();

		#endregion Singleton instance
	}
}
