/*
 * Abstract typed collection of IntegrationApplication entities built on esEntityCollection.
 * HookupQuery casts a dynamic query and hands it to InitQuery, which gives the query this
 * collection's connection and sets OnQueryLoaded as its load callback; that callback fills the
 * collection from the result table. The remaining members narrow base results to
 * IntegrationApplication.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esIntegrationApplicationCollection : esEntityCollection
	{
		public esIntegrationApplicationCollection()
		{

		}	
	
		protected override string GetCollectionName()
		{
			return "IntegrationApplicationCollection";
		}

		#region Query Logic
		protected void InitQuery(esIntegrationApplicationQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
				
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Success means at least one row arrived, so an empty result gives false.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esIntegrationApplicationQuery);
		}
		
		#endregion
				
		virtual public IntegrationApplication DetachEntity(IntegrationApplication entity)
		{
			return base.DetachEntity(entity) as IntegrationApplication;
		}
		
		virtual public IntegrationApplication AttachEntity(IntegrationApplication entity)
		{
			return base.AttachEntity(entity) as IntegrationApplication;
		}
		
		virtual public void Combine(IntegrationApplicationCollection collection)
		{
			base.Combine(collection);
		}
		
		new public IntegrationApplication this[int index]
		{
			get
			{
				return base[index] as IntegrationApplication;
			}
		}

		override public Type GetEntityType()
		{
			return typeof(IntegrationApplication); 
		}
 	}
}
