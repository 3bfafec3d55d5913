/*
 * Models the saved value of a repeated-selection field and the rules for changing it. A value is
 * either raw legacy text or an ordered list of entries, where at most the first entry may be a
 * retained legacy segment. Each value carries a revision, a comma-joined Projection and a SHA-256
 * digest of its exact content. FieldSelectionChange checks a requested operation against the
 * caller's expected revision, builds the next value, and issues a new revision only when the
 * content actually changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// An immutable entry of a repeated-selection field value: either a literal
	/// choice or a retained legacy segment holding the complete saved content.
	/// </summary>
	public sealed class FieldSelectionEntry
	{
		public FieldSelectionEntryKind Kind { get; private set; }
		public string Value { get; private set; }

		/// <summary>
		/// Only the two named kinds are accepted, and the value must be non-empty, so every entry
		/// adds visible text to the projection.
		/// </summary>
		public FieldSelectionEntry(FieldSelectionEntryKind kind, string value)
		{
			if (kind != FieldSelectionEntryKind.Literal && kind != FieldSelectionEntryKind.RetainedLegacySegment) throw new ArgumentOutOfRangeException("kind");
			if (string.IsNullOrEmpty(value)) throw new ArgumentException("A saved selection cannot be empty.", "value");
			Kind = kind;
			Value = value;
		}
	}

	/// <summary>
	/// The revision is not part of the content: ContentEquals and the digest both ignore it.
	/// </summary>
	public sealed class FieldSelectionValue
	{
		readonly byte[] digest;
		public FieldSelectionRepresentation Representation { get; private set; }
		public Guid? Revision { get; private set; }
		public IReadOnlyList<FieldSelectionEntry> Entries { get; private set; }
		public string Projection { get; private set; }
		public string RawValue { get { return Projection; } }
		public int EntryCount { get { return Entries.Count; } }
		public int LiteralCount { get; private set; }
		public bool HasRetainedLegacy { get; private set; }
		/// <summary>
		/// Returns a copy so callers cannot change the stored hash.
		/// </summary>
		public byte[] Digest { get { return (byte[])digest.Clone(); } }

		/// <summary>
		/// A retained segment is allowed only at index 0. For example, [Retained "a,b", Literal
		/// "c"] is valid, while [Literal "c", Retained "a,b"] throws. A null entries list becomes
		/// an empty value.
		/// </summary>
		FieldSelectionValue(FieldSelectionRepresentation representation, string raw, IEnumerable<FieldSelectionEntry> entries, Guid? revision)
		{
			Representation = representation;
			Revision = revision;
			var materialized = (entries ?? Enumerable.Empty<FieldSelectionEntry>()).ToList();
			for (int i = 0; i < materialized.Count; i++)
			{
				if (materialized[i] == null) throw new ArgumentException("A selection entry is missing.", "entries");
				if (materialized[i].Kind == FieldSelectionEntryKind.RetainedLegacySegment && i != 0) throw new ArgumentException("Saved historical selections must precede confirmed selections.", "entries");
			}
			Entries = new ReadOnlyCollection<FieldSelectionEntry>(materialized);
			LiteralCount = materialized.Count(item => item.Kind == FieldSelectionEntryKind.Literal);
			HasRetainedLegacy = materialized.Count > 0 && materialized[0].Kind == FieldSelectionEntryKind.RetainedLegacySegment;
			// Joining with commas can lose information, because ["a,b"] and ["a","b"] both project
			// to "a,b". The digest therefore encodes entries one by one.
			Projection = representation == FieldSelectionRepresentation.LegacyRaw ? raw ?? string.Empty
				: string.Join(",", materialized.Select(item => item.Value));
			digest = ComputeDigest();
		}

		public static FieldSelectionValue FromRaw(string value, Guid? revision = null)
		{ return new FieldSelectionValue(FieldSelectionRepresentation.LegacyRaw, value, null, revision); }
		public static FieldSelectionValue FromEntries(IEnumerable<FieldSelectionEntry> entries, Guid? revision = null)
		{ return new FieldSelectionValue(FieldSelectionRepresentation.SelectionsV1, null, entries, revision); }
		/// <summary>
		/// Passes Projection as the raw text, which only the LegacyRaw form reads; the entry form
		/// rebuilds its projection from Entries.
		/// </summary>
		public FieldSelectionValue WithRevision(Guid? revision) { return new FieldSelectionValue(Representation, Projection, Entries, revision); }

		/// <summary>
		/// Ordinal comparison, so case and representation both matter. FromRaw("a,b") never equals
		/// FromEntries of literals "a" and "b", even though their projections match.
		/// </summary>
		public static bool ContentEquals(FieldSelectionValue left, FieldSelectionValue right)
		{
			if (ReferenceEquals(left, right)) return true;
			if (left == null || right == null || left.Representation != right.Representation || !string.Equals(left.Projection, right.Projection, StringComparison.Ordinal) || left.EntryCount != right.EntryCount) return false;
			for (int i = 0; i < left.EntryCount; i++)
				if (left.Entries[i].Kind != right.Entries[i].Kind || !string.Equals(left.Entries[i].Value, right.Entries[i].Value, StringComparison.Ordinal)) return false;
			return true;
		}

		byte[] ComputeDigest()
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new BinaryWriter(stream, Encoding.Unicode, true))
				{
					// The leading 1 is a format byte, followed by the representation, so the two
					// forms never hash alike.
					writer.Write((byte)1); writer.Write((byte)Representation);
					if (Representation == FieldSelectionRepresentation.LegacyRaw) WriteExact(writer, Projection);
					else { writer.Write(Entries.Count); for (int i = 0; i < Entries.Count; i++) { writer.Write(i); writer.Write((byte)Entries[i].Kind); WriteExact(writer, Entries[i].Value); } }
				}
				// The writer leaves the stream open and flushes when disposed, so the stream is
				// rewound before hashing.
				stream.Position = 0; using (var sha = System.Security.Cryptography.SHA256.Create()) return sha.ComputeHash(stream);
			}
		}
		static void WriteExact(BinaryWriter writer, string value)
		{
			// The length prefix makes "ab"+"c" hash differently from "a"+"bc"; characters are
			// written as raw UTF-16 code units, without encoding.
			writer.Write(value.Length);
			foreach (var character in value) writer.Write((ushort)character);
		}
	}

	public sealed class FieldSelectionConflictException : InvalidOperationException
	{
		public FieldSelectionConflictException() : base("These selections changed while you were editing. Reload the field and try again.") { }
	}

	/// <summary>
	/// Validates a complete user intent and applies it to the current value,
	/// rejecting requests made against a stale revision.
	/// </summary>
	public sealed class FieldSelectionChange
	{
		public const int MaximumLiteralCount = 10000;
		public const int MaximumNewValueCharacters = 100000;
		public string Operation { get; set; }
		public Guid? ExpectedRevision { get; set; }
		public IList<string> Items { get; set; }

		/// <summary>
		/// Items must rejoin exactly to the retained text. With a retained value of "red,blue",
		/// ["red","blue"] passes and ["red"," blue"] fails. When nothing is retained, only an empty
		/// list passes.
		/// </summary>
		public static IReadOnlyList<string> ValidateConfirmedSavedItems(FieldSelectionValue current, IList<string> items)
		{
			if (current == null) throw new ArgumentNullException("current");
			if (items == null || items.Count > MaximumLiteralCount || items.Any(string.IsNullOrEmpty))
				throw new ArgumentException("Review the saved selections before confirming them.");
			var retained = current.Representation == FieldSelectionRepresentation.LegacyRaw
				? current.Projection
				: current.Entries.FirstOrDefault(entry => entry.Kind == FieldSelectionEntryKind.RetainedLegacySegment)?.Value ?? string.Empty;
			if (!string.Equals(string.Join(",", items), retained, StringComparison.Ordinal))
				throw new ArgumentException("The reviewed choices must preserve the complete saved value.");
			return new ReadOnlyCollection<string>(items.ToArray());
		}

		public FieldSelectionValue Apply(FieldSelectionValue current)
		{
			if (current == null) throw new ArgumentNullException("current");
			// A null expectation matches only an unrevised value. Otherwise the revisions must be
			// equal, so any save made in between raises a conflict.
			if ((ExpectedRevision == null && current.Revision != null) || (ExpectedRevision != null && ExpectedRevision != current.Revision)) throw new FieldSelectionConflictException();
			if (Operation != "preserve" && Operation != "replaceAll" && Operation != "clear") throw new ArgumentException("Choose whether to keep, replace, or clear the saved selections.");
			if (Items == null) throw new ArgumentException("The selection list is required.");
			if (Items.Count > MaximumLiteralCount) throw new ArgumentException("Too many selections were submitted.");
			if (Operation == "clear" && Items.Count != 0) throw new ArgumentException("A clear request cannot also contain selections.");
			// Counts commas plus lengths and stops as soon as the limit is passed. For items of
			// lengths 4, 5 and 6 the running total is 2, then 6, 11 and 17.
			long estimated = Math.Max(0, Items.Count - 1); foreach (var value in Items) { if (string.IsNullOrEmpty(value)) throw new ArgumentException("A selection cannot be empty."); estimated += value.Length; if (estimated > MaximumNewValueCharacters) throw new ArgumentException("The submitted selections are too large. Keep the saved values and submit fewer additions."); }
			var next = new List<FieldSelectionEntry>();
			if (Operation == "preserve")
			{
				// Empty legacy text is not retained, because an entry cannot be empty. The
				// replaceAll and clear operations drop any retained segment.
				if (current.Representation == FieldSelectionRepresentation.LegacyRaw && current.Projection.Length > 0) next.Add(new FieldSelectionEntry(FieldSelectionEntryKind.RetainedLegacySegment, current.Projection));
				else if (current.HasRetainedLegacy) next.Add(current.Entries[0]);
			}
			if (Operation != "clear") next.AddRange(Items.Select(value => new FieldSelectionEntry(FieldSelectionEntryKind.Literal, value)));
			var candidate = FieldSelectionValue.FromEntries(next, current.Revision);
			// An oversized result is allowed only when nothing changed, so an unchanged preserve
			// on a value already over the limit still succeeds.
			if (candidate.Projection.Length > MaximumNewValueCharacters && !FieldSelectionValue.ContentEquals(current, candidate)) throw new ArgumentException("The complete selections are too large. The saved values have been kept.");
			// An unchanged result returns the current object with its revision. A LegacyRaw value
			// never equals the SelectionsV1 candidate, so any change to it produces a new
			// revision.
			return !FieldSelectionValue.ContentEquals(current, candidate) ? candidate.WithRevision(Guid.NewGuid()) : current;
		}
	}
}
