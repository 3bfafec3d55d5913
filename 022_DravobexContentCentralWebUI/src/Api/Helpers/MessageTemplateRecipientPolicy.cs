using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Recipient rules of message templates, as the classic template page applies them: internal
    /// messages, other than approval-process ones, go to chosen users and groups, at least one.
    /// </summary>
    public static class MessageTemplateRecipientPolicy
    {
        public static bool RequiresRecipients(string type, string visibility)
        {
            return type == MessageTemplate.MessageType.Internal.ToString()
                && visibility != MessageTemplate.VisibilityType.ApprovalProcess.ToString();
        }

        /// <summary>
        /// The requested ids, or, when none were sent and reuse is allowed, the existing ones; each
        /// must be a Guid in validIds. Repeats are dropped.
        /// </summary>
        public static bool TryResolveIds(
            IList<string> requestedIds,
            IList<Guid> existingIds,
            bool useExistingWhenOmitted,
            HashSet<Guid> validIds,
            string kind,
            out List<Guid> ids,
            out string error)
        {
            ids = new List<Guid>();
            error = null;
            IEnumerable<Guid> candidates;
            if (requestedIds == null)
            {
                candidates = useExistingWhenOmitted ? (existingIds ?? new List<Guid>()) : Enumerable.Empty<Guid>();
            }
            else
            {
                var parsed = new List<Guid>();
                foreach (string text in requestedIds)
                {
                    Guid id;
                    if (!Guid.TryParse(text, out id))
                    {
                        error = "Invalid " + kind + " id: " + text;
                        return false;
                    }
                    parsed.Add(id);
                }
                candidates = parsed;
            }

            foreach (Guid id in candidates.Distinct())
            {
                if (validIds == null || !validIds.Contains(id))
                {
                    error = "The selected " + kind + " cannot receive messages from this template.";
                    ids = new List<Guid>();
                    return false;
                }
                ids.Add(id);
            }
            return true;
        }

        public static bool TryValidateRequiredSelection(string type, string visibility, IList<Guid> userIds, IList<Guid> groupIds, out string error)
        {
            error = null;
            if (RequiresRecipients(type, visibility)
                && (userIds == null || userIds.Count == 0)
                && (groupIds == null || groupIds.Count == 0))
            {
                error = "Select at least one user or group to receive this message.";
                return false;
            }
            return true;
        }
    }
}
