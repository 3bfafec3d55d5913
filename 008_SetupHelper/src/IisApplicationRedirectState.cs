/*
 * Captures, records, validates and restores the httpRedirect declaration that
 * applicationHost.config holds for one IIS application path. CaptureLocation extracts a standalone
 * location copy from the host XML. CreateReceipt wraps that copy in a receipt bound to a helper
 * version and an optional runtime context, and ReadLocation and ReadApplicationPath unpack a
 * receipt only when those bindings match. RestoreLocation writes a captured declaration back
 * through Microsoft.Web.Administration, then captures it again to confirm. Location fragments pass
 * through ParseLocation, which enforces the single-redirect shape, and EquivalentLocations
 * compares them by meaning rather than text.
 */
using System;
using System.IO;
using System.Xml;

namespace SetupHelper
{
    // Recovery state for the standard IIS httpRedirect location-path format. It deliberately stores
    // only that installer-owned declaration, avoiding peer install records or arbitrary restore data.
    internal static class IisApplicationRedirectState
    {
        /// <summary>
        /// Character limit shared by receipts and location fragments, which works out to 131,072.
        /// </summary>
        internal const int MaximumReceiptCharacters = 128 * 1024;

        /// <summary>
        /// Returns null when no location for the path has an httpRedirect, and throws when more
        /// than one does, even across separate location elements. Path matching trims whitespace
        /// and trailing slashes and ignores case, so 'Site/App/' matches 'site/app'. The copy keeps
        /// the location's own attributes but only the redirect child, so other settings in the same
        /// location are not captured.
        /// </summary>
        internal static string CaptureLocation(string applicationHostXml, string applicationPath)
        {
            if (!ConfigureIis.IsValidApplicationPath(applicationPath))
            {
                throw new ArgumentException("Invalid IIS application path.");
            }
            var document = ConfigureIis.LoadBoundedXml(applicationHostXml, 4L * 1024 * 1024);
            XmlElement existing = null;
            foreach (XmlElement location in document.SelectNodes("/configuration/location[@path]"))
            {
                if (!SamePath(location.GetAttribute("path"), applicationPath))
                {
                    continue;
                }
                foreach (XmlElement redirect in location.SelectNodes("system.webServer/httpRedirect"))
                {
                    if (existing != null)
                    {
                        throw new InvalidDataException("Ambiguous IIS redirect declarations.");
                    }
                    var copyDocument = new XmlDocument();
                    existing = (XmlElement)copyDocument.CreateElement("location");
                    copyDocument.AppendChild(existing);
                    foreach (XmlAttribute attribute in location.Attributes)
                    {
                        existing.SetAttribute(attribute.Name, attribute.Value);
                    }
                    // The path is stored in normalized form, so later comparisons do not depend on
                    // how the host file spelled it.
                    existing.SetAttribute("path", NormalizePath(applicationPath));
                    var system = (XmlElement)copyDocument.CreateElement("system.webServer");
                    existing.AppendChild(system);
                    system.AppendChild(copyDocument.ImportNode(redirect, true));
                }
            }
            // Sending the copy through ParseLocation means a redirect that names a configSource is
            // rejected here rather than returned.
            return existing == null ? null : ParseLocation(existing.OuterXml, applicationPath).OuterXml;
        }

        internal static string CreateReceipt(
            string applicationPath,
            string runtimeContext,
            string helperVersion,
            string locationXml)
        {
            if (!ConfigureIis.IsValidApplicationPath(applicationPath))
            {
                throw new ArgumentException("Invalid IIS application path.");
            }
            // runtimeContext must be null or exactly 64 hex digits. Null is stored as an empty
            // string, which ParseReceipt matches against a null argument.
            if (runtimeContext != null &&
                (runtimeContext.Length != 64 ||
                 !Array.TrueForAll(runtimeContext.ToCharArray(), c => Uri.IsHexDigit(c))))
            {
                throw new InvalidDataException("Invalid installer attempt binding.");
            }
            Version version;
            if (!Version.TryParse(helperVersion, out version))
            {
                throw new InvalidDataException("Invalid installer version binding.");
            }
            var output = new XmlDocument();
            var root = output.CreateElement("applicationRedirectRecovery");
            output.AppendChild(root);
            root.SetAttribute("format", "2");
            root.SetAttribute("application", NormalizePath(applicationPath));
            // The version is stored as the parsed value's ToString, so '01.2' becomes '1.2'.
            // ParseReceipt compares it ordinally, so readers must pass the same canonical text.
            root.SetAttribute("helperVersion", version.ToString());
            root.SetAttribute("runtimeContext", runtimeContext ?? string.Empty);
            // Each receipt gets a fresh GUID; ParseReceipt only checks that the GUID parses.
            root.SetAttribute("id", Guid.NewGuid().ToString("D"));
            if (locationXml != null)
            {
                var location = ParseLocation(locationXml, applicationPath);
                root.AppendChild(output.ImportNode(location, true));
            }
            // The size check covers the whole serialized receipt, including any embedded location.
            if (output.OuterXml.Length > MaximumReceiptCharacters)
            {
                throw new InvalidDataException("IIS redirect recovery exceeds its limit.");
            }
            return output.OuterXml;
        }

        /// <summary>
        /// Returns null both when the receipt belongs to another application and when it recorded
        /// no redirect. Mismatched bindings throw instead.
        /// </summary>
        internal static string ReadLocation(
            string receiptXml,
            string applicationPath,
            string runtimeContext,
            string helperVersion)
        {
            var root = ParseReceipt(receiptXml, runtimeContext, helperVersion);
            if (!SamePath(root.GetAttribute("application"), applicationPath))
            {
                return null;
            }
            var locations = root.SelectNodes("location");
            if (locations.Count > 1)
            {
                throw new InvalidDataException("Ambiguous recovery location.");
            }
            return locations.Count == 0 ? null : ParseLocation(locations[0].OuterXml, applicationPath).OuterXml;
        }

        internal static string ReadApplicationPath(string receiptXml, string runtimeContext, string helperVersion)
        {
            return ParseReceipt(receiptXml, runtimeContext, helperVersion).GetAttribute("application");
        }

        private static XmlElement ParseReceipt(string receiptXml, string runtimeContext, string helperVersion)
        {
            var document = ConfigureIis.LoadBoundedXml(receiptXml, MaximumReceiptCharacters);
            var root = document.DocumentElement;
            Guid id;
            // Every failed check gives the same error. The checks are: wrong root, a format other
            // than '2', an unparsable id, an invalid stored path, a runtime context that differs
            // beyond letter case, or a helper version that differs at all.
            if (root == null ||
                root.Name != "applicationRedirectRecovery" ||
                root.GetAttribute("format") != "2" ||
                !Guid.TryParse(root.GetAttribute("id"), out id) ||
                !ConfigureIis.IsValidApplicationPath(root.GetAttribute("application")) ||
                !string.Equals(
                    root.GetAttribute("runtimeContext"),
                    runtimeContext ?? string.Empty,
                    StringComparison.OrdinalIgnoreCase) ||
                !string.Equals(
                    root.GetAttribute("helperVersion"),
                    helperVersion,
                    StringComparison.Ordinal))
            {
                throw new InvalidDataException("IIS redirect recovery belongs to a different installer attempt.");
            }
            return root;
        }

        /// <summary>
        /// Accepts only a location root whose path matches and whose single child element is
        /// system.webServer, holding exactly one child element, httpRedirect. Comments and text
        /// nodes are not counted by '*'. Returns the parsed element, whose attributes the other
        /// methods read.
        /// </summary>
        internal static XmlElement ParseLocation(string locationXml, string applicationPath)
        {
            var document = ConfigureIis.LoadBoundedXml(locationXml, MaximumReceiptCharacters);
            var location = document.DocumentElement;
            if (location == null ||
                location.Name != "location" ||
                !SamePath(location.GetAttribute("path"), applicationPath) ||
                location.SelectNodes("system.webServer/httpRedirect").Count != 1 ||
                location.SelectNodes("system.webServer/*").Count != 1 ||
                location.SelectNodes("*").Count != 1)
            {
                throw new InvalidDataException("Invalid scoped IIS redirect recovery.");
            }
            var redirect = (XmlElement)location.SelectSingleNode("system.webServer/httpRedirect");
            if (redirect.HasAttribute("configSource"))
            {
                throw new InvalidDataException("An IIS location redirect cannot reference an external configuration file.");
            }
            return location;
        }

        /// <summary>
        /// Does nothing when the current declaration is already equivalent. Otherwise any existing
        /// redirect section for the path is deleted and committed first. A second ServerManager
        /// session then writes the inheritance flag, the override mode, the redirect attributes and
        /// each child element, and commits. Capturing the file again and comparing with
        /// EquivalentLocations is the only success check; a mismatch throws with the changes
        /// already committed.
        /// </summary>
        internal static void RestoreLocation(string applicationHostPath, string applicationPath, string locationXml)
        {
            var expected = ParseLocation(locationXml, applicationPath);
            var hostXml = File.ReadAllText(applicationHostPath);
            var current = CaptureLocation(hostXml, applicationPath);
            if (!string.IsNullOrEmpty(current))
            {
                if (EquivalentLocations(locationXml, current, applicationPath))
                {
                    return;
                }
                using (var manager = new Microsoft.Web.Administration.ServerManager(applicationHostPath))
                {
                    var configuration = manager.GetApplicationHostConfiguration();
                    var section = configuration.GetSection("system.webServer/httpRedirect", applicationPath);
                    section.Delete();
                    manager.CommitChanges();
                }
            }
            using (var manager = new Microsoft.Web.Administration.ServerManager(applicationHostPath))
            {
                var configuration = manager.GetApplicationHostConfiguration();
                var section = configuration.GetSection("system.webServer/httpRedirect", applicationPath);
                // A missing inheritInChildApplications means true, matching Inheritance below.
                // Values are lowercased first because XmlConvert.ToBoolean accepts only lowercase
                // true or false, or 1 or 0.
                section.SetMetadata(
                    "inheritInChildApplications",
                    !expected.HasAttribute("inheritInChildApplications") ||
                    XmlConvert.ToBoolean(expected.GetAttribute("inheritInChildApplications").ToLowerInvariant()));
                // overrideMode takes precedence over allowOverride. allowOverride 'true' maps to
                // Allow and 'false' to Deny, and having neither attribute gives Inherit.
                // Enum.Parse ignores case, so 'allow' works.
                var exactOverrideMode = expected.GetAttribute("overrideMode");
                if (exactOverrideMode.Length == 0 && expected.HasAttribute("allowOverride"))
                {
                    exactOverrideMode = XmlConvert.ToBoolean(
                        expected.GetAttribute("allowOverride").ToLowerInvariant()) ? "Allow" : "Deny";
                }
                section.OverrideMode = exactOverrideMode.Length == 0
                    ? Microsoft.Web.Administration.OverrideMode.Inherit
                    : (Microsoft.Web.Administration.OverrideMode)Enum.Parse(
                        typeof(Microsoft.Web.Administration.OverrideMode),
                        exactOverrideMode,
                        true);
                var redirect = (XmlElement)expected.SelectSingleNode("system.webServer/httpRedirect");
                SetAttributes(section, redirect);
                // Only element children become collection entries, added in document order.
                foreach (XmlNode child in redirect.ChildNodes)
                {
                    var element = child as XmlElement;
                    if (element == null)
                    {
                        continue;
                    }
                    var collection = section.GetCollection();
                    var added = collection.CreateElement(element.Name);
                    SetAttributes(added, element);
                    collection.Add(added);
                }
                manager.CommitChanges();
            }
            var restored = CaptureLocation(File.ReadAllText(applicationHostPath), applicationPath);
            if (!EquivalentLocations(locationXml, restored, applicationPath))
            {
                throw new InvalidOperationException(
                    "IIS redirect restoration did not preserve the captured declaration.");
            }
        }

        /// <summary>
        /// Attributes whose names start with 'lock' go into element metadata rather than values:
        /// lockItem as a bool, the others as their text. Other attributes are looked up by name on
        /// the element and converted from text when the schema type is bool.
        /// </summary>
        private static void SetAttributes(
            Microsoft.Web.Administration.ConfigurationElement target,
            XmlElement source)
        {
            foreach (XmlAttribute attribute in source.Attributes)
            {
                if (attribute.Name.StartsWith("lock", StringComparison.Ordinal))
                {
                    object lockValue = attribute.Name == "lockItem"
                        ? (object)XmlConvert.ToBoolean(attribute.Value.ToLowerInvariant())
                        : attribute.Value;
                    target.SetMetadata(attribute.Name, lockValue);
                    continue;
                }
                var existing = target.GetAttribute(attribute.Name);
                var value = existing.Schema.Type == "bool"
                    ? (object)XmlConvert.ToBoolean(attribute.Value.ToLowerInvariant())
                    : attribute.Value;
                existing.Value = value;
            }
        }

        /// <summary>
        /// Two nulls are equal and a single null is not. Otherwise both fragments must parse for
        /// the path, and they match when inheritance, delegation and the redirect element tree all
        /// agree. For example, allowOverride 'true' and overrideMode 'Allow' count as the same
        /// delegation.
        /// </summary>
        internal static bool EquivalentLocations(
            string expectedXml,
            string actualXml,
            string applicationPath)
        {
            if (expectedXml == null || actualXml == null)
            {
                return expectedXml == actualXml;
            }
            var expected = ParseLocation(expectedXml, applicationPath);
            var actual = ParseLocation(actualXml, applicationPath);
            if (Inheritance(expected) != Inheritance(actual) ||
                Delegation(expected) != Delegation(actual))
            {
                return false;
            }
            return SameElement(
                expected.SelectSingleNode("system.webServer/httpRedirect") as XmlElement,
                actual.SelectSingleNode("system.webServer/httpRedirect") as XmlElement);
        }

        private static bool Inheritance(XmlElement location)
        {
            return !location.HasAttribute("inheritInChildApplications") ||
                   XmlConvert.ToBoolean(location.GetAttribute("inheritInChildApplications").ToLowerInvariant());
        }

        /// <summary>
        /// Reduces delegation to lowercase text. An explicit overrideMode is only lowercased, so
        /// overrideMode 'Inherit' equals having neither attribute.
        /// </summary>
        private static string Delegation(XmlElement location)
        {
            if (location.HasAttribute("overrideMode"))
            {
                return location.GetAttribute("overrideMode").ToLowerInvariant();
            }
            if (!location.HasAttribute("allowOverride"))
            {
                return "inherit";
            }
            return XmlConvert.ToBoolean(location.GetAttribute("allowOverride").ToLowerInvariant())
                ? "allow"
                : "deny";
        }

        /// <summary>
        /// Compares the name, the attribute count and each attribute value, then the element
        /// children pairwise in order, so reordered children count as unequal. The four flag
        /// attributes compare as parsed booleans, so 'True' equals 'true' and '1' equals 'true'.
        /// httpResponseStatus ignores case, and every other attribute must match exactly.
        /// </summary>
        private static bool SameElement(XmlElement first, XmlElement second)
        {
            if (first == null || second == null || first.Name != second.Name ||
                first.Attributes.Count != second.Attributes.Count)
            {
                return false;
            }
            foreach (XmlAttribute attribute in first.Attributes)
            {
                if (!second.HasAttribute(attribute.Name))
                {
                    return false;
                }
                if (attribute.Name == "enabled" || attribute.Name == "exactDestination" ||
                    attribute.Name == "childOnly" || attribute.Name == "lockItem")
                {
                    if (XmlConvert.ToBoolean(attribute.Value.ToLowerInvariant()) !=
                        XmlConvert.ToBoolean(second.GetAttribute(attribute.Name).ToLowerInvariant()))
                    {
                        return false;
                    }
                }
                else
                {
                    bool ignoreCase = attribute.Name == "httpResponseStatus";
                    if (!string.Equals(
                        attribute.Value,
                        second.GetAttribute(attribute.Name),
                        ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
            }
            var firstChildren = first.SelectNodes("*");
            var secondChildren = second.SelectNodes("*");
            if (firstChildren.Count != secondChildren.Count)
            {
                return false;
            }
            for (int index = 0; index < firstChildren.Count; index++)
            {
                if (!SameElement((XmlElement)firstChildren[index], (XmlElement)secondChildren[index]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool SamePath(string first, string second)
        {
            return string.Equals(
                NormalizePath(first),
                NormalizePath(second),
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null becomes empty, and surrounding whitespace and every trailing slash are removed, so
        /// ' App// ' becomes 'App'.
        /// </summary>
        private static string NormalizePath(string value)
        {
            return (value ?? string.Empty).Trim().TrimEnd('/');
        }
    }
}
