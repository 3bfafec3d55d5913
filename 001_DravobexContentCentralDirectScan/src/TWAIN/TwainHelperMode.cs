/*
 * Runs one request selected by the verb in args[1], decoding args[2] from base64 UTF-8 when it is
 * present. The sources and capabilities verbs ask a TWAIN_Controller built on
 * Program.LocalQueuePath and print its answer, which TwainBitnessBridge reads back as string[] or
 * TwainDeviceCapabilities. The acquire verb deserializes an AcquireRequest and scans into the
 * request's own queue folder, printing nothing. The returned int is the process exit code, and the
 * bridge uses the output only when it is 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace Dravobex.ContentCentral.DirectScanAgent.TWAIN
{
    /// <summary>
    /// The agent run as the companion of the other bitness (see TwainBitnessBridge): no tray icon, one
    /// request per run. Answers go to standard output as JSON, failures to standard error with exit code 1.
    /// </summary>
    public static class TwainHelperMode
    {
        public const string Switch = "-TwainHelper";
        public const string SourcesVerb = "sources";
        public const string CapabilitiesVerb = "capabilities";
        public const string AcquireVerb = "acquire";

        /// <summary>
        /// A scan, as the agent hands it over; the pages are written to QueueFolderPath.
        /// </summary>
        public class AcquireRequest
        {
            public string QueueFolderPath { get; set; }
            public string UniqueId { get; set; }
            public string SourceName { get; set; }
            public bool UseDeviceSoftware { get; set; }
            public string DeviceResolution { get; set; }
            public string DeviceSize { get; set; }
            public string DevicePixelType { get; set; }
            public string DeviceInputSource { get; set; }
            public string DeviceDuplexType { get; set; }
            public List<string> FilePathsForNetworkFileDevice { get; set; }
        }

        /// <summary>
        /// args: Switch, a verb, and for capabilities and acquire its base64 argument.
        /// </summary>
        public static int Run(string[] args)
        {
            try
            {
                // Lifts the serializer's default length limit, so a large capability answer or
                // acquire request is not refused.
                JavaScriptSerializer serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                // Text that is not base64 throws FormatException here, which the catch below turns
                // into exit code 1.
                string argument = args.Length > 2 ? Encoding.UTF8.GetString(Convert.FromBase64String(args[2])) : null;

                // A missing verb becomes null and falls to the usage message.
                switch (args.Length > 1 ? args[1] : null)
                {
                    case SourcesVerb:
                        Console.Out.Write(serializer.Serialize(new TWAIN_Controller(Program.LocalQueuePath).GetLocalSourceNames()));
                        return 0;
                    case CapabilitiesVerb:
                        Console.Out.Write(serializer.Serialize(new TWAIN_Controller(Program.LocalQueuePath).GetDeviceCapabilities(argument)));
                        return 0;
                    case AcquireVerb:
                        // The acquire argument is the JSON of AcquireRequest, serialized by the
                        // agent of the other bitness.
                        AcquireRequest request = serializer.Deserialize<AcquireRequest>(argument);
                        TWAIN_Controller twain = new TWAIN_Controller(request.QueueFolderPath);
                        // Called on the same controller before AcquireFromTWAINSource.
                        twain.MarkAcquirePending();
                        twain.AcquireFromTWAINSource(
                            new TWAIN_Controller.TwainDevice(request.SourceName, request.UseDeviceSoftware, request.DeviceResolution,
                                request.DeviceSize, request.DevicePixelType, request.DeviceInputSource, request.DeviceDuplexType),
                            new Guid(request.UniqueId),
                            request.FilePathsForNetworkFileDevice);
                        return 0;
                    default:
                        Console.Error.WriteLine("Usage: " + Switch + " " + SourcesVerb + " | " + CapabilitiesVerb + " <source> | " + AcquireVerb + " <request>");
                        return 1;
                }
            }
            catch (Exception ex)
            {
                // Logged here as well, because the bridge's RunCompanion treats any non-zero exit
                // as no answer and does not read standard error.
                Program.WriteLogEntry(ex, System.Diagnostics.EventLogEntryType.Error);
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
