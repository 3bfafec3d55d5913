/*
 * Reads the admin settings page's controls back into settings objects and manages two editable
 * lists on the workflow panel: weekly business hours and holiday dates. Mail settings are built
 * fresh from the email server panel. OAuth2 secrets and tokens fall back to ViewState entries
 * whose keys are kept in hidden fields. Business hours are stored shifted from server-local time.
 * BindBusinessHoursGrid fills in missing days, shifts them to local time, stores the list in
 * ViewState and binds it. RowDataBound shows each row in 12-hour dropdowns, and SaveBusinessHours
 * writes the dropdowns back into _businessHours. Holidays live in _businessHoursHolidays, which is
 * re-sorted and stored in ViewState on every bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using Dravobex.ContentCentral.BusinessObjects.Google;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.BusinessHoursSettings;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.NavigationControls;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Admin
{
public partial class AdminSystemSettings : AdminBasePage
{
    /// <summary>
    /// Creates a new MailSettings from the panel's controls plus the caller's server type,
    /// provider, tokens and port, then saves it. The OAuth2 fields are filled only for the OAuth2
    /// server type, and the expected token generation goes to SaveSettings only in that case; every
    /// other type passes null.
    /// </summary>
    private void SaveMailSettings(ExplorerBarItem ebiEmailServerSettings, OutgoingEmailServerType selectedServerType, OAuth2ProviderType oauth2ProviderType, string oauth2AccessToken, string oauth2RefreshToken, string expectedOAuthTokenGeneration, int smtpPort)
	{
		MailSettings settings = new MailSettings();
		settings.FromName = ((TextBox)ebiEmailServerSettings.FindControl("textFromName")).Text;
		settings.FromAddress = ((TextBox)ebiEmailServerSettings.FindControl("textFromAddress")).Text;
		settings.AlwaysUseServerDefinedFromAddress = ((CheckBox)ebiEmailServerSettings.FindControl("checkAlwaysUseServerDefinedFromAddress")).Checked;

		settings.EmailServerType = selectedServerType.ToString();
		settings.SmtpHost = ((TextBox)ebiEmailServerSettings.FindControl("textSmtpHost")).Text;
		settings.Username = ((TextBox)ebiEmailServerSettings.FindControl("textUsername")).Text;
		settings.Port = smtpPort;
		settings.UseSSL = ((CheckBox)ebiEmailServerSettings.FindControl("checkUseSSL")).Checked;
        settings.UseTLS = ((CheckBox)ebiEmailServerSettings.FindControl("checkUseTLS")).Checked;

        if (selectedServerType == OutgoingEmailServerType.OAuth2)
		{
			settings.OAuth2Provider = oauth2ProviderType.ToString();
			// Only Azure reads the DirectoryId box; for any other provider the ClientId box's text
			// is stored in OAuth2DirectoryId.
			settings.OAuth2DirectoryId = oauth2ProviderType == OAuth2ProviderType.Azure ? ((TextBox)ebiEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2DirectoryId")).Text : ((TextBox)ebiEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2ClientId")).Text;
			settings.OAuth2ApplicationId = ((TextBox)ebiEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2ApplicationId")).Text;

			string secretInput = ((TextBox)ebiEmailServerSettings.FindControl("textOutgoingEmailServerOAuth2ClientSecret")).Text;
			// An empty secret box means keep the existing secret: the hidden field holds the
			// ViewState key of the earlier secret. If that key is empty as well,
			// OAuth2ClientSecret is left unset.
			if (secretInput == string.Empty)
			{
				// re-use hidden field value due in order to re-use existent secret
				var hidden = (HiddenField)ebiEmailServerSettings.FindControl("hOutgoingEmailServerOAuth2ClientSecretVSId");
				if (hidden.Value != string.Empty)
				{
					settings.OAuth2ClientSecret = (string)this.ViewState[hidden.Value];
				}
			}
			else
			{
				settings.OAuth2ClientSecret = secretInput;
			}

			settings.OAuth2AccessToken = oauth2AccessToken;
			settings.OAuth2RefreshToken = oauth2RefreshToken;
		}

		// An empty password box leaves the password unset. The clear-password check runs after
		// this, so when ticked it overrides a typed password with an empty string.
		if (((TextBox)ebiEmailServerSettings.FindControl("textPassword")).Text.Length > 0) settings.PassWordClearText = ((TextBox)ebiEmailServerSettings.FindControl("textPassword")).Text;
		if (((CheckBox)ebiEmailServerSettings.FindControl("checkClearPassword")).Checked) settings.PassWordClearText = "";
		settings.SaveSettings(selectedServerType == OutgoingEmailServerType.OAuth2 ? expectedOAuthTokenGeneration : null);
	}

	/// <summary>
	/// Returns the hidden field's value when it is non-empty. Otherwise it reads the companion
	/// hidden field whose ID is tokenControlId plus "VSId" and uses its value as a ViewState key.
	/// It returns "" when both fields are empty.
	/// </summary>
	private string ReadOAuth2Token(ExplorerBarItem ebiEmailServerSettings, string tokenControlId)
	{
		var result = ((HiddenField)ebiEmailServerSettings.FindControl(tokenControlId)).Value;
		if (result == "")
		{
			// try getting token from view state
			var tokenViewStoreControlId = ((HiddenField)ebiEmailServerSettings.FindControl(tokenControlId + "VSId")).Value;
			if (tokenViewStoreControlId != "")
			{
				result = (string)this.ViewState[tokenViewStoreControlId];
			}
		}
		return result;
	}

	private static OAuth2ProviderType GetOAuth2ProviderType(ExplorerBarItem ebiEmailServerSettings)
	{
		var providerString = ((DropDownList)ebiEmailServerSettings.FindControl("listOutgoingEmailServerOAuth2Provider")).SelectedValue;
		// Enum.Parse here is case-sensitive and throws when the selected value is not a member
		// name, so the dropdown's item values must match OAuth2ProviderType names.
		var result = (OAuth2ProviderType)Enum.Parse(typeof(OAuth2ProviderType), providerString);
		return result;
	}

    /// <summary>
    /// Three checks must all pass. Enum.TryParse accepts names, numbers and comma lists. IsDefined
    /// then rejects combined or undefined values. The name check rejects numeric text. For example,
    /// "0" can pass the first two checks when 0 is defined, but no member name equals "0", so the
    /// result is false. A differently cased name passes all three.
    /// </summary>
    private static bool TryParseNamedEnum<T>(string value, out T parsed)
        where T : struct
    {
        if (!Enum.TryParse<T>(value, true, out parsed) || !Enum.IsDefined(typeof(T), parsed))
            return false;
        return Enum.GetNames(typeof(T)).Any(name => string.Equals(name, value, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Splits on CR and LF separately, so Windows line endings produce no extra entries. For
    /// example, "a.com\r\n  b.com \r\n \r\n" yields ["a.com", "b.com"], because whitespace-only
    /// lines become empty after Trim and are dropped.
    /// </summary>
    private static string[] GetLoginLogoutSafeReferrerDomainsFromTextBoxText(string textBoxText)
    {
        return textBoxText
            .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(x => x.Trim())
            .Where(x => x.Length > 0)
            .ToArray();
    }

    #region BusinessHours
    /// <summary>
    /// Enum.GetValues returns DayOfWeek in value order Sunday(0) to Saturday(6), so index 1 gives
    /// "Monday" and the key "SR_BusinessHours_DayOfWeek_Monday". An index outside 0–6 throws.
    /// </summary>
    private string GetLocalizedDayOfWeekString(int dayOfWeekIndex)
    {
        string dayOfWeekString = ((DayOfWeek[])Enum.GetValues(typeof(DayOfWeek)))[dayOfWeekIndex].ToString();
        return this.GetLocalResourceObject("SR_BusinessHours_DayOfWeek_" + dayOfWeekString).ToString();
    }
    #endregion

    /// <summary>
    /// RemoveSessionParms below has an empty body, so this only redirects to the admin main menu
    /// without saving anything.
    /// </summary>
    protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
	{
		RemoveSessionParms();
		Response.Redirect("~/Admin/AdminMainMenu.aspx");
	}

	public override void RemoveSessionParms()
	{
	}

    #region Business Hours

    /// <summary>
    /// Appends four template columns in this order: day label, start time, end time and closed
    /// checkbox. Unlike the holidays grid, it checks for no existing columns, so each call appends
    /// four more.
    /// </summary>
    private void PrepareBusinessHoursGrid()
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var gvBusinessHours = (GridView)ebiWorkflowSettings.FindControl("uxBusinessHoursGrid");

        // RowDataBound finds controls by ID, such as "labelDayOfWeek", "ddlBusinessHoursHourStart"
        // and "cbBusinessHours", so the rows these templates build must contain controls with
        // those IDs.
        var dayOfWeekTemplate = new GridViewLabelTemplate("DayOfWeek");
        var dayOfWeekField = new TemplateField();
        dayOfWeekField.HeaderStyle.CssClass = "instrumentHeader";
        dayOfWeekField.ItemStyle.CssClass = "instrumentCell";
        dayOfWeekField.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
        dayOfWeekField.ItemTemplate = dayOfWeekTemplate;
        dayOfWeekField.HeaderText = GetLocalResourceObject("SR_BusinessHours_DayOfWeek").ToString();
        gvBusinessHours.Columns.Add(dayOfWeekField);

        var startTimeTemplate = new GridViewWebDateTimeEditorTemplate("Start");
        var startTimeField = new TemplateField();
        startTimeField.HeaderStyle.CssClass = "instrumentHeader";
        startTimeField.ItemStyle.CssClass = "instrumentCell";
        startTimeField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        startTimeField.ItemStyle.VerticalAlign = VerticalAlign.Middle;
        startTimeField.ItemTemplate = startTimeTemplate;
        startTimeField.HeaderText = GetLocalResourceObject("SR_BusinessHours_Start").ToString();
        gvBusinessHours.Columns.Add(startTimeField);

        var endTimeTemplate = new GridViewWebDateTimeEditorTemplate("End");
        var endTimeField = new TemplateField();
        endTimeField.HeaderStyle.CssClass = "instrumentHeader";
        endTimeField.ItemStyle.CssClass = "instrumentCell";
        endTimeField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        endTimeField.ItemStyle.VerticalAlign = VerticalAlign.Middle;
        endTimeField.ItemTemplate = endTimeTemplate;
        endTimeField.HeaderText = GetLocalResourceObject("SR_BusinessHours_End").ToString();
        gvBusinessHours.Columns.Add(endTimeField);

        var businessHoursTemplate = new GridViewCheckboxTemplate("BusinessHours");
        var businessHoursField = new TemplateField();
        businessHoursField.HeaderStyle.CssClass = "instrumentHeader";
        businessHoursField.ItemStyle.CssClass = "instrumentCell";
        businessHoursField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        businessHoursField.ItemTemplate = businessHoursTemplate;
        // The checkbox column is headed "Closed": RowDataBound sets Checked from IsClosed, and
        // SaveBusinessHours writes Checked back into IsClosed.
        businessHoursField.HeaderText = GetLocalResourceObject("SR_BusinessHours_Closed").ToString();
        gvBusinessHours.Columns.Add(businessHoursField);
    }

    /// <summary>
    /// Skips header, footer and other non-data rows. Each data row's DataItem is a DaySettings from
    /// the bound list.
    /// </summary>
    protected void uxBusinessHoursGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        var row = e.Row;
        if (row.RowType != DataControlRowType.DataRow) return;
        var day = (DaySettings)row.DataItem;
        bool disableDay = day.IsClosed;

        var labelDayOfWeek = (Label)row.FindControl("labelDayOfWeek");
        labelDayOfWeek.Text = GetLocalizedDayOfWeekString(day.DayOfWeek);

        var startControls = SetupBusinessHoursTimeControl(row, "Start", day.StartTime, disableDay);
        var endControls = SetupBusinessHoursTimeControl(row, "End", day.EndTime, disableDay);

        // The argument order is start hour, start minute, start AM/PM, then end hour, end minute,
        // end AM/PM, matching the array order that SetupBusinessHoursTimeControl returns.
        var disableJs = string.Format("checkBusinessHoursClosed(this, '{0}', '{1}', '{2}', '{3}', '{4}', '{5}');", startControls[0].ClientID, startControls[1].ClientID, startControls[2].ClientID, endControls[0].ClientID, endControls[1].ClientID, endControls[2].ClientID);
        var cbDayOfWeek = (CheckBox)row.FindControl("cbBusinessHours");
        cbDayOfWeek.Text = " ";
        cbDayOfWeek.Style.Add(HtmlTextWriterStyle.Position, "relative");
        cbDayOfWeek.Style.Add(HtmlTextWriterStyle.Top, "2px");
        cbDayOfWeek.Style.Add(HtmlTextWriterStyle.Left, "5px");
        cbDayOfWeek.Checked = day.IsClosed;
        cbDayOfWeek.Attributes.Add("onclick", disableJs);
    }

    /// <summary>
    /// Converts a 24-hour TimeSpan into 12-hour dropdown values. For example, 00:30 becomes "12",
    /// "30", "AM"; 12:00 becomes "12", "00", "PM"; 13:05 becomes "01", "05", "PM". Only the Hours
    /// part is read, so 1.01:00 (25 hours) shows as 01 AM. The dropdowns must contain these
    /// two-digit strings.
    /// </summary>
    private DropDownList[] SetupBusinessHoursTimeControl(GridViewRow row, string type, TimeSpan time, bool disabled)
    {
        var ddlHour = (DropDownList)row.FindControl("ddlBusinessHours" + "Hour" + type);
        var ddlMinute = (DropDownList)row.FindControl("ddlBusinessHours" + "Minute" + type);
        var ddlAmPm = (DropDownList)row.FindControl("ddlBusinessHours" + "AmPm" + type);

        bool isAmOrPm = time.Hours >= 12;
        int hours = isAmOrPm ? time.Hours - 12 : time.Hours;
        if (hours == 0) hours = 12;

        ddlHour.SelectedValue = hours.ToString("D2");
        ddlMinute.SelectedValue = time.Minutes.ToString("D2");
        ddlAmPm.SelectedValue = isAmOrPm ? "PM" : "AM";

        // Closed days render their time dropdowns disabled. Clicking the checkbox runs the client
        // script wired up in RowDataBound.
        if (disabled)
        {
            ddlHour.Attributes.Add("disabled", null);
            ddlMinute.Attributes.Add("disabled", null);
            ddlAmPm.Attributes.Add("disabled", null);
        }

        return new[] { ddlHour, ddlMinute, ddlAmPm };
    }

    /// <summary>
    /// Reverses the 12-hour display. 12 AM becomes 0, 12 PM stays 12, and 1–11 PM gains 12: "07",
    /// "45", "PM" gives 19:45. int.Parse throws if a dropdown value is not numeric.
    /// </summary>
    private TimeSpan GetBusinessHoursValue(GridViewRow row, string type)
    {
        var ddlHour = (DropDownList)row.FindControl("ddlBusinessHours" + "Hour" + type);
        var ddlMinute = (DropDownList)row.FindControl("ddlBusinessHours" + "Minute" + type);
        var ddlAmPm = (DropDownList)row.FindControl("ddlBusinessHours" + "AmPm" + type);

        bool isAm = ddlAmPm.SelectedValue == "AM";
        int hours = int.Parse(ddlHour.SelectedValue);
        if (isAm)
        {
            if (hours == 12) hours = 0;
        }
        else
        {
            if (hours <= 11) hours += 12;
        }

        return new TimeSpan(hours, int.Parse(ddlMinute.SelectedValue), 0);
    }

    /// <summary>
    /// Updates the DaySettings objects in _businessHours in place from the grid rows and saves
    /// nothing itself. The values are in the server-local form the grid shows.
    /// </summary>
    private void SaveBusinessHours()
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var gvBusinessHours = (GridView)ebiWorkflowSettings.FindControl("uxBusinessHoursGrid");

        foreach (GridViewRow row in gvBusinessHours.Rows)
        {
            // DataItemIndex is the row's position in the bound list, so _businessHours must be in
            // the same order it had when bound. The Find then picks the first entry with that day.
            var dayOfWeek = _businessHours[row.DataItemIndex].DayOfWeek;
			var businessHoursForDay = _businessHours.Find(x => x.DayOfWeek == dayOfWeek);

            businessHoursForDay.StartTime = GetBusinessHoursValue(row, "Start");
            businessHoursForDay.EndTime = GetBusinessHoursValue(row, "End");
            businessHoursForDay.IsClosed = ((CheckBox)row.FindControl("cbBusinessHours")).Checked;
        }
    }
    #endregion

    #region Business Hours Holidays

    /// <summary>
    /// The "Date" data key marks that the columns were already added, so repeated calls add the
    /// Date and Description columns only once. Dates display as MM/dd/yyyy.
    /// </summary>
    private void PrepareBusinessHoursHolidaysGrid()
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var gvBusinessHoursHolidays = (GridViewWithPageInfo)ebiWorkflowSettings.FindControl("gvBusinessHoursHolidays");

        if (Array.IndexOf(gvBusinessHoursHolidays.DataKeyNames, "Date") == -1)
        {
            var holidayDateColumn = new BoundField();
            holidayDateColumn.DataField = "Date";
            holidayDateColumn.DataFormatString = "{0:MM/dd/yyyy}";
            holidayDateColumn.SortExpression = holidayDateColumn.DataField;
            holidayDateColumn.HeaderText = GetLocalResourceObject("SR_Date").ToString();
            holidayDateColumn.ItemStyle.Font.Bold = true;
            gvBusinessHoursHolidays.Columns.Add(holidayDateColumn);

            var holidayDescriptionColumn = new BoundField();
            holidayDescriptionColumn.DataField = "Description";
            holidayDescriptionColumn.HeaderText = GetLocalResourceObject("SR_Description").ToString();
            holidayDescriptionColumn.ItemStyle.Font.Bold = true;
            gvBusinessHoursHolidays.Columns.Add(holidayDescriptionColumn);

            gvBusinessHoursHolidays.DataKeyNames = new[] { "Date" };
        }
    }

    /// <summary>
    /// Loads the stored days and appends defaults for any missing day: Saturday and Sunday closed,
    /// other days 08:00–17:00. Rows follow list order, with appended days last.
    /// </summary>
    private void BindBusinessHoursGrid()
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var gvBusinessHours = (GridView)ebiWorkflowSettings.FindControl("uxBusinessHoursGrid");

        var settings = new BusinessHoursSettings();
		_businessHours = settings.Days;

		//Pre-populate the list in case any entires are not avaiable in the config
		var serverTimeZone = DateTimeOffset.Now.Offset;
		foreach (DayOfWeek dow in Enum.GetValues(typeof(DayOfWeek)))
		{
			var day = _businessHours.Find(x => x.DayOfWeek == (byte)dow);
			if (day == null)
			{
				var closed = (dow == DayOfWeek.Sunday || dow == DayOfWeek.Saturday);

				TimeSpan? start;
				TimeSpan? end;
                if (closed)
                {
                    // Defaults are written in stored form, local time minus the server offset,
                    // because every day then gets the offset added back. With offset +02:00, 08:00
                    // becomes 06:00 here and 08:00 again after the conversion.
                    start = TimeSpan.Zero.Subtract(serverTimeZone);
                    end = TimeSpan.Zero.Subtract(serverTimeZone);
                }
                else
                {
                    start = TimeSpan.FromHours(8).Subtract(serverTimeZone); //8:00
                    end = TimeSpan.FromHours(17).Subtract(serverTimeZone); // 17:00
                }

                day = new DaySettings()
				{
					DayOfWeek = (byte)dow,
					IsClosed = closed,
					StartTime = start.Value,
					EndTime = end.Value,
				};

				_businessHours.Add(day);
			}
		}
		
        ConvertBusinessHoursToServerLocalTime(_businessHours);
		// The local-time list goes into ViewState so later postbacks can work with the same list
		// the grid was bound to.
		ViewState[VS_BusinessHours] = _businessHours;

        gvBusinessHours.DataSource = _businessHours;
        gvBusinessHours.DataBind();
    }

    /// <summary>
    /// Mutates each DaySettings in place by adding the server's current UTC offset. The same
    /// offset, taken from today, is applied to every day.
    /// </summary>
    private static void ConvertBusinessHoursToServerLocalTime(List<DaySettings> businessHours)
	{
		var serverTimeZone = DateTimeOffset.Now.Offset;
		for (int i = businessHours.Count - 1; i >= 0; i--)
		{
			var day = businessHours[i];
			day.StartTime = day.StartTime.Add(serverTimeZone);
			day.EndTime = day.EndTime.Add(serverTimeZone);
		}
    }

    /// <summary>
    /// Returns shifted copies and leaves the caller's list unchanged; the JSON round trip builds
    /// new DaySettings objects. With offset -05:00, a local 08:00 becomes 13:00.
    /// </summary>
    private static List<DaySettings> ConvertBusinessHoursToUtcTime(List<DaySettings> businessHours)
    {
        //Use serializing to do a deep copy of the collection
		//so we don't alter it in a weird way
		businessHours = JsonConvert.DeserializeObject<List<DaySettings>>(JsonConvert.SerializeObject(businessHours));

		var serverTimeZone = DateTimeOffset.Now.Offset;
		for (int i = businessHours.Count - 1; i >= 0; i--)
		{
			var day = businessHours[i];
			day.StartTime = day.StartTime.Subtract(serverTimeZone);
			day.EndTime = day.EndTime.Subtract(serverTimeZone);
		}

		return businessHours;
    }

    private void BindBusinessHoursHolidaysGrid()
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var gvBusinessHoursHolidays = (GridViewWithPageInfo)ebiWorkflowSettings.FindControl("gvBusinessHoursHolidays");

		// Sorts newest first before binding. Row command arguments then refer to positions in this
		// sorted order.
		_businessHoursHolidays = _businessHoursHolidays.OrderByDescending(x => x.Date).ToList();
		ViewState[VS_BusinessHoursHolidays] = _businessHoursHolidays;

        gvBusinessHoursHolidays.DataSource = _businessHoursHolidays;
        gvBusinessHoursHolidays.DataBind(_businessHoursHolidays.Count);
    }

    /// <summary>
    /// Ignores command arguments that are not numeric. For "Remove", the number is used as a
    /// position in _businessHoursHolidays, and RemoveAt throws if it is out of range.
    /// </summary>
    protected void gvBusinessHoursHolidays_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        int index = 0;
        if (!int.TryParse(e.CommandArgument.ToString(), out index)) return;

        if (e.CommandName == "Remove")
        {
            _businessHoursHolidays.RemoveAt(index);
            BindBusinessHoursHolidaysGrid();
        }
    }

    protected void gvBusinessHoursHolidays_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var gvBusinessHoursHolidays = (GridViewWithPageInfo)ebiWorkflowSettings.FindControl("gvBusinessHoursHolidays");
        // The new page index must be set before rebinding so the grid shows the requested page.
        gvBusinessHoursHolidays.PageIndex = e.NewPageIndex;

        BindBusinessHoursHolidaysGrid();
    }

    /// <summary>
    /// Shows an error and stops if the date or description is blank. Otherwise it adds the holiday,
    /// replacing any entry with the same date.
    /// </summary>
    protected void igwibAddHolidayDate_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
    {
        var ebiWorkflowSettings = (ExplorerBarItem)barSettings.Groups.FromValue("groupWorkflowSettings").Items.FromValue("itemWorkflowSettings");
        var wdcHolidayDate = (WebDatePicker)ebiWorkflowSettings.FindControl("wdcHolidayDate");
        var textHolidayDateDescription = (TextBox)ebiWorkflowSettings.FindControl("textHolidayDateDescription");
        var gvBusinessHoursHolidays = (GridViewWithPageInfo)ebiWorkflowSettings.FindControl("gvBusinessHoursHolidays");

        if (string.IsNullOrEmpty(wdcHolidayDate.Text))
        {
            ShowBusinessHoursHolidaysError(ebiWorkflowSettings, GetLocalResourceObject("SR_DateCannotBeBlank").ToString());
            return;
        }

        if (string.IsNullOrEmpty(textHolidayDateDescription.Text))
        {
            ShowBusinessHoursHolidaysError(ebiWorkflowSettings, GetLocalResourceObject("SR_DescriptionCannotBeBlank").ToString());
            return;
        }

        // Keeps only the date part and marks it UTC. DateTime equality compares ticks and ignores
        // Kind, so an existing entry for the same day matches whatever its Kind.
        DateTime date = Convert.ToDateTime(wdcHolidayDate.Value).Date;
		date = DateTime.SpecifyKind(date, DateTimeKind.Utc);
        foreach (var holiday in _businessHoursHolidays)
        {
            if (holiday.Date == date)
            {
                _businessHoursHolidays.Remove(holiday);
                // Leaving the loop right after Remove is required: continuing a foreach over a
                // list that has just changed throws. At most one entry per date is expected.
                break;
            }
        }

        // Re-adding an existing date therefore replaces its description rather than creating a
        // duplicate.
        _businessHoursHolidays.Add(new HolidaySettings() { Date = date, Description = textHolidayDateDescription.Text });

        BindBusinessHoursHolidaysGrid();
        // The inputs are cleared only after a successful add; on validation errors the typed
        // values stay in place.
        wdcHolidayDate.Text = "";
        textHolidayDateDescription.Text = "";
    }

    /// <summary>
    /// Makes the error panel visible with the given message.
    /// </summary>
    private void ShowBusinessHoursHolidaysError(ExplorerBarItem ebiWorkflowSettings, string errorMessage)
    {
        var labelBusinessHoursHolidaysError = (Label)ebiWorkflowSettings.FindControl("labelBusinessHoursHolidaysError");
        var panelBusinessHoursHolidaysError = (Panel)ebiWorkflowSettings.FindControl("panelBusinessHoursHolidaysError");

        labelBusinessHoursHolidaysError.Text = errorMessage;
        panelBusinessHoursHolidaysError.Visible = true;
    }

    #endregion // Business Hours Holidays

    #region Approval Label

    protected void listApproveLabelMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        var ebiApprovalProcessSettings =
            (ExplorerBarItem)barSettings.Groups.FromValue(
                "groupApprovalProcessSettings").Items.FromValue("itemApprovalProcessSettings");

        this.UpdateApprovalLabelRowVisibility(ebiApprovalProcessSettings);
    }
    #endregion
}
}
