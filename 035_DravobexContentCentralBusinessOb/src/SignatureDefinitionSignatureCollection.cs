/*
 * Collection of SignatureDefinitionSignature entities. It adds a locking load of every signature
 * for a definition, a plain load by definition id, typed enumeration and a conversion to List.
 * Query, GetDynamicQuery and Load(query) share one cached query object, which QueryReset clears.
 * Loaded rows are wrapped by CreateEntityForCollection. AddNew and FindByPrimaryKey return typed
 * entities through the base collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("SignatureDefinitionSignatureCollection")]
    public class SignatureDefinitionSignatureCollection : esSignatureDefinitionSignatureCollection, IEnumerable<SignatureDefinitionSignature>
    {
        /// <summary>
        /// Loads every row for the definition with UPDLOCK and HOLDLOCK, so inside a transaction
        /// other lockers of those rows wait until commit. Returns whether the load succeeded.
        /// </summary>
        internal bool LoadForApprovalSignatureUpdate(Guid definitionId)
        {
            esParameters es = new esParameters();
            es.Add("id", definitionId);
            return this.Load(esQueryType.SQL,
                "SELECT * FROM [" + this.es.Source + "] WITH (UPDLOCK,HOLDLOCK) WHERE [SignatureDefinitionId]=@id", es);
        }

        /// <summary>
        /// Adds the condition to the cached Query object, which remains cached after the load.
        /// </summary>
        public bool LoadBySignatureDefinitionId(Guid signatureDefinitionId)
        {
            SignatureDefinitionSignatureQuery query = this.Query;
            query.Where(query.SignatureDefinitionId.Equal(signatureDefinitionId));
            return query.Load();
        }

        /// <summary>
        /// Not serialized, so after deserialization it is null and is rebuilt lazily.
        /// </summary>
        [NonSerialized]
        private SignatureDefinitionSignatureQuery query;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SignatureDefinitionSignatureCollection()
            : base()
        {
        }

        /// <summary>
        /// Copies the items into a new List in enumeration order. A null collection throws in the
        /// foreach.
        /// </summary>
        public static implicit operator List<SignatureDefinitionSignature>(SignatureDefinitionSignatureCollection coll)
        {
            List<SignatureDefinitionSignature> list = new List<SignatureDefinitionSignature>();
            
            foreach (SignatureDefinitionSignature emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

        protected override IMetadata Meta
        {
            get { return SignatureDefinitionSignatureMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new SignatureDefinitionSignatureQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Called for each DataRow the base loads, so every loaded item is a
        /// SignatureDefinitionSignature.
        /// </summary>
        protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new SignatureDefinitionSignature(row);
        }

        protected override esEntity CreateEntity()
        {
            return new SignatureDefinitionSignature();
        }

        #region IEnumerable<SignatureDefinitionSignature> Members

        /// <summary>
        /// Walks the non-generic enumerator and casts with as, so an item of another type comes
        /// back as null instead of throwing.
        /// </summary>
        System.Collections.Generic.IEnumerator<SignatureDefinitionSignature> System.Collections.Generic.IEnumerable<SignatureDefinitionSignature>.GetEnumerator()
        {
            IEnumerable enumerable = (IEnumerable)this;
            IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as SignatureDefinitionSignature;
            }
        }
        #endregion

        #region Query Logic

        [System.ComponentModel.Browsable(false)]
        public SignatureDefinitionSignatureQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new SignatureDefinitionSignatureQuery();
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
        /// Replaces the cached query with the caller's, initializes it, then loads through it; the
        /// query stays cached afterwards.
        /// </summary>
        public bool Load(SignatureDefinitionSignatureQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        #region ICollectable Members

        /// <summary>
        /// The base creates the entity through CreateEntity, so the as cast yields a
        /// SignatureDefinitionSignature.
        /// </summary>
        public SignatureDefinitionSignature AddNew()
        {
            SignatureDefinitionSignature entity = this.AddNewEntity() as SignatureDefinitionSignature;
            return entity;
        }

        /// <summary>
        /// Boxes the Guid to call the base object overload. The result is null whenever the base
        /// result is not a SignatureDefinitionSignature.
        /// </summary>
        public SignatureDefinitionSignature FindByPrimaryKey(System.Guid id)
        {
            return this.FindByPrimaryKey((object)id) as SignatureDefinitionSignature;
        }

        #endregion
    }
}
