/*
 * Loads and purges audit log rows. Event paging runs two queries built by the same
 * ApplyEventFilter: a scalar count on a separate collection, then the page load on this
 * collection's own Query. Purging first reads every distinct DomainUserName and Action pair, then
 * deletes older rows for each pair in batches of 50 until a batch removes nothing. In both purge
 * steps a SqlException whose Number matches the value the code names lockingViolation is
 * swallowed; any other SqlException is rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("LogEntryCollection")]
	public class LogEntryCollection : esLogEntryCollection, System.Collections.Generic.IEnumerable<LogEntry>
	{
		/// <summary>
		/// Key of one purge partition, copied from one row of the SELECT DISTINCT result.
		/// </summary>
		private struct DomainUserNameAndAction
		{
			public string DomainUserName;
			public string Action;
		}
		// Load one page of events; reuses the same filter as CountEvents so the page and total stay in sync.
		public bool LoadEventsPage(string action, Guid? userId, DateTime? fromUtc, DateTime? toUtc, bool sortByAction, bool descending, int pageNumber, int pageSize, out int totalCount)
		{
			// Out-of-range paging values are clamped, not rejected: pageNumber 0 with pageSize 25
			// loads the first 25 rows, and a pageSize of -3 becomes 1.
			if (pageNumber < 1) { pageNumber = 1; }
			if (pageSize < 1) { pageSize = 1; }
			// When the count is zero no page query runs, the collection stays unloaded and false
			// is returned.
			totalCount = CountEvents(action, userId, fromUtc, toUtc);
			if (totalCount == 0)
			{
				return false;
			}
			// The filter and ordering are added to whatever this.Query already holds, so a reused
			// collection keeps earlier conditions unless QueryReset is called first.
			ApplyEventFilter(this.Query, action, userId, fromUtc, toUtc);
			EntitySpaces.Interfaces.esQueryItem sortColumn = sortByAction ? this.Query.Action : this.Query.CreatedUtc;
			this.Query.OrderBy(new EntitySpaces.Interfaces.esOrderByItem[] { descending ? sortColumn.Descending : sortColumn.Ascending });
			this.Query.es.PageNumber = pageNumber;
			this.Query.es.PageSize = pageSize;
			return this.Query.Load();
		}

		// Total rows matching the event filter, for the pager.
		private static int CountEvents(string action, Guid? userId, DateTime? fromUtc, DateTime? toUtc)
		{
			// A fresh collection keeps the count free of this collection's ordering and paging
			// settings.
			LogEntryCollection lec = new LogEntryCollection();
			ApplyEventFilter(lec.Query, action, userId, fromUtc, toUtc);
			lec.Query.es.CountAll = true;
			return (int)lec.Query.ExecuteScalar();
		}

		// Shared filter used by both the count and the page query so the two always match.
		private static void ApplyEventFilter(LogEntryQuery q, string action, Guid? userId, DateTime? fromUtc, DateTime? toUtc)
		{
			if (!string.IsNullOrEmpty(action) && action != "All")
			{
				// Any Action containing Capture matches, so PreCapture and names such as
				// CaptureZonal are included along with Capture.
				if (action == "AllCapture")
				{
					q.Where(q.Action.Like("%" + LogEntry.ActionType.Capture.ToString() + "%"));
				}
				else
				{
					// Other actions are prefix matches: CheckIn also returns CheckInUndo and
					// CheckInForce rows.
					q.Where(q.Action.Like(action + "%"));
				}
			}
			if (userId != null)
			{
				q.Where(q.UserId.Equal(userId.Value));
			}
			if (fromUtc != null)
			{
				q.Where(q.CreatedUtc.GreaterThanOrEqual(fromUtc.Value));
			}
			if (toUtc != null)
			{
				// The range is half-open: fromUtc is included and toUtc excluded, so back-to-back
				// ranges never count a row twice.
				q.Where(q.CreatedUtc.LessThan(toUtc.Value));
			}
		}

		// Purges audit rows older than the retention cutoff in small batches so purging
		// a large backlog holds short table locks instead of one long lock that blocks live inserts.
		public static int DeleteOlderThan(DateTime dtUtc)
		{
			int totalDeleted = 0;
			LogEntryCollection lec = new LogEntryCollection();

			// Each DomainUserName / Action combination is purged separately, 50 rows at a time,
			// with a low deadlock priority so the purge is the one chosen as a deadlock victim.
			string sqlForPartitions = string.Format(
"SET DEADLOCK_PRIORITY -10\r\n\r\nDELETE TOP(50) FROM [{0}] WHERE [{1}] = @domainUserName AND [{2}] = @action AND [{3}] < @dtPurge",
					lec.es.Source,
					LogEntryMetadata.ColumnNames.DomainUserName,
					LogEntryMetadata.ColumnNames.Action,
					LogEntryMetadata.ColumnNames.CreatedUtc);
			// The same parameter set serves every partition; only domainUserName and action are
			// overwritten per pass, while dtPurge stays the cutoff.
			EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
			esParams.Add("domainUserName", "");
			esParams.Add("action", "");
			esParams.Add("dtPurge", dtUtc);

			// Get the matching DomainUserName / Action combinations
			DomainUserNameAndAction[] domainUserNameAndActions = GetDistinctDomainUserNameAndActions();
			foreach (DomainUserNameAndAction domainUserNameAndAction in domainUserNameAndActions)
			{
				try
				{
					esParams["domainUserName"].Value = domainUserNameAndAction.DomainUserName;
					esParams["action"].Value = domainUserNameAndAction.Action;
					int deletedThisChunk;
					// The loop repeats until a batch deletes nothing: 120 old rows take batches of
					// 50, 50 and 20, then one empty batch.
					do
					{
						deletedThisChunk = lec.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sqlForPartitions, esParams);
						totalDeleted += deletedThisChunk;
					}
					while (deletedThisChunk > 0);
				}
				catch (SqlException ex)
				{
					// A locking failure abandons only the current partition. Rows already deleted
					// stay counted in totalDeleted.
					ThrowIfExceptionIsNotRegardingLocking(ex);
				}
			}
			return totalDeleted;
		}
		private static DomainUserNameAndAction[] GetDistinctDomainUserNameAndActions()
		{
			try
			{
				LogEntryCollection lec = new LogEntryCollection();
				// SELECT DISTINCT DomainUserName, Action FROM LogEntry AS t1
				string sql = string.Format(
"SET DEADLOCK_PRIORITY -10\r\n\r\nSELECT DISTINCT [{0}], [{1}] FROM [{2}] AS [t1]",
						LogEntryMetadata.ColumnNames.DomainUserName,
						LogEntryMetadata.ColumnNames.Action,
						lec.es.Source);
				lec.Load(EntitySpaces.Interfaces.esQueryType.Text, sql);

				int count = lec.Count;
				DomainUserNameAndAction[] results = new DomainUserNameAndAction[count];
				for (int i = 0; i < count; i++)
				{
					LogEntry logEntry = lec[i];
					results[i] = new DomainUserNameAndAction
					{
						DomainUserName = logEntry.DomainUserName,
						Action = logEntry.Action,
					};
				}
				return results;
			}
			catch (SqlException ex)
			{
				ThrowIfExceptionIsNotRegardingLocking(ex);
				// An empty array makes DeleteOlderThan skip every partition and return 0.
				return new DomainUserNameAndAction[0];
			}
		}
		/// <summary>
		/// A SqlException with any other Number is rethrown. A matching one returns normally, and
		/// the caller treats it as skippable.
		/// </summary>
		private static void ThrowIfExceptionIsNotRegardingLocking(SqlException ex)
		{
			int lockingViolation = 1204;
			if (ex.Number != lockingViolation)
			{
				throw ex;
			}
		}
		public LogEntryCollection() { }
		public static implicit operator List<LogEntry>(LogEntryCollection coll)
		{
			var list = new List<LogEntry>();
			foreach (LogEntry emp in coll)
				list.Add(emp);
			return list;
		}
		protected override IMetadata Meta { get { return LogEntryMetadata.Meta(); } }
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new LogEntryQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new LogEntry(row);
		}
		protected override esEntity CreateEntity()
		{
			return new LogEntry();
		}

		#region Query Logic
		private LogEntryQuery query;

		[Browsable(false)]
		public LogEntryQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new LogEntryQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(LogEntryQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion


		#region Standard Enumerators
		public LogEntry AddNew()
		{
			LogEntry entity = this.AddNewEntity() as LogEntry;

			return entity;
		}

		/// <summary>
		/// Boxes the Guid to call the base object-key lookup. The as cast yields null when the
		/// result is not a LogEntry.
		/// </summary>
		public LogEntry FindByPrimaryKey(System.Guid id)
		{
			return this.FindByPrimaryKey((object)id) as LogEntry;
		}

		/// <summary>
		/// Wraps the non-generic enumerator so foreach over IEnumerable&lt;LogEntry&gt; works. Any
		/// item that is not a LogEntry comes out as null.
		/// </summary>
		System.Collections.Generic.IEnumerator<LogEntry> System.Collections.Generic.IEnumerable<LogEntry>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;

			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as LogEntry;
			}
		}

		#endregion
	}
}
