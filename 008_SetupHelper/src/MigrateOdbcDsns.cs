using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace SetupHelper {
	/// <summary>
	/// Migrates System DSNs registered in the 32-bit ODBC view (wow6432Node)
	/// into the 64-bit System DSN view. The 32-bit entries are left in place.
	///
	/// Copies are only made when the 64-bit driver is a usable registration: its
	/// name must be listed under ODBCINST.INI\ODBC Drivers = Installed and its
	/// ODBCINST.INI\&lt;NAME&gt; must carry a non-empty Driver value.
	/// </summary>
	static class MigrateOdbcDsns {
		/// <summary>
		/// Same path as OdbcIni64: the 32-bit and 64-bit locations differ only by the RegistryView
		/// each base key is opened with.
		/// </summary>
		private const string OdbcIni32 = @"SOFTWARE\ODBC\ODBC.INI";
		private const string OdbcIni64 = @"SOFTWARE\ODBC\ODBC.INI";
		private const string DriversKey64 = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers";
		private const string DataSourcesIndex = @"ODBC Data Sources";
		private const string EventSource = "AdmCCDataSourceLookup";
		private const int ErrorSuccess = 0;
		private const int RegCreatedNewKey = 1;
		// KEY_READ | KEY_WRITE
		private const int KeyReadWrite = 0x2001F;

		/// <summary>
		/// Native call instead of RegistryKey.CreateSubKey, because it reports through the
		/// disposition whether the key was created or an existing one was opened.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern int RegCreateKeyEx(IntPtr hKey, string lpSubKey, int reserved, string lpClass,
			int options, int desiredAccess, IntPtr securityAttributes, out IntPtr result, out int disposition);

		/// <summary>Runs the migration, appends the report to a trace file and writes it to the console.</summary>
		public static void RunAndReport(bool whatIf) {
			// Run contains its own failures, so the file trace and console output below always get
			// a report.
			string report = Run(whatIf);
			// best-effort persistent trace
			try {
				string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dravobex\\install");
				Directory.CreateDirectory(logDir);
				string logPath = Path.Combine(logDir, "OdbcDsnMigration.log");
				// Local time with invariant formatting. Each run appends a "=== timestamp ==="
				// line, the report and a line break, so earlier runs stay in the file.
				string stamp = string.Format(CultureInfo.InvariantCulture, "=== {0:yyyy-MM-dd HH:mm:ss} ==={1}{2}{1}", DateTime.Now, Environment.NewLine, report);
				File.AppendAllText(logPath, stamp);
			} catch {
				// best-effort trace
			}
			// Written even when the file trace above failed.
			Console.Out.Write(report);
		}

		/// <summary>
		/// Performs the migration and returns a human-readable report.
		/// Any failure is contained and reported rather than thrown.
		/// </summary>
		public static string Run(bool whatIf) {
			Result result = new Result();
			StringBuilder report = new StringBuilder();

			try {
				// Checks the OS rather than the process, since both registry views are opened
				// explicitly.
				if (!Environment.Is64BitOperatingSystem) {
					// 32-bit OS has a single ODBC view; nothing to migrate
					WriteReportToEventLog("ODBC DSN migration skipped: 32-bit operating system has a single ODBC view.");
					return "ODBC DSN migration skipped: 32-bit operating system has a single ODBC view.";
				}

				// Read once, before the loop, so a driver registered during the run is not seen.
				HashSet<string> installed64 = ReadInstalled64BitDriverNames();
				List<KeyValuePair<string, string>> legacyDsns = Read32BitDataSources();

				if (legacyDsns.Count == 0) {
					WriteReportToEventLog("ODBC DSN migration: no 32-bit System DSNs found; nothing to migrate.");
					return "ODBC DSN migration: no 32-bit System DSNs found; nothing to migrate.";
				}

				foreach (KeyValuePair<string, string> dsn in legacyDsns) {
					string dsnName = dsn.Key;
					string driverName = dsn.Value;

					try {
						// Checked before the driver test, so an existing 64-bit DSN is always
						// reported as already present and never overwritten, even when its driver
						// is missing.
						if (Exists64BitDsn(dsnName)) {
							result.AlreadyPresent.Add(dsnName);
							continue;
						}

						// Case-insensitive match. An empty driver name never matches, because
						// empty value names are skipped when the set is built.
						if (!installed64.Contains(driverName, StringComparer.OrdinalIgnoreCase)) {
							result.NoDriver.Add(new KeyValuePair<string, string>(dsnName, driverName));
							continue;
						}

						// In what-if mode nothing is written, but the DSN is still counted as
						// migrated; the report wording shows the difference.
						if (!whatIf) {
							CopyDsnTo64BitView(dsnName, driverName);
						}
						result.Migrated.Add(dsnName);
					} catch (Exception e) {
						// One DSN failing is recorded, and the loop moves on to the rest.
						result.Failed.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1})", dsnName, e.Message));
					}
				}

				report.Append(FormatReport(result, whatIf));
			} catch (Exception e) {
				// contain everything: a failed migration is reported, not thrown
				report.AppendLine("ODBC DSN migration could not run: " + e.Message);
				report.AppendLine("Recreate any 64-bit System DSNs manually with the ODBC Data Source Administrator at C:\\Windows\\System32\\odbcad32.exe.");
			}

			// Also logs the failure path. The early returns above log their own messages.
			WriteReportToEventLog(report.ToString());
			return report.ToString();
		}

		/// <summary>Driver names the 64-bit view lists as usable: ODBCINST.INI\ODBC Drivers = Installed.</summary>
		private static HashSet<string> ReadInstalled64BitDriverNames() {
			HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			using (RegistryKey driversKey = baseKey.OpenSubKey(DriversKey64)) {
				if (driversKey == null) {
					// treat as empty so DSNs are reported rather than copied
					return names;
				}
				foreach (string name in driversKey.GetValueNames()) {
					// Skips the key's default (unnamed) value.
					if (string.IsNullOrEmpty(name)) continue;
					object value = driversKey.GetValue(name);
					string state = value as string;
					// Non-string values become null here and are skipped.
					if (!string.Equals(state, "Installed", StringComparison.OrdinalIgnoreCase)) continue;
					// A driver also needs a Driver path, because CopyDsnTo64BitView refuses to
					// copy without one.
					if (string.IsNullOrWhiteSpace(GetInstalled64BitDriverPath(name))) continue;
					names.Add(name);
				}
			}
			return names;
		}

		/// <summary>Entries under HKLM\SOFTWARE\WOW6432Node\ODBC\ODBC.INI\ODBC Data Sources (name -&gt; driver name).</summary>
		private static List<KeyValuePair<string, string>> Read32BitDataSources() {
			List<KeyValuePair<string, string>> dsns = new List<KeyValuePair<string, string>>();
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
			using (RegistryKey index = baseKey.OpenSubKey(OdbcIni32 + "\\" + DataSourcesIndex)) {
				if (index == null) {
					return dsns;
				}
				foreach (string name in index.GetValueNames()) {
					if (string.IsNullOrEmpty(name)) continue;
					object value = index.GetValue(name);
					// A non-string index value becomes an empty driver name, which later lands the
					// DSN in NoDriver.
					string driverName = value as string ?? string.Empty;
					dsns.Add(new KeyValuePair<string, string>(name, driverName));
				}
			}
			return dsns;
		}

		/// <summary>
		/// Either the settings key or the index entry alone counts as an existing 64-bit DSN.
		/// </summary>
		private static bool Exists64BitDsn(string dsnName) {
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)) {
				using (RegistryKey key = baseKey.OpenSubKey(OdbcIni64 + "\\" + dsnName)) {
					if (key != null) return true;
				}
				using (RegistryKey index = baseKey.OpenSubKey(OdbcIni64 + "\\" + DataSourcesIndex)) {
					return index != null && index.GetValue(dsnName) != null;
				}
			}
		}

		/// <summary>
		/// Copies HKLM\SOFTWARE\WOW6432Node\ODBC\ODBC.INI\&lt;name&gt; to the 64-bit view:
		/// all settings plus its ODBC Data Sources index entry. The copy is created
		/// with RegCreateKeyEx, so an existing 64-bit key with the same name causes a
		/// failure/rollback instead of being opened or overwritten. The Driver value is
		/// always set to the path of the installed matching 64-bit registration,
		/// replacing the old 32-bit path. The 32-bit key is never modified or deleted.
		/// </summary>
		private static void CopyDsnTo64BitView(string dsnName, string driverName) {
			// A backslash would turn the name into a nested registry path below ODBC.INI.
			if (string.IsNullOrWhiteSpace(dsnName) || dsnName.IndexOf('\\') >= 0) {
				throw new InvalidOperationException("the DSN name is not safe to use as a registry key");
			}

			using (RegistryKey view32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
			using (RegistryKey source = view32.OpenSubKey(OdbcIni32 + "\\" + dsnName)) {
				using (RegistryKey view64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)) {
					if (source == null) {
						throw new InvalidOperationException("the 32-bit DSN has no settings key");
					}

					// Cheap preflight only; it is not the mutation primitive.
					using (RegistryKey existingDsn = view64.OpenSubKey(OdbcIni64 + "\\" + dsnName))
					using (RegistryKey existingIndex = view64.OpenSubKey(OdbcIni64 + "\\" + DataSourcesIndex)) {
						if (existingDsn != null || (existingIndex != null && existingIndex.GetValue(dsnName) != null)) {
							throw new InvalidOperationException("a 64-bit DSN with this name appeared during migration and was left untouched");
						}
					}

					// These flags record only what this call wrote, so the rollback never deletes
					// data that existed before.
					bool createdDsn = false;
					bool indexCommitted = false;
					try {
						// Throws when the key already exists, so createdDsn becomes true only for
						// a key this call created.
						using (RegistryKey destination = CreateNewSubKey(view64, OdbcIni64 + "\\" + dsnName)) {
							createdDsn = true;
							CopyKeyValues(source, destination);
							// always point at the installed matching 64-bit registration,
							// never the copied 32-bit path
							string driver64 = GetInstalled64BitDriverPath(driverName);
							if (string.IsNullOrWhiteSpace(driver64)) {
								throw new InvalidOperationException("the matching 64-bit driver registration has no usable Driver path");
							}
							// Overwrites any Driver value copied from the 32-bit key.
							destination.SetValue("Driver", driver64, RegistryValueKind.String);
						}

						// The index entry is written only after the settings key is complete, so a
						// failure earlier never leaves an index entry without its settings.
						using (RegistryKey index = view64.CreateSubKey(OdbcIni64 + "\\" + DataSourcesIndex)) {
							if (index == null) {
								throw new InvalidOperationException("could not open the 64-bit ODBC data-source index");
							}
							// The index value is the driver name; the driver path goes in the DSN
							// key's Driver value.
							index.SetValue(dsnName, driverName, RegistryValueKind.String);
							indexCommitted = true;
						}
					} catch {
						// roll back only what this invocation created
						if (indexCommitted) {
							using (RegistryKey index = view64.OpenSubKey(OdbcIni64 + "\\" + DataSourcesIndex, true)) {
								if (index != null) index.DeleteValue(dsnName, throwOnMissingValue: false);
							}
						}
						if (createdDsn) {
							// Removes the copied subkeys as well.
							view64.DeleteSubKeyTree(OdbcIni64 + "\\" + dsnName, throwOnMissingSubKey: false);
						}
						// Rethrown so Run records this DSN under Failed.
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Create only a brand-new subkey: if the name already exists (even if empty),
		/// the native call reports a disposition other than RegCreatedNewKey, the handle
		/// is disposed, and the existing key is neither opened nor overwritten.
		/// </summary>
		private static RegistryKey CreateNewSubKey(RegistryKey parent, string subKeyPath) {
			IntPtr handle;
			int disposition;
			int status = RegCreateKeyEx(parent.Handle.DangerousGetHandle(), subKeyPath, 0, null,
				0, KeyReadWrite,
				IntPtr.Zero, out handle, out disposition);
			if (status != ErrorSuccess) {
				throw new Win32Exception(status, "could not create the 64-bit DSN key");
			}

			// Wrapped at once so the native handle is closed on every path below.
			SafeRegistryHandle safeHandle = new SafeRegistryHandle(handle, ownsHandle: true);
			if (disposition != RegCreatedNewKey) {
				safeHandle.Dispose();
				throw new InvalidOperationException("a 64-bit DSN with this name appeared during migration and was left untouched");
			}

			try {
				return RegistryKey.FromHandle(safeHandle, RegistryView.Registry64);
			} catch {
				safeHandle.Dispose();
				// never leave an orphan we just created if publishing the wrapper failed
				parent.DeleteSubKeyTree(subKeyPath, throwOnMissingSubKey: false);
				throw;
			}
		}

		private static void CopyKeyValues(RegistryKey source, RegistryKey destination) {
			foreach (string name in source.GetValueNames()) {
				// Keeps expandable strings in their raw %VAR% form, so the copy stores the same
				// text the source had.
				object value = source.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				if (value != null) {
					// Copies the value kind, so expandable, multi-string and binary values keep
					// their type.
					destination.SetValue(name, value, source.GetValueKind(name));
				}
			}
			// Recursive copy of every subkey. A child that cannot be opened or created is skipped
			// silently.
			foreach (string subName in source.GetSubKeyNames()) {
				using (RegistryKey child = source.OpenSubKey(subName))
				using (RegistryKey created = destination.CreateSubKey(subName)) {
					if (child != null && created != null) CopyKeyValues(child, created);
				}
			}
		}

		/// <summary>Driver path of a 64-bit driver registration, or null.</summary>
		private static string GetInstalled64BitDriverPath(string driverName) {
			using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			using (RegistryKey driverKey = baseKey.OpenSubKey("SOFTWARE\\ODBC\\ODBCINST.INI\\" + driverName)) {
				if (driverKey == null) return null;
				// Returns null when Driver is missing or is not a string.
				return driverKey.GetValue("Driver") as string;
			}
		}

		/// <summary>
		/// Sections appear only for non-empty lists. In what-if mode, "migrated" means "would be
		/// copied".
		/// </summary>
		private static string FormatReport(Result result, bool whatIf) {
			StringBuilder sb = new StringBuilder();
			string verb = whatIf ? "would be copied" : "copied";

			sb.AppendLine("ODBC DSN migration (32-bit -> 64-bit):");

			if (result.Migrated.Count > 0) {
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
					"  {0} data source(s) {1} to the 64-bit view: {2}",
					result.Migrated.Count, verb, string.Join(", ", result.Migrated.ToArray())));
			}
			if (result.AlreadyPresent.Count > 0) {
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
					"  {0} already existed in the 64-bit view and were left untouched: {1}",
					result.AlreadyPresent.Count, string.Join(", ", result.AlreadyPresent.ToArray())));
			}
			if (result.NoDriver.Count > 0) {
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
					"  {0} data source(s) NEED ATTENTION - no 64-bit driver of the same name is installed:",
					result.NoDriver.Count));
				foreach (KeyValuePair<string, string> item in result.NoDriver) {
					sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
						"    \"{0}\" needs the 64-bit \"{1}\" driver", item.Key, item.Value));
				}
				sb.AppendLine("    Install the 64-bit driver, then recreate the data source with the SAME NAME");
				sb.AppendLine("    in C:\\Windows\\System32\\odbcad32.exe. Content Central needs no changes:");
				sb.AppendLine("    it looks the data source up by name.");
			}
			if (result.Failed.Count > 0) {
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
					"  {0} could not be copied and must be recreated by hand: {1}",
					result.Failed.Count, string.Join(", ", result.Failed.ToArray())));
			}
			if (result.Migrated.Count == 0 && result.AlreadyPresent.Count == 0
				&& result.NoDriver.Count == 0 && result.Failed.Count == 0) {
				sb.AppendLine("  No 32-bit data sources required migration.");
			}

			return sb.ToString();
		}

		private static void WriteReportToEventLog(string report) {
			try {
				// Writes only when the source is already registered; this code never creates the
				// source.
				if (EventLog.SourceExists(EventSource)) {
					EventLog.WriteEntry(EventSource, report, EventLogEntryType.Information);
				}
			} catch {
				// best-effort
			}
		}

		/// <summary>
		/// Every DSN read from the 32-bit index ends up in exactly one of these lists.
		/// </summary>
		internal sealed class Result {
			public readonly List<string> Migrated = new List<string>();
			public readonly List<string> AlreadyPresent = new List<string>();
			public readonly List<KeyValuePair<string, string>> NoDriver = new List<KeyValuePair<string, string>>();
			public readonly List<string> Failed = new List<string>();
		}
	}
}
