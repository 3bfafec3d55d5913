/*
 * Each nested class here keeps one group of application settings in a single XmlKeyedSection
 * record. The record is found by a section constant, and its XmlKeyValuePairs text holds a small
 * XML document. The classes share one cycle: Init loads the record by key, or creates and saves a
 * new one from the current field values, and then parses the XML into properties; SaveSettings
 * rebuilds the XML through GetXml and writes it back. The element names that GetXml writes must
 * match the ones Init reads. BusinessHoursSettings stores its day and holiday lists with
 * XmlSerializer, and UserSettings can also load without creating or saving anything.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects
{
  public partial class XmlKeyedSection : esXmlKeyedSection
  {
    // Capture UI Settings
    public partial class CaptureUISettings
    {
      /// <summary>
      /// Fills the properties from the stored record. The first seven flags are read
      /// unconditionally, while the later flags are read only when their elements exist, so a
      /// record without them leaves those fields unchanged. Each flag is true only when its text is
      /// exactly "true", using an ordinal, case-sensitive comparison, so "True" reads as false.
      /// </summary>
      private void Init()
      {
        xks = new XmlKeyedSection();

        // When no record exists, AddNew followed by SaveSettings writes the current field values
        // as a complete document, so the LoadXml below has XML to parse.
        if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionCaptureUISettings))
        {
          xks.AddNew();

          SaveSettings();
        }

        // A fresh XmlDocument is parsed from the stored text on every load; no document is kept
        // between calls.
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(xks.XmlKeyValuePairs);

        // For example, `<X>true</X>` gives true, while `<X>True</X>` or `<X>1</X>` both give
        // false.
        CaptureUIShowDirectScan = xml.DocumentElement[sXmlKeyCaptureUIShowDirectScan].InnerText.Equals("true");
        CaptureUIShowQCard = xml.DocumentElement[sXmlKeyCaptureUIShowQCard].InnerText.Equals("true");
        CaptureUIShowQCardPacket = xml.DocumentElement[sXmlKeyCaptureUIShowQCardPacket].InnerText.Equals("true");
        CaptureUIShowDocTypeQCard = xml.DocumentElement[sXmlKeyCaptureUIShowDocTypeQCard].InnerText.Equals("true");
        CaptureUIShowElectronic = xml.DocumentElement[sXmlKeyCaptureUIShowElectronic].InnerText.Equals("true");
        CaptureUIShowForm = xml.DocumentElement[sXmlKeyCaptureUIShowForm].InnerText.Equals("true");
        CaptureUIShowZonal = xml.DocumentElement[sXmlKeyCaptureUIShowZonal].InnerText.Equals("true");

        // The pre-capture element stands in for the whole group of four method flags, because
        // GetXml always writes the four together. When it is absent, none of the four are read and
        // all keep their current values.
        XmlElement methodPreCaptureElement = xml.DocumentElement[sXmlKeyCaptureUIShowMethodPreCapture];
        if (methodPreCaptureElement != null)
        {
          CaptureUIShowMethodPreCapture = methodPreCaptureElement.InnerText.Equals("true");
          CaptureUIShowMethodPostCapture = xml.DocumentElement[sXmlKeyCaptureUIShowMethodPostCapture].InnerText.Equals("true");
          CaptureUIShowMethodVersatile = xml.DocumentElement[sXmlKeyCaptureUIShowMethodVersatile].InnerText.Equals("true");
          CaptureUIShowMethodOcrOnly = xml.DocumentElement[sXmlKeyCaptureUIShowMethodOcrOnly].InnerText.Equals("true");
        }
        // These keys are optional one by one: a missing element leaves its property unchanged
        // instead of resetting it to false.
        if (xml.DocumentElement[sXmlKeyCaptureUIUpdateFormPreviewOnFieldTab] != null)
        {
          CaptureUIUpdateFormPreviewOnFieldTab = xml.DocumentElement[sXmlKeyCaptureUIUpdateFormPreviewOnFieldTab].InnerText.Equals("true");
        }
        if (xml.DocumentElement[sXmlKeyCaptureUIUpdateFormPreviewOnFieldEnter] != null)
        {
          CaptureUIUpdateFormPreviewOnFieldEnter = xml.DocumentElement[sXmlKeyCaptureUIUpdateFormPreviewOnFieldEnter].InnerText.Equals("true");
        }
        if (xml.DocumentElement[sXmlKeyCaptureUIIncludeSubmitButtonOnDownloadAction] != null)
        {
          CaptureUIIncludeSubmitButtonOnDownloadAction = xml.DocumentElement[sXmlKeyCaptureUIIncludeSubmitButtonOnDownloadAction].InnerText.Equals("true");
        }

        if (xml.DocumentElement[sXmlKeyCaptureUIDisplayInternalSubmitFeedback] != null)
        {
          CaptureUIDisplayInternalSubmitFeedback = xml.DocumentElement[sXmlKeyCaptureUIDisplayInternalSubmitFeedback].InnerText.Equals("true");
        }
      }

      /// <summary>
      /// Builds the document that Init reads back. The root is named after the section constant and
      /// has one child per property. Each child holds the lowercase text "true" or "false", which
      /// is the only form Init's exact comparison accepts as true. Every property is written, so
      /// saving once after a load adds any optional keys that were missing before.
      /// </summary>
      private string GetXml()
      {
        XmlDocument doc = new XmlDocument();
        // The empty namespace argument keeps the element names plain, so Init's name-based indexer
        // lookups find them.
        XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, sXmlSectionCaptureUISettings, "");
        doc.AppendChild(rootNode);

        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowDirectScan, "");
        // This if/else form repeats for every flag below; the lowercase literal is required,
        // because bool.ToString would give "True", and Init reads that as false.
        if (CaptureUIShowDirectScan)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowQCard, "");
        if (CaptureUIShowQCard)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowQCardPacket, "");
        if (CaptureUIShowQCardPacket)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowDocTypeQCard, "");
        if (CaptureUIShowDocTypeQCard)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowElectronic, "");
        if (CaptureUIShowElectronic)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowForm, "");
        if (CaptureUIShowForm)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowZonal, "");
        if (CaptureUIShowZonal)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowMethodPreCapture, "");
        if (CaptureUIShowMethodPreCapture)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowMethodPostCapture, "");
        if (CaptureUIShowMethodPostCapture)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowMethodVersatile, "");
        if (CaptureUIShowMethodVersatile)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIShowMethodOcrOnly, "");
        if (CaptureUIShowMethodOcrOnly)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIUpdateFormPreviewOnFieldTab, "");
        if (CaptureUIUpdateFormPreviewOnFieldTab)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIUpdateFormPreviewOnFieldEnter, "");
        if (CaptureUIUpdateFormPreviewOnFieldEnter)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIIncludeSubmitButtonOnDownloadAction, "");
        if (CaptureUIIncludeSubmitButtonOnDownloadAction)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyCaptureUIDisplayInternalSubmitFeedback, "");
        if (CaptureUIDisplayInternalSubmitFeedback)
          newNode.InnerText = "true";
        else
          newNode.InnerText = "false";

        doc.DocumentElement.AppendChild(newNode);

        // OuterXml gives the whole document as one string without an XML declaration, which
        // LoadXml accepts on the next load.
        return doc.OuterXml;
      }

      /// <summary>
      /// Persists the current property values. Init also calls it when the record is new, before
      /// any values are read, so the first save stores whatever the fields hold then.
      /// </summary>
      public void SaveSettings()
      {
        // The Id is set on every save so that a record just created by AddNew gets its section
        // key; setting it again on a loaded record writes the same key.
        xks.Id = XmlKeyedSection.sXmlSectionCaptureUISettings;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      // Properities
      public bool CaptureUIShowDirectScan
      {
        get { return captureUIShowDirectScan; }
        set { captureUIShowDirectScan = value; }
      }

      public bool CaptureUIShowQCard
      {
        get { return captureUIShowQCard; }
        set { captureUIShowQCard = value; }
      }

      public bool CaptureUIShowQCardPacket
      {
        get { return captureUIShowQCardPacket; }
        set { captureUIShowQCardPacket = value; }
      }

      public bool CaptureUIShowDocTypeQCard
      {
        get { return captureUIShowDocTypeQCard; }
        set { captureUIShowDocTypeQCard = value; }
      }

      public bool CaptureUIShowElectronic
      {
        get { return captureUIShowElectronic; }
        set { captureUIShowElectronic = value; }
      }

      public bool CaptureUIShowForm
      {
        get { return captureUIShowForm; }
        set { captureUIShowForm = value; }
      }

      public bool CaptureUIShowZonal
      {
        get { return captureUIShowZonal; }
        set { captureUIShowZonal = value; }
      }

      public bool CaptureUIShowMethodPreCapture
      {
        get { return _captureUIShowMethodPreCapture; }
        set { _captureUIShowMethodPreCapture = value; }
      }

      public bool CaptureUIShowMethodPostCapture
      {
        get { return _captureUIShowMethodPostCapture; }
        set { _captureUIShowMethodPostCapture = value; }
      }

      public bool CaptureUIShowMethodVersatile
      {
        get { return _captureUIShowMethodVersatile; }
        set { _captureUIShowMethodVersatile = value; }
      }

      public bool CaptureUIShowMethodOcrOnly
      {
        get { return _captureUIShowMethodOcrOnly; }
        set { _captureUIShowMethodOcrOnly = value; }
      }

      public bool CaptureUIUpdateFormPreviewOnFieldTab
      {
        get { return _captureUIUpdateFormPreviewOnFieldTab; }
        set { _captureUIUpdateFormPreviewOnFieldTab = value; }
      }

      public bool CaptureUIUpdateFormPreviewOnFieldEnter
      {
        get { return _captureUIUpdateFormPreviewOnFieldEnter; }
        set { _captureUIUpdateFormPreviewOnFieldEnter = value; }
      }

      public bool CaptureUIIncludeSubmitButtonOnDownloadAction
      {
        get { return _captureUIIncludeSubmitButtonOnDownloadAction; }
        set { _captureUIIncludeSubmitButtonOnDownloadAction = value; }
      }

      public bool CaptureUIDisplayInternalSubmitFeedback
      {
        get { return _captureUIDisplayInternalSubmitFeedback; }
        set { _captureUIDisplayInternalSubmitFeedback = value; }
      }
    }

    // Workflow settings
    [Serializable]
    public class WorkflowSettings
    {
      /// <summary>
      /// Element names under the workflow section root; GetXml and Init must use the same
      /// constants.
      /// </summary>
      private const string sXmlKeyAllowCaptureFormSubmissionsFromEmailRecipients = "AllowCaptureFormSubmissionsFromEmailRecipients";
      private const string sXmlKeyEmailFaxRetryAttempts = "EmailFaxRetryAttempts";
      private const string sXmlKeyHideUserOnWorkflowGeneratedDocumentHistoryEntries = "HideUserOnWorkflowGeneratedDocumentHistoryEntries";

      private XmlKeyedSection xks;

      // Private variables
      private bool allowCaptureFormSubmissionsFromEmailRecipients;
      /// <summary>
      /// Starts at 3, so a record without this element, or a newly created one, gets three retry
      /// attempts. The first save writes that 3 into the record.
      /// </summary>
      private int emailFaxRetryAttempts = 3;
      private bool hideUserOnWorkflowGeneratedDocumentHistoryEntries;

      public WorkflowSettings()
      {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// Each of the three keys is optional, and a missing element keeps the field's initial value.
      /// Values are parsed strictly: bool.Parse accepts "True" or "False" in any letter case, and
      /// int.Parse throws a FormatException on text such as "three".
      /// </summary>
      private void Init()
      {
        xks = new XmlKeyedSection();

        // A new record is saved first with false, 3 and false, so the parsing below always finds
        // all three elements for a section created here.
        if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionWorkflowSettings))
        {
          xks.AddNew();

          SaveSettings();
        }

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(xks.XmlKeyValuePairs);

        // The same element variable is reused for each lookup, and each result is checked for null
        // before its InnerText is parsed.
        XmlElement element = xml.DocumentElement[sXmlKeyAllowCaptureFormSubmissionsFromEmailRecipients];
        if (element != null)
        {
          AllowCaptureFormSubmissionsFromEmailRecipients = bool.Parse(element.InnerText);
        }

        element = xml.DocumentElement[sXmlKeyEmailFaxRetryAttempts];
        if (element != null)
        {
          EmailFaxRetryAttempts = int.Parse(element.InnerText);
        }

        element = xml.DocumentElement[sXmlKeyHideUserOnWorkflowGeneratedDocumentHistoryEntries];
        if (element != null)
        {
          HideUserOnWorkflowGeneratedDocumentHistoryEntries = bool.Parse(element.InnerText);
        }
      }

      /// <summary>
      /// Unlike the capture UI section, values are written with ToString: booleans become "True" or
      /// "False", and a retry count of 5 becomes "5". These forms round-trip through bool.Parse and
      /// int.Parse in Init.
      /// </summary>
      private string GetXml()
      {
        XmlDocument doc = new XmlDocument();
        XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, sXmlSectionWorkflowSettings, "");
        doc.AppendChild(rootNode);

        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyAllowCaptureFormSubmissionsFromEmailRecipients, "");
        // bool.ToString gives "True" or "False", which bool.Parse in Init reads back as the same
        // value.
        newNode.InnerText = AllowCaptureFormSubmissionsFromEmailRecipients.ToString();
        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyEmailFaxRetryAttempts, "");
        newNode.InnerText = EmailFaxRetryAttempts.ToString();
        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyHideUserOnWorkflowGeneratedDocumentHistoryEntries, "");
        newNode.InnerText = HideUserOnWorkflowGeneratedDocumentHistoryEntries.ToString();
        doc.DocumentElement.AppendChild(newNode);

        return doc.OuterXml;
      }

      /// <summary>
      /// Same save pattern as the other sections: assign the key, regenerate the XML from the
      /// properties, then Save.
      /// </summary>
      public void SaveSettings()
      {
        xks.Id = XmlKeyedSection.sXmlSectionWorkflowSettings;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      public bool AllowCaptureFormSubmissionsFromEmailRecipients
      {
        get { return allowCaptureFormSubmissionsFromEmailRecipients; }
        set { allowCaptureFormSubmissionsFromEmailRecipients = value; }
      }

      public int EmailFaxRetryAttempts
      {
        get { return emailFaxRetryAttempts; }
        set { emailFaxRetryAttempts = value; }
      }

      public bool HideUserOnWorkflowGeneratedDocumentHistoryEntries
      {
        get { return hideUserOnWorkflowGeneratedDocumentHistoryEntries; }
        set { hideUserOnWorkflowGeneratedDocumentHistoryEntries = value; }
      }
    }

    // Email settings
    [Serializable]
    public class EmailSettings
    {
      /// <summary>
      /// Both element names are required by Init, and GetXml always writes both.
      /// </summary>
      private const string sXmlKeyForceZipOfAllEmailAttachments = "ForceZipOfAllEmailAttachments";
      private const string sXmlKeyForceEncryptedPasswordOfZippedAttachments = "ForceEncryptedPasswordOfZippedAttachments";

      private XmlKeyedSection xks;

      // Private variables
      private bool forceZipOfAllEmailAttachments;
      private bool forceEncryptedPasswordOfZippedAttachments;

      public EmailSettings()
      {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// Both flags are read without null checks, so the stored document must contain both
      /// elements. A record created here always has them, because SaveSettings writes both before
      /// the parse.
      /// </summary>
      private void Init()
      {
        xks = new XmlKeyedSection();

        if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionEmailSettings))
        {
          xks.AddNew();

          SaveSettings();
        }

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(xks.XmlKeyValuePairs);

        // bool.Parse accepts the "True"/"False" text that GetXml writes.
        ForceZipOfAllEmailAttachments = bool.Parse(xml.DocumentElement[sXmlKeyForceZipOfAllEmailAttachments].InnerText);
        ForceEncryptedPasswordOfZippedAttachments = bool.Parse(xml.DocumentElement[sXmlKeyForceEncryptedPasswordOfZippedAttachments].InnerText);
      }

      /// <summary>
      /// Writes both flags as "True"/"False" under a root named after the email section constant.
      /// </summary>
      private string GetXml()
      {
        XmlDocument doc = new XmlDocument();
        XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, sXmlSectionEmailSettings, "");
        doc.AppendChild(rootNode);

        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyForceZipOfAllEmailAttachments, "");
        newNode.InnerText = ForceZipOfAllEmailAttachments.ToString();
        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyForceEncryptedPasswordOfZippedAttachments, "");
        newNode.InnerText = ForceEncryptedPasswordOfZippedAttachments.ToString();
        doc.DocumentElement.AppendChild(newNode);

        return doc.OuterXml;
      }

      public void SaveSettings()
      {
        xks.Id = XmlKeyedSection.sXmlSectionEmailSettings;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      public bool ForceZipOfAllEmailAttachments
      {
        get { return forceZipOfAllEmailAttachments; }
        set { forceZipOfAllEmailAttachments = value; }
      }

      public bool ForceEncryptedPasswordOfZippedAttachments
      {
        get { return forceEncryptedPasswordOfZippedAttachments; }
        set { forceEncryptedPasswordOfZippedAttachments = value; }
      }
    }

    /// <summary>
    /// Stores an on/off switch, a list of per-day hours and a set of holidays. Enabled is written
    /// as text, while Days and Holidays are written as XmlSerializer output that is spliced into
    /// the section document and deserialized again on load.
    /// </summary>
    public class BusinessHoursSettings
    {
      private const string sXmlKeyEnabled = "Enabled";
      private const string sXmlKeyDays = "Days";
      private const string sXmlKeyHolidays = "Holidays";

      private XmlKeyedSection xks;

      public BusinessHoursSettings()
      {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// Enabled, Days and Holidays are all read from child elements of the section root. For each
      /// list, the element's OuterXml, including its own tag, is handed to a serializer keyed on
      /// that element name, which produces the typed collection.
      /// </summary>
      private void Init()
      {
        xks = new XmlKeyedSection();

        if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionBusinessHoursSettings))
        {
          xks.AddNew();

          SaveSettings();
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xks.XmlKeyValuePairs);

        // Enabled is required and parsed with bool.Parse, so it must read "True" or "False" in any
        // letter case.
        Enabled = bool.Parse(doc.DocumentElement[sXmlKeyEnabled].InnerText);

        // OuterXml is used instead of InnerXml because the serializer expects the enclosing Days
        // element as its root.
        string days = doc.DocumentElement[sXmlKeyDays].OuterXml;
        if (days.Length == 0)
        {
          Days = new List<DaySettings>();
        }
        else
        {
          // The serializer is obtained through the Xml helper with the element name "Days" as the
          // root, so a document rooted at `<Days>` deserializes into a List<DaySettings>.
          XmlSerializer ser = Xml.GetOrCreateXmlSerializerWithRootOverrideFromCache<List<DaySettings>>(sXmlKeyDays);
          using (System.IO.StringReader reader = new System.IO.StringReader(days))
          {
            Days = (List<DaySettings>)ser.Deserialize(reader);
          }
        }

        string holidays = doc.DocumentElement[sXmlKeyHolidays].OuterXml;
        if (holidays.Length == 0)
        {
          Holidays = new HashSet<HolidaySettings>();
        }
        else
        {
          // Holidays load into a HashSet, and HolidaySettings equality compares only Date, so two
          // stored entries with the same DateTime collapse into one and only the first one read is
          // kept.
          XmlSerializer ser = Xml.GetOrCreateXmlSerializerWithRootOverrideFromCache<HashSet<HolidaySettings>>(sXmlKeyHolidays);
          using (System.IO.StringReader reader = new System.IO.StringReader(holidays))
          {
            // The cast matches the generic type requested from the serializer helper just above.
            Holidays = (HashSet<HolidaySettings>)ser.Deserialize(reader);
          }
        }
      }

      /// <summary>
      /// Writes Enabled as text, then appends the serialized Days and Holidays markup. Their
      /// element names are the same constants Init looks up, which is what lets the next load find
      /// them.
      /// </summary>
      private string GetXml()
      {
        XmlDocument doc = new XmlDocument();
        XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, sXmlSectionBusinessHoursSettings, "");
        doc.AppendChild(rootNode);

        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyEnabled, "");
        newNode.InnerText = Enabled.ToString();
        doc.DocumentElement.AppendChild(newNode);

        // A document fragment lets the serialized markup string be parsed into nodes owned by this
        // document, so they can be appended under the root as ordinary child elements.
        XmlDocumentFragment daysNode = doc.CreateDocumentFragment();
        daysNode.InnerXml = Xml.SerializePlainXml(Days, sXmlKeyDays);
        doc.DocumentElement.AppendChild(daysNode);

        XmlDocumentFragment holidaysNode = doc.CreateDocumentFragment();
        holidaysNode.InnerXml = Xml.SerializePlainXml(Holidays, sXmlKeyHolidays);
        doc.DocumentElement.AppendChild(holidaysNode);

        return doc.OuterXml;
      }

      public void SaveSettings()
      {
        xks.Id = XmlKeyedSection.sXmlSectionBusinessHoursSettings;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      public bool Enabled { get; set; }

      [XmlArray(sXmlKeyDays)]
      public List<DaySettings> Days { get; set; }
      /// <summary>
      /// XmlSerializer calls ShouldSerializeDays when it serializes a BusinessHoursSettings
      /// instance, and omits the Days array when this returns false. For example, an empty list
      /// gives a count of 0 and leaves no Days element.
      /// </summary>
      public bool ShouldSerializeDays()
      {
        return Days.Count >= 1;
      }

      [XmlArray(sXmlKeyHolidays)]
      public HashSet<HolidaySettings> Holidays { get; set; }
      /// <summary>
      /// Same convention as for Days: an empty holiday set is left out of XmlSerializer output for
      /// the whole object.
      /// </summary>
      public bool ShouldSerializeHolidays()
      {
        return Holidays.Count >= 1;
      }

      /// <summary>
      /// One weekday's hours. XmlSerializer cannot write a TimeSpan as an attribute, so StartTime
      /// and EndTime are ignored, and their tick counts are written instead through the proxy
      /// properties.
      /// </summary>
      [Serializable]
      public class DaySettings
      {
        [XmlAttribute]
        public byte DayOfWeek { get; set; }

        /// <summary>
        /// Holds a time of day as an offset from midnight; its stored form is StartTimeTicks.
        /// </summary>
        [XmlIgnore]
        public TimeSpan StartTime { get; set; }

        [XmlIgnore]
        public TimeSpan EndTime { get; set; }

        [XmlAttribute]
        public bool IsClosed { get; set; }

        /// <remarks>
        /// Provided only for serialization. User code should generally use <see cref="StartTime"/>.
        /// </remarks>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlAttribute(AttributeName = "StartTime")]
        public long StartTimeTicks
        {
          // One tick is 100 nanoseconds, so a 09:00 start is stored as 324,000,000,000 (9 × 3,600
          // × 10,000,000). The setter rebuilds the TimeSpan from that count on deserialization.
          get { return StartTime.Ticks; }
          set { StartTime = new TimeSpan(value); }
        }

        /// <remarks>
        /// Provided only for serialization. User code should generally use <see cref="EndTime"/>.
        /// </remarks>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlAttribute(AttributeName = "EndTime")]
        public long EndTimeTicks
        {
          // Same tick encoding as StartTimeTicks; for example, 17:30 is stored as 630,000,000,000.
          get { return EndTime.Ticks; }
          set { EndTime = new TimeSpan(value); }
        }
      }

      [Serializable]
      public class HolidaySettings
      {
        [XmlAttribute]
        public DateTime Date { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// Two holidays are equal when their Date values are equal, and Description is ignored.
        /// DateTime equality compares ticks, so the same day at midnight and at noon counts as two
        /// different holidays.
        /// </summary>
        public override bool Equals(object obj)
        {
          return Date.Equals(((HolidaySettings)obj).Date);
        }

        /// <summary>
        /// The hash comes from Date alone, which keeps it consistent with Equals; the HashSet in
        /// Holidays needs this to detect duplicates.
        /// </summary>
        public override int GetHashCode()
        {
          return Date.GetHashCode();
        }
      }
    }

    //Adding this as a new entry for when a substitute user attempts to submit a document type, we can check to see if the original user has access.
    public class UserSettings
    {
      private const string sXmlKeyAllowUserSubstitution = "AllowUserSubstitution";
      private const string sXmlKeyAllowUsersToDefineSubstitutes = "AllowUsersToDefineSubstitutes";
      private const string sXmlKeyDisableFirstRunGuidedTour = "DisableFirstRunGuidedTour";


      private XmlKeyedSection xks;

      // private dynamic variables
      private bool _allowUserSubstitution;
      private bool _allowUsersToDefineSubstitutes;
      private bool _disableFirstRunGuidedTour;

      /// <summary>
      /// The public constructor goes through Init, so it may create and save the section if it does
      /// not exist yet.
      /// </summary>
      public UserSettings(
      )
      {
        this.xks = new XmlKeyedSection();
        this.Init();
      }

      /// <summary>
      /// Loads the section text through LoadXmlReadOnly with the given timeout and cancellation
      /// token. This path never creates or saves a record.
      /// </summary>
      internal UserSettings(
        int timeoutSeconds,
        CancellationToken cancellationToken
      )
      {
        this.xks = new XmlKeyedSection();
        string xml = XmlKeyedSection.LoadXmlReadOnly(
          sXmlSectionUserSettings,
          timeoutSeconds,
          cancellationToken
        );
        // When no XML comes back, the constructor returns early and all three flags keep their
        // default of false.
        if (xml is null)
        {
          return;
        }
        this.ReadSettings(xml);
      }

      /// <summary>
      /// Same load-or-create pattern as the other sections, but the parsing is shared with the
      /// read-only constructor through ReadSettings.
      /// </summary>
      private void Init()
      {
        this.xks = new XmlKeyedSection();

        if (!this.xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionUserSettings))
        {
          this.xks.AddNew();

          this.SaveSettings();
        }
        this.ReadSettings(xks.XmlKeyValuePairs);
      }

      /// <summary>
      /// The three keys are parsed with different tolerance. The two substitution flags fall back
      /// to false on any failure, such as a missing element or unparsable text. The guided-tour
      /// flag changes only when its text parses, and otherwise keeps its current value.
      /// </summary>
      private void ReadSettings(
        string xml
      )
      {
        var doc = new XmlDocument();
        doc.LoadXml(xml);

        // The catch-all covers both a missing element, where the indexer returns null and
        // InnerText throws, and text that bool.Parse rejects; for example, "yes" yields false.
        try
        {
          AllowUserSubstitution = bool.Parse(doc.DocumentElement[sXmlKeyAllowUserSubstitution].InnerText);
        }
        catch
        {
          this.AllowUserSubstitution = false;
        }
        try
        {
          AllowUsersToDefineSubstitutes = bool.Parse(doc.DocumentElement[sXmlKeyAllowUsersToDefineSubstitutes].InnerText);
        }
        catch
        {
          this.AllowUsersToDefineSubstitutes = false;
        }

        // The null-conditional operator passes null for a missing element, and TryParse returns
        // false for null. That case and text like "yes" both leave DisableFirstRunGuidedTour as it
        // was.
        bool temp;
        if
        (
          bool.TryParse(doc.DocumentElement[sXmlKeyDisableFirstRunGuidedTour]?.InnerText, out temp)
        )
        {
          DisableFirstRunGuidedTour = temp;
        }
      }

      /// <summary>
      /// Writes all three flags as "True"/"False", so a section saved from here always holds every
      /// key ReadSettings looks for.
      /// </summary>
      private string GetXml()
      {
        XmlDocument doc = new XmlDocument();
        XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, sXmlSectionUserSettings, "");
        doc.AppendChild(rootNode);

        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyAllowUserSubstitution, "");
        newNode.InnerText = this.AllowUserSubstitution.ToString();
        doc.DocumentElement.AppendChild(newNode);

        XmlNode allowUsersTo = doc.CreateNode(XmlNodeType.Element, sXmlKeyAllowUsersToDefineSubstitutes, "");
        allowUsersTo.InnerText = this.AllowUsersToDefineSubstitutes.ToString();
        doc.DocumentElement.AppendChild(allowUsersTo);

        XmlNode disableRunTourNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyDisableFirstRunGuidedTour, "");
        disableRunTourNode.InnerText = this.DisableFirstRunGuidedTour.ToString();
        doc.DocumentElement.AppendChild(disableRunTourNode);

        return doc.OuterXml;
      }

      /// <summary>
      /// Writes through the xks instance of this object. After Init, that instance is the loaded or
      /// newly created record.
      /// </summary>
      public void SaveSettings()
      {
        this.xks.Id = XmlKeyedSection.sXmlSectionUserSettings;
        this.xks.XmlKeyValuePairs = this.GetXml();
        this.xks.Save();
      }

      public bool AllowUserSubstitution
      {
        get { return this._allowUserSubstitution; }
        set { this._allowUserSubstitution = value; }
      }
      public bool AllowUsersToDefineSubstitutes
      {
        get { return this._allowUsersToDefineSubstitutes; }
        set { this._allowUsersToDefineSubstitutes = value; }
      }

      public bool DisableFirstRunGuidedTour
      {
        get { return this._disableFirstRunGuidedTour; }
        set { this._disableFirstRunGuidedTour = value; }
      }

    }

    // Server Info
    public class ServerInfo
    {
      private const string sXmlKeyWebServerSchemeAndServer = "WebServerSchemeAndServer";
      private const string sXmlKeyWebServerApplicationPath = "WebServerApplicationPath";

      /// <summary>
      /// Holds the record loaded or created by Init; SaveSettings writes back through it.
      /// </summary>
      private XmlKeyedSection xks;

      private string webServerSchemeAndServer = "";
      private string webServerApplicationPath = "";


      public ServerInfo()
      {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// Unlike the other sections, this one scans the root's children by name instead of indexing
      /// by key. Unknown elements are ignored, missing ones leave the fields at "", and when a name
      /// appears twice, the later element wins.
      /// </summary>
      private void Init()
      {
        xks = new XmlKeyedSection();

        if (!xks.LoadByPrimaryKey(XmlKeyedSection.sXmlSectionServerInfo))
        {
          xks.AddNew();

          SaveSettings();
        }

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(xks.XmlKeyValuePairs);

        // ChildNodes yields XmlNode objects, so the as-cast does not produce null here. Comment
        // and whitespace nodes have names such as "#comment", so they match no case and are
        // skipped.
        foreach (var xmlNode in xml.DocumentElement.ChildNodes)
        {
          XmlNode node = xmlNode as XmlNode;
          // The case labels are the same const strings GetXml uses as element names, so matching
          // is exact and case-sensitive.
          switch (node.Name)
          {
            case sXmlKeyWebServerSchemeAndServer:
              WebServerSchemeAndServer = node.InnerText;
              break;
            case sXmlKeyWebServerApplicationPath:
              WebServerApplicationPath = node.InnerText;
              break;
          }
        }
      }

      /// <summary>
      /// The backing fields are written directly. Their initial value is "", so a record saved
      /// before any value is set has two empty elements, which Init reads back as "".
      /// </summary>
      private string GetXml()
      {
        XmlDocument doc = new XmlDocument();
        XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, sXmlSectionServerInfo, "");
        doc.AppendChild(rootNode);

        XmlNode newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyWebServerSchemeAndServer, "");
        newNode.InnerText = webServerSchemeAndServer;
        doc.DocumentElement.AppendChild(newNode);

        newNode = doc.CreateNode(XmlNodeType.Element, sXmlKeyWebServerApplicationPath, "");
        newNode.InnerText = webServerApplicationPath;
        doc.DocumentElement.AppendChild(newNode);

        return doc.OuterXml;
      }

      public void SaveSettings()
      {
        xks.Id = XmlKeyedSection.sXmlSectionServerInfo;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      public string WebServerSchemeAndServer
      {
        get { return webServerSchemeAndServer; }
        set { webServerSchemeAndServer = value; }
      }
      public string WebServerApplicationPath
      {
        get { return webServerApplicationPath; }
        set { webServerApplicationPath = value; }
      }

      /// <summary>
      /// Fills the stored server address from the current request the first time it is missing,
      /// then saves it. Once WebServerSchemeAndServer is non-empty, later calls change nothing,
      /// even if requests arrive under a different host.
      /// </summary>
      public void EnsureWebServerInfoIsInitialized(System.Web.HttpContext context)
      {
        // Only the scheme-and-server value is checked; the application path is overwritten only
        // together with it.
        if (string.IsNullOrEmpty(WebServerSchemeAndServer))
        {
          // SchemeAndServer gives the scheme, host and port, with the port included only when it
          // is not the scheme's default. SafeUnescaped leaves characters that change meaning still
          // escaped.
          var scheme = context.Request.Url.GetComponents(System.UriComponents.SchemeAndServer, System.UriFormat.SafeUnescaped);
          var applicationPath = context.Request.ApplicationPath;

          WebServerSchemeAndServer = scheme;
          WebServerApplicationPath = applicationPath;
          SaveSettings();
        }
      }

    }
  }
}
