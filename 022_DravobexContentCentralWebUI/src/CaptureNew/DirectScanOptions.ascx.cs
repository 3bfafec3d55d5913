namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
	using System;
	using System.Collections.Specialized;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Dravobex.ASPNET.Controls.MaterialDesign.Base;
	using Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX;
	using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
	using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
	using Dravobex.ContentCentral.WebUI.Base;

	/// <summary>
	/// Side box of scan options: the device list, the capability lists, the use-device-software
	/// checkbox and the hidden session id.
	/// </summary>
	public class DirectScanOptions : UserControlViewBase, DirectScanOptionsView_I, DirectScanOptionsClientView_I
	{
		public DirectScanOptions() : base()
		{
		}

		/// <summary>
		/// Creates the class for AJAX from the specified values.
		/// </summary>
		/// <param name="formData">Collection containing all AJAX form data.</param>
		/// <param name="isAjax">Indicates whether the request is an AJAX request or not.</param>
		public DirectScanOptions(NameValueCollection formData, bool isAjax) : this()
		{
			// A non-AJAX instance leaves the presenter unset until OnLoad runs.
			if (isAjax)
			{/* AJAX class - only used for AJAX purposes */
				_presenter = new DirectScanOptionsPresenter(this, formData, isAjax: true);
			}
		}

		/// <summary>
		/// Handles the Load event of the control.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Every list below is bound to a new, empty name/value table. This method supplies no
			// entries.
			_presenter = new DirectScanOptionsPresenter(this, Request.QueryString);

			this.odcb_device.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
			this.odcb_device.DataBind();

			this.odcb_resolution.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
			this.odcb_resolution.DataBind();

			this.odcb_size.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
			this.odcb_size.DataBind();

			this.odcb_pixelType.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
			this.odcb_pixelType.DataBind();

			this.odcb_inputSource.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
			this.odcb_inputSource.DataBind();

			this.odcb_duplexing.DataSource = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
			this.odcb_duplexing.DataBind();
		}

		/// <summary>
		/// Adds the specified script content to the initial scripts container.
		/// This container should only contain events that need to be triggered
		/// on the initial display of the content - for example, an onChange
		/// event for a client list that has no auto-post back.
		/// </summary>
		/// <param name="scriptContent">Script content to add.</param>
		public void AddScriptContentToInitialScriptsContainer(string scriptContent)
		{
			directScanOptions_initialScriptContent.Controls.Add(HtmlHelper.GetScriptAsControl(scriptContent));
		}

		/// <summary>
		/// An empty handler leaves any existing handler in place.
		/// </summary>
		private void SetOnDemandComboBoxOnChangeEvent(OnDemandComboBox odcb, string onChangeEvent)
		{
			if (!string.IsNullOrEmpty(onChangeEvent))
			{
				odcb.ClientEvents_OnChange = onChangeEvent;
			}
		}

		public void SetDeviceListOnChangeEvent(string onChangeEvent)
		{
			if (!string.IsNullOrEmpty(onChangeEvent))
			{
				odcb_device.ClientEvents_OnChange = onChangeEvent;
			}
		}

		/// <summary>
		/// Unlike the list setters, this assigns even a null or empty handler, which replaces any
		/// existing one.
		/// </summary>
		public void SetUseDeviceSoftwareOnChangeEvent(string onChangeEvent)
		{
			checkbox_useDeviceSoftware.ClientEvents_OnChange = onChangeEvent;
		}

		public void SetDeviceCapabilityControlsOnChangeEvent(string onChangeEvent)
		{
			SetOnDemandComboBoxOnChangeEvent(odcb_resolution, onChangeEvent);
			SetOnDemandComboBoxOnChangeEvent(odcb_size, onChangeEvent);
			SetOnDemandComboBoxOnChangeEvent(odcb_pixelType, onChangeEvent);
			SetOnDemandComboBoxOnChangeEvent(odcb_inputSource, onChangeEvent);
			SetOnDemandComboBoxOnChangeEvent(odcb_duplexing, onChangeEvent);
		}

		/// <summary>
		/// These ids must match the control ids in the markup, because the presenter reads the
		/// posted values by them.
		/// </summary>
		public string GetIdForDeviceSourceName()
		{
			return ("odcb_device");
		}

		public string GetIdForUseDeviceSoftwareCheckbox()
		{
			return ("checkbox_useDeviceSoftware");
		}

		public string GetIdForResolutionList()
		{
			return ("odcb_resolution");
		}

		public string GetIdForSizeList()
		{
			return ("odcb_size");
		}

		public string GetIdForPixelTypeList()
		{
			return ("odcb_pixelType");
		}

		public string GetIdForInputSourceList()
		{
			return ("odcb_inputSource");
		}

		public string GetIdForDuplexTypeList()
		{
			return ("odcb_duplexing");
		}

		/// <summary>
		/// Returns a class instance to the outside caller. This class instance
		/// should inherit from MaterialDesignUserControl. The same code should be used
		/// for all AJAX implementations, so that only one git diff exists when files are merged.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return (new DirectScanOptionsPresenter(new DirectScanOptions(), formData, isAjax: true));
		}

		/// <summary>
		/// div_directScanOptionsContainer control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected HtmlGenericControl div_directScanOptionsContainer;

		/// <summary>
		/// Gets or sets the session id for the direct-scan session to be used for this UI.
		/// </summary>
		public string DirectScanSessionId
		{
			// The value is stored in a hidden input, so it is posted back with the form.
			get
			{
				return (__directScanSessionId.Value);
			}
			set
			{
				__directScanSessionId.Value = value;
			}
		}

		/// <summary>
		/// __directScanSessionId control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden __directScanSessionId;

		/// <summary>
		/// Indicates whether the direct-scan options are active (true) or not (false) for the capture flow.
		/// </summary>
		public bool CaptureTypeIsDirectScan
		{
			// A plain auto-property. It is not stored in the page, so it resets on every request.
			get;
			set;
		}

		/// <summary>
		/// directscan_communicationErrorMessage control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden directscan_communicationErrorMessage;

		/// <summary>
		/// odcb_device control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_device;

		/// <summary>
		/// checkbox_useDeviceSoftware control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox checkbox_useDeviceSoftware;

		/// <summary>
		/// odcb_resolution control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_resolution;

		/// <summary>
		/// odcb_size control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_size;

		/// <summary>
		/// odcb_pixelType control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_pixelType;

		/// <summary>
		/// odcb_inputSource control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_inputSource;

		/// <summary>
		/// odcb_duplexing control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_duplexing;

		/// <summary>
		/// directScanOptions_initialScriptContent control.
		/// </summary>
		/// <remarks>
		/// Auto-generated field.
		/// To modify move field declaration from designer file to code-behind file.
		/// </remarks>
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl directScanOptions_initialScriptContent;
	}
}
