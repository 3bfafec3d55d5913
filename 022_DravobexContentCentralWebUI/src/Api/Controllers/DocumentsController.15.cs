/*
 * Serves the capture endpoints behind these document routes: moving a QCard to the front or back
 * of its queue, reporting whether a document type has lookups or line items, advancing
 * auto-increment fields, running field lookups, and listing line item fields. Every action first
 * resolves the current user and returns an unauthorized error when there is none. Each action also
 * catches any exception, logs it and returns a coded error response. PerformLookup is the main
 * flow. It turns string-keyed field values into Guid keys, may seed them from the primary document
 * of a matching packet, and may move them onto a packet's primary document type. It then runs the
 * interactive lookups and maps the results back to the caller's field ids. A lookup that needs
 * several steps is resumed by sending back the ContinueLookupId it returns. HasLookupsAvailable
 * repeats the packet template search that PerformLookup uses, so the two agree on when a packet
 * lookup applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// Controller for document ID card endpoints
	/// </summary>
	public partial class DocumentsController : ReactApiController
	{
		/// <summary>
		/// Update QCard position (move to beginning or end of queue)
		/// </summary>
		[HttpPut]
		[Route("qcard/{barcode}/position")]
		public IHttpActionResult UpdateQCardPosition(string barcode, [FromBody] UpdateQCardPositionRequest positionRequest)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null) return UnauthorizedError();

				var qcard = new QCard();
				if (!qcard.LoadCustom(barcode))
				{
					return NotFoundError("QCard not found");
				}

				// Set position based on request
				bool moveToBeginning = positionRequest?.Position?.Equals("beginning", StringComparison.OrdinalIgnoreCase) == true;
				// Any position other than "beginning" (case-insensitive) falls through to Append,
				// including a missing body or a null Position; "End" and "middle" both give "end".
				qcard.ActionEnum = moveToBeginning ? QCardAction.Prepend : QCardAction.Append;
				qcard.Save();

				// The response echoes the normalized position, not the raw string the client sent.
				return Success(new { barcode, position = moveToBeginning ? "beginning" : "end" });
			}
			catch (Exception ex)
			{
				LogException(ex);
				// The response carries the generic message for the code rather than the exception
				// text.
				return Error("QCARD_POSITION_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("QCARD_POSITION_ERROR"));
			}
		}

		/// <summary>
		/// Check if a document type has lookups available
		/// </summary>
		[HttpGet]
		[Route("capture/has-lookups/{docTypeId}")]
		public IHttpActionResult HasLookupsAvailable(string docTypeId)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null) return UnauthorizedError();

				if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
				{
					return Error("INVALID_REQUEST", "Invalid document type ID");
				}

				// Permission is checked before any lookup configuration is loaded.
				if (!CanLookupDocTypeFields(user, docTypeGuid))
				{
					return ForbiddenError("You do not have permission to look up fields for this document type");
				}

				// Check if doc type has lookup fields
				var lookups = new DocTypeFieldExternalLookupCollection();
				lookups.LoadNonWorkflowByDocTypeId(docTypeGuid, true);

				// Only lookups whose Enabled is true count, so a doc type whose lookups are all
				// disabled reports false here.
				bool hasLookups = lookups.Count > 0 && lookups.Cast<DocTypeFieldExternalLookup>().Any(l => l.Enabled == true);

				// Check if this doc type is the key doc type of a packet template that performs lookups
				bool hasPacketLookups = false;
				// The packet search runs only when no direct lookup was found, since either result
				// alone makes the answer true.
				if (!hasLookups)
				{
					PacketTemplateCollection packetTemplates = new PacketTemplateCollection();
					if (packetTemplates.LoadEnabledByUserAndPermissionAndOptionalDocType(user.Id.Value, "AllowDocMetaEdit", docTypeGuid))
					{
						foreach (PacketTemplate pt in packetTemplates)
						{
							// A template whose primary doc type is this one is skipped. This doc
							// type must be a secondary member with LookupFieldValues set, and it
							// must contain the template's key field. PerformLookup uses the same
							// three criteria.
							if (docTypeGuid != pt.PrimaryDocTypeId.Value)
							{
								PacketTemplateDocType ptdt = new PacketTemplateDocType();
								if (ptdt.LoadByPacketTemplateAndDocType(pt.Id.Value, docTypeGuid)
										&& ptdt.LookupFieldValues.HasValue && ptdt.LookupFieldValues.Value)
								{
									DocTypeField docTypeField = new DocTypeField();
									if (docTypeField.LoadByGlobalField(docTypeGuid, pt.KeyDocTypeFieldId.Value))
									{
										hasPacketLookups = true;
										// The first matching template is enough to answer true.
										break;
									}
								}
							}
						}
					}
				}

				return Success(new { hasLookups = hasLookups || hasPacketLookups });
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LOOKUP_CHECK_ERROR", "Failed to check for lookups");
			}
		}

		/// <summary>
		/// Check if a document type has line items
		/// </summary>
		[HttpGet]
		[Route("capture/has-lineitems/{docTypeId}")]
		public IHttpActionResult HasLineItems(string docTypeId)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null) return UnauthorizedError();

				if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
				{
					return Error("INVALID_REQUEST", "Invalid document type ID");
				}

				bool hasLineItems;
				// The out parameter reports whether a line item field exists, separately from
				// whether the button is shown; both go back to the client.
				bool isLineItemsButtonVisible = DocumentPropertiesHelper.IsLineItemsButtonVisible(
					docTypeGuid, false, false, false, out hasLineItems
				);

				return Success(new
				{
					hasLineItemsField = hasLineItems,
					showEnterLineItemsButton = isLineItemsButtonVisible
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LINEITEM_CHECK_ERROR", "Failed to check for line items");
			}
		}

		/// <summary>
		/// Increment auto-increment fields and return the new values
		/// </summary>
		[HttpPost]
		[Route("capture/increment-auto-fields/{docTypeId}")]
		public IHttpActionResult IncrementAutoFields(string docTypeId)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null) return UnauthorizedError();

				if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
				{
					return Error("INVALID_REQUEST", "Invalid document type ID");
				}

				DocType docType = new DocType();
				// An unknown doc type is reported through Error with a NOT_FOUND code rather than
				// through NotFoundError.
				if (!docType.LoadByPrimaryKey(docTypeGuid))
				{
					return Error("NOT_FOUND", "Document type not found");
				}

				// Verify permissions
				DocTypePermission combinedPermissions = DocTypePermission.GetUnifiedPermissions(
					docTypeGuid, user.Id.Value, null, null, null, null
				);
				// A null AllowDocAdd is treated like false, so only an explicit grant lets the
				// increment proceed.
				if (combinedPermissions.AllowDocAdd != true)
				{
					return Error("PERMISSION_DENIED", "You do not have permission to create documents of this type");
				}

				// Reached only after the permission check. The null-conditional passes a null
				// session when there is no current HTTP context.
				var newValuesByFieldGuid = DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(
					docType,
					HttpContext.Current?.Session
				);

				// Convert to dictionary with string keys
				var result = new Dictionary<string, long>();
				// Guid keys become their string form so the JSON result maps field id strings to
				// the new values.
				foreach (var kvp in newValuesByFieldGuid)
				{
					result[kvp.Key.ToString()] = kvp.Value;
				}

				return Success(new
				{
					fieldValues = result
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("AUTO_INCREMENT_ERROR", "Failed to increment auto-increment fields");
			}
		}

		/// <summary>
		/// Perform lookup to populate field values from packet lookups
		/// </summary>
		[HttpPost]
		[Route("capture/perform-lookup")]
		public IHttpActionResult PerformLookup([FromBody] PerformLookupRequest request)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null) return UnauthorizedError();

				// A missing body and an empty DocTypeId both fail here, before parsing.
				if (string.IsNullOrEmpty(request?.DocTypeId))
				{
					return Error("INVALID_REQUEST", "Document type ID is required");
				}

				if (!Guid.TryParse(request.DocTypeId, out Guid docTypeGuid))
				{
					return Error("INVALID_REQUEST", "Invalid document type ID");
				}

				if (!CanLookupDocTypeFields(user, docTypeGuid))
				{
					return ForbiddenError("You do not have permission to look up fields for this document type");
				}

				// Convert string field IDs to Guids
				var fieldValuesByIdGuid = new Dictionary<Guid, string>();
				if (request.Fields != null)
				{
					// Keys that are not GUIDs are dropped silently, and null values become "". For
					// example, {"abc":"x", "<guid>":null} keeps only the GUID key, with an empty
					// value.
					foreach (var kvp in request.Fields)
					{
						if (Guid.TryParse(kvp.Key, out Guid fieldGuid))
						{
							fieldValuesByIdGuid[fieldGuid] = kvp.Value ?? "";
						}
					}
				}

				bool lookupPerformedInAtLeastOneInstanceOfDocTypeField = false;
				bool lookupPerformedInAtLeastOnePacketTemplate = false;
				PacketTemplate applicablePacketTemplate = null;

				// First, load any key DocTypeField values from primary document
				PacketTemplateCollection packetTemplates = new PacketTemplateCollection();
				// This finds the first template that matches the same criteria as in
				// HasLookupsAvailable.
				if (packetTemplates.LoadEnabledByUserAndPermissionAndOptionalDocType(user.Id.Value, "AllowDocMetaEdit", docTypeGuid))
				{
					foreach (PacketTemplate pt in packetTemplates)
					{
						if (docTypeGuid != pt.PrimaryDocTypeId.Value)
						{
							PacketTemplateDocType ptdt = new PacketTemplateDocType();
							if (ptdt.LoadByPacketTemplateAndDocType(pt.Id.Value, docTypeGuid)
									&& ptdt.LookupFieldValues.HasValue && ptdt.LookupFieldValues.Value)
							{
								DocTypeField docTypeField = new DocTypeField();
								if (docTypeField.LoadByGlobalField(docTypeGuid, pt.KeyDocTypeFieldId.Value))
								{
									applicablePacketTemplate = pt;
									break;
								}
							}
						}
					}

					if (applicablePacketTemplate != null)
					{
						// The flag is set once a template matches, even if the key value is blank
						// or no primary document loads. The request then ends as a success rather
						// than "No lookups configured".
						lookupPerformedInAtLeastOnePacketTemplate = true;

						// Update local DocTypeField value from field values given in request
						DocTypeField docTypeField = new DocTypeField();
						// Seeding from the packet needs the key field to be present in the request
						// with a non-empty value, because that value identifies the packet.
						if (docTypeField.LoadByGlobalField(docTypeGuid, applicablePacketTemplate.KeyDocTypeFieldId.Value)
								&& fieldValuesByIdGuid.ContainsKey(docTypeField.Id.Value)
								&& !String.IsNullOrEmpty(fieldValuesByIdGuid[docTypeField.Id.Value]))
						{
							// Load primary document for this packet
							Document primaryDocument = new Document();
							// The Packet is built from the template id and the key value, and its
							// primary document supplies the values to copy.
							if (primaryDocument.LoadPrimaryByPacket(new Packet(applicablePacketTemplate.Id.Value, fieldValuesByIdGuid[docTypeField.Id.Value])))
							{
								// Copy field values in primary Document to local DocType fields
								foreach (KeyValuePair<string, string> kvp in primaryDocument.GetFieldNamesAndValues(DocTypeFieldLineItemType.NonLineItem, null))
								{
									// Empty values in the primary document never overwrite what
									// the caller sent.
									if (!String.IsNullOrEmpty(kvp.Value))
									{
										DocTypeField docTypeFieldBasedOnDocPacket = new DocTypeField();
										// The primary doc type's key field is found by the
										// template's global key field id, and the field with that
										// name is skipped, so the caller's key value is left as
										// entered.
										if (docTypeFieldBasedOnDocPacket.LoadByGlobalField(
											primaryDocument.DocTypeId.Value,
											applicablePacketTemplate.KeyDocTypeFieldId.Value
										    )
										    && (kvp.Key != docTypeFieldBasedOnDocPacket.Name))
										{
											DocTypeField localDocTypeField = new DocTypeField();
											// Fields are matched by name in the local doc type,
											// and only fields already in the request are
											// overwritten; nothing new is added to the map.
											if (localDocTypeField.LoadByDocTypeAndName(docTypeGuid, kvp.Key)
													&& fieldValuesByIdGuid.ContainsKey(localDocTypeField.Id.Value))
											{
												fieldValuesByIdGuid[localDocTypeField.Id.Value] = kvp.Value;
											}
										}
									}
								}
							}
						}
					}
				}

				// The field values are moved to another doc type only for a "QCardPacket" capture
				// with a parseable PacketTemplateId. Otherwise lookups run on the request's doc
				// type using a copy of the values.
				bool hasSeenPacketTemplate = String.Equals(request.CaptureType, "QCardPacket", StringComparison.OrdinalIgnoreCase);
				Guid docTypeGuidForLookups = docTypeGuid;
				var fieldValueIdsKeyedByTransmittedIds = new Dictionary<Guid, Guid>();
				// The lookups work on this copy, while fieldValuesByIdGuid holds what is returned
				// to the client.
				var fieldValuesAfterDocTypeChange = new Dictionary<Guid, string>(fieldValuesByIdGuid);
				if (hasSeenPacketTemplate && !String.IsNullOrEmpty(request.PacketTemplateId)
						&& Guid.TryParse(request.PacketTemplateId, out Guid packetTemplateGuid))
				{
					PacketTemplate framedPacketTemplate = new PacketTemplate();
					// If the template id does not load, lookups quietly stay on the request's own
					// doc type.
					if (framedPacketTemplate.LoadByPrimaryKey(packetTemplateGuid))
					{
						if (framedPacketTemplate.PrimaryDocTypeId != null
								&& CanLookupDocTypeFields(user, framedPacketTemplate.PrimaryDocTypeId.Value))
						{
							// Run lookups against the packet's primary document type
							docTypeGuidForLookups = framedPacketTemplate.PrimaryDocTypeId.Value;
							// The copy is replaced by an empty map, so only request fields with a
							// counterpart in the primary doc type reach the lookups.
							fieldValuesAfterDocTypeChange = new Dictionary<Guid, string>();

							// Map local field values onto the matching fields of the primary document type
							foreach (KeyValuePair<Guid, string> kvp in fieldValuesByIdGuid)
							{
								DocTypeField docTypeField = new DocTypeField();
								// Each request key is passed as the global field argument. When
								// the primary doc type has such a field, the value is stored under
								// that field's id and the reverse mapping is recorded.
								if (docTypeField.LoadByGlobalField(docTypeGuidForLookups, kvp.Key))
								{
									// If two request keys resolve to the same primary field, the
									// first one wins and later ones are ignored.
									if (!fieldValuesAfterDocTypeChange.ContainsKey(docTypeField.Id.Value))
									{
										fieldValuesAfterDocTypeChange[docTypeField.Id.Value] = kvp.Value;
										fieldValueIdsKeyedByTransmittedIds[docTypeField.Id.Value] = kvp.Key;
									}
								}
							}
						}
						else
						{
							return ForbiddenError("You do not have permission to look up fields for this packet's primary document type");
						}
					}
				}

				// Now run over other triggered lookups
				DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
				// These are the lookups for whichever doc type was chosen above: the packet's
				// primary type or the request's own.
				lookups.LoadNonWorkflowByDocTypeId(docTypeGuidForLookups, true);

				if (lookups.Count > 0)
				{
					Guid? continueLookupId = null;
					// A ContinueLookupId that is missing or not a GUID passes null, the same as
					// sending none.
					if (!String.IsNullOrEmpty(request.ContinueLookupId)
							&& Guid.TryParse(request.ContinueLookupId, out Guid continueLookupIdGuid))
					{
						continueLookupId = continueLookupIdGuid;
					}

					// Perform lookups using the interactive method
					var lookupResult = lookups.PerformLookupsInteractive(
						fieldValuesAfterDocTypeChange,
						new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(),
						false,
						continueLookupId
					);

					// This is set whenever lookups are configured, whether or not any value was
					// determined.
					lookupPerformedInAtLeastOneInstanceOfDocTypeField = true;

					// Update field values with determined values
					foreach (KeyValuePair<Guid, string> kvp in lookupResult.DeterminedValues)
					{
						// Results for remapped fields go back under the caller's original ids. Ids
						// with no mapping are written as they are, which can add keys the caller
						// never sent.
						if (hasSeenPacketTemplate && fieldValueIdsKeyedByTransmittedIds.ContainsKey(kvp.Key))
						{
							fieldValuesByIdGuid[fieldValueIdsKeyedByTransmittedIds[kvp.Key]] = kvp.Value;
						}
						else
						{
							fieldValuesByIdGuid[kvp.Key] = kvp.Value;
						}
					}

					// Check if multiple results need user intervention
					if (lookupResult.PossibleValuesNeedingUserIntervention != null &&
						lookupResult.PossibleValuesNeedingUserIntervention.Length > 0)
					{
						// Convert possible results to frontend format
						var possibleResults = new List<Dictionary<string, string>>();
						// Each candidate row is remapped to the caller's ids the same way as the
						// determined values.
						foreach (var possibleDict in lookupResult.PossibleValuesNeedingUserIntervention)
						{
							var resultDict = new Dictionary<string, string>();
							foreach (var kvp in possibleDict)
							{
								Guid localGuidForTransmittedId = hasSeenPacketTemplate && fieldValueIdsKeyedByTransmittedIds.ContainsKey(kvp.Key) ?
										fieldValueIdsKeyedByTransmittedIds[kvp.Key] : kvp.Key;
								resultDict[localGuidForTransmittedId.ToString()] = kvp.Value;
							}
							possibleResults.Add(resultDict);
						}

						// Convert current state to dictionary with string keys
						var currentUpdatedFields = new Dictionary<string, string>();
						foreach (var kvp in fieldValuesByIdGuid)
						{
							currentUpdatedFields[kvp.Key.ToString()] = kvp.Value;
						}

						// The method returns early so the user can pick a match. ContinueLookupId
						// may be null here when no further lookup is pending.
						return Success(new PerformLookupResponse
						{
							Success = true,
							UpdatedFields = currentUpdatedFields,
							HasMultipleResults = true,
							PossibleResults = possibleResults,
							ContinueLookupId = lookupResult.IdOfNextLookupInMultiLookupProcess?.ToString(),
							Message = $"Found {possibleResults.Count} possible matches. Please select one."
						});
					}

					// Check if there are more lookups to continue
					if (lookupResult.IdOfNextLookupInMultiLookupProcess != null)
					{
						// Convert fields to dictionary with string keys
						var fieldsWithContinue = new Dictionary<string, string>();
						foreach (var kvp in fieldValuesByIdGuid)
						{
							fieldsWithContinue[kvp.Key.ToString()] = kvp.Value;
						}

						// More lookups remain, so the client is expected to call again with this
						// ContinueLookupId and the updated fields.
						return Success(new PerformLookupResponse
						{
							Success = true,
							UpdatedFields = fieldsWithContinue,
							HasMultipleResults = false,
							ContinueLookupId = lookupResult.IdOfNextLookupInMultiLookupProcess.Value.ToString(),
							Message = "Lookup completed successfully"
						});
					}
				}

				// This is reached only when neither direct lookups nor a matching packet template
				// applied. The caller's original Fields come back unchanged, with Success false.
				if (!lookupPerformedInAtLeastOneInstanceOfDocTypeField && !lookupPerformedInAtLeastOnePacketTemplate)
				{
					return Success(new PerformLookupResponse
					{
						Success = false,
						UpdatedFields = request.Fields ?? new Dictionary<string, string>(),
						HasMultipleResults = false,
						Message = "No lookups configured for this document type"
					});
				}

				// Convert final state to dictionary with string keys
				var resultFields = new Dictionary<string, string>();
				// Every id in the working map is returned, including any added by lookup results.
				foreach (var kvp in fieldValuesByIdGuid)
				{
					resultFields[kvp.Key.ToString()] = kvp.Value;
				}

				return Success(new PerformLookupResponse
				{
					Success = true,
					UpdatedFields = resultFields,
					HasMultipleResults = false,
					Message = "Lookup completed successfully"
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LOOKUP_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("LOOKUP_ERROR"));
			}
		}

		/// <summary>
		/// Get line item fields for a document type
		/// </summary>
		[HttpGet]
		[Route("capture/line-item-fields/{docTypeId}")]
		public IHttpActionResult GetLineItemFields(string docTypeId)
		{
			try
			{
				var user = GetCurrentUser();
				if (user == null) return UnauthorizedError();

				if (!Guid.TryParse(docTypeId, out Guid docTypeGuid))
				{
					return Error("INVALID_REQUEST", "Invalid document type ID");
				}

				// Get line item fields
				var lineItemFields = new DocTypeFieldCollection();
				// This loads fields of every data type, limited to line item fields.
				lineItemFields.LoadByDocTypeIdAndFieldType(
					docTypeGuid,
					DocTypeFieldType.All,
					DocTypeFieldLineItemType.LineItem
				);

				// Build response DTOs
				var fields = new List<LineItemFieldDto>();
				foreach (DocTypeField field in lineItemFields)
				{
					// Fields without an Id are left out of the response.
					if (field.Id.HasValue)
					{
						// Fallbacks apply when values are missing: DisplayName uses Name, DataType
						// uses "String", and MaxLength uses 0 when Length is null.
						var fieldDto = new LineItemFieldDto
						{
							Id = field.Id.Value.ToString(),
							Name = field.Name,
							DisplayName = field.DisplayName ?? field.Name,
							DataType = field.DataType ?? "String",
							IsRequired = field.RequiredEntry ?? false,
							DefaultValue = field.DefaultEntryValue,
							MaxLength = field.Length ?? 0,
							Format = field.Format
						};

						// Parse choices if list type
						if (!string.IsNullOrEmpty(field.LocalOrSharedFieldChoices))
						{
							// Choices are split on any line ending with blank entries removed, so
							// "A\r\n\r\nB" gives ["A","B"]. When there are no choices, Choices
							// stays unset.
							fieldDto.Choices = field.LocalOrSharedFieldChoices
								.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
								.ToList();
						}

						fields.Add(fieldDto);
					}
				}

				// DocTypeId echoes the raw route string rather than the parsed Guid.
				return Success(new GetLineItemFieldsResponse
				{
					DocTypeId = docTypeId,
					Fields = fields
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("LINEITEM_FIELDS_ERROR", "Failed to load line item fields");
			}
		}
	}
}
