/*
 * Writes the edits made on the document-properties page back to a document, in one of two ways.
 * CommitDocument takes a post-scan document still in capture: it may change its doc type, applies
 * field values and approval-process (AP) choices, saves, and moves it into the catalog. It then
 * stores version metadata, increments auto-increment fields, may queue a searchable-PDF job, and
 * logs the update. CommitDocumentEdits takes an existing document: it applies the same field and
 * AP edits and adds a minor version. It then moves the file or queues a catalog update, raises
 * workflow triggers, refreshes PDF form fields, and logs. Both read shared state: the selected doc
 * type (docTypeIdSelected, dtSelected), the UI dictionaries and cleared lists, useFilingRules and
 * cwq. Both set fields before saving and save before moving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;

using Dravobex.NetExt;

using Dravobex.ASPNET.Controls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;


using EntitySpaces.Core;
using EntitySpaces.Interfaces;



using GdPicture14;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        private sealed partial class rd
        {
            #region *** Commit Document Fields & APs (doc moved and maybe doctype changed) before file move ***
            /// <summary>
            /// Commits a post-scan document in two stages. In the first stage, field and AP errors
            /// are swallowed and the document is still saved. In the second stage, any error in the
            /// move is rethrown with a localized prefix. docId holds the doc type the document had
            /// before any change, and is later passed to Move as the source type.
            /// </summary>
            internal void CommitDocument(PostScanDocument psd)
            {
                if (psd == null) return;

                // Without a doc type nothing is changed, saved, moved or logged, and the updated
                // label stays hidden.
                if (!psd.DocTypeId.HasValue)
                {
                    return;
                }

                Guid docId = psd.DocTypeId.Value;
                // The type change happens before any field is set, so the SetFieldData calls below
                // run against the selected type.
                if (docTypeIdSelected != docId)
                {
                    psd.ChangeDocType(docTypeIdSelected);
                }
                try
                {
                    Dictionary<Guid, string> dOriginalFieldsAndValues = psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

                    // first, update any field/values specified from the page...simple
                    foreach (Guid fieldId in dFieldsFromUi.Keys)
                    {
                        // Each field has its own try, so one value that fails to convert skips
                        // only that field and not the rest.
                        try
                        {
                            // An empty UI value is written only when the field is listed in
                            // fieldsToBeCleared; otherwise the stored value is left untouched.
                            // After the clearing call, control falls through to the general
                            // SetFieldData below with the same empty value.
                            if (String.IsNullOrEmpty(dFieldsFromUi[fieldId]))
                            {
                                if (fieldsToBeCleared.Contains(fieldId))
                                {
                                    // the following attempt to Set fields with no data will fail due to attempted conversion (exception is swallowed below)...
                                    psd.SetFieldData(fieldId, String.Empty);
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            if (psd != null) psd.SetFieldData(fieldId, dFieldsFromUi[fieldId]);
                        }
                        catch { }
                    }
                    // These calls sit outside any per-item try, so an exception here goes to the
                    // outer catch. That skips the AP updates, but the document is still saved in
                    // finally.
                    foreach (Guid fldId in clearedFldList)
                    {
                        psd.SetFieldData(fldId, String.Empty);
                    }
                    // next, update any APs that were specified from the page...simple
                    foreach (Guid apgId in dApprovalProcessesFromUi.Keys)
                    {
                        try
                        {
                            // Guid.Empty as the chosen process means no change for that group;
                            // removing an assignment is done only through clearedApgList.
                            if (dApprovalProcessesFromUi[apgId] == Guid.Empty)
                            {
                                continue;
                            }
                            else
                            {
                                if (psd != null)
                                {
                                    Guid? apUserId = null;
                                    // The AP user is optional; when the page chose no user, null
                                    // is passed.
                                    if (dApprovalProcessUsersFromUi.ContainsKey(apgId))
                                    {
                                        apUserId = dApprovalProcessUsersFromUi[apgId];
                                    }
                                    psd.SetApprovalProcess(apgId, dApprovalProcessesFromUi[apgId], apUserId);
                                }
                            }
                        }
                        catch { }
                    }
                    foreach (Guid apgId in clearedApgList)
                    {
                        // Clearing passes Guid.Empty for both the process and the user.
                        psd.SetApprovalProcess(apgId, Guid.Empty, Guid.Empty);
                    }
                    // finally, save the update trigger so that it sets the last updated on document after we've already set field values
                    // if we set the doc field values after the trigger saves last updated, it would be set back to the current date on the doc
                }
                catch (Exception) { }
                finally
                {
                    // if the above fails, still save last updated to ensure that docs remain sorted by last updated when doing incremental loads
                    try
                    {
                        // Save runs in finally, so the last-updated value is stored even when the
                        // updates above threw; a failing save is itself swallowed.
                        if (psd != null) psd.Save();
                    }
                    catch { }
                    // The updated label is shown whatever the outcome of the save.
                    cwq.lblUpdated.Visible = true;
                }

                Document d = null;
                // Move the document
                string sourceJpgFilePath = "";
                try
                {
                    if (psd != null)
                    {
                        // The make-searchable flag is read from the post-scan document before the
                        // move, because it drives both the Move call and the PDF job queued
                        // afterwards.
                        bool? bMakeSearchable = psd.MakeSearchableAsIsStoreOcr;
                       
                        // The target folder starts at the selected catalog's capture base path,
                        // which is also the base handed to ConstructFilePath.
                        sourceJpgFilePath = dtSelected.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
                        string strName = Path.GetFileName(psd.DocumentPath);
                        // These are the field values after the save above, keyed by field id; they
                        // feed the filing rules and the version metadata.
                        Dictionary<Guid, string> fieldValues = psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

                        DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderBuilderDocTypeTracker = null;
                        // With filing rules, the folder and file name are built from the selected
                        // type's build items and these field values, and the folder tracker is
                        // handed to Move. Without them, the file keeps its scanned name directly
                        // under the base path.
                        if (useFilingRules)
                        {
                            sourceJpgFilePath = DocTypeFolderBuildItemCollection.BuildFolderPath(docTypeIdSelected, fieldValues, sourceJpgFilePath, null, true, out folderBuilderDocTypeTracker);
                            strName = DocTypeFileBuildItemCollection.BuildFileName(docTypeIdSelected, fieldValues, strName, null);
                        }
                        // newName is the bare file name, with no folder; it goes to Move and to
                        // the searchable-PDF queue.
                        string newName = strName;

                        // The combined folder and name go through FilePath.ConstructFilePath. Its
                        // result is both the Move target and the path written to the log.
                        sourceJpgFilePath = FilePath.ConstructFilePath(
                            Path.Combine(sourceJpgFilePath, strName),
                            dtSelected.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                            1, true);
                        
                        // Example: when MakeSearchableAsIsStoreOcr is true, this becomes false;
                        // when the flag is null or false, it stays true.
                        bool bRemoveOcrBackground = true;
                        if(bMakeSearchable.HasValue && bMakeSearchable.Value)
                        {
                            bRemoveOcrBackground = false;
                        }

                        // Move returns the catalog Document that the version metadata below is
                        // written to.
                        d = psd.Move(docId, docTypeIdSelected, cwq._currentUser,
                            newName, sourceJpgFilePath,
                            folderBuilderDocTypeTracker, cwq._edition, bRemoveOcrBackground);

                        // A failure while writing metadata is swallowed, because the document has
                        // already been moved at this point.
                        try
                        {
                            // The values are re-keyed by field name. "Document Type" is added with
                            // the selected type's name only when no field already has that name.
                            Dictionary<string, string> dXmlKeyValuePairs = Document.ConvertFieldsByIdToName(fieldValues);
                            if (!dXmlKeyValuePairs.ContainsKey("Document Type"))
                            {
                                dXmlKeyValuePairs.Add("Document Type", dtSelected.Name);
                            }
                            foreach (APGroupItem bapg in cwq._editAPGroups)
                            {
                                // Only AP groups whose control was posted and whose name is not
                                // already a key are added. The posted value is parsed as a Guid
                                // and formatted "N", without hyphens, to match the list item
                                // values. A value that is not a Guid throws here, which skips the
                                // metadata save.
                                if (!dXmlKeyValuePairs.ContainsKey(bapg.APGroup.Name) && cwq.Request.Form[bapg.ControlId] != null)
                                {
                                    ListItem liAP = bapg.UIList.Items.FindByValue(new Guid(cwq.Request.Form[bapg.ControlId]).ToString("N"));
                                    if (liAP != null)
                                    {
                                        dXmlKeyValuePairs.Add(bapg.APGroup.Name, liAP.Text);
                                    }
                                    if (dApprovalProcessUsersFromUi.ContainsKey(bapg.APGroup.Id.Value))
                                    {
                                        User apu = new User();
                                        if (apu.LoadByPrimaryKey(dApprovalProcessUsersFromUi[bapg.APGroup.Id.Value]))
                                        {
                                            if (!dXmlKeyValuePairs.ContainsKey(apu.DomainUserName))
                                            {
                                                // The chosen user is stored under the group name
                                                // followed by the localized user label.
                                                dXmlKeyValuePairs.Add(bapg.APGroup.Name + " " + LocalizedResources.SR_User, apu.DomainUserName);
                                            }
                                        }
                                    }
                                }
                            }

                            d.CurrentVersionMajor.XmlKeyValuePairs = Document.FieldsByNameToXml(dXmlKeyValuePairs);

                            // The file size stays 0 when no file exists at the target path.
                            long lFileSize = 0;
                            if (File.Exists(sourceJpgFilePath))
                            {
                                FileInfo fi = new FileInfo(sourceJpgFilePath);
                                lFileSize = fi.Length;
                            }
                            d.CurrentVersionMajor.DocumentVersionFile.FileSize = lFileSize;
                            d.CurrentVersionMajor.Save();
                        }
                        catch { }

                        // Increment any doc type based AIFs
                        cwq.IncrementAutoIncrementFields();

                        // When searchable output was requested, a MakeSearchablePdf QCard for
                        // post-capture coding is saved. It is then passed, with the bytes of the
                        // moved document, to MakeSearchable.SaveQCardAndDocumentForCapture.
                        if (bMakeSearchable.HasValue && bMakeSearchable.Value)
                        {
                            QCard qcMakePdf = new QCard();
                            qcMakePdf.AddNew();
                            qcMakePdf.SetMakeSearchablePdfAtomic(cwq._currentUser.Id.Value, docTypeIdSelected, d.Id.Value, true, false);
                            qcMakePdf.CodingTimeEnum = QCardCodingTime.PostCapture;
                            qcMakePdf.ActionEnum = QCardAction.MakeSearchablePdf;
                            qcMakePdf.Save();
                            MakeSearchable.SaveQCardAndDocumentForCapture(qcMakePdf, newName, Dravobex.ContentCentral.BusinessObjects.Utility.FileBytes.ReadAll(Document.GetDocPathByDocId(d.Id.Value)));
                        }
                    }
                }
                catch (Exception mvException)
                {
                    // The new exception carries only the localized prefix and the original
                    // message. When this happens, no log entry is written.
                    throw new Exception(cwq.GetLocalResourceObject("SR_ProblemCommitting").ToString() + " " + mvException.Message);
                }
                
                // The log entry is written only after the move stage succeeds. It records the
                // current user, the client address of the current request, and the constructed
                // target path.
                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = cwq._currentUser.Id.Value;
                logEntry.DomainUserName = cwq._currentUser.DomainUserName;
                logEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
                logEntry.Action = Dravobex.ContentCentral.BusinessObjects.LogEntry.ActionType.PropertiesUpdate.ToString();
                logEntry.DocumentPath = sourceJpgFilePath;
                try
                {
                    // A failure to save the log entry is swallowed and does not undo the commit.
                    logEntry.Save();
                }
                catch (Exception) { }
            }
            #endregion

            #region *** Commit Document Edits (doc not moved, just fields & possibly APs changed) ***
            /// <summary>
            /// Commits edits to a document that is already in the catalog. Errors in the field and
            /// AP stage are swallowed and the document is still saved; errors in the later
            /// versioning, move and trigger stage are rethrown with a localized prefix.
            /// </summary>
            internal void CommitDocumentEdits(Document d)
            {
                // A checked-out document is skipped entirely unless the settings allow updates
                // during checkout: nothing is saved, the label is not shown and nothing is logged.
                if(!cwq.DocPropSettings.AllowUpdateDuringCheckOut && d.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                {
                    return;
                }
                // The original values are captured before any change, so the workflow triggers
                // further down can compare old against new.
                Dictionary<Guid, string> dOriginalFieldsAndValues = d.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                Dictionary<Guid, Guid> dOriginalApprovalProcesses = new Dictionary<Guid, Guid>();
                // Returns the AP users and also outputs the AP processes; both maps are keyed by
                // AP group id, the same key as dApprovalProcessesFromUi.
                Dictionary<Guid, Guid> dOriginalApprovalProcessUsers = d.GetApprovalProcesses(out dOriginalApprovalProcesses);
                try
                {
                    // first, update any field/values specified from the page...simple
                    foreach (Guid fieldId in dFieldsFromUi.Keys)
                    {
                        try
                        {
                            if (String.IsNullOrEmpty(dFieldsFromUi[fieldId]))
                            {
                                // In a multi-document edit where the type changes, an empty UI
                                // value means keep what the document had. The value is looked up
                                // first by the same global field in the old type, then by the same
                                // name with the same data type. If neither is found, the field is
                                // skipped. Example: old field "Amount" (decimal) holding "12.50"
                                // carries over to the new type's decimal "Amount".
                                if (cwq._isMulti)
                                {
                                    if (docTypeIdSelected != d.DocTypeId.Value)
                                    {
                                        DocTypeField dtfSelected = new DocTypeField();
                                        // A UI field id that does not load as a field is skipped.
                                        if (!dtfSelected.LoadByPrimaryKey(fieldId))
                                        {
                                            continue;
                                        }
                                        DocTypeField dtfExisting = new DocTypeField();
                                        if (dtfSelected.GlobalDocTypeFieldId.HasValue)
                                        {
                                            if (dtfExisting.LoadByGlobalField(d.DocTypeId.Value, dtfSelected.GlobalDocTypeFieldId.Value))
                                            {
                                                if (dOriginalFieldsAndValues.ContainsKey(dtfExisting.Id.Value))
                                                {
                                                    d.SetFieldData(fieldId, dOriginalFieldsAndValues[dtfExisting.Id.Value]);
                                                    continue;
                                                }
                                            }
                                        }
                                        if (dtfExisting.LoadByDocTypeAndName(d.DocTypeId.Value, dtfSelected.Name))
                                        {
                                            if (dtfExisting.DataTypeEnum == dtfSelected.DataTypeEnum
                                                && dOriginalFieldsAndValues.ContainsKey(dtfExisting.Id.Value)
                                                )
                                            {
                                                d.SetFieldData(fieldId, dOriginalFieldsAndValues[dtfExisting.Id.Value]);
                                                continue;
                                            }
                                        }
                                        continue;
                                    }
                                }
                                // When the edit is not multi-document, or the type is unchanged,
                                // an empty value clears the field only if it is listed in
                                // fieldsToBeCleared; otherwise the field is left alone.
                                if (fieldsToBeCleared.Contains(fieldId))
                                {
                                    // the following attempt to Set fields with no data will fail due to attempted conversion (exception is swallowed below)...
                                    d.SetFieldData(fieldId, String.Empty);
                                    continue;
                                }
                                continue;
                            }
                            if (d != null) d.SetFieldData(fieldId, dFieldsFromUi[fieldId]);
                        }
                        catch { }
                    }
                    // As in CommitDocument, an exception while clearing here skips the AP updates
                    // through the outer catch.
                    foreach (Guid fldId in clearedFldList)
                    {
                        d.SetFieldData(fldId, String.Empty);
                    }
                    // next, update any APs that were specified from the page...simple
                    foreach (Guid apgId in dApprovalProcessesFromUi.Keys)
                    {
                        try
                        {
                            // Guid.Empty means no change for that group; removal happens only
                            // through clearedApgList.
                            if (dApprovalProcessesFromUi[apgId] == Guid.Empty)
                            {
                                continue;
                            }
                            else
                            {
                                if (d != null)
                                {
                                    Guid? apUserId = null;
                                    if (dApprovalProcessUsersFromUi.ContainsKey(apgId))
                                    {
                                        apUserId = dApprovalProcessUsersFromUi[apgId];
                                    }
                                    d.SetApprovalProcess(apgId, dApprovalProcessesFromUi[apgId], apUserId);
                                }
                            }
                        }
                        catch { }
                    }
                    foreach (Guid apgId in clearedApgList)
                    {
                        d.SetApprovalProcess(apgId, Guid.Empty, Guid.Empty);
                    }
                    // finally, save the update trigger so that it sets the last updated on document after we've already set field values
                    // if we set the doc field values after the trigger saves last updated, it would be set back to the current date on the doc
                }
                catch (Exception) { }
                finally
                {
                    // if the above fails, still save last updated to ensure that docs remain sorted by last updated when doing incremental loads
                    try
                    {
                        // Saving in finally stores the last-updated value even when the updates
                        // above failed.
                        if (d != null) d.Save();
                    }
                    catch { }
                    cwq.lblUpdated.Visible = true;
                }


                // move & update full text/metadata

                string sDocPath = "";
                string sJpgPath;
                try
                {
                    if (d != null)
                    {
                        // The values are re-read after the save. If the type is changing, they are
                        // re-keyed by name to the selected type's field ids, because the document
                        // still carries its old type until Move.
                        Dictionary<Guid, string> dCurrentFields = d.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

                        if (d.DocTypeId.Value != docTypeIdSelected)
                        {
                            dCurrentFields = Document.ConvertFieldsByNameToId(docTypeIdSelected,
                                d.GetFieldNamesAndValues(docTypeIdSelected,
                                DocTypeFieldLineItemType.NonLineItem));
                        }

                        try
                        {
                            // The minor version is tagged as a properties action. A failure while
                            // building its metadata is swallowed, so the move and the triggers
                            // still run.
                            DocumentVersion dvNew = d.AddVersionMinor(cwq._currentUser.DomainUserName, DocumentVersion.ActionEnum.Properties, false);
                            Dictionary<string, string> dXmlKeyValuePairs = Document.ConvertFieldsByIdToName(dCurrentFields);
                            // The same key rules as in CommitDocument apply: "Document Type" is
                            // added only if absent, and AP names and users are taken from the
                            // posted form.
                            if (!dXmlKeyValuePairs.ContainsKey("Document Type"))
                            {
                                dXmlKeyValuePairs.Add("Document Type", dtSelected.Name);
                            }
                            foreach (APGroupItem bapg in cwq._editAPGroups)
                            {
                                if (!dXmlKeyValuePairs.ContainsKey(bapg.APGroup.Name) && cwq.Request.Form[bapg.ControlId] != null)
                                {
                                    ListItem liAP = bapg.UIList.Items.FindByValue(new Guid(cwq.Request.Form[bapg.ControlId]).ToString("N"));
                                    if (liAP != null)
                                    {
                                        dXmlKeyValuePairs.Add(bapg.APGroup.Name, liAP.Text);
                                    }
                                    if (dApprovalProcessUsersFromUi.ContainsKey(bapg.APGroup.Id.Value))
                                    {
                                        User apu = new User();
                                        if (apu.LoadByPrimaryKey(dApprovalProcessUsersFromUi[bapg.APGroup.Id.Value]))
                                        {
                                            if (!dXmlKeyValuePairs.ContainsKey(apu.DomainUserName))
                                            {
                                                dXmlKeyValuePairs.Add(bapg.APGroup.Name + " " + LocalizedResources.SR_User, apu.DomainUserName);
                                            }
                                        }
                                    }
                                }
                            }
                            dvNew.XmlKeyValuePairs = Document.FieldsByNameToXml(dXmlKeyValuePairs);
                            dvNew.Save();
                        }
                        catch { }

                        // sDocPath is the current file's folder. sJpgPath starts as that same
                        // folder, so without filing rules the folder never changes.
                        sDocPath = FilePath.GetDirectory(d.CurrentVersionMajor.GetDocPath());
                        sJpgPath = sDocPath;
                        string baseName = d.CurrentVersionMajor.DocumentVersionFile.BaseName;
                        string newName = baseName;
                        DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker fbdtt = null;

                        // use filing rules
                        if (useFilingRules)
                        {
                            // When the selected type belongs to another catalog, the folder is
                            // built from that catalog's capture base path instead of the current
                            // folder.
                            if (d.UpToDocTypeByDocTypeId.CatalogId.Value != dtSelected.CatalogId.Value)
                            {
                                sJpgPath = dtSelected.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
                            }
                            sJpgPath = DocTypeFolderBuildItemCollection.BuildFolderPath(docTypeIdSelected, dCurrentFields, sJpgPath, null, true, out fbdtt);
                            newName = DocTypeFileBuildItemCollection.BuildFileName(docTypeIdSelected, dCurrentFields, newName, null);
                        }

                        // if(1 doctype changed)                         
                        if (d.DocTypeId.Value != docTypeIdSelected
                            || String.Compare(sDocPath, sJpgPath, true) != 0
                            || String.Compare(baseName, newName, true) != 0
                            )
                        {
                            // The document is moved when the type changes or when the folder or
                            // name differs, compared case-insensitively. Example: with the same
                            // type, a built name "Invoice-42.pdf" against a base name
                            // "invoice-42.pdf" does not trigger a move.
                            d.Move(d.DocTypeId.Value, docTypeIdSelected, sJpgPath, newName,
                               cwq._currentUser.Id, dCurrentFields, cwq._currentUser.DomainUserName, fbdtt, true, true, true, false);
                        }
                        else
                        {
                            // When nothing moves, a service command is queued for the document's
                            // catalog, listing the current major version id.
                            ServiceCommand scAddLibrary = new ServiceCommand();
                            scAddLibrary.SetCatalogCommandAddAndUpdateListedAtomic(d.UpToDocTypeByDocTypeId.CatalogId.Value, new List<Guid>(new Guid[] { d.CurrentVersionMajor.Id.Value }));
                            scAddLibrary.Save();
                        }

                        // sDocPath now becomes the full file path after any move; the PDF form
                        // update and the log entry both use it.
                        sDocPath = d.CurrentVersionMajor.GetDocPath();

                        // field update trigger & AP update trigger
                        if (cwq._edition == ContentCentralEdition.Hosting
                            || cwq._edition == ContentCentralEdition.Enterprise
                            )
                        {
                            // The triggers are raised only in the Hosting and Enterprise editions.
                            // Each one receives the document id and a parameter dictionary holding
                            // XML values and the user id.
                            WorkflowTrigger.ContentField.Update trigCFU = new WorkflowTrigger.ContentField.Update(null, false);
                            Dictionary<string, string> dicParams = new Dictionary<string, string>();
                            dicParams.Add("OriginalDocTypeFieldValues", Document.FieldsByIdToXml(dOriginalFieldsAndValues));
                            dicParams.Add("DocTypeFieldValues", Document.FieldsByIdToXml(dCurrentFields));
                            Dictionary<Guid, string> dicNew = new Dictionary<Guid, string>();
                            // Only fields that are new or whose value differs from the original
                            // are reported as updated. Example: original {A:"1", B:"2"} and
                            // current {A:"1", B:"3", C:""} give {B:"3", C:""}.
                            foreach (KeyValuePair<Guid, string> kvpCurrentField in dCurrentFields)
                            {
                                if (!dOriginalFieldsAndValues.ContainsKey(kvpCurrentField.Key)
                                    || (dOriginalFieldsAndValues.ContainsKey(kvpCurrentField.Key)
                                        && dOriginalFieldsAndValues[kvpCurrentField.Key] != kvpCurrentField.Value))
                                {
                                    dicNew.Add(kvpCurrentField.Key, kvpCurrentField.Value);
                                }

                            }
                            dicParams.Add("paramDocTypeFieldsUpdated", Document.FieldsByIdToXml(dicNew));
                            dicParams.Add("UserId", cwq._currentUser.Id.Value.ToString("N"));
                            trigCFU.CreateServiceCommand(d.Id.Value, true, false, dicParams);

                            WorkflowTrigger.ApprovalProcessQuery.AssignmentUpdate trigAPAU = new WorkflowTrigger.ApprovalProcessQuery.AssignmentUpdate(null, false);
                            dicParams = new Dictionary<string, string>();
                            // All AP choices from the page are sent, plus a map of the changed
                            // ones. A user is included only for groups whose process changed and
                            // that have a chosen user.
                            dicParams.Add("ApprovalProcesses", Document.ApprovalProcessesToXml(dApprovalProcessesFromUi, dApprovalProcessUsersFromUi));
                            Dictionary<Guid, Guid> dicAPNew = new Dictionary<Guid, Guid>();
                            Dictionary<Guid, Guid> dicAPUserNew = new Dictionary<Guid, Guid>();
                            foreach (KeyValuePair<Guid, Guid> kvp in dApprovalProcessesFromUi)
                            {
                                if (!dOriginalApprovalProcesses.ContainsKey(kvp.Key)
                                    || (dOriginalApprovalProcesses.ContainsKey(kvp.Key)
                                        && dOriginalApprovalProcesses[kvp.Key] != kvp.Value))
                                {
                                    dicAPNew.Add(kvp.Key, kvp.Value);
                                    if (dApprovalProcessUsersFromUi.ContainsKey(kvp.Key))
                                    {
                                        dicAPUserNew.Add(kvp.Key, dApprovalProcessUsersFromUi[kvp.Key]);
                                    }
                                }
                            }
                            dicParams.Add("paramApprovalProcessesUpdated", Document.ApprovalProcessesToXml(dicAPNew, dicAPUserNew));
                            dicParams.Add("UserId", cwq._currentUser.Id.Value.ToString("N"));
                            trigAPAU.CreateServiceCommand(d.Id.Value, true, false, dicParams);
                        }

                        // if pdf
                        // update local forms
                        if (Path.GetExtension(newName).ToLower() == ".pdf")
                        {
                            if (d.CurrentVersionMajor.DocumentVersionForm.DocumentVersionId.HasValue)
                            {    
                                if (d.CurrentVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments.Value)
                                {
                                    Dictionary<string, string> fieldValues = d.GetFieldNamesAndValues(d.DocTypeId.Value, DocTypeFieldLineItemType.NonLineItem);
                                    if (DocTypeCaptureForm.UpdateCaptureFormFields(sDocPath, d.DocTypeId.Value, fieldValues,
                                        d.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum,
                                        d.CurrentVersionMajor.DocumentVersionForm.SignatureCount.Value))
                                    {
                                        // The stored form field XML is replaced only when
                                        // UpdateCaptureFormFields reports success.
                                        d.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(fieldValues);

                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception dvcException)
                {
                    // Like the commit path, the new exception keeps only the message text, and no
                    // log entry is written.
                    throw new Exception(cwq.GetLocalResourceObject("SR_ProblemUpdating").ToString() + " " + dvcException.Message);
                }

                // The log entry records the current user, the client address and the document's
                // final path; a failure to save it is swallowed.
                LogEntry logEntry = new LogEntry();
                logEntry.AddNew();
                logEntry.UserId = cwq._currentUser.Id.Value;
                logEntry.DomainUserName = cwq._currentUser.DomainUserName;
                logEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
                logEntry.Action = Dravobex.ContentCentral.BusinessObjects.LogEntry.ActionType.PropertiesUpdate.ToString();
                logEntry.DocumentPath = sDocPath;
                try
                {
                    logEntry.Save();
                }
                catch (Exception) { }
            }
            #endregion
        }
    }
}
