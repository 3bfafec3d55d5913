/*
 * Represents one ReportFilterCatalog row as an EntitySpaces entity, along with a typed collection
 * of those entities and a typed query that both use to load rows. The entity loads the Catalog and
 * ReportTemplate rows named by its two foreign key columns only when first asked for them. It
 * caches each in a field and registers it with SetPreSave. ApplyPreSaveKeys later copies each
 * cached object's Id back into its key column, so a related object chosen through a property
 * decides the stored key. The entity and the collection each keep one query object: Query and
 * GetDynamicQuery build it on first use and share it until QueryReset or Load replaces it.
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
	/// This class acts as an entity for the ReportFilterCatalog table.
	/// </summary>
	[Serializable]
	public class ReportFilterCatalog : esReportFilterCatalog
	{
        /// <summary>
        /// Shared by Query, GetDynamicQuery and Load; null means the next access builds and
        /// initialises a fresh query.
        /// </summary>
        private ReportFilterCatalogQuery query;

        /// <summary>
        /// Navigation to the Catalog row named by CatalogId; the getter loads it on demand, and the
        /// setter keeps CatalogId and the cached object in step.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Catalog UpToCatalogByCatalogId
        {
            get
            {
                // Loads only when nothing is cached and CatalogId has a value. With a null
                // CatalogId it returns null without caching, so a read after CatalogId is assigned
                // still loads. Once cached, the same object is returned even if CatalogId is later
                // changed directly.
                if (_UpToCatalogByCatalogId == null)
                {
                    if (this.CatalogId.HasValue == true)
                    {
                        _UpToCatalogByCatalogId = new Catalog();
                        // The lookup runs on the same named connection as this entity.
                        _UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
                        // Registered under the property name, which is the same key the setter
                        // removes before re-registering.
                        this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
                        _UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
                        _UpToCatalogByCatalogId.Query.Load();
                    }
                }

                return _UpToCatalogByCatalogId;
            }

            set
            {
                // Drops the earlier registration first, so a replaced or cleared Catalog is no
                // longer tracked under this key.
                this.RemovePreSave("UpToCatalogByCatalogId");


                // Evaluated before the field is overwritten. Assigning the same object again
                // leaves changed false, so no PropertyChanged is raised, though the registration
                // is still renewed.
                bool changed = _UpToCatalogByCatalogId != value;

                if (value == null)
                {
                    this.CatalogId = null;
                    _UpToCatalogByCatalogId = null;
                }
                else
                {
                    // Takes whatever value.Id holds right now, which may still be unset for a
                    // Catalog that is not yet saved; ApplyPreSaveKeys copies the Id again before
                    // save.
                    this.CatalogId = value.Id;
                    _UpToCatalogByCatalogId = value;
                    this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
                }
                
                if (changed)
                {
                    this.OnPropertyChanged("UpToCatalogByCatalogId");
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
        /// No child collections are exposed by this entity, so the list is empty.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
            return props;
        }
        #endregion

        #region Pre/Post Save Functions
        /// <summary>
        /// Deleted rows are skipped. For other rows, a cached Catalog or ReportTemplate overrides
        /// the key column with its current Id. For example, a CatalogId assigned directly after the
        /// Catalog property was read is replaced here by the cached Catalog's Id.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && _UpToCatalogByCatalogId != null)
            {
                this.CatalogId = _UpToCatalogByCatalogId.Id;
            }
            
            if (!this.es.IsDeleted && _UpToReportTemplateByReportTemplateId != null)
            {
                this.ReportTemplateId = _UpToReportTemplateByReportTemplateId.Id;
            }
            
        }

        /// <summary>
        /// Nothing to do, because no child collection is cached on this entity.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {

        }

        protected override void ApplyPostOneSaveKeys()
        {

        }
        #endregion

		public ReportFilterCatalog()
		{
		}

		public ReportFilterCatalog(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
		{
			get
			{
				return ReportFilterCatalogMetadata.Meta();
			}
		}

        /// <summary>
        /// Uses the same lazy creation and the same field as Query, so the base class and callers
        /// work with one query object.
        /// </summary>
        protected override esReportFilterCatalogQuery GetDynamicQuery()
        {
            if (this.query == null)
			{
				this.query = new ReportFilterCatalogQuery();
				this.InitQuery(query);
			}
			return this.query;
        }		

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public ReportFilterCatalogQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterCatalogQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}

		/// <summary>
		/// Discards the cached query, so conditions added to the old one with Where do not reach
		/// the next load.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Adopts the caller's query and initialises it for this entity, then loads through Query,
		/// which now returns that same object; it returns what that Load reports.
		/// </summary>
		public bool Load(ReportFilterCatalogQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}

    [Serializable]
    [System.Xml.Serialization.XmlType("ReportFilterCatalogCollection")]
    public class ReportFilterCatalogCollection : esReportFilterCatalogCollection, IEnumerable<ReportFilterCatalog>
    {
        private ReportFilterCatalogQuery query;

        #region Collection Load Methods

        /// <summary>
        /// Adds an equality condition on ReportTemplateId to the cached query and loads. The
        /// condition stays on that query object, so call QueryReset before building a different
        /// filter.
        /// </summary>
        public bool LoadByReportTemplateId(Guid reportTemplateId)
        {
            this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
            return this.Query.Load();
        }

        #endregion

		public ReportFilterCatalogCollection()
		{

		}

		// Override to return ReportFilterCatalogQuery instead of esReportFilterCatalogQuery
		[System.ComponentModel.Browsable(false)]
		public new ReportFilterCatalogQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterCatalogQuery();
					InitQuery(query);
				}
			
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportFilterCatalogQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}

        /// <summary>
        /// Converts the contents of this object to a List. This enables it to be generically sorted,
        /// which it cannot be while in the form of an esReportFilterCatalogCollection.
        ///
        /// Changes made to the returned list will not be reflected in this ReportFilterCatalogCollection
        /// and will not be saved, since this method creates a new list instead of returning a reference.
        /// </summary>
        public static implicit operator List<ReportFilterCatalog>(ReportFilterCatalogCollection coll)
        {
            // The list holds the same entity references, so edits to an entity's fields are seen
            // through both, while adding or removing list items is not. A null collection makes
            // the foreach throw NullReferenceException.
            List<ReportFilterCatalog> list = new List<ReportFilterCatalog>();
            foreach (ReportFilterCatalog emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }

		// Override and hide the esReportFilterCatalogCollection member so we can return ReportFilterCatalog objects
		new public ReportFilterCatalog AddNew()
		{
		    // The as cast yields null instead of throwing if the base returns some other entity
		    // type.
		    return this.AddNewEntity() as ReportFilterCatalog;
		}
		
		// Override and hide the esReportFilterCatalogCollection member so we can return ReportFilterCatalog objects
		new public ReportFilterCatalog FindByPrimaryKey(System.Guid id)
		{
            return base.FindByPrimaryKey(id) as ReportFilterCatalog;
		}
		#region IEnumerable<ReportFilterCatalog> Members

		/// <summary>
		/// Wraps the non-generic enumerator; an element that is not a ReportFilterCatalog is
		/// yielded as null rather than skipped.
		/// </summary>
		IEnumerator<ReportFilterCatalog> IEnumerable<ReportFilterCatalog>.GetEnumerator()
		{
		    System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
		    System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
		    while (enumerator.MoveNext()) yield return enumerator.Current as ReportFilterCatalog;
		}

		#endregion

	    protected override IMetadata Meta
		{
			get
			{
				return ReportFilterCatalogMetadata.Meta();
			}
		}

	    protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterCatalogQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Turns each supplied DataRow into a typed ReportFilterCatalog.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportFilterCatalog(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ReportFilterCatalog();
		}
	}
	

	/// <summary>
	/// The string constructor sets the alias under which this table appears when the query takes
	/// part in a join.
	/// </summary>
	[Serializable]
	public class ReportFilterCatalogQuery : esReportFilterCatalogQuery
	{
		public ReportFilterCatalogQuery()
		{

		}
		
		public ReportFilterCatalogQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
