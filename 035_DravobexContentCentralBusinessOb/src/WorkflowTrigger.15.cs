/*
 * Builds the ASP.NET Web Forms controls that let a user edit a workflow trigger. These include
 * match-type drop-downs, a two-list choice picker, value and range editors, and age, interval and
 * delay inputs for a document type field. Each Render method appends labels and inputs to the
 * container passed as UI. It first selects the value stored on the trigger, then replaces it with
 * any value found in postBackData under the control's ID, so input posted in this request wins
 * over saved state. RenderContentAgeAndContentDelayOptions chains the other renderers in a fixed
 * order, with GenerateRule between sections, and each drop-down's current selection decides what
 * is rendered after it. Trigger.SessionDocTypeFieldString records which field and scope were last
 * rendered, so the choice lists can drop view state left over from a different field.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using EntitySpaces.DynamicQuery;
using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		//	TriggerType Abstract Base Class
		//	================================================================================
		public abstract partial class TriggerType
		{
			//	protected methods
			//	================================================================================
			protected void RenderDocTypeFieldValueSelector(NameValueCollection postBackData, Control UI)
			{
				// The key is the field id in "N" format (32 hex digits, no hyphens) followed by
				// the scope name. DocTypeFieldId must have a value here, because reading Value on
				// an empty nullable throws. The choice selector compares this key with the
				// previous one, and the key is stored at the end of this method.
				string newSessionDocTypeFieldString = Trigger.DocTypeFieldId.Value.ToString("N") + ScopeType.ToString();

				// A field that uses an entry list always gets the choice picker, whatever its data
				// type; DataTypeEnum is only consulted when no entry list is used.
				if (Trigger.UpToDocTypeFieldByDocTypeFieldId.UseEntryList.Value)
				{
					//	Choices Selector
					//	----------------------------------------
					RenderDocTypeFieldChoiceSelector(UI, newSessionDocTypeFieldString);
				}
				else
				{
					//	determine what type of value selector to display
					switch (Trigger.UpToDocTypeFieldByDocTypeFieldId.DataTypeEnum)
					{
						//	hidden is not possible for this value so there's no code for it
						//	------------------------------------------------------------

						case DocTypeFieldDataType.Text:
							//	Text Type selector
							//	----------------------------------------
							Label label = new Label();

							// Each data type branch follows the same steps: add a caption label,
							// build an auto-posting match-type list, pick its value, add it to UI,
							// then render the editor that the chosen match type needs.
							label.ID = "labelIdDocTypeFieldTextType";
							label.CssClass = "labelMedium";
							label.Text = LocalizedResources.SR_FieldMatchTypeColon + "&nbsp;";
							UI.Controls.Add(label);

							DropDownList list = new DropDownList();

							// This ID is also the key looked up in postBackData below, so the
							// posted selection can be matched back to this list.
							list.ID = IdDocTypeFieldTextType;
							list.CssClass = "dropDownNoMargin";
							list.EnableViewState = false;
							// AutoPostBack makes a change of match type post back at once, so the
							// editor rendered under the list is rebuilt for the new choice.
							list.AutoPostBack = true;

							// Only enum values given a name in the switch become items; for text
							// fields that is just Equals, so the list has a single entry.
							foreach (DocTypeFieldTextType value in Enum.GetValues(typeof(DocTypeFieldTextType)))
							{
								string name = "";
								switch (value)
								{
									case DocTypeFieldTextType.Equals:									{ name = LocalizedResources.SR_Equals; break; }

										//	exclusion of any other values in this enum is deliberate
								}
								if (!string.IsNullOrEmpty(name))
								{
									list.Items.Add(new ListItem(name, value.ToString()));
								}
							}

							//	select the currently selected item in the enum
							list.SelectedValue = DocTypeFieldTextEnum.ToString();

							//	select the posted selected item in the enum
							if (postBackData[IdDocTypeFieldTextType] != null)
							{
								list.SelectedValue = postBackData[IdDocTypeFieldTextType];
							}

							UI.Controls.Add(list);

							// GenerateRule and the equals editor are rendered only when Equals is
							// the selection, which with one item is always the case once a value
							// is selected.
							if (list.SelectedValue == DocTypeFieldTextType.Equals.ToString())
							{
								GenerateRule(UI);

								RenderDocTypeFieldValueEqualsSelector(postBackData, UI);
							}
							break;

						case DocTypeFieldDataType.Numeric:
							//	Numeric Type selector
							//	----------------------------------------
							label = new Label();

							label.ID = "labelIdDocTypeFieldNumericType";
							label.CssClass = "labelMedium";
							label.Text = LocalizedResources.SR_FieldMatchTypeColon + "&nbsp;";
							UI.Controls.Add(label);

							list = new DropDownList();

							list.ID = IdDocTypeFieldNumericType;
							list.CssClass = "dropDownNoMargin";
							list.EnableViewState = false;
							list.AutoPostBack = true;

							foreach (DocTypeFieldNumericType value in Enum.GetValues(typeof(DocTypeFieldNumericType)))
							{
								string name = "";
								switch (value)
								{
									case DocTypeFieldNumericType.Equals:			{ name = LocalizedResources.SR_Equals; break; }
									case DocTypeFieldNumericType.Range:				{ name = LocalizedResources.SR_Range; break; }

										//	exclusion of any other values in this enum is deliberate
								}
								if (!string.IsNullOrEmpty(name))
								{
									list.Items.Add(new ListItem(name, value.ToString()));
								}
							}

							//	select the currently selected item in the enum
							list.SelectedValue = DocTypeFieldNumericEnum.ToString();

							//	select the posted selected item in the enum
							if (postBackData[IdDocTypeFieldNumericType] != null)
							{
								list.SelectedValue = postBackData[IdDocTypeFieldNumericType];
							}

							UI.Controls.Add(list);

							// Unlike the text branch, the rule here is drawn before either editor,
							// and a selection other than Equals or Range would leave nothing after
							// it.
							GenerateRule(UI);
							if (list.SelectedValue == DocTypeFieldNumericType.Equals.ToString())
							{
								RenderDocTypeFieldValueEqualsSelector(postBackData, UI);
							}
							else if (list.SelectedValue == DocTypeFieldNumericType.Range.ToString())
							{
								RenderDocTypeFieldValueRangeSelector(postBackData, UI);
							}
							break;

						case DocTypeFieldDataType.Date:
							//	Date Type selector
							//	----------------------------------------
							label = new Label();

							label.ID = "labelIdDocTypeFieldDateType";
							label.CssClass = "labelMedium";
							label.Text = LocalizedResources.SR_FieldMatchTypeColon + "&nbsp;";
							UI.Controls.Add(label);

							list = new DropDownList();

							list.ID = IdDocTypeFieldDateType;
							list.CssClass = "dropDownNoMargin";
							list.EnableViewState = false;
							list.AutoPostBack = true;

							foreach (DocTypeFieldDateType value in Enum.GetValues(typeof(DocTypeFieldDateType)))
							{
								string name = "";
								switch (value)
								{
									// Six date match types are offered; the two PlusOffset kinds
									// need an offset in days, Equals needs a value, and the three
									// plain comparisons against the current date need no further
									// input.
									case DocTypeFieldDateType.LessThanOrEqualToCurrentPlusOffset:	{ name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_LessEqualCurrentPlusOffset; break; }
									case DocTypeFieldDateType.LessThanOrEqualToCurrent:				{ name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_LessEqualCurrent; break; }
									case DocTypeFieldDateType.GreaterThanOrEqualToCurrentPlusOffset: { name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_GreaterEqualCurrentPlusOffset; break; }
									case DocTypeFieldDateType.GreaterThanOrEqualToCurrent:			{ name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_GreaterEqualCurrent; break; }
									case DocTypeFieldDateType.EqualToCurrent:						{ name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldValueSelector_EqualCurrent; break; }
									case DocTypeFieldDateType.Equals:								{ name = LocalizedResources.SR_Equals; break; }

										//	all the other values are deliberately ommited
								}
								if (!string.IsNullOrEmpty(name))
								{
									list.Items.Add(new ListItem(name, value.ToString()));
								}
							}

							//	select the currently selected item in the enum
							list.SelectedValue = DocTypeFieldDateEnum.ToString();

							//	select the posted selected item in the enum
							if (postBackData[IdDocTypeFieldDateType] != null)
							{
								list.SelectedValue = postBackData[IdDocTypeFieldDateType];
							}

							UI.Controls.Add(list);

							// The selected value is either an item value produced by
							// value.ToString() or the posted string, so Enum.Parse turns it back
							// into the enum; a posted string that names no member makes Parse
							// throw.
							DocTypeFieldDateType docTypeFieldDateTypeEnum = (DocTypeFieldDateType) Enum.Parse(typeof(DocTypeFieldDateType), list.SelectedValue);
							// Only Equals and the two offset kinds render more controls; for the
							// other three kinds the match-type list is the last control in this
							// section.
							switch (docTypeFieldDateTypeEnum)
							{
								case DocTypeFieldDateType.Equals:
									GenerateRule(UI);
									RenderDocTypeFieldValueEqualsSelector(postBackData, UI);
									break;

								case DocTypeFieldDateType.LessThanOrEqualToCurrentPlusOffset:
								case DocTypeFieldDateType.GreaterThanOrEqualToCurrentPlusOffset:
									GenerateRule(UI);
									RenderDocTypeFieldDateValueOffsetSelector(postBackData, UI);
									break;
							}
							break;
					}
				}
				// Storing the key after rendering means the next render compares against this
				// field and scope, which lets the choice lists detect a change of field.
				Trigger.SessionDocTypeFieldString = newSessionDocTypeFieldString;
			}

			protected void RenderDocTypeFieldChoiceSelector(Control UI, string newSessionDocTypeFieldString)
			{
				HtmlGenericControl divChoicesAvailable = new HtmlGenericControl("div");

				divChoicesAvailable.ID = "divIdDocTypeFieldChoicesAvailable";
				divChoicesAvailable.Attributes.Add("style", "float:left");

				Label label = new Label();
				label.ID = "labelIdDocTypeFieldChoicesAvailable";
				label.CssClass = "labelMedium";
				label.Text = LocalizedResources.SR_AvailableChoices;
				divChoicesAvailable.Controls.Add(label);

				GenerateBreak(divChoicesAvailable);

				ListBox listChoicesAvailable = new ListBox();

				listChoicesAvailable.ID = IdDocTypeFieldChoicesAvailable;

				// When the field or scope differs from the last render, view state is turned off
				// for this list so items saved for the previous field are not restored into it.
				if (Trigger.SessionDocTypeFieldString != newSessionDocTypeFieldString)
				{
					listChoicesAvailable.EnableViewState = false;
				}

				listChoicesAvailable.SelectionMode = ListSelectionMode.Multiple;
				listChoicesAvailable.Rows = 10;
				listChoicesAvailable.CssClass = "listBoxNoMargin";
				listChoicesAvailable.Width = 200;
				listChoicesAvailable.Height = 218;

				//	the items that are currently selected are to be excluded from the list
				ListItem[] currentlySelectedItems = new ListItem[0];
				// Builds an array of ListItems from the selected choice strings, growing it by one
				// slot per string; with two selected choices it is resized twice and ends with
				// length 2.
				foreach (string currSelectedField in DocTypeFieldChoicesSelected)
				{
					Array.Resize(ref currentlySelectedItems, currentlySelectedItems.Length + 1);

					currentlySelectedItems[currentlySelectedItems.Length - 1] = new ListItem(currSelectedField);
				}

				// The same array is passed here and later added to the selected list, so both
				// lists are derived from DocTypeFieldChoicesSelected on every render.
				listChoicesAvailable.Items.AddRange(GetDocTypeFieldChoicesAvailable(currentlySelectedItems));

				//	SortListItems() sorts this list
				WorkflowRule.SortListItems(listChoicesAvailable.Items);

				divChoicesAvailable.Controls.Add(listChoicesAvailable);

				UI.Controls.Add(divChoicesAvailable);

				//	render the add and remove images
				HtmlGenericControl divImages = new HtmlGenericControl("div");

				divImages.ID = "divImagesIdDocTypeFieldChoicesSelected";
				// The three divs float side by side; the 90px top padding places the arrow buttons
				// partway down the 218px-high lists.
				divImages.Attributes.Add("style", "margin-left:20px;padding-top:90px;float:left");

				ImageButton imageButton = new ImageButton();

				imageButton.ID = "ibAddIdDocTypeFieldChoicesSelected";
				imageButton.BorderWidth = 0;
				imageButton.ImageUrl = "~/Classic/images/arrowR32.png";
				// Clicking the right arrow posts back and runs ibAddDocTypeFieldChoice_Click; this
				// method only draws the lists as they stand when it is called.
				imageButton.Click += ibAddDocTypeFieldChoice_Click;
				divImages.Controls.Add(imageButton);

				GenerateBreak(divImages);

				imageButton = new ImageButton();

				imageButton.ID = "ibRemoveIdDocTypeFieldChoicesSelected";
				imageButton.BorderWidth = 0;
				imageButton.ImageUrl = "~/Classic/images/arrowL32.png";
				// The left arrow runs ibRemoveDocTypeFieldChoice_Click.
				imageButton.Click += ibRemoveDocTypeFieldChoice_Click;
				divImages.Controls.Add(imageButton);

				UI.Controls.Add(divImages);

				//	Choices Selected
				//	----------------------------------------
				HtmlGenericControl divChoicesSelected = new HtmlGenericControl("div");

				divChoicesSelected.ID = "divIdDocTypeFieldChoicesSelected";
				divChoicesSelected.Attributes.Add("style", "margin-left:20px;float:left;margin-bottom:10px");

				label = new Label();
				label.ID = "labelIdDocTypeFieldChoicesSelected";
				label.CssClass = "labelMedium";
				label.Text = LocalizedResources.SR_SelectedChoices;
				divChoicesSelected.Controls.Add(label);

				GenerateBreak(divChoicesSelected);

				ListBox listChoicesSelected = new ListBox();

				listChoicesSelected.ID = IdDocTypeFieldChoicesSelected;

				// Same rule as the available list: a change of field or scope drops this list's
				// saved view state.
				if (Trigger.SessionDocTypeFieldString != newSessionDocTypeFieldString)
				{
					listChoicesSelected.EnableViewState = false;
				}

				listChoicesSelected.SelectionMode = ListSelectionMode.Multiple;
				listChoicesSelected.Rows = 10;
				listChoicesSelected.CssClass = "listBoxNoMargin";
				listChoicesSelected.Width = 200;
				listChoicesSelected.Height = 218;

				listChoicesSelected.Items.AddRange(currentlySelectedItems);

				//	SortListItems() sorts this list
				WorkflowRule.SortListItems(listChoicesSelected.Items);

				divChoicesSelected.Controls.Add(listChoicesSelected);

				UI.Controls.Add(divChoicesSelected);
			}

			protected void RenderDocTypeFieldDateValueOffsetSelector(NameValueCollection postBackData, Control UI)
			{
				Label label = new Label();
				label.ID = "labelIdDocTypeFieldDateValueOffset";
				label.CssClass = "labelMedium";
				label.Text = LocalizedResources.SR_OffsetDaysColon + "&nbsp;";
				UI.Controls.Add(label);

				WebNumericEditor numericEditorOffset = new WebNumericEditor();

				// Static client ID mode makes the rendered id equal IdDocTypeFieldDateValueOffset,
				// the same key this method reads from postBackData.
				numericEditorOffset.ClientIDMode = ClientIDMode.Static;
				numericEditorOffset.ID = IdDocTypeFieldDateValueOffset;
				numericEditorOffset.CssClass = "textBoxNoMargin";
				numericEditorOffset.EnableViewState = false;
				numericEditorOffset.DataMode = NumericDataMode.Int;
				// Five characters allow a sign plus four digits, matching the range -9999 to 9999
				// set below.
				numericEditorOffset.MaxLength = 5;
				numericEditorOffset.MinValue = -9999;
				numericEditorOffset.MaxValue = 9999;
				// The offset defaults to 1 day. A stored offset replaces it, and a posted value
				// replaces both.
				numericEditorOffset.ValueInt = 1;
				numericEditorOffset.Width = 34;
				numericEditorOffset.Height = 22;
				numericEditorOffset.Style.Add(HtmlTextWriterStyle.PaddingTop, "2px");

				if (DocTypeFieldDateValueOffset != null)
				{
					numericEditorOffset.ValueInt = (int) DocTypeFieldDateValueOffset;
				}

				//	if this is a postback check to see if the value has been posted back
				if (postBackData[IdDocTypeFieldDateValueOffset] != null)
				{
					//	NumberStyles.Integer doesn't include NumberStyles.AllowThousands which means
					//	if you enter anything with thousands separators it blows up
					NumberStyles ns = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands;
					// Parsing uses the current culture's separators, so with a comma as separator
					// " -1,000 " yields -1000; text that still fails to parse makes Int32.Parse
					// throw a FormatException.
					numericEditorOffset.ValueInt = Int32.Parse(postBackData[IdDocTypeFieldDateValueOffset], ns);
				}

				UI.Controls.Add(numericEditorOffset);
			}

			protected void RenderDocTypeFieldValueEqualsSelector(NameValueCollection postBackData, Control UI)
			{
				Label label = new Label();

				label.ID = "labelIdDocTypeFieldValue";
				label.CssClass = "labelMedium";
				label.Text = LocalizedResources.SR_FieldValueColon + "&nbsp;";
				UI.Controls.Add(label);

				//	text input
				WebControl valueEqualToWebControl = Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.CreateControl(UI.Page, UI, IdDocTypeFieldValue, false);
				valueEqualToWebControl.CssClass = "textBoxNoMargin";
				valueEqualToWebControl.EnableViewState = false;
				// The text is set through the helper, not the returned control. The stored value
				// is applied first, then replaced by any posted text.
				Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text = DocTypeFieldValue;

				if (postBackData[IdDocTypeFieldValue] != null)
				{
					Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text = postBackData[IdDocTypeFieldValue];
				}
			}

			protected void RenderDocTypeFieldValueRangeSelector(NameValueCollection postBackData, Control UI)
			{
				Label label = new Label();

				label.ID = "labelIdDocTypeFieldNumericRangeFromAndIncluding";
				label.CssClass = "labelMedium";
				label.Text = LocalizedResources.SR_FromAndIncludingColon + "&nbsp;";
				UI.Controls.Add(label);

				//	text input
				WebControl testNumericRangeFromAndIncludingWebControl = Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.CreateControl(UI.Page, UI, IdDocTypeFieldNumericRangeFromAndIncluding, false);
				testNumericRangeFromAndIncludingWebControl.CssClass = "textBoxNoMargin";
				testNumericRangeFromAndIncludingWebControl.EnableViewState = false;

				if (DocTypeFieldNumericRangeFromAndIncluding != null)
				{
					// The stored bound is converted with ToString() in the current culture.
					Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text = DocTypeFieldNumericRangeFromAndIncluding.Value.ToString();
				}

				if (postBackData[IdDocTypeFieldNumericRangeFromAndIncluding] != null)
				{
					Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text = postBackData[IdDocTypeFieldNumericRangeFromAndIncluding];
				}

				label = new Label();

				label.ID = "labelIdDocTypeFieldNumericRangeToAndIncluding";
				label.CssClass = "labelMedium";
				// The leading non-breaking spaces separate the To label from the From input on the
				// same line.
				label.Text = "&nbsp;&nbsp;" + LocalizedResources.SR_ToAndIncludingColon + "&nbsp;";
				UI.Controls.Add(label);

				//	text input
				WebControl testNumericRangeToAndIncludingWebControl = Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.CreateControl(UI.Page, UI, IdDocTypeFieldNumericRangeToAndIncluding, false);
				testNumericRangeToAndIncludingWebControl.CssClass = "textBoxNoMargin";
				testNumericRangeToAndIncludingWebControl.EnableViewState = false;

				if (DocTypeFieldNumericRangeToAndIncluding != null)
				{
					Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text = DocTypeFieldNumericRangeToAndIncluding.Value.ToString();
				}

				if (postBackData[IdDocTypeFieldNumericRangeToAndIncluding] != null)
				{
					Trigger.UpToDocTypeFieldByDocTypeFieldId.WebControl.Text = postBackData[IdDocTypeFieldNumericRangeToAndIncluding];
				}
			}

			protected void RenderContentAgeTypeDropDown(NameValueCollection postBackData, Control UI)
			{
				Label label = new Label();

				label.ID = "labelIdContentAgeType";
				label.CssClass = "labelMedium";
				label.Text = LocalizedResources.SR_AgeTypeColon + "&nbsp;";
				UI.Controls.Add(label);

				DropDownList list = new DropDownList();

				list.ID = IdContentAgeType;
				list.CssClass = "dropDownNoMargin";
				// This list has no AutoPostBack, so changing the age type does not re-render
				// anything; it is only read when the form is posted.
				list.EnableViewState = false;

				// Three content age types get a name: creation age, current major/minor version
				// age and current major version age. Any other enum value is left out of the list.
				foreach (ContentAgeType value in Enum.GetValues(typeof(ContentAgeType)))
				{
					string name = "";
					switch (value)
					{
						case ContentAgeType.Created:
						{
							name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_Age;
							break;
						}

						case ContentAgeType.CurrentMajorMinorVersion:
						{
							name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_AgeMajorMinor;
							break;
						}

						case ContentAgeType.CurrentMajorVersion:
						{
							name = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentAgeTypeDropDown_AgeMajor;
							break;
						}
					}
					if (!string.IsNullOrEmpty(name))
					{
						list.Items.Add(new ListItem(name, value.ToString()));
					}
				}

				list.SelectedValue = ContentAgeTypeEnum.ToString();

				if (postBackData[IdContentAgeType] != null)
				{
					list.SelectedValue = postBackData[IdContentAgeType];
				}

				UI.Controls.Add(list);
			}

			protected void RenderAgeSelector(NameValueCollection postBackData, Control UI, string ageLabel)
			{
				Label label = new Label();

				label.ID = "labelIdAgeInterval";
				label.CssClass = "labelMedium";
				label.Text = ageLabel + ":&nbsp;";
				UI.Controls.Add(label);

				WebNumericEditor numericEditorAgeMultiplier = new WebNumericEditor();

				numericEditorAgeMultiplier.ClientIDMode = ClientIDMode.Static;
				numericEditorAgeMultiplier.ID = IdAgeMultiplier;
				numericEditorAgeMultiplier.CssClass = "textBoxNoMargin";
				numericEditorAgeMultiplier.EnableViewState = false;
				numericEditorAgeMultiplier.DataMode = NumericDataMode.Int;
				// The multiplier is an integer from 1 to 999, so three characters suffice; it
				// defaults to 1 when nothing is stored or posted.
				numericEditorAgeMultiplier.MaxLength = 3;
				numericEditorAgeMultiplier.MinValue = 1;
				numericEditorAgeMultiplier.MaxValue = 999;
				numericEditorAgeMultiplier.ValueInt = 1;
				numericEditorAgeMultiplier.Width = 25;
				numericEditorAgeMultiplier.Height = 22;
				numericEditorAgeMultiplier.Style.Add(HtmlTextWriterStyle.PaddingTop, "2px");

				if (AgeMultiplier != null)
				{
					numericEditorAgeMultiplier.ValueInt = (int) AgeMultiplier;
				}

				//	if this is a postback check to see if the value has been posted back
				if (postBackData[IdAgeMultiplier] != null)
				{
					// This parse uses int.Parse's default integer style, so unlike the offset
					// editor it accepts no thousands separators, and a non-numeric posted value
					// throws.
					numericEditorAgeMultiplier.ValueInt = int.Parse(postBackData[IdAgeMultiplier]);
				}

				UI.Controls.Add(numericEditorAgeMultiplier);

				DropDownList list = new DropDownList();

				list.ID = IdAgeInterval;
				list.CssClass = "dropDownNoMargin";
				list.EnableViewState = false;
				list.Attributes.Add("style", "margin-left:2px");

				AddAgeIntervalTypesToList(list);

				// The interval defaults to Year, then AgeInterval replaces it if set, then a
				// posted value replaces it again. For example, multiplier 3 with Month stored
				// shows "3" and Month.
				list.SelectedValue = WorkflowRule.AgeIntervalType.Year.ToString();

				//	override it if the value exists
				if (AgeInterval.HasValue)
				{
					list.SelectedValue = AgeInterval.Value.ToString();
				}

				if (postBackData[IdAgeInterval] != null)
				{
					list.SelectedValue = postBackData[IdAgeInterval];
				}

				UI.Controls.Add(list);
			}

			/// <summary>
			/// Fills the list with every AgeIntervalType except Hour, using the localized name as
			/// text and the enum name as value.
			/// </summary>
			protected void AddAgeIntervalTypesToList(DropDownList list)
			{
				foreach (WorkflowRule.AgeIntervalType type in Enum.GetValues(typeof(WorkflowRule.AgeIntervalType)))
				{
					if (type != WorkflowRule.AgeIntervalType.Hour)
					{
						// The boolean result of TryToLocalizedString is ignored; an item is added
						// only when the returned name is non-empty, so a value without a localized
						// name is skipped.
						EnumExtensions.TryToLocalizedString<WorkflowRule.AgeIntervalType>(type, true, out string name);
						if (!string.IsNullOrEmpty(name))
						{
							list.Items.Add(new ListItem(name, type.ToString()));
						}
					}
				}
			}
			protected void RenderContentAgeAndContentDelayOptions(NameValueCollection postBackData, Control UI, string ageLabel)
			{
				// For a DocType scope, the field section appears only if the document type has
				// fields; Catalog and Global scopes require global fields instead. Any other scope
				// skips straight to the age controls.
				if (ScopeType == WorkflowRule.ScopeType.DocType)
				{
					if (DocTypeHasDocTypeFields)
					{
						// The evaluation drop-down decides how far this section goes: None stops
						// after it, any other value adds the field drop-down, and Selected also
						// adds the value selector for that field.
						DropDownList list = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
						GenerateRule(UI);
						if (list.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
						{
							RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
							GenerateRule(UI);
							if (list.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
							{
								RenderDocTypeFieldValueSelector(postBackData, UI);
								GenerateRule(UI);
							}
						}
					}
				}
				else if (ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global)
				{
					if (SystemHasGlobalFields)
					{
						DropDownList list = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
						GenerateRule(UI);
						if (list.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
						{
							// This call differs from the DocType branch only in its fourth
							// argument, true instead of false.
							RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
							GenerateRule(UI);
							if (list.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
							{
								RenderDocTypeFieldValueSelector(postBackData, UI);
								GenerateRule(UI);
							}
						}
					}
				}

				// The content age type choice is only shown for documents; the age selector and
				// schedule selector below are rendered for every object type.
				if (ObjectType == WorkflowRule.ObjectType.Document)
				{
					RenderContentAgeTypeDropDown(postBackData, UI);
					GenerateRule(UI);
				}

				RenderAgeSelector(postBackData, UI, ageLabel);
				GenerateRule(UI);

				// The schedule selector is the last control, with no rule after it.
				RenderScheduleSelector(postBackData, UI, true);
			}

			protected void RenderContentAgeOptions(NameValueCollection postBackData, Control UI)
			{
				// Content age and content delay share one layout and differ only in the caption
				// passed as ageLabel.
				RenderContentAgeAndContentDelayOptions(postBackData, UI, LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentAgeOptions_MinimumAge);
			}

			protected void RenderContentDelayOptions(NameValueCollection postBackData, Control UI)
			{
				// Uses the "no content added within" caption for the same age multiplier and
				// interval controls.
				RenderContentAgeAndContentDelayOptions(postBackData, UI, LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentDelayOptions_NoContentAddedWithin);
			}
			
		} //	END TriggerType Abstract Class
    }
