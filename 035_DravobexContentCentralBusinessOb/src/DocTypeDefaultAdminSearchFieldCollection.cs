/*
 * Loads, rewrites and reorders the admin default search fields of one doc type. LoadCustom selects
 * the rows whose DocTypeFieldId joins to a DocTypeField of that doc type, sorted by FieldOrder.
 * UpdateFields compares the stored rows with an ordered id list from the caller, then deletes,
 * adds and renumbers rows in one Save. It then pushes the admin list into each member user's
 * search fields through UpdateAllMembers and reloads. The remaining members connect the collection
 * to EntitySpaces through a cached query, entity factories and a typed enumerator.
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
	[System.Xml.Serialization.XmlType("DocTypeDefaultAdminSearchFieldCollection")]
	public class DocTypeDefaultAdminSearchFieldCollection : esDocTypeDefaultAdminSearchFieldCollection, IEnumerable<DocTypeDefaultAdminSearchField>
	{
        DocTypeDefaultAdminSearchFieldQuery query;

        public override bool LoadAll()
        {
            // Adds an ascending FieldOrder sort to the cached query before the base class runs it.
            this.Query.OrderBy(Query.FieldOrder.Ascending);
            return base.LoadAll();
        }

        public bool LoadCustom(Guid docTypeId)
        {
            // The bracketed strings are join aliases for the two tables. Because the join is an
            // inner join, rows whose DocTypeFieldId matches no DocTypeField are left out.
            DocTypeDefaultAdminSearchFieldQuery defQuery = new DocTypeDefaultAdminSearchFieldQuery("[dtdasf]");
            DocTypeFieldQuery fieldQuery = new DocTypeFieldQuery("[dtf]");

            // Only this table's columns are selected; the joined DocTypeField table serves only to
            // filter by doc type.
            defQuery.Select(defQuery);
            defQuery.InnerJoin(fieldQuery).On(fieldQuery.Id == defQuery.DocTypeFieldId);
            defQuery.Where(fieldQuery.DocTypeId == docTypeId);
            defQuery.OrderBy(defQuery.FieldOrder.Ascending);

            // Load stores defQuery as the cached query and returns the result reported by its
            // Load.
            return Load(defQuery);
        }

        /// <summary>
        /// Makes the stored rows for docTypeId match docTypeFieldIdsInOrder in content and order,
        /// then returns a newly loaded collection. Example: with stored rows for fields A and B and
        /// input [C, A], A is matched and removed from the working list, B is marked deleted, C is
        /// added, and the numbering loop gives C FieldOrder 1 and A FieldOrder 2.
        /// </summary>
        public static DocTypeDefaultAdminSearchFieldCollection UpdateFields(Guid docTypeId,
            List<Guid> docTypeFieldIdsInOrder)
        {
            DocTypeDefaultAdminSearchFieldCollection coll = new DocTypeDefaultAdminSearchFieldCollection();
            coll.LoadCustom(docTypeId);

            // Working copy of the input. Ids still in it after the loop below have no stored row
            // and become new rows, while the caller's list stays intact for numbering.
            List<Guid> fieldIds = new List<Guid>(docTypeFieldIdsInOrder);
            
            List<DocTypeDefaultAdminSearchField> fieldsToRemove = new List<DocTypeDefaultAdminSearchField>();
            foreach (DocTypeDefaultAdminSearchField field in coll)
            {
                // If two stored rows share a field id, the first row removes that id from
                // fieldIds, so the later row is marked for deletion. Calling .Value assumes every
                // loaded row has a field id.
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

            foreach (DocTypeDefaultAdminSearchField field in fieldsToRemove)
            {
                field.MarkAsDeleted();
            }

            foreach (Guid id in fieldIds)
            {
                DocTypeDefaultAdminSearchField field = coll.AddNew();
                field.DocTypeFieldId = id;
            }

            int fieldOrder = 0;
            // Numbers positions from 1 by prefix increment. First always finds a match, because
            // every input id was either matched to a stored row or added just above.
            foreach (Guid id in docTypeFieldIdsInOrder)
            {
                DocTypeDefaultAdminSearchField field = coll.First(x => x.DocTypeFieldId.Value == id);
                field.FieldOrder = ++fieldOrder;
            }

            // A single Save writes the deletes, inserts and new FieldOrder values before any
            // member user is updated.
            coll.Save();

            UpdateAllMembers(docTypeId, docTypeFieldIdsInOrder);

            DocTypeDefaultAdminSearchFieldCollection updatedColl = new DocTypeDefaultAdminSearchFieldCollection();
            // Reloads from the database instead of returning coll, so the result reflects the
            // saved state without the deleted rows.
            updatedColl.LoadCustom(docTypeId);
            return updatedColl;
        }

        /// <summary>
        /// Rebuilds each member user's default search fields from the admin list. Admin ids come
        /// first in their given order, followed by the user's own picks (FromAdmin false) that are
        /// not already present. Example: admin [A, B] with user rows B (admin), D (own) and A
        /// (admin) gives [A, B, D].
        /// </summary>
        private static void UpdateAllMembers(Guid docTypeId, List<Guid> defaultAdminDocTypeFieldIds)
        {
            // doing it this way so that all member users are in consideration, not just team members and the logged in user

            UserCollection users = new UserCollection();
            users.LoadByDocType(docTypeId);
            foreach (User user in users)
            {
                // A fresh copy is made for each user, so one user's own fields never carry over to
                // the next user.
                List<Guid> fullFieldIds = new List<Guid>(defaultAdminDocTypeFieldIds);

                DocTypeDefaultUserSearchFieldCollection userFields = new DocTypeDefaultUserSearchFieldCollection();
                userFields.LoadCustom(docTypeId, user.Id.Value);
                foreach (DocTypeDefaultUserSearchField userField in userFields)
                {
                    if (userField.FromAdmin.Value == false)
                    {
                        if (!fullFieldIds.Contains(userField.DocTypeFieldId.Value))
                        {
                            fullFieldIds.Add(userField.DocTypeFieldId.Value);
                        }
                    }
                }

                DocTypeDefaultUserSearchFieldCollection.UpdateFields(docTypeId, user.Id.Value, fullFieldIds, true, true);
            }
        }

		public DocTypeDefaultAdminSearchFieldCollection()
		{
		}

        /// <summary>
        /// Copies the entities into a new List; the list holds the same entity objects, not copies.
        /// </summary>
        public static implicit operator List<DocTypeDefaultAdminSearchField>(DocTypeDefaultAdminSearchFieldCollection coll)
        {
            List<DocTypeDefaultAdminSearchField> list = new List<DocTypeDefaultAdminSearchField>();

            foreach (DocTypeDefaultAdminSearchField emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

        protected override IMetadata Meta        
        {
            get
            {
                return DocTypeDefaultAdminSearchFieldMetadata.Meta();
            }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            if(this.query == null)
            {
                this.query = new DocTypeDefaultAdminSearchFieldQuery();
                InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Factory used during loading: each DataRow becomes a DocTypeDefaultAdminSearchField
        /// through that class's row constructor.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new DocTypeDefaultAdminSearchField(row);
        }

        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new DocTypeDefaultAdminSearchField();
        }

        [System.ComponentModel.Browsable(false)]
        public DocTypeDefaultAdminSearchFieldQuery Query
        {
            get
            {
                if(this.query == null)
                {
                    this.query = new DocTypeDefaultAdminSearchFieldQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }
        

        public bool Load(DocTypeDefaultAdminSearchFieldQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();            
        }

        public DocTypeDefaultAdminSearchField AddNew()
        {
            DocTypeDefaultAdminSearchField entity = base.AddNewEntity() as DocTypeDefaultAdminSearchField;
            
            return entity;
        }

        public DocTypeDefaultAdminSearchField FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as DocTypeDefaultAdminSearchField;
        }

        #region IEnumerable<DocTypeDefaultAdminSearchField> Members

        /// <summary>
        /// Adapts the non-generic enumeration to the typed interface. Because of the as cast, any
        /// item that is not a DocTypeDefaultAdminSearchField comes back as null.
        /// </summary>
        IEnumerator<DocTypeDefaultAdminSearchField> IEnumerable<DocTypeDefaultAdminSearchField>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;        
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as DocTypeDefaultAdminSearchField;
            }
        }
        #endregion
        
	}
}
