/*
 * Presenter for the add-choices action box. It passes the view, form data and Ajax flag to its
 * base class and keeps the view in a typed property.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System.Collections.Specialized;

    using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

    public class AddChoicesPresenter : LocalUserControlMaterialDesignPresenter
    {
        public AddChoicesPresenter(AddChoicesView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
        }

        private AddChoicesView_I _localView { get; set; }
    }
}
