/*
 * Represents one ReportFilterDocType row as an EntitySpaces entity, together with a typed
 * collection and a typed query. The entity reaches the DocType and ReportTemplate rows named by
 * its foreign key columns through properties that load on first read, cache the result and
 * register it with SetPreSave. Before a save, ApplyPreSaveKeys writes each cached object's Id into
 * the matching key column, unless the row is deleted. Entity and collection each hold a single
 * query object: Query and GetDynamicQuery create it lazily and share it until QueryReset clears it
 * or Load substitutes a caller's query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// This class acts as an entity for the ReportFilterDocType table.
	/// </summary>
	[Serializable]
	public class ReportFilterDocType : esReportFilterDocType
	{
        /// <summary>
        /// Backing field for Query and GetDynamicQuery; a null value triggers creation and
        /// InitQuery on next access.
        /// </summary>
        private ReportFilterDocTypeQuery query;

        /// <summary>
        /// Many-to-one link to DocType through DocTypeId.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            get
            {
                // A query runs only while the cache is empty and DocTypeId is set. A null
                // DocTypeId returns null and caches nothing, while a cached DocType keeps being
                // returned even if DocTypeId is later assigned directly.
                if (_UpToDocTypeByDocTypeId == null)
                {
                    if (this.DocTypeId.HasValue == true)
                    {
                        _UpToDocTypeByDocTypeId = new DocType();
                        // Copies the connection name so the DocType lookup uses the same named
                        // connection.
                        _UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
                        _UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                        _UpToDocTypeByDocTypeId.Query.Load();
                    }
                }

                return _UpToDocTypeByDocTypeId;
            }

            set
            {
                // Unregisters the old DocType before deciding anything, so clearing the link also
                // stops it being tracked.
                this.RemovePreSave("UpToDocTypeByDocTypeId");


                // Compared before overwriting. Setting the same DocType twice raises no
                // PropertyChanged, but still re-registers it.
                bool changed = _UpToDocTypeByDocTypeId != value;

                if (value == null)
                {
                    this.DocTypeId = null;
                    _UpToDocTypeByDocTypeId = null;
                }
                else
                {
                    // For an unsaved DocType this may copy an unset Id; the pre-save step rewrites
                    // DocTypeId from the cached object.
                    this.DocTypeId = value.Id;
                    _UpToDocTypeByDocTypeId = value;
                    this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
                }
                
                if (changed)
                {
                    this.OnPropertyChanged("UpToDocTypeByDocTypeId");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ReportTemplate UpToReportTemplateByReportTemplateId
        {
            get
            {
                if (_UpToReportTemplateByReportTemplateId == null)
                {
                    // Same rule as the DocType link: load only when uncached and ReportTemplateId
                    // has a value.
                    if (this.ReportTemplateId.HasValue == true)
                    {
                        _UpToReportTemplateByReportTemplateId = new ReportTemplate();
                        _UpToReportTemplateByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToReportTemplateByReportTemplateId", _UpToReportTemplateByReportTemplateId);
                        _UpToReportTemplateByReportTemplateId.Query.Where(_UpToReportTemplateByReportTemplateId.Query.Id == this.ReportTemplateId);
                        _UpToReportTemplateByReportTemplateId.Query.Load();
                    }
                }

                return _UpToReportTemplateByReportTemplateId;
            }

            set
            {
                this.RemovePreSave("UpToReportTemplateByReportTemplateId");


                // False when the same ReportTemplate is assigned again, which suppresses the
                // change notification.
                bool changed = _UpToReportTemplateByReportTemplateId != value;

                if (value == null)
                {
                    this.ReportTemplateId = null;
                    _UpToReportTemplateByReportTemplateId = null;
                }
                else
                {
                    this.ReportTemplateId = value.Id;
                    _UpToReportTemplateByReportTemplateId = value;
                    this.SetPreSave("UpToReportTemplateByReportTemplateId", _UpToReportTemplateByReportTemplateId);
                }
                
                if (changed)
                {
                    this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
                }
            }
        }

        #region Foreign Keys
        /// <summary>
        /// Returns an empty list, because this entity has no child collections.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
            return props;
        }
        #endregion

        #region Pre/Post Save Functions
        /// <summary>
        /// For a row that is not deleted, each cached parent overwrites its key column. For
        /// example, if DocTypeId was set by hand after UpToDocTypeByDocTypeId was read, the cached
        /// DocType's Id wins at this point.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && _UpToDocTypeByDocTypeId != null)
            {
                this.DocTypeId = _UpToDocTypeByDocTypeId.Id;
            }
            
            if (!this.es.IsDeleted && _UpToReportTemplateByReportTemplateId != null)
            {
                this.ReportTemplateId = _UpToReportTemplateByReportTemplateId.Id;
            }
            
        }

        /// <summary>
        /// Left empty, because there are no cached child rows to stamp with this row's Id.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {

        }

        protected override void ApplyPostOneSaveKeys()
        {

        }
        #endregion

		public ReportFilterDocType()
		{
		}

		public ReportFilterDocType(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
		{
			get
			{
				return ReportFilterDocTypeMetadata.Meta();
			}
		}

        protected override esReportFilterDocTypeQuery GetDynamicQuery()
        {
            if (this.query == null)
			{
				this.query = new ReportFilterDocTypeQuery();
				this.InitQuery(query);
			}
			return this.query;
        }		

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public ReportFilterDocTypeQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterDocTypeQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}

		/// <summary>
		/// Forgets the cached query along with any Where conditions on it; the next access starts
		/// from a new query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the argument, initialises it, and loads through Query,
		/// which now yields that same object.
		/// </summary>
		public bool Load(ReportFilterDocTypeQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}

    [Serializable]
    [System.Xml.Serialization.XmlType("ReportFilterDocTypeCollection")]
    public class ReportFilterDocTypeCollection : esReportFilterDocTypeCollection, IEnumerable<ReportFilterDocType>
    {
        private ReportFilterDocTypeQuery query;

        #region Collection Load Methods

        /// <summary>
        /// Appends a ReportTemplateId equality test to the collection's cached query and loads. The
        /// test remains on that object afterwards, so QueryReset is needed before loading by a
        /// different filter.
        /// </summary>
        public bool LoadByReportTemplateId(Guid reportTemplateId)
        {
            this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
            return this.Query.Load();
        }

        #endregion

		public ReportFilterDocTypeCollection()
		{

		}

		// Override to return ReportFilterDocTypeQuery instead of esReportFilterDocTypeQuery
		[System.ComponentModel.Browsable(false)]
		public new ReportFilterDocTypeQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterDocTypeQuery();
					InitQuery(query);
				}
			
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportFilterDocTypeQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}

        /// <summary>
        /// Converts the contents of this object to a List. This enables it to be generically sorted,
        /// which it cannot be while in the form of an esReportFilterDocTypeCollection.
        ///
        /// Changes made to the returned list will not be reflected in this ReportFilterDocTypeCollection
        /// and will not be saved, since this method creates a new list instead of returning a reference.
        /// </summary>
        public static implicit operator List<ReportFilterDocType>(ReportFilterDocTypeCollection coll)
        {
            // Builds a new list of the same entity references: membership changes do not reach the
            // collection, but field edits on the entities do. Passing null throws
            // NullReferenceException in the foreach.
            List<ReportFilterDocType> list = new List<ReportFilterDocType>();
            foreach (ReportFilterDocType emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }

		// Override and hide the esReportFilterDocTypeCollection member so we can return ReportFilterDocType objects
		new public ReportFilterDocType AddNew()
		{
		    // A non-matching entity type yields null through the as cast rather than an exception.
		    return this.AddNewEntity() as ReportFilterDocType;
		}
		
		// Override and hide the esReportFilterDocTypeCollection member so we can return ReportFilterDocType objects
		new public ReportFilterDocType FindByPrimaryKey(System.Guid id)
		{
            return base.FindByPrimaryKey(id) as ReportFilterDocType;
		}
		#region IEnumerable<ReportFilterDocType> Members

		/// <summary>
		/// Any item that is not a ReportFilterDocType comes out as null instead of being skipped.
		/// </summary>
		IEnumerator<ReportFilterDocType> IEnumerable<ReportFilterDocType>.GetEnumerator()
		{
		    System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
		    System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
		    while (enumerator.MoveNext()) yield return enumerator.Current as ReportFilterDocType;
		}

		#endregion

	    protected override IMetadata Meta
		{
			get
			{
				return ReportFilterDocTypeMetadata.Meta();
			}
		}

	    protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterDocTypeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Wraps each supplied DataRow in a typed ReportFilterDocType.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportFilterDocType(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ReportFilterDocType();
		}
	}
	

	[Serializable]
	public class ReportFilterDocTypeQuery : esReportFilterDocTypeQuery
	{
		public ReportFilterDocTypeQuery()
		{

		}
		
		/// <summary>
		/// Stores the join alias so the table can be referenced under that name in a joined query.
		/// </summary>
		public ReportFilterDocTypeQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
