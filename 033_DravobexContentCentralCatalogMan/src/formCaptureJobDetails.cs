/*
 * Edits one CaptureJob for a catalog named by the caller. Load fills the combo boxes from enums
 * and from the catalog's doc types, then copies the job's values into the controls. Choosing an
 * input source swaps a details user control, folder or email, into the Details tab; a control
 * already built for that source is reused. OK has the shown details control validate the input,
 * copies the control values back onto the job, lets the details control write its own fields, and
 * then calls the folder or email atomic setter. Any change to the doc type selection raises
 * DocTypeChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.UserControls.NewModifyCatalog;  

namespace Dravobex.ContentCentral.CatalogManager {
	public partial class formCaptureJobDetails : Form {
		#region definitions

		/// <summary>
		/// Job passed in by the caller. OK writes its properties directly, so the caller's
		/// reference sees the edits.
		/// </summary>
		private CaptureJob _captureJob;
		/// <summary>
		/// Load passes this name to Catalog.LoadCustom, and that catalog's Id picks the doc types
		/// offered.
		/// </summary>
		public string _catalogName = "";

		/// <summary>
		/// Carries the Guid of the doc type that is now selected in uxDocType.
		/// </summary>
		public class DocTypeChangedEventArgs : EventArgs {
			public DocTypeChangedEventArgs(Guid newDocTypeId) {
				this.NewDocTypeId = newDocTypeId;
			}
			public Guid NewDocTypeId { get; private set; }
		}
		/// <summary>
		/// Raised on every selection change of uxDocType, which can include changes made while Load
		/// binds and selects doc types.
		/// </summary>
		public event EventHandler<DocTypeChangedEventArgs> DocTypeChanged;

		#endregion
		#region fields

		/// <summary>
		/// Details controls built so far, at most one per control type. Switching back to an input
		/// source reuses its control and keeps whatever the user had entered in it.
		/// </summary>
		private List<ucCatalogCaptureJobBase> _captureJobDetailsList = new List<ucCatalogCaptureJobBase>();
		/// <summary>
		/// Details control now shown. OK relies on it for both CheckContinue and
		/// SetCaptureJobDetailsFromControls.
		/// </summary>
		private ucCatalogCaptureJobBase _detailsTabControl; 

		/// <summary>
		/// Help texts read from localized resources. They are shown according to the selected input
		/// source, descriptor and processing type.
		/// </summary>
		private string _folderHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_FolderHelp;
		private string _emailHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_EmailHelp_Monitored;
		private string _zonalHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_ZonalHelp;
		private string _noneHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_NoneHelp;
		private string _qcardHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_QCardHelp;
		private string _xmlHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_XmlHelp;
		private string _imageHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_ImageHelp;
		private string _electronicHelp = ResourceFiles.LocalizedResources.SR_formCaptureJobDetails_ElectronicHelp;

		#endregion    
		#region ctor

		/// <summary>
		/// The job must be non-null, because Load reads its properties without checks.
		/// </summary>
		public formCaptureJobDetails(CaptureJob job, string catalogName) {    
			InitializeComponent();
			_captureJob = job;
			_catalogName = catalogName;
		}

		#endregion

		#region events

		private void formCaptureJobDetails_Load(object sender, EventArgs e) {
			GeneralTab.BackColor = Color.Transparent;
			DescriptorTab.BackColor = Color.Transparent;
			DetailsTab.BackColor = Color.Transparent;

			// Each list is bound to ListItem objects, so SelectedValue returns the boxed enum
			// value and not the display text.
			uxInputSource.DisplayMember = "Text";
			uxInputSource.ValueMember = "Value";

			uxDescriptor.DisplayMember = "Text";
			uxDescriptor.ValueMember = "Value";

			uxProcessingType.DisplayMember = "Text";
			uxProcessingType.ValueMember = "Value";

			uxPriority.DisplayMember = "Text";
			uxPriority.ValueMember = "Value";

			Catalog cat = new Catalog();
			cat.LoadCustom(_catalogName);

			DocTypeCollection dtc = new DocTypeCollection();
			dtc.LoadByCatalogId((Guid)cat.Id);
			uxDocType.DisplayMember = "Name";
			uxDocType.ValueMember = "Id";
			uxDocType.DataSource = dtc;

			// Items are cleared before DataSource is set, because a bound ComboBox cannot have
			// entries in both.
			uxInputSource.Items.Clear();
			List<ListItem> inputSourceList = new List<ListItem>();
			foreach (CaptureInputSource cis in Enum.GetValues(typeof(CaptureInputSource))) {
				// Database (the system jobs) is never offered, so it cannot be chosen or saved from this dialog.
				if (cis == CaptureInputSource.Database) continue;
				inputSourceList.Add(new ListItem { Text = cis.ToLocalizedString<CaptureInputSource>(), Value = cis });
			}
			uxInputSource.DataSource = inputSourceList;

			uxPriority.Items.Clear();
			List<ListItem> priorityList = new List<ListItem>();
			foreach (CapturePriority cPriority in Enum.GetValues(typeof(CapturePriority))) {
				priorityList.Add(new ListItem { Text = cPriority.ToLocalizedString<CapturePriority>(), Value = cPriority });
			}
			uxPriority.DataSource = priorityList;

			uxDescriptor.Items.Clear();
			List<ListItem> descriptorList = new List<ListItem>();
			foreach (CaptureDescriptorType cdt in Enum.GetValues(typeof(CaptureDescriptorType))) {
				descriptorList.Add(new ListItem { Text = cdt.ToLocalizedString<CaptureInputSource>(), Value = cdt });
			}
			uxDescriptor.DataSource = descriptorList;

			uxProcessingType.Items.Clear();
			List<ListItem> processingTypeList = new List<ListItem>();
			foreach (CaptureProcessingType cpt in Enum.GetValues(typeof(CaptureProcessingType))) {
				processingTypeList.Add(new ListItem { Text = cpt.ToLocalizedString<CaptureInputSource>(), Value = cpt });
			}
			uxProcessingType.DataSource = processingTypeList;

			uxName.Text = _captureJob.Name;
			uxDescription.Text = _captureJob.Description;
			// Defaults to the first doc type. The loop that follows overrides this with the job's
			// doc type when that Id is found.
			uxDocType.SelectedIndex = 0;
			foreach (DocType pt in dtc) {
				// Both Ids are compared as Guid?, so the comparison is well defined even when one
				// of them is null.
				Guid? ptId = (Guid?)pt.Id;
				Guid? jobPtId = (Guid?)_captureJob.DocTypeId;
				if (ptId == jobPtId) {
					uxDocType.SelectedItem = pt;
					break;
				}
			}

			// When this changes the selection, uxInputSource_SelectedIndexChanged runs and places
			// the matching details control in the Details tab.
			uxInputSource.SelectedValue = _captureJob.InputSourceEnum;
			// Priority is stored one-based and the list index is zero-based. For example, Priority
			// 3 gives index 2. A job without a priority also gets index 2.
			if (_captureJob.Priority.HasValue) {
				uxPriority.SelectedIndex = _captureJob.Priority.Value - 1;
			}
			else {
				uxPriority.SelectedIndex = 2;
			}

			if (_captureJob.InputSourceEnum == CaptureInputSource.Folder) {
				uxProcessSubfolders.Visible = true;
				uxProcessSubfolders.Enabled = true;
			}

			// These flags are nullable, and .Value throws InvalidOperationException if any of them
			// is null.
			uxProcessSubfolders.Checked = _captureJob.ProcessSubfolders.Value;
			uxEnabled.Checked = _captureJob.Enabled.Value;

			uxDescriptor.SelectedValue = _captureJob.DescriptorTypeEnum;
			// A job with no processing type is shown as Image.
			uxProcessingType.SelectedValue = _captureJob.ProcessingTypeEnum.HasValue ? _captureJob.ProcessingTypeEnum.Value : CaptureProcessingType.Image;
			uxNoDescriptorSkipCodingQueue.Checked = _captureJob.NoDescriptorSkipCodingQueue.Value;
			uxDisableXmlOdbcLookup.Checked = _captureJob.DisableXmlOdbcLookup.Value;
			uxDisableXmlWorkflowProcessing.Checked = _captureJob.DisableXmlWorkflowProcessing.Value;
			uxRejectCatalogOrDocTypeMismatch.Checked = _captureJob.RejectXmlCatalogOrDocTypeMismatch.Value;

			// Help labels are set explicitly once every value is in place.
			this.SetDescriptorHelp();
			this.SetProcessingTypeHelp();
		}

		/// <summary>
		/// Works because ValueMember is "Id". The selected value is unboxed as a Guid.
		/// </summary>
		private void uxDocType_SelectedIndexChanged(object sender, EventArgs e) {
			this.OnDocTypeChanged(new DocTypeChangedEventArgs((Guid)uxDocType.SelectedValue));
		}

		private void uxPriority_SelectedIndexChanged(object sender, EventArgs e) {
		}

		/// <summary>
		/// Only Folder and Email produce a details control. For any other source the help label and
		/// the Details tab stay as they were.
		/// </summary>
		private void uxInputSource_SelectedIndexChanged(object sender, EventArgs e) {
			CaptureInputSource ci = (CaptureInputSource)uxInputSource.SelectedValue;
			Type typeControl = null;

			switch (ci) {
				case CaptureInputSource.Folder:
					uxInputSourceHelpLabel.Text = _folderHelp;
					typeControl = typeof(UserControls.NewModifyCatalog.ucCatalogCaptureJobFolder);
					uxProcessSubfolders.Visible = true;
					uxProcessSubfolders.Enabled = true;
					break;
				case CaptureInputSource.Email:
					uxInputSourceHelpLabel.Text = _emailHelp;
					typeControl = typeof(UserControls.NewModifyCatalog.ucCatalogCaptureJobEmail);
					uxProcessSubfolders.Visible = false;
					uxProcessSubfolders.Enabled = false;
					break;
			}

			if (typeControl != null) {
				foreach (ucCatalogCaptureJobBase ucOneControl in _captureJobDetailsList) {
					if (ucOneControl.GetType() == typeControl) {
						// false keeps the values the user already typed, instead of reloading them
						// from the job.
						this.SetDetailsTab(ucOneControl, false);
						return;
					}
				}

				switch (ci) {
					case CaptureInputSource.Folder:
						ucCatalogCaptureJobFolder folderControl = new ucCatalogCaptureJobFolder(this);
						_captureJobDetailsList.Add(folderControl);
						this.SetDetailsTab(folderControl, true);
						break;
					case CaptureInputSource.Email:
						ucCatalogCaptureJobEmail ucjEmail = new ucCatalogCaptureJobEmail(this);

						// A port of 0 is replaced with 110 before SetDetailsTab copies the job
						// into the new email control.
						if (_captureJob.EmailServerPort.Value == 0) {
							_captureJob.EmailServerPort = 110;
						}

						_captureJobDetailsList.Add(ucjEmail);
						this.SetDetailsTab(ucjEmail, true);
						break;
				}
			}
		}

		/// <summary>
		/// With None, both the processing-type panel and the skip-coding-queue box are shown. With
		/// Zonal, only the skip box is shown. Any other descriptor hides both.
		/// </summary>
		private void uxDescriptor_SelectedIndexChanged(object sender, EventArgs e) {
			CaptureDescriptorType cdt = (CaptureDescriptorType)uxDescriptor.SelectedValue;
			switch (cdt) {
				case CaptureDescriptorType.None:
					uxProcessingTypePanel.Visible = true;
					uxNoDescriptorSkipCodingQueue.Visible = true;
					break;
				case CaptureDescriptorType.Zonal:
					uxProcessingTypePanel.Visible = false;
					uxNoDescriptorSkipCodingQueue.Visible = true;
					break;
				default:
					uxProcessingTypePanel.Visible = false;
					uxNoDescriptorSkipCodingQueue.Visible = false;
					break;
			}
			this.SetDescriptorHelp();
		}

		private void uxProcessingType_SelectedIndexChanged(object sender, EventArgs e) {
			this.SetProcessingTypeHelp();
		}

		private void uxOK_Click(object sender, EventArgs e) {
			// Validation runs before anything is written. On failure the dialog stays open and the
			// job is unchanged.
			if (!_detailsTabControl.CheckContinue()) {
				return;
			}

			// The general fields are copied first so that the details control and the atomic
			// setters below see the current values.
			_captureJob.Name = uxName.Text;
			_captureJob.Description = uxDescription.Text;
			_captureJob.InputSourceEnum = (CaptureInputSource)uxInputSource.SelectedValue;
			_captureJob.DocTypeId = (Guid)uxDocType.SelectedValue;
			_captureJob.Enabled = uxEnabled.Checked;
			_captureJob.ProcessSubfolders = uxProcessSubfolders.Checked;

			CaptureDescriptorType cdt = (CaptureDescriptorType)uxDescriptor.SelectedValue;
			_captureJob.DescriptorTypeEnum = cdt;
			// None keeps the chosen processing type. Xml clears it and saves the Xml-only options.
			// Zonal and QCard force Image. Any other descriptor leaves the stored processing
			// type as it was.
			switch (cdt) {
				case CaptureDescriptorType.None:
					_captureJob.ProcessingTypeEnum = (CaptureProcessingType)uxProcessingType.SelectedValue;
					break;
				case CaptureDescriptorType.Xml:
					_captureJob.ProcessingTypeEnum = null;
					_captureJob.DisableXmlOdbcLookup = uxDisableXmlOdbcLookup.Checked;
					_captureJob.DisableXmlWorkflowProcessing = uxDisableXmlWorkflowProcessing.Checked;
					_captureJob.RejectXmlCatalogOrDocTypeMismatch = uxRejectCatalogOrDocTypeMismatch.Checked;
					break;
				case CaptureDescriptorType.Zonal:
				case CaptureDescriptorType.QCard:
					_captureJob.ProcessingTypeEnum = CaptureProcessingType.Image;
					break;
			}
			// Saved for every descriptor, even when the checkbox is hidden.
			_captureJob.NoDescriptorSkipCodingQueue = uxNoDescriptorSkipCodingQueue.Checked;

			string error;
			// The details control writes its own fields onto the job. If it reports an error, the
			// message is shown and the dialog stays open, although the general fields above are
			// already written.
			if (!_detailsTabControl.SetCaptureJobDetailsFromControls(_captureJob, true, out error)) {
				MessageBox.Show(this, error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// The atomic setters receive values that are already stored on the job, with null as
			// their first argument. Input sources other than Folder and Email call neither setter.
			switch (_captureJob.InputSourceEnum) {
				case CaptureInputSource.Folder:
					_captureJob.SetFolderAtomic(
						null, _captureJob.Name, _captureJob.Description,
						_captureJob.DescriptorTypeEnum, _captureJob.ProcessingTypeEnum, _captureJob.NoDescriptorSkipCodingQueue.Value,
						_captureJob.Enabled.Value, _captureJob.Folder, _captureJob.ProcessSubfolders.Value);
					break;
				case CaptureInputSource.Email:
					_captureJob.SetEmailAtomic(
						null, _captureJob.Name, _captureJob.Description, 
						_captureJob.DescriptorTypeEnum, _captureJob.ProcessingTypeEnum, _captureJob.NoDescriptorSkipCodingQueue.Value,
						_captureJob.Enabled.Value, 
						_captureJob.EmailServerHostName,
						_captureJob.EmailServerUsername, 
						_captureJob.EmailServerPassword, 
						_captureJob.EmailServerPort.Value, 
						_captureJob.EmailServerPop3UseSpa.Value,
						_captureJob.EmailServerEncryptionEnum, 
						_captureJob.EmailFromDocTypeFieldId, 
						_captureJob.EmailFromAddressDocTypeFieldId, 
						_captureJob.EmailFromNameDocTypeFieldId, 
						_captureJob.EmailToDocTypeFieldId, 
						_captureJob.EmailToAddressDocTypeFieldId, 
						_captureJob.EmailToNameDocTypeFieldId, 
						_captureJob.EmailCcDocTypeFieldId, 
						_captureJob.EmailCcAddressDocTypeFieldId,
						_captureJob.EmailCcNameDocTypeFieldId, 
						_captureJob.EmailDateTimeDocTypeFieldId, 
						_captureJob.EmailSubjectDocTypeFieldId, 
						_captureJob.EmailBodyDocTypeFieldId,
						_captureJob.EmailUniqueIdDocTypeFieldId, 
						_captureJob.EmailContentTypeDocTypeFieldId, 
						_captureJob.EmailBodyPreferredFormatEnum,
						_captureJob.EmailCaptureMessage.Value,
						_captureJob.EmailCaptureMessageAndAttachments.Value,
						_captureJob.EmailAdvancedFieldMapping,
						_captureJob.OAuth2Settings,
						_captureJob.EmailCheckIntervalSeconds);
					break;
			}

			// Stored as the integer value of the selected CapturePriority. Load maps it back to an
			// index by subtracting 1.
			_captureJob.Priority = (int)uxPriority.SelectedValue;

			// Setting DialogResult closes the modal dialog with OK. Cancel closes it through the
			// button's designer-set DialogResult, and nothing is written back.
			this.DialogResult = DialogResult.OK;
		}

		#endregion
		#region methods

		/// <summary>
		/// Replaces the Details tab content with this control and records it as the current one.
		/// setControls is true only for newly built controls, which must first be filled from the
		/// job.
		/// </summary>
		private void SetDetailsTab(ucCatalogCaptureJobBase uccj, bool setControls) {
			DetailsTab.Controls.Clear();
			DetailsTab.Controls.Add(uccj);
			if (setControls) {
				uccj.SetControlsFromCaptureJobDetails(_captureJob);
			}
			uccj.Dock = DockStyle.Fill;
			uccj.AutoScroll = true;
			_detailsTabControl = uccj;
		}

		/// <summary>
		/// A descriptor not listed here leaves the previous help text in place.
		/// </summary>
		private void SetDescriptorHelp() {
			CaptureDescriptorType cdt = (CaptureDescriptorType)uxDescriptor.SelectedValue;
			switch (cdt) {
				case CaptureDescriptorType.None:
					uxDescriptorHelpLabel.Text = _noneHelp;
					break;
				case CaptureDescriptorType.QCard:
					uxDescriptorHelpLabel.Text = _qcardHelp;
					break;
				case CaptureDescriptorType.Xml:
					uxDescriptorHelpLabel.Text = _xmlHelp;
					break;
				case CaptureDescriptorType.Zonal:
					uxDescriptorHelpLabel.Text = _zonalHelp;
					break;
			}
		}

		/// <summary>
		/// A processing type not listed here leaves the previous help text in place.
		/// </summary>
		private void SetProcessingTypeHelp() {
			CaptureProcessingType cpt = (CaptureProcessingType)uxProcessingType.SelectedValue;
			switch (cpt) {
				case CaptureProcessingType.Image:
					uxProcessingHelpLabel.Text = _imageHelp;
					break;
				case CaptureProcessingType.Electronic:
					uxProcessingHelpLabel.Text = _electronicHelp;
					break;
			}
		}
		protected virtual void OnDocTypeChanged(DocTypeChangedEventArgs eventArgs) {
			// The delegate is copied to a local first, so a handler removed between the null check
			// and the call cannot cause a null call.
			EventHandler<DocTypeChangedEventArgs> handler = this.DocTypeChanged;
			if (handler != null) {
				handler(this, eventArgs);
			}
		}
		/// <summary>
		/// Selecting None first runs the descriptor handler, which shows the processing-type panel.
		/// Electronic is then selected, and its handler updates the processing help text.
		/// </summary>
		public void SetProcessingTypeToElectronic() {
			uxDescriptor.SelectedValue = CaptureDescriptorType.None;
			uxProcessingType.SelectedValue = CaptureProcessingType.Electronic;
		}
		#endregion
	}
}
