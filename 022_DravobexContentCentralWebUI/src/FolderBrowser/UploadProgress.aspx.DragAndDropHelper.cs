/*
 * Prepares drag-and-drop uploads for a folder in two steps.
 * GetDefaultDocTypeIdAndReturnIfIsDragAndDropAllowed picks the document type an upload would use:
 * the folder's effective type, else the user's default for the catalog, else the catalog default.
 * It refuses when the user cannot add documents or the type has a required field.
 * GetDragAndDropUploadSettingsScript then builds the upload URL and parameters for a chosen type
 * and session, and gets the client script from Deployment. Both steps apply the same
 * required-field test.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using Dravobex.ContentCentral.WebUI.Properties;
    internal static class DragAndDropHelper
    {
        public static string GetDragAndDropUploadSettingsScript(
            DragDropUploadType dragDropUploadType,
            DragDrop dragDropSession,
            string dragDropAttributesVariableName,
            string dragDropParametersVariableName,
            string successJavaScript,
            string failureJavaScript,
            Guid userId,
            Guid selectedDocType)
        {
            // Absolute path of the upload handler; the progress location and the parameter URL
            // both start from it.
            string dragDropLocation = VirtualPathUtility.ToAbsolute("~/Capture/DragDropUpload.aspx");

            string dragDropProgressLocation = dragDropLocation + "?test=1";
            // The session's stored query string is the base set of parameters. A null value gives
            // an empty collection, and a leading '?' is trimmed so the first key parses correctly.
            NameValueCollection postParameters = HttpUtility.ParseQueryString((dragDropSession.UploadQueryString ?? string.Empty).TrimStart('?'));

            DocType docType = new DocType();
            docType.LoadByPrimaryKey(selectedDocType);

            DocTypeFieldCollection fields = new DocTypeFieldCollection();
            fields.LoadCaptureFieldsInOrder(docType.Id.Value);

            // A field blocks upload only if it is required, not dependent on another field, not
            // auto-incremented and a template field. This is the same test as HasRequiredField,
            // but here it throws instead of returning.
            foreach (DocTypeField field in fields)
            {
                if (field.RequiredEntry.Value)
                {
                    if (!field.RequiredEntryDependsOnDocTypeFieldId.HasValue)
                    {
                        if (!field.AutoIncrement.Value)
                        {
                            if (field.TemplateField.Value)
                            {
                                throw new Exception(Resources.folderbrowser_adddocuments_RequiredFieldsError);
                            }
                        }
                    }
                }
            }
            // These keys overwrite any same-named values from the session query string, and the
            // postback id is new on every call.
            postParameters["userId"] = userId.ToString();
            postParameters["uploadId"] = dragDropSession.Id.Value.ToString("N");
            postParameters["docTypeId"] = selectedDocType.ToString();
            postParameters["NeatUpload_PostBackID"] = Guid.NewGuid().ToString("N");

            // The collection comes from ParseQueryString, so its ToString yields an encoded query
            // string that can be appended after '?'.
            string dragDropParameters = dragDropLocation + "?" + postParameters;

            DragDropUploadSettings settings = new DragDropUploadSettings(
                dragDropUploadType,
                dragDropSession.Id.Value.ToString("N"),
                dragDropProgressLocation,
                dragDropParameters,
                successJavaScript,
                failureJavaScript,
                Resources.folderbrowser_adddocuments_File,
                Resources.folderbrowser_adddocuments_Size);

            // Requires a current request whose handler is a Page; otherwise the cast throws.
            Page page = (Page)HttpContext.Current.CurrentHandler;
            string script = Deployment.GetDragDropUploadSettingsJavaScript(page, settings, dragDropAttributesVariableName, dragDropParametersVariableName);
            return script;
        }

        public static bool GetDefaultDocTypeIdAndReturnIfIsDragAndDropAllowed(FolderInfo fi, Guid userId, out Guid dragDropDocTypeId)
        {
            dragDropDocTypeId = Guid.Empty;

            // A catalog root that is not also a folder root never allows drag and drop.
            if (fi.IsCatalogRoot && !fi.IsFolderRoot) { return false; }

            DocumentFolder folder = new DocumentFolder();

            if (folder.LoadByFolder(fi.FullPath))
            {
                DocumentFolder effectiveProperties = folder.GetEffectiveFolderProperties();

                // When the folder names an effective document type, a missing add permission or a
                // blocking required field returns false at once, without falling back to the user
                // or catalog default.
                if (effectiveProperties.DocTypeId.HasValue)
                {
                    DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(effectiveProperties.DocTypeId.Value, userId);

                    if (!permission.AllowDocAdd.Value) { return false; }

                    if (HasRequiredField(effectiveProperties.UpToDocTypeByDocTypeId)) { return false; }

                    dragDropDocTypeId = effectiveProperties.DocTypeId.Value;
                }
            }

            // Reached when the folder record could not be loaded or had no effective document
            // type.
            if (dragDropDocTypeId == Guid.Empty)
            {
                UserDefaultDocType userDefaultDocType = new UserDefaultDocType();
                DocType defaultDocType = new DocType();

                // A user-specific default for the catalog takes precedence over the catalog's own
                // default type.
                if (userDefaultDocType.LoadByCatalog(userId, fi.CatalogId))
                {
                    defaultDocType = userDefaultDocType.UpToDocTypeByDocTypeId;
                }
                else
                {
                    Catalog catalog = new Catalog();
                    catalog.LoadByPrimaryKey(fi.CatalogId);

                    defaultDocType = catalog.DefaultDocType;
                }

                DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(defaultDocType.Id.Value, userId);

                if (!permission.AllowDocAdd.Value) { return false; }
                if (HasRequiredField(defaultDocType)) { return false; }

                dragDropDocTypeId = defaultDocType.Id.Value;
            }

            // Even after a type is found, the final answer comes from the drag-drop setting, so
            // dragDropDocTypeId can be set while false is returned.
            DragDropSettings setting = new DragDropSettings();

            return setting.EnableDragDrop;
        }

        /// <summary>
        /// Stops at the first field that meets all four conditions; an empty collection yields
        /// false.
        /// </summary>
        private static bool HasRequiredField(DocType docType)
        {
            DocTypeFieldCollection fields = docType.DocTypeFieldCollectionByDocTypeId;
            bool hasRequiredField = false;

            foreach (DocTypeField field in fields)
            {
                if (field.RequiredEntry.Value)
                {
                    if (!field.RequiredEntryDependsOnDocTypeFieldId.HasValue)
                    {
                        if (!field.AutoIncrement.Value)
                        {
                            if (field.TemplateField.Value)
                            {
                                hasRequiredField = true;
                                break;
                            }
                        }
                    }
                }
            }
            return hasRequiredField;
        }
    }
}
