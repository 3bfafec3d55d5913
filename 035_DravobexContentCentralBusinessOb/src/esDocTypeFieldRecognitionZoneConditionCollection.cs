/*
 * Typed base collection for DocTypeFieldRecognitionZoneCondition entities, built on EntitySpaces'
 * esEntityCollection. When a query is hooked up, InitQuery points the query's load callback at
 * OnQueryLoaded and gives the query this collection's connection. Loading the query therefore
 * fills this collection from the returned DataTable. The remaining members wrap base calls and
 * cast their results to the entity type.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
		abstract public class esDocTypeFieldRecognitionZoneConditionCollection : esEntityCollection
	{
		public esDocTypeFieldRecognitionZoneConditionCollection()
		{

		}
	
		protected override string GetCollectionName()
		{
			return "DocTypeFieldRecognitionZoneConditionCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esDocTypeFieldRecognitionZoneConditionQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports whether the load produced any rows, so an empty table yields false.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query) 
		{ 		
			// The as cast gives null for a query of any other type, and InitQuery would then throw
			// a NullReferenceException when it sets OnLoadDelegate.
			this.InitQuery(query as esDocTypeFieldRecognitionZoneConditionQuery);
		}
		#endregion
				
		public virtual DocTypeFieldRecognitionZoneCondition DetachEntity(DocTypeFieldRecognitionZoneCondition entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldRecognitionZoneCondition;
		}
		
		public virtual DocTypeFieldRecognitionZoneCondition AttachEntity(DocTypeFieldRecognitionZoneCondition entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldRecognitionZoneCondition;
		}
		
		public virtual void Combine(DocTypeFieldRecognitionZoneConditionCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeFieldRecognitionZoneCondition this[int index]
		{
			get
			{
				// Returns null rather than throwing when the item at index is not a
				// DocTypeFieldRecognitionZoneCondition.
				return base[index] as DocTypeFieldRecognitionZoneCondition;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldRecognitionZoneCondition);
		}
	}
}
