/*
 * Tests syslog forwarding: SyslogForwarder writes a batch over a real loopback TCP connection, and
 * a helper splits the received bytes into octet-counted frames for checking. SyslogSettings.Load
 * is tested against a registry key made for each run, covering defaults and invalid values. A
 * stale-cursor check is tested with its anchor lookup passed in as a delegate.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.HealthService.Monitoring;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dravobex.ContentCentral.HealthService.Tests
{
    public class SyslogTests
    {
        [Fact]
        public async Task BatchReachesTheListenerAsOctetCountedRfc5424Frames()
        {
            // Port 0 picks a free loopback port; the listener is stopped in finally even if an
            // assertion fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var batch = new SyslogBatch();
                // UserName is empty, and the parsed JSON below has no user property.
                batch.Events.Add(new SyslogEvent
                {
                    Timestamp = new DateTime(2025, 3, 4, 5, 6, 7, 890, DateTimeKind.Utc),
                    Id = "42", Kind = "audit", Action = "Login", Outcome = "Success", UserName = "", Severity = 5
                });
                // The second event has no milliseconds and carries Component and Code instead of
                // an action.
                batch.Events.Add(new SyslogEvent
                {
                    Timestamp = new DateTime(2025, 3, 4, 5, 6, 8, DateTimeKind.Utc),
                    Id = "43", Kind = "diagnostic", Component = "Workflow Service", Code = 1001, Severity = 3
                });

                byte[] received;
                using (var client = new TcpClient())
                {
                    // Accept is started before the connect so both ends exist before any bytes are
                    // written.
                    var accept = listener.AcceptTcpClientAsync();
                    await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                    using (var server = await accept)
                    {
                        // Arguments after the batch are facility 16 and a host name containing a
                        // space.
                        await SyslogForwarder.WriteFramesAsync(client.GetStream(), batch, 16, "cc host", CancellationToken.None);
                        // Closing the send side gives the server end-of-stream, so CopyToAsync
                        // finishes after the last frame instead of waiting.
                        client.Client.Shutdown(SocketShutdown.Send);
                        var buffer = new MemoryStream();
                        await server.GetStream().CopyToAsync(buffer);
                        received = buffer.ToArray();
                    }
                }

                var frames = ReadFrames(received);
                Assert.Equal(2, frames.Length);
                // PRI = facility local0 (16) * 8 + severity; a host with a space becomes the nil value.
                Assert.StartsWith("<133>1 2025-03-04T05:06:07.890Z - ContentCentral - audit - \uFEFF", frames[0]);
                // Severity 3 gives 16*8+3 = 131, and a whole-second time still prints three
                // fraction digits as .000.
                Assert.StartsWith("<131>1 2025-03-04T05:06:08.000Z - ContentCentral - diagnostic - \uFEFF", frames[1]);
                // The JSON payload starts right after the U+FEFF byte-order mark that opens each
                // message.
                var first = JObject.Parse(frames[0].Substring(frames[0].IndexOf('\uFEFF') + 1));
                Assert.Equal("42", (string)first["eventId"]);
                Assert.Equal("Login", (string)first["action"]);
                Assert.Null(first["user"]);
                Assert.Equal(1001, (int)JObject.Parse(frames[1].Substring(frames[1].IndexOf('\uFEFF') + 1))["eventCode"]);
            }
            finally
            {
                listener.Stop();
            }
        }

        // Splits "LEN SP MSG" frames, checking each LEN against the UTF-8 byte count of MSG.
        private static string[] ReadFrames(byte[] data)
        {
            var frames = new System.Collections.Generic.List<string>();
            int position = 0;
            while (position < data.Length)
            {
                // LEN is the ASCII digits before the first space; a frame "12 " plus twelve bytes
                // moves position to space+1+12.
                int space = Array.IndexOf(data, (byte)' ', position);
                int length = int.Parse(Encoding.ASCII.GetString(data, position, space - position));
                // Decoding exactly LEN bytes checks that the count is in UTF-8 bytes, which
                // matters because the byte-order mark alone takes three.
                frames.Add(Encoding.UTF8.GetString(data, space + 1, length));
                position = space + 1 + length;
            }
            // The last frame must end exactly at the end of the data; any leftover or short bytes
            // fail the test.
            Assert.Equal(data.Length, position);
            return frames.ToArray();
        }

        [Fact]
        public void SettingsAreOffUnlessEnabledAndRejectInvalidValues()
        {
            // A fresh subkey name under the current user for each run, deleted with its tree in
            // finally.
            string path = @"Software\DravobexHealthServiceTests\Syslog-" + Guid.NewGuid().ToString("N");
            using (var key = Registry.CurrentUser.CreateSubKey(path))
            {
                try
                {
                    // A null key and a key without Enabled both give null, meaning forwarding is
                    // off.
                    Assert.Null(SyslogSettings.Load(null));
                    Assert.Null(SyslogSettings.Load(key));

                    key.SetValue("Enabled", 1, RegistryValueKind.DWord);
                    key.SetValue("Host", "::1", RegistryValueKind.String);
                    // With only Enabled and Host set, the defaults are port 6514, facility 16, all
                    // three categories on and identity off.
                    var settings = SyslogSettings.Load(key);
                    Assert.Equal("::1", settings.Host);
                    Assert.Equal(6514, settings.Port);
                    Assert.Equal(16, settings.Facility);
                    Assert.True(settings.Authentication && settings.Activity && settings.Diagnostics);
                    Assert.False(settings.IncludeIdentity);

                    // A port stored as a string is rejected; it must be a DWORD.
                    key.SetValue("Port", "514", RegistryValueKind.String);
                    Assert.Throws<InvalidDataException>(() => SyslogSettings.Load(key));
                    key.SetValue("Port", 514, RegistryValueKind.DWord);
                    // Turning off all three categories is rejected even with a valid port.
                    key.SetValue("Authentication", 0, RegistryValueKind.DWord);
                    key.SetValue("Activity", 0, RegistryValueKind.DWord);
                    key.SetValue("Diagnostics", 0, RegistryValueKind.DWord);
                    Assert.Throws<InvalidDataException>(() => SyslogSettings.Load(key));
                    key.SetValue("Diagnostics", 1, RegistryValueKind.DWord);
                    // A host with a space and '!' is rejected once the other values are valid
                    // again.
                    key.SetValue("Host", "bad host!", RegistryValueKind.String);
                    Assert.Throws<InvalidDataException>(() => SyslogSettings.Load(key));
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(path);
                }
            }
        }

        [Fact]
        public void WindowsCursorIsStaleOutsideTheLogOrWhenItsAnchorChanged()
        {
            // The anchor check receives the cursor's record id and stored ticks; these lambdas fix
            // its answer so each case tests only the range logic.
            Func<ulong, long, bool> anchorIntact = (id, ticks) => true;
            Func<ulong, long, bool> anchorReplaced = (id, ticks) => false;

            // The cursor is (record id, ticks) and 10 and 100 bound the log's ids: id 50 is stale
            // only when its anchor was replaced, while 5 and 101 are stale even with the anchor
            // intact.
            Assert.False(SyslogForwarder.IsWindowsCursorStale((50, 1234), 10, 100, anchorIntact));
            Assert.True(SyslogForwarder.IsWindowsCursorStale((50, 1234), 10, 100, anchorReplaced));
            Assert.True(SyslogForwarder.IsWindowsCursorStale((5, 1234), 10, 100, anchorIntact));
            Assert.True(SyslogForwarder.IsWindowsCursorStale((101, 1234), 10, 100, anchorIntact));
            // No stored timestamp, or a cursor on the first record, has no anchor to check.
            Assert.False(SyslogForwarder.IsWindowsCursorStale((50, 0), 10, 100, anchorReplaced));
            Assert.False(SyslogForwarder.IsWindowsCursorStale((10, 1234), 10, 100, anchorReplaced));
        }
    }
}
