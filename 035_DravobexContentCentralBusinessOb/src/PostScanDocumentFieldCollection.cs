/*
 * Collection of PostScanDocumentField entities with custom loads: a locked load by owner, a
 * doc-type join, a field-and-value match and a batched IN query over many owner ids. Save brackets
 * one base save with each field's BeforeSelectionCollectionSave and AfterSelectionCollectionSave
 * inside one DatabaseTransactionScope, so per-entity hooks run around a single batched write.
 * Entity factories make rows into PostScanDocumentField objects, and a typed enumerator and an
 * implicit List conversion expose them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("PostScanDocumentFieldCollection")]
	public class PostScanDocumentFieldCollection : esPostScanDocumentFieldCollection, IEnumerable<PostScanDocumentField>
	{
        private PostScanDocumentFieldQuery query;

        /// <summary>
        /// WITH (UPDLOCK,HOLDLOCK) makes SQL Server take update locks on the matched rows and key
        /// range and hold them until the enclosing transaction ends, so the locks last only while a
        /// transaction is open. Rows come back in Id order.
        /// </summary>
        internal bool LoadLockedForPropertyUpdate(Guid ownerId)
        {
            esParameters parms = new esParameters();
            parms.Add("ownerId", ownerId);

            return Load(esQueryType.Text,
                string.Format("SELECT * FROM [{0}] WITH (UPDLOCK,HOLDLOCK) WHERE [{1}]=@ownerId ORDER BY [{2}]",
                    es.Source, "PostScanDocumentId", "Id"),
                parms);
        }

        /// <summary>
        /// All before-hooks run first, then one base save, then all after-hooks; Complete is
        /// reached only if none of them throws.
        /// </summary>
        public override void Save(esSqlAccessType sqlAccessType)
        {
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                foreach (PostScanDocumentField field in (IEnumerable<PostScanDocumentField>)this)
                {
                    field.BeforeSelectionCollectionSave();
                }

                base.Save(sqlAccessType);

                foreach (PostScanDocumentField field in (IEnumerable<PostScanDocumentField>)this)
                {
                    field.AfterSelectionCollectionSave();
                }

                scope.Complete();
            }
        }

        public override bool LoadAll()
        {
            return base.LoadAll();
        }

        /// <summary>
        /// Aliased queries join each field to its DocTypeField and keep only fields of the given
        /// post-scan document whose definition belongs to the given doc type.
        /// </summary>
        public bool LoadByDocTypeIdAndDocId(Guid docTypeId, Guid postScanDocumentId)
        {
            PostScanDocumentFieldQuery fieldQuery = new PostScanDocumentFieldQuery("[psdfq]");
            DocTypeFieldQuery docTypeFieldQuery = new DocTypeFieldQuery("[dtfq]");

            fieldQuery.Select(fieldQuery);
            fieldQuery.InnerJoin(docTypeFieldQuery).On(docTypeFieldQuery.Id == fieldQuery.DocTypeFieldId);
            fieldQuery.Where(fieldQuery.PostScanDocumentId == postScanDocumentId & docTypeFieldQuery.DocTypeId == docTypeId);

            return Load(fieldQuery);
        }

        /// <summary>
        /// Both conditions are added to the collection's shared Query object, which QueryReset
        /// replaces.
        /// </summary>
        public bool LoadByDocTypeFieldAndValue(Guid docTypeFieldId, string valueToMatch)
        {
            Query.Where(Query.DocTypeFieldId.Equal(docTypeFieldId));
            Query.Where(Query.FieldText.Equal(valueToMatch));
            return Query.Load();
        }

        public static PostScanDocumentFieldCollection LoadByPostScanDocumentIdsBatch(List<Guid> postScanDocumentIds)
        {
            PostScanDocumentFieldCollection collection = new PostScanDocumentFieldCollection();
            if (postScanDocumentIds == null || postScanDocumentIds.Count == 0)
            {
                return collection;
            }

            PostScanDocumentField field = new PostScanDocumentField();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", field.es.Source, "PostScanDocumentId");

            esParameters parms = new esParameters();
            for (int i = 0; i < postScanDocumentIds.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }
                sb.AppendFormat("@p{0}", i);
                parms.Add("p" + i.ToString(), postScanDocumentIds[i]);
            }
            sb.Append(")");

            collection.Load(esQueryType.Text, sb.ToString(), parms);
            return collection;
        }

        public PostScanDocumentFieldCollection()
        {
        }

        /// <summary>
        /// Copies the entity references into a new List, so later additions to or removals from the
        /// collection do not show in it.
        /// </summary>
        public static implicit operator List<PostScanDocumentField>(PostScanDocumentFieldCollection coll)
        {
            List<PostScanDocumentField> list = new List<PostScanDocumentField>();
            foreach (PostScanDocumentField field in (IEnumerable<PostScanDocumentField>)coll)
            {
                list.Add(field);
            }
            return list;
        }

        protected override IMetadata Meta
        {
            get
            {
                return PostScanDocumentFieldMetadata.Meta();
            }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (query == null)
            {
                query = new PostScanDocumentFieldQuery();
                InitQuery(query);
            }
            return query;
        }

        /// <summary>
        /// Together with CreateEntity, makes every entity this collection loads or creates a
        /// PostScanDocumentField, which the typed casts here rely on.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new PostScanDocumentField(row);
        }

        protected override esEntity CreateEntity()
        {
            return new PostScanDocumentField();
        }

        [System.ComponentModel.Browsable(false)]
        public PostScanDocumentFieldQuery Query
        {
            get
            {
                if (query == null)
                {
                    query = new PostScanDocumentFieldQuery();
                    InitQuery(query);
                }
                return query;
            }
        }

        public void QueryReset()
        {
            query = null;
        }

        public bool Load(PostScanDocumentFieldQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }

        /// <summary>
        /// The as cast gives null instead of throwing if the base creates another type.
        /// </summary>
        public PostScanDocumentField AddNew()
        {
            PostScanDocumentField entity = base.AddNewEntity() as PostScanDocumentField;
            return entity;
        }

        public PostScanDocumentField FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as PostScanDocumentField;
        }

        /// <summary>
        /// Walks the non-generic enumerator and casts each item with as, so an item of another type
        /// comes out as null rather than throwing.
        /// </summary>
        IEnumerator<PostScanDocumentField> IEnumerable<PostScanDocumentField>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as PostScanDocumentField;
            }
        }
	}
}
