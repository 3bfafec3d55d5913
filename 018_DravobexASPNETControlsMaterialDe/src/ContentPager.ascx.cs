using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    /// <summary>
    /// Builds the pager markup in code: the hidden "load more" link and the two hidden fields that
    /// carry the mode and the current page.
    /// </summary>
    public class ContentPager : Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentPager
    {
        public ContentPager()
        {
            // This value is the virtual path the control reports as its own.
            AppRelativeVirtualPath = "~/MaterialDesign/Components/ContentPager.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            ClientIDMode = System.Web.UI.ClientIDMode.Static;

            // Starts hidden; Show() switches it to "__contentpager_visible" in Manual mode. A click
            // runs the function that SetControlAttributesFromLocalProperties assigns.
            HtmlGenericControl pager = new HtmlGenericControl("div");
            pager.ID = "__contentpager";
            pager.Attributes["class"] = "__contentpager_hidden";
            pager.Attributes["onclick"] = "contentpager_loadMoreContentFunction();";
            __contentpager = pager;

            HtmlInputHidden mode = new HtmlInputHidden();
            mode.ID = "__contentpager_mode";
            mode.Value = ((int)PagerMode.Manual).ToString();
            __contentpager_mode = mode;

            HtmlInputHidden page = new HtmlInputHidden();
            page.ID = "__contentpager_page";
            page.Value = "0";
            __contentpager_page = page;

            Controls.Add(new LiteralControl("\r\n\r\n<!-- CONTENT PAGER -->\r\n"));
            Controls.Add(pager);
            Controls.Add(new LiteralControl("\r\n"));
            Controls.Add(mode);
            Controls.Add(new LiteralControl("\r\n"));
            Controls.Add(page);
        }
    }
}
