/*
 * Defines the XML shape of a capture job's advanced field mappings. The nesting is
 * allAdvancedFieldMappings, then one fieldMapping per type id, then mappings, then regexes, which
 * holds regex and tests children. Each wrapper level has a FromXml that deserializes through the
 * Xml helper or returns an empty instance for a null or empty string, and a ToXml that serializes
 * the instance back. Callers load the root CaptureJobAllAdvancedFieldMappings and use GetByType to
 * pick the mappings for one email field type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region class CaptureJobAdvancedFieldMappingRegex
    [XmlType("regex")]
    public class CaptureJobAdvancedFieldMappingRegex
    {
        #region Properties
        /// <summary>
        /// The pattern, replacement text, sample input and flag are all stored as attributes of a
        /// regex element; nothing in these classes applies them.
        /// </summary>
        [XmlAttribute(AttributeName = "match")]
        public string Match { get; set; }
        [XmlAttribute(AttributeName = "replacement")]
        public string Replacement { get; set; }
        [XmlAttribute(AttributeName = "test")]
        public string Test { get; set; }
        [XmlAttribute(AttributeName = "description")]
        public string Description { get; set; }
        /// <summary>
        /// A missing performReplacement attribute leaves the bool default, so it deserializes as
        /// false.
        /// </summary>
        [XmlAttribute(AttributeName = "performReplacement")]
        public bool PerformReplacement { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobAdvancedFieldMappingRegex

    #region class CaptureJobAdvancedFieldMappingRegexes
    [XmlType("regexes")]
    public class CaptureJobAdvancedFieldMappingRegexes
    {
        #region Properties
        /// <summary>
        /// A missing destinationDocTypeFieldId element leaves Guid.Empty rather than null, since
        /// the property is a non-nullable Guid.
        /// </summary>
        [XmlElement(ElementName = "destinationDocTypeFieldId")]
        public Guid DestinationDocTypeFieldId { get; set; }
        [XmlElement(ElementName = "description")]
        public string Description { get; set; }
        /// <summary>
        /// XmlElement on a list writes each regex as a direct child of regexes with no wrapper.
        /// Tests below differs: XmlArray groups its items inside a single tests element.
        /// </summary>
        [XmlElement(ElementName = "regex")]
        public List<CaptureJobAdvancedFieldMappingRegex> Regexes { get; set; }
        [XmlArray(ElementName = "tests")]
        [XmlArrayItem(ElementName = "test")]
        public List<CaptureJobAdvancedFieldMappingRegexTest> Tests { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobAdvancedFieldMappingRegexes

    #region class CaptureJobAdvancedFieldMappingRegexTest
    [XmlType("test")]
    public class CaptureJobAdvancedFieldMappingRegexTest
    {
        #region Properties
        [XmlAttribute(AttributeName = "input")]
        public string Input { get; set; }
        [XmlAttribute(AttributeName = "description")]
        public string Description { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobAdvancedFieldMappingRegexTest

    #region class CaptureJobAdvancedFieldMapping
    [XmlType("advancedFieldMapping")]
    public class CaptureJobAdvancedFieldMapping
    {
        #region Constructors
        /// <summary>
        /// Leaves Regexes null, unlike the two collection wrappers below, whose constructors create
        /// empty lists.
        /// </summary>
        public CaptureJobAdvancedFieldMapping()
        {
        }
        #endregion // Constructors

        #region Statics
        /// <summary>
        /// A null or empty string yields a fresh instance whose Regexes is null, instead of being
        /// passed to the deserializer.
        /// </summary>
        public static CaptureJobAdvancedFieldMapping FromXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                return Xml.DeserializeXml<CaptureJobAdvancedFieldMapping>(xml);
            }
            else
            {
                return new CaptureJobAdvancedFieldMapping();
            }
        }
        #endregion // Statics

        #region Methods
        public string ToXml()
        {
            return Xml.SerializePlainXml(this);
        }
        #endregion // Methods

        #region Properties
        [XmlElement("regexes")]
        public CaptureJobAdvancedFieldMappingRegexes Regexes { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobAdvancedFieldMapping

    #region class CaptureJobAdvancedFieldMappings
    [XmlType("advancedFieldMappings")]
    public class CaptureJobAdvancedFieldMappings
    {
        #region Constructors
        public CaptureJobAdvancedFieldMappings()
        {
            // Starts with an empty list so that a new or empty-input instance never has a null
            // Mappings.
            this.Mappings = new List<CaptureJobAdvancedFieldMapping>();
        }
        #endregion // Constructors

        #region Statics
        public static CaptureJobAdvancedFieldMappings FromXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                return Xml.DeserializeXml<CaptureJobAdvancedFieldMappings>(xml);
            }
            else
            {
                return new CaptureJobAdvancedFieldMappings();
            }
        }
        #endregion // Statics

        #region Methods
        public string ToXml()
        {
            return Xml.SerializePlainXml(this);
        }
        #endregion // Methods

        #region Properties
        /// <summary>
        /// Holds the integer value of an email field type as text; GetByType matches on it.
        /// </summary>
        [XmlAttribute("typeId")]
        public string TypeId { get; set; }
        [XmlElement("mappings")]
        public List<CaptureJobAdvancedFieldMapping> Mappings { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobAdvancedFieldMappings

    #region class CaptureJobAllAdvancedFieldMappings
    /// <summary>
    /// This class carries XmlRoot, so a serialized document has allAdvancedFieldMappings as its
    /// document element.
    /// </summary>
    [XmlRoot(ElementName = "allAdvancedFieldMappings")]
    public class CaptureJobAllAdvancedFieldMappings
    {
        #region Constructors
        public CaptureJobAllAdvancedFieldMappings()
        {
            this.Mappings = new List<CaptureJobAdvancedFieldMappings>();
        }
        #endregion // Constructors

        #region Statics
        public static CaptureJobAllAdvancedFieldMappings FromXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                return Xml.DeserializeXml<CaptureJobAllAdvancedFieldMappings>(xml);
            }
            else
            {
                return new CaptureJobAllAdvancedFieldMappings();
            }
        }
        #endregion // Statics

        #region Methods
        public string ToXml()
        {
            return Xml.SerializePlainXml(this);
        }
        /// <summary>
        /// Turns the enum into its integer text, so a member with value 2 becomes "2". It returns
        /// the first fieldMapping whose typeId equals that text by ordinal string comparison, or
        /// null when none does. A stored typeId of "02" or " 2" therefore does not match.
        /// </summary>
        public CaptureJobAdvancedFieldMappings GetByType(CaptureJobEmailFieldType type)
        {
            string typeAsIntString = ((int)type).ToString();
            return this.Mappings.FirstOrDefault(x => x.TypeId == typeAsIntString);
        }
        #endregion // Methods

        #region Properties
        [XmlElement("fieldMapping")]
        public List<CaptureJobAdvancedFieldMappings> Mappings { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobAllAdvancedFieldMappings
}
