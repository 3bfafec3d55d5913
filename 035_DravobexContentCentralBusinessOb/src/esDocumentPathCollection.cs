/*
 * Holds a set of DocumentPath entities loaded by an esDocumentPathQuery. HookupQuery and InitQuery
 * point the query's load callback and connection at this collection, and OnQueryLoaded fills the
 * collection from the returned table. The other members narrow the base collection's operations to
 * the DocumentPath type.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentPathCollection : esEntityCollection
	{
		public esDocumentPathCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocumentPathCollection";
		}
			
		#region Query Logic
		protected void InitQuery(esDocumentPathQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}		

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);

			// True when the load returned at least one row; false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentPathQuery);
		}
		#endregion

		virtual public DocumentPath DetachEntity(DocumentPath entity)
		{
			return base.DetachEntity(entity) as DocumentPath;
		}
		
		virtual public DocumentPath AttachEntity(DocumentPath entity)
		{
			return base.AttachEntity(entity) as DocumentPath;
		}
		
		virtual public void Combine(DocumentPathCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; the as cast yields null if the element at index is not a
		/// DocumentPath.
		/// </summary>
		new public DocumentPath this[int index]
		{
			get
			{
				return base[index] as DocumentPath;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentPath);
		}
	}
}
