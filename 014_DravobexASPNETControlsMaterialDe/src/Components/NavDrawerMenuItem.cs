/*
 * Renders one navigation drawer entry whose child entries come from the NavDrawerMenuItems
 * template. Any access to Controls forces CreateChildControls, which instantiates the template
 * into a container. OnLoad then places that container inside the element with class
 * __navdrawer_menuitem_menuitems_hidden. SetControlAttributesFromLocalProperties, reached from the
 * base class's Render, writes the ID, click handler, link, icon and text from the item properties
 * onto the anchor found in the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

#region NamespaceDeclaration
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
#endregion

    public class NavDrawerMenuItem : MaterialDesignUserControl
    {
        public string ItemImage { get; set; }
        public string ItemText { get; set; }
        public string ItemLocation { get; set; }
        public bool ItemIsParent { get; set; }

        public NavDrawerMenuItem()
        {
            // ItemIsParent starts false, so an item acts as a navigating leaf unless it is marked
            // as a parent.
            ItemIsParent = false;
        }

        public override void SetControlAttributesFromLocalProperties()
        {
            base.SetControlAttributesFromLocalProperties();

            // Elements are found by CSS class, and the whole body below is skipped when no anchor
            // is found.
            HtmlAnchor Anchor = this.Controls.GetAnchorControlByClassName("__navdrawer_menuitem", null);

            HtmlGenericControl Menuitems = this.Controls.GetGenericControlByClassName("__navdrawer_menuitem_menuitems_hidden", "__navdrawer_menuitem_menuitems_visible");

            if (Anchor != null)
            {
                // Set parent ID
                if (!String.IsNullOrEmpty(this.ID))
                {
                    // The anchor takes the control's ID. A parent's children element then gets
                    // that ID plus "_children", e.g. "reports" and "reports_children".
                    Anchor.ID = this.ID;
                }

                // Indent item if parent-parent
                Boolean isParentParent = this.ControlAncestorIsType(typeof(NavDrawerMenuItem));

                // Nested items that have an icon are shifted 40px. The text is appended to any
                // existing style.
                if (isParentParent && !String.IsNullOrEmpty(ItemImage))
                    Anchor.Attributes["style"] += "margin-left:40px;";

                // Handle action
                if (ItemIsParent && Menuitems != null)
                {
                    Menuitems.ID = this.ID + "_children";
                    // Parent items toggle their children on click instead of navigating, so
                    // ItemLocation is not used for them.
                    Anchor.Attributes["onclick"] = "navdrawer_menuitem_invertChildrenVisibility(this);";
                }
                else
                {
                    // Leaf items close the drawer on click and navigate to ItemLocation when one
                    // is set.
                    Anchor.Attributes["onclick"] = "navdrawer_hide();";

                    if (!String.IsNullOrEmpty(ItemLocation))
                        Anchor.HRef = ItemLocation;
                }

                // Set image
                HtmlImage Icon = Anchor.Controls.GetImgControlByClassName("__navdrawer_menuitem_icon", null);

                if (Icon != null)
                {
                    if (!String.IsNullOrEmpty(ItemImage))
                    {
                        Icon.Src = ItemImage;

                        if (!String.IsNullOrEmpty(ItemText))
                            Icon.Attributes.Add("title", ItemText);
                    }
                    else
                    {
                        // Hide icon if no item
                        Icon.Src = null;
                        // Without an image, the icon source is cleared and the class attribute is
                        // replaced by the hidden class.
                        Icon.Attributes["class"] = "__navdrawer_menuitem_icon_hidden";
                    }
                }

                // Set text
                if (!String.IsNullOrEmpty(ItemText))
                {
                    HtmlGenericControl Text = Anchor.Controls.GetGenericControlByClassName("__navdrawer_menuitem_text", null);

                    if (Text != null)
                    {
                        // ItemText is written as raw HTML, so any markup in it is rendered.
                        Text.InnerHtml = ItemText;

                        // Text without an icon is indented 24px, and nested text gets normal
                        // weight. Both are appended, so with no earlier style, a nested item
                        // without an icon ends up with "margin-left:24px;font-weight:normal".
                        if (String.IsNullOrEmpty(ItemImage))
                            Text.Attributes["style"] += "margin-left:24px;";

                        if (isParentParent)
                            Text.Attributes["style"] += "font-weight:normal";
                    }
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The template's items end up inside the children element that the parent's click
            // script toggles.
            if (_navDrawerMenuItemsContainer != null)
            {
                this.Controls.GetGenericControlByClassName("__navdrawer_menuitem_menuitems_hidden", null).Controls.Add(_navDrawerMenuItemsContainer);
            }
        }

        private UserControlTemplateContainer _navDrawerMenuItemsContainer;

        #region HTML Templates
        /// <summary>
        /// Template for NavDrawerMenuItem(s)
        /// </summary>
        [Browsable(false),
        DefaultValue(null),
        Description("Template for NavDrawerMenuItem(s)"),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(UserControlTemplateContainer))]
        public ITemplate NavDrawerMenuItems { get; set; }

        /// <summary>
        /// Name updated to make template instantiation work
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                // Because EnsureChildControls runs on every access, the template is instantiated
                // the first time anything touches Controls.
                this.EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// Custom implementation to make template instantiation work
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            if (NavDrawerMenuItems != null)
            {
                _navDrawerMenuItemsContainer = new UserControlTemplateContainer();
                // Instantiating into a naming container keeps the IDs of the template children
                // scoped under it.
                NavDrawerMenuItems.InstantiateIn(_navDrawerMenuItemsContainer);
                this.Controls.Add(_navDrawerMenuItemsContainer);
            }
        }
        #endregion
    }
    #region NamespaceDeclaration
}
#endregion
