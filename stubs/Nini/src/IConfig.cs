// Stand-in for Nini.Config.IConfig: one section's keys, read and written in place in the XML.
using System;
using System.Globalization;
using System.Xml;

namespace Nini.Config
{
    public interface IConfig
    {
        string Get(string key, string defaultValue);
        int GetInt(string key, int defaultValue);
        void Set(string key, object value);
    }

    internal class XmlConfig : IConfig
    {
        private readonly XmlElement section;

        internal XmlConfig(XmlElement section)
        {
            this.section = section;
        }

        public string Get(string key, string defaultValue)
        {
            XmlElement element = FindKey(key);
            return element == null ? defaultValue : element.GetAttribute("Value");
        }

        public int GetInt(string key, int defaultValue)
        {
            XmlElement element = FindKey(key);
            return element == null ? defaultValue : int.Parse(element.GetAttribute("Value"), CultureInfo.InvariantCulture);
        }

        public void Set(string key, object value)
        {
            XmlElement element = FindKey(key);
            if (element == null)
            {
                element = section.OwnerDocument.CreateElement("Key");
                element.SetAttribute("Name", key);
                section.AppendChild(element);
            }
            element.SetAttribute("Value", Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private XmlElement FindKey(string key)
        {
            foreach (XmlNode node in section.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == "Key" && element.GetAttribute("Name") == key)
                    return element;
            }
            return null;
        }
    }
}
