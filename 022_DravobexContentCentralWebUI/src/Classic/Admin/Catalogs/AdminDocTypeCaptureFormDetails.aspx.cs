/*
 * Runs an admin page that creates or edits one capture form for a doc type, in one of two modes.
 * In the first mode a PDF is uploaded and its submit button is picked from the PDF's own buttons.
 * In the second, a dynamic submit-only form stores just a button name plus its position and size.
 * OnInit sends the visitor away when the edition is Workgroup or no doc type is selected; OnLoad
 * then loads the record named by the "id" query value or starts a new one, fills controls on first
 * load and sets panel visibility. An uploaded PDF waits in session as a byte array between
 * postbacks; upload, download, the button list and Apply read it before falling back to the stored
 * form data, and Apply or Cancel clears it.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{

    public partial class AdminDocTypeCaptureFormDetails : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
    {
        #region Attributes

        /// <summary>
        /// Keeps the uploaded PDF bytes across postbacks until Apply or Cancel; RemoveSessionParms
        /// removes the same key, so the two key strings must stay identical.
        /// </summary>
        private byte[] FormInSession {
            get { return Session["parmAdminCaptureFormDetails_CaptureForm_ByteArray"] as byte[]; }
            set { Session["parmAdminCaptureFormDetails_CaptureForm_ByteArray"] = value; }
        }

        /// <summary>
        /// True only after a non-empty upload has been stored, since btnUpload_Click returns before
        /// storing a zero-length file.
        /// </summary>
        private bool IsFormInSession { get { return (FormInSession != null); } }

        /// <summary>
        /// A new business object on every request; OnLoad either loads it by id or calls AddNew, so
        /// button handlers see the stored record values until Apply copies the controls into it.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.DocTypeCaptureForm _editItem = new BusinessObjects.DocTypeCaptureForm();
        /// <summary>
        /// Recomputed in every OnLoad from the "dynamic=1" query value or from a loaded record
        /// flagged dynamic; the button handlers rely on OnLoad having set it before they run.
        /// </summary>
        private bool RenderForDynamicForm;

        #endregion

        #region Event Handlers

        protected override void OnInit(EventArgs e)
        {
            // The checks below read _edition and _editDocTypeId, which are declared on the base
            // page.
            base.OnInit(e);

            // The Workgroup edition has no capture form administration, so the visitor is sent
            // back to the doc type list.
            if (this._edition == BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
            {
                // Response.Redirect with one argument ends the response, so the doc type check
                // below is not reached for Workgroup.
                this.RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // ///////////////////////////////////////////////////////////
            // make sure user got here properly by selecting a doc type
            // ///////////////////////////////////////////////////////////
            if (this._editDocTypeId == Guid.Empty)
            {
                // Guid.Empty means no doc type was chosen; the visitor goes back to the capture
                // form list.
                this.RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Hidden on every request; only a failed check in uxApply_Click shows it again.
            uxErrorMessage.Visible = false;

            if (!IsPostBack)
            {
                // On first load any PDF left in session by an earlier visit is discarded, so a new
                // form always starts at the upload panel.
                this.RemoveSessionParms();

                // /////////////////////////////////////////////////////////////////////
                // set the breadcrumbs. show "doc type path"
                // /////////////////////////////////////////////////////////////////////
                BusinessObjects.DocType docType = new BusinessObjects.DocType();
                // The doc type is loaded only to fill the breadcrumb labels; its catalog is
                // reached through UpToCatalogByCatalogId.
                docType.LoadByPrimaryKey(this._editDocTypeId);

                this.uxCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
                this.uxDocType.Text = docType.Name;

                // catalog description
                if (!string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                {
                    this.uxCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    // The whole row is hidden rather than showing an empty description.
                    this.trCatalogDescription.Visible = false;
                }

                // doc type description
                if (!string.IsNullOrEmpty(docType.Description))
                {
                    this.uxDocTypeDescription.Text = docType.Description;
                }
                else
                {
                    this.trDocTypeDescription.Visible = false;
                }

                // Filled only on first load; later postbacks keep the list built here.
                FillExpirationIntervals();
            }

            // Any value other than "1", or no value, leaves the page in PDF mode unless the loaded
            // record is itself dynamic.
            if (Request.QueryString["dynamic"] != null &&
                Request.QueryString["dynamic"] == "1")
                RenderForDynamicForm = true;

            // /////////////////////////////////////////////////////////////////
            // 2 paths:
            // 1) edit existing
            // 2) add new
            // /////////////////////////////////////////////////////////////////

            // edit existing
            if (
                    (Request.QueryString["id"] != null) &&
                    (this._editItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
               )
            {
                // a saved dynamic form is always rendered as dynamic
                if (this._editItem.IsDynamicSubmitOnlyForm.Value)
                    RenderForDynamicForm = true;

                // do this stuff if first time window is loaded
                if (!IsPostBack)
                {
                    // Controls are filled from the record only on first load, so on postbacks the
                    // values the admin typed are kept.
                    this.uxAllowFieldUpdatesFromDocuments.Checked =
                        this._editItem.AllowFieldUpdatesFromDocuments.Value;

                    this.uxAllowRevisionsCheckBox.Checked =
                        this._editItem.AllowSubmitRevisions.Value;

                    this.uxDescription.Text = this._editItem.Description;
                    this.uxEnabled.Checked = this._editItem.Enabled.Value;
                    this.uxName.Text = this._editItem.Name;
                    this.wneExpirationMultiplier.ValueInt = this._editItem.ExpirationMultiplier.Value;
                    this.listExpirationInterval.SelectedValue = this._editItem.ExpirationInterval;

                    this.uxAcceptOnlyWithNewAnnotations.Checked =
                        this._editItem.AllowRevisionsByAnnotationsOnly.Value;
                    this.wneMinimumAnnotations.ValueInt = this._editItem.MinimumAnnotations.Value;

                    this.cbSupportAnnotations.Checked = this._editItem.SupportAnnotationField.Value;
                    this.cbSupportSignatures.Checked = this._editItem.SupportSignatureField.Value;
                    this.cbIgnoreSignatureFieldsOnCreate.Checked = this._editItem.IgnoreSignatureFieldOnCreate.Value;

                    this.cbAllowSubmissionByEmailRecipients.Checked =
                        this._editItem.AllowSubmissionByEmailRecipients.Value;

                    // Dynamic forms show their stored submit area; PDF forms need the button list
                    // rebuilt from the stored PDF before the saved button can be selected.
                    if (RenderForDynamicForm)
                    {
                        this.uxDetailsPanel.Visible = true;
                        this.wneSubmitLeft.ValueDecimal = this._editItem.SubmitLeft.Value;
                        this.wneSubmitTop.ValueDecimal = this._editItem.SubmitTop.Value;
                        this.wneSubmitWidth.ValueDecimal = this._editItem.SubmitWidth.Value;
                        this.wneSubmitHeight.ValueDecimal = this._editItem.SubmitHeight.Value;
                        this.uxDynamicSubmitButtonName.Text = this._editItem.SubmitButtonName;
                    }
                    else
                    {
                        // Session was cleared a few steps earlier on this first load, so this
                        // lists the buttons of the stored PDF.
                        FillSubmitButtonList();

                        try
                        {
                            // If the saved button name is not among the listed buttons, setting
                            // SelectedValue throws and the catch leaves the selection as it was.
                            this.uxFormButtonList.SelectedValue = this._editItem.SubmitButtonName;
                        }
                        catch { }
                    }
                    // endif rendering a dynamic form
                }

                // do this if dynamic render form
                if (RenderForDynamicForm)
                {
                    // A dynamic form has no file, so neither download/replace nor upload is
                    // offered.
                    this.uxDownloadReplacePanel.Visible = false;
                    this.uxFormUploadPanel.Visible = false;
                }
                else
                {
                    // The upload panel stays hidden until uxReplaceForm_Click shows it.
                    this.uxDownloadReplacePanel.Visible = true;
                    this.uxFormUploadPanel.Visible = false;
                }

                // always show this panel when editing an existing form
                this.uxDetailsPanel.Visible = true;
            }

            // add new
            else
            {
                // Starts a new row; the expiration and field-support defaults shown below are read
                // back from whatever this new row holds.
                this._editItem.AddNew();

                if (!IsPostBack)
                {
                    this.uxEnabled.Checked = true;

                    if (RenderForDynamicForm)
                    {
                        // Only one dynamic form is allowed per doc type, so a second add request
                        // is sent back to the list.
                        if (RenderForDynamicForm && DocTypeCaptureFormCollection.GetDynamicCountByDocType(this._editDocTypeId) > 0)
                        {
                            // can only support one dynamic form per doc type
                            this.RemoveSessionParms();
                            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
                        }

                        this.uxDownloadReplacePanel.Visible = false;
                        this.uxFormUploadPanel.Visible = false;
                        this.uxDetailsPanel.Visible = true;

                        // Starting values for the four submit area fields of a new dynamic form:
                        // left 0.5, top 0.5, width 1.0, height 0.5.
                        this.wneSubmitLeft.ValueDecimal = (decimal)0.5;
                        this.wneSubmitTop.ValueDecimal = (decimal)0.5;
                        this.wneSubmitWidth.ValueDecimal = (decimal)1.0;
                        this.wneSubmitHeight.ValueDecimal = (decimal)0.5;

                        // The default button label comes from the page's local resources.
                        this.uxDynamicSubmitButtonName.Text = GetLocalResourceObject("SR_Submit").ToString();
                    }
                    else
                    {
                        // Session was cleared at the start of this first load, so IsFormInSession
                        // is false here: the upload panel shows and the download and details
                        // panels stay hidden until btnUpload_Click stores a file.
                        this.uxDownloadReplacePanel.Visible = this.IsFormInSession;
                        this.uxFormUploadPanel.Visible = !this.IsFormInSession;
                        this.uxDetailsPanel.Visible = this.IsFormInSession;
                    }

                    this.wneExpirationMultiplier.ValueInt = this._editItem.ExpirationMultiplier.Value;
                    this.listExpirationInterval.SelectedValue = this._editItem.ExpirationInterval;

                    // New forms start without the annotation requirement, with the minimum preset
                    // to 1 in case it is turned on.
                    this.uxAcceptOnlyWithNewAnnotations.Checked = false;
                    this.wneMinimumAnnotations.ValueInt = 1;

                    this.cbSupportAnnotations.Checked = this._editItem.SupportAnnotationField.Value;
                    this.cbSupportSignatures.Checked = this._editItem.SupportSignatureField.Value;
                    this.cbIgnoreSignatureFieldsOnCreate.Checked = this._editItem.IgnoreSignatureFieldOnCreate.Value;
                    this.cbAllowSubmissionByEmailRecipients.Checked = this._editItem.AllowSubmissionByEmailRecipients.Value;
                }
            }


            // Applied on every request in dynamic mode: hides the name, description, PDF button
            // list and PDF-only options, and shows the button name box and the four position rows.
            if (RenderForDynamicForm)
            {
                this.Label2.Visible = false;
                this.trFormName.Visible = false;
                this.trFormDescription.Visible = false;
                this.uxFormButtonList.Visible = false;
                this.uxDynamicSubmitButtonName.Visible = true;
                this.trSubmitLeft.Visible = true;
                this.trSubmitTop.Visible = true;
                this.trSubmitWidth.Visible = true;
                this.trSubmitHeight.Visible = true;
                this.divAllowFieldUpdates.Visible = false;
                this.divAllowRevisions.Visible = false;
                this.divSupportAnnotations.Visible = false;
                this.divSupportSignatures.Visible = false;
            }


            // Each dependent panel follows its checkbox on every request, so ticking a box reveals
            // its panel after the next postback.
            this.panelMinimumAnnotations.Visible = this.uxAcceptOnlyWithNewAnnotations.Checked;
            this.panelIgnoreSignatureFieldOnCreate.Visible = this.cbSupportSignatures.Checked;
        }

        public override void RemoveSessionParms()
        {
            // The uploaded form bytes are the only session value this page owns.
            this.Session.Remove("parmAdminCaptureFormDetails_CaptureForm_ByteArray");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the list from every ExpirationIntervalType member; the text is localized, while
        /// the value is the enum member name, which matches what ExpirationInterval is saved as and
        /// set from.
        /// </summary>
        protected void FillExpirationIntervals()
        {
            this.listExpirationInterval.Items.Clear();

            foreach (BusinessObjects.DocTypeCaptureForm.ExpirationIntervalType interval in Enum.GetValues(typeof(BusinessObjects.DocTypeCaptureForm.ExpirationIntervalType)))
            {
                this.listExpirationInterval.Items.Add(new System.Web.UI.WebControls.ListItem(interval.ToLocalizedString<BusinessObjects.DocTypeCaptureForm.ExpirationIntervalType>(true), interval.ToString()));
            }
        }

        #endregion

        #region Button Handlers

        protected void uxDownloadForm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // An unsaved upload takes precedence over the form stored on the record.
            byte[] form = this.FormInSession;

            // nothing in session? maybe we're downloading the form from db
            if (form == null && this._editItem.DocTypeCaptureFormData != null)
            {
                form = this._editItem.DocTypeCaptureFormData.ItemData;
            }

            // With no bytes from either source the click does nothing.
            if (form == null || form.Length == 0) { return; }

            // Only the Pdf form type gets an extension; any other type downloads as plain
            // "CaptureForm".
            string fileName = "CaptureForm";
            BusinessObjects.CaptureFormType FormType = this._editItem.FormTypeEnum;
            if (FormType == BusinessObjects.CaptureFormType.Pdf)
            {
                fileName += ".pdf";
            }

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(form))
            {
                myUtil.TransmitFile(this.Context, stream, fileName, "application/octet-stream", true, false);
            }
        }

        protected void uxReplaceForm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Only reveals the upload panel; the new file takes effect through btnUpload_Click.
            this.uxFormUploadPanel.Visible = true;
        }

        protected void btnUpload_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // A missing file or a name not ending in ".pdf" in any letter case leaves the upload
            // panel open with no message.
            if (!this.uxFormInputFile.HasFile || !this.uxFormInputFile.FileName.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
            {
                this.uxFormUploadPanel.Visible = true;

                return;
            }

            // read the file data
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(this.uxFormInputFile.FileContent))
            {
                // get file contents in a byte array
                byte[] formData = br.ReadBytes((int)this.uxFormInputFile.ContentLength);


                // An empty file is ignored and the panels stay as OnLoad set them.
                if (formData.Length == 0) return;

                // save data in session for now
                this.FormInSession = formData;

                // enumerate submit button list
                this.FillSubmitButtonList();

                // use file name as form name by default
                if (string.IsNullOrEmpty(this.uxName.Text))
                {
                    // The name box is filled only when blank, e.g. "Intake.pdf" gives "Intake".
                    this.uxName.Text = System.IO.Path.GetFileNameWithoutExtension(this.uxFormInputFile.FileName);
                }

                // With a file now in session the page moves from upload to download/replace and
                // shows the details.
                this.uxDownloadReplacePanel.Visible = true;
                this.uxFormUploadPanel.Visible = false;
                this.uxDetailsPanel.Visible = true;
            }

        }


        /// <summary>
        /// Checks run in order and the first failure shows its localized message and returns
        /// without saving; on success the record is saved, the session upload cleared and the
        /// visitor sent to the list.
        /// </summary>
        protected void uxApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // ///////////////////////////////////////////////////////////////////
            // 1) basic validation
            // ///////////////////////////////////////////////////////////////////
            byte[] form = this.FormInSession;

            // A dynamic form needs only a non-blank submit button name.
            if (RenderForDynamicForm)
            {
                if (string.IsNullOrEmpty(this.uxDynamicSubmitButtonName.Text.Trim()))
                {
                    this.uxErrorMessage.InnerText = GetLocalResourceObject("SR_ProvideSubmitButtonName").ToString();
                    this.uxErrorMessage.Visible = true;
                    return;
                }
            }
            else
            {
                // A PDF form needs bytes from either the session upload or the stored record.
                if (form == null)
                {
                    if (this._editItem.DocTypeCaptureFormData == null ||
                        this._editItem.DocTypeCaptureFormData.ItemData.Length == 0)
                    {
                        this.uxErrorMessage.InnerText = GetLocalResourceObject("SR_UploadForm").ToString();
                        this.uxErrorMessage.Visible = true;
                        return;
                    }
                }

                // must provide a form name
                if (string.IsNullOrEmpty(this.uxName.Text.Trim()))
                {
                    this.uxErrorMessage.InnerText = GetLocalResourceObject("SR_EnterName").ToString();
                    this.uxErrorMessage.Visible = true;
                    return;
                }

                // if adding a new row, ensure no duplicate form name exists
                if (this._editItem.es.IsAdded)
                {
                    // The duplicate name lookup runs only for rows created by AddNew in this
                    // request.
                    DocTypeCaptureForm lookup = new DocTypeCaptureForm();
                    if (lookup.LoadByDocTypeAndName(this._editDocTypeId, this.uxName.Text.Trim()))
                    {
                        this.uxErrorMessage.InnerText = GetLocalResourceObject("SR_NameExists").ToString();
                        this.uxErrorMessage.Visible = true;
                        return;
                    }
                }

                // The blank first entry added by FillSubmitButtonList means no button was chosen.
                if (this.uxFormButtonList.SelectedValue.Length == 0)
                {
                    this.uxErrorMessage.InnerText = GetLocalResourceObject("SR_SelectSubmit").ToString();
                    this.uxErrorMessage.Visible = true;
                    return;
                }
            }

            // ////////////////////////////////////////////////////////
            // process the form for submit fields
            // ////////////////////////////////////////////////////////

            BusinessObjects.CaptureFormType formType = BusinessObjects.CaptureFormType.Pdf;
            // These defaults are what a dynamic form saves, since ProcessForm runs only in PDF
            // mode.
            DocTypeCaptureForm.VisibilityType submitVisibilityType = DocTypeCaptureForm.VisibilityType.Visible;

            List<O2S.Components.PDF4NET.Forms.PDFField> tabOrder = null;

            if (!RenderForDynamicForm)
            {
                if (form == null)
                {
                    // Validation above guarantees stored bytes exist when no upload is in session.
                    form = this._editItem.DocTypeCaptureFormData.ItemData;
                }

                // ProcessForm may rewrite the form bytes, and it returns the submit button's
                // visibility and the tab order through its out arguments. The rewritten bytes are
                // what gets saved. For dynamic forms the type stays Pdf and visibility
                // stays Visible.
                formType = BusinessObjects.DocTypeCaptureForm.ProcessForm(ref form, this.uxFormButtonList.SelectedValue, out submitVisibilityType, out tabOrder);
            }

            // ////////////////////////////////////////////////////////
            // 3) save it!
            // ////////////////////////////////////////////////////////

            this._editItem.AllowFieldUpdatesFromDocuments = this.uxAllowFieldUpdatesFromDocuments.Checked;
            this._editItem.AllowSubmitRevisions = this.uxAllowRevisionsCheckBox.Checked;
            this._editItem.AllowSubmissionByEmailRecipients = this.cbAllowSubmissionByEmailRecipients.Checked;

            // Dynamic forms get a fixed localized name and description, and annotation and
            // signature support is switched off regardless of the checkboxes.
            if (RenderForDynamicForm)
            {
                this._editItem.IsDynamicSubmitOnlyForm = true;
                this._editItem.Name = GetLocalResourceObject("SR_DynamicForm").ToString();
                this._editItem.Description = GetLocalResourceObject("SR_DynamicFormDescription").ToString();
                this._editItem.SubmitButtonName = this.uxDynamicSubmitButtonName.Text.Trim();
                this._editItem.SubmitLeft = this.wneSubmitLeft.ValueDecimal;
                this._editItem.SubmitTop = this.wneSubmitTop.ValueDecimal;
                this._editItem.SubmitWidth = this.wneSubmitWidth.ValueDecimal;
                this._editItem.SubmitHeight = this.wneSubmitHeight.ValueDecimal;
                this._editItem.SupportAnnotationField = false;
                this._editItem.SupportSignatureField = false;
                this._editItem.IgnoreSignatureFieldOnCreate = false;
            }
            else
            {
                // The bytes saved here are the ones returned by ProcessForm, not necessarily the
                // uploaded ones.
                this._editItem.IsDynamicSubmitOnlyForm = false;
                this._editItem.Name = this.uxName.Text.Trim();
                this._editItem.Description = this.uxDescription.Text.Trim();
                this._editItem.DocTypeCaptureFormData.ItemData = form;
                this._editItem.SubmitButtonName = this.uxFormButtonList.SelectedValue;
                this._editItem.SupportAnnotationField = this.cbSupportAnnotations.Checked;
                this._editItem.SupportSignatureField = this.cbSupportSignatures.Checked;
                this._editItem.IgnoreSignatureFieldOnCreate = this.cbIgnoreSignatureFieldsOnCreate.Checked;
            }

            // For dynamic forms formType and submitVisibilityType still hold their Pdf and Visible
            // defaults.
            this._editItem.FormTypeEnum = formType;
            this._editItem.DocTypeId = this._editDocTypeId;
            this._editItem.Enabled = this.uxEnabled.Checked;
            this._editItem.SubmitButtonVisibilityEnum = submitVisibilityType;
            this._editItem.ExpirationInterval = this.listExpirationInterval.SelectedValue;
            this._editItem.ExpirationMultiplier = this.wneExpirationMultiplier.ValueInt;


            this._editItem.AllowRevisionsByAnnotationsOnly = this.uxAcceptOnlyWithNewAnnotations.Checked;
            this._editItem.MinimumAnnotations = this.wneMinimumAnnotations.ValueInt;

            // Session is cleared only after Save returns, so an exception in Save leaves the
            // upload in place.
            this._editItem.Save();

            this.RemoveSessionParms();

            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
        }

        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Discards any unsaved upload before leaving.
            this.RemoveSessionParms();

            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
        }

        /// <summary>
        /// Rebuilds the submit button choices from the session PDF or else the stored one, taking
        /// HTTP submit buttons from an XFA form or push buttons from an AcroForm, and then restores
        /// the earlier selection when it still exists.
        /// </summary>
        private void FillSubmitButtonList()
        {
            // Clearing the items drops the selection, so it is kept here to restore at the end.
            string save = this.uxFormButtonList.SelectedValue;

            this.uxFormButtonList.Items.Clear();

            // add the default blank value
            this.uxFormButtonList.Items.Add("");


            // With no bytes from either source the list holds only the blank entry.
            byte[] form = this.FormInSession;

            // nothing in session? maybe we're downloading the form from db
            if (form == null && this._editItem.DocTypeCaptureFormData != null)
            {
                form = this._editItem.DocTypeCaptureFormData.ItemData;
            }

            if (form == null || form.Length == 0) { return; }

            // ////////////////////////
            // load the pdf
            // ////////////////////////
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(form))
            using (O2S.Components.PDF4NET.PDFDocument pdfDoc = new O2S.Components.PDF4NET.PDFDocument(ms))
            {
                pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

                // ////////////////////////
                // is it XFA?
                // ////////////////////////
                if (pdfDoc.XFAForm.Subforms.Count > 0)
                {
                    // Only XFA HTTP submit buttons are offered; other XFA field kinds are skipped.
                    O2S.Components.PDF4NET.Forms.XFA.XFAField[] fields = BusinessObjects.DocTypeCaptureForm.GetAllXFAFieldsFromPDF(pdfDoc);

                    foreach (O2S.Components.PDF4NET.Forms.XFA.XFAField field in fields)
                    {
                        if (field is O2S.Components.PDF4NET.Forms.XFA.XFAHttpSubmitButtonField)
                        {
                            this.uxFormButtonList.Items.Add(field.Name);
                        }
                    }

                }
                // ////////////////////////
                // otherwise treat as AcroForm
                // ////////////////////////
                else
                {
                    // The exact type comparison lists only fields whose type is PDFPushButtonField
                    // itself, not types derived from it.
                    foreach (O2S.Components.PDF4NET.Forms.PDFField field in pdfDoc.Form.Fields)
                    {
                        if (field.GetType() == typeof(O2S.Components.PDF4NET.Forms.PDFPushButtonField))
                        {
                            this.uxFormButtonList.Items.Add(field.Name);
                        }
                    }
                }
            }


            // reset selected value if present
            try
            {
                // If the earlier selection is not among the rebuilt items, setting it throws and
                // the catch leaves the blank first entry selected.
                this.uxFormButtonList.SelectedValue = save;
            }
            catch { }
        }

        #endregion
    }
}
