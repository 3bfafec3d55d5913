/*
 * Lets an administrator create or edit one recognition zone of a document type: its page and
 * position, whether it is read by OCR or as a barcode, barcode limits, document-break flags, an
 * optional regular expression, and an optional condition tied to another field's value. OnInit
 * sends the user back to the document type list when the edition is Standard or no document type
 * id is set, and picks centimetres from the UI language. OnLoad creates or loads the zone entity
 * from the "id" query string, fills the lists on the first request only, and reapplies the
 * visibility rules on every request. CreateConditionValueControl rebuilds one value control per
 * field on each request, and IsConditionValueValid reads the visible one back. ibApply_Click saves
 * the zone and its condition in one transaction, with sizes stored in inches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Data;
using System.Globalization;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using Dravobex.ContentCentral.WebUI.Admin;
using EntitySpaces;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDocTypeFieldRecognitionZoneDetails : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Set in OnLoad when the query string has no "id"; the click handlers run after OnLoad and
        /// rely on it to choose between adding and updating.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// True when the UI language matches Canadian French; OnLoad multiplies stored sizes by
        /// cminchconversion for display and ibApply_Click divides by it before saving.
        /// </summary>
        private bool useCentimeters;
        /// <summary>
        /// A fresh entity on each request: OnLoad either starts a new row in it or loads the zone
        /// named by the "id" query string.
        /// </summary>
        private DocTypeFieldRecognitionZone editFZ = new DocTypeFieldRecognitionZone();
        /// <summary>
        /// Filled only by IsConditionValueValid with the trimmed text of the visible condition
        /// control; stays empty if that method is not called or finds nothing valid.
        /// </summary>
        private string conditionValue = "";
        /// <summary>
        /// Centimetres per inch, used to convert between the stored inch values and centimetre
        /// input, e.g. 2 inches shows as 5.08.
        /// </summary>
        private decimal cminchconversion = 2.54m;

        protected override void OnInit(EventArgs e)
        {
            // The checks below read _edition and _editDocTypeId, which come from the base page.
            base.OnInit(e);
            // This check is here to handle the case where a user somehow
            // navigates to this page in the Standard edition.
            // The check in the content area is a bit more transparent but the
            // page was still being built first, resulting in an exception due
            // to the shortcuts tree's being empty.
            // Rather than making sure that ILayoutController is controlling 
            // this page, simply redirect to the list page since it will check 
            // the edition and redirect to its content area if it needs to.
            if (_edition == ContentCentralEdition.Standard)
            {
                RemoveSessionParms();
                // Redirect(string) ends the current response, so nothing after it runs for this
                // request.
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // This page requires a DocType ID be passed in
            if (_editDocTypeId == System.Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // Only the two-letter language names are compared, so any UI culture with the same
            // language as Canadian French switches the page to centimetres and the centimetre
            // labels.
            if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == CultureInfo.CreateSpecificCulture(Language.FR_CA.ToCultureString()).TwoLetterISOLanguageName)
            {
                // Also read by OnLoad and ibApply_Click to decide whether sizes are converted.
                useCentimeters = true;
                // Only the position, size and tolerance labels change; the values typed into those
                // inputs are then read as centimetres.
                label6.Text = GetLocalResourceObject("SR_CmTopEdge").ToString();
                label10.Text = GetLocalResourceObject("SR_CmLeftEdge").ToString();
                label20.Text = GetLocalResourceObject("SR_CmHorizontalTolerance").ToString();
                label21.Text = GetLocalResourceObject("SR_CmVerticalTolerance").ToString();
                label7.Text = GetLocalResourceObject("SR_CmWide").ToString();
                label8.Text = GetLocalResourceObject("SR_CmHigh").ToString();
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // A missing "id" means a new zone; any present value must parse as a Guid, or new Guid
            // throws a FormatException.
            if (Request.QueryString["id"] == null)
            {
                // This is a new field value so no need to load it
                editFZ.AddNew();
                isNew = true;
            }
            else
            {
                //Load the zone by primary key
                if (!editFZ.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    RemoveSessionParms();
                    // An id that matches no stored zone sends the user back to the zone list.
                    Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
                }
            }

            // Lists and inputs are filled only on the first request; on postbacks they keep what
            // the browser posted and the page restored.
            if (!IsPostBack)
            {
                DocType dt = new DocType();
                dt.LoadByPrimaryKey(_editDocTypeId);

                // The catalog name and description are reached through the document type's catalog
                // reference.
                labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;

                // Only hide this row if there is no description
                if (!String.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = dt.Name;

                // Only hide this row if there is no description
                if (!String.IsNullOrEmpty(dt.Description))
                {
                    labelDocTypeDescription.Text = dt.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                listZoneType.Items.Add(new ListItem(GetLocalResourceObject("SR_CustomBarcode").ToString(), ZonalRecognitionType.Barcode.ToString()));
                listZoneType.Items.Add(new ListItem(GetLocalResourceObject("SR_OCR").ToString(), ZonalRecognitionType.Ocr.ToString()));
                // OCR is the default zone type for a new zone.
                listZoneType.SelectedValue = ZonalRecognitionType.Ocr.ToString();

                AddCustomBarcodeTypesToList();
                // Any is the default barcode type until a saved zone overrides it below.
                listCustomBarcodeType.SelectedValue = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Any);

                listConditionOperator.Items.Add(new ListItem(GetLocalResourceObject("SR_Equals").ToString(), RecognitionZoneConditionOperator.Equals.ToString()));
                listConditionOperator.Items.Add(new ListItem(GetLocalResourceObject("SR_Contains").ToString(), RecognitionZoneConditionOperator.Contains.ToString()));
                listConditionOperator.SelectedValue = RecognitionZoneConditionOperator.Equals.ToString();

                DocTypeFieldCollection dfc = new DocTypeFieldCollection();
                dfc.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                dfc.Query.Load();

                listDocTypeFieldName.DataSource = dfc;
                listDocTypeFieldName.DataTextField = "Name";
                listDocTypeFieldName.DataValueField = "Id";
                listDocTypeFieldName.DataBind();

                // The zone's own field must be selected before FillConditionFieldList runs,
                // because that method leaves the selected field out of the condition list.
                if (!isNew)
                {
                    //If it's not a new Field then select the field
                    listDocTypeFieldName.SelectedValue = editFZ.DocTypeFieldId.Value.ToString();
                }

                // Check to make sure there are doc type fields
                // If not stop all and display a message
                if (dfc.Count == 0)
                {
                    panelContent.Visible = false;
                    panelNoFields.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
                    return;
                }

                // A false result means the zone's field is the only field, so there is nothing for
                // a condition to test.
                if (!FillConditionFieldList())
                {
                    //Disable the conditional recognitions since we don't have enough fields
                    checkEnableCondition.Enabled = false;
                }
                
                if (!isNew)
                {
                    checkEnableZone.Checked = editFZ.Enabled.Value;
                    listZoneType.SelectedValue = editFZ.RecognitionTypeEnum.ToString();
                    listCustomBarcodeType.SelectedValue = editFZ.CustomBarcodeTypeEnum.ToString();
                    wneCustomBarcodeMinLength.ValueInt = editFZ.CustomBarcodeMinLength.Value;
                    wneCustomBarcodeMaxLength.ValueInt = editFZ.CustomBarcodeMaxLength.Value;
                    checkDocBreak.Checked = editFZ.DocBreakOnZonal.Value;
                    checkDocBreakNewValue.Checked = editFZ.DocBreakOnZonalNewValue.Value;
                    checkRemoveSpaces.Checked = editFZ.RemoveSpaces.Value;
                    checkBarcodeRemovePage.Checked = editFZ.ZonalRemovePage.Value;
                    checkUseRegEx.Checked = editFZ.UseRegularExpression.GetValueOrDefault();

                    // The stored expression is shown only when the flag is set; otherwise the box
                    // stays empty.
                    if (editFZ.UseRegularExpression.GetValueOrDefault())
                    {
                        textRegEx.Text = editFZ.RegularExpression;
                    }

                    wnePageNumber.Value = editFZ.PageNumber.Value;

                    // Stored values are in inches; e.g. a stored left position of 2 is shown as
                    // 5.08.
                    if (useCentimeters)
                    {
                        wneLeftPosition.Value = editFZ.LeftPosition.Value * cminchconversion;
                        wneTopPosition.Value = editFZ.TopPosition.Value * cminchconversion;
                        wneWidth.Value = editFZ.Width.Value * cminchconversion;
                        wneHeight.Value = editFZ.Height.Value * cminchconversion;
                        wneHorizontalTolerance.Value = editFZ.HorizontalTolerance.Value * cminchconversion;
                        wneVerticalTolerance.Value = editFZ.VerticalTolerance.Value * cminchconversion;
                    }
                    else
                    {
                        wneLeftPosition.Value = editFZ.LeftPosition.Value;
                        wneTopPosition.Value = editFZ.TopPosition.Value;
                        wneWidth.Value = editFZ.Width.Value;
                        wneHeight.Value = editFZ.Height.Value;
                        wneHorizontalTolerance.Value = editFZ.HorizontalTolerance.Value;
                        wneVerticalTolerance.Value = editFZ.VerticalTolerance.Value;
                    }
                    
                    // A condition is keyed by the zone's id, so a zone has at most one, and
                    // finding it ticks the condition checkbox.
                    DocTypeFieldRecognitionZoneCondition fzc = new DocTypeFieldRecognitionZoneCondition();

                    if (fzc.LoadByPrimaryKey(editFZ.Id.Value))
                    {
                        checkEnableCondition.Checked = true;
                    }
                }
                else
                {
                    // These defaults go into the inputs as they are, so in centimetre mode a width
                    // of 1 means 1 cm and is saved as about 0.394 inches.
                    wneCustomBarcodeMinLength.ValueInt = 0;
                    wneCustomBarcodeMaxLength.ValueInt = 0;
                    checkEnableZone.Checked = true;
                    checkDocBreak.Checked = true;
                    checkRemoveSpaces.Checked = false;
                    checkBarcodeRemovePage.Checked = false;
                    wnePageNumber.Value = 1;
                    wneLeftPosition.Value = 0;
                    wneTopPosition.Value = 0;
                    wneWidth.Value = 1; 
                    wneHeight.Value = 1; 
                    wneHorizontalTolerance.Value = .5; 
                    wneVerticalTolerance.Value = .5;
                }
            }

            // Both error labels start hidden on every request; ibApply_Click, which runs after
            // OnLoad, shows one again if validation fails.
            labelConditionError.Visible = false;
            labelError.Visible = false;

            // Hide the conditional recognitions panel
            panelCondition.Visible = checkEnableCondition.Checked;

            // The comparison ignores case, so any casing of the Barcode name shows the barcode
            // settings.
            panelCustomBarcodeSettings.Visible = String.Compare(listZoneType.SelectedValue, ZonalRecognitionType.Barcode.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0;
            // The note that a condition does not apply is shown together with the barcode
            // settings, so it appears only for barcode zones.
            labelConditionDoesNotApply.Visible = panelCustomBarcodeSettings.Visible;
            // Breaking on a new value is only offered when breaking is on; unticking the break
            // also clears the new-value choice.
            checkDocBreakNewValue.Enabled = checkDocBreak.Checked;
            checkDocBreakNewValue.Checked = checkDocBreak.Checked && checkDocBreakNewValue.Checked;
            textRegEx.Enabled = checkUseRegEx.Checked;

            // Turning the regex option off clears the box, and ibApply_Click then saves an empty
            // expression.
            if (!textRegEx.Enabled)
            {
                textRegEx.Text = "";
            }
            
            //Check if it has values to fill the list
            if (listDocTypeFieldName.Items.Count > 0)
            {
                //Create the web control and take it's values
                CreateConditionValueControl();
            }

            // OCR zones use width and height; barcode zones use the horizontal and vertical
            // tolerances instead, so each type shows only its own inputs.
            if (listZoneType.SelectedValue.Equals(ZonalRecognitionType.Ocr.ToString()))
            {
                wneWidth.Visible = true;
                label7.Visible = true;

                wneHeight.Visible = true;
                label8.Visible = true;

                wneHorizontalTolerance.Visible = false;
                label20.Visible = false;

                wneVerticalTolerance.Visible = false;
                label21.Visible = false;
            }
            else
            {
                wneWidth.Visible = false;
                label7.Visible = false;

                wneHeight.Visible = false;
                label8.Visible = false;

                wneHorizontalTolerance.Visible = true;
                label20.Visible = true;

                wneVerticalTolerance.Visible = true;
                label21.Visible = true;
            }
        }

        /// <summary>
        /// Changing the zone's field rebuilds the condition list without that field, then shows
        /// only the value control whose id matches the chosen condition field. The controls exist
        /// because CreateConditionValueControl built them earlier in OnLoad.
        /// </summary>
        protected void listDocTypeFieldName_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillConditionFieldList();

            DocTypeFieldCollection dfc = new DocTypeFieldCollection();
            dfc.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            foreach (DocTypeField dt in dfc)
            {
                // The "N" format gives the 32 hex digits with no hyphens, the same form
                // CreateConditionValueControl uses when naming the controls.
                Control c = this.tdConditionValueControl.FindControl("textConditionValue" + dt.Id.Value.ToString("N"));
                WebControl wc = c as WebControl;

                // The list values come from the Id column, so the default Guid string form is
                // compared here.
                if (dt.Id.Value.ToString() == listConditionField.SelectedValue)
                {
                    wc.Visible = true;
                }
                else
                {
                    wc.Visible = false;
                }
            }
        }

        /// <summary>
        /// Does nothing itself; the zone type visibility is applied in OnLoad on every postback.
        /// </summary>
        protected void listZoneType_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void listConditionField_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void checkEnableZone_CheckedChanged(object sender, EventArgs e)
        {

        }

        protected void checkEnableCondition_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebinds the condition field list to every non-line-item field of the document type
        /// except the zone's own field, and returns whether any remain. For fields A, B and C with
        /// the zone on A, the list holds B and C; with only A it is empty and the method returns
        /// false.
        /// </summary>
        protected bool FillConditionFieldList()
        {
            // Clearing drops the current choice; for a saved zone the stored condition field is
            // reselected below, otherwise the list's default selection applies.
            listConditionField.Items.Clear();

            DocTypeFieldCollection dfc = new DocTypeFieldCollection();
            dfc.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            // Needs a selected zone field: an empty selection makes new Guid throw.
            dfc.Query.Where(dfc.Query.Id.NotEqual(new Guid(listDocTypeFieldName.SelectedValue)));
            dfc.Query.Load();

            listConditionField.DataSource = dfc;
            listConditionField.DataTextField = "Name";
            listConditionField.DataValueField = "Id";
            listConditionField.DataBind();

            DocTypeFieldRecognitionZoneCondition fzc = new DocTypeFieldRecognitionZoneCondition();

            if (!isNew)
            {
                if (fzc.LoadByPrimaryKey(editFZ.Id.Value))
                {
                    // The stored condition field may now be the zone's own field and so missing
                    // from the list; then the selection and operator are left unchanged.
                    ListItem li = listConditionField.Items.FindByValue(fzc.DocTypeFieldId.Value.ToString());

                    if (li != null)
                    {
                        listConditionField.SelectedValue = fzc.DocTypeFieldId.Value.ToString();
                        listConditionOperator.SelectedValue = fzc.ConditionOperator;
                    }
                }
            }

            // Return false if there are no fields to choose from.
            return dfc.HasData;
        }

        /// <summary>
        /// Builds one value input per non-line-item field of the document type on every request, so
        /// posted values and FindControl can reach them, and shows only the one for the selected
        /// condition field.
        /// </summary>
        protected void CreateConditionValueControl()
        {
            DocTypeFieldCollection dfc = new DocTypeFieldCollection();
            dfc.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            foreach (DocTypeField dt in dfc)
            {
                // Set the control usage
                dt.WebControl.ControlUsage = IGControlUsage.CaptureEntry;

                //Make sure no Default values are going to be used
                dt.DefaultEntryValue = "";

                //Create textControls dynamically
                string name = "textConditionValue" + dt.Id.Value.ToString("N");

                // Create the control
                WebControl c = dt.WebControl.CreateControl(this.Page, tdConditionValueControl, name, false);
                // Every generated input gets the same fixed 300 pixel width.
                c.Width = Unit.Pixel(300);

                // With no condition field selected, every generated input stays hidden.
                if (!(string.IsNullOrEmpty(listConditionField.SelectedValue)))
                {
                    // Make sure the control is relative to the selected index
                    if (dt.Id.Value == new Guid(listConditionField.SelectedValue))
                    {
                        //Visible Control
                        c.Visible = true;

                        //Select Index is not reseting the control state of the items. Setting text here
                        if (!IsPostBack && !isNew)
                        {
                            // The saved condition value is put in only on the first load of an
                            // existing zone; later requests keep what the user posted.
                            DocTypeFieldRecognitionZoneCondition fzc = new DocTypeFieldRecognitionZoneCondition();
                            if (fzc.LoadByPrimaryKey(editFZ.Id.Value))
                            {
                                dt.WebControl.Text = fzc.DocTypeFieldValue;
                            }
                        }
                    }
                    else
                    {
                        //Invisible Controls
                        c.Visible = false;
                    }
                }
                else
                {
                    //Invisible Controls
                    c.Visible = false;
                }
            }
        }

        /// <summary>
        /// Saves the zone and then adds, updates or deletes its condition inside a new transaction,
        /// and returns to the zone list once the transaction completes.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // RequiresNew runs these saves in a transaction of their own, separate from any
            // surrounding one.
            using (DatabaseTransactionScope tx = new DatabaseTransactionScope(EntitySpaces.Interfaces.esTransactionScopeOption.RequiresNew))
            {
                DocTypeFieldRecognitionZoneCondition fzc;

                if (isNew)
                {
                    editFZ.AddNew();

                    // A new zone goes to the end of the order, e.g. with 3 zones on the document
                    // type it gets ItemOrder 4.
                    int count = DocTypeFieldRecognitionZoneCollection.GetCount(_editDocTypeId);

                    editFZ.ItemOrder = count + 1;
                }

                // The zone's field comes straight from the selected list value, parsed as a Guid.
                editFZ.DocTypeFieldId = new Guid(listDocTypeFieldName.SelectedValue);
                editFZ.Enabled = checkEnableZone.Checked;
                editFZ.DocTypeId = _editDocTypeId;
                
                if (useCentimeters)
                {
                    // Centimetre input is turned back into inches, e.g. 5.08 becomes 2.
                    editFZ.LeftPosition = wneLeftPosition.ValueDecimal / cminchconversion;
                    editFZ.TopPosition = wneTopPosition.ValueDecimal / cminchconversion;
                    editFZ.Width = wneWidth.ValueDecimal / cminchconversion;
                    editFZ.Height = wneHeight.ValueDecimal / cminchconversion;
                    editFZ.HorizontalTolerance = wneHorizontalTolerance.ValueDecimal / cminchconversion;
                    editFZ.VerticalTolerance = wneVerticalTolerance.ValueDecimal / cminchconversion;
                }
                else
                {
                    editFZ.LeftPosition = Convert.ToDecimal(wneLeftPosition.ValueDecimal);
                    editFZ.TopPosition = Convert.ToDecimal(wneTopPosition.ValueDecimal);
                    editFZ.Width = Convert.ToDecimal(wneWidth.ValueDecimal);
                    editFZ.Height = Convert.ToDecimal(wneHeight.ValueDecimal);
                    editFZ.HorizontalTolerance = Convert.ToDecimal(wneHorizontalTolerance.ValueDecimal);
                    editFZ.VerticalTolerance = Convert.ToDecimal(wneVerticalTolerance.ValueDecimal);
                }

                editFZ.PageNumber = wnePageNumber.ValueInt;

                // Parsing ignores case, matching the enum names used as list values in OnLoad.
                editFZ.RecognitionTypeEnum = (ZonalRecognitionType) Enum.Parse(typeof(ZonalRecognitionType), listZoneType.SelectedValue, true);
                // The barcode type text is turned back into its enum by GdImage, the counterpart
                // of the conversion used to fill the list.
                editFZ.CustomBarcodeTypeEnum = GdImage.ParseBarcodeType(listCustomBarcodeType.SelectedValue);
                editFZ.CustomBarcodeMinLength = wneCustomBarcodeMinLength.ValueInt;
                editFZ.CustomBarcodeMaxLength = wneCustomBarcodeMaxLength.ValueInt;

                editFZ.DocBreakOnZonal = checkDocBreak.Checked;
                editFZ.DocBreakOnZonalNewValue = checkDocBreakNewValue.Checked;
                editFZ.RemoveSpaces = checkRemoveSpaces.Checked;
                editFZ.ZonalRemovePage = checkBarcodeRemovePage.Checked;
                editFZ.UseRegularExpression = checkUseRegEx.Checked;

                // The expression is stored only when the option is ticked; otherwise an empty
                // string replaces any earlier one.
                if (checkUseRegEx.Checked)
                {
                    editFZ.RegularExpression = textRegEx.Text;
                }
                else
                {
                    editFZ.RegularExpression = "";
                }

                // The zone is saved before the condition work below, which keys the condition by
                // editFZ.Id.
                editFZ.Save();

                // Save the Condition
                if (checkEnableCondition.Checked)
                {
                    // Check if the condition is a valid value & Validate the proper format for the field
                    if (!IsConditionValueValid())
                        return;
                    
                    //Check if the condition setting already exists in another Zone
                    DocTypeFieldRecognitionZoneCollection drzc = new DocTypeFieldRecognitionZoneCollection();

                    // Loads every zone on the same field as this one to check whether another zone
                    // already uses this condition value.
                    if (drzc.LoadZonesByDocTypeField(new Guid(listDocTypeFieldName.SelectedValue)))
                    {
                        foreach (DocTypeFieldRecognitionZone zone in drzc)
                        {
                            //Verify the conditions
                            DocTypeFieldRecognitionZoneCondition c = new DocTypeFieldRecognitionZoneCondition();

                            // if it loaded this means there is a condition
                            if (c.LoadByPrimaryKey(zone.Id.Value))
                            {
                                // True when the loaded zone is a different zone from the one being
                                // edited, so the zone does not conflict with its own stored
                                // condition.
                                bool sameAsThisCondition = editFZ.Id.Value != zone.Id.Value ? true : false;

                                if (sameAsThisCondition)
                                {
                                    // Only the stored value text is compared; the condition field
                                    // and operator are not. For two zones on the same field, a
                                    // second condition value of "X" is refused while another zone
                                    // already uses "X".
                                    if (c.DocTypeFieldValue == conditionValue)
                                    {
                                        labelConditionError.Text = GetLocalResourceObject("SR_ConditionAlreadyEstablished").ToString();
                                        labelConditionError.Visible = true;
                                        // Returning here skips tx.Complete and the redirect, so
                                        // the page is shown again with the error label.
                                        return;
                                    }
                                }
                            }   
                        }
                    }

                    // The condition shares the zone's id as its key; the zone and document type
                    // ids are set only when no stored condition exists.
                    fzc = new DocTypeFieldRecognitionZoneCondition();

                    if (!fzc.LoadByPrimaryKey(editFZ.Id.Value))
                    {
                        fzc.DocTypeFieldRecognitionZoneId = editFZ.Id;
                        fzc.DocTypeId = _editDocTypeId; 
                    }

                    fzc.DocTypeFieldId = new Guid(listConditionField.SelectedValue);
                    fzc.DocTypeFieldValue = conditionValue;
                    // The operator is parsed ignoring case from the list value, which holds the
                    // enum name.
                    fzc.ConditionOperatorEnum = (RecognitionZoneConditionOperator) Enum.Parse(typeof(RecognitionZoneConditionOperator), listConditionOperator.SelectedValue, true);
                }
                else
                {
                    // With the condition turned off, a stored condition for this zone is marked
                    // for deletion and removed by the save below.
                    fzc = new DocTypeFieldRecognitionZoneCondition();

                    if (fzc.LoadByPrimaryKey(editFZ.Id.Value))
                    {
                        fzc.MarkAsDeleted();
                    }
                }

                // A second save is needed only if the zone changed after the first save.
                if (editFZ.es.IsDirty)
                {
                    editFZ.Save();
                }

                // This save writes a new or changed condition, or the deletion marked above.
                if (fzc.es.IsDirty)
                {
                    fzc.Save();
                }

                // Complete is reached only when no validation step returned early.
                tx.Complete();
            }
            

            // The redirect runs after the transaction scope is disposed.
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // Leaves without saving; changes made on this page are dropped.
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
        }

        /// <summary>
        /// Method to get and validate the condition value based on its control properties
        /// </summary>
        private bool IsConditionValueValid()
        {
            // Stays true when no visible input is found, in which case conditionValue is left as
            // it was.
            bool isValid = true;

            DocTypeField f = new DocTypeField();
            string message = string.Empty;

            // Hidden first so that a message from an earlier failed check is not left showing.
            labelConditionError.Visible = false;

            // Loop through the Control having controls
            foreach (System.Web.UI.Control c in this.tdConditionValueControl.Controls)
            {
                // Children that are not web controls, such as literal text, are skipped.
                WebControl wc = c as WebControl;

                //Perfrom Validation on visible controls
                if (wc != null)
                {
                    // Only the input for the selected condition field is visible, as set by
                    // CreateConditionValueControl.
                    if (wc.Visible)
                    {
                        // The selected condition field supplies the validation rules for the
                        // posted input.
                        f.LoadByPrimaryKey(new Guid(listConditionField.SelectedValue));

                        // The field's control wrapper is set to entry use, the same usage
                        // CreateConditionValueControl used to build the inputs.
                        f.WebControl.ControlUsage = IGControlUsage.CaptureEntry;

                        //We have to override this here..
                        f.RequiredEntry = true;

                        //Set the control
                        f.WebControl.SetControl(wc);

                        // Trim the textbox value of spaces
                        f.WebControl.Text = f.WebControl.Text.Trim();

                        //Check for user entered value
                        if (!f.WebControl.IsInputValid(ref message))
                        {
                            // The failing field's own message is shown and conditionValue keeps
                            // its earlier value.
                            isValid = false;
                            labelConditionError.Text = message;
                            labelConditionError.Visible = true;
                        }
                        else
                        {
                            // Holds the trimmed text, so a value entered with surrounding spaces
                            // is compared and stored without them.
                            conditionValue = f.WebControl.Text;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// The display names are fixed text, while each value comes from GdImage so that
        /// ParseBarcodeType can read it back in ibApply_Click.
        /// </summary>
        private void AddCustomBarcodeTypesToList()
        {
            listCustomBarcodeType.Items.Add(new ListItem("Any", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Any)));
            listCustomBarcodeType.Items.Add(new ListItem("Codabar", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Codabar)));
            listCustomBarcodeType.Items.Add(new ListItem("Code 128", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Code128)));
            listCustomBarcodeType.Items.Add(new ListItem("Code 3 of 9", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Code39)));
            listCustomBarcodeType.Items.Add(new ListItem("EAN-13", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Ean13)));
            listCustomBarcodeType.Items.Add(new ListItem("EAN-8", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Ean8)));
            listCustomBarcodeType.Items.Add(new ListItem("Industrial 2 of 5 (Code 25)", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Industrial2of5)));
            listCustomBarcodeType.Items.Add(new ListItem("Interleaved 2 of 5", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Interleaved2of5)));
            listCustomBarcodeType.Items.Add(new ListItem("Matrix 2 of 5", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Matrix2of5)));
            listCustomBarcodeType.Items.Add(new ListItem("UPC-A", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.UpcA)));
            listCustomBarcodeType.Items.Add(new ListItem("UPC-E", GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.UpcE)));
        }

        // No session to remove
        public override void RemoveSessionParms()
        {

        }
    }
}
