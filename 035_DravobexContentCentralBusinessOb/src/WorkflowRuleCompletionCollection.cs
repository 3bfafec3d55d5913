using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of <see cref="WorkflowRuleCompletion"/> objects.
	/// </summary>
	[Serializable]
	[XmlType("WorkflowRuleCompletionCollection")]
	public class WorkflowRuleCompletionCollection : esWorkflowRuleCompletionCollection, IEnumerable<WorkflowRuleCompletion>
	{
		private WorkflowRuleCompletionQuery query;

		#region Static Methods
		/// <summary>
		/// DATEADD takes its date part as a bare keyword that cannot be bound as a parameter, so
		/// the interval is spliced into the SQL text and must first match one of these names,
		/// compared without regard to case.
		/// </summary>
		private static readonly HashSet<string> ValidDateParts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"year", "yy", "yyyy", "quarter", "qq", "q", "month", "mm", "m",
			"dayofyear", "dy", "y", "day", "dd", "d", "week", "wk", "ww",
			"weekday", "dw", "w", "hour", "hh", "minute", "mi", "n",
			"second", "ss", "s", "millisecond", "ms", "microsecond", "mcs",
			"nanosecond", "ns"
		};

		/// <summary>
		///	Iterates a collection of WorkflowRuleCompletion objects to see if they are all cleared for workflow
		/// </summary>
		public static int CheckForClearedWorkflowRuleCompletion(Guid workflowRuleId, DateTime processDateTime, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			// Created only to read the table name from es.Source and to run raw SQL on its
			// connection; it never holds any rows.
			WorkflowRuleCompletionCollection coll = new WorkflowRuleCompletionCollection();

			//Get the "count" of those that HAVE PROCESSED
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
			sb.AppendFormat(" WHERE [{0}].[{1}] = @workflowRuleId", coll.es.Source , WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);

			esParameters parms = new esParameters();
			parms.Add("workflowRuleId", workflowRuleId);
			// The first count has no time filter, so it tells whether this rule has any completion
			// rows at all.
			int currentWindowCompletionCount = (int)coll.ExecuteScalar(esQueryType.Text, sb.ToString(), parms);

			//If none have processed, return 1
			if (currentWindowCompletionCount == 0)
			{
				// A rule with no completions yet counts as cleared, so any positive result means
				// processing may go ahead.
				return 1;
			}

			// The check comes after the first count, so a rule with no completions returns 1 even
			// when the date part is null or invalid.
			if (scheduleResetIntervalAsDatePart == null || !ValidDateParts.Contains(scheduleResetIntervalAsDatePart))
			{
				// Only reached when rows exist, which stops a bad interval from being written into
				// the DATEADD text below.
				throw new ArgumentException("Invalid date part.", "scheduleResetIntervalAsDatePart");
			}

			//Count those whose reset window has elapsed
			sb = new StringBuilder();
			sb.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);
			// A row counts once its window has run out, that is when processDateTime is on or
			// after ModifiedUtc plus the multiplier in date-part units. With "hh", 4 and a
			// ModifiedUtc of 10:00, the row counts from 14:00 onwards. The multiplier is written
			// in as an int, so it can only form a number in the SQL text.
			sb.AppendFormat(" WHERE [{0}].[{1}] = @workflowRuleId" +
							" AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])",
				coll.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, scheduleResetIntervalAsDatePart, scheduleResetMultiplier, WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);

			parms = new esParameters();
			parms.Add("workflowRuleId", workflowRuleId);
			// processDateTime is compared with a column named ModifiedUtc, so it should be given
			// in the same time base.
			parms.Add("processDateTime", processDateTime);
			int previousWindowCompletionCount = (int) coll.ExecuteScalar(esQueryType.Text, sb.ToString(), parms);

			// Zero here means rows exist but none of their windows have run out yet.
			return previousWindowCompletionCount;
		}
		#endregion

		#region Bulk Delete
		/// <summary>
		/// Removes every completion row for the rule, whatever the document.
		/// </summary>
		public static void DeleteByWorkflowRuleId(Guid workflowRuleId)
		{
			WorkflowRuleCompletionCollection coll = new WorkflowRuleCompletionCollection();
			
			StringBuilder sb = new StringBuilder();
			// The repeated FROM is the T-SQL DELETE ... FROM form. With a single table it deletes
			// the same rows as a plain DELETE and keeps the layout used by the joined delete
			// below.
			sb.AppendFormat("DELETE FROM [{0}]", coll.es.Source);
			sb.AppendFormat(" FROM [{0}]", coll.es.Source);
			sb.AppendFormat(" WHERE [{0}].[{1}] = @workflowRuleId", coll.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
						
			esParameters parms = new esParameters();
			parms.Add("workflowRuleId", workflowRuleId);
			coll.ExecuteNonQuery(esQueryType.Text, sb.ToString(), parms);
		}

		/// <summary>
		/// Deletes only the completions for this document whose rule is linked, through
		/// WorkflowRuleTrigger, to a trigger of the given approval process.
		/// </summary>
		public static void DeleteByApprovalProcessAndDocument(Guid approvalProcessId, Guid docId)
		{
			WorkflowRuleCompletionCollection coll = new WorkflowRuleCompletionCollection();
			// These instances are built only to read their table names for the joins.
			WorkflowRuleTrigger wrt = new WorkflowRuleTrigger();
			WorkflowTrigger wt = new WorkflowTrigger();
			
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("DELETE FROM [{0}]", coll.es.Source);
			sb.AppendFormat(" FROM [{0}]", coll.es.Source);

			// If a rule is linked to several matching triggers, the join yields its row more than
			// once, but each completion is still deleted only once.
			sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", wrt.es.Source, coll.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId);
			sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", wt.es.Source, wrt.es.Source, WorkflowRuleTriggerMetadata.ColumnNames.WorkflowTriggerId, WorkflowTriggerMetadata.ColumnNames.Id);
			sb.AppendFormat(" WHERE [{0}].[{1}] = @approvalProcessId", wt.es.Source, WorkflowTriggerMetadata.ColumnNames.ApprovalProcessId);
            // Without this document filter, the delete would clear the completions of every
            // document for the approval process.
            sb.AppendFormat("  AND [{0}].[{1}] = @docId", coll.es.Source, WorkflowRuleCompletionMetadata.ColumnNames.DocumentId);

			esParameters parms = new esParameters();
            parms.Add("docId", docId);
			parms.Add("approvalProcessId", approvalProcessId);
			coll.ExecuteNonQuery(esQueryType.Text, sb.ToString(), parms);
		}
		#endregion

		#region Generate ToList
		/// <summary>
		/// Converts to a generic .NET List object
		/// </summary>
		public static implicit operator List<WorkflowRuleCompletion>(WorkflowRuleCompletionCollection coll)
		{
			List<WorkflowRuleCompletion> list = new List<WorkflowRuleCompletion>();
			
			// The enumerator uses an "as" cast, so an entry that is not a WorkflowRuleCompletion
			// is added as null.
			foreach (WorkflowRuleCompletion emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		#endregion
				
		#region Housekeeping methods
		/// <summary>
		/// Gets and sets the EntitySpaces metadata related to this entity.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return WorkflowRuleCompletionMetadata.Meta();
			}
		}

		/// <summary>
		/// Gets and sets the EntitySpaces dynamic query related to this entity which enables runtime
		/// inspection and manipulation of query details.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			// The query is built lazily and kept, so filters added through Query pile up until
			// QueryReset is called.
			if(this.query == null)
			{
				this.query = new WorkflowRuleCompletionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
	
		/// <summary>
		/// Should called internally usually by Dynamic Query, but hidden for simplicity.  Allows you to programatically
		/// create an <see cref="WorkflowRuleCompletion"/> object and pass in your own <see cref="System.Data.DataRow"/> object.
		/// </summary>
		/// <param name="row">A populated row from the a table.</param>
		/// <returns></returns>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkflowRuleCompletion(row);
		}

		/// <summary>
		/// Creates a new <see cref="WorkflowRuleCompletion"/> object.
		/// </summary>
		protected override esEntity CreateEntity()
		{
			return new WorkflowRuleCompletion();
		}
		#endregion
		
		#region Query Logic
		[BrowsableAttribute( false )]
		public WorkflowRuleCompletionQuery Query
		{
			get 
			{
				if(this.query == null)
				{
					this.query = new WorkflowRuleCompletionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Resets the current query object to null so a new one is created
		/// on the next request.
		/// 
		/// Useful when you want to change query parameters on a subsequent 
		/// query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
				
		/// <summary>
		/// Loads this collection with the given query.
		/// </summary>
		public bool Load(WorkflowRuleCompletionQuery query)
		{
			// The query passed in replaces any stored one and is bound to this collection before
			// it loads.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		#endregion
	
		#region IEnumerable<WorkflowRuleCompletion> Members
	
		System.Collections.Generic.IEnumerator<WorkflowRuleCompletion> System.Collections.Generic.IEnumerable<WorkflowRuleCompletion>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
	
	
			while (enumerator.MoveNext())
			{
				// Wraps the non-generic enumerator. Entries of another type come out as null
				// rather than throwing.
				yield return enumerator.Current as WorkflowRuleCompletion;
			}
		}
	
		#endregion
	
		#region Casting Logic
		public new WorkflowRuleCompletion AddNew()
		{
			WorkflowRuleCompletion entity = base.AddNewEntity() as WorkflowRuleCompletion;		
			return entity;
		}
		
		public new WorkflowRuleCompletion FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkflowRuleCompletion;
		}
		#endregion
	}
}
