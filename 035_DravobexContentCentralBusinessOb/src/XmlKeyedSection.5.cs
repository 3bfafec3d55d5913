/*
 * Nested settings classes each keep their values as one small XML document, stored in an
 * XmlKeyedSection row whose key is also the name of the document's root element. Each constructor
 * runs Init, which loads the row. When no row exists yet, Init adds one and saves the current
 * field defaults before reading, so the parse that follows always has XML to read. Setters change
 * only memory until SaveSettings rebuilds the XML through GetXml and saves the row. Values are
 * written as text with ToString and read back with Parse, so each element round trips as a string.
 */
using System;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects {
  public partial class XmlKeyedSection : esXmlKeyedSection {
    /// <summary>
    /// Settings for the approval process: check-out, hiding, PIN approval, PIN length, field edit
    /// limiting, deletion, and the approve and reject button labels, all under the approval section
    /// key.
    /// </summary>
    [Serializable]
    public class ApprovalProcessSettings {
      /// <summary>
      /// Element names inside the section's XML; GetXml writes them and Init reads them, so
      /// renaming one makes rows saved earlier fall back to defaults or fail to load.
      /// </summary>
      private const string sXmlKeyAllowCheckOut = "AllowCheckOut";
      private const string sXmlKeyHideWhenCheckedOut = "HideWhenCheckedOut";
      private const string sXmlKeyHideFromSystem = "HideFromSystem";
      private const string sXmlKeyRequirePINForApproval = "RequirePINForApproval";
      private const string sXmlKeyPINLength = "PINLength";
      private const string sXmlKeyAllowFieldEditLimiter = "AllowFieldEditLimiter";
      private const string sXmlKeyAllowDelete = "AllowDelete";
      private const string sXmlKeyApproveLabelMode = "ApproveLabelMode";
      private const string sXmlKeyApproveLabelCustomText = "ApproveLabelCustomText";
      private const string sXmlKeyRejectLabelMode = "RejectLabelMode";
      private const string sXmlKeyRejectLabelCustomText = "RejectLabelCustomText";
      /// <summary>
      /// The row this instance loads and saves; Init replaces it, and SaveSettings writes through
      /// it.
      /// </summary>
      private XmlKeyedSection xks;

      private bool allowCheckOut;
      private bool hideWhenCheckedOut;
      private bool hideFromSystem;
      private bool requirePINForApproval;
      /// <summary>
      /// Starts at zero and stays zero when the stored XML has no PINLength element.
      /// </summary>
      private int pinLength;
      private bool allowFieldEditLimiter;
      private bool allowDelete;
      /// <summary>
      /// Both label modes start as Default (0) until Init finds a parseable number.
      /// </summary>
      private LabelMode approveLabelMode;
      private LabelMode rejectLabelMode;

      /// <summary>
      /// Reads only the HideFromSystem flag through LoadXmlReadOnly, without building a settings
      /// instance, so unlike the constructor it never adds or saves a row.
      /// </summary>
      public static bool ReadHideFromSystem(int timeoutSeconds, System.Threading.CancellationToken cancellationToken) {
        string sXml = LoadXmlReadOnly(sXmlSectionApprovalProcessSettings, timeoutSeconds, cancellationToken);
        // A null result counts as the flag being off.
        if (sXml == null) { return false; }
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        document.LoadXml(sXml);
        // Shares the element lookup with Init, so both paths read the flag the same way.
        return ReadHideFromSystem(document);
      }
      /// <summary>
      /// Element lookup on the root matches the first child element with that name.
      /// </summary>
      private static bool ReadHideFromSystem(System.Xml.XmlDocument document) {
        System.Xml.XmlElement element = document.DocumentElement[sXmlKeyHideFromSystem];
        // A missing element gives false; a present element must hold text that bool.Parse accepts,
        // such as "True" or "false", or a FormatException is thrown.
        return ((element != null) && bool.Parse(element.InnerText));
      }

      /// <summary>
      /// Stored as its integer value; GetXml writes (int)mode and Init casts the parsed integer
      /// back, so Custom is saved as "2".
      /// </summary>
      public enum LabelMode {
        Default = 0,
        MoveTo = 1,
        Custom = 2
      }

      /// <summary>
      /// Empty by default, so a freshly added row stores empty custom texts rather than nulls.
      /// </summary>
      private string approveLabelCustomText = "";
      private string rejectLabelCustomText = "";

      /// <summary>
      /// Loading happens at construction, so creating an instance may also create and save the row.
      /// </summary>
      public ApprovalProcessSettings() {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// Order matters: the row must exist and hold XML before the document is parsed, so a missing
      /// row is first added and saved with the field defaults.
      /// </summary>
      private void Init() {
        xks = new XmlKeyedSection();
        // LoadByPrimaryKey returns false when no row has this key.
        if (!xks.LoadByPrimaryKey(sXmlSectionApprovalProcessSettings)) {
          xks.AddNew();
          // SaveSettings runs GetXml over the current defaults, so the XmlKeyValuePairs parsed
          // below are those defaults, for example PINLength "0" and both label modes "0".
          SaveSettings();
        }
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        document.LoadXml(xks.XmlKeyValuePairs);
        // AllowCheckOut has no presence check, so the element must exist; every other key below is
        // optional and keeps its field default when absent.
        AllowCheckOut = bool.Parse(document.DocumentElement[sXmlKeyAllowCheckOut].InnerText);
        var element = document.DocumentElement[sXmlKeyHideWhenCheckedOut];
        if (element != null) {
          HideWhenCheckedOut = bool.Parse(document.DocumentElement[sXmlKeyHideWhenCheckedOut].InnerText);
        }
        // Uses the same rule as the static reader: missing means false.
        HideFromSystem = ReadHideFromSystem(document);
        element = document.DocumentElement[sXmlKeyRequirePINForApproval];
        if (element != null) {
          RequirePINForApproval = bool.Parse(document.DocumentElement[sXmlKeyRequirePINForApproval].InnerText);
        }
        // The field is set directly rather than through PINLength, so loading never runs
        // ClearExistingPins.
        element = document.DocumentElement[sXmlKeyPINLength];
        if (element != null) {
          // int.Parse throws on text that is not a whole number.
          pinLength = int.Parse(document.DocumentElement[sXmlKeyPINLength].InnerText);
        }
        element = document.DocumentElement[sXmlKeyAllowFieldEditLimiter];
        if (element != null) {
          allowFieldEditLimiter = bool.Parse(document.DocumentElement[sXmlKeyAllowFieldEditLimiter].InnerText);
        }
        element = document.DocumentElement[sXmlKeyAllowDelete];
        if (element != null) {
          allowDelete = bool.Parse(document.DocumentElement[sXmlKeyAllowDelete].InnerText);
        }

        element = document.DocumentElement[sXmlKeyApproveLabelMode];
        // TryParse means bad text leaves the mode at Default instead of throwing; the cast does
        // not check the range, so "5" would load as (LabelMode)5.
        if ((element != null) && int.TryParse(element.InnerText, out int approveLabelModeParse)) { approveLabelMode = (LabelMode)approveLabelModeParse; }
        element = document.DocumentElement[sXmlKeyApproveLabelCustomText];
        // Custom text is taken as is, including an empty string.
        if (element != null) { approveLabelCustomText = element.InnerText; }

        element = document.DocumentElement[sXmlKeyRejectLabelMode];
        if ((element != null) && int.TryParse(element.InnerText, out int rejectLabelModeParse)) { rejectLabelMode = (LabelMode)rejectLabelModeParse; }
        element = document.DocumentElement[sXmlKeyRejectLabelCustomText];
        if (element != null) { rejectLabelCustomText = element.InnerText; }
      }

      /// <summary>
      /// Rebuilds the whole document from the properties each time, so every key is written even if
      /// it was missing when loaded.
      /// </summary>
      private string GetXml() {
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        System.Xml.XmlNode node;
        // add the root node for all settings
        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlSectionApprovalProcessSettings, "");
        // Root element named by the section key, the same value SaveSettings stores as the row Id.
        document.AppendChild(node);

        // setting to allow users to select a document and check it out (for editing
        // during the approval process)
        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyAllowCheckOut, "");
        // bool.ToString gives "True" or "False", which bool.Parse in Init accepts.
        node.InnerText = AllowCheckOut.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyHideWhenCheckedOut, "");
        node.InnerText = HideWhenCheckedOut.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyHideFromSystem, "");
        node.InnerText = HideFromSystem.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyRequirePINForApproval, "");
        node.InnerText = RequirePINForApproval.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyPINLength, "");
        // Read through the property getter, so the stored value is whatever PINLength last held,
        // without side effects.
        node.InnerText = PINLength.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyAllowFieldEditLimiter, "");
        node.InnerText = AllowFieldEditLimiter.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyAllowDelete, "");
        node.InnerText = AllowDelete.ToString();
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyApproveLabelMode, "");
        // Written as a number, not as the enum name, to match the int.TryParse in Init.
        node.InnerText = ((int)ApproveLabelMode).ToString();
        document.DocumentElement.AppendChild(node);
        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyApproveLabelCustomText, "");
        // A null custom text is saved as an empty string, so after a reload the property is "" and
        // not null.
        node.InnerText = (ApproveLabelCustomText ?? "");
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyRejectLabelMode, "");
        node.InnerText = ((int)RejectLabelMode).ToString();
        document.DocumentElement.AppendChild(node);
        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyRejectLabelCustomText, "");
        node.InnerText = (RejectLabelCustomText ?? "");
        document.DocumentElement.AppendChild(node);

        // OuterXml is the serialized root with its children and no XML declaration; InnerText
        // escaping keeps special characters intact on the way back.
        return document.OuterXml;
      }

      /// <summary>
      /// Persists the in-memory values; Init calls it once for a new row before anything has been
      /// read.
      /// </summary>
      public void SaveSettings() {
        // Setting the Id each time keeps a row added by AddNew tied to the section key.
        xks.Id = sXmlSectionApprovalProcessSettings;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      public bool AllowCheckOut { get { return allowCheckOut; } set { allowCheckOut = value; } }
      public bool HideWhenCheckedOut { get { return hideWhenCheckedOut; } set { hideWhenCheckedOut = value; } }
      public bool HideFromSystem { get { return hideFromSystem; } set { hideFromSystem = value; } }
      public bool RequirePINForApproval { get { return requirePINForApproval; } set { requirePINForApproval = value; } }
      /// <summary>
      /// Any change to the length wipes all stored user PINs before the new value is kept; for
      /// example 4 to 6 clears them, while 4 to 4 does nothing.
      /// </summary>
      public int PINLength { get { return pinLength; } set {
          if (value != pinLength) {
            // The wipe is saved at once through UserCollection, independently of SaveSettings, so
            // PINs are gone even if these settings are never saved.
            ClearExistingPins();
          }
          pinLength = value;
        }
      }
      /// <summary>
      /// Loads every user, blanks each PIN that is not already empty, and saves the whole
      /// collection in one call.
      /// </summary>
      private void ClearExistingPins() {
        var userCollection = new UserCollection();
        userCollection.LoadAll();
        // A deferred query over the loaded collection; a null Pin also passes the filter and
        // becomes an empty string.
        var existingPins = from users in userCollection where users.Pin != "" select users;
        foreach (var user in existingPins) {
          user.Pin = "";
        }
        // Runs even when no user had a PIN.
        userCollection.Save();
      }
      public bool AllowFieldEditLimiter { get { return allowFieldEditLimiter; } set { allowFieldEditLimiter = value; } }
      public bool AllowDelete { get { return allowDelete; } set { allowDelete = value; } }

      /// <summary>
      /// Mode and custom text are independent values; the mode does not clear or require the text.
      /// </summary>
      public LabelMode ApproveLabelMode { get { return approveLabelMode; } set { approveLabelMode = value; } }
      public string ApproveLabelCustomText { get { return approveLabelCustomText; } set { approveLabelCustomText = value; } }
      public LabelMode RejectLabelMode { get { return rejectLabelMode; } set { rejectLabelMode = value; } }
      public string RejectLabelCustomText { get { return rejectLabelCustomText; } set { rejectLabelCustomText = value; } }
    }

    /// <summary>
    /// Holds a single setting, the page size for data tables, under its own section key and with
    /// the same load or create pattern.
    /// </summary>
    public class DataTableSettings {
      private const string sXmlKeyDataTablePageSize = "DataTablePageSize";
      private XmlKeyedSection xks;

      /// <summary>
      /// Default written into a new row, so a fresh section stores "10".
      /// </summary>
      private int dataTablePageSize = 10;

      public DataTableSettings() {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// Same order as the approval settings: add and save defaults when the row is missing, then
      /// parse.
      /// </summary>
      private void Init() {
        xks = new XmlKeyedSection();
        if (!xks.LoadByPrimaryKey(sXmlSectionDataTableSettings)) {
          xks.AddNew();
          SaveSettings();
        }
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        document.LoadXml(xks.XmlKeyValuePairs);
        // The element must exist and hold an integer, otherwise int.Parse or the lookup throws; no
        // range check is made, so zero or negative values load as given.
        DataTablePageSize = int.Parse(document.DocumentElement[sXmlKeyDataTablePageSize].InnerText);
      }

      /// <summary>
      /// Writes the root named by the section key with one child holding the page size.
      /// </summary>
      private string GetXml() {
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        System.Xml.XmlNode node;
        // add the root node for all settings
        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlSectionDataTableSettings, "");
        document.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyDataTablePageSize, "");
        node.InnerText = DataTablePageSize.ToString();
        document.DocumentElement.AppendChild(node);

        return document.OuterXml;
      }

      /// <summary>
      /// Stores the XML under the data table section key.
      /// </summary>
      public void SaveSettings() {
        xks.Id = sXmlSectionDataTableSettings;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      /// <summary>
      /// Plain property; the value is persisted only when SaveSettings is called.
      /// </summary>
      public int DataTablePageSize { get { return dataTablePageSize; } set { dataTablePageSize = value; } }
    }

    /// <summary>
    /// Stores a client script, the address it came from, and a last update time under the deploy
    /// section key, seeded from the static default values below.
    /// </summary>
    public class DeployJava {
      private const string sXmlKeyScript = "Script";
      private const string sXmlKeyScriptUrl = "ScriptUrl";
      private const string sXmlKeyLastUpdatedUtc = "LastUpdatedUtc";
      private XmlKeyedSection xks;

      /// <summary>
      /// Static readonly fields are set before any instance is built, so these initializers get the
      /// default script and address even though they are declared further down.
      /// </summary>
      private string _script = OriginalScript;
      private string _scriptUrl = OriginalScriptUrl;
      /// <summary>
      /// MinValue marks that no update time has been recorded.
      /// </summary>
      private DateTime _lastUpdatedUtc = DateTime.MinValue;

      public DeployJava() {
        xks = new XmlKeyedSection();
        Init();
      }

      /// <summary>
      /// A new row is saved with the default script, default address and MinValue time, then read
      /// back like any other row.
      /// </summary>
      private void Init() {
        xks = new XmlKeyedSection();
        if (!xks.LoadByPrimaryKey(sXmlSectionDeployJava)) {
          xks.AddNew();
          SaveSettings();
        }
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        document.LoadXml(xks.XmlKeyValuePairs);
        // The "u" format with the invariant culture matches what GetXml writes, for example
        // "0001-01-01 00:00:00Z" for MinValue.
        if (!DateTime.TryParseExact(document.DocumentElement[sXmlKeyLastUpdatedUtc].InnerText, format: "u", provider: System.Globalization.CultureInfo.InvariantCulture, style: System.Globalization.DateTimeStyles.None, out _lastUpdatedUtc)) {
          // TryParseExact already gives MinValue on failure; the reset states that a bad or empty
          // time means no update was recorded.
          _lastUpdatedUtc = DateTime.MinValue;
        }
        // Both elements must exist; a stored empty string is kept as empty, not replaced by the
        // default.
        ScriptUrl = document.DocumentElement[sXmlKeyScriptUrl].InnerText;
        Script = document.DocumentElement[sXmlKeyScript].InnerText;
      }

      /// <summary>
      /// Elements are written as time, address, script; Init finds them by name, so their order
      /// does not matter when reading.
      /// </summary>
      private string GetXml() {
        System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        System.Xml.XmlNode node;
        // add the root node for all settings
        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlSectionDeployJava, "");
        document.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyLastUpdatedUtc, "");
        // ToString("u") does not convert the time, so the trailing Z is added to whatever value is
        // held.
        node.InnerText = LastUpdatedUtc.ToString("u");
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyScriptUrl, "");
        // A null address or script is written as an empty element and so reloads as an empty
        // string.
        node.InnerText = ScriptUrl;
        document.DocumentElement.AppendChild(node);

        node = document.CreateNode(System.Xml.XmlNodeType.Element, sXmlKeyScript, "");
        node.InnerText = Script;
        document.DocumentElement.AppendChild(node);
        return document.OuterXml;
      }

      /// <summary>
      /// Stores the XML under the deploy section key.
      /// </summary>
      public void SaveSettings() {
        xks.Id = sXmlSectionDeployJava;
        xks.XmlKeyValuePairs = GetXml();
        xks.Save();
      }

      public string Script { get { return _script; } set { _script = value; } }
      public string ScriptUrl { get { return _scriptUrl; } set { _scriptUrl = value; } }
      /// <summary>
      /// Only changed when a caller sets it; nothing here updates it on save.
      /// </summary>
      public DateTime LastUpdatedUtc { get { return _lastUpdatedUtc; } set { _lastUpdatedUtc = value; } }

      public void UpdateScript() {
      }

      /// <summary>
      /// Default value for ScriptUrl, written into a new row by the first save.
      /// </summary>
      static readonly string  OriginalScriptUrl = @"http://java.com/js/deployJava.js";
      /// <summary>
      /// Default value for Script, saved into a new row as element text; the escaping in GetXml
      /// lets its quotes and angle brackets survive storage.
      /// </summary>
      static readonly string OriginalScript = @"
var deployJava={debug:null,myInterval:null,preInstallJREList:null,returnPage:null,brand:null,locale:null,installType:null,EAInstallEnabled:false,EarlyAccessURL:null,getJavaURL:'http://java.sun.com/webapps/getjava/BrowserRedirect?host=java.com',appleRedirectPage:'http://www.apple.com/support/downloads/',oldMimeType:'application/npruntime-scriptable-plugin;DeploymentToolkit',mimeType:'application/java-deployment-toolkit',launchButtonPNG:'http://java.sun.com/products/jfc/tsc/articles/swing2d/webstart.png',getJREs:function(){var list=new Array();if(deployJava.isPluginInstalled()){var plugin=deployJava.getPlugin();var VMs=plugin.jvms;for(var i=0;i<VMs.getLength();i++){list[i]=VMs.get(i).version;}}else{var browser=deployJava.getBrowser();if(browser=='MSIE'){if(deployJava.testUsingActiveX('1.8.0')){list[0]='1.8.0';}else if(deployJava.testUsingActiveX('1.7.0')){list[0]='1.7.0';}else if(deployJava.testUsingActiveX('1.6.0')){list[0]='1.6.0';}else if(deployJava.testUsingActiveX('1.5.0')){list[0]='1.5.0';}else if(deployJava.testUsingActiveX('1.4.2')){list[0]='1.4.2';}else if(deployJava.testForMSVM()){list[0]='1.1';}}
else if(browser=='Netscape Family'){if(deployJava.testUsingMimeTypes('1.8')){list[0]='1.8.0';}else if(deployJava.testUsingMimeTypes('1.7')){list[0]='1.7.0';}else if(deployJava.testUsingMimeTypes('1.6')){list[0]='1.6.0';}else if(deployJava.testUsingMimeTypes('1.5')){list[0]='1.5.0';}else if(deployJava.testUsingMimeTypes('1.4.2')){list[0]='1.4.2';}}else if(browser=='Safari'){if(deployJava.testUsingPluginsArray('1.8.0')){list[0]='1.8.0';}else if(deployJava.testUsingPluginsArray('1.7.0')){list[0]='1.7.0';}else if(deployJava.testUsingPluginsArray('1.6.0')){list[0]='1.6.0';}else if(deployJava.testUsingPluginsArray('1.5.0')){list[0]='1.5.0';}else if(deployJava.testUsingPluginsArray('1.4.2')){list[0]='1.4.2';}}}
if(deployJava.debug){for(var i=0;i<list.length;++i){alert('We claim to have detected Java SE '+list[i]);}}
return list;},installJRE:function(requestVersion){var ret=false;if(deployJava.isPluginInstalled()){if(deployJava.getPlugin().installJRE(requestVersion)){deployJava.refresh();if(deployJava.returnPage!=null){document.location=deployJava.returnPage;}
return true;}else{return false;}}else{return deployJava.installLatestJRE();}},installLatestJRE:function(){if(deployJava.isPluginInstalled()){if(deployJava.getPlugin().installLatestJRE()){deployJava.refresh();if(deployJava.returnPage!=null){document.location=deployJava.returnPage;}
return true;}else{return false;}}else{var browser=deployJava.getBrowser();var platform=navigator.platform.toLowerCase();if((deployJava.EAInstallEnabled=='true')&&(platform.indexOf('win')!=-1)&&(deployJava.EarlyAccessURL!=null)){deployJava.preInstallJREList=deployJava.getJREs();if(deployJava.returnPage!=null){deployJava.myInterval=setInterval(""deployJava.poll()"",3000);}
location.href=deployJava.EarlyAccessURL;return false;}else{if(browser=='MSIE'){return deployJava.IEInstall();}else if((browser=='Netscape Family')&&(platform.indexOf('win32')!=-1)){return deployJava.FFInstall();}else{location.href=deployJava.getJavaURL+
((deployJava.returnPage!=null)?('&returnPage='+deployJava.returnPage):'')+
((deployJava.locale!=null)?('&locale='+deployJava.locale):'')+
((deployJava.brand!=null)?('&brand='+deployJava.brand):'');}
return false;}}},runApplet:function(attributes,parameters,minimumVersion){if(minimumVersion=='undefined'||minimumVersion==null){minimumVersion='1.1';}
var regex=""^(\\d+)(?:\\.(\\d+)(?:\\.(\\d+)(?:_(\\d+))?)?)?$"";var matchData=minimumVersion.match(regex);if(deployJava.returnPage==null){deployJava.returnPage=document.location;}
if(matchData!=null){var browser=deployJava.getBrowser();if((browser!='?')&&(browser!='Safari')){if(deployJava.versionCheck(minimumVersion+'+')){deployJava.writeAppletTag(attributes,parameters);}else if(deployJava.installJRE(minimumVersion+'+')){deployJava.refresh();location.href=document.location;deployJava.writeAppletTag(attributes,parameters);}}else{deployJava.writeAppletTag(attributes,parameters);}}else{if(deployJava.debug){alert('Invalid minimumVersion argument to runApplet():'+
minimumVersion);}}},writeAppletTag:function(attributes,parameters){var s='<'+'applet ';for(var attribute in attributes){s+=(' '+attribute+'=""'+attributes[attribute]+'""');}
s+='>';document.write(s);if(parameters!='undefined'&&parameters!=null){var codebaseParam=false;for(var parameter in parameters){if(parameter=='codebase_lookup'){codebaseParam=true;}
s='<param name=""'+parameter+'"" value=""'+
parameters[parameter]+'"">';document.write(s);}
if(!codebaseParam){document.write('<param name=""codebase_lookup"" value=""false"">');}}
document.write('<'+'/'+'applet'+'>');},versionCheck:function(versionPattern)
{var index=0;var regex=""^(\\d+)(?:\\.(\\d+)(?:\\.(\\d+)(?:_(\\d+))?)?)?(\\*|\\+)?$"";var matchData=versionPattern.match(regex);if(matchData!=null){var familyMatch=true;var patternArray=new Array();for(var i=1;i<matchData.length;++i){if((typeof matchData[i]=='string')&&(matchData[i]!='')){patternArray[index]=matchData[i];index++;}}
if(patternArray[patternArray.length-1]=='+'){familyMatch=false;patternArray.length--;}else{if(patternArray[patternArray.length-1]=='*'){patternArray.length--;}}
var list=deployJava.getJREs();for(var i=0;i<list.length;++i){if(deployJava.compareVersionToPattern(list[i],patternArray,familyMatch)){return true;}}
return false;}else{alert('Invalid versionPattern passed to versionCheck: '+
versionPattern);return false;}},isWebStartInstalled:function(minimumVersion){var browser=deployJava.getBrowser();if((browser=='?')||(browser=='Safari')){return true;}
if(minimumVersion=='undefined'||minimumVersion==null){minimumVersion='1.4.2';}
var retval=false;var regex=""^(\\d+)(?:\\.(\\d+)(?:\\.(\\d+)(?:_(\\d+))?)?)?$"";var matchData=minimumVersion.match(regex);if(matchData!=null){retval=deployJava.versionCheck(minimumVersion+'+');}else{if(deployJava.debug){alert('Invalid minimumVersion argument to isWebStartInstalled(): '+minimumVersion);}
retval=deployJava.versionCheck('1.4.2+');}
return retval;},createWebStartLaunchButton:function(jnlp,minimumVersion){if(deployJava.returnPage==null){deployJava.returnPage=jnlp;}
var url='javascript:'+'if (!deployJava.isWebStartInstalled(&quot;'+
minimumVersion+'&quot;)) {'+'if (deployJava.installLatestJRE()) {'+'if (deployJava.launch(&quot;'+jnlp+'&quot;)) {}'+'}'+'} else {'+'if (deployJava.launch(&quot;'+jnlp+'&quot;)) {}'+'}';document.write('<'+'a href=""'+url+'"" onMouseOver=""window.status=\'\'; '+'return true;""><'+'img '+'src=""'+deployJava.launchButtonPNG+'"" '+'border=""0"" /><'+'/'+'a'+'>');},launch:function(jnlp){if(deployJava.isPluginInstalled()){return deployJava.getPlugin().launch(jnlp);}else{document.location=jnlp;return true;}},isPluginInstalled:function(){var plugin=deployJava.getPlugin();if(plugin&&plugin.jvms){return true;}else{return false;}},isAutoUpdateEnabled:function(){if(deployJava.isPluginInstalled()){return deployJava.getPlugin().isAutoUpdateEnabled();}
return false;},setAutoUpdateEnabled:function(){if(deployJava.isPluginInstalled()){return deployJava.getPlugin().setAutoUpdateEnabled();}
return false;},setInstallerType:function(type){deployJava.installType=type;if(deployJava.isPluginInstalled()){return deployJava.getPlugin().setInstallerType(type);}
return false;},setAdditionalPackages:function(packageList){if(deployJava.isPluginInstalled()){return deployJava.getPlugin().setAdditionalPackages(packageList);}
return false;},setEarlyAccess:function(enabled){deployJava.EAInstallEnabled=enabled;},isPlugin2:function(){if(deployJava.isPluginInstalled()){if(deployJava.versionCheck('1.6.0_10+')){try{return deployJava.getPlugin().isPlugin2();}catch(err){}}}
return false;},getPlugin:function(){deployJava.refresh();var ret=document.getElementById('deployJavaPlugin');return ret;},compareVersionToPattern:function(version,patternArray,familyMatch){var regex=""^(\\d+)(?:\\.(\\d+)(?:\\.(\\d+)(?:_(\\d+))?)?)?$"";var matchData=version.match(regex);if(matchData!=null){var index=0;var result=new Array();for(var i=1;i<matchData.length;++i){if((typeof matchData[i]=='string')&&(matchData[i]!=''))
{result[index]=matchData[i];index++;}}
var l=Math.min(result.length,patternArray.length);if(familyMatch){for(var i=0;i<l;++i){if(result[i]!=patternArray[i])return false;}
return true;}else{for(var i=0;i<l;++i){if(result[i]<patternArray[i]){return false;}else if(result[i]>patternArray[i]){return true;}}
return true;}}else{return false;}},getBrowser:function(){var browser=navigator.userAgent.toLowerCase();if(deployJava.debug){alert('userAgent -> '+browser);}
if((navigator.vendor)&&(navigator.vendor.toLowerCase().indexOf('apple')!=-1)&&(browser.indexOf('safari')!=-1)){if(deployJava.debug){alert('We claim to have detected ""Safari"".');}
return'Safari';}else if(browser.indexOf('msie')!=-1){if(deployJava.debug){alert('We claim to have detected ""IE"".');}
return'MSIE';}else if((browser.indexOf('mozilla')!=-1)||(browser.indexOf('firefox')!=-1)){if(deployJava.debug){alert('We claim to have detected a Netscape family browser.');}
return'Netscape Family';}else{if(deployJava.debug){alert('We claim to have failed to detect a browser.');}
return'?';}},testUsingActiveX:function(version){var objectName='JavaWebStart.isInstalled.'+version+'.0';if(!ActiveXObject){if(deployJava.debug){alert('Browser claims to be IE, but no ActiveXObject object?');}
return false;}
try{return(new ActiveXObject(objectName)!=null);}catch(exception){return false;}},testForMSVM:function(){var clsid='{08B0E5C0-4FCB-11CF-AAA5-00401C608500}';if(typeof oClientCaps!='undefined'){var v=oClientCaps.getComponentVersion(clsid,""ComponentID"");if((v=='')||(v=='5,0,5000,0')){return false;}else{return true;}}else{return false;}},testUsingMimeTypes:function(version){if(!navigator.mimeTypes){if(deployJava.debug){alert('Browser claims to be Netscape family, but no mimeTypes[] array?');}
return false;}
for(var i=0;i<navigator.mimeTypes.length;++i){s=navigator.mimeTypes[i].type;var m=s.match(/^application\/x-java-applet\x3Bversion=(1\.8|1\.7|1\.6|1\.5|1\.4\.2)$/);if(m!=null){if(deployJava.compareVersions(m[1],version)){return true;}}}
return false;},testUsingPluginsArray:function(version){if((!navigator.plugins)||(!navigator.plugins.length)){return false;}
var platform=navigator.platform.toLowerCase();for(var i=0;i<navigator.plugins.length;++i){s=navigator.plugins[i].description;if(s.search(/^Java Switchable Plug-in (Cocoa)/)!=-1){if(deployJava.compareVersions(""1.5.0"",version)){return true;}}else if(s.search(/^Java/)!=-1){if(platform.indexOf('win')!=-1){if(deployJava.compareVersions(""1.5.0"",version)||deployJava.compareVersions(""1.6.0"",version)){return true;}}}}
if(deployJava.compareVersions(""1.5.0"",version)){return true;}
return false;},IEInstall:function(){location.href=deployJava.getJavaURL+
((deployJava.returnPage!=null)?('&returnPage='+deployJava.returnPage):'')+
((deployJava.locale!=null)?('&locale='+deployJava.locale):'')+
((deployJava.brand!=null)?('&brand='+deployJava.brand):'')+
((deployJava.installType!=null)?('&type='+deployJava.installType):'');return false;},done:function(name,result){},FFInstall:function(){location.href=deployJava.getJavaURL+
((deployJava.returnPage!=null)?('&returnPage='+deployJava.returnPage):'')+
((deployJava.locale!=null)?('&locale='+deployJava.locale):'')+
((deployJava.brand!=null)?('&brand='+deployJava.brand):'')+
((deployJava.installType!=null)?('&type='+deployJava.installType):'');return false;},compareVersions:function(installed,required){var a=installed.split('.');var b=required.split('.');for(var i=0;i<a.length;++i){a[i]=Number(a[i]);}
for(var i=0;i<b.length;++i){b[i]=Number(b[i]);}
if(a.length==2){a[2]=0;}
if(a[0]>b[0])return true;if(a[0]<b[0])return false;if(a[1]>b[1])return true;if(a[1]<b[1])return false;if(a[2]>b[2])return true;if(a[2]<b[2])return false;return true;},enableAlerts:function(){deployJava.debug=true;},poll:function(){deployJava.refresh();var postInstallJREList=deployJava.getJREs();if((deployJava.preInstallJREList.length==0)&&(postInstallJREList.length!=0)){clearInterval(deployJava.myInterval);if(deployJava.returnPage!=null){location.href=deployJava.returnPage;};}
if((deployJava.preInstallJREList.length!=0)&&(postInstallJREList.length!=0)&&(deployJava.preInstallJREList[0]!=postInstallJREList[0])){clearInterval(deployJava.myInterval);if(deployJava.returnPage!=null){location.href=deployJava.returnPage;}}},writePluginTag:function(){var browser=deployJava.getBrowser();if(browser=='MSIE'){document.write('<'+'object classid=""clsid:CAFEEFAC-DEC7-0000-0000-ABCDEFFEDCBA"" '+'id=""deployJavaPlugin"" width=""0"" height=""0"">'+'<'+'/'+'object'+'>');}else if(browser=='Netscape Family'){deployJava.writeEmbedTag();}},refresh:function(){navigator.plugins.refresh(false);var browser=deployJava.getBrowser();if(browser=='Netscape Family'){var plugin=document.getElementById('deployJavaPlugin');if(plugin==null){deployJava.writeEmbedTag();}}},writeEmbedTag:function(){var written=false;if(navigator.mimeTypes!=null){for(var i=0;i<navigator.mimeTypes.length;i++){if(navigator.mimeTypes[i].type==deployJava.mimeType){if(navigator.mimeTypes[i].enabledPlugin){document.write('<'+'embed id=""deployJavaPlugin"" type=""'+
deployJava.mimeType+'"" hidden=""true"" />');written=true;}}}
if(!written)for(var i=0;i<navigator.mimeTypes.length;i++){if(navigator.mimeTypes[i].type==deployJava.oldMimeType){if(navigator.mimeTypes[i].enabledPlugin){document.write('<'+'embed id=""deployJavaPlugin"" type=""'+
deployJava.oldMimeType+'"" hidden=""true"" />');}}}}},do_initialize:function(){deployJava.writePluginTag();if(deployJava.locale==null){var loc=null;if(loc==null)try{loc=navigator.userLanguage;}catch(err){}
if(loc==null)try{loc=navigator.systemLanguage;}catch(err){}
if(loc==null)try{loc=navigator.language;}catch(err){}
if(loc!=null){loc.replace(""-"",""_"")
deployJava.locale=loc;}}}};deployJava.do_initialize();

";
    }
  }
}
