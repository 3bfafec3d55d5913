/*
 * A typed base for a collection of ReportFilterSystemFieldMatch entities. Dynamic queries passed
 * to HookupQuery are bound through InitQuery, so their results fill this collection, and the
 * overrides cast base results to the entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterSystemFieldMatchCollection : esEntityCollection
	{
		public esReportFilterSystemFieldMatchCollection()
		{
		}
		
		#region Convenience Methods
		override protected string GetCollectionName()
		{
			return "ReportFilterSystemFieldMatchCollection";
		}
			
		#region Query Logic
		protected void InitQuery(esReportFilterSystemFieldMatchQuery query)
		{
			// Sends the query's loaded table to this collection and makes the query use the
			// collection's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when at least one row loaded, false when the result is empty.
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Expects a match query, which InitQuery then binds to this collection.
			this.InitQuery(query as esReportFilterSystemFieldMatchQuery);
		}
		#endregion
				
		virtual public ReportFilterSystemFieldMatch DetachEntity(ReportFilterSystemFieldMatch entity)
		{
			return base.DetachEntity(entity) as ReportFilterSystemFieldMatch;
		}
		
		virtual public ReportFilterSystemFieldMatch AttachEntity(ReportFilterSystemFieldMatch entity)
		{
			return base.AttachEntity(entity) as ReportFilterSystemFieldMatch;
		}
		
		virtual public void Combine(ReportFilterSystemFieldMatchCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; the as cast gives null instead of
		/// throwing for any other type.
		/// </summary>
		new public ReportFilterSystemFieldMatch this[int index]
		{
			get
			{
				return base[index] as ReportFilterSystemFieldMatch;
			}
		}
		
		public override Type GetEntityType()
		{
			// Tells the base which entity type the collection holds.
			return typeof(ReportFilterSystemFieldMatch);
		}
		#endregion
	}
}
