/*
 * Provides a typed, abstract base for collections of CatalogAdminPermission entities on top of the
 * EntitySpaces esEntityCollection. It hooks each query to the collection's own connection and load
 * callback. Typed wrappers cast the base results back to CatalogAdminPermission.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

	namespace Dravobex.ContentCentral.BusinessObjects
	{
		[Serializable]
		abstract public class esCatalogAdminPermissionCollection : EntitySpaces.Core.esEntityCollection
		{
			public esCatalogAdminPermissionCollection()
			{
			}

			protected override string GetCollectionName()
			{
				return "CatalogAdminPermissionCollection";
			}
	
			/// <summary>
			/// Loaded rows go through OnQueryLoaded, and the query uses this collection's
			/// connection.
			/// </summary>
			protected void InitQuery(esCatalogAdminPermissionQuery query)
			{
				query.OnLoadDelegate = OnQueryLoaded;
				query.es.Connection = ((IEntityCollection)this).Connection;
			}
	
			/// <summary>
			/// Fills the collection from the result table and returns true only when at least one
			/// row was loaded.
			/// </summary>
			protected bool OnQueryLoaded(DataTable table)
			{
				this.PopulateCollection(table);
				return (this.RowCount > 0) ? true : false;
			}

			protected override void HookupQuery(esDynamicQuery query)
			{
				this.InitQuery(query as esCatalogAdminPermissionQuery);
			}
	
			#region Array Accessors

			public virtual CatalogAdminPermission DetachEntity(CatalogAdminPermission entity)
			{
				return base.DetachEntity(entity) as CatalogAdminPermission;
			}
	
			public virtual CatalogAdminPermission AttachEntity(CatalogAdminPermission entity)
			{
				return base.AttachEntity(entity) as CatalogAdminPermission;
			}
	
			public virtual void Combine(CatalogAdminPermissionCollection collection)
			{
				base.Combine(collection);
			}
	
			/// <summary>
			/// Uses an as cast, so an element that is not a CatalogAdminPermission comes back as
			/// null.
			/// </summary>
			new public CatalogAdminPermission this[int index]
			{
				get
				{
					return base[index] as CatalogAdminPermission;
				}
			}
			#endregion
            
			public override Type GetEntityType()
			{
				return typeof(CatalogAdminPermission);
			}
		}
	}
