/*
 * Abstract typed collection of DocTypeFileBuildItem entities. A query hooked to it fills the
 * collection through OnQueryLoaded, and the wrapper members cast the base class's attach, detach,
 * combine and index results to DocTypeFileBuildItem.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFileBuildItemCollection : esEntityCollection
	{
		public esDocTypeFileBuildItemCollection()
		{
		}
	
		protected override string GetCollectionName()
		{
			return "DocTypeFileBuildItemCollection";
		}
		
		#region Query Logic
		
		protected void InitQuery(esDocTypeFileBuildItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		} 

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			
			// Reports success only when at least one row was loaded, so an empty result returns
			// false rather than throwing.
			return this.RowCount > 0 ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeFileBuildItemQuery);
		}
		
		#endregion

		#region DetachEntity
		
		public virtual DocTypeFileBuildItem DetachEntity(DocTypeFileBuildItem entity)
		{
			return base.DetachEntity(entity) as DocTypeFileBuildItem;
		}
		#endregion
		
		#region AttachEntity

		public virtual DocTypeFileBuildItem AttachEntity(DocTypeFileBuildItem entity)
		{
			return base.AttachEntity(entity) as DocTypeFileBuildItem;
		}
		#endregion
		
		#region Combine
		public virtual void Combine(DocTypeFileBuildItemCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		new public DocTypeFileBuildItem this[int index]
		{
			get
			{
				// Returns null if the item at index is not a DocTypeFileBuildItem, since the cast
				// uses as.
				return base[index] as DocTypeFileBuildItem;
			}
		}
		
		public override Type GetEntityType()
		{
			// Names the entity type the base collection works with.
			return typeof(DocTypeFileBuildItem);
		}
	}
}
