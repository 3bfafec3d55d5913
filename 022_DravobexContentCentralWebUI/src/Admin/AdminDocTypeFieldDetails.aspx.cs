/*
 * Code-behind for an admin page that edits one field of a document type chosen by the base page.
 * OnInit sends the user back to the document type list when no type was resolved. OnLoad either
 * starts a new field or loads the one named by the "id" querystring, passes it to the
 * field-details control, and fills the catalog and document type labels. Apply lets the control
 * validate and gather settings, then saves under a per-type lock and a transaction. If an existing
 * field was renamed, it queues update commands before returning to the field list.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Web.UI;
using System.Web.UI.WebControls;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeFieldDetails : DocTypeAdminForAnyCatalogBasePage
    {
        // May only be set if _editDocTypeId has been set (which relies
        // on the presence of the 'cat' querystring value)

        private DocTypeField      _editDTF    = new DocTypeField();
        /// <summary>
        /// True only when the request carries no "id" querystring value; a new field never triggers
        /// the rename commands in ibApply_Click.
        /// </summary>
        private bool              _isNew;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Guid.Empty means the base page found no document type to edit, so there is nothing
            // to attach a field to.
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);


            if (Request.QueryString["id"] == null)
            {
                _editDTF.AddNew();
                _isNew = true;
            }
            else
            {
                // A false result means no row has that key, so the page returns to the field list
                // instead of editing an empty record.
                if (!_editDTF.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
                }
            }

            // This runs on every request, postbacks included, so the control is already wired up
            // when the button handlers run after Load.
            wucFieldDetails1.EditField = _editDTF;
            wucFieldDetails1.EditDocTypeId = _editDocTypeId;
            wucFieldDetails1.IsNew = _isNew;

            // The labels are filled only on the first request and are not reloaded on postback.
            if (!IsPostBack)
            {
                DocType editDT = new DocType();
                editDT.LoadByPrimaryKey(_editDocTypeId);

                labelCatalogName.Text = editDT.UpToCatalogByCatalogId.Name;
                if (!String.IsNullOrEmpty(editDT.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = editDT.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = editDT.Name;
                if (!String.IsNullOrEmpty(editDT.Description))
                {
                    labelDocTypeDescription.Text = editDT.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }
            }
        }

        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Read before the control gathers settings, so it still holds the stored name for the
            // rename check below.
            string              oldName = _editDTF.Name;
            if (!wucFieldDetails1.ValidateAndGatherSettings())
                return;

            if (!wucFieldDetails1.ValidateChoiceListFiltersBeforeSave())
                return;

            // The four saves share one scope, and Complete is reached only if none of them throws.
            using (FilingConfigurationLock.Acquire(_editDocTypeId))
            using (DatabaseTransactionScope    scope = new DatabaseTransactionScope())
            {
                wucFieldDetails1.SaveIntegrationFieldListRecords();
                wucFieldDetails1.SaveSelectiveFieldChoices();

                _editDTF.Save();

                wucFieldDetails1.SaveChoiceListFilters();

                scope.Complete();
            }

            wucFieldDetails1.CheckIntegrationCacheNeedsRefreshed();

            // Create appropriate service commands if the name of the field
            // has changed.  All documents of the doctype will need to be
            // indexed (and OCR'd if necessary).
            //
            // Everything will be reindexed but I'm doing this just so the
            // user has to wait in the case that an update is required.
            if (!_isNew && String.Compare(oldName, _editDTF.Name, StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                // The comparison ignores case, so renaming "Amount" to "AMOUNT" queues no
                // commands.
                ServiceCommand.CreateDocTypeUpdateCommands(_editDTF.UpToDocTypeByDocTypeId, true, true);
            }
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFields.aspx");
        }

        /// <summary>
        /// Empty here, so the calls in OnInit and OnLoad clear nothing before redirecting.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
