/*
 * Gathers version evidence for the install into one "version-evidence" section. It reads the
 * application itself, HKLM product keys, uninstall entries, service executables, the web bin
 * assemblies and a database schema marker, and adds SHA-256 fingerprints of configuration files.
 * Collect runs seven collectors in a fixed order against one shared SectionResult and one
 * VersionFact list; only the first four add facts, and that list is returned through the out
 * parameter. Each collector records its own failures as parts, so a broken source leaves the
 * others intact. Before any service executable or config file is read, it must lie on a fixed
 * local drive with no reparse point on its path.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.AppCode.Diagnostics
{
    /// <summary>
    /// Layer 3 — Version evidence from FIVE independent sources rendered as ONE
    /// joined section. A version that *disagrees with itself somewhere* is the
    /// invisible-rot signal a single source hides.
    ///
    /// <para>
    /// <b>Service binary vs product version.</b> In the 7.6.* line the service
    /// and DLL file versions are pinned by assembly policy and legitimately
    /// differ from the product version — that difference is declared, not a fault.
    /// They are therefore compared with EACH OTHER and surfaced in full, but the
    /// UI states the service file versions are not comparable to the product
    /// version.
    /// </para>
    /// </summary>
    public static class VersionEvidenceCollector
    {
        /// <summary>
        /// Caps how many bin DLLs are listed. The cap is applied after the name filter and the
        /// alphabetical sort, so the first 200 matching names in ordinal, case-insensitive order
        /// are kept.
        /// </summary>
        private const int MaxWebAssemblies = 200;

        /// <summary>
        /// 4,194,304 bytes is 4 MiB. A config file larger than this is reported as "too-large" and
        /// is not hashed.
        /// </summary>
        private const long MaxFingerprintBytes = 4194304L;

        /// <summary>Only the windows installer services that must exist on a Windows install.</summary>
        private static readonly string[] RequiredServiceNames = new[]
        {
            "AdmCCCaptureSvc",
            "AdmCCCatalogSvc",
            "AdmCCWorkflowSvc",
            "AdmCCIntegrationSvc",
            "AdmCCHealthSvc"
        };

        /// <summary>Service names that identify the semantic-search provider strategy.</summary>
        private static readonly string[] OptionalProviderServiceNames = new[]
        {
            "DravobexCCSemantic",
            "DravobexCCComponentSvc",
            "DravobexCCSemanticPostgres"
        };

        /// <summary>
        /// Matched anywhere in a DLL file name, ignoring case. A bin file matching none of these
        /// words is left out of the web-assemblies part.
        /// </summary>
        private static readonly Regex CcAssemblyPattern = new Regex(
            "Dravobex|BusinessObjects|CCWeb|ContentCentral",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Only value names whose NAME is on this fixed allowlist are read out of
        // the registry, so a stray install secret authored under the same key can
        // never reach the bundle.
        private static readonly string[] RegistryValueAllowlist = new[]
        {
            "Version",
            "ProductVersion",
            "DisplayVersion",
            "CurrentVersion",
            "Build",
            "SchemaVersion"
        };

        /// <summary>
        /// One configuration file to fingerprint. A null Path means its location could not be
        /// resolved, and it is reported as "missing". Required decides whether a problem with this
        /// file fails the whole part or only makes it partial.
        /// </summary>
        private sealed class FingerprintDefinition
        {
            public string Name;
            public string Path;
            public bool Required;
        }

        /// <summary>
        /// Parts render in the order the collectors run here. Comparable on each fact marks whether
        /// it may be compared with the product version. versionFacts is assigned only after every
        /// collector has returned.
        /// </summary>
        public static SectionResult Collect(out List<VersionFact> versionFacts)
        {
            List<VersionFact> facts = new List<VersionFact>();

            SectionResult section = new SectionResult
            {
                Key = "version-evidence",
                Label = "Version evidence (5 sources) and configuration fingerprints",
                FileName = "version-evidence.txt"
            };

            CollectAppVersion(section, facts);
            CollectRegistry(section, facts);
            CollectUninstall(section, facts);
            CollectServiceBinaries(section, facts);
            CollectWebAssemblies(section);
            CollectDbSchema(section);
            CollectConfigFingerprints(section);

            section.Text = RenderText(section);
            versionFacts = facts;
            return section;
        }

        // ---------------------------------------------------------------- sources

        private static void CollectAppVersion(SectionResult section, List<VersionFact> facts)
        {
            // The application version is always treated as comparable. If the call throws, no fact
            // is added and the part records only the exception type.
            try
            {
                string v = TheSystem.GetVersion(4);
                facts.Add(new VersionFact { Source = "application", Version = v, Comparable = true });
                section.AddPart("application-version", "collected", null, null, new { version = v });
            }
            catch (Exception ex)
            {
                section.AddPart("application-version", "failed", "probe-failed",
                    ex.GetType().Name, null);
            }
        }

        private static void CollectRegistry(SectionResult section, List<VersionFact> facts)
        {
            try
            {
                List<object> entries = new List<object>();
                // Snapshots the fact count so the status below reflects whether this collector
                // found version values, not facts added by earlier sources.
                int added = facts.Count;
                // Both registry views and both key spellings are tried, up to four keys. A value
                // present in both views is listed, and added as a fact, once per view.
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    foreach (string keyPath in new[]
                    {
                        @"SOFTWARE\Dravobex\Content Central",
                        @"SOFTWARE\Dravobex\ContentCentral"
                    })
                    {
                        using (RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                        using (RegistryKey key = RootKey.OpenSubKey(keyPath))
                        {
                            if (key == null)
                            {
                                continue;
                            }

                            // Only allowlisted names are read. An absent value comes back null and
                            // is skipped.
                            foreach (string valueName in RegistryValueAllowlist)
                            {
                                object raw = key.GetValue(valueName);
                                if (raw == null)
                                {
                                    continue;
                                }
                                string value = raw.ToString();
                                entries.Add(new
                                {
                                    view = view.ToString(),
                                    key = keyPath,
                                    valueName = valueName,
                                    value = value
                                });
                                // Names containing "Version" become facts, while "Build" is listed
                                // but never becomes a fact. Trace: a key holding only Build gives
                                // one entry and no fact, so the part is "not-applicable" yet still
                                // carries that entry.
                                if (valueName.IndexOf("Version", StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    facts.Add(new VersionFact
                                    {
                                        Source = "registry:" + valueName + " (" + view + ")",
                                        Version = value,
                                        Comparable = true
                                    });
                                }
                            }
                        }
                    }
                }
                bool found = facts.Count > added;
                section.AddPart("registry", found ? "collected" : "not-applicable",
                    found ? null : "no-authored-version-values",
                    found ? null : "This installation has no authored HKLM product-version values.",
                    entries);
            }
            catch (Exception ex)
            {
                section.AddPart("registry", "failed", "probe-failed", ex.GetType().Name, null);
            }
        }

        private static void CollectUninstall(SectionResult section, List<VersionFact> facts)
        {
            try
            {
                List<object> entries = new List<object>();
                bool foundRequired = false;
                // Every subkey under Uninstall is examined in both views. Entries with no
                // DisplayName are skipped.
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey uninstallKey = RootKey.OpenSubKey(
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
                    {
                        if (uninstallKey == null)
                        {
                            continue;
                        }
                        foreach (string subName in uninstallKey.GetSubKeyNames())
                        {
                            using (RegistryKey sub = uninstallKey.OpenSubKey(subName))
                            {
                                if (sub == null)
                                {
                                    continue;
                                }
                                string displayName = sub.GetValue("DisplayName") as string;
                                if (string.IsNullOrEmpty(displayName))
                                {
                                    continue;
                                }
                                // An entry is listed if its DisplayName contains "Dravobex" or
                                // "Content Central", ignoring case.
                                if (displayName.IndexOf("Dravobex", StringComparison.OrdinalIgnoreCase) < 0 &&
                                    displayName.IndexOf("Content Central", StringComparison.OrdinalIgnoreCase) < 0)
                                {
                                    continue;
                                }

                                string displayVersion = sub.GetValue("DisplayVersion") as string;
                                entries.Add(new
                                {
                                    view = view.ToString(),
                                    displayName = displayName,
                                    displayVersion = displayVersion,
                                    installDate = sub.GetValue("InstallDate") as string,
                                    installLocation = sub.GetValue("InstallLocation") as string
                                });

                                string normalizedDisplayName = displayName.Trim();
                                // Only an exact, trimmed name of "Dravobex Content Central" or
                                // "Content Central" counts as the main product. For example,
                                // "Dravobex Content Central Client" is listed and can add a
                                // non-comparable fact, but it cannot set foundRequired.
                                bool isMainProduct = normalizedDisplayName.Equals(
                                    "Dravobex Content Central",
                                    StringComparison.OrdinalIgnoreCase) ||
                                    normalizedDisplayName.Equals(
                                    "Content Central",
                                    StringComparison.OrdinalIgnoreCase);
                                // Needs the main product with a non-blank DisplayVersion in either
                                // view. Without it the part is "failed", even when other product
                                // entries were found.
                                foundRequired |= isMainProduct && !string.IsNullOrWhiteSpace(displayVersion);
                                // Facts come only from names containing "Content Central"; a name
                                // with only "Dravobex" in it is listed but adds no fact.
                                if (!string.IsNullOrEmpty(displayVersion) &&
                                    displayName.IndexOf("Content Central", StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    facts.Add(new VersionFact
                                    {
                                        Source = "uninstall:" + displayName,
                                        Version = displayVersion,
                                        Comparable = isMainProduct
                                    });
                                }
                            }
                        }
                    }
                }
                section.AddPart("uninstall-entries", foundRequired ? "collected" : "failed",
                    foundRequired ? null : "main-product-version-missing",
                    foundRequired ? null : "Required Content Central uninstall version evidence is missing.", entries);
            }
            catch (Exception ex)
            {
                section.AddPart("uninstall-entries", "failed", "probe-failed", ex.GetType().Name, null);
            }
        }

        private static void CollectServiceBinaries(SectionResult section, List<VersionFact> facts)
        {
            try
            {
                List<object> entries = new List<object>();
                HashSet<string> foundRequired = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                HashSet<string> unsafeRequired = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // Services are read from the 64-bit registry view only.
                using (RegistryKey RootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey services = RootKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Services"))
                {
                    if (services != null)
                    {
                        string[] installedNames = services.GetSubKeyNames();
                        // Required names come first, then optional provider names, and each is
                        // kept only if a matching subkey exists, ignoring case. An uninstalled
                        // optional service leaves no trace; an uninstalled required one shows up
                        // later in missing.
                        foreach (string name in RequiredServiceNames.Concat(OptionalProviderServiceNames)
                            .Where(expected => installedNames.Contains(expected, StringComparer.OrdinalIgnoreCase)))
                        {
                            using (RegistryKey sub = services.OpenSubKey(name))
                            {
                                // An absent ImagePath gives a null exe, which fails the path
                                // check; the entry's file then comes from imagePath or is null.
                                string imagePath = sub == null ? null : sub.GetValue("ImagePath") as string;
                                string exe = ExtractExecutablePath(imagePath);
                                // A required service counts as found as soon as its subkey exists.
                                // If its binary then fails the checks, it is recorded in
                                // unsafeRequired instead.
                                if (RequiredServiceNames.Contains(name, StringComparer.OrdinalIgnoreCase))
                                {
                                    foundRequired.Add(name);
                                }
                                // IsSafeLocalFile runs first, so File.Exists is reached only for
                                // fixed local paths with no reparse point. An optional service
                                // failing here is listed but does not change the part status.
                                if (!IsSafeLocalFile(exe) || !File.Exists(exe))
                                {
                                    if (RequiredServiceNames.Contains(name, StringComparer.OrdinalIgnoreCase))
                                    {
                                        unsafeRequired.Add(name);
                                    }
                                    entries.Add(new
                                    {
                                        service = name,
                                        file = Path.GetFileName(exe ?? imagePath),
                                        fileVersion = (string)null,
                                        status = "missing-or-unsafe"
                                    });
                                    continue;
                                }
                                FileVersionInfo vi = FileVersionInfo.GetVersionInfo(exe);
                                entries.Add(new
                                {
                                    service = name,
                                    file = Path.GetFileName(exe),
                                    fileVersion = vi.FileVersion,
                                    productVersion = vi.ProductVersion,
                                    lastWriteUtc = File.GetLastWriteTimeUtc(exe)
                                });
                                // The fact carries FileVersion. ProductVersion appears only in the
                                // entry.
                                facts.Add(new VersionFact
                                {
                                    Source = "service:" + name,
                                    Version = vi.FileVersion,
                                    Comparable = false // pinned service file version — NOT the product version
                                });
                            }
                        }
                    }
                }

                // Trace: if AdmCCHealthSvc has no subkey and AdmCCCaptureSvc points to an absent
                // exe, missing holds AdmCCHealthSvc and unsafeRequired holds AdmCCCaptureSvc. The
                // part fails, and its detail lists both names.
                string[] missing = RequiredServiceNames.Where(name => !foundRequired.Contains(name)).ToArray();
                bool foundAll = missing.Length == 0 && unsafeRequired.Count == 0;
                section.AddPart("service-binaries",
                    foundAll ? "collected" : "failed",
                    foundAll ? null : "required-service-evidence-missing",
                    foundAll ? null : "Missing or unsafe required service binaries: " + string.Join(", ", missing.Concat(unsafeRequired).Distinct()),
                    entries);
            }
            catch (Exception ex)
            {
                section.AddPart("service-binaries", "failed", "probe-failed", ex.GetType().Name, null);
            }
        }

        /// <summary>Extracts the executable path from a service ImagePath value.</summary>
        internal static string ExtractExecutablePath(string imagePath)
        {
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                return null;
            }
            // A quoted ImagePath such as "C:\Svc\a.exe" -run returns the text between the quotes,
            // C:\Svc\a.exe. An unquoted value such as C:\Svc\a.exe -run is cut right after the
            // first ".exe", which gives the same path.
            string trimmed = imagePath.Trim();
            if (trimmed.StartsWith("\"", StringComparison.Ordinal))
            {
                int end = trimmed.IndexOf('"', 1);
                // end is 1 for an empty quoted string and -1 when the closing quote is missing;
                // both cases return null.
                if (end <= 1)
                {
                    return null;
                }
                return trimmed.Substring(1, end - 1);
            }
            int exeIndex = trimmed.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            // With no ".exe", or with ".exe" at position 0, the whole trimmed value is returned,
            // arguments included.
            if (exeIndex <= 0)
            {
                return trimmed;
            }
            return trimmed.Substring(0, exeIndex + 4);
        }

        /// <summary>
        /// Returns true only when IsLocalFixedPathCandidate accepts the path and neither the file
        /// nor any ancestor directory up to the root is a reparse point, such as a symbolic link or
        /// junction. Any exception yields false.
        /// </summary>
        internal static bool IsSafeLocalFile(string path)
        {
            if (!IsLocalFixedPathCandidate(path))
            {
                return false;
            }
            try
            {
                string fullPath = Path.GetFullPath(path);
                // The walk starts at the file's directory and follows Parent until it is null. For
                // C:\A\B\x.config it checks B, then A, then C:\.
                for (DirectoryInfo dir = new FileInfo(fullPath).Directory; dir != null; dir = dir.Parent)
                {
                    if ((dir.Attributes & FileAttributes.ReparsePoint) != 0)
                    {
                        return false;
                    }
                }
                return (File.GetAttributes(fullPath) & FileAttributes.ReparsePoint) == 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Requires a non-blank path that normalizes to a non-UNC path whose root drive reports
        /// DriveType.Fixed. Network, removable, optical and RAM drives are rejected, as is any path
        /// that makes GetFullPath, Uri or DriveInfo throw.
        /// </summary>
        internal static bool IsLocalFixedPathCandidate(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            try
            {
                string fullPath = Path.GetFullPath(path);
                if (new Uri(fullPath).IsUnc)
                {
                    return false;
                }
                string root = Path.GetPathRoot(fullPath);
                return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Fixed;
            }
            catch
            {
                return false;
            }
        }

        private static void CollectWebAssemblies(SectionResult section)
        {
            try
            {
                // A null MapPath result and an absent folder both produce a failed part with
                // reason "bin-missing".
                string binPath = HostingEnvironment.MapPath("~/bin");
                if (binPath == null || !Directory.Exists(binPath))
                {
                    section.AddPart("web-assemblies", "failed", "bin-missing", "Web bin folder not found.", null);
                    return;
                }
                // Only DLLs directly inside bin are listed; subfolders are not searched.
                List<object> entries = new DirectoryInfo(binPath)
                    .GetFiles("*.dll")
                    .Where(f => CcAssemblyPattern.IsMatch(f.Name))
                    .OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                    .Take(MaxWebAssemblies)
                    .Select(f =>
                    {
                        // A DLL without a version resource gets a null fileVersion.
                        FileVersionInfo vi = FileVersionInfo.GetVersionInfo(f.FullName);
                        return (object)new
                        {
                            file = f.Name,
                            fileVersion = vi.FileVersion,
                            lastWriteUtc = f.LastWriteTimeUtc
                        };
                    })
                    .ToList();
                section.AddPart("web-assemblies", "collected", null, null, entries);
            }
            catch (Exception ex)
            {
                section.AddPart("web-assemblies", "failed", "probe-failed", ex.GetType().Name, null);
            }
        }

        private static void CollectDbSchema(SectionResult section)
        {
            try
            {
                // Opens its own connection and adds no VersionFact, so the schema version is never
                // part of the comparison facts.
                using (SqlConnection conn = GuardedSql.Open())
                {
                    // The WHERE clause requires ID = 1 and exactly one row in the whole table, so
                    // a table with zero rows or several rows returns nothing.
                    section.Parts.Add(GuardedSql.RunPart(conn, "db-schema-version",
                        "SELECT [Version] FROM [dbo].[admLOAValidation] " +
                        "WHERE [ID] = 1 AND (SELECT COUNT_BIG(*) FROM [dbo].[admLOAValidation]) = 1",
                        reader =>
                        {
                            // A missing row or a NULL Version throws instead of returning a value,
                            // so an absent or ambiguous marker is never reported as a schema
                            // version.
                            if (!reader.Read() || reader.IsDBNull(0))
                            {
                                throw new InvalidOperationException(
                                    "The canonical database schema marker is missing.");
                            }
                            return new { schemaVersion = reader.GetInt32(0) };
                        }));
                }
            }
            catch (Exception ex)
            {
                section.AddPart("db-schema-version", "failed", "query-failed", ex.GetType().Name, null);
            }
        }

        private static void CollectConfigFingerprints(SectionResult section)
        {
            List<FingerprintDefinition> definitions = new List<FingerprintDefinition>();
            // Each path lookup has its own try block. When a lookup throws, its definition is
            // still added with a null Path, so the file is reported as missing rather than
            // silently dropped.
            try
            {
                definitions.Add(new FingerprintDefinition
                {
                    Name = "web.config",
                    Path = HostingEnvironment.MapPath("~/web.config"),
                    Required = true
                });
            }
            catch
            {
                definitions.Add(new FingerprintDefinition { Name = "web.config", Required = true });
            }
            try
            {
                definitions.Add(new FingerprintDefinition
                {
                    Name = "web.sustainsys.saml2.config",
                    Path = HostingEnvironment.MapPath("~/web.sustainsys.saml2.config"),
                    Required = false
                });
            }
            catch
            {
                // Required is left at its default of false here, matching the definition above.
                definitions.Add(new FingerprintDefinition { Name = "web.sustainsys.saml2.config" });
            }
            try
            {
                definitions.Add(new FingerprintDefinition
                {
                    Name = "ConnectionInfo.xml",
                    Path = Path.Combine(TheSystem.CommonAppPath, "ConnectionInfo.xml"),
                    Required = true
                });
            }
            catch
            {
                definitions.Add(new FingerprintDefinition { Name = "ConnectionInfo.xml", Required = true });
            }

            List<object> entries = new List<object>();
            List<string> missingRequired = new List<string>();
            bool anyOptionalMissing = false;
            // Checks run in this order: blank path gives missing, a non-local path gives
            // unsafe-path, an absent file gives missing, a reparse point gives unsafe-path, and
            // over 4 MiB gives too-large. The first failing check records one entry and moves on;
            // only a file passing all five is hashed.
            foreach (FingerprintDefinition definition in definitions)
            {
                try
                {
                    string path = definition.Path;
                    if (string.IsNullOrWhiteSpace(path))
                    {
                        entries.Add(new { name = definition.Name, status = "missing", required = definition.Required });
                        anyOptionalMissing = true;
                        if (definition.Required)
                        {
                            missingRequired.Add(definition.Name);
                        }
                        continue;
                    }
                    // This check comes before File.Exists, so network and removable paths are
                    // rejected without being probed. IsSafeLocalFile comes after, because it needs
                    // an existing file.
                    if (!IsLocalFixedPathCandidate(path))
                    {
                        entries.Add(new { name = definition.Name, status = "unsafe-path", required = definition.Required });
                        anyOptionalMissing = true;
                        if (definition.Required)
                        {
                            missingRequired.Add(definition.Name);
                        }
                        continue;
                    }
                    if (!File.Exists(path))
                    {
                        entries.Add(new { name = definition.Name, status = "missing", required = definition.Required });
                        anyOptionalMissing = true;
                        if (definition.Required)
                        {
                            missingRequired.Add(definition.Name);
                        }
                        continue;
                    }
                    if (!IsSafeLocalFile(path))
                    {
                        entries.Add(new { name = definition.Name, status = "unsafe-path", required = definition.Required });
                        anyOptionalMissing = true;
                        if (definition.Required)
                        {
                            missingRequired.Add(definition.Name);
                        }
                        continue;
                    }

                    FileInfo fi = new FileInfo(path);
                    if (fi.Length > MaxFingerprintBytes)
                    {
                        entries.Add(new { name = definition.Name, status = "too-large", required = definition.Required, bytes = fi.Length });
                        anyOptionalMissing = true;
                        if (definition.Required)
                        {
                            missingRequired.Add(definition.Name);
                        }
                        continue;
                    }

                    string hash;
                    // FileShare.ReadWrite lets the file be hashed while another process holds it
                    // open for writing. The hash is written as 64 lowercase hex characters.
                    using (SHA256 sha256 = SHA256.Create())
                    using (FileStream stream = new FileStream(
                        path,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.ReadWrite))
                    {
                        hash = string.Concat(sha256.ComputeHash(stream).Select(b => b.ToString("x2")));
                    }

                    // The collected entry takes its name from the resolved path's file name rather
                    // than from definition.Name; for these three definitions the two match.
                    entries.Add(new
                    {
                        name = Path.GetFileName(path),
                        status = "collected",
                        required = definition.Required,
                        sha256 = hash,
                        bytes = fi.Length,
                        lastWriteUtc = File.GetLastWriteTimeUtc(path)
                    });
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the checks or the hashing marks only this file
                    // "unreadable", with the exception type, and the loop goes on to the next
                    // definition.
                    entries.Add(new { name = definition.Name, status = "unreadable", required = definition.Required, exceptionType = ex.GetType().Name });
                    anyOptionalMissing = true;
                    if (definition.Required)
                    {
                        missingRequired.Add(definition.Name);
                    }
                }
            }
            // Trace: web.config hashed, the SAML config absent and ConnectionInfo.xml hashed gives
            // "partial" with "optional-fingerprint-unavailable". If ConnectionInfo.xml were absent
            // too, the result is "failed" with "required-fingerprint-missing".
            string status = missingRequired.Count > 0 ? "failed"
                : anyOptionalMissing ? "partial"
                : "collected";
            section.AddPart("config-fingerprints", status,
                missingRequired.Count > 0 ? "required-fingerprint-missing" : anyOptionalMissing ? "optional-fingerprint-unavailable" : null,
                "SHA-256 + length + timestamp only; file contents are never included.", entries);
        }

        // ---------------------------------------------------------------- render

        private static string RenderText(SectionResult section)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("# Version evidence (five independent sources)");
            sb.AppendLine("# NOTE: service/DLL FILE versions are pinned in the 7.6.* line by assembly policy");
            sb.AppendLine("# and legitimately differ from the product version — compare them with each other,");
            sb.AppendLine("# not with the product version.");
            sb.AppendLine();
            // Uses the same part layout as the inventory section: a "## name  [STATUS: reason]"
            // header, an indented detail line, then Data as indented JSON.
            foreach (SectionPart part in section.Parts)
            {
                sb.AppendLine("## " + part.Name + "  [" + part.Status.ToUpperInvariant() +
                              (part.ReasonCode != null ? ": " + part.ReasonCode : "") + "]");
                if (!string.IsNullOrEmpty(part.Detail))
                {
                    sb.AppendLine("   " + part.Detail);
                }
                if (part.Data != null)
                {
                    sb.AppendLine(JsonConvert.SerializeObject(part.Data, Formatting.Indented));
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
