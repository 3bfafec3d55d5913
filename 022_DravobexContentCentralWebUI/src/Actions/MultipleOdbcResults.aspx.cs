/*
 * Shows a popup grid in which each column holds one field's candidate values, lets the user pick
 * one row, and hands that row's values back to the opener window. The field choices arrive through
 * session state. OnLoad reads them and closes the window if they are gone; BuildDataSource lays
 * them out as a table, and BindData creates one grid column per field. Clicking a row posts back
 * as a GridView select. uxApply_Click then collects that row's value from every field, optionally
 * rekeys the field ids, stores the dictionary in session, and closes the window while calling the
 * opener's receive function.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class MultipleOdbcResults : ActionsBasePage
	{
		#region Private variables

		private User				_currentUser;
		/// <summary>
		/// Candidate values per field, read from session on every request; grid column i and row j
		/// correspond to _lookupFieldChoices[i].FieldValues[j].
		/// </summary>
		private LookupFieldChoiceItem[]	_lookupFieldChoices = null;
		/// <summary>
		/// When present and non-empty, uxApply_Click rekeys its results through this map from local
		/// to global field ids.
		/// </summary>
		private Dictionary<Guid, Guid>	_localDTFToGlobalDTF;	//only needed when CTS system spans multiple databases
		/// <summary>
		/// Built only on the first request; postback handlers read _lookupFieldChoices instead of
		/// this table.
		/// </summary>
		System.Data.DataTable			_dataSource;

		#endregion

		protected override void OnLoad (EventArgs e)
		{ 
			base.OnLoad(e);
			_currentUser = myUtil.GetCurrentUser(this);
			SetThemeProperties();

			// Without the choices the page has nothing to show, so it closes itself and returns
			// before touching the grid.
			if (Session["parmMultipleOdbcResults_FieldChoices_LookupFieldChoiceItemArray"] != null)
			{   //use the parm list
				_lookupFieldChoices = Session["parmMultipleOdbcResults_FieldChoices_LookupFieldChoiceItemArray"] as LookupFieldChoiceItem[];
			}
			else
			{	//user has taken too long and the session no longer has the parms
				CloseWindow(true, false);
				return;
			}

			if (Session["parmMultipleOdbcResults_LocalDTFToGlobalDTF"] != null)
			{
				_localDTFToGlobalDTF = Session["parmMultipleOdbcResults_LocalDTFToGlobalDTF"] as Dictionary<Guid, Guid>;
			}

			// Hidden on every request so an error from an earlier Apply does not linger.
			uxErrorLabel.Visible = false;
			if (!IsPostBack)
			{
				BuildDataSource();
				BindData();
			}
		}

		private void BuildDataSource()
		{
			//Build the DataSource for the gridview
			_dataSource = new System.Data.DataTable();
			// One string column per field, named by DocTypeFieldName, so the BoundFields created
			// in BindData find their data under the same name.
			foreach (LookupFieldChoiceItem lookupFieldChoice in _lookupFieldChoices)
			{
				_dataSource.Columns.Add(lookupFieldChoice.DocTypeFieldName, typeof(string));
			}

			int numLookupFields = _lookupFieldChoices.Count();
			// The row count is the length of the longest value list. Example: field A has 3 values
			// and field B has 1, so numRows is 3; row 0 holds A0 and B0, while rows 1 and 2 hold
			// A1 and A2 with an empty string for B.
			int numRows = _lookupFieldChoices.Max(x => x.FieldValues.Count());
			for (int i = 0; i < numRows; i++)
			{
				_dataSource.Rows.Add(_dataSource.NewRow());
			}
			//the lookupFieldChoice FieldValues might not all have the same
			//number of elements, so we need to ensure each shows multiple
			//rows to keep the grid structure intact
			for (int i = 0; i < numLookupFields; i++)
			{
				LookupFieldChoiceItem item = _lookupFieldChoices[i];
				for (int j = 0; j < numRows; j++)
				{
					System.Data.DataRow dataRow = _dataSource.Rows[j];
					// Index j exists only when the list has at least j + 1 values.
					if (item.FieldValues.Count() >= (j + 1))
					{
						_dataSource.Rows[j][i] = item.FieldValues[j];
					}
					else
					{
						_dataSource.Rows[j][i] = "";
					}
				}
			}
		}

		private void BindData()
		{   //Doing this dynamically because doing it at build time could 
			//make the grid hard to maintain and update.
			System.Web.UI.WebControls.BoundField bf = new System.Web.UI.WebControls.BoundField();
			// Columns are added in the order of _lookupFieldChoices, the same order used for the
			// table columns.
			foreach (LookupFieldChoiceItem lookupFieldChoice in _lookupFieldChoices)
			{
				bf = new System.Web.UI.WebControls.BoundField();
				bf.DataField = lookupFieldChoice.DocTypeFieldName;
				bf.HeaderText = lookupFieldChoice.DocTypeFieldName;
				bf.SortExpression = lookupFieldChoice.DocTypeFieldName;
				// Lookup fields are bold in both header and cells so they stand out from the other
				// fields.
				if (lookupFieldChoice.IsLookupField)
				{
					bf.HeaderStyle.Font.Bold = true;
					bf.ItemStyle.Font.Bold = true;
				}
				uxFieldGrid.Columns.Add(bf);
			}

			uxFieldGrid.DataSource = _dataSource;
			uxFieldGrid.DataBind();
		}

		protected void uxFieldGrid_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if (e.Row.RowType != System.Web.UI.WebControls.DataControlRowType.DataRow)
				return;
			// Makes the whole data row clickable: the client-side postback passes "Select$" plus
			// the row index, which the GridView treats as a select command and which raises
			// SelectedIndexChanging.
			e.Row.Attributes["onmouseover"] = "this.style.cursor='hand';";
			e.Row.Attributes["onclick"] =
				ClientScript.GetPostBackClientHyperlink(uxFieldGrid, "Select$" + e.Row.RowIndex.ToString());
		}

		protected void uxFieldGrid_SelectedIndexChanging(object sender, System.Web.UI.WebControls.GridViewSelectEventArgs e)
		{
			// Checks the box in the newly selected row and clears every other one, so at most one
			// row shows as chosen.
			foreach (System.Web.UI.WebControls.GridViewRow row in uxFieldGrid.Rows)
			{
				if (row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
				{
					System.Web.UI.WebControls.CheckBox uxCheckbox = row.FindControl("uxRowCheck") as System.Web.UI.WebControls.CheckBox;
					uxCheckbox.Checked = (row.RowIndex == e.NewSelectedIndex);
				}
			}
		}

		protected void uxApply_Click(object sender, ButtonEventArgs e)
		{
			// -1 means no row has been selected yet; an error is shown and nothing is stored.
			int rowSelected = uxFieldGrid.SelectedIndex;
			if (rowSelected == -1)
			{
				uxErrorLabel.Text = GetLocalResourceObject("SR_SelectRow").ToString();
				uxErrorLabel.Visible = true;
				return;
			}

			Dictionary<Guid, string> results = new Dictionary<Guid, string>();
			foreach (LookupFieldChoiceItem lookupFieldChoice in _lookupFieldChoices)
			{
				// The grid row index is also the index into each field's FieldValues, because
				// BuildDataSource laid the rows out in that order. A field with too few values
				// yields an empty string, matching the padding in the grid.
				string value = (lookupFieldChoice.FieldValues.Count() > rowSelected) ? lookupFieldChoice.FieldValues[rowSelected] : "";
				// Dictionary.Add throws if two choices share a DocTypeFieldId.
				results.Add(lookupFieldChoice.DocTypeFieldId, value);
			}

			if (_localDTFToGlobalDTF != null && _localDTFToGlobalDTF.Count > 0)
			{	//we need to do a mapping
				Dictionary<Guid, string> mappedResults = new Dictionary<Guid, string>();
				// Only fields that have an entry in the map are kept, under their global id;
				// unmapped fields are dropped from the result.
				foreach (KeyValuePair<Guid, string> result in results)
				{
					if (_localDTFToGlobalDTF.ContainsKey(result.Key))
					{
						mappedResults.Add(_localDTFToGlobalDTF[result.Key], result.Value);
					}
				}
				results = new Dictionary<Guid, string>(mappedResults);
			}

			// The result is placed in session before CloseWindow registers the script that calls
			// the opener, so the result is already stored when that call is made.
			Session.Add("parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString", results);
			CloseWindow(true, true);
		}

		protected void uxCancel_Click(object sender, ButtonEventArgs e)
		{
			CloseWindow(true, false);
		}

		private void CloseWindow(bool removeSessionParms, bool updateOpener)
		{ 
			// Once the parms are removed, a reload of this page finds no choices and closes
			// itself.
			if (removeSessionParms)
				RemoveSessionParms();
			string closingScript = "";
			if (updateOpener)
				closingScript += "window.opener.receiveMultipleOdbcResult();";
			closingScript += "window.close();";
			// Registered as a startup script, so it runs in the browser once the returned page
			// loads.
			ClientScript.RegisterStartupScript(GetType(), "close", closingScript, addScriptTags: true);
		}

		protected void SetThemeProperties()
		{
			// SetSideBarProperties applies the sidebar theme and returns its id for the CSS link;
			// the grid colours below come from a theme loaded separately.
			Guid uiThemeId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, body, null, _currentUser.Id.Value);
			Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));
			body.Attributes["style"] += ";margin:0px 0px 25px 0px";

			//make some adjustments to some of the styles so we don't have to define special ones in CSS
			UITheme uiTheme = new UITheme();
			uiThemeId = Guid.Empty;
			UIThemeMember member = new UIThemeMember();
			// The user's theme membership is used when one exists; otherwise the configured
			// default theme id is used.
			if (member.LoadByPrimaryKey(_currentUser.Id.Value))
			{
				uiThemeId = member.UIThemeId.Value;
			}
			else
			{   //no entry in the translation table, get the default theme
				XmlKeyedSection.ActiveTheme settings = new XmlKeyedSection.ActiveTheme();
				uiThemeId = new Guid(settings.ThemeId);  //use whatever the current default theme is
			}
			uiTheme.LoadByPrimaryKey(uiThemeId);

			// Theme colours are HTML colour strings, converted here for the grid header.
			uxFieldGrid.HeaderStyle.BackColor = System.Drawing.ColorTranslator.FromHtml(uiTheme.General.MenuBackgroundColor);
			uxFieldGrid.HeaderStyle.ForeColor = System.Drawing.ColorTranslator.FromHtml(uiTheme.General.MenuFontColor);
			uxSelectRowLabel.Attributes.Add("style", "color:" + uiTheme.General.FontColor);
		}

		private void RemoveSessionParms()
		{
			// Only the field-choice key is removed; the local-to-global map and the selection
			// result keys are left in session.
			Session.Remove("parmMultipleOdbcResults_FieldChoices_LookupFieldChoiceItemArray");
		}

	}
}
