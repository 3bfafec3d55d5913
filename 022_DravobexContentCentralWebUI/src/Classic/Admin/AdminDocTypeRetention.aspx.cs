using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    /// <summary>
    /// Code-behind for AdminDocTypeRetention.aspx
    /// </summary>
    public partial class AdminDocTypeRetention : DocTypeAdminForAnyCatalogBasePage
    {
        #region Event Handlers

        /// <summary>
        /// Event that occurs after the user control and its children controls have been initialized.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // call the base class
            base.OnInit(e);

            // if we are in an edition without retention policies
            if (_edition == ContentCentralEdition.Professional)
            {
                // remove the session parms
                RemoveSessionParms();

                // redirect back to the Catalog Admin page
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            object o = null;

            // get the doc type ID from the session memory
            o = Session["parmAdminCatalogs_DocTypeId_string"];
            // Response.Redirect(string) ends the response, so the Guid conversion below is never
            // reached with a null value.
            if (o == null)
            {
                // remove the session parms
                RemoveSessionParms();

                // redirect back to the Catalog Admin page
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // convert the string to a Guid
            editDocTypeId = new Guid((string)o);
        }

        /// <summary>
        /// Event that occurs when the System.Web.UI.Control object is loaded into the System.Web.UI.Page object.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // call the base class
            base.OnLoad(e);

            //==================================================================
            // Get the Doc Type Name and Catalog Name
            //==================================================================

            // establish the Doc Type object
            DocType docType = new DocType();

            // load & query the Doc Type
            if (!docType.LoadByPrimaryKey(editDocTypeId))
            {
                // remove the session parms
                RemoveSessionParms();

                // redirect back to the Catalog Admin page
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            //==================================================================
            // Load or create the Doc Type Retention Policy
            //==================================================================

            if (!editPolicy.LoadByPrimaryKey(editDocTypeId))
            {
                // A doc type with no stored policy gets a new one keyed by the doc type ID, so
                // Save inserts it rather than updating.
                editPolicy.AddNew();
                editPolicy.DocTypeId = editDocTypeId;
            }

            // Lists and control values are filled only on the first request. On postback the
            // controls keep their posted and view-state values, so the policy fields are not
            // reloaded over the admin's edits.
            if (!IsPostBack)
            {
                //==================================================================
                // Load the Header info
                //==================================================================

                // set the catalog name and description
                labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
                // The catalog description row is hidden instead of showing an empty label when
                // there is no description.
                if (!string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                // set the doc type name and description
                labelDocType.Text = docType.Name;
                // The same hide-when-empty rule applies to the doc type description row.
                if (!string.IsNullOrEmpty(docType.Description))
                {
                    labelDocTypeDescription.Text = docType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                //==================================================================
                // Load control values from Policy object
                //==================================================================

                // load the Policy type picklist
                foreach (KeyValuePair<string, decimal> periodType in DocTypeRetentionPolicy.PeriodTypes)
                {
                    // add the item to the list
                    listPeriodBase.Items.Add(new ListItem(DocTypeRetentionPolicy.PeriodTypePlural(periodType.Key), periodType.Key));

                    // if this is assigned to this policy
                    if (editPolicy.PeriodBase == periodType.Value)
                    {
                        // set the value of the picklist
                        listPeriodBase.SelectedValue = periodType.Key;
                    }
                }

                // load the Frequency type picklist
                foreach (DocTypeRetentionPolicy.IntervalEnum interval in Enum.GetValues(typeof(DocTypeRetentionPolicy.IntervalEnum)))
                {
                    // add the item to the list
                    listFrequencyType.Items.Add(new ListItem(interval.ToLocalizedString<DocTypeRetentionPolicy.IntervalEnum>(), interval.ToString()));

                    // if this is assigned to this policy
                    if (editPolicy.ProcessInterval == interval.ToString())
                    {
                        // set the value of the picklist
                        listFrequencyType.SelectedValue = interval.ToString();
                    }
                }

                // load the Start Hour
                listStartHour.Items.Add(new ListItem(GetLocalResourceObject("SR_12AM").ToString(), "0"));
                // List values are 24-hour clock hours from 0 to 23, with the text in 12-hour form.
                // For example, "12 AM" has the value 0, "1 PM" has 13 and "11 PM" has 23.
                for (int i = 1; i < 12; i++)
                {
                    listStartHour.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_TimeAM").ToString(), i.ToString()), i.ToString()));
                }
                listStartHour.Items.Add(new ListItem(GetLocalResourceObject("SR_12PM").ToString(), "12"));
                for (int i = 1; i < 12; i++)
                {
                    // Afternoon hours are offset by 12. For example, i = 3 gives the value 15,
                    // shown with the PM resource string.
                    int value = 12 + i;
                    listStartHour.Items.Add(new ListItem(String.Format(GetLocalResourceObject("SR_TimePM").ToString(), i.ToString()), value.ToString()));
                }

                // load the controls
                checkEnablePolicy.Checked = editPolicy.Enabled.Value;
                textPeriodMultiplier.ValueInt = (int)editPolicy.PeriodMultiplier;
                textFrequencyStartDay.ValueInt = (int)editPolicy.ProcessStartDay;
                // The stored hour must be between 0 and 23 to match a list value built above.
                listStartHour.SelectedValue = editPolicy.ProcessStartHour.Value.ToString();
            }

            // adjust width/length/max values of text fields

            switch (listPeriodBase.SelectedValue)
            {
                case "Year":
                case "Quarter":
                    textPeriodMultiplier.Width = Unit.Pixel(19);
                    textPeriodMultiplier.MaxLength = 2;
                    textPeriodMultiplier.MaxValue = 99;
                    break;
                default:
                    textPeriodMultiplier.Width = Unit.Pixel(25);
                    textPeriodMultiplier.MaxLength = 3;
                    textPeriodMultiplier.MaxValue = 999;
                    break;
            }

            // Visibility is reset to true on each load because the default case below may have
            // hidden it on an earlier request.
            spanFrequency.Visible = true;

            // This runs on every request, postbacks included, so the limits follow whatever
            // frequency is currently selected.
            switch (listFrequencyType.SelectedValue)
            {
                case "Weekly":
                    textFrequencyStartDay.Width = Unit.Pixel(13);
                    textFrequencyStartDay.MaxLength = 1;
                    // The start-day limit is the PeriodTypes value for the chosen period, so the
                    // first day the policy runs falls inside that period. Weekly uses the "Week"
                    // entry, Monthly the "Month" entry, and so on.
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Week"];
                    break;
                case "Monthly":
                    textFrequencyStartDay.Width = Unit.Pixel(19);
                    textFrequencyStartDay.MaxLength = 2;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Month"];
                    break;
                case "Quarterly":
                    textFrequencyStartDay.Width = Unit.Pixel(19);
                    textFrequencyStartDay.MaxLength = 2;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Quarter"];
                    break;
                case "Yearly":
                    textFrequencyStartDay.Width = Unit.Pixel(25);
                    textFrequencyStartDay.MaxLength = 3;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Year"];
                    break;
                // For any frequency other than the four above, the whole start-day span is hidden,
                // since no start day applies.
                default:
                    spanFrequency.Visible = false;
                    break;
            }
        }

        protected void checkEnablePolicy_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            //update the Policy object
            editPolicy.Enabled = checkEnablePolicy.Checked;
            // The key comes from the picklist, which was filled from PeriodTypes, so the
            // dictionary lookup finds a matching entry.
            editPolicy.PeriodBase = DocTypeRetentionPolicy.PeriodTypes[listPeriodBase.SelectedValue];
            editPolicy.PeriodMultiplier = textPeriodMultiplier.ValueInt;
            // The description is built from the same period key and multiplier that are saved, so
            // the two stay consistent.
            editPolicy.PeriodDescription = DocTypeRetentionPolicy.GetPeriodDescription(listPeriodBase.SelectedValue, textPeriodMultiplier.ValueInt);
            editPolicy.ProcessInterval = listFrequencyType.SelectedValue;
            // When the start-day editor is not visible, the stored start day is always 1 rather
            // than whatever the hidden editor still holds.
            editPolicy.ProcessStartDay = textFrequencyStartDay.Visible == true ? textFrequencyStartDay.ValueInt : 1;
            editPolicy.ProcessStartHour = int.Parse(listStartHour.SelectedValue);

            // Save runs before the redirect, because the redirect ends the request and nothing
            // after it executes.
            editPolicy.Save();

            //go back to the doc type list page
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Removes all of the Session memory seesion variables related to this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // nothing to do here
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// These fields live only for one request. OnInit sets the ID and OnLoad reloads the policy
        /// on every request, including postbacks.
        /// </summary>
        private DocTypeRetentionPolicy editPolicy = new DocTypeRetentionPolicy();
        private Guid editDocTypeId = Guid.Empty;
        #endregion
    }
}
