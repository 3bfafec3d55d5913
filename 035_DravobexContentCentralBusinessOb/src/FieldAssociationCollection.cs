/*
 * Collection of FieldAssociation entities. LoadByDocTypeAndContextHashes loads one doc type's
 * associations whose context hash is in a given set, and LoadByDocType loads all of that doc
 * type's associations. As in the other collections, the base builds FieldAssociation items through
 * CreateEntity and CreateEntityForCollection. The typed AddNew, FindByPrimaryKey and generic
 * enumerator cast base results back. The query is cached in one private field that Query,
 * GetDynamicQuery, QueryReset and Load share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Loader;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("FieldAssociationCollection")]
	public class FieldAssociationCollection : esFieldAssociationCollection, IEnumerable<FieldAssociation>
	{
        #region LoadByContextHashes

        public bool LoadByDocTypeAndContextHashes(Guid docTypeId, IEnumerable<string> contextHashes)
        {
            // Null or empty input returns false and never queries, so no empty IN list is ever
            // built.
            if(contextHashes == null || !contextHashes.Any())
            {
                return false;
            }

            // Seems to get lost in a pure Query object.  Evaluating the LINQ and flattening
            // into a list seems to be resolving it.
            var contexts = contextHashes.ToList();

            var q = Query;
            q.Where(q.DocTypeId == docTypeId);
            // Example: two hashes give ContextHash IN (those two values), combined with the doc
            // type condition.
            q.Where(q.ContextHash.In(contexts.ToArray()));            
            
            // Returns the result of Load.
            return q.Load();
        }

        public bool LoadByDocType(Guid docTypeId)
        {
            var q = Query;
            // Filters on the doc type alone, so every context hash for it is loaded.
            q.Where(q.DocTypeId == docTypeId);

            return q.Load();
        }
        #endregion

        #region Constructor

		public FieldAssociationCollection()
		{
			// Nothing to do
		}
        #endregion
        
        #region IEnumerable<FieldAssociation> Interface Implementation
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
        public static implicit operator List<FieldAssociation>(FieldAssociationCollection coll)
		{
		    // Builds a new list, so later changes to the collection are not reflected in it.
		    List<FieldAssociation> list = new List<FieldAssociation>();
            
		    foreach (FieldAssociation emp in coll)
			    list.Add(emp);
                
		    return list;
        }
        #endregion        

        #region Protected Overrides
        
        protected override IMetadata Meta
        {
            get
            {
                return FieldAssociationMetadata.Meta();
            }
        }
        
        protected override esDynamicQuery GetDynamicQuery()
        {
			if (this.query == null)
			{
                this.query = new FieldAssociationQuery();
				this.InitQuery(this.query);
			}
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
        	// Wraps a DataRow from the base as a FieldAssociation.
        	return new FieldAssociation(row);
        }

        protected override esEntity CreateEntity()
        {
        	return new FieldAssociation();
        }
        #endregion       
        
        #region Query Logic
		[Browsable(false)]
        public FieldAssociationQuery Query
        {
            get 
            {
                if (this.query == null)
                {
                    this.query = new FieldAssociationQuery();
					this.InitQuery(this.query);
                }

                return this.query; 
            }
        }
        
        public void QueryReset()
        {
			this.query = null;
        }

		public bool Load(FieldAssociationQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
        
        #endregion
        	

		#region Public indexer (uses FindByPrimaryKey)

		public new FieldAssociation AddNew()
		{
			// The cast yields a FieldAssociation because CreateEntity builds one.
			FieldAssociation entity = base.AddNewEntity() as FieldAssociation;
			return entity;
		}

        public new FieldAssociation FindByPrimaryKey(Guid id)
        {
            // Looks up by the Guid Id key. A null result from the base stays null.
            return base.FindByPrimaryKey(id) as FieldAssociation;
        }

		#endregion
		
		#region IEnumerable<FieldAssociation> Members

		IEnumerator<FieldAssociation> IEnumerable<FieldAssociation>.GetEnumerator()
		{
			// Uses the non-generic base enumerator. Going through the generic interface here would
			// recurse into this method.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

			foreach (object entity in enumer)
				yield return entity as FieldAssociation;
		}

		#endregion

		/// <summary>
		/// Shared by GetDynamicQuery, Query, QueryReset and Load.
		/// </summary>
		private FieldAssociationQuery query;
    }
}
