// Stand-in for Chilkat.Imap: reads the Inbox of an IMAP server through MailKit's ImapClient.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;

namespace Chilkat
{
    public class Imap : IDisposable
    {
        private readonly ImapClient client = new ImapClient();
        private IMailFolder folder;

        public Imap()
        {
            Port = 143;
            LastErrorText = string.Empty;
        }

        public int Port { get; set; }
        /// <summary>TLS from the start of the connection.</summary>
        public bool Ssl { get; set; }
        public bool EnableEvents { get; set; }
        public event EventHandler<PercentDoneEventArgs> OnPercentDone;
        internal string LastErrorText { get; private set; }

        /// <summary>Never accepts a code; the component works on regardless.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = Licence.Refused;
            return false;
        }

        public bool Connect(string hostname)
        {
            return Try(() => client.Connect(hostname, Port, Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None));
        }

        public bool Login(string login, string password)
        {
            return Try(() => client.Authenticate(login ?? string.Empty, password ?? string.Empty));
        }

        public bool SelectMailbox(string mailbox)
        {
            return Try(() =>
            {
                folder = string.Equals(mailbox, "Inbox", StringComparison.OrdinalIgnoreCase) ? client.Inbox : client.GetFolder(mailbox);
                folder.Open(FolderAccess.ReadWrite);
            });
        }

        public bool CheckConnection()
        {
            return client.IsConnected;
        }

        /// <summary>Messages of the selected mailbox meeting an IMAP search key (ALL, SEEN or UNSEEN), by UID.</summary>
        public MessageSet Search(string criteria, bool bUid)
        {
            MessageSet found = null;
            Try(() =>
            {
                string key = (criteria ?? string.Empty).Trim().ToUpperInvariant();
                SearchQuery query = key == "UNSEEN" ? SearchQuery.NotSeen
                    : key == "SEEN" ? SearchQuery.Seen
                    : key == "ALL" ? SearchQuery.All
                    : throw new NotSupportedException("IMAP search key " + criteria + " is not supported.");
                found = new MessageSet(folder.Search(query));
            });
            return found;
        }

        /// <summary>The headers of the messages in the set.</summary>
        public EmailBundle FetchHeaders(MessageSet messageSet)
        {
            EmailBundle bundle = null;
            Try(() =>
            {
                List<Email> emails = new List<Email>();
                foreach (IMessageSummary summary in folder.Fetch(messageSet.Uids, MessageSummaryItems.UniqueId | MessageSummaryItems.Headers))
                    emails.Add(new Email(MailProgress.FromHeaders(summary.Headers), (int)summary.UniqueId.Id));
                bundle = new EmailBundle(emails);
            });
            return bundle;
        }

        /// <summary>
        /// The whole message with that UID (or sequence number when bUid is false), or null. Like a plain IMAP fetch,
        /// it marks the message seen.
        /// </summary>
        public Email FetchSingle(int msgId, bool bUid)
        {
            Email email = null;
            Try(() =>
            {
                MailProgress progress = new MailProgress(this, EnableEvents, OnPercentDone);
                MimeKit.MimeMessage message;
                if (bUid)
                {
                    message = folder.GetMessage(new UniqueId((uint)msgId), progress.Token, progress);
                    folder.AddFlags(new UniqueId((uint)msgId), MessageFlags.Seen, true);
                }
                else
                {
                    message = folder.GetMessage(msgId - 1, progress.Token, progress);
                    folder.AddFlags(msgId - 1, MessageFlags.Seen, true);
                }
                progress.Done();
                email = new Email(message, bUid ? msgId : -1);
            });
            return email;
        }

        public bool Disconnect()
        {
            return Try(() =>
            {
                if (client.IsConnected)
                    client.Disconnect(true);
            });
        }

        private bool Try(Action operation)
        {
            try
            {
                operation();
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
            Disconnect();
            client.Dispose();
        }
    }
}
