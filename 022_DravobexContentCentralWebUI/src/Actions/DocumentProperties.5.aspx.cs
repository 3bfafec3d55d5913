using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Anthem;
using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        #region Methods
        private void ShowMultipleOdbcResultsWindow(DocTypeFieldExternalLookupCollection odbcLookups,
            Dictionary<Guid, string>[] lookupResults,
            bool _isPacketQcard,
            Dictionary<Guid, Guid> localDTFToGlobalDTF)
        {
            List<LookupFieldChoiceItem> items = new List<LookupFieldChoiceItem>();
            foreach (KeyValuePair<Guid, string> kvp in lookupResults[0])
            {
                LookupFieldChoiceItem item = new LookupFieldChoiceItem();
                item.DocTypeFieldId = kvp.Key;
                item.DocTypeFieldName = DocTypeField.GetNameById(kvp.Key);
                item.IsLookupField = odbcLookups.Any(lookup => lookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId
                    .Any(selectItem => selectItem.DestinationDocTypeFieldId == kvp.Key));
                items.Add(item);
            }
            foreach (var defnResult in lookupResults)
            {
                foreach (KeyValuePair<Guid, string> kvp in defnResult)
                {
                    LookupFieldChoiceItem item = items.First(x => x.DocTypeFieldId == kvp.Key);
                    item.FieldValues.Add(kvp.Value);
                }
            }
            Session.Add("parmMultipleOdbcResults_FieldChoices_LookupFieldChoiceItemArray", items.ToArray());
            Session.Add("parmMultipleOdbcResults_LocalDTFToGlobalDTF", localDTFToGlobalDTF);

            string scriptname = "loadMultipleOdbcResults";
            string script = "loadMultipleOdbcResults();";
            this.ClientScript.RegisterStartupScript(this.GetType(), scriptname, script, true);
        }
        #endregion

        protected void ibUpdate_Click(object sender, ButtonEventArgs eArgs)
        {
        }

        protected void ibUpdate_Click()
        {
            var docTypeIdSelected = new Guid(listDocType.SelectedValue);

            var clearedFldList = new List<Guid>();
            var clearedApgList = new List<Guid>();

            foreach (string key in Request.Form.AllKeys)
            {
                if (key.StartsWith(_loaFldClearedPrefix + _loaFldControlPrefix))
                {
                    clearedFldList.Add(new Guid(key.Substring(_loaFldClearedPrefix.Length + _loaFldControlPrefix.Length)));
                }
                else if (key.StartsWith(_loaApgClearedPrefix + _loaApgControlPrefix))
                {
                    clearedApgList.Add(new Guid(key.Substring(_loaApgClearedPrefix.Length + _loaApgControlPrefix.Length)));
                }
            }

            Dictionary<Guid, string> dFields; // out param of IsAllFieldsValid
            List<Guid> fieldsToBeCleared = new List<Guid>();
            // Validation fills dFields and fieldsToBeCleared; a field whose value comes back empty
            // is only written when it is also in fieldsToBeCleared, so an untouched empty field
            // never overwrites stored data.
            bool areFieldsValid = IsAllFieldsValid(out dFields, docTypeIdSelected, true, true, out fieldsToBeCleared);

            Dictionary<Guid, Guid> dApprovalProcesses = new Dictionary<Guid, Guid>();
            Dictionary<Guid, Guid> dApprovalProcessUsers = new Dictionary<Guid, Guid>();
            bool areApgSelectionsValid = AreAllAPGroupSelectionsValid(ref dApprovalProcesses, ref dApprovalProcessUsers, true);

            // Nothing is saved for any document unless every field and every approval-group
            // selection passes; with several documents selected, one bad value stops them all.
            if (!areFieldsValid || !areApgSelectionsValid)
                return;

            bool useFilingRules = true;
            if (checkUseFilingRules.Visible)
                useFilingRules = checkUseFilingRules.Checked;

            // Holds every per-document step so the same update can run once for a single post-scan
            // document or for each one in the list.
            Action<PostScanDocument> UpdatePsdForCodingQueue = (psd) =>
            {
                // The doc type is switched before the old values are read, so oldValues and the
                // trigger's change list are taken under the newly selected type.
                Guid persistedDtId = psd.DocTypeId.Value;
                if (docTypeIdSelected != persistedDtId)
                    psd.ChangeDocType(docTypeIdSelected);

                // check for changes
                Dictionary<Guid, string> oldValues = psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                Dictionary<Guid, Guid> dtfToAp;
                Dictionary<Guid, Guid> oldApGroups = psd.GetApprovalProcesses(out dtfToAp);

                // Read after the possible ChangeDocType, so this already equals docTypeIdSelected
                // and the Update below gets the new type twice, not the persisted one as in the
                // commit path.
                Guid docTypeId = psd.DocTypeId.Value;

                try
                {
                    foreach (var FldToBeSaved in dFields)
                    {
                        Guid dtfId = FldToBeSaved.Key;
                        try
                        {
                            // An empty value that is in fieldsToBeCleared is written as empty here
                            // and then written again as empty by the SetFieldData below; an empty
                            // value not in the list is skipped.
                            if (string.IsNullOrEmpty(FldToBeSaved.Value))
                            {
                                if (fieldsToBeCleared.Contains(dtfId))
                                    psd.SetFieldData(dtfId, string.Empty);
                                else
                                    continue;
                            }
                            if (psd != null)
                                psd.SetFieldData(dtfId, FldToBeSaved.Value);
                        }
                        catch { }
                    }

                    // Explicitly cleared fields are blanked after the normal values, so a clear
                    // wins over any value posted for the same field.
                    foreach (Guid fieldId in clearedFldList)
                        psd.SetFieldData(fieldId, string.Empty);

                    foreach (var ApgToBeSaved in dApprovalProcesses)
                    {
                        Guid DtfId = ApgToBeSaved.Key;
                        try
                        {
                            if (psd != null)
                            {
                                // Stays null when no user was chosen for this approval group; only
                                // groups with a picked user pass a user id.
                                Guid? apgId = null;
                                apgId = new Guid?();
                                if (dApprovalProcessUsers.ContainsKey(ApgToBeSaved.Key))
                                    apgId = dApprovalProcessUsers[ApgToBeSaved.Key];
                                
                                psd.SetApprovalProcess(DtfId, ApgToBeSaved.Value, apgId);
                            }
                        }
                        catch { }
                    }

                    // Guid.Empty for both group and user takes the approval assignment off that
                    // field.
                    foreach (Guid fieldId in clearedApgList)
                        psd.SetApprovalProcess(fieldId, Guid.Empty,Guid.Empty);
                }
                catch { }
                finally
                {
                    try
                    {
                        if (psd != null)
                            psd.Save();
                    }
                    catch { }
                    lblUpdated.Visible = true;
                }

                // When filing rules are off, the path passed on stays the document's current path,
                // so no rename happens.
                string oldPath = psd.DocumentPath;
                if (useFilingRules)
                {
                    // START FILING RULES 
                    string oldDir = FilePath.GetDirectory(psd.DocumentPath);
                    string oldFile = Path.GetFileName(psd.DocumentPath);
                    // The new name is built from the validated UI values, not from what was saved,
                    // so fields set only by clearing are taken as they were posted.
                    oldFile = DocTypeFileBuildItemCollection.BuildFileName(docTypeIdSelected, dFields, oldFile, null);

                    string newPath = Path.Combine(oldDir, oldFile);
                    // Compared without regard to case, so a name that differs only in letter case
                    // keeps the old path and no file move is asked for.
                    if (String.Compare(oldPath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        // ConstructFilePath is called with true and its result becomes the path
                        // handed to Update; any changed name the filing rules produce passes
                        // through it before use.
                        oldPath = FilePath.ConstructFilePath(newPath, true);
                    }
                    // END FILING RULES 
                }

                try
                {
                    psd.Update(docTypeId, docTypeIdSelected, oldPath);
                }
                catch { }

                // Coding-queue workflow triggers are created only in these two editions; other
                // editions save and rename without raising them.
                if (_edition == ContentCentralEdition.Corporate ||
                    _edition == ContentCentralEdition.Enterprise)
                {
                    WorkflowTrigger.CodingQueueField.Update psdTrigger = new WorkflowTrigger.CodingQueueField.Update(null, false);
                    Dictionary<string, string> psdServiceParameters = new Dictionary<string, string>();
                    psdServiceParameters.Add("DocTypeFieldValues", Document.FieldsByIdToXml(dFields));
                    Dictionary<Guid, string> changedFields = new Dictionary<Guid, string>();
                    foreach (KeyValuePair<Guid, string> field in dFields)
                    {
                        // A field counts as changed when it was absent before or its text differs;
                        // for example old "A" and new "A" is skipped, while a field first seen now
                        // is reported even if empty.
                        if (!oldValues.ContainsKey(field.Key) || (oldValues.ContainsKey(field.Key) && oldValues[field.Key] != field.Value))
                        {
                            changedFields.Add(field.Key, field.Value);
                        }
                    }
                    psdServiceParameters.Add("paramDocTypeFieldsUpdated", Document.FieldsByIdToXml(changedFields));
                    // The user id is sent in "N" format, 32 hex digits with no dashes.
                    psdServiceParameters.Add("UserId", _currentUser.Id.Value.ToString("N"));
                    psdTrigger.CreateServiceCommand(psd.Id.Value, false, true, psdServiceParameters);
                }
            };

            // Update works only on post-scan documents, unlike Commit, which also handles stored
            // documents.
            if (_isMulti)
                _editPostScanDocList.ForEach(UpdatePsdForCodingQueue);
            else
                UpdatePsdForCodingQueue(_editPostScanDoc);

            string scriptName = "reloadResults";
            // Reloads the results frame with replace, so the reload adds no history entry.
            string script = "window.ccTop.ccUpperFrame.location.replace(window.ccTop.ccUpperFrame.location.href);"; // reload grid
            this.ClientScript.RegisterStartupScript(this.GetType(), scriptName, script, true);
        }

        protected void ibCommit_Click(object sender, ButtonEventArgs eArgs)
        {
        }

        protected void ibCommit_Click()
        {
            var docTypeIdSelected = new Guid(listDocType.SelectedValue);

            List<Guid> clearedFldList = new List<Guid>();
            List<Guid> clearedApgList = new List<Guid>();

            foreach (string key in Request.Form.AllKeys)
            {
                if (key.StartsWith(_loaFldClearedPrefix + _loaFldControlPrefix))
                {
                    clearedFldList.Add(new Guid(key.Substring(_loaFldClearedPrefix.Length + _loaFldControlPrefix.Length)));
                }
                else if (key.StartsWith(_loaApgClearedPrefix + _loaApgControlPrefix))
                {
                    clearedApgList.Add(new Guid(key.Substring(_loaApgClearedPrefix.Length + _loaApgControlPrefix.Length)));
                }
            }

            DocType dtSelected = new DocType();
            dtSelected.LoadByPrimaryKey(docTypeIdSelected);

            Dictionary<Guid, string> dFieldsFromUi; // out param of IsAllFieldsValid
            List<Guid> fieldsToBeCleared = new List<Guid>();
            // The third argument is false here and true on Update; Commit also covers stored and
            // checked-out documents, not only post-scan ones.
            bool areFieldsValid = IsAllFieldsValid(out dFieldsFromUi, docTypeIdSelected, false, true, out fieldsToBeCleared);

            Dictionary<Guid, Guid> dApprovalProcessesFromUi = new Dictionary<Guid, Guid>();
            Dictionary<Guid, Guid> dApprovalProcessUsersFromUi = new Dictionary<Guid, Guid>();
            bool areApgSelectionsValid = AreAllAPGroupSelectionsValid(ref dApprovalProcessesFromUi, ref dApprovalProcessUsersFromUi, false);

            if (!areFieldsValid || !areApgSelectionsValid)
                return;
            // ADD AUTO CAPTURE DATE FIELDS THAT ARE READONLY FROM THIS PAGE (IF THE USER IS NOT ALLOWED TO EDIT THEM, WE KNOW THE VALUE TO STORE!)
            if (!DocPropSettings.AllowAutoCaptureDateEdit)
            {
                foreach (var dtf in dtSelected.DocTypeFieldCollectionByDocTypeId)
                {
                    if (dtf.AutoCaptureDate != null)
                    {
                        if (dtf.AutoCaptureDate.Value)
                        {
                            if (readOnlyAutoCaptureDateFieldValuesByName.ContainsKey(dtf.Name))
                            {
                                if (!dFieldsFromUi.ContainsKey(dtf.Id.Value))
                                    dFieldsFromUi.Add(dtf.Id.Value, readOnlyAutoCaptureDateFieldValuesByName[dtf.Name]);
                            }
                        }
                    }
                }
            }

            bool useFilingRules = true;
            if (checkUseFilingRules.Visible)
                useFilingRules = checkUseFilingRules.Checked;

            // put all updates inside an anonymous method so we can call it over many files
            Action<PostScanDocument> UpdatePsd = (psd) =>
            {
                Guid persistedDtId = psd.DocTypeId.Value;
                if (docTypeIdSelected != persistedDtId)
                    psd.ChangeDocType(docTypeIdSelected);

                // check for changes
                Dictionary<Guid, string> oldValues = psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                Dictionary<Guid, Guid> dtfToAp;
                Dictionary<Guid, Guid> oldApGroups = psd.GetApprovalProcesses(out dtfToAp);

                Guid docTypeId = psd.DocTypeId.Value;

                try
                {
                    foreach (KeyValuePair<Guid, string> FldToBeSaved in dFieldsFromUi)
                    {
                        Guid dtfId = FldToBeSaved.Key;
                        try
                        {
                            if (string.IsNullOrEmpty(FldToBeSaved.Value))
                            {
                                // some fields have no values to begin with -- if we aren't supposed to clear this one, move on
                                if (fieldsToBeCleared.Contains(dtfId))
                                    psd.SetFieldData(dtfId, string.Empty);
                                else
                                    continue;
                            }
                            if (psd != null)
                                psd.SetFieldData(dtfId, FldToBeSaved.Value);
                        }
                        catch { }
                    }

                    foreach (Guid fieldId in clearedFldList)
                        psd.SetFieldData(fieldId, string.Empty);

                    foreach (KeyValuePair<Guid, Guid> ApgToBeSaved in dApprovalProcessesFromUi)
                    {
                        Guid DtfId = ApgToBeSaved.Key;
                        try
                        {
                            if (psd != null)
                            {
                                Guid? apgId = null;
                                apgId = new Guid?();
                                if (dApprovalProcessUsersFromUi.ContainsKey(ApgToBeSaved.Key))
                                    apgId = dApprovalProcessUsersFromUi[ApgToBeSaved.Key];

                                psd.SetApprovalProcess(DtfId, ApgToBeSaved.Value, apgId);
                            }
                        }
                        catch { }
                    }

                    foreach (Guid fieldId in clearedApgList)
                        psd.SetApprovalProcess(fieldId, Guid.Empty, Guid.Empty);
                }
                catch { }
                finally
                {
                    try
                    {
                        if (psd != null)
                            psd.Save();
                    }
                    catch { }
                    lblUpdated.Visible = true;
                }

                string oldPath = psd.DocumentPath;
                if (useFilingRules)
                {
                    // START FILING RULES 
                    string oldDir = FilePath.GetDirectory(psd.DocumentPath);
                    string oldFile = Path.GetFileName(psd.DocumentPath);
                    oldFile = DocTypeFileBuildItemCollection.BuildFileName(docTypeIdSelected, dFieldsFromUi, oldFile, null);

                    string newPath = Path.Combine(oldDir, oldFile);
                    if (String.Compare(oldPath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        oldPath = FilePath.ConstructFilePath(newPath, true);
                    }
                    // END FILING RULES 
                }

                try
                {
                    // persistedDtId is read before ChangeDocType and is the type the document had
                    // when loaded; docTypeIdSelected is the new one.
                    psd.Update(persistedDtId, docTypeIdSelected, oldPath);
                }
                catch { }

                if (_edition == ContentCentralEdition.Corporate ||
                    _edition == ContentCentralEdition.Enterprise)
                {
                    WorkflowTrigger.CodingQueueField.Update psdTrigger = new WorkflowTrigger.CodingQueueField.Update(null, false);
                    Dictionary<string, string> psdServiceParameters = new Dictionary<string, string>();
                    psdServiceParameters.Add("DocTypeFieldValues", Document.FieldsByIdToXml(dFieldsFromUi));
                    Dictionary<Guid, string> changedFields = new Dictionary<Guid, string>();
                    foreach (KeyValuePair<Guid, string> field in dFieldsFromUi)
                    {
                        if (!oldValues.ContainsKey(field.Key) || (oldValues.ContainsKey(field.Key) && oldValues[field.Key] != field.Value))
                        {
                            changedFields.Add(field.Key, field.Value);
                        }
                    }
                    psdServiceParameters.Add("paramDocTypeFieldsUpdated", Document.FieldsByIdToXml(changedFields));
                    psdServiceParameters.Add("UserId", _currentUser.Id.Value.ToString("N"));
                    psdTrigger.CreateServiceCommand(psd.Id.Value, false, true, psdServiceParameters);
                }
            };

            // Stored documents; for a checked-out document the values go to its checked-out copy,
            // except empty fields being cleared, which are written to the document itself.
            // UpdateDocList stands twice: rd.CommitDocumentEdits (DocumentProperties.7) is built instead.
#if false
            Action<Document> UpdateDocList = (doc) =>
            {
                Guid persistedDtId = doc.DocTypeId.Value;
                if (docTypeIdSelected != persistedDtId)
                    doc.ChangeDocType(docTypeIdSelected);

                // check for changes
                Dictionary<Guid, string> oldValues = doc.GetFieldsAndValues(DocTypeFieldLineItemType.NoLineItem);
                Dictionary<Guid, Guid> dtfToAp;
                Dictionary<Guid, Guid> oldApGroups = doc.GetApprovalProcesses(out dtfToAp);

                Guid docTypeId = doc.DocTypeId.Value;

                try
                {
                    foreach (KeyValuePair<Guid, string> FldToBeSaved in dFieldsFromUi)
                    {
                        Guid dtfId = FldToBeSaved.Key;
                        try
                        {
                            if (string.IsNullOrEmpty(FldToBeSaved.Value))
                            {
                                // some fields have no values to begin with -- if we aren't supposed to clear this one, move on
                                if (fieldsToBeCleared.Contains(dtfId))
                                    doc.SetFieldData(dtfId, string.Empty);
                                else
                                    continue;
                            }
                            if (_isCheckedOut)
                            {
                                if (doc != null)
                                    doc.CheckedOutDoc.SetFieldData(dtfId, FldToBeSaved.Value);
                            }
                            else
                            {
                                if (doc != null)
                                    doc.SetFieldData(dtfId, FldToBeSaved.Value);
                            }
                        }
                        catch { }
                    }

                    foreach (var FldToBeCleared in clearedFldList)
                    {
                        Guid dtfId = FldToBeCleared;
                        try
                        {
                            if (_isCheckedOut)
                            {
                                if (doc != null)
                                    doc.CheckedOutDoc.SetFieldData(dtfId, string.Empty);
                            }
                            else
                            {
                                if (doc != null)
                                    doc.SetFieldData(dtfId, string.Empty);
                            }
                        }
                        catch { }
                    }

                    foreach (KeyValuePair<Guid, Guid> ApgToBeSaved in dApprovalProcessesFromUi)
                    {
                        Guid DtfId = ApgToBeSaved.Key;
                        try
                        {
                            if (_isCheckedOut)
                            {
                                if (doc != null)
                                {
                                    Guid? apgId = null;
                                    apgId = new Guid?();
                                    if (dApprovalProcessUsersFromUi.ContainsKey(ApgToBeSaved.Key))
                                        apgId = dApprovalProcessUsersFromUi[ApgToBeSaved.Key];

                                    doc.CheckedOutDoc.SetApprovalProcess(DtfId, ApgToBeSaved.Value, apgId);
                                }
                            }
                            else
                            {
                                if (doc != null)
                                {
                                    Guid? apgId = null;
                                    apgId = new Guid?();
                                    if (dApprovalProcessUsersFromUi.ContainsKey(ApgToBeSaved.Key))
                                        apgId = dApprovalProcessUsersFromUi[ApgToBeSaved.Key];

                                    doc.SetApprovalProcess(DtfId, ApgToBeSaved.Value, apgId);
                                }
                            }
                        }
                        catch { }
                    }

                    foreach (var ApgToBeCleared in clearedApgList)
                    {
                        Guid DtfId = ApgToBeCleared;
                        try
                        {
                            if (_isCheckedOut)
                            {
                                if (doc != null)
                                {
                                    doc.CheckedOutDoc.SetApprovalProcess(DtfId, Guid.Empty, Guid.Empty);
                                }
                            }
                            else
                            {
                                if (doc != null)
                                {
                                    doc.SetApprovalProcess(DtfId, Guid.Empty, Guid.Empty);
                                }
                            }
                        }
                        catch { }
                    }
                }
                catch { }
                finally
                {
                    try
                    {
                        if (doc != null)
                            doc.Save();
                    }
                    catch { }
                    lblUpdated.Visible = true;
                }

                string oldPath = doc.DocumentPath;
                if (useFilingRules)
                {
                    // START FILING RULES 
                    string oldDir = FilePath.GetDirectory(doc.DocumentPath);
                    string oldFile = Path.GetFileName(doc.DocumentPath);
                    // Stored documents use MergeFileName instead of BuildFileName, folding the UI
                    // values into the existing name.
                    oldFile = DocTypeFileBuildItemCollection.MergeFileName(docTypeIdSelected, dFieldsFromUi, oldFile);

                    string newPath = Path.Combine(oldDir, oldFile);
                    if (String.Compare(oldPath, newPath, StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        oldPath = FilePath.ConstructFilePath(newPath, true);
                    }
                    // END FILING RULES 
                }

                try
                {
                    // Same path means no rename is needed, so only the record is updated and no
                    // file path is given.
                    if (oldPath == doc.DocumentPath)
                    {
                        doc.Update(persistedDtId, docTypeIdSelected, null);
                    }
                    else
                    {
                        // if we need to rename, we have to rebuild the full doc (not just the "physical" one we were editing)
                        DocType newDocType = null;
                        if (persistedDtId == docTypeIdSelected)
                        {
                            newDocType = doc.IsCheckedOut ? doc.CheckedOutDoc.PhysicalDocNode.DocPropertiesNode.DocType : doc.PhysicalDocNode.DocPropertiesNode.DocType;
                        }
                        else
                        {
                            newDocType = new DocType();
                            newDocType.LoadByPrimaryKey(docTypeIdSelected);
                        }

                        // Order matters: the node file path is moved to the new path before
                        // Update, then the physical file is renamed and its properties XML
                        // rewritten from the UI values.
                        if (doc.IsCheckedOut)
                        {
                            new DocNode(_connection, dtSelected, doc.CheckedOutDoc.PhysicalDocNode.StoragePath);
                            doc.CheckedOutDoc.UpdateDocNodeFilepath(oldPath);
                            doc.Update(persistedDtId, docTypeIdSelected, null);
                            doc.CheckedOutDoc.PhysicalDocNode.UpdateFileName(oldPath);
                            doc.CheckedOutDoc.PhysicalDocNode.DocPropertiesNode = new DocPropertiesNode(dtSelected, dFieldsFromUi);
                            doc.CheckedOutDoc.PhysicalDocNode.UpdateXml();
                        }
                        else
                        {
                            new DocNode(_connection, dtSelected, doc.PhysicalDocNode.StoragePath);
                            doc.UpdateDocNodeFilepath(oldPath);
                            doc.Update(persistedDtId, docTypeIdSelected, null);
                            doc.PhysicalDocNode.UpdateFileName(oldPath);
                            doc.PhysicalDocNode.DocPropertiesNode = new DocPropertiesNode(dtSelected, dFieldsFromUi);
                            doc.PhysicalDocNode.UpdateXml();
                        }
                    }
                }
                catch { }
            };
#endif
            rd commitValues = new rd
            {
                cwq = this,
                docTypeIdSelected = docTypeIdSelected,
                dtSelected = dtSelected,
                dFieldsFromUi = dFieldsFromUi,
                fieldsToBeCleared = fieldsToBeCleared,
                clearedFldList = clearedFldList,
                dApprovalProcessesFromUi = dApprovalProcessesFromUi,
                dApprovalProcessUsersFromUi = dApprovalProcessUsersFromUi,
                clearedApgList = clearedApgList,
                useFilingRules = useFilingRules
            };
            Action<Document> UpdateDocList = commitValues.CommitDocumentEdits;

            // Post-scan documents take the PostScanDocument route; everything else, checked out or
            // not, takes the Document route.
            if (_isPostScan)
            {
                if (_isMulti)
                    _editPostScanDocList.ForEach(UpdatePsd);
                else
                    UpdatePsd(_editPostScanDoc);
            }
            else
            {
                if (_isMulti)
                    _editDocList.ForEach(UpdateDocList);
                else
                    UpdateDocList(_editDoc);
            }

            // The last committed values are kept by field name so the next scan in the coding
            // queue can be prefilled; a failure here is ignored and does not undo the commit.
            if (DocPropSettings.HoldCommittedValuesInCodingQueue &&
                _isPostScan)
            {
                try
                {
                    // Session.Add replaces any value already stored under the same key, so only
                    // the latest commit is kept.
                    Session.Add(session_DocumentPropertiesLastCommitValues,
                        Document.ConvertFieldsByIdToName(dFieldsFromUi));
                }
                catch { }
            }

            if( _isPostScan || _isCheckedOut || _isApprovalProcess || _isWorkQueue || _isBrowser || _hasVisibleFields ) 
            {
                UserOptions ConfigUser = new UserOptions();
                ConfigUser.LoadByPrimaryKey(_currentUser.Id.Value);
                // Post-scan commits always reload the grid; other commits reload it only when the
                // user's RefreshGridOnDocPropChange is set, which is read as a value and throws if
                // it is null.
                if (_isPostScan || ConfigUser.RefreshGridOnDocPropChange.Value)
                {
                    // Tells the results page its data set changed so the reload fetches it fresh
                    // rather than showing the cached results.
                    Session.Add("parmDocumentResults_DataSetChanged", true);

                    string scriptName = "reloadResults";
                    string script = "window.ccTop.ccUpperFrame.location.replace(window.ccTop.ccUpperFrame.location.href);"; // reload grid
                    this.ClientScript.RegisterStartupScript(this.GetType(), scriptName, script, true);
                }
            }
        }
    }
}
