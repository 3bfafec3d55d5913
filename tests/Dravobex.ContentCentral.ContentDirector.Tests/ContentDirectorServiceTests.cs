using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Text;
using Dravobex.ContentCentral.ContentDirector.Domain;
using Dravobex.ContentCentral.ContentDirector.Domain.Repositories;
using Dravobex.ContentCentral.ContentDirector.UI;
using Dravobex.ContentCentral.OfficeIntegration.CDService;
using Xunit;

namespace Dravobex.ContentCentral.ContentDirector.Tests
{
    /// <summary>
    /// Content Director as the browser and the Office integration meet it: its loopback JSONP and SOAP services.
    /// </summary>
    public class ContentDirectorServiceTests : IClassFixture<ContentDirectorServiceTests.Director>
    {
        public sealed class Director : IDisposable
        {
            private readonly NotifyIconApp _app;

            public Director()
            {
                DirectorHome.Ensure();
                // The certificate is self-signed.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;

                Monitored = AddCheckedOutDocument();
                _app = new NotifyIconApp();
                _app.Run();
            }

            /// <summary>
            /// A document checked out for editing before this start: the program watches it again. (A method of
            /// its own: Mono initializes the repository's statics when it compiles a method naming it, which must
            /// come after DirectorHome has set the profile folder.)
            /// </summary>
            private static LocalDocument AddCheckedOutDocument()
            {
                using (var data = new MemoryStream(Encoding.UTF8.GetBytes("draft")))
                    return new LocalDocumentRepository(LocalDocumentRepository.DefaultRepositoryBasePath)
                        .Add("http://cc.example.test", Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), "Quote.docx", data);
            }

            public LocalDocument Monitored { get; private set; }

            public void Dispose()
            {
                _app.Close();
                _app.Dispose();
            }
        }

        private readonly Director _director;

        public ContentDirectorServiceTests(Director director)
        {
            _director = director;
        }

        [Fact]
        public void The_page_gets_a_nonce_by_jsonp_on_127_0_0_1()
        {
            var request = WebRequest.Create("https://127.0.0.1:54986/ContentCentral/ContentDirector/GetContentDirectorAuthenticationNonceJsonp?reqJson=%7B%7D&callback=cb");
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                Assert.Matches("^cb\\(\\{\"Nonce\":\"[0-9a-f]{8}-[0-9a-f-]{27}\"\\}\\);$", reader.ReadToEnd());
        }

        [Fact]
        public void The_office_integration_releases_a_monitored_document_at_the_address_the_program_wrote()
        {
            string url = File.ReadAllText(Path.Combine(DirectorHome.UserAppDataPath, "service_url.txt"));
            var client = new CCContentDirectorServiceClient(new BasicHttpBinding(BasicHttpSecurityMode.Transport), new EndpointAddress(url));

            Assert.Equal(_director.Monitored.DocumentId.ToString(), client.ReleaseDocumentMonitoring(_director.Monitored.LocalFilePath));
            Assert.Equal("", client.ReleaseDocumentMonitoring(_director.Monitored.LocalFilePath));
            client.Close();
        }
    }
}
