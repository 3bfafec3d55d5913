/*
 * Sets up a page that shows the version history of one document, on first load only. It resolves
 * the document from the query string and points an embedded frame at the results page in
 * all-versions mode. It then applies the user's saved theme, or the configured active theme if
 * none is saved. Finally it fills a heading with the file's base name and a label with the
 * document id.
 */
namespace Dravobex.ContentCentral.WebUI.Actions
{
    #region Using Declarations
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    using Anthem;
    using Infragistics.WebUI.WebDataInput;


    using Dravobex.ContentCentral.BusinessObjects;
    #endregion

    public class DocumentVersions : ActionsBasePage
    {
        protected HtmlForm form1;
        protected HtmlGenericControl docBaseName;
        protected WebImageButton igwibDocumentVersionsHelp;
        protected HtmlContainerControl frameResultsGrid;
        protected Label lbl_docId;
        protected WebImageButton btnClose;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // On postback the method returns right after the base handler, so none of the setup
            // below runs again.
            if(this.IsPostBack)
            {
                return;
            }
            // Get the document we are working with
            // 
            List<DocInfo> lstDocInfo = myUtil.GetDocInfoListByQueryStringId(this);
            // If no document matches the query string, the frame source, heading and label are
            // left unset.
            if(lstDocInfo == null || lstDocInfo.Count < 1)
            {
                return;
            }
            // Only the first entry is used, and the cast throws InvalidCastException if it is a
            // different subtype.
            DocIdDocInfo docInfo = (DocIdDocInfo)lstDocInfo[0];

            // The "N" format writes the Guid as 32 hex digits with no hyphens.
            string szQueryString = "docinfoid=" + myUtil.GetDocInfoIdByQueryString(this).ToString("N");
 
            frameResultsGrid.Attributes["src"] = "./DocumentResults.aspx?allversions=1&" + szQueryString;

            Guid gTheme = Guid.Empty;

            UIThemeMember currentTheme = new UIThemeMember();
            // A theme saved for the user wins; otherwise the configured theme id must parse as a
            // Guid, or the constructor throws FormatException.
            if(currentTheme.LoadByPrimaryKey(myUtil.GetUserId(this)))
            {
                gTheme = currentTheme.UIThemeId.Value;
            }
            else
            {
                // Get the current theme
                // 
                BusinessObjects.XmlKeyedSection.ActiveTheme xmlTheme = new BusinessObjects.XmlKeyedSection.ActiveTheme();
                gTheme = new Guid(xmlTheme.ThemeId);
            }
            // Attach our theme
            // 
            this.Header.Controls.Add(UITheme.CreateCssLink(gTheme));

            DocumentVersionFile dvFile = new DocumentVersionFile();
            // The file record is looked up by the document's version id, not by its doc id.
            dvFile.LoadByPrimaryKey(docInfo.DocVersionId);

            // InnerHtml renders markup, so only the file name is HTML-encoded; the resource text
            // and &nbsp; entities are emitted as written.
            docBaseName.InnerHtml = GetLocalResourceObject("SR_HistoryOf").ToString() 
                + "&nbsp;&nbsp;[&nbsp;"
                + HttpUtility.HtmlEncode(Path.GetFileNameWithoutExtension(dvFile.BaseName)) + "&nbsp;]";

            lbl_docId.Text = docInfo.DocId.ToString();
        }
    }
}
