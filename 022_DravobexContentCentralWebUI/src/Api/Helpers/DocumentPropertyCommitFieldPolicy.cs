using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Which submitted document property fields a commit may write.
    /// </summary>
    public static class DocumentPropertyCommitFieldPolicy
    {
        /// <summary>
        /// Every submitted value and selection must name a non-line-item field of the given set, or,
        /// for the v2 commit (reclassification), of the document type's non-line fields loaded by
        /// loadCommonFields. On success the values come back keyed by field id (null as "") with
        /// the field set they were checked against.
        /// </summary>
        public static bool TryValidate(
            Dictionary<string, string> submittedValues,
            IEnumerable<string> selectionFieldIds,
            DocTypeFieldCollection fields,
            bool useV2Commit,
            Func<DocTypeFieldCollection> loadCommonFields,
            out Dictionary<Guid, string> commonValues,
            out DocTypeFieldCollection commonFields)
        {
            commonValues = new Dictionary<Guid, string>();
            commonFields = useV2Commit && loadCommonFields != null ? loadCommonFields() : fields;
            if (commonFields == null)
            {
                return false;
            }

            var allowed = new HashSet<Guid>(commonFields
                .Where(field => field.Id.HasValue && field.IsLineItem != true)
                .Select(field => field.Id.Value));

            foreach (var pair in submittedValues ?? new Dictionary<string, string>())
            {
                Guid fieldId;
                if (!Guid.TryParse(pair.Key, out fieldId) || !allowed.Contains(fieldId))
                {
                    return false;
                }
                commonValues[fieldId] = pair.Value ?? string.Empty;
            }
            foreach (string key in selectionFieldIds ?? Enumerable.Empty<string>())
            {
                Guid fieldId;
                if (!Guid.TryParse(key, out fieldId) || !allowed.Contains(fieldId))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
