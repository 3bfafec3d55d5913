// Stand-in for Nini.Config.XmlConfigSource: sections and keys kept in the Nini XML layout
// <Nini><Section Name="..."><Key Name="..." Value="..." /></Section></Nini>.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Nini.Config
{
    public class XmlConfigSource
    {
        private readonly XmlDocument document = new XmlDocument();
        private readonly string savePath;

        /// <summary>An empty source holding no sections.</summary>
        public XmlConfigSource()
        {
            document.AppendChild(document.CreateElement("Nini"));
            Configs = new ConfigCollection(document.DocumentElement);
        }

        /// <summary>Loads the file; Save() writes back to it.</summary>
        public XmlConfigSource(string path)
        {
            document.Load(path);
            savePath = path;
            Configs = new ConfigCollection(RootOf(document));
        }

        public XmlConfigSource(XmlReader reader)
        {
            document.Load(reader);
            Configs = new ConfigCollection(RootOf(document));
        }

        public ConfigCollection Configs { get; private set; }

        public IConfig AddConfig(string name)
        {
            return Configs.Add(name);
        }

        public void Save()
        {
            if (savePath == null)
                throw new InvalidOperationException("The source was not loaded from a file, so it has no path to save to.");
            using (FileStream stream = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                Save(stream);
        }

        public void Save(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                CloseOutput = false
            };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
                document.Save(writer);
        }

        private static XmlElement RootOf(XmlDocument loaded)
        {
            if (loaded.DocumentElement == null || loaded.DocumentElement.Name != "Nini")
                throw new XmlException("The configuration document has no Nini root element.");
            return loaded.DocumentElement;
        }
    }
}
