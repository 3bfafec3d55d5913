/*
 * Serves the capture endpoints of the documents API. It lists the document types a signed-in user
 * may add documents to, returns the fields to fill in for one document type along with their
 * starting values, and reports a folder's upload defaults. Each public action gets the current
 * user, loads business objects, maps them to DTOs and wraps them in Success. Any exception is
 * logged and returned as a coded error. GetCaptureFields and ResetCaptureFields share one core
 * routine that reads session state through DocumentPropertiesHelper: prior captured values and
 * reserved auto-increment values. The reset variant clears the prior values before the fields are
 * built. Two private static helpers turn a chosen folder into a destination override and count the
 * pages of an uploaded file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        #region Capture

        /// <summary>
        /// Lists doctypes the user can capture into. Returns { id, name, catalogId, catalogName } for each.
        /// Filtered to AllowDocAdd permission.
        /// </summary>
        /// <param name="catalogId">Optional CatalogId to filter doctypes to one catalog</param>
        /// <param name="codingTime">Optional "OcrOnly" - only return doctypes without required, non-dependent template fields.</param>
        /// <param name="captureType">Optional "Form" or "DirectScanZonal"</param>
        [HttpGet]
        [Route("capture/doctypes")]
        public IHttpActionResult GetCaptureDocTypes(string catalogId = null, string codingTime = null, string captureType = null)
        {
            // Any exception from the loads below is logged and becomes CAPTURE_DOCTYPES_ERROR, so
            // the client gets a coded error and never a partly built list.
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                List<CaptureDocTypeDto> docTypes = new List<CaptureDocTypeDto>();
                // Set when the OcrOnly filter drops at least one doc type. It is returned as
                // SomeDocTypesHiddenDueToRequiredFields so the client can explain why the list is
                // shorter.
                var anyHiddenDueToRequiredFields = false;

                // Caches catalog names per catalog id, so a catalog shared by several doc types is
                // loaded once. For example, five doc types spread over two catalogs cause two
                // catalog loads.
                var catalogNameById = new Dictionary<Guid, string>();

                // Optionally filter to a specific catalog
                DocTypeCollection docTypeCollection = new DocTypeCollection();
                Guid catalogGuid;
                // A catalogId that is empty or not a valid GUID falls back to the unfiltered load
                // instead of returning an error.
                if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out catalogGuid))
                {
                    docTypeCollection.LoadByCatalogAndSpecifiedPermission(catalogGuid, user, "AllowDocAdd", false);
                }
                else
                {
                    docTypeCollection.LoadBySpecifiedPermission(user, "AllowDocAdd", false);
                }

                foreach (var docType in docTypeCollection)
                {
                    // Both ids are read with .Value further down, so doc types missing either one
                    // are skipped here.
                    if (docType.Id == null || docType.CatalogId == null)
                    {
                        continue;
                    }

                    // The comparison is exact and case-sensitive, so "ocronly" applies no filter.
                    // Any other value also applies no filter.
                    if (codingTime == "OcrOnly")
                    {
                        var exactKeyFields = new DocTypeFieldCollection();
                        // Limits the query to the three columns that the loop below tests.
                        exactKeyFields.Query.Select(
                            exactKeyFields.Query.RequiredEntry,
                            exactKeyFields.Query.RequiredEntryDependsOnDocTypeFieldId,
                            exactKeyFields.Query.TemplateField);
                        exactKeyFields.LoadCaptureFieldsInOrder(docType.Id.Value);
                        var requiresMainUploadedDocument = false;
                        foreach (var field in exactKeyFields)
                        {
                            // A single field that is required, whose requirement does not depend
                            // on another field, and that is a template field is enough to hide the
                            // doc type, which is why the loop breaks at the first match.
                            if (field.RequiredEntry == true &&
                                field.RequiredEntryDependsOnDocTypeFieldId == null &&
                                field.TemplateField == true)
                            {
                                requiresMainUploadedDocument = true;
                                anyHiddenDueToRequiredFields = true;
                                break;
                            }
                        }
                        if (requiresMainUploadedDocument) continue;
                    }

                    // Form capture keeps only doc types with at least one non-dynamic enabled
                    // capture form. A doc type must pass every filter that was requested, and an
                    // unrecognised captureType filters nothing.
                    if (captureType == "Form" &&
                        DocTypeCaptureFormCollection.GetNonDynamicEnabledCount(docType.Id.Value) == 0)
                    {
                        continue;
                    }
                    // DirectScanZonal keeps only doc types with at least one enabled field
                    // recognition zone.
                    if (captureType == "DirectScanZonal" &&
                        DocTypeFieldRecognitionZoneCollection.GetEnabledCount(docType.Id.Value) == 0)
                    {
                        continue;
                    }

                    string catalogName;
                    // When the catalog cannot be loaded, "Unknown" is cached too, so later doc
                    // types in the same catalog do not retry the load.
                    if (!catalogNameById.TryGetValue(docType.CatalogId.Value, out catalogName))
                    {
                        catalogName = "Unknown";
                        var catalog = new Catalog();
                        if (catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                            catalogName = catalog.Name;
                        catalogNameById[docType.CatalogId.Value] = catalogName;
                    }

                    docTypes.Add(new CaptureDocTypeDto
                    {
                        Id = docType.Id.Value.ToString(),
                        Name = docType.Name,
                        CatalogId = docType.CatalogId.Value.ToString(),
                        CatalogName = catalogName
                    });
                }

                // Resolve the default: user's per-catalog default if it is among the
                // offered doctypes, else the catalog default if among them, else none.
                string defaultDocTypeId = null;
                // A default is only resolved when a valid catalog id was supplied and at least one
                // doc type survived the filters. Otherwise DefaultDocTypeId stays null.
                if (!string.IsNullOrEmpty(catalogId) &&
                    Guid.TryParse(catalogId, out catalogGuid) && docTypes.Count > 0)
                {
                    // Defaults are accepted only if they appear among the offered ids, so a
                    // default removed by a filter is never returned. If the user's default was
                    // hidden by OcrOnly, the catalog default is tried next, and if that was hidden
                    // too the result is null.
                    var offered = new HashSet<string>(docTypes.Select(dt => dt.Id), StringComparer.OrdinalIgnoreCase);
                    var userDefault = new UserDefaultDocType();
                    // The per-user default for this catalog takes priority over the catalog's own
                    // default.
                    if (userDefault.LoadByCatalog(user.Id.Value, catalogGuid) && userDefault.DocTypeId.HasValue &&
                        offered.Contains(userDefault.DocTypeId.Value.ToString()))
                    {
                        defaultDocTypeId = userDefault.DocTypeId.Value.ToString();
                    }
                    if (defaultDocTypeId == null)
                    {
                        var catalog = new Catalog();
                        if (catalog.LoadByPrimaryKey(catalogGuid) && catalog.DefaultDocTypeId.HasValue &&
                            offered.Contains(catalog.DefaultDocTypeId.Value.ToString()))
                        {
                            defaultDocTypeId = catalog.DefaultDocTypeId.Value.ToString();
                        }
                    }
                }

                return Success(new CaptureDocTypesResponse
                {
                    DocTypes = docTypes,
                    DefaultDocTypeId = defaultDocTypeId,
                    SomeDocTypesHiddenDueToRequiredFields = anyHiddenDueToRequiredFields
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_DOCTYPES_ERROR", "Failed to load document types");
            }
        }

        /// <summary>
        /// Returns the fields for a specific DocType, rendered as FieldCapture JSON.
        /// LineItem fields are excluded.
        /// </summary>
        [HttpGet]
        [Route("capture/doctypes/{docTypeId}/fields")]
        public IHttpActionResult GetCaptureFields(string docTypeId)
        {
            // Reads the fields without touching the session's prior capture values.
            return GetCaptureFieldsCore(docTypeId, resetPriorValues: false);
        }

        /// <summary>
        /// Returns DocType capture fields after clearing the current
        /// session's prior capture values.
        /// </summary>
        [HttpPost]
        [Route("capture/doctypes/{docTypeId}/reset")]
        public IHttpActionResult ResetCaptureFields(string docTypeId)
        {
            // Clears the session's prior capture values first, so no carried-over value is used as
            // a default in the response.
            return GetCaptureFieldsCore(docTypeId, resetPriorValues: true);
        }

        /// <summary>
        /// Validates the user, the doc type id, its existence and AllowDocAdd permission, in that
        /// order, each with its own error. It then builds one DTO per capture field in load order.
        /// Each default value comes from an auto date, an auto-increment value, a prior session
        /// value, or the configured entry value.
        /// </summary>
        private IHttpActionResult GetCaptureFieldsCore(string docTypeId, bool resetPriorValues)
        {
            // The value is declared outside the field loop and filled through out by
            // TryGetCurrentValue. When there is no session, it carries the value read for the
            // current auto-increment field.
            long referenceValue = 0;

            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                Guid docTypeGuid;
                if (!Guid.TryParse(docTypeId, out docTypeGuid))
                {
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID");
                }

                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeGuid))
                {
                    return NotFoundError("Document type not found");
                }

                if (!CanAddToDocType(user, docTypeGuid))
                {
                    return ForbiddenError("You do not have permission to capture into this document type");
                }

                if (resetPriorValues)
                {
                    // Clearing happens before the field loop, so TryGetPriorValue below sees the
                    // cleared state.
                    DocumentPropertiesHelper.ClearPriorCaptureValues(HttpContext.Current?.Session);
                }

                List<CaptureFieldDto> fields = new List<CaptureFieldDto>();
                // Its AllowMultipleSelectionDropDownLists setting gates AllowMultiSelect for every
                // field in the response.
                DocPropsSettings settings = new DocPropsSettings();

                // Load capture fields in order
                DocTypeFieldCollection fieldCollection = new DocTypeFieldCollection();
                // This load order is the order of the returned list.
                fieldCollection.LoadCaptureFieldsInOrder(docTypeGuid);

                // DocTypeFields that own at least one choice-list filter
                var fieldOwnersWithChoiceFilters = DocTypeFieldChoiceListFilterCollection.LoadOwnerIdsByDocTypeId(docTypeGuid);

                // Fields used by ODBC lookups are reported as key fields
                var odbcLookupsDocTypeFieldIds = DocumentPropertiesHelper.GetOdbcLookupsDocTypeFieldIds(docTypeGuid);

                // Key fields of enabled packet templates that look up
                // field values for this DocType
                var keyDocTypeFieldIds = new List<Guid>();
                var currentUser = GetCurrentUser();
                if (currentUser != null)
                {
                    var packetTemplates = new PacketTemplateCollection();
                    // Templates whose primary doc type is this one are skipped. For the others, if
                    // the template looks up field values for this doc type, its key global field
                    // is mapped to this doc type's matching field.
                    if (packetTemplates.LoadEnabledByUserAndPermissionAndOptionalDocType(currentUser.Id.Value, "AllowDocMetaEdit", docTypeGuid))
                    {
                        foreach (var packetTemplate in packetTemplates)
                        {
                            if (docTypeGuid == packetTemplate.PrimaryDocTypeId.Value)
                            {
                                continue;
                            }
                            var packetTemplateDocType = new PacketTemplateDocType();
                            if (packetTemplateDocType.LoadByPacketTemplateAndDocType(packetTemplate.Id.Value, docTypeGuid) &&
                                packetTemplateDocType.LookupFieldValues == true)
                            {
                                var globalKeyField = new DocTypeField();
                                if (globalKeyField.LoadByGlobalField(docTypeGuid, packetTemplate.KeyDocTypeFieldId.Value))
                                {
                                    // Prevents duplicate ids when several templates share the same
                                    // key field.
                                    if (!keyDocTypeFieldIds.Contains(globalKeyField.Id.Value))
                                    {
                                        keyDocTypeFieldIds.Add(globalKeyField.Id.Value);
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (DocTypeField field in fieldCollection)
                {
                    // Fields without an id are skipped because the DTO needs the id string.
                    if (!field.Id.HasValue)
                    {
                        continue;
                    }

                    // Skip LineItem fields
                    if (field.IsLineItem == true)
                    {
                        continue;
                    }

                    bool isAutoInc = field.AutoIncrement == true;
                    bool isAutoDate = field.DefaultCurrentDate == true;
                    string defaultValue;
                    // An auto date overrides DefaultEntryValue. Invariant culture keeps separators
                    // and month names from varying with the server locale, and a null Format falls
                    // back to MM/dd/yyyy.
                    if (isAutoDate)
                    {
                        // DateTime.Now formatted by the field's Format mask.
                        defaultValue = DateTime.Now.ToString(field.Format ?? "MM/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        defaultValue = field.DefaultEntryValue ?? string.Empty;
                    }

                    // Uses the per-session reserved value when a session exists, and otherwise the
                    // counter's current value. If neither yields a value, or an exception is
                    // logged, the DefaultEntryValue default is kept and the field is still
                    // returned.
                    if (isAutoInc)
                    {
                        try
                        {
                            // Prefer the per-session value already reserved for
                            // this form.
                            var httpSession = HttpContext.Current?.Session;
                            if (httpSession != null)
                            {
                                defaultValue = DocumentPropertiesHelper.GetSavedOrNewAutoIncrementValue(
                                    field,
                                    httpSession).ToString();
                            }
                            // Fallback if we don't have a session: use the current value.
                            else if (field.TryGetCurrentValue(out referenceValue))
                            {
                                defaultValue = referenceValue.ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }
                    }
                    else if (!isAutoDate)
                    {
                        try
                        {
                            // Carry over the prior captured value unless the field auto-captures the date
                            bool ac = field.AutoCaptureDate == true;
                            string prior;
                            HttpSessionState session = HttpContext.Current?.Session;
                            if (!ac && DocumentPropertiesHelper.TryGetPriorValue(field, session, out prior))
                            {
                                defaultValue = prior;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogException(ex);
                        }
                    }

                    List<CaptureFieldDto> targetList = fields;
                    targetList.Add(new CaptureFieldDto
                    {
                        Id = field.Id.Value.ToString(),
                        Name = field.Name,
                        DisplayName = field.DisplayName ?? field.Name,
                        Type = field.DataType ?? "Text",
                        GlobalFieldId = field.GlobalDocTypeFieldId.HasValue ? field.GlobalDocTypeFieldId.GetValueOrDefault().ToString() : null,
                        MultiLineText = field.MultiLineText ?? false,
                        MultiLineTextHeight = field.MultiLineTextHeight,
                        IsRequired = field.RequiredEntry ?? false,
                        DefaultValue = defaultValue,
                        SelectionValue = FieldSelectionApi.Map(field, FieldSelectionValue.FromRaw(defaultValue)),
                        Options = GetFieldOptions(field),

                        UseEntryList = field.UseEntryList ?? false,
                        AllowNewEntry = field.AllowNewEntry ?? false,
                        AddNewEntry = field.AddNewEntry ?? false,
                        MaxLength = field.Length,
                        AutoCaptureDate = field.AutoCaptureDate ?? false,
                        DateFormat = field.Format ?? string.Empty,
                        IsKeyField = odbcLookupsDocTypeFieldIds.Contains(field.Id.Value) || keyDocTypeFieldIds.Contains(field.Id.Value),
                        Format = field.Format ?? string.Empty,
                        UseCustomMask = field.UseCustomMask ?? false,
                        LeftPad = field.LeftPad ?? false,
                        LeftPadChar = field.LeftPadChar ?? string.Empty,
                        RightPad = field.RightPad ?? false,
                        RightPadChar = field.RightPadChar ?? string.Empty,
                        AutoIncrement = isAutoInc,
                        AllowMultiSelect = settings.AllowMultipleSelectionDropDownLists
                            ? (field.AllowMultiSelect ?? false)
                            : false,

                        // Choices depend on another field, or the field (directly
                        // or through its global field) owns choice-list filters.
                        HasDependentChoices = field.FieldChoicesDependOnDocTypeFieldId.HasValue ||
                            fieldOwnersWithChoiceFilters.Contains(field.Id.Value) ||
                            (field.GlobalDocTypeFieldId.HasValue &&
                             fieldOwnersWithChoiceFilters.Contains(field.GlobalDocTypeFieldId.Value)),

                        IsHidden = field.HideFieldInUI ?? false
                    });
                }

                // A doc type with no eligible fields returns an empty list, not an error.
                return Success(fields);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CAPTURE_FIELDS_ERROR", "Failed to load document type fields");
            }
        }

        /// <summary>
        /// Returns the folder's upload info: the default DocType of the folder's
        /// catalog, whether the user may add documents of that DocType, and
        /// whether it has any required fields.
        /// </summary>
        [HttpGet]
        [Route("capture/folder-info")]
        public IHttpActionResult GetFolderUploadInfo(string folderId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                Guid catalogId;
                string destinationPath;
                // ParseFolderId yields the catalog id; the destination path is not used further in
                // this method.
                if (!DocumentMapper.ParseFolderId(folderId, out catalogId, out destinationPath))
                {
                    return Error("INVALID_FOLDER_ID", "Invalid folder ID");
                }

                var catalog = new Catalog();
                // A missing catalog or a catalog without a default doc type leaves canUpload false
                // and the name null.
                Guid? defaultDocTypeId = catalog.LoadByPrimaryKey(catalogId)
                    ? catalog.DefaultDocTypeId
                    : (Guid?)null;

                bool canUpload = false;
                string defaultDocTypeName = null;
                bool hasRequiredFields = false;
                if (defaultDocTypeId.HasValue)
                {
                    // The other four arguments are passed as null; only AllowDocAdd is read from
                    // the result.
                    var docTypePermission = DocTypePermission.GetUnifiedPermissions(
                        defaultDocTypeId.Value,
                        user.Id.Value,
                        null,
                        null,
                        null,
                        null);
                    // A null AllowDocAdd counts as no permission.
                    canUpload = docTypePermission.AllowDocAdd == true;

                    if (canUpload)
                    {
                        var defaultDocType = new DocType();
                        if (defaultDocType.LoadByPrimaryKey(defaultDocTypeId.Value))
                        {
                            defaultDocTypeName = defaultDocType.Name;
                            var fields = defaultDocType.DocTypeFieldCollectionByDocTypeId;
                            foreach (var field in fields)
                            {
                                // Unlike the OcrOnly check, any required field counts here,
                                // whatever its dependency or template flag.
                                if (field.RequiredEntry.GetValueOrDefault())
                                {
                                    hasRequiredFields = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // DefaultDocTypeId is returned even when canUpload is false, while the name is
                // only set when upload is allowed and the doc type loads.
                return Success(new FolderUploadInfoDto { CanUpload = canUpload, DefaultDocTypeId = defaultDocTypeId.HasValue ? defaultDocTypeId.GetValueOrDefault().ToString() : null, DefaultDocTypeName = defaultDocTypeName, HasRequiredFields = hasRequiredFields });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FOLDER_INFO_ERROR", "Failed to get folder upload info");
            }
        }

        /// <summary>
        /// Converts the chosen folder path into a destination override based on
        /// the catalog's capture base path and its folders. Returns null when the
        /// path is empty, the DocType can't be loaded, or the folder can't be kept.
        /// </summary>
        private static string GetUploadFolderOverride(Guid docTypeId, string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                return null;

            var docType = new DocType();
            if (!docType.LoadByPrimaryKey(docTypeId))
                return null;

            // The catalog comes from the doc type's catalog relation. Its folder names are
            // collected and passed with the capture base path to QCard.ToFolderOverride.
            var catalog = docType.UpToCatalogByCatalogId;
            var folders = new List<string>();
            foreach (var folder in catalog.CatalogFolderToCatalogCollectionByCatalogId)
            {
                folders.Add(folder.Folder);
            }

            var folderOverride = QCard.ToFolderOverride(catalog.CaptureBaseDestinationPath, folders, folderPath);
            // A null override is logged as a warning, and null is returned so the document is
            // filed by folder building instead.
            if (folderOverride == null)
            {
                LogHelper.Log(string.Format(
                    "The folder {0} cannot be kept for an upload of document type {1} that is captured after OCR; folder building will file the document.",
                    folderPath, docTypeId), TraceEventType.Warning, "QCard");
            }
            return folderOverride;
        }

        /// <summary>
        /// Counts the pages of an uploaded PDF; any other file, or a PDF that
        /// can't be read, counts as one page.
        /// </summary>
        private static int GetUploadedPageCount(string filePath, string fileName)
        {
            // The extension is taken from fileName while the file is read from filePath. The
            // comparison ignores case, so "scan.PDF" is counted and "scan.tif" returns 1.
            if (string.IsNullOrEmpty(filePath) ||
                string.Compare(Path.GetExtension(fileName ?? string.Empty), ".pdf", true) != 0)
            {
                return 1;
            }

            try
            {
                var loadOptions = new PDFDocumentLoadOptions(false);

                // Both the stream and the document are disposed once the page count has been read.
                using (var inputStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (var pdfDoc = new PDFDocument(inputStream, loadOptions))
                {
                    return pdfDoc.Pages.Count;
                }
            }
            catch
            {
                return 1;
            }
        }

        #endregion
    }
}
