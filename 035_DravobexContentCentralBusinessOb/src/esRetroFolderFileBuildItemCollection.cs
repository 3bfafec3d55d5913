/*
 * Typed collection base for RetroFolderFileBuildItem entities. Queries attached through
 * HookupQuery take this collection's connection and load delegate, so each loaded table fills the
 * collection. The indexer, AttachEntity and DetachEntity cast base results to
 * RetroFolderFileBuildItem.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esRetroFolderFileBuildItemCollection : EntitySpaces.Core.esEntityCollection
	{
		public esRetroFolderFileBuildItemCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "RetroFolderFileBuildItemCollection";
		}

		#region Query Logic
		protected void InitQuery(esRetroFolderFileBuildItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded, so an empty result gives false.
			return (this.RowCount > 0);
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The query must be an esRetroFolderFileBuildItemQuery; for any other type the cast
			// yields null and InitQuery throws when it sets OnLoadDelegate.
			this.InitQuery(query as esRetroFolderFileBuildItemQuery);
		}
		#endregion

		virtual public RetroFolderFileBuildItem DetachEntity(RetroFolderFileBuildItem entity)
		{
			return base.DetachEntity(entity) as RetroFolderFileBuildItem;
		}

		virtual public RetroFolderFileBuildItem AttachEntity(RetroFolderFileBuildItem entity)
		{
			return base.AttachEntity(entity) as RetroFolderFileBuildItem;
		}

		virtual public void Combine(RetroFolderFileBuildItemCollection collection)
		{
			base.Combine(collection);
		}

		new public RetroFolderFileBuildItem this[int index]
		{
			get
			{
				// The as cast returns null for an element that is not a RetroFolderFileBuildItem.
				return base[index] as RetroFolderFileBuildItem;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(RetroFolderFileBuildItem);
		}
	}
}
