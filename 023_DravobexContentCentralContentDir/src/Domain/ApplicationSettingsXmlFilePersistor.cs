/*
 * Reads and writes ApplicationSettings as a small XML file whose root element ApplicationSettings
 * holds one child element per setting. The constructor makes sure the file's folder exists, so
 * Save can create the file there. Load starts from a fresh ApplicationSettings and overwrites only
 * the values whose elements are present and parse, so a missing file, element or bad value keeps
 * the default. Save rewrites the whole file each time, and the formats it writes ("D" integers,
 * bool text, "u" dates) are the ones the Read helpers parse back.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;

namespace Dravobex.ContentCentral.ContentDirector.Domain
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
                // CreateDirectory also creates any missing parent folders, so a deep settings path
                // works on the first run.
                Directory.CreateDirectory(folderName);
            }
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Methods

        public ApplicationSettings Load()
        {
            const string applicationSettingsKey = "ApplicationSettings";
            const string localDocumentRepositoryPathKey = "LocalDocumentRepositoryPath";
            const string portKey = "Port";
            const string doNotShowInformationalBalloonTipsKey = "DoNotShowInformationalBalloonTips";
            const string upgradeVersionSequenceNumberKey = "UpgradeVersionSequenceNumber";
            const string checkForUpdateKey = "CheckForUpdate";
            const string lastCheckForUpdateUtcKey = "LastCheckForUpdateUtc";

            ApplicationSettings settings = new ApplicationSettings();

            // Load options
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = true;
            xmlReaderSettings.IgnoreProcessingInstructions = true;
            xmlReaderSettings.IgnoreWhitespace = true;

            // When there is no file yet, every setting keeps the default from ApplicationSettings.
            if (File.Exists(_xmlFilePath))
            {
                using (FileStream fsRead = new FileStream(_xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (XmlReader xmlReader = XmlReader.Create(fsRead))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // Malformed XML makes Load throw here, and no settings are returned in
                        // that case.
                        xmlDoc.Load(xmlReader);

                        XmlElement root = xmlDoc.DocumentElement;

                        if (root != null)
                        {
                            // Each read passes the current value as its fallback, so the
                            // ApplicationSettings defaults survive any missing or unparsable
                            // element. Port is not read back, so it always comes from its field
                            // initializer.
                            settings.LocalDocumentRepositoryPath = ReadString(root, localDocumentRepositoryPathKey, settings.LocalDocumentRepositoryPath);
                            settings.DoNotShowInformationalBalloonTips = ReadBool(root, doNotShowInformationalBalloonTipsKey, settings.DoNotShowInformationalBalloonTips);
                            settings.UpgradeVersionSequenceNumber = ReadInt(root, upgradeVersionSequenceNumberKey, settings.UpgradeVersionSequenceNumber);
                            settings.CheckForUpdate = ReadBool(root, checkForUpdateKey, settings.CheckForUpdate);
                            settings.LastCheckForUpdateUtc = ReadDateTime(root, lastCheckForUpdateUtcKey, settings.LastCheckForUpdateUtc);
                        }
                    }
                }
            }

            return settings;
        }

        public void Save(ApplicationSettings settings)
        {
            const string applicationSettingsKey = "ApplicationSettings";
            const string localDocumentRepositoryPathKey = "LocalDocumentRepositoryPath";
            const string portKey = "Port";
            const string doNotShowInformationalBalloonTipsKey = "DoNotShowInformationalBalloonTips";
            const string upgradeVersionSequenceNumberKey = "UpgradeVersionSequenceNumber";
            const string checkForUpdateKey = "CheckForUpdate";
            const string lastCheckForUpdateUtcKey = "LastCheckForUpdateUtc";

            // FileMode.Create truncates an existing file, so nothing from a longer earlier write
            // is left behind; FileShare.Read lets readers open the file meanwhile.
            using (FileStream fsWrite = new FileStream(_xmlFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;

                XmlWriter xmlWriter = XmlWriter.Create(fsWrite, xmlWriterSettings);

                xmlWriter.WriteStartDocument();

                xmlWriter.WriteStartElement(applicationSettingsKey);

                xmlWriter.WriteElementString(localDocumentRepositoryPathKey, settings.LocalDocumentRepositoryPath);
                xmlWriter.WriteElementString(portKey, settings.Port.ToString("D"));
                xmlWriter.WriteElementString(doNotShowInformationalBalloonTipsKey, settings.DoNotShowInformationalBalloonTips.ToString());
                xmlWriter.WriteElementString(upgradeVersionSequenceNumberKey, settings.UpgradeVersionSequenceNumber.ToString("D"));
                xmlWriter.WriteElementString(checkForUpdateKey, settings.CheckForUpdate.ToString());
                // "u" formats the value as it is, with a trailing Z and whole seconds, so it must
                // already be UTC, and fractional seconds are lost on the round trip.
                xmlWriter.WriteElementString(lastCheckForUpdateUtcKey, settings.LastCheckForUpdateUtc.ToString("u")); // Sortable UTC

                // WriteEndDocument closes the still-open ApplicationSettings element, so no
                // explicit WriteEndElement is needed.
                xmlWriter.WriteEndDocument();
                xmlWriter.Flush();
                xmlWriter.Close();
            }
        }

        private string ReadString(XmlElement documentElement, string keyName, string defaultValue)
        {
            if (documentElement == null)
                return defaultValue;

            if (string.IsNullOrEmpty(keyName))
                return defaultValue;

            // The XPath is absolute from the document root, so a root element with any other name
            // makes every key fall back to its default; if an element is duplicated, the first one
            // wins.
            XmlNode node = documentElement.SelectSingleNode(
                "/ApplicationSettings/" + keyName);

            if (node == null)
                return defaultValue;

            // An element that exists but is empty returns "" here, not the default; for the
            // repository path that means an empty path, while the typed readers below treat "" as
            // missing.
            return node.InnerText;
        }

        private int ReadInt(XmlElement documentElement, string keyName, int defaultValue)
        {
            string s = ReadString(documentElement, keyName, "");

            if (string.IsNullOrEmpty(s))
                return defaultValue;

            int i;
            // For example, "42" gives 42, while "abc" or an out-of-range value such as
            // "99999999999" fails TryParse and yields the default.
            if (!int.TryParse(s, out i))
                return defaultValue;

            return i;
        }

        private bool ReadBool(XmlElement documentElement, string keyName, bool defaultValue)
        {
            string s = ReadString(documentElement, keyName, "");

            if (string.IsNullOrEmpty(s))
                return defaultValue;

            bool b;
            // bool.TryParse ignores case, so Save's "True"/"False" and a hand-edited "true" both
            // parse, while "1" or "yes" fall back to the default.
            if (!bool.TryParse(s, out b))
                return defaultValue;

            return b;
        }

        private DateTime ReadDateTime(XmlElement documentElement, string keyName, DateTime defaultValue)
        {
            string s = ReadString(documentElement, keyName, "");

            if (string.IsNullOrEmpty(s)) { return defaultValue; }

            DateTime d;
            // Only the exact "u" layout yyyy-MM-dd HH:mm:ssZ is accepted; any other layout,
            // including one with fractional seconds, returns the default.
            if (!DateTime.TryParseExact(
                s/* string value */,
                "u" /* Format - Sortable UTC */,
                CultureInfo.InvariantCulture /* Format provider */,
                DateTimeStyles.None /* Style options */,
                out d))
                return defaultValue;

            return d;
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */
    }
}
