/*
 * Collection-level access to capture job input items. Static helpers run SQL text against the
 * table named by each entity's es.Source, and the instance members bind the EntitySpaces
 * collection base to CaptureJobInputItem entities and metadata. GetDynamicQuery and the public
 * Query property lazily create and share one query field, QueryReset clears it, and Load replaces
 * it. Rows loaded through that query become entities via CreateEntityForCollection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CaptureJobInputItemCollection")]
	public class CaptureJobInputItemCollection : esCaptureJobInputItemCollection, IEnumerable<CaptureJobInputItem>
	{
    /// <summary>
    /// Accepted DATEADD date parts, matched case-insensitively. GetTotalForWorkflow checks against
    /// this set because the part is written straight into the SQL text instead of being passed as a
    /// parameter.
    /// </summary>
    private static readonly HashSet<string> ValidDateParts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
      "year", "yy", "yyyy", "quarter", "qq", "q", "month", "mm", "m",
      "dayofyear", "dy", "y", "day", "dd", "d", "week", "wk", "ww",
      "weekday", "dw", "w", "hour", "hh", "minute", "mi", "n",
      "second", "ss", "s", "millisecond", "ms", "microsecond", "mcs",
      "nanosecond", "ns"
    };

    #region Overrides
    public override void Save()
    {
      base.Save();
    }
    #endregion

    #region Static Methods
    public static int GetCount()
    {
      var item = new CaptureJobInputItem();
      var query = item.Query;

      // CountAll turns the otherwise empty query into a COUNT over the whole table, so
      // ExecuteScalar returns one number.
      query.es.CountAll = true;

      return (int)query.ExecuteScalar();
    }

    public static int GetTotalForWorkflow(Guid workflowRuleId, DateTime processDateTime, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
    {
      // A null or unlisted part throws ArgumentException before any SQL is built.
      if (scheduleResetIntervalAsDatePart == null || !ValidDateParts.Contains(scheduleResetIntervalAsDatePart))
        throw new ArgumentException("Invalid date part.", "scheduleResetIntervalAsDatePart");

      var inputItems = new CaptureJobInputItemCollection();
      var workflowRuleCompletion = new WorkflowRuleCompletion();
      var queryTxt = new StringBuilder();

      queryTxt.Append("SELECT CASE WHEN EXISTS (");
      queryTxt.AppendFormat("SELECT 1 FROM [{0}] WHERE [{1}] = @workflowRuleId",

        workflowRuleCompletion.es.Source, "WorkflowRuleId");
      queryTxt.AppendFormat(" AND [{0}] IS NULL AND [{1}] IS NULL",
        "DocumentId", "PostScanDocumentId");
 			queryTxt.AppendFormat(" AND @processDateTime < DATEADD(\"{0}\", {1}, [{2}]))", 
        scheduleResetIntervalAsDatePart, scheduleResetMultiplier, "ModifiedUtc");
			queryTxt.AppendFormat(" THEN 0 ELSE (SELECT COUNT(*) FROM [{0}]) END", inputItems.es.Source);

      var parms = new esParameters();

      parms.Add("workflowRuleId", workflowRuleId);
      parms.Add("processDateTime", processDateTime);
 
			return (int)inputItems.ExecuteScalar(esQueryType.Text, queryTxt.ToString(), parms);
    }

    /// <summary>
    /// Total bytes held in the ItemData column, summed as bigint so large totals fit. SUM over no
    /// rows yields DBNull, and both that case and any exception from the query return 0.
    /// </summary>
    public static long GetQueueSize()
    {
      var inputItemData = new CaptureJobInputItemData();
      var sql = new StringBuilder();

      sql.AppendFormat("SELECT Sum(Cast(DataLength([{0}]) As bigint))", "ItemData");
      sql.AppendFormat(" FROM [{0}]", inputItemData.es.Source);

      var utility = new esUtility();

      try
      {
        var queueSize = utility.ExecuteScalar(esQueryType.Text, sql.ToString());

        if (queueSize is DBNull == false)
          return (long)queueSize;
      }
      catch { }
      return 0;
    }

		public static void ResetAllQueuedForSplit()
		{
			CaptureJobInputItemCollection captureJobInputItems;
			StringBuilder queryTxt;
			
			captureJobInputItems = new CaptureJobInputItemCollection();

			queryTxt = new StringBuilder();

			// There is no WHERE clause, so QueuedForSplit is set to 0 on every row.
			queryTxt.AppendFormat("UPDATE [{0}] SET [{0}].[{1}] = {2}", 
				captureJobInputItems.es.Source, 
				"QueuedForSplit", 0);

			captureJobInputItems.ExecuteNonQuery(esQueryType.Text, queryTxt.ToString());
		}
    #endregion

		#region Conversion Operators
		/// <summary>
		/// Copies the entities into a new List in enumeration order.
		/// </summary>
		public static implicit operator List<CaptureJobInputItem>(CaptureJobInputItemCollection coll)
		{
			List<CaptureJobInputItem> list = new List<CaptureJobInputItem>();
			
			foreach (CaptureJobInputItem emp in coll)
			{
			  list.Add(emp);
			}

			return list;
		}
		#endregion

 		#region Protected Methods

		protected override IMetadata Meta
		{
			get { return CaptureJobInputItemMetadata.Meta(); }
		}

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
				this.query = new CaptureJobInputItemQuery();
				this.InitQuery(query);
			}
			return this.query;
        }

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CaptureJobInputItem(row);
		}

		protected override esEntity CreateEntity()
		{
			return new CaptureJobInputItem();
		}        

		#endregion
	
		[BrowsableAttribute(false)]
		public CaptureJobInputItemQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new CaptureJobInputItemQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the shared query field with the caller's query and initializes it. It then
		/// loads through the Query getter, which now returns that same instance.
		/// </summary>
		public bool Load(CaptureJobInputItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
        
		public CaptureJobInputItem AddNew()
		{
			CaptureJobInputItem entity = this.AddNewEntity() as CaptureJobInputItem;
			return entity;
		}
		
		public CaptureJobInputItem FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey((object)id) as CaptureJobInputItem;
		}
        	
		#region IEnumerable<CaptureJobInputItem> Members

		/// <summary>
		/// Adapts the base non-generic enumerator; an element that is not a CaptureJobInputItem
		/// comes out as null.
		/// </summary>
		IEnumerator<CaptureJobInputItem> IEnumerable<CaptureJobInputItem>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext()) yield return iterator.Current as CaptureJobInputItem;
		}

		#endregion

		private CaptureJobInputItemQuery query;
	}
}
