/*
 * Provides the abstract collection base for UITheme entities. It wires queries the same way as the
 * PostScanDocumentField collection: HookupQuery casts the query to esUIThemeQuery, and InitQuery
 * shares the collection's connection and routes loaded tables to OnQueryLoaded.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUIThemeCollection : esEntityCollection
	{
		public esUIThemeCollection()
		{}
	
		protected override string GetCollectionName()
		{
			return "UIThemeCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esUIThemeQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when the loaded table added at least one row.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of any other type is passed on as null, and InitQuery throws when it uses
			// it.
			this.InitQuery(query as esUIThemeQuery);
		}
		#endregion
		
	
		public virtual UITheme DetachEntity(UITheme entity)
		{
			return base.DetachEntity(entity) as UITheme;
		}

		public virtual UITheme AttachEntity(UITheme entity)
		{
			return base.AttachEntity(entity) as UITheme;
		}

		public virtual void Combine(UIThemeCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Returns null when the element at the index is not a UITheme.
		/// </summary>
		new public UITheme this[int index]
		{
			get
			{
				return base[index] as UITheme;
			}
		}
		

		public override Type GetEntityType()
		{
			return typeof(UITheme);
		}
	}
}
