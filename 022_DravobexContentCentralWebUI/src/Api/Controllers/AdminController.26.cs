/*
 * Serves the admin HTTP endpoints for packet templates. One endpoint assembles everything the
 * editor screen needs, one recomputes the doc types that can be picked for a chosen key field, one
 * returns a short detail view, and two hand create and update to a shared save routine. Each read
 * endpoint first calls HasPacketTemplateAccess and returns its error result when access is
 * refused. It then parses ids with Guid.TryParse, answering BadRequest for malformed ids and a
 * not-found error when a load fails. Any unexpected exception is logged and turned into a fixed
 * error code with a generic message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Builds the editor payload. With no id it describes a fresh template; with an id it
        /// describes the stored one. Guids in this payload are written with the "N" format, which
        /// gives 32 hex digits without hyphens.
        /// </summary>
        [HttpGet]
        [Route("packet-templates/editor-data")]
        public IHttpActionResult GetPacketTemplateEditor(string id = null)
        {
            IHttpActionResult accessErrorResult;
            try
            {
                User currentUser;
                if (!HasPacketTemplateAccess(out currentUser, out accessErrorResult))
                    return accessErrorResult;

                // Both option lists are built once and reused by either response shape below.
                var keyFields = BuildKeyFieldOptions();
                var primarySortFields = BuildGlobalFieldOptions();
                // This early return comes before the id is parsed or loaded. While no key fields
                // exist, even a malformed or unknown id gets this blank-defaults payload instead
                // of an error.
                if (keyFields.Count == 0)
                {
                    return Success(new PacketTemplateEditorResponse
                    {
                        IsNew = true,
                        NoObjectMessage = "No available fields exist to configure.",
                        CanChangePrimaryDocType = true,
                        Template = new PacketTemplateConfigResponse
                        {
                            Enabled = true,
                            Name = "",
                            Description = "",
                            KeyDocTypeFieldId = null,
                            PrimaryDocTypeId = null,
                            PrimarySortGlobalFieldId = null,
                            PrimarySortDirection = "ASC",
                            PrimarySortNullsLast = false,
                            SecondarySortGlobalFieldId = null,
                            SecondarySortDirection = "ASC",
                            SecondarySortNullsLast = false,
                            EnableSystemField = false,
                            SystemFieldName = ""
                        },
                        KeyFields = keyFields,
                        PrimarySortFields = primarySortFields,
                        DocTypesInPacket = new List<PacketTemplateDocTypeConfigResponse>(),
                        AvailableDocTypes = new List<PacketTemplateAvailableDocTypeResponse>()
                    });
                }

                bool isNew = true;
                PacketTemplate template = new PacketTemplate();
                // A null, empty or whitespace id means a new template.
                if (!string.IsNullOrWhiteSpace(id))
                {
                    Guid templateId;
                    if (!Guid.TryParse(id, out templateId))
                        return Error("INVALID_TEMPLATE_ID", "Invalid packet template id", HttpStatusCode.BadRequest);
                    // LoadByPrimaryKey returning false is reported as not found rather than as a
                    // bad request.
                    if (!template.LoadByPrimaryKey(templateId))
                        return NotFoundError("Packet template not found");
                    isNew = false;
                }
                else
                {
                    // This new template only supplies default values for the response. Nothing in
                    // this method saves it.
                    template.AddNew();
                    template.Enabled = true;
                }

                // Nullable stored values fall back to defaults here: Enabled to true, text to
                // empty and NullsLast to false. Sort directions are copied as stored without any
                // fallback.
                PacketTemplateConfigResponse config = new PacketTemplateConfigResponse
                {
                    Id = isNew ? null : template.Id.Value.ToString("N"),
                    Enabled = template.Enabled ?? true,
                    Name = template.Name ?? "",
                    Description = template.Description ?? "",
                    KeyDocTypeFieldId = template.KeyDocTypeFieldId.HasValue ? template.KeyDocTypeFieldId.Value.ToString("N") : null,
                    PrimaryDocTypeId = template.PrimaryDocTypeId.HasValue ? template.PrimaryDocTypeId.Value.ToString("N") : null,
                    PrimarySortGlobalFieldId = template.PrimarySortGlobalFieldId.HasValue ? template.PrimarySortGlobalFieldId.Value.ToString("N") : null,
                    PrimarySortDirection = template.PrimarySortDirection,
                    PrimarySortNullsLast = template.PrimarySortNullsLast ?? false,
                    SecondarySortGlobalFieldId = template.SecondarySortGlobalFieldId.HasValue ? template.SecondarySortGlobalFieldId.Value.ToString("N") : null,
                    SecondarySortDirection = template.SecondarySortDirection,
                    SecondarySortNullsLast = template.SecondarySortNullsLast ?? false,
                    EnableSystemField = false,
                    SystemFieldName = ""
                };

                // The system field is reported as enabled only when one can be loaded for this
                // template's id.
                SystemField system = new SystemField();
                if (!isNew && template.Id.HasValue && system.LoadByPacketTemplate(template.Id.Value))
                {
                    config.EnableSystemField = true;
                    config.SystemFieldName = system.Name ?? "";
                }

                // The ids collected here are later passed to BuildAvailableDocTypes along with the
                // selected key field.
                var docTypesInPacket = new List<PacketTemplateDocTypeConfigResponse>();
                var alreadyInPacketIds = new HashSet<Guid>();
                if (!isNew && template.Id.HasValue)
                {
                    PacketTemplateDocTypeCollection packetDocs = new PacketTemplateDocTypeCollection();
                    packetDocs.LoadByPacketTemplate(template.Id.Value);
                    // Rows are ordered by ItemOrder, and rows without one use int.MaxValue so they
                    // go last. OrderBy is stable, so rows with equal order keep their collection
                    // order. For example, orders 2, null and 1 come out as 1, 2, null.
                    foreach (PacketTemplateDocType row in packetDocs.Cast<PacketTemplateDocType>().OrderBy(x => x.ItemOrder ?? int.MaxValue))
                    {
                        // Rows without a doc type id are neither listed nor counted as already in
                        // the packet.
                        if (!row.DocTypeId.HasValue)
                            continue;

                        // The id is recorded before the doc type is loaded, so a doc type that no
                        // longer loads is still counted as in the packet.
                        alreadyInPacketIds.Add(row.DocTypeId.Value);
                        DocType docType = new DocType();
                        string docTypeName = "";
                        string catalogName = "";
                        // If the doc type cannot be loaded, the row is still listed with an empty
                        // name and catalog name.
                        if (docType.LoadByPrimaryKey(row.DocTypeId.Value))
                        {
                            docTypeName = docType.Name ?? "";
                            // Any exception while reading the related catalog leaves the catalog
                            // name empty, so one bad catalog link does not fail the whole editor
                            // load.
                            try
                            {
                                catalogName = docType.UpToCatalogByCatalogId?.Name ?? "";
                            }
                            catch
                            {
                            }
                        }

                        // Per-row defaults: RequiredForCompletion is false, LookupFieldValues is
                        // true, and a blank FinalSortDir becomes "ASC". The final-sort options are
                        // built separately for each doc type.
                        docTypesInPacket.Add(new PacketTemplateDocTypeConfigResponse
                        {
                            DocTypeId = row.DocTypeId.Value.ToString("N"),
                            Name = docTypeName,
                            CatalogName = catalogName,
                            RequiredForCompletion = row.RequiredForCompletion ?? false,
                            LookupFieldValues = row.LookupFieldValues ?? true,
                            FinalSortDocTypeFieldId = row.FinalSortDocTypeFieldId.HasValue ? row.FinalSortDocTypeFieldId.Value.ToString("N") : null,
                            FinalSortDir = string.IsNullOrWhiteSpace(row.FinalSortDir) ? "ASC" : row.FinalSortDir,
                            FinalSortFieldOptions = BuildFinalSortFieldOptions(row.DocTypeId.Value)
                        });
                    }
                }

                // When the template has no key field, the first key field option is used, but only
                // if its Value parses as a Guid. It then drives the availability lookup and is
                // also written back into the returned config in "N" form, so the editor shows it
                // as preselected.
                Guid? selectedKeyFieldId = template.KeyDocTypeFieldId;
                if (!selectedKeyFieldId.HasValue && keyFields.Count > 0)
                {
                    Guid defaultKeyFieldId;
                    if (Guid.TryParse(keyFields[0].Value, out defaultKeyFieldId))
                    {
                        selectedKeyFieldId = defaultKeyFieldId;
                        config.KeyDocTypeFieldId = defaultKeyFieldId.ToString("N");
                    }
                }

                // Without a usable key field no doc types are offered.
                List<PacketTemplateAvailableDocTypeResponse> availableDocTypes = selectedKeyFieldId.HasValue
                    ? BuildAvailableDocTypes(selectedKeyFieldId.Value, alreadyInPacketIds)
                    : new List<PacketTemplateAvailableDocTypeResponse>();

                // The primary doc type can always be changed on new templates and on templates
                // that have none set. Otherwise it is locked as soon as any approval process step
                // references this template.
                bool canChangePrimary = true;
                if (!isNew && template.Id.HasValue && template.PrimaryDocTypeId.HasValue)
                {
                    canChangePrimary = template.ApprovalProcessStepCollectionByPacketTemplateId.Count == 0;
                }

                return Success(new PacketTemplateEditorResponse
                {
                    IsNew = isNew,
                    NoObjectMessage = null,
                    CanChangePrimaryDocType = canChangePrimary,
                    Template = config,
                    KeyFields = keyFields,
                    PrimarySortFields = primarySortFields,
                    DocTypesInPacket = docTypesInPacket,
                    AvailableDocTypes = availableDocTypes
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Every unexpected failure is answered with BadRequest, not a server error status.
                return Error("PACKET_TEMPLATE_EDITOR_LOAD_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("PACKET_TEMPLATE_EDITOR_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Lists the doc types available for a key field. selectedDocTypeIds may be separated by
        /// commas or semicolons. Empty pieces and pieces that do not parse as a Guid are silently
        /// dropped. For example, "a1..;;xyz,b2.." yields the two valid ids and ignores "xyz".
        /// </summary>
        [HttpGet]
        [Route("packet-templates/lookups/doc-types-by-key-field")]
        public IHttpActionResult GetPacketTemplateDocTypesByKeyField(string keyFieldId, string selectedDocTypeIds = null)
        {
            try
            {
                IHttpActionResult accessErrorResult;
                User currentUser;
                if (!HasPacketTemplateAccess(out currentUser, out accessErrorResult))
                    return accessErrorResult;

                Guid keyFieldGuid;
                if (!Guid.TryParse(keyFieldId, out keyFieldGuid))
                    return Error("INVALID_KEY_FIELD_ID", "Invalid key field id", HttpStatusCode.BadRequest);

                HashSet<Guid> selectedIds = new HashSet<Guid>();
                if (!string.IsNullOrWhiteSpace(selectedDocTypeIds))
                {
                    string[] parts = selectedDocTypeIds.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string part in parts)
                    {
                        Guid docTypeId;
                        if (Guid.TryParse(part, out docTypeId))
                            selectedIds.Add(docTypeId);
                    }
                }

                // The selected ids play the same role here as the ids already in the packet do in
                // the editor endpoint.
                List<PacketTemplateAvailableDocTypeResponse> available = BuildAvailableDocTypes(keyFieldGuid, selectedIds);
                return Success(new PacketTemplateDocTypeLookupResponse { AvailableDocTypes = available });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_TEMPLATE_DOCTYPE_LOOKUP_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("PACKET_TEMPLATE_DOCTYPE_LOOKUP_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns a short detail view. Unlike the editor payload, the Guids here use the default
        /// hyphenated format.
        /// </summary>
        [HttpGet]
        [Route("packet-templates/item/{id}")]
        public IHttpActionResult GetPacketTemplate(string id)
        {
            IHttpActionResult accessErrorResult;
            try
            {
                User currentUser;
                if (!HasPacketTemplateAccess(out currentUser, out accessErrorResult))
                    return accessErrorResult;

                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_TEMPLATE_ID", "Invalid packet template id", HttpStatusCode.BadRequest);

                PacketTemplate template = new PacketTemplate();
                if (!template.LoadByPrimaryKey(templateId))
                    return NotFoundError("Packet template not found");

                string primaryDocTypeName = null;
                // A primary doc type id that no longer loads produces an empty name rather than an
                // error.
                if (template.PrimaryDocTypeId.HasValue)
                {
                    var primaryDocType = new DocType();
                    if (primaryDocType.LoadByPrimaryKey(template.PrimaryDocTypeId.Value))
                    {
                        primaryDocTypeName = primaryDocType.Name;
                    }
                }

                // Name is passed through without a fallback and may be null, while Description and
                // PrimaryDocTypeName fall back to empty strings. A null Enabled becomes false
                // here, whereas the editor endpoint defaults it to true.
                return Success(new PacketTemplateDetailResponse
                {
                    Id = template.Id.Value.ToString(),
                    Name = template.Name,
                    Description = template.Description ?? "",
                    Enabled = template.Enabled.GetValueOrDefault(),
                    PrimaryDocTypeId = template.PrimaryDocTypeId.HasValue ? template.PrimaryDocTypeId.Value.ToString() : null,
                    PrimaryDocTypeName = primaryDocTypeName ?? ""
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PACKET_TEMPLATE_LOAD_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("PACKET_TEMPLATE_LOAD_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        [HttpPost]
        [Route("packet-templates")]
        public IHttpActionResult CreatePacketTemplate([FromBody] SavePacketTemplateRequest request)
        {
            // A null id tells the shared save routine to create a template.
            return SavePacketTemplateInternal(null, request);
        }

        [HttpPut]
        [Route("packet-templates/item/{id}")]
        public IHttpActionResult UpdatePacketTemplate(string id, [FromBody] SavePacketTemplateRequest request)
        {
            // A malformed id is rejected before the save routine runs, so that routine only ever
            // receives a parsed Guid or null.
            Guid templateId;
            if (!Guid.TryParse(id, out templateId))
                return Error("INVALID_TEMPLATE_ID", "Invalid packet template id", HttpStatusCode.BadRequest);

            return SavePacketTemplateInternal(templateId, request);
        }
    }
}
