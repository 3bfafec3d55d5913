/*
 * Builds the field values shown for documents in a coding queue and pages through the approval
 * steps a user administers, keeping only steps whose documents pass the limiting-field access
 * check. For coding queues, visible document-type fields and stored field rows are each loaded in
 * a single batch, indexed in memory, and then joined per document. GetCodingQueueFieldValue turns
 * each stored row into a value according to the field's data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Always returns a dictionary with one entry per document that has both an Id and a
        /// DocTypeId, so a document with no visible fields still maps to an empty list.
        /// </summary>
        private static Dictionary<Guid, List<FieldValueDto>> LoadCodingQueueFieldValues(IEnumerable<PostScanDocument> sourceDocuments, User user)
        {
            // A null source is treated as empty, and documents missing either key are dropped
            // because both Id and DocTypeId are dereferenced later.
            List<PostScanDocument> documents = (sourceDocuments ?? Enumerable.Empty<PostScanDocument>()).Where(delegate(PostScanDocument document)
            {
                if (document.Id.HasValue)
                {
                    return document.DocTypeId.HasValue;
                }
                return false;
            }).ToList();
            // Two kept documents sharing an Id make ToDictionary throw an ArgumentException.
            Dictionary<Guid, List<FieldValueDto>> result = documents.ToDictionary((PostScanDocument document) => document.Id.Value, (PostScanDocument document) => new List<FieldValueDto>());
            // Returning here skips both database loads when there is nothing to look up.
            if (documents.Count == 0)
            {
                return result;
            }
            DocTypeFieldCollection docTypeFieldCollection = new DocTypeFieldCollection();
            // A single call covers the document types of every document and loads only
            // non-line-item fields of all types.
            docTypeFieldCollection.LoadByDocTypeIdsAndFieldType((IEnumerable<Guid>)from document in documents
                                                                                   select document.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            // Fields lacking an Id or DocTypeId are discarded before the per-user visibility
            // check, and the rest are grouped by document type.
            Dictionary<Guid, List<DocTypeField>> codingQueueFieldsByDocType = docTypeFieldCollection.Cast<DocTypeField>().Where(delegate(DocTypeField field)
            {
                if (field.Id.HasValue)
                {
                    return field.DocTypeId.HasValue;
                }
                return false;
            }).Where((DocTypeField field) => IsQueueFieldVisible(user, field)).GroupBy((DocTypeField field) => field.DocTypeId.Value)
                .ToDictionary((IGrouping<Guid, DocTypeField> group) => group.Key, (IGrouping<Guid, DocTypeField> group) => group.ToList());
            // Stored rows for all documents come from one batched load, and Distinct keeps
            // repeated document Ids out of the query list.
            PostScanDocumentFieldCollection postScanDocumentFieldCollection = PostScanDocumentFieldCollection.LoadByPostScanDocumentIdsBatch(documents.Select((PostScanDocument document) => document.Id.Value).Distinct().ToList());
            // Rows are indexed first by document and then by doc-type field, and when several rows
            // exist for the same field, only the first one is kept.
            Dictionary<Guid, Dictionary<Guid, PostScanDocumentField>> storedFieldsByDocument = postScanDocumentFieldCollection.Cast<PostScanDocumentField>().Where((PostScanDocumentField field) => field.PostScanDocumentId.HasValue && field.DocTypeFieldId.HasValue)
                .GroupBy((PostScanDocumentField field) => field.PostScanDocumentId.Value)
                .ToDictionary((IGrouping<Guid, PostScanDocumentField> group) => group.Key, (IGrouping<Guid, PostScanDocumentField> group) => group.GroupBy((PostScanDocumentField field) => field.DocTypeFieldId.Value).ToDictionary((IGrouping<Guid, PostScanDocumentField> fieldGroup) => fieldGroup.Key, (IGrouping<Guid, PostScanDocumentField> fieldGroup) => fieldGroup.First()));
            foreach (PostScanDocument postScanDocument in documents)
            {
                // When a document's type has no visible fields, its list is left empty.
                if (!codingQueueFieldsByDocType.TryGetValue(postScanDocument.DocTypeId.Value, out var docTypeFields))
                {
                    continue;
                }
                storedFieldsByDocument.TryGetValue(postScanDocument.Id.Value, out var storedFields);
                foreach (DocTypeField docTypeField in docTypeFields)
                {
                    PostScanDocumentField storedField = null;
                    // If the document has no stored rows, storedFields is null, storedField stays
                    // null, and the field is still listed with a null value.
                    storedFields?.TryGetValue(docTypeField.Id.Value, out storedField);
                    object codingQueueFieldValue = GetCodingQueueFieldValue(storedField, docTypeField.DataType);
                    result[postScanDocument.Id.Value].Add(new FieldValueDto
                    {
                        FieldId = docTypeField.Id.Value.ToString(),
                        FieldName = (docTypeField.Name ?? string.Empty),
                        DisplayName = (string.IsNullOrWhiteSpace(docTypeField.DisplayName) ? docTypeField.Name : docTypeField.DisplayName),
                        Value = codingQueueFieldValue,
                        DisplayValue = DocumentMapper.FormatValueForDisplay(codingQueueFieldValue, docTypeField.DataType, docTypeField.Format),
                        DataType = DocumentMapper.MapDataTypeForDto(docTypeField.DataType)
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Non-empty FieldText takes precedence over the typed columns, so a numeric field stored
        /// with text "12.50" returns the string rather than FieldNumeric.
        /// </summary>
        private static object GetCodingQueueFieldValue(PostScanDocumentField storedField, string dataType)
        {
            if (storedField == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(storedField.FieldText))
            {
                return storedField.FieldText;
            }
            // Matching ignores case, and a null or unrecognised data type yields null when there
            // is no text.
            switch ((dataType ?? string.Empty).ToLowerInvariant())
            {
                case "date":
                case "datetime":
                case "timestamp":
                    // Dates in year 2000 or earlier count as no value: 2000-12-31 returns null,
                    // while 2001-01-01 is returned.
                    if (!storedField.FieldDate.HasValue || storedField.FieldDate.Value.Year <= 2000)
                    {
                        return null;
                    }
                    return storedField.FieldDate.Value;
                case "long":
                case "currency":
                case "numeric":
                case "integer":
                case "decimal":
                case "int":
                case "double":
                case "float":
                case "money":
                    return storedField.FieldNumeric;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fetches the admin's steps page by page with the query's sort, filters and columns, and
        /// keeps the steps whose document is allowed by the limiting-field policy.
        /// </summary>
        private List<ApprovalProcessStep> LoadLimitingFieldAllowedAdminApprovalSteps(User user, QueueQuery query, bool stopAfterFirstAllowed = false)
        {
            List<ApprovalProcessStep> allowedSteps = new List<ApprovalProcessStep>();
            const int pageSize = 500;
            int pageNumber = 1;
            while (true)
            {
                ApprovalProcessStepCollection approvalProcessStepCollection = new ApprovalProcessStepCollection();
                approvalProcessStepCollection.LoadByAdminPaged(user.Id.Value, null, pageNumber, pageSize, query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending, query.Filters, query.Columns);
                if (approvalProcessStepCollection.Count == 0)
                {
                    break;
                }
                // Documents are loaded separately for each page, and a step whose document is not
                // found here is never allowed.
                Dictionary<Guid, Document> documentsById = LoadDocumentsByIds((from step in approvalProcessStepCollection.Cast<ApprovalProcessStep>()
                                                                            where step.DocumentId.HasValue
                                                                            select step.DocumentId.Value).ToList());
                HashSet<Guid> allowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(user, documentsById.Values.Select((Document document) => new DocumentLimitingFieldAccessPolicy.DocumentTarget(document.Id.Value, document.DocTypeId.Value)));
                foreach (ApprovalProcessStep approvalStep in approvalProcessStepCollection)
                {
                    if (approvalStep.DocumentId.HasValue && allowedDocumentIds.Contains(approvalStep.DocumentId.Value))
                    {
                        allowedSteps.Add(approvalStep);
                    }
                }
                // With stopAfterFirstAllowed set, the method returns after the first page that
                // yields any allowed step, and that result can hold several steps.
                if (stopAfterFirstAllowed && allowedSteps.Count > 0)
                {
                    return allowedSteps;
                }
                // A page shorter than 500 is the last one. If the total is an exact multiple of
                // 500, one more empty page is loaded before the loop stops at the zero-count
                // check.
                if (approvalProcessStepCollection.Count < pageSize)
                {
                    break;
                }
                pageNumber++;
            }
            return allowedSteps;
        }
    }
}
