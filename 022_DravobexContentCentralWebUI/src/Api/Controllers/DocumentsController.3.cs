/*
 * Returns the editable fields of one document as DTOs, each with its value, selection value,
 * read-only flag, key-field flag, choice-dependency data and balance-check link. The request must
 * pass several gates in order: a signed-in user, a parseable id, an existing document, the read
 * boundary, then doc-type view permission or approval access. An optional target doc type swaps
 * the schema and carries values across by field name. Before the per-field loop, the method builds
 * lookup sets: dependent-choice owners, ODBC and packet-template key fields, approval edit-limit
 * flags and the balance-check mapping. Each per-field result reads from these sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Net.Http;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.WebHost;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;

using Anthem;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Brettle.Web.NeatUpload;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using BrettleHttpPostedFileEx = Brettle.Web.NeatUpload.HttpPostedFileEx;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class DocumentsController : ReactApiController
	{
		/// <summary>
		/// docTypeId is optional. Null, empty, or the document's own type id all leave the schema
		/// unchanged. Any other valid id makes the response describe that type's fields.
		/// </summary>
		[HttpGet]
		[Route("{id}/fields")]
		public IHttpActionResult GetDocumentFields(string id, [FromUri] string docTypeId = null)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null)
				{
					return UnauthorizedError("Unauthorized");
				}

				Guid documentId;
				// A malformed id is rejected here, before any database load.
				if (!Guid.TryParse(id, out documentId))
				{
					return Error("INVALID_DOCUMENT_ID", "Invalid document ID");
				}

				var document = new Document();
				if (!document.LoadByPrimaryKey(documentId))
				{
					return NotFoundError("Document not found");
				}

				// The boundary check runs before the doc-type permissions. Approval access can
				// only stand in for AllowDocView; it cannot bypass the boundary.
				if (!PassesDocumentReadBoundary(user, document))
				{
					return ForbiddenError("You do not have permission to view this document");
				}

				// If DocTypeId is null, .Value throws InvalidOperationException. The catch block
				// turns that into FIELDS_LOAD_ERROR.
				var origDocTypeId = document.DocTypeId!.Value;
				var permissions = DocTypePermission.GetUnifiedPermissions(
					origDocTypeId,
					user.Id!.Value,
					documentId,
					null,
					null);
				// AllowDocView is a nullable bool, so null counts as denied, the same as false.
				if (permissions.AllowDocView != true &&
					!Dravobex.ContentCentral.WebUI.Api.Helpers.ApprovalViewAccess.HasApprovalForDocument(user, documentId))
				{
					return ForbiddenError("You do not have permission to view this document");
				}

				// When the caller asked for the fields of a different (target) doc type,
				// rebuild the field set against that doc type's schema and pull the
				// values out by field NAME (only string-name-matching fields populate; unmatched
				// target-type fields render blank).
				var effectiveDocTypeId = origDocTypeId;
				var isTypeChanged = false;
				var fieldsDictForTargetDocType = (Dictionary<string, string>)null;

				if (!string.IsNullOrEmpty(docTypeId))
				{
					Guid targetDocTypeId;
					if (!Guid.TryParse(docTypeId, out targetDocTypeId))
					{
						return Error("INVALID_DOCTYPE_ID", "Invalid document type ID");
					}

					// Passing the document's current type id keeps isTypeChanged false. The stored
					// values keyed by field id are then used unchanged.
					if (targetDocTypeId != document.DocTypeId.Value)
					{
						var targetDocType = new DocType();
						if (!targetDocType.LoadByPrimaryKey(targetDocTypeId))
						{
							return NotFoundError("Document type not found");
						}

						// Switching to another type needs add permission on that type, not just
						// view permission on the document.
						if (!CanAddToDocType(user, targetDocTypeId))
						{
							return ForbiddenError("You do not have permission to use this document type");
						}

						var fieldsAndValues = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
						var fieldsCollection = new DocTypeFieldCollection();
						// The source type's fields are loaded to turn stored field ids into names.
						// The dictionary ignores case, so "Amount" on the source type fills
						// "amount" on the target. If two source fields differ only by case, the
						// later one in capture order wins.
						fieldsCollection.LoadCaptureFieldsInOrder(document.DocTypeId.Value);

						// Capture values by field NAME, independent of whether the
						// target doc type actually has a field with that name.
						fieldsDictForTargetDocType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (DocTypeField field in fieldsCollection)
						{
							if (field.Id.HasValue && fieldsAndValues.ContainsKey(field.Id.Value))
							{
								fieldsDictForTargetDocType[field.Name] = fieldsAndValues[field.Id.Value];
							}
						}

						effectiveDocTypeId = targetDocTypeId;
						isTypeChanged = true;
					}
				}

				// Ensure a non-null dictionary so the property-loop below can use ContainsKey unconditionally.
				var fieldsDict = isTypeChanged ? new Dictionary<Guid, string>() : document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
				var result = new List<DocumentFieldDto>();
				var docPropsSettings = new DocPropsSettings();

				// Recompute permissions for the effective doc type (only when it changed).
				// Pass documentId and the resolved user's Id explicitly.
				var targetPermissions = !isTypeChanged
					? permissions
					: DocTypePermission.GetUnifiedPermissions(
						effectiveDocTypeId,
						user.Id.Value,
						documentId,
						null,
						null,
						null);

				var fields_for_schema = new DocTypeFieldCollection();
				fields_for_schema.LoadCaptureFieldsInOrder(effectiveDocTypeId);

				// When the doc type changed, project the field selections onto the target doc type's fields by name.
				var fieldSelections = document.GetFieldSelectionValues();
				if (isTypeChanged) fieldSelections = FieldSelectionApi.ProjectByName(document.DocTypeId.Value, fields_for_schema, fieldSelections);

				// Fields that own choice-list filters of other fields
				var dependentChoicesPropertyIds = DocTypeFieldChoiceListFilterCollection.LoadOwnerIdsByDocTypeId(effectiveDocTypeId);

				// ODBC lookup key fields are reported as key fields
				var lookupKeyFieldIds = DocumentPropertiesHelper.GetOdbcLookupsDocTypeFieldIds(effectiveDocTypeId);

				// Key fields of packet templates the user may edit
				var hiddenFieldIds = new HashSet<Guid>();

				// A packet template counts only if it is enabled, the user has AllowDocMetaEdit on
				// it, the effective type is not its primary type, and its entry for this type has
				// LookupFieldValues set. For each such template, this type's copy of the
				// template's global key field is added to hiddenFieldIds, which later feeds
				// IsKeyField.
				var schemaPacketTemplateFields = new PacketTemplateCollection();
				if (schemaPacketTemplateFields.LoadEnabledByUserAndPermissionAndOptionalDocType(user.Id!.Value, "AllowDocMetaEdit", effectiveDocTypeId))
				{
					foreach (PacketTemplate packetTemplate in schemaPacketTemplateFields)
					{
						if (effectiveDocTypeId == packetTemplate.PrimaryDocTypeId!.Value) continue;
						var packetTemplateDocType = new PacketTemplateDocType();
						if (!packetTemplateDocType.LoadByPacketTemplateAndDocType(packetTemplate.Id!.Value, effectiveDocTypeId)) continue;
						// A null LookupFieldValues is skipped the same way as false.
						if (packetTemplateDocType.LookupFieldValues == null || packetTemplateDocType.LookupFieldValues != true) continue;

						var routingField = new DocTypeField();
						if (!routingField.LoadByGlobalField(effectiveDocTypeId, packetTemplate.KeyDocTypeFieldId!.Value)) continue;
						if (!hiddenFieldIds.Contains(routingField.Id!.Value)) hiddenFieldIds.Add(routingField.Id!.Value);
					}
				}

				var approvalProcessSettings = new ApprovalProcessSettings();
				var approvalProcessFieldEditing_hasNoStepRestrictions = false;
				var approvalProcessFieldEditing_hasRestrictionsForOtherUsers = false;
				var docApprovalStepCount = 0;
				// Two flags are derived here, and only when the limiter setting is on and the
				// document has approval steps. Both flags later force fields read-only.
				if (approvalProcessSettings.AllowFieldEditLimiter)
				{
					docApprovalStepCount = ApprovalProcessStepCollection.GetCountByDocument(documentId);
					if (docApprovalStepCount > 0) // we only care if there are approval steps (in a process) on this document
					{
						// update some variables IF we need to
						var approvalProcessCountThatHasFullFieldEditingRestriction = 0;
						var approvalProcesses_withFullFieldEditingRestriction = new ApprovalProcessCollection();
						if (approvalProcesses_withFullFieldEditingRestriction.LoadByDocumentIdAndFullFieldEditingRestriction(documentId))
						{
							var approvalProcessCountWithCurrentUserAbsent = 0;
							approvalProcessCountThatHasFullFieldEditingRestriction = approvalProcesses_withFullFieldEditingRestriction.Count;
							foreach (ApprovalProcess approval in approvalProcesses_withFullFieldEditingRestriction)
							{
								if (ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(user.Id!.Value, documentId, approval.Id!.Value)) continue;
								approvalProcessCountWithCurrentUserAbsent++;
							}
							// Example: two fully restrictive processes, and the user is associated
							// with neither, so the absent count is 2 and 2 == 2. In that case
							// every field on the document becomes read-only for this user.
							if (approvalProcesses_withFullFieldEditingRestriction.Count == approvalProcessCountWithCurrentUserAbsent)
							{
								// user has no association with any of these field-limiting approval processes
								approvalProcessFieldEditing_hasNoStepRestrictions = true;
							}
						}
						// If the load returned false, the restrictive count stays 0 and this
						// other-users check is skipped.
						if (approvalProcessCountThatHasFullFieldEditingRestriction > 0 && approvalProcessFieldEditing_hasNoStepRestrictions != true)
						{
							if (ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(user.Id!.Value, documentId)) approvalProcessFieldEditing_hasRestrictionsForOtherUsers = true;
						}
					}
				}

				// Map each balance-check field of this doc type (or a global field) to its line item field.
				var signoffFieldPermissionMatches = new Dictionary<Guid, Guid>();
				// This selects fields that have a BalanceCheckFieldId and belong to the effective
				// type or are global (DocTypeId null). It maps them to their balance-check line
				// item field.
				var balanceCheckFields = new DocTypeFieldCollection();
				var balanceCheckQuery = balanceCheckFields.Query;
				balanceCheckQuery.Select(balanceCheckQuery.Id, balanceCheckQuery.BalanceCheckFieldId, balanceCheckQuery.DocTypeId);
				balanceCheckQuery.Where(balanceCheckQuery.BalanceCheckFieldId.IsNotNull());
				balanceCheckQuery.Where(balanceCheckQuery.Or(balanceCheckQuery.DocTypeId == effectiveDocTypeId, balanceCheckQuery.DocTypeId.IsNull()));
				balanceCheckQuery.Load();
				foreach (DocTypeField docProp in balanceCheckFields)
				{
					if (docProp.BalanceCheckFieldId == null || docProp.Id == null) continue;

					// Global fields have no DocTypeId: resolve this doc type's copies of the
					// field and of its balance-check field via GlobalDocTypeFieldId.
					Guid key, val;
					// For a global field, both the key and the value are resolved to this type's
					// copies through GlobalDocTypeFieldId. If several copies exist, the first
					// loaded one is used.
					if (docProp.DocTypeId == null)
					{
						var parentMatches = new DocTypeFieldCollection();
						((esDocTypeFieldQuery)parentMatches.Query)
							.Select(((esDocTypeFieldQuery)parentMatches.Query).Id)
							.Where(((esDocTypeFieldQuery)parentMatches.Query).DocTypeId == effectiveDocTypeId)
							.Where(((esDocTypeFieldQuery)parentMatches.Query).GlobalDocTypeFieldId == docProp.Id.Value)
							.Load();
						if (parentMatches.Count == 0) continue;
						key = parentMatches[0].Id!.Value;

						var matches = new DocTypeFieldCollection();
						((esDocTypeFieldQuery)matches.Query)
							.Select(((esDocTypeFieldQuery)matches.Query).Id)
							.Where(((esDocTypeFieldQuery)matches.Query).DocTypeId == effectiveDocTypeId)
							.Where(((esDocTypeFieldQuery)matches.Query).GlobalDocTypeFieldId == docProp.BalanceCheckFieldId!.Value)
							.Load();
						if (matches.Count == 0) continue; // orphan/deleted source — skip
						val = matches[0].Id!.Value;
					}
					else
					{
						key = docProp.Id.Value;
						val = docProp.BalanceCheckFieldId!.Value;
					}

					// The indexer assignment lets a later row for the same key overwrite an
					// earlier one instead of throwing on a duplicate.
					signoffFieldPermissionMatches[key] = val;
				}

				foreach (DocTypeField docProp in fields_for_schema)
				{
					// Fields without an id, and line item fields, are left out of the result.
					if (!docProp.Id.HasValue) continue;
					if (docProp.IsLineItem == true) continue;

					// A field with no stored or carried-over value gets an empty string, never
					// null.
					var value = isTypeChanged
						? (fieldsDictForTargetDocType.ContainsKey(docProp.Name) ? fieldsDictForTargetDocType[docProp.Name] : string.Empty)
						: (fieldsDict.ContainsKey(docProp.Id.Value) ? fieldsDict[docProp.Id.Value] : string.Empty);
					// The base flag comes from the effective type's AllowDocMetaEdit, where null
					// means read-only. The checks that follow can only switch read-only on, never
					// off.
					var isReadOnly = targetPermissions.AllowDocMetaEdit != true;

					// Auto-captured dates are read-only unless editing them is allowed.
					if (!isReadOnly && docProp.DataTypeEnum == DocTypeFieldDataType.Date &&
						docProp.AutoCaptureDate == true && !docPropsSettings.AllowAutoCaptureDateEdit)
					{
						isReadOnly = true;
					}

					// Approval process field-edit limits.
					if (!isReadOnly && approvalProcessSettings.AllowFieldEditLimiter && docApprovalStepCount > 0)
					{
						// The checks run in this order: the document-wide no-association flag,
						// then a per-field queue check (one query per field), then the other-users
						// flag. Any one of them makes the field read-only.
						if (approvalProcessFieldEditing_hasNoStepRestrictions)
						{
							isReadOnly = true;
						}
						else if (ApprovalProcessMemberFieldPermissionCollection.DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(
							docProp.Id.Value, documentId, user.Id!.Value))
						{
							isReadOnly = true;
						}
						else if (approvalProcessFieldEditing_hasRestrictionsForOtherUsers)
						{
							isReadOnly = true;
						}
					}

					string balanceCheckLineItemFieldId = null;
					// With no balance-check mapping for this field, the DTO carries null for
					// BalanceCheckLineItemFieldId.
					if (signoffFieldPermissionMatches.TryGetValue(docProp.Id.Value, out Guid matchingId))
					{
						balanceCheckLineItemFieldId = matchingId.ToString();
					}

					// With no stored selection, one is built from the raw value, so after a type
					// change the name-carried value still maps.
					var selVal = fieldSelections.ContainsKey(docProp.Id.Value)
						? fieldSelections[docProp.Id.Value]
						: FieldSelectionValue.FromRaw(value, null);
					// Nullable settings default to false or empty, and a missing DataType defaults
					// to "Text". HasDependentChoices is true if the field depends on another
					// field, or if its own id or its global id owns a choice-list filter.
					// AllowMultiSelect is forced false unless the multiple-selection setting is
					// on.
					result.Add(new DocumentFieldDto
					{
						Id = docProp.Id.Value.ToString(),
						Name = docProp.Name,
						Value = value,
						SelectionValue = FieldSelectionApi.Map(docProp, selVal),
						Type = docProp.DataType ?? "Text",
						MultiLineText = docProp.MultiLineText ?? false,
						MultiLineTextHeight = docProp.MultiLineTextHeight,
						IsRequired = docProp.RequiredEntry ?? false,
						IsReadOnly = isReadOnly,
						Options = GetFieldOptions(docProp),
						UseEntryList = docProp.UseEntryList ?? false,
						AllowNewEntry = docProp.AllowNewEntry ?? false,
						AddNewEntry = docProp.AddNewEntry ?? false,
						Format = docProp.Format ?? string.Empty,
						UseCustomMask = docProp.UseCustomMask ?? false,
						LeftPad = docProp.LeftPad ?? false,
						LeftPadChar = docProp.LeftPadChar ?? string.Empty,
						RightPad = docProp.RightPad ?? false,
						RightPadChar = docProp.RightPadChar ?? string.Empty,
						IsKeyField = hiddenFieldIds.Contains(docProp.Id.Value) ||
							lookupKeyFieldIds.Contains(docProp.Id.Value),
						IsHidden = docProp.HideFieldInUI == true,
						DependsOnFieldId = (docProp.FieldChoicesDependOnDocTypeFieldId == null)
							? string.Empty
							: docProp.FieldChoicesDependOnDocTypeFieldId.ToString(),
						HasDependentChoices = docProp.FieldChoicesDependOnDocTypeFieldId != null
							? true
							: dependentChoicesPropertyIds.Contains(docProp.Id.Value) || (docProp.GlobalDocTypeFieldId.HasValue && dependentChoicesPropertyIds.Contains(docProp.GlobalDocTypeFieldId.Value)),
						AllowMultiSelect = (docPropsSettings.AllowMultipleSelectionDropDownLists ? docProp.AllowMultiSelect ?? false : false),
						BalanceCheckLineItemFieldId = balanceCheckLineItemFieldId
					});
				}

				// If the schema has no eligible fields, an empty list is returned.
				return Success(result);
			}
			catch (Exception e)
			{
				// Every exception is logged, and the caller receives only the generic code and
				// message.
				LogException(e);
				return Error("FIELDS_LOAD_ERROR", "Failed to load document fields");
			}
		}
	}
}
