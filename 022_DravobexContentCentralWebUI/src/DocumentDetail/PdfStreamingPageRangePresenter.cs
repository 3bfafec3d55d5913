/*
 * Presenter for the PDF streaming page range view; it hands the view, form data and Ajax flag to
 * the base presenter and keeps a typed reference to the view.
 */
namespace Dravobex.ContentCentral.WebUI.DocumentDetail {

	#region Namespaces

	using WebUI.MaterialDesign.Base;
	using System.Collections.Specialized;

	#endregion

	public class PdfStreamingPageRangePresenter : LocalUserControlMaterialDesignPresenter {

		#region Construction

		public PdfStreamingPageRangePresenter(PdfStreamingPageRangeView_I view, bool isAjax = false, NameValueCollection formData = null)
			: base(view, formData, isAjax) {
			_localView = view;
		}

		#endregion

		#region Properties

		private PdfStreamingPageRangeView_I _localView { get; set; }

		#endregion
	}
}
