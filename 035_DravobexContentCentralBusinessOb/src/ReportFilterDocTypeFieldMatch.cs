/*
 * Represents one ReportFilterDocTypeFieldMatch row as an EntitySpaces entity and a typed query
 * holder. Its one parent link loads the owning ReportFilterDocTypeField on first read, caches it
 * and registers it with SetPreSave. ApplyPreSaveKeys later copies that parent's Id into
 * ReportFilterDocTypeFieldId. Query, GetDynamicQuery and Load all work on the same cached query
 * field.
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
	/// This class acts as an entity for the ReportFilterDocTypeFieldMatch table.
	/// </summary>
	[Serializable]
	public class ReportFilterDocTypeFieldMatch : esReportFilterDocTypeFieldMatch
	{
        private ReportFilterDocTypeFieldMatchQuery query;

        /// <summary>
        /// Navigation back to the owning ReportFilterDocTypeField; this is the parent side of that
        /// entity's match collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ReportFilterDocTypeField UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId
        {
            get
            {
                // Queries only while nothing is cached and ReportFilterDocTypeFieldId has a value.
                // A cached parent keeps being returned even if the key column is later changed
                // directly.
                if (_UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId == null)
                {
                    if (this.ReportFilterDocTypeFieldId.HasValue == true)
                    {
                        _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId = new ReportFilterDocTypeField();
                        _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId", _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId);
                        _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId.Query.Where(_UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId.Query.Id == this.ReportFilterDocTypeFieldId);
                        _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId.Query.Load();
                    }
                }

                return _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId;
            }

            set
            {
                this.RemovePreSave("UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId");


                // Evaluated before the field changes, so assigning the same parent again sends no
                // PropertyChanged.
                bool changed = _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId != value;

                if (value == null)
                {
                    this.ReportFilterDocTypeFieldId = null;
                    _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId = null;
                }
                else
                {
                    // A parent that is not yet saved may supply an unset Id here; the pre-save
                    // step copies the Id again.
                    this.ReportFilterDocTypeFieldId = value.Id;
                    _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId = value;
                    this.SetPreSave("UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId", _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId);
                }
                
                if (changed)
                {
                    this.OnPropertyChanged("UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId");
                }
            }
        }

        #region Foreign Keys
        /// <summary>
        /// Empty, because matches have no child collections of their own.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
            return props;
        }
        #endregion

        #region Pre/Post Save Functions
        /// <summary>
        /// For a row that is not deleted, a cached parent overrides ReportFilterDocTypeFieldId with
        /// the parent's current Id.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId != null)
            {
                this.ReportFilterDocTypeFieldId = _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId.Id;
            }
            
        }

        protected override void ApplyPostSaveKeys()
        {

        }

        protected override void ApplyPostOneSaveKeys()
        {

        }
        #endregion

		public ReportFilterDocTypeFieldMatch()
		{
		}

		public ReportFilterDocTypeFieldMatch(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
		{
			get
			{
				return ReportFilterDocTypeFieldMatchMetadata.Meta();
			}
		}

        protected override esReportFilterDocTypeFieldMatchQuery GetDynamicQuery()
        {
            if (this.query == null)
			{
				this.query = new ReportFilterDocTypeFieldMatchQuery();
				this.InitQuery(query);
			}
			return this.query;
        }		

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public ReportFilterDocTypeFieldMatchQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterDocTypeFieldMatchQuery();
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
		/// Switches to the caller's query, initialises it and loads through Query, which now
		/// returns that same object.
		/// </summary>
		public bool Load(ReportFilterDocTypeFieldMatchQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
