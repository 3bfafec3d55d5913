/*
 * Lets a user append pages to, or replace, the current major version of one document, through
 * direct scanning, a printable QCard, or a browser file upload. OnLoad reads the mode from the
 * "action" query string and calls BuildControls. BuildControls loads the document's current
 * version and stops with a localized message and a close button if any check fails: the file must
 * be a PDF for append, it must exist for append, the user needs edit permission, and no other user
 * may have it checked out. If every check passes, it either embeds the scan launcher, streams a
 * QCard PDF and ends the response, or builds an upload form. The upload button's handler either
 * writes a new major version directly or queues the file into the document type's QCard capture
 * job, then redirects to the upload-complete page. Controls are rebuilt on every request inside
 * OnLoad, so the dynamically created upload button exists again when its postback click is raised.
 */
#region Auto-generated directives
using System;
using System.Collections.Generic;
using System.IO;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion Auto-generated directives


using Brettle.Web.NeatUpload;

using Dravobex;
using Dravobex.NetExt;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;

using Infragistics.WebUI.WebDataInput;

using O2S.Components.PDF4NET;
using Sustainsys.Saml2.Metadata;
using System.Linq;
using Dravobex.ContentCentral.WebUI.AppCode.JavaApplets;
using Dravobex.ContentCentral.WebUI.Actions;
using Infragistics.WebUI.Shared;
using System.Net.Http;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class AppendReplaceDocument : ActionsBasePage
    {
        /// <summary>
        /// Each value pairs an operation (Append or Replace) with a capture channel. The Is*
        /// properties below split the value along those two axes, so for any value exactly one
        /// operation property and one channel property is true.
        /// </summary>
        public enum Action { AppendDirectScan, AppendQCard, AppendElectronicUpload, ReplaceDirectScan, ReplaceQCard, ReplaceElectronicUpload }

        /// <summary>
        /// Set at the start of OnLoad. Its Id.Value is used for the theme, the permission lookup,
        /// the checkout comparison and every QCard this page creates.
        /// </summary>
        private User _currentUser;
        /// <summary>
        /// Taken from the first entry of the query-string document list in BuildControls and given
        /// the current major version id there. The QCard builders and btnUpload_Click dereference
        /// it, so they depend on BuildControls having got past its early returns.
        /// </summary>
        private DocIdDocInfo _docInfo;
        /// <summary>
        /// Parsed from the query string in OnLoad. All of the Is* mode properties read it.
        /// </summary>
        private Action _action;
        /// <summary>
        /// Prefix for the upload control's ID, so the control ends up with the ID
        /// "fileupInput_control".
        /// </summary>
        private readonly string fileupInputPrefix = "fileupInput_";
        /// <summary>
        /// Created lazily by BuildContentDiv. Every Build* helper therefore appends its controls
        /// into the same single container in phContent.
        /// </summary>
        private HtmlControl _contentDiv = null;
        /// <summary>
        /// Created only in electronic-upload mode. btnUpload_Click returns early while it is null.
        /// </summary>
        private InputFile _inputFile = null;
        private Label _errorLabel = null;

        /// <summary>
        /// Created by the field initializer, so it is never null. It only receives items in
        /// electronic-upload mode, and btnUpload_Click uses its item count to tell whether the
        /// options were offered at all.
        /// </summary>
        private RadioButtonList radioOptions = new RadioButtonList();

        private bool IsAppend { get { return _action == Action.AppendDirectScan || _action == Action.AppendElectronicUpload || _action == Action.AppendQCard; } }
        private bool IsReplace { get { return _action == Action.ReplaceDirectScan || _action == Action.ReplaceElectronicUpload || _action == Action.ReplaceQCard; } }
        private bool IsDirectScan { get { return _action == Action.AppendDirectScan || _action == Action.ReplaceDirectScan; } }
        private bool IsQCard { get { return _action == Action.AppendQCard || _action == Action.ReplaceQCard; } }
        private bool IsElectronicUpload { get { return _action == Action.AppendElectronicUpload || _action == Action.ReplaceElectronicUpload; } }

        /// <summary>
        /// Runs on both the first request and postbacks. It sets a fallback header, parses the mode
        /// and rebuilds the page controls before any postback event is handled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _currentUser = myUtil.GetCurrentUser(this);
            //display different messages per the situation - so set the default msg to a generic error message
            labelHeader.InnerHtml = GetLocalResourceObject("SR_UnknownError").ToString();

            // The radio list's posted value from an earlier postback, read by the same name that
            // BuildElectronicUploadControls gives the list. It is null on the first request, and
            // it is passed on so the rebuilt list can restore the selection.
            string[] options = Request.Form.GetValues("uxAppendReplaceOptions");
            // A missing "action" parameter becomes an empty string, which fails the parse below.
            string actionString = Request.QueryString["action"] ?? "";

            // If the action is not one of the six modes, nothing else is built and only the
            // generic error header is shown.
            if (!EnumExtensions.TryToEnum(actionString, true, out _action))
                return;

            // Only the upload form gets the theme sidebar and theme stylesheet. The scan and QCard
            // paths render their own layout or none at all.
            if (IsElectronicUpload)
            {
                Guid currentThemeId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, body, null, _currentUser.Id.Value);
                Header.Controls.Add(UITheme.CreateCssLink(currentThemeId));
            }

            // Passes the mode name, for example "ReplaceQCard", to the client-side help function.
            igwibAppendHelp.ClientSideEvents.Click = "loadHelp('" + _action.ToString() + "');";
            BuildControls(options);
        }

        /// <summary>
        /// Runs the document checks in a fixed order and then dispatches on the capture channel.
        /// Each failed check writes its own message, adds the actions stylesheet, the document name
        /// and a close button, and returns without building any capture controls.
        /// </summary>
        private void BuildControls(string[] options)
        {
            List<DocInfo> docInfoList = myUtil.GetDocInfoListByQueryStringId(this);
            // A null or empty list leaves the generic error header and an empty page.
            if (docInfoList == null || docInfoList.Count < 1)
                return;

            _docInfo = (DocIdDocInfo)docInfoList[0];

            // Calling .Value throws if the document has no current major version. The id is stored
            // on _docInfo, so later QCards and uploads refer to this exact version.
            Guid docVersionId = Document.GetDocCurrentVersionMajorId(_docInfo.DocId).Value;
            _docInfo.DocVersionId = docVersionId;
            string docPath = DocumentVersion.GetDocPathByDocVersionId(docVersionId);
            string docName = Path.GetFileName(docPath);

            // Appending merges pages into the existing file, so append needs a PDF. The comparison
            // ignores case, so ".PDF" passes. Replace skips this check.
            if (IsAppend && string.Compare(Path.GetExtension(docPath), ".pdf", true) != 0)
            {
                labelHeader.InnerHtml = GetLocalResourceObject("SR_DocNotPdf").ToString();
                BuildActionCssLink();
                BuildDocNameLabel(docName);
                BuildCloseButtonArea();
                return;
            }

            // The existence check also applies only to append, because only append reads the
            // existing file.
            if (IsAppend && !File.Exists(docPath))
            {
                labelHeader.InnerHtml = GetLocalResourceObject("SR_DocAppendNotFound").ToString();
                BuildActionCssLink();
                BuildDocNameLabel(docName);
                BuildCloseButtonArea();
                return;
            }

            // Edit permission for this user, document type and document decides whether either
            // operation is allowed.
            DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(_docInfo.DocTypeId, _currentUser.Id.Value, _docInfo.DocId, null, null, null);
            if (!docTypePermission.AllowDocEdit.Value)
            {
                labelHeader.InnerHtml = GetLocalResourceObject("SR_NoPermission").ToString();
                BuildActionCssLink();
                BuildDocNameLabel(docName);
                BuildCloseButtonArea();
                return;
            }

            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            // LoadCustom finds a checkout record for the file path. Only a checkout held by a
            // different user blocks the action; the current user's own checkout lets them
            // continue.
            if (docCheckedOut.LoadCustom(docPath))
            {
                if (docCheckedOut.UserId != _currentUser.Id)
                {
                    string fullUserName = docCheckedOut.UpToUserByUserId.DomainUserName;
                    // Falls back to the localized "unknown" text when the stored domain user name
                    // is empty.
                    string userName = fullUserName.Length > 0 ? fullUserName : GetLocalResourceObject("SR_Unknown").ToString();

                    // The resource string supplies the {0} placeholder for the user name.
                    labelHeader.InnerHtml = string.Format(GetLocalResourceObject("SR_DocCheckedOutBy") + " ", userName);
                    BuildActionCssLink();
                    BuildDocNameLabel(docName);
                    BuildCloseButtonArea();
                    return;
                }
            }

            // Only the direct-scan path depends on how the launcher is deployed. QCard mode ends
            // the response inside ShowQCard, and upload mode adds its own buttons.
            if (IsDirectScan)
            {
                bool isRunningAsApplet;
                BuildDirectScanControls(docName, out isRunningAsApplet);
                // When the scanner does not run embedded as an applet, a waiting message and a
                // close button are shown in the page instead.
                if (!isRunningAsApplet)
                {
                    BuildPleaseWaitMessageArea();
                    BuildCloseButtonArea();
                }
            }
            else if (IsQCard)
            {
                BuildQCardControls();
            }
            else if (IsElectronicUpload)
            {
                BuildElectronicUploadControls(docName, options);
            }
        }

        /// <summary>
        /// Inserting at index 0 puts the link first in the head, so stylesheets declared later in
        /// the page take precedence over it.
        /// </summary>
        private void BuildMainCssLink()
        {
            HtmlGenericControl style = new HtmlGenericControl("link");
            style.Attributes["href"] = ResolveUrl("~/css/main.css");
            style.Attributes["rel"] = "stylesheet";
            style.Attributes["type"] = "text/css";
            Head1.Controls.AddAt(0, style);
        }

        /// <summary>
        /// Also inserts at index 0, so it lands before any link that was added earlier.
        /// </summary>
        private void BuildActionCssLink()
        {
            HtmlGenericControl style = new HtmlGenericControl("link");
            style.Attributes["href"] = ResolveUrl("~/css/actions.css");
            style.Attributes["rel"] = "stylesheet";
            style.Attributes["type"] = "text/css";
            Head1.Controls.AddAt(0, style);
        }

        /// <summary>
        /// Idempotent. Only the first call creates and attaches the div, and later calls reuse it.
        /// </summary>
        private void BuildContentDiv()
        {
            if (_contentDiv != null)
                return;

            _contentDiv = new HtmlGenericControl("div");
            _contentDiv.Attributes["class"] = "contentContainer";
            phContent.Controls.Add(_contentDiv);
        }

        private void BuildDocNameLabel(string docName)
        {
            BuildContentDiv();

            Label lbl = new Label();
            lbl.CssClass = "labelMedium";
            lbl.Text = docName;
            _contentDiv.Controls.Add(lbl);
        }

        /// <summary>
        /// The close button only runs client script to close the window and never posts back.
        /// </summary>
        private void BuildCloseButtonArea()
        {
            BuildContentDiv();

            //Add a separator before close button
            HtmlGenericControl htmlHr = new HtmlGenericControl("hr");
            htmlHr.Attributes["class"] = "separator";
            _contentDiv.Controls.Add(htmlHr);

            WebImageButton btn = new WebImageButton();
            btn.ToolTip = GetLocalResourceObject("btnCloseResource1.ToolTip").ToString();
            btn.ID = "btnCloseWindowUpload";
            btn.ClientSideEvents.Click = "this.window.close()";
            btn.UseBrowserDefaults = false;
            btn.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
            btn.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
            btn.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
            btn.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
            btn.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
            btn.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
            btn.Appearance.Style.Height = 27;
            btn.Appearance.Style.Width = 74;

            _contentDiv.Controls.Add(btn);
        }

        /// <summary>
        /// The outer div is displayed as a table 375px high, and the span as a table cell, which
        /// centres the message both horizontally and vertically.
        /// </summary>
        private void BuildPleaseWaitMessageArea()
        {
            BuildContentDiv();

            HtmlGenericControl outerDiv = new HtmlGenericControl("div");
            outerDiv.Attributes["visible"] = "false";
            outerDiv.Attributes["style"] = "display:table;height:375px;width:100%;overflow:hidden;";

            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes["class"] = "labelLarge";
            span.Attributes["style"] = "display:table-cell;vertical-align:middle;text-align:center;";
            span.InnerHtml = Resources.LocalizedResources.SR_PleaseWait;

            outerDiv.Controls.Add(span);
            _contentDiv.Controls.Add(outerDiv);
        }

        /// <summary>
        /// Creates a QCard for the append or replace, then a DirectScan record tied to it. Both are
        /// saved first because their generated ids are needed: the QCard id goes on the scan
        /// record, and the scan id goes into the upload URL. It then builds the three URLs the
        /// scanner uses and embeds the deployment script.
        /// </summary>
        private void BuildDirectScanControls(string docName, out bool isRunningAsApplet)
        {
            BuildMainCssLink();

            body.Style[HtmlTextWriterStyle.Margin] = "0px";
            body.Style[HtmlTextWriterStyle.Overflow] = "hidden";
            body.Style[HtmlTextWriterStyle.BackgroundColor] = "#f3f3ef";

            // The same localized operation text becomes the page header here and the scanner
            // window title below.
            string actionOperation = IsAppend ? GetLocalResourceObject("SR_AppendTo").ToString() : GetLocalResourceObject("SR_Replace").ToString();
            string windowTitle = actionOperation + " " + Server.HtmlEncode(docName);
            labelHeader.InnerText = windowTitle;

            QCard qCard = new QCard();
            if (IsAppend)
                qCard.SetAppendAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, false, null);
            else
                qCard.SetReplaceAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, null);
            // Saved before the DirectScan is created, so qCard.Id has a value to copy.
            qCard.Save();

            DirectScan directScan = new DirectScan();
            directScan.QCardId = qCard.Id.Value;
            directScan.Save();

            string dataSetUrl = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped) +
                (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "") + "/Classic/Capture/DirectScanUpload.aspx";
            UrlParams uriGetBlankPage = new UrlParams(dataSetUrl);
            uriGetBlankPage["test"] = "1";

            UrlParams uriPostToServlet = new UrlParams(dataSetUrl);
            // The scan id is formatted as 32 hex digits with no hyphens. The eod flag is sent
            // along with it on the post URL.
            uriPostToServlet["scanId"] = directScan.Id.Value.ToString("N");
            uriPostToServlet["eod"] = "1";

            // A fresh NeatUpload post-back id on every render gives each upload its own progress
            // identifier.
            uriPostToServlet["NeatUpload_PostBackID"] = Guid.NewGuid().ToString("N");

            string doneUrl = Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped) +
                (Request.ApplicationPath.Length > 1 ? Request.ApplicationPath : "") + "/Classic/Capture/UploadSuccessful.aspx";

            // These are the same page and parameters that btnUpload_Click redirects to after a
            // finished upload.
            UrlParams uriUploadCompleted = new UrlParams(doneUrl);
            uriUploadCompleted["action"] = IsAppend ? "append" : "replace"; ;
            uriUploadCompleted["makeFrames"] = "0";
            uriUploadCompleted["clearDocument"] = "1";

            HtmlGenericControl appletDiv = new HtmlGenericControl("div");
            DirectScanSettings settings = new DirectScanSettings(uriGetBlankPage.Url, uriPostToServlet.Url, uriUploadCompleted.Url, windowTitle);
            // Returns the launcher markup and reports through the out parameter whether the
            // scanner runs as an applet. BuildControls uses that flag to choose the fallback UI.
            appletDiv.InnerHtml = Deployment.GetDirectScanDeployJavaScript(this, settings, out isRunningAsApplet);
            phDirectScanApplet.Controls.Add(appletDiv);
            appletDiv.Style[HtmlTextWriterStyle.TextAlign] = "center";
            appletDiv.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
        }

        /// <summary>
        /// Saves a new append or replace QCard and sends it to the browser. ShowQCard ends the
        /// response, so none of the page markup is rendered in this mode.
        /// </summary>
        private void BuildQCardControls()
        {
            QCard qCard = new QCard();
            if (IsAppend)
                qCard.SetAppendAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, false, null);
            else
                qCard.SetReplaceAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, null);
            qCard.Save();
            ShowQCard(qCard);

        }

        /// <summary>
        /// Builds the upload form: a header, the file picker, a two-item radio list of capture
        /// options, an inline progress bar, and the Upload and Close buttons. The Upload button
        /// posts back to btnUpload_Click.
        /// </summary>
        private void BuildElectronicUploadControls(string docName, string[] options)
        {
            BuildActionCssLink();

            BuildContentDiv();

            string actionOperation = IsAppend ? GetLocalResourceObject("SR_AppendTo").ToString() : GetLocalResourceObject("SR_Replace").ToString();
            string headerText = actionOperation + " " + Server.HtmlEncode(docName);
            labelHeader.InnerText = headerText;

            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes["style"] = "margin-bottom: 2px; display: inline-block";
            _contentDiv.Controls.Add(span);

            Label label = new Label();
            label.Text = GetLocalResourceObject("SR_BrowseForImageFile").ToString();
            label.CssClass = "labelMedium";
            label.Attributes["style"] = "margin-bottom: 0px";
            span.Controls.Add(label);

            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes["style"] = "margin-bottom: 5px; padding: 0px; white-space: nowrap";
            _contentDiv.Controls.Add(div);

            _inputFile = new InputFile();
            // This ID stays the same on every request, so the posted file binds to the control
            // rebuilt on postback.
            _inputFile.ID = fileupInputPrefix + "control";
            _inputFile.Width = Unit.Percentage(90);
            _inputFile.CssClass = "fileUpload";
            div.Controls.Add(_inputFile);

            AddSectionBreak(_contentDiv);

            //Display upload option choices to user
            if (IsAppend)
            {
                // This ID is the form key that OnLoad reads the posted selection from.
                radioOptions.ID = "uxAppendReplaceOptions";
                radioOptions.CssClass = "labelSmall";
                radioOptions.Items.Add(new ListItem(GetLocalResourceObject("SR_Form").ToString(), MakeSearchableAction.CaptureAsIs.ToString()));
                radioOptions.Items.Add(new ListItem(GetLocalResourceObject("SR_MakeSearchablePdf").ToString(), MakeSearchableAction.MakeSearchablePdf.ToString()));

                // On the first request the first item, capture as-is, is selected. On a postback
                // the posted value is restored.
                if (options == null)
                    radioOptions.SelectedIndex = 0;
                else
                    radioOptions.SelectedValue = options[0];
                _contentDiv.Controls.Add(radioOptions);
            }

            // IsAppend and IsReplace never hold together, so only one of these two identical
            // blocks adds the list.
            if (IsReplace)
            {
                radioOptions.ID = "uxAppendReplaceOptions";
                radioOptions.CssClass = "labelSmall";
                radioOptions.Items.Add(new ListItem(GetLocalResourceObject("SR_Form").ToString(), MakeSearchableAction.CaptureAsIs.ToString()));
                radioOptions.Items.Add(new ListItem(GetLocalResourceObject("SR_MakeSearchablePdf").ToString(), MakeSearchableAction.MakeSearchablePdf.ToString()));
                if (options == null)
                    radioOptions.SelectedIndex = 0;
                else
                    radioOptions.SelectedValue = options[0];
                _contentDiv.Controls.Add(radioOptions);
            }

            HtmlGenericControl lastDiv = new HtmlGenericControl("div");
            _contentDiv.Controls.Add(lastDiv);

            HtmlGenericControl div2 = new HtmlGenericControl("div");

            // Inline NeatUpload progress bar that shows progress for the upload post.
            ProgressBar bar = new ProgressBar();
            bar.Inline = true;
            div2.Controls.Add(bar);

            lastDiv.Controls.Add(div2);
            AddButtonsBreak(lastDiv);

            WebImageButton btn = new WebImageButton();
            btn.ToolTip = GetLocalResourceObject("SR_Upload").ToString();
            btn.ID = "btnUpload";
            // The handler is attached on every request. Because BuildControls runs in OnLoad, this
            // button exists again on postback and its click event can be raised.
            btn.Click += new ClickHandler(btnUpload_Click);
            btn.UseBrowserDefaults = false;
            btn.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
            btn.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadDefault").ToString();
            btn.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadDisabled").ToString();
            btn.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadFocus").ToString();
            btn.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadHover").ToString();
            btn.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadPressed").ToString();
            btn.Appearance.Style.Height = 27;
            btn.Appearance.Style.Width = 74;
            lastDiv.Controls.Add(btn);

            HtmlGenericControl spanSeparator = new HtmlGenericControl("span");
            spanSeparator.Attributes["class"] = "buttonSeparator";
            lastDiv.Controls.Add(spanSeparator);

            btn = new WebImageButton();
            btn.ToolTip = GetLocalResourceObject("btnCloseResource1.ToolTip").ToString();
            btn.ID = "btnCloseWindowUpload";
            btn.ClientSideEvents.Click = "this.window.close()";
            btn.UseBrowserDefaults = false;
            btn.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
            btn.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
            btn.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
            btn.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
            btn.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
            btn.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
            btn.Appearance.Style.Height = 27;
            btn.Appearance.Style.Width = 74;

            lastDiv.Controls.Add(btn);
        }

        private void AddSectionBreak(Control c)
        {
            HtmlGenericControl span = new HtmlGenericControl("span");
            span.Attributes.Add("style", "height: 15px");
            c.Controls.Add(span);
        }

        private void AddButtonsBreak(Control c)
        {
            HtmlGenericControl htmlHr = new HtmlGenericControl("hr");
            htmlHr.Attributes.Add("class", "separator");
            c.Controls.Add(htmlHr);
        }

        /// <summary>
        /// Renders the QCard into memory first so its length is known for Content-Length. It then
        /// replaces the whole response with the PDF and ends it, so page processing stops here.
        /// </summary>
        private void ShowQCard(QCard qcard)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                QCardPdf qcardPdf = new QCardPdf();
                // QCardReserved.Stop and the user's auto-print preference are passed to the PDF
                // generator.
                qcardPdf.CreateQCardPdf(qcard, ms, QCardReserved.Stop, _currentUser.UserOptions.AutoPrintQCardEnum);
                ms.Seek(0, SeekOrigin.Begin);
                Response.Clear();
                Response.ClearHeaders();
                // Expires -1 marks the response as already expired, so the browser does not reuse
                // a cached QCard.
                Response.Expires = -1;
                Response.AppendHeader("Accept-Ranges", "none");
                Response.AppendHeader("Accept-Header", ms.Length.ToString("D"));
                Response.AppendHeader("Content-Length", ms.Length.ToString("D"));
                // The download file name follows the mode, with a generic name as the last
                // fallback.
                if (IsAppend)
                    Response.AppendHeader("Content-Disposition", "inline;filename=\"AppendQCard.pdf\"");
                else if (IsReplace)
                    Response.AppendHeader("Content-Disposition", "inline;filename=\"ReplaceQCard.pdf\"");
                else
                    Response.AppendHeader("Content-Disposition", "inline;filename=\"QCard.pdf\"");
                Response.ContentType = "application/pdf";
                using (BinaryWriter bw = new BinaryWriter(Response.OutputStream))
                {
                    bw.Write(ms.ToArray());
                    bw.Flush();
                    bw.Close();
                }
                ms.Close();
            }
            Response.Flush();
            Response.End();
        }

        /// <summary>
        /// Validates the posted file, chooses between direct versioning and the QCard capture job,
        /// and redirects to the completion page. It returns without redirecting when there is no
        /// file, when the extension is not allowed, or when writing the temporary file fails.
        /// </summary>
        private void btnUpload_Click(object sender, ButtonEventArgs e)
        {
            if (_inputFile == null || !_inputFile.HasFile)
            {
                return;
            }

            // The file name is lowercased once, so the extension checks below ignore case.
            String fyletype = _inputFile.FileName.ToLowerInvariant();

            // Accepts only TIFF, JPEG, PDF, GIF, PNG and BMP names. Any other extension is dropped
            // without a message.
            if (!fyletype.EndsWith(".tif", StringComparison.InvariantCulture) && !fyletype.EndsWith(".tiff", StringComparison.InvariantCulture) && !fyletype.EndsWith(".jpg", StringComparison.InvariantCulture)
                && !fyletype.EndsWith(".jpeg", StringComparison.InvariantCulture) && !fyletype.EndsWith(".pdf", StringComparison.InvariantCulture) && !fyletype.EndsWith(".gif", StringComparison.InvariantCulture) && !fyletype.EndsWith(".png", StringComparison.InvariantCulture)
                && !fyletype.EndsWith(".bmp", StringComparison.InvariantCulture))
            {
                return;
            }

            // Goes to the capture job unless the options were built, the first option (capture
            // as-is) is chosen, and the file is a PDF. For example, a .jpg with capture as-is
            // still goes to the capture job, while a .pdf with capture as-is is versioned
            // directly.
            Boolean isMakeSearchable = true;
            if (radioOptions.Items.Count > 0 && radioOptions.SelectedIndex == 0)
                isMakeSearchable = false;

            if (!fyletype.EndsWith(".pdf", StringComparison.InvariantCulture))
                isMakeSearchable = true;

            if (isMakeSearchable)
            {
                SaveImageToQCardCaptureJob(_inputFile);
            }
            else
            {
                // To reach this branch, SelectedIndex must already be 0, so the choice here comes
                // down to append versus replace.
                if (IsAppend && radioOptions.SelectedIndex == 0)
                {
                    //append next page
                    Guid _docId = _docInfo.DocId;
                    Document document = new Document();
                    if (document.LoadByPrimaryKey(_docId))
                    {
                        //capture to temp folder
                        string docPath = document.CurrentVersionMajor.GetDocPath();
                        // Read before AddVersionMajor, so it still points at the previous
                        // version's thumbnail, which is copied to the new version later.
                        string thumbnailPath = document.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;

                        // GetTempFileName creates an empty temporary file. The upload is written
                        // to temp.pdf in the same folder, and the merged result is then saved over
                        // the temporary file.
                        string strTempFileName = Path.GetTempFileName();
                        string strTempFileNamePdf = Path.Combine(Path.GetDirectoryName(strTempFileName), "temp.pdf");

                        Int64 fileSize = 0;


                        try
                        {
                            using (BinaryWriter bw = new BinaryWriter(new FileStream(strTempFileNamePdf, FileMode.Create)))
                            {
                                using (BinaryReader br = new BinaryReader(_inputFile.FileContent))
                                {
                                    // Reads exactly ContentLength bytes of the upload, cast to
                                    // Int32.
                                    bw.Write(br.ReadBytes((Int32)_inputFile.ContentLength));
                                    bw.Flush();
                                    bw.Close();
                                }
                            }
                            // Opens the current version and appends every page of the uploaded PDF
                            // after its existing pages. The merged document goes to the temporary
                            // file, and the stored file is not changed.
                            PDFDocument document2 = new PDFDocument(docPath);
                            document2.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

                            PDFDocument document1 = new PDFDocument(strTempFileNamePdf);
                            foreach (var page2 in document1.Pages)
                            {
                                document2.Pages.Add(page2);
                            }
                            document2.Save(strTempFileName);
                            document1.Dispose();
                            document2.Dispose();
                        }
                        catch (Exception)
                        {
                            // On any failure while writing or merging, no version is added and no
                            // redirect happens.
                            return;
                        }

                        // Adds the new major version first; after this, CurrentVersionMajor refers
                        // to it and supplies the target path. The copy overwrites any file already
                        // at that path.
                        document.AddVersionMajor(_currentUser.UserName, DocumentVersion.ActionEnum.Append);
                        string docPath2 = document.CurrentVersionMajor.GetDocPath();


                        System.IO.File.Copy(strTempFileName, docPath2, true);
                        File.Delete(strTempFileName);

                        // The file size stays 0 if the copied file is not found.
                        if (System.IO.File.Exists(docPath2))
                        {
                            FileInfo fi = new FileInfo(docPath2);
                            fileSize = fi.Length;
                        }


                        // For capture forms, reads the PDF form fields and the signature count.
                        // Field names are matched against the document type's fields ignoring
                        // case, and each match overwrites that field's value by id. All extracted
                        // names are also stored as XML. Any exception is swallowed, so the version
                        // is still saved.
                        if (document.CurrentVersionMajor.IsCaptureForm.Value)
                        {
                            try
                            {
                                using (PDFDocument pdfDoc = new PDFDocument(docPath2))
                                {
                                    pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
                                    var fieldsByName = DocTypeCaptureForm.GetFormFields(pdfDoc, document.DocTypeId.Value, document.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                                    DocTypeCaptureForm.RejectUnsafeFormFieldValues(fieldsByName);
                                    int signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDoc);
                                    document.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;
                                    var dtflc = new DocTypeFieldCollection();
                                    dtflc.LoadByDocTypeIdAndFieldType(document.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                                    var fieldsById = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                                    foreach (var kvp in fieldsByName)
                                    {
                                        var docTypeField = dtflc.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
                                        if (docTypeField != null)
                                            fieldsById[docTypeField.Id.Value] = kvp.Value;
                                    }

                                    document.SetFieldsAndValues(fieldsById);
                                    document.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(fieldsByName);
                                    document.CurrentVersionMajor.DocumentVersionForm.Save();
                                }
                            }
                            catch
                            {

                            }
                        }

                        // Saves the size on the version, stamps the modification time, then copies
                        // the old thumbnail onto the new version.
                        document.CurrentVersionMajor.DocumentVersionFile.FileSize = fileSize;
                        document.CurrentVersionMajor.Save();
                        document.ModifiedUtc = DateTime.UtcNow;
                        document.Save();
                        document.CopyThumbnail(thumbnailPath);
                        
                        // Queues a catalog add-or-update command listing only the new version's
                        // id.
                        if (document.DocTypeId.HasValue)
                        {
                            var serviceCommandUI = new ServiceCommand();
                            serviceCommandUI.AddNew();
                            List<Guid> guidsUI = new List<Guid>();
                            guidsUI.Add(document.CurrentVersionMajor.Id.Value);
                            var dt = new DocType();
                            dt.LoadByPrimaryKey(document.DocTypeId.Value);
                            serviceCommandUI.SetCatalogCommandAddAndUpdateListedAtomic(dt.CatalogId.Value, guidsUI);
                            serviceCommandUI.Save();
                        }

                        // Copies the new file to the catalog's capture destination, under the
                        // version's base file name.
                        Document.CopyToDocumentSecondary(docPath2, document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                       document.CurrentVersionMajor.DocumentVersionFile.BaseName, document.Id.Value);
                    }
                }
                else
                {
                    //replace document
                    Guid _docId = _docInfo.DocId;
                    Document document = new Document();
                    if (document.LoadByPrimaryKey(_docId))
                    {
                        //capture to temp folder
                        string docPath = document.CurrentVersionMajor.GetDocPath();
                        string thumbnailPath = document.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;

                        // Replace writes the upload unchanged to a temporary file. Nothing is
                        // merged.
                        string strTempFileName = Path.GetTempFileName();
                        Int64 fileSize = 0;


                        try
                        {
                            using (BinaryWriter bw = new BinaryWriter(new FileStream(strTempFileName, FileMode.Create)))
                            {
                                using (BinaryReader br = new BinaryReader(_inputFile.FileContent))
                                {
                                    bw.Write(br.ReadBytes((Int32)_inputFile.ContentLength));
                                    bw.Flush();
                                    bw.Close();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            return;
                        }

                        // The new major version's path becomes the destination of the uploaded
                        // bytes.
                        document.AddVersionMajor(_currentUser.UserName, DocumentVersion.ActionEnum.Replace);
                        string docPath2 = document.CurrentVersionMajor.GetDocPath();

                        System.IO.File.Copy(strTempFileName, docPath2, true);

                        File.Delete(strTempFileName);

                        if (File.Exists(docPath2))
                        {
                            FileInfo fi = new FileInfo(docPath2);
                            fileSize = fi.Length;
                        }

                        // Defaults to one page. Only a path ending in exactly ".pdf" (a
                        // case-sensitive comparison) is opened to count its pages, and a failure
                        // while reading keeps the default.
                        Int32 pagesCaptured = 1;
                        if (Path.GetExtension(docPath2) == ".pdf")
                        {
                            try
                            {
                                PDFDocument outputDocument = new PDFDocument(docPath2);
                                pagesCaptured = outputDocument.Pages.Count;
                                outputDocument.Dispose();
                            }
                            catch
                            {
                            }
                        }
                        document.CurrentVersionMajor.PagesCaptured = pagesCaptured;

                        // Same form-field extraction as the append branch, run against the
                        // replacement file.
                        if (document.CurrentVersionMajor.IsCaptureForm.Value)
                        {
                            try
                            {
                                using (PDFDocument pdfDoc = new PDFDocument(docPath2))
                                {
                                    pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

                                    var fieldsByName = DocTypeCaptureForm.GetFormFields(pdfDoc, document.DocTypeId.Value, document.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                                    DocTypeCaptureForm.RejectUnsafeFormFieldValues(fieldsByName);

                                    int signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDoc);
                                    document.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;

                                    var dtflc = new DocTypeFieldCollection();
                                    dtflc.LoadByDocTypeIdAndFieldType(document.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                                    var fieldsById = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                                    foreach (var kvp in fieldsByName)
                                    {
                                        var docTypeField = dtflc.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);
                                        if (docTypeField != null)
                                            fieldsById[docTypeField.Id.Value] = kvp.Value;
                                    }

                                    document.SetFieldsAndValues(fieldsById);
                                    document.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(fieldsByName);
                                    document.CurrentVersionMajor.DocumentVersionForm.Save();
                                }
                            }
                            catch
                            {
                            }
                        }
                        document.CurrentVersionMajor.DocumentVersionFile.FileSize = fileSize;
                        document.CurrentVersionMajor.Save();

                        document.ModifiedUtc = DateTime.UtcNow;
                        document.Save();
                        // Replace builds a new thumbnail from the new file instead of copying the
                        // old one.
                        document.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(docPath2, false);

                        if (document.DocTypeId.HasValue)
                        {
                            var sc = new ServiceCommand();
                            sc.AddNew();
                            List<Guid> guids = new List<Guid>();
                            guids.Add(document.CurrentVersionMajor.Id.Value);
                            var dt = new DocType();
                            dt.LoadByPrimaryKey(document.DocTypeId.Value);
                            sc.SetCatalogCommandAddAndUpdateListedAtomic(dt.CatalogId.Value, guids);
                            sc.Save();
                        }

                        Document.CopyToDocumentSecondary(docPath2, document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                        document.CurrentVersionMajor.DocumentVersionFile.BaseName, document.Id.Value);
                    }
                }
            }

            //redirect to the frame closure page
            UrlParams uriUploadCompleted = new UrlParams("~/Classic/Capture/UploadSuccessful.aspx");
            // Reached after either direct path, after queuing to the capture job, or when the
            // document failed to load. It uses the same parameters as the scanner's completion
            // URL.
            uriUploadCompleted["action"] = IsAppend ? "append" : "replace"; ;
            uriUploadCompleted["makeFrames"] = "0";
            uriUploadCompleted["clearDocument"] = "1";
            Response.Redirect(uriUploadCompleted.Url);
        }

        /// <summary>
        /// Saves a new append or replace QCard, then writes three input items to the document
        /// type's QCard capture job under one group id: the QCard as a cover sheet, the uploaded
        /// file, and the reserved system stop card, which is flagged as the last item. The counter
        /// numbers them 0, 1 and 2. The QCard is saved outside the transaction scope, and Complete
        /// is called only after all three item saves.
        /// </summary>
        private void SaveImageToQCardCaptureJob(InputFile fu)
        {
            QCard qCard = new QCard();
            if (IsAppend)
            {
                qCard.SetAppendAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, false, null);
            }
            else
            {
                qCard.SetReplaceAtomic(_currentUser.Id.Value, _docInfo.DocTypeId, _docInfo.DocId, false, null);
            }

            qCard.Save();

            DatabaseTransactionScope scope = new DatabaseTransactionScope();
            using (scope)
            {
                Guid groupItemId = Guid.NewGuid();
                int i = 0;
                CaptureJob idbCaptureJob = new CaptureJob();
                idbCaptureJob.LoadDatabaseQCardCaptureJob(qCard.DocTypeId.Value);

                //cover sheet  
                CaptureJobInputItem job = new CaptureJobInputItem();
                job.AddNew();
                job.CaptureJobId = idbCaptureJob.Id;
                job.ItemGroup = groupItemId;
                job.LastItemInGroup = false;
                job.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                // Named as local date and time plus the counter, in the form
                // yyyy-MM-dd_HH-mm-ss_0.pdf.
                job.Name = DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.ToString("HH-mm-ss") + "_" + i.ToString("D") + ".pdf";
                job.QCardId = qCard.Id;
                job.Priority = idbCaptureJob.Priority.Value;
                i++;
                using (MemoryStream ms = new MemoryStream())
                {
                    QCardPdf qcardPdf = new QCardPdf();
                    // The cover sheet is rendered to PDF bytes in memory and stored as the item's
                    // data.
                    qcardPdf.CreateQCardPdf(qCard, ms, null, AutoPrintQCardOnOpen.PrintNoDialog);
                    ms.Position = 0;
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        job.CaptureJobInputItemData.ItemData = br.ReadBytes((Int32)ms.Length);
                    }
                }
                job.Save();

                string fileExtension = Path.GetExtension(fu.FileName);
                // Named by the group id in "N" format, then "_1", then the original extension,
                // keeping the uploaded file's type. For example: <32 hex digits>_1.tif.
                string fileName = groupItemId.ToString("N") + "_" + i.ToString("D") + fileExtension;
                i++;

                job = new CaptureJobInputItem();
                job.AddNew();
                job.CaptureJobId = idbCaptureJob.Id;
                job.DirectScanLastPage = false;
                job.ItemGroup = groupItemId;
                job.LastItemInGroup = false;
                job.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                job.Name = fileName;
                job.Priority = idbCaptureJob.Priority.Value;
                using (BinaryReader br = new BinaryReader(fu.FileContent))
                {
                    job.CaptureJobInputItemData.ItemData = br.ReadBytes((Int32)fu.ContentLength);
                }
                job.Save();

                QCard idbqCard = new QCard();
                // The reserved system stop card closes the group.
                idbqCard.LoadCustom(QCardReserved.SystemStop);
                job = new CaptureJobInputItem();
                job.AddNew();
                job.CaptureJobId = idbCaptureJob.Id;
                // Both flags mark this item as the end of the group and of the scan.
                job.DirectScanLastPage = true;
                job.ItemGroup = groupItemId;
                job.LastItemInGroup = true;
                job.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                job.Name = DateTime.Now.ToString("yyyy-MM-dd") + "_" + DateTime.Now.ToString("HH-mm-ss") + "_" + i.ToString("D") + ".pdf";
                job.QCardId = idbqCard.Id;
                job.Priority = idbCaptureJob.Priority.Value;
                i++;
                using (MemoryStream ms = new MemoryStream())
                {
                    QCardPdf qcardPdf = new QCardPdf();
                    qcardPdf.CreateQCardPdf(idbqCard, ms, null, AutoPrintQCardOnOpen.PrintNoDialog);
                    ms.Position = 0;
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        job.CaptureJobInputItemData.ItemData = br.ReadBytes((Int32)ms.Length);
                    }
                }
                job.Save();
                scope.Complete();
            }

        
        }
    }
}
