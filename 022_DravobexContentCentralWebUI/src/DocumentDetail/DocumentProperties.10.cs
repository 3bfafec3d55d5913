/*
 * Writes the values collected from the document properties form back onto a Document, saves it,
 * records a minor version, moves or re-indexes its file, and writes an audit entry.
 * ApplyToDocument works from state held on the nx instance: the UI field, line item and approval
 * dictionaries, the ids to clear, the selected document type and its fields, and the current user
 * and form data reached through crj. It snapshots the stored field values and approval processes
 * before changing anything, so later steps can carry values across a document type change and
 * compare old with new. The save sits in a finally block; versioning, moving, PDF form refresh,
 * audit logging and association learning follow it in that order.
 */
namespace Dravobex.ContentCentral.WebUI.DocumentDetail {

	#region Namespaces

	using BusinessObjects;
	using BusinessObjects.ResourceFiles;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Web;
	using Document = BusinessObjects.Document;

	#endregion

	public partial class DocumentProperties {

		private sealed partial class nx {

			#region Method ApplyToDocument

			/// <summary>
			/// Runs in four phases: copy UI values onto d and save, build the property-change
			/// version, relocate or re-index the file, then audit and record associations. Errors
			/// in single field or approval updates are caught per item, so one bad value does not
			/// stop the rest.
			/// </summary>
			internal void ApplyToDocument(Document d) {
				LogEntry logEntry;
				bool docTypeChanged;
				DocTypeField matchingDocTypeField;
				bool bMatchingDocTypeFieldFound;

				// bail if the values should not be updated due to the checkout setting being turned off
				if (!docPropSettings.AllowUpdateDuringCheckOut && d.DocumentCheckedOutCollectionByDocumentId.Count > 0) {
					// A checked-out document is left untouched unless the settings allow updates
					// during checkout; nothing is saved, versioned or audited in that case.
					return;
				}

				// Snapshot taken before any SetFieldData call, so it holds the values of the
				// document type still stored on d; it feeds the type-change copying below, the
				// workflow comparison and the capture-form version check.
				Dictionary<Guid, string> prevDFieldsAndValuesFromDB = d.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

				Dictionary<Guid, Guid> prevApprovalProcessUsersFromDB = new Dictionary<Guid, Guid>();
				Dictionary<Guid, Guid> prevApprovalProcessesFromDB = d.GetApprovalProcesses(out prevApprovalProcessUsersFromDB);

				try {
					// apply non-LineItem type updates
					foreach (KeyValuePair<Guid, string> fieldInfo in dFieldsAndValuesFromUi) {
						Guid fieldId = fieldInfo.Key;
						try {
							// d.DocTypeId still holds the stored type here, because the type only
							// changes later through Move, so this is true whenever the user picked
							// a different type.
							docTypeChanged = currentDocTypeId != d.DocTypeId.Value;

							// find doctypefield by field id
							matchingDocTypeField = docTypeFields.FirstOrDefault(f => f.Id.Value == fieldId);
							bMatchingDocTypeFieldFound = (matchingDocTypeField != null);

							// handle null/empty values
							if (string.IsNullOrEmpty(fieldInfo.Value)) {
								// An empty UI value is only acted on in multi-document edit with a
								// type change, where the old value is copied from the counterpart
								// field of the document's current type; in every other case an
								// empty value is skipped and the stored value stays.
								if (this.isMulti && docTypeChanged) {
									if (!bMatchingDocTypeFieldFound) {
										// A UI field id that is not among docTypeFields has no
										// name or global id to match on, so nothing can be carried
										// over.
										continue;
									}

									// handle populated fields from a matching document type
									DocTypeField slaveDocField = new DocTypeField();
									bool bSlaveFound = false;

									// 1. attempt to find by global id
									if (matchingDocTypeField.GlobalDocTypeFieldId.HasValue) {
										if (slaveDocField.LoadByGlobalField(d.DocTypeId.Value, matchingDocTypeField.GlobalDocTypeFieldId.Value)) {
											if (prevDFieldsAndValuesFromDB.ContainsKey(slaveDocField.Id.Value)) {
												d.SetFieldData(fieldId, prevDFieldsAndValuesFromDB[slaveDocField.Id.Value]);
												bSlaveFound = true;
											}
										}
									}

									// 2. attempt to find by name
									if (!bSlaveFound && slaveDocField.LoadByDocTypeAndName(d.DocTypeId.Value, matchingDocTypeField.Name) && slaveDocField.DataTypeEnum == matchingDocTypeField.DataTypeEnum) {
										if (prevDFieldsAndValuesFromDB.ContainsKey(slaveDocField.Id.Value)) {
											d.SetFieldData(fieldId, prevDFieldsAndValuesFromDB[slaveDocField.Id.Value]);
											bSlaveFound = true;
										}
									}
								}
								// Empty values are never written in this loop; clearing a field
								// goes through itemsToClear below.
								continue;
							}

							// handle populated fields from a matching document type								
							if (docTypeChanged && bMatchingDocTypeFieldFound && matchingDocTypeField.DataTypeEnum == DocTypeFieldDataType.Date) {
								// if it is a date time field we need to handle that the date/time components were not part of the values collected from the front end (which is why we store it off as the DateTime string here
								string dateTimeAsStorageString = fieldInfo.Value;
								// Starts as the UI value, which has no time part; it is replaced
								// by the stored text only when that stored value has a time and
								// the same date, so a stored 14:30 timestamp on the same day keeps
								// its time.
								DocTypeField slaveDocField = new DocTypeField();
								bool bSlaveFound = false;

								// 1. attempt to find by global id
								if (matchingDocTypeField.GlobalDocTypeFieldId.HasValue) {
									if (slaveDocField.LoadByGlobalField(d.DocTypeId.Value, matchingDocTypeField.GlobalDocTypeFieldId.Value)) {
										if (prevDFieldsAndValuesFromDB.ContainsKey(slaveDocField.Id.Value)) {
											if (DocumentPropertiesCommon.OriginalDateTimeHasTimestampAndDatePortionIsEqual(slaveDocField, d.GetDocumentField(slaveDocField.Id.Value), fieldInfo.Value)) {
												dateTimeAsStorageString = d.GetDocumentField(slaveDocField.Id.Value).IndexFieldText;
												bSlaveFound = true;
											}
										}
									}
								}

								// 2. attempt to find by name
								if (!bSlaveFound && slaveDocField.LoadByDocTypeAndName(d.DocTypeId.Value, matchingDocTypeField.Name) && slaveDocField.DataTypeEnum == matchingDocTypeField.DataTypeEnum) {
									if (prevDFieldsAndValuesFromDB.ContainsKey(slaveDocField.Id.Value)) {
										if (DocumentPropertiesCommon.OriginalDateTimeHasTimestampAndDatePortionIsEqual(slaveDocField, d.GetDocumentField(slaveDocField.Id.Value), fieldInfo.Value)) {
											dateTimeAsStorageString = d.GetDocumentField(slaveDocField.Id.Value).IndexFieldText;
										}
									}
								}
								// Written whether or not a counterpart was found, so the UI date
								// is stored when no match applies.
								d.SetFieldData(fieldId, dateTimeAsStorageString);
							} else if (d != null) {
								// handle standard field data
								d.SetFieldData(fieldId, fieldInfo.Value);
							}
						} catch (Exception) {}
					}

					// Line item values are only written when the line item section was loaded;
					// otherwise the stored line items stay unchanged.
					if (lineItemsLoaded) {
						DocumentPropertiesCommon.StoreLineItemData(d, docTypeFields, dLineItemFieldsAndValuesFromUi);
					}

					// Clears each listed field unless it is required, and empties the UI
					// dictionary entry too, so the association recording at the end sees the
					// cleared value.
					foreach (Guid fieldId in itemsToClear) {
						DocTypeField f = docTypeFields.First(j => j.Id.Value == fieldId);
						if (f != null && !DocumentPropertiesHelper.GetFieldIsRequired(f, dFieldsAndValuesFromUi)) {
							d.SetFieldData(fieldId, string.Empty);
							dFieldsAndValuesFromUi[fieldId] = string.Empty;
						}
					}

					// capture any approval process changes
					foreach (KeyValuePair<Guid, Guid> fieldApprovalInfo in approvalProcessesFromUi) {
						Guid apgId = fieldApprovalInfo.Key;
						try {
							// An empty selection means no approval process was chosen for that
							// group, so the stored assignment is not changed; the user id is
							// optional and stays null when none was posted.
							if (fieldApprovalInfo.Value == Guid.Empty) {
								continue;
							}
							if (d != null) {
								Guid? apUserId = null;
								if (approvalProcessUsersFromUi.ContainsKey(fieldApprovalInfo.Key)) {
									apUserId = approvalProcessUsersFromUi[fieldApprovalInfo.Key];
								}

								d.SetApprovalProcess(apgId, fieldApprovalInfo.Value, apUserId);
							}
						} catch (Exception) {}
					}

					// The ids in itemsToClear are also passed as approval process group ids,
					// resetting both process and user to Guid.Empty.
					foreach (Guid apgId in itemsToClear) {
						d.SetApprovalProcess(apgId, Guid.Empty, Guid.Empty);
					}
				} catch (Exception) {
				} finally {
					try {
						if (d != null) {
							// Saving in finally keeps every field change that succeeded, even if a
							// later update step threw.
							d.Save();
						}
					} catch (Exception) {}
				}

				// get the file path of this document save, as it may change during move
				string sBeforeMoveDocPath = "";
				try {
					if (d != null) {
						Dictionary<Guid, string> dFieldValuesFromDB = d.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
						// After a type change the stored values are re-keyed by field name into
						// the new type's field ids, so the filing rules, Move and the workflow
						// comparison use the selected type's fields.
						if (d.DocTypeId.Value != currentDocTypeId.Value) {
							dFieldValuesFromDB = Document.ConvertFieldsByNameToId(currentDocTypeId.Value, d.GetFieldNamesAndValues(currentDocTypeId.Value, DocTypeFieldLineItemType.NonLineItem));
						}

						try {
							// build xml that tracks the field name/value keys for these changes and store
							DocumentVersion editVersion = d.AddVersionMinor(crj._currentUser.DomainUserName, DocumentVersion.ActionEnum.Properties, false);
							Dictionary<string, string> dFieldValuesAsNames = Document.ConvertFieldsByIdToName(dFieldValuesFromDB);
							if (!dFieldValuesAsNames.ContainsKey("Document Type")) {
								dFieldValuesAsNames.Add("Document Type", currentDocType.Name);
							}
							foreach (string apgIdKey in DocumentPropertiesHelper.GetApprovalProcessGroupKeysFromFormData(crj._formData)) {
								ApprovalProcessGroup apg = new ApprovalProcessGroup();
								// The group id is read from the form key after the prefix, taking
								// as many characters as a formatted Guid has (36).
								if (apg.LoadByPrimaryKey(new Guid(apgIdKey.Substring(DocumentPropertiesHelper._apgIdPrefix.Length, Guid.Empty.ToString().Length)))) {
									if (!dFieldValuesAsNames.ContainsKey(apg.Name)) {
										if (crj._formData[apgIdKey] != null) {
											Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue displayValue = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(crj._formData, apgIdKey);
											if (displayValue != null) {
												dFieldValuesAsNames.Add(apg.Name, displayValue.DisplayText);
											}
											if (approvalProcessUsersFromUi.ContainsKey(apg.Id.Value)) {
												User u = new User();
												if (u.LoadByPrimaryKey(approvalProcessUsersFromUi[apg.Id.Value])) {
													if (!dFieldValuesAsNames.ContainsKey(u.DomainUserName)) {
														dFieldValuesAsNames.Add(apg.Name + " " + LocalizedResources.SR_User, u.DomainUserName);
													}
												}
											}
										}
									}
								}
							}
							editVersion.XmlKeyValuePairs = Document.FieldsByNameToXml(dFieldValuesAsNames);
							editVersion.Save();
						} catch (Exception) {}

						// store original path and name in case we need to move the document after this update
						string baseDir = FilePath.GetDirectory(d.CurrentVersionMajor.GetDocPath());

						string newDir = baseDir;
						string fileName = d.CurrentVersionMajor.DocumentVersionFile.BaseName;
						string newFileName = fileName;
						DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker = null;
						// Filing rules rebuild the folder and file name from the field values;
						// when the selected type belongs to another catalog, the folder is built
						// from that catalog's capture base path.
						if (useFilingRules) {
							if (d.UpToDocTypeByDocTypeId.CatalogId.Value != currentDocType.CatalogId.Value) {
								newDir = currentDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
							}
							newDir = DocTypeFolderBuildItemCollection.BuildFolderPath(currentDocTypeId.Value, dFieldValuesFromDB, newDir, null, true, out folderTracker);

							newFileName = DocTypeFileBuildItemCollection.BuildFileName(currentDocTypeId.Value, dFieldValuesFromDB, newFileName, null);
							if (!isMulti) {
								// The toolbar title is only updated when a single document is
								// being edited.
								scriptContent += string.Format("toolbar_setTitle('{0}');", HttpUtility.HtmlEncode(newFileName));
							}
						}

						// Names are compared ignoring case, so a change in letter case alone does
						// not trigger a move; without any change only a catalog re-index command
						// is queued for the current major version.
						if (d.DocTypeId.Value != currentDocTypeId.Value || string.Compare(baseDir, newDir, StringComparison.CurrentCultureIgnoreCase) != 0 || string.Compare(fileName, newFileName, StringComparison.CurrentCultureIgnoreCase) != 0) {
							d.Move(d.DocTypeId.Value, currentDocTypeId.Value, newDir, newFileName, crj._currentUser.Id.Value, dFieldValuesFromDB, crj._currentUser.DomainUserName, folderTracker, true, true, true, false);
						} else {
							ServiceCommand sc = new ServiceCommand();
							sc.SetCatalogCommandAddAndUpdateListedAtomic(d.UpToDocTypeByDocTypeId.CatalogId.Value, new List<Guid> { d.CurrentVersionMajor.Id.Value });
							sc.Save();
						}

						// Read after Move, so it holds the path where the file now lives; the
						// audit entry and the PDF form update use it.
						sBeforeMoveDocPath = d.CurrentVersionMajor.GetDocPath();

						Document.AddContentFieldAndApprovalProcessQueryWorkflowAction(d, crj._currentUser, prevDFieldsAndValuesFromDB, dFieldValuesFromDB, prevApprovalProcessesFromDB, approvalProcessesFromUi, approvalProcessUsersFromUi);

						DocTypeCaptureForm form = new DocTypeCaptureForm();
						bool bFormFieldsUpdated = false;
						if (Path.GetExtension(newFileName).ToLower() == ".pdf") {
							// this section updates the key:value pairs embedded in a PDF form after the save operation
							if (d.CurrentVersionMajor.DocumentVersionForm.DocumentVersionId.HasValue) {
								if (d.CurrentVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments.Value) {
									Dictionary<string, string> dFieldValuesByName = d.GetFieldNamesAndValues(d.DocTypeId.Value, DocTypeFieldLineItemType.Both);
									if (DocTypeCaptureForm.UpdateCaptureFormFields(sBeforeMoveDocPath, d.DocTypeId.Value, dFieldValuesByName, d.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum, d.CurrentVersionMajor.DocumentVersionForm.SignatureCount.Value)) {
										d.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(dFieldValuesByName);
									}
									// Set even when the form update reports no change, so the
									// capture-template versioning below is skipped for documents
									// that carry an editable form.
									bFormFieldsUpdated = true;
								}
							}
						}

						// Only PDFs created from a non-legacy capture form template get the chance
						// of a new version built from that template.
						if (!bFormFieldsUpdated && Path.GetExtension(newFileName).ToLower() == ".pdf") {
							if (d.CreatedFromCaptureFormTemplateId.HasValue) {
								if (form.LoadByPrimaryKey(d.CreatedFromCaptureFormTemplateId.Value)) {
									if (!form.IsLegacy.Value) {
										d.CreateNewVersionFromCaptureFormTemplateIfNeeded(form, crj._currentUser, GetAppDataDirectory(), prevDFieldsAndValuesFromDB);
									}
								}
							}
						}
					}
				} catch (Exception ex) {
					throw ex;
				}

				// perform audit work after the actual update (do not audit during the inital save processor since theoretically the record does not exist in the database yet)
				logEntry = new LogEntry();
				// Written only after the update is saved, so the log points at an existing record.
				logEntry.AddNew();
				logEntry.UserId = crj._currentUser.Id.Value;
				logEntry.DomainUserName = crj._currentUser.DomainUserName;
				// The client address comes from the current HTTP request.
				logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
				logEntry.Action = LogEntry.ActionType.PropertiesUpdate.ToString();
				logEntry.DocumentPath = sBeforeMoveDocPath;
				try { logEntry.Save(); } catch (Exception) {}


				// insert learned Associations
				try {
					// Associations are only learned when the selected document type has a catalog;
					// failures are ignored so they never affect the saved update.
					Guid? slottingCatalogId = currentDocType.CatalogId;
					if (slottingCatalogId.HasValue) {
						FieldPredictionEngine.RecordAssociations(slottingCatalogId.Value, currentDocTypeId.Value, dFieldsAndValuesFromUi, dLineItemFieldsAndValuesFromUi, docTypeFields, crj._currentUser.Id);
					}
				} catch (Exception) {}
			}

			#endregion
		}

		/// <summary>
		/// Lets code tell whether a value control belongs to a line item field and reach its child
		/// controls.
		/// </summary>
		public interface IFieldValueControl {
			bool IsLineItemField { get; }
			System.Web.UI.ControlCollection Controls { get; }
		}
	}

}
