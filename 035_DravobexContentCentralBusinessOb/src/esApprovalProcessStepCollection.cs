/*
 * Typed EntitySpaces collection base for ApprovalProcessStep. A query hooked to the collection
 * gets its connection and a load callback; the callback, OnQueryLoaded, fills the collection from
 * the loaded DataTable. The typed members cast framework results to ApprovalProcessStep.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
 
namespace Dravobex.ContentCentral.BusinessObjects
{
	#region esApprovalProcessStepCollection
	[Serializable]
	abstract public class esApprovalProcessStepCollection : esEntityCollection
	{		
		public esApprovalProcessStepCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "ApprovalProcessStepCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esApprovalProcessStepQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when the loaded table produced at least one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// The as cast gives null for any other query type, and InitQuery then fails on its first
		/// member access.
		/// </summary>
		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esApprovalProcessStepQuery);
		}
		#endregion
		
		
		public virtual ApprovalProcessStep DetachEntity(ApprovalProcessStep entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessStep;
		}
		
		public virtual ApprovalProcessStep AttachEntity(ApprovalProcessStep entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessStep;
		}
		
		public virtual void Combine(ApprovalProcessStepCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Returns null when the element at index is not an ApprovalProcessStep.
		/// </summary>
		new public ApprovalProcessStep this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessStep;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ApprovalProcessStep);
		}
	}
	#endregion
}
