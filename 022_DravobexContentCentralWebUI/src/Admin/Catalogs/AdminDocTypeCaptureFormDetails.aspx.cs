/*
 * Edits one capture form of a document type: either an uploaded PDF form, or a dynamic submit-only
 * form that stores only a submit button's name and position. Uploaded bytes are kept in session
 * between postbacks and are used by download, by the submit-button list and by Apply ahead of the
 * saved record's data. OnLoad chooses new or existing record from the "id" query string, and
 * dynamic mode from "dynamic=1" or the stored flag, then sets which panels show. Apply validates,
 * runs the form through ProcessForm, copies control values onto the entity, saves, clears session
 * and redirects to the list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Forms;
using O2S.Components.PDF4NET.Forms.XFA;

#endregion

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
	public partial class AdminDocTypeCaptureFormDetails : DocTypeAdminForAnyCatalogBasePage
	{
		#region Private Members

		/// <summary>
		/// Recomputed on every request in OnLoad, from the query string or the loaded record; click
		/// handlers run after OnLoad, so they see that value.
		/// </summary>
		private bool RenderForDynamicForm = false;

		#endregion

		#region Public Methods

		/// <summary>
		/// Clears both session keys this page uses. It runs on a fresh GET, before each redirect
		/// away, after save and on cancel, so an upload left from an earlier visit is never applied
		/// to another form.
		/// </summary>
		public override void RemoveSessionParms()
		{
			Session.Remove("parmAdminCaptureFormDetails_CaptureForm_ByteArray");
			Session.Remove("parmAdminCaptureFormDetails_DisplayFieldImportWarning");
		}


		/// <summary>
		/// Uploaded PDF bytes kept across postbacks; null means nothing was uploaded in this visit,
		/// and callers then fall back to the saved record's DocTypeCaptureFormData.
		/// </summary>
		byte[]  FormInSession
		{
			get
			{
				return Session["parmAdminCaptureFormDetails_CaptureForm_ByteArray"] as byte[];
			}

			set
			{
				Session["parmAdminCaptureFormDetails_CaptureForm_ByteArray"] = value;
			}
		}

		bool IsFormInSession
		{
			get
			{
				return FormInSession != null;
			}
		}

		#endregion

		#region Protected Methods

		protected override void  OnInit(EventArgs e)
		{
			base.OnInit(e);

            // The Workgroup edition has no capture forms, so the page sends the user away before any
            // loading.
            if (_edition == BusinessObjects.Licensing.ContentCentralEdition.Workgroup)
            {
                this.RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // An empty doc type id means no document type is being edited;
            // Response.Redirect(string) ends the response, so nothing below runs.
            if (_editDocTypeId == Guid.Empty)
			{
				this.RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
			}
		}

		protected override void  OnLoad(EventArgs e)
		{
            base.OnLoad(e);
            uxErrorMessage.Visible = false;

			if (!this.IsPostBack)
			{
				// Clearing session on a fresh GET makes IsFormInSession false below, so a new PDF
				// form starts with only the upload panel showing.
				this.RemoveSessionParms();

                DocType editDocType = new DocType();
                editDocType.LoadByPrimaryKey(_editDocTypeId);

				uxCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;
				uxDocType.Text = editDocType.Name;

				if (!string.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description))
					uxCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
				else
					trCatalogDescription.Visible = false;


				if (!string.IsNullOrEmpty(editDocType.Description))
					uxDocTypeDescription.Text = editDocType.Description;
				else
					trDocTypeDescription.Visible = false;

				this.FillExpirationIntervals();
			}
			
            // For a new record only the exact value "1" selects dynamic mode; an existing record
            // also turns it on through its stored IsDynamicSubmitOnlyForm flag.
            if (Request.QueryString["dynamic"] != null && Request.QueryString["dynamic"] == "1")
			{
				RenderForDynamicForm = true;
			}
            // A missing id, or one that loads no record, gives a new entity through AddNew; an id
            // that is not a GUID string makes the Guid constructor throw a FormatException.
            if (Request.QueryString["id"] == null || !_editItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				// Runs on every postback of a new record, because _editItem is a fresh object each
				// request; the defaults it sets feed the expiration and support-flag values read
				// below.
				_editItem.AddNew();

				if (!this.IsPostBack)
				{
					uxEnabled.Checked = true;

					if (RenderForDynamicForm)
					{
						// A document type may hold only one dynamic form; if one already exists,
						// the admin is sent back to the list instead of creating a second.
						if(RenderForDynamicForm && DocTypeCaptureFormCollection.GetDynamicCountByDocType(_editDocTypeId) > 0)
                        {
                            this.RemoveSessionParms();
                            Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
                        }
                        
                        uxDownloadReplacePanel.Visible = false;
						uxFormUploadPanel.Visible = false;
						uxDetailsPanel.Visible = true;

						// default values
						wneSubmitLeft.ValueDecimal = new decimal(0.5);
						wneSubmitTop.ValueDecimal = new decimal(0.5);
						wneSubmitWidth.ValueDecimal = 1;
						wneSubmitHeight.ValueDecimal = new decimal(0.5);
						uxDynamicSubmitButtonName.Text = GetLocalResourceObject("SR_Submit").ToString();
					}
					else
					{
						// After the session was cleared above this is always false on first load,
						// so the upload panel shows and details stay hidden until btnUpload_Click
						// stores a file.
						uxDownloadReplacePanel.Visible = IsFormInSession;
						uxFormUploadPanel.Visible = !IsFormInSession;
						uxDetailsPanel.Visible = IsFormInSession;
					}

					// default expiration settings
					wneExpirationMultiplier.ValueInt =
						_editItem.ExpirationMultiplier.Value;

					listExpirationInterval.SelectedValue =
						_editItem.ExpirationInterval;

					// default submission accepted setting
					uxAcceptOnlyWithNewAnnotations.Checked = false;

					// default minimum annotations value
					wneMinimumAnnotations.ValueInt = 1;

					// for legacy forms
					cbSupportAnnotations.Checked = _editItem.SupportAnnotationField.Value;
					cbSupportSignatures.Checked = _editItem.SupportSignatureField.Value;
                    cbIgnoreSignatureFieldsOnCreate.Checked = _editItem.IgnoreSignatureFieldOnCreate.Value;

                    cbAllowSubmissionByEmailRecipients.Checked = _editItem.AllowSubmissionByEmailRecipients.Value;
				}
			}
			else
			{
				if (_editItem.IsDynamicSubmitOnlyForm.Value)
					RenderForDynamicForm = true;

				if (!this.IsPostBack)
				{
					uxFlattenPDFAfterFirstSubmission.Checked =
						_editItem.FlattenPDFAfterFirstSubmission.Value;

					// Items carry the enum's integer value as text; uxApply_Click parses it back
					// with int.TryParse and Enum.IsDefined.
					this.listRegenerateFromTemplateMode.SelectedValue = ((int)this._editItem.RegenerateFromTemplateModeEnum).ToString();

					uxAllowFieldUpdatesFromDocuments.Checked =
						_editItem.AllowFieldUpdatesFromDocuments.Value;

					uxAllowRevisionsCheckBox.Checked =
						_editItem.AllowSubmitRevisions.Value;

					uxDescription.Text = _editItem.Description;
					uxEnabled.Checked = _editItem.Enabled.Value;
					uxName.Text = _editItem.Name;
					uxIsLegacy.Checked = _editItem.IsLegacy.Value;
                    // Falls back to a fixed English tooltip when the local resource is missing.
                    this.imgLegacyWarning.ToolTip = 
                        this.GetLocalResourceObject("uxIsLegacyResource1.ToolTip")?.ToString()
                        ?? "Browser support for this option is decreasing.  Consider using the standard (non-legacy) style for new forms.";
                    this.text_userJavaScript.Text = _editItem.UserJavascript;

					// existing expiration settings
					wneExpirationMultiplier.ValueInt =
						_editItem.ExpirationMultiplier.Value;

					listExpirationInterval.SelectedValue =
						_editItem.ExpirationInterval;

					// existing accepted submission setting
					uxAcceptOnlyWithNewAnnotations.Checked =
						_editItem.AllowRevisionsByAnnotationsOnly.Value;

					// existing minimum annotations value
					wneMinimumAnnotations.ValueInt =
						_editItem.MinimumAnnotations.Value;

					// for legacy forms
					cbSupportAnnotations.Checked = _editItem.SupportAnnotationField.Value;
					cbSupportSignatures.Checked = _editItem.SupportSignatureField.Value;
                    cbIgnoreSignatureFieldsOnCreate.Checked = _editItem.IgnoreSignatureFieldOnCreate.Value;

                    // for allowing revisions to be submitted by newly added email recipients on the form
                    cbAllowSubmissionByEmailRecipients.Checked = _editItem.AllowSubmissionByEmailRecipients.Value;

                    if (RenderForDynamicForm)
					{
						uxDetailsPanel.Visible = true;

						// existing values
						wneSubmitLeft.ValueDecimal = _editItem.SubmitLeft.Value;
						wneSubmitTop.ValueDecimal = _editItem.SubmitTop.Value;
						wneSubmitWidth.ValueDecimal = _editItem.SubmitWidth.Value;
						wneSubmitHeight.ValueDecimal = _editItem.SubmitHeight.Value;
						uxDynamicSubmitButtonName.Text = _editItem.SubmitButtonName;
					}
					else
					{
						FillSubmitButtonList();

						// If the saved button name is not among the form's buttons, setting
						// SelectedValue throws; the empty catch leaves the list on its blank first
						// item.
						try
						{
							uxFormButtonList.SelectedValue =
								_editItem.SubmitButtonName;
						}
						catch
						{
						}
					}
				}

				// Runs on every request for existing records, so they always show download/replace
				// and hide upload; uxReplaceForm_Click runs later and can still reveal the upload
				// panel.
				if (RenderForDynamicForm)
				{
					uxDownloadReplacePanel.Visible = false;
					uxFormUploadPanel.Visible = false;
				}
				else
				{
					uxDownloadReplacePanel.Visible = true;
					uxFormUploadPanel.Visible = false;
				}

				uxDetailsPanel.Visible = true;
			}

			// Dynamic forms are always saved as legacy; name, description and the button list are
			// hidden, and the four position rows plus the free-text button name are shown instead.
			if (RenderForDynamicForm)
			{
				uxIsLegacy.Checked = true;
				uxIsLegacy.Visible = false;
				imgLegacyWarning.Visible = false;
				Label2.Visible = false;

				trFormName.Visible = false;
				trFormDescription.Visible = false;
				uxFormButtonList.Visible = false;
				uxDynamicSubmitButtonName.Visible = true;
				trSubmitLeft.Visible = true;
				trSubmitTop.Visible = true;
				trSubmitWidth.Visible = true;
				trSubmitHeight.Visible = true;
				
				divAllowFieldUpdates.Visible = false;
				divAllowRevisions.Visible = false;
				divSupportAnnotations.Visible = false;
				divSupportSignatures.Visible = false;
			}

			// Legacy options appear only for legacy forms; the regenerate-from-template mode
			// appears only for non-legacy PDF forms.
			divLegacyOptions.Visible = uxIsLegacy.Checked;
            divRegenerateFromTemplateMode.Visible = !uxIsLegacy.Checked && !RenderForDynamicForm;

			this.SetCheckBoxesState();

			// The flag is set by btnUpload_Click; the warning stays hidden if the admin has since
			// switched the form to legacy.
			if (Session["parmAdminCaptureFormDetails_DisplayFieldImportWarning"] != null)
			{
				uxFieldImportWarningMessage.Visible =
					(bool)Session["parmAdminCaptureFormDetails_DisplayFieldImportWarning"]
					&& !uxIsLegacy.Checked;
			}

			// Sub-panels follow the posted checkbox states, and SetCheckBoxesState has already
			// run, so cleared boxes hide their panels.
			panelMinimumAnnotations.Visible = uxAcceptOnlyWithNewAnnotations.Checked;
			panelIgnoreSignatureFieldOnCreate.Visible = cbSupportSignatures.Checked;
        }

		/// <summary>
		/// Keeps "flatten after first submission" exclusive with four allow options.
		/// allowedCheckBoxChecked is taken before any clearing, so if flatten and, say,
		/// allow-revisions arrive checked together, the allow boxes are cleared, then flatten is
		/// cleared too, and both divs are hidden for that render.
		/// </summary>
		private void SetCheckBoxesState()
		{
			divAllowFieldUpdates.Visible = !uxFlattenPDFAfterFirstSubmission.Checked;
			divAllowRevisions.Visible = !uxFlattenPDFAfterFirstSubmission.Checked;
			divAllowSubmissionByEmailRecipients.Visible = !uxFlattenPDFAfterFirstSubmission.Checked;
			divMinimumAnnotationsCheckbox.Visible = !uxFlattenPDFAfterFirstSubmission.Checked;

			bool allowedCheckBoxChecked = uxAllowFieldUpdatesFromDocuments.Checked
                || uxAllowRevisionsCheckBox.Checked
                || cbAllowSubmissionByEmailRecipients.Checked
                || uxAcceptOnlyWithNewAnnotations.Checked;

			divFlattenPDFAfterFirstSubmission.Visible = !allowedCheckBoxChecked;

			// checkboxes are mutually exclusive
			if (uxFlattenPDFAfterFirstSubmission.Checked)
			{
				uxAllowFieldUpdatesFromDocuments.Checked = false;
				uxAllowRevisionsCheckBox.Checked = false;
                cbAllowSubmissionByEmailRecipients.Checked = false;
                uxAcceptOnlyWithNewAnnotations.Checked = false;
			}

			if (allowedCheckBoxChecked)
				uxFlattenPDFAfterFirstSubmission.Checked = false;
		}

		/// <summary>
		/// Text is the localized enum name and the value is the plain enum name, which is also the
		/// string stored in ExpirationInterval and set as SelectedValue.
		/// </summary>
		protected void FillExpirationIntervals()
		{
			this.listExpirationInterval.Items.Clear();

			foreach (DocTypeCaptureForm.ExpirationIntervalType type in Enum.GetValues(typeof(DocTypeCaptureForm.ExpirationIntervalType)))
			{
				this.listExpirationInterval.Items.Add(new ListItem(
					type.ToLocalizedString<DocTypeCaptureForm.ExpirationIntervalType>(true),
					type.ToString()
				));
			}
		}

		/// <summary>
		/// Prefers a session upload over saved data and returns silently when neither has bytes.
		/// The ".pdf" extension depends on the saved record's FormTypeEnum, not on the uploaded
		/// file.
		/// </summary>
		protected void uxDownloadForm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			byte[] itemData = FormInSession;

			if (itemData == null)
			{
				if (_editItem.DocTypeCaptureFormData != null)
					itemData = _editItem.DocTypeCaptureFormData.ItemData;
			}

			if (itemData == null || itemData.Length == 0)
				return;

			string fileName = "CaptureForm";

			CaptureFormType formType = _editItem.FormTypeEnum;

			if (formType == CaptureFormType.Pdf)
				fileName += ".pdf";

			using (MemoryStream f = new MemoryStream(itemData))
			{
				myUtil.TransmitFile(Context, f, fileName, "application/octet-stream", true, false);
			}
		}

		/// <summary>
		/// Only reveals the upload panel; the form is replaced by btnUpload_Click and saved only by
		/// uxApply_Click.
		/// </summary>
		protected void uxReplaceForm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			uxFormUploadPanel.Visible = true;
		}

		protected void btnUpload_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Only the extension is checked here; the contents are first parsed by
			// FillSubmitButtonList and ProcessForm.
			if (!uxFormInputFile.HasFile || !uxFormInputFile.FileName.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
			{
				uxFormUploadPanel.Visible = true;
				return;
			}

			using (BinaryReader reader = new BinaryReader(uxFormInputFile.FileContent))
			{
				byte[] formBytes = reader.ReadBytes((int)uxFormInputFile.ContentLength);

				// if they clicked upload but they didn't actually choose a file to upload
				// then just exit the function
				if (formBytes.Length == 0)
					return;

				// Stored before FillSubmitButtonList, so the button list reads the new upload
				// rather than the saved form.
				FormInSession = formBytes;

				this.FillSubmitButtonList();

				// Fills only an empty name, e.g. "Invoice.pdf" gives "Invoice"; a name the admin
				// typed is kept.
				if (string.IsNullOrEmpty(uxName.Text))
				{
					uxName.Text = Path.GetFileNameWithoutExtension(
						uxFormInputFile.FileName);
				}

				uxDownloadReplacePanel.Visible = true;
				uxFormUploadPanel.Visible = false;
				uxDetailsPanel.Visible = true;

				// Non-legacy forms get the warning because Apply creates document type fields from
				// the PDF's AcroForm fields.
				if (!uxIsLegacy.Checked)
				{
					uxFieldImportWarningMessage.Visible = true;
					Session.Add("parmAdminCaptureFormDetails_DisplayFieldImportWarning", true);
				}
				else
				{
					uxFieldImportWarningMessage.Visible = false;
					Session.Add("parmAdminCaptureFormDetails_DisplayFieldImportWarning", false);
				}
			}
		}

		/// <summary>
		/// Any validation failure shows an error and returns before ProcessForm, field creation or
		/// Save, leaving the session upload in place for another try.
		/// </summary>
		protected void uxApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			byte[] formData = FormInSession;
            DocTypeCaptureForm newItem;

			if (RenderForDynamicForm)
			{
				if (string.IsNullOrEmpty(this.uxDynamicSubmitButtonName.Text.Trim()))
				{
					uxErrorMessage.InnerText = GetLocalResourceObject("SR_ProvideSubmitButtonName").ToString();
					uxErrorMessage.Visible = true;
					return;
				}
			}
			else
			{
				if (formData == null)
				{
					// if there is no new PDF form uploaded and it's a new record...
					if (_editItem.DocTypeCaptureFormData == null
						|| _editItem.DocTypeCaptureFormData.ItemData.Length == 0)
					{
						uxErrorMessage.InnerText = GetLocalResourceObject("SR_UploadForm").ToString();
						uxErrorMessage.Visible = true;
						return;
					}
				}

				if (string.IsNullOrEmpty(uxName.Text.Trim()))
				{
					uxErrorMessage.InnerText = GetLocalResourceObject("SR_EnterName").ToString();
					uxErrorMessage.Visible = true;
					return;
				}
                // The name check runs only for a record being added; newItem is assigned inside
                // the condition and used only for the lookup.
                if (_editItem.es.IsAdded
                        && (newItem = new DocTypeCaptureForm()).LoadByDocTypeAndName(
                            _editDocTypeId, uxName.Text.Trim())
                    )
                {
                    uxErrorMessage.InnerText = GetLocalResourceObject("SR_NameExists").ToString();
                    uxErrorMessage.Visible = true;
                    return;
                }
            }

            CaptureFormType formType = CaptureFormType.Pdf;
			DocTypeCaptureForm.VisibilityType submitButtonVisibility = DocTypeCaptureForm.VisibilityType.Visible;
			List<PDFField> pdfFields = null;

			if (!RenderForDynamicForm)
			{
				// Saved bytes stand in when nothing was uploaded; the validation above already
				// returned when saved data was missing or empty.
				if (formData == null)
					formData = _editItem.DocTypeCaptureFormData.ItemData;

				// formData is passed by ref, so the bytes saved below are whatever ProcessForm
				// leaves in it, along with the submit visibility and field list it returns.
				formType = DocTypeCaptureForm.ProcessForm(
					ref formData, uxFormButtonList.SelectedValue,
					out submitButtonVisibility,
					out pdfFields);

				// Non-legacy forms must come out as CaptureFormType.Pdf; this check runs before
				// any fields are created or anything is saved.
				if (!uxIsLegacy.Checked && formType != CaptureFormType.Pdf)
				{
					uxErrorMessage.InnerText = GetLocalResourceObject("SR_OnlyPDFAcroFormSupported").ToString();
					uxErrorMessage.Visible = true;
					return;
				}
				if (!uxIsLegacy.Checked)
				{
					DocTypeField.CreateGlobalAndMappedLocalDocTypeFieldsFromPdfAcroformFields(
						pdfFields,
						_editDocTypeId);
				}
			}

			_editItem.FlattenPDFAfterFirstSubmission = uxFlattenPDFAfterFirstSubmission.Checked;

            int regenerateFromTemplateModeUnderlyingEnumValue;
			// A value that does not parse or is not a defined enum member is skipped, so the
			// entity keeps its current mode.
			if (int.TryParse(this.listRegenerateFromTemplateMode.SelectedValue, out regenerateFromTemplateModeUnderlyingEnumValue)
                    && Enum.IsDefined(typeof(DocTypeCaptureForm.RegenerateFromTemplateModeType), regenerateFromTemplateModeUnderlyingEnumValue))
			{
				this._editItem.RegenerateFromTemplateModeEnum =
					(DocTypeCaptureForm.RegenerateFromTemplateModeType)regenerateFromTemplateModeUnderlyingEnumValue;
			}

			_editItem.AllowFieldUpdatesFromDocuments =
				uxAllowFieldUpdatesFromDocuments.Checked;

			_editItem.AllowSubmitRevisions =
				uxAllowRevisionsCheckBox.Checked;

            _editItem.AllowSubmissionByEmailRecipients =
                cbAllowSubmissionByEmailRecipients.Checked;

			// Dynamic forms get a fixed localized name and description, no form data, and the
			// annotation and signature options forced off.
			if (RenderForDynamicForm)
			{
				_editItem.IsDynamicSubmitOnlyForm = true;
				_editItem.Name = GetLocalResourceObject("SR_DynamicForm").ToString();
				_editItem.Description = GetLocalResourceObject("SR_DynamicFormDescription").ToString();
				_editItem.SubmitButtonName = uxDynamicSubmitButtonName.Text.Trim();
				_editItem.SubmitLeft = wneSubmitLeft.ValueDecimal;
				_editItem.SubmitTop = wneSubmitTop.ValueDecimal;
				_editItem.SubmitWidth = wneSubmitWidth.ValueDecimal;
				_editItem.SubmitHeight = wneSubmitHeight.ValueDecimal;

				_editItem.SupportAnnotationField = false;
				_editItem.SupportSignatureField = false;
				_editItem.IgnoreSignatureFieldOnCreate = false;
			}
			else
			{
				_editItem.IsDynamicSubmitOnlyForm = false;
				_editItem.Name = uxName.Text.Trim();
				_editItem.Description = uxDescription.Text.Trim();
				// Non-dynamic saves write through DocTypeCaptureFormData, so the entity must have
				// that related object for this assignment.
				_editItem.DocTypeCaptureFormData.ItemData = formData;
				_editItem.SubmitButtonName = uxFormButtonList.SelectedValue;
				_editItem.SupportAnnotationField = cbSupportAnnotations.Checked;
				_editItem.SupportSignatureField = cbSupportSignatures.Checked;
                _editItem.IgnoreSignatureFieldOnCreate = cbIgnoreSignatureFieldsOnCreate.Checked;
                _editItem.UserJavascript = text_userJavaScript.Text;
			}

			_editItem.IsLegacy = uxIsLegacy.Checked;
			_editItem.FormTypeEnum = formType;
			_editItem.DocTypeId = _editDocTypeId;
			_editItem.Enabled = uxEnabled.Checked;
			_editItem.SubmitButtonVisibilityEnum = submitButtonVisibility;
			_editItem.ExpirationInterval = listExpirationInterval.SelectedValue;
			_editItem.ExpirationMultiplier = wneExpirationMultiplier.ValueInt;
			_editItem.AllowRevisionsByAnnotationsOnly =
				uxAcceptOnlyWithNewAnnotations.Checked;
			_editItem.MinimumAnnotations = this.wneMinimumAnnotations.ValueInt;

			((EntitySpaces.Core.esEntity)_editItem).Save();

			// Session is cleared only after Save returns, so an exception in Save leaves the
			// upload in session.
			RemoveSessionParms();

            Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
		}

		protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();

			Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Rebuilds the submit-button choices with a blank first entry, from the session upload or
		/// else the saved form, and restores the earlier selection when it still exists.
		/// </summary>
		private void FillSubmitButtonList()
		{
			string selectedButton = uxFormButtonList.SelectedValue;

			uxFormButtonList.Items.Clear();
			uxFormButtonList.Items.Add("");

			// if they haven't re-uploaded a new form, but if you're
			// in edit mode on an existing form, use that existing
			// form version for the export
			byte[] formData = FormInSession;

			if (formData == null)
			{
				if (_editItem.DocTypeCaptureFormData != null)
					formData = _editItem.DocTypeCaptureFormData.ItemData;
			}

			if (formData == null || formData.Length == 0)
				return;

			using (MemoryStream ms = new MemoryStream(formData))
			{
				using (PDFDocument pdf = new PDFDocument(ms))
				{
                    pdf.SerialNumber = "PDF4NET-SERIAL-NUMBER-PLACEHOLDER";

					// Forms with XFA subforms list their XFA HTTP submit buttons; otherwise
					// AcroForm fields whose exact type is PDFPushButtonField are listed, so
					// derived field types are left out.
					if (pdf.XFAForm.Subforms.Count > 0)
					{
						XFAField[] subform = DocTypeCaptureForm.GetAllXFAFieldsFromPDF(pdf);

						foreach (XFAField f in subform)
						{
							if (f is XFAHttpSubmitButtonField)
							{
								uxFormButtonList.Items.Add(f.Name);
							}
						}
					}
					else
					{
						foreach (PDFField field in pdf.Form.Fields)
						{
							if (field.GetType() == typeof(PDFPushButtonField))
							{
								uxFormButtonList.Items.Add(field.Name);
							}
						}
					}
				}
			}

			try
			{
				uxFormButtonList.SelectedValue = selectedButton;
			}
			catch
			{
			}
		}

		/// <summary>
		/// A new instance each request; OnLoad either loads it by id or calls AddNew, and every
		/// handler reads it afterwards.
		/// </summary>
		private DocTypeCaptureForm _editItem =
			new DocTypeCaptureForm();

		#endregion
	}
}
