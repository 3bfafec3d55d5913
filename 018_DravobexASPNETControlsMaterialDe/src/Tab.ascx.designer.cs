namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    using System.CodeDom.Compiler;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;


    /// <summary>
    /// Tab class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    [GeneratedCode("ASP.NET_CodeGen", "4.0.30319.1")]
    [System.Diagnostics.DebuggerNonUserCode()]
    public partial class Tab : global::Dravobex.ASPNET.Controls.MaterialDesign.Components.Tab
    {
        private static bool __initialized;

        [System.Diagnostics.DebuggerNonUserCode()]
        public Tab()
        {
            this.AppRelativeVirtualPath = "~/MaterialDesign/Components/TabGroupChildren/Tab.ascx";
            if ((__initialized == false))
            {
                __initialized = true;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.HtmlControls.HtmlGenericControl __BuildControl__control2()
        {
            global::System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new global::System.Web.UI.HtmlControls.HtmlGenericControl("div");

            #line 5 "TabGroupChildren/Tab.ascx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "__tabgroup_tabcontent");

            #line default
            #line hidden
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Tab __ctrl)
        {
            __ctrl.ClientIDMode = global::System.Web.UI.ClientIDMode.Static;
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(__ctrl));

            #line 1 "TabGroupChildren/Tab.ascx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!-- TAB -->\r\n"));

            #line default
            #line hidden
            global::System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl1;

            #line 5 "TabGroupChildren/Tab.ascx"
            @__ctrl1 = this.__BuildControl__control2();

            #line default
            #line hidden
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
