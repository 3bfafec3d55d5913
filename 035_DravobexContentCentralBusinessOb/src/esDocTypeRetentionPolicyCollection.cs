using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of entities of the 'DocTypeRetentionPolicy' table.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeRetentionPolicyCollection : esEntityCollection
	{
		/// <summary>
		/// Typed base collection for DocTypeRetentionPolicy entities. Queries hooked to it fill the
		/// collection when they load.
		/// </summary>
		public esDocTypeRetentionPolicyCollection()
		{
		}	
	
		protected override string GetCollectionName()
		{
			return "DocTypeRetentionPolicyCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esDocTypeRetentionPolicyQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			// The query runs on the same connection as the collection, so loads follow its
			// connection settings.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Fills the collection from the table the query returned. The result is true only if at
		/// least one row was loaded, so an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// If the query is not an esDocTypeRetentionPolicyQuery, the as cast passes null, and
			// InitQuery then throws NullReferenceException.
			this.InitQuery(query as esDocTypeRetentionPolicyQuery);
		}
		#endregion

		#region Properties

        /// <summary>
        /// Typed indexer. It returns null instead of throwing when the stored entity is not a
        /// DocTypeRetentionPolicy.
        /// </summary>
        public new DocTypeRetentionPolicy this[int index]
        {
			get
			{
				return base[index] as DocTypeRetentionPolicy;
			}
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Removes the given entity from the collection.
		/// </summary>
		public virtual DocTypeRetentionPolicy DetachEntity(DocTypeRetentionPolicy entity)
		{
			return base.DetachEntity(entity) as DocTypeRetentionPolicy;
		}
		
		/// <summary>
		/// Attaches the given entity to the collection.
		/// </summary>
		public virtual DocTypeRetentionPolicy AttachEntity(DocTypeRetentionPolicy entity)
		{
			return base.AttachEntity(entity) as DocTypeRetentionPolicy;
		}
			
		/// <summary>
		/// Combines the first collection with the second one.
		/// </summary>
        public virtual void Combine(DocTypeRetentionPolicyCollection collection)
		{
			base.Combine(collection);
		}
		#endregion

		#region Esp Properties
		public override Type GetEntityType()
		{
			return typeof(DocTypeRetentionPolicy);
		}
		#endregion
	}
}
