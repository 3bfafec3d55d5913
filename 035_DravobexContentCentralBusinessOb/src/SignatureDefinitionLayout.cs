/*
 * Reads and saves the whole set of signature locations for one document type as a single layout,
 * guarded by permission checks, a shared mutation lock and a hash token. Read returns either a
 * blank unsaved layout or a snapshot of the stored one, and both carry a Token computed over every
 * field. Save reloads the stored state inside a serialisable transaction and recomputes its token,
 * rejecting the request when the tokens differ. It then runs Validate against page sizes from
 * ReadPageSizes and writes the definition and its location rows in three passes. Every rejection
 * goes through Fail as a LayoutException carrying a code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Atomic, versioned contract for the interactive signature stage. It entails
    /// document/version binding, admin authorization, XSS-safe payload, page/font
    /// bounds, concurrency tokens, and approval-specific validation.
    /// </summary>
    public static class SignatureDefinitionLayout
    {
        /// <summary>
        /// One placed field on a page; X and Y are pixel positions on the same scale as PageSize
        /// and are checked against it by Validate. UsedByApproval is filled only by Snapshot and is
        /// part of the token.
        /// </summary>
        public sealed class Location
        {
            public Guid    Id                   { get; set; }
            public int     PageIndex            { get; set; }
            public int     X                    { get; set; }
            public int     Y                    { get; set; }
            public int     FontSize             { get; set; }
            public string  FontName             { get; set; }
            public string  Name                 { get; set; }
            public int     SignatureType        { get; set; }
            public string  DateFormat           { get; set; }
            public string  DefaultValue         { get; set; }
            public Guid?   DependsOnId          { get; set; }
            public int?    WorkflowOrder        { get; set; }
            public bool    UsedByApproval       { get; set; }
            public string  PreviewText
            {
                get
                {
                    // Only type 3 gets a preview: today's date in the location's format, or
                    // MM/dd/yyyy when none is set. A format the invariant culture cannot apply
                    // yields null instead of an exception.
                    if (SignatureType != 3) return null;
                    try { return DateTime.Today.ToString(string.IsNullOrEmpty(DateFormat) ? "MM/dd/yyyy" : DateFormat, CultureInfo.InvariantCulture); }
                    catch (FormatException) { return null; }
                }
            }
        }

        /// <summary>
        /// Token is the hash from Token over all other fields; Save compares the request's token
        /// with one recomputed from the database.
        /// </summary>
        public sealed class Layout
        {
            public Guid             Id         { get; set; }
            public Guid             DocTypeId  { get; set; }
            public bool             IsNew      { get; set; }
            public string           Name       { get; set; }
            public string           Token      { get; set; }
            public List<Location>   Locations  { get; set; }
        }

        /// <summary>Page size in pixels at the 200 dpi preview/signing scale.</summary>
        public sealed class PageSize
        {
            public int Width  { get; set; }
            public int Height { get; set; }
        }

        /// <summary>
        /// Returns one entry per PDF page, in page order, converting crop-box points to pixels at
        /// 200 dpi. The library license is applied before the document is opened, and the license
        /// stream is disposed once applied.
        /// </summary>
        public static IList<PageSize> ReadPageSizes(string pdfPath)
        {
            var pages = new List<PageSize>();
            using (var license = FileConverter.Licensing.GetLicenseStream(null))
            {
                var asposeLicense = new Aspose.Pdf.License();
                asposeLicense.SetLicense(license);
            }
            using (var document = new Aspose.Pdf.Document(pdfPath))
            {
                foreach (Aspose.Pdf.Page page in document.Pages)
                {
                    double width = page.CropBox.Width;
                    double height = page.CropBox.Height;
                    // A page rotated by a quarter turn is displayed with its sides exchanged, so
                    // width and height swap.
                    if (page.Rotate == Aspose.Pdf.Rotation.on90 || page.Rotate == Aspose.Pdf.Rotation.on270)
                    {
                        double swapped = width;
                        width = height;
                        height = swapped;
                    }
                    // Points are 1/72 inch, so a 612 x 792 point page becomes 1700 x 2200 pixels.
                    // Ceiling rounds partial pixels up: 595 points gives 1652.8, stored as 1653.
                    pages.Add(new PageSize
                    {
                        Width = (int)Math.Ceiling(width * 200d / 72d),
                        Height = (int)Math.Ceiling(height * 200d / 72d),
                    });
                }
            }
            return pages;
        }

        public static Layout Read(User actor, Guid docTypeId, Guid? definitionId)
        {
            EnsurePermission(actor, docTypeId);
            // With no definition id a new, unsaved layout is built and nothing is written. Its
            // blank fields match the ones Save rebuilds for a missing row, so the tokens agree
            // when the same Id comes back with IsNew set.
            if (definitionId == null)
            {
                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                    Fail("NOT_FOUND", "The document type no longer exists.");
                var fresh = new Layout
                {
                    Id = Guid.NewGuid(),
                    DocTypeId = docTypeId,
                    IsNew = true,
                    Name = "Signature layout",
                    Locations = new List<Location>()
                };
                fresh.Token = Token(fresh);
                return fresh;
            }
            // Loading takes the same mutation lock Save holds. GuardDefinitionChange runs before
            // the snapshot, so its rules apply to opening a layout as well as to saving it.
            using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
            {
                SignatureDefinition definition = Load(definitionId.Value, docTypeId);
                ApprovalProcessSignatureConfiguration.GuardDefinitionChange(actor, definition);
                return Snapshot(definition);
            }
        }

        /// <summary>
        /// Saves a whole layout transactionally. The token proves that the server
        /// still has the layout the editor opened: a stale tab, a second admin or
        /// an approval change can no longer be overwritten by an old packet.
        /// The source document/version precondition rejects documents replaced
        /// after the editor loaded.
        /// </summary>
        public static Layout Save(User actor, Layout request, IList<PageSize> pages, Guid documentId, Guid documentVersionId)
        {
            // Fail throws, so the lines below never see a null request.
            if (request == null) Fail("VALIDATION_ERROR", "The signature layout is missing.");
            EnsurePermission(actor, request.DocTypeId);
            // The lock and a serialisable transaction cover every read and write below. Complete
            // is reached only after every step succeeds, so any Fail leaves the transaction
            // incomplete.
            using (ApprovalProcessSignatureConfiguration.AcquireMutationLock())
            using (var transaction = new DatabaseTransactionScope(
                EntitySpaces.Interfaces.esTransactionScopeOption.Required, System.Data.IsolationLevel.Serializable))
            {
                // First establish that the source document still exists and the
                // requested type is its current type.
                var currentVersion = new DocumentVersion();
                var liveDocument = new Document();
                // Rejects the save when the sample document is gone, has another type, or its
                // current major version is not the one the editor loaded.
                if (!liveDocument.LoadByPrimaryKey(documentId) ||
                    liveDocument.DocTypeId != request.DocTypeId ||
                    !currentVersion.LoadCurrentMajor(documentId) ||
                    currentVersion.Id != documentVersionId)
                {
                    Fail("CONFIGURATION_CONFLICT", "The sample document changed. Reload it before saving locations.");
                }

                var definition = new SignatureDefinition();
                bool exists = definition.LoadByPrimaryKey(request.Id);
                // The stored row must agree with the request's IsNew flag. A new request for an id
                // that already exists, or an edit of a row since deleted, is a conflict.
                if (exists == request.IsNew)
                    Fail("CONFIGURATION_CONFLICT", "This layout has changed. Reload it before saving again.");
                if (exists)
                {
                    if (definition.DocTypeId != request.DocTypeId) Fail("FORBIDDEN", "This layout belongs to another document type.");
                    ApprovalProcessSignatureConfiguration.GuardDefinitionChange(actor, definition);
                }
                // The baseline is built exactly as Read built it, so an unchanged layout hashes to
                // the token the editor received.
                var current = exists ? Snapshot(definition) : new Layout
                {
                    Id = request.Id,
                    DocTypeId = request.DocTypeId,
                    IsNew = true,
                    Name = "Signature layout",
                    Locations = new List<Location>()
                };
                if (!exists) current.Token = Token(current);
                // Any difference in stored fields, including which locations an approval process
                // now uses, changes the recomputed token. A request from an older read is
                // therefore rejected before any write.
                if (string.IsNullOrEmpty(request.Token) || request.Token != current.Token)
                    Fail("CONFIGURATION_CONFLICT", "Another editor changed this layout. Your unsaved changes are still available; reload before applying them.");
                Validate(request, current, pages);

                if (!exists)
                {
                    definition.AddNew();
                    definition.Id = request.Id;
                    definition.DocTypeId = request.DocTypeId;
                }
                // The name is trimmed on save; Validate already measured the trimmed length.
                definition.Name = request.Name.Trim();
                definition.Save();

                SignatureDefinitionSignatureCollection locations = definition.SignatureDefinitionSignatureCollectionBySignatureDefinitionId;
                // Stored rows are keyed by id; rows missing from the request are deleted in the
                // second pass.
                var previous = locations.ToDictionary(row => row.Id.Value);
                var saved = new Dictionary<Guid, SignatureDefinitionSignature>();
                foreach (Location location in request.Locations)
                {
                    // An id that is not among this layout's rows must not exist anywhere else,
                    // otherwise the request would take over another layout's location row.
                    if (!previous.TryGetValue(location.Id, out SignatureDefinitionSignature row))
                    {
                        var foreign = new SignatureDefinitionSignature();
                        if (foreign.LoadByPrimaryKey(location.Id)) Fail("VALIDATION_ERROR", "A location does not belong to this layout.");
                        row = locations.AddNew();
                        row.Id = location.Id;
                        row.SignatureDefinitionId = request.Id;
                    }
                    row.Page = location.PageIndex;
                    row.Left = location.X;
                    row.Top = location.Y;
                    row.FontSize = location.FontSize;
                    row.FontName = location.FontName;
                    row.Name = location.Name ?? string.Empty;
                    row.SignatureType = location.SignatureType;
                    row.DateFormat = location.DateFormat;
                    // Default text is kept only for type 4; every other type stores null.
                    row.DefaultValue = location.SignatureType == 4 ? location.DefaultValue : null;
                    row.WorkflowOrder = location.WorkflowOrder;
                    row.DependsOnSignatureId = null; // set after the new ids exist
                    saved.Add(location.Id, row);
                }
                // Links are cleared on every existing row as well, and this first save writes the
                // inserts, the updates and the cleared links. As a result, no row points at a
                // location before the deletions happen and the new rows exist.
                foreach (var row in previous.Values)
                    row.DependsOnSignatureId = null;
                locations.Save();

                // The second pass deletes rows the request dropped, now that nothing links to
                // them.
                foreach (var old in previous)
                    if (!saved.ContainsKey(old.Key)) old.Value.MarkAsDeleted();
                locations.Save();

                // The third pass restores each link from the request. Every target is in saved
                // because Validate checked that each link refers to a location in the request.
                foreach (Location location in request.Locations)
                    saved[location.Id].DependsOnSignatureId = location.DependsOnId;
                locations.Save();

                // Snapshot runs inside the transaction after all writes, so the returned token
                // describes the saved state and can be used for the next save.
                Layout result = Snapshot(definition);
                transaction.Complete();
                return result;
            }
        }

        /// <summary>
        /// Fails when there is no actor or the actor has no id. The administrator check applies
        /// only when the signature settings require it.
        /// </summary>
        public static void EnsurePermission(User actor, Guid docTypeId)
        {
            if (actor == null || actor.Id == null) Fail("FORBIDDEN", "Sign in before editing signature locations.");
            var settings = new XmlKeyedSection.SignatureSettings();
            if (settings.RequireAdminPrivilegeToDefineUpdateSignatureLocations && !SignatureDefinition.UserHasPermissionToDefineSignatureLocations(actor, docTypeId))
                Fail("FORBIDDEN", "A document-type administrator must define these signature locations.");
        }

        /// <summary>
        /// Checks the request against the stored baseline and the page sizes without changing
        /// anything; the first rule that fails throws.
        /// </summary>
        public static void Validate(Layout request, Layout current, IList<PageSize> pages)
        {
            if (request.Id == Guid.Empty || request.DocTypeId == Guid.Empty || request.Id != current.Id || request.DocTypeId != current.DocTypeId)
                Fail("VALIDATION_ERROR", "The layout identity is invalid.");
            if (string.IsNullOrWhiteSpace(request.Name) || request.Name.Trim().Length > 50 || !Security.StringIsXssSafe(request.Name))
                Fail("VALIDATION_ERROR", "Enter a safe layout name of up to 50 characters.");
            if (request.Locations == null || request.Locations.Count > 5000 || pages == null || pages.Count == 0)
                Fail("VALIDATION_ERROR", "The document or signature locations are unavailable.");

            var currentById = current.Locations.ToDictionary(location => location.Id);
            // A structural change is a new layout, a different location count, or any location
            // that is null, unknown to the baseline, or has a different WorkflowOrder or
            // DependsOnId. The signing-order rules below are enforced only in that case, so edits
            // that just move or restyle locations pass even if the stored orders would not.
            bool structuralChange = request.IsNew || request.Locations.Count != current.Locations.Count ||
                request.Locations.Any(location => location == null || !currentById.ContainsKey(location.Id) ||
                    currentById[location.Id].WorkflowOrder != location.WorkflowOrder ||
                    currentById[location.Id].DependsOnId != location.DependsOnId);

            var ids = new HashSet<Guid>();
            foreach (Location location in request.Locations)
            {
                // HashSet.Add returns false on a repeated id, which catches duplicates in the same
                // pass.
                if (location == null || location.Id == Guid.Empty || !ids.Add(location.Id))
                    Fail("VALIDATION_ERROR", "Each location must have its own identifier.");
                // Bounds are half-open: on a page 1700 pixels wide, X 1699 passes and 1700 fails.
                // PageIndex is checked before pages is indexed.
                if (location.PageIndex < 0 || location.PageIndex >= pages.Count ||
                    location.X < 0 || location.Y < 0 || location.X >= pages[location.PageIndex].Width || location.Y >= pages[location.PageIndex].Height)
                    Fail("VALIDATION_ERROR", "A signature location is outside its document page. Select it and move it onto the page.");
                if (location.SignatureType < 0 || location.SignatureType > 4 || location.FontSize < 1 || location.FontSize > 1000 ||
                    !PdfGeneration.CustomScriptFontNames.Contains(location.FontName))
                    Fail("VALIDATION_ERROR", "Choose a supported signature type, font and text size.");
                if ((location.Name ?? string.Empty).Length > 50 ||
                    !Security.StringIsXssSafe(location.Name ?? string.Empty) ||
                    (location.DefaultValue ?? string.Empty).Length > 256 ||
                    !Security.StringIsXssSafe(location.DefaultValue ?? string.Empty))
                    Fail("VALIDATION_ERROR", "Location names allow 50 characters and default text allows 256 safe characters.");
                if ((location.DateFormat ?? string.Empty).Length > 10)
                    Fail("VALIDATION_ERROR", "Date formats allow up to 10 characters.");
                // The format is tried on today's date, and the invariant culture throws
                // FormatException for any format it cannot apply.
                try { DateTime.Today.ToString(string.IsNullOrEmpty(location.DateFormat) ? "MM/dd/yyyy" : location.DateFormat, CultureInfo.InvariantCulture); }
                catch (FormatException) { Fail("VALIDATION_ERROR", "Choose a valid date format."); }
                if (location.SignatureType == 2 && location.DependsOnId == null)
                    Fail("VALIDATION_ERROR", "Link each printed name to its signature or initials location.");
                // A negative order always fails; an ordered location that also has a link fails
                // only on a structural change.
                if (location.WorkflowOrder != null && (location.WorkflowOrder < 0 || structuralChange && location.DependsOnId != null))
                    Fail("VALIDATION_ERROR", "Signing order may include independent locations only.");
            }

            var saved = request.Locations.ToDictionary(location => location.Id);
            // Follows the link chain from every location, using seen to stop cycles. For A linking
            // to B and B linking to A, the walk from A adds B, then finds A already seen and
            // fails. Every target in a chain must be in this request and have type 0 or 1.
            foreach (Location location in request.Locations)
            {
                var seen = new HashSet<Guid> { location.Id };
                Guid? cursor = location.DependsOnId;
                while (cursor != null)
                {
                    Location parent = null;
                    if (!seen.Add(cursor.Value) || !saved.TryGetValue(cursor.Value, out parent) ||
                        parent.SignatureType > 1)
                        Fail("VALIDATION_ERROR", "Linked locations must refer to a signature or initials in this layout, without circular links.");
                    // Fail throws, so parent is always set whenever the walk continues.
                    cursor = parent.DependsOnId;
                }
            }
            var ordered = request.Locations.Where(location => location.WorkflowOrder != null).ToList();
            // Duplicate order positions are rejected only on a structural change; for orders 1, 2,
            // 2 the distinct count of 2 differs from the count of 3.
            if (structuralChange && ordered.Select(location => location.WorkflowOrder.Value).Distinct().Count() != ordered.Count)
                Fail("VALIDATION_ERROR", "Each signing-order position must be unique.");

            // A location an approval process uses must remain, with the same type and link.
            // Removing it or changing either one fails, while position, font and text may still
            // change.
            foreach (Location oldLocation in current.Locations.Where(location => location.UsedByApproval))
            {
                if (saved.TryGetValue(oldLocation.Id, out Location value) &&
                    value.SignatureType == oldLocation.SignatureType &&
                    value.DependsOnId == oldLocation.DependsOnId) continue;
                Fail("SIGNATURE_LOCATION_IN_USE", "An approval process uses this location. Remove or replace its role mapping before deleting or changing the location's type or link.");
            }
        }

        /// <summary>
        /// Tells a missing layout apart from one that belongs to another document type.
        /// </summary>
        private static SignatureDefinition Load(Guid id, Guid docTypeId)
        {
            var definition = new SignatureDefinition();
            if (!definition.LoadByPrimaryKey(id)) Fail("NOT_FOUND", "The signature layout no longer exists.");
            if (definition.DocTypeId != docTypeId) Fail("FORBIDDEN", "This layout belongs to another document type.");
            return definition;
        }

        /// <summary>
        /// Builds the layout as stored. A join of approval members to this definition's locations
        /// marks which locations are referenced, and each location row becomes a Location. Page,
        /// Left, Top, FontSize, SignatureType and the ids are read with Value, so they must be
        /// non-null.
        /// </summary>
        private static Layout Snapshot(SignatureDefinition definition)
        {
            var used = new HashSet<Guid>();
            var approvalSignatures = new ApprovalProcessMemberCollection();
            var approvalMember = new ApprovalProcessMemberQuery("layoutMembers");
            var approvalLocation = new SignatureDefinitionSignatureQuery("layoutLocations");
            approvalMember.InnerJoin(approvalLocation).On(approvalMember.ApprovalSignatureDefinitionSignatureId == approvalLocation.Id);
            approvalMember.Where(approvalLocation.SignatureDefinitionId == definition.Id.Value);
            approvalMember.Select(approvalMember.Id, approvalMember.ApprovalSignatureDefinitionSignatureId);
            if (approvalSignatures.Load(approvalMember))
                foreach (var member in approvalSignatures)
                    if (member.ApprovalSignatureDefinitionSignatureId != null)
                        used.Add(member.ApprovalSignatureDefinitionSignatureId.Value);

            var layout = new Layout
            {
                Id = definition.Id.Value,
                DocTypeId = definition.DocTypeId.Value,
                Name = definition.Name,
                IsNew = false,
                Locations = definition.SignatureDefinitionSignatureCollectionBySignatureDefinitionId.Select(row => new Location
                {
                    Id            = row.Id.Value,
                    PageIndex     = row.Page.Value,
                    X             = row.Left.Value,
                    Y             = row.Top.Value,
                    FontSize      = row.FontSize.Value,
                    FontName      = row.FontName,
                    SignatureType = row.SignatureType.Value,
                    Name          = row.Name,
                    DateFormat    = row.DateFormat,
                    DefaultValue  = row.DefaultValue,
                    DependsOnId   = row.DependsOnSignatureId,
                    WorkflowOrder = row.WorkflowOrder,
                    UsedByApproval = used.Contains(row.Id.Value)
                }).ToList()
            };
            layout.Token = Token(layout);
            return layout;
        }

        /// <summary>
        /// Hashes a fixed binary serialisation of the layout with SHA-256 and returns the 32-byte
        /// hash as Base64. Locations are sorted by id so their list order does not alter the token.
        /// Strings are length-prefixed, nulls are written as empty strings and a null WorkflowOrder
        /// as -1, so null and empty text hash the same.
        /// </summary>
        private static string Token(Layout layout)
        {
            using (var stream = new System.IO.MemoryStream())
            using (var writer = new System.IO.BinaryWriter(stream, Encoding.UTF8))
            using (SHA256 sha = SHA256.Create())
            {
                writer.Write(layout.Id.ToByteArray());
                writer.Write(layout.DocTypeId.ToByteArray());
                writer.Write(layout.IsNew);
                writer.Write(layout.Name ?? string.Empty);
                foreach (var location in layout.Locations.OrderBy(row => row.Id))
                {
                    writer.Write(location.Id.ToByteArray());
                    writer.Write(location.PageIndex);
                    writer.Write(location.X);
                    writer.Write(location.Y);
                    writer.Write(location.FontSize);
                    writer.Write(location.FontName ?? string.Empty);
                    writer.Write(location.SignatureType);
                    writer.Write(location.Name ?? string.Empty);
                    writer.Write(location.DateFormat ?? string.Empty);
                    writer.Write(location.DefaultValue ?? string.Empty);
                    writer.Write(location.DependsOnId?.ToString() ?? string.Empty);
                    writer.Write(location.WorkflowOrder ?? -1);
                    writer.Write(location.UsedByApproval);
                }
                writer.Flush();
                return Convert.ToBase64String(sha.ComputeHash(stream.ToArray()));
            }
        }

        /// <summary>
        /// Every validation and conflict failure throws here. Code lets callers tell the kinds
        /// apart, such as CONFIGURATION_CONFLICT and VALIDATION_ERROR.
        /// </summary>
        private static void Fail(string code, string message) { throw new LayoutException(code, message); }

        public sealed class LayoutException : InvalidOperationException
        {
            public string Code { get; private set; }
            public LayoutException(string code, string message) : base(message) { Code = code; }
        }
    }
}
