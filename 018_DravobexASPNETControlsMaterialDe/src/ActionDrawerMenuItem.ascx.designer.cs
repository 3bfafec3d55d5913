namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    using System.CodeDom.Compiler;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;


    /// <summary>
    /// ActionDrawerMenuItem class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    [GeneratedCode("ASP.NET_CodeGen", "4.0.30319.1")]
    [System.Diagnostics.DebuggerNonUserCode()]
    public partial class ActionDrawerMenuItem : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ActionDrawerMenuItem
    {
        private static bool __initialized;

        [System.Diagnostics.DebuggerNonUserCode()]
        public ActionDrawerMenuItem()
        {
            this.AppRelativeVirtualPath = "~/MaterialDesign/Components/ActionDrawerChildren/ActionDrawerMenuItem.ascx";
            if ((__initialized == false))
            {
                __initialized = true;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.HtmlControls.HtmlInputHidden __BuildControl__control3()
        {
            global::System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl;
            @__ctrl = new global::System.Web.UI.HtmlControls.HtmlInputHidden();

            #line 2 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "hidden");

            #line default
            #line hidden

            #line 2 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_menuitem_excludemenukeys");

            #line default
            #line hidden
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.HtmlControls.HtmlImage __BuildControl__control4()
        {
            global::System.Web.UI.HtmlControls.HtmlImage @__ctrl;
            @__ctrl = new global::System.Web.UI.HtmlControls.HtmlImage();

            #line 3 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.HtmlControls.HtmlImage)(@__ctrl)).Src = "src";

            #line default
            #line hidden

            #line 3 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_menuitem_icon");

            #line default
            #line hidden

            #line 3 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.HtmlControls.HtmlImage)(@__ctrl)).Alt = "";

            #line default
            #line hidden
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control5()
        {
            global::System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new global::System.Web.UI.HtmlControls.HtmlGenericControl("span");

            #line 5 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_menuitem_text");

            #line default
            #line hidden
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.HtmlControls.HtmlAnchor __BuildControl__control2()
        {
            global::System.Web.UI.HtmlControls.HtmlAnchor @__ctrl;
            @__ctrl = new global::System.Web.UI.HtmlControls.HtmlAnchor();

            #line 1 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__actiondrawer_menuitem __actiondrawer_menuitem_hidden");

            #line default
            #line hidden

            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));

            #line 1 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));

            #line default
            #line hidden
            global::System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl1;

            #line 2 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__ctrl1 = this.__BuildControl__control3();

            #line default
            #line hidden
            @__parser.AddParsedSubObject(@__ctrl1);

            #line 2 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));

            #line default
            #line hidden
            global::System.Web.UI.HtmlControls.HtmlImage @__ctrl2;

            #line 3 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__ctrl2 = this.__BuildControl__control4();

            #line default
            #line hidden
            @__parser.AddParsedSubObject(@__ctrl2);

            #line 3 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));

            #line default
            #line hidden
            global::System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl3;

            #line 5 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__ctrl3 = this.__BuildControl__control5();

            #line default
            #line hidden
            @__parser.AddParsedSubObject(@__ctrl3);

            #line 5 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));

            #line default
            #line hidden
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ActionDrawerMenuItem __ctrl)
        {
            __ctrl.ClientIDMode = global::System.Web.UI.ClientIDMode.Static;
            global::System.Web.UI.HtmlControls.HtmlAnchor @__ctrl1;

            #line 1 "ActionDrawerChildren/ActionDrawerMenuItem.ascx"
            @__ctrl1 = this.__BuildControl__control2();

            #line default
            #line hidden
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
    }
}
