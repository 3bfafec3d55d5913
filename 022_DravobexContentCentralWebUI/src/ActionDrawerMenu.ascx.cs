/*
 * Builds an action drawer menu user control that, on each load, records which menu groups are its
 * direct children and which menu items sit inside each group's nested template containers, then
 * passes itself to an ActionDrawerMenuPresenter. The presenter can later call
 * SetMenuGroupControlOrder to replace a group's items with a given sequence. OnLoad must fill
 * DefaultRootMenuGroups before calling GetDefaultMenuItemOrder, because the second walks the array
 * the first produces. For Ajax calls the presenter gets a fresh, unloaded instance instead of this
 * one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.ActionDrawerMenu;

namespace Dravobex.ContentCentral.WebUI
{
    public class ActionDrawerMenu : UserControlViewBase, ActionDrawerMenuView_I, IUserControlViewBase
    {
        #region User Code

        public bool IsDocumentDetail;

        #region Public Properties

        /// <summary>
        /// Direct child controls of type LocalActionDrawerMenuGroup, in Controls order; set in
        /// OnLoad, so null before it runs.
        /// </summary>
        public LocalActionDrawerMenuGroup[] DefaultRootMenuGroups { get; private set; }

        /// <summary>
        /// Each root group mapped to its menu items in markup order as found at load, before any
        /// reordering by SetMenuGroupControlOrder; the read-only wrapper stops callers adding or
        /// removing entries.
        /// </summary>
        public ReadOnlyDictionary<LocalActionDrawerMenuGroup, ILocalActionDrawerMenuChildControl[]> DefaultMenuItemOrder { get; private set; }

        #endregion Public Properties

        #region Page/Control Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set these now because user controls are wiped between postbacks
            DefaultRootMenuGroups = GetRootMenuGroups();
            DefaultMenuItemOrder = GetDefaultMenuItemOrder();
            
            // Built only after both default collections are set; the query string and false mark
            // the full-page path, whereas Ajax_GetPresenter passes form data and true.
            _presenter = new ActionDrawerMenuPresenter(this, Request.QueryString, false);
        }

        #endregion Page/Control Event Handlers

        #region Ajax Helpers

        /// <summary>
        /// The new instance's OnLoad does not run here, so its DefaultRootMenuGroups and
        /// DefaultMenuItemOrder stay null.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData)
        {
            // NOTE: Create a new instance of this user control instead of just finding this control in the
            // controls collection since that is set during "PreRender"
            ActionDrawerMenu c = new ActionDrawerMenu();

            return new ActionDrawerMenuPresenter(c, formData, true);
        }

        #endregion Ajax Helpers

        #region Private Methods

        private LocalActionDrawerMenuGroup[] GetRootMenuGroups()
        {
            var groups = new List<LocalActionDrawerMenuGroup>(12);

            // Only direct children are scanned, so a group nested inside another control is not
            // found; 12 is just the initial list capacity.
            foreach (Control control in this.Controls)
            {
                if (control is LocalActionDrawerMenuGroup)
                    groups.Add((LocalActionDrawerMenuGroup)control);
            }

            return groups.ToArray();
        }

        private ReadOnlyDictionary<LocalActionDrawerMenuGroup, ILocalActionDrawerMenuChildControl[]> GetDefaultMenuItemOrder()
        {
            var dict = new Dictionary<LocalActionDrawerMenuGroup, ILocalActionDrawerMenuChildControl[]>();

            foreach (var group in DefaultRootMenuGroups)
            {
                var items = new List<ILocalActionDrawerMenuChildControl>();
                // Items count only as direct children of the innermost template container; a group
                // with none maps to an empty array.
                var container = GetMenuItemContainerTemplateContainer(group);

                foreach (Control control in container.Controls)
                {
                    if (control is ILocalActionDrawerMenuChildControl)
                        items.Add((ILocalActionDrawerMenuChildControl)control);
                }

                dict.Add(group, items.ToArray());
            }

            return new ReadOnlyDictionary<LocalActionDrawerMenuGroup, ILocalActionDrawerMenuChildControl[]>
                (dict);
        }

        /// <summary>
        /// Walks a fixed path: group, then its first UserControlTemplateContainer child, then that
        /// container's first ActionDrawerMenuItemContainer child, then that one's first
        /// UserControlTemplateContainer child. First() throws InvalidOperationException if any
        /// level is missing, so group markup must keep this nesting.
        /// </summary>
        private static UserControlTemplateContainer GetMenuItemContainerTemplateContainer(LocalActionDrawerMenuGroup group)
        {
            var tempContainer1 = (UserControlTemplateContainer)((Control)group).Controls.Cast<Control>().First(x => x is UserControlTemplateContainer);
            var menuItemContainer = (Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItemContainer)tempContainer1.Controls.Cast<Control>().First(x => x is Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItemContainer);
            var tempContainer2 = (UserControlTemplateContainer)menuItemContainer.Controls.Cast<Control>().First(x => x is UserControlTemplateContainer);
            return tempContainer2;
        }

        #endregion Private Methods

        #region ActionDrawerMenuView_I Implementation

        public void SetMenuGroupControlOrder(LocalActionDrawerMenuGroup menuGroup, MaterialDesignUserControl[] menuItems)
        {
            // NOTE: Using this instead of StreamTo() because this action drawer menu will likely be a descendent
            // of a StreamPlaceHolder which only populates base Control when serializing/deserializing

            var container = GetMenuItemContainerTemplateContainer(menuGroup);
            // Clearing first leaves the container holding exactly menuItems in array order; an
            // empty array leaves the group with no items.
            container.Controls.Clear();

            foreach (MaterialDesignUserControl menuItem in menuItems)
                container.Controls.Add(menuItem);
        }

        #endregion ActionDrawerMenuView_I Implementation

        #endregion User Code

    }
}
