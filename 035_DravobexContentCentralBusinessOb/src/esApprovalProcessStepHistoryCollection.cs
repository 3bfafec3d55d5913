/*
 * Abstract base for collections of ApprovalProcessStepHistory entities. It follows the same shape
 * as the field-permission collection but is typed to ApprovalProcessStepHistoryQuery and
 * ApprovalProcessStepHistory. Queries are wired through InitQuery so that their loaded table fills
 * this collection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessStepHistoryCollection : esEntityCollection
	{
		public esApprovalProcessStepHistoryCollection()
		{

		}
	
		protected override string GetCollectionName()
		{
			return "ApprovalProcessStepHistoryCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esApprovalProcessStepHistoryQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			// The query runs on this collection's connection.
			query.es.Connection = this.Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
            // An empty result gives false; one or more rows give true.
            return (this.RowCount > 0) ? true : false; 
		}
		#endregion
		
		#region Protected Methods - These are used for Enumerator code generation
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query that is not an esApprovalProcessStepHistoryQuery reaches InitQuery as null.
			InitQuery(query as esApprovalProcessStepHistoryQuery);
		}
		
		#endregion
		
		
		public virtual ApprovalProcessStepHistory DetachEntity(ApprovalProcessStepHistory entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessStepHistory;
		}
		
		public virtual ApprovalProcessStepHistory AttachEntity(ApprovalProcessStepHistory entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessStepHistory;
		}
		
		/// <summary>
		/// Typed wrapper; the base Combine does the merging.
		/// </summary>
		public virtual void Combine(ApprovalProcessStepHistoryCollection collection)
		{
			base.Combine(collection);
		}
		
		new public ApprovalProcessStepHistory this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessStepHistory;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(ApprovalProcessStepHistory);
		}
	}
}
