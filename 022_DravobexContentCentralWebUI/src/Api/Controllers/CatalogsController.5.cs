/*
 * Creates a new field on a document type from a JSON request: it checks the caller, validates the
 * name and data type, turns the many optional request flags into concrete settings, and passes
 * them to one of three DocTypeField setters chosen by data type. QuickBooks duplicate mapping,
 * external-source and integration choice lists, auto-increment seeding and choice-list dependency
 * mode are then applied to the same unsaved field object. The field and any choice-list filter
 * rows are saved inside one database transaction. QuickBooks settings are propagated and
 * integration choices loaded only after that transaction.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Ibiz = Dravobex.ContentCentral.BusinessObjects;

#pragma warning disable 1591

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class CatalogsController : ReactApiController
	{
		/// <summary>
		/// Returns Success with the new field id, or an error result carrying a code and HTTP
		/// status; any exception thrown inside the method becomes a 400 with a generic message.
		/// </summary>
		[HttpPost]
		[Route("doctypes/{docTypeId:guid}/fields")]
		[FilingConfigurationLockFilter]
		public IHttpActionResult CreateDocTypeField(Guid docTypeId, [FromBody] CreateDocTypeFieldRequest request)
		{
			// A missing JSON body leaves request null, so the first member access on it throws and
			// the catch below returns CREATE_FIELD_ERROR.
			try
			{
				var currentUser = GetCurrentUser();
				if (currentUser == null)
				{
					return UnauthorizedError("Unauthorized");
				}

				var isAdmin = currentUser.IsAdministrator();
				// Administrators skip the permission lookup; everyone else needs the Catalogs
				// admin permission before the document type is even loaded.
				var hasDocTypeFieldPermission = isAdmin ||
					Dravobex.ContentCentral.BusinessObjects.AdminPermission
						.UserHasSpecifiedPermissions(currentUser.Id.Value,
							Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.Catalogs);

				if (!hasDocTypeFieldPermission)
				{
					return ForbiddenError("You do not have permission to create document type fields");
				}

				var docType = new DocType();
				if (!docType.LoadByPrimaryKey(docTypeId))
				{
					return NotFoundError("Document type not found");
				}

				// A second, per-document-type access check runs after the load because it needs
				// the loaded DocType.
				if (!HasCatalogAdminAccessToDocType(currentUser, docType))
				{
					return ForbiddenError("You do not have permission to create document type fields");
				}

				if (string.IsNullOrWhiteSpace(request.Name))
				{
					return Error("VALIDATION_ERROR", "Field name is required", HttpStatusCode.BadRequest);
				}

				var existingField = new DocTypeField();
				// The duplicate lookup uses request.Name as sent, while the stored name is trimmed
				// further down.
				if (existingField.LoadByDocTypeAndName(docTypeId, request.Name))
				{
					return Error("DUPLICATE_ERROR", "A field with this name already exists in this document type", HttpStatusCode.BadRequest);
				}

				var field = new DocTypeField();
				// AddNew only prepares the row in memory; any early return below discards it
				// without writing anything.
				field.AddNew();

				DocTypeFieldDataType dataTypeEnum;
				// A null DataType defaults to Text, and matching is case-insensitive, so "numeric"
				// selects Numeric.
				if (!Enum.TryParse<DocTypeFieldDataType>(request.DataType ?? "Text", true, out dataTypeEnum))
				{
					return Error("INVALID_DATA_TYPE", "Invalid data type", HttpStatusCode.BadRequest);
				}

				var fieldName = request.Name.Trim();
				var displayName = request.DisplayName?.Trim();
				if (string.IsNullOrWhiteSpace(displayName))
				{
					displayName = fieldName;
				}

				var format = request.Format ?? "";
				var useCustomMask = request.UseCustomMask == true;
				// A custom mask replaces any Format value; otherwise, for Text fields only, a
				// recognised format name is converted by TextEnum2Format, and any other string is
				// kept as given.
				if (useCustomMask && !string.IsNullOrEmpty(request.CustomMask))
				{
					format = request.CustomMask;
				}
				else if (dataTypeEnum == DocTypeFieldDataType.Text && !string.IsNullOrEmpty(format))
				{
					CatalogTextFieldFormat textEnumItem;
					if (Enum.TryParse<CatalogTextFieldFormat>(format, true, out textEnumItem))
					{
						format = DocTypeField.TextEnum2Format(textEnumItem);
					}
				}

				// Flags read with "== true" treat a missing value as false, and those read with
				// "?? true" treat a missing value as true.
				var length = request.Length ?? DocTypeNameMaxLength;
				var requiredFieldEntry = request.RequiredEntry == true;
				var defaultValue = request.DefaultEntryValue ?? "";
				var defaultCurrentDate = request.DefaultCurrentDate == true;
				var useFieldChoices = request.UseEntryList == true;
				var allowAddNewEntries = false;
				var addNewEntryToList = false;

				// New-entry settings apply only with an entry list, and adding to the list
				// requires allowing new entries; for example UseEntryList true with AllowNewEntry
				// omitted and AddNewEntry false gives allow true and add false.
				if (useFieldChoices)
				{
					allowAddNewEntries = request.AllowNewEntry ?? true;
					addNewEntryToList = allowAddNewEntries && (request.AddNewEntry ?? true);
				}

				var keepFieldChoicesSorted = request.KeepFieldChoicesSorted ?? true;
				var multiLineText = request.MultiLineText == true;
				var multiLineTextHeight = request.MultiLineTextHeight ?? 3;
				var useNumberGroupSeparator = request.UseNumberGroupSeparator ?? true;
				var decimalLength = request.DecimalLength ?? 2;
				var zeroBeginPadDecimalFractionalValues = request.ZeroFillDecimal == true;
				var autoCaptureDate = request.AutoCaptureDate == true;
				var autoIncrementEnabled = request.AutoIncrement == true;
				var autoIncrementStartValue = request.StartValue ?? 1;
				var allowIncrementOverride = request.AllowIncrementOverride == true;
				var checkForDuplicateValue = request.CheckForDuplicateValue == true;
				var requiredIfDependOnFieldIdNotEmpty = request.RequireUniqueValue == true;
				var isLineItemField = request.IsLineItem == true;
				var hideFieldEntryInUI = request.HideFieldInUI == true;
				var allowMultiSelectFromEntryList = request.AllowMultiSelect == true;
				var templateField = request.TemplateField ?? true;
				// When no order is sent, the field goes after the current last template field; if
				// the largest order is 4, this one gets 5.
				var templateFieldOrder = request.TemplateFieldOrder ??
					DocTypeFieldCollection.GetLargestTemplateFieldOrder(docTypeId) + 1;
				var printField = request.PrintEntry ?? true;
				var fieldChoices = request.FieldChoices ?? new List<string>();
				var useFreeTextSearchInput = request.UseFreeTextSearchInput == true;

				var leftPad = request.LeftPad == true;
				var leftPadChar = request.LeftPadChar ?? "0";

				var rightPad = request.RightPad == true;
				var rightPadChar = request.RightPadChar ?? "0";
				var multiLineTextWrap = request.MultiLineTextWrap == true;

				var mapToOutlookField = request.MapToOutlookField == true;
				DocTypeField.OutlookFieldType? outlookFieldType = null;
				var outlookFieldName = request.OutlookFieldName ?? "";
				if (mapToOutlookField && !string.IsNullOrEmpty(outlookFieldName))
				{
					DocTypeField.OutlookFieldType eItem;
					// Unlike the other enum parses this one is case-sensitive, and an unknown name
					// leaves outlookFieldType null while mapToOutlookField stays true.
					if (Enum.TryParse<DocTypeField.OutlookFieldType>(outlookFieldName, out eItem))
					{
						outlookFieldType = eItem;
					}
				}

				var choiceListFromExternalDataSource = request.ChoiceListFromExternalDataSource == true;
				var choiceListFromIntegration = request.ChoiceListFromIntegration == true;

				Guid? externalDataSourceId = null;
				// Each optional id string that is empty or not a valid Guid becomes null without
				// an error.
				if (!string.IsNullOrEmpty(request.ExternalDataSourceId) &&
					Guid.TryParse(request.ExternalDataSourceId, out Guid parsedSourceServerId))
				{
					externalDataSourceId = parsedSourceServerId;
				}

				var externalDataTable = request.ExternalDataTable ?? "";
				var externalDataColumn = request.ExternalDataColumn ?? "";

				Guid? requiredIfDependOnFieldId = null;
				if (!string.IsNullOrEmpty(request.RequiredEntryDependsOnFieldId) &&
					Guid.TryParse(request.RequiredEntryDependsOnFieldId, out Guid parsedDeptId))
				{
					requiredIfDependOnFieldId = parsedDeptId;
				}

				var requiredIfDependOnFieldValue = request.RequiredEntryDependsOnValue ?? "";

				Guid? dependOnFieldId = null;
				if (!string.IsNullOrEmpty(request.DuplicateValueDependsOnFieldId) &&
					Guid.TryParse(request.DuplicateValueDependsOnFieldId, out Guid parsedDupId))
				{
					dependOnFieldId = parsedDupId;
				}

				Guid? internalReferenceDocTypeFieldId = null;
				if (!string.IsNullOrEmpty(request.GlobalDocTypeFieldId) &&
					Guid.TryParse(request.GlobalDocTypeFieldId, out Guid parsedRefId))
				{
					internalReferenceDocTypeFieldId = parsedRefId;
				}

				Guid? fieldChoicesDependOnDocTypeFieldId = null;
				if (!string.IsNullOrEmpty(request.FieldChoicesDependOnDocTypeFieldId) &&
					Guid.TryParse(request.FieldChoicesDependOnDocTypeFieldId, out Guid parsedChoiceDependId))
				{
					fieldChoicesDependOnDocTypeFieldId = parsedChoiceDependId;
				}

				var followupIsPredictable = request.FiePredictable == true;
				var followupIsContextField = request.FieContextField == true;
				// Line-item context is only kept when the field is also a context field.
				var followupIsLineItemContext = followupIsContextField && request.FieLineItemContext == true;

				Guid? balanceCheckFieldIdValue = null;
				if (!string.IsNullOrEmpty(request.BalanceCheckFieldId) &&
					Guid.TryParse(request.BalanceCheckFieldId, out Guid parsedBalanceFieldId))
				{
					balanceCheckFieldIdValue = parsedBalanceFieldId;
				}

				var checkForQuickBooksDuplicateValue = request.CheckForQuickBooksDuplicateValue == true;
				// The plain duplicate check takes precedence, so requesting both turns the
				// QuickBooks check off for all steps below.
				if (checkForDuplicateValue && checkForQuickBooksDuplicateValue)
				{
					checkForQuickBooksDuplicateValue = false;
				}

				// Numeric and Date use their own setters; every other data type goes through the
				// Text setter, so only Numeric receives the balance-check field and only Text
				// receives length, padding and multi-line settings.
				switch (dataTypeEnum)
				{
					case DocTypeFieldDataType.Numeric:
						field.SetNumericAtomic(
							docTypeId,
							internalReferenceDocTypeFieldId,
							requiredIfDependOnFieldId,
							requiredIfDependOnFieldValue,
							fieldName, displayName,
							autoIncrementEnabled, allowIncrementOverride, useNumberGroupSeparator,
							decimalLength, zeroBeginPadDecimalFractionalValues,
							checkForDuplicateValue, dependOnFieldId, requiredIfDependOnFieldIdNotEmpty,
							useFreeTextSearchInput, useFieldChoices,
							allowMultiSelectFromEntryList, allowAddNewEntries, addNewEntryToList,
							requiredFieldEntry, hideFieldEntryInUI,
							printField, templateField, templateFieldOrder,
							defaultValue, keepFieldChoicesSorted, fieldChoices,
							mapToOutlookField, outlookFieldType, isLineItemField,
							followupIsPredictable, followupIsContextField, balanceCheckFieldIdValue,
							followupIsLineItemContext);
						break;

					case DocTypeFieldDataType.Date:
						field.SetDateAtomic(
							docTypeId,
							internalReferenceDocTypeFieldId,
							requiredIfDependOnFieldId,
							requiredIfDependOnFieldValue,
							fieldName, displayName, format,
							autoCaptureDate, defaultCurrentDate,
							checkForDuplicateValue, dependOnFieldId, requiredIfDependOnFieldIdNotEmpty,
							useFreeTextSearchInput, useFieldChoices,
							allowMultiSelectFromEntryList, allowAddNewEntries, addNewEntryToList,
							requiredFieldEntry, hideFieldEntryInUI,
							printField, templateField, templateFieldOrder,
							defaultValue, keepFieldChoicesSorted, fieldChoices,
							mapToOutlookField, outlookFieldType, isLineItemField,
							followupIsPredictable, followupIsContextField,
							followupIsLineItemContext);
						break;

					default:
						field.SetTextAtomic(
							docTypeId,
							internalReferenceDocTypeFieldId,
							requiredIfDependOnFieldId,
							requiredIfDependOnFieldValue,
							fieldName, displayName, format, useCustomMask,
							leftPad, leftPadChar, rightPad, rightPadChar,
							length, multiLineText, multiLineTextHeight,
							multiLineTextWrap,
							checkForDuplicateValue, dependOnFieldId, requiredIfDependOnFieldIdNotEmpty,
							useFreeTextSearchInput, useFieldChoices,
							allowMultiSelectFromEntryList, fieldChoicesDependOnDocTypeFieldId,
							allowAddNewEntries, addNewEntryToList,
							requiredFieldEntry, hideFieldEntryInUI,
							printField, templateField, templateFieldOrder,
							defaultValue, keepFieldChoicesSorted,
							fieldChoices, null, mapToOutlookField, outlookFieldType, isLineItemField,
							followupIsPredictable, followupIsContextField, followupIsLineItemContext);
						break;
				}

				// Set for every data type because only the Text setter receives this id.
				field.FieldChoicesDependOnDocTypeFieldId = fieldChoicesDependOnDocTypeFieldId;

				// Collects the field names used by the four QuickBooks mapping slots, compared
				// case-insensitively.
				var qbDuplicateSlots = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				if (checkForQuickBooksDuplicateValue)
				{
					if (!string.IsNullOrEmpty(request.QBFieldMappingVendor)) qbDuplicateSlots.Add(request.QBFieldMappingVendor);
					if (!string.IsNullOrEmpty(request.QBFieldMappingRefNumber)) qbDuplicateSlots.Add(request.QBFieldMappingRefNumber);
					if (!string.IsNullOrEmpty(request.QBFieldMappingTxnDate)) qbDuplicateSlots.Add(request.QBFieldMappingTxnDate);
					if (!string.IsNullOrEmpty(request.QBFieldMappingAmount)) qbDuplicateSlots.Add(request.QBFieldMappingAmount);
				}

				var qbDuplicateSlotCheck = false;
				// qbDuplicateSlotCheck ends up true when the QuickBooks check is on but this
				// field's name is none of the mapped names; for example with Vendor "Supplier" and
				// RefNumber "InvoiceNo", a field named "invoiceno" keeps the check and one named
				// "Notes" does not.
				if (checkForQuickBooksDuplicateValue && !qbDuplicateSlots.Contains(fieldName))
				{
					// This field is not in any mapping slot.
					qbDuplicateSlotCheck = true;
				}
				// The stored flag is true only when the check was requested and the field name
				// appears in a mapping slot.
				field.CheckForQuickBooksDuplicateValue = qbDuplicateSlotCheck ? false : checkForQuickBooksDuplicateValue;

				// Mapping names are copied onto the field only when it is itself one of the mapped
				// fields.
				if (checkForQuickBooksDuplicateValue && !qbDuplicateSlotCheck)
				{
					field.QBFieldMappingVendor = request.QBFieldMappingVendor;
					field.QBFieldMappingRefNumber = request.QBFieldMappingRefNumber;
					field.QBFieldMappingTxnDate = request.QBFieldMappingTxnDate;
					field.QBFieldMappingAmount = request.QBFieldMappingAmount;
				}

				// When the external source is off, the table, column and source id are left as the
				// setter made them, and only the flag is cleared.
				if (choiceListFromExternalDataSource)
				{
					field.ChoiceListFromExternalDataSource = true;
					field.ExternalDataSource = externalDataSourceId;
					field.ExternalDataTable = externalDataTable;
					field.ExternalDataColumn = externalDataColumn;
				}
				else
				{
					field.ChoiceListFromExternalDataSource = false;
				}

				field.ChoiceListFromIntegration = choiceListFromIntegration;

				// The integration record is written only when the flag is set and an application
				// id is given; it runs before field.Save.
				if (choiceListFromIntegration && !string.IsNullOrEmpty(request.IntegrationApplicationId))
				{
					SaveIntegrationRecord(
						field,
						request.IntegrationApplicationId,
						request.IntegrationResourceType,
						request.IntegrationResourceField,
						request.WorkdayServiceOperation,
						request.WorkdayServiceField);
				}

				// The stored start value and the current counter are seeded with the same number,
				// 1 when none is sent.
				if (dataTypeEnum == DocTypeFieldDataType.Numeric && autoIncrementEnabled)
				{
					field.StartValue = autoIncrementStartValue;
					field.DocTypeFieldCurrentNumericValue.CurrentValue = autoIncrementStartValue;
				}

				// A null mode means the client omitted it, which is different from an empty
				// string; the helper decides how an empty string parses.
				var choiceListModeRequested = request.ChoiceListDependencyMode != null;
				var choiceListFilterRowsRequested = request.ChoiceListFilterRows != null;

				if (choiceListModeRequested)
				{
					DocTypeField.ChoiceListDependencyModeType? parsedChoiceListMode;
					if (!Api.Helpers.ChoiceListFilterHelpers.TryParseClientMode(request.ChoiceListDependencyMode, out parsedChoiceListMode))
					{
						return Error("VALIDATION_ERROR",
							"Invalid choiceListDependencyMode value: '" + request.ChoiceListDependencyMode + "'. Expected 'parentValue', 'criteria', or empty string.",
							HttpStatusCode.BadRequest);
					}
					// The criteria builder only works with an external data source, so criteria
					// mode is rejected for integration or entry-list sources.
					if (parsedChoiceListMode == DocTypeField.ChoiceListDependencyModeType.Criteria && !choiceListFromExternalDataSource)
					{
						return Error("VALIDATION_ERROR",
							"Criteria mode requires choiceListFromExternalDataSource=true. Integration and entry-list-only sources are not supported by the criteria builder.",
							HttpStatusCode.BadRequest);
					}
					field.ChoiceListDependencyModeEnum = parsedChoiceListMode;
					if (parsedChoiceListMode == DocTypeField.ChoiceListDependencyModeType.Criteria)
					{
						// Criteria mode replaces the parent-field dependency, so the parent id set
						// earlier is cleared.
						field.FieldChoicesDependOnDocTypeFieldId = null;
					}
				}
				else
				{
					// Client omitted; mirror legacy column semantics (parent-value when FK is set).
					if (field.FieldChoicesDependOnDocTypeFieldId != null)
					{
						field.ChoiceListDependencyModeEnum = DocTypeField.ChoiceListDependencyModeType.ParentValue;
					}
					else
					{
						field.ChoiceListDependencyModeEnum = null;
					}
				}

				// Computed from the field rather than the request, so it also covers the
				// omitted-mode case, where criteria can never result.
				var effectiveIsCriteria = field.ChoiceListDependencyModeEnum == DocTypeField.ChoiceListDependencyModeType.Criteria;

				// Filter rows are validated only in criteria mode; all messages are returned
				// together, joined by line breaks.
				if (choiceListFilterRowsRequested && effectiveIsCriteria)
				{
					var filterErrors = Api.Helpers.ChoiceListFilterHelpers.ValidateChoiceListFilterRows(request.ChoiceListFilterRows);
					if (filterErrors.Count > 0)
					{
						return Error("VALIDATION_ERROR",
							string.Join("<br />", filterErrors),
							HttpStatusCode.BadRequest);
					}
				}

				// The field and its filter rows are written together; if either throws before
				// Complete, the scope is left without completing.
				using (var transactionScope = new DatabaseTransactionScope())
				{
					field.Save();

					// Rows are persisted whenever the client sent them, even outside criteria
					// mode; the helper receives effectiveIsCriteria to tell the two cases apart.
					if (choiceListFilterRowsRequested)
					{
						Api.Helpers.ChoiceListFilterHelpers.PersistChoiceListFilterRows(field, request.ChoiceListFilterRows, effectiveIsCriteria);
					}

					transactionScope.Complete();
				}

				if (checkForQuickBooksDuplicateValue)
				{
					PropagateQBDuplicateSettings(field, false,
						docTypeId,
						request.QBFieldMappingVendor,
						request.QBFieldMappingRefNumber,
						request.QBFieldMappingTxnDate,
						request.QBFieldMappingAmount,
						new HashSet<string>(StringComparer.OrdinalIgnoreCase));
				}

				// Loads integration choices once after saving; any failure here is ignored so the
				// field creation still succeeds.
				if (choiceListFromIntegration)
				{
					try
					{
						field.GetLocalOrSharedFieldChoices(null, null, null, false, null);
					}
					catch
					{
					}
				}

				// field.Id is read after Save, so the returned id is the one stored with the new
				// row.
				return Success(new
				{
					fieldId = field.Id.Value,
					message = "Field created successfully"
				});
			}
			catch (Exception ex)
			{
				// The exception is logged, and the client only receives the generic message for
				// CREATE_FIELD_ERROR with status 400.
				LogException(ex);
				return Error("CREATE_FIELD_ERROR", Ibiz.Diagnostics.ErrorCodes.GenericMessageFor("CREATE_FIELD_ERROR"), HttpStatusCode.BadRequest);
			}
		}
	}
}
