/*
 * Turns a legacy document-detail query string into a routing decision.
 * NormalizeLegacyDocumentDetailQuery copies a raw query and adds canonically cased copies of known
 * keys. ResolveLegacyDocumentDetailContext reads ids and flags from any query collection and picks
 * a coding-queue or document target. It checks each candidate id by loading it, and moves the id
 * to the other kind when only that kind loads. The private helpers give ordered key lookup that
 * ignores case and detect content-card mapping keys, and ResolveDocumentDetailResponse carries the
 * result.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {

/// <summary>
/// RouteTarget is "coding", "document" or "unresolved", and at most one of CodingQueueItemId and
/// DocumentId is filled, to match it.
/// </summary>
public class ResolveDocumentDetailResponse {
	public bool Resolved { get; set; }
	public string RouteTarget { get; set; }
	public string DocumentId { get; set; }
	public string CodingQueueItemId { get; set; }
	public string ContentItemId { get; set; }
	public string ContentLocation { get; set; }
	public bool IsMulti { get; set; }
	public bool RequiresLegacyUi { get; set; }
	public string QuickLinkActionUrl { get; set; }
	public bool CloseWindowAfterAction { get; set; }
	public string ReasonForAccess { get; set; }
}

internal static class DocumentDetailLegacyResolver {
	public static NameValueCollection NormalizeLegacyDocumentDetailQuery(NameValueCollection rawQuery) {
		// Starts from an empty collection, so the result holds only keys that have at least one
		// value, and a null input returns it empty.
		var normalized = HttpUtility.ParseQueryString(string.Empty);

		if (rawQuery == null) {
			return normalized;
		}

		foreach (var key in rawQuery.AllKeys) {
			if (key == null) {
				continue;
			}

			var values = rawQuery.GetValues(key);
			if (values == null || values.Length == 0) {
				continue;
			}

			foreach (var value in values) {
				normalized.Add(key, value);
			}

			// Some callers/proxies lowercase the incoming query string.
			// Keep a canonical-cased legacy-resolution-key alias as a secondary hint.
			if (key.StartsWith("cObj_", StringComparison.OrdinalIgnoreCase) && !key.StartsWith("cObj_", StringComparison.Ordinal)) {
				// A key that matches the prefix only when case is ignored, such as "cobj_field",
				// has its values added again under "cObj_" plus the original suffix, here
				// "cObj_field"; the branches exclude each other, so a key gets at most one alias.
				var canonicalKey = "cObj_" + key.Substring("cObj_".Length);
				foreach (var value in values) {
					normalized.Add(canonicalKey, value);
				}
			} else if (key.StartsWith("cObjS_", StringComparison.OrdinalIgnoreCase) && !key.StartsWith("cObjS_", StringComparison.Ordinal)) {
				var canonicalKey = "cObjS_" + key.Substring("cObjS_".Length);
				foreach (var value in values) {
					normalized.Add(canonicalKey, value);
				}
			} else if (key.Equals("__contentItemGuid", StringComparison.OrdinalIgnoreCase) && !key.Equals("__contentItemGuid", StringComparison.Ordinal)) {
				// The same alias rule applies to these fixed names, but they must match the whole
				// key rather than a prefix.
				foreach (var value in values) {
					normalized.Add("__contentItemGuid", value);
				}
			} else if (key.Equals("__ccContentLocation", StringComparison.OrdinalIgnoreCase) && !key.Equals("__ccContentLocation", StringComparison.Ordinal)) {
				foreach (var value in values) {
					normalized.Add("__ccContentLocation", value);
				}
			} else if (key.Equals("__isMulti", StringComparison.OrdinalIgnoreCase) && !key.Equals("__isMulti", StringComparison.Ordinal)) {
				foreach (var value in values) {
					normalized.Add("__isMulti", value);
				}
			} else if (key.Equals("__ql_dd_actionUrl", StringComparison.OrdinalIgnoreCase) && !key.Equals("__ql_dd_actionUrl", StringComparison.Ordinal)) {
				foreach (var value in values) {
					normalized.Add("__ql_dd_actionUrl", value);
				}
			} else if (key.Equals("__ql_dd_closeWindowAfterAction", StringComparison.OrdinalIgnoreCase) && !key.Equals("__ql_dd_closeWindowAfterAction", StringComparison.Ordinal)) {
				foreach (var value in values) {
					normalized.Add("__ql_dd_closeWindowAfterAction", value);
				}
			}
		}

		return normalized;
	}

	private static string GetQueryValueCaseInsensitive(NameValueCollection query, params string[] keys) {
		if (query == null || keys == null || keys.Length == 0) {
			return null;
		}

		// Keys are tried in the order given, and the first non-blank value wins; with "docid",
		// "documentid", a blank docid falls through to documentid.
		foreach (var key in keys) {
			// Exact match first.
			var directValue = query[key];
			if (!string.IsNullOrWhiteSpace(directValue)) {
				return directValue;
			}

			// Fallback: scan all keys for case-insensitive matches.
			foreach (var queryKey in query.AllKeys) {
				if (queryKey == null) {
					continue;
				}

				if (!queryKey.Equals(key, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}

				var value = query[queryKey];
				if (!string.IsNullOrWhiteSpace(value)) {
					return value;
				}
			}
		}

		return null;
	}

	private static Guid? GetGuidQueryValueCaseInsensitive(NameValueCollection query, params string[] keys) {
		var raw = GetQueryValueCaseInsensitive(query, keys);
		Guid guid;
		// Blank or unparsable text such as "abc" yields null instead of throwing.
		if (!string.IsNullOrWhiteSpace(raw) && Guid.TryParse(raw, out guid)) {
			return guid;
		}

		return null;
	}

	/// <summary>
	/// True once any non-blank key starts with "cObj_" in any case; keys starting "cObjS_" do not
	/// count, because their fifth character is 'S', not '_'.
	/// </summary>
	private static bool QueryContainsLegacyCardMapping(NameValueCollection query) {
		if (query == null) {
			return false;
		}

		foreach (var queryKey in query.AllKeys) {
			if (string.IsNullOrWhiteSpace(queryKey)) {
				continue;
			}

			if (queryKey.StartsWith("cObj_", StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
		}

		return false;
	}

	public static ResolveDocumentDetailResponse ResolveLegacyDocumentDetailContext(NameValueCollection query) {
		// Every field starts at its unresolved default, so every return path hands back a complete
		// response.
		var response = new ResolveDocumentDetailResponse {
			Resolved = false,
			RouteTarget = "unresolved",
			DocumentId = null,
			CodingQueueItemId = null,
			ContentItemId = null,
			ContentLocation = null,
			IsMulti = false,
			RequiresLegacyUi = false,
			QuickLinkActionUrl = null,
			CloseWindowAfterAction = false,
			ReasonForAccess = null
		};

		if (query == null) {
			return response;
		}

		var contentLocation = KeyValueUtility.GetContentLocationFromCollection(query);
		var contentItemGuid = KeyValueUtility.GetContentItemGuidFromCollection(query);
		// Lookup stops at the first non-blank key, so a non-blank docid that is not a Guid gives
		// null and the later keys are never tried.
		var directDocumentId = GetGuidQueryValueCaseInsensitive(query, "docid", "documentid", "documentId", "id");
		var psdId = GetGuidQueryValueCaseInsensitive(query, "psdid");
		var mode = GetQueryValueCaseInsensitive(query, "mode");

		var resolvedId = contentItemGuid == null
			? null
			: ContentItemHelper.GetDocumentIdFromContentCardByContentItemId(
				contentItemGuid.Value,
				query);

		// Runs only when there is no content item guid or it mapped to nothing; the first
		// candidate from the form data that maps to a document wins.
		if (resolvedId == null && QueryContainsLegacyCardMapping(query)) {
			var contentItemIds = ContentItemHelper.GetContentItemIdsFromFormData(query);
			foreach (var candidateContentItemId in contentItemIds) {
				var candidateResolvedId = ContentItemHelper.GetDocumentIdFromContentCardByContentItemId(candidateContentItemId, query);
				if (candidateResolvedId != null) {
					// The matching candidate replaces the content item id reported in the
					// response.
					contentItemGuid = candidateContentItemId;
					resolvedId = candidateResolvedId;
					break;
				}
			}
		}

		// Content locations are compared by their string form against the two thumbnail names.
		var isThumbnailCategory = contentLocation?.ToString() == "CodingDocumentThumbnailsSummary"
							  || contentLocation?.ToString() == "CodingDocumentThumbnailDetails";
		var isCodingMode = string.Equals(mode, "coding", StringComparison.OrdinalIgnoreCase);
		var isMultiple = KeyValueUtility.GetIsMultipleDocumentsFromCollection(query).GetValueOrDefault();
		var actionUrl = DocumentDetail.Utility.GetActionUrlToExecuteFromCollection(query);
		var closeWindowOnActionCompletion = DocumentDetail.Utility.GetCloseWindowOnActionCompletionFromCollection(query).GetValueOrDefault();
		var reasonForAccess = KeyValueUtility.GetReasonForAccessFromCollection(query);

		Guid? resolvedDocumentId = null;
		Guid? resolvedPsdId = null;

		// A psdid or coding mode claims the coding route even when psdid is absent; in that case
		// both ids stay null and the request ends unresolved despite any docid. Otherwise docid
		// wins over a content-card id, and a card id counts as a coding id only for a thumbnail
		// location.
		if (psdId != null || isCodingMode) {
			resolvedPsdId = psdId;
		} else if (directDocumentId != null) {
			resolvedDocumentId = directDocumentId;
		} else if (resolvedId != null) {
			if (isThumbnailCategory) {
				resolvedPsdId = resolvedId;
			} else {
				resolvedDocumentId = resolvedId;
			}
		}

		// A document id that does not load but does load as a PostScanDocument moves to the coding
		// slot, and the next block loads it again.
		if (resolvedDocumentId != null) {
			var document = new Document();
			if (!document.LoadByPrimaryKey(resolvedDocumentId.Value)) {
				// Some callers pass a PostScanDocument id through the docId/id slot.
				// If it is a valid PostScanDocument id, prefer coding route.
				var postScanDocument = new PostScanDocument();
				if (postScanDocument.LoadByPrimaryKey(resolvedDocumentId.Value)) {
					resolvedPsdId = resolvedDocumentId;
					resolvedDocumentId = null;
				} else {
					resolvedDocumentId = null;
				}
			}
		}

		if (resolvedPsdId != null) {
			var psd = new PostScanDocument();
			// The reverse move happens here: an id that loads only as a Document becomes the
			// document id, and an id that loads as neither kind is dropped.
			if (!psd.LoadByPrimaryKey(resolvedPsdId.Value)) {
				// Guard against caller mixing IDs between modes (e.g., passing docId via coding intent).
				var document = new Document();
				if (document.LoadByPrimaryKey(resolvedPsdId.Value)) {
					resolvedDocumentId = resolvedPsdId;
					resolvedPsdId = null;
				} else {
					resolvedPsdId = null;
				}
			}
		}

		response.ContentLocation = contentLocation.HasValue ? contentLocation.Value.ToString() : null;
		response.ContentItemId = contentItemGuid.HasValue ? contentItemGuid.Value.ToString() : null;
		response.IsMulti = isMultiple;
		response.QuickLinkActionUrl = actionUrl;
		response.CloseWindowAfterAction = closeWindowOnActionCompletion;
		response.ReasonForAccess = reasonForAccess;
		// Set for every outcome, unresolved included: a multi-document flag, a non-blank action
		// URL or close-after-action each require the legacy UI.
		response.RequiresLegacyUi = isMultiple || !string.IsNullOrWhiteSpace(actionUrl) || closeWindowOnActionCompletion;

		// At most one id survives the checks above, so the order of these two returns only selects
		// the route.
		if (resolvedPsdId != null) {
			response.Resolved = true;
			response.RouteTarget = "coding";
			response.CodingQueueItemId = resolvedPsdId.Value.ToString();
			return response;
		}

		if (resolvedDocumentId != null) {
			response.Resolved = true;
			response.RouteTarget = "document";
			response.DocumentId = resolvedDocumentId.Value.ToString();
			return response;
		}

		// Reached when no id was given or none loaded; the metadata fields are still filled.
		return response;
	}
}

}
