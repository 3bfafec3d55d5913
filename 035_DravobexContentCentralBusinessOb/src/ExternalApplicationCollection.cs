using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of ExternalApplication objects.
	/// </summary>	
	[Serializable]
	[System.Xml.Serialization.XmlType("ExternalApplicationCollection")]
	public class ExternalApplicationCollection : esExternalApplicationCollection, IEnumerable<ExternalApplication>
	{
		/// <summary>
		/// Load all items in the database
		/// </summary>
		public override bool LoadAll()
		{
			// Ordering by Name is added to the query before the base loads everything.
			this.Query.OrderBy(this.Query.Name.Ascending);
			return base.LoadAll();
		}


        /// <summary>
        /// Loads all of the records that are global items
        /// </summary>
        public bool LoadGlobal()
        {
            // An application is global only when both CatalogId and DocTypeId are null. Rows that
            // set just one of them are excluded.
            this.Query.Where(this.Query.And(this.Query.CatalogId.IsNull(), this.Query.DocTypeId.IsNull()));
            this.Query.OrderBy(this.Query.Name.Ascending);

            return this.Query.Load();
        }
		
        /// <summary>
        /// Loads all of the records with the specified CatalogId that are not associated with a specific
        /// doctype.
        /// </summary>
        public bool LoadByCatalog (Guid catalogId)
        {
            // DocTypeId must be null here, so applications tied to a doc type in this catalog are
            // not returned.
            this.Query.Where(this.Query.And(this.Query.CatalogId.Equal(catalogId), this.Query.DocTypeId.IsNull()));
			this.Query.OrderBy(this.Query.Name.Ascending);

            return this.Query.Load();
        }

		/// <summary>
		/// Loads all of the records of the catalog the specified DocType belongs to that are not
		/// associated with a specific doctype, plus the records that match the DocType.
		/// </summary>
		public bool LoadByDocType(Guid docTypeId)
		{
			/* First, find out the catalog id for the doctype */
			DocType dt = new DocType();
			// If the doc type does not load, catalogId stays Guid.Empty. Only rows stored with
			// that exact catalog id can then match.
			Guid catalogId = Guid.Empty;
			if (dt.LoadByPrimaryKey(docTypeId))
				catalogId = dt.CatalogId.Value;

			// This returns the catalog-level rows plus the rows for this doc type within the same
			// catalog. Global rows with a null CatalogId are never included.
			this.Query.Where(this.Query.Or(this.Query.And(this.Query.CatalogId.Equal(catalogId), this.Query.DocTypeId.IsNull()), this.Query.And(this.Query.CatalogId.Equal(catalogId), this.Query.DocTypeId.Equal(docTypeId))));
			this.Query.OrderBy(this.Query.Name.Ascending);

			return this.Query.Load();
		}

		#region Standard Collection Stuff

		/// <summary>
		/// The result is a new list holding the same entity references. Changes to the list do not
		/// affect the collection.
		/// </summary>
		public static implicit operator List<ExternalApplication>(ExternalApplicationCollection coll)
		{
			List<ExternalApplication> list = new List<ExternalApplication>();
			
			foreach(ExternalApplication emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		/// <summary>
		/// Gets the MetaData for the object.
		/// </summary>
		/// <value>The meta data.</value>
		protected override IMetadata Meta
		{
			get
			{
				return ExternalApplicationMetadata.Meta();
			}
		}


		/// <summary>
		/// Create the DynamicQuery object for this object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{

			if(this.query == null)
			{
				this.query = new ExternalApplicationQuery();
				base.InitQuery(this.query);
			}
			return this.query;
		}
		
		/// <summary>
		/// Create a new entity in the collection.
		/// </summary>
		/// <param name="row">The row.</param>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ExternalApplication(row);
		}
		
		/// <summary>
		/// Creates an empty Entity.
		/// </summary>
		protected override esEntity CreateEntity()
		{
			return new ExternalApplication();
		}	

        /// <summary>
        /// Gets a <see cref="ExternalApplicationQuery"/> that can be used to dynamically query the ExternalApplication repeatedly.
        /// </summary>
		/// <value>The query.</value>
		/// <seealso cref="ExternalApplicationQuery"/>		
		[Browsable(false)]
		public ExternalApplicationQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ExternalApplicationQuery();
					base.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}	

		/// <summary>
		/// Loads a collection using a query.
		/// </summary>
		/// <param name="query">The query</param>
		public bool Load(ExternalApplicationQuery query)
		{
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}

		public ExternalApplication AddNew()
		{
            ExternalApplication entity = this.AddNewEntity() as ExternalApplication;
			
			return entity;
		}
		
		/// <summary>
		/// Find a single entity in the collection.
		/// </summary>
		public ExternalApplication FindByPrimaryKey(Guid id)
		{
            return this.FindByPrimaryKey((object)id) as ExternalApplication;
		}
		
		#endregion

		#region IEnumerable<ExternalApplication> Members

		IEnumerator<ExternalApplication> IEnumerable<ExternalApplication>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				// Items that are not ExternalApplication come through as null, because the cast
				// uses "as".
				yield return iterator.Current as ExternalApplication;
			}
		}
		#endregion
		
		private ExternalApplicationQuery query;
	}
}
