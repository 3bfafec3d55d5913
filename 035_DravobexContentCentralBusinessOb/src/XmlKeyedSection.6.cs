/*
 * Nested settings classes, each mapping one keyed row of the XML sections table to typed
 * properties. Each class keeps its own XmlKeyedSection record. The public constructor loads the
 * row by its section key. If no row exists, it adds one, saves it with XML built from the field
 * defaults, and then parses the stored XML into properties. Callers change properties and call
 * SaveSettings, which rebuilds the whole XML document from the current values (one child element
 * per key under a root named after the section) and saves the record. Readers find elements by
 * name, so element order does not matter, and optional keys that are absent keep their field
 * default.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Xml;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class XmlKeyedSection : esXmlKeyedSection
	{
        #region Class DocPropsSettings
        /// <summary>
        /// Document property settings kept in the row keyed by sXmlSectionDocPropsSettings. It can
        /// be built two ways: the public constructor loads or creates the row through the entity,
        /// while the internal constructor takes a timeout and cancellation token and only reads. It
        /// is the only nested class here marked serializable.
        /// </summary>
        [Serializable]
        public class DocPropsSettings
        {
            /// <summary>
            /// Element names of each setting inside the section XML; GetXml writes them and
            /// ReadSettings looks them up by the same name. Renaming one means a value already
            /// stored under the old name is no longer found on load.
            /// </summary>
            const string sXmlKeyAllowUpdateDuringCheckOut = "AllowUpdateDuringCheckOut";
            const string sXmlKeyAllowEmptyValues = "AllowEmptyValues";
            const string sXmlKeyAllowCatalogChangeAfterCapture = "AllowCatalogChangeAfterCapture";
            const string sXmlKeyAllowDocTypeChangeAfterCapture = "AllowDocTypeChangeAfterCapture";
            const string sXmlKeyAllowAutoCaptureDateEdit = "AllowAutoCaptureDateEdit";
            const string sXmlKeyDisplayTimeComponentOfDateInDocumentLists = "DisplayTimeComponentOfDateInDocumentLists";
            const string sXmlKeyAlwaysAllowCaptureFormFieldChanges = "AlwaysAllowCaptureFormFieldChanges";
            const string sXmlKeyAllowAdminOnlySystemFieldsForUsers = "AllowAdminOnlySystemFieldsForUsers";
            const string sXmlKeyAllowMultipleSelectionDropDownLists = "AllowMultipleSelectionDropDownLists";
            const string sXmlKeyAllowOnDemandDropDownLists = "AllowOnDemandDropDownLists";
            const string sXmlKeyDropDownChoiceItemsPerPage = "DropDownChoiceItemsPerPage";
            const string sXmlKeyDropDownStateFixDelayInMilliseconds = "DropDownStateFixDelayInMilliseconds";
            const string sXmlKeyAllowFieldMappingToOutlook = "AllowFieldMappingToOutlook";
            const string sXmlKeyHoldCommittedValuesInCodingQueue = "HoldCommittedValuesInCodingQueue";
            const string sXmlKeyUseContainsFilterStyleInOnDemandComboBox = "UseContainsFilterStyleInOnDemandComboBox";
            const string sXmlKeyAllowMetadataEditPermissionWithoutViewPermission = "AllowMetadataEditPermissionWithoutViewPermission";
            const string sXmlKeyEnableFieldForLimitingPermissions = "EnableFieldForLimitingPermissions";
            const string sXmlKeyGlobalDocTypeFieldIdForLimitingPermissions = "GlobalDocTypeFieldIdForLimitingPermissions";
            const string sXmlKeyHideFolderWhenNoVisibleFilesWithin = "HideFolderWhenNoVisibleFilesWithin";
            const string sXmlKeyUseExactDateFormatRegardlessOfRegion = "UseExactDateFormatRegardlessOfRegion";

            /// <summary>
            /// Entity row this instance loads from and saves to; SaveSettings sets its Id and
            /// XmlKeyValuePairs before calling Save.
            /// </summary>
            XmlKeyedSection xks = null;

            /// <summary>
            /// Field initializers are the defaults: a newly created row is saved with them, and
            /// they stay in force when older XML lacks a key. Some default to true, such as
            /// allowDocTypeChangeAfterCapture, allowAutoCaptureDateEdit and
            /// alwaysAllowCaptureFormFieldChanges.
            /// </summary>
            bool allowUpdateDuringCheckOut = false;
            bool allowEmptyValues = false;
            bool allowCatalogChangeAfterCapture = false;
            bool allowDocTypeChangeAfterCapture = true;
            bool allowAutoCaptureDateEdit = true;
            bool displayTimeComponentOfDateInDocumentLists = false;
            bool alwaysAllowCaptureFormFieldChanges = true;
            bool allowAdminOnlySystemFieldsForUsers = false;
            bool allowMultipleSelectionDropDownLists = false;
            bool allowOnDemandDropDownLists = false;
            /// <summary>
            /// Both integer defaults are 100; the initializer assigns the field directly, so the
            /// floor in the DropDownChoiceItemsPerPage setter only applies to later assignments and
            /// loads.
            /// </summary>
            int dropDownChoiceItemsPerPage = 100;
            int dropDownStateFixDelayInMilliseconds = 100;
            bool allowFieldMappingToOutlook = false;
            bool holdCommittedValuesInCodingQueue = false;
            bool useContainsFilterStyleInOnDemandComboBox = false;
            bool allowMetadataEditPermissionWithoutViewPermission = false;
            bool enableFieldForLimitingPermissions = false;
            /// <summary>
            /// Null means no field is configured; GetXml writes it as an empty element and
            /// ReadSettings leaves it null when the element text is empty.
            /// </summary>
            Guid? globalDocTypeFieldIdForLimitingPermissions = null;
            bool hideFolderWhenNoVisibleFilesWithin = false;
            bool useExactDateFormatRegardlessOfRegion = false;

            /// <summary>
            /// Loads the settings row, first creating and saving one with the default values if the
            /// key is not found, so constructing this writes to the database on first use.
            /// </summary>
            public DocPropsSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// Read-only load path: LoadXmlReadOnly receives the section key, timeout and token and
            /// returns the XML text or null. On null every property keeps its field default. It
            /// never calls Init, so no row is created or saved here, and xks is a new entity on
            /// which no load is called.
            /// </summary>
            internal DocPropsSettings(int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
            {
                xks = new XmlKeyedSection();

                // Uses the same section key that Init passes to LoadByPrimaryKey, so both
                // construction paths read the same row.
                string xml = LoadXmlReadOnly(sXmlSectionDocPropsSettings, timeoutSeconds, cancellationToken);
                if (xml != null)
                {
                    // ReadSettings applies the same rules here as from Init, including the
                    // requirement that the first key be present.
                    ReadSettings(xml);
                }
            }

            /// <summary>
            /// Ensures a row exists, then fills properties from it. On the create path SaveSettings
            /// must run before ReadSettings so that XmlKeyValuePairs already holds XML built from
            /// the field defaults when it is parsed; that round trip leaves every property at its
            /// default.
            /// </summary>
            private void Init()
            {
                // should always be a record in the xml sections table for these options...
                xks = new XmlKeyedSection();
                // LoadByPrimaryKey returns false when no row has the section key; AddNew then
                // starts a new row for SaveSettings to fill in and save.
                if (!xks.LoadByPrimaryKey(sXmlSectionDocPropsSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }
                ReadSettings(xks.XmlKeyValuePairs);
            }

            /// <summary>
            /// Parses the section XML and assigns each key that is found through its property
            /// setter, so setter rules such as the DropDownChoiceItemsPerPage floor apply to loaded
            /// values too. bool.Parse accepts only true or false in any letter case, and int.Parse
            /// and Guid.Parse throw on malformed text, so one bad value stops the load before the
            /// keys after it are read.
            /// </summary>
            private void ReadSettings(string xml)
            {
                // this part is written to be backward compatible with config XML generated in previous versions
                // when adding new settings, the system should be able to handle missing missing values and provide a default
                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws on text that is not a well-formed XML document, so the stored
                // value must be a complete document with a root element.
                xmlDoc.LoadXml(xml);

                // This first key has no null check: if the element is absent the indexer returns
                // null and reading InnerText throws, so every stored XML must contain
                // AllowUpdateDuringCheckOut. All later keys are optional.
                AllowUpdateDuringCheckOut = bool.Parse(xmlDoc.DocumentElement[sXmlKeyAllowUpdateDuringCheckOut].InnerText);
                XmlElement node;
                // From here on, a missing element leaves the property at its current value, which
                // is the field default when this runs from a constructor.
                node = xmlDoc.DocumentElement[sXmlKeyAllowEmptyValues];
                if (node != null)
                {
                    AllowEmptyValues = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowCatalogChangeAfterCapture];
                if (node != null)
                {
                    AllowCatalogChangeAfterCapture = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowDocTypeChangeAfterCapture];
                if (node != null)
                {
                    AllowDocTypeChangeAfterCapture = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowAutoCaptureDateEdit];
                if (node != null)
                {
                    AllowAutoCaptureDateEdit = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyDisplayTimeComponentOfDateInDocumentLists];
                if (node != null)
                {
                    DisplayTimeComponentOfDateInDocumentLists = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAlwaysAllowCaptureFormFieldChanges];
                if (node != null)
                {
                    AlwaysAllowCaptureFormFieldChanges = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowAdminOnlySystemFieldsForUsers];
                if (node != null)
                {
                    AllowAdminOnlySystemFieldsForUsers = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowMultipleSelectionDropDownLists];
                if (node != null)
                {
                    AllowMultipleSelectionDropDownLists = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowOnDemandDropDownLists];
                if (node != null)
                {
                    AllowOnDemandDropDownLists = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyDropDownChoiceItemsPerPage];
                // Routed through the setter, so a stored value of 30 loads as 25, while 75 loads
                // as 75.
                if (node != null)
                {
                    DropDownChoiceItemsPerPage = int.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyDropDownStateFixDelayInMilliseconds];
                if (node != null)
                {
                    DropDownStateFixDelayInMilliseconds = int.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowFieldMappingToOutlook];
                if (node != null)
                {
                    AllowFieldMappingToOutlook = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyHoldCommittedValuesInCodingQueue];
                if (node != null)
                {
                    HoldCommittedValuesInCodingQueue = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyUseContainsFilterStyleInOnDemandComboBox];
                if (node != null)
                {
                    UseContainsFilterStyleInOnDemandComboBox = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyAllowMetadataEditPermissionWithoutViewPermission];
                if (node != null)
                {
                    AllowMetadataEditPermissionWithoutViewPermission = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyEnableFieldForLimitingPermissions];
                if (node != null)
                {
                    EnableFieldForLimitingPermissions = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyGlobalDocTypeFieldIdForLimitingPermissions];
                if (node != null)
                {
                    // this could be an empty string if not yet configured
                    if (string.IsNullOrEmpty(node.InnerText) == false)
                    {
                        // Guid.Parse accepts the hyphenated form that Guid.ToString produces in
                        // GetXml, so a saved id reads back unchanged.
                        GlobalDocTypeFieldIdForLimitingPermissions = Guid.Parse(node.InnerText);
                    }
                }
                node = xmlDoc.DocumentElement[sXmlKeyHideFolderWhenNoVisibleFilesWithin];
                if (node != null)
                {
                    HideFolderWhenNoVisibleFilesWithin = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyUseExactDateFormatRegardlessOfRegion];
                if (node != null)
                {
                    UseExactDateFormatRegardlessOfRegion = bool.Parse(node.InnerText);
                }
            }

            /// <summary>
            /// Builds the section XML from scratch from the current property values: a root element
            /// named by the section key with one child per setting. Every key is written on each
            /// save, so after one save through this method a row carries all keys, including ones
            /// its older XML lacked.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root;
                XmlNode node;

                // CreateNode with an empty namespace URI yields plain element names, which is how
                // ReadSettings looks them up through the DocumentElement indexer.
                root = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionDocPropsSettings, "");
                xmlDoc.AppendChild(root);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowUpdateDuringCheckOut, "");
                // bool.ToString yields True or False, which bool.Parse reads back in ReadSettings.
                node.InnerText = AllowUpdateDuringCheckOut.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowEmptyValues, "");
                node.InnerText = AllowEmptyValues.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowCatalogChangeAfterCapture, "");
                node.InnerText = AllowCatalogChangeAfterCapture.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowDocTypeChangeAfterCapture, "");
                node.InnerText = AllowDocTypeChangeAfterCapture.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowAutoCaptureDateEdit, "");
                node.InnerText = AllowAutoCaptureDateEdit.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyDisplayTimeComponentOfDateInDocumentLists, "");
                node.InnerText = DisplayTimeComponentOfDateInDocumentLists.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAlwaysAllowCaptureFormFieldChanges, "");
                node.InnerText = AlwaysAllowCaptureFormFieldChanges.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowAdminOnlySystemFieldsForUsers, "");
                node.InnerText = AllowAdminOnlySystemFieldsForUsers.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowMultipleSelectionDropDownLists, "");
                node.InnerText = AllowMultipleSelectionDropDownLists.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowOnDemandDropDownLists, "");
                node.InnerText = AllowOnDemandDropDownLists.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyDropDownChoiceItemsPerPage, "");
                node.InnerText = DropDownChoiceItemsPerPage.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyDropDownStateFixDelayInMilliseconds, "");
                node.InnerText = DropDownStateFixDelayInMilliseconds.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowFieldMappingToOutlook, "");
                node.InnerText = AllowFieldMappingToOutlook.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyHoldCommittedValuesInCodingQueue, "");
                node.InnerText = HoldCommittedValuesInCodingQueue.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyUseContainsFilterStyleInOnDemandComboBox, "");
                node.InnerText = UseContainsFilterStyleInOnDemandComboBox.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowMetadataEditPermissionWithoutViewPermission, "");
                node.InnerText = AllowMetadataEditPermissionWithoutViewPermission.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyEnableFieldForLimitingPermissions, "");
                node.InnerText = EnableFieldForLimitingPermissions.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyGlobalDocTypeFieldIdForLimitingPermissions, "");
                // A null Guid? converts to an empty string here, giving an empty element that
                // ReadSettings treats as not configured.
                node.InnerText = GlobalDocTypeFieldIdForLimitingPermissions.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyHideFolderWhenNoVisibleFilesWithin, "");
                node.InnerText = HideFolderWhenNoVisibleFilesWithin.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyUseExactDateFormatRegardlessOfRegion, "");
                node.InnerText = UseExactDateFormatRegardlessOfRegion.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                // OuterXml returns the document as one string; no XML declaration was added, so
                // the stored text starts at the root element.
                return xmlDoc.OuterXml;
            }

            /// <summary>
            /// Persists every property by replacing the whole XmlKeyValuePairs text. Id is assigned
            /// on every call, which is also what gives a row just created by AddNew in Init its key
            /// before its first save.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionDocPropsSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }

            public bool AllowUpdateDuringCheckOut
            {
                get
                {
                    return allowUpdateDuringCheckOut;
                }
                set
                {
                    allowUpdateDuringCheckOut = value;
                }
            }

            public bool AllowEmptyValues
            {
                get
                {
                    return allowEmptyValues;
                }
                set
                {
                    allowEmptyValues = value;
                }
            }

            public bool AllowCatalogChangeAfterCapture
            {
                get
                {
                    return allowCatalogChangeAfterCapture;
                }
                set
                {
                    allowCatalogChangeAfterCapture = value;
                }
            }

            public bool AllowDocTypeChangeAfterCapture
            {
                get
                {
                    return allowDocTypeChangeAfterCapture;
                }
                set
                {
                    allowDocTypeChangeAfterCapture = value;
                }
            }

            public bool AllowAutoCaptureDateEdit
            {
                get
                {
                    return allowAutoCaptureDateEdit;
                }
                set
                {
                    allowAutoCaptureDateEdit = value;
                }
            }

            public bool DisplayTimeComponentOfDateInDocumentLists
            {
                get
                {
                    return displayTimeComponentOfDateInDocumentLists;
                }
                set
                {
                    displayTimeComponentOfDateInDocumentLists = value;
                }
            }

            public bool AlwaysAllowCaptureFormFieldChanges
            {
                get
                {
                    return alwaysAllowCaptureFormFieldChanges;
                }
                set
                {
                    alwaysAllowCaptureFormFieldChanges = value;
                }
            }

            public bool AllowAdminOnlySystemFieldsForUsers
            {
                get
                {
                    return allowAdminOnlySystemFieldsForUsers;
                }
                set
                {
                    allowAdminOnlySystemFieldsForUsers = value;
                }
            }

            public bool AllowMultipleSelectionDropDownLists
            {
                get
                {
                    return allowMultipleSelectionDropDownLists;
                }
                set
                {
                    allowMultipleSelectionDropDownLists = value;
                }
            }

            public bool AllowOnDemandDropDownLists
            {
                get
                {
                    return allowOnDemandDropDownLists;
                }
                set
                {
                    allowOnDemandDropDownLists = value;
                }
            }

            public int DropDownChoiceItemsPerPage
            {
                get
                {
                    return dropDownChoiceItemsPerPage;
                }
                set
                {
                    dropDownChoiceItemsPerPage = value;
                    // Any value under 50 is stored as 25: 49 becomes 25, 50 stays 50, and 0 or -10
                    // become 25. Values of 50 and above are kept, with no upper bound.
                    if (dropDownChoiceItemsPerPage < 50)
                    {
                        dropDownChoiceItemsPerPage = 25;
                    }
                }
            }

            public int DropDownStateFixDelayInMilliseconds
            {
                get
                {
                    return dropDownStateFixDelayInMilliseconds;
                }
                set
                {
                    dropDownStateFixDelayInMilliseconds = value;
                }
            }

            public bool AllowFieldMappingToOutlook
            {
                get
                {
                    return allowFieldMappingToOutlook;
                }
                set
                {
                    allowFieldMappingToOutlook = value;
                }
            }

            public bool HoldCommittedValuesInCodingQueue
            {
                get
                {
                    return holdCommittedValuesInCodingQueue;
                }
                set
                {
                    holdCommittedValuesInCodingQueue = value;
                }
            }

            public bool UseContainsFilterStyleInOnDemandComboBox
            {
                get
                {
                    return useContainsFilterStyleInOnDemandComboBox;
                }
                set
                {
                    useContainsFilterStyleInOnDemandComboBox = value;
                }
            }

            public bool AllowMetadataEditPermissionWithoutViewPermission
            {
                get
                {
                    return allowMetadataEditPermissionWithoutViewPermission;
                }
                set
                {
                    allowMetadataEditPermissionWithoutViewPermission = value;
                }
            }

            public bool EnableFieldForLimitingPermissions
            {
                get
                {
                    return enableFieldForLimitingPermissions;
                }
                set
                {
                    enableFieldForLimitingPermissions = value;
                }
            }

            public Guid? GlobalDocTypeFieldIdForLimitingPermissions
            {
                get
                {
                    return globalDocTypeFieldIdForLimitingPermissions;
                }
                set
                {
                    globalDocTypeFieldIdForLimitingPermissions = value;
                }
            }

            public bool HideFolderWhenNoVisibleFilesWithin
            {
                get
                {
                    return hideFolderWhenNoVisibleFilesWithin;
                }
                set
                {
                    hideFolderWhenNoVisibleFilesWithin = value;
                }
            }

            public bool UseExactDateFormatRegardlessOfRegion
            {
                get
                {
                    return useExactDateFormatRegardlessOfRegion;
                }
                set
                {
                    useExactDateFormatRegardlessOfRegion = value;
                }
            }
        } // class DocPropsSettings
        #endregion

        #region Class DocTypeAdminSettings
        /// <summary>
        /// Doc type administration settings stored under sXmlSectionDocTypeAdminSettings with a
        /// single key. It follows the same load-or-create and SaveSettings pattern as
        /// DocPropsSettings but parses inline in Init.
        /// </summary>
        public class DocTypeAdminSettings
        {
            const string sXmlKeyAllowManageDocTypeMembership = "AllowManageDocTypeMembership";

            XmlKeyedSection xks = null;
            /// <summary>
            /// Default written when the row is first created.
            /// </summary>
            bool allowManageDocTypeMembership = false;

            public DocTypeAdminSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// Creates the row with the default value when the key is not found, then reads it
            /// back. The one key has no null check, so XML lacking the AllowManageDocTypeMembership
            /// element throws on InnerText, and text other than true or false throws from
            /// bool.Parse.
            /// </summary>
            private void Init()
            {
                // should always be a record in the xml sections table for these options...
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(sXmlSectionDocTypeAdminSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);
                AllowManageDocTypeMembership = bool.Parse(xmlDoc.DocumentElement[sXmlKeyAllowManageDocTypeMembership].InnerText);
            }

            /// <summary>
            /// Rebuilds the section XML with a root named by the section key and the single child
            /// element.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root;
                XmlNode node;

                root = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionDocTypeAdminSettings, "");
                xmlDoc.AppendChild(root);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowManageDocTypeMembership, "");
                node.InnerText = AllowManageDocTypeMembership.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            /// <summary>
            /// Overwrites the row's XML with the current value and saves; Id is set so that a row
            /// just added in Init is saved under the section key.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionDocTypeAdminSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }

            public bool AllowManageDocTypeMembership
            {
                get
                {
                    return allowManageDocTypeMembership;
                }
                set
                {
                    allowManageDocTypeMembership = value;
                }
            }
        } // class DocTypeAdminSettings
        #endregion

        #region Class EventLog
        /// <summary>
        /// Event log settings kept in the row keyed by sXmlSectionEventLog with one PurgeDays
        /// value, following the same load-or-create and SaveSettings pattern.
        /// </summary>
        public class EventLog
        {
            const string sXmlKeyPurgeDays = "PurgeDays";

            XmlKeyedSection xks = null;
            /// <summary>
            /// Kept as raw text and never parsed to a number in this class; the empty-string
            /// default is what a newly created row stores.
            /// </summary>
            string purgeDays = "";

            public EventLog()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// Creates the row on first use, then reads PurgeDays. The element is required: if it
            /// is absent the indexer returns null and InnerText throws. An empty element reads back
            /// as an empty string, matching the default.
            /// </summary>
            private void Init()
            {
                // should always be a record in the xml sections table for these options...
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(sXmlSectionEventLog))
                {
                    xks.AddNew();
                    SaveSettings();
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);
                PurgeDays = xmlDoc.DocumentElement[sXmlKeyPurgeDays].InnerText;
            }

            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root;
                XmlNode node;

                root = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionEventLog, "");
                xmlDoc.AppendChild(root);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyPurgeDays, "");
                // The text is written as given, so whatever string a caller sets is saved without
                // any check that it is numeric.
                node.InnerText = PurgeDays;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public void SaveSettings()
            {
                xks.Id = sXmlSectionEventLog;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }

            public string PurgeDays
            {
                get
                {
                    return purgeDays;
                }
                set
                {
                    purgeDays = value;
                }
            }
        } // class EventLog
        #endregion

        #region Class FaxSettings
        public partial class FaxSettings
        {
            /// <summary>
            /// Fax server and delivery confirmation settings, stored under sXmlSectionFaxSettings.
            /// These constants name the XML elements; ConfirmationHostname is the element that
            /// backs the ConfirmationPop3Host property.
            /// </summary>
            const string sXmlKeyServerType = "ServerType";
            const string sXmlKeyServerAddress = "ServerAddress";
            const string sXmlKeyFaxNumberSuffix = "FaxNumberSuffix";
            const string sXmlKeyUseSendAccount = "UseSendAccount";
            const string sXmlKeySendEmailAddress = "SendEmailAddress";

            const string sXmlKeyEnableConfirmation = "EnableConfirmation";
            const string sXmlKeyConfirmationHostname = "ConfirmationHostname";
            const string sXmlKeyConfirmationUsername = "ConfirmationUsername";
            const string sXmlKeyConfirmationPassword = "ConfirmationPassword";
            const string sXmlKeyConfirmationPort = "ConfirmationPort";
            const string sXmlKeyConfirmationEncryption = "ConfirmationEncryption";
            const string sXmlKeyConfirmationUseSPA = "ConfirmationUseSPA";
            const string sXmlKeySendConfirmationToEmail = "SendConfirmationToEmail";

            const string sXmlKeyEnableFaxNumberInSubject = "EnableFaxNumberInSubject";

            /// <summary>
            /// Row loaded or created by Init and written by SaveSettings.
            /// </summary>
            XmlKeyedSection xks = null;

            /// <summary>
            /// Fixed pass phrase and init vector passed to both the encrypt and decrypt helpers. A
            /// stored password reads back correctly only with these same two values, so changing
            /// either means passwords saved earlier no longer decrypt to their original text
            /// through ConfirmationPasswordClearText.
            /// </summary>
            const string passPhrase = "{00000000-0000-0000-0000-000000000000}";
            const string initVector = "{00000000-0000-}";

            /// <summary>
            /// Field defaults are saved when the row is first created and kept when an optional
            /// element is absent. The port defaults to 110, the same value used when a stored port
            /// fails to parse.
            /// </summary>
            FaxServerType serverType = FaxServerType.None;
            bool useSendAccount = false;
            bool enableConfirmation = false;
            EmailEncryptionType confirmationEncryption = EmailEncryptionType.None;
            bool sendConfirmationToEmail = false;

            bool enableFaxNumberInSubject = false;

            string serverAddress = "";
            string faxNumberSuffix = "";
            string sendEmailAddress = "";

            string confirmationPop3Host = "";
            int confirmationPort = 110;
            string confirmationUsername = "";
            /// <summary>
            /// Holds the password only in encrypted form; this is the text written to and read from
            /// the ConfirmationPassword element.
            /// </summary>
            string confirmationPasswordEncrypted = "";

            public FaxSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            /// <summary>
            /// Creates the row on first use, then reads each element. ServerType and ServerAddress
            /// are read without a null check: ServerType is wrapped in try, so a missing element or
            /// an unknown name falls back to None, while a missing ServerAddress element throws.
            /// The remaining keys are optional and keep their defaults when absent.
            /// </summary>
            private void Init()
            {
                // should always be a record in the xml sections table for these options...
                xks = new XmlKeyedSection();
                if (!xks.LoadByPrimaryKey(sXmlSectionFaxSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);
                try
                {
                    // Enum.Parse here is case-sensitive and also accepts a numeric string, which
                    // yields that underlying value; GetXml always writes the member name.
                    ServerType = (FaxServerType)Enum.Parse(typeof(FaxServerType), xmlDoc.DocumentElement[sXmlKeyServerType].InnerText);
                }
                catch
                {
                    ServerType = FaxServerType.None;
                }
                // Required element: unlike the reads below it has no null check, so XML without
                // ServerAddress throws.
                ServerAddress = xmlDoc.DocumentElement[sXmlKeyServerAddress].InnerText;
                XmlElement node;
                node = xmlDoc.DocumentElement[sXmlKeyFaxNumberSuffix];
                if (node != null)
                {
                    FaxNumberSuffix = node.InnerText;
                }
                node = xmlDoc.DocumentElement[sXmlKeyUseSendAccount];
                if (node != null)
                {
                    UseSendAccount = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeySendEmailAddress];
                if (node != null)
                {
                    SendEmailAddress = node.InnerText;
                }
                node = xmlDoc.DocumentElement[sXmlKeyEnableConfirmation];
                if (node != null)
                {
                    EnableConfirmation = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeySendConfirmationToEmail];
                if (node != null)
                {
                    SendConfirmationToEmail = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyConfirmationHostname];
                if (node != null)
                {
                    ConfirmationPop3Host = node.InnerText;
                }
                node = xmlDoc.DocumentElement[sXmlKeyConfirmationUsername];
                if (node != null)
                {
                    ConfirmationUsername = node.InnerText;
                }
                node = xmlDoc.DocumentElement[sXmlKeyConfirmationPassword];
                if (node != null)
                {
                    ConfirmationPasswordEncrypted = node.InnerText;
                }
                node = xmlDoc.DocumentElement[sXmlKeyConfirmationPort];
                if (node != null)
                {
                    // A present but unparsable port, such as empty text or letters, falls back to
                    // 110; an absent element skips this block and keeps the current value instead.
                    try
                    {
                        ConfirmationPort = int.Parse(node.InnerText);
                    }
                    catch
                    {
                        ConfirmationPort = 110;
                    }
                }
                node = xmlDoc.DocumentElement[sXmlKeyConfirmationEncryption];
                if (node != null)
                {
                    // Unknown or empty text falls back to None, the same as the field default.
                    try
                    {
                        ConfirmationEncryption = (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), node.InnerText);
                    }
                    catch
                    {
                        ConfirmationEncryption = EmailEncryptionType.None;
                    }
                }
                node = xmlDoc.DocumentElement[sXmlKeyConfirmationUseSPA];
                if (node != null)
                {
                    // Backed by an auto-property, so it stays false when the element is absent.
                    ConfirmationUseSPA = bool.Parse(node.InnerText);
                }
                node = xmlDoc.DocumentElement[sXmlKeyEnableFaxNumberInSubject];
                if (node != null)
                {
                    EnableFaxNumberInSubject = bool.Parse(node.InnerText);
                }
            }

            /// <summary>
            /// Rebuilds the whole section from the current properties. The port is written with the
            /// invariant culture, and the booleans and enums are written by their ToString names,
            /// which the readers in Init parse back.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root;
                XmlNode node;

                root = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionFaxSettings, "");
                xmlDoc.AppendChild(root);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyServerType, "");
                node.InnerText = ServerType.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyServerAddress, "");
                node.InnerText = ServerAddress;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyFaxNumberSuffix, "");
                node.InnerText = FaxNumberSuffix;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyUseSendAccount, "");
                node.InnerText = UseSendAccount.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeySendEmailAddress, "");
                node.InnerText = SendEmailAddress;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyEnableConfirmation, "");
                node.InnerText = EnableConfirmation.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeySendConfirmationToEmail, "");
                node.InnerText = SendConfirmationToEmail.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyConfirmationHostname, "");
                // Written under the ConfirmationHostname element, which Init maps back to
                // ConfirmationPop3Host.
                node.InnerText = ConfirmationPop3Host;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyConfirmationUsername, "");
                node.InnerText = ConfirmationUsername;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyConfirmationPassword, "");
                // Only the encrypted text is persisted; the clear-text password is never written
                // to the XML.
                node.InnerText = ConfirmationPasswordEncrypted;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyConfirmationPort, "");
                node.InnerText = ConfirmationPort.ToString(System.Globalization.CultureInfo.InvariantCulture);
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyConfirmationEncryption, "");
                node.InnerText = ConfirmationEncryption.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyConfirmationUseSPA, "");
                node.InnerText = ConfirmationUseSPA.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyEnableFaxNumberInSubject, "");
                node.InnerText = EnableFaxNumberInSubject.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }


            /// <summary>
            /// Sets the section key, replaces the XML with every current value and saves; Init
            /// relies on this to store defaults for a newly added row.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionFaxSettings;
                xks.XmlKeyValuePairs = GetXml();
                xks.Save();
            }

            public FaxServerType ServerType
            {
                get
                {
                    return serverType;
                }
                set
                {
                    serverType = value;
                }
            }

            public string ServerAddress
            {
                get
                {
                    return serverAddress;
                }
                set
                {
                    serverAddress = value;
                }
            }

            public string FaxNumberSuffix
            {
                get
                {
                    return faxNumberSuffix;
                }
                set
                {
                    faxNumberSuffix = value;
                }
            }

            public bool UseSendAccount
            {
                get
                {
                    return useSendAccount;
                }
                set
                {
                    useSendAccount = value;
                }
            }

            public string SendEmailAddress
            {
                get
                {
                    return sendEmailAddress;
                }
                set
                {
                    sendEmailAddress = value;
                }
            }

            public bool EnableConfirmation
            {
                get
                {
                    return enableConfirmation;
                }
                set
                {
                    enableConfirmation = value;
                }
            }

            public string ConfirmationPop3Host
            {
                get
                {
                    return confirmationPop3Host;
                }
                set
                {
                    confirmationPop3Host = value;
                }
            }

            public int ConfirmationPort
            {
                get
                {
                    return confirmationPort;
                }
                set
                {
                    confirmationPort = value;
                }
            }

            /// <summary>
            /// Auto-property with no explicit backing field, unlike its neighbours; it defaults to
            /// false.
            /// </summary>
            public bool ConfirmationUseSPA { get; set; }

            public EmailEncryptionType ConfirmationEncryption
            {
                get
                {
                    return confirmationEncryption;
                }
                set
                {
                    confirmationEncryption = value;
                }
            }

            public string ConfirmationUsername
            {
                get
                {
                    return confirmationUsername;
                }
                set
                {
                    confirmationUsername = value;
                }
            }

            /// <summary>
            /// Raw stored form of the confirmation password, exactly as read from and written to
            /// the XML; the readable password is obtained through ConfirmationPasswordClearText.
            /// </summary>
            public string ConfirmationPasswordEncrypted
            {
                get
                {
                    return confirmationPasswordEncrypted;
                }
                set
                {
                    confirmationPasswordEncrypted = value;
                }
            }

            /// <summary>
            /// Computed view over ConfirmationPasswordEncrypted. The getter decrypts the stored
            /// text on each read, and the setter encrypts the given value and stores the result,
            /// both using the class's fixed pass phrase and init vector. Setting it changes only
            /// the in-memory value; nothing reaches the database until SaveSettings is called.
            /// </summary>
            public string ConfirmationPasswordClearText
            {
                get
                {
                    return Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(ConfirmationPasswordEncrypted, passPhrase, initVector);
                }
                set
                {
                    ConfirmationPasswordEncrypted = Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector);
                }
            }
        } // class FaxSettings
        #endregion
	}
}
