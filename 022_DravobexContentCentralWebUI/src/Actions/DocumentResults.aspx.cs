/*
 * Prepares the document results page's client side and carries its state in the session between
 * visits. OnPreRenderComplete emits a JavaScript row-info record for each grid row. It then blanks
 * the encoded search field on search grids and registers any thumbnail script. OnUnload saves the
 * selected queue or catalog id and the thumbnail dictionary to the session. LoadGlobalSettings
 * reuses five settings objects from the session or rebuilds all of them. Smaller helpers pick a
 * return URL by grid type and fill catalog-browse and packet-search fields.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Infragistics.Web.UI.GridControls;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);

            // Anthem callbacks return here, so row-info, cleansing and thumbnail scripts are
            // produced only on full page renders.
            if (Anthem.Manager.IsCallBack) return;

            // *******************************************
            // Build Javascript Array of all RowInfo images
            // *******************************************
            Func<GridRecord, string, string> getValue = (row, fldKey) =>
            {
                // A missing item or an empty or null text yields "", so every generated literal is
                // a string and never null.
                GridRecordItem item = row.Items.FindItemByKey(fldKey);
                return item != null && !String.IsNullOrEmpty(item.Text) ? item.Text : "";
            };

            var rowCounter = 0;
            Action<GridRecord, StringBuilder> makeRowInfoAction = null;
            makeRowInfoAction = (row, script) =>
            {
                var dataKey = (row.Index).ToString();
                // The checkbox is found through rowCounter rather than row.Index. This works
                // because the foreach below visits wgResults1.Rows in order and calls this action
                // exactly once per row.
                var check = ((ControlDataItem)wgResults1.Rows[rowCounter].Items.FindItemByKey("colRowCheck")).FindControl("checkGridRow") as CheckBox;
                var chkId = check.ClientID;
                var docTypeId = getValue(row, fldDocTypeId);
                var docId = getValue(row, fldDocId);
                var versionId = getValue(row, fldDocVersionId);
                var custId = getValue(row, fldCustomId);
                var encSearch = getValue(row, fldSearchResultEncoded);
                var custPol1 = getValue(row, fldQueueType);
                var custPol2 = getValue(row, fldQueueType);
                script.Append("drRowInfos.push(new adm_documentResultsRowInfo");
                // Each value is escaped with JavaScriptStringEncode before being placed in single
                // quotes, so a document id such as O'Neil becomes O\'Neil and cannot end the
                // literal early. One statement per row is appended, such as drRowInfos.push(new
                // adm_documentResultsRowInfo('0', ...));.
                script.AppendFormat("('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}')",
                    HttpUtility.JavaScriptStringEncode(dataKey),
                    HttpUtility.JavaScriptStringEncode(chkId),
                    HttpUtility.JavaScriptStringEncode(docTypeId),
                    HttpUtility.JavaScriptStringEncode(docId),
                    HttpUtility.JavaScriptStringEncode(versionId),
                    HttpUtility.JavaScriptStringEncode(custId),
                    HttpUtility.JavaScriptStringEncode(encSearch),
                    HttpUtility.JavaScriptStringEncode(custPol1),
                    HttpUtility.JavaScriptStringEncode(custPol2));
                script.Append(");");
                script.AppendLine();
                // Advances in step with the foreach so the next call reads the checkbox from the
                // next grid row.
                rowCounter++;
            };
            StringBuilder rowInfoScript = new StringBuilder();
            // The script only defines initRowInfos. admGridRowInfos is assigned without var so it
            // becomes a global, while drRowInfos stays local to the function.
            rowInfoScript.AppendLine("function initRowInfos() {");
            rowInfoScript.AppendLine("admGridRowInfos = new adm_gridRowInfoCollection('wgResults1'); /* no 'var' means global */");
            rowInfoScript.AppendLine("var drRowInfos = [];");
            foreach (GridRecord row in wgResults1.Rows)
            {
                makeRowInfoAction(row, rowInfoScript);
            }
            // Generated loop that moves every pushed record into the global collection once
            // initRowInfos runs.
            rowInfoScript.AppendLine("for (var i=0; i<drRowInfos.length; i++) {");
            rowInfoScript.AppendLine("var rowInfo = drRowInfos[i];");
            rowInfoScript.AppendLine("admGridRowInfos.addRowInfo(rowInfo);");
            rowInfoScript.AppendLine("}");
            rowInfoScript.AppendLine("}");

            // The type and key pair registers this block once per page, and the final true wraps
            // it in script tags.
            ClientScript.RegisterStartupScript(GetType(), "adm_documentResultsRowInfo", rowInfoScript.ToString(), true);

            // *******************************************
            // Handle varying cleansing by gridtype
            // *******************************************
            if (gridType == GridColumn.TypeOfGrid.Search && wgResults1.Rows.Count > 0)
            {
                // Runs after the row-info script has already read fldSearchResultEncoded. The
                // encoded value therefore reaches the client script but the cell text is emptied
                // before rendering.
                for (int i = 0; i <= wgResults1.Rows.Count - 1; i++)
                {
                    GridRecordItem item = wgResults1.Rows[i].Items.FindItemByKey(fldSearchResultEncoded);
                    if (item != null) item.Text = "";
                }
            }

            // *******************************************
            // Setup the StartUp Script for Pull Thumbnails
            // *******************************************
            if (gridSettings.EnableThumbnails && !string.IsNullOrEmpty(thumbnailScript))
            {
                // Appends a closing brace and sets showThumbnails to 1, so the text gathered in
                // thumbnailScript must leave exactly one block open.
                thumbnailScript = thumbnailScript + "} showThumbnails = 1;";

                ClientScript.RegisterStartupScript(GetType(), "loadThumbnails", thumbnailScript.ToString(), true);
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

            // save the queue and catalog id to the session for use when the user returns
            if (listCatalogAndDocTypes.Items.Count > 0)
            {
                // Only one of the two ids gets a value and the other stays Guid.Empty, which tells
                // a catalog selection apart from a document type selection.
                Guid queueDocTypeId = Guid.Empty;
                Guid queueCatalogId = Guid.Empty;
                // A value of catalogIdPrefix followed by a GUID is a catalog; the prefix is
                // stripped before parsing. Any other value must itself be a GUID, or the Guid
                // constructor throws.
                if (listCatalogAndDocTypes.SelectedValue.StartsWith(catalogIdPrefix))
                {
                    queueCatalogId = new Guid(listCatalogAndDocTypes.SelectedValue.Remove(0, catalogIdPrefix.Length));
                }
                else
                {
                    queueDocTypeId = new Guid(listCatalogAndDocTypes.SelectedValue);
                }

                // Session.Add replaces an existing entry under the same name, so each unload
                // overwrites the previously saved selection.
                Session.Add("parmQueue_SelectedDocType_Guid", queueDocTypeId);
                Session.Add("parmQueue_SelectedCatalog_Guid", queueCatalogId);
            }

            // save the thumbnail dictionary to the session for use when the user returns
            if (dThumbnailIdPath.Count > 0)
            {
                // An empty dictionary is not saved, so an earlier session entry under this key is
                // left as it was.
                Session.Add("parmGlobal_GridThumbnails_dict", dThumbnailIdPath);
            }
        }

        /// <summary>
        /// Fills the five settings fields gridSettings, apSettings, wqSettings, folderSettings and
        /// docPropsSettings, either from the session or as new objects.
        /// </summary>
        public void LoadGlobalSettings()
        {
            // *************************************************************
            // Get Items from the user
            // *************************************************************
            if (loadGlobalItemsFromDatabase == false)
            {
                // Each missing session entry sets loadGlobalItemsFromDatabase. A present entry of
                // the wrong type becomes null through the as cast without setting the flag.
                if (Session["sessionSettingsGridSettings"] == null)
                    loadGlobalItemsFromDatabase = true;
                else
                    gridSettings = Session["sessionSettingsGridSettings"] as GridSettings;

                if (Session["sessionSettingsApprovalProcessSettings"] == null)
                    loadGlobalItemsFromDatabase = true;
                else
                    apSettings = Session["sessionSettingsApprovalProcessSettings"] as ApprovalProcessSettings;

                if (Session["sessionSettingsWorkQueueSettings"] == null)
                    loadGlobalItemsFromDatabase = true;
                else
                    wqSettings = Session["sessionSettingsWorkQueueSettings"] as WorkQueueSettings;

                if (Session["sessionSettingsFolderSettings"] == null)
                    loadGlobalItemsFromDatabase = true;
                else
                    folderSettings = Session["sessionSettingsFolderSettings"] as FolderSettings;

                if (Session["sessionSettingsDocPropsSettings"] == null)
                    loadGlobalItemsFromDatabase = true;
                else
                    docPropsSettings = Session["sessionSettingsDocPropsSettings"] as DocPropsSettings;
            }

            // *************************************************************
            // Load Settings from the database
            // *************************************************************
            if (loadGlobalItemsFromDatabase)
            {
                // Once the flag is set, all five objects are recreated and stored again. One
                // missing session entry therefore replaces the four that were found. When the flag
                // is already true on entry, the session is not read at all.
                gridSettings = new GridSettings();
                Session.Add("sessionSettingsGridSettings", gridSettings);

                apSettings = new ApprovalProcessSettings();
                Session.Add("sessionSettingsApprovalProcessSettings", apSettings);

                wqSettings = new WorkQueueSettings();
                Session.Add("sessionSettingsWorkQueueSettings", wqSettings);

                folderSettings = new FolderSettings();
                Session.Add("sessionSettingsFolderSettings", folderSettings);

                docPropsSettings = new DocPropsSettings();
                Session.Add("sessionSettingsDocPropsSettings", docPropsSettings);
            }
        }

        protected void SetLocalizedJavscriptItems()
        {
            // Each localized string becomes a global JavaScript assignment inside double quotes.
            // The Replace turns any double quote in the text into a single quote so the literal is
            // not cut short.
            ClientScript.RegisterStartupScript(GetType(), "sr_DocumentResults_PressOKToReload", "sr_DocumentResults_PressOKToReload = \"" + Resources.LocalizedResources.SR_JS_DocumentResults_PressOKToReload.Replace("\"", "'") + "\";", true);
            ClientScript.RegisterStartupScript(GetType(), "sr_DocumentResults_EnterRangeOfPagesToView", "sr_DocumentResults_EnterRangeOfPagesToView = \"" + Resources.LocalizedResources.SR_JS_DocumentResults_EnterRangeOfPagesToView.Replace("\"", "'") + "\";", true);
            ClientScript.RegisterStartupScript(GetType(), "sr_PleaseWait", "sr_PleaseWait = \"" + Resources.LocalizedResources.SR_PleaseWait + "\";", true);
            ClientScript.RegisterStartupScript(GetType(), "sr_IGGridCheckedSelectedRows_SelectDocToPerformAction", "sr_IGGridCheckedSelectedRows_SelectDocToPerformAction = \"" + Resources.LocalizedResources.SR_JS_IGGridCheckedSelectedRows_SelectDocToPerformAction.Replace("\"", "'") + "\";", true);
            ClientScript.RegisterStartupScript(GetType(), "sr_IGGridCheckedSelectedRows_SingleDocAction", "sr_IGGridCheckedSelectedRows_SingleDocAction = \"" + Resources.LocalizedResources.SR_JS_IGGridCheckedSelectedRows_SingleDocAction.Replace("\"", "'") + "\";", true);
        }

        protected override void SetDefaultFramesetUrl()
        {
            // Every case appends a relative path to the base URL plus "/", so each branch must
            // assign the whole suffix.
            _defaultFrameSetUrl = myUtil.CCBaseUrl + "/"; //default out to the basepath
            switch (gridType)
            {
                // The three approval queue grid types all return to the same approvalqueue folder
                // view.
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=approvalqueue";
                    break;

                case GridColumn.TypeOfGrid.ApprovalQueue:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=approvalqueue";
                    break;

                case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=approvalqueue";
                    break;

                case GridColumn.TypeOfGrid.BrowseCatalog:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=catalogbrowser";
                    break;

                case GridColumn.TypeOfGrid.CheckedOut:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=checkedout";
                    break;

                case GridColumn.TypeOfGrid.CodingQueue:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=codingqueue";
                    break;

                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=codingqueue";
                    break;

                case GridColumn.TypeOfGrid.Retention:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=custompolicies";
                    break;

                case GridColumn.TypeOfGrid.Search:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Search/Search.aspx"; 
                    break;

                // Matches a grid type whose enum name is exactly "SearchResults" and sends it to
                // the work queue view, as WorkQueue below does.
                case var unlistedGrid when unlistedGrid.ToString() == "SearchResults":
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=workqueue";
                    break;

                case GridColumn.TypeOfGrid.WorkQueue:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx?ccf=workqueue";
                    break;

                // Any other grid type gets the folders page with no ccf parameter.
                default:
                    _defaultFrameSetUrl = _defaultFrameSetUrl + "Classic/Folders/Folders.aspx";
                    break;
            }
        }

        public Folders.FoldersInput.FolderInfo SetCatalogBrowserVariables(string encryptedPath)
        {
            // Decrypts the folder path into a FolderInfo. Its catalog id and full path are kept in
            // page fields, and the same object is returned to the caller.
            Folders.FoldersInput.FolderInfo folderInfo = Folders.FoldersInput.FolderInfo.CreateFromEncrypted(encryptedPath);
            this.browseCatalogId = folderInfo.CatalogId;
            this.browsePath = folderInfo.FullPath;
            return folderInfo;
        }

        public void SetPacketSearchVariables()
        {
            // A packet is built only when both session entries exist and the key field value is
            // non-empty. The casts throw if either entry holds a different type.
            if (Session["parmPacketSearchResults_PacketId_Guid"] != null && Session["parmPacketSearchResults_PacketKeyFieldValue_string"] != null)
            {
                Guid packetId = (Guid)Session["parmPacketSearchResults_PacketId_Guid"];
                string packetKeyFieldValue = (string)Session["parmPacketSearchResults_PacketKeyFieldValue_string"];

                if (!String.IsNullOrEmpty(packetKeyFieldValue)) packet = new Packet(packetId, packetKeyFieldValue);
            }

            // Only a query value of exactly "1" sets packetSearchIsByUserSearch. Any other value
            // leaves the flag as it already was.
            if (Request.QueryString["searchedbyvalue"] != null && Request.QueryString["searchedbyvalue"] == "1") packetSearchIsByUserSearch = true;
        }
    }
}
