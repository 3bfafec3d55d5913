/*
 * Binds the ContentCardAction code-behind to its .ascx markup. The constructor records the
 * markup's app-relative path, and FrameworkInitialize runs base setup and then __BuildControlTree,
 * whose only step is to switch the control to static client IDs. Profile and ApplicationInstance
 * expose objects from the current request context.
 */
#pragma warning disable 1591

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX {
    
    
    /// <summary>
    /// ContentCardAction class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class to assign the CodeBehind as a base-class to the corresponding .ascx file.
    /// </remarks>
    public class ContentCardAction : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardAction {
        
        private static bool @__initialized;
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public ContentCardAction() {
            this.AppRelativeVirtualPath = "~/MaterialDesign/Components/ContentContainerChildren/ContentCardChildren/ContentCardAction.ascx";
            // The static flag is shared by every instance, so only the first construction in the
            // AppDomain sets it. Later constructions find it already true and skip the block.
            if ((global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardAction.@__initialized == false)) {
                global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardAction.@__initialized = true;
            }
        }
        
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected global::System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(global::Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardAction @__ctrl) {
            // With Static, the rendered id is the server ID without naming-container prefixes. Two
            // instances given the same ID on one page therefore render the same id.
            @__ctrl.ClientIDMode = global::System.Web.UI.ClientIDMode.Static;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
        }
    }
}
#pragma warning restore 1591
