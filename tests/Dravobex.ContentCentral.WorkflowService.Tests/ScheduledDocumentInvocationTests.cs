/*
 * Drives ScheduledDocumentInvocation.Run with delegates in place of the database. One delegate
 * opens a batch over a chunk of ids, one says whether the batch's definition is still current, one
 * checks membership, one processes a document and returns its outcome, and the last says whether
 * the run may go on. Batch records its ids and whether it was disposed, so the asserts can check
 * chunk sizes and cleanup alongside the counters in the returned summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Dravobex.ContentCentral.WorkflowService.Tests
{
	/// <summary>
	/// How a scheduled document-age occurrence walks its discovered documents.
	/// </summary>
	public class ScheduledDocumentInvocationTests
	{
		/// <summary>
		/// Current stands for whether the definition behind the batch is unchanged; the third test
		/// makes it false for every batch after the first.
		/// </summary>
		private sealed class Batch : IDisposable
		{
			public readonly List<Guid> Ids;
			public bool Current = true;
			public bool Disposed;
			public Batch(IList<Guid> ids) { Ids = ids.ToList(); }
			public void Dispose() { Disposed = true; }
		}

		private static List<Guid> Documents(int count)
		{
			return Enumerable.Range(0, count).Select(i => Guid.NewGuid()).ToList();
		}

		[Fact]
		public void EveryDocumentIsOfferedOnceInBatchesOfAtMostAHundred()
		{
			List<Guid> ids = Documents(250);
			// Inserting a second copy of the fourth id gives 251 entries with one duplicate:
			// chunks of 100, 100 and 51, but only 250 distinct documents to process.
			ids.Insert(120, ids[3]);
			var batches = new List<Batch>();
			var processed = new List<Guid>();

			ScheduledDocumentRunSummary summary = ScheduledDocumentInvocation.Run(
				ids,
				chunk => { var batch = new Batch(chunk); batches.Add(batch); return batch; },
				batch => batch.Current,
				(batch, id) => batch.Ids.Contains(id),
				(batch, id) => { processed.Add(id); return id == ids[7] ? ScheduledDocumentOutcome.Busy : ScheduledDocumentOutcome.Completed; },
				() => true);

			Assert.Equal(new[] { 100, 100, 51 }, batches.Select(b => b.Ids.Count));
			Assert.All(batches, b => Assert.True(b.Disposed));
			Assert.Equal(250, processed.Distinct().Count());
			Assert.Equal(250, processed.Count);
			// MembershipVisited counts all 251 entries and UniqueAttempted counts 250; the gap is
			// the one skipped duplicate, and the single Busy outcome for ids[7] does not end the
			// run.
			Assert.Equal(251, summary.MembershipVisited);
			Assert.Equal(250, summary.UniqueAttempted);
			Assert.Equal(1, summary.SkippedDuplicates);
			Assert.Equal(1, summary.Busy);
			Assert.Equal(0, summary.Unvisited);
			Assert.False(summary.DefinitionChanged);
		}

		[Fact]
		public void AnAbortOrAStopRequestOrAChangedRuleEndsTheRunAndLeavesTheRestUnvisited()
		{
			List<Guid> ids = Documents(150);
			ScheduledDocumentRunSummary aborted = ScheduledDocumentInvocation.Run(
				ids, chunk => new Batch(chunk), batch => true, (batch, id) => true,
				(batch, id) => id == ids[9] ? ScheduledDocumentOutcome.Aborted : ScheduledDocumentOutcome.Yielded,
				() => true);
			// ids[9] is the tenth document: the nine before it yield, it aborts, and the remaining
			// 140 of the 150 are never visited.
			Assert.Equal(1, aborted.Aborted);
			Assert.Equal(9, aborted.Yielded);
			Assert.Equal(140, aborted.Unvisited);

			int allowed = 120;
			// The continue check allows 120 calls and then refuses; the test only requires that
			// some documents go unvisited and that visited plus unvisited still adds up to 150.
			ScheduledDocumentRunSummary stopped = ScheduledDocumentInvocation.Run(
				ids, chunk => new Batch(chunk), batch => true, (batch, id) => true,
				(batch, id) => ScheduledDocumentOutcome.Completed,
				() => allowed-- > 0);
			Assert.True(stopped.Unvisited > 0);
			Assert.Equal(150, stopped.MembershipVisited + stopped.Unvisited);

			int opened = 0;
			// Only the first batch opened is current, so its 100 documents are processed and the
			// run stops when the second batch reports a changed definition, leaving 50 unvisited.
			ScheduledDocumentRunSummary changed = ScheduledDocumentInvocation.Run(
				ids, chunk => new Batch(chunk) { Current = ++opened == 1 }, batch => batch.Current, (batch, id) => true,
				(batch, id) => ScheduledDocumentOutcome.Completed,
				() => true);
			Assert.True(changed.DefinitionChanged);
			Assert.Equal(100, changed.UniqueAttempted);
			Assert.Equal(50, changed.Unvisited);
		}
	}
}
