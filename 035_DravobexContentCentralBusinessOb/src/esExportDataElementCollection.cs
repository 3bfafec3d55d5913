/*
 * Collection base for ExportDataElement entities that narrows esEntityCollection's members to that
 * type and feeds esExportDataElementQuery results into the collection through InitQuery and
 * OnQueryLoaded.
 */
using System;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esExportDataElementCollection : esEntityCollection
	{
		public esExportDataElementCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "ExportDataElementCollection";
		}

		#region Query Logic
		protected void InitQuery(esExportDataElementQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
        protected bool OnQueryLoaded(DataTable table)
        {
			this.PopulateCollection(table);
			// Returns true once at least one row has been loaded, and false for an empty result.
			return (this.RowCount > 0) ? true : false;
        }
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Any query that is not an esExportDataElementQuery becomes null here, and InitQuery
			// then throws NullReferenceException.
			this.InitQuery(query as esExportDataElementQuery);
		}		
		#endregion

		public virtual ExportDataElement DetachEntity(ExportDataElement entity)
		{
			return base.DetachEntity(entity) as ExportDataElement;
		}
		
		public virtual ExportDataElement AttachEntity(ExportDataElement entity)
		{
			return base.AttachEntity(entity) as ExportDataElement;
		}
		
		public virtual void Combine(ExportDataElementCollection collection)
		{
			base.Combine(collection);
		}

		new public ExportDataElement this[int index]
		{
			get
			{
				// Items that are not ExportDataElement come back as null.
				return base[index] as ExportDataElement;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(ExportDataElement);
		}
	}
}
