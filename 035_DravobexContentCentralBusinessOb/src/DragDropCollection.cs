/*
 * Collection of DragDrop entities. It also offers a bulk purge, DeleteOlderThan, which works
 * directly on the database table. Items are built through CreateEntity and
 * CreateEntityForCollection. The typed AddNew, FindByPrimaryKey and generic enumerator cast base
 * results back to DragDrop. The query is created lazily in one field that Query, GetDynamicQuery,
 * QueryReset and Load share. An implicit operator copies the items into a new List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Loader;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("DragDropCollection")]
	public class DragDropCollection : esDragDropCollection, IEnumerable<DragDrop>
	{
        #region Delete
        /// <summary>
        /// Deletes every table row whose CreatedUtc is earlier than dtUtc and returns the
        /// affected-row count from ExecuteNonQuery. It uses a throwaway collection only for its
        /// source name and connection. Entities already loaded elsewhere are not changed.
        /// </summary>
        public static int DeleteOlderThan(DateTime dtUtc)
        {
            DragDropCollection coll = new DragDropCollection();

            // The table name comes from es.Source and the column name from the metadata; only the
            // cutoff is passed as a parameter. For example, DateTime.UtcNow.AddHours(-1) removes
            // rows created more than an hour ago.
            string sql = string.Format
            (
                "DELETE FROM [{0}] WHERE ([{1}] < @dt)",
                coll.es.Source, DragDropMetadata.ColumnNames.CreatedUtc
            );

            esParameters parms = new esParameters();
            // The name "dt" matches @dt in the SQL. The test is strict less-than, so a row exactly
            // at the cutoff is kept.
            parms.Add("dt", dtUtc);

            // Runs as a plain text command, not a stored procedure.
            return coll.ExecuteNonQuery(esQueryType.Text, sql, parms);
        }
        #endregion
        
        #region Constructor

		public DragDropCollection()
		{
			// Nothing to do
		}
        #endregion
        
        #region IEnumerable<DragDrop> Interface Implementation
        /// <summary>
        /// Used implicitly in declaration - 
        /// 
        ///		_dbTable abc = new _dbTable();
        ///		abc.LoadAll();
        ///		List&lt;__dbTable&gt; list = abc;
        ///		
        /// So, DO NOT DELETE.
        /// </summary>
        /// <param name="coll"></param>
        public static implicit operator List<DragDrop>(DragDropCollection coll)
		{
		    // Builds a new list, so later changes to the collection are not reflected in it.
		    List<DragDrop> list = new List<DragDrop>();
            
		    foreach (DragDrop emp in coll)
			    list.Add(emp);
                
		    return list;
        }
        #endregion        

        #region Protected Overrides
        
        protected override IMetadata Meta
        {
            get
            {
                return DragDropMetadata.Meta();
            }
        }
        
        protected override esDynamicQuery GetDynamicQuery()
        {
			if (this.query == null)
			{
                this.query = new DragDropQuery();
				this.InitQuery(this.query);
			}
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
        	// Wraps a DataRow from the base as a DragDrop.
        	return new DragDrop(row);
        }

        protected override esEntity CreateEntity()
        {
        	return new DragDrop();
        }
        #endregion       
        
        #region Query Logic
		[Browsable(false)]
        public DragDropQuery Query
        {
            get 
            {
                if (this.query == null)
                {
                    this.query = new DragDropQuery();
					this.InitQuery(this.query);
                }

                return this.query; 
            }
        }
        
        public void QueryReset()
        {
			this.query = null;
        }

		public bool Load(DragDropQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
        
        #endregion
        	

		#region Public indexer (uses FindByPrimaryKey)

		public new DragDrop AddNew()
		{
			// The cast yields a DragDrop because CreateEntity builds one.
			DragDrop entity = base.AddNewEntity() as DragDrop;
			return entity;
		}

        public new DragDrop FindByPrimaryKey(Guid id)
        {
            // Looks up by the Guid Id key. A null result from the base stays null.
            return base.FindByPrimaryKey(id) as DragDrop;
        }

		#endregion
		
		#region IEnumerable<DragDrop> Members

		IEnumerator<DragDrop> IEnumerable<DragDrop>.GetEnumerator()
		{
			// Uses the non-generic base enumerator. Going through IEnumerable<DragDrop> here would
			// recurse into this method.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

			foreach (object entity in enumer)
				yield return entity as DragDrop;
		}

		#endregion

		/// <summary>
		/// Shared by GetDynamicQuery, Query, QueryReset and Load.
		/// </summary>
		private DragDropQuery query;
    }
}
