/*
 * Except for ViewerSettings, each nested class stores one group of options as a single
 * XmlKeyedSection row. The row is keyed by a section-name constant and holds the options as child
 * elements under one XML root in XmlKeyValuePairs. Each constructor runs Init, which loads the row
 * by its key or, when none exists, calls AddNew and SaveSettings so the current field defaults are
 * written first; Init then parses the stored XML back into the properties. Callers change
 * properties and call SaveSettings, which rebuilds the whole XML through GetXml, sets the key and
 * saves the row. The classes differ in how they treat missing or malformed elements and in the
 * boolean casing they write, so each class's GetXml and Init must be changed together.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class XmlKeyedSection : esXmlKeyedSection
	{
        #region Nested Classes

        public partial class ViewerSettings
        {
            #region Public Interface

            /// <summary>
            /// Stores and returns the value unchanged; there is no range check, so zero or negative
            /// counts are kept as given.
            /// </summary>
            public int PDFStreamingPageCount
            {
                get
                {
                    return _PDFStreamingPageCount;
                }
                set
                {
                    _PDFStreamingPageCount = value;
                }
            }

            public bool AddBookmarks
            {
                get
                {
                    return _addBookmarks;
                }
                set
                {
                    _addBookmarks = value;
                }
            }

            public bool ForceDownloadOfHtmlDocuments
            {
                get
                {
                    return _forceDownloadOfHtmlDocuments;
                }
                set 
                {
                    _forceDownloadOfHtmlDocuments = value;
                }
            }

            #endregion

        }

        /// <summary>
        /// Persists four lookup flags under the section key sXmlSectionFieldLookupSettings; the
        /// fields have no initializers, so all four start false, and those are the values a
        /// first-time row is saved with.
        /// </summary>
        public class FieldLookupSettings
        {
            /// <summary>
            /// These strings are the element names inside the stored XML, and Init and GetXml must
            /// use the same ones; renaming one makes rows already saved lose that value. The
            /// inside-UI flag is stored under the name without an InsideUI suffix.
            /// </summary>
            private const string sXmlKeyBypassLookupOnEmptyLookupItems = "BypassLookupOnEmptyLookupItems";
            private const string sXmlKeyBypassLookupOnEmptyLookupItemsOutsideUI = "BypassLookupOnEmptyLookupItemsOutsideUI";
            private const string sXmlKeyAllowEmptyValues = "AllowEmptyValues";
            private const string sXmlKeyAllowValueUpdateAfterCleared = "AllowValueUpdateAfterCleared";

            /// <summary>
            /// The persisted row; Init assigns it and SaveSettings writes through it, so it must be
            /// set before SaveSettings runs.
            /// </summary>
            private XmlKeyedSection xks;

            ///<summary>
            ///When an empty lookup item is encountered in the UI, do not prompt the user for selection, but simply return no lookup
            ///items. (this does not effect lookups within validation rules, etc., only when a new document is captured and a field is
            ///prompted for input) This setting may be used in DW queries to avoid enumerating lookup/selection tables to match
            ///against a criteria if desired.
            ///</summary>
            private bool _bypassLookupOnEmptyLookupItemsInsideUI;

            ///<summary>
            ///When an empty lookup item is encountered NOT in the UI, do not prompt the user for selection, but simply return no lookup
            ///items. (this does not effect lookups within validation rules in the UI, only when a document is externally changed and 
            ///the field being processed is outside of the UI)  This setting may be used in DW queries to avoid enumerating lookup/selection 
            ///tables to match against a criteria if desired.
            ///</summary>
            private bool _bypassLookupOnEmptyLookupItemsOutsideUI;

            ///<summary>
            ///Indicates whether or not empty values entered into dependent fields should have technical support log entries generated
            ///</summary>
            private bool _allowEmptyValues;

            ///<summary>
            ///Indicates whether the originating value should be remembered while the window remains open and a dependent field is cleared.  
            ///If false, then dependent lookup lists on dependent fields will always contain all search results rather than only those from the 
            ///originating value of a previous dependent field.
            ///</summary>
            private bool _allowValueUpdateAfterCleared;

            #region Constructors
            /// <summary>
            /// Init assigns its own fresh section before loading, so the instance created here is
            /// replaced and all loading happens inside Init.
            /// </summary>
            public FieldLookupSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }
            #endregion

            #region Private Members

            /// <summary>
            /// Loads the row for sXmlSectionFieldLookupSettings; when LoadByPrimaryKey finds none,
            /// AddNew creates an empty row and SaveSettings stores the all-false defaults. Either
            /// way, the XML parsed below is the stored text or the text just written.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionFieldLookupSettings))
                {
                    // The new row's XmlKeyValuePairs is empty until SaveSettings fills it, and
                    // LoadXml below reads exactly that property, so the save has to happen before
                    // parsing.
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws XmlException if XmlKeyValuePairs is not well-formed XML, and
                // nothing here catches it, so construction fails with that exception.
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // Only this read is guarded. A missing element makes the indexer return null and
                // the InnerText access throw, and unparsable text makes Boolean.Parse throw; both
                // land in the catch and the flag becomes false. Boolean.Parse ignores case, so the
                // True or False written by GetXml reads back correctly.
                try
                {
                    this.BypassLookupOnEmptyLookupItemsInsideUI = Boolean.Parse(xmlDoc.DocumentElement[sXmlKeyBypassLookupOnEmptyLookupItems].InnerText);
                }
                catch
                {
                    this.BypassLookupOnEmptyLookupItemsInsideUI = false;
                }

                // A missing outside-UI element inherits the inside-UI value. For example, a row
                // holding only BypassLookupOnEmptyLookupItems with True loads both flags as true.
                // A present but unparsable value is not caught and throws FormatException.
                XmlElement xeTemp = xmlDoc.DocumentElement[sXmlKeyBypassLookupOnEmptyLookupItemsOutsideUI];
                if (xeTemp == null)
                {
                    this.BypassLookupOnEmptyLookupItemsOutsideUI = this.BypassLookupOnEmptyLookupItemsInsideUI;
                }
                else
                {
                    this.BypassLookupOnEmptyLookupItemsOutsideUI = Boolean.Parse(xeTemp.InnerText);
                }

                // For the last two flags, a missing element leaves the field at its current value,
                // which is false after construction; present but unparsable text throws from
                // Boolean.Parse.
                xeTemp = xmlDoc.DocumentElement[sXmlKeyAllowEmptyValues];
                if (xeTemp != null)
                {
                    this.AllowEmptyValues = Boolean.Parse(xeTemp.InnerText);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyAllowValueUpdateAfterCleared];
                if (xeTemp != null)
                {
                    this.AllowValueUpdateAfterCleared = Boolean.Parse(xeTemp.InnerText);
                }

            }

            /// <summary>
            /// Rebuilds the entire XML from the current properties rather than editing the loaded
            /// document. It produces a root named by the section key with one child per flag, e.g.
            /// an AllowEmptyValues element containing False; bool.ToString gives True or False,
            /// which Boolean.Parse in Init accepts.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                // The root must be appended before the children, because each child is attached
                // through DocumentElement, which is null until a root exists.
                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionFieldLookupSettings, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyBypassLookupOnEmptyLookupItems, "");
                xmlNode.InnerText = this.BypassLookupOnEmptyLookupItemsInsideUI.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyBypassLookupOnEmptyLookupItemsOutsideUI, "");
                xmlNode.InnerText = this.BypassLookupOnEmptyLookupItemsOutsideUI.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowEmptyValues, "");
                xmlNode.InnerText = this.AllowEmptyValues.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyAllowValueUpdateAfterCleared, "");
                xmlNode.InnerText = this.AllowValueUpdateAfterCleared.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                // OuterXml returns the document as one string with no XML declaration, since none
                // was created; this string is what Init later hands to LoadXml.
                return xmlDoc.OuterXml;
            }

            #endregion

            /// <summary>
            /// Sets the key on every save because a row made by AddNew has none yet; on a loaded
            /// row it reassigns the same key. The generated XML replaces the stored text as a
            /// whole, so any element GetXml does not write is dropped.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionFieldLookupSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            #region Public Interface

            public bool BypassLookupOnEmptyLookupItemsInsideUI
            {
                get
                {
                    return _bypassLookupOnEmptyLookupItemsInsideUI;
                }
                set
                {
                    _bypassLookupOnEmptyLookupItemsInsideUI = value;
                }
            }

            public bool BypassLookupOnEmptyLookupItemsOutsideUI
            {
                get
                {
                    return _bypassLookupOnEmptyLookupItemsOutsideUI;
                }
                set
                {
                    _bypassLookupOnEmptyLookupItemsOutsideUI = value;
                }
            }

            public bool AllowEmptyValues
            {
                get
                {
                    return _allowEmptyValues;
                }
                set
                {
                    _allowEmptyValues = value;
                }
            }

            public bool AllowValueUpdateAfterCleared
            {
                get
                {
                    return _allowValueUpdateAfterCleared;
                }
                set
                {
                    _allowValueUpdateAfterCleared = value;
                }
            }

            #endregion

        }

        /// <summary>
        /// Persists capture options under sXmlSectionImageCaptureSettings. Unlike the classes that
        /// require every element, a missing element here keeps the field initializer value: 2048
        /// for both size fields, 75 for the split threshold and 300 for the DPI. A stored row
        /// lacking some element therefore still loads.
        /// </summary>
        public class ImageCaptureSettings
        {
            private const string sXmlKeyEnableBlankPageRemoval = "EnableBlankPageRemoval";
            private const string sXmlKeyBlankPageRemovalSize = "BlankPageRemovalSize";
            private const string sXmlKeyEnableCaptureThrottling = "EnableCaptureThrottling";
            private const string sXmlKeyThrottleSize = "ThrottleSize";
            private const string sXmlKeyGeneratePDFA = "GeneratePDFA";
            private const string sXmlKeyOneBitPDFSplitThreshold = "OneBitPDFSplitThreshold";
            private const string sXmlKeyCcittGroup4PDFSplitDPI = "CcittGroup4PDFSplitDPI";

            private XmlKeyedSection xks;

            // remove blank pages
            private bool _enableBlankPageRemoval;

            // bytes per page
            private int _blankPageRemovalSize = 2048;

            // Enable Capture Throttling
            private bool _enableCaptureThrottling;

            /// <summary>
            /// Defaults to 2048 when the ThrottleSize element is absent; it is stored and restored
            /// as a plain int with no clamping.
            /// </summary>
            private int _throttleSize = 2048;

            // Embed version 2 PDF/A profile metadata during PDF captures
            private bool _generatePDFA;

            /// <summary>
            /// Defaults to 75 when the OneBitPDFSplitThreshold element is absent; any int,
            /// including a negative one, is accepted on load and on set.
            /// </summary>
            private int _oneBitPDFSplitThreshold = 75;

            // Resolution (DPI) used when rasterizing TIFF Group 4 compressed
            // pages on PDF import. Higher values produce sharper rendered
            // text but also produce larger image XObjects and larger files.
            private int _ccittGroup4PdfSplitDpi = 300;
            #region Constructors
            
            /// <summary>
            /// Constructs a ImageCaptureSettings object.
            /// </summary>
            public ImageCaptureSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }
            
            #endregion

            #region Private Methods

            /// <summary>
            /// Reads each of the seven elements only when present. Present but malformed text
            /// throws, since bool.Parse raises FormatException and int.Parse raises
            /// FormatException, or OverflowException for numbers beyond int range, and nothing here
            /// catches them.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionImageCaptureSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xmlDoc = new XmlDocument();
                XmlElement xeTemp;
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                xeTemp = xmlDoc.DocumentElement[sXmlKeyEnableBlankPageRemoval];
                if (xeTemp != null)
                {
                    this.EnableBlankPageRemoval = bool.Parse(xeTemp.InnerText);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyBlankPageRemovalSize];
                if (xeTemp != null)
                {
                    this.BlankPageRemovalSize = int.Parse(xeTemp.InnerText);
                }
                
                xeTemp = xmlDoc.DocumentElement[sXmlKeyEnableCaptureThrottling];
                if (xeTemp != null)
                {
                    this.EnableCaptureThrottling = bool.Parse(xeTemp.InnerText);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyThrottleSize];
                if (xeTemp != null)
                {
                    this.ThrottleSize = int.Parse(xeTemp.InnerText);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyGeneratePDFA];
                if (xeTemp != null)
                {
                    this.GeneratePDFA = bool.Parse(xeTemp.InnerText);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyOneBitPDFSplitThreshold];
                if (xeTemp != null)
                {
                    this.OneBitPDFSplitThreshold = int.Parse(xeTemp.InnerText);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyCcittGroup4PDFSplitDPI];
                if (xeTemp != null)
                {
                    // Assigning through the property rather than the field applies the setter's
                    // clamp to stored values too. A stored 150 loads as 200 and 900 loads as 600,
                    // and the next SaveSettings writes the clamped value back.
                    this.CcittGroup4PdfSplitDpi = int.Parse(xeTemp.InnerText);
                }
            }

            /// <summary>
            /// Writes all seven values, including defaults that were never changed, so after any
            /// save each element exists and Init no longer falls back to initializers. Booleans
            /// come out as True or False and ints as plain decimal text, matching what bool.Parse
            /// and int.Parse read.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionImageCaptureSettings, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyEnableBlankPageRemoval, "");
                xmlNode.InnerText = this.EnableBlankPageRemoval.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyBlankPageRemovalSize, "");
                xmlNode.InnerText = this.BlankPageRemovalSize.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyEnableCaptureThrottling, "");
                xmlNode.InnerText = this.EnableCaptureThrottling.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyThrottleSize, "");
                xmlNode.InnerText = this.ThrottleSize.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyGeneratePDFA, "");
                xmlNode.InnerText = this.GeneratePDFA.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyOneBitPDFSplitThreshold, "");
                xmlNode.InnerText = this.OneBitPDFSplitThreshold.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyCcittGroup4PDFSplitDPI, "");
                xmlNode.InnerText = this.CcittGroup4PdfSplitDpi.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                return xmlDoc.OuterXml;
            }
            #endregion

            /// <summary>
            /// Init calls this during construction when no row exists, so at that point it saves
            /// the field initializer values.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionImageCaptureSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            #region Public Interface

            public bool EnableBlankPageRemoval
            {
                get
                {
                    return _enableBlankPageRemoval;
                }
                set
                {
                    _enableBlankPageRemoval = value;
                }
            }

            public int BlankPageRemovalSize
            {
                get
                {
                    return _blankPageRemovalSize;
                }
                set
                {
                    _blankPageRemovalSize = value;
                }
            }

            public bool EnableCaptureThrottling
            {
                get
                {
                    return _enableCaptureThrottling;
                }
                set
                {
                    _enableCaptureThrottling = value;
                }
            }

            public int ThrottleSize
            {
                get
                {
                    return _throttleSize;
                }
                set
                {
                    _throttleSize = value;
                }
            }

            public bool GeneratePDFA
            {
                get
                {
                    return _generatePDFA;
                }
                set
                {
                    _generatePDFA = value;
                }
            }

            public int OneBitPDFSplitThreshold
            {
                get
                {
                    return _oneBitPDFSplitThreshold;
                }
                set
                {
                    _oneBitPDFSplitThreshold = value;
                }
            }

            // Clamps the value to the [200, 600] range.
            public int CcittGroup4PdfSplitDpi
            {
                get
                {
                    return _ccittGroup4PdfSplitDpi;
                }
                set
                {
                    // For example, 250 is kept, 100 becomes 200 and 1200 becomes 600; out-of-range
                    // values are corrected silently rather than rejected.
                    int v = value;
                    if (v < 200) v = 200;
                    else if (v > 600) v = 600;
                    _ccittGroup4PdfSplitDpi = v;
                }
            }

            #endregion

        }

        // Settings for the directory account sync. Missing keys fall back to defaults.
        public class AdSyncSettings
        {
            /// <summary>
            /// Element names stored in the XML; Init and GetXml must use the same ones, and so must
            /// rows already saved.
            /// </summary>
            private const string sXmlKeyAdSyncEnabled = "AdSyncEnabled";
            private const string sXmlKeyLoginSyncEnabled = "LoginSyncEnabled";
            private const string sXmlKeyReconcilerEnabled = "ReconcilerEnabled";
            private const string sXmlKeyReconcileIntervalMinutes = "ReconcileIntervalMinutes";
            private const string sXmlKeyReconcilePageSize = "ReconcilePageSize";
            private const string sXmlKeySyncDisabledFromAd = "SyncDisabledFromAd";

            /// <summary>
            /// Unlike the other classes, only Init creates this section, which is enough because
            /// the constructor does nothing but call Init.
            /// </summary>
            private XmlKeyedSection xks;

            #region Constructors

            public AdSyncSettings()
            {
                Init();
            }

            #endregion

            #region Private Members

            /// <summary>
            /// Defaults are set before loading because auto-properties would otherwise start at
            /// false and 0. These values are what a new row is saved with and what each parse falls
            /// back to.
            /// </summary>
            private void Init()
            {
                this.AdSyncEnabled = true;
                this.LoginSyncEnabled = true;
                this.ReconcilerEnabled = true;
                this.ReconcileIntervalMinutes = 5;
                this.ReconcilePageSize = 50;
                this.SyncDisabledFromAd = true;

                xks = new XmlKeyedSection();

                // When no row exists, the defaults are saved and Init returns early, skipping both
                // parsing and the clamps below; the defaults of 5 and 50 are already in range.
                if (!xks.LoadByPrimaryKey(sXmlSectionAdSyncSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // Each element is optional and each parse is tolerant: a missing element, or text
                // that TryParse rejects, keeps the default. For example, a
                // ReconcileIntervalMinutes of abc stays 5. If an element name repeats, only the
                // first occurrence is read, since the indexer returns the first matching child.
                XmlElement xeTemp = xmlDoc.DocumentElement[sXmlKeyAdSyncEnabled];
                if (xeTemp != null)
                {
                    this.AdSyncEnabled = ParseBool(xeTemp.InnerText, this.AdSyncEnabled);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyLoginSyncEnabled];
                if (xeTemp != null)
                {
                    this.LoginSyncEnabled = ParseBool(xeTemp.InnerText, this.LoginSyncEnabled);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyReconcilerEnabled];
                if (xeTemp != null)
                {
                    this.ReconcilerEnabled = ParseBool(xeTemp.InnerText, this.ReconcilerEnabled);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyReconcileIntervalMinutes];
                if (xeTemp != null)
                {
                    this.ReconcileIntervalMinutes = ParseInt(xeTemp.InnerText, this.ReconcileIntervalMinutes);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeyReconcilePageSize];
                if (xeTemp != null)
                {
                    this.ReconcilePageSize = ParseInt(xeTemp.InnerText, this.ReconcilePageSize);
                }

                xeTemp = xmlDoc.DocumentElement[sXmlKeySyncDisabledFromAd];
                if (xeTemp != null)
                {
                    this.SyncDisabledFromAd = ParseBool(xeTemp.InnerText, this.SyncDisabledFromAd);
                }

                // Clamping runs only here, after a load. Values set through the properties are
                // saved unclamped and corrected on the next load; e.g. a stored interval of 0
                // loads as 1.
                if (this.ReconcileIntervalMinutes < 1)
                {
                    this.ReconcileIntervalMinutes = 1;
                }

                if (this.ReconcilePageSize < 1)
                {
                    this.ReconcilePageSize = 1;
                }

                // Example: a stored page size of 10000 loads as 5000, and -3 loads as 1 through
                // the check above.
                if (this.ReconcilePageSize > 5000)
                {
                    this.ReconcilePageSize = 5000;
                }
            }

            /// <summary>
            /// Returns the parsed value or the given fallback and never throws; bool.TryParse
            /// accepts True or False in any casing, with surrounding whitespace, so GetXml's output
            /// round-trips.
            /// </summary>
            private static bool ParseBool(string s, bool fallback)
            {
                bool result;
                if (!bool.TryParse(s, out result))
                {
                    return fallback;
                }
                return result;
            }

            /// <summary>
            /// Same pattern for integers: non-numeric text, or a number outside int range, returns
            /// the fallback instead of throwing.
            /// </summary>
            private static int ParseInt(string s, int fallback)
            {
                int result;
                if (!int.TryParse(s, out result))
                {
                    return fallback;
                }
                return result;
            }

            /// <summary>
            /// Writes all six values through AppendChild once the root exists, giving the same
            /// one-root, one-child-per-key layout as the other classes.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionAdSyncSettings, "");
                xmlDoc.AppendChild(xmlNode);

                AppendChild(xmlDoc, sXmlKeyAdSyncEnabled, this.AdSyncEnabled.ToString());
                AppendChild(xmlDoc, sXmlKeyLoginSyncEnabled, this.LoginSyncEnabled.ToString());
                AppendChild(xmlDoc, sXmlKeyReconcilerEnabled, this.ReconcilerEnabled.ToString());
                AppendChild(xmlDoc, sXmlKeyReconcileIntervalMinutes, this.ReconcileIntervalMinutes.ToString());
                AppendChild(xmlDoc, sXmlKeyReconcilePageSize, this.ReconcilePageSize.ToString());
                AppendChild(xmlDoc, sXmlKeySyncDisabledFromAd, this.SyncDisabledFromAd.ToString());

                return xmlDoc.OuterXml;
            }

            /// <summary>
            /// Requires doc to already have its root element, since the child is attached to
            /// DocumentElement; GetXml appends the root first for this reason.
            /// </summary>
            private static void AppendChild(XmlDocument doc, string name, string value)
            {
                XmlNode xmlNode = doc.CreateNode(XmlNodeType.Element, name, "");
                xmlNode.InnerText = value;
                doc.DocumentElement.AppendChild(xmlNode);
            }

            #endregion

            /// <summary>
            /// Init calls this before its early return, so the first construction leaves a saved
            /// row holding the six defaults; values are written as the properties hold them,
            /// without clamping.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionAdSyncSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            #region Public Interface

            /// <summary>
            /// Starts true through Init; a stored value that bool.TryParse rejects keeps true.
            /// </summary>
            public bool AdSyncEnabled { get; set; }

            public bool LoginSyncEnabled { get; set; }

            public bool ReconcilerEnabled { get; set; }

            // Minutes between reconciler runs. Clamped to a minimum of 1 minute.
            public int ReconcileIntervalMinutes { get; set; }

            // Maximum number of entries processed per run. Clamped to the range [1, 5000].
            public int ReconcilePageSize { get; set; }

            /// <summary>
            /// Defaults to true in Init, like the three enable flags, and falls back to that value
            /// on unparsable text.
            /// </summary>
            public bool SyncDisabledFromAd { get; set; }

            #endregion
        }

        /// <summary>
        /// Persists three access-limit flags under sXmlSectionAdminPermissionSettings; the fields
        /// start false, so a new row is saved with all three false.
        /// </summary>
        public class AdminPermissionSettings
        {
            private const string sXmlKeyLimitCatalogAdminMemberAccessByGroupMembership = "LimitCatalogAdminMemberAccessByGroupMembership";
            private const string sXmlKeyLimitGroupAdminGroupAccessByGroupMembership = "LimitGroupAdminGroupAccessByGroupMembership";
            private const string sXmlKeyLimitCatalogAdminCatalogAccessByCatalogMembership = "LimitCatalogAdminCatalogAccessByCatalogMembership";

            private XmlKeyedSection xks;

            ///<summary>
            ///Indicates whether Catalog Administrators can only view and assign members of groups to which they belong,
            ///or if they can view and assign any group member.
            ///</summary>
            private bool limitCatalogAdminMemberAccessByGroupMembership;

            ///<summary>
            ///Indicates whether Group Administrators can only view and assign groups to which they belong,
            ///or if they can view and assign any group.
            ///</summary>
            private bool limitGroupAdminGroupAccessByGroupMembership;

            ///<summary>
            ///Indicates whether Catalog Administrators can only view and assign catalogs or documents in catalogs to which they belong,
            ///or if they can view and assign any group.
            ///</summary>
            private bool limitCatalogAdminCatalogAccessByCatalogMembership;

            #region Constructors

            public AdminPermissionSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            #endregion

            #region Private Members

            /// <summary>
            /// Every element is read without a null check. If any of the three is missing, the
            /// indexer returns null and the InnerText access throws NullReferenceException, and
            /// non-boolean text throws FormatException. The stored XML must therefore contain all
            /// three elements with True or False text.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionAdminPermissionSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                this.LimitCatalogAdminMemberAccessByGroupMembership = Boolean.Parse(xmlDoc.DocumentElement[sXmlKeyLimitCatalogAdminMemberAccessByGroupMembership].InnerText);
                this.LimitGroupAdminGroupAccessByGroupMembership = Boolean.Parse(xmlDoc.DocumentElement[sXmlKeyLimitGroupAdminGroupAccessByGroupMembership].InnerText);
                this.LimitCatalogAdminCatalogAccessByCatalogMembership = Boolean.Parse(xmlDoc.DocumentElement[sXmlKeyLimitCatalogAdminCatalogAccessByCatalogMembership].InnerText);
            }

            /// <summary>
            /// Writes all three flags with bool.ToString, giving True or False, which Boolean.Parse
            /// in Init accepts regardless of case.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionAdminPermissionSettings, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyLimitCatalogAdminMemberAccessByGroupMembership, "");
                xmlNode.InnerText = this.LimitCatalogAdminMemberAccessByGroupMembership.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyLimitGroupAdminGroupAccessByGroupMembership, "");
                xmlNode.InnerText = this.LimitGroupAdminGroupAccessByGroupMembership.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyLimitCatalogAdminCatalogAccessByCatalogMembership, "");
                xmlNode.InnerText = this.LimitCatalogAdminCatalogAccessByCatalogMembership.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                return xmlDoc.OuterXml;
            }

            #endregion

            /// <summary>
            /// Also called from Init on a missing row, so the all-false defaults are stored before
            /// the reads that require all three elements.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionAdminPermissionSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            #region Public Interface

            public bool LimitCatalogAdminMemberAccessByGroupMembership
            {
                get { return limitCatalogAdminMemberAccessByGroupMembership; }
                set { limitCatalogAdminMemberAccessByGroupMembership = value; }
            }

            public bool LimitGroupAdminGroupAccessByGroupMembership
            {
                get { return limitGroupAdminGroupAccessByGroupMembership; }
                set { limitGroupAdminGroupAccessByGroupMembership = value; }
            }

            public bool LimitCatalogAdminCatalogAccessByCatalogMembership
            {
                get { return limitCatalogAdminCatalogAccessByCatalogMembership; }
                set { limitCatalogAdminCatalogAccessByCatalogMembership = value; }
            }

            #endregion

        }

        /// <summary>
        /// Persists an override flag and a server URL string under sXmlSectionNotificationSettings.
        /// </summary>
        public class NotificationSettings
        {
            private const string sXmlKeyOverrideServerURL = "OverrideServerURL";
            private const string sXmlKeyServerURL = "ServerURL";

            private XmlKeyedSection xks;
            #region Private
            private bool overrideServerURL = false;

            private string serverURL = "";

            #endregion
            #region Constructors

            public NotificationSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            #endregion

            #region Private Members

            /// <summary>
            /// On a missing row, the two values are set explicitly to their initializer values and
            /// saved, so the reads below find both elements.
            /// </summary>
            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionNotificationSettings))
                {
                    xks.AddNew();
                    this.OverrideServerURL = false;
                    this.ServerURL = "";
                    SaveSettings();
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // Both reads require their element: a missing one throws NullReferenceException,
                // and OverrideServerURL also throws FormatException on non-boolean text. ServerURL
                // is taken as the element's text with no validation.
                this.OverrideServerURL = Boolean.Parse(xmlDoc.DocumentElement[sXmlKeyOverrideServerURL].InnerText);
                this.ServerURL = xmlDoc.DocumentElement[sXmlKeyServerURL].InnerText;
            }

            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionNotificationSettings, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyOverrideServerURL, "");
                xmlNode.InnerText = this.OverrideServerURL.ToString();
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyServerURL, "");
                // Assigning InnerText escapes XML-special characters such as ampersands in the
                // URL, and reading InnerText unescapes them, so such text round-trips through the
                // stored XML.
                xmlNode.InnerText = this.ServerURL;
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                

                return xmlDoc.OuterXml;
            }
            #endregion

            public void SaveSettings()
            {
                xks.Id = sXmlSectionNotificationSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            public bool OverrideServerURL
            {
                get
                {
                    return overrideServerURL;
                }
                set
                {
                    overrideServerURL = value;
                }
            }

            public string ServerURL
            {
                get
                {
                    return serverURL;
                }
                set
                {
                    serverURL = value;
                }
            }

        }

        /// <summary>
        /// Persists one drag-and-drop flag under sXmlSectionDragDropSettings; it defaults to true
        /// through the field initializer, which is what a new row is saved with.
        /// </summary>
        public class DragDropSettings
        {
            /// <summary>
            /// The stored element name is EnabledDragDrop, not the property name; rows already
            /// saved use this spelling, so changing it leaves the stored value unreadable.
            /// </summary>
            private const string sXmlKeyEnableDragDrop = "EnabledDragDrop";

            private XmlKeyedSection xks;
            #region Private
            private bool enableDragDrop = true;

            #endregion
            #region Constructors

            public DragDropSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            #endregion

            #region Private Members

            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionDragDropSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // The comparison is case-sensitive: only the exact text true enables the flag, so
                // True or any other text loads as false, and a missing element throws
                // NullReferenceException. GetXml therefore writes lowercase true and false rather
                // than using bool.ToString.
                this.EnableDragDrop = xmlDoc.DocumentElement[sXmlKeyEnableDragDrop].InnerText.Equals("true");
            }

            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionDragDropSettings, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyEnableDragDrop, "");
                if (this.EnableDragDrop)
                {
                    xmlNode.InnerText = "true";
                }
                else
                {
                    xmlNode.InnerText = "false";
                }
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                return xmlDoc.OuterXml;
            }
            #endregion

            public void SaveSettings()
            {
                xks.Id = sXmlSectionDragDropSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            public bool EnableDragDrop
            {
                get
                {
                    return enableDragDrop;
                }
                set
                {
                    enableDragDrop = value;
                }
            }
        }

        /// <summary>
        /// Persists five PDF capture flags under sXmlSectionPdfCaptureSettings; the field
        /// initializers, three true and two false, are what a new row is saved with.
        /// </summary>
        public class PdfCaptureSettings
        {
            private const string sXmlKeyPdfCaptureOriginal = "PdfCaptureOriginal";
            private const string sXmlKeyPdfCaptureMakeSearchable = "PdfCaptureMakeSearchable";
            private const string sXmlKeyPdfCaptureMakeSearchableOriginalForm = "PdfCaptureMakeSearchableOriginalForm";
            private const string sXmlKeyPdfAllowAppendingAtBeginningOfDoc = "PdfAllowAppendingAtBeginningOfDoc";
            private const string sXmlKeyPdfUseExistingTextInPdf = "PdfUseExistingTextInPdf";

            private XmlKeyedSection xks;

            // Whether to capture (using OCR) the original PDF 
            private bool pdfCaptureOriginal = true;
            // whether to leave existing images/text and add a text layer (multipage pdfs only)
            private bool pdfCaptureMakeSearchable = true;
            // whether to replace all text (single imaged multipage pdfs only)
            private bool pdfCaptureMakeSearchableOriginalForm = true;

            // whether to allow appending PDFs when the destination document is a stub that should just be overwritten (indicated by OtherAttributes and OtherAttributeValues)
            private bool pdfAllowAppendingAtBeginningOfDoc = false;

            // whether to use existing text in the PDF (for single imaged pdfs, multipage pdfs always use existing text)
            private bool pdfUseExistingTextInPdf = false;

            #region Constructors

            /// <summary>
            /// Constructs a PdfCaptureSettings object.
            /// </summary>
            public PdfCaptureSettings()
            {
                xks = new XmlKeyedSection();
                Init();
            }

            #endregion

            #region Private Methods

            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionPdfCaptureSettings))
                {
                    xks.AddNew();
                    SaveSettings();
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // The first three elements are mandatory: a missing one throws
                // NullReferenceException, and each flag is true only for the exact lowercase text
                // true.
                this.PdfCaptureOriginal = xmlDoc.DocumentElement[sXmlKeyPdfCaptureOriginal].InnerText.Equals("true");
                this.PdfCaptureMakeSearchable = xmlDoc.DocumentElement[sXmlKeyPdfCaptureMakeSearchable].InnerText.Equals("true");
                this.PdfCaptureMakeSearchableOriginalForm = xmlDoc.DocumentElement[sXmlKeyPdfCaptureMakeSearchableOriginalForm].InnerText.Equals("true");
				
				XmlElement definition = xmlDoc.DocumentElement;

                // The last two use the null-conditional operator, so a missing element yields
                // null, which does not equal true, and the flag loads as false. For example, a row
                // holding only the first three elements loads both of these as false.
                this.PdfAllowAppendingAtBeginningOfDoc = definition[sXmlKeyPdfAllowAppendingAtBeginningOfDoc]?.InnerText == "true";
                this.PdfUseExistingTextInPdf = definition[sXmlKeyPdfUseExistingTextInPdf]?.InnerText == "true";
            }

            /// <summary>
            /// Writes lowercase true and false for every flag because Init compares
            /// case-sensitively; switching to bool.ToString would write True, and every flag would
            /// then load as false.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionPdfCaptureSettings, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyPdfCaptureOriginal, "");
                if (this.PdfCaptureOriginal)
                {
                    xmlNode.InnerText = "true";
                }
                else
                {
                    xmlNode.InnerText = "false";
                }
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyPdfCaptureMakeSearchable, "");
                if (this.PdfCaptureMakeSearchable)
                {
                    xmlNode.InnerText = "true";
                }
                else
                {
                    xmlNode.InnerText = "false";
                }
				xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyPdfCaptureMakeSearchableOriginalForm, "");
                if (this.PdfCaptureMakeSearchableOriginalForm)
                {
                    xmlNode.InnerText = "true";
                }
                else
                {
                    xmlNode.InnerText = "false";
                }
				xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyPdfAllowAppendingAtBeginningOfDoc, "");
                xmlNode.InnerText = this.PdfAllowAppendingAtBeginningOfDoc ? "true" : "false";
                xmlDoc.DocumentElement.AppendChild(xmlNode);
                
                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, 
                                            sXmlKeyPdfUseExistingTextInPdf, "");
				xmlNode.InnerText = this.PdfUseExistingTextInPdf ? "true" : "false";
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                return xmlDoc.OuterXml;
            }
            #endregion

            /// <summary>
            /// Init runs this on a missing row, storing the initializer values so the three
            /// mandatory reads succeed.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionPdfCaptureSettings;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            #region Public Interface

            public bool PdfCaptureOriginal
            {
                get
                {
                    return pdfCaptureOriginal;
                }
                set
                {
                    pdfCaptureOriginal = value;
                }
            }

            public bool PdfCaptureMakeSearchable
            {
                get
                {
                    return pdfCaptureMakeSearchable;
                }
                set
                {
                    pdfCaptureMakeSearchable = value;
                }
            }

            public bool PdfCaptureMakeSearchableOriginalForm
            {
                get
                {
                    return pdfCaptureMakeSearchableOriginalForm;
                }
                set
                {
                    pdfCaptureMakeSearchableOriginalForm = value;
                }
            }

            public bool PdfAllowAppendingAtBeginningOfDoc
            {
                get { return this.pdfAllowAppendingAtBeginningOfDoc; }
                set { this.pdfAllowAppendingAtBeginningOfDoc = value; }
            }

            public bool PdfUseExistingTextInPdf
            {
                get { return this.pdfUseExistingTextInPdf; }
                set { this.pdfUseExistingTextInPdf = value; }
            }

            #endregion

        }

        /// <summary>
        /// Persists the active theme's identifier and name as strings under sXmlSectionActiveTheme.
        /// </summary>
        public class ActiveTheme
        {
            private const string sXmlKeyThemeId = "ThemeId";
            private const string sXmlKeyThemeName = "ThemeName";

            private XmlKeyedSection xks;

            private string themeId;
            private string themeName;

            /// <summary>
            /// Initial values are set before Init so that, when no row exists, SaveSettings stores
            /// them and the reads that follow find both elements.
            /// </summary>
            public ActiveTheme()
            {
                Guid emptyGuid = Guid.Empty;
                themeId = emptyGuid.ToString();
                themeName = "";
                xks = new XmlKeyedSection();
                Init();
            }

            #region Private Members

            private void Init()
            {
                xks = new XmlKeyedSection();

                if (!xks.LoadByPrimaryKey(sXmlSectionActiveTheme))
                {
                    xks.AddNew();
                    SaveSettings();
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xks.XmlKeyValuePairs);

                // Both elements are required and read as raw text with no validation. ThemeId is
                // not checked to be a GUID, and a missing element throws NullReferenceException.
                this.ThemeId = xmlDoc.DocumentElement[sXmlKeyThemeId].InnerText;
                this.ThemeName = xmlDoc.DocumentElement[sXmlKeyThemeName].InnerText;
            }

            /// <summary>
            /// Writes both strings as element text; XmlDocument escapes special characters, so
            /// names containing ampersands or angle brackets read back unchanged.
            /// </summary>
            private string GetXml()
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode xmlNode;

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionActiveTheme, "");
                xmlDoc.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyThemeId, "");
                xmlNode.InnerText = this.ThemeId;
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                xmlNode = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyThemeName, "");
                xmlNode.InnerText = this.ThemeName;
                xmlDoc.DocumentElement.AppendChild(xmlNode);

                return xmlDoc.OuterXml;
            }

            #endregion

            /// <summary>
            /// Used by Init for a new row and by callers after changing ThemeId or ThemeName; both
            /// values are rewritten together on every save.
            /// </summary>
            public void SaveSettings()
            {
                xks.Id = sXmlSectionActiveTheme;
                xks.XmlKeyValuePairs = this.GetXml();
                xks.Save();
            }

            #region Public Interface

            public string ThemeId
            {
                get
                {
                    return themeId;
                }
                set
                {
                    themeId = value;
                }
            }

            public string ThemeName
            {
                get
                {
                    return themeName;
                }
                set
                {
                    themeName = value;
                }
            }
            #endregion
        }


        #endregion
	}
}
