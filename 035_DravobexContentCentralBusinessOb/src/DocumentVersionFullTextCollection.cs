/*
 * Collection of DocumentVersionFullText entities built on the generated base. The base builds
 * every item through CreateEntity or CreateEntityForCollection, so each item is a
 * DocumentVersionFullText. The typed AddNew, FindByPrimaryKey and generic enumerator cast base
 * results back to that type. The query is cached in one private field that Query, GetDynamicQuery,
 * QueryReset and Load share, as in the entity class. An implicit conversion copies the items into
 * a new List.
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
	[XmlType("DocumentVersionFullTextCollection")]
	public class DocumentVersionFullTextCollection : esDocumentVersionFullTextCollection, IEnumerable<DocumentVersionFullText>
	{
        #region Constructor

		public DocumentVersionFullTextCollection()
		{
			// Nothing to do
		}
        #endregion
        
        #region IEnumerable<DocumentVersionFullText> Interface Implementation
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
        public static implicit operator List<DocumentVersionFullText>(DocumentVersionFullTextCollection coll)
		{
		    // Each conversion builds a separate list. Items added to or removed from the
		    // collection afterwards do not show up in it, and an empty collection gives an empty
		    // list.
		    List<DocumentVersionFullText> list = new List<DocumentVersionFullText>();
            
		    foreach (DocumentVersionFullText emp in coll)
			    list.Add(emp);
                
		    return list;
        }
        #endregion        

        #region Protected Overrides
        
        protected override IMetadata Meta
        {
            get
            {
                return DocumentVersionFullTextMetadata.Meta();
            }
        }
        
        protected override esDynamicQuery GetDynamicQuery()
        {
			// Created lazily and kept until QueryReset.
			if (this.query == null)
			{
                this.query = new DocumentVersionFullTextQuery();
				this.InitQuery(this.query);
			}
            return this.query;
        }

        /// <summary>
        /// Factory the base uses to wrap a DataRow as a typed entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
        	return new DocumentVersionFullText(row);
        }

        /// <summary>
        /// Factory for new blank items, used by AddNewEntity.
        /// </summary>
        protected override esEntity CreateEntity()
        {
        	return new DocumentVersionFullText();
        }
        #endregion       
        
        #region Query Logic
		[Browsable(false)]
        public DocumentVersionFullTextQuery Query
        {
            get 
            {
                if (this.query == null)
                {
                    this.query = new DocumentVersionFullTextQuery();
					this.InitQuery(this.query);
                }

                return this.query; 
            }
        }
        
        public void QueryReset()
        {
			this.query = null;
        }

		/// <summary>
		/// Replaces the cached query with the caller's, initialises it against this collection, and
		/// returns the result of running it.
		/// </summary>
		public bool Load(DocumentVersionFullTextQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
        
        #endregion
        	

		#region Public indexer (uses FindByPrimaryKey)

		public new DocumentVersionFullText AddNew()
		{
			// The `as` cast gives null only if the base returns another type; CreateEntity makes
			// it a DocumentVersionFullText.
			DocumentVersionFullText entity = base.AddNewEntity() as DocumentVersionFullText;
			return entity;
		}

        public new DocumentVersionFullText FindByPrimaryKey(Guid documentVersionId)
        {
            // The key is the document version id. A null result from the base stays null through
            // the cast.
            return base.FindByPrimaryKey(documentVersionId) as DocumentVersionFullText;
        }

		#endregion
		
		#region IEnumerable<DocumentVersionFullText> Members

		IEnumerator<DocumentVersionFullText> IEnumerable<DocumentVersionFullText>.GetEnumerator()
		{
			// Casting to the non-generic IEnumerable uses the base enumerator. Enumerating this as
			// IEnumerable<T> here would call this method again without end.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

			foreach (object entity in enumer)
				yield return entity as DocumentVersionFullText;
		}

		#endregion

		/// <summary>
		/// Shared by GetDynamicQuery, Query, QueryReset and Load.
		/// </summary>
		private DocumentVersionFullTextQuery query;
    }
}
