/*
 * Base collection of ContentDirectorAuthenticationNonce entities for EntitySpaces. A query handed
 * to HookupQuery is wired through InitQuery so its result table comes back to OnQueryLoaded, which
 * fills the collection and reports whether any rows arrived. The casting members wrap the base
 * attach, detach and index operations to return the concrete entity type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;


using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esContentDirectorAuthenticationNonceCollection : esEntityCollection
	{
		public esContentDirectorAuthenticationNonceCollection()
		{

		}	
		
		protected override string GetCollectionName()
		{
			return "ContentDirectorAuthenticationNonceCollection";
		}	
		
		protected void InitQuery(esContentDirectorAuthenticationNonceQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;	
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when at least one row was loaded, so an empty result reports false.
			return (this.RowCount > 0);
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for a query of any other type, and InitQuery then fails when
			// it sets the load delegate on that null query.
			this.InitQuery(query as esContentDirectorAuthenticationNonceQuery);
		}

		#region Casting Methods		
		public virtual new ContentDirectorAuthenticationNonce DetachEntity(ContentDirectorAuthenticationNonce entity)
		{
			return base.DetachEntity(entity) as ContentDirectorAuthenticationNonce;
		}
		
		public virtual new ContentDirectorAuthenticationNonce AttachEntity(ContentDirectorAuthenticationNonce entity)
		{
			return base.AttachEntity(entity) as ContentDirectorAuthenticationNonce;
		}
		
		public virtual void Combine(ContentDirectorAuthenticationNonceCollection collection)
		{
			base.Combine(collection);
		}
		
		new public ContentDirectorAuthenticationNonce this[int index]
		{
			get
			{
				// Returns null rather than throwing if the item at that index is not a
				// ContentDirectorAuthenticationNonce.
				return base[index] as ContentDirectorAuthenticationNonce;
			}
		}
		#endregion

		override public Type GetEntityType()
		{
			return typeof(ContentDirectorAuthenticationNonce);
		}
	}
}
