/*
 * Code-behind for an admin page that adds or edits one element of an export data template. An
 * element is a document field with an optional length/fill or date format, a system field key,
 * literal text, or a special character stored as "Custom(...)". OnInit decides between edit and
 * add, loads the element and its parent template, and picks the sequence number for a new element.
 * On the first request OnLoad fills the read-only template summary and the two field lists, then
 * sets the radios and panels to match the element being edited. The CheckedChanged handlers keep
 * one content kind and one panel visible, and ibApply_Click rebuilds the element's strings from
 * whichever panel is visible before saving and redirecting.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin.Workflow
{
    public class AdminWorkflowCreateExportTemplateElement : ExportDataBasePage
    {
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label LabelTemplateName;
        protected Label displayTemplateName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTemplateDescription;
        protected Label LabelTemplateDescription;
        protected Label displayTemplateDescription;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTemplateType;
        protected Label labelFileTypeTemplateType;
        protected Label displayTemplateType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFileFileType;
        protected Label labelFileType;
        protected Label displayFileType;
        protected Label labelCatalog;
        protected Label displayCatalog;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected Label labelCatalogDescription;
        protected Label displayCatalogDescription;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLabelDocType;
        protected Label labelDocType;
        protected Label displayDocType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected Label labelDocTypeDescription;
        protected Label displayDocTypeDescription;
        protected Label labelElementDescription;
        protected TextBox displayElementDescription;
        protected Label labelContentType;
        protected RadioButton radioField;
        protected RadioButton radioText;
        protected RadioButton radioSystemField;
        protected RadioButton radioSpecialCharacter;
        protected Panel panelFieldContent;
        protected Label labelField;
        protected DropDownList listFields;
        protected Label labelFormat;
        protected CheckBox checkFixedLength;
        protected Infragistics.Web.UI.EditorControls.WebNumericEditor igwneLength;
        protected Label labelFillChar;
        protected TextBox igtxtFillChar;
        protected RadioButton radioLeftFill;
        protected RadioButton radioRightFill;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDateFormat;
        protected CheckBox checkDateFormat;
        protected TextBox igtxtDateFormat;
        protected Panel panelTextContent;
        protected Label labelText;
        protected TextBox textData;
        protected Panel panelSystemFieldContent;
        protected Label labelSystemField;
        protected DropDownList listSystemFields;
        protected Panel panelSpecialCharacterContent;
        protected Label labelSpecialCharacter;
        protected RadioButton radioNewline;
        protected RadioButton radioTab;
        protected RadioButton radioSpace;
        protected RadioButton radioCustom;
        protected Label labelCustomDecimalAsciiValue;
        protected TextBox uxCustomDecimalAsciiValue;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// These three fields are replaced in OnInit on each request, because the page object is
        /// new for every request. In add mode editElement ends up null, and that null is how OnLoad
        /// and ibApply_Click tell add from edit.
        /// </summary>
        private ExportDataElement editElement = new ExportDataElement();
        private ExportDataTemplate template = new ExportDataTemplate();
        private ExportDataElement newElement = new ExportDataElement();

        /// <summary>
        /// This runs before OnLoad and before postback event handlers, so editElement, template and
        /// newElement are ready when OnLoad fills the form or ibApply_Click saves.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ExportDataTemplates;
            base.OnInit(e);

            //determine if edit or add
            editElement = new ExportDataElement();
            template = new ExportDataTemplate();
            newElement = new ExportDataElement();
            // Edit mode applies only when an "id" query value is present and loads a row. Any
            // other case falls through to add mode, where the parent template id comes from
            // session.
            if (Request.QueryString["id"] != null && editElement.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                // this is for edit, don't do anything here, just in onload event
                template.LoadByPrimaryKey(editElement.ExportDataTemplateId.Value);
            }
            else
            {
                // this is for add, so get the parent template
                editElement = null;
                object parm = null;
                parm = Session["parmAdminExportData_ExportDataTemplateId_string"];
                if (parm != null)
                {
                    // The session value is stored as a string and is parsed into a Guid here.
                    var exportDataTemplateId = new Guid((string)parm);
                    template.LoadByPrimaryKey(exportDataTemplateId);
                }
                else
                {
                    template = null;
                }
            }
            // we need to figure out the sequence, so load up elements for this template and increment
            if (editElement == null)
            {
                newElement.ExportDataTemplateId = template.Id;
                var exportDataElementCollection = new ExportDataElementCollection();
                if (exportDataElementCollection.LoadByTemplateId(template.Id.Value))
                {
                    newElement.Sequence = exportDataElementCollection.Count + 1;
                }
                else
                {
                    newElement.Sequence = 1;
                }
            }
        }

        /// <summary>
        /// The controls are filled only on the first GET. On postbacks the values the user changed
        /// are left as they are, and the event handlers adjust the panels.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                // File is only the starting value. It is replaced from the template whenever a
                // template was loaded.
                var templateType = ExportDataTemplateTemplateType.File;
                if (template != null)
                {
                    displayTemplateName.Text = template.Name;
                    if (template.Description != null && template.Description.Length > 0)
                    {
                        displayTemplateDescription.Text = template.Description;
                    }
                    else
                    {
                        trTemplateDescription.Visible = false;
                    }

                    DisplayCatalogAndDocType(template.CatalogId, displayCatalog, displayCatalogDescription, trCatalogDescription, template.DocTypeId, displayDocType, displayDocTypeDescription, trDocTypeDescription);

                    // The template type drives whether the file-type row is shown, and the CSV
                    // check below.
                    templateType = SetTableAndSectionVisibilityAndReturnTemplateType();
                    bool isFile = templateType == ExportDataTemplateTemplateType.File;
                    displayTemplateType.Text = templateType.GetLocalizedDescription();
                    trFileFileType.Visible = isFile;
                    if (isFile)
                    {
                        displayFileType.Text = template.FileType;
                    }

                    // Both lists must be filled before the edit branch, because that branch
                    // selects saved values with FindByValue.
                    FillListFields(template.CatalogId, template.DocTypeId);
                    FillListSystemFields();
                    // The field panel is the default content kind for a new element. The edit
                    // branch below may switch to another panel.
                    panelFieldContent.Visible = true;

                    // CSV export doesn't support Custom Decimal ASCII Value Entry
                    if(isFile && template.FileType.Equals("CSV"))
                    {
                        // A CSV file template hides the special-character option, so a Custom(...)
                        // element cannot be chosen for it.
                        radioSpecialCharacter.Visible = false;
                    }
                }


                // The content kind is inferred from which of the element's columns is set. A
                // document field id is checked first, then a system field key, and anything else
                // is treated as text or a special character.
                if (editElement != null)
                {
                    displayElementDescription.Text = editElement.Description;

                    if (editElement.DocTypeFieldId.HasValue)
                    {
                        if (editElement.DocTypeFieldId.HasValue)
                        {
                            radioField.Checked = true;
                            radioText.Checked = false;
                            radioSpecialCharacter.Checked = false;
                            radioSystemField.Checked = false;

                            panelFieldContent.Visible = true;
                            panelSpecialCharacterContent.Visible = false;
                            panelTextContent.Visible = false;
                            panelSystemFieldContent.Visible = false;

                            ListItemCollection items = listFields.Items;
                            // Options use the field Guid string as their value. If the saved field
                            // is no longer in the list, the first option set by FillListFields
                            // stays selected.
                            var item = items.FindByValue(editElement.DocTypeFieldId.Value.ToString());
                            if (item != null)
                            {
                                listFields.SelectedValue = item.Value;
                            }

                            // The saved format is parsed back into the controls. "Length(" is 7
                            // characters and "DateFormat(" is 11, so each parser receives the
                            // position just after the opening parenthesis.
                            if (editElement.Format != null && editElement.Format.Length > 0)
                            {
                                int index = editElement.Format.IndexOf("Length(");
                                if (index != -1)
                                {
                                    ParseLength(index + 7);
                                }

                                // The date-format row is shown only when the saved field's data
                                // type is Date, matching what listFields_SelectedIndexChanged does
                                // when the selection changes.
                                var docTypeField = new DocTypeField();
                                docTypeField.LoadByPrimaryKey(editElement.DocTypeFieldId.Value);

                                if (docTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                                {
                                    trDateFormat.Visible = true;
                                    index = editElement.Format.IndexOf("DateFormat(");
                                    if (index != -1)
                                    {
                                        ParseDateFormat(index + 11);
                                    }
                                }
                                else
                                {
                                    trDateFormat.Visible = false;
                                }
                            }

                            return;
                        }
                    }
                    else if (!string.IsNullOrEmpty(editElement.SystemFieldKey))
                    {
                        radioField.Checked = false;
                        radioText.Checked = false;
                        radioSystemField.Checked = true;
                        radioSpecialCharacter.Checked = false;

                        panelTextContent.Visible = false;
                        panelFieldContent.Visible = false;
                        panelSpecialCharacterContent.Visible = false;
                        panelSystemFieldContent.Visible = true;

                        // System field options use the enum member name as their value, which is
                        // the same string ibApply_Click stores in SystemFieldKey.
                        var item = listSystemFields.Items.FindByValue(editElement.SystemFieldKey);
                        if (item != null)
                        {
                            listSystemFields.SelectedValue = item.Value;
                        }
                    }
                    else
                    {
                        // Text that starts with "Custom(" is read as a special character, and all
                        // other text is shown as a literal in textData.
                        if (editElement.Text.StartsWith("Custom("))
                        {
                            radioField.Checked = false;
                            radioText.Checked = false;
                            radioSystemField.Checked = false;
                            radioSpecialCharacter.Checked = true;

                            panelTextContent.Visible = false;
                            panelFieldContent.Visible = false;
                            panelSpecialCharacterContent.Visible = true;
                            panelSystemFieldContent.Visible = false;

                            var delim = new[] {'(', ')'};
                            // Splitting "Custom(Tab)" on the parentheses gives "Custom", "Tab" and
                            // "", so the character name is at words[1].
                            var words = editElement.Text.Split(delim); // format is Custom(Character)

                            if (words[1].Equals("Newline"))
                            {
                                radioNewline.Checked = true;
                                radioTab.Checked = false;
                                radioSpace.Checked = false;
                                radioCustom.Checked = false;

                                labelCustomDecimalAsciiValue.Visible = false;
                                uxCustomDecimalAsciiValue.Visible = false;
                            }
                            else if (words[1].Equals("Tab"))
                            {
                                radioNewline.Checked = false;
                                radioTab.Checked = true;
                                radioSpace.Checked = false;
                                radioCustom.Checked = false;

                                labelCustomDecimalAsciiValue.Visible = false;
                                uxCustomDecimalAsciiValue.Visible = false;
                            }
                            else if (words[1].Equals("Space"))
                            {
                                radioNewline.Checked = false;
                                radioTab.Checked = false;
                                radioSpace.Checked = true;
                                radioCustom.Checked = false;

                                labelCustomDecimalAsciiValue.Visible = false;
                                uxCustomDecimalAsciiValue.Visible = false;
                            }
                            else
                            {
                                // got to the last option called Custom in this scenario
                                radioNewline.Checked = false;
                                radioTab.Checked = false;
                                radioSpace.Checked = false;
                                radioCustom.Checked = true;

                                labelCustomDecimalAsciiValue.Visible = true;
                                uxCustomDecimalAsciiValue.Visible = true;
                                uxCustomDecimalAsciiValue.Text = words[1];
                            }
                        }
                        else
                        {
                            radioField.Checked = false;
                            radioSpecialCharacter.Checked = false;
                            radioText.Checked = true;
                            radioSystemField.Checked = false;

                            panelTextContent.Visible = true;
                            panelFieldContent.Visible = false;
                            panelSpecialCharacterContent.Visible = false;
                            panelSystemFieldContent.Visible = false;

                            textData.Text = editElement.Text;
                        }
                    }
                }
            }
        }

        private ExportDataTemplateTemplateType GetTemplateType()
        {
            return template.TemplateTypeEnum;
        }

        /// <summary>
        /// This currently just returns the template's type through GetTemplateType.
        /// </summary>
        private ExportDataTemplateTemplateType SetTableAndSectionVisibilityAndReturnTemplateType()
        {
            var templateType = GetTemplateType();
            return templateType;
        }

        /// <summary>
        /// Reads the length, fill side and fill character from a format written by ibApply_Click.
        /// </summary>
        private void ParseLength(int index)
        {

            var delim = new[] { '(', ')', ',', '\'' };
            // Splitting on ( ) , and ' with empty entries removed turns "Length(100),Fill(Left,'
            // ')" into "Length", "100", "Fill", "Left", " ". The length is words[1], the side is
            // words[3] and the fill character is words[4].
            var words = editElement.Format.Split(delim, StringSplitOptions.RemoveEmptyEntries); // format is Length(#),Fill(justify,'char'),DateFormat(format)

            // we are parsing Length(100),Fill(Left,' ')

            checkFixedLength.Checked = true;
            igwneLength.Text = words[1];

            igtxtFillChar.Text = words[4];

            // Any side other than "Left" selects right fill.
            if (words[3].Equals("Left"))
            {
                radioLeftFill.Checked = true;
                radioRightFill.Checked = false;
            }
            else
            {
                radioRightFill.Checked = true;
                radioLeftFill.Checked = false;
            }
        }

        /// <summary>
        /// Copies the text between the given start index and the next ')' into the date format box
        /// and ticks its checkbox.
        /// </summary>
        private void ParseDateFormat(int index)
        {
            // index is the index past the (
            int closeIndex = editElement.Format.IndexOf(')', index);
            // When there is no closing parenthesis, or nothing between the parentheses, the
            // controls are left unchanged.
            if (closeIndex == -1)
            {
                return;
            }
            // For "DateFormat(yyyyMMdd)" the start index is 11 and ')' is at 19, giving a length
            // of 8 and the format "yyyyMMdd".
            int length = closeIndex - index;
            if (length < 1)
            {
                return;
            }
            string dateFormat = editElement.Format.Substring(index, length);
            checkDateFormat.Checked = true;
            igtxtDateFormat.Text = dateFormat;
        }

        /// <summary>
        /// Lists the document type's fields, both line-item and non-line-item, with the field name
        /// as text and the field Guid string as value. The docTypeId parameter must have a value.
        /// catalogId is not read.
        /// </summary>
        private void FillListFields(Guid? catalogId, Guid? docTypeId)
        {
            var docTypeFieldCollection = new DocTypeFieldCollection();
            listFields.Items.Clear();

            // Export does not support LifeTime variables
            docTypeFieldCollection.LoadByDocTypeIdAndFieldType(docTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem);
            foreach (var docTypeField in docTypeFieldCollection)
            {
                listFields.Items.Add(new ListItem(docTypeField.Name, docTypeField.Id.Value.ToString()));
            }
            // The first field is selected so that ibApply_Click has a Guid to parse even if the
            // user never changes the list.
            if (listFields.Items.Count > 0)
            {
                listFields.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Lists every member of SystemFieldType, with localized text as the display and the member
        /// name as the stored value.
        /// </summary>
        private void FillListSystemFields()
        {
            listSystemFields.Items.Clear();

            foreach (ExportDataElement.SystemFieldType enumItem in Enum.GetValues(typeof(ExportDataElement.SystemFieldType)))
            {
                listSystemFields.Items.Add(new ListItem(enumItem.ToLocalizedString<ExportDataElement.SystemFieldType>(), enumItem.ToString()));
            }
        }

        /// <summary>
        /// Rebuilds the element from whichever content panel is visible, saves it, then returns to
        /// the templates list. In edit mode the loaded row is updated, and in add mode newElement,
        /// with its template id and sequence from OnInit, is saved.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            bool doEdit = (editElement != null);
            var element = doEdit ? editElement : newElement;

            // When validation fails the handler returns before changing or saving anything.
            bool success = ValidateSettings(element);
            if (!success)
                return;

            // A blank fill character becomes a single space, and a length below 1 is raised to 1.
            // This happens even when fixed length is not ticked.
            if (igtxtFillChar.Text.Trim().Length < 1)
            {
                igtxtFillChar.Text = " ";
            }
            if (igwneLength.ValueInt < 1)
            {
                igwneLength.ValueInt = 1;
            }

            element.Description = displayElementDescription.Text;

            // The visible panel decides the content kind. Each branch nulls the columns that
            // belong to the other kinds, so that OnLoad infers the same kind when the element is
            // reopened.
            if (panelFieldContent.Visible)
            {
                element.DocTypeFieldId = new Guid(listFields.SelectedValue);

                // add the format string
                var sb = new System.Text.StringBuilder();
                // With fixed length ticked, a length of 10, right fill and '0' give
                // "Length(10),Fill(Right,'0')", which is the layout ParseLength reads back.
                if (checkFixedLength.Checked)
                {
                    sb.Append(string.Format("Length({0})", igwneLength.ValueInt));
                    if (radioLeftFill.Checked)
                    {
                        sb.Append(string.Format(",Fill(Left,'{0}')", igtxtFillChar.Text));
                    }
                    else if (radioRightFill.Checked)
                    {
                        sb.Append(string.Format(",Fill(Right,'{0}')", igtxtFillChar.Text));
                    }
                }

                // A date format is appended as "DateFormat(...)". The two checkbox handlers keep
                // it from being ticked together with fixed length.
                if (checkDateFormat.Checked)
                {
                    sb.Append(string.Format("DateFormat({0})", igtxtDateFormat.Text));
                }

                // SystemFieldKey is cleared only in edit mode, because an existing row may still
                // hold one while a new element starts without one.
                if (doEdit)
                {
                    element.SystemFieldKey = null;
                }
                element.Format = sb.ToString();
                element.Text = null;
            }
            else if (panelSystemFieldContent.Visible)
            {
                element.DocTypeFieldId = null;
                element.Format = null;
                element.Text = null;
                // The stored key is the enum member name taken from the option value.
                element.SystemFieldKey = listSystemFields.SelectedValue;
            }
            else if (panelTextContent.Visible)
            {
                element.DocTypeFieldId = null;
                if (doEdit)
                {
                    element.SystemFieldKey = null;
                }
                element.Format = null;
                element.Text = textData.Text;
            }
            else if (panelSpecialCharacterContent.Visible)
            {
                element.DocTypeFieldId = null;
                if (doEdit)
                {
                    element.SystemFieldKey = null;
                }
                element.Format = null;
                if (radioNewline.Checked)
                {
                    element.Text = "Custom(Newline)";
                }
                else if (radioTab.Checked)
                {
                    element.Text = "Custom(Tab)";
                }
                else if (radioSpace.Checked)
                {
                    element.Text = "Custom(Space)";
                }
                else if (radioCustom.Checked)
                {
                    // The typed decimal value is put between the parentheses as entered, for
                    // example 124 gives "Custom(124)".
                    element.Text = "Custom(" + uxCustomDecimalAsciiValue.Text + ")";
                }
                else
                {
                    // Newline is used when no special-character radio is checked.
                    element.Text = "Custom(Newline)";
                }
            }
            element.Save();

            // Session parameters are cleared before the redirect, just as in the cancel and back
            // handlers.
            RemoveSessionParms();
            Page.Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        /// <summary>
        /// The error panel's visibility follows the result, so a passing check hides any earlier
        /// error message.
        /// </summary>
        private bool ValidateSettings(ExportDataElement exportDataElement)
        {
            bool success = true;

            // hide the error panel
            panelError.Visible = !success;

            return success;
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Page.Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Page.Response.Redirect("~/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        /// <summary>
        /// Leaves the session untouched. The template id read in OnInit stays in session after any
        /// of the three redirects.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// This handler and the next three make the four content radios act as one group. Each
        /// checked radio unchecks the others and shows only its own panel, which is what
        /// ibApply_Click later reads.
        /// </summary>
        protected void radioField_CheckedChanged(object sender, EventArgs e)
        {
            if (radioField.Checked)
            {
                radioText.Checked = false;
                radioSpecialCharacter.Checked = false;
                radioSystemField.Checked = false;

                panelFieldContent.Visible = true;
                panelTextContent.Visible = false;
                panelSpecialCharacterContent.Visible = false;
                panelSystemFieldContent.Visible = false;
            }
        }

        protected void radioText_CheckedChanged(object sender, EventArgs e)
        {
            if (radioText.Checked)
            {
                radioField.Checked = false;
                radioSpecialCharacter.Checked = false;
                radioSystemField.Checked = false;

                panelFieldContent.Visible = false;
                panelTextContent.Visible = true;
                panelSpecialCharacterContent.Visible = false;
                panelSystemFieldContent.Visible = false;
            }
        }

        protected void radioSystemField_CheckedChanged(object sender, EventArgs e)
        {
            if (radioSystemField.Checked)
            {
                radioField.Checked = false;
                radioText.Checked = false;
                radioSpecialCharacter.Checked = false;

                panelFieldContent.Visible = false;
                panelTextContent.Visible = false;
                panelSpecialCharacterContent.Visible = false;
                panelSystemFieldContent.Visible = true;
            }
        }

        protected void radioSpecialCharacter_CheckedChanged(object sender, EventArgs e)
        {
            if (radioSpecialCharacter.Checked)
            {
                radioField.Checked = false;
                radioText.Checked = false;
                radioSystemField.Checked = false;

                panelFieldContent.Visible = false;
                panelTextContent.Visible = false;
                panelSpecialCharacterContent.Visible = true;
                panelSystemFieldContent.Visible = false;
            }
        }

        /// <summary>
        /// Shows the date-format row only when the newly selected field is of Date type. A
        /// SelectedIndex of -1, meaning no selection, is ignored.
        /// </summary>
        protected void listFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listFields.SelectedIndex != -1)
            {
                var docTypeFieldId = new Guid(listFields.SelectedValue);
                var docTypeField = new DocTypeField();
                docTypeField.LoadByPrimaryKey(docTypeFieldId);

                if (docTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                {
                    trDateFormat.Visible = true;
                }
                else
                {
                    trDateFormat.Visible = false;
                }
            }
        }

        /// <summary>
        /// This handler and the next keep fixed length and date format mutually exclusive, so a
        /// saved format holds either a Length part or a DateFormat part.
        /// </summary>
        protected void checkFixedLength_CheckedChanged(object sender, EventArgs e)
        {
            if (checkFixedLength.Checked)
            {
                checkDateFormat.Checked = false;
            }
        }

        protected void checkDateFormat_CheckedChanged(object sender, EventArgs e)
        {
            if (checkDateFormat.Checked)
            {
                checkFixedLength.Checked = false;
            }
        }

        /// <summary>
        /// This handler and the next keep exactly one fill side checked once the user picks one.
        /// </summary>
        protected void radioLeftFill_CheckedChanged(object sender, EventArgs e)
        {
            if (radioLeftFill.Checked)
            {
                radioRightFill.Checked = false;
            }
        }

        protected void radioRightFill_CheckedChanged(object sender, EventArgs e)
        {
            if (radioRightFill.Checked)
            {
                radioLeftFill.Checked = false;
            }
        }

        /// <summary>
        /// This handler and the next three make the four special-character radios act as one group.
        /// Only Custom shows the decimal ASCII label and text box.
        /// </summary>
        protected void radioNewline_CheckedChanged(object sender, EventArgs e)
        {
            if (radioNewline.Checked)
            {
                radioCustom.Checked = false;
                radioTab.Checked = false;
                radioSpace.Checked = false;

                labelCustomDecimalAsciiValue.Visible = false;
                uxCustomDecimalAsciiValue.Visible = false;
            }
        }

        protected void radioTab_CheckedChanged(object sender, EventArgs e)
        {
            if (radioTab.Checked)
            {
                radioCustom.Checked = false;
                radioNewline.Checked = false;
                radioSpace.Checked = false;

                labelCustomDecimalAsciiValue.Visible = false;
                uxCustomDecimalAsciiValue.Visible = false;
            }
        }

        protected void radioSpace_CheckedChanged(object sender, EventArgs e)
        {
            if (radioSpace.Checked)
            {
                radioCustom.Checked = false;
                radioNewline.Checked = false;
                radioTab.Checked = false;

                labelCustomDecimalAsciiValue.Visible = false;
                uxCustomDecimalAsciiValue.Visible = false;
            }
        }

        protected void radioCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioCustom.Checked)
            {
                radioSpace.Checked = false;
                radioNewline.Checked = false;
                radioTab.Checked = false;

                labelCustomDecimalAsciiValue.Visible = true;
                uxCustomDecimalAsciiValue.Visible = true;
            }
        }
    }
}
