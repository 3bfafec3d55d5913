using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Anthem;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using static Dravobex.ContentCentral.BusinessObjects.SystemField;
using GdPicture14;
using HtmlAgilityPack;
using O2S.Components.PDF4NET;
using Sustainsys.Saml2;
using Sustainsys.Saml2.Saml2P;
using EntitySpaces.LoaderMT;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
		#region GetDocumentLineItems
		/// <summary>
		/// Returns line item field definitions and row values for a document.
		/// GET /api/react/documents/{id}/line-items
		/// </summary>
		[HttpGet]
		[Route("{id}/line-items")]
		public IHttpActionResult GetDocumentLineItems(string id)
		{
			try
			{
				// Use HttpContext/ASP.NET Identity (not inline ValidateToken) so EntitySpaces
				// queries below see an authenticated Ipic identity for BO-layer visibility filters.
				User currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError("Unauthorized");

				if (!Guid.TryParse(id, out Guid documentId))
					return Error("INVALID_DOCUMENT_ID", "Invalid document ID");

				// Load the document
				var document = new Document();
				if (!document.LoadByPrimaryKey(documentId))
					return NotFoundError("Document not found");

				if (!PassesDocumentReadBoundary(currentUser, document))
					return ForbiddenError("You do not have permission to view this document");

				// Check permissions
				var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
					document.DocTypeId.Value, currentUser.Id.Value, documentId);

				// Users via approval can view (fields are readonly) even without DocType
				// Enter/Open access — mirrors document view/download endpoints.
				if (unifiedPermissions.AllowDocView != true
					&& !Api.Helpers.ApprovalViewAccess.HasApprovalForDocument(currentUser, documentId))
					return ForbiddenError("You do not have permission to view this document");

				// Check if line items button should be visible (same as DocumentProperties.aspx)
				bool isLineItemsButtonVisible = DocumentPropertiesHelper.IsLineItemsButtonVisible(
					document.DocTypeId.Value,
					isCodingQueue: false,
					multipleDocsSelected: false,
					isForDocTypeQCard: false,
					lineItemFieldsExist: out _);

				// When the button would be hidden, an empty but well-formed response is returned,
				// so callers can rely on Fields and Rows never being null.
				if (!isLineItemsButtonVisible)
				{
					return Success(new GetDocumentLineItemsResponse
					{
						HasLineItems = false,
						Fields = new List<LineItemFieldDto>(),
						Rows = new List<Dictionary<string, string>>()
					});
				}

				// Load DocTypeFields for this document type
				var docTypeFields = new DocTypeFieldCollection();
				// Only fields marked Available for line items are loaded; the update endpoint
				// loads the same set, so row keys returned here are exactly the keys it accepts.
				docTypeFields.LoadByDocTypeIdAndFieldType(
					document.DocTypeId.Value,
					DocTypeFieldType.All,
					DocTypeFieldLineItemType.LineItem
				);

				// Build field definitions
				var fields = new List<LineItemFieldDto>();
				// Keeps the field order used to read each row's cells, so every row has one entry
				// per field even where the stored value is null.
				var lineItemFields = new List<Guid>();

				// Check approval process settings for field edit limiter (same as DocumentProperties.aspx)
				var approvalSettings = new ApprovalProcessSettings();
				var userCannotSaveLineItems = false;
				var userCannotSaveStandardFields = false;

				// Check if line item editing should be disabled for this user based on approval process settings
				if (approvalSettings.AllowFieldEditLimiter)
				{
					// With no approval steps on the document the limiter is skipped entirely, so
					// both flags stay false and only AllowDocMetaEdit decides read-only state.
					var totalCount = ApprovalProcessStepCollection.GetCountByDocument(documentId);
					if (totalCount > 0)
					{
						int approvalProcessCount = 0;
						var approvalProcesses = new ApprovalProcessCollection();

						// For line items, we check FullFieldEditing restriction
						if (approvalProcesses.LoadByDocumentIdAndFullFieldEditingRestriction(documentId))
						{
							int moveCount = 0;
							approvalProcessCount = approvalProcesses.Count;

							foreach (var approvalProcess in approvalProcesses)
							{
								if (!ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(
									currentUser.Id.Value, documentId, approvalProcess.Id.Value))
								{
									moveCount++;
								}
							}

							// Read-only for line items when the user is tied to none of the fully
							// restrictive processes: e.g. 3 processes, 3 without association gives
							// moveCount 3 and locks editing; any single association keeps it open.
							if (approvalProcesses.Count == moveCount)
							{
								userCannotSaveLineItems = true;
							}
						}

						// Check if user has any field-limiting approval process but isn't currently a member
						if (approvalProcessCount > 0 && !userCannotSaveLineItems)
						{
							// Only reached when at least one fully restrictive process was loaded;
							// without one, approvalProcessCount stays 0 and this check never runs.
							if (ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(
								currentUser.Id.Value, documentId))
							{
								// This flag also forces IsReadOnly below, so a lapsed membership
								// locks line items just as a full restriction does.
								userCannotSaveStandardFields = true;
							}
						}
					}
				}

				foreach (DocTypeField docTypeField in docTypeFields)
				{
					if (docTypeField.Id.HasValue)
					{
						lineItemFields.Add(docTypeField.Id.Value);

						var field = new LineItemFieldDto
						{
							Id = docTypeField.Id.Value.ToString(),
							Name = docTypeField.Name,
							DisplayName = docTypeField.DisplayName ?? docTypeField.Name,
							DataType = docTypeField.DataType ?? "String",
							IsRequired = docTypeField.RequiredEntry ?? false,
							DefaultValue = docTypeField.DefaultEntryValue,
							MaxLength = docTypeField.Length ?? 0,
							Format = docTypeField.Format,
						};

						// Load choices if list box type
						if (!string.IsNullOrEmpty(docTypeField.LocalOrSharedFieldChoices))
						{
							// Choices are one per line in any line-ending style; blank lines are
							// dropped, so "A\r\n\r\nB" gives two choices.
							field.Choices = docTypeField.LocalOrSharedFieldChoices
								.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
								.ToList();
						}

						fields.Add(field);
					}
				}

				// Load line item values row by row - each row becomes a Dictionary of fieldId -> value
				int lineItemCount = document.GetLineItemCount(null);
				var rows = new List<Dictionary<string, string>>();

				for (int rowIndex = 0; rowIndex < lineItemCount; rowIndex++)
				{
					var row = new Dictionary<string, string>();

					foreach (Guid fieldId in lineItemFields)
					{
						string cellValue = document.GetFieldDataForLineItems(fieldId, rowIndex, null);
						// Nulls become empty strings so every cell in the response is a string.
						row[fieldId.ToString()] = cellValue ?? string.Empty;
					}

					rows.Add(row);
				}

				// Determine read-only state from approval process settings
				// (mirrors userCannotSaveLineItems/userCannotSaveStandardFields from DocumentProperties.aspx)
				var isReadOnly = unifiedPermissions.AllowDocMetaEdit != true;
				// Approval limits can only tighten the result; they never grant editing to a user
				// who lacks AllowDocMetaEdit.
				if (!isReadOnly && (userCannotSaveLineItems || userCannotSaveStandardFields))
				{
					isReadOnly = true;
				}

				return Success(new GetDocumentLineItemsResponse
				{
					HasLineItems = true,
					Fields = fields,
					Rows = rows,
					IsReadOnly = isReadOnly
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LINEITEMS_LOAD_ERROR", "Failed to load document line items");
			}
		}
		#endregion

		#region UpdateDocumentLineItems
		/// <summary>
		/// Updates line item values for a document.
		/// PUT /api/react/documents/{id}/line-items
		/// </summary>
		[HttpPut]
		[Route("{id}/line-items")]
		public IHttpActionResult UpdateDocumentLineItems(string id, [FromBody] UpdateLineItemsRequest request)
		{
			try
			{
				// Use HttpContext/ASP.NET Identity (not inline ValidateToken) so EntitySpaces
				// queries below see an authenticated Ipic identity for BO-layer visibility filters.
				User currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError("Unauthorized");

				// A null body or missing Rows is rejected before any database work; an empty Rows
				// list passes and is stored as no line items.
				if (request == null || request.Rows == null)
					return Error("INVALID_REQUEST", "Line item rows data is required");

				if (!Guid.TryParse(id, out Guid documentId))
					return Error("INVALID_DOCUMENT_ID", "Invalid document ID");

				// Load the document
				var document = new Document();
				if (!document.LoadByPrimaryKey(documentId))
					return NotFoundError("Document not found");

				if (!PassesDocumentReadBoundary(currentUser, document))
					return ForbiddenError("You do not have permission to edit document line items");

				// Check edit permissions
				var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
					document.DocTypeId.Value, currentUser.Id.Value, documentId);

				if (unifiedPermissions.AllowDocMetaEdit != true)
					return ForbiddenError("You do not have permission to edit document line items");

				// Apply the approval process field edit limiter (same as GetDocumentLineItems)
				var approvalSettings = new ApprovalProcessSettings();
				// Mirrors the read endpoint's limiter, so the write is refused in exactly the
				// cases where GET reported IsReadOnly from approval settings.
				if (approvalSettings.AllowFieldEditLimiter
					&& ApprovalProcessStepCollection.GetCountByDocument(documentId) > 0)
				{
					var userCannotSaveLineItems = false;
					var approvalProcesses = new ApprovalProcessCollection();

					if (approvalProcesses.LoadByDocumentIdAndFullFieldEditingRestriction(documentId))
					{
						int moveCount = 0;
						int approvalProcessCount = approvalProcesses.Count;

						foreach (var approvalProcess in approvalProcesses)
						{
							if (!ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(
								currentUser.Id.Value, documentId, approvalProcess.Id.Value))
							{
								moveCount++;
							}
						}

						if (approvalProcesses.Count == moveCount)
						{
							userCannotSaveLineItems = true;
						}

						// Here the "not current member" case blocks the save outright, matching
						// the read endpoint where it sets userCannotSaveStandardFields and so
						// forces read-only.
						if (approvalProcessCount > 0 && !userCannotSaveLineItems
							&& ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(
								currentUser.Id.Value, documentId))
						{
							userCannotSaveLineItems = true;
						}
					}

					if (userCannotSaveLineItems)
						return ForbiddenError("You do not have permission to edit document line items");
				}

				// Reject unsafe content in any line item value.
				var hasValidationNotes = RejectUnsafeFieldValues(
					request.Rows.SelectMany(r => r.Values));
				// Content checks cover every submitted value, including values under keys that are
				// later skipped as unknown, so one bad cell rejects the whole request.
				if (hasValidationNotes != null)
					return hasValidationNotes;

				// Convert rows to LineItemsFieldValues format using existing helper
				// The helper: Dictionary<Guid, LineItemsFieldValues>
				// where Guid is the fieldId and LineItemsFieldValues.SetValue(index, display, value)
				var lineItemsData = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();

				// Load DocTypeFields to validate field IDs
				var docTypeFields = new DocTypeFieldCollection();
				docTypeFields.LoadByDocTypeIdAndFieldType(
					document.DocTypeId.Value,
					DocTypeFieldType.All,
					DocTypeFieldLineItemType.LineItem
				);

				// Create a HashSet of valid field IDs for validation
				var validFieldIds = new HashSet<Guid>();
				foreach (DocTypeField docTypeField in docTypeFields)
				{
					if (docTypeField.Id.HasValue)
					{
						validFieldIds.Add(docTypeField.Id.Value);
					}
				}

				// Convert rows from API format to LineItemsFieldValues format
				for (int rowIndex = 0; rowIndex < request.Rows.Count; rowIndex++)
				{
					var row = request.Rows[rowIndex];

					// Keys that are not GUIDs or not Available line-item fields of this document's
					// type are dropped silently rather than failing the request.
					foreach (var kvp in row)
					{
						// Try to parse the key as a GUID
						if (!Guid.TryParse(kvp.Key, out Guid fieldId))
						{
							// Skip non-GUID keys - not a field ID
							continue;
						}

						string fieldValue = kvp.Value;

						// Validate that this is actually a valid field ID for this document
						if (!validFieldIds.Contains(fieldId))
						{
							// Skip invalid field IDs
							continue;
						}

						// Get or create LineItemsFieldValues for this field
						if (!lineItemsData.ContainsKey(fieldId))
						{
							lineItemsData[fieldId] = new DocumentPropertiesCommon.LineItemsFieldValues();
						}

						// Set the value for this row index - same as Document.masterpage.cs:874
						lineItemsData[fieldId].SetValue(rowIndex, rowIndex.ToString(), fieldValue ?? string.Empty);
					}
				}

				// Store the line item data using the existing helper method
				// This handles: unique row indices, soft delete, version creation, and field log entries
				DocumentPropertiesCommon.StoreLineItemData(document, document.DocTypeId.Value, lineItemsData);

				// Save with version creation (same as Document.masterpage.cs pattern)
				document.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.Properties, false);
				// Logged only after a successful save; an exception before this point skips the
				// audit entry and returns the generic error.
				document.Save();
				LogDocumentAction(currentUser, documentId, "Edit", "Line item edit");

				return Success(new { message = "Line items updated successfully" });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LINEITEMS_UPDATE_ERROR", "Failed to update document line items");
			}
		}
		#endregion

		#region GetDocumentSystemFields
		/// <summary>
		/// Returns system metadata fields for a document.
		/// GET /api/react/documents/{id}/system-fields
		/// Returns only non-empty system fields based on user access settings.
		/// </summary>
		[HttpGet]
		[Route("{id}/system-fields")]
		public IHttpActionResult GetDocumentSystemFields(string id)
		{
			try
			{
				// Use HttpContext/ASP.NET Identity (not inline ValidateToken) so EntitySpaces
				// queries below see an authenticated Ipic identity for BO-layer visibility filters.
				User currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError("Unauthorized");

				if (!Guid.TryParse(id, out Guid documentId))
					return Error("INVALID_DOCUMENT_ID", "Invalid document ID");

				// Load the document
				var document = new Document();
				if (!document.LoadByPrimaryKey(documentId))
					return NotFoundError("Document not found");

				if (!PassesDocumentReadBoundary(currentUser, document))
					return ForbiddenError("You do not have permission to view this document");

				// Check permissions
				var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
					document.DocTypeId.Value, currentUser.Id.Value, documentId);

				// Users via approval can view (fields are readonly) even without DocType
				// Enter/Open access — mirrors document view/download endpoints.
				if (unifiedPermissions.AllowDocView != true
					&& !Api.Helpers.ApprovalViewAccess.HasApprovalForDocument(currentUser, documentId))
					return ForbiddenError("You do not have permission to view this document");

				// Check settings for admin-only system fields visibility
				var docPropsSettings = new DocPropsSettings();
				var isAdministrator = currentUser.IsAdministrator();

				// Build system field collection (only non-empty fields)
				var systemFields = new List<object>();

				// Columns are emitted in MasterColumnInfo.Items order, which becomes the order of
				// the returned list.
				foreach (var column in MasterColumnInfo.Items)
				{
					// Only include user-accessible columns
					if (!column.AllowUserAccess)
						continue;

					// Filter admin-only columns if settings don't allow (same as DocumentProperties.aspx)
					if (!docPropsSettings.AllowAdminOnlySystemFieldsForUsers && column.IsAdminOnly)
					{
						// Admin-only columns are hidden from non-administrators unless the
						// settings allow them for all users.
						if (!isAdministrator)
							continue; // Skip for non-admin users
					}

					// The value is cast to string below, so a column returning a non-string object
					// would throw and yield the generic load error.
					object value = column.GetValueByDocument(document, false, true, false, false, false);

					// Only include non-empty fields
					if (string.IsNullOrEmpty((string)value))
						continue;

					var details = column.GetDetailsByDocument(document);
					// Details text, when present, replaces the raw value in the response.
					systemFields.Add(new
					{
						key = column.Key,
						label = column.LocalizedHeader,
						value = !string.IsNullOrEmpty(details) ? details : (string)value
					});
				}

				return Success(systemFields);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("SYSTEM_FIELDS_LOAD_ERROR", "Failed to load system fields");
			}
		}
		#endregion

		#region GetResultFields
		/// <summary>
		/// Returns searchable field configurations for a document type.
		/// GET /api/react/documents/result-fields/{docTypeId}
		/// </summary>
		[HttpGet]
		[Route("result-fields/{docTypeId}")]
		public IHttpActionResult GetResultFields(string docTypeId)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError("Unauthorized");

				// Validate and parse docTypeId
				if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
					return Error("INVALID_DOCTYPE_ID", "Invalid document type ID");

				// Load the DocType
				var docType = new DocType();
				if (!docType.LoadByPrimaryKey(docTypeGuid))
					return NotFoundError("Document type not found");

				// Check permissions - user must have view permission on this DocType
				var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
					docTypeGuid, currentUser.Id.Value);

				// This check uses the document type alone, with no document id, so approval-based
				// access does not apply here.
				if (unifiedPermissions.AllowDocView != true)
					return ForbiddenError("You do not have access to this document type");

				// Get result field configurations
				var fields = GetResultFieldConfigs(docTypeGuid, docType.Name);

				// Build response
				var response = new ResultFieldsResponseDto
				{
					DocTypeId = docTypeId,
					DocTypeName = docType.Name ?? "Unknown",
					Fields = fields
				};

				return Success(response);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("RESULT_FIELDS_ERROR", "Failed to load result field configurations");
			}
		}

		/// <summary>
		/// Get result field configurations for all document types in a catalog.
		/// </summary>
		[HttpGet]
		[Route("result-fields/catalog/{catalogId}")]
		public IHttpActionResult GetResultFieldsForCatalog(string catalogId)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null)
					return UnauthorizedError("Unauthorized");

				// Validate and parse catalogId
				if (!Guid.TryParse(catalogId, out Guid catalogGuid))
					return Error("INVALID_CATALOG_ID", "Invalid catalog ID");

				// Load the Catalog
				var catalog = new Catalog();
				if (!catalog.LoadByPrimaryKey(catalogGuid))
					return NotFoundError("Catalog not found");

				// Load DocTypes in this catalog
				var docTypes = new DocTypeCollection();
				// Doc types whose Id is null are skipped below, and types without view permission
				// contribute neither fields nor a DocTypes entry.
				docTypes.Query.Where(docTypes.Query.CatalogId == catalogGuid);
				docTypes.Query.Load();

				// Collect all field configurations from all DocTypes
				var allFields = new List<ResultFieldConfigDto>();
				var doctypeInfos = new List<DocTypeInfoDto>();
				var addedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

				foreach (var docType in docTypes)
				{
					if (!docType.Id.HasValue)
						continue;

					// Check permission for each DocType
					var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
						docType.Id.Value, currentUser.Id.Value);

					// Only include DocTypes user has access to
					if (unifiedPermissions.AllowDocView == true)
					{
						doctypeInfos.Add(new DocTypeInfoDto
						{
							Id = docType.Id.Value.ToString(),
							Name = docType.Name ?? "Unknown"
						});

						// Get fields for this DocType
						var docTypeFields = GetResultFieldConfigs(docType.Id.Value, docType.Name);

						// Add fields, avoiding duplicates by field name (case-insensitive)
						// This ensures users see combined fields from all search DocTypes
						foreach (var field in docTypeFields)
						{
							// Check if we already have a field with this name (case-insensitive)
							var fieldName = field.FieldName;
							// Names are compared case-insensitively and the first doc type in load
							// order wins; a later field with the same name but a different data
							// type or id is dropped.
							if (!addedFieldNames.Contains(fieldName))
							{
								// Mark this field name as added
								addedFieldNames.Add(fieldName);
								allFields.Add(field);
							}
							// If field with same name already exists, skip it to avoid duplicates
							// while still showing at least one option per field name
						}
					}
				}

				// Build response
				var response = new CatalogResultFieldsResponseDto
				{
					CatalogId = catalogId,
					CatalogName = catalog.Name ?? "Unknown",
					Fields = allFields,
					DocTypes = doctypeInfos
				};

				return Success(response);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("RESULT_FIELDS_ERROR", "Failed to load result field configurations");
			}
		}

		/// <summary>
		/// Helper method to get result field configurations for a document type.
		/// </summary>
		private List<ResultFieldConfigDto> GetResultFieldConfigs(Guid docTypeId, string docTypeName)
		{
			var fields = new List<ResultFieldConfigDto>();

			// Load DocTypeFields for this type
			var docTypeFields = new DocTypeFieldCollection();
			// Excluded line-item fields only, so the result lists header fields; IsLineItem is
			// still copied from each field.
			docTypeFields.LoadByDocTypeIdAndFieldType(
				docTypeId,
				DocTypeFieldType.All,
				DocTypeFieldLineItemType.Both
			);

			// Build field configurations
			int fieldCounter = 0;
			// FieldOrder counts only fields that have an Id, so it runs 0, 1, 2 without gaps even
			// when some fields are skipped.
			foreach (DocTypeField docTypeField in docTypeFields)
			{
				if (docTypeField.Id.HasValue)
				{
					bool isLineItem = docTypeField.IsLineItem ?? false;
					string dataType = MapDataType(docTypeField.DataType);

					fields.Add(new ResultFieldConfigDto
					{
						FieldId = docTypeField.Id.Value.ToString(),
						FieldName = docTypeField.Name ?? string.Empty,
						DisplayName = docTypeField.DisplayName ?? docTypeField.Name ?? string.Empty,
						DataType = dataType,
						FieldOrder = fieldCounter,
						IsLineItem = isLineItem,
						DataFormat = docTypeField.Format,
						DocTypeId = docTypeId.ToString(),
						DocTypeName = docTypeName ?? "Unknown"
					});

					fieldCounter++;
				}
			}

			return fields;
		}
		#endregion
	}
}
