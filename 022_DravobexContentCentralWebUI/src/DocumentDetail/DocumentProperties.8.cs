using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;

using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    public partial class DocumentProperties : Anthem.UserControl
    {
		#region Private Methods

		/// <summary>
		/// Validates the posted field values for one or more documents (or capture items) of a
		/// single doc type. Returns false with no work done when docInfoList is null or empty.
		/// Non-line-item values that pass go into dFieldsAndValues, line items into
		/// dLineItemFieldsAndValues, and every field that is kept is attached to fields. Error
		/// display is appended to scriptContent as client script rather than thrown, except for
		/// values that fail the XSS check.
		/// </summary>
		private bool AreAllFieldsValid(AjaxEventType eventType,
			List<DocInfo> docInfoList,
			List<Dravobex.ContentCentral.BusinessObjects.Document> documentItems,
			List<Dravobex.ContentCentral.BusinessObjects.PostScanDocument> codingQueueItems,
			out Dictionary<Guid, string> dFieldsAndValues,
			out Dictionary<Guid, LineItemsFieldValues> dLineItemFieldsAndValues,
			out bool lineItemsLoaded,
			out DocTypeFieldCollection fields,
			Guid docTypeId,
			bool outputInvalidFieldsAndValues,
			bool validateForSubmit,
			out List<Guid> itemsToBeCleared,
			ref string scriptContent)
		{
			bool allFieldValuesValid = true;

			dFieldsAndValues = new Dictionary<Guid, string>();
			dLineItemFieldsAndValues = new Dictionary<Guid, LineItemsFieldValues>();
			lineItemsLoaded = false;
			fields = new DocTypeFieldCollection();

			// Populate the HashSets and Dictionaries
			HashSet<Guid> processedDocTypeFieldIds = new HashSet<Guid>();
			List<FieldToValidate> listFieldsToValidate = new List<FieldToValidate>();
			Dictionary<Guid, string> dEntryFieldValues = new Dictionary<Guid, string>();
			Dictionary<Guid, LineItemsFieldValues> dEntryLineItemFieldValues = new Dictionary<Guid, LineItemsFieldValues>();
			itemsToBeCleared = new List<Guid>();
			bool quickBooksDupeCheckDone = false;
			// When the client posts "1" here, the accounting-system duplicate check is skipped for
			// the whole request.
			bool quickBooksDupeBypass = (_formData["__qbDupeBypass"] == "1");

			if (docInfoList == null || docInfoList.Count == 0)
			{
				return false;
			}

			// Only update and commit count as saves. Spent-value handling and the duplicate-value
			// cache change only for these events.
			bool updateSpentValues = (eventType == AjaxEventType.update || eventType == AjaxEventType.commit);
			DocInfo firstDocInfo = docInfoList[0];
			Guid docOrPostScanId = Guid.Empty;

			if (firstDocInfo is DocIdDocInfo)
			{
				docOrPostScanId = (firstDocInfo as DocIdDocInfo).DocId;
			}
			else if (firstDocInfo is PostScanDocInfo)
			{
				docOrPostScanId = (firstDocInfo as PostScanDocInfo).PostScanId;
			}

			// The first entry decides the mode for the whole list, so the list is assumed to hold
			// only one kind of DocInfo.
			bool isCoding = (firstDocInfo is PostScanDocInfo);
			bool isMultiDoc = (docInfoList.Count > 1);

			// A lookup keeps every value, so cleared-item keys are read only for other events.
			if (eventType != AjaxEventType.lookup)
			{
				// Only clear items that are NOT needed by the new Lookup Settings...
				List<string> lAllKeysForClearedItems = GetClearedDocTypeFieldKeysFromFormData();

				foreach (string sKey in lAllKeysForClearedItems)
				{
					Guid gId;

					// The key is the prefix followed by a GUID in its 36-character "D" form.
					// Duplicates are skipped, so each id appears only once in the list.
					if (Guid.TryParse(sKey.Substring(_clearedItemPrefix.Length, Guid.Empty.ToString().Length), out gId)
						&& !itemsToBeCleared.Contains(gId))
					{
						itemsToBeCleared.Add(gId);
					}
				}
			}

			// Get the DocType's line item fields.
			Dictionary<string, DocTypeField> dGlobalFields;
			DocTypeField dummyLineItem;

			DocumentPropertiesHelper.GetDocTypeFieldsAsDocTypeFieldControls(isCoding, docTypeId, DocumentPropertiesHelper.TypeOfField.LineItems, out dGlobalFields, out dummyLineItem);

			// Collects the posted values of every line-item column for this doc type, so rows can
			// be checked for completeness once all keys have been read.
			AllLineItemsFieldValues allLineItemsValues = new AllLineItemsFieldValues(dGlobalFields.Values.Select(x => x.Id.Value).ToArray(), _formData);

			// Get the DocType's Document Entry line item field values.
			DocTypeFieldCollection dtfCol = new DocTypeFieldCollection();
			// These are all the document-entry fields of the doc type, both global and line-item.
			// Posted keys whose id is not found here are ignored.
			dtfCol.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);
			Dictionary<Guid, DocTypeField> dPossibleLineItemFields = new Dictionary<Guid, DocTypeField>();

			foreach (DocTypeField dtf in dtfCol)
			{
				if (dtf.Id != null)
				{
					dPossibleLineItemFields[dtf.Id.Value] = dtf;
				}
			}

			// Process the HTML form data
			foreach (string fullKey in DocumentPropertiesHelper.GetDocTypeFieldKeysFromFormData(this._formData))
			{
				Guid gId;

				if (DocumentPropertiesHelper.TryGetGuidFromDocTypeFieldControlId(fullKey, out gId)
					&& dPossibleLineItemFields.TryGetValue(gId, out DocTypeField dtf))
				{
					DocTypeField.DocTypeFieldControlOperations control =
						  new DocTypeField.DocTypeFieldControlOperations(dtf, fullKey);

					control.SetControlContextIsCapture(isCoding);
					control.SetFormData(_formData);
					dtf.Control = control;

					scriptContent += DocumentPropertiesHelper.GetHideErrorMessageScriptAsString(dtf.UseEntryList.Value, fullKey);

					string fieldValue = dtf.Control.Value;

					// Dates are trimmed unless the field is a multi-select entry list. In that
					// case the raw value is kept so it can be compared exactly with the stored
					// value further down.
					if (!string.IsNullOrEmpty(fieldValue)
						&& dtf.DataTypeEnum == DocTypeFieldDataType.Date
						&& (!dtf.UseEntryList.GetValueOrDefault() || !dtf.AllowMultiSelect.GetValueOrDefault()))
					{
						fieldValue = fieldValue.Trim();
					}

					// Other versions (both newer and older) of the ASP.NET controls will trim
					// leading and trailing xss-safe white space.

					bool isLineItem = dtf.IsLineItem.Value;

					// Check for potentially unsafe values
					if (!BusinessObjects.Security.StringIsXssSafe(fieldValue))
					{
						// Any unsafe value aborts the whole validation with an exception, not a
						// per-field error.
						throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_PotentiallyUnsafeFieldValues);
					}

					if (isLineItem)
					{
						bool isComplete;
						LineItemsFieldValues value;

						// A line-item value is recorded only once its field has all its row
						// values. Until then, nothing goes into dEntryLineItemFieldValues for that
						// field.
						if (allLineItemsValues.AddValueForLineItem(fullKey, fieldValue, out value, out isComplete))
						{
							if (isComplete)
							{
								dEntryLineItemFieldValues.Add(gId, value);
							}
						}
					}
					else
					{
						// Dictionary.Add throws if the same field id is posted under two keys, so
						// each non-line-item field must appear only once in the form data.
						dEntryFieldValues.Add(gId, fieldValue);
					}

					// A global field is validated once, but each line-item key is queued, one
					// entry per row.
					if (processedDocTypeFieldIds.Add(dtf.Id.Value) || isLineItem)
					{
						FieldToValidate item = new FieldToValidate(dtf, fullKey, control);

						if (isLineItem)
						{
							item.RowIndexIfLineItem = DocumentPropertiesHelper.GetDocTypeFieldLineItemControlRowIndexFromControlId(fullKey);
						}

						listFieldsToValidate.Add(item);
					}
				}
			}

			int iSelectedCount;

			// Returns true when the line-item grid was part of the post. iSelectedCount < 0 means
			// it was not loaded, so no line-item columns are attached in that case.
			if (allLineItemsValues.EnsureAllLineValuesPresentAndReturnIfLineItemsLoaded(out iSelectedCount))
			{
				if (iSelectedCount >= 0)
				{
					lineItemsLoaded = true;

					foreach (DocTypeField dtf in dGlobalFields.Values)
					{
						// Columns that had no posted cell are still attached, with empty values,
						// so that saving the grid covers every column.
						if (processedDocTypeFieldIds.Add(dtf.Id.Value))
						{
							dLineItemFieldsAndValues.Add(dtf.Id.Value, new LineItemsFieldValues());
							fields.AttachEntity(dtf);
						}
					}
				}
			}

			// Check to see if all of the cleared fields are allowed to be updated now, since the field values
			//   can be cleared after a lookup without refreshing the entire page.

			if (new BusinessObjects.XmlKeyedSection.FieldLookupSettings().AllowValueUpdateAfterCleared)
			{
				// The loop removes entries from itemsToBeCleared, so the copy keeps a snapshot of
				// the list before any removal.
				List<Guid> itemsToBeClearedCopy = new List<Guid>(itemsToBeCleared);
				List<string> lAllKeysForClearedItemsThatCanBeUpdatedAfterLookup = GetClearedUpdateAllowedAfterLookupDocTypeFieldKeysFromFormData();

				foreach (string clearedItemThatCanBeUpdatedAfterLookupKey in lAllKeysForClearedItemsThatCanBeUpdatedAfterLookup)
				{
					Guid gId;

					// An item stays cleared unless the setting allows updates and the user has
					// typed a non-empty value for it after the lookup.
					if (Guid.TryParse(clearedItemThatCanBeUpdatedAfterLookupKey.Substring(_clearedUpdateAllowedAfterLookupItemPrefix.Length, Guid.Empty.ToString().Length), out gId)
						&& itemsToBeCleared.Contains(gId)
						&& dEntryFieldValues.ContainsKey(gId)
						&& !string.IsNullOrEmpty(dEntryFieldValues[gId]))
					{
						itemsToBeCleared.Remove(gId);
					}
				}
			}

			// Validate the fields and create the list of globals and line items separately when the details are being saved.
			bool alreadyWarnedOfDuplicateValue = false;

			foreach (FieldToValidate item in listFieldsToValidate)
			{
				DocTypeField dtf = item.DocTypeField;
				DocTypeField.DocTypeFieldControlOperations control = item.GetControl();
				string sFormDataKey = item.FormDataKey;
				string fieldValue;
				bool fieldValueExists;

				if (dtf.IsLineItem.Value)
				{
					fieldValueExists = true;

					// The indexer throws KeyNotFoundException when a queued line-item field never
					// became complete in the first pass.
					LineItemsFieldValues lifv = dEntryLineItemFieldValues[dtf.Id.Value];

					fieldValue = lifv.GetValueByKey(sFormDataKey);

					if (!dLineItemFieldsAndValues.ContainsKey(dtf.Id.Value))
					{
						dLineItemFieldsAndValues.Add(dtf.Id.Value, lifv);
						fields.AttachEntity(dtf);
					}
				}
				else
				{
					fieldValueExists = dEntryFieldValues.TryGetValue(dtf.Id.Value, out fieldValue);
				}

				if (fieldValueExists)
				{
					bool unchangedFromDocument = false;

					// Check to see if the new selection value is unchanged from what the document currently has
					if (!isMultiDoc && !dtf.IsLineItem.Value && dtf.UseEntryList.GetValueOrDefault() && dtf.AllowMultiSelect.GetValueOrDefault())
					{
						if (isCoding && codingQueueItems != null && codingQueueItems.Count == 1 && codingQueueItems[0].DocTypeId == docTypeId)
						{
							unchangedFromDocument = string.Equals(codingQueueItems[0].GetFieldData(dtf.Id.Value, null), fieldValue, StringComparison.Ordinal);
						}
						else if (!isCoding && documentItems != null && documentItems.Count == 1 && documentItems[0].DocTypeId == docTypeId)
						{
							unchangedFromDocument = string.Equals(documentItems[0].GetFieldData(dtf.Id.Value, null), fieldValue, StringComparison.Ordinal);
						}
					}

					bool? isValid = null;

					// Check if required across all documents
					if (!dtf.IsLineItem.Value)
					{
						// With several documents, an empty required value is valid only if every
						// selected document already holds a value. isValid stays null otherwise,
						// which leaves the decision to the control's own rule.
						if (dtf.RequiredEntry.Value
							&& isMultiDoc
							&& string.IsNullOrEmpty(fieldValue))
						{
							isValid = true;
							IEnumerable<IIndexFieldData> documentItemsOrCodingQueueItems = (!isCoding) ? (IEnumerable<IIndexFieldData>)documentItems : (IEnumerable<IIndexFieldData>)codingQueueItems;

							foreach (IIndexFieldData item2 in documentItemsOrCodingQueueItems)
							{
								if (string.IsNullOrEmpty(item2.GetFieldData(dtf.Id.Value, null)))
								{
									isValid = false;
									break;
								}
							}
						}
					}

					string sErrorMessage = null;

					// When outputInvalidFieldsAndValues is set, control validation is skipped and
					// the value is kept as entered.
					if (validateForSubmit
						&& !outputInvalidFieldsAndValues
						&& false == control.IsValueValid(ref sErrorMessage,
							DocumentPropertiesHelper.GetFieldIsRequired(dtf, dEntryFieldValues),
							isValid,
							null, null))
					{
						allFieldValuesValid = false;
						scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(dtf,
							sFormDataKey,
							HttpUtility.JavaScriptStringEncode(sErrorMessage));
					}
					else
					{
						// Only check for New Entries if all the values aren't identical to the current value of a field that forced the match
						// Check for new entries in the additional drop down lists
						if (!unchangedFromDocument
							&& dtf.AllowNewEntry == false
							&& dtf.UseEntryList.GetValueOrDefault())
						{
							string[] entryListValuesToCheck;
							List<String> lsFieldChoices;

							// Check to see if this field gets entry list values from another field
							if (dtf.FieldChoicesDependOnDocTypeFieldId != null)
							{
								DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(
									dtf,
									this._formData,
									sFormDataKey,
									out string sParentDocTypeFieldTriggerValue,
									out string sDocTypeFieldTriggerValue);

								Dictionary<Guid, string> dSourceFieldValues = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(this._formData, sFormDataKey);
								var getValue = dtf.GetLocalOrSharedFieldChoices(sParentDocTypeFieldTriggerValue, sDocTypeFieldTriggerValue, null, false, dSourceFieldValues);
								lsFieldChoices = dtf.GetFieldChoicesAsList(getValue);
							}
							else
							{
								Dictionary<Guid, string> dSourceFieldValues = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(this._formData, sFormDataKey);
								var getValue = dtf.GetLocalOrSharedFieldChoices(null, null, null, false, dSourceFieldValues);
								lsFieldChoices = dtf.GetFieldChoicesAsList(getValue);
							}

							entryListValuesToCheck = control.AllEntryListValues;

							// For multi-select, the value of the DropDownList is not relevant, so must be added to the values to be checked
							if (entryListValuesToCheck.Length == 0 && dtf.AllowMultiSelect.Value)
							{
								OnDemandComboBoxValue selectedOnDemandComboBoxValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, sFormDataKey);
								if (!String.IsNullOrEmpty(selectedOnDemandComboBoxValue.Value))
								{
									fieldValue = selectedOnDemandComboBoxValue.Value;
									dEntryFieldValues[dtf.Id.Value] = selectedOnDemandComboBoxValue.Value;
									entryListValuesToCheck = new String[] { fieldValue };
								}
							}

							bool newEntryFound = false;

							for (int nxIndex = 0; nxIndex < entryListValuesToCheck.Length; nxIndex++)
							{
								// If specified options were loaded either by local, shared, or both
								//   result and value are not null and the value is not empty
								//   and for multi-select, the value is the first in the list
								//   then check if value is valid.
								if (lsFieldChoices != null &&
									!lsFieldChoices.Contains(entryListValuesToCheck[nxIndex]) &&
									entryListValuesToCheck[nxIndex] != string.Empty &&
									!outputInvalidFieldsAndValues)
								{
									if (dtf.AllowMultiSelect.Value)
									{
										// When multi-select is allowed, entries from the entry list won't match unless they are the first entry
										// if the first entry doesn't match, it doesn't mean the value is invalid
										if (nxIndex == 0)
										{
											if (!String.IsNullOrEmpty(fieldValue) && lsFieldChoices.Contains(fieldValue))
											{
												break;
											}
										}
									}

									allFieldValuesValid = false;
									scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(dtf,
										sFormDataKey,
										Properties.Resources.docprop_InvalidSelection);
									newEntryFound = true;
									break;
								}
							}

							if (newEntryFound)
							{
								// An invalid selection skips the duplicate checks and also leaves
								// the field out of dFieldsAndValues.
								continue;
							}
						}

						// Check the autoincrement value if it's available
						// Only check for auto increment duplicates if the values are not identical to the current value of a field that forced the match
						if (!unchangedFromDocument
							&& dtf.CheckForDuplicateValue.Value)
						{
							string sParentValue = null;

							// SET MASTER FIELD (VALUE DEPENDING ON) VALUE
							if (dtf.DuplicateValueDependsOnDocTypeFieldId != null)
							{
								DocTypeField parentDocTypeField = dtf.UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId;

								// A parent from another doc type comes from a global field, so the
								// matching field of this doc type is loaded to find the right form
								// key.
								if (parentDocTypeField.DocTypeId != docTypeId)
								{
									parentDocTypeField = new DocTypeField();
									parentDocTypeField.LoadByGlobalField(docTypeId, dtf.DuplicateValueDependsOnDocTypeFieldId.Value);
								}

								sParentValue = _formData[DocumentPropertiesHelper.GetDocTypeFieldControlId(parentDocTypeField.Id.Value)];
							}

							Guid originalDtfId = dtf.Id.Value;
							bool shouldCheckForDuplicatesFromPreviousValue = false;
							long resultLong = 0;
							var previousFieldValuesCollection = DocumentPropertiesHelper.GetPreviousFieldValuesCollection(_session, out bool otherFieldsHaveBeenUpdated);

							if (dtf.AutoIncrement.Value)
							{
								// Auto-increment fields are compared as numbers against spent
								// values of the global field when there is one. A value that does
								// not parse is not duplicate-checked.
								if (Int64.TryParse(control.Value, out resultLong))
								{
									if (dtf.FromGlobalField)
									{
										originalDtfId = dtf.GlobalDocTypeFieldId.Value;
									}

									if (DocTypeFieldSpentNumericValue.ValueExistsForDocTypeField(originalDtfId, resultLong, true))
									{
										if (updateSpentValues)
										{
											shouldCheckForDuplicatesFromPreviousValue = true;
										}
									}

									string replaceValue = "";

									if (!isMultiDoc && documentItems != null && documentItems.Count > 0)
									{
										replaceValue = documentItems[0].GetFieldData(dtf.Id.Value, null);
									}

									// get check for unique so we can clear previous value
									if (dtf.RequireUniqueValue.Value)
									{
										// A cached value that differs from the document's current
										// value is dropped. This forces a duplicate warning again
										// instead of letting the stale cache pass it.
										if (previousFieldValuesCollection.ContainsKey(dtf.Id.Value) && previousFieldValuesCollection[dtf.Id.Value] != replaceValue)
										{
											previousFieldValuesCollection.Remove(dtf.Id.Value);
										}
									}
								}
							}
							else if (control.Value != null)
							{
								List<Guid> documentIdList = new List<Guid>();

								// When editing existing documents, exclude them so their own values don't count as duplicates.
								if (!isCoding)
								{
									if (isMultiDoc)
									{
										// Throws if documentItems is null while editing. Only
										// capture mode runs without it.
										foreach (Dravobex.ContentCentral.BusinessObjects.Document doc in documentItems)
										{
											documentIdList.Add(doc.Id.Value);
										}
									}
									else
									{
										documentIdList.Add(documentItems[0].Id.Value);
									}
								}

								// Check for existing value of that would match an existing document.
								if (DocumentFieldCollection.GetExistingValueCount(dtf, control.Value, sParentValue, documentIdList) > 0)
								{
									shouldCheckForDuplicatesFromPreviousValue = updateSpentValues;
								}
							}

							// This check is to see if SpentValue has already been updated before
							if (shouldCheckForDuplicatesFromPreviousValue)
							{
								// The cache key is the value followed by the parent value, e.g.
								// "1001" with parent "ACME" gives "1001ACME". So the same number
								// under a different parent is checked again.
								string hashString = control.Value;

								if (!string.IsNullOrEmpty(sParentValue))
								{
									hashString += sParentValue;
								}

								// Check for cached previous values using the collection created at the top of the update method.
								// See if previously cached values are the same and not empty
								if (previousFieldValuesCollection.ContainsKey(dtf.Id.Value)
									&& previousFieldValuesCollection[dtf.Id.Value] == hashString)
								{
									// we don't need to do anything since we've already checked
									// skip to next iteration.
								}
								else
								{
									// When other fields have changed, the warning is shown but
									// does not block the save.
									if (!otherFieldsHaveBeenUpdated)
									{
										allFieldValuesValid = false;
									}

									sErrorMessage = Properties.Resources.docprop_DuplicateValue;
									alreadyWarnedOfDuplicateValue = true;

									// Here we'll get the value of our auto-generated overrides and autoincrement values, if any
									if (isCoding && dtf.AutoIncrement.Value)
									{
										// Retrieve the auto increment values to determine if we should
										// display the use auto increment value link
										Dictionary<Guid, long> autoIncrementOriginalValues = DocumentPropertiesHelper.GetAutoIncrementFieldValuesFromSession(_session);
										Dictionary<Guid, long> autoIncrementOverrideValues = DocumentPropertiesHelper.GetAutoIncrementOverrideFieldValuesFromSession(_session);

										if (autoIncrementOriginalValues.ContainsKey(originalDtfId))
										{
											// Adds a link that sets the control back to the
											// auto-increment value from the session. The value is
											// numeric, so it goes into the quoted script as it is.
											sErrorMessage += "&nbsp;&nbsp;"
												+ "<span style=\"text-decoration:underline;cursor:pointer\" onclick=\""
													+ string.Format("document.getElementById(\\'{0}\\').value = \\'{1}\\';", sFormDataKey, autoIncrementOriginalValues[originalDtfId].ToString())
												+ "\">" + Properties.Resources.docprop_UseAutoIncrementValue
											+ "</span>";

											// Here is where we store the manually overridden autoincrement value
											if (autoIncrementOverrideValues.ContainsKey(originalDtfId))
											{
												autoIncrementOverrideValues[originalDtfId] = resultLong;
											}
											else
											{
												autoIncrementOverrideValues.Add(originalDtfId, resultLong);
											}

											// Save this override for next time
											DocumentPropertiesHelper.SaveAutoIncrementOverrideFieldValues(autoIncrementOverrideValues, _session);
										}
									}

									scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(dtf, sFormDataKey, sErrorMessage);
								}
							}
						}

						// The accounting-system check runs at most once per request, for the first
						// field that enables it, and is based on all the entry values.
						if (validateForSubmit && !quickBooksDupeBypass && !quickBooksDupeCheckDone)
						{
							if (dtf.CheckForQuickBooksDuplicateValue != null && dtf.CheckForQuickBooksDuplicateValue.Value)
							{
								try
								{
									// Build the current field values dictionary by field name
									Dictionary<string, string> currentValuesByDocTypeFieldId = new Dictionary<string, string>();

									foreach (var kvp in dEntryFieldValues)
									{
										if (dPossibleLineItemFields.TryGetValue(kvp.Key, out DocTypeField matchedDtf))
										{
											// Keys are field names, so two fields with the same
											// name overwrite each other and the later one wins.
											currentValuesByDocTypeFieldId[matchedDtf.Name] = kvp.Value ?? "";
										}
									}

									// Determine which document to exclude (for replace mode)
									Guid? excludeId = null;
									if (!isMultiDoc && documentItems != null && documentItems.Count > 0)
									{
										excludeId = documentItems[0].Id;
									}

									var qbDupeResult = QuickBooksDuplicateDetector.CheckForDuplicates(
										dtf, docTypeId, currentValuesByDocTypeFieldId, excludeId);

									// This is set before the result is read, so a check that finds
									// no match is not repeated for later fields either.
									quickBooksDupeCheckDone = true;

									if (qbDupeResult != null && (qbDupeResult.FoundInContentCentral || qbDupeResult.FoundInQuickBooks))
									{
										// Build summary JSON
										System.Text.StringBuilder quickBooksDuplicateJsonBuilder = new System.Text.StringBuilder();

										quickBooksDuplicateJsonBuilder.Append("{");
										quickBooksDuplicateJsonBuilder.AppendFormat("\"FoundInContentCentral\":{0},", qbDupeResult.FoundInContentCentral ? "true" : "false");
										quickBooksDuplicateJsonBuilder.AppendFormat("\"FoundInQuickBooks\":{0},", qbDupeResult.FoundInQuickBooks ? "true" : "false");
										quickBooksDuplicateJsonBuilder.Append("\"ContentCentralMatches\":[");

										if (qbDupeResult.ContentCentralMatches != null)
										{
											for (int ccIdx = 0; ccIdx < qbDupeResult.ContentCentralMatches.Count; ccIdx++)
											{
												var doc = qbDupeResult.ContentCentralMatches[ccIdx];
												if (ccIdx > 0) quickBooksDuplicateJsonBuilder.Append(",");

												// Get the document version and file info for thumbnail display in the client popup
												string ccVersionIdString = "";
												string fileName = "";
												DocumentVersionCollection dvc = new DocumentVersionCollection();
												// Only version 1.0 is queried for the thumbnail. Its
												// first file row gives the name, and a missing row
												// leaves both strings empty.
												dvc.Query.Where(dvc.Query.DocumentId == doc.Id.Value);
												dvc.Query.Where(dvc.Query.VersionMajor == 1);
												dvc.Query.Where(dvc.Query.VersionMinor == 0);
												dvc.Query.Load();

												if (dvc.Count > 0)
												{
													DocumentVersion dv = dvc[0];
													ccVersionIdString = dv.Id.Value.ToString();

													// Use the first page's file name for the thumbnail
													DocumentVersionFileCollection dvfc = new DocumentVersionFileCollection();
													dvfc.Query.Where(dvfc.Query.DocumentVersionId == dv.Id.Value);
													dvfc.Query.Load();

													if (dvfc.Count > 0)
													{
														fileName = dvfc[0].BaseName ?? "";
													}
												}

												// Doc.Id is a Guid, so it needs no escaping. The
												// file name and the match keys and values are
												// JSON-escaped.
												quickBooksDuplicateJsonBuilder.AppendFormat(
													"{{\"Id\":\"{0}\",\"VersionId\":\"{1}\",\"Name\":\"{2}\"}}",
													doc.Id,
													ccVersionIdString,
													HttpUtility.JavaScriptStringEncode(fileName));
											}
										}

										quickBooksDuplicateJsonBuilder.Append("],");
										quickBooksDuplicateJsonBuilder.Append("\"QuickBooksMatches\":[");

										if (qbDupeResult.QuickBooksMatches != null)
										{
											for (int qbPageIdx = 0; qbPageIdx < qbDupeResult.QuickBooksMatches.Count; qbPageIdx++)
											{
												var qbPageData = qbDupeResult.QuickBooksMatches[qbPageIdx];
												if (qbPageIdx > 0) quickBooksDuplicateJsonBuilder.Append(",");

												quickBooksDuplicateJsonBuilder.Append("{");
												bool isFirst = true;

												foreach (var kvp in qbPageData)
												{
													if (!isFirst) quickBooksDuplicateJsonBuilder.Append(",");
													quickBooksDuplicateJsonBuilder.AppendFormat(
														"\"{0}\":\"{1}\"",
														HttpUtility.JavaScriptStringEncode(kvp.Key),
														HttpUtility.JavaScriptStringEncode(kvp.Value ?? ""));
													isFirst = false;
												}

												quickBooksDuplicateJsonBuilder.Append("}");
											}
										}

										quickBooksDuplicateJsonBuilder.Append("]");
										quickBooksDuplicateJsonBuilder.Append("}");

										scriptContent += string.Format("showQuickBooksDuplicateWarning({0});", quickBooksDuplicateJsonBuilder.ToString());
										quickBooksDupeCheckDone = true;
										allFieldValuesValid = false;
									}
								}
								catch (System.Exception)
								{
									// QB check failed - don't block the save
								}
							}
						}

						if (!dtf.IsLineItem.Value)
						{
							// Only fields that passed every check reach this point. Earlier
							// failures leave the field out of the output.
							dFieldsAndValues.Add(dtf.Id.Value, fieldValue);
							fields.AttachEntity(dtf);
						}
					}
				}
			}

			if (updateSpentValues)
			{
				if (alreadyWarnedOfDuplicateValue)
				{
					// The session remembers that a warning was shown, which changes how later
					// duplicate checks treat this value.
					DocumentPropertiesHelper.SetUserAlreadyWarnedOfDuplicateValues(_session, true);
				}

				// Only update cache values when all field values are valid
				if (allFieldValuesValid)
				{
					// Update the cached previous field values
					DocumentPropertiesHelper.SaveCurrentValuesForFutureDupeCheckIfNecessary(false, dEntryFieldValues, this._session, false);
				}
			}

			// Double-check if there are any dependent fields not having their Entry
			if (validateForSubmit)
			{
				for (int index = 0; index < listFieldsToValidate.Count; index++)
				{
					FieldToValidate item = listFieldsToValidate[index];
					DocTypeField currentDocTypeField = item.DocTypeField;

					if (currentDocTypeField.IsLineItem.Value == false && currentDocTypeField.RequiredEntryDependsOnDocTypeFieldId != null)
					{
						// A missing dependency value leaves the string null. With no trigger value
						// set, any non-empty dependency makes this field required. Otherwise the
						// field is required only when the dependency matches the trigger, ignoring
						// case.
						dEntryFieldValues.TryGetValue(currentDocTypeField.RequiredEntryDependsOnDocTypeFieldId.Value, out string dependantFieldSelectedValue);
						dEntryFieldValues.TryGetValue(currentDocTypeField.Id.Value, out string currentDocTypeFieldSelectedValue);

						bool isValueOfDependantFieldEmpty = false;

						if (string.IsNullOrEmpty(currentDocTypeField.RequiredEntryDependsOnValue))
						{
							if (!string.IsNullOrEmpty(dependantFieldSelectedValue) && string.IsNullOrEmpty(currentDocTypeFieldSelectedValue))
							{
								isValueOfDependantFieldEmpty = true;
							}
						}
						else
						{
							if (string.Compare(currentDocTypeField.RequiredEntryDependsOnValue, dependantFieldSelectedValue, StringComparison.InvariantCultureIgnoreCase) == 0 && string.IsNullOrEmpty(currentDocTypeFieldSelectedValue))
							{
								isValueOfDependantFieldEmpty = true;
							}
						}

						if (isValueOfDependantFieldEmpty)
						{
							allFieldValuesValid = false;
							scriptContent += DocumentPropertiesHelper.GetShowErrorMessageScriptAsString(currentDocTypeField, DocumentPropertiesHelper.GetDocTypeFieldControlId(currentDocTypeField.Id.Value), Properties.Resources.docprop_RequiredEntry);
						}
					}
				}
			}

			// Only update local and shared list box contents if submission will complete successfully.
			if (validateForSubmit && allFieldValuesValid)
			{
				// Adds new list entries to the local and shared choices, but only when the submit
				// will succeed, so rejected values never become choices.
				fields.UpdateFieldChoices_New(new DocTypeFieldCollection.GetParentTriggerValueAndTriggerValue(this.GetTriggerValuesForDocTypeFieldFromFormData));
			}

			return allFieldValuesValid;
		}

		#endregion
	}
}
