using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ApprovalProcessStepCompletionCollection")]
	public class ApprovalProcessStepCompletionCollection : esApprovalProcessStepCompletionCollection, IEnumerable<ApprovalProcessStepCompletion>
	{		
	    private ApprovalProcessStepCompletionQuery query;

        /// <summary>
        /// Load every row by ApprovalProcessStepId.
        /// </summary>
        /// <returns>Returns true upon success, false upon failure.</returns>
	    public bool LoadByStep(System.Guid approvalProcessStepId)
        {
            // Adds onto the cached query; calling it again on the same collection combines
            // conditions unless QueryReset is called.
            this.Query.Where(this.Query.ApprovalProcessStepId.Equal(approvalProcessStepId));
		    return this.Query.Load();
        }

        /// <summary>
        /// Gets the total number of completions for this step
        /// </summary>
        public static int GetCount(
            System.Guid approvalProcessStepId)
        {
            // A throwaway entity is used only to get a fresh query, so the count never touches
            // this collection's state.
            ApprovalProcessStepCompletion obj =
                new ApprovalProcessStepCompletion();
            ApprovalProcessStepCompletionQuery query = obj.Query;
            query.Where(query.ApprovalProcessStepId.Equal(approvalProcessStepId));
            query.es.CountAll = true;
            // The scalar is cast straight to int; a step with no rows gives 0.
            return (int)query.ExecuteScalar();
        }

        /// <summary>
        /// Determines whether the user has a completion for this step
        /// </summary>
        public static bool HasUserVoted(
            System.Guid approvalProcessStepId, System.Guid userId)
        {
            ApprovalProcessStepCompletion obj =
                new ApprovalProcessStepCompletion();
            ApprovalProcessStepCompletionQuery query = obj.Query;
            query.Where(
                query.ApprovalProcessStepId.Equal(
                    approvalProcessStepId),
                query.UserId.Equal(
                    userId));
            query.es.CountAll = true;
            // True when at least one row exists for this step and user pair, so duplicate votes
            // still count as voted.
            return (int)query.ExecuteScalar() > 0;
        }

        /// <summary>
        /// Load every row by ApprovalProcessStepId
        /// </summary>
        /// <returns>Returns true upon success, false upon failure.</returns>
        public bool LoadAllCompletionsByApprovalProcessStep(
            System.Guid approvalProcessStepId)
        {
            // Filters the same way as LoadByStep; both add onto the cached query.
            this.Query.Where(
                this.Query.ApprovalProcessStepId.Equal(
                    approvalProcessStepId));
	        return this.Query.Load();
        }

        /// <summary>
        /// Load in one resultset the per-step vote count and per-step
        /// direction for any set of steps. Used by callers that need to
        /// know, for each step in a batch, (a) whether at least one vote exists
        /// (count &gt; 0) and (b) what the first vote's direction was. Lets the
        /// API path skip per-step <c>LoadAllCompletionsByApprovalProcessStep</c> queries.
        /// </summary>
        public static void LoadVoteSummariesByStepsBatch(
            List<System.Guid> stepIds,
            out Dictionary<System.Guid, int> countsByStep,
            out Dictionary<System.Guid, string> firstDirectionByStep)
        {
            // Both dictionaries are always created, so callers get empty maps rather than null for
            // null or empty input.
            countsByStep = new Dictionary<System.Guid, int>();
            firstDirectionByStep = new Dictionary<System.Guid, string>();
            if (stepIds == null || stepIds.Count == 0)
                return;

            // Dedup
            var unique = new List<System.Guid>(new HashSet<System.Guid>(stepIds));

            // The source the entity reads from
            string tableSource = new ApprovalProcessStepCompletion().es.Source;

            // Batch the IN clause to stay under SQL Server's 2100-parameter cap
            const int maxParamsPerQuery = 1000;
            // Each pass handles up to 1000 ids. For example, 2500 ids run as three queries of
            // 1000, 1000 and 500.
            for (int start = 0; start < unique.Count; start += maxParamsPerQuery)
            {
                int take = Math.Min(maxParamsPerQuery, unique.Count - start);
                var sb = new StringBuilder();
                sb.AppendFormat(
                    "SELECT [{0}], [{1}] FROM [{2}] WHERE [{0}] IN (",
                    "ApprovalProcessStepId",
                    "Direction",
                    tableSource);
                for (int i = 0; i < take; i++)
                {
                    if (i > 0) sb.Append(",");
                    // Parameter names restart at @p0 in each batch; they line up with unique[start
                    // + i] below.
                    sb.AppendFormat("@p{0}", i);
                }
                sb.Append(")");
                // Order by (ApprovalProcessStepId, Id) ascending so the first
                // row per step is a stable choice.
                sb.AppendFormat(
                    " ORDER BY [{0}], [{1}]",
                    "ApprovalProcessStepId",
                    "Id");

                // Direct ADO.NET on the default connection
                using (var conn = new System.Data.SqlClient.SqlConnection(
                    esConfigSettings.DefaultConnection.ConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sb.ToString();
                        cmd.CommandTimeout = 120;
                        for (int i = 0; i < take; i++)
                            cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter(
                                "@p" + i, unique[start + i]));

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Rows with no step id are skipped so GetGuid cannot throw on
                                // them.
                                if (reader.IsDBNull(0)) continue;
                                System.Guid key = reader.GetGuid(0);
                                int existing;
                                // Counts rows per step. Steps with no rows get no key at all, so
                                // callers must read a missing key as zero.
                                countsByStep[key] = countsByStep.TryGetValue(key, out existing)
                                    ? existing + 1 : 1;
                                // Keeps only the first row per step, which is the lowest Id
                                // because of the ORDER BY. A null Direction is stored as null.
                                if (!firstDirectionByStep.ContainsKey(key))
                                    firstDirectionByStep[key] = reader.IsDBNull(1)
                                        ? null : reader.GetString(1);
                            }
                        }
                    }
                }
            }
        }
		
		/// <summary>
		/// Casting operator converting this object to a <see cref="System.Collections.Generic.List&lt;ApprovalProcessStepCompletion&gt;"/> 
		/// </summary>
		/// <param name="coll">Collection to cast.</param>
		/// <returns>An instance of <see cref="System.Collections.Generic.List&lt; ApprovalProcessStepCompletion&gt;"/>.</returns>
		public static implicit operator List<ApprovalProcessStepCompletion>(ApprovalProcessStepCompletionCollection coll)
		{
			List<ApprovalProcessStepCompletion> list = new List<ApprovalProcessStepCompletion>();
			
			foreach (ApprovalProcessStepCompletion emp in coll)
			{
				list.Add(emp);
			}
			return list;
		}
			
		protected override IMetadata Meta
		{
			get 
			{
				return ApprovalProcessStepCompletionMetadata.Meta();
			}
		}		
		
		protected override esDynamicQuery GetDynamicQuery()
		{
		    if(this.query == null)
		    {
			    this.query = new ApprovalProcessStepCompletionQuery();
			    this.InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ApprovalProcessStepCompletion(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ApprovalProcessStepCompletion();
		}		

        /// <summary>
        /// Type safe property returning this object's
        /// query. Avoids passing a string
        /// to Load()/LoadByPrimaryKey(). The returned value,
        /// assuming it's not null, is the <see cref="esApprovalProcessStepCompletionQuery"/> 
        /// object used in the last query for this object.
        /// </summary>
        [Browsable(false)]
        public ApprovalProcessStepCompletionQuery Query
        {
            get
            {
                if(this.query == null)
                {
                    this.query = new ApprovalProcessStepCompletionQuery();
                    this.InitQuery(query);
                }
                
                return this.query;
            }
        }
        
        /// <summary>
        /// Resets the internal Query object so that
        /// new queries can be executed against this Entity.
        /// </summary>
        /// <remarks>
        /// Each time the querying functions are called 
        /// without a query (e.g. Load()), a new query is constructed.
        /// This only happens if the Query property is null.
        /// Use this function if you wish to force a new query
        /// to be created.
        /// </remarks>
        public void QueryReset()
        {
            this.query = null;
        }
		

				
		/// <summary>
		/// Used internally to associate an already instantiated <see cref="ApprovalProcessStepCompletionQuery"/>
		/// with this entity.
		/// </summary>
		/// <param name="query">An instance of the<see cref="ApprovalProcessStepCompletionQuery"/> class.</param> 
		/// <returns>A bool true if successful, false if not.</returns>
		public bool Load(ApprovalProcessStepCompletionQuery query)
		{
		    this.query = query;
		    this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		
		/// <summary>
		/// Use AddNew() to add a new ApprovalProcessStepCompletion object to this collection.
		/// </summary>
		/// <returns>An instance of <see cref="ApprovalProcessStepCompletion"/>.</returns>	
		public ApprovalProcessStepCompletion AddNew()
		{
			ApprovalProcessStepCompletion entity = base.AddNewEntity() as ApprovalProcessStepCompletion;
			
			return entity;
		}
		
		
		/// <summary>
		/// Finds an instance of <see cref="ApprovalProcessStepCompletion"/> based on its primary key
		/// value.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>An instance of <see cref="ApprovalProcessStepCompletion"/>.</returns>
		public ApprovalProcessStepCompletion FindByPrimaryKey(
		    System.Guid id)
		{
		    return base.FindByPrimaryKey(id) as ApprovalProcessStepCompletion;
		}
		
		
		#region IEnumerable<ApprovalProcessStepCompletion> Members

		IEnumerator<ApprovalProcessStepCompletion> IEnumerable<ApprovalProcessStepCompletion>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable) this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				// A cast with "as" yields null for any item that is not an
				// ApprovalProcessStepCompletion, and the loop does not stop.
				yield return iterator.Current as ApprovalProcessStepCompletion;
			}
		}

		#endregion
		
		
	}
}
