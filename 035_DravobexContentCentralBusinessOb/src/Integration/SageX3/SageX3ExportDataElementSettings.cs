/*
 * Holds the per-element options stored as XML in an export element's target-specific data. FromXml
 * returns defaults (IsTableIndicator false) for null or empty XML. Stored XML must use the XmlRoot
 * element name.
 */
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    [XmlRoot(ElementName = "sageX3ExportDataElementSettings")]
    public class SageX3ExportDataElementSettings
    {
        public bool IsTableIndicator { get; set; }

        public static SageX3ExportDataElementSettings FromXml(string xml)
        {
            return string.IsNullOrEmpty(xml)
                       ? new SageX3ExportDataElementSettings()
                       : Xml.DeserializeXml<SageX3ExportDataElementSettings>(xml);
        }

        public string ToXml()
        {
            return Xml.SerializePlainXml(this);
        }
    }
}
