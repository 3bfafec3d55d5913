/*
 * Turns a client's work queue request into a checked plan of recipient Guids and an expiration, or
 * into an error code and message. TryCreatePlan collects recipients through TryParseRecipients,
 * which fails the whole request on the first id that does not parse or is not in the allowed set.
 * It then checks the expiration and removes duplicate recipients. Callers pass in the allowed user
 * and group sets, and the method looks nothing up itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// A work queue assignment as the client sends it: recipient ids as text and the expiration.
    /// </summary>
    public class CodingWorkQueueAssignmentInput
    {
        public bool Enabled { get; set; }
        public bool SendToMyQueue { get; set; }
        public string[] UserIds { get; set; }
        public string[] GroupIds { get; set; }
        public bool NeverExpires { get; set; }
        public int? ExpirationMultiplier { get; set; }
        public string ExpirationInterval { get; set; }
    }

    /// <summary>
    /// A validated assignment: parsed, permitted recipients and the expiration (both null for
    /// never expires).
    /// </summary>
    public class CodingWorkQueueAssignmentPlan
    {
        /// <summary>
        /// One shared instance, returned for every disabled input and as the out value when
        /// validation fails; Enabled is false and the expiration fields are null.
        /// </summary>
        public static readonly CodingWorkQueueAssignmentPlan Disabled = new CodingWorkQueueAssignmentPlan
        {
            UserIds = new List<Guid>(),
            GroupIds = new List<Guid>()
        };

        public bool Enabled { get; set; }
        public List<Guid> UserIds { get; set; }
        public List<Guid> GroupIds { get; set; }
        public string ExpirationInterval { get; set; }
        public int? ExpirationMultiplier { get; set; }
    }

    public static class CodingWorkQueueAssignmentPolicy
    {
        /// <summary>
        /// A disabled input gives the disabled plan. Otherwise every user and group must be one the
        /// document type offers (the actor's own queue is always allowed), at least one recipient
        /// is needed, and an expiration needs a positive multiplier and a known interval.
        /// </summary>
        public static bool TryCreatePlan(
            CodingWorkQueueAssignmentInput input,
            Guid actorUserId,
            HashSet<Guid> allowedUserIds,
            HashSet<Guid> allowedGroupIds,
            out CodingWorkQueueAssignmentPlan plan,
            out string errorCode,
            out string errorMessage)
        {
            // The plan is set before any return, so a failed call also gives back the disabled
            // plan and never a partly built one.
            plan = CodingWorkQueueAssignmentPlan.Disabled;
            errorCode = null;
            errorMessage = null;
            if (input == null || !input.Enabled)
            {
                return true;
            }

            var userIds = new List<Guid>();
            if (input.SendToMyQueue)
            {
                // The actor's id is added without being checked against allowedUserIds, so sending
                // to one's own queue works even when the actor is not in that set.
                userIds.Add(actorUserId);
            }
            // Parsed ids are appended after the actor's, so the actor can appear twice; the
            // Distinct call below removes the repeat.
            if (!TryParseRecipients(input.UserIds, allowedUserIds, userIds))
            {
                errorCode = "INVALID_WORK_QUEUE_USER";
                errorMessage = "A selected user cannot receive work queue items for this document type.";
                return false;
            }
            var groupIds = new List<Guid>();
            if (!TryParseRecipients(input.GroupIds, allowedGroupIds, groupIds))
            {
                errorCode = "INVALID_WORK_QUEUE_GROUP";
                errorMessage = "A selected group cannot receive work queue items for this document type.";
                return false;
            }
            // For example, SendToMyQueue false with UserIds and GroupIds both null or empty leaves
            // both lists empty and ends here.
            if (userIds.Count == 0 && groupIds.Count == 0)
            {
                errorCode = "WORK_QUEUE_RECIPIENT_REQUIRED";
                errorMessage = "Select at least one user or group for the work queue.";
                return false;
            }

            string interval = null;
            int? multiplier = null;
            if (!input.NeverExpires)
            {
                WorkQueueIntervalType parsed;
                // Enum.TryParse also accepts numeric text and can yield a value with no named
                // member, so IsDefined is also checked; matching ignores case and surrounding
                // spaces, and a multiplier of 0 or less fails.
                if (!input.ExpirationMultiplier.HasValue || input.ExpirationMultiplier.Value <= 0
                    || string.IsNullOrWhiteSpace(input.ExpirationInterval)
                    || !Enum.TryParse(input.ExpirationInterval.Trim(), true, out parsed)
                    || !Enum.IsDefined(typeof(WorkQueueIntervalType), parsed))
                {
                    errorCode = "INVALID_EXPIRATION";
                    errorMessage = "Choose a positive expiration and a valid interval, or never expires.";
                    return false;
                }
                // Stores the enum's declared name, whatever letter case the client sent.
                interval = parsed.ToString();
                multiplier = input.ExpirationMultiplier.Value;
            }

            // Distinct keeps first occurrences in order, so the actor stays first.
            plan = new CodingWorkQueueAssignmentPlan
            {
                Enabled = true,
                UserIds = userIds.Distinct().ToList(),
                GroupIds = groupIds.Distinct().ToList(),
                ExpirationInterval = interval,
                ExpirationMultiplier = multiplier
            };
            return true;
        }

        /// <summary>
        /// Null values count as no recipients and give true. A null allowed set rejects every id.
        /// On failure, ids already added stay in result, and the caller discards them.
        /// </summary>
        private static bool TryParseRecipients(string[] values, HashSet<Guid> allowed, List<Guid> result)
        {
            foreach (string value in values ?? new string[0])
            {
                Guid id;
                if (!Guid.TryParse(value, out id) || allowed == null || !allowed.Contains(id))
                {
                    return false;
                }
                result.Add(id);
            }
            return true;
        }
    }
}
