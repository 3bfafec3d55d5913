/*
 * Reads and writes ApplicationSettings as a small XML document whose ApplicationSettings root
 * holds Port, DoNotShowInformationalBalloonTips and TrustedOrigins elements. The constructor
 * creates the file's folder, so a later Save can create the file. Load starts from a fresh
 * ApplicationSettings and overrides a value only when its element exists and parses. A missing
 * file, a missing element or an unparsable value therefore keeps the default, while malformed XML
 * throws. Save writes all three values and replaces the whole file.
 */
using System;
using System.Xml;
using System.IO;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain
{
    public class ApplicationSettingsXmlFilePersistor
    {
        /* --------------------------------------------------------------------------------------- */

        #region Attributes

        private string _xmlFilePath;

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Constructor

        public ApplicationSettingsXmlFilePersistor(string xmlFilePath)
        {
            _xmlFilePath = xmlFilePath;

            // Gets the folder path from the full file path (eg, strips off "file.txt")
            string folderName = Path.GetDirectoryName(_xmlFilePath);

            // Checks if the folder exists and create it if not
            if (!Directory.Exists(folderName))
            {
                // XmlWriter.Create in Save does not create missing folders, so the folder must
                // exist before the first save.
                Directory.CreateDirectory(folderName);
            }
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Methods

        public ApplicationSettings Load()
        {
            const string portKey = "Port";
            const string doNotShowInformationalBalloonTipsKey = "DoNotShowInformationalBalloonTips";
            const string trustedOriginsKey = "TrustedOrigins";

            ApplicationSettings settings = new ApplicationSettings();

            // With no file, the defaults stand: the first candidate port, balloon tips shown and
            // no trusted origins.
            if (File.Exists(_xmlFilePath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A file that is not well-formed XML throws here, and nothing in this method
                // catches it.
                xmlDoc.Load(_xmlFilePath);

                XmlElement root = xmlDoc.DocumentElement;

                if (root != null)
                {
                    // The current default is passed as the fallback, so "<Port>abc</Port>" or a
                    // missing Port element leaves the first candidate port in place.
                    settings.Port = ReadInt(root, portKey, settings.Port);
                    settings.DoNotShowInformationalBalloonTips = ReadBool(root, doNotShowInformationalBalloonTipsKey, settings.DoNotShowInformationalBalloonTips);
                    // Semicolon-separated, as the registry value of the same name
                    settings.TrustedOrigins.AddRange(ReadString(root, trustedOriginsKey, "").Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }

            // The returned settings always reflect defaults plus whatever the file supplied.
            return settings;
        }

        public void Save(ApplicationSettings settings)
        {
            const string applicationSettingsKey = "ApplicationSettings";
            const string portKey = "Port";
            const string doNotShowInformationalBalloonTipsKey = "DoNotShowInformationalBalloonTips";
            const string trustedOriginsKey = "TrustedOrigins";

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = true;

            using (XmlWriter xmlWriter = XmlWriter.Create(_xmlFilePath, xmlWriterSettings))
            {
                xmlWriter.WriteStartDocument();

                xmlWriter.WriteStartElement(applicationSettingsKey);

                // The "D" format writes plain digits, which int.TryParse in ReadInt reads back
                // unchanged.
                xmlWriter.WriteElementString(portKey, settings.Port.ToString("D"));
                // bool.ToString writes "True" or "False", which bool.TryParse in ReadBool accepts.
                xmlWriter.WriteElementString(doNotShowInformationalBalloonTipsKey, settings.DoNotShowInformationalBalloonTips.ToString());
                // Origins are joined with ';', which Load splits on. An empty list writes an empty
                // element, which reads back as no origins because empty entries are removed.
                xmlWriter.WriteElementString(trustedOriginsKey, string.Join(";", settings.TrustedOrigins));

                // WriteEndDocument also closes the still-open ApplicationSettings element.
                xmlWriter.WriteEndDocument();
            }
        }

        private string ReadString(XmlElement documentElement, string keyName, string defaultValue)
        {
            // The XPath is absolute from the document root, so the element passed in only gives
            // context. A root with any other name matches nothing, and every value falls back to
            // its default.
            XmlNode node = documentElement.SelectSingleNode(
                "/ApplicationSettings/" + keyName);

            if (node == null)
                return defaultValue;

            return node.InnerText;
        }

        private int ReadInt(XmlElement documentElement, string keyName, int defaultValue)
        {
            int i;
            // A missing element yields "", which fails to parse, so the caller's default is
            // returned.
            if (!int.TryParse(ReadString(documentElement, keyName, ""), out i))
                return defaultValue;

            return i;
        }

        private bool ReadBool(XmlElement documentElement, string keyName, bool defaultValue)
        {
            bool b;
            if (!bool.TryParse(ReadString(documentElement, keyName, ""), out b))
                return defaultValue;

            return b;
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */
    }
}
