using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using Dravobex.ContentCentral.OfficeIntegration.CCVersionService;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    /// <summary>
    /// The user's Office Integration settings: where Content Central's services are, who logs in,
    /// and which dialogs are shown. They are read from KoiSettings.xml in
    /// %USERPROFILE%\Dravobex\Content Central\Office Integration when created and written back
    /// only by Persist. The password is stored encrypted for the current user (DPAPI).
    /// </summary>
    public class KoiSettings
    {
        #region Constants

        // Service paths under the Content Central site, as the server publishes them.
        private const string WEBSERVICEPATH = "Services/2010/01/01/CCWebService.svc/";
        private const string TRANSFERSERVICEPATH = "Services/2010/01/01/CCTransferService.svc/";
        private const string VERSIONSERVICEPATH = "Services/CCVersionService.svc/";

        private const string SETTINGSFILENAME = "KoiSettings.xml";
        private static readonly byte[] ENTROPY = Encoding.UTF8.GetBytes("Dravobex.ContentCentral.OfficeIntegration");

        #endregion

        private string webServiceUrl = "";
        private string transferServiceUrl = "";
        private readonly Dictionary<string, bool> displayDialogs = new Dictionary<string, bool>();

        public KoiSettings()
        {
            Domain = "";
            UserName = "";
            Password = "";
            RootURL = "";
            AutoDiscover = true;

            Load();
        }

        #region Properties

        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The Content Central site address the services are found under when AutoDiscover is on.
        /// </summary>
        public string RootURL { get; set; }

        public bool AutoDiscover { get; set; }

        /// <summary>
        /// With AutoDiscover the address is derived from RootURL, otherwise it is the one set.
        /// </summary>
        public string WebServiceUrl
        {
            get { return AutoDiscover ? GetServiceUrl(RootURL, WEBSERVICEPATH) : webServiceUrl; }
            set { webServiceUrl = value ?? ""; }
        }

        public string TransferServiceUrl
        {
            get { return AutoDiscover ? GetServiceUrl(RootURL, TRANSFERSERVICEPATH) : transferServiceUrl; }
            set { transferServiceUrl = value ?? ""; }
        }

        /// <summary>
        /// Where documents are saved before they are uploaded; created when asked for.
        /// </summary>
        public string TemporaryDirectory
        {
            get
            {
                string directory = Path.Combine(Path.GetTempPath(), "Dravobex", "Content Central", "Office Integration");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        /// <summary>
        /// The folder of the settings file and the log, beside Content Director's folder in the
        /// user's profile.
        /// </summary>
        internal static string SettingsDirectory
        {
            get
            {
                string userDir = Environment.GetEnvironmentVariable("USERPROFILE") ??
                                 Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string directory = Path.Combine(userDir, "Dravobex", "Content Central", "Office Integration");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A dialog is shown unless it was switched off with SetDisplayDialog(name, false).
        /// </summary>
        public bool GetDoNotDisplayDialog(string name)
        {
            bool display;
            return displayDialogs.TryGetValue(name, out display) && !display;
        }

        public void SetDisplayDialog(string name, bool display)
        {
            displayDialogs[name] = display;
        }

        public void Persist()
        {
            var document = new XDocument(
                new XElement("KoiSettings",
                    new XElement("AutoDiscover", AutoDiscover),
                    new XElement("RootURL", RootURL),
                    new XElement("WebServiceUrl", webServiceUrl),
                    new XElement("TransferServiceUrl", transferServiceUrl),
                    new XElement("Domain", Domain),
                    new XElement("UserName", UserName),
                    new XElement("Password", Protect(Password)),
                    displayDialogs.Select(d => new XElement("DisplayDialog", new XAttribute("Name", d.Key), d.Value))));

            document.Save(Path.Combine(SettingsDirectory, SETTINGSFILENAME));
        }

        /// <summary>
        /// True when both service addresses are http(s) URLs and the web service answers.
        /// </summary>
        public bool TestApplicationSettings()
        {
            if (!IsServiceUrl(WebServiceUrl) || !IsServiceUrl(TransferServiceUrl))
            {
                LogHelper.Log("The Content Central service addresses are missing or invalid", TraceEventType.Warning);
                return false;
            }

            try
            {
                CCWebServiceClient webClient = CreateWebServiceClient();
                try
                {
                    webClient.GetActiveDomains();
                    webClient.Close();
                }
                finally
                {
                    webClient.Abort();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }

        /// <summary>
        /// True when Content Central accepts the domain, user name and password.
        /// </summary>
        public bool TestUserSettings()
        {
            try
            {
                CCWebServiceClient webClient = CreateWebServiceClient();
                try
                {
                    Guid userId;
                    bool valid = webClient.TestCredentials(new RequesterCredentials
                    {
                        Domain = Domain,
                        Username = UserName,
                        Password = Password
                    }, out userId);
                    webClient.Close();
                    return valid;
                }
                finally
                {
                    webClient.Abort();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }

        /// <summary>
        /// Compares this version with the versions Content Central publishes for the Office
        /// Integration. Below the minimum throws MinimumVersionNotMetException; below the latest
        /// returns false. A version service that cannot be reached is not held against the user.
        /// </summary>
        public bool MinimumVersionRequirementMet()
        {
            GetVersionInfoResponse versionInfo;
            try
            {
                string url = GetServiceUrl(GetSiteUrl(), VERSIONSERVICEPATH);
                var factory = new ChannelFactory<ICCVersionService>(KoiCore.CreateBasicHttpBinding(url, TransferMode.Buffered), new EndpointAddress(url));
                try
                {
                    versionInfo = factory.CreateChannel().GetVersionInfo(new GetVersionInfoRequest(Product.OfficeIntegration));
                    factory.Close();
                }
                finally
                {
                    factory.Abort();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("Unable to check the version: " + ex.Message, TraceEventType.Warning);
                return true;
            }

            System.Version coreVersion = typeof(KoiCore).Assembly.GetName().Version;

            if (coreVersion < ToVersion(versionInfo.MinimumVersion))
                throw new MinimumVersionNotMetException("Version " + coreVersion + " is below the minimum version " +
                                                        ToVersion(versionInfo.MinimumVersion) + " of Content Central");

            return coreVersion >= ToVersion(versionInfo.LatestVersion);
        }

        public string GetCoreVersion()
        {
            return typeof(KoiCore).Assembly.GetName().Version.ToString();
        }

        #endregion

        #region Private Methods

        private void Load()
        {
            string fileName = Path.Combine(SettingsDirectory, SETTINGSFILENAME);
            if (!File.Exists(fileName))
                return;

            XElement root = XDocument.Load(fileName).Root;

            AutoDiscover = (bool)root.Element("AutoDiscover");
            RootURL = (string)root.Element("RootURL") ?? "";
            webServiceUrl = (string)root.Element("WebServiceUrl") ?? "";
            transferServiceUrl = (string)root.Element("TransferServiceUrl") ?? "";
            Domain = (string)root.Element("Domain") ?? "";
            UserName = (string)root.Element("UserName") ?? "";

            foreach (XElement dialog in root.Elements("DisplayDialog"))
                displayDialogs[(string)dialog.Attribute("Name")] = (bool)dialog;

            try
            {
                Password = Unprotect((string)root.Element("Password") ?? "");
            }
            catch (DPAPIDecryptionException ex)
            {
                // A password stored by another user or machine cannot be read; it has to be
                // entered again.
                LogHelper.Log(ex);
                Password = "";
            }
        }

        private static string Protect(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";

            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), ENTROPY, DataProtectionScope.CurrentUser));
        }

        private static string Unprotect(string value)
        {
            if (value == "")
                return "";

            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), ENTROPY, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                throw new DPAPIDecryptionException("The stored password could not be decrypted", ex);
            }
        }

        private CCWebServiceClient CreateWebServiceClient()
        {
            return new CCWebServiceClient(KoiCore.CreateBasicHttpBinding(WebServiceUrl, TransferMode.Buffered), new EndpointAddress(WebServiceUrl));
        }

        /// <summary>
        /// The site the services live under: RootURL, or the part of the web service address
        /// before "Services/".
        /// </summary>
        private string GetSiteUrl()
        {
            if (AutoDiscover)
                return RootURL;

            int servicesIndex = WebServiceUrl.IndexOf("/Services/", StringComparison.OrdinalIgnoreCase);
            return servicesIndex < 0 ? WebServiceUrl : WebServiceUrl.Substring(0, servicesIndex + 1);
        }

        private static string GetServiceUrl(string siteUrl, string servicePath)
        {
            if (string.IsNullOrEmpty(siteUrl))
                return "";

            return siteUrl.TrimEnd('/') + "/" + servicePath;
        }

        private static bool IsServiceUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private static System.Version ToVersion(CCVersionService.Version version)
        {
            return new System.Version(version.Major, version.Minor, version.Build, version.Revision);
        }

        #endregion
    }
}
