using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using Dravobex.ContentCentral.DirectScanAgent.Domain;
using Dravobex.ContentCentral.DirectScanAgent.UI;
using Xunit;

namespace Dravobex.ContentCentral.DirectScanAgent.Tests
{
    /// <summary>
    /// The agent as the capture page meets it: its JSONP service on 127.0.0.1, with the stand-in scanner behind it.
    /// </summary>
    public class JsonpServiceTests : IClassFixture<JsonpServiceTests.Agent>
    {
        /// <summary>
        /// xUnit builds this fixture once before the class's first test and disposes it after the
        /// last, so both tests talk to one running agent.
        /// </summary>
        public sealed class Agent : IDisposable
        {
            private readonly NotifyIconApp _app;

            public Agent()
            {
                // Ensure runs AgentHome's static constructor, which sets the profile, pages and
                // certificates before the app starts.
                AgentHome.Ensure();
                _app = new NotifyIconApp();
                _app.Run();
            }

            public void Dispose()
            {
                _app.Close();
                _app.Dispose();
            }
        }

        /// <summary>
        /// One session fragment is spliced into every request, so the images fetched belong to the
        /// scan begun under it.
        /// </summary>
        private const string Session = "\"SessionId\":\"11111111-2222-3333-4444-555555555555\"";

        [Fact]
        public void A_trusted_page_lists_the_scanner_scans_and_gets_the_pages()
        {
            Dictionary<string, object> devices = Call("GetDevicesJsonp", "{" + Session + "}", AgentHome.TrustedOrigin);
            // Single fails unless exactly one device key starts with "Folder scanner".
            string scanner = ((System.Collections.IEnumerable)devices["Device_Dict"]).Cast<Dictionary<string, object>>()
                .Select(d => (string)d["Key"]).Single(k => k.StartsWith("Folder scanner"));

            Dictionary<string, object> begun = Call("BeginScanJsonp",
                "{" + Session + ",\"DeviceSourceName\":\"" + scanner + "\",\"Resolution\":\"100\",\"PixelType\":\"TWPT_BW\",\"InputSource\":\"DocumentFeeder\"}",
                AgentHome.TrustedOrigin);
            Assert.Null(begun["ErrorMessage"]);

            Dictionary<string, object> first = Call("GetNextImageJsonp", "{" + Session + "}", AgentHome.TrustedOrigin);
            Dictionary<string, object> second = Call("GetNextImageJsonp", "{" + Session + "}", AgentHome.TrustedOrigin);
            // JavaScriptSerializer turns small JSON numbers into int, so the test compares with 1
            // and 2 rather than longs.
            Assert.Equal(1, first["PageNumber"]);
            Assert.Equal("data:image/png;base64,", first["Base64Header"]);
            Assert.NotEmpty(Convert.FromBase64String((string)first["ImgBase64"]));
            Assert.Equal(2, second["PageNumber"]);
            Assert.Equal(true, second["IsLastImage"]);
        }

        [Fact]
        public void A_page_from_another_origin_is_refused()
        {
            Dictionary<string, object> devices = Call("GetDevicesJsonp", "{" + Session + "}", "https://elsewhere.example");

            Assert.Null(devices["Device_Dict"]);
            Assert.Contains("not a trusted Content Central server", (string)devices["ErrorMessage"]);
        }

        /// <summary>
        /// The agent listens on the first free candidate port; the reply is cb(json);
        /// </summary>
        private static Dictionary<string, object> Call(string operation, string reqJson, string origin)
        {
            // Ports are tried in CandidatePorts order, and any WebException, whether a refused
            // connection or an error status, moves on to the next port; the first port that
            // answers decides the result.
            foreach (int port in ApplicationSettings.CandidatePorts)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                    "https://127.0.0.1:" + port + "/DirectScan/DirectScanAgent/" + operation + "?reqJson=" + Uri.EscapeDataString(reqJson) + "&callback=cb");
                request.Headers["Origin"] = origin;
                // The test's self-signed certificate
                request.ServerCertificateValidationCallback = delegate { return true; };

                string reply;
                try
                {
                    using (WebResponse response = request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        reply = reader.ReadToEnd();
                }
                catch (WebException)
                {
                    continue;
                }

                Assert.StartsWith("cb(", reply);
                Assert.EndsWith(");", reply);
                // The JSON length limit is lifted because page images in base64 can be large;
                // Substring drops the three characters of "cb(" and the two of ");", so "cb({});"
                // gives "{}".
                return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }
                    .Deserialize<Dictionary<string, object>>(reply.Substring(3, reply.Length - 5));
            }

            throw new Exception("The agent answered on none of its ports.");
        }
    }
}
