/*
 * Base collection for ApprovalProcessGroup entities, shaped like the completion collection. It
 * casts the EntitySpaces collection calls to ApprovalProcessGroup and routes query results into
 * this collection, on this collection's connection.
 */
using System;

using System.Data.Common;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessGroupCollection : esEntityCollection
	{
		public esApprovalProcessGroupCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "ApprovalProcessGroupCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esApprovalProcessGroupQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0 ? true : false;
		}
		/// <summary>
		/// The query is cast with as before being wired, so only an esApprovalProcessGroupQuery
		/// reaches InitQuery as a non-null value.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esApprovalProcessGroupQuery);
		}
		#endregion
		
		virtual public ApprovalProcessGroup DetachEntity(ApprovalProcessGroup entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessGroup;
		}
		
		virtual public ApprovalProcessGroup AttachEntity(ApprovalProcessGroup entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessGroup;
		}
		
		virtual public void Combine(ApprovalProcessGroupCollection collection)
		{
			base.Combine(collection);
		}
		
		new public ApprovalProcessGroup this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessGroup;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ApprovalProcessGroup);
		}
	}
}
