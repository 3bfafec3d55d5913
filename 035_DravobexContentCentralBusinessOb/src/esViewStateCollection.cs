/*
 * Base collection of ViewState entities: queries attached through HookupQuery load their rows into
 * this collection, and the typed members cast the base collection's entities to ViewState.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esViewStateCollection : esEntityCollection
	{
		public esViewStateCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "ViewStateCollection";
		}

		protected void InitQuery(esViewStateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.es.Connection;
		}

		/// <summary>
		/// Returns true when at least one row was loaded, so an empty result reports false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast passes null to InitQuery when the query is not an esViewStateQuery.
			this.InitQuery(query as esViewStateQuery);
		}

		public virtual ViewState DetachEntity(ViewState entity)
		{
			return base.DetachEntity(entity) as ViewState;
		}
		
		public virtual ViewState AttachEntity(ViewState entity)
		{
			return base.AttachEntity(entity) as ViewState;
		}
		
		public virtual void Combine(ViewStateCollection collection)
		{	
			base.Combine(collection);
		}
		
		new public ViewState this[int index]
		{
			get
			{
				return base[index] as ViewState;
			}
		}
		
		/// <summary>
		/// Tells the base collection to create ViewState entities for the rows it loads.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(ViewState);
		}
	}
}
