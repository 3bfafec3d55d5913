// Stand-in for Chilkat.MessageSet: the messages an IMAP search found, by UID.
using System.Collections.Generic;
using MailKit;

namespace Chilkat
{
    public class MessageSet
    {
        internal MessageSet(IList<UniqueId> uids)
        {
            Uids = uids;
        }

        internal readonly IList<UniqueId> Uids;
    }
}
