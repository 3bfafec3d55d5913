/*
 * Base collection of DocumentField entities. A query attached through HookupQuery runs on the
 * collection's connection and loads its rows into the collection via OnQueryLoaded. Typed wrappers
 * cast the base class's results to DocumentField.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
    

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	abstract public class esDocumentFieldCollection : esEntityCollection
	{
		public esDocumentFieldCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocumentFieldCollection";
		}

        protected void InitQuery(esDocumentFieldQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

		#region QueryLoaded

		/// <summary>
		/// Returns true only when the loaded table produced at least one row; an empty result is
		/// reported as false rather than raised as an error.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            return this.RowCount > 0 ? true : false;
		}
		#endregion
		
		#region esDynamicQuery (abstract)
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentFieldQuery);
		}
		
		#endregion
		
		#region Linq to DocumentFieldCollection
		
		public virtual DocumentField DetachEntity(DocumentField entity)
		{
			return base.DetachEntity(entity) as DocumentField;
		}
		
		public virtual DocumentField AttachEntity(DocumentField entity)
		{
			return base.AttachEntity(entity) as DocumentField;
		}
		
		public virtual void Combine(DocumentFieldCollection collection)
		{
			base.Combine(collection);
		}
		
        new public DocumentField this[int index] 
		{
			// The as cast yields null instead of throwing when the item at that index is not a
			// DocumentField.
			get { return base[index] as DocumentField; }
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentField);
		}
		
		#endregion
	}	
}
