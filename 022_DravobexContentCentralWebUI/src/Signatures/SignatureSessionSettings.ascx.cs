using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
    /// <summary>
    /// Session settings dialog of the signatures page (~/Signatures/SignatureSessionSettings.ascx):
    /// the signature fields in workflow order, in a sortable list.
    /// </summary>
    public class SignatureSessionSettings : UserControlViewBase, SignatureSessionSettingsView_I
    {
        protected SortableList wucSortableList;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The signatures page posts its fields and settings, so the form is the data here.
            _presenter = new SignatureSessionSettingsPresenter(this, Request.Form);
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new SignatureSessionSettingsPresenter(new SignatureSessionSettings(), formData, true);
        }

        public void SetSortableListDataSource(IEnumerable<SortableListPresenter.ListItem> dataSource)
        {
            wucSortableList.ListDataSource = dataSource;
        }
    }
}
