/*
 * Merges a signer's submitted signature fields into their saved ones and validates the result
 * before signing. TryPrepare first checks the input shape, then applies each change by identifier
 * to copies of the saved slots and drops omitted unlocked slots. It then checks the count, page
 * bounds, type, font, size, name and date format, follows link chains for cycles and bad targets,
 * and checks the final values. It returns either the whole proposed set or one user-facing
 * message. The date helpers cap the format length and the text, and TryPrepare reuses them to fill
 * date slots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
	/// <summary>
	/// Signature-submission rules for merging and validating a signer's submitted fields.
	/// </summary>
	public static class SignatureSubmissionPolicy
	{
		/// <summary>
		/// Limits the saved slots, the submitted changes and the merged result separately.
		/// </summary>
		public const int MaximumSlots = 5000;

		public sealed class Slot
		{
			public Guid Id { get; set; }
			public int PageIndex { get; set; }
			public int X { get; set; }
			public int Y { get; set; }
			public int SignatureType { get; set; }
			public int FontSize { get; set; }
			public string FontName { get; set; }
			public string Value { get; set; }
			public string Name { get; set; }
			public string DateFormat { get; set; }
			public Guid? DependsOnId { get; set; }
			public bool LocationIsLocked { get; set; }

			/// <summary>
			/// Every member is a value type, a string or a nullable Guid, so edits to the shallow
			/// copy never reach the saved slot it came from.
			/// </summary>
			internal Slot Copy()
			{
				return (Slot)MemberwiseClone();
			}
		}

		/// <summary>
		/// Identifiers arrive as strings and are parsed in TryPrepare, where any unparsable one
		/// rejects the whole submission.
		/// </summary>
		public sealed class Change
		{
			public string Id { get; set; }
			public int PageIndex { get; set; }
			public int X { get; set; }
			public int Y { get; set; }
			public int SignatureType { get; set; }
			public int FontSize { get; set; }
			public string FontName { get; set; }
			public string Value { get; set; }
			public string Name { get; set; }
			public string DateFormat { get; set; }
			public string DependsOnId { get; set; }
		}

		/// <summary>
		/// A null or empty expected version never matches, even when the current version is also
		/// null.
		/// </summary>
		public static bool MatchesViewedVersion(Guid? expectedVersion, Guid? currentVersion)
		{
			return expectedVersion.HasValue && expectedVersion.Value != Guid.Empty &&
				expectedVersion == currentVersion;
		}

		public static bool TryFormatDate(DateTime now, string format, out string value)
		{
			value = null;
			// A null format counts as empty, passes this cap and then uses the default pattern.
			if ((format ?? string.Empty).Length > 10) return false;
			try
			{
				value = now.ToString(string.IsNullOrEmpty(format) ? "MM/dd/yyyy" : format, CultureInfo.CurrentCulture);
				// On a false result here, value still holds the formatted text; only a
				// FormatException leaves it null.
				return value.Length <= 256 && BusinessObjects.Security.StringIsXssSafe(value);
			}
			catch (FormatException)
			{
				return false;
			}
		}

		public static bool TryGetDatePreview(bool maySignNow, DateTime now, string format,
			string savedValue, out string value)
		{
			value = savedValue;
			// When the signer may not sign now, the saved value is kept and the result is true;
			// otherwise it is replaced by the freshly formatted date.
			return !maySignNow || TryFormatDate(now, format, out value);
		}

		public static IDictionary<string, string> GetDatePreviews(DateTime now)
		{
			var previews = new Dictionary<string, string>(StringComparer.Ordinal);
			foreach (string format in new[] { "MM/dd/yyyy", "dd/MM/yyyy", "yyyy/MM/dd" })
			{
				// A format that fails the length or safety check is left out instead of failing
				// the whole map.
				if (TryFormatDate(now, format, out string value)) previews.Add(format, value);
			}
			return previews;
		}

		/// <summary>
		/// Returns true only when every expected zero-based page is present exactly once.
		/// </summary>
		public static bool HasCompletePreviewPages(int expectedPages, ICollection<int> pageNumbers)
		{
			return expectedPages > 0 && pageNumbers != null && pageNumbers.Count == expectedPages &&
				Enumerable.Range(0, expectedPages).All(pageNumbers.Contains);
		}

		public static bool TryPrepare(IEnumerable<Slot> savedSlots, IList<Change> changes,
			IList<SignatureDefinitionLayout.PageSize> pages, ICollection<Guid> foreignSlotIds,
			int? minimumRequired, DateTime now, out IList<Slot> proposedSlots, out string error)
		{
			var saved = (savedSlots ?? Enumerable.Empty<Slot>()).ToList();
			// Duplicate saved identifiers are rejected here because the ToDictionary call below
			// would otherwise throw.
			if (saved.Count > MaximumSlots || (changes != null && changes.Count > MaximumSlots) ||
				pages == null || pages.Count == 0 || saved.Any(slot => slot == null || slot.Id == Guid.Empty) ||
				saved.Select(slot => slot.Id).Distinct().Count() != saved.Count)
			{
				return Reject("The signing locations are invalid. Reload the signing page.",
					out proposedSlots, out error);
			}
			var result = saved.ToDictionary(slot => slot.Id, slot => slot.Copy());
			var submittedIds = new HashSet<Guid>();
			foreach (var change in changes ?? new Change[0])
			{
				Guid id;
				// An identifier may appear only once per submission and may not belong to another
				// signer's slots.
				if (change == null || !Guid.TryParse(change.Id, out id) || id == Guid.Empty ||
					!submittedIds.Add(id) || (foreignSlotIds != null && foreignSlotIds.Contains(id)))
				{
					return Reject("Each submitted signature must have its own valid identifier for this signer.",
						out proposedSlots, out error);
				}

				Slot slot;
				// An unknown identifier starts a new slot with default values (type 0, font size
				// 0, no font), so the checks below reject it unless the change supplies valid
				// ones.
				if (!result.TryGetValue(id, out slot)) result[id] = slot = new Slot { Id = id };
				// A locked slot keeps its position, type, size, name and link; only the font, date
				// format and value from the change apply.
				if (!slot.LocationIsLocked)
				{
					slot.DependsOnId = null;
					if (!string.IsNullOrEmpty(change.DependsOnId))
					{
						Guid dependsOnId;
						if (!Guid.TryParse(change.DependsOnId, out dependsOnId))
							return Reject("A signature link is invalid. Reload the signing page.",
								out proposedSlots, out error);
						slot.DependsOnId = dependsOnId;
					}
					slot.PageIndex = change.PageIndex;
					slot.X = change.X;
					slot.Y = change.Y;
					slot.SignatureType = change.SignatureType;
					slot.FontSize = change.FontSize;
					slot.Name = change.Name;

				}
				// A null font or date format keeps the earlier setting, but Value is always
				// overwritten, even with null.
				if (change.FontName != null) slot.FontName = change.FontName;
				if (change.DateFormat != null) slot.DateFormat = change.DateFormat;
				slot.Value = change.Value;
			}

			// A null change list deletes nothing, while an empty list deletes every unlocked slot.
			if (changes != null)
			{
				// An omitted slot is deleted, but locked locations are kept.
				foreach (var id in result.Values.Where(slot => !slot.LocationIsLocked &&
					!submittedIds.Contains(slot.Id)).Select(slot => slot.Id).ToArray())
					result.Remove(id);
			}
			// A null minimum means at least one slot; a negative minimum is rejected outright.
			if (result.Count > MaximumSlots || minimumRequired < 0 || result.Count < (minimumRequired ?? 1))
				return Reject("Add the required number of signatures before submitting.", out proposedSlots, out error);

			foreach (var slot in result.Values)
			{
				// Coordinates must lie inside the page, from zero up to but not including its
				// width and height.
				if (slot.PageIndex < 0 || slot.PageIndex >= pages.Count || pages[slot.PageIndex] == null ||
					slot.X < 0 || slot.Y < 0 || slot.X >= pages[slot.PageIndex].Width ||
					slot.Y >= pages[slot.PageIndex].Height)
				{
					return Reject("A signature is outside its document page. Move it onto the page before signing.",
						out proposedSlots, out error);
				}
				if (slot.SignatureType < 0 || slot.SignatureType > 4 || slot.FontSize < 1 ||
					slot.FontSize > 1000 || !PdfGeneration.CustomScriptFontNames.Contains(slot.FontName))
				{
					return Reject("Choose a supported signature type, font and text size.",
						out proposedSlots, out error);
				}
				if ((slot.Name ?? string.Empty).Length > 50 || !BusinessObjects.Security.StringIsXssSafe(slot.Name ?? string.Empty))
					return Reject("Signature names allow up to 50 safe characters.", out proposedSlots, out error);
				string generatedDate;
				if (!TryFormatDate(now, slot.DateFormat, out generatedDate))
				{
					return Reject("Choose a valid date format of up to 10 characters.",
						out proposedSlots, out error);
				}
				// Type 3 fields always take the server-generated date, whatever value was
				// submitted.
				if (slot.SignatureType == 3) slot.Value = generatedDate;
			}
			// A field may be linked only to a signature or initials; links are validated for every slot.
			var acyclicSlots = new HashSet<Guid>();
			// Walks each link chain, for example A to B to A: the path holds A and B, so adding A
			// again fails and the submission is rejected as circular.
			foreach (var vertex in result.Values)
			{
				var path = new HashSet<Guid>();
				Slot current = vertex;
				while (!acyclicSlots.Contains(current.Id))
				{
					if (!path.Add(current.Id))
						return Reject("Linked fields must not contain circular links.",
							out proposedSlots, out error);
					if (!current.DependsOnId.HasValue) break;
					// A link target must exist in the merged set and have type 0 or 1.
					if (!result.TryGetValue(current.DependsOnId.Value, out current) || current.SignatureType > 1)
						return Reject("Linked fields must refer to this signer's signature or initials without circular links.",
							out proposedSlots, out error);
				}
				// Slots on a finished chain are remembered, so later walks stop as soon as they
				// reach one.
				acyclicSlots.UnionWith(path);
			}
			foreach (var slot in result.Values)
			{
				// Link targets are type 0 or 1, which this loop never rewrites, so the copied
				// value does not depend on iteration order.
				if (slot.SignatureType == 2 && slot.DependsOnId != null)
					slot.Value = result[slot.DependsOnId.Value].Value;
				if (string.IsNullOrWhiteSpace(slot.Value) || slot.Value.Length > 256 || !BusinessObjects.Security.StringIsXssSafe(slot.Value))
					return Reject("Fill every signature with safe text of up to 256 characters.",
						out proposedSlots, out error);
				// For example, the value " AB " trims to length 2 and passes, while "A" or "ABCD"
				// fails.
				if (slot.SignatureType == 1 && (slot.Value.Trim().Length < 2 || slot.Value.Trim().Length > 3))
					return Reject("Initials must contain two or three characters.", out proposedSlots, out error);
			}

			proposedSlots = result.Values.ToList();
			error = null;
			return true;
		}

		/// <summary>
		/// Failures return an empty list rather than null.
		/// </summary>
		private static bool Reject(string message, out IList<Slot> proposedSlots, out string error)
		{
			proposedSlots = new Slot[0];
			error = message;
			return false;
		}
	}
}
