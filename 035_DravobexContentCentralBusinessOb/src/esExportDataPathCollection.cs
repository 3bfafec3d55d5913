/*
 * Base for a collection of ExportDataPath entities. HookupQuery wires each dynamic query to this
 * collection's connection and to OnQueryLoaded, which fills the collection from the loaded table
 * and reports whether any rows came back. The remaining members wrap the base collection's methods
 * with ExportDataPath types.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDataPathCollection : esEntityCollection
	{
		public esExportDataPathCollection()
		{
		}

		#region Protected Internal Methods
			
		protected override string GetCollectionName() 
		{
			return "ExportDataPathCollection";
		}
		
		protected void InitQuery(esExportDataPathQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;			
		}
		
		/// <summary>
		/// Returns true only when the collection holds at least one row after population, so an
		/// empty result counts as not found.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}
			
		/// <summary>
		/// Called with the base query type; the cast to esExportDataPathQuery yields null for any
		/// other query type.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query) 
		{
			this.InitQuery(query as esExportDataPathQuery);
		}
	
		#endregion
		
		virtual public ExportDataPath DetachEntity(ExportDataPath entity)
		{
			return base.DetachEntity(entity) as ExportDataPath;
		}
		
		virtual public ExportDataPath AttachEntity(ExportDataPath entity)
		{
			return base.AttachEntity(entity) as ExportDataPath;
		}
		
		virtual public void Combine(ExportDataPathCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; the cast yields null if the item is
		/// not an ExportDataPath.
		/// </summary>
		new public ExportDataPath this[int index]
		{
			get
			{
				return base[index] as ExportDataPath;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ExportDataPath);
		}
	}
}
