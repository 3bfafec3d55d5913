// Stand-in for Chilkat.EmailBundle: messages fetched from a mailbox.
using System.Collections.Generic;

namespace Chilkat
{
    public class EmailBundle
    {
        private readonly List<Email> emails;

        internal EmailBundle(List<Email> emails)
        {
            this.emails = emails;
        }

        public int MessageCount
        {
            get { return emails.Count; }
        }

        public Email GetEmail(int index)
        {
            return emails[index];
        }

        public void SortByDate(bool ascending)
        {
            emails.Sort((a, b) => ascending ? a.EmailDate.CompareTo(b.EmailDate) : b.EmailDate.CompareTo(a.EmailDate));
        }
    }
}
