/*
 * Holds the per-template options stored as XML in an export template's target-specific data, read
 * and written through the shared Xml helpers. Null or empty XML gives an instance with default
 * values, in which SageX3TemplateName is null.
 */
using System;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    [XmlRoot(ElementName = "sageX3ExportDataTemplateSettings")]
    public class SageX3ExportDataTemplateSettings
    {
        public Guid IntegrationApplicationId { get; set; }
        public string SageX3TemplateName { get; set; }

        public static SageX3ExportDataTemplateSettings FromXml(string xml)
        {
            return string.IsNullOrEmpty(xml)
                       ? new SageX3ExportDataTemplateSettings()
                       : Xml.DeserializeXml<SageX3ExportDataTemplateSettings>(xml);
        }

        public string ToXml()
        {
            return Xml.SerializePlainXml(this);
        }
    }
}
