/*
 * Represents one ReportFilterDocTypeField row as an EntitySpaces entity, with a typed collection
 * and a typed query. The entity loads its DocTypeField and ReportTemplate parents on demand
 * through many-to-one properties registered with SetPreSave. It also owns a one-to-many collection
 * of ReportFilterDocTypeFieldMatch rows, registered with SetPostSave and reported by
 * GetHierarchicalProperties. ApplyPreSaveKeys copies the cached parents' Ids into this row's key
 * columns. ApplyPostSaveKeys then writes this row's Id into ReportFilterDocTypeFieldId on every
 * match still marked as added. As a result, matches added to the collection of a new field receive
 * its key through that step. Entity and collection each share one lazily built query between Query
 * and GetDynamicQuery.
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
	/// This class acts as an entity for the ReportFilterDocTypeField table.
	/// </summary>
	[Serializable]
	public class ReportFilterDocTypeField : esReportFilterDocTypeField
	{
        /// <summary>
        /// Stays null until the child collection property is first read, or after it is set to
        /// null.
        /// </summary>
        private ReportFilterDocTypeFieldMatchCollection _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId;
        /// <summary>
        /// Shared by Query, GetDynamicQuery and Load; reset to null by QueryReset.
        /// </summary>
        private ReportFilterDocTypeFieldQuery query;

        #region ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId - One To Many

        /// <summary>
        /// Reading this never returns null: it always yields a collection, which is filled from the
        /// database only when this row already has an Id.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ReportFilterDocTypeFieldMatchCollection ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId
		{
			get
			{
			    if (_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId == null)
				{
					_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId = new ReportFilterDocTypeFieldMatchCollection();
					_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Registered whether or not a load follows, so the collection is tracked even
					// for a row that has no Id yet.
					this.SetPostSave("ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId", _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId);

				    // For a new row without an Id, the collection stays empty and no foreign key
				    // entry is recorded; ApplyPostSaveKeys fills ReportFilterDocTypeFieldId on
				    // added matches later.
				    if (this.Id.HasValue == true)
				    {
					    _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.Where(_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.ReportFilterDocTypeFieldId == this.Id);
					    _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.Query.Load();

                        // Auto-hook up Foreign Key
                        _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId.fks.Add("ReportFilterDocTypeFieldId", this.Id);
                    }
				}

				return _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId;
			}
			
			set
			{
				// Only null is accepted; any other value throws, so the collection can be dropped
				// but never swapped for another instance.
				if (value != null) throw new Exception("'value' Must be null");

				// Clearing an empty cache does nothing and raises no event. Otherwise the cache is
				// dropped, so the next read rebuilds the collection and queries again. For
				// example, reading it loads the matches, setting it to null discards them, and
				// reading again runs a fresh load.
				if (_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId != null)
				{
					this.RemovePostSave("ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId");
					_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId = null;
					this.OnPropertyChanged("ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId");
				} 
			} 			
		}

		#endregion

        #region UpToDocTypeFieldByDocTypeFieldId - Many To One

        /// <summary>
        /// Many-to-one link to DocTypeField through DocTypeFieldId; it is cached once loaded and
        /// kept in step with the key by the setter.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            get
            {
                // A load happens only when nothing is cached and DocTypeFieldId has a value; a
                // null key returns null and caches nothing.
                if (_UpToDocTypeFieldByDocTypeFieldId == null)
                {
                    if (this.DocTypeFieldId.HasValue == true)
                    {
                        _UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                        _UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                    }
                }

                return _UpToDocTypeFieldByDocTypeFieldId;
            }

            set
            {
                // Removes the earlier registration before the new value is examined, so a cleared
                // link is no longer tracked.
                this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");


                // Checked before the field changes; re-assigning the same object raises no
                // PropertyChanged.
                bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

                if (value == null)
                {
                    this.DocTypeFieldId = null;
                    _UpToDocTypeFieldByDocTypeFieldId = null;
                }
                else
                {
                    // May copy an unset Id from a DocTypeField that is not yet saved;
                    // ApplyPreSaveKeys assigns DocTypeFieldId again from the cached object.
                    this.DocTypeFieldId = value.Id;
                    _UpToDocTypeFieldByDocTypeFieldId = value;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                }
                
                if (changed)
                {
                    this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
                }
            }
        }
        #endregion
        
        #region UpToReportTemplateByReportTemplateId - Many To One

        [System.Xml.Serialization.XmlIgnore]
        public ReportTemplate UpToReportTemplateByReportTemplateId
        {
            get
            {
                // Same lazy rule as the DocTypeField link: no cache and a ReportTemplateId value
                // are both required before the query runs.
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


                // Stays false when the same ReportTemplate is assigned again, so no notification
                // is sent.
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
        #endregion
        
        #region Foreign Keys
        /// <summary>
        /// Reports the match collection as the only hierarchical property. The descriptor receives
        /// the collection type and an empty ReportFilterDocTypeFieldMatch instance.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
            props.Add(new esPropertyDescriptor(this, "ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId", typeof(ReportFilterDocTypeFieldMatchCollection), new ReportFilterDocTypeFieldMatch()));
            return props;
        }
        #endregion

        #region Pre/Post Save Functions
        /// <summary>
        /// Only for rows that are not deleted: each cached parent overrides its key column, so a
        /// key set directly after the parent property was read is replaced by the cached parent's
        /// Id.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && _UpToDocTypeFieldByDocTypeFieldId != null)
            {
                this.DocTypeFieldId = _UpToDocTypeFieldByDocTypeFieldId.Id;
            }
            
            if (!this.es.IsDeleted && _UpToReportTemplateByReportTemplateId != null)
            {
                this.ReportTemplateId = _UpToReportTemplateByReportTemplateId.Id;
            }
            
        }

        protected override void ApplyPostSaveKeys()
        {

            // Skipped when the collection was never read, since no matches can have been added
            // through it.
            if(_ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId != null)
            {
                foreach(ReportFilterDocTypeFieldMatch obj in _ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                {
                    // Only matches still marked as added receive this.Id; loaded rows keep their
                    // stored key. For example, with two new matches and one loaded match, just the
                    // two new ones are assigned.
                    if(obj.es.IsAdded)
                    {
                        obj.ReportFilterDocTypeFieldId = this.Id;
                    }
                }
            }
        }

        protected override void ApplyPostOneSaveKeys()
        {

        }
        #endregion

		public ReportFilterDocTypeField()
		{
		}

		public ReportFilterDocTypeField(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
		{
			get
			{
				return ReportFilterDocTypeFieldMetadata.Meta();
			}
		}

        protected override esReportFilterDocTypeFieldQuery GetDynamicQuery()
        {
            if (this.query == null)
			{
				this.query = new ReportFilterDocTypeFieldQuery();
				this.InitQuery(query);
			}
			return this.query;
        }		

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public ReportFilterDocTypeFieldQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterDocTypeFieldQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query and its Where conditions; the next access creates and initialises
		/// a new one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Uses the caller's query from now on: it initialises it and loads through Query, which
		/// returns that same object.
		/// </summary>
		public bool Load(ReportFilterDocTypeFieldQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}

    [Serializable]
    [System.Xml.Serialization.XmlType("ReportFilterDocTypeFieldCollection")]
    public class ReportFilterDocTypeFieldCollection : esReportFilterDocTypeFieldCollection, IEnumerable<ReportFilterDocTypeField>
    {
        private ReportFilterDocTypeFieldQuery query;

        #region Collection Load Methods

        /// <summary>
        /// Adds a ReportTemplateId equality test to the collection's cached query and loads. The
        /// test remains on that query object, so call QueryReset before loading with another
        /// filter.
        /// </summary>
        public bool LoadByReportTemplateId(Guid reportTemplateId)
        {
            this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
            return this.Query.Load();
        }

        #endregion

		public ReportFilterDocTypeFieldCollection()
		{

		}

		// Override to return ReportFilterDocTypeFieldQuery instead of esReportFilterDocTypeFieldQuery
		[System.ComponentModel.Browsable(false)]
		public new ReportFilterDocTypeFieldQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterDocTypeFieldQuery();
					InitQuery(query);
				}
			
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportFilterDocTypeFieldQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}

        /// <summary>
        /// Converts the contents of this object to a List. This enables it to be generically sorted,
        /// which it cannot be while in the form of an esReportFilterDocTypeFieldCollection.
        ///
        /// Changes made to the returned list will not be reflected in this ReportFilterDocTypeFieldCollection
        /// and will not be saved, since this method creates a new list instead of returning a reference.
        /// </summary>
        public static implicit operator List<ReportFilterDocTypeField>(ReportFilterDocTypeFieldCollection coll)
        {
            // Copies references into a new list, so field edits on the entities are shared while
            // list membership is not. A null collection throws NullReferenceException in the
            // foreach.
            List<ReportFilterDocTypeField> list = new List<ReportFilterDocTypeField>();
            foreach (ReportFilterDocTypeField emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }

		// Override and hide the esReportFilterDocTypeFieldCollection member so we can return ReportFilterDocTypeField objects
		new public ReportFilterDocTypeField AddNew()
		{
		    // The as cast returns null rather than throwing if the base hands back a different
		    // entity type.
		    return this.AddNewEntity() as ReportFilterDocTypeField;
		}
		
		// Override and hide the esReportFilterDocTypeFieldCollection member so we can return ReportFilterDocTypeField objects
		new public ReportFilterDocTypeField FindByPrimaryKey(System.Guid id)
		{
            return base.FindByPrimaryKey(id) as ReportFilterDocTypeField;
		}
		#region IEnumerable<ReportFilterDocTypeField> Members

		/// <summary>
		/// Wraps the non-generic enumerator; items of another type are yielded as null, not
		/// skipped.
		/// </summary>
		IEnumerator<ReportFilterDocTypeField> IEnumerable<ReportFilterDocTypeField>.GetEnumerator()
		{
		    System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
		    System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
		    while (enumerator.MoveNext()) yield return enumerator.Current as ReportFilterDocTypeField;
		}

		#endregion

	    protected override IMetadata Meta
		{
			get
			{
				return ReportFilterDocTypeFieldMetadata.Meta();
			}
		}

	    protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterDocTypeFieldQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Each supplied DataRow becomes a typed ReportFilterDocTypeField.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportFilterDocTypeField(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ReportFilterDocTypeField();
		}
	}
	

	[Serializable]
	public class ReportFilterDocTypeFieldQuery : esReportFilterDocTypeFieldQuery
	{
		public ReportFilterDocTypeFieldQuery()
		{

		}
		
		/// <summary>
		/// Sets the alias this table takes when the query is joined with others.
		/// </summary>
		public ReportFilterDocTypeFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
