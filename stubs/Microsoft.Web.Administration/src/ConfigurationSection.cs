// Stand-in for Microsoft.Web.Administration.ConfigurationSection: a section declared in one &lt;location&gt;.
using System.Xml;

namespace Microsoft.Web.Administration
{
    public sealed class ConfigurationSection : ConfigurationElement
    {
        private readonly XmlElement location;

        internal ConfigurationSection(XmlElement element, XmlElement location)
            : base(element)
        {
            this.location = location;
        }

        /// <summary>
        /// Inherit leaves the location without an overrideMode attribute.
        /// </summary>
        public OverrideMode OverrideMode
        {
            get
            {
                string value = location.GetAttribute("overrideMode");
                return value == "Allow" ? OverrideMode.Allow : value == "Deny" ? OverrideMode.Deny : OverrideMode.Inherit;
            }
            set
            {
                if (value == OverrideMode.Inherit)
                {
                    location.RemoveAttribute("overrideMode");
                }
                else
                {
                    location.SetAttribute("overrideMode", value.ToString());
                }
            }
        }

        /// <summary>
        /// inheritInChildApplications belongs to the location; other metadata to the section.
        /// </summary>
        public override void SetMetadata(string metadataType, object value)
        {
            if (metadataType == "inheritInChildApplications")
            {
                location.SetAttribute(metadataType, ConfigurationAttribute.Format(value));
                return;
            }
            base.SetMetadata(metadataType, value);
        }

        public ConfigurationElementCollection GetCollection()
        {
            return new ConfigurationElementCollection(Element);
        }

        /// <summary>
        /// Removes the section, and its parents up to the location when nothing else is left in them.
        /// </summary>
        public void Delete()
        {
            XmlNode configuration = location.ParentNode;
            XmlNode node = Element;
            while (node != null && node != configuration)
            {
                XmlNode parent = node.ParentNode;
                if (node != Element && node.HasChildNodes)
                {
                    break;
                }
                parent.RemoveChild(node);
                node = parent;
            }
        }
    }
}
