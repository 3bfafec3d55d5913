using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		public abstract partial class ActionType
		{
			#region Finishing Field Updates
			/// <summary>
			/// Last step of every field update an action makes on a stored document. With
			/// createWorkflowServiceCommand a ContentField.Update workflow event is queued, carrying
			/// the values before and after and the fields that changed, so rules on field updates
			/// see the action's change as they see a user's edit. The change is then written to the
			/// audit log. fieldSelectionSnapshotsBefore, when given, lets a changed selection count as
			/// an update even when its text is unchanged.
			/// </summary>
			protected void FinishAndLogDocPropertiesUpdate(Document doc, User actingUser, Dictionary<Guid, string> docFieldsBeforeChange,
				bool createWorkflowServiceCommand, Dictionary<Guid, FieldSelectionValue> fieldSelectionSnapshotsBefore)
			{
				Dictionary<Guid, string> docFieldsAfterChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
				Dictionary<Guid, FieldSelectionValue> fieldSelectionsAfterChange = doc.GetFieldSelectionValues();

				Dictionary<Guid, string> dFieldsUpdated = new Dictionary<Guid, string>();
				foreach (KeyValuePair<Guid, string> kvp in docFieldsAfterChange)
				{
					string before;
					bool changed = !docFieldsBeforeChange.TryGetValue(kvp.Key, out before) || before != kvp.Value;
					if (!changed && fieldSelectionSnapshotsBefore != null && fieldSelectionsAfterChange.ContainsKey(kvp.Key))
					{
						FieldSelectionValue selectionBefore;
						changed = !fieldSelectionSnapshotsBefore.TryGetValue(kvp.Key, out selectionBefore)
							|| !FieldSelectionValue.ContentEquals(selectionBefore, fieldSelectionsAfterChange[kvp.Key]);
					}
					if (changed)
					{
						dFieldsUpdated.Add(kvp.Key, kvp.Value);
					}
				}

				if (createWorkflowServiceCommand)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add(WorkflowRule.paramOriginalDocTypeFieldValues, fieldSelectionSnapshotsBefore == null
						? Document.FieldsByIdToXml(docFieldsBeforeChange)
						: FieldSelectionXml.AddById(Document.FieldsByIdToXml(docFieldsBeforeChange), fieldSelectionSnapshotsBefore));
					parameters.Add(WorkflowRule.paramDocTypeFieldValues, FieldSelectionXml.AddById(Document.FieldsByIdToXml(docFieldsAfterChange), fieldSelectionsAfterChange));
					parameters.Add(WorkflowRule.paramDocTypeFieldsUpdated, FieldSelectionXml.AddById(Document.FieldsByIdToXml(dFieldsUpdated), fieldSelectionsAfterChange));
					parameters.Add(WorkflowRule.paramUserId, actingUser.Id.Value.ToString("N"));

					WorkflowTrigger.ContentField.Update wfContentFieldUpdate = new WorkflowTrigger.ContentField.Update(null, false);
					wfContentFieldUpdate.CreateServiceCommand(doc.Id.Value, true, false, parameters);
				}

				// The audit entry names each changed field with its new value.
				string details = "";
				foreach (KeyValuePair<string, string> kvp in Document.ConvertFieldsByIdToName(dFieldsUpdated))
				{
					if (details.Length > 0)
					{
						details += "; ";
					}
					details += kvp.Key + "=" + kvp.Value;
				}

				LogEntry logEntry = new LogEntry();
				logEntry.AddNew();
				logEntry.UserId = actingUser.Id.Value;
				logEntry.DomainUserName = actingUser.DomainUserName;
				logEntry.Action = LogEntry.ActionType.PropertiesUpdate.ToString();
				logEntry.DocumentPath = Document.GetDocPathByDocId(doc.Id.Value);
				logEntry.Details = "Workflow - " + ActionDescription + ": " + details;
				try
				{
					logEntry.Save();
				}
				catch (Exception ex)
				{
					// The field change is already saved; a missing audit entry is only logged.
					LogHelper.Log(string.Format("Workflow - {0} failed to save the audit-trail LogEntry for document {1}. Exception: {2}",
						ActionDescription, doc.Id.Value, ex.Message), TraceEventType.Error, "Workflow");
				}
			}

			/// <summary>
			/// A coding queue item has no versions or audit trail of its own, so finishing its
			/// update only records it in the workflow log.
			/// </summary>
			protected void FinishAndLogPostScanDocPropertiesUpdate(PostScanDocument psd, DocType docType)
			{
				LogHelper.Log(string.Format("Workflow - {0} updated the fields of coding queue item {1} (document type '{2}')",
					ActionDescription, psd.Id.Value, docType.Name), TraceEventType.Verbose, "Workflow");
			}
			#endregion

			#region Field Lookups
			/// <summary>
			/// Runs the external lookup with the document's header values and writes what it
			/// returns into the document, without saving it. Returns the fields that changed;
			/// shouldResave tells the caller whether there is anything to save.
			/// </summary>
			protected Dictionary<Guid, string> PerformFieldLookupCore(Document doc, User actingUser, DocTypeFieldExternalLookup lookup, Guid docId,
				out Dictionary<Guid, string> docFieldsBeforeChange, out bool shouldResave)
			{
				docFieldsBeforeChange = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
				Dictionary<Guid, string> fieldValuesToUpdateById = PerformLookupOnValues(lookup,
					doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem), docId,
					delegate(Guid fieldId, string value) { doc.SetFieldData(fieldId, value); });
				shouldResave = fieldValuesToUpdateById.Count > 0;
				return fieldValuesToUpdateById;
			}

			protected Dictionary<Guid, string> PerformFieldLookupCoreForPostScanDocument(PostScanDocument psd, User actingUser, DocTypeFieldExternalLookup lookup,
				out Dictionary<Guid, string> docFieldsBeforeChange, out bool shouldResave)
			{
				docFieldsBeforeChange = psd.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
				Dictionary<Guid, string> fieldValuesToUpdateById = PerformLookupOnValues(lookup,
					psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem), psd.Id.Value,
					delegate(Guid fieldId, string value) { psd.SetFieldData(fieldId, value); });
				shouldResave = fieldValuesToUpdateById.Count > 0;
				return fieldValuesToUpdateById;
			}

			/// <summary>
			/// Only a lookup that finds exactly one match is applied; none or several leave the
			/// fields as they are, since no one is there to choose. As outside the lookup screen, a
			/// field that already has a value is overwritten only when the lookup allows it.
			/// </summary>
			private Dictionary<Guid, string> PerformLookupOnValues(DocTypeFieldExternalLookup lookup, Dictionary<Guid, string> currentFieldsAndValues,
				Guid docId, System.Action<Guid, string> setFieldData)
			{
				Dictionary<Guid, string> fieldValuesToUpdateById = new Dictionary<Guid, string>();

				DocTypeFieldExternalLookupCollection.ILookupResultWithPossibilities lookupResult = lookup.PerformLookup(currentFieldsAndValues,
					new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(), false, docId);
				Dictionary<Guid, string>[] possibilities = lookupResult.PossibleValuesNeedingUserIntervention;
				if (possibilities.Length != 1)
				{
					LogHelper.Log(string.Format("Workflow - {0}: lookup {1} found {2} matches for {3}; no field was changed",
						ActionDescription, lookup.Id.Value, possibilities.Length, docId), TraceEventType.Verbose, "Workflow");
					return fieldValuesToUpdateById;
				}

				foreach (KeyValuePair<Guid, string> lookupResultField in possibilities[0])
				{
					string currentValue;
					bool hasValue = currentFieldsAndValues.TryGetValue(lookupResultField.Key, out currentValue) && !string.IsNullOrEmpty(currentValue);
					if (hasValue && lookup.OverwriteFieldDataOutsideUI != true)
					{
						continue;
					}
					if (currentValue == lookupResultField.Value)
					{
						continue;
					}

					setFieldData(lookupResultField.Key, lookupResultField.Value);
					fieldValuesToUpdateById[lookupResultField.Key] = lookupResultField.Value;
				}

				return fieldValuesToUpdateById;
			}
			#endregion
		}
	}
}
