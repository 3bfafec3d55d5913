/*
 * Renders a navigation drawer with an optional header image and link and a slot for menu items.
 * Items come either from the NavDrawerMenuItems template or from AddNavDrawerMenuItem. The
 * template is instantiated into a container during CreateChildControls and moved into the
 * __navdrawer_menuitems element at load. AddNavDrawerMenuItem renders a control to HTML and adds
 * that markup as a literal. The image source and link are applied at render only when set.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class NavDrawer : UserControl
    {
        protected HtmlAnchor __navdrawer_image_anchor;
        protected HtmlImage __navdrawer_image;
        protected HtmlGenericControl __navdrawer_menuitems;

        public string ImageLocation { get; set; }
        public string ImageNavigateUrl { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            // The container is null when no template was supplied. Adding it to
            // __navdrawer_menuitems moves it out of this control's own collection, because a
            // control has only one parent.
            if (_navDrawerMenuItemsContainer != null)
            {
                __navdrawer_menuitems.Controls.Add(_navDrawerMenuItemsContainer);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // These values are applied in Render, so a value set at any point before rendering
            // takes effect. Empty values leave the markup's defaults in place.
            if (!string.IsNullOrEmpty(ImageLocation))
            {
                __navdrawer_image.Src = ImageLocation;
            }

            if(!string.IsNullOrEmpty(ImageNavigateUrl))
            {
                __navdrawer_image_anchor.HRef = ImageNavigateUrl;
            }

            base.Render(writer);
        }

        private UserControlTemplateContainer _navDrawerMenuItemsContainer;

        [Browsable(false)]
        [DefaultValue(null)]
        [Description("Template for NavDrawerMenuItem(s)")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(UserControlTemplateContainer))]
        public ITemplate NavDrawerMenuItems { get; set; }

        /// <summary>
        /// Child creation is forced on every access, so the template exists before any code reads
        /// or changes the collection.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps a repeated creation pass from adding a second copy of the
            // template output.
            Controls.Clear();
            if (NavDrawerMenuItems != null)
            {
                _navDrawerMenuItemsContainer = new UserControlTemplateContainer();
                NavDrawerMenuItems.InstantiateIn(_navDrawerMenuItemsContainer);
                Controls.Add(_navDrawerMenuItemsContainer);
            }
        }

        /// <summary>
        /// The passed control is not added to the tree. Only its markup at the time of this call is
        /// captured, so later changes to it do not show.
        /// </summary>
        public void AddNavDrawerMenuItem(Control navDrawerMenuItem)
        {
            using (System.IO.TextWriter writer = new System.IO.StringWriter())
            {
                using (HtmlTextWriter htmlwriter = new HtmlTextWriter(writer))
                {
                    navDrawerMenuItem.RenderControl(htmlwriter);
                    __navdrawer_menuitems.Controls.Add(new LiteralControl() { Text = writer.ToString() });
                }
            }
        }
    }
}
