/*
 * Lets a typed collection of ApprovalProcessMember entities load itself from a query. HookupQuery
 * passes a query to InitQuery, which routes the loaded DataTable back into OnQueryLoaded and gives
 * the query this collection's connection. The casting helpers narrow base results to the entity
 * type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessMemberCollection : esEntityCollection	
	{
		public esApprovalProcessMemberCollection()
		{	
		}
		
		protected override string GetCollectionName()
		{
			return "ApprovalProcessMemberCollection";
		}

        #region Query Logic
        protected void InitQuery(esApprovalProcessMemberQuery query)
        {
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }
		
		protected bool OnQueryLoaded(DataTable table)
		{
            // Fills the collection from the loaded rows and returns true only when at least one
            // row was loaded.
            this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
        
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for a query of any other type, and InitQuery would then throw
			// when it sets OnLoadDelegate, so the query must be an esApprovalProcessMemberQuery.
			this.InitQuery(query as esApprovalProcessMemberQuery);
		}
        #endregion
		
		#region Casting Helpers
        public virtual ApprovalProcessMember DetachEntity(ApprovalProcessMember entity)
        {
            return base.DetachEntity(entity) as ApprovalProcessMember;
        }
        
        public virtual ApprovalProcessMember AttachEntity(ApprovalProcessMember entity)
        {
            return base.AttachEntity(entity) as ApprovalProcessMember;
        }
        
        public virtual void Combine(ApprovalProcessMemberCollection collection)
        {
            base.Combine(collection);
        }
        
		new public ApprovalProcessMember this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessMember;
			}
		}

        public override Type GetEntityType()
        {
            return typeof(ApprovalProcessMember);
        }

        #endregion		
	}
}
