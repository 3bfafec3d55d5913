/*
 * Base for the typed ApprovalProcess collection. It wires each query so its loaded rows fill this
 * collection and its connection is the collection's own. It also wraps the untyped base members in
 * ApprovalProcess-typed ones.
 */
using System;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessCollection : esEntityCollection
	{
		public esApprovalProcessCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ApprovalProcessCollection";
		}



		protected void InitQuery(esApprovalProcessQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Load callback set on each query; reports true only when the collection holds at least
		/// one row after populating.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// Framework hook that binds any query to this collection's load callback and connection.
		/// </summary>
		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esApprovalProcessQuery);
		}

		#region ApprovalProcessCollection Methods

		public virtual ApprovalProcess DetachEntity(ApprovalProcess entity)
		{
			return base.DetachEntity(entity) as ApprovalProcess;
		}
		
		public virtual ApprovalProcess AttachEntity(ApprovalProcess entity)
		{
			return base.AttachEntity(entity) as ApprovalProcess;
		}
		
		public virtual void Combine(ApprovalProcessCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; the as cast yields null for an element that is not an
		/// ApprovalProcess.
		/// </summary>
		new public ApprovalProcess this[int index]
		{
			get
			{
				return base[index] as ApprovalProcess;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ApprovalProcess);
		}
		#endregion

	}
}
