using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The document-targeted transfer decisions shared by the preview and the real
	/// move/copy. Constructed per request (not shared across users), so its permission
	/// memos and DocType cache never carry one user's state over to another.
	/// </summary>
	public sealed class DocumentTransferRules
	{
		private readonly User user;
		private readonly Guid targetCatalogId;
		private readonly List<Guid> requestedIds;
		private readonly bool preview;
		private readonly BulkDocTypePermissionMemo movePerms;
		private readonly BulkDocTypePermissionMemo copyPerms;
		private readonly BulkDocTypePermissionMemo removePerms;
		private readonly BulkDocTypePermissionMemo viewPerms;
		private readonly Dictionary<Guid, DocType> docTypes = new Dictionary<Guid, DocType>();
		private CrossCatalogTransfer crossCatalog;
		private HashSet<Guid> readBoundary;
		private bool? canDescribeDestinationTypes;

		public DocumentTransferRules(
			User user,
			Guid targetCatalogId,
			List<Guid> requestedIds,
			bool preview)
		{
			this.user = user;
			this.targetCatalogId = targetCatalogId;
			this.requestedIds = requestedIds;
			this.preview = preview;
			// Move permission is edit permission on the source type; copy, remove and view map to
			// add, delete and view. A null flag counts as denied.
			movePerms = new BulkDocTypePermissionMemo(user.Id.Value, perms =>
				perms.AllowDocEdit.GetValueOrDefault());
			copyPerms = new BulkDocTypePermissionMemo(user.Id.Value, perms =>
				perms.AllowDocAdd.GetValueOrDefault());
			removePerms = new BulkDocTypePermissionMemo(user.Id.Value, perms =>
				perms.AllowDocDelete.GetValueOrDefault());
			viewPerms = new BulkDocTypePermissionMemo(user.Id.Value, perms =>
				perms.AllowDocView.GetValueOrDefault());
		}

		/// <summary>
		/// The cross-catalog planner, created lazily on first use.
		/// </summary>
		public CrossCatalogTransfer Planner
		{
			get
			{
				if (crossCatalog == null)
				{
					// Preview and the real operation build the planner differently; the choice is
					// fixed by the preview flag given at construction.
					crossCatalog = preview
						? CrossCatalogTransfer.ForPreview(user.Id.Value, targetCatalogId)
						: new CrossCatalogTransfer(user.Id.Value, targetCatalogId);
					if (preview)
					{
						// Prime the move state for the whole batch at once.
						crossCatalog.PrimeMoveState(requestedIds);
					}
				}
				return crossCatalog;
			}
		}

		/// <summary>
		/// Preview computes the allowed-document set for all its documents once.
		/// </summary>
		public void UseReadBoundary(IEnumerable<Document> documents)
		{
			// Computed once so each PassesReadBoundary call in a preview is a set lookup rather
			// than a per-document policy check.
			readBoundary = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(user,
				documents.Select(document => new
					DocumentLimitingFieldAccessPolicy.DocumentTarget(
						document.Id.Value,
						document.DocTypeId.Value)));
		}

		public bool PassesReadBoundary(Document document)
		{
			// The real operation asks the policy per document, so it never depends on
			// UseReadBoundary having been called.
			if (!preview)
				return DocumentLimitingFieldAccessPolicy.AllowsDocument(
					user, document.Id.Value, document.DocTypeId.Value);
			// Preview must call UseReadBoundary first; failing loudly keeps a missing boundary
			// from reading as "nothing allowed" or "everything allowed".
			if (readBoundary == null)
				throw new InvalidOperationException("Preview requires its source read boundary.");
			return readBoundary.Contains(document.Id.Value);
		}

		public bool CanView(Document document)
		{
			return viewPerms.Allows(
				document.DocTypeId.Value,
				document.CreatedByUserId);
		}

		/// <summary>
		/// The shared move decision: read boundary and edit permission, then the
		/// document's catalog, then (cross-catalog only) the destination type and its
		/// rules. Returns null when the move may proceed; otherwise the refusal result.
		/// </summary>
		public BulkOperationResult DecideMove(
			string id,
			Document document,
			out Guid destinationDocTypeId,
			out CrossCatalogTransfer.ResolvedType destination)
		{
			destinationDocTypeId = Guid.Empty;
			destination = null;
			// The read boundary is checked before any type lookup, so a document the user may not
			// read gets the same refusal as a missing edit right.
			if (!PassesReadBoundary(document)
				|| !movePerms.Allows(document.DocTypeId.Value, document.CreatedByUserId))
				return new BulkOperationResult { Id = id, Success = false,
					Error = "Permission denied", Code = "NO_PERMISSION" };

			var docType = TypeOf(document);
			if (docType?.CatalogId == null)
				return new BulkOperationResult { Id = id, Success = false,
					Error = "Document has no catalog" };

			// For a same-catalog move the destination type is the document's own type.
			destinationDocTypeId = docType.Id.Value;
			if (docType.CatalogId == targetCatalogId)
			{
				// Same-catalog move: no cross-catalog checks apply.
				return null;
			}

			// A refusal here leaves the remaining checks skipped; each later check runs only while
			// refusal is still null, so the first refusal wins.
			var refusal = Planner.CheckMoveBeforePermissions(docType, out destination);
			// Order for a resolved type: source remove permission, then destination
			// add permission, then the remaining destination rules.
			if (refusal == null
				&& !removePerms.Allows(
					docType.Id.Value,
					document.CreatedByUserId))
				refusal = new CrossCatalogTransfer.Refusal("NO_PERMISSION_REMOVE",
					"You do not have permission to remove this document from its current document type.");
			// Reached only when no refusal was set, which the planner is relied on to pair with a
			// resolved destination.
			if (refusal == null
				&& !copyPerms.Allows(
					destination.DocTypeId.Value,
					document.CreatedByUserId))
				refusal = new CrossCatalogTransfer.Refusal("NO_PERMISSION_ADD",
					string.Format("You do not have permission to add documents to \"{0}\" in {1}.",
						destination.Name, Planner.DestinationCatalogName));
			// Destination rules run only after both permission checks pass.
			refusal = refusal
				?? Planner.CheckMoveAfterPermissions(document, docType, destination);
			// Refusals that would reveal destination types or permissions are masked for users
			// with no add right in the target catalog.
			if (refusal != null)
				return BulkOperationResult.Refused(id, MaskDestinationTypeRefusal(
					user, targetCatalogId, refusal,
					ref canDescribeDestinationTypes));
			destinationDocTypeId = destination.DocTypeId.Value;
			return null;
		}

		/// <summary>
		/// The shared copy decision: read boundary and view permission, then the
		/// document's catalog. Same-catalog copies need add permission on the document's
		/// own type; cross-catalog copies resolve the destination type, check add
		/// permission on it and then the remaining destination rules, returning the
		/// field retention outcome in <paramref name="risk"/>.
		/// </summary>
		public BulkOperationResult DecideCopy(
			string id,
			Document document,
			out Guid destinationDocTypeId,
			out CrossCatalogTransfer.ResolvedType destination,
			out CrossCatalogTransfer.FieldRisk risk)
		{
			destinationDocTypeId = Guid.Empty;
			destination = null;
			risk = null;
			// Copying needs only view on the source, plus add on whichever type receives the copy.
			if (!PassesReadBoundary(document)
				|| !CanView(document))
				return new BulkOperationResult { Id = id, Success = false,
					Error = "You do not have permission to copy this document.",
					Code = "NO_PERMISSION_VIEW" };

			var docType = TypeOf(document);
			if (docType?.CatalogId == null)
				return new BulkOperationResult { Id = id, Success = false,
					Error = "Document has no catalog" };

			destinationDocTypeId = docType.Id.Value;
			if (docType.CatalogId == targetCatalogId)
			{
				// Same-catalog copy: add permission on the document's own type.
				if (!copyPerms.Allows(docType.Id.Value, document.CreatedByUserId))
					return new BulkOperationResult { Id = id, Success = false,
						Error = "Permission denied", Code = "NO_PERMISSION" };
				return null;
			}

			// Unlike a move, a copy has no source remove check, so add permission is the only
			// permission between resolution and the remaining rules.
			var refusal = Planner.ResolveCopyType(docType, out destination);
			// Destination add permission, between resolution and the remaining rules.
			if (refusal == null
				&& !copyPerms.Allows(
					destination.DocTypeId.Value,
					document.CreatedByUserId))
				refusal = new CrossCatalogTransfer.Refusal("NO_PERMISSION_ADD",
					string.Format("You do not have permission to add documents to \"{0}\" in {1}.",
						destination.Name, Planner.DestinationCatalogName));
			refusal = refusal
				?? Planner.CheckCopyAfterPermissions(document, docType, destination, out risk);
			if (refusal != null)
				return BulkOperationResult.Refused(id, MaskDestinationTypeRefusal(
					user, targetCatalogId, refusal,
					ref canDescribeDestinationTypes));
			destinationDocTypeId = destination.DocTypeId.Value;
			return null;
		}

		/// <summary>
		/// Preview caches DocTypes by id so a selection of many documents of one type
		/// costs one lookup. The real operation uses the document's own DocType.
		/// </summary>
		public DocType TypeOf(Document document)
		{
			if (!preview)
				return document.UpToDocTypeByDocTypeId;

			// A type that fails to load is cached as null, so later documents of that type skip
			// the lookup and are refused as having no catalog.
			if (!docTypes.TryGetValue(document.DocTypeId.Value, out var docType))
			{
				docType = new DocType();
				if (!docType.LoadByPrimaryKey(document.DocTypeId.Value))
					docType = null;
				docTypes[document.DocTypeId.Value] = docType;
			}
			return docType;
		}

		/// <summary>
		/// Destination-type refusals are only described to a user who may add
		/// documents to some type in the destination catalog; anyone else gets a
		/// plain permission refusal. The check is cached in
		/// <paramref name="canDescribeDestinationTypes"/>.
		/// </summary>
		public static CrossCatalogTransfer.Refusal MaskDestinationTypeRefusal(
			User user,
			Guid targetCatalogId,
			CrossCatalogTransfer.Refusal refusal,
			ref bool? canDescribeDestinationTypes)
		{
			// Any other refusal code passes through unchanged.
			if (refusal.Code != "CROSS_CATALOG_NO_MATCHING_TYPE"
				&& refusal.Code != "NO_DESTINATION_TYPE"
				&& refusal.Code != "NO_PERMISSION_ADD"
				&& refusal.Code != "NO_PERMISSION_REMOVE")
				return refusal;
			// The catalog-wide lookup runs at most once per cached flag; passing the same ref
			// across calls shares the answer across a batch.
			if (canDescribeDestinationTypes == null)
				canDescribeDestinationTypes = user.HasSpecifiedPermissionForAnyDocTypeInCatalog(
					"AllowDocAdd", targetCatalogId, true);
			return canDescribeDestinationTypes.Value
				? refusal
				: new CrossCatalogTransfer.Refusal("NO_PERMISSION", "Permission denied");
		}

		/// <summary>
		/// The review token for one move destination: a SHA-256 hash of the document's
		/// id, DocType, modification time and the target catalog and folder, so the
		/// preview and the real move can confirm they concern the same state.
		/// </summary>
		public static string MoveReviewToken(
			Document document,
			Guid targetCatalog,
			string targetFolder)
		{
			// A null ModifiedUtc joins as an empty segment, so an unmodified document still yields
			// a stable token. A change to any part changes the token.
			var raw = string.Join("|",
				document.Id,
				document.DocTypeId,
				document.ModifiedUtc?.Ticks,
				targetCatalog,
				targetFolder);
			// Lowercase hex without separators: 64 characters for the 32-byte hash.
			using (var sha = System.Security.Cryptography.SHA256.Create())
				return BitConverter.ToString(
						sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(raw)))
					.Replace("-", "").ToLowerInvariant();
		}

		/// <summary>
		/// The shared success result: destination type name, UsedDefaultDocType when
		/// the destination type was not matched by name, and the two field lists as
		/// null when empty.
		/// </summary>
		public static BulkOperationResult TransferSuccessResult(
			string id,
			CrossCatalogTransfer.ResolvedType destination,
			CrossCatalogTransfer.FieldRisk copyRisk)
		{
			return new BulkOperationResult
			{
				Id = id,
				Success = true,
				DestinationDocTypeName = destination?.Name,
				UsedDefaultDocType = destination == null
					|| destination.Match == CrossCatalogTransfer.TypeMatch.SameName
					? (bool?)null
					: true,
				FieldsNotCopied = copyRisk != null && copyRisk.NotCarried.Count > 0
					? copyRisk.NotCarried.ToArray() : null,
				FieldsMayNotHaveCopied = copyRisk != null && copyRisk.NotStoredAsIs.Count > 0
					? copyRisk.NotStoredAsIs.ToArray() : null,
			};
		}
	}
}
