using System;
using System.IO;
using System.Net;
using Microsoft.Win32;

namespace Dravobex.ContentCentral.HealthService.Monitoring
{
    // One validated registry snapshot. Parsing is separate from transport so administrator
    // errors cannot fall back to a wrong host or an implicit plaintext destination.
    internal sealed class SyslogSettings
    {
        internal const string RegistryPath = @"SOFTWARE\Dravobex\Content Central\Syslog";

        internal string Host;
        internal int Port;
        internal int Facility;
        internal bool Authentication;
        internal bool Activity;
        internal bool Diagnostics;
        internal bool IncludeIdentity;

        internal static SyslogSettings Load(RegistryKey key)
        {
            // A missing Enabled value defaults to 0, so syslog stays off unless explicitly
            // enabled. A value outside 0..1 throws instead of disabling.
            if (key == null || ReadNumber(key, "Enabled", 0, 0, 1) == 0)
                return null;
            // Environment names are not expanded, so a "%VAR%" host is checked literally and
            // rejected.
            string host = key.GetValue("Host", null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
            // Reject hostname syntax Microsoft considers unknown before it reaches a
            // socket connection attempt. A literal address is canonicalized once.
            if (string.IsNullOrWhiteSpace(host) || host.Length > 253 || Uri.CheckHostName(host) == UriHostNameType.Unknown)
                throw new InvalidDataException("Syslog Host must be a DNS name or IP address.");
            IPAddress literal;
            if (IPAddress.TryParse(host, out literal))
                host = literal.ToString();
            var settings = new SyslogSettings
            {
                Host = host,
                Port = ReadNumber(key, "Port", 6514, 1, 65535),
                // Allowed local0..local7 set; local0 when this DWORD is absent.
                Facility = ReadNumber(key, "Facility", 16, 16, 23),
                Authentication = ReadNumber(key, "Authentication", 1, 0, 1) == 1,
                Activity = ReadNumber(key, "Activity", 1, 0, 1) == 1,
                Diagnostics = ReadNumber(key, "Diagnostics", 1, 0, 1) == 1,
                IncludeIdentity = ReadNumber(key, "IncludeIdentity", 0, 0, 1) == 1,
            };
            // Having every category off is an error, not a silent no-op.
            if (!settings.Authentication && !settings.Activity
                && !settings.Diagnostics)
                throw new InvalidDataException(
                    "Enable at least one syslog event category.");
            return settings;
        }

        private static int ReadNumber(RegistryKey key, string name,
            int fallback, int min, int max)
        {
            // The check "value is int" accepts only a DWORD. A string such as "514" stored as
            // REG_SZ throws rather than being parsed.
            object value = key.GetValue(name, fallback);
            if (value is int && (int)value >= min && (int)value <= max)
                return (int)value;
            throw new InvalidDataException("Invalid DWORD for syslog setting " + name + ".");
        }
    }
}
