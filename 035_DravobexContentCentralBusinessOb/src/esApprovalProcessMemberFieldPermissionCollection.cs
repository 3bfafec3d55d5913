/*
 * Abstract base for collections of ApprovalProcessMemberFieldPermission entities. A query is wired
 * through InitQuery, whose callback fills the collection from the loaded table. HookupQuery lets
 * the base class wire queries it is handed, and the typed members cast base results to
 * ApprovalProcessMemberFieldPermission.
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
	abstract public class esApprovalProcessMemberFieldPermissionCollection : esEntityCollection
	{
		public esApprovalProcessMemberFieldPermissionCollection()
		{

		}
	
		protected override string GetCollectionName()
		{
			return "ApprovalProcessMemberFieldPermissionCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esApprovalProcessMemberFieldPermissionQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = this.Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
            // Reports true only when at least one row was loaded, so an empty result gives false.
            return (this.RowCount > 0) ? true : false; 
		}
		#endregion
		
		#region Protected Methods - These are used for Enumerator code generation
		protected override void HookupQuery(esDynamicQuery query)
		{
			// For a query of another type the as cast yields null, and InitQuery then throws
			// NullReferenceException when it sets OnLoadDelegate.
			InitQuery(query as esApprovalProcessMemberFieldPermissionQuery);
		}
		
		#endregion
		
		
		public virtual ApprovalProcessMemberFieldPermission DetachEntity(ApprovalProcessMemberFieldPermission entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessMemberFieldPermission;
		}
		
		public virtual ApprovalProcessMemberFieldPermission AttachEntity(ApprovalProcessMemberFieldPermission entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessMemberFieldPermission;
		}
		
		public virtual void Combine(ApprovalProcessMemberFieldPermissionCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer and casts its result with as.
		/// </summary>
		new public ApprovalProcessMemberFieldPermission this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessMemberFieldPermission;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(ApprovalProcessMemberFieldPermission);
		}
	}
}
