/*
 * Base collection for ApprovalProcessCompletion entities. Typed overrides here wrap the
 * EntitySpaces collection calls with casts to that type. HookupQuery wires any query given to the
 * collection so that its results fill this collection on this collection's connection.
 */
using System;

using System.Data.Common;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessCompletionCollection : esEntityCollection
	{
		public esApprovalProcessCompletionCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "ApprovalProcessCompletionCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esApprovalProcessCompletionQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		/// <summary>
		/// The result reports whether at least one row was loaded; an empty table gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0 ? true : false;
		}
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esApprovalProcessCompletionQuery);
		}
		#endregion
		
		virtual public ApprovalProcessCompletion DetachEntity(ApprovalProcessCompletion entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessCompletion;
		}
		
		virtual public ApprovalProcessCompletion AttachEntity(ApprovalProcessCompletion entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessCompletion;
		}
		
		virtual public void Combine(ApprovalProcessCompletionCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer with a typed one; an element of another type comes back as null
		/// because of the as cast.
		/// </summary>
		new public ApprovalProcessCompletion this[int index]
		{
			get
			{
				return base[index] as ApprovalProcessCompletion;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ApprovalProcessCompletion);
		}
	}
}
