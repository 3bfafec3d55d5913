using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("MimeTypeCollection")]
	public class MimeTypeCollection : esMimeTypeCollection, IEnumerable<MimeType>
	{
		/// <summary>
		/// Used internally by this object 
		/// </summary>
	    MimeTypeQuery query = null;
	
		/// <summary>
		/// Overriding default LoadAll to always have sorted results
		/// </summary>
		public override bool LoadAll()
		{
            // Make sure results are always sorted
            this.Query.OrderBy(this.Query.Extension.Ascending);
            // The order by is added to the cached query each call, so repeated LoadAll calls stack
            // the same sort clause.
            return base.LoadAll();
		}
		
		public MimeTypeCollection()
        { 
        }

#region Array Functionality
        //===================================================================
        /// <summary>
        ///  Converts the ContentCentral.BusinessObjects.MimeTypeCollection to a List<ContentCentral.BusinessObjects.MimeType>
        /// </summary>
        public static implicit operator List<MimeType>(MimeTypeCollection coll)
        {
            List<MimeType> list = new List<MimeType>();

            // The cast selects the typed enumerator; an empty collection gives an empty list,
            // never null.
            foreach (MimeType obj in (IEnumerable<MimeType>)coll)
            {
                list.Add(obj);
            }

            return list;
        }
		#endregion
		
		protected override IMetadata Meta { get { return MimeTypeMetadata.Meta(); } }
		protected override esDynamicQuery GetDynamicQuery() { return this.Query; }
            
		/// <summary>
		/// Called by LoadFromDataTable from the base esEntityCollection. Override so that a series a custom
		/// MimeTypes objects are populated.
		/// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
			return new MimeType(row);
        }
             
		/// <summary>
		/// Called by (some of) the LoadByXXX functions in the base esEntity class. If only a subset of entities
		/// are not loaded this virtual function allows you to specify your own that extend from esEntity.
		/// </summary>
		protected override esEntity CreateEntity() 
		{
			return new MimeType();
		}
		        
		#region Query Logic
		[BrowsableAttribute( false )]
		public MimeTypeQuery Query
		{
			get 
			{
			    // Created lazily so the query exists only once and is bound to this collection
			    // through InitQuery before first use.
			    if(this.query == null)
				{
				    this.query = new MimeTypeQuery();
					InitQuery(this.query);
				}

				return this.query; 
			}
		}

		/// <summary>
		/// Great for debugging, this will clear the query object so that it is re-created again next time it is used.
		/// </summary>
		public void QueryReset() 
		{
		    this.query = null;
		}

        /// <summary>
        /// Loads this collection with all rows returned by the specified query.
        /// </summary>
        /// <param name="query">The query to filter and order by.</param>
        /// <returns>Returns true on success, false upon failure and if no rows are loaded.</returns>
        public bool Load(MimeTypeQuery query)
        {
            // The supplied query replaces the cached one, so later LoadAll calls add their
            // ordering to this query instead of a fresh one.
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
		#endregion
		
		#region Append Logic
		/// <summary>
		/// Used to dynamically add an entity to a collection
		/// </summary>
		public MimeType AddNew()
		{
			// The as cast returns null if the base creates an entity of another type.
			MimeType entity = base.AddNewEntity() as MimeType;

			return entity;		
		}

		/// <summary>
		/// Finds an entity in the collection by its Primary Key
		/// </summary>
		public MimeType FindByPrimaryKey(string extension)
		{
			// Returns null when no entity with that extension is loaded.
			return base.FindByPrimaryKey(extension) as MimeType;
		}
		
		#endregion
	
		#region IEnumerable<MimeType> Members

        IEnumerator<MimeType> IEnumerable<MimeType>.GetEnumerator()
        {
            // Casting to the non-generic IEnumerable picks the base collection's enumerator;
            // calling the generic one here would recurse into this method.
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

            while (enumerator.MoveNext())
            {
                // The as cast yields null for any item that is not a MimeType, so callers may see
                // null entries rather than an exception.
                yield return enumerator.Current as MimeType;
            }
        }

        #endregion
		

	}
}
