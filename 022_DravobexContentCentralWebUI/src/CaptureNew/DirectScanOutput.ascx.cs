namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
	using System;
	using System.Collections.Specialized;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using Dravobex.ASPNET.Controls.MaterialDesign.Base;
	using Dravobex.ContentCentral.WebUI.Base;
	using Dravobex.ContentCentral.WebUI.Base.Utility;

	/// <summary>
	/// View for the direct-scan output area. The presenter is created per request, in OnLoad for a
	/// page request or in the form-data constructor for an AJAX request.
	/// </summary>
	public class DirectScanOutput : UserControlViewBase, DirectScanOutputView_I
	{
		public DirectScanOutput() : base()
		{
		}

		/// <summary>
		/// Creates the class for AJAX from the specified values.
		/// </summary>
		/// <param name="formData">Collection containing all AJAX form data.</param>
		/// <param name="isAjax">Indicates whether the request is an AJAX request or not.</param>
		public DirectScanOutput(NameValueCollection formData, bool isAjax) : this()
		{
			// Kept so that Options builds its options view in the same AJAX mode as this control.
			_isAjax = isAjax;

			if (isAjax)
			{/* AJAX class - only used for AJAX purposes */
				// An AJAX instance has no page lifecycle, so OnLoad never runs and the presenter
				// must be built here from the posted form data.
				_presenter = new DirectScanOutputPresenter(this, formData, isAjax: true);
			}
		}

		/// <summary>
		/// Returns a class instance to the outside caller. This class instance
		/// should inherit from MaterialDesignUserControl. The same code should be used
		/// for all AJAX implementations, so that only one git diff exists when files are merged.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// Builds a fresh view in AJAX mode so the presenter reads values from the posted form
			// data rather than from a rendered page.
			return (new DirectScanOutputPresenter(new DirectScanOutput(formData, true), formData, isAjax: true));
		}

		/// <summary>
		/// Handles the Load event of the control.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// A page request builds its presenter from the query string, after the base load has
			// run.
			_presenter = new DirectScanOutputPresenter(this, Request.QueryString);
		}

		/// <summary>
		/// Returns HTML container ID for the direct-scan start capture instructions container.
		/// </summary>
		/// <returns>HTML container ID for the direct-scan start captrue instructions container.</returns>
		public static string GetIdForDirectScanStartCaptureInstructionsContainer()
		{
			// Must match the id of the instructions container in the markup. It is static so
			// callers can target the element without an instance.
			return "div_directScanStartCaptureInstructionsContainer";
		}

		/// <summary>
		/// Returns the associated user control for this user control view.
		/// </summary>
		/// <returns>Associated user control.</returns>
		public UserControl GetUserControl()
		{
			return this;
		}

		private bool _isAjax = false;
		private DirectScanOptions _directScanOptionsForClientInterface = null;

		/// <summary>
		/// Container HTML element that wraps all direct-scan output content.
		/// </summary>
		protected HtmlGenericControl div_directScanOutputContainer;

		/// <summary>
		/// Container HTML element for the direct-scan start capture instructions.
		/// </summary>
		protected HtmlGenericControl div_directScanStartCaptureInstructionsContainer;

		/// <summary>
		/// Literal element that stores the direct-scan start capture instructions.
		/// </summary>
		protected Literal literal_directScanStartCaptureInstructions;

		/// <summary>
		/// Returns the options object for this local user control. All
		/// options in the side-box should be accessible via this object.
		/// </summary>
		public DirectScanOptionsClientView_I Options
		{
			get
			{
				// Created once on first use and then reused, with the same form data and AJAX flag
				// as this control.
				if (_directScanOptionsForClientInterface == null)
				{
					_directScanOptionsForClientInterface = new DirectScanOptions(_formData, _isAjax);
				}

				return (_directScanOptionsForClientInterface);
			}
		}
	}
}
