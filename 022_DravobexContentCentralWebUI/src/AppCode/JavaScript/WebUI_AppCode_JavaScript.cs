/*
 * Builds the HTML script blocks that deploy the DirectScan, drag-and-drop upload and
 * ContentDirector Java components from server-side settings objects. Each deploy method turns its
 * settings into two ordered lists of key/value pairs, attributes and parameters, whose values are
 * already written as JavaScript literals. CreateJsObject turns each list into an object literal,
 * and GetDeployJavaScript assigns the two literals to named page variables. For DirectScan, the
 * browser user agent chooses between running inside the page as an applet, for Firefox, which also
 * registers the deployJava include, and a separate JVM started through a JNLP URL. Locale
 * parameters come from the current UI culture in all three variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using Dravobex.ContentCentral.WebUI.js;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode.JavaApplets;
using Dravobex.ContentCentral.BusinessObjects;

using System.Web;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.AppCode.JavaScript
{
    /// <summary>
    /// The constructor sets the base URL, user and error text; id, name and the default size of 1
    /// by 1 stay as initialized unless they are changed.
    /// </summary>
    public class ContentDirectorSettings
    {
        private string _id = "contentdirector";
        private string _name = "contentdirector";
        private string _width = "1";
        private string _height = "1";
        private string _contentCentralBaseUrl = "";
        private Guid _userId = Guid.Empty;

        public ContentDirectorSettings(string contentCentralBaseUrl, Guid userId, string textErrorMessage)
        {
            ContentCentralBaseUrl = contentCentralBaseUrl;
            UserId = userId;
            TextErrorMessage = textErrorMessage;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public string Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public string ContentCentralBaseUrl
        {
            get { return _contentCentralBaseUrl; }
            set { _contentCentralBaseUrl = value; }
        }

        public Guid UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// Written into a quoted attribute with its single quotes escaped, so the message may
        /// contain apostrophes.
        /// </summary>
        public string TextErrorMessage { get; set; }
    }


    public class DragDropUploadSettings
    {
        private DragDropUploadType _appletType;
        private string _id = "dragdropupload";
        private string _uploadId;
        private string _name = "dragdropupload";
        private string _width = "250px";
        private string _height = "22px";
        private string _bgcolor = "#c9c7b7";
        private string _clientRelativeApplicationDir = @"Dravobex\Content Central\DirectScan";
        private int _maximumFileCount = 1000;
        private string _javaScriptFailure = "";
        private string _javaScriptSuccess = "";
        /// <summary>
        /// Stays 0 when never set and is written out unchanged as max_total_file_size.
        /// </summary>
        private int _maximumTotalFileSize;

        public DragDropUploadSettings(DragDropUploadType appletType, string uploadId, string testConnectionUrl, string uploadUrl, string javaScriptFailure, string javaScriptSuccess, string textFile, string textSize)
        {
            AppletType = appletType;
            UploadId = uploadId;
            TestConnectionUrl = testConnectionUrl;
            UploadUrl = uploadUrl;
            JavaScriptFailure = javaScriptFailure;
            JavaScriptSuccess = javaScriptSuccess;
            // The field initializers already hold the button size; the constructor reapplies it
            // for WebPageButton and otherwise switches to 100% width and auto height.
            Width = AppletType == DragDropUploadType.WebPageButton ? "250px" : "100%";  // default width
            Height = AppletType == DragDropUploadType.WebPageButton ? "22px" : "auto";  // default height
            TextFile = textFile;
            TextSize = textSize;
        }
        public DragDropUploadType AppletType
        {
            get { return _appletType; }
            set { _appletType = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string UploadId
        {
            get { return _uploadId; }
            set { _uploadId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public string Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public string BGColor
        {
            get { return _bgcolor; }
            set { _bgcolor = value; }
        }

        public string ClientRelativeApplicationDir
        {
            get { return _clientRelativeApplicationDir; }
            set { _clientRelativeApplicationDir = value; }
        }

        public int MaximumFileCount
        {
            get { return _maximumFileCount; }
            set { _maximumFileCount = value; }
        }

        public int MaximumTotalFileSize
        {
            get { return _maximumTotalFileSize; }
            set { _maximumTotalFileSize = value; }
        }

        public string JavaScriptFailure
        {
            get { return _javaScriptFailure; }
            set { _javaScriptFailure = value; }
        }

        public string JavaScriptSuccess
        {
            get { return _javaScriptSuccess; }
            set { _javaScriptSuccess = value; }
        }

        public string TestConnectionUrl { get; set; }

        public string UploadUrl { get; set; }

        public string TextFile { get; set; }

        public string TextSize { get; set; }
    }

    internal static class Deployment
    {
        /// <summary>
        /// Returns the full DirectScan markup: a script block with the JNLP URL and title, the
        /// deploy script with attributes and parameters, and, in the separate JVM case, an include
        /// of directScan.js; isRunningAsApplet tells the caller which mode was chosen.
        /// </summary>
        public static string GetDirectScanDeployJavaScript(BasePage currentPage, DirectScanSettings settings , out bool isRunningAsApplet)
        {
            // The URLs are HTML-encoded before they are embedded in single-quoted literals.
            string testConnectionUrl = currentPage.Server.HtmlEncode(settings.TestConnectionUrl);
            string uploadUrl = currentPage.Server.HtmlEncode(settings.UploadUrl);
            string uploadCompleteRedirectUrl = currentPage.Server.HtmlEncode(settings.UploadCompleteRedirectUrl);
            string codebase = currentPage.myUtil.CCBaseUrl + "/java/";
            // Only a Firefox user agent runs DirectScan inside the page; every other browser gets
            // a separate JVM, so separateJvm is always the opposite value.
            isRunningAsApplet = IsFirefox(currentPage);
            bool separateJvm = !isRunningAsApplet;
            // not viewed as an applet
            if (isRunningAsApplet == false)
            {
                // Puts view full screen on IE and Chrome.
                settings.Width = "900";
                settings.Height = "600";
            }
            List<string[]> attributeKeyValuePairs = new List<string[]>
            {
                new string[] {"id", "'" + settings.Id + "'"},
                new string[] {"name", "'" + settings.Name + "'"},
                new string[] {"code", "'com.dravobex.directscan.DirectScan.class'"},
                new string[] {"codebase", "'" + codebase + "'"},
                new string[] {"width", "'" + settings.Width + "'"},
                new string[] {"height", "'" + settings.Height + "'"},
            };
            // Chrome gets a plain archive list; other browsers get cache_archive plus a
            // cache_version entry for each jar, nine of each in the same order.
            if (IsChrome(currentPage) == true)
            {
                attributeKeyValuePairs.Add(new string[] {"archive", "'directscan.jar,batik-tiff.jar,commons-codec-1.3.jar,commons-httpclient-3.0.1.jar,commons-logging-1.1.jar,morena.jar,morena_windows.jar,morena_osx.jar,morena_license.jar'"});
            }
            else
            {
                attributeKeyValuePairs.Add(new string[] {"cache_archive", "'directscan.jar,batik-tiff.jar,commons-codec-1.3.jar,commons-httpclient-3.0.1.jar,commons-logging-1.1.jar,morena.jar,morena_windows.jar,morena_osx.jar,morena_license.jar'"});
                attributeKeyValuePairs.Add(new string[] {"cache_version", "'1.0.4.12, 1.0.0.10, 1.0.0.9, 1.0.0.9, 1.0.0.9, 1.0.0.13, 1.0.0.13, 1.0.0.13, 1.0.0.13'"});
            }

            string languageCode, countryCode;
            GetCultureStringsForJava(out languageCode, out countryCode);

            // Values are single-quoted JavaScript strings except separate_jvm, which is the bare
            // literal true or false from the lowercased bool text; the application folder has each
            // backslash doubled so the literal yields the original path.
            List<string[]> parmKeyValuePairs = new List<string[]>
            {
                new string[] {"running_as_applet", isRunningAsApplet ? "'T'" : "'F'"},
                new string[] {"separate_jvm", separateJvm.ToString().ToLower()},
                new string[] {"application_dir", "'" + settings.ClientRelativeApplicationDir.Replace(@"\",@"\\") + "'"},
                new string[] {"image_preview_min_height", "'" + settings.ImagePreviewMinimumHeight.ToString("d") + "'"},
                new string[] {"jpeg_quality", "'" + settings.JpeqQuality + "'"},
                new string[] {"num_image_view", "'" + settings.ImagesPerPage.ToString("d") + "'"},
                new string[] {"scan_interface_visible", "'" + (settings.ScanInterfaceVisible ? "T" : "F") + "'"},
                new string[] {"resolution", "'" + settings.ScanResolution.ToString("d") + "'"},
                new string[] {"test_connection_url", "'" + testConnectionUrl + "'"},
                new string[] {"upload_url", "'" + uploadUrl + "'"},
                new string[] {"upload_complete_url", "'" + uploadCompleteRedirectUrl + "'"},
                new string[] {"locale_language", "'" + languageCode + "'"},
                new string[] {"locale_country", "'" + countryCode + "'"}
            };

            // The include is needed only when the page itself calls deployJava.runApplet, which
            // GetDeployJavaScript emits only on the applet path.
            if (isRunningAsApplet)
            {
                RegisterJavaDeployScript(currentPage);
            }
            
            // Globals for the JNLP launch: the URL is built from the application root, and the
            // title is settings.Title with its DefaultTitle prefix.
            var script = @"
<script type=""text/javascript"">
    var directScanJnlpUrl = '" + VirtualPathUtility.ToAbsolute("~/") + @"directscan.jnlp';
    var directScanTitle = '" + settings.Title + @"';
</script>";

            // useApplet follows isRunningAsApplet, so the Java version check and the runApplet
            // call appear only for Firefox.
            script += GetDeployJavaScript(isRunningAsApplet, "directScanAttributes", attributeKeyValuePairs, "directScanParameters", parmKeyValuePairs);

            if (separateJvm)
            {
                // The ts value is fixed in the code; changing it gives browsers a new URL for
                // directScan.js.
                script += "\r\n<script src=\"" + currentPage.ResolveUrl("~/js/directScan.js?ts=201509290000") + "\" type=\"text/javascript\"></script>";
            }


            return script;
        }

        /// <summary>
        /// Returns the two object literals as bare strings, with no script tag or variable names,
        /// for callers that place them themselves.
        /// </summary>
        public static void GetDragDropUploadSettingsObjects(System.Web.UI.Page currentPage, DragDropUploadSettings settings, out string dragDropAttributesObject, out string dragDropParametersObject)
        {
            List<string[]> attributeKeyValuePairs, parmKeyValuePairs;
            GetDragDropUploadSettingsInternal(currentPage, settings, out attributeKeyValuePairs, out parmKeyValuePairs);
            dragDropAttributesObject = CreateJsObject(attributeKeyValuePairs);
            dragDropParametersObject = CreateJsObject(parmKeyValuePairs);
        }

        public static string GetDragDropUploadSettingsJavaScript(BasePage currentPage, DragDropUploadSettings settings, string dragDropAttributesVariableName, string dragDropParametersVariableName)
        {
            // The cast makes overload resolution choose the Page overload; without it this call
            // would resolve to itself.
            return GetDragDropUploadSettingsJavaScript((System.Web.UI.Page)currentPage, settings, dragDropAttributesVariableName, dragDropParametersVariableName);
        }
        public static string GetDragDropUploadSettingsJavaScript(System.Web.UI.Page currentPage, DragDropUploadSettings settings, string dragDropAttributesVariableName, string dragDropParametersVariableName)
        {
            List<string[]> attributeKeyValuePairs, parmKeyValuePairs;
            GetDragDropUploadSettingsInternal(currentPage, settings, out attributeKeyValuePairs, out parmKeyValuePairs);

            // Drag-and-drop never takes the applet path, so only the two variable declarations are
            // emitted.
            return GetDeployJavaScript(false, dragDropAttributesVariableName, attributeKeyValuePairs, dragDropParametersVariableName, parmKeyValuePairs);
        }

        /// <summary>
        /// Shared by both drag-and-drop entry points, so they produce identical attribute and
        /// parameter lists.
        /// </summary>
        private static void GetDragDropUploadSettingsInternal(System.Web.UI.Page currentPage, DragDropUploadSettings settings, out List<string[]> attMap, out List<string[]> parmMap)
        {
            string testConnectionUrl = currentPage.Server.HtmlEncode(settings.TestConnectionUrl);
            string uploadUrl = currentPage.Server.HtmlEncode(settings.UploadUrl);

            attMap = new List<string[]>
            {
                new string[] {"id", "'" + settings.Id + "'"},
                new string[] {"uploadId", "'" + settings.UploadId + "'"},
                new string[] {"name", "'" + settings.Name + "'"},
                new string[] {"width", "'" + settings.Width + "'"},
                new string[] {"height", "'" + settings.Height + "'"},
                new string[] {"text_file", "'" + settings.TextFile + "'"},
                new string[] {"text_size", "'" + settings.TextSize + "'"}
            };

            string languageCode, countryCode;
            GetCultureStringsForJava(out languageCode, out countryCode);
                
            // Only the two URLs are HTML-encoded; the other text values go between single quotes
            // as given, and numbers are written with the d format.
            parmMap = new List<string[]>
            {
                new string[] {"application_dir", "'" + settings.ClientRelativeApplicationDir.Replace(@"\",@"\\") + "'"},
                new string[] {"java_script_failure", "'" + settings.JavaScriptFailure + "'"},
                new string[] {"java_script_success", "'" + settings.JavaScriptSuccess + "'"},
                new string[] {"max_file_count", "'" + settings.MaximumFileCount.ToString("d") + "'"},
                new string[] {"max_total_file_size", "'" + settings.MaximumTotalFileSize.ToString("d") + "'"},
                new string[] {"test_connection_url", "'" + testConnectionUrl + "'"},
                new string[] {"upload_url", "'" + uploadUrl + "'"},
                new string[] {"button_background_color", "'" + settings.BGColor + "'"},
                new string[] {"locale_language", "'" + languageCode + "'"},
                new string[] {"locale_country", "'" + countryCode + "'"}
            };

        }


        public static string GetContentDirectorDeployJavaScript(BasePage currentPage, ContentDirectorSettings settings)
        {
            return GetContentDirectorDeployJavaScript((System.Web.UI.Page)currentPage, settings);
        }
        public static string GetContentDirectorDeployJavaScript(System.Web.UI.Page currentPage, ContentDirectorSettings settings)
        {
            // The encoded base URL is what goes into cc_base_url.
            string contentCentralBaseUrl = currentPage.Server.HtmlEncode(settings.ContentCentralBaseUrl);
            string codebase = settings.ContentCentralBaseUrl + "/java/";

            // text_error_message has each single quote turned into \' so the message cannot end
            // its JavaScript literal early.
            List<string[]> attributeKeyValuePairs = new List<string[]>
            {
                new string[] {"id", "'" + settings.Id + "'"},
                new string[] {"name", "'" + settings.Name + "'"},
                new string[] {"width", "'" + settings.Width + "'"},
                new string[] {"height", "'" + settings.Height + "'"},
                new string[] {"text_error_message", "'" + settings.TextErrorMessage.Replace("'", "\\'") + "'"},
            };

            string languageCode, countryCode;
            GetCultureStringsForJava(out languageCode, out countryCode);

            // A token is issued on every call for this user id and sent as user_token next to
            // user_guid.
            var token = ContentDirectorAuthentication.IssueUserToken(settings.UserId);

            // user_guid uses the N format, which is 32 hex digits without hyphens.
            List<string[]> parmKeyValuePairs = new List<string[]>
            {
                new string[] {"user_guid", "'" + settings.UserId.ToString("N") + "'"},
                new string[] {"user_token", "'" + token + "'"},
                new string[] {"cc_base_url", "'" + contentCentralBaseUrl + "'"},
                new string[] {"locale_language", "'" + languageCode + "'"},
                new string[] {"locale_country", "'" + countryCode + "'"}
            };

            return GetDeployJavaScript(false, "contentDirectorAttributes", attributeKeyValuePairs, "contentDirectorParameters", parmKeyValuePairs);
        }


        /// <summary>
        /// Builds one script block that declares both variables; when useApplet is true it adds a
        /// Java version check that either calls alertJavaNeeded or runs the applet.
        /// </summary>
        private static string GetDeployJavaScript(bool useApplet, string attributesVariableName, List<string[]> attributeKeyValuePairs, string parameterVariableName, List<string[]> parmKeyValuePairs)
        {
            string attributes = CreateJsObject(attributeKeyValuePairs), parameters = CreateJsObject(parmKeyValuePairs);
            
            string output = @"
<script>
    var " + attributesVariableName + @" = {0};
    var " + parameterVariableName + @" = {1};";

            if (useApplet)
            {
                // The braces are doubled because the whole block goes through string.Format below;
                // single braces would be read as format items.
                output += @"
        var minJRE = '1.6.0_13+';
        if (!deployJava.versionCheck(minJRE)) {{
          alertJavaNeeded();
        }}
        else {{
          deployJava.runApplet(" + attributesVariableName + @", " + parameterVariableName + @");
        }}";
            }
            output += @"
</script>";

            // The object literals are passed as format arguments, so their own braces are inserted
            // as text and not parsed as format items.
            output = string.Format(output, attributes, parameters);
            return output;
        }


        private static void RegisterJavaDeployScript(BasePage currentPage)
        {
            // A DeployJava instance is created here only to read LastUpdatedUtc for the ts value,
            // so the include URL changes whenever that timestamp changes.
            DeployJava deployJava = new DeployJava();
            string deployJavaUrl = currentPage.myUtil.AppPathToClientPath(currentPage, "js/JavaScript.ashx");
            deployJavaUrl += "?script=" + Dravobex.ContentCentral.WebUI.js.JavaScript.DeployJava + "&ts=" + deployJava.LastUpdatedUtc.ToString("yyyyMMddhhmm");

            // Registration is keyed on the page type and the script key, so repeated calls on one
            // page emit the include once.
            if (currentPage.ClientScript.IsClientScriptIncludeRegistered(currentPage.GetType(), Dravobex.ContentCentral.WebUI.js.JavaScript.DeployJava) == false)
            {
                // register our deploy java script
                currentPage.ClientScript.RegisterClientScriptInclude(currentPage.GetType(), Dravobex.ContentCentral.WebUI.js.JavaScript.DeployJava, deployJavaUrl);
            }
        }

        /// <summary>
        /// Example: pairs id/'a' and name/'b' give {id:'a', a line break, then name:'b'}; the
        /// trailing comma and whitespace are removed, and null or empty input gives an empty
        /// string.
        /// </summary>
        private static string CreateJsObject(List<string[]> keyValuePairs)
        {
            if (keyValuePairs == null)
            {
                return "";
            }

            StringBuilder builder = new StringBuilder();
            keyValuePairs.ForEach(x =>
            {
                builder.AppendFormat("{0}:{1},", x[0], x[1]);
                builder.AppendLine();   
            });

            // Trim runs first so the last comma becomes the final character, which lets Trim(',')
            // remove it.
            string objectContent = builder.ToString().Trim().Trim(',');
            if (objectContent.Length <= 0)
            {
                return "";
            }

            return "{" + objectContent + "}";
        }
        /// <summary>
        /// Splits the UI culture name at the first dash or underscore: en-US gives en and US,
        /// sr-Latn-RS gives sr and Latn-RS, and an empty name, as for the invariant culture, gives
        /// two empty strings.
        /// </summary>
        private static void GetCultureStringsForJava(out string languageCode, out string countryCode)
        {
            languageCode = countryCode = "";
            string uiCultureName = CultureInfo.CurrentUICulture.Name;
            if (string.IsNullOrEmpty(uiCultureName) == false)
            {
                string[] tokens = uiCultureName.Split(new char[] { '_', '-' }, 2, StringSplitOptions.RemoveEmptyEntries);
                languageCode = tokens[0];
                if (tokens.Count() > 1)
                {
                    countryCode = tokens[1];
                }
            }
        }


        /// <summary>
        /// Case-insensitive substring test of the User-Agent header for chrome; it only chooses
        /// between archive and cache_archive.
        /// </summary>
        private static bool IsChrome(BasePage currentPage)
        {
            return (currentPage.Request.UserAgent.IndexOf("chrome", StringComparison.InvariantCultureIgnoreCase) > -1);
        }

        /// <summary>
        /// Same test for firefox; its result alone decides applet mode in
        /// GetDirectScanDeployJavaScript.
        /// </summary>
        private static bool IsFirefox(BasePage currentPage)
        {
            return (currentPage.Request.UserAgent.IndexOf("firefox", StringComparison.InvariantCultureIgnoreCase) > -1);
        }
    }
}
