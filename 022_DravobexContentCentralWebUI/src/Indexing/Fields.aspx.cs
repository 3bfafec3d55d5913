/*
 * Page view for a reorderable list. On load it fixes the container to card mode, sets the toolbar
 * title and builds a FieldsPresenter. The presenter pushes list items into the SortableList
 * control and shows or hides the permission message, the instructions and both button groups
 * through write-only properties. For Ajax calls, a separate bare view is handed to a new
 * presenter, and GetOrderedListItems lets either kind of view report the user's ordering back.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Indexing;
using Dravobex.ContentCentral.WebUI.Users;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Brettle.Web.NeatUpload;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;


namespace Dravobex.ContentCentral.WebUI.Indexing
{
	public class Fields : Base.ViewBase, FieldsView_I, IAllowGuestUserAccess
    {
        protected Literal noViewPermission;
        protected HtmlGenericControl instructionsContainer;
        protected Label labelInstructions;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup buttonGroup1;
        protected SortableList wucSortableList;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup buttonGroup2;

		#region Page Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ContentContainer_ForcedContentMode = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.cards;

            Toolbar_Title = Properties.Resources.md_ToolBar_Title_Fields;

            ContentContainer_RefreshContentOnBrowserBackButton = true;

            // The presenter is built last, after the container and toolbar settings, and gets no
            // form data on this path.
            _presenter = new FieldsPresenter(this);
        }

        #endregion Page Events

		#region View_I Members
        /// <summary>
        /// Only the control's data source is replaced here; nothing is bound in this method.
        /// </summary>
        public void SetListItems(IEnumerable<SortableListPresenter.ListItem> listItems) {
            wucSortableList.ListDataSource = listItems;
        }

        /// <summary>
        /// Use the current UI state along with an original ordering to guarantee a full ordered list of items with
        /// status being returned.
        /// </summary>
        public SortableListPresenter.ListItem[] GetOrderedListItems()
        {
            // On the page built from markup the control exists and supplies its own ordering. A
            // view created with new Fields(), as Ajax_GetPresenter does, has no markup controls,
            // so this field is null and the ordering is rebuilt from the posted _formData instead.
            if(wucSortableList != null)
            {
                return wucSortableList.OrderedListItems;
            }
            else
            {
                return SortableListPresenter.GetOrderedListItemsFromFormData(_formData);
            }
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
        {
            // This bare instance only serves as the view of an Ajax presenter: event validation is
            // turned off on it, and isAjax: true is passed along with the posted form data.
            Fields view = new Fields();
            view.EnableEventValidation = false;
            return new FieldsPresenter(view, formData, isAjax: true);
        }

        public bool NoViewPermissionVisible {
            set {
                noViewPermission.Visible = value;
            }
        }

        public bool ActionButtonsVisible {
            set {
                // Both button groups always share one visibility value.
                buttonGroup1.Visible = value;
                buttonGroup2.Visible = value;
            }
        }

        public bool InstructionsVisible {
            set {
                instructionsContainer.Visible = value;
            }
        }
		#endregion
	}
}
