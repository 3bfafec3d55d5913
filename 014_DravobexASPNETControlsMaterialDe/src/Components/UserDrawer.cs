/*
 * Renders a user drawer with a sign-out link and menu items that come either from the
 * UserDrawerMenuItems template or from controls turned into HTML by AddUserDrawerMenuItem. Any
 * access to Controls forces CreateChildControls to instantiate the template into a container, and
 * OnLoad adds that container to the __userdrawer_menuitems element.
 * SetControlAttributesFromLocalProperties, reached from the base class's Render, sets the
 * localized sign-out text and the sign-out link.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

#region NamespaceDeclaration
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
#endregion

    public class UserDrawer : MaterialDesignUserControl
    {
        protected HtmlGenericControl __userdrawer_menuitems;
        protected HtmlAnchor __userdrawer_signout;
        protected HtmlGenericControl __userdrawer_action_signout_text;

        public String SignoutLocation { get; set; }

        public override void SetControlAttributesFromLocalProperties()
        {
            base.SetControlAttributesFromLocalProperties();

            // The sign-out label comes from the localized resources, not from markup.
            __userdrawer_action_signout_text.InnerHtml = GlobalResources.userdrawer_SignOut;

            if (!String.IsNullOrEmpty(SignoutLocation))
            {
                // The location is resolved against the parent control, so "~/" and relative paths
                // are based on where the drawer is placed.
                __userdrawer_signout.HRef = this.Parent.ResolveUrl(SignoutLocation);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_userDrawerMenuItemsContainer != null)
            {
                __userdrawer_menuitems.Controls.Add(_userDrawerMenuItemsContainer);
            }
        }

        private UserControlTemplateContainer _userDrawerMenuItemsContainer;

        #region HTML Templates
        /// <summary>
        /// Template for UserDrawerMenuItem(s)
        /// </summary>
        [Browsable(false),
        DefaultValue(null),
        Description("Template for UserDrawerMenuItem(s)"),
        PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(UserControlTemplateContainer))]
        public ITemplate UserDrawerMenuItems { get; set; }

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

            if (UserDrawerMenuItems != null)
            {
                _userDrawerMenuItemsContainer = new UserControlTemplateContainer();
                // Instantiating into a naming container keeps the IDs of the template children
                // scoped under it.
                UserDrawerMenuItems.InstantiateIn(_userDrawerMenuItemsContainer);
                this.Controls.Add(_userDrawerMenuItemsContainer);
            }
        }
        #endregion

        /// <summary>
        /// Renders the given control to markup right away and adds only that markup as a literal.
        /// Later changes to the control do not reach the output, and the control itself is not
        /// added to the page.
        /// </summary>
        public void AddUserDrawerMenuItem(Control userDrawerMenuItem)
        {
            using (TextWriter writer = new StringWriter())
            {
                using (HtmlTextWriter htmlWriter = new HtmlTextWriter(writer))
                {
                    userDrawerMenuItem.RenderControl(htmlWriter);
                    LiteralControl literalControl = new LiteralControl();
                    literalControl.Text = writer.ToString();
                    __userdrawer_menuitems.Controls.Add(literalControl);
                }
            }
        }
    }
    #region NamespaceDeclaration
}
#endregion
