// Stand-in for Chilkat.MailMan: sends mail over SMTP (MailKit SmtpClient) and reads a POP3 mailbox (MailKit Pop3Client).
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Chilkat
{
    public class MailMan : IDisposable
    {
        private SmtpClient smtp;
        private Pop3Client pop3;

        public MailMan()
        {
            SmtpPort = 25;
            MailPort = 110;
            LastErrorText = string.Empty;
        }

        public string SmtpHost { get; set; }
        public int SmtpPort { get; set; }
        /// <summary>TLS from the start of the connection.</summary>
        public bool SmtpSsl { get; set; }
        /// <summary>TLS after STARTTLS.</summary>
        public bool StartTLS { get; set; }
        public string SmtpUsername { get; set; }
        public string SmtpPassword { get; set; }
        /// <summary>Seconds.</summary>
        public int ConnectTimeout { get; set; }
        /// <summary>Seconds.</summary>
        public int ReadTimeout { get; set; }
        /// <summary>The SMTP reply code of the last send: 250 when accepted, 0 when no server answered.</summary>
        public int LastSmtpStatus { get; private set; }

        public string MailHost { get; set; }
        public int MailPort { get; set; }
        public bool PopSsl { get; set; }
        /// <summary>Sign in with NTLM (Secure Password Authentication).</summary>
        public bool Pop3SPA { get; set; }
        public string PopUsername { get; set; }
        public string PopPassword { get; set; }

        public bool EnableEvents { get; set; }
        public event EventHandler<PercentDoneEventArgs> OnPercentDone;
        public string LastErrorText { get; private set; }

        /// <summary>Never accepts a code; the component works on regardless.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = Licence.Refused;
            return false;
        }

        public bool VerifySmtpConnection()
        {
            return Try(() => ConnectSmtp(false));
        }

        public bool VerifySmtpLogin()
        {
            return Try(() => ConnectSmtp(true));
        }

        public bool SendEmail(Email email)
        {
            LastSmtpStatus = 0;
            return Try(() =>
            {
                ConnectSmtp(!string.IsNullOrEmpty(SmtpUsername));
                MimeMessage message = email.ToMimeMessage();
                string envelopeFrom = !string.IsNullOrEmpty(email.BounceAddress) ? email.BounceAddress
                    : !string.IsNullOrEmpty(email.Sender) ? email.Sender : email.FromAddress;
                List<MailboxAddress> recipients = message.To.Mailboxes.Concat(message.Cc.Mailboxes).Concat(message.Bcc.Mailboxes).ToList();
                MailProgress progress = new MailProgress(this, EnableEvents, OnPercentDone);
                try
                {
                    smtp.Send(message, MailboxAddress.Parse(envelopeFrom), recipients, progress.Token, progress);
                }
                catch (SmtpCommandException ex)
                {
                    LastSmtpStatus = (int)ex.StatusCode;
                    throw;
                }
                LastSmtpStatus = 250;
            });
        }

        public bool CloseSmtpConnection()
        {
            if (smtp != null)
            {
                Try(() => smtp.Disconnect(true));
                smtp.Dispose();
                smtp = null;
            }
            return true;
        }

        public bool VerifyPopConnection()
        {
            return Try(() => ConnectPop3(false));
        }

        public bool VerifyPopLogin()
        {
            return Try(() => ConnectPop3(true));
        }

        /// <summary>Messages in the POP3 mailbox, or -1 when it cannot be read.</summary>
        public int GetMailboxCount()
        {
            int count = -1;
            Try(() =>
            {
                ConnectPop3(true);
                count = pop3.Count;
            });
            return count;
        }

        /// <summary>The headers of every message in the POP3 mailbox (numBodyLines of body are not fetched here).</summary>
        public EmailBundle GetAllHeaders(int numBodyLines)
        {
            EmailBundle bundle = null;
            Try(() =>
            {
                ConnectPop3(true);
                List<Email> emails = new List<Email>();
                for (int index = 0; index < pop3.Count; index++)
                    emails.Add(new Email(MailProgress.FromHeaders(pop3.GetMessageHeaders(index)), -1) { Pop3Index = index });
                bundle = new EmailBundle(emails);
            });
            return bundle;
        }

        /// <summary>The whole message for a header fetched in this session, or null.</summary>
        public Email GetFullEmail(Email header)
        {
            Email full = null;
            Try(() =>
            {
                ConnectPop3(true);
                MailProgress progress = new MailProgress(this, EnableEvents, OnPercentDone);
                full = new Email(pop3.GetMessage(header.Pop3Index, progress.Token, progress), -1) { Pop3Index = header.Pop3Index };
                progress.Done();
            });
            return full;
        }

        /// <summary>Marks the message deleted; the server removes it when the session ends.</summary>
        public bool DeleteEmail(Email email)
        {
            return Try(() =>
            {
                ConnectPop3(true);
                pop3.DeleteMessage(email.Pop3Index);
            });
        }

        public bool Pop3EndSession()
        {
            if (pop3 == null)
                return true;
            bool ended = Try(() => pop3.Disconnect(true));
            pop3.Dispose();
            pop3 = null;
            return ended;
        }

        private void ConnectSmtp(bool login)
        {
            if (smtp == null)
                smtp = new SmtpClient();
            if (!smtp.IsConnected)
            {
                smtp.Timeout = (ConnectTimeout > 0 ? ConnectTimeout : 30) * 1000;
                smtp.Connect(SmtpHost, SmtpPort, SmtpSsl ? SecureSocketOptions.SslOnConnect
                    : StartTLS ? SecureSocketOptions.StartTls : SecureSocketOptions.None);
                smtp.Timeout = (ReadTimeout > 0 ? ReadTimeout : 30) * 1000;
            }
            if (login && !smtp.IsAuthenticated)
                smtp.Authenticate(SmtpUsername ?? string.Empty, SmtpPassword ?? string.Empty);
        }

        private void ConnectPop3(bool login)
        {
            if (pop3 == null)
                pop3 = new Pop3Client();
            if (!pop3.IsConnected)
                pop3.Connect(MailHost, MailPort, PopSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            if (!login || pop3.IsAuthenticated)
                return;
            if (Pop3SPA)
                pop3.Authenticate(new SaslMechanismNtlm(PopUsername ?? string.Empty, PopPassword ?? string.Empty));
            else
                pop3.Authenticate(PopUsername ?? string.Empty, PopPassword ?? string.Empty);
        }

        /// <summary>Runs a mail operation; a failure is kept in LastErrorText and gives false.</summary>
        private bool Try(Action operation)
        {
            try
            {
                operation();
                // Success empties LastErrorText here, whereas Chilkat fills LastErrorText with a
                // log after successful calls as well as failed ones.
                LastErrorText = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.GetType().Name + ": " + ex.Message;
                return false;
            }
        }

        public void Dispose()
        {
            CloseSmtpConnection();
            Pop3EndSession();
        }
    }
}
