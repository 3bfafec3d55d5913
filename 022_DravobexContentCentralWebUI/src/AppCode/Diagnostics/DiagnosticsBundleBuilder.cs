/*
 * Builds an in-memory zip of support diagnostics for this product and describes its contents ahead
 * of time. GetPreview returns a fixed list of what a build would include or exclude, with bounds
 * derived from the class constants. Build lets only one caller through at a time and hands off to
 * BuildCore. BuildCore runs each source in a fixed order, and every collector appends to three
 * shared collections: the artifact list (zip entry name to text), the manifest list and the
 * bundle.json sections dictionary. After collection, findings are evaluated from the collected
 * facts, and every artifact is scrubbed and hashed. bundle.json and manifest.txt are then produced
 * from that scrubbed state, and everything is zipped.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
	public static class DiagnosticsBundleBuilder
	{
		// Bounds
		private const int EventLogWindowDays = 14;
		/// <summary>
		/// Event-log bounds: a 14-day window, at most 1000 matching entries per log, and each
		/// message cut to 4000 UTF-16 chars by Truncate, not by UTF-8 bytes.
		/// </summary>
		private const int MaxEventEntriesPerLog = 1000;
		private const int MaxEventMessageChars = 4000;

		/// <summary>
		/// dbo.Log bounds; both values are passed as SQL parameters in CollectDiagnosticLog, and
		/// the rendered text also uses them in its header.
		/// </summary>
		private const int DbLogWindowDays = 14;
		private const int MaxDbLogRows = 2000;
		private const int MaxDbFieldChars = 4000;
		/// <summary>
		/// Also passed to StartupValidator.GetCachedOrRun when the health checks are gathered for
		/// findings.
		/// </summary>
		private const int DbQueryTimeoutSeconds = 60;

		/// <summary>
		/// IIS caps work together. At most 10 newest files are considered, and each file
		/// contributes at most 4 MB from its end. The running total stops at 8 MB, so at most two
		/// full 4 MB tails fit.
		/// </summary>
		private const int IisMaxFiles = 10;
		private const long IisMaxTotalBytes = 8L * 1024 * 1024; // 8 MB cap overall
		private const long IisMaxPerFileBytes = 4L * 1024 * 1024; // tail 4 MB per file
		/// <summary>
		/// UTF-8 byte ceilings for the collector text artifacts, looked up by section key in
		/// GetSectionTextLimit, and for findings.txt and bundle.json.
		/// </summary>
		private const int VersionEvidenceMaxBytes = 64 * 1024;
		private const int SqlHealthMaxBytes = 128 * 1024;
		private const int InventoryMaxBytes = 64 * 1024;
		private const int SearchDiagnosticsMaxBytes = 64 * 1024;
		private const int FindingsMaxBytes = 64 * 1024;
		private const int BundleJsonMaxBytes = 1024 * 1024;
		/// <summary>
		/// Re-entrancy flag shared by all callers: 0 means idle and 1 means a build is running.
		/// Only Build touches it, through Interlocked and Volatile.
		/// </summary>
		private static int _buildActive;
		/// <summary>
		/// Matched as case-insensitive substrings of the event source, not exact names, so for
		/// example any source containing "IIS" passes the Application-log filter.
		/// </summary>
		private static readonly string[] ApplicationSourceFilters = new string[] {
			"AdmCC", "ContentCentral", "ASP.NET", ".NET Runtime",
			"Application Error", "W3SVC", "WAS", "IIS"
		};

		private const string ContentCentralLogName = "ContentCentral";
		/// <summary>
		/// CollectEventLog compares the requested log name to this one, case-insensitively, and
		/// throws before opening the log.
		/// </summary>
		private const string ForbiddenSecurityLog = "Security";

		// ------------------------------------------------------------------
		// Preview
		// ------------------------------------------------------------------

		public static DiagnosticsPreview GetPreview()
		{
			// Purely descriptive: nothing is read from the machine here. The Bound strings are
			// computed from the same constants the collectors use, so for example IisMaxTotalBytes
			// / (1024*1024) renders as "8 MB".
			var preview = new DiagnosticsPreview();

			var included = new List<DiagnosticsSourceInfo>();
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "health-snapshot",
				Name = "System health snapshot",
				Description = "The current System Health report (subsystem checks, versions, timings) as JSON.",
				Bound = "Current snapshot only",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "windows-eventlog",
				Name = "Windows event logs (Content Central + Application)",
				Description = "Content Central component events plus Application-log entries from Content Central, ASP.NET, .NET Runtime and IIS sources.",
				Bound = "Last " + EventLogWindowDays + " days, up to " + MaxEventEntriesPerLog + " entries per log",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "cc-diagnostic-log",
				Name = "Content Central diagnostic log (dbo.Log)",
				Description = "Content Central's own application log rows from the database.",
				Bound = "Last " + DbLogWindowDays + " days, up to " + MaxDbLogRows + " rows",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "iis-logs",
				Name = "IIS website logs",
				Description = "W3C request logs for the Content Central IIS site.",
				Bound = "Most recent files, up to " + IisMaxFiles + " files / " + (IisMaxTotalBytes / (1024*1024)) + " MB total",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "windows-eventlog-system",
				Name = "Windows event log: System (storage / services / network sources)",
				Description = "System-log entries from disk, NTFS, Service Control Manager, IIS and network/TLS sources — service crashes and storage errors land here.",
				Bound = "Last " + EventLogWindowDays + " days, up to " + MaxEventEntriesPerLog + " entries",
				Included = true
			});
			// 64 * 1024 / 1024 renders as "64 KB"; the same division is used for the other KB
			// figures below.
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "version-evidence",
				Name = "Version evidence and configuration fingerprints",
				Description = "Product/registry/installer/binary/database versions, plus SHA-256 fingerprints (hash, size, timestamp — never contents) of configuration files.",
				Bound = "Metadata only; up to " + (VersionEvidenceMaxBytes / 1024) + " KB",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "sql-health",
				Name = "SQL engine health and application queues",
				Description = "SQL Server configuration and performance counters plus Content Central queue depths and ages. No table data, no credentials.",
				Bound = "Configuration and counters only; 10-second query timeout; up to " + (SqlHealthMaxBytes / 1024) + " KB",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "cc-inventory",
				Name = "Install inventory and settings",
				Description = "Counts of catalogs, document types, users, workflows and similar, table sizes, and non-secret behavior settings. No document content.",
				Bound = "Counts and settings only; up to " + (InventoryMaxBytes / 1024) + " KB",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "search-diagnostics",
				Name = "Search and index diagnostics",
				Description = "Per-catalog index status, indexing backlog, and search-engine error codes found in the event logs.",
				Bound = "Up to 100 catalogs / " + (SearchDiagnosticsMaxBytes / 1024) + " KB",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "findings",
				Name = "Findings summary + machine-readable bundle.json",
				Description = "A plain-language list of everything the collection detected, plus the same data as JSON, with a per-source completeness grade.",
				Bound = "Findings up to " + (FindingsMaxBytes / 1024) + " KB; bundle.json up to " + (BundleJsonMaxBytes / (1024 * 1024)) + " MB",
				Included = true
			});
			included.Add(new DiagnosticsSourceInfo
			{
				Key = "manifest",
				Name = "Manifest",
				Description = "A listing of what was included, the bounds used, per-file SHA-256 integrity hashes, and the scrub/exclusion notes.",
				Bound = "Always included",
				Included = true
			});
			// The preview lists ten included sources and one excluded source.
			preview.Included = included;

			preview.Excluded = new List<DiagnosticsSourceInfo>
			{
				new DiagnosticsSourceInfo
				{
					Key = "windows-security-log",
					Name = "Windows Security event log",
					Description = "The Windows Security/audit log is never read or included (audit and PII surface).",
					Bound = "Excluded entirely",
					Included = false
				}
			};

			preview.ScrubNotice = "Connection strings, passwords, machineKey values, API keys, client secrets, bearer/authorization tokens and other credentials are automatically redacted from every collected source before the bundle is created. The bundle can still contain machine and database names, catalog names, user/account identifiers present in logs, file-system and IIS paths, IP addresses, URLs, and application/event-log messages; review it as potentially personal or customer-identifying data before sharing.";
			// The categories come from the same scrubber that BuildCore and BuildManifestText use,
			// so the preview and the manifest list the same redaction categories.
			preview.ScrubbedCategories = SecretScrubber.RedactedCategories;

			return preview;
		}

		// ------------------------------------------------------------------
		// Build
		// ------------------------------------------------------------------

		/// <summary>
		/// Builds the support diagnostics bundle. Only one build may run at a time; a concurrent
		/// call is rejected. The try/finally here is the single place the guard is released, so a
		/// failing build can't leave the flag stuck.
		/// </summary>
		public static DiagnosticsBundleResult Build(DiagnosticsBundleOptions options)
		{
			// CompareExchange stores 1 only if the flag is still 0 and returns the previous value.
			// A non-zero return means another build holds the flag, and this call fails at once
			// instead of waiting.
			if (Interlocked.CompareExchange(ref _buildActive, 1, 0) != 0)
				throw new InvalidOperationException(
					"A diagnostics bundle is already being generated.");
			try
			{
				// Any exception from BuildCore, including the bundle.json ceiling error,
				// propagates to the caller after the finally block has run.
				return BuildCore(options);
			}
			finally
			{
				// The SQL collection guard begins in BuildCore(). Clear it on every terminal path,
				// including an unexpected exception, so one failed diagnostic never poisons later requests.
				GuardedSql.EndCollection();
				// Releases the flag only after GuardedSql.EndCollection has run, so a new build
				// can't start while the previous SQL collection is still being ended.
				Volatile.Write(ref _buildActive, 0);
			}
		}

		private static DiagnosticsBundleResult BuildCore(DiagnosticsBundleOptions options)
		{
			// A null options object is treated as defaults. Because HealthSnapshotJson is then
			// empty, the health section is recorded as failed, not as an error.
			if (options == null)
				options = new DiagnosticsBundleOptions();

			// These three collections are shared state for the whole build: artifacts become zip
			// entries, manifest entries become manifest.txt and part of bundle.json, and
			// jsonSections become the "sections" object of bundle.json.
			var manifest = new List<DiagnosticsManifestEntry>();
			var artifacts = new List<KeyValuePair<string, string>>();
			// Ordered sections for bundle.json; values are optional pre-parsed structures.
			var jsonSections = new Dictionary<string, object>();

			// 1) Health snapshot (always provided by the caller)
			if (!string.IsNullOrEmpty(options.HealthSnapshotJson))
			{
				// The raw snapshot text is stored here unscrubbed; it is scrubbed with every other
				// artifact in the loop after findings are rendered.
				artifacts.Add(new KeyValuePair<string, string>("health-snapshot.json", options.HealthSnapshotJson));
				// ParseJsonOrText keeps valid JSON as a nested structure in bundle.json; invalid
				// JSON is kept as a plain string.
				jsonSections["health-snapshot"] = new
				{
					label = "System health snapshot",
					status = "collected",
					detail = ParseJsonOrText(options.HealthSnapshotJson)
				};
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = "System health snapshot",
					Status = "included",
					Detail = "Current System Health report as JSON."
				});
			}
			else
			{
				// An empty snapshot yields no artifact file, only failed entries in the manifest
				// and in bundle.json.
				jsonSections["health-snapshot"] = new { label = "System health snapshot", status = "failed", detail = "not-provided" };
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = "System health snapshot",
					Status = "failed",
					Detail = "Health snapshot was not provided by the caller."
				});
			}

			// 2) Windows event log — Content Central source
			CollectEventLogSafe(ContentCentralLogName, null, "windows-eventlog-contentcentral.txt",
				"Windows event log: ContentCentral", artifacts, manifest, jsonSections);

			// 3) Windows event log — Application Log (service-relevant source filters, bounded)
			CollectEventLogSafe("Application", ApplicationSourceFilters, "windows-eventlog-application.txt",
				"Windows event log: Application (Content Central / ASP.NET / IIS sources)",
				artifacts, manifest, jsonSections);

			// 4) Windows event log — System Log (storage / services / network sources; service
			//    crashes and storage errors land here).
			CollectEventLogSafe("System",
				new string[] { "Disk", "Ntfs", "volsnap", "Service Control Manager", "WAS", "W3SVC", "Schannel", "DNS", "WinHttp" },
				"windows-eventlog-system.txt",
				"Windows event log: System (storage / services / IIS / network sources)",
				artifacts, manifest, jsonSections);

			// 5) Content Central diagnostic log (dbo.Log)
			LogShapeAggregator logAggregator = CollectDiagnosticLogSafe(artifacts, manifest, jsonSections);

			// 6) IIS logs (bounded tail)
			CollectIisLogsSafe(options.IisLogDirectory, artifacts, manifest, jsonSections);

			// 7–10) Source-owned diagnostic collectors; each returns facts plus a section status.
			// 7) SQL engine health + application queues (configuration and counters only). Collector
			// SQL runs inside a GuardedSql collection, which Build()'s finally ends.
			GuardedSql.BeginCollection();
			// The out values filled here are read later when findingsInput is populated, so these
			// collectors must run before the findings step.
			SqlHealthFacts sqlHealth;
			SectionResult sqlHealthSec = SqlHealthCollector.Collect(out sqlHealth);
			AppendSection(sqlHealthSec, artifacts, manifest, jsonSections);

			// 8) Version evidence and configuration fingerprints (metadata-only)
			List<VersionFact> versionFacts;
			SectionResult versionSec = VersionEvidenceCollector.Collect(out versionFacts);
			AppendSection(versionSec, artifacts, manifest, jsonSections);

			// 9) Install inventory and settings (no document content)
			SectionResult inventorySec = CcInventoryCollector.Collect();
			AppendSection(inventorySec, artifacts, manifest, jsonSections);

			// 10) Search and index diagnostics — counts dtSearch errors across the event-log artifacts
			//     collected above.
			var searchErrorCounts = SearchDiagnosticsCollector.ScanDtsErrors(
				artifacts.Where(a => a.Key.StartsWith("windows-eventlog-", StringComparison.OrdinalIgnoreCase))
					.Select(a => a.Value));

			// Filled by SearchDiagnosticsCollector.Collect and copied into findingsInput.Catalogs
			// below.
			List<Dravobex.ContentCentral.BusinessObjects.Diagnostics.CatalogIndexFact> catalogFacts;
			int emptyFullTextCount;
			bool emptyFullTextCountCapped;
			// The dtSearch error counts come from the event-log artifact texts gathered in steps 2
			// to 4. Those artifacts have not been scrubbed yet at this point, because scrubbing
			// runs after findings.
			SectionResult searchSec = SearchDiagnosticsCollector.Collect(searchErrorCounts,
				out catalogFacts, out emptyFullTextCount, out emptyFullTextCountCapped);
			AppendSection(searchSec, artifacts, manifest, jsonSections);

			// 11) Findings — evaluated over the facts collected above.
			var findingsInput = new Dravobex.ContentCentral.BusinessObjects.Diagnostics.BundleFindingsInput
			{
				NowUtc = DateTime.UtcNow
			};
			// Any exception here leaves HealthChecks as it was, and the build continues without
			// health-check facts.
			try
			{
				StartupValidator.ValidationReport report =
					StartupValidator.GetCachedOrRun(DbQueryTimeoutSeconds);
				foreach (StartupCheckResult c in report.Results)
				{
					// The check status enum is lowered to text, so for example a value named Fail
					// becomes "fail".
					findingsInput.HealthChecks.Add(new HealthCheckFact
					{
						Code = c.Code,
						Name = c.Name,
						Status = c.Status.ToString().ToLowerInvariant(),
						Detail = c.Detail
					});
				}
			}
			catch { /* findings are best-effort */ }

			try
			{
				// A null state or a thrown exception leaves PhoneHomeLastSuccessUtc unset.
				LocalLicenseState license = LocalLicenseState.Load();
				if (license != null)
					findingsInput.PhoneHomeLastSuccessUtc = license.LastPhoneHomeSuccessUtc;
			}
			catch { /* best-effort */ }

			// This block reads facts produced by collectors 7 to 10. Reordering those calls after
			// this point would feed the findings empty or unassigned values.
			findingsInput.Versions.AddRange(versionFacts);
			findingsInput.Queues.AddRange(sqlHealth.Queues);
			findingsInput.Catalogs.AddRange(catalogFacts);
			foreach (KeyValuePair<string, int> kv in searchErrorCounts)
				findingsInput.DtsErrorCounts[kv.Key] = kv.Value;
			findingsInput.EmptyFullTextCount = emptyFullTextCount;
			findingsInput.EmptyFullTextCountCapped = emptyFullTextCountCapped;
			findingsInput.AutoShrinkOn = sqlHealth.AutoShrinkOn;
			findingsInput.AnyPercentGrowthDataFile = sqlHealth.AnyPercentGrowthDataFile;
			findingsInput.SqlEdition = sqlHealth.Edition;
			findingsInput.SqlProductVersion = sqlHealth.ProductVersion;
			findingsInput.DbSizeGb = sqlHealth.DbSizeGb;

			// logAggregator is null when the dbo.Log query failed, in which case no error shapes
			// reach the findings.
			if (logAggregator != null)
			{
				// Only the top 50 error shapes feed the findings.
				findingsInput.TopErrorShapes.AddRange(logAggregator.TopShapes(50).Select(s =>
					new ErrorShapeFact { Shape = s.Shape, Count = s.Count, Severity = s.Severity }));
			}

			// The rendered findings text is capped at FindingsMaxBytes (64 KB). When the cap is
			// hit, the marker from TruncateUtf8 is appended and the manifest entry becomes
			// partial.
			List<BundleFinding> findings = BundleFindingsEngine.Evaluate(findingsInput);
			bool findingsTruncated;
			string findingsText = TruncateUtf8(RenderFindingsText(findings), FindingsMaxBytes, out findingsTruncated);
			artifacts.Add(new KeyValuePair<string, string>("findings.txt", findingsText));
			// Only "fail" and "warn" severities are counted in the detail; a finding with any
			// other severity counts toward the total only.
			manifest.Add(new DiagnosticsManifestEntry
			{
				Source = "Findings (plain-language summary)",
				Status = findingsTruncated ? "partial" : "included",
				Detail = findings.Count + " finding(s): " +
					findings.Count(f => f.Severity == "fail") + " critical, " +
					findings.Count(f => f.Severity == "warn") + " warning." +
					(findingsTruncated ? " Text truncated at the explicit UTF-8 byte ceiling." : string.Empty)
			});
			// The unscrubbed findings list goes into bundle.json; BuildBundleJson scrubs the whole
			// serialized document.
			jsonSections["findings"] = findings;

			// Scrubbing happens once, after every source except bundle.json and the manifest has
			// been added. Each hash is taken of the scrubbed text, which is exactly what AddEntry
			// writes to the zip.
			var artifactHashes = new Dictionary<string, string>();
			for (int i = 0; i < artifacts.Count; i++)
			{
				var artifact = artifacts[i];
				// The entry name selects the scrubber, so .json artifacts keep valid JSON
				// structure.
				string scrubbedArtifact = ScrubArtifact(artifact.Key, artifact.Value);
				artifacts[i] = new KeyValuePair<string, string>(artifact.Key, scrubbedArtifact);
				// Keyed by entry name, so two artifacts with the same name would share one hash
				// entry, the later one winning.
				artifactHashes[artifact.Key] = Sha256Hex(scrubbedArtifact);
			}

			// 12) bundle.json — machine-readable summary of everything above (scrubbed, bounded)
			bool bundleJsonTruncated;
			// Must run after the scrubbing loop: BuildBundleJson looks up hashes[a.Key] for every
			// artifact and reports byte counts of the scrubbed text.
			string bundleJson = BuildBundleJson(jsonSections, manifest, artifacts, artifactHashes, out bundleJsonTruncated);
			artifacts.Add(new KeyValuePair<string, string>("bundle.json", bundleJson));
			// bundle.json is hashed after it is built, so its own hash and manifest entry appear
			// in manifest.txt but not inside bundle.json.
			artifactHashes["bundle.json"] = Sha256Hex(bundleJson);
			manifest.Add(new DiagnosticsManifestEntry
			{
				Source = "Machine-readable bundle (bundle.json)",
				Status = bundleJsonTruncated ? "partial" : "included",
				Detail = bundleJsonTruncated
					? "Section detail was omitted to enforce the 1 MB UTF-8 byte ceiling; JSON remains valid."
					: "All sections and their statuses as JSON."
			});

			// The manifest lists the integrity hash of every packaged artifact, so it cannot be
			// hashed into itself.
			string manifestText = SecretScrubber.Scrub(BuildManifestText(manifest, artifactHashes));
			// The manifest is scrubbed as a whole after rendering, because its detail lines embed
			// directory paths and exception type names.
			artifacts.Add(new KeyValuePair<string, string>("manifest.txt", manifestText));

			// The artifact order here becomes the entry order in the zip, ending with bundle.json
			// and manifest.txt.
			byte[] zipBytes = BuildZip(artifacts);

			// The file name carries the UTC build time in the pattern yyyyMMdd-HHmmss with a
			// trailing Z.
			return new DiagnosticsBundleResult
			{
				ZipBytes = zipBytes,
				FileName = "ContentCentral-Diagnostics-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss") + "Z.zip",
				Manifest = manifest
			};
		}

		/// <summary>
		/// Builds the whole archive in memory and returns its bytes; nothing is written to disk.
		/// </summary>
		private static byte[] BuildZip(List<KeyValuePair<string, string>> scrubbedArtifacts)
		{
			using (var ms = new MemoryStream())
			{
				// leaveOpen is true so the MemoryStream survives disposal of the archive. The
				// archive writes its central directory on disposal, so ToArray must come after
				// this block closes.
				using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					foreach (var kv in scrubbedArtifacts)
						AddEntry(zip, kv.Key, kv.Value);
				}
				return ms.ToArray();
			}
		}

		private static void AddEntry(ZipArchive zip, string entryPath, string scrubbedText)
		{
			// Entry names are used as given, so names like "iis-logs/u_ex.log" create a folder
			// inside the zip.
			ZipArchiveEntry entry = zip.CreateEntry(entryPath, CompressionLevel.Optimal);
			// The writer uses BOM-less UTF-8, the same encoding Sha256Hex hashes, so each manifest
			// hash equals the SHA-256 of the extracted file's bytes.
			using (Stream s = entry.Open())
			using (var writer = new StreamWriter(s, new UTF8Encoding(false)))
			{
				writer.Write(scrubbedText ?? string.Empty);
			}
		}

		/// <summary>
		/// Returns 64 lowercase hex characters; a null input is hashed as the empty string.
		/// </summary>
		private static string Sha256Hex(string text)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(new UTF8Encoding(false).GetBytes(text ?? string.Empty));
				var b = new StringBuilder(hash.Length * 2);
				// "x2" formats each byte as two lowercase hex digits with zero padding, so 0x0A
				// becomes "0a".
				foreach (byte x in hash)
					b.Append(x.ToString("x2"));
				return b.ToString();
			}
		}

		/// <summary>Scrub a collected artifact before it ever leaves memory. .json artifacts are re-parsed and
		/// re-serialized so the filtered structure stays valid; anything that fails to parse as JSON falls
		/// back to the raw scrubber. Text artifacts go through the raw scrubber directly.</summary>
		private static string ScrubArtifact(string entryName, string text)
		{
			string src = text ?? string.Empty;
			// Only a JsonException triggers the fallback. Any other exception from ScrubJson
			// escapes to BuildCore and fails the build.
			if (entryName.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				try { return SecretScrubber.ScrubJson(src); }
				catch (JsonException) { /* fall through to raw scrub */ }
			}
			return SecretScrubber.Scrub(src);
		}

		/// <summary>Parse a section's text into a JToken so the machine-readable bundle keeps
		/// arrays/objects. Returns the original string if it is not valid JSON, so preview text is
		/// never hard-failed.</summary>
		private static object ParseJsonOrText(string text)
		{
			// A JToken nests as real JSON when the anonymous section object is serialized, instead
			// of an escaped string.
			try { return JToken.Parse(text); }
			catch (JsonException) { return text; }
		}

		/// <summary>Build the scrubbed, size-bounded machine-readable summary. The combined document is
		/// scrubbed, then capped at BundleJsonMaxBytes: if over, every section's structured detail is
		/// replaced by a partial marker that keeps its label and original status, keeping valid JSON.</summary>
		private static string BuildBundleJson(Dictionary<string, object> sections, List<DiagnosticsManifestEntry> manifest,
			List<KeyValuePair<string, string>> artifacts, Dictionary<string, string> hashes, out bool truncated)
		{
			// The status is computed from the manifest as it stands before the bundle.json entry
			// is added.
			string collectionStatus = BundleGrading.ComputeCollectionStatus(manifest.Select(m => m.Status));
			var doc = new
			{
				schemaVersion = 1,
				generated = DateTime.UtcNow,
				machine = SafeMachineName(),
				collectionStatus,
				bundleJsonStatus = "collected",
				manifest = manifest,
				artifactHashes = artifacts.Select(a => new
				{
					name = a.Key,
					bytes = Encoding.UTF8.GetByteCount(a.Value ?? string.Empty),
					sha256 = hashes[a.Key]
				}),
				sections = sections
			};

			// The document is converted to a JObject first so that the over-budget path can
			// replace its "sections" property in place.
			var jdoc = JObject.FromObject(doc);
			// The scrubber runs on the combined text because jsonSections and manifest details
			// were never passed through ScrubArtifact.
			string serialized = SecretScrubber.ScrubJson(jdoc.ToString(Formatting.Indented));
			// The limit is checked in UTF-8 bytes, not string length, because multi-byte
			// characters in log text would otherwise be undercounted.
			if (Encoding.UTF8.GetByteCount(serialized) <= BundleJsonMaxBytes)
			{
				truncated = false;
				return serialized;
			}
			// Over budget: drop the structured detail of every section, keeping each label and its
			// original status, and mark the document partial.
			var slim = new JObject();
			// Every section is slimmed, not just the largest. The manifest and artifactHashes stay
			// in full, so the slim document is mostly fixed-size metadata.
			foreach (JProperty p in ((JObject)jdoc["sections"]).Properties())
			{
				JToken sec = p.Value;
				// Non-object sections fall back to their key as label and a null original status.
				// The findings list is serialized as an array, so it becomes { label: "findings",
				// originalStatus: null }.
				slim[p.Name] = new JObject
				{
					["label"] = sec.Type == JTokenType.Object ? sec["label"] : (JToken)p.Name,
					["status"] = "partial",
					["originalStatus"] = sec.Type == JTokenType.Object ? sec["status"] : null,
					["reasonCode"] = "byte-cap-reached",
					["detail"] = "Structured detail omitted from bundle.json at the explicit UTF-8 byte ceiling; see the bounded text artifact when present."
				};
			}
			// The collection status is overwritten because the document no longer holds full
			// detail, regardless of what the manifest grading said.
			jdoc["collectionStatus"] = "INCOMPLETE";
			jdoc["bundleJsonStatus"] = "partial";
			jdoc["sections"] = slim;

			// Scrubbed again because the text was re-serialized. The slim form is still checked
			// against the cap, and if it exceeds it the InvalidOperationException ends the build.
			string slimmed = SecretScrubber.ScrubJson(jdoc.ToString(Formatting.Indented));
			if (Encoding.UTF8.GetByteCount(slimmed) > BundleJsonMaxBytes)
				throw new InvalidOperationException(
					"The bounded bundle.json summary exceeded its byte ceiling.");
			truncated = true;
			return slimmed;
		}

		// ------------------------------------------------------------------
		// UTF-8 byte caps — bounded diagnostic artifacts use an explicit UTF-8 byte ceiling.
		// Never assume text.Length is a UTF-8 byte count: CJK/emoji text takes several bytes
		// per character.
		// ------------------------------------------------------------------

		/// <summary>Return the longest prefix of value whose UTF-8 encoding is ≤ maxBytes, suffixed
		/// with an explicit truncation marker. The marker's own bytes count against the ceiling. Never
		/// cuts a surrogate pair (a code-point boundary is also a UTF-8 byte boundary, so no lone
		/// surrogate can be produced).</summary>
		private static string TruncateUtf8(string value, int maxBytes, out bool truncated)
		{
			// A null value becomes an empty string, which always fits, so the result is "" with
			// truncated false.
			value = value ?? string.Empty;
			if (Encoding.UTF8.GetByteCount(value) <= maxBytes) { truncated = false; return value; }
			// The marker is 36 UTF-8 bytes. The text budget is maxBytes minus 36, clamped at zero,
			// so any maxBytes below 36 yields just the marker.
			const string marker = "\r\n...[truncated: byte-cap-reached]\r\n";
			int budget = Math.Max(0, maxBytes - Encoding.UTF8.GetByteCount(marker));
			int i = 0, accumulated = 0;
			while (i < value.Length)
			{
				char c = value[i];
				int codePointChars, codePointBytes;
				// A valid surrogate pair is a code point above U+FFFF and takes four UTF-8 bytes.
				// A lone surrogate falls to the else branch and is counted as three bytes, the
				// size of the replacement character the encoder emits for it.
				if (char.IsHighSurrogate(c) && i + 1 < value.Length && char.IsLowSurrogate(value[i + 1]))
				{ codePointChars = 2; codePointBytes = 4; }
				else
				{ codePointChars = 1; codePointBytes = c <= 0x7F ? 1 : c <= 0x7FF ? 2 : 3; }
				// Stops at the first code point that doesn't fit. With a 64 KB cap the budget is
				// 65500 bytes, so a run of two-byte "é" characters keeps exactly 32750 of them.
				if (accumulated + codePointBytes > budget) break;
				accumulated += codePointBytes;
				i += codePointChars;
			}
			truncated = true;
			// i always lands on a code-point boundary, so the prefix never ends in half of a
			// surrogate pair.
			return value.Substring(0, i) + marker;
		}

		/// <summary>
		/// Keys must match the collectors' SectionResult.Key values. An unrecognised key returns 0,
		/// which AppendSection reads as "no byte cap".
		/// </summary>
		private static int GetSectionTextLimit(string key)
		{
			switch (key)
			{
				case "version-evidence": return VersionEvidenceMaxBytes;
				case "sql-health": return SqlHealthMaxBytes;
				case "cc-inventory": return InventoryMaxBytes;
				case "search-diagnostics": return SearchDiagnosticsMaxBytes;
				default: return 0; // event logs and IIS logs are bounded by count/file/byte caps
			}
		}

		// ------------------------------------------------------------------
		// Section appender (used by the source-owned diagnostic collectors)
		// ------------------------------------------------------------------

		/// <summary>Append one SectionResult to the artifact list, the manifest, and the machine-readable
		/// bundle.json document. Artifact text is first passed through TruncateUtf8 against the section's
		/// explicit byte ceiling (marked partial).</summary>
		private static void AppendSection(
			SectionResult section,
			List<KeyValuePair<string, string>> artifacts,
			List<DiagnosticsManifestEntry> manifest,
			Dictionary<string, object> jsonSections)
		{
			// A section without a file name or text still gets its manifest entry and bundle.json
			// entry below, just no artifact.
			if (section.FileName != null && section.Text != null)
			{
				int limit = GetSectionTextLimit(section.Key);
				bool truncated = false;
				string text = limit > 0
					? TruncateUtf8(section.Text, limit, out truncated)
					: section.Text;
				// The part is added before Status and StatusDetail are read below, so the
				// truncation note reaches the manifest and bundle.json.
				if (truncated)
					section.AddPart("output-size", "partial", "byte-cap-reached",
						"Text artifact truncated at " + limit + " UTF-8 bytes.", null);
				// The artifact text is not scrubbed here; BuildCore's scrubbing loop handles every
				// artifact together later.
				artifacts.Add(new KeyValuePair<string, string>(section.FileName, text));
			}
			manifest.Add(new DiagnosticsManifestEntry
			{
				Source = section.Label,
				Status = section.Status,
				Detail = section.StatusDetail()
			});
			// A later section with the same key replaces an earlier one in the dictionary.
			jsonSections[section.Key] = new
			{
				label = section.Label,
				status = section.Status,
				parts = section.Parts.Select(p => new
				{
					name = p.Name,
					status = p.Status,
					reasonCode = p.ReasonCode,
					detail = p.Detail,
					data = p.Data
				}).ToList()
			};
		}

		// ------------------------------------------------------------------
		// Event log collector (ContentCentral + Application)
		// ------------------------------------------------------------------

		private static void CollectEventLogSafe(
			string logName,
			string[] sourceFilters,
			string entryName,
			string sourceLabel,
			List<KeyValuePair<string, string>> artifacts,
			List<DiagnosticsManifestEntry> manifest,
			Dictionary<string, object> jsonSections)
		{
			// Builds keys such as "windows-eventlog-application". BuildCore selects event-log
			// artifacts by their entry-name prefix "windows-eventlog-", not by these keys.
			string jsonKey = "windows-eventlog-" + logName.ToLowerInvariant();
			try
			{
				int entryCount;
				string boundNote;
				List<object> groupSummaries;
				// Exceptions from CollectEventLog, including the Security-log guard and access
				// errors, are caught below, so one unreadable log never stops the remaining
				// sources.
				string text = CollectEventLog(logName, sourceFilters, out entryCount, out boundNote, out groupSummaries);
				artifacts.Add(new KeyValuePair<string, string>(entryName, text));
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = sourceLabel,
					Status = entryCount > 0 ? "included" : "empty",
					Detail = boundNote + "; " + entryCount + " entr" + (entryCount == 1 ? "y" : "ies") + " collected."
				});
				jsonSections[jsonKey] = new
				{
					label = sourceLabel,
					status = "collected",
					entryCount = entryCount,
					groupSummaries = groupSummaries
				};
			}
			catch (Exception ex)
			{
				// Only the exception type name is recorded, not its message.
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = sourceLabel,
					Status = "failed",
					Detail = "Could not read this log (" + ex.GetType().Name + "). It was skipped; the app pool identity may lack read access."
				});
				jsonSections[jsonKey] = new { label = sourceLabel, status = "failed", reasonCode = "log-unreadable" };
			}
		}

		/// <summary>
		/// Checks run in order and the first substring hit wins. "ASP.NET 4.0" becomes
		/// iis-worker-or-pool because it lacks ".NET Runtime", "MSSQLSERVER" becomes sql-runtime,
		/// and "DNS Client Events" becomes network-or-tls.
		/// </summary>
		private static string CategorizeEventSource(string source)
		{
			string s = source ?? string.Empty;
			if (s.IndexOf("Application Error", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf(".NET Runtime", StringComparison.OrdinalIgnoreCase) >= 0)
				return "application-crash";
			if (s.IndexOf("Service Control Manager", StringComparison.OrdinalIgnoreCase) >= 0)
				return "service-state-change";
			// Plain substring tests mean any source containing "was" or "iis" in any case lands in
			// this category.
			if (s.IndexOf("WAS", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("W3SVC", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("IIS", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("ASP.NET", StringComparison.OrdinalIgnoreCase) >= 0)
				return "iis-worker-or-pool";
			if (s.IndexOf("MSSQL", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("SQLAgent", StringComparison.OrdinalIgnoreCase) >= 0)
				return "sql-runtime";
			if (s.IndexOf("Disk", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("Ntfs", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("volsnap", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("Storage", StringComparison.OrdinalIgnoreCase) >= 0)
				return "storage-or-filesystem";
			if (s.IndexOf("Schannel", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("DNS", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf("WinHttp", StringComparison.OrdinalIgnoreCase) >= 0)
				return "network-or-tls";
			// ContentCentralLogName is reused as a source pattern here, so sources containing
			// "ContentCentral" map to content-central-runtime.
			if (s.IndexOf("AdmCC", StringComparison.OrdinalIgnoreCase) >= 0
				|| s.IndexOf(ContentCentralLogName, StringComparison.OrdinalIgnoreCase) >= 0)
				return "content-central-runtime";
			return "other";
		}

		private static string CollectEventLog(
			string logName,
			string[] sourceFilters,
			out int entryCount,
			out string boundNote,
			out List<object> groupSummaries)
		{
			entryCount = 0;
			boundNote = "Last " + EventLogWindowDays + " days, up to " + MaxEventEntriesPerLog + " entries";
			groupSummaries = new List<object>();

			// Checked before any other access, so the Security log is never opened, even by
			// existence check.
			if (string.Equals(logName, ForbiddenSecurityLog, StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException("The Windows Security log is excluded and must never be read.");

			var sb = new StringBuilder();
			sb.AppendLine("# Windows event log: " + logName);
			// The header lists the filters; a null filter array means every source in the log is
			// taken.
			sb.AppendLine("# Bound: " + boundNote + (sourceFilters != null ? " (sources: " + string.Join(", ", sourceFilters) + ")" : ""));
			sb.AppendLine();

			// A missing log is not an error: the text just notes it and entryCount stays 0.
			if (!EventLog.Exists(logName))
			{
				boundNote = boundNote + " — log does not exist on this server";
				sb.AppendLine("(This event log does not exist on this server.)");
				return sb.ToString();
			}

			// Local time is used because EventLogEntry.TimeGenerated is local time, so both sides
			// of the comparison below use the same clock.
			DateTime windowStart = DateTime.Now.AddDays(-EventLogWindowDays);
			var groups = new Dictionary<string, EventGroup>(StringComparer.OrdinalIgnoreCase);

			// Walk newest → oldest; stop at the window date or the entry cap.
			// Detail lines live in their own builder so the grouped summary can be rendered
			// ABOVE them without a second pass over the detail text.
			var detail = new StringBuilder();
			using (var log = new EventLog(logName))
			{
				EventLogEntryCollection entries = log.Entries;
				int total = entries.Count;
				// Indexes run from the last entry down to the first. The loop ends at the cap, at
				// the first entry older than the window, or after index 0.
				for (int i = total - 1; i >= 0 && entryCount < MaxEventEntriesPerLog; i--)
				{
					EventLogEntry entry;
					// Reading an entry by index can throw; that entry is skipped and the walk
					// continues with the next older one.
					try { entry = entries[i]; }
					catch { continue; } // entry may be mid-write/corrupt; skip it

					try
					{
						// Relies on entries being stored oldest first, so the first entry outside
						// the window ends the walk. Filtered-out entries still count toward this
						// check.
						if (entry.TimeGenerated < windowStart)
							break; // descending order → everything older is outside the window

						// Entries that fail the source filter are skipped without counting toward
						// MaxEventEntriesPerLog.
						if (sourceFilters != null && sourceFilters.Length > 0)
						{
							string src = entry.Source ?? string.Empty;
							// For example, with the Application filters the source "ASP.NET
							// 4.0.30319.0" matches "ASP.NET" and is kept.
							bool match = sourceFilters.Any(f => src.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);
							if (!match)
								continue;
						}

						// Detail lines and group times use UTC with a trailing Z, while the window
						// comparison above uses local time.
						DateTime utc = entry.TimeGenerated.ToUniversalTime();
						detail.Append('[').Append(utc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)).Append("] ")
							  .Append(entry.EntryType).Append("  Source=").Append(entry.Source)
							  .Append("  EventID=").Append(entry.InstanceId).AppendLine();
						// Messages are cut by character count with a "…[truncated]" suffix, not by
						// UTF-8 bytes.
						detail.AppendLine(Truncate(entry.Message ?? string.Empty, MaxEventMessageChars));
						detail.AppendLine("----");
						entryCount++;

						// Entries sharing source, instance id and entry type collapse into one
						// group. The dictionary ignores case, so source names that differ only in
						// case merge.
						string key = entry.Source + "|" + entry.InstanceId + "|" + entry.EntryType;
						EventGroup existing;
						if (groups.TryGetValue(key, out existing))
						{
							existing.Count++;
							if (utc < existing.FirstUtc) existing.FirstUtc = utc;
							if (utc > existing.LastUtc) existing.LastUtc = utc;
						}
						else
						{
							groups[key] = new EventGroup
							{
								Source = entry.Source,
								EventId = entry.InstanceId,
								Level = entry.EntryType.ToString(),
								Category = CategorizeEventSource(entry.Source),
								Count = 1,
								FirstUtc = utc,
								LastUtc = utc
							};
						}
					}
					catch
					{
						// Skip a single unreadable entry; never fail the whole collection.
					}
				}
			}

			// Most frequent groups come first; equal counts are ordered by source name.
			List<EventGroup> orderedGroups = groups.Values
				.OrderByDescending(g => g.Count)
				.ThenBy(g => g.Source, StringComparer.OrdinalIgnoreCase)
				.ToList();
			// Each element is boxed to object so the list can go straight into the bundle.json
			// section as an anonymous shape.
			groupSummaries = orderedGroups.Select(g => (object)new
			{
				source = g.Source,
				eventId = g.EventId,
				level = g.Level,
				category = g.Category,
				count = g.Count,
				firstUtc = g.FirstUtc,
				lastUtc = g.LastUtc
			}).ToList();

			// Render order: grouped summary first, then the detail entries.
			sb.AppendLine("# Summary (grouped by source/eventId/level; detail entries below are unchanged):");
			foreach (EventGroup group in orderedGroups)
			{
				sb.AppendLine("#   [" + group.Count + "x] " + group.Level + " " + group.Source
					+ " EventID=" + group.EventId + " (" + group.Category + ")  first "
					+ group.FirstUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)
					+ "  last " + group.LastUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
			}
			sb.AppendLine();
			sb.Append(detail);
			return sb.ToString();
		}

		/// <summary>
		/// Mutable per-group counters used only inside CollectEventLog. FirstUtc and LastUtc are
		/// widened as more entries of the same key arrive.
		/// </summary>
		private sealed class EventGroup
		{
			public string Source;
			public long EventId;
			public string Level;
			public string Category;
			public int Count;
			public DateTime FirstUtc;
			public DateTime LastUtc;
		}

		// ------------------------------------------------------------------
		// dbo.Log diagnostic log collector
		// ------------------------------------------------------------------

		private static LogShapeAggregator CollectDiagnosticLogSafe(
			List<KeyValuePair<string, string>> artifacts,
			List<DiagnosticsManifestEntry> manifest,
			Dictionary<string, object> jsonSections)
		{
			// The same bound text appears in the manifest detail and, in lowercase form, in the
			// artifact header.
			string bound = "Last " + DbLogWindowDays + " days, up to " + MaxDbLogRows + " rows";
			LogShapeAggregator aggregator = null;
			try
			{
				// When the query throws, control goes to the catch below, which returns null so
				// BuildCore skips error-shape findings.
				string text = CollectDiagnosticLog(out int rowCount, out aggregator);
				artifacts.Add(new KeyValuePair<string, string>("cc-diagnostic-log.txt", text));
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = "Content Central diagnostic log (dbo.Log)",
					Status = rowCount > 0 ? "included" : "empty",
					Detail = bound + "; " + rowCount + " row" + (rowCount == 1 ? "" : "s") + " collected."
				});
				jsonSections["cc-diagnostic-log"] = new
				{
					label = "Content Central diagnostic log (dbo.Log)",
						status = "collected",
						rowCount = rowCount,
						timeoutLikeCount = aggregator.TimeoutLikeCount,
						deadlockLikeCount = aggregator.DeadlockLikeCount,
						dailyCounts = aggregator.DailyCounts,
						topShapes = aggregator.TopShapes(50)
				};
				// The aggregator is returned to BuildCore, which takes its top 50 shapes for
				// findings; the JSON section takes the same 50.
				return aggregator;
			}
			catch (Exception ex)
			{
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = "Content Central diagnostic log (dbo.Log)",
					Status = "failed",
					Detail = "Could not query the diagnostic log (" + ex.GetType().Name + "). It was skipped."
				});
				jsonSections["cc-diagnostic-log"] = new { label = "Content Central diagnostic log (dbo.Log)", status = "failed", reasonCode = "query-failed" };
				// A null return is what BuildCore checks before reading error shapes.
				return null;
			}
		}

		private static string CollectDiagnosticLog(out int rowCount, out LogShapeAggregator aggregator)
		{
			rowCount = 0;
			aggregator = new LogShapeAggregator();
			var sb = new StringBuilder();
			sb.AppendLine("# Content Central diagnostic log (dbo.Log)");
			sb.AppendLine("# Bound: last " + DbLogWindowDays + " days, up to " + MaxDbLogRows + " rows");
			sb.AppendLine();

			// Detail rows live in their own builder so the aggregated summary can be rendered
			// above them.
			var detail = new StringBuilder();
			// Any connection or query failure propagates to CollectDiagnosticLogSafe, which
			// records it as failed.
			using (var conn = new SqlConnection(DB.EsDefaultConnectionString))
			{
				conn.Open();
				// Both the row cap and the day window are query parameters. TOP needs parentheses
				// to accept a parameter, and rows come back newest first.
				string query = "SELECT TOP (@Top) [Timestamp], [Severity], [Priority], [Title], [MachineName], [ProcessName], [Message], [FormattedMessage] FROM [dbo].[Log] WHERE [Timestamp] >= DATEADD(day, -@Days, GETDATE()) ORDER BY [Timestamp] DESC";
				using (var cmd = new SqlCommand(query, conn))
				{
					// Uses DbQueryTimeoutSeconds (60 s) for this query.
					cmd.CommandTimeout = DbQueryTimeoutSeconds;
					cmd.Parameters.AddWithValue("@Top", MaxDbLogRows);
					cmd.Parameters.AddWithValue("@Days", DbLogWindowDays);
					using (SqlDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// A null timestamp becomes DateTime.MinValue and is still written and
							// aggregated; null text columns become empty strings.
							var timestamp = reader.IsDBNull(0) ? DateTime.MinValue : reader.GetDateTime(0);
							var severity = reader.IsDBNull(1) ? "" : reader.GetString(1);
							var row_title = reader.IsDBNull(3) ? "" : reader.GetString(3);
							var machine = reader.IsDBNull(4) ? "" : reader.GetString(4);
							var process = reader.IsDBNull(5) ? "" : reader.GetString(5);
							var message = reader.IsDBNull(6) ? "" : reader.GetString(6);
							var formatted = reader.IsDBNull(7) ? "" : reader.GetString(7);

							detail.Append('[').Append(timestamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append("] ")
								  .Append(severity).Append("  Machine=").Append(machine).Append("  Process=").Append(process);
							if (!string.IsNullOrEmpty(row_title))
								detail.Append("  Title=").Append(row_title);
							detail.AppendLine();
							detail.AppendLine(Truncate(message, MaxDbFieldChars));
							// The formatted message is written only when it adds something beyond
							// the raw message.
							if (!string.IsNullOrEmpty(formatted) && formatted != message)
								detail.AppendLine(Truncate(formatted, MaxDbFieldChars));
							detail.AppendLine("----");
							rowCount++;

							// The aggregator falls back to the formatted text when the raw message
							// is empty, so rows with only a formatted message still get a shape.
							aggregator.Add(string.IsNullOrEmpty(message) ? formatted : message, severity,
								timestamp);
						}
					}
				}
			}
			// The header, then the aggregated summary of up to 50 shapes, then the per-row detail,
			// so the summary reads first without a second pass over the rows.
			return sb.ToString() + aggregator.BuildSummaryText(50) + detail.ToString();
		}

		// ------------------------------------------------------------------
		// IIS logs collector (bounded — count, file, and total byte caps + tail)
		// ------------------------------------------------------------------

		private static void CollectIisLogsSafe(
			string preferredDir,
			List<KeyValuePair<string, string>> artifacts,
			List<DiagnosticsManifestEntry> manifest,
			Dictionary<string, object> jsonSections)
		{
			const string sectionLabel = "IIS website logs";
			try
			{
				// A null directory is reported as an empty source, not a failure.
				string logDir = ResolveIisLogDirectory(preferredDir);
				if (logDir == null)
				{
					jsonSections["iis-logs"] = new { label = sectionLabel, status = "collected", collectedFiles = 0, bytes = 0L };
					manifest.Add(new DiagnosticsManifestEntry
					{
						Source = sectionLabel,
						Status = "empty",
						Detail = "No IIS log directory could be located under the default IIS log root."
					});
					return;
				}

				var dirInfo = new DirectoryInfo(logDir);
				// Only the 10 most recently written *.log files are considered; older files are
				// never opened.
				List<FileInfo> files = dirInfo.GetFiles("*.log").OrderByDescending(f => f.LastWriteTimeUtc).Take(IisMaxFiles).ToList();

				if (files.Count == 0)
				{
					jsonSections["iis-logs"] = new { label = sectionLabel, status = "collected", collectedFiles = 0, bytes = 0L };
					manifest.Add(new DiagnosticsManifestEntry
					{
						Source = sectionLabel,
						Status = "empty",
						Detail = "IIS log directory '" + logDir + "' contains no .log files."
					});
					return;
				}

				long totalBytes = 0;
				int collected = 0;
				bool anyTailTruncated = false;

				foreach (FileInfo fi in files)
				{
					// Checked before each file, so after the total reaches 8 MB the remaining
					// files are not read and the section becomes partial.
					if (totalBytes >= IisMaxTotalBytes)
						break;

					// The limit shrinks as the total grows. Files of 3, 5 and 1 MB give limits of
					// 4, 4 and 1 MB; the 5 MB file is tail-truncated; the totals run 3, 7 and 8
					// MB.
					long perFileLimit = Math.Min(IisMaxPerFileBytes, IisMaxTotalBytes - totalBytes);
					bool truncated;
					long bytesRead;
					// A null result means the file could not be opened or read. It is skipped,
					// which also makes collected fall short of files.Count.
					string text = ReadFileTailBounded(fi.FullName, perFileLimit, out truncated, out bytesRead);
					if (text == null)
						continue; // unreadable file — skip, never fail

					// The note is prepended to the text, so it counts toward neither bytesRead nor
					// the running total.
					if (truncated)
					{
						anyTailTruncated = true;
						text = "# NOTE: this log was truncated to the most recent " + (perFileLimit / 1024) + " KB (bound).\r\n" + text;
					}

					artifacts.Add(new KeyValuePair<string, string>("iis-logs/" + fi.Name, text));
					// The total counts raw file bytes read, not the length of the decoded text.
					totalBytes += bytesRead;
					collected = collected + 1;
				}

				// Partial covers both causes, since they share one reason code: a tail cut short,
				// or files skipped for space or read errors.
				bool truncatedAny = anyTailTruncated || collected < files.Count;
				jsonSections["iis-logs"] = new
				{
					label = sectionLabel,
					status = truncatedAny ? "partial" : "collected",
					reasonCode = truncatedAny ? "byte-cap-or-unreadable-file" : null,
					filesConsidered = files.Count,
					collectedFiles = collected,
					bytes = totalBytes,
					tailTruncatedFiles = anyTailTruncated
				};
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = sectionLabel,
					Status = truncatedAny ? "partial" : collected > 0 ? "included" : "empty",
					Detail = "Directory '" + logDir + "'; " + collected + " of " + files.Count + " recent file(s) collected, up to "
						+ IisMaxFiles + " files / " + (IisMaxTotalBytes / (1024 * 1024)) + " MB total"
						+ (anyTailTruncated ? "; some files tail-truncated to the byte bound." : ".")
				});
			}
			catch (Exception ex)
			{
				jsonSections["iis-logs"] = new
				{
					label = sectionLabel,
					status = "failed",
					reasonCode = "read-failed",
					exceptionType = ex.GetType().Name
				};
				manifest.Add(new DiagnosticsManifestEntry
				{
					Source = sectionLabel,
					Status = "failed",
					Detail = "Could not read IIS logs (" + ex.GetType().Name + "). They were skipped; the app pool identity may lack access to the IIS log directory."
				});
			}
		}

		/// <summary>Resolve the IIS log directory to read: the caller-provided existing directory wins; otherwise
		/// fall back to the most recently written W3SVC* folder under %SystemDrive%\inetpub\logs\LogFiles.</summary>
		private static string ResolveIisLogDirectory(string preferredDir)
		{
			// A caller-supplied directory is used only if it exists; otherwise the default IIS
			// root is searched.
			if (!string.IsNullOrEmpty(preferredDir) && Directory.Exists(preferredDir))
				return preferredDir;
			try
			{
				string systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
				if (string.IsNullOrEmpty(systemDrive))
					systemDrive = "C:";
				// The drive is joined with a backslash, so "C:" becomes C:\inetpub\logs\LogFiles.
				string logRoot = Path.Combine(systemDrive + "\\", "inetpub", "logs", "LogFiles");
				if (!Directory.Exists(logRoot))
					return null;
				DirectoryInfo[] w3svcDirs = new DirectoryInfo(logRoot).GetDirectories("W3SVC*");
				// Picks the W3SVC* folder with the newest write time, or null when there are none.
				// Only one site's folder is ever read.
				return w3svcDirs.OrderByDescending(d => d.LastWriteTimeUtc).Select(d => d.FullName).FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>Read up to maxBytes from the END of the file. Returns null if the file cannot be read.</summary>
		private static string ReadFileTailBounded(string path, long maxBytes, out bool truncated, out long bytesRead)
		{
			truncated = false;
			bytesRead = 0;
			try
			{
				// FileShare.ReadWrite allows opening a log that IIS still has open for writing.
				using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					long length = fs.Length;
					long toRead = Math.Min(maxBytes, length);
					// For a 10 MB file and a 4 MB limit, reading starts at 6 MB and the result is
					// marked truncated.
					if (toRead < length)
					{
						truncated = true;
						fs.Seek(length - toRead, SeekOrigin.Begin);
					}
					// The buffer never exceeds maxBytes, at most 4 MB per file with the current
					// constants.
					var buffer = new byte[toRead];
					int read = 0;
					// A single Read may return fewer bytes than asked, so the loop keeps going
					// until the buffer is full or the stream reports end of file.
					while (read < buffer.Length)
					{
						int n = fs.Read(buffer, read, buffer.Length - read);
						if (n == 0)
							break;
						read += n;
					}
					bytesRead = read;
					// Bytes are decoded as UTF-8; a multi-byte sequence cut at the seek point is
					// decoded as a replacement character.
					return new UTF8Encoding(false).GetString(buffer, 0, read);
				}
			}
			catch
			{
				return null;
			}
		}

		// ------------------------------------------------------------------
		// Manifest / misc helpers
		// ------------------------------------------------------------------

		private static string BuildManifestText(List<DiagnosticsManifestEntry> manifest, Dictionary<string, string> hashes)
		{
			var sb = new StringBuilder();
			sb.AppendLine("Content Central — Support Diagnostics Bundle");
			sb.AppendLine("============================================");
			sb.AppendLine("Generated (UTC): " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss'Z'", CultureInfo.InvariantCulture));
			sb.AppendLine("Machine: " + SafeMachineName());
			// Computed over the full manifest, including the bundle.json entry, so it may differ
			// from the collectionStatus inside bundle.json.
			sb.AppendLine("COLLECTION STATUS: " + BundleGrading.ComputeCollectionStatus(manifest.Select(m => m.Status)));
			sb.AppendLine("(INCOMPLETE means at least one source below is FAILED or PARTIAL — treat those");
			sb.AppendLine(" as evidence gaps, not as healthy results.)");
			sb.AppendLine();
			sb.AppendLine("Sources");
			sb.AppendLine("-------");
			foreach (DiagnosticsManifestEntry e in manifest)
			{
				sb.AppendLine("- [" + e.Status.ToUpperInvariant() + "] " + e.Source);
				if (!string.IsNullOrEmpty(e.Detail))
					sb.AppendLine("      " + e.Detail);
			}
			sb.AppendLine();
			sb.AppendLine("File integrity (SHA-256 of each file as packaged; manifest.txt not listed)");
			sb.AppendLine("-------------------------------------------------------------------------");
			// Ordinal ordering gives a stable listing regardless of collection order. manifest.txt
			// is absent because it is built after the hashes.
			foreach (KeyValuePair<string, string> entry in hashes.OrderBy(h => h.Key, StringComparer.Ordinal))
				sb.AppendLine("  " + entry.Value + "  " + entry.Key);
			sb.AppendLine();
			sb.AppendLine("Exclusions");
			sb.AppendLine("----------");
			sb.AppendLine("- The Windows Security event log is NEVER read or included (audit / PII surface).");
			sb.AppendLine();
			sb.AppendLine("Secret scrubbing");
			sb.AppendLine("----------------");
			sb.AppendLine("Every collected source was passed through the secret scrubber before packaging.");
			sb.AppendLine("Redacted categories:");
			// The same category list that GetPreview exposes as ScrubbedCategories.
			foreach (string cat in SecretScrubber.RedactedCategories)
				sb.AppendLine("  - " + cat);
			return sb.ToString();
		}

		/// <summary>The plain-language front page of every bundle: one line per finding, pointing at
		/// the section it came from.</summary>
		private static string RenderFindingsText(List<BundleFinding> findings)
		{
			var b = new StringBuilder();
			b.AppendLine("Content Central — Findings");
			b.AppendLine("==========================");
			b.AppendLine("Read this file first. Detail lives in the section files and bundle.json.");
			b.AppendLine();
			// An empty list still produces the header and closing lines, so findings.txt is never
			// empty.
			if (findings.Count == 0)
			{
				b.AppendLine("No findings triggered by the collected data.");
			}
			else
			{
				foreach (BundleFinding f in findings)
				{
					// Only "fail" is labelled CRITICAL; "warn" and any other severity are labelled
					// Attention.
					b.AppendLine((f.Severity == "fail" ? "CRITICAL: " : "Attention: ") + f.Summary
						+ "  [" + f.RuleId + " · " + f.Section + "]");
				}
			}
			b.AppendLine();
			b.AppendLine("A clean snapshot does not rule out intermittent problems.");
			return b.ToString();
		}

		private static string SafeMachineName()
		{
			// A fallback text keeps bundle.json and manifest.txt buildable if the machine name
			// can't be read.
			try { return Environment.MachineName; }
			catch { return "(unknown)"; }
		}

		private static string Truncate(string value, int max)
		{
			// Counts UTF-16 chars, not bytes. Null or short values come back unchanged, and a cut
			// value grows by the suffix, so the result can exceed max.
			if (string.IsNullOrEmpty(value) || value.Length <= max)
				return value;
			return value.Substring(0, max) + " …[truncated]";
		}
	}
}
