/*
 * Typed collection of ApprovalProcessStepCompletion entities on the EntitySpaces base collection.
 * When the base passes a query to HookupQuery, InitQuery points the query's load callback at
 * OnQueryLoaded and gives it the collection's connection; the loaded rows then fill the
 * collection.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects 
{
	[Serializable]
	abstract public class esApprovalProcessStepCompletionCollection : esEntityCollection
	{
		public esApprovalProcessStepCompletionCollection()
		{
			
		}

		protected override string GetCollectionName()
		{
			// Fixed name that identifies this collection to the base class.
			return "ApprovalProcessStepCompletionCollection";
		}

		#region Housekeeping methods
		
		protected void InitQuery(esApprovalProcessStepCompletionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports success only when at least one row arrived, so an empty result returns
			// false.
			return this.RowCount > 0;
		}		
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esApprovalProcessStepCompletionQuery);
		}
		
		#endregion
		
		public virtual ApprovalProcessStepCompletion DetachEntity(ApprovalProcessStepCompletion entity)
		{
			return base.DetachEntity(entity) as ApprovalProcessStepCompletion;
		}
		
		public virtual ApprovalProcessStepCompletion AttachEntity(ApprovalProcessStepCompletion entity)
		{
			return base.AttachEntity(entity) as ApprovalProcessStepCompletion;
		}
		
		public virtual void Combine(ApprovalProcessStepCompletionCollection collection)
		{
			base.Combine(collection);
		}
		
		
		public new ApprovalProcessStepCompletion this[int index]
		{
			get
			{
				// Hides the base indexer and casts with as, so an element of another type comes
				// back as null instead of throwing.
				return base[index] as ApprovalProcessStepCompletion;
			}
		}
		
		
		
		public override Type GetEntityType()
		{
			return typeof(ApprovalProcessStepCompletion);
		}
	}
}
