/*
 * Holds UserSignatureDefinition entities and loads, deletes and converts them.
 * LoadByUserIdAndDocTypeId filters the shared lazy query by user and document type and sorts by
 * Name. DeleteByDocType issues a direct SQL delete without loading any entities. The typed AddNew,
 * FindByPrimaryKey and generic enumerator wrap base members with as-casts, and the implicit
 * conversion copies the entities into a new List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("UserSignatureDefinitionCollection")]
    public class UserSignatureDefinitionCollection : esUserSignatureDefinitionCollection, System.Collections.Generic.IEnumerable<UserSignatureDefinition>
    {
        public bool LoadByUserIdAndDocTypeId(System.Guid userId, 
        	System.Guid docTypeId)
        {
        	// Builds on the collection's shared Query, so any conditions already added to it stay
        	// in force alongside these two.
        	UserSignatureDefinitionQuery query = Query;
            // Both conditions passed to one Where are joined with AND, so only rows for that user
            // and that document type load, sorted A to Z by Name.
            query.Where(
        		query.UserId.Equal( userId ),
        		query.DocTypeId.Equal( docTypeId ) );
            query.OrderBy( query.Name.Ascending );
            return query.Load();
        }
        
        public static void DeleteByDocType( Guid docTypeId )
    	{
    		// A throwaway collection, used only to reach the table name in es.Source and to run
    		// the command.
    		UserSignatureDefinitionCollection coll = new UserSignatureDefinitionCollection();
			var sb = new StringBuilder();
			// Table and column names are bracket-quoted and come from metadata; only the document
			// type id travels as a parameter, named docTypeId when added and @docTypeId in the
			// text.
			sb.AppendFormat( "DELETE FROM [{0}]", coll.es.Source );
			sb.AppendFormat( " WHERE [{0}].[{1}] = @docTypeId", coll.es.Source, UserSignatureDefinitionMetadata.ColumnNames.DocTypeId );
			esParameters parameters = new esParameters();
			parameters.Add( "docTypeId", docTypeId );
        	// Deletes every row with that document type for all users at once; entities already
        	// loaded elsewhere are not updated.
        	coll.ExecuteNonQuery( esQueryType.Text, sb.ToString(), parameters );
    	}
        
        public UserSignatureDefinitionCollection () : base() { }

        /// <summary>
        /// Copies each entity reference, in enumeration order, into a new List; adding to or
        /// removing from that list leaves the collection unchanged.
        /// </summary>
        public static implicit operator List<UserSignatureDefinition> ( UserSignatureDefinitionCollection coll )
        {
            var list = new List<UserSignatureDefinition>();

            foreach (UserSignatureDefinition emp in coll)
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
		    get { return UserSignatureDefinitionMetadata.Meta();	}
	    }

	    /// <summary>
	    /// Initializes a dynamic query for this collection.
	    /// </summary>
	    /// <returns>esDynamicQuery</returns>
	    override protected esDynamicQuery GetDynamicQuery()
	    {
		    if (this.query == null)
		    {
			    this.query = new UserSignatureDefinitionQuery();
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
		    // Override through which each loaded DataRow becomes a typed entity.
		    return new UserSignatureDefinition(row);
	    }

	    /// <summary>
	    /// Creates a UserSignatureDefinition Entity object for the collection
	    /// </summary>
	    /// <returns>esEntity</returns>
	    override protected esEntity CreateEntity()
	    {
		    return new UserSignatureDefinition();
	    }

        #region Query Logic

		private UserSignatureDefinitionQuery query;

        [BrowsableAttribute(false)]
        public UserSignatureDefinitionQuery Query
	    {
		    get
		    {
			    if (this.query == null)
			    {
				    this.query = new UserSignatureDefinitionQuery();
				    this.InitQuery(this.query);
			    }

			    return this.query;
		    }
	    }

	    public void QueryReset()
	    {
		    this.query = null;
	    }

	    public bool Load(UserSignatureDefinitionQuery query)
	    {
		    this.query = query;
		    this.InitQuery(this.query);
		    return this.Query.Load();
	    }
        #endregion

	    /// <summary>
	    /// Append a new Entity to the Collection
	    /// </summary>
	    /// <returns></returns>
        public new UserSignatureDefinition AddNew()
        {
            // The as-cast gives null if the base returns some other entity type.
            UserSignatureDefinition entity = base.AddNewEntity() as UserSignatureDefinition;

            return entity;
        }

	    /// <summary>
	    /// Loads the collection via a full table scan
	    /// </summary>
	    /// <returns></returns>
	    public new UserSignatureDefinition FindByPrimaryKey(System.Guid id)
	    {
		    // Looks up by the single Guid Id; a result of another type becomes null through the
		    // as-cast.
		    return base.FindByPrimaryKey(id) as UserSignatureDefinition;
	    }

        IEnumerator<UserSignatureDefinition> System.Collections.Generic.IEnumerable<UserSignatureDefinition>.GetEnumerator()
        {
            // Casting to the non-generic interface reaches the base enumerator instead of calling
            // this method again.
            System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

            System.Collections.IEnumerator baseEnumerator = enumer.GetEnumerator();

            while (baseEnumerator.MoveNext())
            {
                // Items that are not UserSignatureDefinition come out as null rather than
                // throwing.
                yield return baseEnumerator.Current as UserSignatureDefinition;
            }
        }
    }
}
