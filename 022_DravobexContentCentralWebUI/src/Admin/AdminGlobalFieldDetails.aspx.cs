/*
 * Edits one global document-type field through the field-details user control: a new field when
 * the query string has no id, an existing one otherwise. OnLoad runs on every request and hands
 * the entity to the control. Apply validates first, then, under the global-fields lock and one
 * database transaction, saves the field with its integration and choice-list data. For an existing
 * field it then copies the field's settings into each document-type field linked to it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EntitySpaces.Core;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Controls;


namespace Dravobex.ContentCentral.WebUI.Admin
{
   /// <summary>
    /// Summary description for AdminGlobalFieldDetails.
   /// </summary>
    public partial class AdminGlobalFieldDetails : AdminBasePage
   {
      #region Private Members
      private   DocTypeField        _editDTF = new DocTypeField();
      private   bool                   _isNew;
      #endregion  // End Private Members

      #region Overrides

      protected override void OnInit(EventArgs e)
      {
         this.PagePermissionType = PermissionType.GlobalFields;
         base.OnInit(e);
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         // Runs on postbacks too, because Apply works on this entity; an id that matches no record
         // redirects back to the list.
         if (Request.QueryString["id"] == null)
         {
            _editDTF.AddNew();
            _isNew = true;
         }
         else
         {
            if (!_editDTF.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
               this.RemoveSessionParms();
               Response.Redirect("~/Admin/AdminGlobalFields.aspx");
            }
         }

         this.wucFieldDetails1.EditField = _editDTF;
         this.wucFieldDetails1.EditDocTypeId = null;
         this.wucFieldDetails1.IsNew = _isNew;
      }

      #endregion  // End Overrides

      #region Methods

      public override void RemoveSessionParms()
      {
      }
      #endregion  // End Methods

      #region Events
      protected void ibApply_Click(object sender, ButtonEventArgs e)
      {
         // Captured before ValidateAndGatherSettings can write edited values into the entity, so a
         // rename can be detected after saving.
         string origName = _editDTF.Name;

         if (!this.wucFieldDetails1.ValidateAndGatherSettings())
            return;
         if (!this.wucFieldDetails1.ValidateChoiceListFiltersBeforeSave())
            return;

         // Validation runs before the lock is taken, so a failed check returns without locking or
         // opening a transaction.
         using (FilingConfigurationLock.AcquireGlobalFieldsMutation())
         {
            using (DatabaseTransactionScope transactionScope = new DatabaseTransactionScope())
            {
               this.wucFieldDetails1.SaveIntegrationFieldListRecords();

               _editDTF.Save();

               this.wucFieldDetails1.SaveChoiceListFilters();

               if (!_isNew)
               {
                  // This should only be executed if the Field being saved is a new name. I'm just doing it in general
                  // and depending upon the Copy to keep from trashing them where they haven't changed.
                  bool doNotFlowTrimWhitespace = (!_editDTF.AutoIncrement.Value);
                  foreach (DocTypeField editDTF in _editDTF.DocTypeFieldCollectionByGlobalDocTypeFieldId)
                     DocTypeField.Copy(_editDTF, editDTF, false, false, false, false, false, doNotFlowTrimWhitespace);
                  // Compared case-insensitively under the current culture, so a change of letter
                  // case alone creates no update commands.
                  if (String.Compare(origName, _editDTF.Name, StringComparison.CurrentCultureIgnoreCase) != 0)
                     foreach (DocTypeField editDTF in _editDTF.DocTypeFieldCollectionByGlobalDocTypeFieldId)
                        ServiceCommand.CreateDocTypeUpdateCommands(editDTF.UpToDocTypeByDocTypeId, true, true);
                  _editDTF.Save();
               }

               // Reached only when every step above has returned without throwing.
               transactionScope.Complete();
            }
         }
         // Runs after the lock and transaction scope have been released.
         this.wucFieldDetails1.CheckIntegrationCacheNeedsRefreshed();
         Response.Redirect("~/Admin/AdminGlobalFields.aspx");
      }

      protected void ibCancel_Click(object sender, ButtonEventArgs e)
      {
         Response.Redirect("~/Admin/AdminGlobalFields.aspx");
      }
      #endregion // End Events
   }
}
