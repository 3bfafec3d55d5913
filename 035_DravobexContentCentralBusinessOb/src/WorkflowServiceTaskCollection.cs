/*
 * Entity collection over the workflow service task table, with raw SQL helpers that purge or load
 * tasks created before a cutoff. Each helper builds a text statement whose column names come from
 * the metadata in brackets. It binds the cutoff (current UTC time minus the given span), the
 * completion flag and any task type filter as named parameters, then runs the statement through
 * the collection's Load. The rest wires up the dynamic query: one lazily built query object is
 * shared by GetDynamicQuery and Query, cleared by QueryReset and replaced by Load(query). Typed
 * wrappers cover enumeration, lookup and adding rows.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;
    using System.Xml.Serialization;

    /// <summary>
    /// Encapsulates the 'WorkflowServiceTask' table
    /// </summary>

	[Serializable]
	[XmlType("WorkflowServiceTaskCollection")]
	public class WorkflowServiceTaskCollection : esWorkflowServiceTaskCollection, IEnumerable<WorkflowServiceTask>
	{
        /// <summary>
        /// Deletes rows created before the cutoff whose completion flag equals taskComplete; when
        /// excludeTaskType is non-empty, rows of that task type are kept. Returns whatever Load
        /// reports for the statement.
        /// </summary>
        public static bool DeleteExpired(bool taskComplete, TimeSpan expiration, string excludeTaskType = null)
        {
            WorkflowServiceTaskCollection coll = new WorkflowServiceTaskCollection();
            StringBuilder semantics = new StringBuilder();
            semantics.AppendFormat("DELETE {0} FROM {0}", coll.es.Source);
            semantics.AppendFormat(" WHERE [{0}].[{1}] < @expiration", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc);
            semantics.AppendFormat(" AND [{0}].[{1}] = @completed", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.TaskComplete);
            if(!string.IsNullOrEmpty(excludeTaskType))
            {
                semantics.AppendFormat(" AND [{0}].[{1}] <> @excludeTaskType", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.Task);
            }

            esParameters ps = new esParameters();
            // Worked example: with a span of 2 hours at 14:00 UTC the parameter is 12:00 UTC, so
            // only rows created strictly before 12:00 UTC match.
            ps.Add("expiration", DateTime.UtcNow.Subtract(expiration));
            ps.Add("completed", taskComplete);
            // The same non-empty test guards both the filter clause and its parameter, so
            // @excludeTaskType is bound exactly when the SQL refers to it.
            if (!string.IsNullOrEmpty(excludeTaskType))
            {
                ps.Add("excludeTaskType", excludeTaskType);
            }

            return coll.Load(EntitySpaces.Interfaces.esQueryType.Text, semantics.ToString(), ps);
        }

        /// <summary>
        /// Like DeleteExpired, but it keeps only one task type instead of excluding one; taskType
        /// is bound without any emptiness check.
        /// </summary>
        public static bool DeleteExpiredByTaskType(bool taskComplete, TimeSpan expiration, string taskType)
        {
            WorkflowServiceTaskCollection coll = new WorkflowServiceTaskCollection();
            StringBuilder semantics = new StringBuilder();
            semantics.AppendFormat("DELETE {0} FROM {0}", coll.es.Source);
            semantics.AppendFormat(" WHERE [{0}].[{1}] < @expiration", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc);
            semantics.AppendFormat(" AND [{0}].[{1}] = @completed", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.TaskComplete);
            semantics.AppendFormat(" AND [{0}].[{1}] = @taskType", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.Task);

            esParameters ps = new esParameters();
            ps.Add("expiration", DateTime.UtcNow.Subtract(expiration));
            ps.Add("completed", taskComplete);
            ps.Add("taskType", taskType);

            return coll.Load(EntitySpaces.Interfaces.esQueryType.Text, semantics.ToString(), ps);
        }

        /// <summary>
        /// Selects the same rows that DeleteExpiredByTaskType would remove, and returns the
        /// collection even when Load reports that no rows were found.
        /// </summary>
        public static WorkflowServiceTaskCollection LoadExpiredByTaskType(bool taskComplete, TimeSpan expiration, string taskType)
        {
            WorkflowServiceTaskCollection coll = new WorkflowServiceTaskCollection();
            StringBuilder semantics = new StringBuilder();
            semantics.AppendFormat("SELECT * FROM {0}", coll.es.Source);
            semantics.AppendFormat(" WHERE [{0}].[{1}] < @expiration", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc);
            semantics.AppendFormat(" AND [{0}].[{1}] = @completed", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.TaskComplete);
            semantics.AppendFormat(" AND [{0}].[{1}] = @taskType", coll.es.Source, WorkflowServiceTaskMetadata.ColumnNames.Task);
            
            esParameters ps = new esParameters();
            ps.Add("expiration", DateTime.UtcNow.Subtract(expiration));
            ps.Add("completed", taskComplete);
            ps.Add("taskType", taskType);

            coll.Load(EntitySpaces.Interfaces.esQueryType.Text, semantics.ToString(), ps);
            return coll;
        }

		#region ListDictionary Conversions

		/// <summary>
		/// Copies each entity reference into a new list, so adding to or removing from the list
		/// leaves the collection unchanged.
		/// </summary>
		public static implicit operator List<WorkflowServiceTask>(WorkflowServiceTaskCollection coll)
		{
			List<WorkflowServiceTask> list = new List<WorkflowServiceTask>();
			
			foreach(WorkflowServiceTask rec in coll)
			{
				list.Add(rec);
			}
			
			return list;
		}
		#endregion
		
		#region Database Schema Metadata

		override protected IMetadata Meta
		{
			get { return WorkflowServiceTaskMetadata.Meta(); }
		}

		#endregion

		public WorkflowServiceTaskCollection()
		{
		}

		/// <summary>
		/// Creates the query on first use and initializes it with InitQuery; the Query property
		/// does the same, so both work on the one instance held in the query field.
		/// </summary>
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkflowServiceTaskQuery();
				InitQuery(query);
			}
			return this.query;
		}

		// Override in the case that you want to manipulate the row or change the derived table type.
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			// Builds the typed entity for each data row that the collection holds.
			return new WorkflowServiceTask(row);
		}
		
		// Override in the case that you want to create a derived entity type.
		protected override esEntity CreateEntity()
		{
			return new WorkflowServiceTask();
		}

		#region Query Logic
		/// <summary>
		/// Excluded from serialization, so a deserialized collection starts with no query and
		/// builds a fresh one on first access.
		/// </summary>
		[NonSerialized]
        private WorkflowServiceTaskQuery query;
		
		/// <remarks>
		/// Used for Dynamic Query API support.
		/// </remarks>
		/// <returns>WorkflowServiceTaskQuery</returns>
		[System.ComponentModel.Browsable(false)]
		public WorkflowServiceTaskQuery Query
		{
			get
			{
				if(query == null)
				{
                    query = new WorkflowServiceTaskQuery();
					InitQuery(query);
				}
				
				return query;
			}
		}
	#region QueryReset
	/// <summary>
	/// QueryReset
	/// </summary>
	/// <remarks>
	/// Resets the WorkflowServiceTaskQuery. Useful when you need to requery
	/// the object.
	/// </remarks>
	public void QueryReset()
	{
		// Clearing the field makes the next Query or GetDynamicQuery access create and initialize
		// a new query, which drops any Where clauses set earlier.
		this.query = null;
	}
	#endregion
		
	#region Load
	/// <summary>
	/// Load
	/// </summary>
	/// <remarks>
	/// Loads the current object with a call the the stored procedure
	/// 'WorkflowServiceTaskCollection_Load'.
	/// </remarks>
	/// <returns>Success or failure.</returns>
	/// <param name="query">A WorkflowServiceTaskQuery object with a Where clause set.</param>
    public bool Load(WorkflowServiceTaskQuery query)
    {
        // The caller's query replaces any existing one and is initialized before loading; Query
        // then returns this same instance because the field is no longer null.
        this.query = query;
        InitQuery(this.query);
        return Query.Load();
    }
    #endregion		
		
		#region IEnumerable<WorkflowServiceTask> Members

		IEnumerator<WorkflowServiceTask> IEnumerable<WorkflowServiceTask>.GetEnumerator()
		{
			IEnumerable iterator = this;
			IEnumerator enumerator = iterator.GetEnumerator();
			while( enumerator.MoveNext() )
            {
            	// For any element that is not a WorkflowServiceTask, the as cast yields null
            	// instead of throwing.
            	yield return enumerator.Current as WorkflowServiceTask;
            }
		}

		#endregion

		#endregion
		
		#region WorkflowServiceTask FindByPrimaryKey

        /// <summary>
        /// Finds a WorkflowServiceTask by its primary key.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>WorkflowServiceTask.</returns>
        public WorkflowServiceTask FindByPrimaryKey(Guid id)
        {
            // Returns null when the base lookup finds nothing or finds an entity of another type.
            return base.FindByPrimaryKey(id) as WorkflowServiceTask;
        }
		#endregion
		
		#region AddNew
		/// <summary>
		///		Adds a new row to the WorkflowServiceTaskCollection collecton.
		/// </summary>
		/// <returns>Reference to the newly added row.</returns>
		public WorkflowServiceTask AddNew()
		{
			WorkflowServiceTask entity = base.AddNewEntity() as WorkflowServiceTask;
			
			return entity;
		}

		#endregion
	}
}
