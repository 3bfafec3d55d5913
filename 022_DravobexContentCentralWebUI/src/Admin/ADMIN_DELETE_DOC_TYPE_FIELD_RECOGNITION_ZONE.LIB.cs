/*
 * Confirmation page for deleting a field recognition zone given by the id query-string value.
 * OnInit loads the zone and keeps its id, and it redirects to the zone list when the id is absent
 * or no row matches. OnLoad also tries to load a condition record, using that same id as its key,
 * and shows it as "field = value" when found. Confirm deletes that condition, if it belongs to
 * this zone, before deleting the zone.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteDocTypeFieldRecognitionZone : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label1;
        protected Label labelFieldName;
        protected HtmlTableRow trLabelCondition;
        protected Label Label8;
        protected Label labelCondition;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;

        private DocTypeFieldRecognitionZone editZone = new DocTypeFieldRecognitionZone();
        /// <summary>
        /// Loaded in OnLoad with the zone's id as its primary key; it stays a new, unloaded object
        /// when no such row exists.
        /// </summary>
        private DocTypeFieldRecognitionZoneCondition editZoneCondition = new DocTypeFieldRecognitionZoneCondition();
        private Guid zoneId = Guid.Empty;
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // must have id in query string
            string id = Request.QueryString["id"];
            if (id == null || editZone.LoadByPrimaryKey(new Guid(id)) == false)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
            }
            // Reached only when the zone loaded, because Response.Redirect ends the request.
            zoneId = new Guid(id);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // When no condition row matches, its table row is hidden.
            if (editZoneCondition.LoadByPrimaryKey(zoneId))
            {
                labelCondition.Text = editZoneCondition.UpToDocTypeFieldByDocTypeFieldId.Name + " = " + editZoneCondition.DocTypeFieldValue;
            }
            else
            {
                trLabelCondition.Visible = false;
            }
            // show information about field
            labelCatalogName.Text = editZone.UpToDocTypeFieldByDocTypeFieldId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = editZone.UpToDocTypeFieldByDocTypeFieldId.UpToDocTypeByDocTypeId.Name;
            labelFieldName.Text = editZone.UpToDocTypeFieldByDocTypeFieldId.Name;
        }
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // OnLoad runs before this postback handler, so the condition has already been looked
            // up. Only a condition whose zone id matches this zone is deleted, and it is removed
            // before the zone.
            if (editZoneCondition.DocTypeFieldRecognitionZoneId == zoneId)
            {
                editZoneCondition.MarkAsDeleted();
                editZoneCondition.Save();
            }
            // Delete zone
            this.editZone.MarkAsDeleted();
            this.editZone.Save();
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
        }

        public override void RemoveSessionParms()
        {
            // no session parms were used for this page
        }
    }
}
