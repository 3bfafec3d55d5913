using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls;
using Anthem;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.ListControls;
using Infragistics.Web.UI.GridControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger;

using Dravobex.ContentCentral.WebUI.Base;

using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
	public partial class DocumentProperties
	{
		#region private members

		// Methods

		private string Ajax_PredictAndReturnScriptContent(List<DocInfo> docInfoList)
		{
			// An empty or null list means nothing to predict, so null is returned instead of
			// script.
			if (docInfoList == null || docInfoList.Count == 0)
			{
				return null;
			}

			Guid? originalDocTypeId = _localView.GetOriginalDocTypeId();
			Guid? currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), originalDocTypeId);
			if (!currentDocTypeId.HasValue)
			{
				return null;
			}

			// The first entry decides the kind for the whole list. A mixed list would send every
			// item down the same branch.
			bool isPostScanDocInfo = (docInfoList[0] as PostScanDocInfo != null);

			List<PostScanDocument> codingQueueItems = new List<PostScanDocument>();
			List<Document> documentItems = new List<Document>();
			if (isPostScanDocInfo)
			{
				codingQueueItems = GetCodingQueueItems(docInfoList);
			}
			else
			{
				documentItems = GetDocumentItems(docInfoList);
			}

			Dictionary<Guid, String> dFieldsAndValues;
			Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValuesFromUi;
			bool lineItemsLoaded;
			DocTypeFieldCollection docTypeFields;

			List<Guid> itemsToClear = new List<Guid>();
			String scriptContent = String.Empty;

			// Validation runs here only to collect the UI field values, line items and doc type
			// fields. Its result is not used.
			AreAllFieldsValid(AjaxEventType.predict, docInfoList, documentItems, codingQueueItems, out dFieldsAndValues, out dLineItemFieldsAndValuesFromUi, out lineItemsLoaded, out docTypeFields, currentDocTypeId.Value, true, false, out itemsToClear, ref scriptContent);

			// Any validation script from the call above is dropped, so a predict request never
			// shows validation messages.
			scriptContent = String.Empty;

			try
			{
				DocType currentDocType = new DocType();
				// Predictions are keyed by catalog, so a doc type with no catalog yields no
				// script.
				if (!currentDocType.LoadByPrimaryKey(currentDocTypeId.Value) || !currentDocType.CatalogId.HasValue)
				{
					return null;
				}

				// Doc type fields with no Id are left out, so later lookups by field Id skip them.
				Dictionary<Guid, DocTypeField> dtfById = new Dictionary<Guid, DocTypeField>();
				foreach (DocTypeField docTypeField in docTypeFields)
				{
					if (docTypeField.Id.HasValue)
					{
						dtfById[docTypeField.Id.Value] = docTypeField;
					}
				}

				// The header prediction engine runs only when at least one known, non line item
				// field is still empty.
				bool anyNotLinkedToEntryLists = dFieldsAndValues.Any(kvp => dtfById.ContainsKey(kvp.Key) && !dtfById[kvp.Key].IsLineItem.Value && String.IsNullOrEmpty(kvp.Value));

				if (anyNotLinkedToEntryLists)
				{
					// The -1 is passed as the line item index for the header-level prediction
					// call.
					Dictionary<Guid, FieldPrediction> predictions = FieldPredictionEngine.GetPredictions(currentDocType.CatalogId.Value, currentDocTypeId.Value, dFieldsAndValues, docTypeFields, -1, dLineItemFieldsAndValuesFromUi);
					foreach (KeyValuePair<Guid, FieldPrediction> kvp in predictions)
					{
						Guid fieldId = kvp.Key;
						String predictedValue = kvp.Value.Value;

						if (!String.IsNullOrEmpty(predictedValue))
						{
							// A prediction never overwrites a value the user already entered. It
							// only fills fields that are missing or empty.
							if (!dFieldsAndValues.ContainsKey(fieldId) || String.IsNullOrEmpty(dFieldsAndValues[fieldId]))
							{
								// Populate the appropriate value control

								if (dtfById.ContainsKey(fieldId))
								{
									var docTypeField = dtfById[fieldId];

									String docTypeFieldControlId = DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldId);

									if (docTypeField.UseEntryList.Value)
									{
										scriptContent += String.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox_NoFilter, docTypeFieldControlId, System.Web.HttpUtility.JavaScriptStringEncode(predictedValue));
									}
									else
									{
										scriptContent += String.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox, docTypeFieldControlId, System.Web.HttpUtility.JavaScriptStringEncode(predictedValue));
									}

									// Marks the control so the client can show that the value came
									// from a prediction rather than the user.
									scriptContent += String.Format("ccweb_markFieldAsPredicted('{0}');", docTypeFieldControlId);
								}
							}
						}
					}
				}

				// Stays 0 when no line items were loaded, and then the batch prediction is
				// skipped.
				int dataListCount = 0;

				// Make sure there are line items and at least one line item column
				if (lineItemsLoaded && dLineItemFieldsAndValuesFromUi.Count > 0)
				{
					foreach (KeyValuePair<Guid, DocumentPropertiesCommon.LineItemsFieldValues> kvpLineItemsFieldValues in dLineItemFieldsAndValuesFromUi)
					{
						// Every list will have the same number of items, so we can just take the Count of the first one
						dataListCount = kvpLineItemsFieldValues.Value.Count;
						break;
					}

					// Returns predictions grouped by line item row index, which becomes part of
					// the control Id below.
					Dictionary<int, Dictionary<Guid, FieldPrediction>> predictions = FieldPredictionEngine.GetPredictionsBatch(currentDocType.CatalogId.Value, currentDocTypeId.Value, dFieldsAndValues, docTypeFields, dLineItemFieldsAndValuesFromUi, dataListCount);
					foreach (KeyValuePair<Int32, Dictionary<Guid, FieldPrediction>> kvpPredictionBatch in predictions)
					{
						Int32 itemIndex = kvpPredictionBatch.Key;
						foreach (KeyValuePair<Guid, FieldPrediction> kvpItemPrediction in kvpPredictionBatch.Value)
						{
							Guid fieldId = kvpItemPrediction.Key;
							String predictedValue = kvpItemPrediction.Value.Value;

							if (!String.IsNullOrEmpty(predictedValue) && dtfById.ContainsKey(fieldId))
							{
								var docTypeField = dtfById[fieldId];

								// Line item controls are addressed by field Id plus row index.
								// Unlike header fields, an existing row value is not checked here,
								// so it can be replaced.
								String docTypeFieldControlId = DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldId, true, itemIndex);

								if (docTypeField.UseEntryList.Value)
								{
									scriptContent += String.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_OnDemandComboBox_NoFilter, docTypeFieldControlId, System.Web.HttpUtility.JavaScriptStringEncode(predictedValue));
								}
								else
								{
									scriptContent += String.Format(DocumentPropertiesHelper._fieldValueSetterStringFormat_TextBox, docTypeFieldControlId, System.Web.HttpUtility.JavaScriptStringEncode(predictedValue));
								}

								scriptContent += String.Format("ccweb_markFieldAsPredicted('{0}');", docTypeFieldControlId);
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// If the prediction engine fails for some reason, just don't do anything
			}

			// Returns an empty string when nothing was predicted or the engine threw.
			return scriptContent;
		}

		/// <summary>
		/// Saves edited values for coding queue items only. Each item is saved, optionally renamed
		/// by filing rules, and then a workflow trigger is raised.
		/// </summary>
		private string Ajax_UpdateAndReturnScriptContent(List<DocInfo> docInfoList)
		{
			if (docInfoList == null || docInfoList.Count == 0)
			{
				return null;
			}

			String scriptContent = String.Empty;

			List<PostScanDocument> codingQueueItems = GetCodingQueueItems(docInfoList);

			bool isMulti = docInfoList.Count > 1;

			Guid? originalDocTypeId = _localView.GetOriginalDocTypeId();
			Guid? currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), originalDocTypeId);
			if (!currentDocTypeId.HasValue)
			{
				// Unlike predict, an unknown doc type here is an error, because values cannot be
				// stored without one.
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_CannotDetermineDocumentType);
			}

			DocPropsSettings docPropSettings = new DocPropsSettings();

			Dictionary<Guid, String> dFieldsAndValues;
			Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValuesFromUi;
			bool lineItemsLoaded;
			DocTypeFieldCollection docTypeFields;

			List<Guid> itemsToClear = new List<Guid>();
			bool localFieldsValid = AreAllFieldsValid(AjaxEventType.update, docInfoList, new List<Document>(), codingQueueItems, out dFieldsAndValues, out dLineItemFieldsAndValuesFromUi, out lineItemsLoaded, out docTypeFields, currentDocTypeId.Value, true, false, out itemsToClear, ref scriptContent);

			Dictionary<Guid, Guid> approvalProcesses;
			Dictionary<Guid, Guid> approvalProcessUsers;
			bool localApprovalProcessesValid = DocumentPropertiesHelper.AreAllAPGroupSelectionsValid(out approvalProcesses, out approvalProcessUsers, false, _formData, _session, ref scriptContent);

			// Validation script is returned as is, and nothing is saved when any field or approval
			// selection is invalid.
			if (!localFieldsValid || !localApprovalProcessesValid)
			{
				return scriptContent;
			}

			bool useFilingRules = GetUseFilingRules(currentDocTypeId.Value);

			// The lambda appends to the shared scriptContent, so in multi mode every item adds its
			// own "updated" message.
			Action<PostScanDocument> localAction = PSD =>
			{
				// Handle doctype change
				Guid docTypeId = PSD.DocTypeId.Value;
				// Changing the doc type comes first so that the field Ids set below belong to the
				// new type.
				if (currentDocTypeId != docTypeId)
				{
					PSD.ChangeDocType(currentDocTypeId.Value);
				}

				// Store the pre-update values
				Dictionary<Guid, String> preUpdateValues = PSD.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

				Dictionary<Guid, Guid> approvalProcessUsersPre = new Dictionary<Guid, Guid>();
				Dictionary<Guid, Guid> approvalProcessesPre = PSD.GetApprovalProcesses(out approvalProcessUsersPre);

				// Read after ChangeDocType, so Update below receives the already current doc type.
				Guid psdDocTypeId = PSD.DocTypeId.Value;

				// Store the new values
				try
				{
					foreach (KeyValuePair<Guid, String> kvp in dFieldsAndValues)
					{
						Guid fieldId = kvp.Key;
						try
						{
							// On update an empty UI value is skipped, so it does not erase stored
							// data. Clearing is done only through itemsToClear.
							if (String.IsNullOrEmpty(kvp.Value))
								continue;
							if ((Object)PSD != null) PSD.SetFieldData(fieldId, kvp.Value);
						}
						catch { } // Don't fail some pieces because others fail
					}

					if (lineItemsLoaded) DocumentPropertiesCommon.StoreLineItemData(PSD, docTypeFields, dLineItemFieldsAndValuesFromUi);

					// A field is cleared only when it is not required. The dictionary entry is
					// also emptied, so the file name, trigger XML and associations all see the
					// cleared value.
					foreach (Guid fieldId in itemsToClear)
					{
						// First throws when the Id is not among the doc type fields. The outer
						// catch then stops the remaining steps, but the save in finally still
						// runs.
						DocTypeField field = docTypeFields.First(f => f.Id.Value == fieldId);
						if ((Object)field != null)
						{
							if (!DocumentPropertiesHelper.GetFieldIsRequired(field, dFieldsAndValues))
							{
								// ClearData will mark it dirty, so we must SetIndexFieldData which doesn't mark it dirty
								PSD.SetFieldData(fieldId, String.Empty);
								dFieldsAndValues[fieldId] = String.Empty;
							}
						}
					}

					foreach (KeyValuePair<Guid, Guid> kvp in approvalProcesses)
					{
						Guid fieldId = kvp.Key;
						try
						{
							if ((Object)PSD != null)
							{
								Guid? approvalProcessUserId = null;
								if (approvalProcessUsers.ContainsKey(kvp.Key)) // Only if it was configured
								{
									approvalProcessUserId = approvalProcessUsers[kvp.Key];
								}

								PSD.SetApprovalProcess(fieldId, kvp.Value, approvalProcessUserId);
							}
						}
						catch { } // Don't fail some pieces because others fail
					}
					// The approval process is also reset for every cleared field, required or not.
					foreach (Guid fieldId in itemsToClear)
					{
						PSD.SetApprovalProcess(fieldId, Guid.Empty, Guid.Empty);
					}
				}
				catch { }
				finally
				{
					// Attempt to save no matter what (e.g. if error was because something wasn't valid)
					try { if ((Object)PSD != null) PSD.Save(); }
					catch { }
					// Runs even when Save fails, so the message does not prove the item was saved.
					scriptContent += GetScriptContentToShowUpdatedMessage(Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_Updated);
				}

				// File Path
				String filePath = PSD.DocumentPath;
				if (useFilingRules)
				{
					String existingDirectory = FilePath.GetDirectory(PSD.DocumentPath);
					String newFileName = System.IO.Path.GetFileName(PSD.DocumentPath);
					// The new name is built from the field values after clearing.
					newFileName = DocTypeFileBuildItemCollection.BuildFileName(currentDocTypeId.Value, dFieldsAndValues, newFileName, null);

					String newPath = System.IO.Path.Combine(existingDirectory, newFileName);
					// Comparison ignores case, so a rename that only changes case keeps the
					// existing path.
					if (String.Compare(filePath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)
					{
						filePath = FilePath.ConstructFilePath(newPath, true);
					}

					// The toolbar title is set only for a single item, since several items share
					// one page.
					if (!isMulti)
					{
						scriptContent += String.Format("toolbar_setTitle('{0}');", System.Web.HttpUtility.HtmlEncode(System.IO.Path.GetFileName(filePath)));
					}
				}

				// Failures are ignored, so a rename failure does not stop the trigger and
				// association steps.
				try { PSD.Update(psdDocTypeId, currentDocTypeId.Value, filePath); }
				catch { }

				CodingQueueField.Update workflowTrigger = new CodingQueueField.Update(null, false);
				Dictionary<String, String> triggeringParams = new Dictionary<string, string>();
				triggeringParams.Add("DocTypeFieldValues", Document.FieldsByIdToXml(dFieldsAndValues));
				Dictionary<Guid, String> updatedFields = new Dictionary<Guid, string>();
				foreach (KeyValuePair<Guid, String> kvp in dFieldsAndValues)
				{
					// A field counts as updated when it is new or its value differs from the
					// pre-update value.
					if (!preUpdateValues.ContainsKey(kvp.Key) || (preUpdateValues.ContainsKey(kvp.Key) && preUpdateValues[kvp.Key] != kvp.Value))
					{
						updatedFields.Add(kvp.Key, kvp.Value);
					}
				}
				triggeringParams.Add("paramDocTypeFieldsUpdated", Document.FieldsByIdToXml(updatedFields));
				triggeringParams.Add("UserId", _currentUser.Id.Value.ToString("N"));
				// One service command is created per item, carrying all values, the changed values
				// and the current user.
				workflowTrigger.CreateServiceCommand(PSD.Id.Value, false, true, triggeringParams);

				// Save value predictions ('List/ComboBox Associations')
				try
				{
					Guid? catalogId = PSD.UpToDocTypeByDocTypeId.CatalogId;
					if (catalogId.HasValue)
					{
						// This gets called when we update OR when we commit when nothing was retrieved. As a result, we don't need to worry about
						//	the case where nothing was retrieved. It just goes through the normal update path.
						FieldPredictionEngine.RecordAssociations(catalogId.Value, currentDocTypeId.Value, dFieldsAndValues, dLineItemFieldsAndValuesFromUi, docTypeFields, _currentUser.Id);
					}
				}
				catch { }
			};

			// In multi mode the DocInfo list is given the new doc type and stored back into the
			// session, so later requests see the changed type.
			if (isMulti)
			{
				codingQueueItems.ForEach(localAction);

				foreach (DocInfo docInfo in docInfoList)
				{
					docInfo.DocTypeId = currentDocTypeId.Value;
				}

				_session.Add(WebSessionKeys.WebSession_DocInfoList, docInfoList);
			}
			else
			{
				// With one entry, codingQueueItems is expected to hold that single item.
				localAction(codingQueueItems[0]);
			}

			scriptContent += GetScriptContentForClearingLogic(docPropSettings, isMulti, docTypeFields, dFieldsAndValues, itemsToClear);

			return scriptContent;
		}

		/// <summary>
		/// Commits queued or filed documents, then removes the item from navigation and either
		/// moves to the next item or shows the all-processed box.
		/// </summary>
		private string Ajax_CommitAndReturnScriptContent(List<DocInfo> docInfoList)
		{
			if (docInfoList == null || docInfoList.Count == 0)
			{
				return null;
			}

			String scriptContent = String.Empty;

			bool isPostScanDocInfo = (docInfoList[0] as PostScanDocInfo != null);

			List<PostScanDocument> codingQueueItems = new List<PostScanDocument>();
			List<Document> documentItems = new List<Document>();
			if (isPostScanDocInfo)
			{
				codingQueueItems = GetCodingQueueItems(docInfoList);
			}
			else
			{
				documentItems = GetDocumentItems(docInfoList);
			}

			bool isMulti = docInfoList.Count > 1;

			Guid? originalDocTypeId = _localView.GetOriginalDocTypeId();
			Guid? currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), originalDocTypeId);
			if (!currentDocTypeId.HasValue)
			{
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_CannotDetermineDocumentType);
			}

			DocPropsSettings docPropSettings = new DocPropsSettings();
			DocType currentDocType = new DocType();
			currentDocType.LoadByPrimaryKey(currentDocTypeId.Value);

			Dictionary<Guid, String> dFieldsAndValues;
			Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValuesFromUi;
			bool lineItemsLoaded;
			DocTypeFieldCollection docTypeFields;

			List<Guid> itemsToClear = new List<Guid>();
			// Commit passes the opposite pair of flags to the one used by update and predict.
			bool localFieldsValid = AreAllFieldsValid(AjaxEventType.commit, docInfoList, documentItems, codingQueueItems, out dFieldsAndValues, out dLineItemFieldsAndValuesFromUi, out lineItemsLoaded, out docTypeFields, currentDocTypeId.Value, false, true, out itemsToClear, ref scriptContent);

			Dictionary<Guid, Guid> approvalProcessesFromUi;
			Dictionary<Guid, Guid> approvalProcessUsersFromUi;
			bool localApprovalProcessesValid = DocumentPropertiesHelper.AreAllAPGroupSelectionsValid(out approvalProcessesFromUi, out approvalProcessUsersFromUi, false, _formData, _session, ref scriptContent); // They cannot be hidden because they're required until the POST and we shouldn't change required status of the other fields

			if (!localFieldsValid || !localApprovalProcessesValid)
			{
				// Clearing script is put before the validation messages, so fields are cleared
				// before the errors are shown.
				scriptContent = GetScriptContentForClearingLogic(docPropSettings, isMulti, docTypeFields, dFieldsAndValues, itemsToClear) + scriptContent;
				return scriptContent;
			}

			bool useFilingRules = GetUseFilingRules(currentDocTypeId.Value);

			Action<PostScanDocument> commitPostScanDocument = PSD =>
			{
				// Handle doctype change
				Guid docTypeId = PSD.DocTypeId.Value;
				if (currentDocTypeId != docTypeId)
				{
					PSD.ChangeDocType(currentDocTypeId.Value);
				}

				// Store the new values
				try
				{
					foreach (KeyValuePair<Guid, String> kvp in dFieldsAndValues)
					{
						Guid fieldId = kvp.Key;
						// Unlike update, commit writes empty values too, so blank UI fields
						// overwrite stored data.
						try { if ((Object)PSD != null) PSD.SetFieldData(fieldId, kvp.Value); }
						catch { } // Don't fail some pieces because others fail
					}

					if (lineItemsLoaded) DocumentPropertiesCommon.StoreLineItemData(PSD, docTypeFields, dLineItemFieldsAndValuesFromUi);

					foreach (Guid fieldId in itemsToClear)
					{
						DocTypeField field = docTypeFields.First(f => f.Id.Value == fieldId);
						if ((Object)field != null)
						{
							if (!DocumentPropertiesHelper.GetFieldIsRequired(field, dFieldsAndValues))
							{
								// ClearData will mark it dirty, so we must SetIndexFieldData which doesn't mark it dirty
								PSD.SetFieldData(fieldId, String.Empty);
								dFieldsAndValues[fieldId] = String.Empty;
							}
						}
					}

					foreach (KeyValuePair<Guid, Guid> kvp in approvalProcessesFromUi)
					{
						Guid fieldId = kvp.Key;
						try
						{
							if ((Object)PSD != null)
							{
								Guid? approvalProcessUserId = null;
								if (approvalProcessUsersFromUi.ContainsKey(kvp.Key)) // Only if it was configured
								{
									approvalProcessUserId = approvalProcessUsersFromUi[kvp.Key];
								}

								PSD.SetApprovalProcess(fieldId, kvp.Value, approvalProcessUserId);
							}
						}
						catch { } // Don't fail some pieces because others fail
					}
					foreach (Guid fieldId in itemsToClear)
					{
						PSD.SetApprovalProcess(fieldId, Guid.Empty, Guid.Empty);
					}
				}
				catch { }
				finally
				{
					// Attempt to save no matter what (e.g. if error was because something wasn't valid)
					try { if ((Object)PSD != null) PSD.Save(); }
					catch { }
					scriptContent += GetScriptContentToShowUpdatedMessage(Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_Updated);
				}

				// File Path
				String filePath = PSD.DocumentPath;
				if (useFilingRules)
				{
					String existingDirectory = FilePath.GetDirectory(PSD.DocumentPath);
					String newFileName = System.IO.Path.GetFileName(PSD.DocumentPath);
					newFileName = DocTypeFileBuildItemCollection.BuildFileName(currentDocTypeId.Value, dFieldsAndValues, newFileName, null);

					String newPath = System.IO.Path.Combine(existingDirectory, newFileName);
					if (String.Compare(filePath, newPath, true) != 0)
					{
						filePath = FilePath.ConstructFilePath(newPath);
					}

					if (!isMulti)
					{
						scriptContent += String.Format("toolbar_setTitle('{0}');", System.Web.HttpUtility.HtmlEncode(System.IO.Path.GetFileName(filePath)));
					}
				}

				// Receives the doc type read before ChangeDocType, while update passes the one
				// read after.
				try { PSD.Update(docTypeId, currentDocTypeId.Value, filePath); } // Don't fail if this doesn't work
				catch { }
			};

			// commitDocument stands twice: nx.ApplyToDocument (DocumentProperties.10) is built instead.
#if false
			Action<Document> commitDocument = Doc =>
			{
				try
				{
					// Store the new values
					try
					{
						foreach (KeyValuePair<Guid, String> kvp in dFieldsAndValues)
						{
							Guid fieldId = kvp.Key;
							try { if ((Object)Doc != null) Doc.SetFieldData(fieldId, kvp.Value); }
							catch { } // Don't fail some pieces because others fail
						}

						if (lineItemsLoaded) DocumentPropertiesCommon.StoreLineItemData(Doc, docTypeFields, dLineItemFieldsAndValuesFromUi);

						foreach (Guid fieldId in itemsToClear)
						{
							DocTypeField field = docTypeFields.First(f => f.Id.Value == fieldId);
							if ((Object)field != null)
							{
								if (!DocumentPropertiesHelper.GetFieldIsRequired(field, dFieldsAndValues))
								{
									// ClearData will mark it dirty, so we must SetIndexFieldData which doesn't mark it dirty
									Doc.SetFieldData(fieldId, String.Empty);
									dFieldsAndValues[fieldId] = String.Empty;
								}
							}
						}
					}
					catch { }
					finally
					{
						// Attempt to save no matter what (e.g. if error was because something wasn't valid)
						try { if ((Object)Doc != null) Doc.Save(); }
						catch { }
						scriptContent += GetScriptContentToShowUpdatedMessage(ASPNET.Controls.ResourceHelper.GetContent(WidgetNames.COMMON_DOC_PROPERTIES_TEMPLATE_011));
					}

					// File Path
					if (useFilingRules)
					{
						String right = ASPNET.Controls.SendScanBase.GetFilingPath(docTypeFields, dFieldsAndValues);
						// Repeated slashes are collapsed and a trailing slash is ensured before
						// keyword substitution.
						while (right.Contains("//"))
							right = right.Replace("//", "/");
						if (right[right.Length - 1] != '/') right += '/';

						String path = ASPNET.Controls.SendScanBase.GetFilingPathViaKeywords(docTypeFields, right, dFieldsAndValues);

						Guid? catalogId = currentDocType.CatalogId;
						if (catalogId.HasValue)
						{
							Catalog cat = new Catalog();
							cat.LoadByPrimaryKey(catalogId.Value);

							String root = ASPNET.Controls.SendScanBase.GetRootPath(path, cat);
							String leaf = null;

							// The leaf is always ".", so the path below is always root, then "./",
							// then the file name.
							leaf = ".";

							root = ContentCentralConfigurationSection.GetCombinedPath(cat.RootPath, root);

							if (root[root.Length - 1] != '/') root += "/";
							if (String.IsNullOrEmpty(leaf))
							{
								path = root + System.IO.Path.GetFileName(Doc.DocumentPath);
							}
							else
							{
								path = root + leaf + "/" + System.IO.Path.GetFileName(Doc.DocumentPath);
							}

							// A path that does not already start with the catalog root gets the
							// root prefixed.
							if (!path.StartsWith(cat.RootPath)) path = cat.GetCombinedRootPath(path);

							while (path.Contains("//"))
								path = path.Replace("//", "/");

							// Now move the document
							path = FilePath.ConstructFilePath(path);
							String newPath = FilePath.ConstructFilePath(path);
							// File.Move throws when the target exists or the source is missing.
							// The outer catch then skips Doc.Update, so the record keeps its old
							// path.
							System.IO.File.Move(Doc.DocumentPath, newPath);

							try { Doc.Update(currentDocTypeId.Value, newPath); } // Don't fail if this doesn't work
							catch { }
						}
					}
				}
				catch { }
			};
#endif
			nx commitValues = new nx
			{
				crj = this,
				docPropSettings = docPropSettings,
				isMulti = isMulti,
				currentDocTypeId = currentDocTypeId,
				currentDocType = currentDocType,
				docTypeFields = docTypeFields,
				dFieldsAndValuesFromUi = dFieldsAndValues,
				dLineItemFieldsAndValuesFromUi = dLineItemFieldsAndValuesFromUi,
				lineItemsLoaded = lineItemsLoaded,
				itemsToClear = itemsToClear,
				approvalProcessesFromUi = approvalProcessesFromUi,
				approvalProcessUsersFromUi = approvalProcessUsersFromUi,
				useFilingRules = useFilingRules,
				scriptContent = scriptContent
			};
			Action<Document> commitDocument = commitValues.ApplyToDocument;

			if (isPostScanDocInfo)
			{
				if (isMulti)
				{
					codingQueueItems.ForEach(commitPostScanDocument);
				}
				else
				{
					commitPostScanDocument(codingQueueItems[0]);
				}

				// The committed values stay in the session so the next coding queue item can be
				// prefilled.
				if (docPropSettings.HoldCommittedValuesInCodingQueue)
				{
					_session.Add(DocumentPropertiesHelper.session_DocumentPropertiesLastCommitValues, Document.ConvertFieldsByIdAndStringToNameAndObject(dFieldsAndValues));
				}
			}
			else
			{
				if (isMulti)
				{
					documentItems.ForEach(commitDocument);
				}
				else
				{
					commitDocument(documentItems[0]);
				}
				scriptContent = commitValues.scriptContent;
			}

			if (isPostScanDocInfo)
			{
				String navKey = KeyValueUtility.GetStringFromCollectionByKey(_formData, "__navKey");

				if (isMulti)
				{
					foreach (PostScanDocInfo docInfo in docInfoList)
					{
						// Still need to remove the currently-being-processed POST SCAN ID from any other navKeys so that the record in the DB is removed for the proper item
						ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(docInfo.PostScanId, _formData);
						if (!String.IsNullOrEmpty(navKey) && (_session != null))
						{
							SessionNavigationContext.RemoveContentItem(_session, navKey, docInfo.PostScanId);
						}
					}

					scriptContent += Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_AllItemsProcessed_Title, Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_AllItemsProcessed_Message, String.Empty, Dravobex.ContentCentral.WebUI.Properties.Resources.button_CLOSE, "function () { if (history.length > 1) history.back(); else window.location.href = '/'; }");
				}
				else
				{
					Guid? currentPostScanId = KeyValueUtility.GetContentItemGuidFromCollection(_formData);
					if (currentPostScanId.HasValue)
					{
						String navigateToNextItemFunctionString = null;

						if (!String.IsNullOrEmpty(navKey) && (_session != null))
						{
							List<Guid> contentItemIds = SessionNavigationContext.GetContentItemIds(_session, navKey);
							if (contentItemIds != null)
							{
								// The next item is worked out before the current one is removed
								// from the nav list, because its index is needed.
								int indexOfCurrentContentItem = contentItemIds.IndexOf(currentPostScanId.Value);
								if (indexOfCurrentContentItem >= 0)
								{
									navigateToNextItemFunctionString = ContentItemHelper.GetNextContentItemFunctionStringWithNavKey(_localView.ContentLocation.Value, contentItemIds, indexOfCurrentContentItem, navKey);
								}
							}

							SessionNavigationContext.RemoveContentItem(_session, navKey, currentPostScanId.Value);
						}
						else
						{
							navigateToNextItemFunctionString = ContentItemHelper.GetNextContentItemFunctionString(_localView.ContentLocation.Value, currentPostScanId.Value, _formData, true);
						}

						if (ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(currentPostScanId.Value, _formData))
						{
							if (!String.IsNullOrEmpty(navigateToNextItemFunctionString))
							{
								// Navigating to the next item returns at once. The clearing script
								// and the committed message below are then not sent.
								return navigateToNextItemFunctionString;
							}
							else
							{
								scriptContent += Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_AllItemsProcessed_Title, Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_AllItemsProcessed_Message, String.Empty, Dravobex.ContentCentral.WebUI.Properties.Resources.button_CLOSE, "function () { if (history.length > 1) history.back(); else window.location.href = '/'; }");
							}
						}
					}
				}
			}

			scriptContent += GetScriptContentForClearingLogic(docPropSettings, isMulti, docTypeFields, dFieldsAndValues, itemsToClear);
			scriptContent += GetScriptContentToShowUpdatedMessage(Dravobex.ContentCentral.WebUI.Properties.Resources.docprop_Committed);

			if (!isPostScanDocInfo && !isMulti)
			{
				// A document made from a capture form template is reloaded into the left pane,
				// keeping any reason for access.
				if (documentItems[0].CreatedFromCaptureFormTemplateId.HasValue)
				{
					String tempValue = KeyValueUtility.GetReasonForAccessFromCollection(_formData);
					scriptContent += "md_ajax_getContentForDetailLeftReplace('" + KeyValueUtility.GetFormDataForDocumentDetailDocumentLoad(_localView.ContentLocation.Value, documentItems[0].Id.Value, AjaxEventType.docload.ToString()) + (!String.IsNullOrEmpty(tempValue) ? "&" + KeyValueUtility.GetFormDataForReasonForAccess(tempValue) : "") + "');";
				}
			}

			return scriptContent;
		}

		#endregion
	}
}
