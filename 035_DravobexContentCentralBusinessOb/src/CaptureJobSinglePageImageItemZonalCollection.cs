/*
 * Defines a typed collection of zonal value entities over the generated EntitySpaces collection
 * base. It adds a lazily created dynamic query, a typed AddNew, lookup by Guid primary key,
 * generic enumeration and an implicit conversion to List. The CreateEntity overrides let the base
 * build CaptureJobSinglePageImageItemZonal instances, both for loaded rows and for new ones.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CaptureJobSinglePageImageItemZonalCollection")]
	public class CaptureJobSinglePageImageItemZonalCollection : esCaptureJobSinglePageImageItemZonalCollection, IEnumerable<CaptureJobSinglePageImageItemZonal>
	{
		/// <summary>
		/// Cached dynamic query shared by GetDynamicQuery, Query and Load until QueryReset clears
		/// it.
		/// </summary>
		CaptureJobSinglePageImageItemZonalQuery query;

		public CaptureJobSinglePageImageItemZonalCollection()
		{
		}

        /// <summary>
        /// Copies the entity references into a new List; later adds or removes on either side do
        /// not affect the other, and an empty collection gives an empty list.
        /// </summary>
        public static implicit operator List<CaptureJobSinglePageImageItemZonal>(CaptureJobSinglePageImageItemZonalCollection coll)
        {
            List<CaptureJobSinglePageImageItemZonal> list = new List<CaptureJobSinglePageImageItemZonal>();

            // The cast selects the typed enumerator defined below rather than the base's
            // non-generic one.
            foreach (CaptureJobSinglePageImageItemZonal emp in (IEnumerable<CaptureJobSinglePageImageItemZonal>)coll)
            {
                list.Add(emp);
            }

            return list;
        }

		protected override IMetadata Meta
		{
			get { return CaptureJobSinglePageImageItemZonalMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new CaptureJobSinglePageImageItemZonalQuery();
				this.InitQuery(query);
            }

			return query;
        }

		/// <summary>
        /// Used internally for retrieving AutoJoinTable records by DynamicQuery.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new CaptureJobSinglePageImageItemZonal(row);
        }

        /// <summary>
        /// Used internally for creating a new Entity to be added to the Collection.
        /// </summary>
        protected override esEntity CreateEntity()
        {
            return new CaptureJobSinglePageImageItemZonal();
        }
	
		/// <summary>
        /// Dynamic Query Object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
		public CaptureJobSinglePageImageItemZonalQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new CaptureJobSinglePageImageItemZonalQuery();
                    InitQuery(query);
                }

                return query;
			}
		}

        /// <summary>
        /// Allow the instantiated esCaptureJobSinglePageImageItemZonal object to abandon it's instantiated Dynamic Query item.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Loads data into this instance from the specified query
        /// </summary>
        /// <param name="query">A user instantiated query object</param>
		public bool Load(CaptureJobSinglePageImageItemZonalQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

		public CaptureJobSinglePageImageItemZonal AddNew()
   		{
			// AddNewEntity builds the entity through CreateEntity below, so the cast yields the
			// new typed entity.
			CaptureJobSinglePageImageItemZonal entity = this.AddNewEntity() as CaptureJobSinglePageImageItemZonal;
			return entity;
		}

        public CaptureJobSinglePageImageItemZonal FindByPrimaryKey(Guid id)
        {
            // Boxes the Guid, because the base lookup takes the key as object.
            return base.FindByPrimaryKey((object)id) as CaptureJobSinglePageImageItemZonal;
        }

        #region IEnumerable<CaptureJobSinglePageImageItemZonal> Members

        IEnumerator<CaptureJobSinglePageImageItemZonal> IEnumerable<CaptureJobSinglePageImageItemZonal>.GetEnumerator()
        {
            // Walks the base's non-generic enumeration and casts each item with as, so an item of
            // any other type comes through as null.
            foreach (object entity in (System.Collections.IEnumerable)this)
            {
                yield return entity as CaptureJobSinglePageImageItemZonal;
            }
        }

        #endregion
	}
}
