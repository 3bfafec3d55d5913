/*
 * Collection of DocTypeFieldCurrentNumericValue entities for EntitySpaces. It supplies metadata,
 * entity factories used when rows are filled in, and a lazily created query object shared by
 * GetDynamicQuery, Query and Load. Typed wrappers add, find and enumerate elements as the entity
 * type.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("DocTypeFieldCurrentNumericValueCollection")]
	public class DocTypeFieldCurrentNumericValueCollection : esDocTypeFieldCurrentNumericValueCollection, IEnumerable< DocTypeFieldCurrentNumericValue>
	{
    private DocTypeFieldCurrentNumericValueQuery query;


    /// <summary>
    /// Casting operator converting this object to a List&lt; DocTypeFieldCurrentNumericValue&gt; 
    /// </summary>
    /// <param name="coll"></param>
    /// <returns></returns>
    public static implicit operator List< DocTypeFieldCurrentNumericValue>(DocTypeFieldCurrentNumericValueCollection coll)
    {
			// Copies element references into a new list; an empty collection gives an empty list.
			List< DocTypeFieldCurrentNumericValue> list = new List< DocTypeFieldCurrentNumericValue>();
			
			foreach (DocTypeFieldCurrentNumericValue emp in coll)
			{
				list.Add(emp);
			}
			return list;
		}
		
    
		protected override IMetadata Meta
		{
			get 
			{
				return DocTypeFieldCurrentNumericValueMetadata.Meta();
			}
		}		
		
		protected override esDynamicQuery GetDynamicQuery()
		{
		    if(this.query == null)
		    {
			    this.query = new DocTypeFieldCurrentNumericValueQuery();
			    this.InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			// Called for each DataRow when the collection loads, so each element is the typed
			// entity.
			return new DocTypeFieldCurrentNumericValue(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeFieldCurrentNumericValue();
		}		
	
		
    [Browsable(false)]
    public DocTypeFieldCurrentNumericValueQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new DocTypeFieldCurrentNumericValueQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
        
		public void QueryReset()
		{
			// Clearing the field makes the next Query or GetDynamicQuery call build and initialise
			// a fresh query.
			this.query = null;
		}


		/// <summary>
		/// Loads this collection using the supplied query.
		/// </summary>
		/// <param name="query">The query to load from.</param>
		public bool Load(DocTypeFieldCurrentNumericValueQuery query)
		{
			// Adopts the caller's query and binds it to this collection before loading; later
			// Query reads return it until QueryReset.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		
		public DocTypeFieldCurrentNumericValue AddNew()
		{
			// The as cast gives the typed entity created by CreateEntity.
			DocTypeFieldCurrentNumericValue entity = base.AddNewEntity() as DocTypeFieldCurrentNumericValue;
			
			return entity;
		}	
        
        public DocTypeFieldCurrentNumericValue FindByPrimaryKey(
            System.Guid docTypeFieldId)
        {
            // The as cast yields null if the base lookup returns nothing or another type.
            return base.FindByPrimaryKey(docTypeFieldId) as DocTypeFieldCurrentNumericValue;
        }

	    System.Collections.Generic.IEnumerator<Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCurrentNumericValue> 
            System.Collections.Generic.IEnumerable< Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCurrentNumericValue >.GetEnumerator()
        {
	        // Walks the base collection's non-generic enumerator and casts each item, so foreach
	        // over the typed interface yields entities.
	        System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable) this;
	        System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

	        while (iterator.MoveNext())
	        {
                yield return iterator.Current as DocTypeFieldCurrentNumericValue;
	        }
        }

	}

}
