/*
 * Stores named groups of settings, each as one database row whose Id is a section name and whose
 * XmlKeyValuePairs column holds a small XML document. The outer class is the row entity, with a
 * lazily built query object and a read-only loader that fetches one section's XML by Id with a
 * timeout and cancellation. A nested settings class such as PrintSettings is bound to one section.
 * Its constructor loads the row by primary key, creates and saves a default row when none exists,
 * then parses the XML into typed properties. Callers change the properties and call SaveSettings,
 * which rebuilds the whole XML from the current values and saves the row under the same Id.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class XmlKeyedSection : esXmlKeyedSection
	{
        /// <summary>
        /// Section Ids. Each value is the primary key of a row and, in the nested classes below,
        /// also the name of the XML root element. The string value is what gets stored, not the
        /// constant's name: sXmlSectionGridSettings is "ResultsSettings" and
        /// sXmlSectionHealthMonitor is "HealthMonitorSettings". A value must stay unchanged for
        /// existing rows to keep being found.
        /// </summary>
        public const string sXmlSectionActiveThemev7 = "ActiveThemev7";
        public const string sXmlSectionAsposeLicense = "AsposeLicense";
        public const string sXmlSectionCaptureSettings = "CaptureSettings";
        public const string sXmlSectionPrintSettings = "PrintSettings";
        public const string sXmlSectionCheckOutSettings = "CheckOutSettings";
        public const string sXmlSectionSignatureSettings = "SignatureSettings";
        public const string sXmlSectionContentViewerSettings = "ContentViewerSettings";
        public const string sXmlSectionConversionSettings = "ConversionSettings";
        public const string sXmlSectionCaptureUISettings = "CaptureUISettings";
        public const string sXmlSectionWorkflowSettings = "WorkflowSettings";
        public const string sXmlSectionEmailSettings = "EmailSettings";
        public const string sXmlSectionBusinessHoursSettings = "BusinessHoursSettings";
        public const string sXmlSectionUserSettings = "UserSettings";
        public const string sXmlSectionServerInfo = "ServerInfo";
        public const string sXmlSectionLoginLogoutSettings = "LoginLogoutSettings";
        public const string sXmlSectionViewerSettings = "ViewerSettings";
        public const string sXmlSectionFieldLookupSettings = "FieldLookupSettings";
        public const string sXmlSectionImageCaptureSettings = "ImageCaptureSettings";
        public const string sXmlSectionAdSyncSettings = "AdSyncSettings";
        public const string sXmlSectionAdminPermissionSettings = "AdminPermissionSettings";
        public const string sXmlSectionNotificationSettings = "NotificationSettings";
        public const string sXmlSectionDragDropSettings = "DragDropSettings";
        public const string sXmlSectionPdfCaptureSettings = "PdfCaptureSettings";
        public const string sXmlSectionActiveTheme = "ActiveTheme";
        public const string sXmlSectionApprovalProcessSettings = "ApprovalProcessSettings";
        public const string sXmlSectionDataTableSettings = "DataTableSettings";
        public const string sXmlSectionDeployJava = "DeployJava";
        public const string sXmlSectionDocPropsSettings = "DocPropsSettings";
        public const string sXmlSectionDocTypeAdminSettings = "DocTypeAdminSettings";
        public const string sXmlSectionEventLog = "EventLog";
        public const string sXmlSectionFaxSettings = "FaxSettings";
        public const string sXmlSectionFolderSettings = "FolderSettings";
        public const string sXmlSectionGridSettings = "ResultsSettings";
        public const string sXmlSectionHealthMonitor = "HealthMonitorSettings";
        public const string sXmlSectionHealthMonitorStats = "HealthMonitorStats";
        public const string sXmlSectionOcrSettings = "OcrSettings";
        public const string sXmlSectionMailSettings = "MailSettings";
        public const string sXmlSectionSearchSettings = "SearchSettings";
        public const string sXmlSectionSystemFolders = "SystemFolders";
        public const string sXmlSectionWorkQueueSettings = "WorkQueueSettings";

        /// <summary>
        /// Cached query object shared by GetDynamicQuery, Query and Load. It stays null until first
        /// use and is cleared again by QueryReset.
        /// </summary>
        private XmlKeyedSectionQuery query;

        internal static string LoadXmlReadOnly(string sectionId, int timeoutSeconds, CancellationToken cancellationToken)
        {
            esParameters parameters = new esParameters();
            parameters.Add("Id", sectionId);
            DataTable table = BoundedSqlQuery.Load("SELECT XmlKeyValuePairs FROM dbo.XmlKeyedSection WHERE Id=@Id", parameters, timeoutSeconds, cancellationToken);
            if (table.Rows.Count != 0)
                return (string)table.Rows[0]["XmlKeyValuePairs"];

            return null;
        }

        /// <summary>
        /// Starts a new row with empty strings for Id and XmlKeyValuePairs instead of leaving them
        /// unset. The nested settings classes call this and then SaveSettings, which overwrites
        /// both before saving, so on that path the empty values are never what gets stored.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            Id = "";
            XmlKeyValuePairs = "";
        }

        /// <summary>
        /// Returns an empty list because the entity exposes no hierarchical child properties.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// This hook and the two after it are empty overrides, so saving this entity copies no keys
        /// to or from related entities.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        /// <summary>
        /// Parameterless constructor, used by the nested settings classes before they call
        /// LoadByPrimaryKey or AddNew.
        /// </summary>
        public XmlKeyedSection()
        {
        }

        /// <summary>
        /// Builds the entity over an existing DataRow through the base constructor.
        /// </summary>
        public XmlKeyedSection(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Supplies the metadata returned by the static XmlKeyedSectionMetadata.Meta().
        /// </summary>
        protected override IMetadata Meta
        {
            get { return XmlKeyedSectionMetadata.Meta(); }
        }

        /// <summary>
        /// Returns the cached query, creating it and running InitQuery on the first call. Later
        /// calls return the same object until QueryReset clears it.
        /// </summary>
        protected override esXmlKeyedSectionQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new XmlKeyedSectionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Hidden from property browsers. Uses the same lazy creation as GetDynamicQuery, so both
        /// return the one cached instance.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public XmlKeyedSectionQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new XmlKeyedSectionQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query so that the next Query or GetDynamicQuery access builds a new
        /// one.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts a query built by the caller, initialises it against this entity, then loads
        /// through the Query property. Because the field is now non-null, Query returns the
        /// caller's object rather than creating one. The cached query stays replaced, so later
        /// Query accesses keep using the caller's query.
        /// </summary>
        public bool Load(XmlKeyedSectionQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        /// <summary>
        /// Holds the active theme as a nullable Guid and a name, stored in the ActiveThemev7
        /// section.
        /// </summary>
        public class ActiveThemev7
        {
            private const string sXmlKeyThemev7Id = "Themev7Id";
            private const string sXmlKeyThemev7Name = "Themev7Name";

            /// <summary>
            /// Entity for this section's row, kept so that SaveSettings updates the same row that
            /// Init loaded or created.
            /// </summary>
            private XmlKeyedSection xks;

            // properties
            private Guid? themev7Id;
            /// <summary>
            /// Null when no theme has been stored or the stored text is not a valid Guid.
            /// </summary>
            public Guid? Themev7Id
            {
                get { return themev7Id; }
                set { themev7Id = value; }
            }

            private string themev7Name = "";
            public string Themev7Name
            {
                get { return themev7Name; }
                set { themev7Name = value; }
            }


            // methods
            public ActiveThemev7()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// Loads the section row. When none exists, it creates one and saves it through
            /// SaveSettings, so the XML parsed below is never the empty string that AddNew set.
            /// Both child elements must be present: indexing DocumentElement returns null for a
            /// missing element, and reading InnerText on null throws.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionActiveThemev7))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xdUserSettings = new XmlDocument();
                // LoadXml throws XmlException if the stored text is not well-formed XML.
                xdUserSettings.LoadXml(xks.XmlKeyValuePairs);

                Guid themeguid;
                // TryParse leaves Themev7Id null for empty or malformed text instead of throwing,
                // for example the empty value written on a first save.
                if (Guid.TryParse(xdUserSettings.DocumentElement[sXmlKeyThemev7Id].InnerText, out themeguid))
                    this.Themev7Id = themeguid;

                this.Themev7Name = xdUserSettings.DocumentElement[sXmlKeyThemev7Name].InnerText;
            }

            /// <summary>
            /// Builds the ActiveThemev7 root with Themev7Id and Themev7Name children, using the
            /// same element names that Init reads back.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xdUserSettings = new XmlDocument();
                XmlNode xn = xdUserSettings.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionActiveThemev7, "");
                xdUserSettings.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyThemev7Id, "");
                // A null Guid? formats as an empty string, which Init's TryParse turns back into
                // null.
                xn.InnerText = this.Themev7Id.ToString();
                xdUserSettings.DocumentElement.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyThemev7Name, "");
                xn.InnerText = this.Themev7Name;
                xdUserSettings.DocumentElement.AppendChild(xn);

                return xdUserSettings.OuterXml;
            }

            /// <summary>
            /// Sets Id before every save so that a row created by AddNew with Id "" is stored under
            /// the section name. The whole XML is replaced with the current property values.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionActiveThemev7;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Holds binary data kept in this section as base64 text inside a LicenseData element.
        /// </summary>
        public class AsposeLicense
        {
            private const string sXmlKeyLicenseData = "LicenseData";
            private const string sXmlKeyWebServerApplicationPath = "WebServerApplicationPath";

            private XmlKeyedSection xks;

            // properties
            private byte[] licenseData;
            public byte[] LicenseData
            {
                get { return licenseData; }
                set { licenseData = value; }
            }

            // methods
            public AsposeLicense()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// Unlike the other classes, walks every child element and matches by name, so child
            /// order does not matter and any element other than LicenseData is ignored. An empty
            /// LicenseData element, which is what a first save with null data writes, leaves
            /// LicenseData null rather than an empty array.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionAsposeLicense))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xdUserSettings = new XmlDocument();
                xdUserSettings.LoadXml(xks.XmlKeyValuePairs);

                System.Collections.IEnumerator ienum = xdUserSettings.DocumentElement.ChildNodes.GetEnumerator();
                while (ienum.MoveNext())
                {
                    XmlNode xn = ienum.Current as XmlNode;

                    switch (xn.Name)
                    {
                        case (XmlKeyedSection.AsposeLicense.sXmlKeyLicenseData):
                            if (!string.IsNullOrEmpty(xn.InnerText))
                                LicenseData = Convert.FromBase64String(xn.InnerText);
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes the LicenseData element even when the data is null, leaving it empty.
            /// Non-null data is base64 encoded so that Init can decode it back.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xdUserSettings = new XmlDocument();
                XmlNode xn = xdUserSettings.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionAsposeLicense, "");
                xdUserSettings.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyLicenseData, "");
                if (this.licenseData != null) { xn.InnerText = Convert.ToBase64String(this.licenseData); }
                xdUserSettings.DocumentElement.AppendChild(xn);

                return xdUserSettings.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionAsposeLicense;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Holds one boolean flag in the CaptureSettings section. It is false until a stored value
        /// sets it.
        /// </summary>
        public class CaptureSettings
        {
            private const string sXmlKeyExcludeVersionNumberFromFileNameOfFirstDocVersion = "ExcludeVersionNumberFromFileNameOfFirstDocVersion";

            private XmlKeyedSection xks;

            // properties
            private bool _excludeVersionNumberFromFileNameOfFirstDocVersion;
            public bool ExcludeVersionNumberFromFileNameOfFirstDocVersion
            {
                get { return _excludeVersionNumberFromFileNameOfFirstDocVersion; }
                set { _excludeVersionNumberFromFileNameOfFirstDocVersion = value; }
            }

            // methods
            public CaptureSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// When the row is missing, the default row written first stores "False" for the flag.
            /// An absent element leaves the flag at its current value. Present text must be a value
            /// bool.Parse accepts, such as "True" or "false", otherwise parsing throws.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionCaptureSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xdUserSettings = new XmlDocument();
                xdUserSettings.LoadXml(xks.XmlKeyValuePairs);

                XmlElement xeExcludeVersionNumberFromFileNameOfFirstDocVersion = xdUserSettings.DocumentElement[XmlKeyedSection.CaptureSettings.sXmlKeyExcludeVersionNumberFromFileNameOfFirstDocVersion];
                if (xeExcludeVersionNumberFromFileNameOfFirstDocVersion != null)
                    this.ExcludeVersionNumberFromFileNameOfFirstDocVersion = bool.Parse(xeExcludeVersionNumberFromFileNameOfFirstDocVersion.InnerText);
            }

            private string GetXml()
            {
                XmlDocument xdUserSettings = new XmlDocument();
                XmlNode xn = xdUserSettings.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionCaptureSettings, "");
                xdUserSettings.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyExcludeVersionNumberFromFileNameOfFirstDocVersion, "");
                // bool.ToString gives "True" or "False", both of which bool.Parse in Init accepts.
                xn.InnerText = this.ExcludeVersionNumberFromFileNameOfFirstDocVersion.ToString();
                xdUserSettings.DocumentElement.AppendChild(xn);

                return xdUserSettings.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionCaptureSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Holds MaxPrintDocuments, which stays 10 until a stored value overrides it.
        /// </summary>
        public class PrintSettings
        {
            private const string sXmlKeyMaxPrintDocuments = "MaxPrintDocuments";

            private XmlKeyedSection xks;

            // properties
            private int _MaxPrintDocuments = 10; // default
            public int MaxPrintDocuments
            {
                get { return _MaxPrintDocuments; }
                set { _MaxPrintDocuments = value; }
            }

            // methods
            public PrintSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// When the row is missing, the default 10 is saved first and then read back, so a new
            /// row round-trips to 10. A missing element keeps 10. Non-numeric text, or a number
            /// outside the int range, makes int.Parse throw.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionPrintSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xdUserSettings = new XmlDocument();
                xdUserSettings.LoadXml(xks.XmlKeyValuePairs);

                XmlElement xe = xdUserSettings.DocumentElement[XmlKeyedSection.PrintSettings.sXmlKeyMaxPrintDocuments];
                if (xe != null)
                    _MaxPrintDocuments = int.Parse(xdUserSettings.DocumentElement[XmlKeyedSection.PrintSettings.sXmlKeyMaxPrintDocuments].InnerText);
            }

            private string GetXml()
            {
                XmlDocument xdUserSettings = new XmlDocument();
                XmlNode xn = xdUserSettings.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionPrintSettings, "");
                xdUserSettings.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyMaxPrintDocuments, "");
                xn.InnerText = this.MaxPrintDocuments.ToString();
                xdUserSettings.DocumentElement.AppendChild(xn);

                return xdUserSettings.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionPrintSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Holds CheckOutLimit, which starts at 0 and is saved as 0 when the section row is first
        /// created.
        /// </summary>
        public class CheckOutSettings
        {
            private const string sXmlKeyCheckOutLimit = "CheckOutLimit";

            private XmlKeyedSection xks;

            // properties
            private int checkOutLimit;
            public int CheckOutLimit
            {
                get { return checkOutLimit; }
                set { checkOutLimit = value; }
            }

            // methods
            public CheckOutSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// An absent CheckOutLimit element keeps the current value. Non-integer text makes
            /// int.Parse throw.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionCheckOutSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xdUserSettings = new XmlDocument();
                xdUserSettings.LoadXml(xks.XmlKeyValuePairs);

                XmlElement xe = xdUserSettings.DocumentElement[XmlKeyedSection.CheckOutSettings.sXmlKeyCheckOutLimit];
                if (xe != null)
                    this.CheckOutLimit = int.Parse(xe.InnerText);
            }

            private string GetXml()
            {
                XmlDocument xdUserSettings = new XmlDocument();
                XmlNode xn = xdUserSettings.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionCheckOutSettings, "");
                xdUserSettings.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyCheckOutLimit, "");
                xn.InnerText = this.CheckOutLimit.ToString();
                xdUserSettings.DocumentElement.AppendChild(xn);

                return xdUserSettings.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionCheckOutSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Marked serializable, unlike the other nested classes here. Holds two flags plus the
        /// subject and body of an outgoing signature request email. When nothing usable is stored,
        /// the subject and body defaults come from the project resources.
        /// </summary>
        [Serializable]
        public class SignatureSettings
        {
            private const string sXmlKeyRequireAdminPrivilegeToDefineUpdateSignatureLocations = "RequireAdminPrivilegeToDefineUpdateSignatureLocations";
            private const string sXmlKeyOutgoingSignatureRequestEmailSubject = "OutgoingSignatureRequestEmailSubject";
            private const string sXmlKeyOutgoingSignatureRequestEmailBody = "OutgoingSignatureRequestEmailBody";
            private const string sXmlKeyFlattenToPdfAfterEachSignatorySigns = "FlattenToPdfAfterEachSignatorySigns";

            private XmlKeyedSection xks;

            // properties
            private bool requireAdminPrivilegeToDefineUpdateSignatureLocations;
            public bool RequireAdminPrivilegeToDefineUpdateSignatureLocations
            {
                get { return requireAdminPrivilegeToDefineUpdateSignatureLocations; }
                set { requireAdminPrivilegeToDefineUpdateSignatureLocations = value; }
            }

            private string outgoingSignatureRequestEmailSubject;
            public string OutgoingSignatureRequestEmailSubject
            {
                get { return outgoingSignatureRequestEmailSubject; }
                set { outgoingSignatureRequestEmailSubject = value; }
            }

            private string outgoingSignatureRequestEmailBody;
            public string OutgoingSignatureRequestEmailBody
            {
                get { return outgoingSignatureRequestEmailBody; }
                set { outgoingSignatureRequestEmailBody = value; }
            }

            private bool flattenToPdfAfterEachSignatorySigns;
            public bool FlattenToPdfAfterEachSignatorySigns
            {
                get { return flattenToPdfAfterEachSignatorySigns; }
                set { flattenToPdfAfterEachSignatorySigns = value; }
            }

            // methods
            public SignatureSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// On first creation all four properties still hold their type defaults when
            /// SaveSettings runs: the flags are false and the strings null. The flags are therefore
            /// written as "False", and the null strings as elements that read back empty and so
            /// take the resource defaults. Each flag is read only when its element exists, and its
            /// text must then be valid bool text.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionSignatureSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xdUserSettings = new XmlDocument();
                xdUserSettings.LoadXml(xks.XmlKeyValuePairs);

                XmlElement xeRequireAdminPrivileges = xdUserSettings.DocumentElement[XmlKeyedSection.SignatureSettings.sXmlKeyRequireAdminPrivilegeToDefineUpdateSignatureLocations];
                if (xeRequireAdminPrivileges != null)
                    this.RequireAdminPrivilegeToDefineUpdateSignatureLocations = bool.Parse(xeRequireAdminPrivileges.InnerText);

                XmlElement xeOutgoingSignatureRequestEmailSubject = xdUserSettings.DocumentElement[XmlKeyedSection.SignatureSettings.sXmlKeyOutgoingSignatureRequestEmailSubject];
                // A missing, empty or whitespace-only subject falls back to the resource default,
                // so a blank subject never survives a load. The body below follows the same rule.
                if (xeOutgoingSignatureRequestEmailSubject == null || string.IsNullOrWhiteSpace(xeOutgoingSignatureRequestEmailSubject.InnerText))
                    this.OutgoingSignatureRequestEmailSubject = Properties.Resources.signatures_SignatureRequestEmailSubjectDefault;
                else
                    this.OutgoingSignatureRequestEmailSubject = xeOutgoingSignatureRequestEmailSubject.InnerText;

                XmlElement xeOutgoingSignatureRequestEmailBody = xdUserSettings.DocumentElement[XmlKeyedSection.SignatureSettings.sXmlKeyOutgoingSignatureRequestEmailBody];
                if (xeOutgoingSignatureRequestEmailBody == null || string.IsNullOrWhiteSpace(xeOutgoingSignatureRequestEmailBody.InnerText))
                    this.OutgoingSignatureRequestEmailBody = Properties.Resources.signatures_SignatureRequestEmailBodyDefault;
                else
                    this.OutgoingSignatureRequestEmailBody = xeOutgoingSignatureRequestEmailBody.InnerText;

                XmlElement xeflattenToPDF = xdUserSettings.DocumentElement[XmlKeyedSection.SignatureSettings.sXmlKeyFlattenToPdfAfterEachSignatorySigns];
                if (xeflattenToPDF != null)
                    this.FlattenToPdfAfterEachSignatorySigns = bool.Parse(xeflattenToPDF.InnerText);
            }

            /// <summary>
            /// Omits the subject and body elements when they equal the resource defaults, so only
            /// customised text is stored. Init restores the default for a missing element, which
            /// keeps the round trip stable: a default subject is saved as nothing and read back as
            /// whatever the resource default is at load time.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xdUserSettings = new XmlDocument();
                XmlNode xn = xdUserSettings.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionSignatureSettings, "");
                xdUserSettings.AppendChild(xn);

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyRequireAdminPrivilegeToDefineUpdateSignatureLocations, "");
                xn.InnerText = this.RequireAdminPrivilegeToDefineUpdateSignatureLocations.ToString();
                xdUserSettings.DocumentElement.AppendChild(xn);

                // On strings, != compares values ordinally, not references, so this is an exact
                // text match against the resource string.
                if (this.OutgoingSignatureRequestEmailSubject != Properties.Resources.signatures_SignatureRequestEmailSubjectDefault)
                {
                    xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyOutgoingSignatureRequestEmailSubject, "");
                    xn.InnerText = this.OutgoingSignatureRequestEmailSubject;
                    xdUserSettings.DocumentElement.AppendChild(xn);
                }

                if (this.OutgoingSignatureRequestEmailBody != Properties.Resources.signatures_SignatureRequestEmailBodyDefault)
                {
                    xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyOutgoingSignatureRequestEmailBody, "");
                    xn.InnerText = this.OutgoingSignatureRequestEmailBody;
                    xdUserSettings.DocumentElement.AppendChild(xn);
                }

                xn = xdUserSettings.CreateNode(XmlNodeType.Element, sXmlKeyFlattenToPdfAfterEachSignatorySigns, "");
                xn.InnerText = this.FlattenToPdfAfterEachSignatorySigns.ToString();
                xdUserSettings.DocumentElement.AppendChild(xn);

                return xdUserSettings.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionSignatureSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Viewer settings handled with LINQ to XML rather than XmlDocument. Holds an enable flag,
        /// a service location, a guest viewer-only flag and a list of supported file extensions.
        /// </summary>
        public class ContentViewerSettings
        {
            private XmlKeyedSection xks;
            public bool UseContentViewer { get; set; }
            public string ServiceLocation { get; set; }
            public bool GuestsViewerOnlyAccess { get; set; }
            public List<string> SupportedFileExtensions { get; set; }
            /// <summary>
            /// Default comma-separated extension list. It is split into SupportedFileExtensions
            /// whenever no stored list exists.
            /// </summary>
            private string defaultSupportedFileExtentions = "001,002,2000,301,302,apf,art,arw,avs,awd,bfx,bib,bmp,cal,ccitt_g3,ccitt_g4,cin,cmyk,cmyka,crw,csv,cur,cut,dbf,dcm,dcr,dcx,dcx,dib,dif,doc,doc6,doc95,docbook,docx,dpx,ds,dwf,dwg,dxf,ed,emf,epdf,epi,eps,eps2,eps3,epsf,epsi,eps_bitmap,ept,exr,fax,fits,fmf,fxd,fxm,fxr,fxs,g3,g31,g32,g3f,g3f,g3n,g4,gfx,gif,gp4,gray,hald,hrz,html,ico,ig4,img,info,jng,jp2,jpc,jpeg,jpg,latex,mat,met,mh,miff,mil,mmr,mono,mpc,mr,mrw,msl,mtv,mvg,nef,odd,odg,odp,ods,odt,ooxml,orf,otb,otg,ott,p7,palm,pam,pbm,pcd,pcds,pcl,pct,pcx,pdb,pdf,pef,pfa,pfb,pfm,pgm,picon,pict,pix,png,png24,png32,png8,pnm,pot,ppm,ppt,pptx,ps,ps2,ps3,psd,psw,ptif,pts,pwp,pxl,rad,raf,ras,raw,rgb,rgba,rla,rle,rtf,sct,sda,sdc,sdc3,sdc4,sdd,sdd3,sdd4,sdw,sdw3,sdw4,sfw,sgi,slk,sql,stc,std,sti,stp,stw,sun,svg,svm,sxc,sxd,sxd3,sxd5,sxi,sxw,text,tga,tif,tiff,tim,ttf,txt,uil,uyvy,vicar,viff,vor,vor3,vor4,vor5,wbmp,wmf,wpg,x,x3f,xbm,xcf,xhtml,xls,xls5,xls95,xlsx,xlt,xlt5,xlt95,xpm,xpm,xwd,ycbcr,ycbcra,yuv";

            /// <summary>
            /// Defaults are set before Init so that, when the section row does not exist, the
            /// SaveSettings call in Init writes them. These are viewer off, a fixed local service
            /// location, the default extension list, and GuestsViewerOnlyAccess false, the bool
            /// default. Init then overwrites every property with what it reads.
            /// </summary>
            public ContentViewerSettings()
            {
                xks = new XmlKeyedSection();
                var user = new Licensing.UserLicense();
                UseContentViewer = false;
                SupportedFileExtensions = defaultSupportedFileExtentions.Split(',').ToList();
                ServiceLocation = "http://localhost:18680";
                Init();
            }

            /// <summary>
            /// UseContentViewer and ServiceLocation are required, because First() throws if either
            /// element is missing. The other two are optional. A missing GuestsViewerOnlyAccess
            /// reads as true, though a row created here stores false. A missing extension list is
            /// replaced by the default and saved straight away, so the next load finds it.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionContentViewerSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                var xmlDoc = System.Xml.Linq.XDocument.Parse(xks.XmlKeyValuePairs);
                // bool.Parse ignores case, so the lowercase "true"/"false" that XElement writes
                // parses correctly.
                UseContentViewer = bool.Parse(xmlDoc.Descendants("UseContentViewer").First().Value);
                ServiceLocation = xmlDoc.Descendants("ServiceLocation").First().Value;

                if (xmlDoc.Descendants("GuestsViewerOnlyAccess").FirstOrDefault() != null)
                    GuestsViewerOnlyAccess = bool.Parse(xmlDoc.Descendants("GuestsViewerOnlyAccess").First().Value);
                else
                    GuestsViewerOnlyAccess = true;

                if (xmlDoc.Descendants("SupportedFileExtensions").FirstOrDefault() != null)
                    SupportedFileExtensions = xmlDoc.Descendants("SupportedFileExtensions").FirstOrDefault().Value.Split(',').ToList();
                else
                {
                    SupportedFileExtensions = defaultSupportedFileExtentions.Split(',').ToList();
                    SaveSettings();
                }
            }

            /// <summary>
            /// Joins SupportedFileExtensions with commas, the same separator Init splits on, so an
            /// extension that itself contains a comma would come back as two entries. The XML is
            /// returned indented by XDocument.ToString.
            /// </summary>
            private string GetXml()
            {
                var xmlDoc = new System.Xml.Linq.XDocument(
                    new System.Xml.Linq.XElement(XmlKeyedSection.sXmlSectionContentViewerSettings,
                        new System.Xml.Linq.XElement("UseContentViewer", UseContentViewer),
                        new System.Xml.Linq.XElement("ServiceLocation", ServiceLocation),
                        new System.Xml.Linq.XElement("GuestsViewerOnlyAccess", GuestsViewerOnlyAccess),
                        new System.Xml.Linq.XElement("SupportedFileExtensions", string.Join(",",SupportedFileExtensions.ToArray()))));

                return xmlDoc.ToString();
            }

            /// <summary>
            /// Stores the row under the section Id. Callers use it after changing properties, and
            /// Init uses it when creating the row or filling in a missing extension list.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionContentViewerSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        /// <summary>
        /// Two flags in the ConversionSettings section, both false until loaded.
        /// </summary>
        public class ConversionSettings
        {
            private const string sXmlKeyEnableConversionFileBuilding = "EnableConversionFileBuilding";
            private const string sXmlKeyDisableQCardDetectionGlobally = "DisableQCardDetectionGlobally";

            private XmlKeyedSection xks;

            // properties
            private bool _enableConversionFileBuilding;
            public bool EnableConversionFileBuilding
            {
                get { return _enableConversionFileBuilding; }
                set { _enableConversionFileBuilding = value; }
            }

            bool _disableQCardDetectionGlobally;
            public bool DisableQCardDetectionGlobally
            {
                get { return _disableQCardDetectionGlobally; }
                set { _disableQCardDetectionGlobally = value; }
            }

            // methods
            public ConversionSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            private void Init()
            {
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionConversionSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // The try/catch sets EnableConversionFileBuilding to false when its element is
                // missing, which gives a null reference, or when its text is not a valid bool. The
                // constructor does not fail in either case. DisableQCardDetectionGlobally below
                // only skips a missing element and still throws on invalid text.
                try
                {
                    this.EnableConversionFileBuilding = bool.Parse(xmlDoc.DocumentElement[XmlKeyedSection.ConversionSettings.sXmlKeyEnableConversionFileBuilding].InnerText);
                }
                catch
                {
                    this.EnableConversionFileBuilding = false;
                }

                XmlElement xeDisableQCardDetectionGlobally = xmlDoc.DocumentElement[XmlKeyedSection.ConversionSettings.sXmlKeyDisableQCardDetectionGlobally];
                if (xeDisableQCardDetectionGlobally != null)
                    this.DisableQCardDetectionGlobally = bool.Parse(xeDisableQCardDetectionGlobally.InnerText);
            }

            /// <summary>
            /// Writes both flags as "True"/"False" under the section root, using the element names
            /// Init reads.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoz = new XmlDocument();
                XmlNode xn = xmlDoz.CreateNode(XmlNodeType.Element, XmlKeyedSection.sXmlSectionConversionSettings, "");
                xmlDoz.AppendChild(xn);

                xn = xmlDoz.CreateNode(XmlNodeType.Element, sXmlKeyEnableConversionFileBuilding, "");
                xn.InnerText = this.EnableConversionFileBuilding.ToString();
                xmlDoz.DocumentElement.AppendChild(xn);

                xn = xmlDoz.CreateNode(XmlNodeType.Element, sXmlKeyDisableQCardDetectionGlobally, "");
                xn.InnerText = this.DisableQCardDetectionGlobally.ToString();
                xmlDoz.DocumentElement.AppendChild(xn);

                return xmlDoz.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = XmlKeyedSection.sXmlSectionConversionSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }
        }

        public partial class CaptureUISettings
        {
            /// <summary>
            /// Element names for the capture UI flags stored in the CaptureUISettings section.
            /// </summary>
            private const string sXmlKeyCaptureUIShowDirectScan = "CaptureUIShowDirectScan";
            private const string sXmlKeyCaptureUIShowQCard = "CaptureUIShowQCard";
            private const string sXmlKeyCaptureUIShowQCardPacket = "CaptureUIShowQCardPacket";
            private const string sXmlKeyCaptureUIShowDocTypeQCard = "CaptureUIShowDocTypeQCard";
            private const string sXmlKeyCaptureUIShowElectronic = "CaptureUIShowElectronic";
            private const string sXmlKeyCaptureUIShowForm = "CaptureUIShowForm";
            private const string sXmlKeyCaptureUIShowZonal = "CaptureUIShowZonal";
            private const string sXmlKeyCaptureUIShowMethodPreCapture = "CaptureUIShowMethodPreCapture";
            private const string sXmlKeyCaptureUIShowMethodPostCapture = "CaptureUIShowMethodPostCapture";
            private const string sXmlKeyCaptureUIShowMethodVersatile = "CaptureUIShowMethodVersatile";
            private const string sXmlKeyCaptureUIShowMethodOcrOnly = "CaptureUIShowMethodOcrOnly";
            private const string sXmlKeyCaptureUIUpdateFormPreviewOnFieldTab = "CaptureUIUpdateFormPreviewOnFieldTab";
            private const string sXmlKeyCaptureUIUpdateFormPreviewOnFieldEnter = "CaptureUIUpdateFormPreviewOnFieldEnter";
            private const string sXmlKeyCaptureUIIncludeSubmitButtonOnDownloadAction = "CaptureUIIncludeSubmitButtonOnDownloadAction";
            private const string sXmlKeyCaptureUIDisplayInternalSubmitFeedback = "CaptureUIDisplayInternalSubmitFeedback";

            private XmlKeyedSection xks;

            // properties
            private bool _captureUIUpdateFormPreviewOnFieldTab;
            /// <summary>
            /// Backing fields for the capture UI flags. This field and the tab-update field just
            /// above start false. All the others start true, so before any stored value is applied
            /// every Show option and the remaining flags are on.
            /// </summary>
            private bool _captureUIIncludeSubmitButtonOnDownloadAction;
            private bool captureUIShowDirectScan = true;
            private bool captureUIShowQCard = true;
            private bool captureUIShowQCardPacket = true;
            private bool captureUIShowDocTypeQCard = true;
            private bool captureUIShowElectronic = true;
            private bool captureUIShowForm = true;
            private bool captureUIShowZonal = true;
            private bool _captureUIShowMethodPreCapture = true;
            private bool _captureUIShowMethodPostCapture = true;
            private bool _captureUIShowMethodVersatile = true;
            private bool _captureUIShowMethodOcrOnly = true;
            private bool _captureUIUpdateFormPreviewOnFieldEnter = true;
            private bool _captureUIDisplayInternalSubmitFeedback = true;

            // methods
            public CaptureUISettings()
            {
                // Creates the backing section object before Init runs, as the other nested
                // settings classes do.
                xks = new XmlKeyedSection();
                Init();
            }
        }
	}
}
