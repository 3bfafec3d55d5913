// Stand-in for Microsoft.Web.Administration.Configuration: the sections of one applicationHost.config document.
using System;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public sealed class Configuration
    {
        private readonly XmlDocument document;

        internal Configuration(XmlDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// The section (e.g. "system.webServer/httpRedirect") inside the &lt;location&gt; for
        /// locationPath; the location and the section elements are created when missing.
        /// </summary>
        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            XmlElement root = document.DocumentElement;
            XmlElement location = null;
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement candidate = node as XmlElement;
                if (candidate != null && candidate.Name == "location" && candidate.GetAttribute("path") == locationPath)
                {
                    location = candidate;
                    if (candidate.SelectSingleNode(sectionPath) != null)
                    {
                        break;
                    }
                }
            }
            if (location == null)
            {
                location = document.CreateElement("location");
                location.SetAttribute("path", locationPath);
                root.AppendChild(location);
            }
            XmlElement element = location;
            foreach (string name in sectionPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                XmlElement child = element.SelectSingleNode(name) as XmlElement;
                if (child == null)
                {
                    child = document.CreateElement(name);
                    element.AppendChild(child);
                }
                element = child;
            }
            return new ConfigurationSection(element, location);
        }
    }
}
