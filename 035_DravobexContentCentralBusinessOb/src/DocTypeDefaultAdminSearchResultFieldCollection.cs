/*
 * Loads, replaces and reorders the admin default search result fields for one doc type, and then
 * propagates them to every member user. LoadCustom joins each row to its DocTypeField and filters
 * by that field's DocTypeId, sorted by FieldOrder. UpdateFields matches stored rows against an
 * ordered list of ids: unmatched rows are deleted, missing ids are added, and all rows are
 * numbered from 1. It saves once, rebuilds each member's user result fields through
 * UpdateAllMembers and returns a reloaded collection. The remaining members supply the cached
 * query, entity factories and typed enumeration that EntitySpaces needs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeDefaultAdminSearchResultFieldCollection")]
	public class DocTypeDefaultAdminSearchResultFieldCollection : esDocTypeDefaultAdminSearchResultFieldCollection, IEnumerable<DocTypeDefaultAdminSearchResultField>
	{
        DocTypeDefaultAdminSearchResultFieldQuery query;

        public override bool LoadAll()
        {
            // Sorts by FieldOrder by adding an ascending order to the cached query ahead of the
            // base load.
            this.Query.OrderBy(Query.FieldOrder.Ascending);
            return base.LoadAll();
        }

        public bool LoadCustom(Guid docTypeId)
        {
            // The aliases name the tables within the join. The inner join keeps only rows whose
            // DocTypeFieldId has a matching DocTypeField, and the Where clause keeps only fields
            // of docTypeId.
            DocTypeDefaultAdminSearchResultFieldQuery defQuery = new DocTypeDefaultAdminSearchResultFieldQuery("[dtdasrf]");
            DocTypeFieldQuery fieldQuery = new DocTypeFieldQuery("[dtf]");

            defQuery.Select(defQuery);
            defQuery.InnerJoin(fieldQuery).On(fieldQuery.Id == defQuery.DocTypeFieldId);
            defQuery.Where(fieldQuery.DocTypeId == docTypeId);
            defQuery.OrderBy(defQuery.FieldOrder.Ascending);

            return Load(defQuery);
        }

        /// <summary>
        /// Result: the stored set and order equal docTypeFieldIdsInOrder. Example: with stored rows
        /// for X and Y and input [Y, Z], Y is kept, X is marked deleted, Z is added, and the
        /// numbering loop sets Y to 1 and Z to 2.
        /// </summary>
        public static DocTypeDefaultAdminSearchResultFieldCollection UpdateFields(Guid docTypeId,
            List<Guid> docTypeFieldIdsInOrder)
        {
            DocTypeDefaultAdminSearchResultFieldCollection coll = new DocTypeDefaultAdminSearchResultFieldCollection();
            coll.LoadCustom(docTypeId);

            // Ids that remain here after matching are the ones that need new rows; the original
            // list is kept for numbering.
            List<Guid> fieldIds = new List<Guid>(docTypeFieldIdsInOrder);
            
            List<DocTypeDefaultAdminSearchResultField> fieldsToRemove = new List<DocTypeDefaultAdminSearchResultField>();
            foreach (DocTypeDefaultAdminSearchResultField field in coll)
            {
                // A second stored row with an id already matched finds it gone from fieldIds and
                // is therefore marked deleted, leaving one row per id.
                bool fieldFound = fieldIds.Any(x => x == field.DocTypeFieldId.Value);

                if (fieldFound)
                {
                    fieldIds.Remove(field.DocTypeFieldId.Value);
                }
                else
                {
                    fieldsToRemove.Add(field);
                }
            }

            foreach (DocTypeDefaultAdminSearchResultField field in fieldsToRemove)
            {
                field.MarkAsDeleted();
            }

            foreach (Guid id in fieldIds)
            {
                DocTypeDefaultAdminSearchResultField field = coll.AddNew();
                field.DocTypeFieldId = id;
            }

            int fieldOrder = 0;
            // Assigns 1, 2, 3 and so on in input order. First always succeeds, because each input
            // id now has either an existing or a newly added row.
            foreach (Guid id in docTypeFieldIdsInOrder)
            {
                DocTypeDefaultAdminSearchResultField field = coll.First(x => x.DocTypeFieldId.Value == id);
                field.FieldOrder = ++fieldOrder;
            }

            // Deletions, insertions and reordering are written in this single Save, before any
            // member user is touched.
            coll.Save();

            UpdateAllMembers(docTypeId, docTypeFieldIdsInOrder);

            DocTypeDefaultAdminSearchResultFieldCollection updatedColl = new DocTypeDefaultAdminSearchResultFieldCollection();
            // Reloads so that the returned collection shows the saved state rather than the
            // in-memory coll with its deleted rows.
            updatedColl.LoadCustom(docTypeId);
            return updatedColl;
        }

        /// <summary>
        /// For each member user, builds admin ids first in admin order, then the user's own result
        /// fields (FromAdmin false) not already listed. Example: admin [A, B] with user rows C
        /// (own), A (admin) and B (own) gives [A, B, C]. The merged ids are wrapped in
        /// UpdateFieldsInfo in that order.
        /// </summary>
        private static void UpdateAllMembers(Guid docTypeId, List<Guid> defaultAdminDocTypeFieldIds)
        {
            // doing it this way so that all member users are in consideration, not just team members and the logged in user

            UserCollection users = new UserCollection();
            users.LoadByDocType(docTypeId);
            foreach (User user in users)
            {
                // Copied for each user so that one user's own ids never appear in another user's
                // list.
                List<Guid> fullFieldIds = new List<Guid>(defaultAdminDocTypeFieldIds);

                DocTypeDefaultUserSearchResultFieldCollection userFields = new DocTypeDefaultUserSearchResultFieldCollection();
                userFields.LoadByDocTypeAndUser(docTypeId, user.Id.Value);
                foreach (DocTypeDefaultUserSearchResultField userField in userFields)
                {
                    if (userField.FromAdmin.Value == false)
                    {
                        if (!fullFieldIds.Contains(userField.DocTypeFieldId.Value))
                        {
                            fullFieldIds.Add(userField.DocTypeFieldId.Value);
                        }
                    }
                }

                // The third constructor argument is true, and each id becomes one FieldInfo entry
                // in the same order as fullFieldIds.
                DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo updateFieldsInfo
                    = new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo(docTypeId, user.Id.Value, true);

                foreach (Guid fieldId in fullFieldIds)
                {
                    updateFieldsInfo.FieldInfosInOrder.Add(new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo.FieldInfo(fieldId));
                }

                DocTypeDefaultUserSearchResultFieldCollection.UpdateFields(updateFieldsInfo, false, true);
            }
        }

		public DocTypeDefaultAdminSearchResultFieldCollection()
		{
		}

        /// <summary>
        /// Builds a new List holding the same entity objects as the collection.
        /// </summary>
        public static implicit operator List<DocTypeDefaultAdminSearchResultField>(DocTypeDefaultAdminSearchResultFieldCollection coll)
        {
            List<DocTypeDefaultAdminSearchResultField> list = new List<DocTypeDefaultAdminSearchResultField>();

            foreach (DocTypeDefaultAdminSearchResultField emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

        protected override IMetadata Meta        
        {
            get
            {
                return DocTypeDefaultAdminSearchResultFieldMetadata.Meta();
            }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if(this.query == null)
            {
                this.query = new DocTypeDefaultAdminSearchResultFieldQuery();
                InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Loaded rows become typed entities through the row constructor.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new DocTypeDefaultAdminSearchResultField(row);
        }

        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new DocTypeDefaultAdminSearchResultField();
        }

        [System.ComponentModel.Browsable(false)]
        public DocTypeDefaultAdminSearchResultFieldQuery Query
        {
            get
            {
                if(this.query == null)
                {
                    this.query = new DocTypeDefaultAdminSearchResultFieldQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }
        

        public bool Load(DocTypeDefaultAdminSearchResultFieldQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();            
        }

        public DocTypeDefaultAdminSearchResultField AddNew()
        {
            DocTypeDefaultAdminSearchResultField entity = base.AddNewEntity() as DocTypeDefaultAdminSearchResultField;
            
            return entity;
        }

        public DocTypeDefaultAdminSearchResultField FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as DocTypeDefaultAdminSearchResultField;
        }

        #region IEnumerable<DocTypeDefaultAdminSearchResultField> Members

        /// <summary>
        /// Wraps the base non-generic enumerator; the as cast turns any item of another type into
        /// null.
        /// </summary>
        IEnumerator<DocTypeDefaultAdminSearchResultField> IEnumerable<DocTypeDefaultAdminSearchResultField>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;        
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as DocTypeDefaultAdminSearchResultField;
            }
        }
        #endregion
        
	}
}
