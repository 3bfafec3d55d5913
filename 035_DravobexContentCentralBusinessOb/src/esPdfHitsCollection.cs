/*
 * Provides an abstract EntitySpaces collection base for PdfHits entities. It wires dynamic queries
 * so their loaded tables fill this collection, and exposes typed wrappers over the base attach,
 * detach, combine and indexer members.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPdfHitsCollection : esEntityCollection
	{
		public esPdfHitsCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "PdfHitsCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esPdfHitsQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Reports data found only when at least one row was loaded; an empty result returns false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The cast uses 'as', so a query of any other type reaches InitQuery as null.
			this.InitQuery(query as esPdfHitsQuery);
		}
		#endregion
				
		
		public virtual PdfHits DetachEntity(PdfHits entity)
		{
			return base.DetachEntity(entity) as PdfHits;
		}
		
		public virtual PdfHits AttachEntity(PdfHits entity)
		{
			return base.AttachEntity(entity) as PdfHits;
		}
		
		public virtual void Combine(PdfHitsCollection collection)
		{
			base.Combine(collection);
		}
		
		new public PdfHits this[int index]
		{
			get
			{
				// Hides the base indexer with a typed one; an element that is not PdfHits comes
				// back as null.
				return base[index] as PdfHits;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(PdfHits);
		}
	}
}
