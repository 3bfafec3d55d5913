/*
 * Edits one recognition zone of a document type field: a page rectangle, read by OCR or barcode,
 * that fills a field's value, plus an optional condition on another field's value. OnInit sets the
 * measurement unit and redirects away when the page cannot be used. OnLoad loads or starts the
 * zone entity, fills the lists on the first request and recomputes panel visibility from posted
 * control state on every request. It also rebuilds one dynamic value control per non-line-item
 * field, which the selection handler and IsConditionValueValid look up later. ibApply_Click copies
 * the inputs into the zone and its condition record and saves both inside one transaction scope.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.EditorControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Admin
   {
   public partial class AdminDocTypeFieldRecognitionZoneDetails : DocTypeAdminForAnyCatalogBasePage
      {
      /// <summary>
      /// Zone entity being edited; a fresh instance is created on every request and OnLoad either
      /// starts a new row or loads the row named by the id query value.
      /// </summary>
      private DocTypeFieldRecognitionZone	editFZ	= new DocTypeFieldRecognitionZone();
      /// <summary>
      /// Not kept across postbacks; OnLoad sets it to true on each request that has no id query
      /// value and leaves it false otherwise.
      /// </summary>
      bool isNew;
      /// <summary>
      /// Trimmed condition value filled only by IsConditionValueValid, so that method must run
      /// before the duplicate check and the condition save read it.
      /// </summary>
      private string conditionValue = "";
      /// <summary>
      /// Centimeters per inch: stored positions are multiplied by it for display and divided by it
      /// on save.
      /// </summary>
      private decimal cminchconversion = (decimal)2.54;
      /// <summary>
      /// Chosen in OnInit, before OnLoad and the click handlers convert values with it.
      /// </summary>
      private bool useCentimeters = false;

      protected override void OnInit(EventArgs e)
         {
         // Response.Redirect(string) ends the response, so code after a redirect here does not run
         // for that request.
         base.OnInit(e);

         if (_edition == ContentCentralEdition.Standard)
            {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }

         if (_editDocTypeId == Guid.Empty)
            {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }

         // Switches to centimeter display when the UI culture's two-letter language equals that of
         // the culture built from Language.EN_US, and relabels the six measurement inputs to
         // match.
         if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == CultureInfo.CreateSpecificCulture(Language.EN_US.ToCultureString()).TwoLetterISOLanguageName)
            {
               useCentimeters = true;
                  label6.Text = GetLocalResourceObject("SR_CmTopEdge").ToString();
                  label10.Text = GetLocalResourceObject("SR_CmLeftEdge").ToString();
                  label20.Text = GetLocalResourceObject("SR_CmHorizontalTolerance").ToString();
                  label21.Text = GetLocalResourceObject("SR_CmVerticalTolerance").ToString();
                  label7.Text = GetLocalResourceObject("SR_CmWide").ToString();
                  label8.Text = GetLocalResourceObject("SR_CmHigh").ToString();
            }
         }

      protected override void OnLoad(EventArgs e)
         {
         base.OnLoad(e);

         if (Request.QueryString["id"] == null)
            {
            // No id in the query string means a new zone; the entity row is started here, and
            // isNew drives the defaults and skips the condition lookups below.
            editFZ.AddNew();
            isNew = true;
            }
         else if (!editFZ.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
            // An id that loads no row sends the user back to the zone list instead of editing an
            // empty entity.
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
            }

         // Lists and stored values are bound only on the first request; on postbacks the controls
         // keep their posted state.
         if (!IsPostBack)
            {
            DocType dt = new DocType();
            dt.LoadByPrimaryKey(_editDocTypeId);
            labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
            if (!String.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
               {
               labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
               }
            else
               {
               trCatalogDescription.Visible = false;
               }
            labelDocType.Text = dt.Name;
            if (!String.IsNullOrEmpty(dt.Description))
               {
               labelDocTypeDescription.Text = dt.Description;
               }
            else
               {
               trDocTypeDescription.Visible = false;
               }

            listZoneType.Items.Add(new ListItem(GetLocalResourceObject("SR_CustomBarcode").ToString(),	ZonalRecognitionType.Barcode.ToString()));
            listZoneType.Items.Add(new ListItem(GetLocalResourceObject("SR_OCR").ToString(),	ZonalRecognitionType.Ocr.ToString()));
            // OCR is the default zone type; an existing zone replaces it further down.
            listZoneType.SelectedValue = ZonalRecognitionType.Ocr.ToString();

            AddCustomBarcodeTypesToList();
            // Barcode list values come from ConvertBarcodeTypeToString, and ibApply_Click reads
            // them back with ParseBarcodeType.
            listCustomBarcodeType.SelectedValue = GdImage.ConvertBarcodeTypeToString(GdImage.BarcodeType.Any);

            listConditionOperator.Items.Add(new ListItem(GetLocalResourceObject("SR_Equals").ToString(),	RecognitionZoneConditionOperator.Equals.ToString()));
            listConditionOperator.Items.Add(new ListItem(GetLocalResourceObject("SR_Contains").ToString(), RecognitionZoneConditionOperator.Contains.ToString()));
            listConditionOperator.SelectedValue = RecognitionZoneConditionOperator.Equals.ToString();

            DocTypeFieldCollection dtfCollection = new DocTypeFieldCollection();
            // Only non-line-item fields of the document type are offered as targets for the zone.
            dtfCollection.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            dtfCollection.Query.Load();
            listDocTypeFieldName.DataSource = dtfCollection;
            listDocTypeFieldName.DataTextField = "Name";
            listDocTypeFieldName.DataValueField = "Id";
            listDocTypeFieldName.DataBind();

            if (!isNew)
               {
               // Selects the zone's stored target field; FillConditionFieldList then uses this
               // selection to leave that field out of the condition list.
               listDocTypeFieldName.SelectedValue = editFZ.DocTypeFieldId.Value.ToString();
               }

            // Any fields for this recognition zone?
            if (dtfCollection.Count == 0)
               {
               // With no fields to target, only the no-fields panel and the back button are shown,
               // and the rest of OnLoad is skipped on this request.
               panelContent.Visible = false;
               panelNoFields.Visible = true;
               panelMainButtons.Visible = false;
               panelBackButton.Visible = true;
               return;
               }

            // A false result means no other field exists to test, so the condition checkbox is
            // disabled.
            if (!FillConditionFieldList())
               {
               checkEnableCondition.Enabled = false;
               }

            if (!isNew)
               {
               // Nullable entity values are read with .Value here, so an existing zone is expected
               // to have them all set.
               checkEnableZone.Checked = editFZ.Enabled.Value;
               listZoneType.SelectedValue = editFZ.RecognitionTypeEnum.ToString();
               listCustomBarcodeType.SelectedValue = editFZ.CustomBarcodeTypeEnum.ToString();
               wneCustomBarcodeMinLength.ValueInt = editFZ.CustomBarcodeMinLength.Value;
               wneCustomBarcodeMaxLength.ValueInt = editFZ.CustomBarcodeMaxLength.Value;
               checkDocBreak.Checked = editFZ.DocBreakOnZonal.Value;
               checkDocBreakNewValue.Checked = editFZ.DocBreakOnZonalNewValue.Value;
               checkRemoveSpaces.Checked = editFZ.RemoveSpaces.Value;
               checkBarcodeRemovePage.Checked = editFZ.ZonalRemovePage.Value;
               // A null UseRegularExpression counts as false, and the pattern text is shown only
               // when it is true.
               checkUseRegEx.Checked = (bool)(editFZ.UseRegularExpression ??
			false);
               if (editFZ.UseRegularExpression ??
			false)
                  {
                  textRegEx.Text = editFZ.RegularExpression;
                  }

               wnePageNumber.Value = editFZ.PageNumber.Value;
              if(useCentimeters)
              {
               // Stored values are in inches and are shown in centimeters; for example, a stored
               // left position of 1.5 is displayed as 3.81.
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

               DocTypeFieldRecognitionZoneCondition dtfrzCondition = new DocTypeFieldRecognitionZoneCondition();
               // The condition record is keyed by the zone's Id, so a loaded row means the zone
               // has a condition and the checkbox starts checked.
               if (dtfrzCondition.LoadByPrimaryKey(editFZ.Id.Value))
                  {
                  checkEnableCondition.Checked = true;
                  }
            }
            else
               {
               // Defaults for a new zone: page 1, origin 0,0, a 1 by 1 box and 0.5 tolerances,
               // entered as-is in whichever unit the inputs display.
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
               wneHorizontalTolerance.Value = 0.5;
               wneVerticalTolerance.Value = 0.5;
               }
            }

         // Error labels are hidden on every request and shown again only by the Apply handler when
         // a check fails.
         labelConditionError.Visible = false;
         labelError.Visible = false;

         // Visibility is recomputed from posted control state on every request, which is how
         // checkbox and list postbacks change the layout while their event handlers stay empty.
         panelCondition.Visible = checkEnableCondition.Checked;
         panelCustomBarcodeSettings.Visible = String.Compare(listZoneType.SelectedValue, ZonalRecognitionType.Barcode.ToString(),
			StringComparison.InvariantCultureIgnoreCase) == 0;
         labelConditionDoesNotApply.Visible = panelCustomBarcodeSettings.Visible;

         // "Break on new value" can be chosen only together with document break; unchecking
         // document break also clears it.
         checkDocBreakNewValue.Enabled = checkDocBreak.Checked;
         checkDocBreakNewValue.Checked = checkDocBreak.Checked && checkDocBreakNewValue.Checked;

         // Disabling the pattern box also empties it, so the Apply handler finds nothing to save
         // when the checkbox is off.
         textRegEx.Enabled = checkUseRegEx.Checked;
         if (!textRegEx.Enabled)
            {
            textRegEx.Text = "";
            }

         // Value controls are created on every request, postbacks included, so they exist to
         // receive posted input and can be found by FindControl in later handlers.
         if (listDocTypeFieldName.Items.Count > 0)
            {
            CreateConditionValueControl();
            }
         // OCR zones are set by width and height, while barcode zones show horizontal and vertical
         // tolerances instead.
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

      protected void listDocTypeFieldName_SelectedIndexChanged(object sender, EventArgs e)
         {
         // A new target field changes which fields qualify for the condition, so the condition
         // list is rebuilt first.
         FillConditionFieldList();

         DocTypeFieldCollection dtfCollection = new DocTypeFieldCollection();
         dtfCollection.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

         foreach (DocTypeField dtf in dtfCollection)
            {
            // Control ids repeat the pattern from CreateConditionValueControl, with the field Guid
            // in "N" format (32 hex digits, no hyphens); only the control for the selected
            // condition field stays visible.
            Control control = tdConditionValueControl.FindControl("textConditionValue" + dtf.Id.Value.ToString(	"N"));
            WebControl webControl = control as WebControl;

            if (dtf.Id.Value.ToString() == listConditionField.SelectedValue)
               {
               webControl.Visible = true;
               }
            else
               {
               webControl.Visible = false;
               }
            }
         }

      /// <summary>
      /// Empty handler; the type-dependent layout is applied in OnLoad from the posted selection.
      /// </summary>
      protected void listZoneType_SelectedIndexChanged( object sender, EventArgs e )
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

      protected bool FillConditionFieldList()
         {
         // The list is cleared first so that a rebind after a target-field change leaves no stale
         // items.
         listConditionField.Items.Clear();

         DocTypeFieldCollection dtfCollection = new DocTypeFieldCollection();
         dtfCollection.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
         // Excludes the zone's own target field, so a zone cannot be conditioned on the field it
         // fills.
         dtfCollection.Query.Where(dtfCollection.Query.Id.NotEqual(new Guid(listDocTypeFieldName.SelectedValue)));
         dtfCollection.Query.Load();

         listConditionField.DataSource = dtfCollection;
         listConditionField.DataTextField = "Name";
         listConditionField.DataValueField = "Id";
         listConditionField.DataBind();

         DocTypeFieldRecognitionZoneCondition dtfrzCondition = new DocTypeFieldRecognitionZoneCondition();
         // For an existing zone, the stored condition field and operator are selected only if that
         // field is still in the rebuilt list.
         if (!isNew)
            {
            if (dtfrzCondition.LoadByPrimaryKey(editFZ.Id.Value))
               {
               ListItem li = listConditionField.Items.FindByValue(dtfrzCondition.DocTypeFieldId.Value.ToString());
               if (li != null)
                  {
                  listConditionField.SelectedValue = dtfrzCondition.DocTypeFieldId.Value.ToString();
                  listConditionOperator.SelectedValue = dtfrzCondition.ConditionOperator;
                  }
               }
            }

         // Reports whether any other field is available to serve as a condition.
         return (dtfCollection.HasData);
         }

      protected void CreateConditionValueControl()
         {
         DocTypeFieldCollection dtfCollection = new DocTypeFieldCollection();
         dtfCollection.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

         // One value control is created for every non-line-item field, not only the selected one,
         // so switching the condition field just toggles visibility.
         foreach (DocTypeField dtf in dtfCollection)
            {
            dtf.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
            // The default entry value is blanked so the new control starts empty instead of
            // showing the field's default.
            dtf.DefaultEntryValue = "";

            String id = "textConditionValue" + dtf.Id.Value.ToString("N");
            WebControl webControl = dtf.WebControl.CreateControl(Page, tdConditionValueControl, id, false);
            webControl.Width = Unit.Pixel(300);

            // With no condition field selected, every value control is created hidden.
            if (!String.IsNullOrEmpty(listConditionField.SelectedValue))
               {
               if (dtf.Id.Value == new Guid(listConditionField.SelectedValue))
                  {
                  webControl.Visible = true;

                  // The stored condition value is filled in only on the first display of an
                  // existing zone, so values posted back later are left untouched.
                  if (!IsPostBack && !isNew)
                     {
                     DocTypeFieldRecognitionZoneCondition dtfrzCondition = new DocTypeFieldRecognitionZoneCondition();
                     if (dtfrzCondition.LoadByPrimaryKey(editFZ.Id.Value))
                        {
                        dtf.WebControl.Text = dtfrzCondition.DocTypeFieldValue;
                        }
                     }
                  }
               else
                  {
                  webControl.Visible = false;
                  }
               }
            else
               {
               webControl.Visible = false;
               }
            }
         }

      protected void ibApply_Click( object sender, ButtonEventArgs e )
         {
         // Zone and condition writes share one transaction scope; an early return leaves
         // scope.Complete() uncalled.
         using (DatabaseTransactionScope scope = new DatabaseTransactionScope(
				EntitySpaces.Interfaces.esTransactionScopeOption.Required))
            {
            if (isNew)
               {
               editFZ.AddNew();

               // A new zone goes to the end of the document type's order; for example, with 3
               // existing zones it gets ItemOrder 4.
               int oldCount = DocTypeFieldRecognitionZoneCollection.GetCount(_editDocTypeId);
               editFZ.ItemOrder = oldCount + 1;
               }

            editFZ.DocTypeFieldId = new Guid(listDocTypeFieldName.SelectedValue);
            editFZ.Enabled = checkEnableZone.Checked;

            editFZ.DocTypeId = _editDocTypeId;
            if( useCentimeters )
            {
               // Centimeter input is converted back to inches before saving; for example, 5.08
               // entered becomes 2.
               editFZ.LeftPosition = (decimal)wneLeftPosition.ValueDecimal / cminchconversion;
               editFZ.TopPosition = (decimal)wneTopPosition.ValueDecimal / cminchconversion;
               editFZ.Width = (decimal)wneWidth.ValueDecimal / cminchconversion;
               editFZ.Height = (decimal)wneHeight.ValueDecimal / cminchconversion;
               editFZ.HorizontalTolerance = (decimal)wneHorizontalTolerance.ValueDecimal / cminchconversion;
               editFZ.VerticalTolerance = (decimal)wneVerticalTolerance.ValueDecimal / cminchconversion;
            }
            else
            {
               editFZ.LeftPosition = wneLeftPosition.ValueDecimal;
               editFZ.TopPosition = wneTopPosition.ValueDecimal;
               editFZ.Width = wneWidth.ValueDecimal;
               editFZ.Height = wneHeight.ValueDecimal;
               editFZ.HorizontalTolerance = wneHorizontalTolerance.ValueDecimal;
               editFZ.VerticalTolerance = wneVerticalTolerance.ValueDecimal;
            }
            editFZ.PageNumber = wnePageNumber.ValueInt;

            // Parsing is case-insensitive, and the list values are the enum names added in OnLoad.
            editFZ.RecognitionTypeEnum = (ZonalRecognitionType)Enum.Parse(typeof(ZonalRecognitionType), listZoneType.SelectedValue, true);
            editFZ.CustomBarcodeTypeEnum = GdImage.ParseBarcodeType(listCustomBarcodeType.SelectedValue);
            editFZ.CustomBarcodeMinLength = wneCustomBarcodeMinLength.ValueInt;
            editFZ.CustomBarcodeMaxLength = wneCustomBarcodeMaxLength.ValueInt;

               // verify min/max lengths for barcode
               if( editFZ.RecognitionTypeEnum == ZonalRecognitionType.Barcode )
               {
                  // Min and max are compared only when both are above zero; min 10 with max 8 is
                  // rejected, while min 10 with max 0 passes.
                  if( editFZ.CustomBarcodeMinLength.GetValueOrDefault() > 0 )
                  {
                     if( editFZ.CustomBarcodeMaxLength.GetValueOrDefault() > 0 )
                     {
                        if( editFZ.CustomBarcodeMinLength.Value > editFZ.CustomBarcodeMaxLength.Value )
                        {
                           labelError.Text = GetLocalResourceObject("SR_CustomBarcodeMinExceedsMax").ToString();
                           labelError.Visible = true;
                           return;
                        }
                     }
                  }
               }

               // Document break settings are saved as posted; OnLoad has already cleared the
               // new-value flag whenever document break is off.
               editFZ.DocBreakOnZonal = checkDocBreak.Checked;
               editFZ.DocBreakOnZonalNewValue = checkDocBreakNewValue.Checked;
               editFZ.RemoveSpaces = checkRemoveSpaces.Checked;
               editFZ.ZonalRemovePage = checkBarcodeRemovePage.Checked;

               // A pattern is stored only while the checkbox is on; otherwise an empty string
               // replaces any earlier pattern.
               editFZ.UseRegularExpression = checkUseRegEx.Checked;
               if (checkUseRegEx.Checked)
                  {
                  editFZ.RegularExpression = textRegEx.Text;
                  }
               else
                  {
                  editFZ.RegularExpression = "";
                  }

               // The zone is saved before the condition steps, so a new zone has an Id for the
               // condition record to use as its key.
               editFZ.Save();

               DocTypeFieldRecognitionZoneCondition dtfrzCondition;
               if (checkEnableCondition.Checked)
                  {
                  // Validation also fills conditionValue, which the duplicate check and the
                  // condition save both read.
                  if (!IsConditionValueValid())
                     {
                     return;
                     }

                  // Do not allow anyone to set the same condition when another zone value is already set
                  DocTypeFieldRecognitionZoneCollection dtfrzCollection = new DocTypeFieldRecognitionZoneCollection();
                  // Among other zones on the same target field, a condition with the same value is
                  // refused; only the value is compared, not the condition field or operator.
                  if (dtfrzCollection.LoadZonesByDocTypeField(new Guid(listDocTypeFieldName.SelectedValue)))
                     {
                     foreach (DocTypeFieldRecognitionZone dtfrz in dtfrzCollection)
                        {
                        dtfrzCondition = new DocTypeFieldRecognitionZoneCondition();
                        if (dtfrzCondition.LoadByPrimaryKey(dtfrz.Id.Value))
                           {
                           if ((editFZ.Id.Value != dtfrz.Id.Value) && (dtfrzCondition.DocTypeFieldValue == conditionValue))
                              {
                              labelConditionError.Text = GetLocalResourceObject("SR_ConditionAlreadyEstablished").ToString();
                              labelConditionError.Visible = true;
                              return;
                              }
                           }
                        }
                     }

                  dtfrzCondition = new DocTypeFieldRecognitionZoneCondition();
                  // The zone Id is the condition's key, so a missing row is set up as new with its
                  // zone and document type links before the shared fields are assigned.
                  if (!dtfrzCondition.LoadByPrimaryKey(editFZ.Id.Value))
                     {
                     dtfrzCondition.DocTypeFieldRecognitionZoneId =
			editFZ.Id;
                     dtfrzCondition.DocTypeId = _editDocTypeId;
                     }
                  dtfrzCondition.DocTypeFieldId = new Guid(listConditionField.SelectedValue);
                  dtfrzCondition.DocTypeFieldValue = conditionValue;
                  dtfrzCondition.ConditionOperatorEnum = (RecognitionZoneConditionOperator)Enum.Parse(typeof(RecognitionZoneConditionOperator), listConditionOperator.SelectedValue, true);
                  }
               else
                  {
                  // With the condition turned off, any stored condition for the zone is marked
                  // deleted and removed by the dirty-check save below.
                  dtfrzCondition = new DocTypeFieldRecognitionZoneCondition();
                  if (dtfrzCondition.LoadByPrimaryKey(editFZ.Id.Value))
                     {
                     dtfrzCondition.MarkAsDeleted();
                     }
                  }

               // Each entity is written only when it has pending changes, which avoids an empty
               // save of an untouched condition instance.
               if (editFZ.es.IsDirty)
                  {
                  editFZ.Save();
                  }
               if (dtfrzCondition.es.IsDirty)
                  {
                  dtfrzCondition.Save();
                  }

               // The transaction is committed only when all checks above have passed.
               scope.Complete();
            }

         // Reached only after a completed save; every validation failure returns earlier and shows
         // its error on this page instead.
         Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
         }

      protected void ibCancel_Click( object sender, ButtonEventArgs e )
         {
         // Leaves without saving, so all edits made on this page are dropped.
         Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
         }

      protected void ibBack_Click(object sender, ButtonEventArgs e)
         {
         Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx");
         }

      private bool IsConditionValueValid()
         {
         // Starts out valid, so when no visible value control is found the method returns true and
         // conditionValue stays empty.
         bool valid = true;
         DocTypeField dtf = new DocTypeField();
         String errorMsg = "";
         labelConditionError.Visible = false;

         // Validate the visible condition value control
         foreach (Control control in tdConditionValueControl.Controls)
            {
            WebControl webControl = control as WebControl;
            if (webControl != null)
               {
               if (webControl.Visible)
                  {
                  // The selected condition field's definition drives validation; it is marked
                  // required, so an empty value fails.
                  dtf.LoadByPrimaryKey(new Guid(listConditionField.SelectedValue));
                  dtf.WebControl.ControlUsage = IGControlUsage.CaptureEntry;
                  dtf.RequiredEntry = true;
                  dtf.WebControl.SetControl(webControl);
                  dtf.WebControl.Text = dtf.WebControl.Text.Trim();

                  // A failure puts the field's own message in the condition error label; only a
                  // passing, trimmed value is stored in conditionValue.
                  if (!dtf.WebControl.IsInputValid(ref errorMsg))
                     {
                     valid = false;

                     this.labelConditionError.Text =
	errorMsg;
                     labelConditionError.Visible = true;
                     }
                  else
                     {
                     conditionValue = dtf.WebControl.Text;
                     }
                  }
               }
            }
         // Reports whether the visible condition value passed the field's input rules.
         return (valid);
         }

      private void AddCustomBarcodeTypesToList()
         {
         // Display names are literal text, while the values come from ConvertBarcodeTypeToString
         // and are read back by ParseBarcodeType on save.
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

      /// <summary>
      /// Overrides the base method with an empty body, so the calls before redirects in this class
      /// clear nothing at this level.
      /// </summary>
      public override void RemoveSessionParms()
         {
         }
      }
   }
