/*
 * Skippable action view for requesting signatures on an item. Write-only properties push in
 * labels, permissions, counts and URLs. Readable properties return the recipient settings the user
 * entered: e-mail addresses, notification flags, the minimum signatures per signatory and the
 * custom request e-mail. Some methods return the ids of combo box controls, and others supply the
 * data sources behind those lists.
 */
using System;
using System.Collections.Generic;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using static Dravobex.ContentCentral.BusinessObjects.SignatureSession;
using Dravobex.ContentCentral.WebUI.Action.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface SignaturesView_I : ISkippableActionView
    {
        void ShowReceivedSignaturesBlock();

        //
        // Properties
        //
        string ItemName
        {
            set;
        }
        string SubmitButtonLabelText
        {
            set;
        }
        bool AllowSubmitAll
        {
            set;
        }
        string SubmitAllButtonLabelText
        {
            set;
        }
        bool AllowUpdate
        {
            set;
        }
        string EmailAddresses
        {
            get;
            set;
        }
        bool NotifyOnCompletion
        {
            get;
            set;
        }
        bool SendDocToRecipientsWhenSigningComplete
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable int, so the minimum can be read or set as having no value.
        /// </summary>
        int? MinimumSignaturesRequiredPerSignatory
        {
            get;
            set;
        }
        string SignaturesReceivedText
        {
            set;
        }
        bool ShowDefineSignatureLocationsButton
        {
            set;
        }
        string UrlForDefiningSignatureLocations
        {
            set;
        }
        string AdditionalFormDataForRefreshingNumberOfSignatureLocations
        {
            set;
        }
        string SignatureDefinitionLocationCountMap
        {
            set;
        }
        bool DisableEditingOfPredefinedSignatureLocations
        {
            set;
        }
        bool HasPermissionToDefineDocTypeSignatureLocations
        {
            set;
        }
        bool CustomizeSignatureRequestEmail
        {
            get;
            set;
        }
        bool UseMessageTemplateForRequestEmail
        {
            get;
            set;
        }
        string SelectedMessageTemplateIdForRequestEmail
        {
            get;
            set;
        }
        string CustomizeSignatureRequestEmailSubject
        {
            get;
            set;
        }
        string CustomizeSignatureRequestEmailBody
        {
            get;
            set;
        }
        /// <summary>
        /// Read-only here; both this value and the definition id below are set together through
        /// SetPredefinedSignatureLocationsSelections.
        /// </summary>
        string SelectedPredefinedSignatureLocationsSource
        {
            get;
        }
        string SelectedPredefinedSignatureLocationsSourceDefinitionId
        {
            get;
        }
        /// <summary>
        /// Return control ids only; the Set...DataSource methods below provide the list contents.
        /// </summary>
        string GetIdForMultiSelectUserList();
        string GetIdForMultiSelectAddressBookList();
        void SetAllUserListsDataSource(IOnDemandComboBoxDataSource dataSource);
        /// <summary>
        /// Selection is passed as user ids of type Guid.
        /// </summary>
        void SetMultiSelectUserListSelectedValues(List<Guid> userIds);
        void SetAllAddressBookListsDataSource(IOnDemandComboBoxDataSource dataSource);
        string GetIdForMessageTemplateOdbc();
        void SetMessageTemplateDataSource(IOnDemandComboBoxDataSource dataSource);
        string GetIdForPredefinedSignatureLocationsSourceOdbc();
        string GetIdForPredefinedSignatureLocationsDefinitionsOdbc();
        void SetPredefinedSignatureLocationsSourceDataSource(IOnDemandComboBoxDataSource dataSource);
        void SetPredefinedSignatureLocationsDefinitionsDataSource(IOnDemandComboBoxDataSource dataSource);
        /// <summary>
        /// Sets the source and the definition id in one call, mirroring the two read-only getters
        /// above.
        /// </summary>
        void SetPredefinedSignatureLocationsSelections(string source, string definitionId);
        string WorkflowRowSelectedValues
        {
            set;
        }
        bool IsExistingSignatureSession
        {
            set;
        }

        /// <summary>
        /// Returns the recipients chosen on the client as an array.
        /// </summary>
        ClientSelectedWorkflowRecipient[] GetSelectedWorkflowRecipients();
        //
    }
}
