/*
 * Lets a typed collection of ApprovalProcessGroupMember entities load itself from a query.
 * HookupQuery passes a query to InitQuery, which routes the loaded DataTable back into
 * OnQueryLoaded and gives the query this collection's connection. The casting helpers narrow base
 * results to the entity type.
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
	abstract public class esApprovalProcessGroupMemberCollection : esEntityCollection	
	{
		public esApprovalProcessGroupMemberCollection()
		{	
		}
		
		protected override string GetCollectionName()
		{
			return "ApprovalProcessGroupMemberCollection";
		}

        #region Query Logic
        protected void InitQuery(esApprovalProcessGroupMemberQuery query)
        {
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }
		
		/// <summary>
		/// Fills the collection from the loaded rows and reports true only if at least one row
		/// arrived, so an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
        
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery would then throw
			// when it sets OnLoadDelegate, so only esApprovalProcessGroupMemberQuery instances may
			// be passed.
			this.InitQuery(query as esApprovalProcessGroupMemberQuery);
		}
        #endregion
		
		#region Casting Helpers
        public virtual ApprovalProcessGroupMember DetachEntity(ApprovalProcessGroupMember entity)
        {
            return base.DetachEntity(entity) as ApprovalProcessGroupMember;
        }
        
        public virtual ApprovalProcessGroupMember AttachEntity(ApprovalProcessGroupMember entity)
        {
            return base.AttachEntity(entity) as ApprovalProcessGroupMember;
        }
        
        public virtual void Combine(ApprovalProcessGroupMemberCollection collection)
        {
            base.Combine(collection);
        }
        
		new public ApprovalProcessGroupMember this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessGroupMember;
			}
		}

        public override Type GetEntityType()
        {
            return typeof(ApprovalProcessGroupMember);
        }

        #endregion		
	}
}
