using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Which coding-queue fields a submission touches.
    /// </summary>
    public static class CodingSubmittedFieldScope
    {
        /// <summary>
        /// The ids of submitted values, cleared fields and selections; text that is not a Guid is
        /// left out.
        /// </summary>
        public static IEnumerable<Guid> SubmittedFieldIds(
            IEnumerable<Guid> valueFieldIds,
            IEnumerable<string> clearedFieldIds,
            IEnumerable<string> selectionFieldIds)
        {
            var ids = new HashSet<Guid>(valueFieldIds ?? Enumerable.Empty<Guid>());
            foreach (string text in (clearedFieldIds ?? Enumerable.Empty<string>()).Concat(selectionFieldIds ?? Enumerable.Empty<string>()))
            {
                Guid id;
                if (Guid.TryParse(text, out id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary>
        /// The field definitions a coding submission is checked against: the capture fields,
        /// unless the submission names a field outside them while reclassifying, when the
        /// destination type's non-line-item fields are loaded instead.
        /// </summary>
        public static DocTypeFieldCollection Select(
            IEnumerable<Guid> submittedFieldIds,
            bool isReclassification,
            DocTypeFieldCollection captureFields,
            IEnumerable<Guid> captureFieldIds,
            Func<DocTypeFieldCollection> loadDestinationFields)
        {
            var known = new HashSet<Guid>(captureFieldIds ?? Enumerable.Empty<Guid>());
            bool allKnown = (submittedFieldIds ?? Enumerable.Empty<Guid>()).All(known.Contains);
            return allKnown || !isReclassification || loadDestinationFields == null
                ? captureFields
                : loadDestinationFields();
        }

        /// <summary>
        /// Drops blank values of fields hidden in the UI (the form never showed them, so a blank
        /// is no edit), unless a selection was sent for the field.
        /// </summary>
        public static Dictionary<Guid, string> WithoutHiddenBlanks(
            DocTypeFieldCollection fields,
            Dictionary<Guid, string> values,
            IEnumerable<string> selectionFieldIds)
        {
            var result = new Dictionary<Guid, string>();
            if (values == null)
            {
                return result;
            }
            var selections = new HashSet<Guid>();
            foreach (string text in selectionFieldIds ?? Enumerable.Empty<string>())
            {
                Guid id;
                if (Guid.TryParse(text, out id))
                {
                    selections.Add(id);
                }
            }
            var hidden = new HashSet<Guid>((fields ?? new DocTypeFieldCollection())
                .Where(field => field.Id.HasValue && field.HideFieldInUI == true)
                .Select(field => field.Id.Value));
            foreach (var pair in values)
            {
                if (hidden.Contains(pair.Key) && string.IsNullOrEmpty(pair.Value) && !selections.Contains(pair.Key))
                {
                    continue;
                }
                result[pair.Key] = pair.Value;
            }
            return result;
        }
    }

    /// <summary>
    /// Explicit field clears in the coding queue.
    /// </summary>
    public static class CodingFieldClearIntentPolicy
    {
        /// <summary>
        /// A clear counts only for a field that holds a value now and was not sent a new value.
        /// </summary>
        public static HashSet<Guid> ResolveClearFieldIds(
            HashSet<Guid> clearFieldIds,
            Dictionary<Guid, string> originalValues,
            Dictionary<Guid, string> submittedValues)
        {
            var result = new HashSet<Guid>();
            foreach (Guid id in clearFieldIds ?? new HashSet<Guid>())
            {
                string original;
                string submitted;
                bool hasValue = originalValues != null && originalValues.TryGetValue(id, out original) && !string.IsNullOrEmpty(original);
                bool sentValue = submittedValues != null && submittedValues.TryGetValue(id, out submitted) && !string.IsNullOrEmpty(submitted);
                if (hasValue && !sentValue)
                {
                    result.Add(id);
                }
            }
            return result;
        }

        /// <summary>
        /// A field being cleared is written by the clear alone; empty values are only written as
        /// clears.
        /// </summary>
        public static bool ShouldPersistAsOrdinaryValue(Guid fieldId, string value, HashSet<Guid> clearFieldIds)
        {
            return !string.IsNullOrEmpty(value) && (clearFieldIds == null || !clearFieldIds.Contains(fieldId));
        }
    }

    /// <summary>
    /// Selections of several documents at once.
    /// </summary>
    public static class DocumentBatchPolicy
    {
        public const int MaximumDocuments = 500;

        /// <summary>
        /// Every id must be a Guid, none repeated, between 1 and MaximumDocuments of them;
        /// otherwise an ArgumentException says what is wrong.
        /// </summary>
        public static Guid[] ParseDocumentIds(string[] ids)
        {
            if (ids == null || ids.Length == 0)
            {
                throw new ArgumentException("Select at least one document.");
            }
            if (ids.Length > MaximumDocuments)
            {
                throw new ArgumentException("Select no more than " + MaximumDocuments + " documents at once.");
            }
            var result = new List<Guid>();
            foreach (string text in ids)
            {
                Guid id;
                if (!Guid.TryParse(text, out id) || id == Guid.Empty)
                {
                    throw new ArgumentException("A selected document id is not valid.");
                }
                if (result.Contains(id))
                {
                    throw new ArgumentException("Each document must be selected only once.");
                }
                result.Add(id);
            }
            return result.ToArray();
        }

        /// <summary>
        /// The options every list offers, in the order of the first list.
        /// </summary>
        public static T[] CommonOptions<T>(IEnumerable<T[]> optionLists, Func<T, string> key)
        {
            T[] common = null;
            foreach (T[] options in optionLists ?? Enumerable.Empty<T[]>())
            {
                var keys = new HashSet<string>((options ?? new T[0]).Select(key));
                common = common == null
                    ? (options ?? new T[0]).ToArray()
                    : common.Where(option => keys.Contains(key(option))).ToArray();
            }
            return common ?? new T[0];
        }
    }

    /// <summary>
    /// Approval access that opens a document to its approver without the view right.
    /// </summary>
    public static class ApprovalViewAccess
    {
        /// <summary>
        /// True when the user may view the document type in the approval queue and holds an
        /// approval step of their own on this document.
        /// </summary>
        public static bool HasApprovalForDocument(User user, Guid documentId)
        {
            if (user == null || !user.Id.HasValue)
            {
                return false;
            }
            var document = new Document();
            if (!document.LoadByPrimaryKey(documentId) || !document.DocTypeId.HasValue)
            {
                return false;
            }
            DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value, user.Id.Value, documentId);
            return permission != null
                && permission.AllowDocViewInApprovalQueue == true
                && user.CanViewDocument(documentId, permission, GridColumn.TypeOfGrid.ApprovalQueue);
        }
    }
}
