// Stand-in for Microsoft.Web.Administration.ConfigurationElement: one element of applicationHost.config, its attributes and metadata.
using System;
using System.Globalization;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public class ConfigurationElement
    {
        internal ConfigurationElement(XmlElement element)
        {
            Element = element;
        }

        internal XmlElement Element { get; private set; }

        public ConfigurationAttribute GetAttribute(string attributeName)
        {
            return new ConfigurationAttribute(Element, attributeName);
        }

        /// <summary>
        /// Lock metadata (lockItem, lockAttributes...) is written on the element itself.
        /// </summary>
        public virtual void SetMetadata(string metadataType, object value)
        {
            Element.SetAttribute(metadataType, ConfigurationAttribute.Format(value));
        }
    }

    public sealed class ConfigurationAttribute
    {
        private readonly XmlElement element;
        private readonly string name;

        internal ConfigurationAttribute(XmlElement element, string name)
        {
            this.element = element;
            this.name = name;
        }

        /// <summary>
        /// Without IIS's schema files every attribute is read and written as text.
        /// </summary>
        public ConfigurationAttributeSchema Schema
        {
            get { return new ConfigurationAttributeSchema("string"); }
        }

        public object Value
        {
            get { return element.HasAttribute(name) ? element.GetAttribute(name) : null; }
            set { element.SetAttribute(name, Format(value)); }
        }

        internal static string Format(object value)
        {
            return value is bool ? XmlConvert.ToString((bool)value) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public sealed class ConfigurationAttributeSchema
    {
        internal ConfigurationAttributeSchema(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }
    }
}
