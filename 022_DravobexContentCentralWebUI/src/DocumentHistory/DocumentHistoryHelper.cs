/*
 * Finds the display name of a document version, taking it from the given file record when there is
 * one and otherwise loading the version's major version record.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;

namespace Dravobex.ContentCentral.WebUI.DocumentHistory
{
    public static class DocumentHistoryHelper
    {
        public static string GetItemName(DocumentVersion dv, DocumentVersionFile dvf)
        {
            if (dvf != null)
            {
                return dvf.DocName;
            }
            else
            {
                DocumentVersion theDV = new DocumentVersion();
                theDV.LoadByPrimaryKey((Guid)dv.GetVersionMajorId());
                return theDV.DocumentVersionFile.DocName;
            }
        }
    }
}
