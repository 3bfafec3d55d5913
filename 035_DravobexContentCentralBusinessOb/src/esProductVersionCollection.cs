/*
 * Typed collection of ProductVersion entities, following the same pattern as
 * esPacketCompletionCollection. HookupQuery wires an esProductVersionQuery so its results populate
 * the collection, and typed wrappers cast base members to ProductVersion.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esProductVersionCollection : esEntityCollection
	{
	
		#region Constructor
		
		/// <summary>
		/// Parameterless Constructor for the esProductVersionCollection
		/// </summary>
		public esProductVersionCollection()
		{
		}
		
		#endregion
		
		#region Protected Methods
		protected override string GetCollectionName()
		{
			return "ProductVersionCollection";
		}
		
		protected void InitQuery(esProductVersionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			// Gives the query the collection's connection so both run against the same database.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			base.PopulateCollection(table);
			// An empty result still goes through PopulateCollection, which leaves the collection
			// empty, and returns false.
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of any other type becomes null through as, and InitQuery then fails on it.
			this.InitQuery(query as esProductVersionQuery);
		}
		#endregion
		
		
		
		#region Public Methods
		
		virtual public ProductVersion DetachEntity(ProductVersion entity)
		{
			return base.DetachEntity(entity) as ProductVersion;
		}
		
		virtual public ProductVersion AttachEntity(ProductVersion entity)
		{
			return base.AttachEntity(entity) as ProductVersion;
		}
		
		virtual public void Combine(ProductVersionCollection collection)
		{
			// Accepts only a ProductVersionCollection and passes it to the base Combine.
			base.Combine(collection);
		}
		#endregion
		
		#region Intellisense Code
		#region ProductVersion Extension
		public ProductVersion this[int index]
		{
			get { return base[index] as ProductVersion; }
		}
		#endregion
		#endregion
		
		public override Type GetEntityType()
		{
			return typeof(ProductVersion);
		}
		
		#region Code Customization Hooks
		
		#region Validation Hooks
		#endregion	
		#endregion
	}
}
