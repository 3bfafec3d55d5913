/*
 * Decides which documents a user may open when access is limited by a document field value.
 * Callers pass document and doc type pairs to GetAllowedDocumentIds, either directly or through
 * AllowsDocument. The method reads the settings, the user's administrator status and the user's
 * allowed values. It then finds each doc type's local field that is linked to the configured
 * global field and loads that field's value for each document. ResolveAllowedDocumentIds and
 * MappedValueMatches do the matching in memory, so they can be exercised without a database. The
 * optional timeout and cancellation token are passed to every load and to the administrator check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class DocumentLimitingFieldAccessPolicy
    {
        /// <summary>
        /// Pairs a document id with its doc type id, so the policy can find the mapped field
        /// without loading each document again; both values are fixed at construction.
        /// </summary>
        public sealed class DocumentTarget
        {
            public DocumentTarget(Guid documentId, Guid docTypeId)
            {
                DocumentId = documentId;
                DocTypeId = docTypeId;
            }

            public Guid DocumentId { get; private set; }

            public Guid DocTypeId { get; private set; }
        }

        /// <summary>
        /// Loads the document to learn its doc type. A missing document, or one with no DocTypeId,
        /// is denied here and never reaches the batch check.
        /// </summary>
        public static bool AllowsDocument(User user, Guid documentId)
        {
            Document document = new Document();
            if (document.LoadByPrimaryKey(documentId))
            {
                if (document.DocTypeId.HasValue)
                {
                    return AllowsDocument(user, documentId, document.DocTypeId.Value);
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the batch check on a single target and tests membership in the result, so the
        /// administrator bypass, the empty mapping rule and the missing global field rule apply to
        /// one document exactly as they do to many.
        /// </summary>
        public static bool AllowsDocument(User user, Guid documentId, Guid docTypeId)
        {
            return GetAllowedDocumentIds(
                user,
                new DocumentTarget[]
                {
                    new DocumentTarget(documentId, docTypeId)
                }).Contains(documentId);
        }

        public static HashSet<Guid> GetAllowedDocumentIds(User user, IEnumerable<DocumentTarget> documents)
        {
            // Passing no timeout also selects the overloads of the settings constructor, the
            // administrator check and the value loading that take no timeout.
            return GetAllowedDocumentIds(user, documents, null, CancellationToken.None);
        }

        public static HashSet<Guid> GetAllowedDocumentIds(
            User user,
            IEnumerable<DocumentTarget> documents,
            int? timeoutSeconds,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // A null sequence and null entries are dropped; if nothing is left, the result is
            // empty before any settings or database work.
            List<DocumentTarget> requestedTargets = documents == null
                ? new List<DocumentTarget>()
                : documents.Where(target => target != null).ToList();
            if (requestedTargets.Count == 0)
            {
                return new HashSet<Guid>();
            }

            // The starting set holds every requested id, with duplicates collapsed, and it is
            // returned unchanged whenever the limit does not apply.
            HashSet<Guid> allowedIds = new HashSet<Guid>(
                requestedTargets.Select(target => target.DocumentId));

            XmlKeyedSection.DocPropsSettings settings = timeoutSeconds.HasValue
                ? new XmlKeyedSection.DocPropsSettings(timeoutSeconds.Value, cancellationToken)
                : new XmlKeyedSection.DocPropsSettings();
            bool userIsAdministrator = timeoutSeconds.HasValue
                ? user.IsAdministrator(timeoutSeconds.Value, cancellationToken)
                : user.IsAdministrator();

            // Example: the feature is enabled and the user is an administrator, so AppliesToUser
            // returns false and every requested id is allowed.
            if (!AppliesToUser(settings.EnableFieldForLimitingPermissions, userIsAdministrator))
            {
                return allowedIds;
            }

            // Matching ignores case by ordinal comparison, so a mapped value "North" matches the
            // field text "NORTH". A null stored value becomes the empty string, which then matches
            // documents whose field is empty.
            HashSet<string> allowedValues = new HashSet<string>(
                timeoutSeconds.HasValue
                    ? UserDocTypePermissionLimitingFieldValueCollection.LoadValuesByUser(
                        user.Id.Value,
                        timeoutSeconds.Value,
                        cancellationToken)
                    : user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                        .Select(value => value.FieldValue ?? string.Empty),
                StringComparer.OrdinalIgnoreCase);

            // A user with no mapped values is not limited at all.
            if (!HasMappedValues(allowedValues.Count))
            {
                return allowedIds;
            }

            // The limit applies but no global field is configured, so nothing can match and every
            // document is denied.
            if (!settings.GlobalDocTypeFieldIdForLimitingPermissions.HasValue)
            {
                return new HashSet<Guid>();
            }

            List<Guid> docTypeIds = requestedTargets.Select(target => target.DocTypeId).Distinct().ToList();
            DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
            docTypeFields.LoadByDocTypeIdsAndFieldType(
                docTypeIds,
                DocTypeFieldType.Search,
                DocTypeFieldLineItemType.Both,
                timeoutSeconds,
                cancellationToken);

            Guid globalFieldId = settings.GlobalDocTypeFieldIdForLimitingPermissions.Value;
            // For each doc type, keeps the first search field whose GlobalDocTypeFieldId equals
            // the configured one; fields without an Id, a DocTypeId or a global link are ignored.
            Dictionary<Guid, DocTypeField> localFieldByDocType = docTypeFields.Cast<DocTypeField>()
                .Where(field => field.Id.HasValue
                    && field.DocTypeId.HasValue
                    && field.GlobalDocTypeFieldId.HasValue
                    && field.GlobalDocTypeFieldId.Value == globalFieldId)
                .GroupBy(field => field.DocTypeId.Value)
                .ToDictionary(group => group.Key, group => group.First());

            // Documents whose doc type has no linked field are denied by being left out here.
            List<DocumentTarget> mappedTargets = requestedTargets
                .Where(target => localFieldByDocType.ContainsKey(target.DocTypeId))
                .ToList();
            if (mappedTargets.Count == 0)
            {
                return new HashSet<Guid>();
            }

            // The rows are keyed by the pair of document id and doc type field id, the same pair
            // that ResolveAllowedDocumentIds looks up.
            Dictionary<Tuple<Guid, Guid>, DocumentField> fieldRows = DocumentFieldCollection.LoadByDocumentIdsAndDocTypeFieldIds(
                mappedTargets.Select(target => target.DocumentId),
                localFieldByDocType.Values.Select(field => field.Id.Value),
                1000,
                timeoutSeconds,
                cancellationToken);
            // Checked again after the load, so a cancellation requested during it is raised
            // instead of a result being returned.
            cancellationToken.ThrowIfCancellationRequested();

            return ResolveAllowedDocumentIds(
                mappedTargets,
                localFieldByDocType,
                fieldRows,
                allowedValues);
        }

        /// <summary>
        /// Does no database work. A target is kept only if its doc type has a local field with an
        /// Id, a row exists for that document and field, and the row's value is in allowedValues.
        /// If any argument is null, the result is empty.
        /// </summary>
        internal static HashSet<Guid> ResolveAllowedDocumentIds(
            IEnumerable<DocumentTarget> targets,
            IDictionary<Guid, DocTypeField> localFieldByDocType,
            IDictionary<Tuple<Guid, Guid>, DocumentField> fieldRows,
            ISet<string> allowedValues)
        {
            HashSet<Guid> matchedIds = new HashSet<Guid>();
            if (targets == null || localFieldByDocType == null || fieldRows == null || allowedValues == null)
            {
                return matchedIds;
            }

            foreach (DocumentTarget target in targets.Where(candidate => candidate != null))
            {
                DocTypeField localField;
                if (!localFieldByDocType.TryGetValue(target.DocTypeId, out localField) || localField == null)
                {
                    continue;
                }

                if (!localField.Id.HasValue)
                {
                    continue;
                }

                DocumentField fieldRow;
                if (!fieldRows.TryGetValue(Tuple.Create(target.DocumentId, localField.Id.Value), out fieldRow))
                {
                    continue;
                }

                if (MappedValueMatches(localField, fieldRow, allowedValues))
                {
                    matchedIds.Add(target.DocumentId);
                }
            }

            return matchedIds;
        }

        internal static bool AppliesToUser(bool enabled, bool userIsAdministrator)
        {
            return enabled && !userIsAdministrator;
        }

        internal static bool HasMappedValues(int mappedValueCount)
        {
            return mappedValueCount > 0;
        }

        internal static bool MappedValueMatches(
            DocTypeField localField,
            DocumentField fieldRow,
            ISet<string> allowedValues)
        {
            if (localField == null || fieldRow == null || allowedValues == null)
            {
                return false;
            }

            return MappedValueMatches(
                localField.IsLineItem.GetValueOrDefault(),
                localField.MultiLineText.GetValueOrDefault(),
                fieldRow.IndexFieldText,
                fieldRow.MemoFieldText,
                fieldRow.LineItems,
                allowedValues);
        }

        /// <summary>
        /// Chooses the compared text by the kind of field: LineItems for line-item fields, else
        /// MemoFieldText for multi-line fields, else IndexFieldText, with the line-item flag taking
        /// priority when both flags are set. Null text counts as the empty string, and case
        /// handling comes from the comparer of the set.
        /// </summary>
        internal static bool MappedValueMatches(
            bool isLineItem,
            bool isMultiLineText,
            string indexFieldText,
            string memoFieldText,
            string lineItems,
            ISet<string> allowedValues)
        {
            if (allowedValues == null)
            {
                return false;
            }

            string actualValue = isLineItem
                ? lineItems
                : isMultiLineText
                    ? memoFieldText
                    : indexFieldText;

            return allowedValues.Contains(actualValue ?? string.Empty);
        }
    }
}
