/*
 * Converts between the legacy pair of SSL and TLS booleans and SmtpConnectionSecurity, and
 * validates SMTP host strings. When both flags are set, the mode can be resolved only from a port,
 * so callers usually find that port first with TryParseEndpoint or EffectivePort and then pass it
 * to FromFlags or TryFromFlags. ToFlags maps back the other way, giving at most one flag set.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Globalization;

namespace Dravobex.ContentCentral.BusinessObjects {

    public static class SmtpConnectionSecurityMap {

        /// <summary>
        /// Maps SSL alone to SslTls and TLS alone to StartTls, with neither giving None; for both,
        /// use the overload that takes a port.
        /// </summary>
        public static SmtpConnectionSecurity FromFlags(bool useSsl, bool useTls) {
            if (useSsl && useTls) {
                throw new InvalidOperationException("Both SSL and TLS are enabled. " +
                                                    "An effective SMTP port is required to resolve the connection mode.");
            }
            if (useSsl) return SmtpConnectionSecurity.SslTls;
            if (useTls) return SmtpConnectionSecurity.StartTls;
            return SmtpConnectionSecurity.None;
        }

        // When both SSL and TLS are enabled, only a recognised port can resolve the connection mode.
        public static SmtpConnectionSecurity FromFlags(bool useSsl, bool useTls, int effectivePort) {
            // Throws only when TryFromFlags cannot resolve the mode, that is, when both flags are
            // set and the port is not 25, 465, 587 or 2525.
            if (TryFromFlags(useSsl, useTls, effectivePort, out var security))
                return security;

            throw new InvalidOperationException(string.Format(
                                                              "The legacy SMTP settings enable both SSL and TLS, and port {0} does not identify " +
                                                              "which connection mode to use. Select STARTTLS or SSL/TLS and save the settings.",
                                                              effectivePort));
        }

        /// <summary>
        /// Returns false only when both flags are set and the port is not recognised; every
        /// single-flag or no-flag input succeeds whatever the port.
        /// </summary>
        public static bool TryFromFlags(bool useSsl, bool useTls, int effectivePort,
                                        out SmtpConnectionSecurity security) {
            if (useSsl && useTls) {
                // Ports 25, 587 and 2525 mean STARTTLS, and 465 means implicit SSL/TLS. For
                // example, both flags with port 465 give SslTls.
                switch (effectivePort) {
                    case 587:
                    case 2525:
                    case 25:
                        security = SmtpConnectionSecurity.StartTls;
                        return true;
                    case 465:
                        security = SmtpConnectionSecurity.SslTls;
                        return true;
                    default:
                        // An out parameter must be assigned even on failure; None here carries no
                        // meaning when false is returned.
                        security = SmtpConnectionSecurity.None;
                        return false;
                }
            }
            security = useSsl ? SmtpConnectionSecurity.SslTls
                : useTls ? SmtpConnectionSecurity.StartTls
                : SmtpConnectionSecurity.None;
            return true;
        }

        /// <summary>
        /// Parses and validates the supported SMTP endpoint forms without muting exceptions.
        /// Accepts DNS or IPv4 host[:port] plus bracketed IPv6 host[:port]; unbracketed IPv6 literals are rejected.
        /// </summary>
        public static bool TryParseEndpoint(string smtpHost, int configuredPort,
                                            out string host, out int effectivePort,
                                            out string validationError) {
            // effectivePort starts as the configured port, and only a port written in the host
            // string replaces it.
            host = null;
            effectivePort = configuredPort;
            validationError = null;

            if (!IsValidPort(configuredPort)) {
                validationError = "SMTP port must be between 1 and 65535.";
                return false;
            }

            // A null or whitespace-only host becomes empty and is rejected, but only after the
            // configured port has been checked.
            string rawHost = (smtpHost ?? string.Empty).Trim();
            if (rawHost.Length == 0) {
                validationError = "Enter an outgoing mail server.";
                return false;
            }

            if (rawHost[0] == '[') {
                int closingBracket = rawHost.IndexOf(']');
                // The index is -1 when there is no ']' and 1 for "[]", and both are malformed; it
                // cannot be 0, because index 0 holds '['.
                if (closingBracket <= 1) {
                    validationError = "The bracketed IPv6 SMTP server is malformed.";
                    return false;
                }

                // For "[2001:db8::1]:587", closingBracket is 12, so this gives "2001:db8::1", and
                // the remainder ":587" sets effectivePort to 587.
                string bracketedAddress = rawHost.Substring(1, closingBracket - 1);
                if (!IPAddress.TryParse(bracketedAddress, out var address) ||
                    address.AddressFamily != AddressFamily.InterNetworkV6) {
                    validationError = "The bracketed SMTP server must contain a valid IPv6 address.";
                    return false;
                }

                string remainder = rawHost.Substring(closingBracket + 1);
                // Anything after ']' must be ':' followed by a valid port, so "[::1]x" and
                // "[::1]:" are both rejected.
                if (remainder.Length > 0 &&
                    (remainder[0] != ':' || !TryParsePort(remainder.Substring(1), out effectivePort))) {
                    validationError = "The SMTP server port must be a number between 1 and 65535.";
                    return false;
                }

                // The returned host has no brackets.
                host = bracketedAddress;
                return true;
            }

            int firstColon = rawHost.IndexOf(':');
            if (firstColon >= 0) {
                // A second colon means an unbracketed IPv6 literal such as "2001:db8::1", which is
                // rejected, not split.
                if (rawHost.IndexOf(':', firstColon + 1) >= 0) {
                    validationError = "IPv6 SMTP servers must be enclosed in brackets, for example [2001:db8::1]:587.";
                    return false;
                }

                // For "mail.example.com:25", host is "mail.example.com" and effectivePort is 25.
                host = rawHost.Substring(0, firstColon);
                if (!TryParsePort(rawHost.Substring(firstColon + 1), out effectivePort)) {
                    validationError = "The SMTP server port must be a number between 1 and 65535.";
                    return false;
                }
            } else {
                host = rawHost;
            }

            // On failure, host is reset to null, so no unchecked value is returned.
            if (!IsValidDnsNameOrIpv4Address(host)) {
                validationError = "The outgoing mail server must be a valid DNS name, IPv4 address, or bracketed IPv6 address.";
                host = null;
                return false;
            }

            return true;
        }

        private static bool IsValidDnsNameOrIpv4Address(string host) {
            // Strict dotted-quad IPv4, not every form IPAddress.TryParse accepts.
            if (IPAddress.TryParse(host, out var address) && address.AddressFamily == AddressFamily.InterNetwork) {
                var octets = host.Split('.');
                if (octets.Length != 4) return false;
                foreach (string octet in octets) {
                    if (octet.Length == 0 || octet.Length > 3 ||
                        (octet.Length > 1 && octet[0] == '0') ||
                        !int.TryParse(octet, NumberStyles.None, CultureInfo.InvariantCulture, out int value) ||
                        value < 0 || value > 255) return false;
                }
                return true;
            }

            // One trailing root dot is allowed: "mail.example.com." is checked as
            // "mail.example.com", while host keeps its dot.
            string validated = host.EndsWith(".", StringComparison.Ordinal)
                ? host.Substring(0, host.Length - 1) : host;
            if (validated.Length == 0 || validated.Length > 253) return false;

            // Dotted-numeric yet not a valid IPv4 address is not a valid DNS name either.
            bool dottedNumeric = validated.IndexOf('.') >= 0;
            foreach (char c in validated)
                if (c != '.' && (c < '0' || c > '9')) { dottedNumeric = false; break; }
            if (dottedNumeric) return false;

            // Each label must have 1 to 63 ASCII letters, digits or hyphens and must not start or
            // end with a hyphen; an empty label, as in "a..b", fails.
            foreach (string label in validated.Split('.')) {
                if (label.Length == 0 || label.Length > 63 ||
                    !IsAsciiLetterOrDigit(label[0]) || !IsAsciiLetterOrDigit(label[label.Length - 1]))
                    return false;
                foreach (char c in label)
                    if (!IsAsciiLetterOrDigit(c) && c != '-')
                        return false;
            }
            return true;
        }

        private static bool IsAsciiLetterOrDigit(char character) {
            return (character >= 'a' && character <= 'z') ||
                   (character >= 'A' && character <= 'Z') ||
                   (character >= '0' && character <= '9');
        }

        public static bool IsValidPort(int port) {
            return port >= 1 && port <= 65535;
        }

        /// <summary>
        /// NumberStyles.None rejects signs and whitespace, so " 587" and "+587" fail, as does
        /// anything outside 1 to 65535.
        /// </summary>
        private static bool TryParsePort(string text, out int port) {
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out port) && IsValidPort(port);
        }

        /// <summary>
        /// Returns the port that will effectively be contacted: a port in the endpoint itself
        /// (host:port, IPv4 or bracketed IPv6) wins over the configured port, for example
        /// "smtp.example.com:587" or "[2001:db8::1]:587".
        /// </summary>
        public static int EffectivePort(string smtpHost, int configuredPort) {
            // With no host, only the configured port is checked, and an invalid one throws.
            if (string.IsNullOrWhiteSpace(smtpHost)) {
                if (!IsValidPort(configuredPort))
                    throw new ArgumentOutOfRangeException(nameof(configuredPort), configuredPort,
                                                          "SMTP port must be between 1 and 65535.");
                return configuredPort;
            }

            // The parser's validation message becomes the ArgumentException text.
            if (!TryParseEndpoint(smtpHost, configuredPort, out _, out int effectivePort,
                                  out string validationError))
                throw new ArgumentException(validationError, nameof(smtpHost));

            return effectivePort;
        }

        public static void ToFlags(SmtpConnectionSecurity security, out bool useSsl, out bool useTls) {
            // Enum.IsDefined rejects cast values that are not defined members, so None, StartTls
            // and SslTls are the only inputs that produce flags.
            if (!Enum.IsDefined(typeof(SmtpConnectionSecurity), security))
                throw new ArgumentOutOfRangeException(nameof(security), security,
                                                      "Connection security must be None, STARTTLS or SSL/TLS.");
            useSsl = security == SmtpConnectionSecurity.SslTls;
            useTls = security == SmtpConnectionSecurity.StartTls;
        }
    }
}
