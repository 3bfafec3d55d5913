/*
 * Holds UserSignatureDefinitionSignature entities and loads those that belong to one definition.
 * LoadByUserSignatureDefinitionId adds an equality filter to the collection's shared lazy query
 * and loads it unsorted. Typed AddNew, FindByPrimaryKey and the generic enumerator wrap base
 * members with as-casts, and an implicit conversion copies the entities into a new List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("UserSignatureDefinitionSignatureCollection")]
    public class UserSignatureDefinitionSignatureCollection : esUserSignatureDefinitionSignatureCollection, System.Collections.Generic.IEnumerable<UserSignatureDefinitionSignature>
    {
        public bool LoadByUserSignatureDefinitionId(System.Guid userSignatureDefinitionId)
        {
        	// Uses the shared Query, so any conditions added earlier stay in force together with
        	// this one.
        	UserSignatureDefinitionSignatureQuery query = Query;
            query.Where(query.UserSignatureDefinitionId.Equal( userSignatureDefinitionId ) );
            // No OrderBy is set, so the rows arrive in whatever order the database returns them.
            return query.Load();
        }
    	
        
        public UserSignatureDefinitionSignatureCollection () : base() { }

        /// <summary>
        /// Copies each entity reference in enumeration order into a new List; adding or removing
        /// list items leaves the collection unchanged.
        /// </summary>
        public static implicit operator List<UserSignatureDefinitionSignature> ( UserSignatureDefinitionSignatureCollection coll )
        {
            var list = new List<UserSignatureDefinitionSignature>();

            foreach (UserSignatureDefinitionSignature emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }
        
	    /// <summary>
	    /// Gets the Meta Data for this collection.
	    /// </summary>
	    override protected IMetadata Meta
	    {
		    get { return UserSignatureDefinitionSignatureMetadata.Meta();	}
	    }

	    /// <summary>
	    /// Initializes a dynamic query for this collection.
	    /// </summary>
	    /// <returns>esDynamicQuery</returns>
	    override protected esDynamicQuery GetDynamicQuery()
	    {
		    if (this.query == null)
		    {
			    this.query = new UserSignatureDefinitionSignatureQuery();
			    this.InitQuery(this.query);
		    }
		    return this.query;
	    }

	    /// <summary>
	    /// CreateEntityForCollection
	    /// </summary>
	    /// <param name="row">DataRow</param>
	    /// <returns>esEntity</returns>
	    override protected esEntity CreateEntityForCollection(DataRow row)
	    {
		    // Override that wraps each loaded DataRow as a typed entity.
		    return new UserSignatureDefinitionSignature(row);
	    }

	    /// <summary>
	    /// Creates a UserSignatureDefinitionSignature Entity object for the collection
	    /// </summary>
	    /// <returns>esEntity</returns>
	    override protected esEntity CreateEntity()
	    {
		    return new UserSignatureDefinitionSignature();
	    }

        #region Query Logic

		private UserSignatureDefinitionSignatureQuery query;

        [BrowsableAttribute(false)]
        public UserSignatureDefinitionSignatureQuery Query
	    {
		    get
		    {
			    if (this.query == null)
			    {
				    this.query = new UserSignatureDefinitionSignatureQuery();
				    this.InitQuery(this.query);
			    }

			    return this.query;
		    }
	    }

	    public void QueryReset()
	    {
		    // Clears the shared query; the next access builds a new one with no conditions.
		    this.query = null;
	    }

	    public bool Load(UserSignatureDefinitionSignatureQuery query)
	    {
		    // Replaces the shared query, initializes it and loads through it; later use of Query
		    // returns this same object.
		    this.query = query;
		    this.InitQuery(this.query);
		    return this.Query.Load();
	    }
        #endregion

	    /// <summary>
	    /// Append a new Entity to the Collection
	    /// </summary>
	    /// <returns></returns>
        public new UserSignatureDefinitionSignature AddNew()
        {
            // The as-cast yields null if the base hands back another entity type.
            UserSignatureDefinitionSignature entity = base.AddNewEntity() as UserSignatureDefinitionSignature;

            return entity;
        }

	    /// <summary>
	    /// Loads the collection via a full table scan
	    /// </summary>
	    /// <returns></returns>
	    public new UserSignatureDefinitionSignature FindByPrimaryKey(System.Guid id)
	    {
		    // Looks up by the Guid Id; a result of another type becomes null through the as-cast.
		    return base.FindByPrimaryKey(id) as UserSignatureDefinitionSignature;
	    }

        IEnumerator<UserSignatureDefinitionSignature> System.Collections.Generic.IEnumerable<UserSignatureDefinitionSignature>.GetEnumerator()
        {
            // The cast to the non-generic interface selects the base enumerator, so this method
            // does not call itself.
            System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

            System.Collections.IEnumerator baseEnumerator = enumer.GetEnumerator();

            while (baseEnumerator.MoveNext())
            {
                // Items of another type come out as null rather than throwing.
                yield return baseEnumerator.Current as UserSignatureDefinitionSignature;
            }
        }
    }
}
