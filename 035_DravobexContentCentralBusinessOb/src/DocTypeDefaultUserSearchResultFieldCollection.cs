/*
 * Manages one user's ordered search result fields for a document type, including their sort
 * settings. UpdateFieldsInfo carries the desired fields in order, each with a sort index and sort
 * order. UpdateFields loads the current rows through LoadByDocTypeAndUser and matches them against
 * that list. It then deletes or adds rows, renumbers them, saves and reloads.
 * UpdateFieldsUsingAdminDefaults builds an UpdateFieldsInfo from the admin defaults, and
 * RemoveByDocTypeAndUser deletes a user's rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data;
using EntitySpaces.DynamicQuery;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("DocTypeDefaultUserSearchResultFieldCollection")]
	public class DocTypeDefaultUserSearchResultFieldCollection : esDocTypeDefaultUserSearchResultFieldCollection, 
        IEnumerable<DocTypeDefaultUserSearchResultField>        
	{
		private DocTypeDefaultUserSearchResultFieldQuery query;

		#region LoadAll Methods

        /// <summary>
        /// Orders by user, then position, on the stored query before the base load.
        /// </summary>
        public override bool LoadAll()
        {
            Query.OrderBy(Query.UserId.Ascending, Query.FieldOrder.Ascending);
            return base.LoadAll();
        }

		/// <summary>
		/// Selects the user's rows whose joined DocTypeField belongs to the doc type, sorted by
		/// FieldOrder. Load then makes that joined query this collection's stored query.
		/// </summary>
		public bool LoadByDocTypeAndUser(Guid docTypeId, Guid userId)
		{
			// Create all the required query objects
			DocTypeDefaultUserSearchResultFieldQuery query1 = new DocTypeDefaultUserSearchResultFieldQuery("[dtdusrf]");
			DocTypeFieldQuery query2 = new DocTypeFieldQuery("[dtf]");

			// SELECT all fields from DocTypeDefaultUserSearchResultField
			query1.Select(query1);

			// INNERJOIN w/DocTypeField
			query1.InnerJoin(query2).On(query2.Id == query1.DocTypeFieldId);

			// WHERE d.DocTypeId == docTypeId AND d.UserId == userId
			query1.Where(query2.DocTypeId == docTypeId & query1.UserId == userId);

            // Order by field order
            query1.OrderBy(query1.FieldOrder.Ascending);

			// Load the query doing a Collection.Load(query)
			DocTypeDefaultUserSearchResultFieldCollection coll = this;
			return coll.Load(query1);
		}

		#endregion
		
        #region Nested class

        /// <summary>
        /// Input to UpdateFields: the doc type and user to update, the FromAdmin value for new
        /// rows, and the wanted fields in display order.
        /// </summary>
        public class UpdateFieldsInfo
        {
            #region Private Member Variables

            private bool _newFieldsFromAdmin;
            private Guid _docTypeId = Guid.Empty;
            private Guid _userId = Guid.Empty;
            private List<FieldInfo> _fieldInfosInOrder = 
                new List<FieldInfo>();

            #endregion

            #region Constructor(s)

            public UpdateFieldsInfo(Guid docTypeId, Guid userId, bool newFieldsFromAdmin)
            {
                DocTypeId = docTypeId;
                UserId = userId;
                NewFieldsFromAdmin = newFieldsFromAdmin;
            }            

            #endregion
        
            #region Properties

            public Guid DocTypeId
            {
                get { return _docTypeId; }
                set { _docTypeId = value; }
            }

            public Guid UserId
            {
                get { return _userId; }
                set { _userId = value; }
            }

            public bool NewFieldsFromAdmin
            {
                get { return _newFieldsFromAdmin; }
                set { _newFieldsFromAdmin = value; }
            }

            /// <summary>
            /// Read-only reference to a mutable list; callers fill it with Add. Its order sets
            /// FieldOrder.
            /// </summary>
            public List<FieldInfo> FieldInfosInOrder
            {
                get { return _fieldInfosInOrder; }
            }

            #endregion

            #region Subclass: FieldInfo

            /// <summary>
            /// One wanted field. The single-argument constructor leaves SortIndex at 0 and
            /// SortOrder at the enum's default value; those values are used only when UpdateFields
            /// runs with updateSorting.
            /// </summary>
            public class FieldInfo
            {
                #region Private Member Variables

                private Guid _docTypeFieldId;
                private int _sortIndex;
                private SortOrder _sortOrder;

                #endregion

                #region Constructor(s)

                public FieldInfo(Guid docTypeFieldId)
                {
                    DocTypeFieldId = docTypeFieldId;
                }

                public FieldInfo(Guid docTypeFieldId, int sortIndex,
                    SortOrder order)
                {
                    DocTypeFieldId = docTypeFieldId;
                    SortIndex = sortIndex;
                    SortOrder = order;
                }

                #endregion
        
                #region Properties

                public Guid DocTypeFieldId
                {
                    get { return _docTypeFieldId; }
                    set { _docTypeFieldId = value; }
                }

                public int SortIndex
                {
                    get { return _sortIndex; }
                    set { _sortIndex = value; }
                }

                public SortOrder SortOrder
                {
                    get { return _sortOrder; }
                    set { _sortOrder = value; }
                }
                #endregion

            }
            #endregion
        }

        #endregion

        #region Public Methods - Updating Fields

        /// <summary>
        /// Syncs stored rows with info.FieldInfosInOrder and returns a freshly loaded collection.
        /// Unlisted rows are deleted unless keepExisting is true. Listed fields without a row are
        /// added, with FromAdmin taken from info. Listed rows get FieldOrder 1, 2, 3 in list order.
        /// Example: stored A, B with wanted [B, C] and no keepExisting: A is deleted, C is added, B
        /// gets 1 and C gets 2.
        /// </summary>
        public static DocTypeDefaultUserSearchResultFieldCollection UpdateFields(
            UpdateFieldsInfo info,
            bool updateSorting,
            bool keepExisting
        )
        {
            DocTypeDefaultUserSearchResultFieldCollection coll =
                new DocTypeDefaultUserSearchResultFieldCollection();
            coll.LoadByDocTypeAndUser(info.DocTypeId, info.UserId);

            // Go through fields remaining on the form and remove any that are
            // in the current list. Also save a list of current fields that
            // may need to be removed.
            var idsRemaining = 
                new List<UpdateFieldsInfo.FieldInfo>(info.FieldInfosInOrder);
            List<DocTypeDefaultUserSearchResultField> fieldsToConsiderForRemoval = 
                new List<DocTypeDefaultUserSearchResultField>();
            foreach (DocTypeDefaultUserSearchResultField field in coll)
            {
                // idsRemaining copies the list of FieldInfo objects, and matching removes that
                // exact object. What is left after the loop are the wanted fields that have no
                // stored row.
                var fi = idsRemaining.FirstOrDefault(x => x.DocTypeFieldId ==
                    field.DocTypeFieldId.Value);
                if (fi != null)
                {
                    // We already have it
                    idsRemaining.Remove(fi);
                }
                else
                {
                    // With keepExisting, unlisted rows stay and keep their old FieldOrder and sort
                    // values.
                    if (!keepExisting)
                    {
                        fieldsToConsiderForRemoval.Add(field);
                    }
                }
            }

            // Remove existing field rows which are not in the current list
            foreach (DocTypeDefaultUserSearchResultField field in fieldsToConsiderForRemoval)
            {
                // Remove it (flag to be removed from collection)
                field.MarkAsDeleted();
            }

            // Create new field rows for any new ones remaining
            foreach (var fi in idsRemaining)
            {
                DocTypeDefaultUserSearchResultField field = coll.AddNew();
                field.DocTypeFieldId = fi.DocTypeFieldId;
                field.UserId = info.UserId;
                field.FromAdmin = info.NewFieldsFromAdmin;
            }

			// Update the field order
			int index = 0;
			// Walks the caller's full list, not the reduced copy; every wanted field has a row by
			// now, so First finds one.
			foreach (var fi in info.FieldInfosInOrder)
			{
				DocTypeDefaultUserSearchResultField docTypeDefaultUserSearchResultField =
                    coll.First(x => x.DocTypeFieldId.Value == fi.DocTypeFieldId);
				docTypeDefaultUserSearchResultField.FieldOrder = ++index;
                // Without updateSorting, stored rows keep their sort index and order, and new rows
                // keep the values they were created with.
                if (updateSorting)
                {
                    docTypeDefaultUserSearchResultField.SortIndex = fi.SortIndex;
                    docTypeDefaultUserSearchResultField.SortOrderEnum = fi.SortOrder;
                }
			}

			// Save collection
			coll.Save();

            // Return complete updated collection as a new one
            DocTypeDefaultUserSearchResultFieldCollection updatedCollection = 
                new DocTypeDefaultUserSearchResultFieldCollection();
            updatedCollection.LoadByDocTypeAndUser(info.DocTypeId, info.UserId);
            return updatedCollection;
        }

        /// <summary>
        /// Applies admin defaults without dropping the user's extra rows. Admin field ids are
        /// passed in admin order with FromAdmin true and keepExisting true. updateSorting is false,
        /// so the user's sort choices on existing rows survive.
        /// </summary>
        public static DocTypeDefaultUserSearchResultFieldCollection UpdateFieldsUsingAdminDefaults(
            Guid docTypeId,
            Guid userId
        )
        {
            // Load the admin defaults
            DocTypeDefaultAdminSearchResultFieldCollection adminDefaults = 
                new DocTypeDefaultAdminSearchResultFieldCollection();
            adminDefaults.LoadCustom(docTypeId);

            // Create update info
            UpdateFieldsInfo info = new UpdateFieldsInfo(docTypeId, userId, true);

            // Add the admin fields in order
            foreach (var field in adminDefaults)
            {
                info.FieldInfosInOrder.Add(new UpdateFieldsInfo.FieldInfo(field.DocTypeFieldId.Value));
            }

            // Update fields
            return UpdateFields(info, false, true);
        }

        #endregion

        #region Public Static Methods - Removal

        /// <summary>
        /// Saves only when LoadByDocTypeAndUser returns true. Any exception from Save is swallowed,
        /// so the caller is not told whether the delete succeeded.
        /// </summary>
        public static void RemoveByDocTypeAndUser(Guid docTypeId, Guid userId)
        {
            DocTypeDefaultUserSearchResultFieldCollection coll =
                new DocTypeDefaultUserSearchResultFieldCollection();
            if (coll.LoadByDocTypeAndUser(docTypeId, userId))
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
        public static implicit operator List<DocTypeDefaultUserSearchResultField>(DocTypeDefaultUserSearchResultFieldCollection coll)
        {
            // Builds a new list holding the same entity objects; later adds or removes on the
            // collection do not change it.
            List<DocTypeDefaultUserSearchResultField> list = new List<DocTypeDefaultUserSearchResultField>();

            foreach (DocTypeDefaultUserSearchResultField item in coll)
                list.Add(item);

            return list;
        }

		#region IEnumerable<DocTypeDefaultUserSearchResultField> Members

		IEnumerator<DocTypeDefaultUserSearchResultField> IEnumerable<DocTypeDefaultUserSearchResultField>.GetEnumerator()
		{
			// The non-generic cast reaches the base enumerator instead of recursing into this
			// method. The as cast yields null for items of another type.
			IEnumerable coll = this;

			IEnumerator iterator = coll.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as DocTypeDefaultUserSearchResultField;
		}

		#endregion
	
		#region ITypedList Members
		
		protected override IMetadata Meta
        {
            get
            {
                return DocTypeDefaultUserSearchResultFieldMetadata.Meta();
            }
        }
	
		/// <summary>
		/// Same lazily built query as Query, so the base class and callers share one instance.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
        {
			if (this.query == null)
			{
               this.query = new DocTypeDefaultUserSearchResultFieldQuery();
			   this.InitQuery(query);
			}
            return this.query; 
        }

		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeDefaultUserSearchResultField(row);
		}

		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypeDefaultUserSearchResultField();
		}
		
		#endregion	
		
		[BrowsableAttribute(false)]
		public DocTypeDefaultUserSearchResultFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeDefaultUserSearchResultFieldQuery();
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
		/// Replaces the stored query with the given one, prepares it, then runs it.
		/// </summary>
		public bool Load(DocTypeDefaultUserSearchResultFieldQuery query)
		{
			this.query = query;
            this.InitQuery(query);
			return this.Query.Load();
		}

		public DocTypeDefaultUserSearchResultField AddNew()
		{
			DocTypeDefaultUserSearchResultField entity = base.AddNewEntity() as DocTypeDefaultUserSearchResultField;
			
			return entity;
		}

		public DocTypeDefaultUserSearchResultField FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeDefaultUserSearchResultField;
		}
    }
}
