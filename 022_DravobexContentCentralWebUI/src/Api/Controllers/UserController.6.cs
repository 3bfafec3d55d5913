/*
 * Exposes the signed-in user's address book (CRUD plus a CSV bulk import), their per-catalog
 * default document types, and a paged view of their own event log as HTTP API actions. Every
 * action first resolves the caller through GetCurrentUser and returns an unauthorized result when
 * there is none. Single-entry address book actions share a sequence: parse the GUID, load by
 * primary key, compare the owner with the caller, and only then read, change or delete. Each
 * action wraps its body in a try/catch that logs the exception and maps it to a fixed error code,
 * so failures reach the client as error results rather than thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class UserController : ReactApiController
    {
        #region Address Book

        /// <summary>
        /// Returns one address book entry as a DTO, but only if it belongs to the caller; a
        /// malformed id, a missing row and another user's row each produce a different error
        /// result.
        /// </summary>
        [HttpGet]
        [Route("addressbook/{entryId}")]
        public IHttpActionResult GetAddressBookEntry(string entryId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                Guid entryGuid;
                // An id that is not a GUID fails here, before any database access.
                if (!Guid.TryParse(entryId, out entryGuid))
                    return Error("INVALID_ENTRY_ID", "Invalid entry ID");

                var entry = new UserAddressBookItem();
                // Loading happens before the ownership check, so a row that exists but belongs to
                // someone else yields a forbidden result, not a not-found one.
                if (!entry.LoadByPrimaryKey(entryGuid))
                    return NotFoundError("Address book entry not found");

                // Verify ownership
                if (entry.UserId != user.Id.Value)
                    return ForbiddenError("Access denied to this entry");

                return Success(new AddressBookEntryDto
                {
                    Id = entry.Id.Value.ToString(),
                    ContactName = entry.ContactName,
                    CompanyName = entry.CompanyName,
                    Email = entry.Email,
                    Fax = entry.Fax
                });
            }
            catch (Exception ex)
            {
                // Any exception, including one from loading the row, is logged and reported under
                // the single load error code.
                LogException(ex);
                return Error("ADDRESSBOOK_LOAD_ERROR", "Failed to load address book entry");
            }
        }

        /// <summary>
        /// Inserts a new entry owned by the caller; only ContactName is required, and the stored
        /// values are echoed back along with the new Id.
        /// </summary>
        [HttpPost]
        [Route("addressbook")]
        public IHttpActionResult CreateAddressBookEntry([FromBody] CreateAddressBookEntryRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // A missing body and a blank or whitespace-only contact name are rejected the same
                // way.
                if (request == null || string.IsNullOrWhiteSpace(request.ContactName))
                    return Error("INVALID_REQUEST", "Contact name is required");

                var entry = new UserAddressBookItem();
                // AddNew prepares the object for insertion; the Id read back below is taken after
                // Save has run.
                entry.AddNew();
                entry.UserId = user.Id.Value;
                entry.ContactName = request.ContactName;
                // Missing optional fields are stored as empty strings, so a created entry has no
                // null CompanyName, Email or Fax.
                entry.CompanyName = request.CompanyName ?? "";
                entry.Email = request.Email ?? "";
                entry.Fax = request.Fax ?? "";
                entry.Save();

                return Success(new AddressBookEntryDto
                {
                    Id = entry.Id.Value.ToString(),
                    ContactName = entry.ContactName,
                    CompanyName = entry.CompanyName,
                    Email = entry.Email,
                    Fax = entry.Fax
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADDRESSBOOK_CREATE_ERROR", "Failed to create address book entry");
            }
        }

        /// <summary>
        /// Partially updates an owned entry: a field is changed only when the request supplies a
        /// non-null value, so sending an empty string clears a field, while omitting it keeps the
        /// current value.
        /// </summary>
        [HttpPut]
        [Route("addressbook/{entryId}")]
        public IHttpActionResult UpdateAddressBookEntry(string entryId, [FromBody] UpdateAddressBookEntryRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                Guid entryGuid;
                if (!Guid.TryParse(entryId, out entryGuid))
                    return Error("INVALID_ENTRY_ID", "Invalid entry ID");

                var entry = new UserAddressBookItem();
                if (!entry.LoadByPrimaryKey(entryGuid))
                    return NotFoundError("Address book entry not found");

                // Verify ownership
                if (entry.UserId != user.Id.Value)
                    return ForbiddenError("Access denied to this entry");

                // Example: a body with only Email set changes Email and leaves ContactName,
                // CompanyName and Fax as loaded.
                if (request.ContactName != null) entry.ContactName = request.ContactName;
                if (request.CompanyName != null) entry.CompanyName = request.CompanyName;
                if (request.Email != null) entry.Email = request.Email;
                if (request.Fax != null) entry.Fax = request.Fax;

                // Save runs only after the ownership check has passed, so another user's row is
                // never written.
                entry.Save();

                return Success(new AddressBookEntryDto
                {
                    Id = entry.Id.Value.ToString(),
                    ContactName = entry.ContactName,
                    CompanyName = entry.CompanyName,
                    Email = entry.Email,
                    Fax = entry.Fax
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADDRESSBOOK_UPDATE_ERROR", "Failed to update address book entry");
            }
        }

        /// <summary>
        /// Deletes an owned entry after the same id, existence and ownership checks used by the
        /// read and update actions.
        /// </summary>
        [HttpDelete]
        [Route("addressbook/{entryId}")]
        public IHttpActionResult DeleteAddressBookEntry(string entryId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                Guid entryGuid;
                if (!Guid.TryParse(entryId, out entryGuid))
                    return Error("INVALID_ENTRY_ID", "Invalid entry ID");

                var entry = new UserAddressBookItem();
                if (!entry.LoadByPrimaryKey(entryGuid))
                    return NotFoundError("Address book entry not found");

                // Verify ownership
                if (entry.UserId != user.Id.Value)
                    return ForbiddenError("Access denied to this entry");

                // MarkAsDeleted only flags the row; the delete is carried out by the Save that
                // follows.
                entry.MarkAsDeleted();
                entry.Save();

                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADDRESSBOOK_DELETE_ERROR", "Failed to delete address book entry");
            }
        }

        /// <summary>
        /// Bulk-imports entries from the first uploaded file, reading each line as comma-separated
        /// columns in the order contact name, company name, email, fax. Entries are matched to
        /// existing ones by user and trimmed contact name, so importing the same file again updates
        /// rows instead of adding duplicates. All inserts and updates are written by one collection
        /// Save.
        /// </summary>
        [HttpPost]
        [Route("addressbook/import-csv")]
        public IHttpActionResult ImportAddressBookFromCsv()
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var request = HttpContext.Current.Request;
                // Only Files[0] is read; any further uploaded files are ignored.
                if (request.Files.Count == 0)
                    return Error("NO_FILE", "No file was uploaded");

                var file = request.Files[0];

                // The size limit below is 35 × 1,048,576 = 36,700,160 bytes.
                if (file.ContentLength == 0)
                    return Error("EMPTY_FILE", "The uploaded file is empty");

                // Enforce 35MB size limit
                if (file.ContentLength > 36700160)
                    return Error("FILE_TOO_LARGE", "File exceeds the 35MB size limit");

                // Read CSV lines (first column = ContactName)
                var csvLines = new List<string[]>();
                // Deduplicates contact names within the file, case-insensitively and after
                // trimming: for the lines "Acme,One" and " acme ,Two", only the first is kept.
                var seenContacts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                using (var reader = new StreamReader(file.InputStream))
                {
                    while (!reader.EndOfStream)
                    {
                        // A read or parse exception stops reading at that line; lines already
                        // collected are still imported.
                        try
                        {
                            string line = reader.ReadLine();
                            if (string.IsNullOrWhiteSpace(line))
                                continue;

                            // Lines are split on every comma with no quote handling, and columns
                            // past the fourth are ignored later.
                            string[] cols = line.Split(new[] { "," }, StringSplitOptions.None);

                            // Lines whose first column is blank are skipped, since the contact
                            // name is the matching key.
                            if (cols.Length == 0 || string.IsNullOrWhiteSpace(cols[0]))
                                continue;

                            // The trimmed name is both checked and stored, which makes
                            // first-occurrence-wins hold for names that differ only in surrounding
                            // spaces.
                            if (!seenContacts.Contains(cols[0].Trim()))
                            {
                                seenContacts.Add(cols[0].Trim());
                                csvLines.Add(cols);
                            }
                        }
                        catch
                        {
                            break;
                        }
                    }
                }

                // Uses the User class's email pattern to decide whether column three is written at
                // all.
                var emailRegex = new Regex(BusinessObjects.User.regxEmail);
                var addressBook = new UserAddressBookItemCollection();
                var importedEntries = new List<AddressBookEntryDto>();

                foreach (var cols in csvLines)
                {
                    // Check for existing entry
                    var existingEntry = new UserAddressBookItem();
                    UserAddressBookItem item;

                    // An existing entry for this user and trimmed name is attached to the
                    // collection so the single Save below updates it together with the new rows.
                    if (existingEntry.LoadByUserAndContactName(user.Id.Value, cols[0].Trim()))
                    {
                        addressBook.AttachEntity(existingEntry);
                        item = existingEntry;
                    }
                    else
                    {
                        // Otherwise a new row is created inside the collection and given the
                        // caller as owner.
                        item = addressBook.AddNew();
                        item.UserId = user.Id.Value;
                    }

                    // Reassigning the trimmed name also normalizes its stored form to match the
                    // file's.
                    item.ContactName = cols[0].Trim();

                    if (cols.Length > 1)
                        item.CompanyName = cols[1].Trim();

                    // An email that fails the pattern is skipped, not blanked: an existing entry
                    // keeps its previous email, and a new one gets none from this line.
                    if (cols.Length > 2 && emailRegex.IsMatch(cols[2].Trim()))
                        item.Email = cols[2].Trim();

                    // Company and fax are written only when their column exists, so a line with
                    // just a name leaves those fields of an existing entry unchanged.
                    if (cols.Length > 3)
                        item.Fax = cols[3].Trim();
                }

                // One Save persists every attached update and every new row collected in the loop.
                addressBook.Save();

                // Builds the response from the collection after saving, so each DTO carries an Id,
                // including those of newly inserted rows.
                foreach (var item in addressBook)
                {
                    importedEntries.Add(new AddressBookEntryDto
                    {
                        Id = item.Id.Value.ToString(),
                        ContactName = item.ContactName,
                        CompanyName = item.CompanyName,
                        Email = item.Email,
                        Fax = item.Fax
                    });
                }

                // The imported count covers both updated and newly created entries.
                return Success(new { imported = importedEntries.Count, entries = importedEntries });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("ADDRESSBOOK_IMPORT_ERROR", "Failed to import address book entries");
            }
        }

        #endregion

        #region Default Doc Types

        /// <summary>
        /// Lists, for each catalog in which the caller can view at least one document type, the
        /// caller's stored default document type and the document types in that catalog the caller
        /// can view. Catalogs without view access are left out of the result entirely.
        /// </summary>
        [HttpGet]
        [Route("default-doctypes")]
        public IHttpActionResult GetDefaultDocTypes()
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Load all catalogs
                var catalogs = new CatalogCollection();
                // Loads every catalog; filtering by permission happens per catalog in the loop.
                catalogs.Query.Load();

                var result = new List<DefaultDocTypeDto>();

                foreach (var catalog in catalogs)
                {
                    // Check if user has permission to view any DocType in this catalog
                    if (!user.HasSpecifiedPermissionForAnyDocTypeInCatalog(
                        "AllowDocView", catalog.Id.Value, true))
                        continue;

                    // Get the user's default DocType for this catalog
                    var defaultDocType = new UserDefaultDocType();
                    // Both stay null when the user has no stored default for this catalog.
                    Guid? defaultDocTypeId = null;
                    string defaultDocTypeName = null;

                    // When a default is stored, its id is reported even if the document type no
                    // longer loads; in that case the name stays null.
                    if (defaultDocType.LoadByCatalog(user.Id.Value, catalog.Id.Value))
                    {
                        defaultDocTypeId = defaultDocType.DocTypeId;

                        // Load the DocType name
                        var dt = new DocType();
                        if (dt.LoadByPrimaryKey(defaultDocType.DocTypeId.Value))
                        {
                            defaultDocTypeName = dt.Name;
                        }
                    }

                    // Get all DocTypes in this catalog the user can view
                    var availableDocTypes = new List<object>();
                    var docTypeCollection = new DocTypeCollection();
                    // Document types are restricted to this catalog and sorted by name, so
                    // AvailableDocTypes comes back in alphabetical order.
                    docTypeCollection.Query
                        .Where(docTypeCollection.Query.CatalogId.Equal(catalog.Id.Value))
                        .OrderBy(docTypeCollection.Query.Name.Ascending);
                    docTypeCollection.Query.Load();

                    foreach (var dt in docTypeCollection)
                    {
                        // Check permissions
                        DocTypePermission perms = DocTypePermission.GetUnifiedPermissions(
                            dt.Id.Value,
                            user.Id.Value,
                            null,
                            null,
                            null,
                            null);

                        // AllowDocView is compared with true, so a null permission counts as no
                        // access and the type is left out.
                        if (perms.AllowDocView == true)
                        {
                            availableDocTypes.Add(new
                            {
                                id = dt.Id.Value.ToString(),
                                name = dt.Name
                            });
                        }
                    }

                    // The stored default is reported as loaded and is not re-checked against
                    // AvailableDocTypes, so it may name a type missing from that list.
                    result.Add(new DefaultDocTypeDto
                    {
                        CatalogId = catalog.Id.Value.ToString(),
                        CatalogName = catalog.Name,
                        DefaultDocTypeId = defaultDocTypeId?.ToString(),
                        DefaultDocTypeName = defaultDocTypeName,
                        AvailableDocTypes = availableDocTypes.ToArray()
                    });
                }

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DEFAULT_DOCTYPES_LOAD_ERROR", "Failed to load default document types");
            }
        }

        /// <summary>
        /// Sets or clears the caller's default document type for one catalog. Checks run in order:
        /// catalog id format, catalog-level view access, body presence, then either a clear or
        /// document-type validation.
        /// </summary>
        [HttpPut]
        [Route("default-doctypes/{catalogId}")]
        public IHttpActionResult SetDefaultDocType(string catalogId, [FromBody] SetDefaultDocTypeRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                Guid catalogGuid;
                if (!Guid.TryParse(catalogId, out catalogGuid))
                    return Error("INVALID_CATALOG_ID", "Invalid catalog ID");

                // Verify user has permission to access this catalog
                if (!user.HasSpecifiedPermissionForAnyDocTypeInCatalog(
                    "AllowDocView", catalogGuid, true))
                    return ForbiddenError("Access denied to this catalog");

                // The catalog permission check comes before the body check, so a request with no
                // body to an inaccessible catalog gets a forbidden result.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // If DocTypeId is empty or null, clear the default
                if (string.IsNullOrEmpty(request.DocTypeId))
                {
                    // Clearing is idempotent: success is returned whether or not a stored default
                    // existed to delete.
                    var existing = new UserDefaultDocType();
                    if (existing.LoadByCatalog(user.Id.Value, catalogGuid))
                    {
                        existing.MarkAsDeleted();
                        existing.Save();
                    }
                    return Success(new { success = true });
                }

                Guid docTypeGuid;
                // A non-empty DocTypeId must be a GUID; otherwise nothing is changed.
                if (!Guid.TryParse(request.DocTypeId, out docTypeGuid))
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID");

                // Verify the DocType belongs to the specified catalog
                var docType = new DocType();
                // The document type must exist and belong to the route's catalog before
                // permissions are checked.
                if (!docType.LoadByPrimaryKey(docTypeGuid))
                    return NotFoundError("Document type not found");

                // Example: a valid document type from catalog B sent to the route for catalog A is
                // rejected here with the mismatch error.
                if (docType.CatalogId != catalogGuid)
                    return Error("DOCTYPE_CATALOG_MISMATCH", "Document type does not belong to specified catalog");

                // Verify user has permission to view this specific DocType
                DocTypePermission perms = DocTypePermission.GetUnifiedPermissions(
                    docTypeGuid,
                    user.Id.Value,
                    null,
                    null,
                    null,
                    null);

                // As in the listing, a null permission is treated as denial.
                if (perms.AllowDocView != true)
                    return ForbiddenError("Access denied to this document type");

                // Set the default
                UserDefaultDocType.SetDefaultDocType(user.Id.Value, catalogGuid, docTypeGuid);

                // The response echoes the ids in canonical GUID format and the document type's
                // name as loaded above.
                return Success(new 
                { 
                    success = true, 
                    catalogId = catalogGuid.ToString(),
                    docTypeId = docTypeGuid.ToString(),
                    docTypeName = docType.Name
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DEFAULT_DOCTYPE_SET_ERROR", "Failed to set default document type");
            }
        }

        #endregion

        #region Event Log

        /// <summary>
        /// Returns one page of the caller's own event log entries together with the total match
        /// count. The optional action filters entries, top sets the page size, page is zero-based,
        /// and sortBy selects ordering.
        /// </summary>
        [HttpGet]
        [Route("events")]
        public IHttpActionResult GetEvents(
            string action = null,
            int top = 100,
            int page = 0,
            string sortBy = "createdUtc",
            bool descending = true)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var coll = new LogEntryCollection();

                // Only "action", in any letter case, selects ordering by action; any other sortBy
                // value passes false.
                bool orderByAction = sortBy.ToLowerInvariant() == "action";

                int totalCount;
                // The caller's id is always passed, so only the caller's own events are returned.
                coll.LoadEventsPage(
                    action,
                    user.Id.Value,
                    null,
                    null,
                    orderByAction,
                    descending,
                    page + 1, // LoadEventsPage uses 1-based pages
                    top,
                    out totalCount);

                // Maps each loaded row to a DTO; the fields pass through unchanged apart from
                // CreatedUtc.
                var entries = coll.Select(entry => new EventLogEntryDto
                {
                    Id = entry.Id.Value.ToString(),
                    CreatedUtc = entry.CreatedUtc ?? DateTime.UtcNow,
                    Action = entry.Action,
                    IPAddress = entry.IPAddress,
                    LoginStatus = entry.LoginStatus,
                    LoginUserAgent = entry.LoginUserAgent,
                    SearchCatalogs = entry.SearchCatalogs,
                    SearchString = entry.SearchString,
                    DocumentPath = entry.DocumentPath,
                    QCardId = entry.QCardId,
                    CodingTime = entry.CodingTime,
                    EmailRcpt = entry.EmailRcpt,
                    EmailSubj = entry.EmailSubj,
                    EmailBody = entry.EmailBody,
                    Details = entry.Details
                }).ToArray();

                // Page echoes the client's zero-based value, not the one-based value sent to
                // LoadEventsPage: a request with page=2 and top=50 loads page 3 but reports Page 2
                // and PageSize 50.
                return Success(new EventLogDto
                {
                    Entries = entries,
                    TotalCount = totalCount,
                    Page = page,
                    PageSize = top
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EVENTS_LOAD_ERROR", "Failed to load event log");
            }
        }

        #endregion
    }
}
