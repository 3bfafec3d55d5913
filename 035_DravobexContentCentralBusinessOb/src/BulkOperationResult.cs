using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Identifies which item in a bulk operation succeeded or failed.
	/// Failure results may carry <see cref="Code"/> and <see cref="Retryable"/>
	/// so callers can branch on the cause without parsing the display message;
	/// optional members are omitted from the payload when unused.
	/// </summary>
	public class BulkOperationResult
	{
		/// <summary>
		/// Echoes the caller's item id so results can be matched to the request in any order.
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// Failure results from the shared rules leave this false; only the success builder sets it
		/// true.
		/// </summary>
		public bool Success { get; set; }
		public string Error { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? Retryable { get; set; }

		/// <summary>
		/// Machine-readable cause. Null on success.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string Code { get; set; }

		/// <summary>
		/// The id of the item a copy created.
		/// </summary>
		public string NewId { get; set; }

		/// <summary>
		/// Cross-catalog transfer facts: the chosen destination type, whether it was
		/// not matched by name, and the fields that were not or may not have been copied.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string DestinationDocTypeName { get; set; }

		/// <summary>
		/// Either true or null, never false, so clients test for presence.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? UsedDefaultDocType { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string[] FieldsNotCopied { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string[] FieldsMayNotHaveCopied { get; set; }

		/// <summary>
		/// Cross-catalog refusal reasons: the destination type's name.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string ReasonDocTypeName { get; set; }

		/// <summary>
		/// The preview's hash of the copy it disclosed, echoed by the real request.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string CopyReviewToken { get; set; }

		/// <summary>
		/// The preview's hash of the move destination, echoed by the real request.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string MoveReviewToken { get; set; }

		/// <summary>
		/// Structured refusal facts: the catalog's name and the offending fields.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string ReasonCatalogName { get; set; }

		/// <summary>
		/// Copied to an array, so later changes to the refusal's field collection do not change the
		/// result.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string[] ReasonFields { get; set; }

		/// <summary>
		/// Turns a shared rule's refusal into a bulk result, so the preview and the
		/// real operation report refusals in the same shape.
		/// </summary>
		public static BulkOperationResult Refused(
			string id,
			Dravobex.ContentCentral.BusinessObjects.CrossCatalogTransfer.Refusal refusal)
		{
			// Every refusal maps onto the same members, so callers can branch on Code and still
			// show the masked message.
			return new BulkOperationResult
			{
				Id = id,
				Success = false,
				Error = refusal.Message,
				Code = refusal.Code,
				ReasonDocTypeName = refusal.DocTypeName,
				ReasonCatalogName = refusal.CatalogName,
				ReasonFields = refusal.Fields == null ? null : System.Linq.Enumerable.ToArray(refusal.Fields)
			};
		}
	}
}
