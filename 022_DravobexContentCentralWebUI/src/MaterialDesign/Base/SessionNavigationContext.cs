/*
 * Keeps per-session lists that map content item ids to document ids, each stored under a prefix
 * plus a random key returned by Create. A meta entry records creation order so that only the
 * newest ten lists stay in the session. Callers create a context, fill it with AppendItems, pass
 * its key along, and later read ids or remove items. An empty or unknown key makes the readers
 * return null and the writers do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.SessionState;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Base
{
    public static class SessionNavigationContext
    {
        private const string SessionKeyPrefix = "NavCtx_";
        private const string SessionMetaKey = "NavCtx_Meta";
        /// <summary>
        /// Creating an eleventh context evicts the oldest: with keys k1 to k10 stored, adding k11
        /// removes k1 from both the order list and the session.
        /// </summary>
        private const int MaxNavContexts = 10;

        [Serializable]
        public class NavigationItem
        {
            public Guid ContentItemId;
            public Guid DocumentId;
        }

        [Serializable]
        private class NavContextOrder
        {
            public List<string> NavKeys = new List<string>();
        }

        public static string Create(HttpSessionState session)
        {
            string navKey = Guid.NewGuid().ToString("N");
            session[SessionKeyPrefix + navKey] = new List<NavigationItem>();

            // Evict oldest contexts if we have too many
            var meta = session[SessionMetaKey] as NavContextOrder;
            if (meta == null) { meta = new NavContextOrder(); }
            meta.NavKeys.Add(navKey);

            while (meta.NavKeys.Count > MaxNavContexts)
            {
                string oldestKey = meta.NavKeys[0];
                meta.NavKeys.RemoveAt(0);
                session.Remove(SessionKeyPrefix + oldestKey);
            }

            // Written back on every call so that a freshly created order object ends up in the
            // session.
            session[SessionMetaKey] = meta;
            return navKey;
        }

        /// <summary>
        /// Adds items to the list object returned by the session, without reassigning the session
        /// entry. Items whose ContentItemId is already present are skipped, so the first document
        /// id recorded for an item wins.
        /// </summary>
        public static void AppendItems(HttpSessionState session, string navKey, IEnumerable<NavigationItem> items)
        {
            if (string.IsNullOrEmpty(navKey)) { return; }
            var list = session[SessionKeyPrefix + navKey] as List<NavigationItem>;
            if (list == null) { return; }

            foreach (var item in items)
            {
                // Avoid duplicates
                if (!list.Any(x => x.ContentItemId == item.ContentItemId))
                {
                    list.Add(item);
                }
            }
        }

        public static List<Guid> GetContentItemIds(HttpSessionState session, string navKey)
        {
            var items = GetItems(session, navKey);
            if (items == null) { return null; }
            return items.Select(x => x.ContentItemId).ToList();
        }

        public static Guid? GetDocumentId(HttpSessionState session, string navKey, Guid contentItemId)
        {
            var items = GetItems(session, navKey);
            if (items == null) { return null; }

            var match = items.FirstOrDefault(x => x.ContentItemId == contentItemId);
            if (match == null) { return null; }
            return match.DocumentId;
        }

        public static void RemoveContentItem(HttpSessionState session, string navKey, Guid contentItemId)
        {
            var items = GetItems(session, navKey);
            if (items == null) { return; }
            // Removes every entry with that id; a missing context or item is ignored.
            items.RemoveAll(x => x.ContentItemId == contentItemId);
        }

        private static List<NavigationItem> GetItems(HttpSessionState session, string navKey)
        {
            if (string.IsNullOrEmpty(navKey)) { return null; }
            return session[SessionKeyPrefix + navKey] as List<NavigationItem>;
        }
    }
}
