// Stand-in for Microsoft.Web.Administration.ConfigurationElementCollection: the child entries of a section.
using System.Xml;

namespace Microsoft.Web.Administration
{
    public sealed class ConfigurationElementCollection : ConfigurationElement
    {
        internal ConfigurationElementCollection(XmlElement element)
            : base(element)
        {
        }

        public ConfigurationElement CreateElement(string elementTagName)
        {
            return new ConfigurationElement(Element.OwnerDocument.CreateElement(elementTagName));
        }

        public ConfigurationElement Add(ConfigurationElement element)
        {
            Element.AppendChild(element.Element);
            return element;
        }
    }
}
