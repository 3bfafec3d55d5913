/*
 * Abstract typed base for collections of ApprovalProcessStatus entities: it hooks queries so that
 * loaded rows populate this collection over its own connection, and it narrows base-class results
 * to ApprovalProcessStatus.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessStatusCollection : esEntityCollection
	{
		public esApprovalProcessStatusCollection()
		{
		
		}
	
		#region Protected Properties

		override protected string GetCollectionName()
		{
			return "ApprovalProcessStatusCollection";
		}

		#endregion

		#region Method Overrides

		protected void InitQuery(esApprovalProcessStatusQuery query)
		{
			// Routing the load callback here and sharing the connection make a query's results
			// land in this collection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when the load put at least one row in the collection.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// Any other query type reaches InitQuery as null and fails on its first assignment.
			this.InitQuery(query as esApprovalProcessStatusQuery);
		}
		#endregion

		#region Public Methods
		virtual public ApprovalProcessStatus DetachEntity(ApprovalProcessStatus entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessStatus;
		}

		virtual public ApprovalProcessStatus AttachEntity(ApprovalProcessStatus entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessStatus;
		}

		virtual public void Combine(ApprovalProcessStatusCollection collection)
		{
			base.Combine(collection);
		}
		
		new public ApprovalProcessStatus this[int index]
		{
			get
			{
				// Yields null, not an exception, if the stored item is not an
				// ApprovalProcessStatus.
				return base[index] as ApprovalProcessStatus;
			}
		}

		public override Type GetEntityType() 
		{
			return typeof(ApprovalProcessStatus);
		}

		#endregion
	}	
}
