using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.Folders;
using DragDropBObj = Dravobex.ContentCentral.BusinessObjects.DragDrop;

namespace Dravobex.ContentCentral.WebUI.Capture
{
    public partial class DragDrop : CaptureBasePage
    {
        DragDropBObj _dragDropSession = new DragDropBObj();
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            User user = myUtil.GetCurrentUser(this);
            System.Guid uiThemeId = UITheme.SetSideBarProperties(this.Context, this.body, null, user.Id.Value);
            this.Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));

            System.Guid uploadId = System.Guid.Empty;
            if (Request.QueryString["uploadId"] != null)
            {
                string capId = Request.QueryString["uploadId"].Trim();
                try
                {
                    //LoadByPrimaryKey wants a Guid; the String represenation of the Guid fails silently.
                    _dragDropSession.LoadByPrimaryKey(new Guid(capId));
                    uploadId = _dragDropSession.Id.Value;
                }
                catch { }
            }

            if (uploadId == System.Guid.Empty)
            {
                HtmlGenericControl unknownErrorSpan = new HtmlGenericControl("span");
                unknownErrorSpan.Attributes["class"] = "labelError";
                unknownErrorSpan.InnerHtml = GetLocalResourceObject("SR_FileUploadControlError").ToString();
                this.phDragDropUploadApplet.Controls.Add(unknownErrorSpan);
                return;
            }   

            String uploadUrl = this.Request.Url.GetComponents(System.UriComponents.SchemeAndServer, System.UriFormat.SafeUnescaped) + (this.Request.ApplicationPath.Length > 1 ? this.Request.ApplicationPath : "") + "/Classic/Capture/DragDropUpload.aspx";
            Dravobex.NetExt.UrlParams testParams = new Dravobex.NetExt.UrlParams(uploadUrl);
            //The "test" param is passed to the upload so it can become aware that this is not an actual upload; if the
            //user(s) manage to guess another request's correct guid/uploadId it will leave a session in the DB with incorrect
            //meta-data but it will fail when performing the upload since the correct params aren't present. 
            testParams["test"] = "1";
            Dravobex.NetExt.UrlParams uploadParams = new Dravobex.NetExt.UrlParams(uploadUrl + _dragDropSession.UploadQueryString);

            //Check Permission
            FoldersInput.FolderInfo folderInfo = FoldersInput.FolderInfo.CreateFromEncrypted(uploadParams["fi"].ToString());
            if (!user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", folderInfo.CatalogId, false))
            {
                HtmlGenericControl unknownErrorSpan = new HtmlGenericControl("span");
                unknownErrorSpan.Attributes["class"] = "labelError";
                unknownErrorSpan.InnerHtml = GetLocalResourceObject("SR_NoPermission").ToString();
                this.phDragDropUploadApplet.Controls.Add(unknownErrorSpan);
                return;
            }

            //Find and check availability of doctypes.  On the first load, set the selected doctype at the folder level.
            if (!IsPostBack)
            {
                DocumentFolder documentFolder = new DocumentFolder();
                documentFolder.LoadByFolder(folderInfo.FullPath);
                DocumentFolder documentFolderRow = documentFolder.GetEffectiveFolderProperties();

                if (documentFolderRow.DocTypeId.HasValue)
                {
                    //Check permission at the folder level also - the user might not have permission for the doctype set at the folder level.
                    DocTypePermission docTypeDocPerm = DocTypePermission.GetUnifiedPermissions(documentFolderRow.DocTypeId.Value,
                        user.Id.Value, null, null, null, null);
                    if (!docTypeDocPerm.AllowDocAdd.Value)
                    {
                        HtmlGenericControl unknownErrorSpan = new HtmlGenericControl("span");
                        unknownErrorSpan.Attributes["class"] = "labelError";
                        unknownErrorSpan.InnerHtml = GetLocalResourceObject("SR_NoPermission").ToString();
                        this.phDragDropUploadApplet.Controls.Add(unknownErrorSpan);
                        return;
                    }

                    this.dlDocType.Items.Add(new ListItem(documentFolderRow.UpToDocTypeByDocTypeId.Name, documentFolderRow.DocTypeId.Value.ToString("N")));
                }
                else
                {
                    //Get the permitted doc types and see if the user has set a default one.  Make that one the selected one in the list.
                    DocTypeCollection docTypes = new DocTypeCollection();
                    docTypes.LoadByCatalogAndSpecifiedPermission(folderInfo.CatalogId, user, "AllowDocAdd", false);
                    UserDefaultDocType defaultDocType = new UserDefaultDocType();
                    bool foundDefaultDocType = defaultDocType.LoadByCatalog(user.Id.Value, (Guid)(folderInfo.CatalogId));
                    foreach (DocType docType in docTypes)
                    {
                        //The default doc type has been found so we want to place it at the top of the list.  This code
                        //takes the current first element of the list and pushes every element down one, placing the doc
                        //type row (since we're going through the query results) in the first location.
                        if (foundDefaultDocType && docType.Id.Value == defaultDocType.DocTypeId.Value
                            && dlDocType.Items.Count > 0)
                        {
                            dlDocType.Items.Add(new ListItem(null, null));
                            for (int i = dlDocType.Items.Count - 1; i > 0; i--)
                            {
                                dlDocType.Items[i].Text = dlDocType.Items[i - 1].Text;
                                dlDocType.Items[i].Value = dlDocType.Items[i - 1].Value;
                            }
                            dlDocType.Items[0].Text = docType.Name;
                            dlDocType.Items[0].Value = docType.Id.Value.ToString("N");
                        }
                        else
                        {
                            dlDocType.Items.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));
                        }
                    }
                }
            }

            //Find out what the template fields for the doc type are.
            DocType selectedDocType = new DocType();
            selectedDocType.LoadByPrimaryKey(new Guid(dlDocType.SelectedValue));
            DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
            docTypeFields.LoadCaptureFieldsInOrder(selectedDocType.Id.Value);

            //This is specific to the drag drop upload.  In most cases there aren't many template fields and we are 
            //confident that some fields can be filled with data.  Since there isn't any other control to enter in 
            //field values within this page, we must ensure the doc type will never be captured with missing fields.
            foreach (DocTypeField field in docTypeFields)
            {
                if (field.RequiredEntry.Value && !field.RequiredEntryDependsOnDocTypeFieldId.HasValue
                    && !field.AutoIncrement.Value && field.TemplateField.Value)
                {
                    HtmlGenericControl unknownErrorSpan = new HtmlGenericControl("span");
                    unknownErrorSpan.Attributes["class"] = "labelError";
                    unknownErrorSpan.InnerHtml = GetLocalResourceObject("SR_RequiredFieldsError").ToString();
                    this.phDragDropUploadApplet.Controls.Add(unknownErrorSpan);
                    return;
                }
            }

            //This is to avoid the overflow by saving it for the applet.  The active x control wouldn't benefit because its a POST upload unlike the applet.
            uploadParams["userId"] = myUtil.GetUserId(this).ToString("N");
            uploadParams["uploadId"] = _dragDropSession.Id.Value.ToString("N");
            uploadParams["docTypeId"] = dlDocType.SelectedValue;            
            //NeatUpload requires a unique postBackID for each upload
            uploadParams["NeatUpload_PostBackID"] = System.Guid.NewGuid().ToString("N");;

            //Prepare the divs that hold the full drag and drop.
            HtmlGenericControl dragDropDisabledDiv = new HtmlGenericControl("div");

            Label dragDropTargetFullLabel = new Label()
            {
                ID = "dragDropTargetFullLabel",
                CssClass = "labelSmall dragDropTarget",
                Text = (string)GetLocalResourceObject("SR_DnDPanel_DropFilesHere")
            };
            dragDropDisabledDiv.Controls.Add(dragDropTargetFullLabel);

            DragDropUploadType uploadType = DragDropUploadType.Full;

            DragDropUploadSettings dragDropSettings = new DragDropUploadSettings(uploadType, _dragDropSession.Id.Value.ToString("N"),
                testParams.Url, uploadParams.Url, "window.top.uploadFailure();", "window.top.uploadSuccess();",
                (string)GetLocalResourceObject("SR_FilesAndDirectiries_File"),
                (string)GetLocalResourceObject("SR_FilesAndDirectiries_Size"));

            HtmlGenericControl dragAndDropSettingsScript = new HtmlGenericControl("div");
            dragAndDropSettingsScript.InnerHtml = Deployment.GetDragDropUploadSettingsJavaScript(this, dragDropSettings, "dragDropAttributes", "dragDropParameters");

            this.phDragDropUploadContainer.Controls.Add(dragAndDropSettingsScript);

            this.phDragDropUploadContainer.Controls.Add(dragDropDisabledDiv);

            HtmlGenericControl dragDropProgressContainer = new HtmlGenericControl("div");
            dragDropProgressContainer.ID = "dragDropFileListContainer";
            dragDropDisabledDiv.Controls.Add(dragDropProgressContainer);

            Literal dragAndDropStylesheetInclude = new Literal
            {
                Text = "<link href=\"" + ResolveUrl("~/css/dragAndDropUpload.css") + "\" type=\"text/css\" rel=\"stylesheet\" />"
            };
            Header.Controls.Add(dragAndDropStylesheetInclude);

            ScriptManager.RegisterClientScriptInclude(this, GetType(), "DragDropUploadDeployJavaScriptInclude", ResolveUrl("~/js/dragAndDropUpload.js"));

            string fullDragDropScript = @"
<script type=""text/javascript"">
    var dragAndDropFull;
    if (Dravobex && Dravobex.DragDropUpload) {
        // Infragistics WebImageButtons are wrapped in two tables.  This method gets
        // the wrapper of the specified WebImageButton and sets its display style.
        var setButtonWrapperDisplayStyle = function(button, display){
            var parent = button;
            for (var i = 0; i<= 1; ++i) {
                if (parent) {
                    do {
                        parent = parent.parentElement;
                    } while (parent && parent.nodeName !== 'TABLE');
                }
            }
            if (parent)
                parent.style.display = display;
        };
        dragAndDropFull = Dravobex.DragDropUpload.setupWithFileList('" + dragDropTargetFullLabel.ID + @"', 'dragDropUploadProgress', 'dragDropFileListContainer');
        $(dragAndDropFull).on('uploadStarted', function() {
            dragAndDropFull.progressBar.style.display = '';
            setButtonWrapperDisplayStyle(document.getElementById('igwibAdd'), 'none');
            setButtonWrapperDisplayStyle(document.getElementById('igwibUpload'), 'none');
            setButtonWrapperDisplayStyle(document.getElementById('igwibCancelUpload'), 'inline');
        });
        $(dragAndDropFull).on('uploadComplete', function() {
            dragAndDropFull.progressBar.style.display = 'none';
            setButtonWrapperDisplayStyle(document.getElementById('igwibAdd'), 'inline');
            setButtonWrapperDisplayStyle(document.getElementById('igwibUpload'), 'inline');
            setButtonWrapperDisplayStyle(document.getElementById('igwibCancelUpload'), 'none');
        });
    }
</script>";

            ScriptManager.RegisterClientScriptBlock(dragDropDisabledDiv, dragDropDisabledDiv.GetType(), "DragDropUploadFullDeployJavaScript", fullDragDropScript, false);

            //Change background color to match side bar.
            Dravobex.ContentCentral.BusinessObjects.UITheme uiTheme = new Dravobex.ContentCentral.BusinessObjects.UITheme();
            if (uiTheme.LoadByPrimaryKey(uiThemeId) && uiTheme.SideBar.BackgroundColor.Enabled)
            {
                dragDropSettings.BGColor = uiTheme.SideBar.BackgroundColor.Value;
            }
        }       

        protected override void SetDefaultFramesetUrl()
        {
            _defaultFrameSetUrl = "";
        }
    }
}
