// Stand-in for NeatUpload's ProgressBar: a bar, hidden until the form is submitted with a file chosen, that shows the upload is under way.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Brettle.Web.NeatUpload
{
    /// <summary>
    /// ASP.NET reads the posted body before any page code runs, so the bar cannot count bytes: it is an
    /// indeterminate HTML progress element. Inline puts it where the control stands; otherwise it floats at the top
    /// of the window.
    /// </summary>
    public class ProgressBar : WebControl
    {
        private const string ShowScript =
            "function NeatUpload_ShowProgress(id) {" +
            " var inputs = document.getElementsByTagName('input');" +
            " for (var i = 0; i < inputs.length; i++)" +
            "  if (inputs[i].type == 'file' && inputs[i].value) { document.getElementById(id).style.display = 'block'; return; }" +
            "}";

        public ProgressBar()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public bool Inline
        {
            get { object inline = ViewState["Inline"]; return inline != null && (bool)inline; }
            set { ViewState["Inline"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(ProgressBar), "NeatUpload_ShowProgress", ShowScript, true);
            Page.ClientScript.RegisterOnSubmitStatement(typeof(ProgressBar), ClientID, "NeatUpload_ShowProgress('" + ClientID + "');");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            if (!Inline)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "fixed");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Top, "0");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Left, "0");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<progress style=\"width:100%\"></progress>");
        }
    }
}
