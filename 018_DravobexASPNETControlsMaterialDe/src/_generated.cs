/*
 * Defines eight user-control classes, each deriving from the same-named class in the Components
 * namespace, that supply the fixed markup of a Material Design component: nav drawer, user drawer,
 * button group, action drawer, tab group, content container, button and checkbox. Each constructor
 * records the .ascx virtual path. When FrameworkInitialize runs, the base initialization happens
 * first, then __BuildControlTree appends children in document order, mixing literal HTML text with
 * HtmlControls made by __BuildControl helpers. Helpers that assign an ID also store the control in
 * an inherited field, so code-behind can reach it. Every tree is built with ClientIDMode.Static,
 * so server IDs render unchanged and match the ids written in the literal markup.
 */
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for the navigation drawer. It fills the inherited fields __navdrawer_image,
    /// __navdrawer_image_anchor and __navdrawer_menuitems while building its tree; the class
    /// declares none of them itself, so they must exist and be accessible in the base class.
    /// </summary>
    public class NavDrawer : Dravobex.ASPNET.Controls.MaterialDesign.Components.NavDrawer {
        /// <summary>
        /// Static, so every NavDrawer instance in the application domain shares one flag; the first
        /// constructor call sets it to true.
        /// </summary>
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public NavDrawer() {
            // Ties this instance to its .ascx file. It is set in the constructor, so it is already
            // in place when FrameworkInitialize builds the tree.
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/NavDrawer.ascx";
            if ((NavDrawer.__initialized == false)) {
                NavDrawer.__initialized = true;
            }
        }
        /// <summary>
        /// Typed view of the current request's profile. It needs a live Context, and the direct
        /// cast throws InvalidCastException if the configured profile object does not derive from
        /// DefaultProfile.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        /// <summary>
        /// Shortcut to the HttpApplication serving the current request, read from Context on every
        /// access.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlImage __BuildControl__navdrawer_image() {
            System.Web.UI.HtmlControls.HtmlImage @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlImage();
            this.__navdrawer_image = @__ctrl;
            @__ctrl.ID = "__navdrawer_image";
            // The ~ prefix is resolved against the application root when the image renders, so the
            // path works from any page folder.
            @__ctrl.Src = "~/images/navdrawer.png";
            // An empty Alt renders as alt="", which marks the image as decorative rather than
            // leaving the attribute out.
            @__ctrl.Alt = "";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlAnchor __BuildControl__navdrawer_image_anchor() {
            System.Web.UI.HtmlControls.HtmlAnchor @__ctrl;
            System.Web.UI.HtmlControls.HtmlImage __ctrl1;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlAnchor();
            this.__navdrawer_image_anchor = @__ctrl;
            @__ctrl.ID = "__navdrawer_image_anchor";
            // Calling AddParsedSubObject through IParserAccessor appends to the control's Controls
            // collection in call order, and that order is the order the children render.
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            System.Web.UI.LiteralControl @__ctrl2;
            @__ctrl2 = new System.Web.UI.LiteralControl("\r\n            ");
            @__parser.AddParsedSubObject(@__ctrl2);
            // The nested builder also assigns __navdrawer_image, so one call of this method fills
            // both the anchor field and the image field.
            __ctrl1 = this.__BuildControl__navdrawer_image();
            @__parser.AddParsedSubObject(__ctrl1);
            System.Web.UI.LiteralControl __ctrl3;
            __ctrl3 = new System.Web.UI.LiteralControl("\r\n        ");
            @__parser.AddParsedSubObject(__ctrl3);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__navdrawer_menuitems() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.__navdrawer_menuitems = @__ctrl;
            @__ctrl.ID = "__navdrawer_menuitems";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.NavDrawer __ctrl) {
            // Static mode makes each client id equal its server ID, so the menu container renders
            // as id="__navdrawer_menuitems", matching the hand-written ids beside it. Child
            // controls default to ClientIDMode.Inherit, so they pick this mode up as well.
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlAnchor __ctrl2;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl3;
            System.Web.UI.LiteralControl __ctrl4;
            System.Web.UI.LiteralControl __ctrl5;
            // Opens the root div with class __navdrawer_closed and the header div. Both stay open
            // here: the header closes in the next literal and the root closes in the final one.
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- NAV DRAWER -->\r\n<div id=\"__navdrawer\" class=\"__navdrawer_closed\">\r\n    <div id=\"__navdrawer_hiddencloser\"></div>\r\n    <div id=\"__navdrawer_header\">\r\n        ");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__navdrawer_image_anchor();
            @__parser.AddParsedSubObject(__ctrl2);
            // Closes the header div. As a result the anchor is the header's only element, and the
            // menu-items div is a sibling of the header.
            __ctrl4 = new System.Web.UI.LiteralControl("\r\n    </div>\r\n    ");
            @__parser.AddParsedSubObject(__ctrl4);
            __ctrl3 = this.__BuildControl__navdrawer_menuitems();
            @__parser.AddParsedSubObject(__ctrl3);
            // Ends the drawer with an about:blank iframe of class __ieIframeCover and then closes
            // the root div opened by the first literal.
            __ctrl5 = new System.Web.UI.LiteralControl("\r\n    <iframe class=\"__ieIframeCover\" src=\"about:blank\"></iframe>\r\n</div>");
            @__parser.AddParsedSubObject(__ctrl5);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for the user drawer: a top image, an empty menu-items div and a sign-out link,
    /// all inside a root div written as literal HTML.
    /// </summary>
    public class UserDrawer : Dravobex.ASPNET.Controls.MaterialDesign.Components.UserDrawer {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public UserDrawer() {
            // Same role as in the other components: it binds this instance to UserDrawer.ascx
            // before its tree is built.
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/UserDrawer.ascx";
            if ((UserDrawer.__initialized == false)) {
                UserDrawer.__initialized = true;
            }
        }
        /// <summary>
        /// Same typed profile accessor as the other components; it throws if the configured profile
        /// type is not a DefaultProfile.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlImage __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlImage @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlImage();
            @__ctrl.Src = "~/images/md/userdrawer_top.png";
            @__ctrl.Alt = "";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__userdrawer_menuitems() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.__userdrawer_menuitems = @__ctrl;
            @__ctrl.ID = "__userdrawer_menuitems";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlImage __BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlImage @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlImage();
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__userdrawer_menuitem_icon");
            @__ctrl.Src = "~/images/md/icons/shared/userdrawer-signout.svg";
            @__ctrl.Alt = "";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__userdrawer_action_signout_text() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            System.Web.UI.LiteralControl __ctrl1;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
            this.__userdrawer_action_signout_text = @__ctrl;
            @__ctrl.ID = "__userdrawer_action_signout_text";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__userdrawer_menuitem_text");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __ctrl1 = new System.Web.UI.LiteralControl("Sign out");
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlAnchor __BuildControl__userdrawer_signout() {
            System.Web.UI.HtmlControls.HtmlAnchor @__ctrl;
            System.Web.UI.HtmlControls.HtmlImage __ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlAnchor();
            this.__userdrawer_signout = @__ctrl;
            @__ctrl.ID = "__userdrawer_signout";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__userdrawer_menuitem __userdrawer_signout");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            System.Web.UI.LiteralControl __ctrl3;
            @__ctrl3 = new System.Web.UI.LiteralControl("\r\n        ");
            @__parser.AddParsedSubObject(@__ctrl3);
            __ctrl1 = this.__BuildControl__control3();
            @__parser.AddParsedSubObject(__ctrl1);
            System.Web.UI.LiteralControl __ctrl4;
            @__ctrl4 = new System.Web.UI.LiteralControl("\r\n        ");
            @__parser.AddParsedSubObject(__ctrl4);
            __ctrl2 = this.__BuildControl__userdrawer_action_signout_text();
            @__parser.AddParsedSubObject(__ctrl2);
            System.Web.UI.LiteralControl __ctrl5;
            __ctrl5 = new System.Web.UI.LiteralControl("\r\n    ");
            @__parser.AddParsedSubObject(__ctrl5);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.UserDrawer __ctrl) {
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlImage __ctrl2;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl3;
            System.Web.UI.HtmlControls.HtmlAnchor __ctrl4;
            System.Web.UI.LiteralControl __ctrl5;
            System.Web.UI.LiteralControl __ctrl6;
            System.Web.UI.LiteralControl __ctrl7;
            // Opens the root div and the __userdrawer_top div. The top div is closed by the very
            // next literal, with no whitespace between, so the banner image is its only content.
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- USER DRAWER -->\r\n<div id=\"__userdrawer\" class=\"__userdrawer_closed\">\r\n    <div id=\"__userdrawer_top\">");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__control2();
            @__parser.AddParsedSubObject(__ctrl2);
            __ctrl5 = new System.Web.UI.LiteralControl("</div>\r\n    ");
            @__parser.AddParsedSubObject(__ctrl5);
            __ctrl3 = this.__BuildControl__userdrawer_menuitems();
            @__parser.AddParsedSubObject(__ctrl3);
            __ctrl6 = new System.Web.UI.LiteralControl("\r\n    ");
            @__parser.AddParsedSubObject(__ctrl6);
            __ctrl4 = this.__BuildControl__userdrawer_signout();
            @__parser.AddParsedSubObject(__ctrl4);
            // Adds the __ieIframeCover iframe as the last element inside the drawer, then closes
            // the root div opened by the first literal.
            __ctrl7 = new System.Web.UI.LiteralControl("\r\n    <iframe class=\"__ieIframeCover\" src=\"about:blank\"></iframe>\r\n</div>");
            @__parser.AddParsedSubObject(__ctrl7);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // The tree is built here, so that the fields
            // __userdrawer_menuitems and __userdrawer_signout exist before the code-behind uses
            // them.
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for a button group: an HTML comment followed by one div with class
    /// __buttongroup_inlineleft. The div has no ID and is not kept in a field.
    /// </summary>
    public class ButtonGroup : Dravobex.ASPNET.Controls.MaterialDesign.Components.ButtonGroup {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public ButtonGroup() {
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/ButtonGroup.ascx";
            if ((ButtonGroup.__initialized == false)) {
                ButtonGroup.__initialized = true;
            }
        }
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__buttongroup_inlineleft");
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ButtonGroup __ctrl) {
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            // The leading blank lines and the HTML comment are sent to the browser as plain text
            // before the div.
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- BUTTON GROUP -->\r\n");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__control2();
            @__parser.AddParsedSubObject(__ctrl2);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for the action drawer. Unlike the other drawers, its root is a server-side div
    /// stored in __actiondrawer, so server code can change its class or attributes. The handle and
    /// content areas inside it are raw HTML.
    /// </summary>
    public class ActionDrawer : Dravobex.ASPNET.Controls.MaterialDesign.Components.ActionDrawer {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public ActionDrawer() {
            // Binds this instance to ActionDrawer.ascx before the tree is built.
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/ActionDrawer.ascx";
            if ((ActionDrawer.__initialized == false)) {
                ActionDrawer.__initialized = true;
            }
        }
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlImage __BuildControl__actiondrawer_handle_openicon() {
            System.Web.UI.HtmlControls.HtmlImage @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlImage();
            this.__actiondrawer_handle_openicon = @__ctrl;
            @__ctrl.ID = "__actiondrawer_handle_openicon";
            @__ctrl.Src = "~/images/md/icon_actionbar_open.png";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_handle_icon_visible");
            @__ctrl.Alt = "";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlImage __BuildControl__actiondrawer_handle_closeicon() {
            System.Web.UI.HtmlControls.HtmlImage @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlImage();
            this.__actiondrawer_handle_closeicon = @__ctrl;
            @__ctrl.ID = "__actiondrawer_handle_closeicon";
            @__ctrl.Src = "~/images/md/icon_actionbar_close.png";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_handle_icon_hidden");
            @__ctrl.Alt = "";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__actiondrawer() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            System.Web.UI.LiteralControl __ctrl1;
            System.Web.UI.HtmlControls.HtmlImage __ctrl2;
            System.Web.UI.HtmlControls.HtmlImage __ctrl3;
            System.Web.UI.LiteralControl __ctrl4;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.__actiondrawer = @__ctrl;
            @__ctrl.ID = "__actiondrawer";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_closed");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // Opens the handle div as raw HTML with class __actiondrawer_handle_hidden. The handle
            // has no runat, so server code cannot reach the handle itself, only the icons inside
            // it.
            __ctrl1 = new System.Web.UI.LiteralControl("\r\n    <div id=\"__actiondrawer_handle\" class=\"__actiondrawer_handle_hidden\">\r\n        ");
            @__parser.AddParsedSubObject(__ctrl1);
            __ctrl2 = this.__BuildControl__actiondrawer_handle_openicon();
            @__parser.AddParsedSubObject(__ctrl2);
            System.Web.UI.LiteralControl __ctrl5;
            __ctrl5 = new System.Web.UI.LiteralControl("\r\n        ");
            @__parser.AddParsedSubObject(__ctrl5);
            __ctrl3 = this.__BuildControl__actiondrawer_handle_closeicon();
            @__parser.AddParsedSubObject(__ctrl3);
            // Closes the handle, then writes an empty __actiondrawer_contentcontainer div and the
            // __ieIframeCover iframe. Both are plain HTML, not server controls, so nothing on the
            // server can add children to the content container.
            __ctrl4 = new System.Web.UI.LiteralControl("\r\n    </div>\r\n    <div id=\"__actiondrawer_contentcontainer\"></div>\r\n    <iframe class=\"__ieIframeCover\" src=\"about:blank\"></iframe>\r\n");
            @__parser.AddParsedSubObject(__ctrl4);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawer __ctrl) {
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- ACTION DRAWER -->\r\n");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__actiondrawer();
            @__parser.AddParsedSubObject(__ctrl2);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for a tab group: a primary container div holding an empty tab-button div and an
    /// empty tab-content div. None of the three has an ID or a field.
    /// </summary>
    public class TabGroup : Dravobex.ASPNET.Controls.MaterialDesign.Components.TabGroup {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public TabGroup() {
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/TabGroup.ascx";
            if ((TabGroup.__initialized == false)) {
                TabGroup.__initialized = true;
            }
        }
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__tabgroup_tabbuttoncontainer");
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control4() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__tabgroup_tabcontentcontainer");
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            System.Web.UI.LiteralControl __ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            System.Web.UI.LiteralControl __ctrl3;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl4;
            System.Web.UI.LiteralControl __ctrl5;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__tabgroup_primarycontainer");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __ctrl1 = new System.Web.UI.LiteralControl("\r\n    ");
            @__parser.AddParsedSubObject(__ctrl1);
            __ctrl2 = this.__BuildControl__control3();
            @__parser.AddParsedSubObject(__ctrl2);
            __ctrl3 = new System.Web.UI.LiteralControl("\r\n    ");
            @__parser.AddParsedSubObject(__ctrl3);
            __ctrl4 = this.__BuildControl__control4();
            @__parser.AddParsedSubObject(__ctrl4);
            __ctrl5 = new System.Web.UI.LiteralControl("\r\n");
            @__parser.AddParsedSubObject(__ctrl5);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TabGroup __ctrl) {
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            // The comment literal comes first, so the primary container is Controls[1] of the user
            // control.
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- TAB GROUP -->\r\n");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__control2();
            @__parser.AddParsedSubObject(__ctrl2);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for a content container: a comment literal followed by one empty div, stored in
    /// __contentcontainer, into which content is placed at run time.
    /// </summary>
    public class ContentContainer : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public ContentContainer() {
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/ContentContainer.ascx";
            if ((ContentContainer.__initialized == false)) {
                ContentContainer.__initialized = true;
            }
        }
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__contentcontainer() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.__contentcontainer = @__ctrl;
            @__ctrl.ID = "__contentcontainer";
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer __ctrl) {
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- CONTENT CONTAINER -->\r\n");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__contentcontainer();
            @__parser.AddParsedSubObject(__ctrl2);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for a button drawn as a div with default text, not as an input or button
    /// element.
    /// </summary>
    public class Button : Dravobex.ASPNET.Controls.MaterialDesign.Components.Button {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public Button() {
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/Button.ascx";
            if ((Button.__initialized == false)) {
                Button.__initialized = true;
            }
        }
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            System.Web.UI.LiteralControl __ctrl1;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__button_nostyle");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("tabindex", "0");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The default caption "Button" is the div's only child, a LiteralControl. Changing the
            // caption means reaching this div through Controls[1] of the user control and then its
            // own Controls[0].
            __ctrl1 = new System.Web.UI.LiteralControl("Button");
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button __ctrl) {
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            System.Web.UI.LiteralControl @__ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            @__ctrl1 = new System.Web.UI.LiteralControl("\r\n\r\n<!-- BUTTON -->\r\n");
            @__parser.AddParsedSubObject(@__ctrl1);
            __ctrl2 = this.__BuildControl__control2();
            @__parser.AddParsedSubObject(__ctrl2);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    /// <summary>
    /// Markup class for a checkbox. A container div holds a focus-element div, the checkbox input
    /// and a label wrapping an empty span. The container, focus element, input and label are kept
    /// in fields whose IDs have no leading underscores.
    /// </summary>
    public class CheckBox : Dravobex.ASPNET.Controls.MaterialDesign.Components.CheckBox {
        private static bool __initialized;
        [System.Diagnostics.DebuggerNonUserCode()]
        public CheckBox() {
            base.AppRelativeVirtualPath = "~/MaterialDesign/Components/CheckBox.ascx";
            if ((CheckBox.__initialized == false)) {
                CheckBox.__initialized = true;
            }
        }
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControlcheckboxfocuselement() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.checkboxfocuselement = @__ctrl;
            @__ctrl.ID = "checkboxfocuselement";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__checkbox_focuselement");
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlInputCheckBox __BuildControlcheckbox() {
            System.Web.UI.HtmlControls.HtmlInputCheckBox @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputCheckBox();
            this.checkbox = @__ctrl;
            @__ctrl.ID = "checkbox";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "checkbox");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("autocomplete", "off");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("onfocus", "checkbox_focus(this);");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("onblur", "checkbox_blur(this);");
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControllabel() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl1;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("label");
            this.label = @__ctrl;
            @__ctrl.ID = "label";
            __ctrl1 = this.__BuildControl__control2();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(__ctrl1);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl __BuildControlcheckboxcontainer() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            System.Web.UI.LiteralControl __ctrl1;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl2;
            System.Web.UI.LiteralControl __ctrl3;
            System.Web.UI.HtmlControls.HtmlInputCheckBox __ctrl4;
            System.Web.UI.HtmlControls.HtmlGenericControl __ctrl5;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.checkboxcontainer = @__ctrl;
            @__ctrl.ID = "checkboxcontainer";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__checkbox_container");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __ctrl1 = new System.Web.UI.LiteralControl("\r\n    ");
            @__parser.AddParsedSubObject(__ctrl1);
            __ctrl2 = this.__BuildControlcheckboxfocuselement();
            @__parser.AddParsedSubObject(__ctrl2);
            __ctrl3 = new System.Web.UI.LiteralControl("\r\n    ");
            @__parser.AddParsedSubObject(__ctrl3);
            __ctrl4 = this.__BuildControlcheckbox();
            @__parser.AddParsedSubObject(__ctrl4);
            __ctrl5 = this.__BuildControllabel();
            @__parser.AddParsedSubObject(__ctrl5);
            System.Web.UI.LiteralControl __ctrl7;
            __ctrl7 = new System.Web.UI.LiteralControl("\r\n");
            @__parser.AddParsedSubObject(__ctrl7);
            return @__ctrl;
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.CheckBox __ctrl) {
            // Static mode, inherited by the children, renders the ids "checkboxcontainer",
            // "checkbox" and "label" exactly as written, without any naming-container prefix.
            __ctrl.ClientIDMode = System.Web.UI.ClientIDMode.Static;
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl1;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            @__ctrl1 = this.__BuildControlcheckboxcontainer();
            @__parser.AddParsedSubObject(@__ctrl1);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
