/*
 * Ties an address-book "add choices" user control to an AddChoicesPresenter. On a page load,
 * OnLoad runs the base load and then builds the presenter from the request query string. For Ajax
 * calls, Ajax_GetPresenter builds one instead around a new control instance, using the posted form
 * data with the Ajax flag set. The presenter keeps its own reference to the view as
 * AddChoicesView_I, next to the one passed to its base.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.AddressBook
{

	public class AddChoices : UserControlViewBase, AddChoicesView_I
	{
		// Controls

		protected System.Web.UI.HtmlControls.HtmlInputHidden actionbox_title;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup ButtonGroup1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl __actionbox_footertext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __actionbox_buttons;

		// Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Create a presenter & pass in querystring params

			_presenter = new AddChoicesPresenter(this, Request.QueryString);
		}

		// Ajax methods

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new AddChoicesPresenter(new AddChoices(), formData, true);
		}
	}

	public class AddChoicesPresenter : LocalUserControlMaterialDesignPresenter
	{
		public AddChoicesPresenter(AddChoicesView_I view, NameValueCollection formData = null, Boolean isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;
		}

		AddChoicesView_I _localView { get; set; }
	}
}
