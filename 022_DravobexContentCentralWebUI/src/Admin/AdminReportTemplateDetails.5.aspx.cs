/*
 * Builds the rows of ASP.NET controls that let an admin edit a report filter's match conditions
 * for approval process timeframes, work queue arrival hours and system fields. Each Show method
 * clears its panel and adds one div per FieldMatch in the filter's list. When that list is empty,
 * it first adds a new match with a fresh Guid, so at least one row always renders. A row is built
 * left to right from a remove button, a label, a match type dropdown and value inputs, and every
 * row but the last gets an OR label when there are several. Control IDs are a prefix plus the
 * match Guid in "N" form, and the remove buttons post that Guid in the query string, which ties
 * posted values and remove requests back to their FieldMatch. The builders read _reportFilter
 * without a null check and read Request.Form on every request, so the filter must be set before
 * they run.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	//=============================================================================================================
	public partial class AdminReportTemplateDetails : AdminBasePage
	{
		#region -------------------- Protected Page Methods ------------------------------------------------------

		// ===========================================================================================================
		protected HtmlGenericControl RenderApprovalProcessTimeframeMatchValueInputs(FieldMatch apTimeframeMatch, bool isFirstMatchInput)
		{
			// Returns a span holding the value part of an approval timeframe row. If the match
			// takes a user value, the span gets a 1–999 number box for numeric date types,
			// otherwise one date picker, or two for Range. Numeric date types then get a trailing
			// text label. The 75px assigned next is the width the date pickers use.
			string inputSpanWidth = "150px";
			Unit lblMatchFieldWidth = Unit.Pixel(250);

			inputSpanWidth = "75px";
			// divContainer is the outer span handed back to the caller. Each input sits in its own
			// inner span with a 5px left margin, so the second input of a range needs a new inner
			// span.
			HtmlGenericControl divContainer = new HtmlGenericControl("span");
			HtmlGenericControl controlContainer = new HtmlGenericControl("span");
			controlContainer.Style.Add("margin-left", "5px");

			// When the match takes no user value nothing is added here. The span then stays empty,
			// or holds only the trailing label added for numeric date types.
			if (apTimeframeMatch.AcceptsUserValue)
			{
				if (apTimeframeMatch.DateTypeUsesNumericInput)
				{
					// Number box only
					WebNumericEditor controlInput = new WebNumericEditor();
					controlInput.ClientIDMode = System.Web.UI.ClientIDMode.Static;
					// The Guid in "N" form is 32 hex digits with no hyphens. Static client ID mode
					// keeps the ID unchanged in the HTML, so the posted value can be matched back
					// to this FieldMatch.
					controlInput.ID = aptfMatchInputPrefix + apTimeframeMatch.Id.ToString("N");
					// The 1 to 999 range agrees with MaxLength 3. With Nullable off, the box
					// always holds a whole number, starting at 1.
					controlInput.MaxValue = 999;
					controlInput.MinValue = 1;
                    controlInput.Value = 1;
					controlInput.Nullable = false;
					controlInput.DataMode = NumericDataMode.Int;
					controlInput.MaxLength = 3;
					controlInput.Style.Add("float", "left");
					controlInput.Style.Add("width", "40px");
					controlInput.Style.Add("padding", "0");
					controlInput.Style.Add("margin", "0");
					int convertInput = 0;
					// A stored Value of "7" shows 7. An empty Value, or text that is not an
					// integer such as "abc", keeps the default of 1.
					if (!String.IsNullOrEmpty(apTimeframeMatch.Value) && Int32.TryParse(apTimeframeMatch.Value, out convertInput))
					{
						controlInput.ValueInt = convertInput;
					}
					controlContainer.Controls.Add(controlInput);
					divContainer.Controls.Add(controlContainer);
				}
				else
				{
					// Date match types...dropdown and date picker textbox (except for special relative types)
					WebControl controlInput = new WebControl(HtmlTextWriterTag.Unknown);

					WebDateTimeEditor datePicker = new WebDateTimeEditor();
					datePicker.ClientIDMode = System.Web.UI.ClientIDMode.Static;
					datePicker.MinimumNumberOfValidFields = 1;
					// Users edit in month/day/year, while the stored Value is read below in
					// year-month-day form with the invariant culture.
					datePicker.EditModeFormat = "MM/dd/yyyy";
					DateTime minDate = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
					// Date is assigned only when Value parses exactly as yyyy-MM-dd. An empty or
					// differently formatted Value leaves the picker at its own default.
					if (DateTime.TryParseExact(apTimeframeMatch.Value, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out minDate))
					{
						datePicker.Date = minDate;
					}

					// The picker is held through the WebControl variable, so the ID and style
					// lines below have the same form as the second-picker path.
					controlInput = datePicker;
					controlInput.ID = aptfMatchInputPrefix + apTimeframeMatch.Id.ToString("N");
					controlInput.Style.Add("float", "left");
					controlInput.Style.Add("width", inputSpanWidth);
					controlInput.Style.Add("padding", "0");
					controlInput.Style.Add("margin", "0");

					controlContainer.Controls.Add(controlInput);
					divContainer.Controls.Add(controlContainer);

					// concat another when...
					bool matchTypeUsesSecondValue = false;
					// Only the Range date match type takes a second value. Every other date type
					// renders a single picker.
					switch (apTimeframeMatch.DateMatchType)
					{
						case ReportFilterDateMatchType.Range:
							matchTypeUsesSecondValue = true;
							break;
					}

					if (matchTypeUsesSecondValue)
					{
						Label lblMatchConcat = new Label();
						// The localized "and" text floats between the two pickers of a range.
						lblMatchConcat.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
						lblMatchConcat.CssClass = "labelSmall";
						lblMatchConcat.Style.Add("float", "left");
						lblMatchConcat.Style.Add("padding", "3px 5px 0px 5px");
						divContainer.Controls.Add(lblMatchConcat);

						// A fresh inner span is created so the second picker is not placed inside
						// the first picker's container.
						controlContainer = new HtmlGenericControl("span");
						controlContainer.Style.Add("margin-left", "5px");
						controlInput = new WebControl(HtmlTextWriterTag.Unknown);

						WebDateTimeEditor datePicker2 = new WebDateTimeEditor();
						datePicker2.ClientIDMode = System.Web.UI.ClientIDMode.Static;
						datePicker2.MinimumNumberOfValidFields = 1;
						datePicker2.EditModeFormat = "MM/dd/yyyy";
						DateTime minDate2 = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
						// The second picker is filled from Value2 with the same exact yyyy-MM-dd
						// parse as the first, and keeps its default when that parse fails.
						if (DateTime.TryParseExact(apTimeframeMatch.Value2, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out minDate2))
						{
							datePicker2.Date = minDate2;
						}

						controlInput = datePicker2;
						// Both pickers carry the same Guid, so the second prefix is what keeps
						// their IDs distinct.
						controlInput.ID = aptfMatchInput2Prefix + apTimeframeMatch.Id.ToString("N");
						controlInput.Style.Add("float", "left");
						controlInput.Style.Add("width", inputSpanWidth);
						controlInput.Style.Add("padding", "0");
						controlInput.Style.Add("margin", "0");

						controlContainer.Controls.Add(controlInput);
						divContainer.Controls.Add(controlContainer);
					}
				}
			}

			// This check sits outside the AcceptsUserValue branch, so numeric date types get the
			// trailing label even when no number box was rendered.
			if (apTimeframeMatch.DateTypeUsesNumericInput)
			{
				// concat final "relative" text for numerics
				Label lblMatchConcat = new Label();
				lblMatchConcat.CssClass = "labelSmall";
				lblMatchConcat.Style.Add("padding", "3px 5px 0px 5px");
				lblMatchConcat.Style.Add("float", "left");
				// The label shows the match type's localized string with the true argument.
				// Because everything floats left, it appears to the right of the number box.
				lblMatchConcat.Text = apTimeframeMatch.DateMatchType.ToLocalizedString(true);
				divContainer.Controls.Add(lblMatchConcat);
			}
			return divContainer;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected ImageButton RenderRemoveApprovalProcessTimeframeMatchItemControl(FieldMatch apTimeframeMatch)
		{
			// The button's ID carries the match Guid, so each row's button is unique. PostBackUrl
			// submits the form to the same page with a query string of the remove event name and
			// that Guid, which is how the page learns which timeframe match to drop.
			ImageButton controlRemove = new ImageButton();
			controlRemove.ID = aptfMatchRemovePrefix + apTimeframeMatch.Id.ToString("N");
			controlRemove.PostBackUrl = "?" + aptfEventRemoveFieldMatch + "=" + apTimeframeMatch.Id.ToString("N");
			controlRemove.ImageUrl = "~/Classic/images/delete.png";
			controlRemove.Style.Add("margin-top", "3px");
			controlRemove.Style.Add("float", "left");
			return controlRemove;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected Label RenderApprovalProcessTimeframeLabel(bool isFirstMatchInput)
		{
			Label lblUsersTextFilter = new Label();
			lblUsersTextFilter.CssClass = "labelSmall";
			lblUsersTextFilter.Style.Add("padding-top", "3px");
			// The margin depends on whether a remove button precedes the label. With one match,
			// the lone first row has no button and gets 21px to line up with rows that do. Once
			// there are two or more matches, every row gets 5px.
			if ((isFirstMatchInput == false) || (isFirstMatchInput && _reportFilter.ApprovalProcessTimeframeMatches.Count > 1))
			{
				lblUsersTextFilter.Style.Add("margin-left", "5px");
			}
			else
			{
				lblUsersTextFilter.Style.Add("margin-left", "21px");
			}
			lblUsersTextFilter.Style.Add("float", "left");
			lblUsersTextFilter.Text = GetLocalResourceObject("SR_MatchInputTimeframe").ToString();
			return lblUsersTextFilter;
		}

		#endregion

		#region -------------------- Private Page Methods --------------------------------------------------------

		// ===========================================================================================================
		protected void listFilterWorkQueueArrivals_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the newly selected arrival key on the filter so that later rendering of the
			// match rows reflects the user's choice.
			_reportFilter.WorkQueueArrivalKey = listFilterWorkQueueArrivals.SelectedValue;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected void ShowAnyWorkQueueArrivalMatchControls()
		{
			// Only filters of the WorkQueueArrival type are handled. With no filter or any other
			// type, the panel is left untouched.
			if (_reportFilter != null && _reportFilter.Type == ReportFilterType.WorkQueueArrival)
			{
				// Rows are rebuilt from the filter on each call, so the panel must be cleared
				// first or rows would be added twice.
				panelWorkQueueArrivalMatches.Controls.Clear();
				// Rows and the separator appear only when the selected key equals the ArrivalHour
				// enum name. For any other key the separator is hidden and the panel stays empty.
				if (listFilterWorkQueueArrivals.SelectedValue == ReportFilterWorkQueueArrivalKeyType.ArrivalHour.ToString())
				{
					hrWorkQueueArrivalMatches.Visible = true;
					if (_reportFilter.WorkQueueArrivalMatches.Count > 0)
					{
						bool isFirst = true;
						// i is the 1-based position, so i equal to Count marks the last row, which
						// gets no OR label. With three matches, rows 1 and 2 get OR and row 3 does
						// not.
						int i = 1;
						foreach (var wqMatchItem in _reportFilter.WorkQueueArrivalMatches)
						{
							panelWorkQueueArrivalMatches.Controls.Add(RenderWorkQueueArrivalMatchControlsInContainer(wqMatchItem, isFirst, i == _reportFilter.WorkQueueArrivalMatches.Count));
							isFirst = false;
							i++;
						}
					}
					else
					{
						// An empty list gets one new match with a fresh Guid. It is added to the
						// filter itself, not only to the panel, so its posted values and remove
						// requests can be found on later requests.
						FieldMatch sfMatchFirstItem = new FieldMatch(Guid.NewGuid());
						_reportFilter.WorkQueueArrivalMatches.Add(sfMatchFirstItem);
						panelWorkQueueArrivalMatches.Controls.Add(RenderWorkQueueArrivalMatchControlsInContainer(sfMatchFirstItem, true, true));
					}
				}
				else
				{
					hrWorkQueueArrivalMatches.Visible = false;
				}
			}
		}
		// -----------------------------------------------------------------------------------------------------------
		protected HtmlGenericControl RenderWorkQueueArrivalMatchControlsInContainer(FieldMatch wqArrivalMatch, bool isFirstMatchInput, bool isLastMatchInput)
		{
			// Builds one row from left to right, the order that matters because every child floats
			// left. The dropdown is built before the value inputs, so the match type it reads from
			// the posted form is already on the FieldMatch when the inputs check for Range.
			HtmlGenericControl divContainer = new HtmlGenericControl("div");
			// remove item
			if (isFirstMatchInput == false || (isFirstMatchInput && _reportFilter.WorkQueueArrivalMatches.Count > 1))
			{
				divContainer.Controls.Add(RenderRemoveWorkQueueArrivalMatchItemControl(wqArrivalMatch));
			}
			// label add 'if..'
			divContainer.Controls.Add(RenderWorkQueueArrivalLabel(isFirstMatchInput));
			// match list
			divContainer.Controls.Add(RenderWorkQueueArrivalMatchTypeList(wqArrivalMatch, isFirstMatchInput));
			// blank or value textbox or value & date textbox concat value
			divContainer.Controls.Add(RenderWorkQueueArrivalMatchValueInputs(wqArrivalMatch, isFirstMatchInput));

			// A fixed height and clear:both keep each row on its own line despite its floated
			// children.
			divContainer.Style.Add("height", "30px");
			divContainer.Style.Add("clear", "both");
			divContainer.Style.Add("vertical-align", "top");

			// add OR on match items, but not on last item
			if (_reportFilter.WorkQueueArrivalMatches.Count > 1 && !isLastMatchInput)
			{
				divContainer.Controls.Add(RenderFieldMatchOrLabel());
			}
			return divContainer;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected DropDownList RenderWorkQueueArrivalMatchTypeList(FieldMatch wqArrivalMatch, bool isFirstMatchInput)
		{
			// The shared field is replaced on each call, so after rendering it refers to the last
			// row's dropdown. View state is off, so the selection is rebuilt from Request.Form
			// below. AutoPostBack submits on every change, which lets the value inputs be redrawn
			// for the new type.
			listFilterWorkQueueArrivalMatch = new DropDownList();
			listFilterWorkQueueArrivalMatch.EnableViewState = false;
			listFilterWorkQueueArrivalMatch.CssClass = "dropDown";
			listFilterWorkQueueArrivalMatch.Style.Add("float", "left");
			listFilterWorkQueueArrivalMatch.Style.Add("margin-left", "5px");
			listFilterWorkQueueArrivalMatch.ID = wqaMatchTypePrefix + wqArrivalMatch.Id.ToString("N");
			listFilterWorkQueueArrivalMatch.AutoPostBack = true;

			// For the ArrivalHour key the list gets every ReportFilterTimeMatchType value, with
			// the localized text shown and the enum name as the value. Any other key leaves the
			// list empty.
			switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
			{
				case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
					// "At"
					foreach (ReportFilterTimeMatchType item in Enum.GetValues(typeof(ReportFilterTimeMatchType)))
					{
						listFilterWorkQueueArrivalMatch.Items.Add(new ListItem(((ReportFilterTimeMatchType)item).ToLocalizedString(), item.ToString()));
					}
					break;
			}

			ListItem selectedWQArrivalMatchItem = new ListItem();
			// A value posted under formFieldPrefix plus this ID means the form was submitted. The
			// posted name is looked up in the list and parsed back into the match's TimeMatchType,
			// so the model follows the user's latest choice.
			if (Request.Form[formFieldPrefix + listFilterWorkQueueArrivalMatch.ID] != null)
			{
				// postback, read new value
				selectedWQArrivalMatchItem = listFilterWorkQueueArrivalMatch.Items.FindByValue(Request.Form[formFieldPrefix + listFilterWorkQueueArrivalMatch.ID]);

				switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
				{
					case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
						wqArrivalMatch.TimeMatchType = (ReportFilterTimeMatchType)Enum.Parse(typeof(ReportFilterTimeMatchType), selectedWQArrivalMatchItem.Value);
						break;
				}
			}
			else
			{
				// initial load, set item from current wqarrivalmatch
				if (_reportFilter.IsAdded)
				{
					// On a first load, the stored TimeMatchType is preselected only when the
					// filter is already added. A new filter keeps the empty placeholder item.
					switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
					{
						case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
							selectedWQArrivalMatchItem = listFilterWorkQueueArrivalMatch.Items.FindByValue(wqArrivalMatch.TimeMatchType.ToString());
							break;
					}
				}
			}
			// set value and return
			if (String.IsNullOrEmpty(selectedWQArrivalMatchItem.Value) == false)
			{
				// The placeholder ListItem has an empty Value, so when nothing was posted and the
				// filter is new no selection is set and the dropdown shows its first item.
				listFilterWorkQueueArrivalMatch.SelectedValue = selectedWQArrivalMatchItem.Value;
			}
			return listFilterWorkQueueArrivalMatch;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected HtmlGenericControl RenderWorkQueueArrivalMatchValueInputs(FieldMatch wqArrivalMatch, bool isFirstMatchInput)
		{
			// The inputs are 25px wide for the ArrivalHour key and keep 150px for any other key.
			string inputSpanWidth = "150px";
			Unit lblMatchFieldWidth = Unit.Pixel(250);

			switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
			{
				case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
					inputSpanWidth = "25px";
					break;
			}

			HtmlGenericControl divContainer = new HtmlGenericControl("span");
			HtmlGenericControl controlContainer = new HtmlGenericControl("span");
			controlContainer.Style.Add("margin-left", "5px");

			// Only a match that takes a user value gets inputs. Otherwise the empty span is
			// returned.
			if (wqArrivalMatch.AcceptsUserValue)
			{
				// User can enter own value (apply processing timeframe, etc.)
				WebControl controlInput = new WebControl(HtmlTextWriterTag.Unknown);

				switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
				{
					case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
						// Number box only
						WebNumericEditor numberPicker = new WebNumericEditor();
						// The hour box takes whole numbers 0 to 23 and starts at 12. A stored
						// Value that parses as an integer, such as "8", replaces that default,
						// while empty or non-numeric text keeps 12.
						numberPicker.ClientIDMode = System.Web.UI.ClientIDMode.Static;
						numberPicker.DataMode = NumericDataMode.Int;
						numberPicker.Value = 12;
						numberPicker.MinValue = 0;
						numberPicker.MaxValue = 23;
						int convertInput = 0;
						if (!String.IsNullOrEmpty(wqArrivalMatch.Value) && Int32.TryParse(wqArrivalMatch.Value, out convertInput))
						{
							numberPicker.ValueInt = convertInput;
						}
						controlInput = numberPicker;
						break;
				}

				// The ID is the prefix plus the Guid in "N" form, and Static client ID mode keeps
				// it unchanged in the HTML. This lets the posted hour be matched back to this
				// FieldMatch.
				controlInput.ID = wqaMatchInputPrefix + wqArrivalMatch.Id.ToString("N");
				controlInput.Style.Add("float", "left");
				controlInput.Style.Add("width", inputSpanWidth);
				controlInput.Style.Add("padding", "0");
				controlInput.Style.Add("margin", "0");

				controlContainer.Controls.Add(controlInput);
				divContainer.Controls.Add(controlContainer);

				// concat another when...

				bool matchTypeUsesSecondValue = false;
				// TimeMatchType was already updated from the posted dropdown while this row was
				// built. So choosing Range adds the second box in the same response.
				switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
				{
					case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
						switch (wqArrivalMatch.TimeMatchType)
						{
							case ReportFilterTimeMatchType.Range:
								matchTypeUsesSecondValue = true;
								break;
						}
						break;
				}

				if (matchTypeUsesSecondValue)
				{
					// The localized "and" label floats between the two hour boxes of a range.
					Label lblMatchConcat = new Label();
					lblMatchConcat.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
					lblMatchConcat.CssClass = "labelSmall";
					lblMatchConcat.Style.Add("float", "left");
					lblMatchConcat.Style.Add("padding", "3px 5px 0px 5px");
					divContainer.Controls.Add(lblMatchConcat);

					controlContainer = new HtmlGenericControl("span");
					controlContainer.Style.Add("margin-left", "5px");
					controlInput = new WebControl(HtmlTextWriterTag.Unknown);

					switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
					{
						case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
							// Number box only
							WebNumericEditor numberPicker2 = new WebNumericEditor();
							// The second box reads Value2 and starts at 13, so a new range shows
							// 12 and 13 until stored values replace them. Text that is not an
							// integer keeps 13.
							numberPicker2.ClientIDMode = System.Web.UI.ClientIDMode.Static;
							numberPicker2.DataMode = NumericDataMode.Int;
							numberPicker2.Value = 13;
							numberPicker2.MinValue = 0;
							numberPicker2.MaxValue = 23;
							int convertInput2 = 0;
							if (!String.IsNullOrEmpty(wqArrivalMatch.Value2) && Int32.TryParse(wqArrivalMatch.Value2, out convertInput2))
							{
								numberPicker2.ValueInt = convertInput2;
							}

							controlInput = numberPicker2;
							break;
					}

					// The second prefix keeps this box's ID distinct from the first box of the
					// same match.
					controlInput.ID = wqaMatchInput2Prefix + wqArrivalMatch.Id.ToString("N");
					controlInput.Style.Add("float", "left");
					controlInput.Style.Add("width", inputSpanWidth);
					controlInput.Style.Add("padding", "0");
					controlInput.Style.Add("margin", "0");

					controlContainer.Controls.Add(controlInput);
					divContainer.Controls.Add(controlContainer);
				}
			}
			return divContainer;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected ImageButton RenderRemoveWorkQueueArrivalMatchItemControl(FieldMatch wqArrivalMatch)
		{

			// Same pattern as the timeframe remove button, but with the work queue prefix and
			// event name. This lets the page tell which match list the posted Guid belongs to.
			ImageButton controlRemove = new ImageButton();
			controlRemove.ID = wqaMatchRemovePrefix + wqArrivalMatch.Id.ToString("N");
			controlRemove.PostBackUrl = "?" + wqaEventRemoveFieldMatch + "=" + wqArrivalMatch.Id.ToString("N");
			controlRemove.ImageUrl = "~/Classic/images/delete.png";
			controlRemove.Style.Add("margin-top", "3px");
			controlRemove.Style.Add("float", "left");
			return controlRemove;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected Label RenderWorkQueueArrivalLabel(bool isFirstMatchInput)
		{
			Label lblUsersTextFilter = new Label();
			lblUsersTextFilter.CssClass = "labelSmall";
			lblUsersTextFilter.Style.Add("padding-top", "3px");
			// 21px applies only to a lone first row, which has no remove button. Every other row
			// gets 5px after its button.
			if ((isFirstMatchInput == false) || (isFirstMatchInput && _reportFilter.WorkQueueArrivalMatches.Count > 1))
			{
				lblUsersTextFilter.Style.Add("margin-left", "5px");
			}
			else
			{
				lblUsersTextFilter.Style.Add("margin-left", "21px");
			}
			lblUsersTextFilter.Style.Add("float", "left");
			lblUsersTextFilter.Text = GetLocalResourceObject("SR_MatchInputArrivalHour").ToString();
			return lblUsersTextFilter;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected void listFilterSystemFields_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the chosen system field key on the filter so later rendering reflects the
			// selection.
			_reportFilter.SystemFieldKey = listFilterSystemFields.SelectedValue;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected void ShowAnySystemFieldMatchControls()
		{
			// Unlike the arrival rows, system field rows do not depend on a selected key. Any
			// SystemField filter gets at least one row, and no separator is toggled here.
			if (_reportFilter != null && _reportFilter.Type == ReportFilterType.SystemField)
			{
				panelSystemFieldMatches.Controls.Clear();
				if (_reportFilter.SystemFieldMatches.Count > 0)
				{
					bool isFirst = true;
					// Same 1-based counter as the arrival rows: the row whose position equals
					// Count is the last and gets no OR label.
					int i = 1;
					foreach (var sfMatchItem in _reportFilter.SystemFieldMatches)
					{
						panelSystemFieldMatches.Controls.Add(RenderSystemFieldMatchControlsInContainer(sfMatchItem, isFirst, i == _reportFilter.SystemFieldMatches.Count));
						isFirst = false;
						i++;
					}
				}
				else
				{
					// An empty list gets a new match with a fresh Guid, added to the filter so one
					// row always renders and later requests can find it.
					FieldMatch sfMatchFirstItem = new FieldMatch(Guid.NewGuid());
					_reportFilter.SystemFieldMatches.Add(sfMatchFirstItem);
					panelSystemFieldMatches.Controls.Add(RenderSystemFieldMatchControlsInContainer(sfMatchFirstItem, true, true));
				}
			}
		}
		// -----------------------------------------------------------------------------------------------------------
		protected HtmlGenericControl RenderSystemFieldMatchControlsInContainer(FieldMatch systemFieldMatch, bool isFirstMatchInput, bool isLastMatchInput)
		{
			// Same layout as the arrival rows. The dropdown builder writes any posted match type
			// into the FieldMatch before the value inputs are built.
			HtmlGenericControl divContainer = new HtmlGenericControl("div");
			// remove item
			if (isFirstMatchInput == false || (isFirstMatchInput && _reportFilter.SystemFieldMatches.Count > 1))
			{
				divContainer.Controls.Add(RenderRemoveSystemFieldMatchItemControl(systemFieldMatch));
			}
			// label add 'if..'
			divContainer.Controls.Add(RenderSystemFieldValueLabel(isFirstMatchInput));
			// match list
			divContainer.Controls.Add(RenderSystemFieldMatchTypeList(systemFieldMatch, isFirstMatchInput));
			// blank or value textbox or value & date textbox concat value
			divContainer.Controls.Add(RenderSystemFieldMatchValueInputs(systemFieldMatch, isFirstMatchInput));

			divContainer.Style.Add("height", "30px");
			divContainer.Style.Add("clear", "both");
			divContainer.Style.Add("vertical-align", "top");

			// add OR on match items, but not on last item
			if (_reportFilter.SystemFieldMatches.Count > 1 && !isLastMatchInput)
			{
				divContainer.Controls.Add(RenderFieldMatchOrLabel());
			}
			return divContainer;
		}
		// -----------------------------------------------------------------------------------------------------------
		protected DropDownList RenderSystemFieldMatchTypeList(FieldMatch systemFieldMatch, bool isFirstMatchInput)
		{
			// The list is rebuilt on every request with view state off. The shared field ends up
			// referring to the last row's dropdown.
			listFilterSystemFieldMatch = new DropDownList();
			listFilterSystemFieldMatch.EnableViewState = false;
			listFilterSystemFieldMatch.CssClass = "dropDown";
			listFilterSystemFieldMatch.Style.Add("float", "left");
			listFilterSystemFieldMatch.Style.Add("margin-left", "5px");
			listFilterSystemFieldMatch.ID = sfMatchTypePrefix + systemFieldMatch.Id.ToString("N");
			listFilterSystemFieldMatch.AutoPostBack = true;

			// The offered match types depend on the system field's data type: text, numeric or
			// date enum values. Any other data type leaves the list empty.
			switch (_reportFilter.SystemFieldType)
			{
				case SystemFieldDataType.Text:
					foreach (ReportFilterTextMatchType item in Enum.GetValues(typeof(ReportFilterTextMatchType)))
					{
						listFilterSystemFieldMatch.Items.Add(new ListItem(((ReportFilterTextMatchType)item).ToLocalizedString(), item.ToString()));
					}
					break;
				case SystemFieldDataType.Numeric:
					foreach (ReportFilterNumericMatchType item in Enum.GetValues(typeof(ReportFilterNumericMatchType)))
					{
						listFilterSystemFieldMatch.Items.Add(new ListItem(((ReportFilterNumericMatchType)item).ToLocalizedString(), item.ToString()));
					}
					break;
				case SystemFieldDataType.Date:
					foreach (ReportFilterDateMatchType item in Enum.GetValues(typeof(ReportFilterDateMatchType)))
					{
						string itemText = ((ReportFilterDateMatchType)item).ToLocalizedString();
						// PrevDays, PrevWeeks and Today get expanded item text. The exception is
						// the item currently chosen, which keeps its plain localized text.
						if (item == ReportFilterDateMatchType.PrevDays
							|| item == ReportFilterDateMatchType.PrevWeeks
							|| item == ReportFilterDateMatchType.Today
							)
						{
							// replace any current for value selection in postback
							if (Request.Form[formFieldPrefix + listFilterSystemFieldMatch.ID] != null && Request.Form[formFieldPrefix + listFilterSystemFieldMatch.ID] == item.ToString())
							{
								// ignore 
							}
							else if ((Request.Form[formFieldPrefix + listFilterSystemFieldMatch.ID] == null) && _reportFilter.IsAdded && systemFieldMatch.DateMatchType == item)
							{
								// ignore 
							}
							else
							{
								// The format resource receives the plain localized text as
								// argument 0 and the match type's localized string with the true
								// argument as argument 1.
								itemText = String.Format(GetLocalResourceObject("SR_DateMatchType_FormatForPrev").ToString(), itemText, ((ReportFilterDateMatchType)item).ToLocalizedString(true));
							}
						}
						listFilterSystemFieldMatch.Items.Add(new ListItem(itemText, item.ToString()));
					}
					break;
			}

			ListItem selectedSystemFieldItem = new ListItem();
			// On postback the chosen name is parsed into the enum field for the current data type.
			// Only one of TextMatchType, NumericMatchType or DateMatchType changes.
			if (Request.Form[formFieldPrefix + listFilterSystemFieldMatch.ID] != null)
			{
				// postback, read new value
				selectedSystemFieldItem = listFilterSystemFieldMatch.Items.FindByValue(Request.Form[formFieldPrefix + listFilterSystemFieldMatch.ID]);

				switch (_reportFilter.SystemFieldType)
				{
					case SystemFieldDataType.Text:
						systemFieldMatch.TextMatchType = (ReportFilterTextMatchType)Enum.Parse(typeof(ReportFilterTextMatchType), selectedSystemFieldItem.Value);
						break;
					case SystemFieldDataType.Numeric:
						systemFieldMatch.NumericMatchType = (ReportFilterNumericMatchType)Enum.Parse(typeof(ReportFilterNumericMatchType), selectedSystemFieldItem.Value);
						break;
					case SystemFieldDataType.Date:
						systemFieldMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), selectedSystemFieldItem.Value);
						break;
				}
			}
			else
			{
				// initial load, set item from current systemfieldmatch
				if (_reportFilter.IsAdded)
				{
					// On a first load, only an added filter preselects its stored match type for
					// the field's data type. A new filter keeps the empty placeholder.
					switch (_reportFilter.SystemFieldType)
					{
						case SystemFieldDataType.Text:
							selectedSystemFieldItem = listFilterSystemFieldMatch.Items.FindByValue(systemFieldMatch.TextMatchType.ToString());
							break;
						case SystemFieldDataType.Numeric:
							selectedSystemFieldItem = listFilterSystemFieldMatch.Items.FindByValue(systemFieldMatch.NumericMatchType.ToString());
							break;
						case SystemFieldDataType.Date:
							selectedSystemFieldItem = listFilterSystemFieldMatch.Items.FindByValue(systemFieldMatch.DateMatchType.ToString());
							break;
					}
				}
			}
			// set value and return
			if (String.IsNullOrEmpty(selectedSystemFieldItem.Value) == false)
			{
				// The selection is set only when a posted or stored value was found. The empty
				// placeholder leaves the list on its first item.
				listFilterSystemFieldMatch.SelectedValue = selectedSystemFieldItem.Value;
			}
			return listFilterSystemFieldMatch;
		}
		#endregion
	}
}
