/*
 * Gives each Delete view its presenter, and passes the form data and Ajax flag on unchanged.
 */
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
	/// <summary>
	/// Gives the Delete view its presenter.
	/// </summary>
	public static class DeletePresenterFactory
	{
		public static MaterialDesignPresenter GetPresenter(DeleteView_I view, NameValueCollection formData = null, bool isAjax = false)
		{
			// A new presenter is built on every call, so no presenter is shared between calls.
			return new DeletePresenter(view, formData, isAjax);
		}
	}
}
