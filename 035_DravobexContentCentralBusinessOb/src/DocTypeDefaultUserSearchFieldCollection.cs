/*
 * Manages one user's ordered default search fields for a document type. LoadCustom selects that
 * user's rows for a doc type by joining to DocTypeField. UpdateFields,
 * UpdateFieldsUsingAdminDefaults and RemoveByDocTypeAndUser each start from LoadCustom, change the
 * loaded rows in memory, then save them with a single Save call. One stored query field is shared
 * by Query, GetDynamicQuery and Load, and QueryReset clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("DocTypeDefaultUserSearchFieldCollection")]
	public class DocTypeDefaultUserSearchFieldCollection : esDocTypeDefaultUserSearchFieldCollection, IEnumerable<DocTypeDefaultUserSearchField>
	{
		/// <summary>
		/// Created lazily by Query or GetDynamicQuery, replaced by Load and set to null by
		/// QueryReset.
		/// </summary>
		private DocTypeDefaultUserSearchFieldQuery query;

		#region LoadAll Methods

        /// <summary>
        /// Orders the stored query by user and then by position before the base load runs, so each
        /// user's rows come back together in saved order.
        /// </summary>
        public override bool LoadAll()
        {
            Query.OrderBy(Query.UserId.Ascending, Query.FieldOrder.Ascending);
            return base.LoadAll();
        }

		/// <summary>
		/// Loads into this collection the given user's rows whose DocTypeField belongs to the given
		/// doc type; the doc type test is made on the joined DocTypeField row. The result of Load
		/// is returned, and RemoveByDocTypeAndUser uses it to decide whether to delete.
		/// </summary>
		public bool LoadCustom(Guid docTypeId, Guid userId)
		{
			// Create all the required query objects
			DocTypeDefaultUserSearchFieldQuery query1 = new DocTypeDefaultUserSearchFieldQuery("[dtdusf]");
			DocTypeFieldQuery query2 = new DocTypeFieldQuery("[dtf]");

			// SELECT all fields from DocTypeDefaultUserSearchField
			query1.Select(query1);

			// INNERJOIN w/DocTypeField
			query1.InnerJoin(query2).On(query2.Id == query1.DocTypeFieldId);

			// WHERE d.DocTypeId == docTypeId AND d.UserId == userId
			query1.Where(query2.DocTypeId == docTypeId & query1.UserId == userId);

            // Order by field order
            query1.OrderBy(query1.FieldOrder.Ascending);

			// Load the query doing a Collection.Load(query)
			DocTypeDefaultUserSearchFieldCollection coll = this;
			return coll.Load(query1);
		}

		#endregion

        #region Public Methods - Updating Fields

        /// <summary>
        /// Makes the user's stored rows match the ordered id list and returns a freshly loaded
        /// collection. Listed ids with no row get new rows, and FromAdmin is set from
        /// newFieldsFromAdmin. Unlisted rows are deleted unless keepExisting is true. Example:
        /// stored A, B, C with list [C, D] and no keepExisting: A and B are deleted, D is added, C
        /// gets FieldOrder 1 and D gets 2.
        /// </summary>
        public static DocTypeDefaultUserSearchFieldCollection UpdateFields(
            Guid docTypeId,
            Guid userId,
            List<Guid> docTypeFieldIdsInOrder,
            bool newFieldsFromAdmin,
            bool keepExisting
        )
        {
            DocTypeDefaultUserSearchFieldCollection coll =
                new DocTypeDefaultUserSearchFieldCollection();
            coll.LoadCustom(docTypeId, userId);

            // Go through fields remaining on the form and remove any that are
            // in the current list. Also save a list of current fields that
            // may need to be removed.
            List<Guid> idsRemaining = new List<Guid>(docTypeFieldIdsInOrder);
            List<DocTypeDefaultUserSearchField> fieldsToConsiderForRemoval = 
                new List<DocTypeDefaultUserSearchField>();
            // idsRemaining is a copy, so matched ids can be removed here while
            // docTypeFieldIdsInOrder stays whole for the ordering pass; after this loop it holds
            // only ids without a stored row.
            foreach (DocTypeDefaultUserSearchField field in coll)
            {
                var inList = idsRemaining.Any(x => x == field.DocTypeFieldId.Value);
                if (inList)
                {
                    // We already have it
                    idsRemaining.Remove(field.DocTypeFieldId.Value);
                }
                else
                {
                    // With keepExisting, unlisted rows are neither deleted nor renumbered, so they
                    // keep their old FieldOrder.
                    if (!keepExisting)
                    {
                        fieldsToConsiderForRemoval.Add(field);
                    }
                }
            }

            // Remove existing field rows which are not in the current list
            foreach (DocTypeDefaultUserSearchField field in fieldsToConsiderForRemoval)
            {
                // Remove it (flag to be removed from collection)
                field.MarkAsDeleted();
            }

            // Create new field rows for any new ones remaining
            foreach (Guid id in idsRemaining)
            {
                DocTypeDefaultUserSearchField field = coll.AddNew();
                field.DocTypeFieldId = id;
                field.UserId = userId;
                field.FromAdmin = newFieldsFromAdmin;
            }

			// Update the field order
			int index = 0;
			// Every listed id has a row by now, either stored or just added, so First finds one.
			// Pre-increment numbers positions from 1.
			foreach (Guid id in docTypeFieldIdsInOrder)
			{
				DocTypeDefaultUserSearchField docTypeDefaultUserSearchField =
                    coll.First(x => x.DocTypeFieldId.Value == id);
				docTypeDefaultUserSearchField.FieldOrder = ++index;
			}

			// Save collection
			coll.Save();

            // Return complete updated collection as a new one
            DocTypeDefaultUserSearchFieldCollection updatedCollection = 
                new DocTypeDefaultUserSearchFieldCollection();
            // Reloading drops the deleted rows and returns the saved rows sorted by FieldOrder.
            updatedCollection.LoadCustom(docTypeId, userId);
            return updatedCollection;
        }

        /// <summary>
        /// Applies the admin defaults while keeping the user's extra fields. Admin ids are passed
        /// in admin order with keepExisting true. Missing admin fields are added with FromAdmin
        /// true, admin fields get FieldOrder 1..n, and other user rows keep their FieldOrder.
        /// </summary>
        public static DocTypeDefaultUserSearchFieldCollection UpdateFieldsUsingAdminDefaults(
            Guid docTypeId,
            Guid userId
        )
        {
            List<Guid> fieldIds = new List<Guid>();

            // Add all the admin fields in order
            DocTypeDefaultAdminSearchFieldCollection coll =
                new DocTypeDefaultAdminSearchFieldCollection();
            coll.LoadCustom(docTypeId);

            foreach (DocTypeDefaultAdminSearchField docTypeDefaultAdminSearchField in coll)
            {
                fieldIds.Add(docTypeDefaultAdminSearchField.DocTypeFieldId.Value);
            }

            return UpdateFields(docTypeId, userId, fieldIds, true, true);
        }

        #endregion

        #region Public Static Methods - Removal

        /// <summary>
        /// Nothing is saved when LoadCustom returns false. Any exception from Save is swallowed, so
        /// the caller is not told whether the delete succeeded.
        /// </summary>
        public static void RemoveByDocTypeAndUser(Guid docTypeId, Guid userId)
        {
            DocTypeDefaultUserSearchFieldCollection coll =
                new DocTypeDefaultUserSearchFieldCollection();
            if (coll.LoadCustom(docTypeId, userId))
            {
                coll.MarkAllAsDeleted();
                try
                {
                    coll.Save();
                }
                catch
                {
                    // Ignore
                }
            }
        }

        #endregion

        // Implicit cast operator for typed list
        public static implicit operator List<DocTypeDefaultUserSearchField>(DocTypeDefaultUserSearchFieldCollection coll)
        {
            // Builds a new list holding the same entity objects, so later adds or removes on the
            // collection do not change it.
            List<DocTypeDefaultUserSearchField> list = new List<DocTypeDefaultUserSearchField>();

            foreach (DocTypeDefaultUserSearchField item in coll)
                list.Add(item);

            return list;
        }

		#region IEnumerable<DocTypeDefaultUserSearchField> Members

		IEnumerator<DocTypeDefaultUserSearchField> IEnumerable<DocTypeDefaultUserSearchField>.GetEnumerator()
		{
			// The cast to non-generic IEnumerable reaches the base enumerator instead of this
			// method. The as cast yields null for items of another type.
			IEnumerable coll = this;

			IEnumerator iterator = coll.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as DocTypeDefaultUserSearchField;
		}

		#endregion
	
		#region ITypedList Members
		
		protected override IMetadata Meta
        {
            get
            {
                return DocTypeDefaultUserSearchFieldMetadata.Meta();
            }
        }

		protected override esDynamicQuery GetDynamicQuery()
        {
			if (this.query == null)
			{
               this.query = new DocTypeDefaultUserSearchFieldQuery();
			   this.InitQuery(query);
			}
            return this.query; 
        }

		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeDefaultUserSearchField(row);
		}

		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypeDefaultUserSearchField();
		}

		#endregion	
		
		[BrowsableAttribute(false)]
		public DocTypeDefaultUserSearchFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeDefaultUserSearchFieldQuery();
                    this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Installs the given query as this collection's stored query and prepares it with
		/// InitQuery before running it.
		/// </summary>
		public bool Load(DocTypeDefaultUserSearchFieldQuery query)
		{
			this.query = query;
            this.InitQuery(query);
			return this.Query.Load();
		}

		public DocTypeDefaultUserSearchField AddNew()
		{
			DocTypeDefaultUserSearchField entity = base.AddNewEntity() as DocTypeDefaultUserSearchField;
			
			return entity;
		}

		public DocTypeDefaultUserSearchField FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeDefaultUserSearchField;
		}
    }
}
