/*
 * Holds a set of PdfHits entities on top of the EntitySpaces collection base, and adds a bulk
 * purge of old rows by their CreatedUtc time. The framework reaches the PdfHitsQuery through
 * GetDynamicQuery, while callers use the Query property. Both create and initialise the query
 * lazily and share one private field, so conditions set through either apply to the next load.
 * Load swaps in a query the caller built, and QueryReset drops the stored one. Rows become PdfHits
 * through the two factory overrides, and typed enumeration wraps the base non-generic enumerator.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery.Sql;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("PdfHitsCollection")]
	public class PdfHitsCollection : esPdfHitsCollection, IEnumerable<PdfHits>
	{
		public static int DeleteOlderThan(DateTime dtUtc)
		{
			PdfHitsCollection coll = new PdfHitsCollection();
			string sql = string.Format("DELETE FROM [{0}] WHERE ([{1}] < @dt)", coll.es.Source, "CreatedUtc");
			
			esParameters esParams = new esParameters();
			esParams.Add("dt", dtUtc);

			return coll.ExecuteNonQuery(esQueryType.Text, sql, esParams);
		}

        public PdfHitsCollection()
        {
        }

	
		public static implicit operator List<PdfHits>(PdfHitsCollection coll)
		{
			List<PdfHits> list = new List<PdfHits>();

			foreach(PdfHits emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		protected override IMetadata Meta 
		{
			get { return PdfHitsMetadata.Meta(); }
		}
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new PdfHitsQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}		
		
		protected override esEntity CreateEntityForCollection(DataRow row) 
		{
			return new PdfHits(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new PdfHits();
		}	
		
		
		[BrowsableAttribute( false )]
		public PdfHitsQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new PdfHitsQuery();
					base.InitQuery(this.query);
				}
				
				return this.query;
			}
		}
				
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// The caller's query becomes the stored one before loading, so Query returns it afterwards
		/// until QueryReset.
		/// </summary>
		public bool Load(PdfHitsQuery query)
		{
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public PdfHits AddNew()
		{
			PdfHits entity = base.AddNewEntity() as PdfHits;
			
			return entity;
		}
		
			
		public PdfHits FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as PdfHits;
		}


		#region IEnumerable<PdfHits> Members

		/// <summary>
		/// Each item is cast with as, so an item that is not a PdfHits comes out as null instead of
		/// throwing.
		/// </summary>
		IEnumerator<PdfHits> IEnumerable<PdfHits>.GetEnumerator()
		{
		    System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return (iterator.Current as PdfHits);
            }
		}

		#endregion
		
		private PdfHitsQuery query;
	}
}
