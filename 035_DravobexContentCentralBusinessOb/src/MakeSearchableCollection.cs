/*
 * Collection of queue entries, with static helpers that work on the whole queue table.
 * DeleteOlderThan and GetCountQueuedForCatalog build SQL from the metadata's table and column
 * names and pass values as parameters. GetCount counts every entry with no filter. The rest supply
 * a typed enumerator, list conversion and lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Loaded rows become MakeSearchable entities through CreateEntityForCollection.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("MakeSearchableCollection")]
	public class MakeSearchableCollection : esMakeSearchableCollection, IEnumerable<MakeSearchable>
	{
	    private MakeSearchableQuery query;
        
        /// <summary>
        /// Deletes MakeSearchable items with CreatedUtc older than specified date
        /// </summary>
        /// <param name="dtUtc"></param>
        /// <param name="keepItemsForExisingDocuments">We keep older items if a document exists; useful for many actions not available for now DB upgrade</param>
        /// <returns></returns>
        public static int DeleteOlderThan(DateTime dtUtc, bool keepItemsForExisingDocuments)
        {
            MakeSearchableCollection coll = new MakeSearchableCollection();
            
            // Table and column names come from metadata, while the cutoff date is passed as the
            // @dt parameter.
            string query
                = String.Format(
                    "DELETE FROM [{0}] WHERE ([{1}] < @dt)",
                    coll.es.Source,
                    MakeSearchableMetadata.ColumnNames.CreatedUtc);

            if (keepItemsForExisingDocuments)
            {
                // With the flag set, only entries without an existing document are deleted, so
                // queued document conversions survive the purge.
                query += String.Format(" AND [{0}] IS NULL", MakeSearchableMetadata.ColumnNames.ExistingDocumentId);
            }

            esParameters parms = new esParameters();
            parms.Add("dt", dtUtc);

            // Returns the number of rows deleted.
            return coll.ExecuteNonQuery(esQueryType.Text, query, parms);
        }

        public static int GetCount()
        {
            MakeSearchable ms = new MakeSearchable();
            MakeSearchableQuery q = ms.Query;
            // Counts every row in the table, across all document types and whether or not an
            // existing document is set.
            q.es.CountAll = true; // Our SQL is only "SELECT COUNT(*)" with no joins
            return (int)q.ExecuteScalar();
        }

        /// <summary>
        /// Returns how many documents of a given catalog are queued for 'MakeSearchable', i.e. have a record in the MakeSearchable table.
        /// </summary>
        /// <param name="catalogId">The catalog (DocType) Id</param>
        /// <returns>The number of queued documents for the catalog</returns>
        public static int GetCountQueuedForCatalog(Guid catalogId)
        {
            // Counts queue entries whose document type belongs to the catalog. Only entries with
            // an ExistingDocumentId are counted, the same condition the processor selects on.
            MakeSearchableCollection msc = new MakeSearchableCollection();
            MakeSearchable msTable = new MakeSearchable();
            DocType dtTable = new DocType();

            // Our result is always going to be 1 field (1 row)
            string query = string.Format(
                "SELECT COUNT(*) FROM [{0}] AS [ms] " +
                "INNER JOIN [{1}] AS [dt] ON [dt].[{2}] = [ms].[{3}] " +
                "WHERE [dt].[{4}] = @catalogId " +
                "  AND [ms].[{5}] IS NOT NULL",
                msTable.es.Source,
                dtTable.es.Source,
                DocTypeMetadata.ColumnNames.Id,
                MakeSearchableMetadata.ColumnNames.DocTypeId,
                DocTypeMetadata.ColumnNames.CatalogId,
                MakeSearchableMetadata.ColumnNames.ExistingDocumentId);

            esParameters parms = new esParameters();
            parms.Add("catalogId", catalogId);

            object result = msc.ExecuteScalar(esQueryType.Text, query, parms);

            // A null or DBNull scalar is reported as 0.
            if (result != null && result != DBNull.Value)
            {
                return Convert.ToInt32(result);
            }
            return 0;
        }

        public MakeSearchableCollection()
        {
        }

        /// <summary>
        /// Copies the entity references into a new list in enumeration order.
        /// </summary>
        public static implicit operator List<MakeSearchable>(MakeSearchableCollection coll)
        {
            List<MakeSearchable> list = new List<MakeSearchable>();

            foreach (MakeSearchable emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

        protected override IMetadata Meta
        {
            get { return MakeSearchableMetadata.Meta(); }
        }


        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new MakeSearchableQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new MakeSearchable(row);
		}

		protected override esEntity CreateEntity()
		{
			return new MakeSearchable();
		}
		
		
		#region Query Logic

        [System.ComponentModel.Browsable(false)]
        public MakeSearchableQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new MakeSearchableQuery();
                    base.InitQuery(this.query);
                }

                return this.query;
            }
        }
        
        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(MakeSearchableQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion
		   	   
		/// <summary>
        /// Creates a <see cref="MakeSearchable"/> object and then appends it to this collection.
        /// </summary>
        public MakeSearchable AddNew()
        {
            // Returns null when the base creates an entity that is not a MakeSearchable.
            MakeSearchable entity = base.AddNewEntity() as MakeSearchable;
            return entity;
        }
        
		/// <summary>
		/// Searches the rows held by this collection and casts the result, so a non-matching type
		/// also gives null.
		/// </summary>
		public MakeSearchable FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as MakeSearchable;
        }		
		#region IEnumerable<MakeSearchable> Members
		
        /// <summary>
        /// Adapts the non-generic enumerator. Each element is cast with as, so anything that is not
        /// a MakeSearchable is yielded as null.
        /// </summary>
        IEnumerator<MakeSearchable> IEnumerable<MakeSearchable>.GetEnumerator()
        {
            System.Collections.IEnumerable temp = (System.Collections.IEnumerable)this;
            IEnumerator iterator = temp.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as MakeSearchable;
            }
        }
        #endregion
	}
}
