/*
 * Runs a Windows Forms configuration tool that opens the main form when started without arguments,
 * or otherwise runs one headless command chosen by the first argument and returns its exit code.
 * Main first offers the arguments to a bounded-process proxy, registers assembly redirects and the
 * EntitySpaces provider factory, and refuses commands when the persisted SQL connection file is
 * absent or is not a regular file. The four installer-bound database commands must carry a SHA-256
 * of that file. Main hashes, canonicalizes and parses the file through one open handle, and after
 * the operation re-reads it to confirm that the SQL identity and canonical XML have not changed.
 * Headless outcomes go to the Windows Event Log under one source, while the maintenance gate,
 * registry seeding and IIS-activation helper serve individual commands.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using SystemFolders = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.SystemFolders;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.Forms;
using Dravobex.ContentCentral.Installation;
using Dravobex.NetExt.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderMT;

namespace Dravobex.ContentCentral.ConfigurationManager
{
	/// <summary>
	/// Static holder of the entry point and its helpers; the members marked internal can also be
	/// called from elsewhere in the assembly.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Event source used by both event-log writers; if a write under this source throws, the
		/// exception is swallowed and the exit code is unaffected.
		/// </summary>
		private const string UpdateDbEventSource = "AdmCCWebsite";

		/// <summary>
		/// Exit code returned by the -CheckMaintenance headless command when an
		/// upgrade is barred by an out-of-maintenance license.
		/// </summary>
		internal const int MaintenanceHaltExitCode = 1740;

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its dialogs and the main form.
		/// </summary>
		[STAThread]
		static int Main(string[] args) {
			// When the bounded process runner claims these arguments, its exit code is returned at
			// once and none of the setup or command handling below runs.
			if (Dravobex.ContentCentral.Installation.BoundedProcessRunner.TryRunProxy(args, out int proxyExitCode))
				return proxyExitCode;
			// These two calls must come before any form or message box is created, or they have no
			// effect.
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

			// Both redirect initializers run before the first database or business-object call
			// that Main makes.
			Dravobex.ContentCentral.BusinessObjects.MicrosoftGraphAssemblyRedirects.Initialize();
			Dravobex.ContentCentral.BusinessObjects.EnterpriseLibraryAssemblyRedirects.Initialize();
			// The provider factory must be in place before the EntitySpaces connection is
			// registered below and before DB or DbGenerator use it.
			esProviderFactory.Factory = new esDataProviderFactory();

			// CheckMaintenance is handled before the connection-file checks, so it still works
			// when no configuration exists; it looks for the file itself and treats its absence as
			// no halt.
			if (args.Length > 0 && string.Equals(StripLeadingSwitch(args[0]), "CheckMaintenance", StringComparison.OrdinalIgnoreCase)) {
				string releaseDate = "";
				// The bound stops one short of the end so that args[i + 1] always exists. For
				// example, with args {"-CheckMaintenance", "-releaseDate", "X"} the loop matches
				// at i = 1 and takes "X". A trailing switch with no value is ignored, which leaves
				// the empty string that CheckMaintenance treats as no halt.
				for (int i = 1; i < args.Length - 1; i++) {
					if (string.Equals(StripLeadingSwitch(args[i]), "releaseDate", StringComparison.OrdinalIgnoreCase)) {
						releaseDate = args[i + 1];
						break;
					}
				}
				return CheckMaintenance(releaseDate);
			}

			// Lower-cased and stripped of its prefix, so "-UpdateDb", "/updatedb" and "--UPDATEDB"
			// all become "updatedb". The value is empty when no arguments were given.
			string command = args.Length > 0 ? StripLeadingSwitch(args[0]).ToLowerInvariant() : string.Empty;
			// Checked once and reused by the two refusals below and by the ConnectionInfo
			// constructor choice.
			bool regularConnectionInfoFile = IsRegularConnectionInfoFile();
			// With any command, including SetSqlInfo, a path that exists but is not a regular file
			// stops the run. This also applies when its attributes cannot be read, because
			// IsRegularConnectionInfoFile then returns false while the existence test still
			// succeeds.
			if (args.Length > 0 && !regularConnectionInfoFile)
			{
				// Refuse a reparse point, device or directory in place of the
				// persisted SQL configuration.
				if (File.Exists(TheSystem.ConnectionInfoFilePath) || Directory.Exists(TheSystem.ConnectionInfoFilePath))
				{
					WriteUpdateDbEventLog("Configuration command failed: persisted SQL configuration is not a regular file.", EventLogEntryType.Error);
					return 1;
				}
			}
			// Commands listed in RequiresExistingConnectionInfo fail here when the file is
			// missing. SetSqlInfo and unrecognised commands go on, and unrecognised ones later end
			// at the help text.
			if (args.Length > 0 && RequiresExistingConnectionInfo(command) && !regularConnectionInfoFile)
			{
				WriteUpdateDbEventLog("Configuration command failed: persisted SQL configuration is missing or unsafe.", EventLogEntryType.Error);
				return 1;
			}

			// Remains null for every command except the four hash-bound ones;
			// ValidatePersistedConnectionTarget compares the file it re-reads against this value.
			string expectedConnectionInfoCanonicalXml = null;
			ConnectionInfo connInfo;
			// These four commands change or vet the database, and each one finishes by checking
			// that the configuration it was bound to is still in place.
			if ((string.Equals(command, "updatedb", StringComparison.Ordinal)
					|| string.Equals(command, "generatedb", StringComparison.Ordinal)
					|| string.Equals(command, "completefreshprovisioningbound", StringComparison.Ordinal)
					|| string.Equals(command, "verifydatabasecompatibility", StringComparison.Ordinal))
				&& args.Length > 0)
			{
				// Scans only after the command word and takes the value that follows the first
				// matching switch.
				string expectedHash = GetSwitchValue(args, "ExpectedConnectionInfoSha256");
				// Bind through the same handle parsed below rather than hashing the
				// path and reopening it.
				if (string.IsNullOrWhiteSpace(expectedHash) || expectedHash.Length != 64)
				{
					// Only the length is checked here. Sixty-four is the hex length of a SHA-256
					// digest, so a value of the right length with non-hex characters simply fails
					// the comparison below.
					WriteUpdateDbEventLog("Database update failed: persisted SQL configuration binding is invalid.", EventLogEntryType.Error);
					return 1;
				}
				try
				{
					// FileShare.Read lets other readers open the file but makes write opens fail
					// while this handle is held, so the hash, the canonical form and the parsed
					// settings all come from the same bytes.
					using (FileStream boundStream = new FileStream(TheSystem.ConnectionInfoFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						// ComputeSha256 returns upper-case hex, so the comparison ignores case. A
						// mismatch exits 1 without writing an event-log entry.
						if (!string.Equals(ComputeSha256(boundStream), expectedHash, StringComparison.OrdinalIgnoreCase))
							return 1;
						// Captured now from the authorized bytes, so the post-operation check can
						// detect any later rewrite of the file that parsed fields alone would not
						// show.
						expectedConnectionInfoCanonicalXml = GetConnectionInfoCanonicalXml(boundStream);
						// Both helpers restore the position they started from. This explicit
						// rewind ensures the parser starts at byte 0 regardless.
						boundStream.Position = 0;
						connInfo = new ConnectionInfo(boundStream);
					}
				}
				catch
				{
					// This catches a missing file, a sharing violation, and malformed XML in
					// either the canonical reader or the ConnectionInfo parser.
					WriteUpdateDbEventLog("Database update failed: persisted SQL configuration could not be bound safely.", EventLogEntryType.Error);
					return 1;
				}
			}
			else
				connInfo = new ConnectionInfo(args.Length == 0 || regularConnectionInfoFile);
			// Registers the admin login as the EntitySpaces default before any command runs. If
			// the admin connection string cannot be built, the helper returns quietly and the
			// previous default stays in place.
			UpdateEntitySpacesConnection(connInfo, true);

			// -ConfigureClaudeConnect <publicHttpsAddress> <loopbackHttpAddress> <iisPool> [disconnect-existing]
			if (command == "configureclaudeconnect")
			{
				// args[0] is the command and args[1] to args[3] are the public address, loopback
				// address and pool. An optional fifth argument must be exactly
				// "disconnect-existing", compared case-sensitively. Usage errors return 2, which
				// keeps them apart from setup failures that return 1.
				if (args.Length < 4 || args.Length > 5 || (args.Length == 5 && args[4] != "disconnect-existing"))
					return 2;
				try
				{
					// GetAwaiter().GetResult() blocks on the asynchronous setup and rethrows its
					// original exception rather than an AggregateException, so the type test below
					// sees the real exception.
					ClaudeConnectorSetup.ConfigureAsync(args[1], args[2], args[3], args.Length == 5).GetAwaiter().GetResult();
					WriteUpdateDbEventLog("Claude Connect server setup completed.", EventLogEntryType.Information);
					return 0;
				}
				catch (Exception ex)
				{
					// Only an InvalidOperationException whose message begins with the known prefix
					// is passed through to stderr and the event log; every other exception is
					// reported with the fixed generic text.
					string safeMessage = ex is InvalidOperationException && ex.Message.StartsWith(
						"Claude Connect setup could not complete while ",
						StringComparison.Ordinal)
						? ex.Message
						: "Claude Connect server setup failed. Verify its service, database upgrade and IIS settings.";
					Console.Error.WriteLine(safeMessage);
					WriteUpdateDbEventLog(safeMessage, EventLogEntryType.Error);
					return 1;
				}
			}
			else {
				// Shown in a dialog or written to the event log whenever showHelp is set below;
				// the switch handling itself does not read it.
				string helpText = @"
Command Line Parameters

SetSqlInfo
  server                - the server name, including instance if needed
  database              - the database name
  port                  - the port

SetSqlAdmin
  type                  - Windows or SQL
  user                  - the username, required if SQL
  pass                  - the password, required if SQL

SetSqlUser
  type                  - Windows or SQL
  user                  - the username, required if SQL
  pass                  - the password, required if SQL and not randompass
  randompass            - the password, required if SQL and not pass

WriteEsInfo             - writes default database provider settings into config

ConfigureClaudeConnect <publicHttpsAddress> <loopbackHttpAddress> <iisPool>
                        - configures and verifies the installed Claude connector.
                          Append disconnect-existing when changing its address.

GenerateDb              - internal installer-bound operation. A trusted
                          ExpectedConnectionInfoSha256 binding is mandatory.
                          Operators should invoke SetupHelper
                          -GenerateDatabaseBound with the installed Configuration
                          Manager path. Exit code 0 on success, 1 on failure.
GenerateUser            - creates and validates the SQL user for the current
                          Content Central database. Exit code 0 on success,
                          1 on failure. Outcome is written to the Windows Event Log.
CompleteFreshProvisioning
                        - internal legacy-MSI compatibility action; completes
                          marker-gated system-folder and initial-data setup and
                          removes the exact marker last. Not for manual use.
CompleteFreshProvisioningBound
                        - trusted SetupHelper variant of the preceding action.
                          Requires -documents and the installer-supplied
                          ExpectedConnectionInfoSha256 binding.
UpdateDb                - internal installer-bound operation requiring a trusted
                          ExpectedConnectionInfoSha256 binding. Operators should
                          invoke SetupHelper -UpdateDatabaseBound. It upgrades the
                          Content Central database schema to the
                          application version (no-op if already current). Does
                          NOT create a database or initialize one. Requires the
                          existing SQL settings (ConnectionInfo.xml) to point at
                          a valid Content Central database with admin credentials.
                          Outcome is written to the Windows Event Log.
                          Exit code 0 on success/no-op, 1 on failure.
VerifyDatabaseCompatibility
                        - internal non-mutating, hash-bound check used before the
                          custom/remote-SQL completion handoff activates IIS.
                          Requires a current Content Central database and returns
                          0 only when the persisted target remains unchanged.

SetLicenseKey <jwt>     - installs a license key (JWT) headlessly, mirroring the
                          ConfigurationManager UI's apply sequence. Validates the
                          JWT format then calls InstallLicense, which performs the
                          schema-version check and persistence. The specific reason
                          for any install failure is written to the standard Content
                          Central log. Outcome is written to the Windows Event Log.
                          Exit codes: 0 success, 1 install failed (see CC log),
                          2 key argument missing or malformed.

CheckMaintenance        - exits 1740 when an upgrade is barred by an out-of-
                          maintenance license; otherwise exits 0. Used by the
                          WiX installer pre-install gate.
  releaseDate           - the upgrade target's release date, formatted yyyy-MM-dd

SetDocumentRoot         - the root path for Document folders, saved to database
SetIncomingRoot         - the root path for Incoming document folders, saved to database
SetCodingQueueRoot      - the root path for the Coding Queue, saved to database
SetDeletedContentRoot   - the root path for the Deleted Content folder, saved to database
SetIndexRoot            - the root path for Index folders, saved to database
SetUnprocessedRoot      - the root path for Unprocessed documents, saved to database
SetReportRoot           - the root path for Reports, saved to database
SetThumbnailRoot        - the root path for Thumbnails, saved to database
SetCaptureFormTemplateRoot  - the root path for copies of Capture-Form Templates, saved to database
SetWorkflowExportRoot  - the root path for workflow-based document exports, saved to database

GenerateDemoData
  documents             - the path to the demo documents

Note: Issue only one top level command per request. A single leading and trailing quote will be discarded if present.

** Examples **
Dravobex.ContentCentral.ConfigurationManager -SetSqlInfo -server ""(local)\Dravobex"" -database ""ContentCentral"" -port ""0""
Dravobex.ContentCentral.ConfigurationManager -SetSqlAdmin -type ""Windows""
Dravobex.ContentCentral.ConfigurationManager -SetSqlUser -type ""SQL"" -user ""ContentCentral"" -randompass

Dravobex.ContentCentral.ConfigurationManager -WriteEsInfo

SetupHelper -GenerateDatabaseBound ""C:\Program Files\Dravobex\Content Central\Dravobex.ContentCentral.ConfigurationManager.exe""
Dravobex.ContentCentral.ConfigurationManager -GenerateUser
SetupHelper -UpdateDatabaseBound ""C:\Program Files\Dravobex\Content Central\Dravobex.ContentCentral.ConfigurationManager.exe""
Dravobex.ContentCentral.ConfigurationManager -SetLicenseKey ""eyJhbGc...""

Dravobex.ContentCentral.ConfigurationManager -SetDocumentRoot ""D:\Content Central\Documents""
Dravobex.ContentCentral.ConfigurationManager -SetIncomingRoot ""D:\Content Central\Incoming""
Dravobex.ContentCentral.ConfigurationManager -SetCodingQueueRoot ""D:\Content Central\System\CodingQueue""
Dravobex.ContentCentral.ConfigurationManager -SetDeletedContentRoot ""D:\Content Central\System\DeletedContent""
Dravobex.ContentCentral.ConfigurationManager -SetIndexRoot ""D:\Content Central\System\Indexes""
Dravobex.ContentCentral.ConfigurationManager -SetUnprocessedRoot ""D:\Content Central\System\Unprocessed""
Dravobex.ContentCentral.ConfigurationManager -SetReportRoot ""D:\Content Central\Reports""
Dravobex.ContentCentral.ConfigurationManager -SetThumbnailRoot ""D:\Content Central\Thumbnails""
Dravobex.ContentCentral.ConfigurationManager -SetCaptureFormTemplateRoot ""D:\Content Central\CaptureFormTemplates""
Dravobex.ContentCentral.ConfigurationManager -SetWorkflowExportRoot ""D:\Content Central\WorkflowExport""
Dravobex.ContentCentral.ConfigurationManager -SetDocumentSecondaryRoot ""D:\Content Central\DocumentSecondary""

Dravobex.ContentCentral.ConfigurationManager -GenerateDemoData -documents ""C:\CCDemo\Documents""
";
				if (args.Length > 0) {
					// The parser splits the arguments into switch/parameter pairs; the first pair
					// is taken as the command and later pairs as its named options.
					CommandLineParser clp = new CommandLineParser(args);
					string strSwitch = "";
					// The empty default pair means a parse that yields no pairs falls to the
					// default case and shows help.
					CLPair kvp = new CLPair("", new string[0]);
					if (clp.CLPairs.Length > 0) {
						kvp = clp.CLPairs[0];
						strSwitch = clp.CLPairs[0].sSwitch;
					}

					// Created for every command, whether or not it touches the database, using the
					// connection settings loaded above.
					DbGenerator dbGenerator = new DbGenerator(connInfo);
					bool showHelp = false;

					// Dispatch uses the parser's first switch, while the hash binding above was
					// chosen from the raw args[0] through StripLeadingSwitch.
					switch (strSwitch.ToLowerInvariant()) {
					case "setsqlinfo": {
						bool server = false;
						bool database = false;
						bool port = false;
						string srvName = "";
						string dbName = "";
						string portNum = "";

						// Starts after the command pair. A repeated option overwrites the earlier
						// one, and unknown options are ignored.
						for (int i = 1; i < clp.CLPairs.Length; i++) {
							CLPair pair = clp.CLPairs[i];

							string val = "";
							if (pair.parameters.Length > 0) {
								val = pair.parameters[0];
							}

							switch (pair.sSwitch.ToLowerInvariant()) {
							case "server":
								server = true;
								srvName = val;
								break;

							case "database":
								database = true;
								dbName = val;
								break;

							case "port":
								port = true;
								portNum = val;
								break;
							}
						}

						// All three options must be present, but an option given with no value
						// still counts and supplies an empty string.
						if (server && database && port) {
							connInfo.SqlServerName = srvName;
							connInfo.SqlDbName = dbName;
							connInfo.SqlPort = 0;
							// An unparsable or empty port leaves 0; for example "-port abc" saves
							// port 0 and does not show help.
							try { connInfo.SqlPort = Int32.Parse(portNum); }
							catch { }
							connInfo.Save();

							// Seed the evaluation-tracking registry state; best-effort.
							{
								// Runs only after Save has succeeded. Any registry or tracker
								// failure is swallowed, so SetSqlInfo still exits through the
								// shared return 0.
								try { InitializeEvaluationRegistry(); }
								catch { /* SQL-info save succeeded; tracking seed is best-effort */ }
							}
						}
						else
							showHelp = true;
						break;
					}

					// This case has no braces, so its locals share the switch-section scope with
					// setsqluser, which reassigns them rather than declaring new ones.
					case "setsqladmin":
						bool type = false;
						bool user = false;
						bool pass = false;
						string typeVal = "";
						string userVal = "";
						string passVal = "";
						for (int i = 1; i < clp.CLPairs.Length; i++) {
							CLPair pair = clp.CLPairs[i];

							string val = "";
							if (pair.parameters.Length > 0) {
								val = pair.parameters[0];
							}

							switch (pair.sSwitch.ToLowerInvariant()) {
							case "type":
								type = true;
								typeVal = val;
								break;

							case "user":
								user = true;
								userVal = val;
								break;

							case "pass":
								pass = true;
								passVal = val;
								break;
							}
						}

						// Enum.Parse ignores case here, so "windows" and "SQL" both parse. An
						// empty or unknown type throws, which clears the flag and leads to help.
						SQLAuthenticationType authType = SQLAuthenticationType.Windows;
						try { authType = (SQLAuthenticationType)Enum.Parse(typeof(SQLAuthenticationType), typeVal, true); }
						catch { type = false; }

						if (type) {
							ConnectionInfo ci = connInfo;
							// For Windows authentication any -user or -pass given is ignored, and
							// only the type is changed before Save.
							if (authType == SQLAuthenticationType.Windows) {
								ci.SqlAdminAuthType = SQLAuthenticationType.Windows.ToString();
								ci.Save();
							}
							else if (authType == SQLAuthenticationType.SQL && user && pass) {
								// SQL authentication needs both -user and -pass to be present,
								// otherwise help is shown and nothing is saved.
								ci.SqlAdminAuthType = SQLAuthenticationType.SQL.ToString();
								ci.SqlAdminName = userVal;
								ci.SqlAdminPass = passVal;
								ci.Save();
							}
							else
								showHelp = true;
						}
						else
							showHelp = true;
						break;

					case "setsqluser":
						// These assignments reset the values shared with setsqladmin, because the
						// case above declared them in the same scope.
						type = false;
						user = false;
						bool randompass = false;
						pass = false;
						typeVal = "";
						userVal = "";
						passVal = "";
						for (int i = 1; i < clp.CLPairs.Length; i++) {
							CLPair pair = clp.CLPairs[i];

							string val = "";
							if (pair.parameters.Length > 0) {
								val = pair.parameters[0];
							}

							switch (pair.sSwitch.ToLowerInvariant()) {
							case "type":
								type = true;
								typeVal = val;
								break;

							case "user":
								user = true;
								userVal = val;
								break;

							case "randompass":
								randompass = true;
								break;

							case "pass":
								pass = true;
								passVal = val;
								break;
							}
						}

						// Parsed exactly as for setsqladmin: an unknown type clears the flag and
						// falls through to help.
						authType = SQLAuthenticationType.Windows;
						try { authType = (SQLAuthenticationType)Enum.Parse(typeof(SQLAuthenticationType), typeVal, true); }
						catch { type = false; }

						if (type) {
							ConnectionInfo ci = connInfo;
							if (authType == SQLAuthenticationType.Windows) {
								ci.SqlUserAuthType = SQLAuthenticationType.Windows.ToString();
								ci.Save();
							}
							else if (authType == SQLAuthenticationType.SQL && user && (pass || randompass)) {
								// When both -pass and -randompass are given, the random value
								// wins. It is 32 alphanumeric characters and is stored only
								// through Save.
								if (randompass)
									passVal = RandomString.GetRandomAlphaNumericString(32);
								ci.SqlUserAuthType = SQLAuthenticationType.SQL.ToString();
								ci.SqlUserName = userVal;
								ci.SqlUserPass = passVal;
								ci.Save();
							}
							else
								showHelp = true;
						}
						else
							showHelp = true;
						break;

					// The Set*Root switches accept `-SetXxxRoot "path"` and persist the
					// corresponding value into the system folders settings. Without a
					// path nothing is saved.
					case "setdocumentroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The path is trimmed before saving. Any exception from SaveSettings
							// is swallowed, so this command exits 0 whether or not a path was
							// given and whether or not the save worked.
							try { new SystemFolders { Documents = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						// Returns directly, skipping the help check and the shared return 0 at the
						// end of Main.
						return 0;
					}

					case "setincomingroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The incoming root follows the same trim, save and swallow pattern as
							// the document root.
							try { new SystemFolders { Incoming = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setcodingqueueroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The coding-queue root is stored in the PostScanQueue property.
							try { new SystemFolders { PostScanQueue = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setdeletedcontentroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The deleted-content root is saved the same way, and exceptions are
							// swallowed.
							try { new SystemFolders { DeletedContent = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setindexroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The index root goes into the Indexes property.
							try { new SystemFolders { Indexes = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setunprocessedroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The unprocessed root is stored in the Unprocessable property.
							try { new SystemFolders { Unprocessable = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setreportroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The report root is saved through the Reports property.
							try { new SystemFolders { Reports = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setthumbnailroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The thumbnail root is saved through the Thumbnails property.
							try { new SystemFolders { Thumbnails = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setcaptureformtemplateroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The capture-form template root is saved through the
							// CaptureFormTemplates property.
							try { new SystemFolders { CaptureFormTemplates = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setworkflowexportroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];
							// The workflow-export root is saved through the WorkflowExport
							// property.
							try { new SystemFolders { WorkflowExport = paramStr.Trim() }.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "setdocumentsecondaryroot": {
						string paramStr = "";
						if (kvp.parameters.Length > 0) {
							paramStr = kvp.parameters[0];

							// The property is set on a separate statement here, but the trim, save
							// and swallowed-exception behavior matches the other root handlers.
							SystemFolders folders = new SystemFolders();
							folders.DocumentSecondary = paramStr.Trim();
							try { folders.SaveSettings(); }
							catch (Exception) { /* swallowed, same as sibling Set*Root handlers */ }
						}
						return 0;
					}

					case "writeesinfo":
						// Force the tracking property to load before calling Save(), otherwise Save will delay load.
						connInfo.EsCommandTimeout = connInfo.EsCommandTimeout;
						// Each self-assignment repeats the load-before-save pattern, so all seven
						// provider settings go through the setters before Save.
						connInfo.EsDatabaseVersion = connInfo.EsDatabaseVersion;
						connInfo.EsName = connInfo.EsName;
						connInfo.EsProvider = connInfo.EsProvider;
						connInfo.EsProviderClass = connInfo.EsProviderClass;
						connInfo.EsProviderMetadataKey = connInfo.EsProviderMetadataKey;
						connInfo.EsSqlAccessType = connInfo.EsSqlAccessType;
						connInfo.Save();
						break;

					case "generatedb": {
						// A failed generation returns its code at once; the configuration binding
						// is checked only after success.
						int outcome = RunGenerateDb(dbGenerator);
						if (outcome != 0)
							return outcome;
						// Even after a successful generation, the command exits 1 if the persisted
						// configuration no longer matches what the hash authorized.
						return ValidatePersistedConnectionTarget(connInfo, expectedConnectionInfoCanonicalXml) ? 0 : 1;
					}

					case "generateuser":
						// This command is not hash-bound, so no post-operation identity check
						// follows.
						return RunGenerateUser(dbGenerator);

					case "protectsqladmincredential":
						try
						{
							// Exits 1 when the migration reports false. Exceptions are logged with
							// a fixed message that leaves out their text.
							return connInfo.MigrateSqlAdminPasswordToProtectedStore() ? 0 : 1;
						}
						catch
						{
							WriteUpdateDbEventLog("SQL administrator credential protection failed.", EventLogEntryType.Error);
							return 1;
						}

					case "completefreshprovisioning":
					case "completefreshprovisioningbound": {
						// When -documents appears more than once, the last one wins.
						string documentsPath = null;
						for (int i = 1; i < clp.CLPairs.Length; i++)
						{
							CLPair pair = clp.CLPairs[i];
							if (string.Equals(pair.sSwitch, "documents", StringComparison.OrdinalIgnoreCase)
									&& pair.parameters.Length > 0)
								documentsPath = pair.parameters[0];
						}
						// A missing or blank documents path exits 1 without an event-log entry.
						if (string.IsNullOrWhiteSpace(documentsPath))
							return 1;
						int outcome = RunCompleteFreshProvisioning(dbGenerator, documentsPath);
						if (outcome != 0)
							return outcome;
						// Only the bound variant re-checks the file. The legacy variant has a null
						// expected canonical form, which could never match, so it skips the check.
						return string.Equals(command, "completefreshprovisioningbound", StringComparison.Ordinal)
							? (ValidatePersistedConnectionTarget(connInfo, expectedConnectionInfoCanonicalXml) ? 0 : 1)
							: 0;
					}

					case "updatedb": {
						// Any schema progress is reported through the callback that RunUpdateDb
						// installs.
						int outcome = RunUpdateDb(dbGenerator);
						if (outcome != 0)
							return outcome;
						return ValidatePersistedConnectionTarget(connInfo, expectedConnectionInfoCanonicalXml) ? 0 : 1;
					}

					case "verifydatabasecompatibility": {
						// Runs the read-only compatibility probe before the binding check.
						int outcome = RunVerifyDatabaseCompatibility();
						if (outcome != 0)
							return outcome;
						// Verify that the bound connection target is still the current
						// one before the setup host starts IIS.
						return ValidatePersistedConnectionTarget(connInfo, expectedConnectionInfoCanonicalXml) ? 0 : 1;
					}

					case "completependingconfigurediisactivation":
						// In headless mode the error message is discarded and only the exit code
						// reports the result.
						return CompletePendingConfiguredIisActivation(out _) ? 0 : 1;

					case "setlicensekey": {
						// Headless equivalent of the UI's license-key install.
						string jwt = clp.CLPairs.Length > 0 && clp.CLPairs[0].parameters.Length > 0
							? clp.CLPairs[0].parameters[0]
							: null;
						// The key is the first parameter of the command pair itself, as in
						// -SetLicenseKey "token". A missing parameter gives null, which
						// RunSetLicenseKey turns into exit 2.
						return RunSetLicenseKey(jwt);
					}

					case "generatedemodata":
						// Declared in the switch-section scope, like the setsqladmin locals,
						// because this case has no braces.
						bool documents = false;
						string p1 = "";
						for (int i = 1; i < clp.CLPairs.Length; i++)
						{
							CLPair pair = clp.CLPairs[i];
							string p = "";
							if (pair.parameters.Length > 0) p = pair.parameters[0];
							switch (pair.sSwitch.ToLowerInvariant())
							{
							case "documents":
								documents = true;
								p1 = p;
								break;
							}
						}
						string generateDemoDataError = "";
						if (documents) {
							// Success is signalled only by an empty error string; the method's
							// return value, if any, is not used.
							dbGenerator.GenerateDemoData(p1, out generateDemoDataError);
							if (String.IsNullOrEmpty(generateDemoDataError))
								return 0;
							else {
								// Writes next to the executable and overwrites any earlier log
								// file. The timestamp uses the current culture's default date
								// format.
								File.WriteAllText(
									Path.Combine(
										Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
										"GenerateDemoData_error.log"
									),
									DateTime.Now.ToString() + " - GenerateDemoData failed:" + Environment.NewLine + generateDemoDataError
								);
								// The message box blocks until it is dismissed, even when no
								// interactive user is present.
								MessageBox.Show("GenerateDemoData failed: " + generateDemoDataError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
						}
						else
							showHelp = true;
						break;

					default:
						showHelp = true;
						break;
					}

					// Every path that sets showHelp exits 1, after the help is shown or logged.
					if (showHelp) {
						// UserInteractive is false for services and sessions without a desktop,
						// where a dialog could not be seen, so the help goes to the event log
						// instead.
						if (Environment.UserInteractive)
						{
							CmdLineHelp olh = new CmdLineHelp(helpText);
							olh.ShowDialog();
						}
						else
						{
							WriteUpdateDbEventLog(
								"Unrecognised command-line switch '" + strSwitch + "'." + Environment.NewLine + helpText,
								EventLogEntryType.Warning);
						}
						return 1;
					}
				}
				else
					System.Windows.Forms.Application.Run(new MainForm());
			}
			// Reached when the main form closes and by the commands that only break out of the
			// switch: the three SQL setters, WriteEsInfo, and GenerateDemoData after reporting an
			// error.
			return 0;
		}

		/// <summary>
		/// Runs GenerateDb (create + initial-data), reports the outcome via the
		/// Windows Event Log, and returns the exit code.
		/// </summary>
		private static int RunGenerateDb(DbGenerator dbGenerator) {
			// On failure the generator's error text is appended to the event entry after the
			// outcome tag.
			if (!dbGenerator.GenerateDb(out string err)) {
				WriteUpdateDbEventLog("GenerateDb: Outcome=Failed; " + err,
					EventLogEntryType.Error);
				return 1;
			}

			WriteUpdateDbEventLog("GenerateDb: Outcome=Succeeded; Database is current and validated.",
				EventLogEntryType.Information);
			return 0;
		}

		/// <summary>
		/// Runs GenerateUser, logs success or the generator's error text under the event source,
		/// and returns 0 or 1.
		/// </summary>
		private static int RunGenerateUser(DbGenerator dbGenerator) {
			if (!dbGenerator.GenerateUser(out string err)) {
				WriteUpdateDbEventLog("GenerateUser: Outcome=Failed; " + err,
					EventLogEntryType.Error);
				return 1;
			}
			WriteUpdateDbEventLog("GenerateUser: Outcome=Succeeded; SQL user is validated.",
				EventLogEntryType.Information);
			return 0;
		}

		/// <summary>
		/// Logs and returns 1 when the generator reports an error. Otherwise it returns 0, and the
		/// success text covers the case where no marker was found.
		/// </summary>
		private static int RunCompleteFreshProvisioning(DbGenerator dbGenerator, string documentsPath) {
			if (!dbGenerator.CompleteFreshProvisioning(documentsPath, out string error))
			{
				WriteUpdateDbEventLog("CompleteFreshProvisioning: Outcome=Failed; " + error,
					EventLogEntryType.Error);
				return 1;
			}
			WriteUpdateDbEventLog("CompleteFreshProvisioning: Outcome=Succeeded or no marker was present.",
				EventLogEntryType.Information);
			return 0;
		}

		/// <summary>
		/// Runs UpdateDb (upgrade existing database schema + schema-dependent objects),
		/// reports the outcome via the Windows Event Log, and returns the exit code.
		/// No-op (success) when the database is already current.
		/// </summary>
		private static int RunUpdateDb(DbGenerator dbGenerator) {
			// The command is headless, so report long-running schema steps
			// through an operator-visible event.
			dbGenerator.SchemaProgress = progress =>
			{
				// The callback ignores null reports and logs only phases flagged as long-running
				// repairs, so routine steps leave no event entries.
				if (progress != null && progress.IsLongRunningRepair)
				{
					WriteUpdateDbEventLog($"UpdateDb: In progress; {progress.Phase}.",
						EventLogEntryType.Information);
				}
			};

			// The callback is attached before UpdateDb starts, so even the first long repair is
			// reported.
			if (!dbGenerator.UpdateDb(out string err)) {
				WriteUpdateDbEventLog("UpdateDb: Outcome=Failed; " + err,
					EventLogEntryType.Error);
				return 1;
			}

			WriteUpdateDbEventLog("UpdateDb: Outcome=Succeeded; Database is current and validated.",
				EventLogEntryType.Information);
			return 0;
		}

		private static int RunVerifyDatabaseCompatibility() {
			// Read-only: does not use DbGenerator, which can initialize or
			// upgrade the target.
			try {
				// Checks run in order: is this the expected database, does its schema version
				// match, and can the user login connect. The first failure ends the probe.
				DB db = new DB();
				// A foreign database exits 1 without an event entry; the thrown failures below get
				// the generic entry.
				if (!db.IsOurDatabase())
					return 1;
				// A version mismatch is signalled by an exception, the same
				// DB.SqlSchemaVersionException that TestSqlSchema catches.
				db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
				// Reads the persisted settings again for the user login. Whether they still match
				// the hash-bound copy is settled afterwards by the caller's identity check.
				ConnectionInfo ci = new ConnectionInfo(true);
				db.TestSQLConnection(ci.GetUserLoginInfo(true).ConnectionString, true);
				WriteUpdateDbEventLog("VerifyDatabaseCompatibility: Outcome=Succeeded; Database is current and validated.",
					EventLogEntryType.Information);
				return 0;
			}
			catch {
				WriteUpdateDbEventLog("VerifyDatabaseCompatibility: Outcome=Failed; Database is unavailable, foreign, or not current.",
					EventLogEntryType.Error);
				return 1;
			}
		}

		/// <summary>
		/// Writes a Content Central database-maintenance message to the Windows Event
		/// Log under the "AdmCCWebsite" source. Never throws - failure to log must
		/// not change the exit code.
		/// </summary>
		private static void WriteUpdateDbEventLog(string message, EventLogEntryType type) {
			try {
				// Writing under a named source can throw, for example when the source is not
				// registered; the catch below keeps that from reaching the caller.
				EventLog.WriteEntry(UpdateDbEventSource, message, type);
			}
			catch {
				// Source not registered or Event Log unavailable: not fatal.
			}
		}

		/// <summary>
		/// Headless license-key installation path: construct <see cref="UserLicense"/>,
		/// validate the JWT shape via <c>ValidateKey</c>, then call <c>InstallLicense</c>.
		///
		/// The specific reason for an install failure is logged inside
		/// InstallLicense via the standard Content Central log; this method
		/// surfaces aggregate Success/Failure into the Windows Event Log under
		/// the AdmCCWebsite source for operator visibility, and returns a
		/// matching exit code.
		/// </summary>
		private static int RunSetLicenseKey(string jwt) {
			// A blank key is a usage error and returns 2, the same code used for a malformed key.
			if (string.IsNullOrWhiteSpace(jwt)) {
				WriteSetLicenseKeyEventLog(
					"Outcome=Failed; No license key supplied. Usage: -SetLicenseKey <jwt>",
					EventLogEntryType.Error
				);
				return 2; // bad usage
			}

			UserLicense license = new UserLicense();

			bool validKey;
			try {
				// An exception from ValidateKey counts as a malformed key and returns 2, not 1.
				validKey = license.ValidateKey(jwt);
			}
			catch (Exception ex) {
				WriteSetLicenseKeyEventLog(
					"Outcome=Failed; Unexpected exception during ValidateKey: " + ex.Message,
					EventLogEntryType.Error
				);
				return 2;
			}
			if (!validKey) {
				WriteSetLicenseKeyEventLog(
					"Outcome=Failed; Supplied key is not a well-formed JWT (failed ValidateKey).",
					EventLogEntryType.Error
				);
				return 2;
			}

			bool installed;
			try {
				// From this point on, failures return 1 and the detailed cause is left to the log
				// that InstallLicense writes.
				installed = license.InstallLicense(jwt);
			}
			catch (Exception ex) {
				WriteSetLicenseKeyEventLog(
					"Outcome=Failed; Unexpected exception during InstallLicense: " + ex.Message
						+ " See the Content Central log for details.",
					EventLogEntryType.Error
				);
				return 1;
			}
			if (installed) {
				WriteSetLicenseKeyEventLog(
					"Outcome=Succeeded; License key installed.",
					EventLogEntryType.Information
				);
				return 0;
			}

			// Reached when InstallLicense returns false without throwing.
			WriteSetLicenseKeyEventLog(
				"Outcome=Failed; InstallLicense returned false. Consult the Content Central log for the specific cause (e.g. schema too old, database unreachable, UserLicenseKey column too small, or AdmLOAValidation insert failure).",
				EventLogEntryType.Error
			);
			return 1;
		}

		/// <summary>
		/// Writes a Content Central SetLicenseKey outcome to the Windows Event
		/// Log under the "AdmCCWebsite" source. Never throws - failure to log
		/// must not change the exit code, which carries the install result.
		/// </summary>
		private static void WriteSetLicenseKeyEventLog(string message, EventLogEntryType type) {
			try {
				// Every entry is prefixed with the command name, so license outcomes can be told
				// apart from database outcomes logged under the same source.
				EventLog.WriteEntry(
					UpdateDbEventSource,
					"SetLicenseKey: " + message,
					type
				);
			}
			catch {
				// Source not registered or Event Log unavailable: not fatal.
			}
		}

		/// <summary>
		/// Builds a new EntitySpaces connection element from the saved provider settings, using
		/// either the admin or the user login, and makes it the process-wide default connection.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		internal static void UpdateEntitySpacesConnection(ConnectionInfo connInfo, bool useAdmin) {
			// Dynamically point EntitySpaces to configured database.
			connInfo.EsName = "ContentCentral_ConfigManager";
			// Nothing is registered until the connection string has been built, so a failure
			// leaves the existing connections untouched.
			esConnectionElement esec = new esConnectionElement();
			// If building the login connection string throws, the method returns quietly and the
			// earlier default stays active.
			try {
				if (useAdmin)
					esec.ConnectionString = connInfo.GetAdminLoginInfo(true).ConnectionString;
				else
					esec.ConnectionString = connInfo.GetUserLoginInfo(true).ConnectionString;
			}
			catch {
				return;
			}
			// The remaining provider settings are copied as stored, without validation.
			esec.CommandTimeout = connInfo.EsCommandTimeout;
			esec.DatabaseVersion = connInfo.EsDatabaseVersion;

			// Defend against name collision.
			esec.Name = connInfo.EsName + esConfigSettings.ConnectionInfo.Connections.Count.ToString();

			// The connection name comes from the fixed EsName plus the current connection count;
			// for example, with two connections already registered the suffix is "2".
			esec.Provider = connInfo.EsProvider;
			esec.ProviderClass = connInfo.EsProviderClass;
			esec.ProviderMetadataKey = connInfo.EsProviderMetadataKey;

			// DynamicSQL is kept when the stored access type is empty, null or not a member of the
			// enum.
			esSqlAccessType sqlAccess = esSqlAccessType.DynamicSQL;
			try { sqlAccess = (esSqlAccessType)
					Enum.Parse(typeof(esSqlAccessType), connInfo.EsSqlAccessType, true); }
			catch { }
			esec.SqlAccessType = sqlAccess;

			// Each call appends one more element rather than replacing the old one, and then
			// points the default at the newest element.
			esConfigSettings.ConnectionInfo.Connections.Add(esec);
			esConfigSettings.ConnectionInfo.Default = esec.Name;
		}

		/// <summary>
		/// Copies server, database and credentials from an SMO connection info into a fresh
		/// ConnectionInfo, then registers it through the overload above with the admin login.
		/// </summary>
		[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
		internal static void UpdateEntitySpacesConnection(Microsoft.SqlServer.Management.Common.SqlConnectionInfo sqlConnInfo) {
			// Dynamically point EntitySpaces to configured database.
			ConnectionInfo connInfo = new ConnectionInfo(false);
			connInfo.EsName = "ContentCentral_ConfigManager";

			// Defaults to Windows and switches to SQL authentication only when integrated security
			// is off.
			connInfo.SqlAdminAuthType = SQLAuthenticationType.Windows.ToString();
			if (!sqlConnInfo.UseIntegratedSecurity)
				connInfo.SqlAdminAuthType = SQLAuthenticationType.SQL.ToString();

			connInfo.SqlAdminName = sqlConnInfo.UserName;
			connInfo.SqlAdminPass = sqlConnInfo.Password;
			connInfo.SqlDbName = sqlConnInfo.DatabaseName;
			connInfo.SqlPort = 0;
			connInfo.SqlServerName = sqlConnInfo.ServerName;

			// Splits the "server,port" form. "host\inst,1433" gives server "host\inst" and port
			// 1433, while "host,abc" keeps server "host" and leaves port 0.
			if (sqlConnInfo.ServerName.Contains(",")) {
				int pos = sqlConnInfo.ServerName.IndexOf(",");
				connInfo.SqlServerName = sqlConnInfo.ServerName.Substring(0, pos);
				try {
					int port = Int32.Parse(sqlConnInfo.ServerName.Substring(pos + 1));
					connInfo.SqlPort = port;
				}
				catch {
					// Nonfatal error here.
				}
			}

			// Registers the connection with the admin login, because the credentials were stored
			// as the admin pair.
			UpdateEntitySpacesConnection(connInfo, true);
		}

		/// <summary>
		/// Tests the validity of the current SQL (we should already have an established connection)
		/// </summary>
		public static bool TestSqlSchema() {
			// Returns true when the schema version matches. Otherwise it shows one warning whose
			// advice depends on which side is older, then returns false.
			string output = "";
			try {
				DB db = new DB();
				db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
				return true;
			}
			catch (DB.SqlSchemaVersionException sqlScEx) {
				// An application version higher than the database version means the database is
				// behind and can be updated; otherwise the database is newer than this tool.
				if (sqlScEx.AppVersion > sqlScEx.SqlVersion)
					output = sqlScEx.Message + Environment.NewLine +
							Environment.NewLine +
							LocalizedResources.SR_Program_TestSqlSchema_UpdateSqlSettings;
				else
					output = sqlScEx.Message + Environment.NewLine +
							Environment.NewLine +
							LocalizedResources.SR_Program_TestSqlSchema_ContactAdmin;
			}
			catch (Exception ex) {
				output = ex.Message;
				output += Environment.NewLine + Environment.NewLine +
						LocalizedResources.SR_Program_TestSqlSchema_VerifySqlSettings;
			}
			// Form.ActiveForm may be null when no form of this process is active, in which case
			// the box has no owner.
			MessageBox.Show(Form.ActiveForm, output, LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		/// <summary>
		/// Strips a leading "--", "-" or "/" switch prefix from an argument.
		/// Returns the argument unchanged when no prefix is present.
		/// </summary>
		private static string StripLeadingSwitch(string arg) {
			// Removes only one prefix: "--x" and "-x" both give "x", "/x" gives "x", "-" gives an
			// empty string, and "---x" gives "-x". Null or empty input is returned unchanged.
			if (string.IsNullOrEmpty(arg))
				return arg;
			if (arg.StartsWith("--"))
				return arg.Substring(2);
			if (arg.StartsWith("-") || arg.StartsWith("/"))
				return arg.Substring(1);
			return arg;
		}

		/// <summary>
		/// Returns true at once when no activation marker exists. Otherwise it runs the external
		/// setup helper on this executable and returns true only when the helper starts, finishes
		/// within its bounds, has its process tree cleaned up, and exits 0. Any other result sets a
		/// message for the user.
		/// </summary>
		internal static bool CompletePendingConfiguredIisActivation(out string errorMessage) {
			errorMessage = string.Empty;
			try {
				// Either a file or a directory at this path counts as a pending marker, the same
				// rule HasPendingConfiguredDatabaseCompletion applies.
				string marker = Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					"Dravobex Content Central Installer State",
					"ConfiguredIisActivation.pending");
				if (!File.Exists(marker) && !Directory.Exists(marker))
					return true;

				// The helper receives this executable's own path in quotes, so it acts on the
				// installed copy that is running.
				string appPath = Application.ExecutablePath;
				// The 32-bit common-files folder is preferred, and the native one is used when
				// that folder is empty.
				string commonFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86);
				if (string.IsNullOrWhiteSpace(commonFiles))
					commonFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
				FileInfo helper = new FileInfo(Path.Combine(
					commonFiles, "Dravobex", "Support", "SetupHelper.exe"));
				// The helper is refused when it is missing, a directory or a reparse point, so a
				// link cannot redirect execution.
				if (!helper.Exists
						|| (helper.Attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) != 0)
				{
					errorMessage = "The installer completion helper is missing or unsafe.";
					return false;
				}
				// The overall limit is 120 minutes; the second TimeSpan is passed to the runner as
				// given. Output is hidden and the shell is not used, so the path runs directly.
				BoundedProcessRunner.Result activation = BoundedProcessRunner.Run(new ProcessStartInfo(
					helper.FullName,
					"-CompleteConfiguredIisActivation \"" + appPath + "\"")
				{
					UseShellExecute = false,
					CreateNoWindow = true,
					WindowStyle = ProcessWindowStyle.Hidden
				}, TimeSpan.FromMinutes(120), TimeSpan.FromSeconds(15));
				// Any of the three runner conditions fails the activation. The message depends
				// only on TreeReaped, so an unstarted or timed-out run whose tree was reaped gets
				// the deadline text.
				if (!activation.Started || activation.TimedOut || !activation.TreeReaped)
				{
					errorMessage = activation.TreeReaped
						? "The IIS activation check exceeded its bounded completion deadline."
						: "The IIS activation check did not stop its complete process tree safely.";
					return false;
				}
				// A non-zero exit from the helper gets the generic service message; the helper's
				// own details are expected in the event viewer.
				if (activation.ExitCode == 0)
					return true;
				errorMessage = "The SQL settings were saved, but Content Central could not finish validating the database and starting its services. Verify that the Dravobex Content Central Health Service (AdmCCHealthSvc) and the other Content Central services are running, then click Apply again. Installer completion details are available in Windows Event Viewer.";
				return false;
			}
			catch {
				// Any exception, including folder lookup or process failures, becomes a false
				// result with a fixed message.
				errorMessage = "The SQL settings were saved, but Content Central could not complete database and service activation. Verify the Dravobex Content Central Health Service (AdmCCHealthSvc), then review Windows Event Viewer before retrying Apply.";
				return false;
			}
		}

		internal static bool HasPendingConfiguredDatabaseCompletion() {
			// Uses the same marker path as CompletePendingConfiguredIisActivation, so the two must
			// be changed together.
			string marker = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				"Dravobex Content Central Installer State",
				"ConfiguredIisActivation.pending");
			return File.Exists(marker) || Directory.Exists(marker);
		}

		/// <summary>
		/// True only for an existing file that is neither a directory nor a reparse point; any
		/// error while checking gives false.
		/// </summary>
		private static bool IsRegularConnectionInfoFile()
		{
			try
			{
				if (!File.Exists(TheSystem.ConnectionInfoFilePath))
					return false;
				FileAttributes attributes = File.GetAttributes(TheSystem.ConnectionInfoFilePath);
				// Both attribute bits must be clear; a reparse-point file such as a symbolic link
				// is rejected even when its target is a regular file.
				return (attributes & (FileAttributes.Directory | FileAttributes.ReparsePoint)) == 0;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Commands missing from this list, such as SetSqlInfo and any unknown word, may run
		/// without an existing configuration file.
		/// </summary>
		private static bool RequiresExistingConnectionInfo(string command)
		{
			// SetSqlInfo can create the first configuration; CheckMaintenance
			// is handled before this check.
			switch (command)
			{
			case "setsqladmin":
			case "writeesinfo":
			case "setsqluser":
			case "generatedb":
			case "setdocumentroot":
			case "setincomingroot":
			case "setcodingqueueroot":
			case "setunprocessedroot":
			case "setdeletedcontentroot":
			case "setworkflowexportroot":
			case "setindexroot":
			case "generateuser":
			case "setreportroot":
			case "setlicensekey":
			case "setthumbnailroot":
			case "generatedemodata":
			case "setcaptureformtemplateroot":
			case "setdocumentsecondaryroot":
			case "configureclaudeconnect":
			case "protectsqladmincredential":
			case "completefreshprovisioning":
			case "completefreshprovisioningbound":
			case "updatedb":
			case "verifydatabasecompatibility":
			case "completependingconfigurediisactivation":
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Starts at index 1 to skip the command and needs a following element, so the last
		/// argument cannot be a switch name. For {"-UpdateDb", "-ExpectedConnectionInfoSha256",
		/// "AB..."} it returns "AB...". It returns null when the switch is absent.
		/// </summary>
		private static string GetSwitchValue(string[] args, string switchName)
		{
			for (int i = 1; i + 1 < args.Length; i++)
			{
				if (string.Equals(StripLeadingSwitch(args[i]), switchName, StringComparison.OrdinalIgnoreCase))
					return args[i + 1];
			}
			return null;
		}

		/// <summary>
		/// Hashes the whole stream from byte 0 whatever its current position, then restores that
		/// position even when hashing throws.
		/// </summary>
		private static string ComputeSha256(Stream stream)
		{
			long originalPosition = stream.Position;
			try
			{
				stream.Position = 0;
				using (var sha256 = System.Security.Cryptography.SHA256.Create())
				{
					byte[] hash = sha256.ComputeHash(stream);
					// BitConverter produces upper-case pairs joined by dashes; removing the dashes
					// leaves 64 hex characters for a 32-byte digest.
					return BitConverter.ToString(hash).Replace("-", string.Empty);
				}
			}
			finally
			{
				stream.Position = originalPosition;
			}
		}

		/// <summary>
		/// Re-opens the configuration after the long operation and requires every SQL field and the
		/// canonical XML to equal what was authorized at the start. Any difference or read failure
		/// is logged and gives false, which the caller turns into exit 1.
		/// </summary>
		private static bool ValidatePersistedConnectionTarget(ConnectionInfo expected, string expectedCanonicalXml)
		{
			// The repair/verification itself can be expensive. After it returns,
			// the setup process must still own the exact file it authorized.
			try
			{
				using (FileStream stream = new FileStream(TheSystem.ConnectionInfoFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// Parsing moves the position, so it is rewound before the canonical pass reads
					// the same handle.
					ConnectionInfo current = new ConnectionInfo(stream);
					stream.Position = 0;
					string currentCanonicalXml = GetConnectionInfoCanonicalXml(stream);
					// Canonicalization ignores formatting and the stored password
					// representation; any other change to the file or to the logical
					// SQL identity stops here.
					bool same = string.Equals(current.SqlServerName, expected.SqlServerName, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(current.SqlDbName, expected.SqlDbName, StringComparison.OrdinalIgnoreCase)
						&& current.SqlPort == expected.SqlPort
						&& string.Equals(current.SqlAdminAuthType, expected.SqlAdminAuthType, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(current.SqlAdminName, expected.SqlAdminName, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(current.SqlAdminPass, expected.SqlAdminPass, StringComparison.Ordinal)
						&& string.Equals(current.SqlUserAuthType, expected.SqlUserAuthType, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(current.SqlUserName, expected.SqlUserName, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(current.SqlUserPass, expected.SqlUserPass, StringComparison.Ordinal)
						&& string.Equals(currentCanonicalXml, expectedCanonicalXml, StringComparison.Ordinal);
					// Server, database, names and authentication types ignore case; passwords and
					// the canonical text are compared exactly.
					if (!same)
						WriteUpdateDbEventLog("Database update completed, but persisted SQL configuration identity changed; services remain stopped.",
							EventLogEntryType.Error);
					return same;
				}
			}
			catch
			{
				WriteUpdateDbEventLog("Database update completed, but persisted SQL configuration validation failed; services remain stopped.",
					EventLogEntryType.Error);
				return false;
			}
		}

		/// <summary>
		/// Builds a namespace-aware canonical form of ConnectionInfo.xml that keeps
		/// element structure, attributes and text, drops insignificant whitespace,
		/// and replaces the stored SQL passwords with a fixed marker.
		/// </summary>
		private static string GetConnectionInfoCanonicalXml(Stream stream)
		{
			// The caller's position is saved and restored in the finally block, so the same handle
			// can be hashed, canonicalized and parsed in any order.
			long originalPosition = stream.Position;
			try
			{
				stream.Position = 0;
				// Insignificant whitespace is not loaded, so reformatting alone does not change
				// the canonical result.
				var document = new System.Xml.XmlDocument
				{
					PreserveWhitespace = false,
					XmlResolver = null
				};
				// Reject DTDs and external entities.
				var settings = new System.Xml.XmlReaderSettings
				{
					DtdProcessing = System.Xml.DtdProcessing.Prohibit,
					XmlResolver = null,
					CloseInput = false
				};
				// CloseInput is false, so disposing the reader leaves the caller's stream open for
				// the rewind and later parsing.
				using (var reader = System.Xml.XmlReader.Create(stream, settings))
				{
					document.Load(reader);
				}
				// The stored passwords may be re-protected at rest while this
				// configuration is verified; their logical values are compared
				// separately, so only their representation is masked here.
				foreach (System.Xml.XmlElement credential in document.SelectNodes("//*[@Name='SQL']//*[@Name='AdminPass' or @Name='UserPass']"))
				{
					// A password may be stored either in a Value attribute or as element text;
					// both forms are masked, so re-protecting it at rest leaves the canonical text
					// unchanged.
					if (credential.HasAttribute("Value"))
						credential.SetAttribute("Value", "__AUTHORIZED_CREDENTIAL_CIPHERTEXT__");
					else
						credential.InnerText = "__AUTHORIZED_CREDENTIAL_CIPHERTEXT__";
				}

				var canonical = new System.Text.StringBuilder();
				// Starts at the root element, so the declaration, comments and processing
				// instructions outside it play no part.
				AppendCanonicalXml(document.DocumentElement, canonical);
				return canonical.ToString();
			}
			finally
			{
				stream.Position = originalPosition;
			}
		}

		/// <summary>
		/// Each element is written as "&lt;ns|name" followed by its attributes in sorted order,
		/// then its children and a matching close tag. Attribute values and text are
		/// Base64-encoded, so characters such as "|" or "&gt;" in the data cannot blur the
		/// boundaries. For example, &lt;a x="1"&gt;hi&lt;/a&gt; with no namespace becomes
		/// "&lt;|a|:x=MQ==&gt;#aGk=&lt;/|a&gt;".
		/// </summary>
		private static void AppendCanonicalXml(System.Xml.XmlNode node, System.Text.StringBuilder output)
		{
			if (node == null)
				return;
			if (node.NodeType == System.Xml.XmlNodeType.Element)
			{
				var element = (System.Xml.XmlElement)node;
				output.Append('<').Append(element.NamespaceURI).Append('|').Append(element.LocalName);
				// XML attribute order is not semantic; sort into a stable preimage.
				var attributes = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
				foreach (System.Xml.XmlAttribute attribute in element.Attributes)
					attributes.Add(attribute);
				// Sorting by namespace and then local name, both ordinal, makes two files that
				// differ only in attribute order give the same string.
				attributes.Sort((left, right) =>
				{
					int namespaceOrder = string.CompareOrdinal(left.NamespaceURI, right.NamespaceURI);
					return namespaceOrder != 0 ? namespaceOrder : string.CompareOrdinal(left.LocalName, right.LocalName);
				});
				foreach (System.Xml.XmlAttribute attribute in attributes)
				{
					output.Append('|').Append(attribute.NamespaceURI)
						.Append(':').Append(attribute.LocalName)
						.Append('=').Append(Convert.ToBase64String(
							System.Text.Encoding.UTF8.GetBytes(attribute.Value)));
				}
				output.Append('>');
				foreach (System.Xml.XmlNode child in element.ChildNodes)
					AppendCanonicalXml(child, output);
				output.Append("</").Append(element.NamespaceURI).Append('|').Append(element.LocalName).Append('>');
				return;
			}
			// Only text, CDATA and significant whitespace are kept; comments, processing
			// instructions and other node types add nothing.
			if (node.NodeType == System.Xml.XmlNodeType.Text
					|| node.NodeType == System.Xml.XmlNodeType.CDATA
					|| node.NodeType == System.Xml.XmlNodeType.SignificantWhitespace)
			{
				output.Append('#').Append(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(
					node.Value ?? string.Empty)));
			}
		}

		/// <summary>
		/// Returns the halt code only when row ID 1 of the validation table exists, its status is
		/// Active, and its maintenance end date falls before the release date. Bad input, a missing
		/// configuration, no row, or any database error all return 0.
		/// </summary>
		private static int CheckMaintenance(string releaseDateStr) {
			if (!DateTime.TryParseExact(
					releaseDateStr,
					"yyyy-MM-dd",
					CultureInfo.InvariantCulture,
					DateTimeStyles.None,
					out DateTime releaseDate)) {
				// Malformed input from the caller. Treat as no-halt so a
				// packaging bug cannot block the install.
				return 0;
			}

			// Defensive: missing or unreachable DB => don't halt. The new-install
			// path (no AdmLOAValidation row yet) and the first-install case (DB
			// not yet created) are both safe to skip the gate.
			if (!File.Exists(TheSystem.ConnectionInfoFilePath))
				return 0;

			// The user login is used, not the admin login; if building it fails, the gate does not
			// halt.
			string connString;
			try {
				ConnectionInfo connInfo = new ConnectionInfo(true);
				connString = connInfo.GetUserLoginInfo(true).ConnectionString;
			}
			catch {
				return 0;
			}
			if (string.IsNullOrEmpty(connString))
				return 0;

			try {
				using (SqlConnection sqlConn = new SqlConnection(connString)) {
					sqlConn.Open();
					using (SqlCommand cmd = new SqlCommand(
						"SELECT TOP 1 LicenseStatus, MaintenanceEnd FROM dbo.admLOAValidation WHERE ID = 1",
						sqlConn)) {
						// A ten-second limit keeps an unresponsive server from stalling the
						// installer; a timeout is caught and gives 0.
						cmd.CommandTimeout = 10;
						using (SqlDataReader reader = cmd.ExecuteReader()) {
							if (!reader.Read())
								return 0;
							// A status column of a type other than string makes GetString throw,
							// which the outer catch turns into 0.
							string status = reader.IsDBNull(0) ? null : reader.GetString(0);
							DateTime? maintenanceEnd = reader.IsDBNull(1)
								? (DateTime?)null
								: reader.GetDateTime(1);

							if (!string.Equals(status, "Active", StringComparison.OrdinalIgnoreCase))
								return 0;
							if (!maintenanceEnd.HasValue)
								return 0;
							// Only dates are compared. Maintenance ending the day before the
							// release date halts, while ending on the release date passes.
							if (maintenanceEnd.Value.Date < releaseDate.Date)
								return MaintenanceHaltExitCode;
							return 0;
						}
					}
				}
			}
			catch {
				// Any DB / connection failure => no halt; a transient DB-server
				// hiccup must not fail every patch.
				return 0;
			}
		}

		/// <summary>
		/// Seeds the evaluation-tracking registry state. Called best-effort from
		/// -SetSqlInfo after the SQL settings have been saved.
		/// </summary>
		private static void InitializeEvaluationRegistry() {
			// The 64-bit view is opened explicitly, so a 32-bit process writes the same key that
			// 64-bit readers use.
			using (Microsoft.Win32.RegistryKey baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(
					Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64)) {
				// CreateSubKey opens the key when it already exists and creates it otherwise, with
				// write access to the whole subtree.
				using (Microsoft.Win32.RegistryKey evalKey = baseKey.CreateSubKey(
						@"SOFTWARE\Dravobex\ContentCentral\State",
						Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree)) {
					if (evalKey == null)
						return;

					// Best-effort: grant Users access to the key, which is
					// Admin/SYSTEM only by default.
					try {
						// Adds a rule giving the built-in Users group full control, inherited by
						// subkeys, on top of the existing ACL; any failure is ignored.
						System.Security.AccessControl.RegistrySecurity rs = evalKey.GetAccessControl();
						System.Security.Principal.IdentityReference users =
							new System.Security.Principal.SecurityIdentifier(
								System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null);
						System.Security.AccessControl.RegistryAccessRule rule = new System.Security.AccessControl.RegistryAccessRule(
							users, System.Security.AccessControl.RegistryRights.FullControl,
							System.Security.AccessControl.InheritanceFlags.ContainerInherit |
							System.Security.AccessControl.InheritanceFlags.ObjectInherit,
							System.Security.AccessControl.PropagationFlags.None,
							System.Security.AccessControl.AccessControlType.Allow);
						rs.AddAccessRule(rule);
						evalKey.SetAccessControl(rs);
					}
					catch {
						// Not fatal.
					}

					// Runs whether or not the ACL change worked. Its exceptions are not caught
					// here and reach the SetSqlInfo handler, which swallows them.
					new EvaluationTracker().Initialize();
				}
			}
		}
	}
}
