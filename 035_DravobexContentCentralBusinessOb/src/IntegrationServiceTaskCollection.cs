/*
 * Deletes, cancels and completes integration service task rows with hand-written SQL, and gives
 * the EntitySpaces collection its typed plumbing. The static helpers each build a throwaway
 * collection only to borrow its table name (es.Source) and run a parameterised statement through
 * it, while RecordCompletedExport runs on the instance through ExecuteNonQuery. The Query
 * property, GetDynamicQuery and Load share one lazily built query field, so filters added through
 * any of them land on the same object until QueryReset clears it. AddNew, FindByPrimaryKey, typed
 * enumeration and the List conversion cast the base collection's entities to
 * IntegrationServiceTask.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("IntegrationServiceTaskCollection")]
	public class IntegrationServiceTaskCollection : esIntegrationServiceTaskCollection, IEnumerable<IntegrationServiceTask>
	{
	    /// <summary>
	    /// Removes tasks whose CreatedUtc is earlier than now minus expiration and whose
	    /// TaskComplete equals taskComplete; for example, an expiration of seven days run at noon
	    /// UTC keeps every task created since noon seven days earlier. The method returns whatever
	    /// Load returns for the statement.
	    /// </summary>
	    public static bool DeleteExpired(bool taskComplete, TimeSpan expiration)
        {
            IntegrationServiceTaskCollection coll = new IntegrationServiceTaskCollection();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat("DELETE {0} FROM {0}", coll.es.Source);

            builder.AppendFormat(" WHERE [{0}].[{1}] < @expiration",
                coll.es.Source, IntegrationServiceTaskMetadata.ColumnNames.CreatedUtc);

            builder.AppendFormat(" AND [{0}].[{1}] = @completed",
                coll.es.Source, IntegrationServiceTaskMetadata.ColumnNames.TaskComplete);

            esParameters sp = new esParameters();
            // The cutoff is taken in UTC to match the CreatedUtc column; a zero TimeSpan puts the
            // cutoff at the current moment.
            sp.Add("expiration", DateTime.UtcNow.Subtract(expiration));
            sp.Add("completed", taskComplete);

            return coll.Load(esQueryType.Text, builder.ToString(), sp);
        }

        /// <summary>
        /// Deletes the task with this id only while it is still not complete, and reports whether a
        /// row went away; a completed or unknown id yields false.
        /// </summary>
        public static bool CancelPendingById(Guid id)
        {
            IntegrationServiceTaskCollection coll = new IntegrationServiceTaskCollection();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat("DELETE FROM {0}", coll.es.Source);
            builder.AppendFormat(" WHERE [{0}] = @id", IntegrationServiceTaskMetadata.ColumnNames.Id);
            builder.AppendFormat(" AND [{0}] = @completed", IntegrationServiceTaskMetadata.ColumnNames.TaskComplete);
            // The trailing SELECT hands back the delete's row count as a one-row result, so Load
            // has something to read into the collection.
            builder.Append("; SELECT @@ROWCOUNT AS [Affected]");

            esParameters sp = new esParameters();
            sp.Add("id", id);
            sp.Add("completed", false);
            coll.Load(esQueryType.Text, builder.ToString(), sp);
            // No result row, a null or DBNull count, or a count of zero all mean nothing was
            // cancelled.
            if (coll.Count == 0) return false;
            object rowCount = coll[0].GetColumn("Affected");
            return rowCount != null && rowCount != System.DBNull.Value
                && Convert.ToInt32(rowCount) > 0;
        }

        // Marks the export task complete only when the caller still owns it.
        public bool RecordCompletedExport(Guid id,
            Guid ownerInstanceId,
            IntegrationServiceTask.TaskType taskType,
            string taskResult)
        {
            if (ownerInstanceId == Guid.Empty
                || !IntegrationServiceTask.IsExportTask(taskType))
            {
                throw new ArgumentException("The current export owner and task type are "
                    + "required.");
            }

            esParameters sp = new esParameters();
            sp.Add("id", id);
            sp.Add("owner", ownerInstanceId);
            sp.Add("task", taskType.ToString());
            sp.Add("result", taskResult);
            // All four conditions must match, so a repeat call after success, another owner or a
            // different task type updates zero rows and returns false; the task type is matched by
            // its enum name.
            string sql = string.Format(
                "UPDATE {0} SET [TaskResult]=@result, [TaskComplete]=1\r\n"
                + "WHERE [Id]=@id AND [OwnerInstanceId]=@owner AND [Task]=@task AND "
                + "[TaskComplete]=0;", es.Source);
            return ExecuteNonQuery(esQueryType.Text, sql, sp) == 1;
        }

		public IntegrationServiceTaskCollection()
		{
		}

		/// <summary>
		/// Copies the current items into a new list, so later additions to or removals from the
		/// collection do not show in it.
		/// </summary>
		public static implicit operator List<IntegrationServiceTask>(IntegrationServiceTaskCollection coll)
		{
			List<IntegrationServiceTask> list = new List<IntegrationServiceTask>();
			
			foreach (IntegrationServiceTask emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		#region Protected Methods

		protected override IMetadata Meta
		{
			get { return IntegrationServiceTaskMetadata.Meta(); }
		}

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (null == query)
            {
				query = new IntegrationServiceTaskQuery();
				this.InitQuery(query);
            }
            return query;
        }

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new IntegrationServiceTask(row);
		}

		protected override esEntity CreateEntity()
		{
			return new IntegrationServiceTask();
		}

		#endregion
		
		[BrowsableAttribute( false )]
		public IntegrationServiceTaskQuery Query
		{
			get
			{
				if (null == query)
				{
					query = new IntegrationServiceTaskQuery();
					this.InitQuery(query);
				}
			
				return query;
			}
		}
		
		public void QueryReset()
		{
			// The next Query or GetDynamicQuery call then builds and initialises a fresh query
			// without the earlier filters.
			query = null;
		}
		
		/// <summary>
		/// The caller's query replaces the cached one and is bound to this collection through
		/// InitQuery before loading.
		/// </summary>
		public bool Load(IntegrationServiceTaskQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public IntegrationServiceTask AddNew()
		{
			IntegrationServiceTask entity = base.AddNewEntity() as IntegrationServiceTask;
			
			return entity;
		}

		public IntegrationServiceTask FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as IntegrationServiceTask;
		}

        #region IEnumerable<IntegrationServiceTask> Members
        System.Collections.Generic.IEnumerator<IntegrationServiceTask> System.Collections.Generic.IEnumerable<IntegrationServiceTask>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
            System.Collections.IEnumerator i = enumer.GetEnumerator();
            while (i.MoveNext())
            {
                // The as cast yields null, not an exception, for any item that is not an
                // IntegrationServiceTask.
                yield return i.Current as IntegrationServiceTask;
            }
        }
        #endregion
		
		private IntegrationServiceTaskQuery query;
	}
}
