/*
 * Abstract collection base for CustomMenuItemSource entities. HookupQuery and InitQuery attach a
 * query so that its results flow into OnQueryLoaded, which fills the collection. The typed members
 * cast the base collection's entities to CustomMenuItemSource.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCustomMenuItemSourceCollection : esEntityCollection
	{
		public esCustomMenuItemSourceCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "CustomMenuItemSourceCollection";
		}
		
		#region QueryLoadedHandler
		
		protected void InitQuery(esCustomMenuItemSourceQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;			
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when the loaded table produced at least one entity; an empty result returns
			// false rather than throwing.
			return (this.RowCount > 0) ? true : false;
		}	
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of another type, and InitQuery then throws
			// NullReferenceException when it sets OnLoadDelegate.
			this.InitQuery(query as esCustomMenuItemSourceQuery);
		}	
		#endregion

		virtual public CustomMenuItemSource DetachEntity(CustomMenuItemSource entity)
		{
			return base.DetachEntity(entity) as CustomMenuItemSource;
		}
		
		virtual public CustomMenuItemSource AttachEntity(CustomMenuItemSource entity)
		{
			return base.AttachEntity(entity) as CustomMenuItemSource;
		}
		
		virtual public void Combine(CustomMenuItemSourceCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Uses as, so an element that is not a CustomMenuItemSource comes back as null instead of
		/// throwing.
		/// </summary>
		public new CustomMenuItemSource this[int index]
		{
			get
			{
				return base[index] as CustomMenuItemSource;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(CustomMenuItemSource);
		}
	}
}
