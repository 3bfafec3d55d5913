/*
 * Configures the Claude Connect host. It reads the user database connection, normalizes it and
 * calls the schema-version check. It then finds the installed host executable under the 64-bit
 * Program Files folder and runs it with --configure-stdin. The settings, including the connection
 * string, go to the child as one JSON object on standard input rather than on its command line.
 * The method waits up to five and a half minutes, and it turns a timeout or a nonzero exit into an
 * InvalidOperationException with a message for the operator.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.ConfigurationManager
{
   internal static class ClaudeConnectorSetup
   {
      internal static async Task ConfigureAsync(string publicUrl, string bridgeUrl, string pool, bool reset)
      {
         var databaseInfo = new ConnectionInfo(true).GetUserLoginInfo(true);
         string runtimeConnection = NormalizeRuntimeConnection(databaseInfo.ConnectionString);
         new DB().TestSQLSchemaVersion(runtimeConnection);

         string ProgramFilesDirectory;
         // Reads ProgramFilesDir through the 64-bit registry view, so a 32-bit process still gets
         // the 64-bit Program Files folder and not its (x86) counterpart; a missing key or value
         // leaves null and fails the check below.
         using (RegistryKey view = RegistryKey.OpenBaseKey(
            RegistryHive.LocalMachine,
            RegistryView.Registry64))
         using (RegistryKey installedVersion = view.OpenSubKey(
            @"SOFTWARE\Microsoft\Windows\CurrentVersion"))
            ProgramFilesDirectory = installedVersion?.GetValue(
               "ProgramFilesDir") as string;

         if (string.IsNullOrWhiteSpace(ProgramFilesDirectory))
            throw new InvalidOperationException("The Windows installation folder is unavailable.");

         string hostPath = Path.Combine(ProgramFilesDirectory, "Dravobex",
            "ClaudeConnect", "Dravobex.ContentCentral.ClaudeConnect.Host.exe");
         var info = new FileInfo(hostPath);
         // Refuses a missing host, or a host file that is itself a reparse point such as a
         // symbolic link.
         if (info.Exists == false || (info.Attributes & FileAttributes.ReparsePoint) != 0)
            throw new InvalidOperationException(
               "Install the Claude Connect component using the current Content Central installer first.");

         // Walks from the host's folder up to the drive root and rejects the path if any ancestor
         // directory is a reparse point, such as a junction or link.
         for (var ancestor = info.Directory; ancestor != null; ancestor = ancestor.Parent)
         {
            if ((ancestor.Attributes & FileAttributes.ReparsePoint) != 0)
               throw new InvalidOperationException("The connector installation path is unsafe.");
         }

         var processInfo = new ProcessStartInfo(hostPath, "--configure-stdin")
         {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
         };
         using (Process process = Process.Start(processInfo))
         {
            if (process == null) throw new InvalidOperationException(
               "Claude Connect setup could not start.");

            // Both output streams start draining before any input is written; otherwise a child
            // that fills a redirected pipe buffer would block while this side waits, and neither
            // would finish.
            Task<string> outputTask = process.StandardOutput.ReadToEndAsync();
            Task<string> errorTask = process.StandardError.ReadToEndAsync();
            var request = new
            {
               PublicUrl = publicUrl,
               BridgeUrl = bridgeUrl,
               DatabasePoolSize = pool,
               DatabaseConnectionString = runtimeConnection,
               ResetClaudePacket = reset
            };
            string json = JsonConvert.SerializeObject(request);
            byte[] payload = Encoding.UTF8.GetBytes(json);
            try
            {
               await process.StandardInput.BaseStream.WriteAsync(payload, 0, payload.Length);
            }
            finally
            {
               // The byte copy of the request is zeroed whether or not the write succeeds, and
               // closing the input stream gives the child end of file so it knows the request is
               // complete.
               Array.Clear(payload, 0, payload.Length);
               process.StandardInput.BaseStream.Close();
            }
            // WaitForExit blocks, so it runs on a pool thread; the limit is 5 × 60 000 + 30 000 =
            // 330 000 ms. On timeout the child is not killed; only the Process handle is disposed.
            bool completed = await Task.Run(
               () => process.WaitForExit(5 * 60 * 1000 + 30 * 1000));
            if (!completed)
               throw new InvalidOperationException(
                  "Claude Connect setup is still running. Allow it to finish and review its service state before retrying.");
            // Standard output is awaited only so it finishes draining; its text isn't used.
            await outputTask;
            string error = await errorTask;
            // Standard error reaches the operator only when it is non-blank, under 512 characters
            // and starts with the exact ordinal prefix below; any other text, such as a stack
            // trace, is replaced by the generic message.
            if (process.ExitCode != 0)
               throw new InvalidOperationException(
                  !string.IsNullOrWhiteSpace(error) &&
                  error.Length < 512 &&
                  error.StartsWith(
                     "Claude Connect setup could not complete while ",
                     StringComparison.Ordinal) ?
                  error.Trim() :
                  "Claude Connect setup failed. Review the service and database configuration.");
         }
      }

      /// <summary>
      /// Parses the connection string and returns it as rebuilt by SqlConnectionStringBuilder, so
      /// keywords come back in the builder's form; malformed input throws from the builder's
      /// constructor.
      /// </summary>
      internal static string NormalizeRuntimeConnection(string runtime)
      {
         var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(runtime);
         // When the connection has no Encrypt keyword, pin it to the
         // non-encrypted default.
         if (builder.ShouldSerialize("Encrypt") == false) builder.Encrypt = false;
         return builder.ConnectionString;
      }
   }
}
