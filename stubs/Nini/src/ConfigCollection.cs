// Stand-in for Nini.Config.ConfigCollection: the sections of an XmlConfigSource, looked up by name.
using System.Xml;

namespace Nini.Config
{
    public class ConfigCollection
    {
        private readonly XmlElement root;

        internal ConfigCollection(XmlElement root)
        {
            this.root = root;
        }

        /// <summary>The section of that name, or null when the source has none.</summary>
        public IConfig this[string name]
        {
            get
            {
                foreach (XmlNode node in root.ChildNodes)
                {
                    XmlElement section = node as XmlElement;
                    if (section != null && section.Name == "Section" && section.GetAttribute("Name") == name)
                        return new XmlConfig(section);
                }
                return null;
            }
        }

        internal IConfig Add(string name)
        {
            XmlElement section = root.OwnerDocument.CreateElement("Section");
            section.SetAttribute("Name", name);
            root.AppendChild(section);
            return new XmlConfig(section);
        }
    }
}
