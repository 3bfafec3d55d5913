/*
 * Collection of work-queue document completion rows with its own lazily built query.
 * LoadByWorkQueueDocument loads every completion for one document. Two static helpers run raw SQL
 * built from table sources and metadata column names with bound parameters: one counts group
 * members still lacking a completion, the other deletes a user's completions. The rest maps rows
 * to WorkQueueDocumentCompletion entities, offers typed enumeration and conversion to List, and
 * shares one query field among Query, GetDynamicQuery, QueryReset and Load.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("WorkQueueDocumentCompletionCollection")]
	public class WorkQueueDocumentCompletionCollection : esWorkQueueDocumentCompletionCollection, IEnumerable<WorkQueueDocumentCompletion>
	{
		#region Class Methods
		public bool LoadByWorkQueueDocument(Guid workQueueDocumentId)
		{
			Query.Where(Query.WorkQueueDocumentId.Equal(workQueueDocumentId));
			return Query.Load();
		}

		/// <summary>
		/// Returns true when no member of groupId other than userId lacks a completion row for the
		/// document. The LEFT OUTER JOIN pairs each membership with that member's completion, and
		/// c.Id IS NULL keeps only unmatched members. Example: members A, B, C with userId A; B has
		/// completed and C has not, so COUNT is 1 and the result is false. A group whose only
		/// member is userId gives 0 and true.
		/// </summary>
		public static bool AllOtherGroupMembersHaveCompleted(
			Guid workQueueDocumentId,
			Guid groupId,
			Guid userId)
		{
			// These instances are used only to read table sources and to run the SQL.
			var completions = new WorkQueueDocumentCompletionCollection();
			var memberships = new GroupMembership();
			var sb = new StringBuilder();
			sb.AppendFormat(@"SELECT COUNT(*) FROM [{0}] AS [gm]", memberships.es.Source);
			sb.AppendFormat(@" LEFT OUTER JOIN [{0}] AS [c]", completions.es.Source);
			sb.AppendFormat(@" ON [c].[{0}] = @workQueueDocumentId", WorkQueueDocumentCompletionMetadata.ColumnNames.WorkQueueDocumentId);
			sb.AppendFormat(@"   AND [c].[{0}] = [gm].[{1}]", WorkQueueDocumentCompletionMetadata.ColumnNames.UserId, GroupMembershipMetadata.ColumnNames.UserId);
			sb.AppendFormat(@" WHERE [gm].[{0}] = @groupId", GroupMembershipMetadata.ColumnNames.GroupId);
			sb.AppendFormat(@"  AND [gm].[{0}] <> @userId", GroupMembershipMetadata.ColumnNames.UserId);
			sb.AppendFormat(@"  AND [c].[{0}] IS NULL", WorkQueueDocumentCompletionMetadata.ColumnNames.Id);

			// Parameter names match the @ placeholders in the SQL text.
			var parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("workQueueDocumentId", workQueueDocumentId);
			parms.Add("groupId", groupId);
			parms.Add("userId", userId);

			// Casts the scalar COUNT result to int; zero means every other member has completed.
			return (int) ((object) completions.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms)) == 0;
		}
		
		/// <summary>
		/// Deletes every completion row for the user across all documents in one statement, without
		/// loading entities.
		/// </summary>
		public static void DeleteByUser(Guid userId)
		{
			var completions = new WorkQueueDocumentCompletionCollection();
			var sb = new StringBuilder();
			sb.AppendFormat(@"DELETE FROM [{0}]", completions.es.Source);
			sb.AppendFormat(@" WHERE [{0}].[{1}] = @userId", completions.es.Source, WorkQueueDocumentCompletionMetadata.ColumnNames.UserId);

			var parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("userId", userId);

			completions.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms);
		}
		#endregion

		#region Constructors
        public WorkQueueDocumentCompletionCollection() { }
        #endregion

        /// <summary>
        /// Copies the entities into a new List and leaves the collection unchanged; a null
        /// collection makes the foreach throw NullReferenceException.
        /// </summary>
        public static implicit operator List<WorkQueueDocumentCompletion>(WorkQueueDocumentCompletionCollection coll)
        {
            var list = new List<WorkQueueDocumentCompletion>();
            foreach (WorkQueueDocumentCompletion emp in (IEnumerable<WorkQueueDocumentCompletion>)coll)
                list.Add(emp);
            return list;
        }

		#region Query Logic
		protected override IMetadata Meta { get { return WorkQueueDocumentCompletionMetadata.Meta(); } }

		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkQueueDocumentCompletionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		#endregion
		

		/// <summary>
		/// Called for each loaded row to wrap it as a typed entity.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkQueueDocumentCompletion(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new WorkQueueDocumentCompletion();
		}
		
		#region Protected Properties
		[Browsable(false)]
		public WorkQueueDocumentCompletionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new WorkQueueDocumentCompletionQuery();
					this.InitQuery(this.query);
				}
	
				return this.query;
			}
		}
		#endregion		

		private WorkQueueDocumentCompletionQuery query;

		/// <summary>
		/// Clears the cached query so Query builds a new one on next access.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		

		public bool Load(WorkQueueDocumentCompletionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
		    return this.Query.Load();
		}
		
		#region Fetch/Find By
		
		/// <summary>
		/// The base entity is cast with as, so the result is null if the base creates another type.
		/// </summary>
		public WorkQueueDocumentCompletion AddNew()
		{
			esEntity entity = base.AddNewEntity();
			
			return entity as WorkQueueDocumentCompletion;
		}

		/// <summary>
		/// Result is null when the base returns nothing or a different type.
		/// </summary>
		public WorkQueueDocumentCompletion FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkQueueDocumentCompletion;
		}
		#endregion


        #region IEnumerable<WorkQueueDocumentCompletion> Members

        /// <summary>
        /// Wraps the non-generic enumerator; items not of type WorkQueueDocumentCompletion come
        /// through as null.
        /// </summary>
        IEnumerator<WorkQueueDocumentCompletion> IEnumerable<WorkQueueDocumentCompletion>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
            
            while(enumerator.MoveNext())
            {
                yield return enumerator.Current as WorkQueueDocumentCompletion;
            }

        }

        #endregion
}
}
