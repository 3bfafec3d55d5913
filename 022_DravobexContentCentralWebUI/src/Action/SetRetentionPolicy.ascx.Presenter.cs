/*
 * Runs the Set Retention Policy action box for one document at a time within a batch. On a normal
 * render the presenter checks the current item and either skips it or loads its existing policy
 * into the view. The checks are: not in a coding queue, retention not disabled for the doc type,
 * not checked out by another user, and retention override allowed. On the later Ajax submit,
 * Ajax_GetContent repeats those checks, but a failure there throws instead of skipping. It then
 * validates that exactly one option is checked and saves, updates or deletes the
 * DocumentRetentionPolicy, recording a minor document version. Afterwards it ends the batch cycle
 * with a reload script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt;
using System.Collections.Specialized;
using System.IO;
using BT = Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class SetRetentionPolicyPresenter : LocalUserControlMaterialDesignPresenter
    {
        private SetRetentionPolicyView_I _localView { get; set; }

        public SetRetentionPolicyPresenter(SetRetentionPolicyView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData: formData, isAjax: isAjax)
        {
            _localView = view;

            // Only the first, non-Ajax render fills the footer and loads the item. Ajax requests
            // arrive with form data and go straight to Ajax_GetContent.
            if (!isAjax)
            {
                _localView.ItemsRemainText = GetItemsRemainText();

                InitCurrentItem();
            }
        }

        /// <summary>
        /// Each check that fails calls SkipCurrentItem and returns early, so AddDocumentItem runs
        /// only for an item that passes every check. A coding-queue location is the only case that
        /// throws.
        /// </summary>
        private void InitCurrentItem()
        {
            // Documents in the coding queues cannot take a retention policy.
            if (_localView.ContentLocation == BT.CodingQueue || _localView.ContentLocation == BT.AdminCodingQueue)
            {
                throw new Exception(Resources.action_setretentionpolicy_CannotInCodingQueue);
            }

            Guid actionItemId;
            DocIdDocInfo docInfo = GetDocInfoForCurrentActionItem(out actionItemId);
            
            _localView.TimeIntervalDataSource =
                new OnDemandComboBoxEnumDataSource<DocTypeRetentionPolicyType>(true);

            Document doc = new Document();
            string docName = Path.GetFileName(docInfo.DocPath);
            Guid docId = docInfo.DocId;
            doc.LoadByPrimaryKey(docId);

            // The displayed name is the base name of the current major version's file.
            docName = doc.CurrentVersionMajor.DocumentVersionFile.BaseName;

            _localView.ItemName = docName;

            // Only an explicit false on the doc type's retention policy skips the item. A null
            // Enabled is treated as allowed.
            if (doc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.HasValue)
            {
                if (!doc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.Value)
                {
                    Base.Common.SkipCurrentItem(_localView, actionItemId,
                        Resources.action_setretentionpolicy_RetentionIsDisabled);
                    return;
                }
            }

            // Only the first checkout record is compared with the current user. A checkout by the
            // user themself does not block the action.
            if (doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
            {
                //Check if the document is checked out by another user
                if (doc.DocumentCheckedOutCollectionByDocumentId[0].UserId != _currentUser.Id)
                {
                    Base.Common.SkipCurrentItem(_localView, actionItemId, Resources.action_setretentionpolicy_DocumentCheckedOut);
                    return;
                }
            }

            //null is passed to the group id for the DocTypePermission.GetUnifiedPermissions 
            //because there is no method to get the group id for all the groups the user is in for a specific DocType
            //or for a specific document
            Guid docTypeId = doc.DocTypeId.Value;
            Guid userId = _currentUser.Id.Value;
            Guid? currentDocId = docId;
            Guid? groupId = null;


            //Get the permissions for this user for this document's DocType, including document-specific ACL perms


			DocTypePermission docTypePerm = DocTypePermission.GetUnifiedPermissions(
                docTypeId, userId, currentDocId, groupId);

            // Only an explicit false for AllowRetentionOverride skips the item.
            if (docTypePerm.AllowRetentionOverride.Value == false)
            {
                Base.Common.SkipCurrentItem(_localView, actionItemId, Resources.ap_NoPermissionError);
                return;
            }

            AddDocumentItem(docInfo, docName, doc.CreatedUtc.Value.ToLocalTime());
        }

        /// <summary>
        /// Resolves the current action item id and throws if there is none. It loads the document
        /// through the content location and returns its doc type, id and current major version id.
        /// The out parameter is needed so callers can skip or identify the item.
        /// </summary>
        private DocIdDocInfo GetDocInfoForCurrentActionItem(out Guid actionItemId)
        {
                Guid? currentContentItemId = GetCurrentActionItemId();
                if (currentContentItemId == null)
                {
                    throw new Exception(Resources.exception_CannotLoadDocument);
                }
                actionItemId = currentContentItemId.Value;

            Document document = GetDocumentFromIdByContentLocation(actionItemId);
            Guid docId = document.Id.Value;
            Guid docVersionId = Document.GetDocCurrentVersionMajorId(docId).Value;
            DocIdDocInfo docInfo = new DocIdDocInfo(document.DocTypeId.Value, docId, docVersionId);

            return docInfo;
        }

        /// <summary>
        /// With no stored policy the view shows base 365.25, multiplier 1, "retain for" checked and
        /// no Remove option. A stored policy supplies its own base, multiplier and disabled flag.
        /// </summary>
        private void AddDocumentItem(DocIdDocInfo docInfo, string docName, DateTime createdDateLocal)
        {
            //This method sets the Retention Policy and Remove Policy checkboxes and the TimeInterval and TimeMultiplier

            bool DocHasRetPolicy = false;
            decimal curPeriodBase = 365.25m;
            int curPeriodMultiplier = 1;
            bool curPeriodDisabled = false;

            DocumentRetentionPolicy ret = new DocumentRetentionPolicy();
            if (ret.LoadByPrimaryKey(docInfo.DocId))
            {
                DocHasRetPolicy = true;
                curPeriodBase = ret.PeriodBase.Value;
                curPeriodMultiplier = ret.PeriodMultiplier.Value;
                curPeriodDisabled = ret.Disabled.Value;
            }

            // Values outside 1–999 are shown as 1. An indefinite policy, stored with multiplier 0,
            // therefore shows 1 here.
            if (curPeriodMultiplier < 1 || curPeriodMultiplier > 999)
            {
                curPeriodMultiplier = 1;
            }

            // add the TimeMultiplier
            _localView.TimeMultiplier = curPeriodMultiplier.ToString();

            // add the TimeInterval
            Dictionary<string, decimal> periodTypes = DocTypeRetentionPolicy.PeriodTypes;
            // The interval key is found by reverse lookup of the base value. If several keys share
            // a value, the first one enumerated wins. An unknown base, such as the 0 stored for
            // indefinite policies unless PeriodTypes holds 0, falls back to the 365.25 entry.
            if (periodTypes.ContainsValue(curPeriodBase))
            {
                _localView.TimeInterval =
                    periodTypes.First(x => x.Value == curPeriodBase).Key;
            }
            else
            {
                // First throws InvalidOperationException if PeriodTypes has no 365.25 entry.
                _localView.TimeInterval =
                    periodTypes.First(x => x.Value == 365.25m).Key;
            }

            // A disabled policy means "retain indefinitely", so the two checkboxes are always set
            // opposite to each other.
            _localView.RetainForIsChecked = !curPeriodDisabled;
            _localView.RetainIndefinitelyIsChecked = curPeriodDisabled; // indefinitely is represented by disabled
            // Remove Policy is offered only when the document already has a stored policy.
            _localView.RemovePolicyIsVisible = DocHasRetPolicy;
        }

        /// <summary>
        /// Runs on the Ajax submit and repeats InitCurrentItem's checks against fresh data. Because
        /// this request cannot skip the item, every failed check throws.
        /// </summary>
        private void SetRetentionPolicyOnItem()
        {
            Guid actionItemId;
            DocIdDocInfo docInfo = GetDocInfoForCurrentActionItem(out actionItemId);

            Document currentDoc = new Document();
            currentDoc.LoadByPrimaryKey(docInfo.DocId);

            if (currentDoc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.HasValue
                && !currentDoc.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.Value)
            {
                throw new Exception(Resources.action_setretentionpolicy_RetentionIsDisabled);
            }

            //Check if the document is checked out by another user
            if (currentDoc.DocumentCheckedOutCollectionByDocumentId.Count > 0
                && currentDoc.DocumentCheckedOutCollectionByDocumentId[0].UserId != _currentUser.Id)
            {
                throw new Exception(Resources.action_setretentionpolicy_DocumentCheckedOut);
            }

            Guid? permissionDocId = docInfo.DocId;
            Guid? permissionGroupId = null;
            DocTypePermission currentDocTypePerm = DocTypePermission.GetUnifiedPermissions(
                currentDoc.DocTypeId.Value, _currentUser.Id.Value, permissionDocId, permissionGroupId);

            if (currentDocTypePerm.AllowRetentionOverride.Value == false)
            {
                throw new Exception(Resources.ap_NoPermissionError);
            }

            bool isRetainForChecked = _localView.RetainForIsChecked;
            bool isRetainIndefinitelyChecked = _localView.RetainIndefinitelyIsChecked;
            bool isRemovePolicyChecked = _localView.RemovePolicyIsChecked;

            // make sure exactly one option is checked
            if (!(isRetainForChecked || isRetainIndefinitelyChecked || isRemovePolicyChecked))
            {
                throw new Exception(Resources.action_setretentionpolicy_AtLeastOneChecked);
            }

            if ((isRetainForChecked ? 1 : 0) + (isRetainIndefinitelyChecked ? 1 : 0) +
                (isRemovePolicyChecked ? 1 : 0) > 1)
            {
                throw new Exception(Resources.action_setretentionpolicy_OnlyOneChecked);
            }

            Guid docId = docInfo.DocId;
            DocumentRetentionPolicy ret = new DocumentRetentionPolicy();

            // With no stored policy a new row is created. Remove Policy acts only on an existing
            // row.
            if (!ret.LoadByPrimaryKey(docId))
            {
                ret.AddNew();
            }
            else
            {
                if (_localView.RemovePolicyIsChecked)
                {
                    // Removal first records a RetentionPolicyRemove minor version and saves the
                    // document, then deletes the policy row, and returns without the add/update
                    // version.
                    DocumentVersion markDocVersion = ret.UpToDocument.AddVersionMinor(
                        _currentUser.DomainUserName, DocumentVersion.ActionEnum.RetentionPolicyRemove, isWorkflowAction: false);
                    ret.UpToDocument.Save();

                    ret.MarkAsDeleted();
                    ret.Save();

                    return;
                }
            }

            ret.DocumentId = docId;
            ret.DomainUserName = _currentUser.DomainUserName;

            // Indefinite retention is stored as Disabled with zero base and multiplier, plus the
            // fixed DisabledText description.
            if (isRetainIndefinitelyChecked)
            {
                ret.Disabled = true;
                ret.PeriodBase = 0;
                ret.PeriodMultiplier = 0;
                ret.PeriodDescription = DocumentRetentionPolicy.DisabledText;
            }
            else
            {
                // get them properties
                string timeIntervalKey = _localView.TimeInterval;
                string timeMultiplierString = _localView.TimeMultiplier;

                int timeMultiplierNum;
                // The multiplier must parse as an integer from 0 to 999. For example, "12" is
                // stored as 12, while "1000" or "abc" throws. Note that 0 is accepted here even
                // though AddDocumentItem displays it as 1.
                if (!int.TryParse(timeMultiplierString, out timeMultiplierNum)
                    || timeMultiplierNum < 0 || timeMultiplierNum > 999)
                {
                    throw new Exception(Resources.action_setretentionpolicy_InvalidTimeMultiplier);
                }

                ret.Disabled = false;
                // The interval key indexes PeriodTypes directly. A missing key throws
                // KeyNotFoundException, and a null key, from an empty combo box, throws
                // ArgumentNullException.
                ret.PeriodBase = DocTypeRetentionPolicy.PeriodTypes[timeIntervalKey];
                ret.PeriodMultiplier = timeMultiplierNum;
                ret.PeriodDescription =
                    DocTypeRetentionPolicy.GetPeriodDescription(timeIntervalKey, timeMultiplierNum);
            }

            // The policy is saved before the version is added. The new minor version carries the
            // policy description as XML details, and then both the version and the document are
            // saved.
            ret.Save();

            DocumentVersion newDocVersion = ret.UpToDocument.AddVersionMinor(
                _currentUser.DomainUserName, DocumentVersion.ActionEnum.RetentionPolicyAddUpdate, isWorkflowAction: false);
            newDocVersion.XmlKeyValuePairs =
                    DocumentRetentionPolicy.DetailsToXml(ret.PeriodDescription);
            newDocVersion.Save();
            ret.UpToDocument.Save();
        }

        /// <summary>
        /// Handles the initial rendering of the actionbox content.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // The reload script reopens this same action box for the next item in the batch.
            string reloadBoxFunctionality = GetActionBoxReloadScript("~/Action/SetRetentionPolicy.ascx");

            // A skipped item ends the cycle as not processed and saves nothing. Otherwise the
            // policy is saved first, and any exception thrown there prevents the end-cycle call.
            if (_localView.SkippedActionItemId != null)
            {
                // an item was skipped, just reload the actionbox (don't carry out batch function, add to output queue, etc.)
                return GetContentForContentItemEndCycle(reloadBoxFunctionality, currentActionItemWasSuccessfullyProcessed: false, removeCardOnProcessSuccess: false,
                advanceDocumentDetailOnProcessSuccess: true);
            }
            else
            {
                SetRetentionPolicyOnItem();

                // end batch cycle:
                return GetContentForContentItemEndCycle(reloadBoxFunctionality, currentActionItemWasSuccessfullyProcessed: true, removeCardOnProcessSuccess: false,
                    advanceDocumentDetailOnProcessSuccess: true);
            }
        }
    }
}
