using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        /// <summary>
        /// The values ibCommit_Click gathers from the page, held for CommitDocument and
        /// CommitDocumentEdits (one document at a time).
        /// </summary>
        private sealed partial class rd
        {
            internal DocumentProperties cwq;
            internal Guid docTypeIdSelected;
            internal DocType dtSelected;
            internal Dictionary<Guid, string> dFieldsFromUi;
            internal List<Guid> fieldsToBeCleared;
            internal List<Guid> clearedFldList;
            internal Dictionary<Guid, Guid> dApprovalProcessesFromUi;
            internal Dictionary<Guid, Guid> dApprovalProcessUsersFromUi;
            internal List<Guid> clearedApgList;
            internal bool useFilingRules;
        }
    }
}
