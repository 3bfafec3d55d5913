/*
 * Builds Chilkat email messages from user IDs or plain addresses, sends them through either an
 * SMTP server or an OAuth2 mail provider (Microsoft Graph or Gmail) chosen by the stored mail
 * settings, tests SMTP connection settings, and writes Windows event log entries. A send runs from
 * TrySendEmail or SendEmailAsync into SendEmail. SendEmail reads the settings, validates the SMTP
 * endpoint and security mode, and fills the From fields. It then calls SendSmtpEmailMethod or
 * SendOAuth2EmailMethod, either inline or on a new thread. Outcomes land in a SendEmailResult as a
 * stable code, an administrator message and a detail. Transcripts pass through ScrubDiagnostics
 * before they are shown or logged. The send methods dispose the message they are given, so a
 * message handed to them should not be reused.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects.Google;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public class Messaging
    {
        public const string RelayFaxResponseTrackingPrefix = "CCRFRefId:";

        /// <summary>
        /// The private constructor keeps the class from being instantiated, so every member is
        /// reached statically.
        /// </summary>
        private Messaging() { }

        /// <summary>
        /// Addresses the message to one literal address and copies it to at most one user looked up
        /// by ID. The plain-text and HTML bodies are both added as alternatives.
        /// </summary>
        public static Chilkat.Email CreateEmail(string recipientEmail, Guid ccUser, EmailRecipient from, string subject, string bodyHtml, string bodyText)
        {
            var mail = new Chilkat.Email();
            // A null or empty address adds no To recipient at all. Otherwise the address serves as
            // both display name and address.
            if (!string.IsNullOrEmpty(recipientEmail))
                mail.AddTo(recipientEmail, recipientEmail);

            if (ccUser != Guid.Empty)
            {
                User cUser = new User();
                // A user that fails to load, or has an empty Email, is skipped without any error,
                // so the message can end up with no CC.
                if (cUser.LoadByPrimaryKey(ccUser))
                {
                    if (cUser.Email.Length > 0)
                    {
                        mail.AddCC(cUser.DomainUserName, cUser.Email);
                    }
                }
            }

            // A null sender leaves From blank here. SendEmail later fills an empty FromAddress,
            // and usually FromName, from the mail settings.
            if (from != null)
            {
                mail.FromName = from.FriendlyName;
                mail.FromAddress = from.EmailAddress;
            }
            mail.Subject = subject;
            // Adding both bodies as alternatives lets the receiving client choose HTML or plain
            // text.
            mail.AddHtmlAlternativeBody(bodyHtml);
            mail.AddPlainTextAlternativeBody(bodyText);
            return mail;
        }

        /// <summary>
        /// Wraps the two single IDs into lists and defers to the list overload. Passing Guid.Empty
        /// for both yields a message with no recipients.
        /// </summary>
        public static Chilkat.Email CreateEmail(Guid toUser, Guid ccUser, EmailRecipient from, string subject, string bodyHtml, string bodyText)
        {
            var toUsers = new System.Collections.Generic.List<Guid>();
            if (toUser != Guid.Empty)
                toUsers.Add(toUser);
            var ccUsers = new System.Collections.Generic.List<Guid>();
            if (ccUser != Guid.Empty)
                ccUsers.Add(ccUser);

            return CreateEmail(toUsers, ccUsers, from, subject, bodyHtml, bodyText);
        }

        /// <summary>
        /// Each ID in the To and CC lists is loaded as a User. Its DomainUserName becomes the
        /// display name and its Email the address.
        /// </summary>
        public static Chilkat.Email CreateEmail(System.Collections.Generic.List<Guid> toUsers, System.Collections.Generic.List<Guid> ccUsers, EmailRecipient from, string subject, string bodyHtml, string bodyText)
        {
            Chilkat.Email mail = new Chilkat.Email();
            // A null list is treated as empty. IDs that do not load, or whose Email is empty, are
            // dropped without notice.
            if (toUsers != null)
            {
                foreach (Guid ccUser in toUsers)
                {
                    User cUser = new User();
                    if (cUser.LoadByPrimaryKey(ccUser))
                    {
                        if (cUser.Email.Length > 0)
                        {
                            mail.AddTo(cUser.DomainUserName, cUser.Email);
                        }
                    }
                }
            }

            if (ccUsers != null)
            {
                foreach (Guid ccUser in ccUsers)
                {
                    User cUser = new User();
                    if (cUser.LoadByPrimaryKey(ccUser))
                    {
                        if (cUser.Email.Length > 0)
                        {
                            mail.AddCC(cUser.DomainUserName, cUser.Email);
                        }
                    }
                }
            }

            if (from != null)
            {
                mail.FromName = from.FriendlyName;
                mail.FromAddress = from.EmailAddress;
            }
            mail.Subject = subject;
            mail.AddHtmlAlternativeBody(bodyHtml);
            mail.AddPlainTextAlternativeBody(bodyText);
            return mail;
        }

        /// <summary>
        /// Connects to an outgoing mail server and authenticates without sending anything, returning a result
        /// that has already been placed into a form it is safe to show to the administrator.
        /// </summary>
        public static SmtpTestResult TestSmtpConnection(string host, int port, SmtpConnectionSecurity security, string username, string password)
        {
            // The result starts as not succeeded and echoes the requested host and port. That way
            // even an endpoint rejection reports what was asked for.
            var result = new SmtpTestResult
            {
                Host = host,
                Port = port,
                Succeeded = false
            };

            string resolvedHost;
            int resolvedPort;
            string endpointFailure;
            // The endpoint is checked before any component is created. On rejection,
            // TryParseEndpoint's message becomes the administrator text and no connection is
            // attempted.
            if (!SmtpConnectionSecurityMap.TryParseEndpoint(host, port, out resolvedHost, out resolvedPort, out endpointFailure))
            {
                result.Fail("INVALID_SMTP_ENDPOINT", endpointFailure, null);
                return result;
            }
            // From here on, the result and the component use the resolved host and port rather
            // than the raw input.
            result.Host = resolvedHost;
            result.Port = resolvedPort;

            var component = new Chilkat.MailMan();
            try
            {
                string unlockCode = "CHILKAT_UNLOCK_CODE";
                // The component is unlocked before any of its properties are set or any call is
                // made.
                component.UnlockComponent(unlockCode);

                component.SmtpHost = result.Host;
                component.SmtpPort = result.Port;
                // SslTls means TLS from the first byte and StartTls means upgrading after the
                // greeting. None leaves both switches false, giving an unencrypted session.
                component.SmtpSsl = security == SmtpConnectionSecurity.SslTls;
                component.StartTLS = security == SmtpConnectionSecurity.StartTls;
                component.SmtpUsername = username ?? "";
                component.SmtpPassword = password ?? "";
                // Both timeouts are bounded so that an unresponsive server ends the test instead
                // of hanging the caller.
                component.ConnectTimeout = 10;
                component.ReadTimeout = 10;

                // The first step only opens the session and does not authenticate. That separates
                // an unreachable or mis-secured server from bad credentials.
                bool connected = component.VerifySmtpConnection();
                if (!connected)
                {
                    // Only the copy shown to the administrator is scrubbed. ClassifyFailure reads
                    // the raw transcript because it looks for markers that scrubbing could
                    // replace.
                    string diagnostics = Messaging.ScrubDiagnostics(component.LastErrorText);
                    result.Fail("CONNECT_FAILED", Messaging.DescribeConnectFailure(security, result.Port, Messaging.ClassifyFailure(component.LastErrorText)), diagnostics);
                    // The scrubbed transcript goes both into Detail, through Fail, and into the
                    // separate Diagnostics property.
                    result.Diagnostics = diagnostics;
                    return result;
                }

                // Credentials are tested only when a user name is given. With no user name, a
                // successful connection alone counts as success.
                if (!string.IsNullOrEmpty(username))
                {
                    if (!component.VerifySmtpLogin())
                    {
                        var diagnostics = Messaging.ScrubDiagnostics(component.LastErrorText);
                        result.Fail("AUTH_FAILED", "Connected, but the server rejected the user name and password. Some providers require an app password rather than the account password.", diagnostics);
                        result.Diagnostics = diagnostics;
                        return result;
                    }
                }

                result.Succeeded = true;
            }
            catch (Exception ex)
            {
                // Any throw, including one from unlocking or setting properties, ends as
                // UNEXPECTED with the exception text as the detail.
                result.Fail("UNEXPECTED", "The test could not be completed.", ex.ToString());
            }
            finally
            {
                // Each cleanup call has its own catch, so a failure in one neither skips the other
                // nor replaces the result already set.
                try { component.CloseSmtpConnection(); } catch { }
                try { component.Dispose(); } catch { }
            }

            return result;
        }

        /// <summary>
        /// These are the three readings ClassifyFailure can give a failed connection.
        /// DescribeConnectFailure turns each into advice.
        /// </summary>
        private enum ConnectFailureKind
        {
            Unknown,
            Unreachable,
            TlsHandshake
        }

        /// <summary>
        /// Decides what a failed connection attempt means from the transcript the component kept of it.
        /// </summary>
        private static ConnectFailureKind ClassifyFailure(string lastErrorText)
        {
            // An empty transcript gives Unknown. Otherwise the checks run in order: a TLS failure
            // wins first, then a missing SMTP greeting, and Unknown is left only when the server
            // greeted and no TLS failure appears.
            if (string.IsNullOrEmpty(lastErrorText))
                return ConnectFailureKind.Unknown;

            // Either a 220 reply or a greeting marker shows that the server answered at the SMTP
            // level. That rules out a plain reachability problem.
            bool spokeSmtp =
                lastErrorText.IndexOf("SmtpCmdResp: 220", StringComparison.OrdinalIgnoreCase) >= 0 ||
                lastErrorText.IndexOf("smtpGreeting", StringComparison.OrdinalIgnoreCase) >= 0;

            bool tlsFailure =
                lastErrorText.IndexOf("TLS handshake failed", StringComparison.OrdinalIgnoreCase) >= 0 ||
                lastErrorText.IndexOf("Failed to establish TLS", StringComparison.OrdinalIgnoreCase) >= 0 ||
                lastErrorText.IndexOf("handshake failed", StringComparison.OrdinalIgnoreCase) >= 0;
            // TLS is tested before reachability, so a transcript containing both "handshake
            // failed" and "Failed to connect" is classed TlsHandshake.
            if (tlsFailure)
                return ConnectFailureKind.TlsHandshake;

            bool notReachable =
                lastErrorText.IndexOf("Failed to connect", StringComparison.OrdinalIgnoreCase) >= 0 ||
                lastErrorText.IndexOf("connect failed", StringComparison.OrdinalIgnoreCase) >= 0 ||
                lastErrorText.IndexOf("ConnectFailReason", StringComparison.OrdinalIgnoreCase) >= 0;
            if (notReachable && !spokeSmtp)
                return ConnectFailureKind.Unreachable;

            // Whether or not a connect-failure phrase was found, a transcript without any SMTP
            // greeting is treated as Unreachable.
            if (!spokeSmtp)
                return ConnectFailureKind.Unreachable;

            return ConnectFailureKind.Unknown;
        }

        /// <summary>
        /// Picks one administrator message, and the first matching rule wins. For example, SslTls
        /// on port 587 with kind TlsHandshake yields the "change to STARTTLS" hint rather than the
        /// handshake message, because the port mismatch rule comes first.
        /// </summary>
        private static string DescribeConnectFailure(SmtpConnectionSecurity security, int port, ConnectFailureKind kind)
        {
            // Ports 587, 25 and 2525 are grouped as ports that usually upgrade with STARTTLS, and
            // 465 as the port that usually expects TLS from the start.
            bool isKnownTlsPort = port == 587 || port == 25 || port == 2525;
            bool isKnownDirectPort = port == 465;

            // Unreachable is reported before any security hint, since changing the security mode
            // cannot help if the port never answers.
            if (kind == ConnectFailureKind.Unreachable)
                return $"Could not reach the mail server on port {port}. Check the server name and port, and that this computer is allowed to connect to it.";

            if (security == SmtpConnectionSecurity.SslTls && isKnownTlsPort)
                return $"Could not connect using SSL/TLS on port {port}. Port {port} normally expects STARTTLS. Change Connection security to STARTTLS and try again.";

            if (security == SmtpConnectionSecurity.StartTls && isKnownDirectPort)
                return $"Could not connect using STARTTLS on port {port}. Port {port} normally expects SSL/TLS. Change Connection security to SSL/TLS and try again.";

            // No encryption on any of the four known ports suggests that the server demands
            // encryption.
            if (security == SmtpConnectionSecurity.None && (isKnownTlsPort || isKnownDirectPort))
                return $"Could not connect without encryption on port {port}. This server most likely requires an encrypted connection.";

            if (kind == ConnectFailureKind.TlsHandshake)
                return $"Reached the mail server on port {port}, but could not agree an encrypted connection with it. The server may require a newer version of TLS than this one offers, or a certificate this computer does not trust.";

            // This generic fallback sends the reader to the diagnostic detail carried alongside
            // it.
            return $"Could not open a mail session on port {port}. The detail below is what the mail component reported.";
        }

        /// <summary>
        /// Removes credential-bearing content from a diagnostic transcript before it is displayed.
        ///
        /// <para>Removed lines are replaced rather than cut, so the surrounding conversation stays readable
        /// and it is plain that something was taken out.</para>
        /// </summary>
        public static string ScrubDiagnostics(string text)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(text))
                return text;

            // The text is split only on '\n', so any '\r' stays at the end of lines that are kept.
            var lines = text.Split('\n');
            bool inAuthExchange = false;

            for (int i = 0; i < lines.Length; i++)
            {
                // Matching uses the line without leading whitespace, but a line that is kept is
                // kept as it was, indentation included.
                var line = lines[i].TrimStart();

                // Any line containing "AUTH", in any case, is redacted and starts an
                // authentication exchange. The lines after it are then redacted until the exchange
                // looks finished.
                if (line.IndexOf("AUTH", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lines[i] = "    (redacted)";
                    inAuthExchange = true;
                    continue;
                }

                if (inAuthExchange)
                {
                    // A 235/535/501/504 reply or a MAIL, QUIT or EHLO command closes the exchange.
                    // That line is not redacted here and still goes through the checks below.
                    // Empty lines inside the exchange are kept.
                    if (line.StartsWith("235") || line.StartsWith("535") || line.StartsWith("501") || line.StartsWith("504") || line.StartsWith("MAIL", StringComparison.OrdinalIgnoreCase) || line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase) || line.StartsWith("EHLO", StringComparison.OrdinalIgnoreCase))
                    {
                        inAuthExchange = false;
                    }
                    else if (line.Length > 0)
                    {
                        lines[i] = "    (redacted)";
                        continue;
                    }
                }

                // Lines mentioning unlock or registration codes are redacted, wherever they
                // appear.
                if (line.IndexOf("UnlockPrefix", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    line.IndexOf("unlockCode", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    line.IndexOf("regCode", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lines[i] = "    (redacted)";
                    continue;
                }

                // Password and bearer-token lines are redacted even outside an authentication
                // exchange. Each redacted line becomes one placeholder line, so the line count is
                // unchanged.
                if (line.IndexOf("SmtpPassword", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    line.IndexOf("Password:", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    line.IndexOf("Bearer ", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    line.IndexOf("XOAUTH2", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lines[i] = "    (redacted)";
                    continue;
                }
            }

            var result = string.Join("\n", lines);

            // The joined text is capped at 8000 characters and then gets a marker. A
            // 9000-character transcript comes back as its first 8000 characters plus "\n
            // (truncated)".
            const int maxLength = 8000;
            if (result.Length > maxLength)
                result = result.Substring(0, maxLength) + "\n    (truncated)";

            return result;
        }

        /// <summary>
        /// Sends synchronously and reports through the returned result instead of throwing. It
        /// checks only that the chosen transport is configured, then lets SendEmail fill the same
        /// result.
        /// </summary>
        public static Messaging.SendEmailResult TrySendEmail(Chilkat.Email mail, string eventLogSource, string eventLogMessageHeader, int? attemptsToMake = null)
        {
            var result = new SendEmailResult { Succeeded = false };
            // A null message fails with NO_MESSAGE, and there is nothing to dispose.
            if (mail == null)
            {
                result.Fail("NO_MESSAGE", "There was no message to send.", "mail was null.");
                return result;
            }

            var mailSettings = new XmlKeyedSection.MailSettings();

            // With SMTP, a blank host fails early. With the OAuth2 transport, a blank account user
            // name fails early. Both early failures dispose the message, as the normal send path
            // would.
            if (mailSettings.EmailServerTypeEnum == OutgoingEmailServerType.SMTP)
            {
                if (string.IsNullOrWhiteSpace(mailSettings.SmtpHost))
                {
                    result.Fail("NOT_CONFIGURED", "No outgoing mail server is configured. Set one under Administration > System Settings > Email.", "MailSettings.SmtpHost is empty.");
                    mail.Dispose();
                    return result;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(mailSettings.Username))
                {
                    result.Fail("NOT_CONFIGURED", "Outgoing mail is set to use a connected account, but no account is connected. Check Administration > System Settings > Email.", "OAuth2 outgoing mail selected with no Username configured.");
                    mail.Dispose();
                    return result;
                }
            }

            try
            {
                // The synchronous call lets SendEmail's failures fill this result directly.
                // Anything thrown that escapes the send methods is caught below as SEND_FAILED.
                SendEmail(sendAsync: false, mail, eventLogSource, eventLogMessageHeader, attemptsToMake, overrideFromName: false, result: result);
            }
            catch (Exception ex)
            {
                result.Fail("SEND_FAILED", "The message could not be sent. Check the outgoing mail settings under Administration > System Settings > Email.", ex.ToString());
            }

            // This guard ensures that a failed result always carries an error code, even if no
            // path set one.
            if (!result.Succeeded && string.IsNullOrEmpty(result.ErrorCode))
                result.Fail("SEND_FAILED", "The message could not be sent. Check the outgoing mail settings under Administration > System Settings > Email.", "Send completed without reporting an outcome.");

            return result;
        }

        /// <summary>
        /// Shared by all send entry points. It checks settings, prepares the From fields and a
        /// configured MailMan for SMTP, then runs the transport-specific method either on this
        /// thread or on a new thread.
        /// </summary>
        public static void SendEmail(bool sendAsync, Chilkat.Email mail, string eventLogSource, string eventLogMessageHeader, int? attemptsToMake, bool overrideFromName, Messaging.SendEmailResult result = null)
        {
            if (mail == null)
                return;

            // A result object can only be filled by a synchronous send. An asynchronous send
            // returns before the thread finishes, so combining the two is refused.
            if (sendAsync && result != null)
                throw new ArgumentException("An asynchronous send cannot report a result; call TrySendEmail instead.", "sendAsync");

            XmlKeyedSection.MailSettings mailSettings = new XmlKeyedSection.MailSettings();
            // The transport is chosen once from the settings, and that choice decides both the
            // endpoint checks and which send method runs.
            bool isSmtpMethodToBeUsed = mailSettings.EmailServerTypeEnum == OutgoingEmailServerType.SMTP;

            string smtpHost = mailSettings.SmtpHost;
            int smtpPort = mailSettings.Port;
            if (isSmtpMethodToBeUsed)
            {
                string endpointFailure;
                // Only SMTP needs the endpoint validated. On the OAuth2 path, smtpHost and
                // smtpPort keep the raw settings and are not used.
                if (!SmtpConnectionSecurityMap.TryParseEndpoint(mailSettings.SmtpHost, mailSettings.Port, out smtpHost, out smtpPort, out endpointFailure))
                {
                    if (result != null)
                        result.Fail("INVALID_SMTP_ENDPOINT", endpointFailure, null);
                    Messaging.WriteLogEntry(string.IsNullOrEmpty(eventLogSource) ? "Application" : eventLogSource, "Outgoing SMTP endpoint validation failed: " + endpointFailure, EventLogEntryType.Error);
                    mail.Dispose();
                    return;
                }
            }

            SmtpConnectionSecurity derivedSecurity = SmtpConnectionSecurity.None;
            if (isSmtpMethodToBeUsed)
            {
                // Maps the stored UseSSL and UseTLS flags, together with the resolved port, to one
                // security mode. Per the detail text, this fails when both flags are set on a port
                // it does not recognise.
                if (!SmtpConnectionSecurityMap.TryFromFlags(mailSettings.UseSSL, mailSettings.UseTLS, smtpPort, out derivedSecurity))
                {
                    string detail = $"Legacy SMTP flags were both enabled on unrecognized effective port {smtpPort}.";
                    if (result != null)
                        result.Fail("INVALID_SMTP_SECURITY", "The outgoing mail settings enable both SSL and TLS on a nonstandard port. Select STARTTLS or SSL/TLS in Administration > System Settings > Email.", detail);
                    Messaging.WriteLogEntry(string.IsNullOrEmpty(eventLogSource) ? "Application" : eventLogSource, detail, EventLogEntryType.Error);
                    mail.Dispose();
                    return;
                }
            }

            // When the server-defined sender is enforced, it replaces From, Sender and the bounce
            // address, whatever the caller set.
            if (mailSettings.AlwaysUseServerDefinedFromAddress)
            {
                mail.FromAddress = mailSettings.FromAddress;
                mail.Sender = mailSettings.FromAddress;
                mail.BounceAddress = mailSettings.FromAddress;
            }

            Chilkat.MailMan mailman = null;
            if (isSmtpMethodToBeUsed)
            {
                // The MailMan is created only for SMTP. On the OAuth2 path it stays null and is
                // never touched.
                mailman = new Chilkat.MailMan();

                string unlockCode = "CHILKAT_UNLOCK_CODE";
                mailman.UnlockComponent(unlockCode);
                mailman.SmtpHost = smtpHost;
                mailman.SmtpPort = smtpPort;
                mailman.SmtpSsl = derivedSecurity == SmtpConnectionSecurity.SslTls;
                mailman.StartTLS = derivedSecurity == SmtpConnectionSecurity.StartTls;
                mailman.SmtpUsername = mailSettings.Username;
                mailman.SmtpPassword = mailSettings.PassWordClearText;
            }

            // These defaults run after any enforced address, so they only fill fields that are
            // still empty. FromName is left empty when overrideFromName is true.
            if (mail.FromAddress.Length < 1)
                mail.FromAddress = mailSettings.FromAddress;

            if (mail.FromName.Length < 1 && overrideFromName == false)
                mail.FromName = mailSettings.FromName;

            // Both handlers capture the prepared objects, and the send methods dispose them when
            // they finish.
            ThreadStart sendEmailMethodHandler;
            if (isSmtpMethodToBeUsed)
            {
                sendEmailMethodHandler = () =>
                {
                    SendSmtpEmailMethod(mailman, mail, eventLogSource, eventLogMessageHeader, attemptsToMake, result);
                };
            }
            else
            {
                sendEmailMethodHandler = () =>
                {
                    SendOAuth2EmailMethod(mailSettings, mail, eventLogSource, eventLogMessageHeader, attemptsToMake, result);
                };
            }
            if (sendAsync)
            {
                // On a separate thread, an unhandled exception would end the process, so the
                // wrapper catches it and only logs it. The logging call is itself guarded.
                ThreadStart sendEmailMethodHandlerExceptionHandling = () =>
                {
                    try
                    {
                        sendEmailMethodHandler();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            Messaging.WriteLogEntry(string.IsNullOrEmpty(eventLogSource) ? "Application" : eventLogSource, "Asynchronous email send failed. " + eventLogMessageHeader + " " + ex.ToString(), EventLogEntryType.Error);
                        }
                        catch { }
                    }
                };

                // A foreground thread keeps the process alive until the send completes.
                var t = new Thread(sendEmailMethodHandlerExceptionHandling) { IsBackground = false };
                t.Start();
            }
            else
            {
                // When synchronous, exceptions from the send method reach the caller. TrySendEmail
                // catches them.
                sendEmailMethodHandler();
            }
        }

        /// <summary>
        /// These are fire-and-forget shortcuts with no retry count and no result. They log under
        /// the given source, or under "Application" when no source is given.
        /// </summary>
        public static void SendEmailAsync(Chilkat.Email mail)
        {
            SendEmail(true, mail, null, null, null, false, null);
        }

        public static void SendEmailAsync(Chilkat.Email mail, string eventLogSource, string eventLogMessageHeader)
        {
            SendEmail(true, mail, eventLogSource, eventLogMessageHeader, null, false, null);
        }

        #region SEND EMAIL VIA SMTP

        /// <summary>
        /// Sends through the already configured MailMan, maps the last SMTP status to a result, and
        /// disposes the MailMan and the message at the end.
        /// </summary>
        private static void SendSmtpEmailMethod(Chilkat.MailMan mailman, Chilkat.Email mail, string eventLogSource, string eventLogMessageHeader, int? attemptsToMake, Messaging.SendEmailResult result = null)
        {
            // A null, zero or negative attempt count becomes a single attempt.
            if (attemptsToMake == null || attemptsToMake < 1) attemptsToMake = 1;

            try
            {
                // Attempts stop at the first status 250. With attemptsToMake 3 and statuses 421
                // then 250, two sends happen. Retries follow one another with no pause.
                for (int attemptNum = 1; attemptNum <= attemptsToMake; attemptNum++)
                {
                    mailman.SendEmail(mail);
                    if (mailman.LastSmtpStatus == 250)
                        break;
                }

                if (result != null)
                {
                    if (mailman.LastSmtpStatus == 250)
                    {
                        result.Succeeded = true;
                    }
                    else
                    {
                        int status = mailman.LastSmtpStatus;
                        // Status 0 means no SMTP reply was obtained. The 53x codes are read as
                        // credential problems and the 55x codes as refusals, and any other status
                        // falls to the generic SMTP_ERROR.
                        if (status == 0)
                            result.Fail("CONNECT_FAILED", "Could not reach the outgoing mail server. Check the server address, port and TLS settings under Administration > System Settings > Email.", "SMTP status 0. " + mailman.LastErrorText);
                        else if (status == 535 || status == 530 || status == 534)
                            result.Fail("AUTH_FAILED", "The outgoing mail server rejected the sign-in credentials. Check the user name and password under Administration > System Settings > Email.", "SMTP status " + status + ". " + mailman.LastErrorText);
                        else if (status == 550 || status == 551 || status == 553 || status == 554)
                            result.Fail("RECIPIENT_REJECTED", "The mail server refused the message, usually because a recipient address was rejected or the sender is not allowed to relay.", "SMTP status " + status + ". " + mailman.LastErrorText);
                        else
                            result.Fail("SMTP_ERROR", $"The outgoing mail server refused the message (SMTP status {status}).", "SMTP status " + status + ". " + mailman.LastErrorText);
                    }
                }

                // A failed status is logged only when a source was given. This entry is written
                // straight to EventLog.WriteEntry, not through WriteLogEntry, so it is neither
                // %-escaped nor split.
                if (!string.IsNullOrEmpty(eventLogSource))
                {
                    if (mailman.LastSmtpStatus != 250)
                    {
                        try
                        {
                            string entryText = "";
                            if (!string.IsNullOrEmpty(eventLogMessageHeader))
                                entryText += eventLogMessageHeader.Trim() + " ";
                            // The entry combines the header, the localized status label with its
                            // number, and the scrubbed transcript.
                            entryText += Environment.NewLine + Environment.NewLine + global::Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_SMTPStatus + " " + mailman.LastSmtpStatus;
                            if (!string.IsNullOrEmpty(mailman.LastErrorText))
                                entryText += "; " + Messaging.ScrubDiagnostics(mailman.LastErrorText);
                            EventLog.WriteEntry(eventLogSource, entryText, EventLogEntryType.Error);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                if (result != null)
                    result.Fail("SEND_FAILED", "The message could not be sent. Check the outgoing mail settings under Administration > System Settings > Email.", ex.ToString());

                // A thrown send is always logged, using "Application" when no source was given.
                string entryText = "";
                if (!string.IsNullOrEmpty(eventLogMessageHeader))
                    entryText += eventLogMessageHeader.Trim() + " ";
                entryText += Environment.NewLine + Environment.NewLine + ex.ToString();
                Messaging.WriteLogEntry(string.IsNullOrEmpty(eventLogSource) ? "Application" : eventLogSource, entryText, EventLogEntryType.Error);
            }

            // Cleanup comes after the try/catch, so it runs whether the send succeeded, failed or
            // threw.
            mailman.CloseSmtpConnection();
            mailman.Dispose();
            mail.Dispose();
        }

        #endregion

        #region SEND EMAIL VIA OAUTH2-PROVIDER

        /// <summary>
        /// Sends through Microsoft Graph or Gmail, depending on the configured OAuth2 provider.
        /// Recipients are converted once, and each attempt blocks until the provider call ends.
        /// </summary>
        private static void SendOAuth2EmailMethod(XmlKeyedSection.MailSettings mailSettings, Chilkat.Email mail, string eventLogSource, string eventLogMessageHeader, int? attemptsToMake, Messaging.SendEmailResult result = null)
        {
            // Lazy construction means that only the selected provider's client is built, and only
            // when the first attempt runs.
            var msGraph = new Lazy<MicrosoftGraph>(() =>
            {
                return new MicrosoftGraph(mailSettings.OAuth2DirectoryId, mailSettings.OAuth2ApplicationId, mailSettings.OAuth2ClientSecret, mailSettings.Username, LogHelper.Log);
            });
            // The token generation read here is passed to SaveOAuthTokens when Gmail refreshes its
            // tokens.
            string expectedOAuthTokenGeneration = mailSettings.OAuthTokenGeneration;

            var gmail = new Lazy<Gmail>(() =>
            {
                return new Gmail(false, mailSettings.OAuth2DirectoryId, mailSettings.OAuth2ClientSecret, mailSettings.Username, (accessToken, refreshToken) =>
                {
                    mailSettings.OAuth2AccessToken = accessToken;
                    mailSettings.OAuth2RefreshToken = refreshToken;
                    // After each save, the generation is read again, so a second refresh during
                    // the same send passes the generation left by the previous save.
                    mailSettings.SaveOAuthTokens(expectedOAuthTokenGeneration);
                    expectedOAuthTokenGeneration = mailSettings.OAuthTokenGeneration;
                }, LogHelper.Log, mailSettings.OAuth2AccessToken, mailSettings.OAuth2RefreshToken);
            });

            Func<string[], string[], System.Threading.Tasks.Task> sendEmailHandler;
            // Each handler reads the subject, body, sender and attachments from the message at
            // call time, so attachments are collected again on every attempt.
            switch (mailSettings.OAuth2ProviderEnum)
            {
                case OAuth2ProviderType.Azure:
                    {
                        sendEmailHandler = (to, cc) =>
                        {
                            return msGraph.Value.SendEmail(mail.Subject, mail.Body, mail.FromAddress, to, cc, getAttachments());
                        };
                    }
                    break;
                case OAuth2ProviderType.Gmail:
                    {
                        sendEmailHandler = (to, cc) =>
                        {
                            return gmail.Value.SendEmail(mail.Subject, mail.Body, mail.FromAddress, to, cc, getGmailAttachments());
                        };
                    }
                    break;
                // An unsupported provider throws before the try block. The exception reaches the
                // caller, and the finally below does not run for it.
                default: throw new NotSupportedException("The configured OAuth2 mail provider is not supported.");
            }

            if (attemptsToMake == null || attemptsToMake < 1) attemptsToMake = 1;

            try
            {
                // Recipient lists are built once from the message. A message with no CC gives an
                // empty array.
                var to = convertChilkatMailRecips(mail.NumTo, mail.GetTo);
                var cc = convertChilkatMailRecips(mail.NumCC, mail.GetCC);

                for (var attemptNum = 1; attemptNum <= attemptsToMake; attemptNum++)
                {
                    try
                    {
                        // Task.Run followed by Wait blocks this thread until the provider call
                        // ends. Success marks the result and stops retrying.
                        System.Threading.Tasks.Task.Run(() => sendEmailHandler(to, cc)).Wait();
                        if (result != null) result.Succeeded = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Earlier failures are retried at once and leave no trace. Only the final
                        // failed attempt sets PROVIDER_REJECTED and writes to the event log.
                        if ((attemptNum == attemptsToMake) && (result != null))
                        {
                            // 'Wait()' throws an 'AggregateException' rather than the underlying exception, hence 'GetBaseException'.
                            var rootEx = ex is AggregateException ? ex.GetBaseException() : ex;
                            result.Fail("PROVIDER_REJECTED", "The connected mail account refused the message. Its authorisation may have expired; reconnect it under Administration > System Settings > Email.", rootEx.ToString());
                        }
                        if (attemptNum == attemptsToMake && !string.IsNullOrEmpty(eventLogSource))
                        {
                            try
                            {
                                string entryText = "";
                                if (!string.IsNullOrEmpty(eventLogMessageHeader))
                                    entryText += eventLogMessageHeader.Trim() + " ";
                                entryText += Environment.NewLine + Environment.NewLine + ex.ToString();
                                EventLog.WriteEntry(eventLogSource, entryText, EventLogEntryType.Error);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (result != null)
                    result.Fail("SEND_FAILED", "The message could not be sent. Check the outgoing mail settings under Administration > System Settings > Email.", ex.ToString());

                string entryText = "";
                if (!string.IsNullOrEmpty(eventLogMessageHeader))
                    entryText += eventLogMessageHeader.Trim() + " ";
                entryText += Environment.NewLine + Environment.NewLine + ex.ToString();
                Messaging.WriteLogEntry(string.IsNullOrEmpty(eventLogSource) ? "Application" : eventLogSource, entryText, EventLogEntryType.Error);
            }
            finally
            {
                // The message is disposed once the try block is entered, whether the send
                // succeeded, failed or threw.
                mail.Dispose();
            }

            // Copies each attachment's name, data, content type and content ID, by index, into the
            // Graph attachment form.
            MicrosoftGraph.SendEmailAttachment[] getAttachments()
            {
                var attachments = new System.Collections.Generic.List<MicrosoftGraph.SendEmailAttachment>();
                var count = mail.NumAttachments;
                for (var i = 0; i < count; i++)
                {
                    attachments.Add(new MicrosoftGraph.SendEmailAttachment(mail.GetAttachmentFilename(i), mail.GetAttachmentData(i), mail.GetAttachmentContentType(i), mail.GetAttachmentContentID(i)));
                }
                return attachments.ToArray();
            }

            // This is the same copy as above, but in the Gmail attachment form.
            Google.SendEmailAttachment[] getGmailAttachments()
            {
                var attachments = new System.Collections.Generic.List<Google.SendEmailAttachment>();
                var count = mail.NumAttachments;
                for (var i = 0; i < count; i++)
                {
                    attachments.Add(new Google.SendEmailAttachment(mail.GetAttachmentFilename(i), mail.GetAttachmentData(i), mail.GetAttachmentContentType(i), mail.GetAttachmentContentID(i)));
                }
                return attachments.ToArray();
            }

            // Calls the getter for indexes 0 to recipCount-1. A count of 0 gives an empty array.
            string[] convertChilkatMailRecips(int recipCount, Func<int, string> getter)
            {
                var mailRecips = new string[recipCount];
                for (var i = 0; i < recipCount; i++)
                {
                    mailRecips[i] = getter(i);
                }
                return mailRecips;
            }
        }

        #endregion

        /// <summary>
        /// Writes through a given EventLog instance. The other overload writes by source name
        /// through the static EventLog API.
        /// </summary>
        public static void WriteLogEntry(EventLog eventLog, string message, EventLogEntryType logType)
        {
            WriteLogEntryInternal(eventLog, null, message, logType);
        }

        public static void WriteLogEntry(string eventLogSource, string message, EventLogEntryType logType)
        {
            WriteLogEntryInternal(null, eventLogSource, message, logType);
        }

        private static void WriteLogEntryInternal(EventLog eventLog, string eventLogSource, string message, EventLogEntryType logType)
        {
            // NOTE: The entire code, below, is "try/catch" wrapped, because we don't want errors from here to
            // break the "parent" program / successful results.

            try
            {
                Action<string> writeAction;
                // With no instance given, the static call writes under the source name. With an
                // instance, its own source and log are used.
                if (eventLog == null)
                    writeAction = (messageLocal) => { EventLog.WriteEntry(eventLogSource, messageLocal, logType); };
                else
                    writeAction = (messageLocal) => { eventLog.WriteEntry(messageLocal, logType); };

                // Replace the % prefix with something other than a % sign, to avoid interpretation as an insertion
                // string.  Example:
                //
                // The following message: The %1 file is corrupt.  
                // becomes this entry: The <percent_sign_removed>1 file is corrupt.  

                // Avoiding removing the "%" sign before non-digits; so, we don't destroy percentages.
                message = Regex.Replace(message, "%(?=\\d)", "<percent_sign_removed>");

                // Messages of up to 25,000 characters are written as one entry. Longer messages
                // are split into numbered entries.
                if (message.Length <= 25_000)
                {
                    writeAction.Invoke(message);
                }
                else
                {
                    var messageSplitHeader = GetMessageChunkMessageHeader(0);
                    // The part count includes the header's length. Headers for counts 0 and N give
                    // the same length as long as N stays at three digits, which the "D3" format
                    // keeps for counts up to 999. For example, a 60,000-character message with a
                    // short header needs 3 parts, headed with "003".
                    var messageSplits = (int)Math.Ceiling((messageSplitHeader.Length + message.Length) / 25_000f);
                    message = GetMessageChunkMessageHeader(messageSplits) + message;

                    // The header is placed only before the first part. Parts 0 and 1 hold 25,000
                    // characters each, and the last part holds the remainder.
                    var chunkMessages = Enumerable.Range(0, messageSplits).Select(chunkIdx =>
                    {
                        var totalRemainingText = message.Length - (chunkIdx * 25_000);
                        var retrieveTextCount = Math.Min(25_000, totalRemainingText);
                        return message.Substring((chunkIdx * 25_000), retrieveTextCount);
                    }).ToArray();
                    for (var i = 0; i < chunkMessages.Length; i++)
                        writeAction.Invoke(chunkMessages[i]);
                }
            }
            catch { }

            string GetMessageChunkMessageHeader(int count)
            {
                // Formats the count as three digits, so 3 becomes "003", inside the resource
                // format, followed by a newline.
                return string.Format(Properties.Resources.eventLogMultipartMessageFormat, count.ToString("D" + 3)) + Environment.NewLine;
            }
        }

        /// <summary>
        /// This is the outcome object for sends and tests. Failure methods fill it through Fail
        /// instead of throwing.
        /// </summary>
        public class SendEmailResult
        {
            /// <summary>
            /// Whether the message was accepted for delivery. The outcome is reported as this rather than with
            /// an exception.
            /// </summary>
            public bool Succeeded { get; set; }

            /// <summary>
            /// Which of the distinguishable ways a send fails it was, as a stable token, for a caller that
            /// needs to branch on the failure rather than merely display it.
            /// </summary>
            public string ErrorCode { get; set; }

            /// <summary>
            /// The same failure as <see cref="ErrorCode"/>, phrased for the administrator: what to check, and
            /// where to check it.
            /// </summary>
            public string UserMessage { get; set; }

            /// <summary>
            /// What the mail component itself reported. Kept for diagnostics and deliberately separate.
            /// </summary>
            public string Detail { get; set; }

            /// <summary>
            /// Fail always clears Succeeded and overwrites all three fields, so a later Fail
            /// replaces an earlier one.
            /// </summary>
            internal void Fail(string code, string userMessage, string detail)
            {
                Succeeded = false;
                ErrorCode = code;
                UserMessage = userMessage;
                Detail = detail;
            }
        }

        /// <summary>
        /// Adds the endpoint that was actually tested and the scrubbed transcript to the usual send
        /// outcome.
        /// </summary>
        public class SmtpTestResult : SendEmailResult
        {
            /// <summary>
            /// Host and Port start as the requested values and are replaced by the resolved ones
            /// once TryParseEndpoint accepts them.
            /// </summary>
            public string Host { get; set; }
            public int Port { get; set; }

            /// <summary>
            /// The transcript of what the component said, already passed through <see cref="ScrubDiagnostics"/>.
            /// </summary>
            public string Diagnostics { get; set; }
        }
    }

    /// <summary>
    /// Holds the sender name and address that CreateEmail copies into FromName and FromAddress.
    /// </summary>
    public class EmailRecipient
    {
        private string _friendlyName = "";

        private string _emailAddress = "";

        /// <summary>
        /// The empty-string defaults only last until this constructor runs. Whatever is passed in,
        /// null included, replaces them.
        /// </summary>
        public EmailRecipient(string friendlyName, string emailAddress)
        {
            FriendlyName = friendlyName;
            EmailAddress = emailAddress;
        }

        public string FriendlyName
        {
            set { _friendlyName = value; }
            get { return _friendlyName; }
        }

        public string EmailAddress
        {
            set { _emailAddress = value; }
            get { return _emailAddress; }
        }
    }

}
