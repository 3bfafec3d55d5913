/*
 * Base collection of XmlKeyedSection entities. When EntitySpaces hooks a query to it, InitQuery
 * shares the collection's connection and routes the loaded table to OnQueryLoaded, which fills the
 * collection and reports whether any row arrived. Typed wrappers over attach, detach, combine and
 * the indexer return XmlKeyedSection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esXmlKeyedSectionCollection : EntitySpaces.Core.esEntityCollection
	{
		public esXmlKeyedSectionCollection()
		{
	
		}	
	
		#region Query Logic
		protected override string GetCollectionName()
		{
			return "XmlKeyedSectionCollection";
		}

		protected void InitQuery(esXmlKeyedSectionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of another type becomes null through as, and InitQuery then fails when it
			// sets properties on it.
			this.InitQuery(query as esXmlKeyedSectionQuery);
		}	
		#endregion
		
		public virtual XmlKeyedSection DetachEntity(XmlKeyedSection entity)
		{
			return base.DetachEntity(entity) as XmlKeyedSection;
		}
		
		public virtual XmlKeyedSection AttachEntity(XmlKeyedSection entity)
		{
			return base.AttachEntity(entity) as XmlKeyedSection;
		}
		
		public virtual void Combine(XmlKeyedSectionCollection collection)
		{
			base.Combine(collection);
		}
		
		new public XmlKeyedSection this[int index]
		{
			get
			{
				// Yields null when the stored item is not an XmlKeyedSection.
				return base[index] as XmlKeyedSection;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(XmlKeyedSection);
		}
	}
}
