/*
 * Admin page that edits the retention policy of one document type, which it finds through a GUID
 * string held in session. OnInit sends the Workgroup edition and a missing session value back to
 * the document type list, and otherwise stores the parsed id. OnLoad then loads the document type
 * and its policy, or creates an unsaved policy if none exists. On first view it fills the
 * controls, and on every request it sizes the numeric editors to the selected period and interval.
 * The Apply handler copies the controls into the policy that OnLoad loaded and saves it, while
 * Cancel only redirects.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{

    using System;
    using System.Collections.Generic;

    using Infragistics.WebUI.WebDataInput;

    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.BusinessObjects.Licensing;

    public partial class AdminDocTypeRetention : DocTypeAdminForAnyCatalogBasePage
    {

        /// <summary>
        /// Loaded, or created fresh, in OnLoad on each request, and ibApply_Click relies on that
        /// having happened before it writes and saves.
        /// </summary>
        DocTypeRetentionPolicy editPolicy = new DocTypeRetentionPolicy();
        Guid editDocTypeId = Guid.Empty;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Response.Redirect(string) ends the response, so none of the later steps run for this
            // edition.
            if (_edition == ContentCentralEdition.Workgroup)
            {
                this.RemoveSessionParms();
                this.Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
            object tmp;
            tmp = this.Session["parmAdminCatalogs_DocTypeId_string"];
            if (tmp == null) {
                this.RemoveSessionParms();
                this.Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
            // Guid(string) throws FormatException if the session string is not a GUID. A null
            // value never reaches this line, because the redirect above ends the response.
            this.editDocTypeId = new Guid((string)tmp);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            DocType docType = new DocType();
            if (!docType.LoadByPrimaryKey(this.editDocTypeId))
            {
                this.RemoveSessionParms();
                this.Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
            // With no stored policy, a new row is added and tied to this document type, so the
            // later Save in ibApply_Click inserts it instead of updating one.
            if (!editPolicy.LoadByPrimaryKey(editDocTypeId))
            {
                editPolicy.AddNew();
                editPolicy.DocTypeId = editDocTypeId;
            }

            // The lists and values are filled only on first view. On postback the controls keep
            // the user's choices from view state and posted data.
            if (!IsPostBack)
            {
                labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
                if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = docType.Name;
                if (!String.IsNullOrEmpty(docType.Description))
                {
                    labelDocTypeDescription.Text = docType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                // Each key is both the source of the item text and the item value. An item is
                // selected when its decimal equals the stored PeriodBase, and ibApply_Click looks
                // that decimal up again by the same key.
                foreach (KeyValuePair<String, decimal> kv in DocTypeRetentionPolicy.PeriodTypes)
                {
                    listPeriodBase.Items.Add(new System.Web.UI.WebControls.ListItem(DocTypeRetentionPolicy.PeriodTypePlural(kv.Key), kv.Key));
                    if (editPolicy.PeriodBase == kv.Value)
                    {
                        listPeriodBase.SelectedValue = kv.Key;
                    }
                }

                foreach (DocTypeRetentionPolicy.IntervalEnum interval_enum in Enum.GetValues(typeof(DocTypeRetentionPolicy.IntervalEnum)))
                {
                    listFrequencyType.Items.Add(new System.Web.UI.WebControls.ListItem(interval_enum.ToLocalizedString<DocTypeRetentionPolicy.IntervalEnum>(), interval_enum.ToString()));
                    if (editPolicy.ProcessInterval == interval_enum.ToString())
                    {
                        listFrequencyType.SelectedValue = interval_enum.ToString();
                    }
                }

                // This start hour should be a *Local* time of day, 
                // populated with 12-hour time (AM|PM)
                listStartHour.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_12AM").ToString(), "0"));
                // Values are 24-hour hours from 0 to 23 while the text is 12-hour, giving 24 items
                // in all. For example, i = 1 in the second loop shows the PM text for 1 with the
                // value 13, and 12 PM has the value 12.
                for (int i = 1; i < 12; i++)
                {
                    listStartHour.Items.Add(new System.Web.UI.WebControls.ListItem(String.Format(GetLocalResourceObject("SR_TimeAM").ToString(), i.ToString()), i.ToString()));
                }
                listStartHour.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_12PM").ToString(), "12"));
                for (int i = 1; i < 12; i++)
                {
                    int hr = 12 + i;
                    listStartHour.Items.Add(new System.Web.UI.WebControls.ListItem(String.Format(GetLocalResourceObject("SR_TimePM").ToString(), i.ToString()), hr.ToString()));
                }

                checkEnablePolicy.Checked = (bool)editPolicy.Enabled;
                textPeriodMultiplier.ValueInt = (int)editPolicy.PeriodMultiplier;
                textFrequencyStartDay.ValueInt = (int)editPolicy.ProcessStartDay;
                listStartHour.SelectedValue = ((int)editPolicy.ProcessStartHour).ToString();
            }

            // Runs on every request after posted values are loaded, so the limits follow the
            // period currently selected. Year or Quarter allow two digits (up to 99), and any
            // other key allows three (up to 999).
            string period_base = listPeriodBase.SelectedValue;
            switch (period_base)
            {
                case "Year":
                case "Quarter":
                    textPeriodMultiplier.Width = System.Web.UI.WebControls.Unit.Pixel(19);
                    textPeriodMultiplier.MaxLength = 2;
                    textPeriodMultiplier.MaxValue = 99;
                    break;
                default:
                    textPeriodMultiplier.Width = System.Web.UI.WebControls.Unit.Pixel(25);
                    textPeriodMultiplier.MaxLength = 3;
                    textPeriodMultiplier.MaxValue = 999;
                    break;
            }

            // The start day's upper bound is the PeriodTypes value for the matching period. An
            // interval other than these four hides the start-day span.
            spanFrequency.Visible = true;
            switch (listFrequencyType.SelectedValue)
            {
                case "Weekly":
                    textFrequencyStartDay.Width = System.Web.UI.WebControls.Unit.Pixel(13);
                    textFrequencyStartDay.MaxLength = 1;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Week"];
                    break;
                case "Monthly":
                    textFrequencyStartDay.Width = System.Web.UI.WebControls.Unit.Pixel(19);
                    textFrequencyStartDay.MaxLength = 2;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Month"];
                    break;
                case "Quarterly":
                    textFrequencyStartDay.Width = System.Web.UI.WebControls.Unit.Pixel(19);
                    textFrequencyStartDay.MaxLength = 2;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Quarter"];
                    break;
                case "Yearly":
                    textFrequencyStartDay.Width = System.Web.UI.WebControls.Unit.Pixel(25);
                    textFrequencyStartDay.MaxLength = 3;
                    textFrequencyStartDay.MaxValue = (double)DocTypeRetentionPolicy.PeriodTypes["Year"];
                    break;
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
            editPolicy.Enabled = checkEnablePolicy.Checked;
            // Indexing by the selected key matches how listPeriodBase was filled, so the stored
            // decimal is the one that reselects this item on the next visit.
            editPolicy.PeriodBase = DocTypeRetentionPolicy.PeriodTypes[listPeriodBase.SelectedValue];
            editPolicy.PeriodMultiplier = textPeriodMultiplier.ValueInt;
            editPolicy.PeriodDescription = DocTypeRetentionPolicy.GetPeriodDescription(listPeriodBase.SelectedValue, textPeriodMultiplier.ValueInt);
            editPolicy.ProcessInterval = listFrequencyType.SelectedValue;
            editPolicy.ProcessStartDay = textFrequencyStartDay.Visible ? textFrequencyStartDay.ValueInt : 1;
            // The selected value is one of the strings from 0 to 23 built in OnLoad, so Parse
            // receives a 24-hour value.
            editPolicy.ProcessStartHour = Int32.Parse(listStartHour.SelectedValue);
            editPolicy.Save();
            // The redirect happens only after Save returns, so an exception from Save leaves the
            // user on this page.
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        public override void RemoveSessionParms()
        {
        }

    }
}
