/*
 * Tests KoiCore and KoiSettings against WCF doubles hosted on loopback. ServiceFixture opens the
 * web service and the version service under one root URL and sets USERPROFILE to a folder of its
 * own. It persists settings that point at that root. The fixture is shared by every test in
 * KoiCoreTests, so its services keep their recorded state between tests. Tests that change the
 * fixture's state either rely on the constructor writing the settings again or reset the values
 * themselves. Each test then builds a new KoiCore or KoiSettings, which reads those persisted
 * settings and calls the hosted doubles.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using ContentDirectorService = Dravobex.ContentCentral.OfficeIntegration.Tests.Server.ContentDirectorService;
using ICCContentDirectorService = Dravobex.ContentCentral.OfficeIntegration.Tests.Server.ICCContentDirectorService;
using VersionService = Dravobex.ContentCentral.OfficeIntegration.Tests.Server.VersionService;
using WebService = Dravobex.ContentCentral.OfficeIntegration.Tests.Server.WebService;
using Xunit;

namespace Dravobex.ContentCentral.OfficeIntegration.Tests
{
    /// <summary>
    /// Hosts a web service of the server's shape on 127.0.0.1 (plain BasicHttpBinding, as Mono
    /// serves it) and points KoiSettings at it through a user profile folder of its own.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Unique per fixture, so separate runs never share settings files. Dispose deletes the
        /// folder with everything in it.
        /// </summary>
        public readonly string UserProfile = Path.Combine(Path.GetTempPath(), "koi-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string RootUrl;
        public readonly WebService Service = new WebService();
        public readonly VersionService Versions = new VersionService();
        private readonly ServiceHost host;
        private readonly ServiceHost versionHost;

        public ServiceFixture()
        {
            Directory.CreateDirectory(UserProfile);
            // USERPROFILE is process-wide. KoiSettings.xml is stored beneath this folder, as the
            // settings round-trip test checks.
            Environment.SetEnvironmentVariable("USERPROFILE", UserProfile);

            RootUrl = "http://127.0.0.1:" + FreePort() + "/";
            host = new ServiceHost(Service);
            // The web service sits at a fixed path under RootUrl. With AutoDiscover on, the client
            // builds its service URLs from RootURL, as the transfer URL assert in the round-trip
            // test shows.
            host.AddServiceEndpoint(typeof(Server.ICCWebService), new BasicHttpBinding(), RootUrl + "Services/2010/01/01/CCWebService.svc/");
            host.Open();
            versionHost = new ServiceHost(Versions);
            versionHost.AddServiceEndpoint(typeof(Server.ICCVersionService), new BasicHttpBinding(), RootUrl + "Services/CCVersionService.svc/");
            versionHost.Open();
        }

        /// <summary>
        /// Port 0 lets the OS choose an unused port. The listener is stopped right away so a
        /// service host can bind the same port.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes the settings file the client reads. The password is passed in so a test can store
        /// wrong credentials; the class constructor restores "s3cret" before each test.
        /// </summary>
        public void SaveSettings(string password)
        {
            var settings = new KoiSettings
            {
                AutoDiscover = true,
                RootURL = RootUrl,
                Domain = "ACME",
                UserName = "jdoe",
                Password = password
            };
            settings.Persist();
        }

        public void Dispose()
        {
            // Abort closes the hosts at once, then the profile folder is removed recursively.
            host.Abort();
            versionHost.Abort();
            Directory.Delete(UserProfile, true);
        }
    }

    public class KoiCoreTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture fixture;

        /// <summary>
        /// xUnit builds this class anew for each test, so SaveSettings runs before every test. This
        /// undoes the "wrong" password one test stores.
        /// </summary>
        public KoiCoreTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
            fixture.SaveSettings("s3cret");
        }

        [Fact]
        public void GetCatalogsSendsTheCredentialsHeaderTheServerLooksFor()
        {
            Catalog[] catalogs = new KoiCore().GetCatalogs();

            Assert.Equal("Invoices", Assert.Single(catalogs).Name);
            Assert.Equal("Vendor Invoice", catalogs[0].DefaultDocType.Name);
            // The request asked for AllowDocAdd catalogs, and the header values match the
            // persisted domain, user name and password.
            Assert.Equal(Server.DocTypePermission.AllowDocAdd, fixture.Service.LastPermission);
            Assert.Equal("ACME", fixture.Service.LastHeader.Domain);
            Assert.Equal("jdoe", fixture.Service.LastHeader.Username);
            Assert.Equal("s3cret", fixture.Service.LastHeader.Password);
        }

        [Fact]
        public void CheckOutDocumentReturnsTheServerResult()
        {
            // The double answers CheckedOutByDifferentUser for its known id, and KoiCore passes
            // that result through unchanged.
            Assert.Equal(CheckOutDocumentResult.CheckedOutByDifferentUser, new KoiCore().CheckOutDocument(WebService.KnownDocumentId));
        }

        [Fact]
        public void CheckOutOfAnUnknownDocumentRaisesDocumentIdNotFound()
        {
            Guid unknown = Guid.NewGuid();

            // The double's DOCUMENT_ID_DOES_NOT_EXIST fault reaches the caller as
            // DocumentIdNotFoundException carrying the id that was asked for.
            var ex = Assert.Throws<DocumentIdNotFoundException>(() => new KoiCore().CheckOutDocument(unknown));
            Assert.Equal(unknown, ex.DocumentId);
        }

        [Fact]
        public void TestUserSettingsAsksTheServerAboutTheCredentials()
        {
            // The double accepts only jdoe with "s3cret". After "wrong" is saved, a fresh
            // KoiSettings reports the credentials as invalid.
            Assert.True(new KoiSettings().TestUserSettings());

            fixture.SaveSettings("wrong");
            Assert.False(new KoiSettings().TestUserSettings());
        }

        [Fact]
        public void SettingsComeBackAfterPersist()
        {
            // The password and user name come from the constructor's SaveSettings, and they are
            // still read back after this Persist.
            var settings = new KoiSettings { AutoDiscover = false, WebServiceUrl = "http://cc.local/web/", TransferServiceUrl = "http://cc.local/transfer/" };
            settings.SetDisplayDialog("NotifyReadOnly", false);
            settings.Persist();

            var read = new KoiSettings();
            Assert.Equal("s3cret", read.Password);
            Assert.Equal("jdoe", read.UserName);
            Assert.Equal("http://cc.local/web/", read.WebServiceUrl);
            Assert.True(read.GetDoNotDisplayDialog("NotifyReadOnly"));
            Assert.False(read.GetDoNotDisplayDialog("UseTouchFree"));
            // The stored file must not contain the password as plain text.
            Assert.DoesNotContain("s3cret", File.ReadAllText(Path.Combine(fixture.UserProfile, "Dravobex", "Content Central", "Office Integration", "KoiSettings.xml")));

            read.AutoDiscover = true;
            Assert.Equal(fixture.RootUrl + "Services/2010/01/01/CCTransferService.svc/", read.TransferServiceUrl);
        }

        [Fact]
        public void VersionCheckHoldsThisVersionAgainstWhatTheServerPublishes()
        {
            var settings = new KoiSettings();
            Assert.True(settings.MinimumVersionRequirementMet());

            // A newer latest version alone makes the check return false without throwing.
            fixture.Versions.Latest = new Server.Version { Major = 99 };
            Assert.False(settings.MinimumVersionRequirementMet());

            fixture.Versions.Minimum = new Server.Version { Major = 99 };
            Assert.Throws<MinimumVersionNotMetException>(() => settings.MinimumVersionRequirementMet());
            // Resets both versions, because the fixture and its VersionService are shared with the
            // other tests.
            fixture.Versions.Minimum = fixture.Versions.Latest = new Server.Version();
        }

        [Fact]
        public void ReleaseDocumentMonitoringAsksTheContentDirectorNamedInServiceUrlTxt()
        {
            var contentDirector = new ContentDirectorService();
            // The double reports this id once for "Budget.xlsx".
            contentDirector.Monitored["Budget.xlsx"] = WebService.KnownDocumentId.ToString();
            string url = "http://127.0.0.1:" + ServiceFixture.FreePort() + "/ContentCentral/ContentDirector";
            var host = new ServiceHost(contentDirector);
            host.AddServiceEndpoint(typeof(ICCContentDirectorService), new BasicHttpBinding(), url);
            host.Open();
            string helperDir = Path.Combine(fixture.UserProfile, @"Dravobex\Content Central\Content Director");
            Directory.CreateDirectory(helperDir);
            File.WriteAllText(Path.Combine(helperDir, "service_url.txt"), url);
            try
            {
                var core = new KoiCore();

                Assert.Equal(WebService.KnownDocumentId.ToString(), core.ReleaseDocumentMonitoring("Budget.xlsx"));
                // The double removes a file's entry when it releases it, so asking a second time
                // yields an empty string.
                Assert.Equal("", core.ReleaseDocumentMonitoring("Budget.xlsx"));
            }
            finally
            {
                // Removes service_url.txt from the shared profile so later tests do not reach this
                // host after it is aborted.
                File.Delete(Path.Combine(helperDir, "service_url.txt"));
                host.Abort();
            }
        }
    }
}
