/*
 * Clears QuickBooks duplicate-check settings on other document type fields that point at a field
 * being edited, and declares a private result holder for the controller. The clearing method loads
 * a candidate set, collects matching ids in one pass, then reloads and saves each match in a
 * second pass.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        private void ClearQBDuplicateSettingsFromRelatedFields(DocTypeField editField, bool isGlobalField, Guid? docTypeId)
        {
            var allDocTypeFields = new DocTypeFieldCollection();

            // With neither the global flag nor a doc type id there is nothing to scan, so the
            // method returns without changes.
            if (isGlobalField)
            {
                allDocTypeFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem);
            }
            else if (docTypeId.HasValue)
            {
                allDocTypeFields.LoadByDocTypeIdAndFieldType(docTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            }
            else
            {
                return;
            }

            var idsToClear = new List<Guid>();
            foreach (DocTypeField docTypeField in allDocTypeFields)
            {
                // The edited field is skipped; another field matches only if its duplicate check
                // is on and any one of its four mappings equals the edited field's name as an
                // exact, case-sensitive string.
                if (docTypeField.Id != null && docTypeField.Id != editField.Id)
                {
                    if (docTypeField.CheckForQuickBooksDuplicateValue != null && docTypeField.CheckForQuickBooksDuplicateValue.Value)
                    {
                        if (docTypeField.QBFieldMappingVendor == editField.Name ||
                            docTypeField.QBFieldMappingRefNumber == editField.Name ||
                            docTypeField.QBFieldMappingTxnDate == editField.Name ||
                            docTypeField.QBFieldMappingAmount == editField.Name)
                        {
                            idsToClear.Add(docTypeField.Id.Value);
                        }
                    }
                }
            }

            // Each match is reloaded by key and skipped if that load fails. Its whole setup is
            // reset: a field whose only matching mapping is QBFieldMappingVendor "Vendor" loses
            // its flag and all four mappings when the field "Vendor" is edited.
            foreach (var fieldId in idsToClear)
            {
                var docTypeField = new DocTypeField();
                if (docTypeField.LoadByPrimaryKey(fieldId))
                {
                    docTypeField.CheckForQuickBooksDuplicateValue = false;
                    docTypeField.QBFieldMappingVendor = null;
                    docTypeField.QBFieldMappingRefNumber = null;
                    docTypeField.QBFieldMappingTxnDate = null;
                    docTypeField.QBFieldMappingAmount = null;
                    docTypeField.Save();
                }
            }
        }

        /// <summary>
        /// Nested and private, so only this controller can create or read it; its three fields are
        /// public and mutable.
        /// </summary>
        private sealed class SignatureBackdropResult
        {
            public Document Document;
            public bool HasCandidates;
            public bool LimitReached;
        }
    }
}
