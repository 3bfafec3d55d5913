/*
 * Provides a page-level container that loads the stylesheets for a chosen content mode and sets
 * the matching script globals. Markup in the Content template is instantiated into a child
 * container when child controls are created, then added to the __contentcontainer element on load.
 * AddContent instead renders a control to HTML at once and adds that text. In pre-render, the
 * container adds CSS links to the page header and script blocks naming the content mode and the
 * scroll default.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.HtmlControls;
using System.IO;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentContainer : MaterialDesignUserControl
    {
        #region Enums

        /// <summary>
        /// The member names are used verbatim, in lower case, in CSS file names and script variable
        /// names, so renaming one changes which files and globals are requested.
        /// </summary>
        public enum ContentModeType
        {
            evenpadding,
            cards,
            list,
            table,
            minimal
        }

        #endregion Enums

        #region Local Variables

        private UserControlTemplateContainer _localContentContainer;
        protected HtmlGenericControl __contentcontainer;

        #endregion Local Variables

        #region Properties

        public ContentModeType ContentMode { get; set; }
        public string CustomThemeCssPath { get; set; }
        public string CssVersion { get; set; }
        public bool DefaultOverflowYIsScroll { get; set; }
        public bool RefreshContentOnBrowserBackButton { get; set; }

        [Browsable(false)]
        [DefaultValue(null)]
        [Description("Template for Content Item(s)")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(Base.UserControlTemplateContainer))]
        public ITemplate Content { get; set; }

        /// <summary>
        /// Forces child control creation on any access, so the template is instantiated before
        /// anyone reads or adds children.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        #endregion Properties

        #region Constructors

        public ContentContainer()
            : base()
        {
            ContentMode = ContentModeType.evenpadding;
            DefaultOverflowYIsScroll = true;
            RefreshContentOnBrowserBackButton = false;
        }

        #endregion Constructors

        #region Public Methods

        protected override void OnLoad(EventArgs e)
        {
            // Null when no Content template was given.
            if (_localContentContainer != null)
            {
                this.__contentcontainer.Controls.Add(_localContentContainer);
            }
        }

        protected override void CreateChildControls()
        {
            // Clears first, so only the template's controls remain.
            Controls.Clear();

            if (Content != null)
            {
                _localContentContainer = new UserControlTemplateContainer();
                Content.InstantiateIn(_localContentContainer);

                this.Controls.Add(_localContentContainer);
            }
        }

        public void AddContent(Control content)
        {
            // The control is rendered at call time and only its HTML is kept, so later changes to
            // it and its server events do not reach the page.
            using (TextWriter writer = new StringWriter())
            {
                using (HtmlTextWriter htmlWriter = new HtmlTextWriter(writer))
                {
                    content.RenderControl(htmlWriter);
                    this.__contentcontainer.Controls.Add(new LiteralControl(htmlWriter.InnerWriter.ToString()));
                }
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnPreRender(EventArgs e)
        {
            // The CSS links need a server-side head element and are skipped without one. The
            // scripts below are still added either way.
            if (Page != null && Page.Header != null)
            {
                //Add .css selector(s)
                string cssRelPath = "~/css/md/";

                Page.Header.Controls.Add(HtmlHelper.GetCssLink(cssRelPath + "core.css" + GetCssVersion()));
                Page.Header.Controls.Add(HtmlHelper.GetCssLink(cssRelPath + "theme/theme.css" + GetCssVersion()));
                // The custom path replaces the base only for the two mode-specific files, with a
                // slash appended if missing; core.css and theme.css always come from ~/css/md/.
                // Example: mode cards, CustomThemeCssPath "~/custom" and CssVersion "42" give
                // "~/custom/_contentmode_cards.css?ts=42".
                if (!string.IsNullOrEmpty(CustomThemeCssPath))
                {
                    cssRelPath = CustomThemeCssPath + (!CustomThemeCssPath.EndsWith("/") ? "/" : string.Empty);
                }
                Page.Header.Controls.Add(HtmlHelper.GetCssLink(cssRelPath + "_contentmode_" + ContentMode.ToString() + ".css" + GetCssVersion()));
                Page.Header.Controls.Add(HtmlHelper.GetCssLink(cssRelPath + "_contentres_1280_" + ContentMode.ToString() + ".css" + GetCssVersion()));
            }

            // Emits, for example, "_md_contentmode = _md_contentmode_cards;".
            __contentcontainer.Controls.Add(HtmlHelper.GetScriptAsControl("_md_contentmode = _md_contentmode_" + ContentMode.ToString() + ";"));
            // Boolean.ToString gives "True", which is lowered to the script literal true. This
            // script goes into the control itself rather than the content element.
            this.Controls.Add(HtmlHelper.GetScriptAsControl("_md_page_overflowYDefaultIsScroll = " + DefaultOverflowYIsScroll.ToString().ToLowerInvariant() + ";"));

            if (RefreshContentOnBrowserBackButton)
            {
                __contentcontainer.Controls.Add(HtmlHelper.GetScriptAsControl("_md_allowRefreshOnBrowserReturn = true;"));
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Returns null when unset, so concatenation adds nothing. Otherwise it returns a ts query
        /// string, so the URL changes whenever the version changes.
        /// </summary>
        private string GetCssVersion()
        {
            if (string.IsNullOrEmpty(CssVersion))
            {
                return null;
            }

            return "?ts=" + CssVersion;
        }

        #endregion Protected Methods
    }
}
