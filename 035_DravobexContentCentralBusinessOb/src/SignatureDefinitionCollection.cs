/*
 * Typed collection of signature definitions built on the EntitySpaces base collection. It lazily
 * creates one SignatureDefinitionQuery per instance, which Query, GetDynamicQuery and the load
 * methods all share. The entity factories turn each loaded row into a SignatureDefinition. Callers
 * build criteria on Query and then load; QueryReset drops the cached query so later criteria start
 * from a fresh one. A static bulk delete runs parameterised SQL directly, while enumeration and
 * the List conversion expose the items as typed entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using System.Linq;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("SignatureDefinitionCollection")]
    public class SignatureDefinitionCollection : esSignatureDefinitionCollection, IEnumerable<SignatureDefinition>
    {
        private SignatureDefinitionQuery query;

        /// <summary>
        /// Adds the document type filter and name ordering to the cached query, so any criteria
        /// already placed on Query are combined with them; returns the result of Load.
        /// </summary>
        public bool LoadByDocTypeIdOrdered( Guid docTypeId )
        {
            var q = Query;
            q.Where( q.DocTypeId.Equal( docTypeId ) );
            q.OrderBy( q.Name.Ascending );
            return q.Load();
        }

        /// <summary>
        /// Bulk-delete all signature definitions for a document type.
        /// </summary>
        public static void DeleteByDocType( Guid docTypeId )
        {
            // The collection is built only for its table source and command execution. Table and
            // column names come from metadata, and the id is passed as a parameter rather than
            // joined into the SQL text.
            var col = new SignatureDefinitionCollection();
            var sb = new StringBuilder();
            sb.AppendFormat( "DELETE FROM [{0}]", col.es.Source );
            sb.AppendFormat( " WHERE [{0}].[{1}] = @docTypeId", col.es.Source, SignatureDefinitionMetadata.ColumnNames.DocTypeId );
            var p = new esParameters();
            p.Add( "docTypeId", docTypeId );
            col.ExecuteNonQuery( esQueryType.Text, sb.ToString(), p );
        }
        public SignatureDefinitionCollection()
        {
        }

        /// <summary>
        /// Copies the items into a new list in enumeration order, so adding to or removing from the
        /// list does not change the collection's membership.
        /// </summary>
        public static implicit operator List<SignatureDefinition>( SignatureDefinitionCollection coll )
        {
            List<SignatureDefinition> list = new List<SignatureDefinition>();

            foreach( SignatureDefinition emp in coll )
            {
                list.Add( emp );
            }

            return list;
        }

		protected override IMetadata Meta
		{
			get { return SignatureDefinitionMetadata.Meta(); }
		}

        protected override esDynamicQuery GetDynamicQuery()
        {
            if ( this.query == null )
            {
                this.query = new SignatureDefinitionQuery();
                this.InitQuery( this.query );
            }
            return this.query;
        }

        #region IEnumerable<> Members

        protected override esEntity CreateEntityForCollection( DataRow row )
        {
            return new SignatureDefinition( row );
        }

        protected override esEntity CreateEntity()
        {
            return new SignatureDefinition();
        }

        #endregion Enumeration

        #region Query Logic

        [Browsable( false )]
        public SignatureDefinitionQuery Query
        {
            get
            {
                if ( this.query == null )
                {
                    this.query = new SignatureDefinitionQuery();
                    this.InitQuery( this.query );
                }

                return query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's and initialises it against this collection
        /// before loading, so the collection fills from that query's results.
        /// </summary>
        public bool Load( SignatureDefinitionQuery query )
        {
            this.query = query;
            this.InitQuery( this.query );
            return this.Query.Load();
        }

        #endregion

        public SignatureDefinition AddNew()
        {
            return this.AddNewEntity() as SignatureDefinition;
        }

        public SignatureDefinition FindByPrimaryKey( Guid id )
        {
            return this.FindByPrimaryKey( ( object )id ) as SignatureDefinition;
        }

        /// <summary>
        /// Adapts the base non-generic enumerator, casting each item with as, so an item of another
        /// type would appear as null.
        /// </summary>
        IEnumerator<SignatureDefinition> IEnumerable<SignatureDefinition>.GetEnumerator()
        {
            IEnumerable enumerable = this as IEnumerable;
            IEnumerator it = enumerable.GetEnumerator();
            while( it.MoveNext() )
            {
                yield return it.Current as SignatureDefinition;
            }
        }
    }
}
