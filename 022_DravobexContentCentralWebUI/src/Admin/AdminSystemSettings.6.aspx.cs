/*
 * Handles part of the system settings page. It keeps the custom-text rows of the approval label
 * settings in step with their mode drop-downs, and it defines ITemplate classes that build
 * GridView cells at run time. Each template builds its controls in InstantiateIn and names them
 * with a fixed prefix plus the Type string given to its constructor. Cells built from the same
 * template type therefore get predictable IDs.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminSystemSettings : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        Dravobex.ContentCentral.BusinessObjects.CatalogAdminPermission catAdmPermissions = new Dravobex.ContentCentral.BusinessObjects.CatalogAdminPermission();

        protected void listRejectLabelMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Finds the approval-process settings item by its group and item values in barSettings
            // and passes it on; the handler refreshes both the approve and the reject label rows,
            // not only the reject row.
            Infragistics.Web.UI.NavigationControls.ExplorerBarItem ebiApprovalProcessSettings =
                (Infragistics.Web.UI.NavigationControls.ExplorerBarItem)(((Infragistics.Web.UI.NavigationControls.ExplorerBarGroup)(this.barSettings.Groups.FromValue("groupApprovalProcessSettings"))).Items.FromValue("itemApprovalProcessSettings"));
            UpdateApprovalLabelRowVisibility(ebiApprovalProcessSettings);
        }

        /// <summary>
        /// Looks up each mode list and its custom-text row inside the explorer bar item. A pair is
        /// updated only when both of its controls are found, and a row is visible only while its
        /// list's selected value is "2".
        /// </summary>
        private void UpdateApprovalLabelRowVisibility(Infragistics.Web.UI.NavigationControls.ExplorerBarItem ebiApprovalProcessSettings)
        {
            System.Web.UI.WebControls.DropDownList listApproveLabelMode = (System.Web.UI.WebControls.DropDownList)ebiApprovalProcessSettings.FindControl("listApproveLabelMode");
            System.Web.UI.HtmlControls.HtmlTableRow rowApproveLabelCustomText = (System.Web.UI.HtmlControls.HtmlTableRow)ebiApprovalProcessSettings.FindControl("rowApproveLabelCustomText");
            if (listApproveLabelMode != null && rowApproveLabelCustomText != null)
            {
                rowApproveLabelCustomText.Visible = (listApproveLabelMode.SelectedValue == "2");
            }
            System.Web.UI.WebControls.DropDownList listRejectLabelMode = (System.Web.UI.WebControls.DropDownList)ebiApprovalProcessSettings.FindControl("listRejectLabelMode");
            System.Web.UI.HtmlControls.HtmlTableRow rowRejectLabelCustomText = (System.Web.UI.HtmlControls.HtmlTableRow)ebiApprovalProcessSettings.FindControl("rowRejectLabelCustomText");
            if (listRejectLabelMode != null && rowRejectLabelCustomText != null)
            {
                rowRejectLabelCustomText.Visible = (listRejectLabelMode.SelectedValue == "2");
            }
        }

        #region GridView Templates
        /// <summary>
        /// Cell template holding one empty Label whose ID is "label" plus Type; for example, Type
        /// "X" gives "labelX".
        /// </summary>
        private class GridViewLabelTemplate : System.Web.UI.ITemplate
        {
            public string Type { get; private set; }

            public GridViewLabelTemplate(string type)
            {
                this.Type = type;
            }

            public void InstantiateIn(System.Web.UI.Control container)
            {
                System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();
                label.ID = "label" + this.Type;

                container.Controls.Add(label);
            }
        }

        /// <summary>
        /// Cell template holding one CheckBox whose ID is "cb" plus Type.
        /// </summary>
        private class GridViewCheckboxTemplate : System.Web.UI.ITemplate
        {
            public string Type { get; private set; }

            public GridViewCheckboxTemplate(string type)
            {
                this.Type = type;
            }

            public void InstantiateIn(System.Web.UI.Control container)
            {
                System.Web.UI.WebControls.CheckBox checkbox = new System.Web.UI.WebControls.CheckBox();
                checkbox.ID = "cb" + this.Type;
                container.Controls.Add(checkbox);
            }
        }
        
        /// <summary>
        /// Builds a 12-hour time picker in this order: hour list, colon label, minute list,
        /// non-breaking space label, AM/PM list. The three lists share one CssClass, and their IDs
        /// are ddlBusinessHoursHour, ddlBusinessHoursMinute and ddlBusinessHoursAmPm followed by
        /// Type.
        /// </summary>
        private class GridViewWebDateTimeEditorTemplate : System.Web.UI.ITemplate
        {
            public string Type { get; private set; }

            public GridViewWebDateTimeEditorTemplate(string type)
            {
                this.Type = type;
            }

            public void InstantiateIn(System.Web.UI.Control container)
            {
                System.Web.UI.WebControls.DropDownList drpHour = new System.Web.UI.WebControls.DropDownList();
                drpHour.ID = "ddlBusinessHoursHour" + this.Type;
                drpHour.CssClass = "dropDownNoMargin";
                drpHour.Width = 42;
                // Hours 1 to 12 formatted with "D2" give "01" through "12"; there is no "00" item,
                // so the list follows a 12-hour clock paired with the AM/PM list.
                for (int i = 1; i <= 12; i++)
                    drpHour.Items.Add(i.ToString("D2"));
                container.Controls.Add(drpHour);

                System.Web.UI.WebControls.Label lblColon = new System.Web.UI.WebControls.Label();
                lblColon.Text = ":";
                container.Controls.Add(lblColon);

                System.Web.UI.WebControls.DropDownList drpMinute = new System.Web.UI.WebControls.DropDownList();
                drpMinute.ID = "ddlBusinessHoursMinute" + this.Type;
                drpMinute.CssClass = "dropDownNoMargin";
                drpMinute.Width = 42;
                // Minutes 00 to 59 in one-minute steps, giving 60 items.
                for (int i = 0; i <= 59; i++)
                    drpMinute.Items.Add(i.ToString("D2"));
                container.Controls.Add(drpMinute);

                System.Web.UI.WebControls.Label lblSpace = new System.Web.UI.WebControls.Label();
                // Label text is rendered as markup, so this shows a non-breaking space between the
                // minutes and AM/PM.
                lblSpace.Text = "&nbsp;";
                container.Controls.Add(lblSpace);

                System.Web.UI.WebControls.DropDownList drpAmPm = new System.Web.UI.WebControls.DropDownList();
                drpAmPm.ID = "ddlBusinessHoursAmPm" + this.Type;
                drpAmPm.CssClass = "dropDownNoMargin";
                // Slightly wider than the hour and minute lists to fit the AM/PM text.
                drpAmPm.Width = 47;
                drpAmPm.Items.Add("AM");
                drpAmPm.Items.Add("PM");
                container.Controls.Add(drpAmPm);
            }
        }
        #endregion
    }
}
