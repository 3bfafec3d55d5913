/*
 * Abstract typed collection of IntegrationApplicationKeyValuePair entities on esEntityCollection.
 * HookupQuery casts a dynamic query and passes it to InitQuery, which sets this collection's
 * connection and OnQueryLoaded as the load callback; OnQueryLoaded fills the collection from the
 * result table. Attach, detach, combine and the indexer pass through to the base and cast results
 * to the entity type.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esIntegrationApplicationKeyValuePairCollection : esEntityCollection
	{
		public esIntegrationApplicationKeyValuePairCollection()
		{

		}	
	
		protected override string GetCollectionName()
		{
			return "IntegrationApplicationKeyValuePairCollection";
		}

		#region Query Logic
		protected void InitQuery(esIntegrationApplicationKeyValuePairQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
				
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when the result held at least one row, so an empty table gives
			// false.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esIntegrationApplicationKeyValuePairQuery);
		}
		
		#endregion
				
		/// <summary>
		/// The base result is cast with as, so anything other than an
		/// IntegrationApplicationKeyValuePair comes back as null.
		/// </summary>
		virtual public IntegrationApplicationKeyValuePair DetachEntity(IntegrationApplicationKeyValuePair entity)
		{
			return base.DetachEntity(entity) as IntegrationApplicationKeyValuePair;
		}
		
		virtual public IntegrationApplicationKeyValuePair AttachEntity(IntegrationApplicationKeyValuePair entity)
		{
			return base.AttachEntity(entity) as IntegrationApplicationKeyValuePair;
		}
		
		virtual public void Combine(IntegrationApplicationKeyValuePairCollection collection)
		{
			base.Combine(collection);
		}
		
		new public IntegrationApplicationKeyValuePair this[int index]
		{
			get
			{
				return base[index] as IntegrationApplicationKeyValuePair;
			}
		}

		override public Type GetEntityType()
		{
			return typeof(IntegrationApplicationKeyValuePair); 
		}
 	}
}
