/*
 * Runs an admin page that creates or edits one element of an export data template, where an
 * element is a document field, a system field, literal text or a special character. OnInit decides
 * the mode: an "id" query value loads an existing element and its template, and otherwise a new
 * element is built for the template whose id is in session, with the next sequence number. OnLoad
 * fills the lists and, on the first request only, rebuilds the form from the stored element by
 * parsing its Format or Text strings. Radio and checkbox handlers keep one content panel visible
 * at a time. ibApply_Click reads whichever panel is visible, writes the matching Format or Text
 * string, saves and redirects to the template list.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.DisplayControls;

using Anthem;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Workflow
{
    /// <summary>
    /// The editElement, template and newElement fields declared at the end of the class are
    /// replaced in OnInit on every request, so their initializers only matter before OnInit runs.
    /// </summary>
    public class AdminWorkflowCreateExportTemplateElement : ExportDataBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label4;
        protected Label LabelTemplateName;
        protected Label displayTemplateName;
        /// <summary>
        /// Table rows like this one are hidden in OnLoad when their description text is empty,
        /// which avoids an empty labelled row.
        /// </summary>
        protected HtmlTableRow trTemplateDescription;
        protected Label LabelTemplateDescription;
        protected Label displayTemplateDescription;
        protected Label labelFileType;
        protected Label displayFileType;
        protected Label labelCatalog;
        protected Label displayCatalog;
        protected HtmlTableRow trCatalogDescription;
        protected Label labelCatalogDescription;
        protected Label displayCatalogDescription;
        protected HtmlTableRow trLabelDocType;
        protected Label labelDocType;
        protected Label displayDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label labelDocTypeDescription;
        protected Label displayDocTypeDescription;
        protected Label labelElementDescription;
        protected TextBox displayElementDescription;
        protected Label labelContentType;
        protected RadioButton radioField;
        protected RadioButton radioText;
        protected RadioButton radioSystemField;
        protected RadioButton radioSpecialCharacter;
        /// <summary>
        /// The four content panels below are the state ibApply_Click relies on: exactly one is made
        /// visible by OnLoad or the radio handlers, and its visibility is kept across postbacks, so
        /// Apply knows which kind of element to save.
        /// </summary>
        protected Panel panelFieldContent;
        protected Label labelField;
        protected DropDownList listFields;
        protected Label labelFormat;
        protected CheckBox checkFixedLength;
        protected Infragistics.Web.UI.EditorControls.WebNumericEditor igwneLength;
        protected Label labelFillChar;
        protected Infragistics.Web.UI.EditorControls.WebTextEditor igtxtFillChar;
        protected RadioButton radioLeftFill;
        protected RadioButton radioRightFill;
        /// <summary>
        /// Shown only when the selected field has the Date data type; set both in OnLoad for an
        /// edited element and in listFields_SelectedIndexChanged.
        /// </summary>
        protected HtmlTableRow trDateFormat;
        protected CheckBox checkDateFormat;
        protected Infragistics.Web.UI.EditorControls.WebTextEditor igtxtDateFormat;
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
        /// <summary>
        /// Holds the custom character as text; it is saved inside "Custom(...)" and read back from
        /// the same string in OnLoad.
        /// </summary>
        protected Infragistics.Web.UI.EditorControls.WebTextEditor uxCustomDecimalAsciiValue;
        protected Panel panelMainButtons;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// Permission type is set before base.OnInit so the base page can check the
        /// ExportDataTemplates permission when it initializes. All three business objects are then
        /// prepared before OnLoad, which needs template to fill the lists.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.ExportDataTemplates;

            base.OnInit(e);

            editElement = new ExportDataElement();
            template = new ExportDataTemplate();
            newElement = new ExportDataElement();

            // Edit mode needs both a query value and a successful load; the id must be a GUID
            // string, because new Guid throws on any other text. The template is then found
            // through the element's own template id, not through session.
            if (Request.QueryString["id"] != null &&
                editElement.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                template.LoadByPrimaryKey(editElement.ExportDataTemplateId.Value);
            }
            else
            {
                // Any failed or missing id falls back to create mode, so editElement is null from
                // here on and newElement is the object Apply will save.
                editElement = null;
                object o = null;

                // The template id for a new element is read from session as a string, stored there
                // under this key by the page that opened this one.
                o = Session["parmAdminExportData_ExportDataTemplateId_string"];

                if (o != null)
                {
                    Guid exportDataTemplateId = new Guid((string)o);
                    template.LoadByPrimaryKey(exportDataTemplateId);
                }
                else
                {
                    template = null;
                }
            }

            // Only in create mode: the new element is attached to the template and placed after
            // the existing ones.
            if ((object)editElement == null)
            {
                newElement.ExportDataTemplateId = template.Id;

                ExportDataElementCollection elements = new ExportDataElementCollection();
                // Sequence is the count of loaded elements plus one, so a template with 3 elements
                // gives the new element sequence 4; when the load reports nothing, the element
                // becomes number 1.
                if (elements.LoadByTemplateId(template.Id.Value))
                {
                    newElement.Sequence = elements.Count + 1;
                }
                else
                {
                    newElement.Sequence = 1;  // first element
                }
            }
        }

        /// <summary>
        /// base.OnLoad runs first; everything else runs only on the first GET, because on postback
        /// the controls already keep their values and panel visibility from the previous round
        /// trip.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                if ((object)template != null)
                {
                    displayTemplateName.Text = template.Name;

                    // A null or empty description hides the whole description row instead of
                    // showing an empty label.
                    if (template.Description != null && template.Description.Length > 0)
                    {
                        displayTemplateDescription.Text = template.Description;
                    }
                    else
                    {
                        trTemplateDescription.Visible = false;
                    }

                    // The base page helper fills the catalog and document type labels and hides
                    // their description rows, using the ids stored on the template.
                    DisplayCatalogAndDocType(template.CatalogId, displayCatalog, displayCatalogDescription, trCatalogDescription, template.DocTypeId, displayDocType, displayDocTypeDescription, trDocTypeDescription);

                    displayFileType.Text = template.FileType;
                    // Both lists are rebuilt here so that the FindByValue calls below, which
                    // select the stored field or system field, have items to match.
                    FillListFields(template.CatalogId, template.DocTypeId);
                    FillListSystemFields();
                    // The field panel is shown by default so a new element starts as a document
                    // field element.
                    panelFieldContent.Visible = true;


                    // Special Char not valid for CSV element
                    if (template.FileType.Equals("CSV"))
                    {
                        radioSpecialCharacter.Visible = false;
                    }

                }

                if ((object)editElement != null)
                {
                    displayElementDescription.Text = editElement.Description;

                    // Which kind of element is stored is decided in order: a field id means a
                    // field element, then a system field key, then the Text string decides between
                    // special character and literal text.
                    if (editElement.DocTypeFieldId.HasValue)
                    {
                        if (editElement.DocTypeFieldId.HasValue)
                        {
                            // Field
                            radioField.Checked = true;
                            radioText.Checked = false;
                            radioSpecialCharacter.Checked = false;
                            radioSystemField.Checked = false;
                            panelFieldContent.Visible = true;
                            panelSpecialCharacterContent.Visible = false;
                            panelTextContent.Visible = false;
                            panelSystemFieldContent.Visible = false;
                            // The list values are field ids as strings, so the stored id is turned
                            // into the same string form; if the field is no longer in the list,
                            // the first item chosen by FillListFields stays selected.
                            ListItem listItem = listFields.Items.FindByValue(editElement.DocTypeFieldId.Value.ToString());
                            if (listItem != null)
                            {
                                listFields.SelectedValue = listItem.Value;
                            }

                            if (editElement.Format != null && editElement.Format.Length > 0)
                            {
                                // Parse Format
                                int index = editElement.Format.IndexOf("Length(");
                                if (index != -1)
                                {
                                    ParseLength(index + 7);
                                }


                                // Date Field?
                                DocTypeField field = new DocTypeField();
                                field.LoadByPrimaryKey(editElement.DocTypeFieldId.Value);

                                if (field.DataTypeEnum == DocTypeFieldDataType.Date)
                                {
                                    trDateFormat.Visible = true;

                                    // Parse DateFormat
                                    int index2 = editElement.Format.IndexOf("DateFormat(");
                                    if (index2 != -1)
                                    {
                                        ParseDateFormat(index2 + 10);
                                    }
                                }
                                else
                                {
                                    trDateFormat.Visible = false;
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(editElement.SystemFieldKey))
                    {
                        // System Field
                        radioField.Checked = false;
                        radioText.Checked = false;
                        radioSystemField.Checked = true;
                        radioSpecialCharacter.Checked = false;
                        panelTextContent.Visible = false;
                        panelFieldContent.Visible = false;
                        panelSpecialCharacterContent.Visible = false;
                        panelSystemFieldContent.Visible = true;
                        // System field list values are enum names from FillListSystemFields, so
                        // the stored key is matched by that name.
                        ListItem selectedItem = listSystemFields.Items.FindByValue(editElement.SystemFieldKey);
                        if (selectedItem != null)
                        {
                            listSystemFields.SelectedValue = selectedItem.Value;
                        }
                    }
                    else
                    {
                        // Special characters are stored as Text in the form "Custom(name)", so any
                        // Text beginning with "Custom(" is shown as a special character, not as
                        // literal text.
                        if (editElement.Text.StartsWith("Custom("))
                        {
                            // Special Character
                            radioField.Checked = false;
                            radioText.Checked = false;
                            radioSystemField.Checked = false;
                            radioSpecialCharacter.Checked = true;
                            panelTextContent.Visible = false;
                            panelFieldContent.Visible = false;
                            panelSpecialCharacterContent.Visible = true;
                            panelSystemFieldContent.Visible = false;

                            char[] seperator = { '(', ')' };
                            // Splitting on both parentheses gives, for "Custom(Tab)", the parts
                            // "Custom", "Tab" and an empty string, so the name or decimal value is
                            // always at index 1.
                            string[] strSplit = editElement.Text.Split(seperator);

                            if (strSplit[1].Equals("Newline"))
                            {
                                radioNewline.Checked = true;
                                radioTab.Checked = false;
                                radioSpace.Checked = false;
                                radioCustom.Checked = false;
                                labelCustomDecimalAsciiValue.Visible = false;
                                uxCustomDecimalAsciiValue.Visible = false;
                            }
                            else if (strSplit[1].Equals("Tab"))
                            {
                                radioNewline.Checked = false;
                                radioTab.Checked = true;
                                radioSpace.Checked = false;
                                radioCustom.Checked = false;
                                labelCustomDecimalAsciiValue.Visible = false;
                                uxCustomDecimalAsciiValue.Visible = false;
                            }
                            else if (strSplit[1].Equals("Space"))
                            {
                                radioNewline.Checked = false;
                                radioTab.Checked = false;
                                radioSpace.Checked = true;
                                radioCustom.Checked = false;
                                labelCustomDecimalAsciiValue.Visible = false;
                                uxCustomDecimalAsciiValue.Visible = false;
                            }
                            else    // Custom
                            {
                                radioNewline.Checked = false;
                                radioTab.Checked = false;
                                radioSpace.Checked = false;
                                radioCustom.Checked = true;
                                labelCustomDecimalAsciiValue.Visible = true;
                                uxCustomDecimalAsciiValue.Visible = true;
                                uxCustomDecimalAsciiValue.Text = strSplit[1];
                            }
                        }
                        else
                        {
                            // Text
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

        /// <summary>
        /// Reads fixed length settings from the whole Format string by splitting on parentheses,
        /// commas and quotes with empty parts removed. For "Length(10),Fill(Left,'0')" the parts
        /// are Length, 10, Fill, Left and 0, so the length is at index 1, the side at 3 and the
        /// fill character at 4. The index argument is not used.
        /// </summary>
        private void ParseLength(int index)
        {
            char[] seperator = { '(', ')', ',', '\'' };
            string[] strSplit = editElement.Format.Split(seperator, StringSplitOptions.RemoveEmptyEntries);

            checkFixedLength.Checked = true;
            igwneLength.Text = strSplit[1];

            // A space fill character survives the split, because "' '" leaves a single space
            // between the quotes, which is not an empty part.
            igtxtFillChar.Text = strSplit[4];

            // Only the exact word "Left" selects left fill; any other value at this position is
            // shown as right fill.
            if (strSplit[3].Equals("Left"))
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
        /// Takes the position of the opening parenthesis after "DateFormat" and copies the text up
        /// to the next closing parenthesis into the date format box. For "DateFormat(yyyyMMdd)" the
        /// index is 10, the closing parenthesis is at 19, and the 8 characters from 11 give
        /// yyyyMMdd.
        /// </summary>
        private void ParseDateFormat(int index)
        {
            // find ending parenthesis
            int closingParenthesisIndex = editElement.Format.IndexOf(")", index);

            // No closing parenthesis means the format cannot be read, so the checkbox and text are
            // left as they are.
            if (closingParenthesisIndex == -1)
            {
                return;
            }

            int dateFormatLength = closingParenthesisIndex - index - 1;

            // An empty pair "DateFormat()" gives length 0 and is treated like no date format at
            // all.
            if (dateFormatLength < 1)
            {
                return;
            }

            // read the parameter
            string param = editElement.Format.Substring(index + 1, dateFormatLength);

            checkDateFormat.Checked = true;
            igtxtDateFormat.Text = param;
        }

        #region Misc

        /// <summary>
        /// Fills the field list with the document type's non-line-item fields, using the field name
        /// as text and the field id as value, and selects the first entry so Apply always has a
        /// field id to parse. docTypeId must have a value, because .Value is read without a check.
        /// </summary>
        private void FillListFields(Guid? catalogId, Guid? docTypeId)
        {
            DocTypeFieldCollection fields = new DocTypeFieldCollection();

            listFields.Items.Clear();

            // Looking like it is always Global Fields
            fields.LoadByDocTypeIdAndFieldType(docTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

            foreach (DocTypeField field in fields)
            {
                listFields.Items.Add(new ListItem(field.Name, field.Id.Value.ToString()));
            }

            if (listFields.Items.Count > 0)
            {
                listFields.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds one item for each value of the system field enum, with localized text for display
        /// and the enum name as value; that name is what Apply stores as SystemFieldKey and what
        /// OnLoad matches later.
        /// </summary>
        private void FillListSystemFields()
        {
            DocTypeFieldCollection fields = new DocTypeFieldCollection();

            listSystemFields.Items.Clear();

            foreach (ExportDataElement.SystemFieldType fieldType in Enum.GetValues(typeof(ExportDataElement.SystemFieldType)))
            {
                listSystemFields.Items.Add(new ListItem(fieldType.ToLocalizedString<ExportDataElement.SystemFieldType>(), fieldType.ToString()));
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Saves the element from whichever content panel is visible, then returns to the template
        /// list. The edit and create branches build the same strings, but only the edit branch
        /// clears SystemFieldKey, since an edited element may have been another kind before.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // A blank or whitespace-only fill character is replaced with a single space before the
            // format string is built.
            if (igtxtFillChar.Text.Trim().Length < 1)
            {
                igtxtFillChar.Text = " ";
            }

            // Fixed length is raised to at least 1, so a zero or negative entry is saved as
            // Length(1).
            if (igwneLength.ValueInt < 1)
            {
                igwneLength.ValueInt = 1;
            }

            if ((object)editElement != null)
            {
                editElement.Description = displayElementDescription.Text;

                // Panel visibility, not the radio buttons, picks the element kind; the radio
                // handlers keep the two in step.
                if (panelFieldContent.Visible)
                {
                    editElement.DocTypeFieldId = new Guid(listFields.SelectedValue);

                    StringBuilder format = new StringBuilder();

                    if (checkFixedLength.Checked)
                    {
                        // With length 10, left fill and fill character 0, the string becomes
                        // "Length(10),Fill(Left,'0')", the exact layout ParseLength splits when
                        // the element is loaded again.
                        format.Append(string.Format("Length({0})", igwneLength.ValueInt.ToString()));

                        if (radioLeftFill.Checked)
                        {
                            format.Append(string.Format(",Fill(Left,'{0}')", igtxtFillChar.Text));
                        }
                        else if (radioRightFill.Checked)
                        {
                            format.Append(string.Format(",Fill(Right,'{0}')", igtxtFillChar.Text));
                        }
                    }

                    // The date format is appended with no separator, so it is read back by
                    // searching for "DateFormat(" instead of by splitting. The checkbox handlers
                    // clear fixed length whenever the date format is checked, so one of the two is
                    // normally saved.
                    if (checkDateFormat.Checked)
                    {
                        format.Append(string.Format("DateFormat({0})", igtxtDateFormat.Text));
                    }


                    // The other content properties are cleared so the stored element has only one
                    // kind of content, which keeps OnLoad's order of checks unambiguous.
                    editElement.SystemFieldKey = null;
                    editElement.Format = format.ToString();
                    editElement.Text = null;
                }
                else if (panelSystemFieldContent.Visible)
                {
                    editElement.DocTypeFieldId = null;
                    editElement.Format = null;
                    editElement.Text = null;
                    editElement.SystemFieldKey = listSystemFields.SelectedValue;
                }
                else if (panelTextContent.Visible)
                {
                    editElement.DocTypeFieldId = null;
                    editElement.SystemFieldKey = null;
                    editElement.Format = null;
                    editElement.Text = textData.Text;
                }
                else if (panelSpecialCharacterContent.Visible)
                {
                    editElement.DocTypeFieldId = null;
                    editElement.SystemFieldKey = null;
                    editElement.Format = null;

                    if (radioNewline.Checked)
                    {
                        editElement.Text = "Custom(Newline)";
                    }
                    else if (radioTab.Checked)
                    {
                        editElement.Text = "Custom(Tab)";
                    }
                    else if (radioSpace.Checked)
                    {
                        editElement.Text = "Custom(Space)";
                    }
                    else if (radioCustom.Checked)
                    {
                        editElement.Text = "Custom(" + uxCustomDecimalAsciiValue.Text + ")";
                    }
                    else
                    {
                        editElement.Text = "Custom(Newline)";
                    }
                }

                editElement.Save();
            }
            else
            {
                newElement.Description = displayElementDescription.Text;

                // Create mode mirrors the edit branch but writes to newElement, whose template id
                // and sequence were already set in OnInit.
                if (panelFieldContent.Visible)
                {
                    newElement.DocTypeFieldId = new Guid(listFields.SelectedValue);

                    StringBuilder format = new StringBuilder();

                    if (checkFixedLength.Checked)
                    {
                        format.Append(string.Format("Length({0})", igwneLength.ValueInt.ToString()));

                        if (radioLeftFill.Checked)
                        {
                            format.Append(string.Format(",Fill(Left,'{0}')", igtxtFillChar.Text));
                        }
                        else if (radioRightFill.Checked)
                        {
                            format.Append(string.Format(",Fill(Right,'{0}')", igtxtFillChar.Text));
                        }
                    }

                    if (checkDateFormat.Checked)
                    {
                        format.Append(string.Format("DateFormat({0})", igtxtDateFormat.Text));
                    }


                    newElement.Format = format.ToString();
                    newElement.Text = null;
                }
                else if (panelSystemFieldContent.Visible)
                {
                    newElement.DocTypeFieldId = null;
                    newElement.Format = null;
                    newElement.Text = null;
                    newElement.SystemFieldKey = listSystemFields.SelectedValue;
                }
                else if (panelTextContent.Visible)
                {
                    newElement.DocTypeFieldId = null;
                    newElement.Format = null;
                    newElement.Text = textData.Text;
                }
                else if (panelSpecialCharacterContent.Visible)
                {
                    newElement.DocTypeFieldId = null;
                    newElement.Format = null;

                    if (radioNewline.Checked)
                    {
                        newElement.Text = "Custom(Newline)";
                    }
                    else if (radioTab.Checked)
                    {
                        newElement.Text = "Custom(Tab)";
                    }
                    else if (radioSpace.Checked)
                    {
                        newElement.Text = "Custom(Space)";
                    }
                    else if (radioCustom.Checked)
                    {
                        newElement.Text = "Custom(" + uxCustomDecimalAsciiValue.Text + ")";
                    }
                    else
                    {
                        newElement.Text = "Custom(Newline)";
                    }
                }

                newElement.Save();
            }


            // Session values are meant to be cleared before leaving, but this page's override is
            // empty, so the session template id is left in place.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        /// <summary>
        /// Cancel discards the form values without saving and returns to the template list.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        /// <summary>
        /// Back behaves exactly like Cancel: nothing is saved.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowExportTemplates.aspx");
        }

        /// <summary>
        /// Empty on purpose in this page's shown code; the cancel, back and apply handlers still
        /// call it before every redirect.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Each content radio handler reacts only when its button becomes checked; it unchecks the
        /// other three and shows its own panel, which is the state ibApply_Click reads.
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
        /// When the chosen field changes, the field is loaded again to show the date format row
        /// only for Date fields; a selected index of -1 means nothing is selected and leaves the
        /// row as it is.
        /// </summary>
        protected void listFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listFields.SelectedIndex != -1)
            {
                Guid docTypeFieldId = new Guid(listFields.SelectedValue);
                DocTypeField field = new DocTypeField();
                field.LoadByPrimaryKey(docTypeFieldId);

                if (field.DataTypeEnum == DocTypeFieldDataType.Date)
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
        /// Fixed length and date format are kept mutually exclusive: checking one unchecks the
        /// other, so the saved Format usually holds only one of the two parts.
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
        /// Left and right fill are unchecked by hand against each other, so exactly one fill side
        /// stays checked once the user picks one.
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
        /// Each special character handler unchecks the other three options; only Custom shows the
        /// decimal value label and box, the rest hide them.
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

        /// <summary>
        /// Selecting Custom shows the box whose text is saved inside "Custom(...)".
        /// </summary>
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

        #endregion

        /// <summary>
        /// These initializers are overwritten in OnInit; editElement and template may later be set
        /// to null, which is why the code compares them through an object cast.
        /// </summary>
        ExportDataElement editElement = new ExportDataElement();
        ExportDataTemplate template = new ExportDataTemplate();
        ExportDataElement newElement = new ExportDataElement();
    }
}
