/*
 * EntitySpaces entity for one segment of a report template, with lazily loaded ReportTemplate and
 * DocTypeField parents. TypeEnum turns the stored Type string into a
 * ReportTemplate.ReportSegmentType. Details uses that value to choose between the linked field's
 * Name and a locally held string. Each parent property keeps its cached object and foreign key in
 * step and registers the parent for pre-save. ApplyPreSaveKeys then copies both parents' Ids into
 * their keys before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportSegment : esReportSegment
	{

        public ReportTemplate.ReportSegmentType TypeEnum
        {
            get
            {
                ReportTemplate.ReportSegmentType retVal;
                // Enum.Parse is case-sensitive here and also accepts a numeric string. Any
                // failure, including a null or unknown Type, falls back to Catalog. For example,
                // Type "DocTypeField" gives DocTypeField, while "doctypefield" gives Catalog.
                try
                {
                    retVal = (ReportTemplate.ReportSegmentType)
                        Enum.Parse(typeof(ReportTemplate.ReportSegmentType), Type);
                }
                catch (Exception)
                {
                    return ReportTemplate.ReportSegmentType.Catalog;
                }

                return retVal;
            }
            // Stores the member name, so reading the value back parses it exactly.
            set { Type = value.ToString(); }
        }

        /// <summary>
        /// Starts empty, so Details never returns null for a non-field segment unless null is
        /// assigned.
        /// </summary>
        private string _Details = "";
        public string Details
        {
            get
            {
                // For DocTypeField segments the value comes from the linked field and may trigger
                // its lazy load. With no DocTypeFieldId the parent is null and the Name access
                // throws NullReferenceException. A value set on such a segment is kept in _Details
                // but is not returned while the type stays DocTypeField.
                switch (TypeEnum)
                {
                    case ReportTemplate.ReportSegmentType.DocTypeField:
                        return UpToDocTypeFieldByDocTypeFieldId.Name;
                    default:
                        return _Details;
                }

            }
            set
            {
                _Details = value;
            }
        }

		#region Parents

		[System.Xml.Serialization.XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				// Loads on first access, and only when ReportTemplateId is set, using this
				// entity's connection name. An unmatched key still leaves the empty new entity
				// cached and returned.
				if(this._UpToReportTemplateByReportTemplateId == null && ReportTemplateId != null)
				{
					this._UpToReportTemplateByReportTemplateId = new ReportTemplate();
					this._UpToReportTemplateByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToReportTemplateByReportTemplateId", this._UpToReportTemplateByReportTemplateId);
					this._UpToReportTemplateByReportTemplateId.Query.Where(this._UpToReportTemplateByReportTemplateId.Query.Id == this.ReportTemplateId);
					this._UpToReportTemplateByReportTemplateId.Query.Load();
				}
				
				return this._UpToReportTemplateByReportTemplateId;
			}
			
			set
			{
				// The old registration is removed before any new one, so a replaced template is
				// not saved along with this segment.
				this.RemovePreSave("UpToReportTemplateByReportTemplateId");

				// Reference inequality decides whether PropertyChanged is raised.
				bool changed = this._UpToReportTemplateByReportTemplateId != value;

				if(value == null)
				{
					this.ReportTemplateId = null;
					this._UpToReportTemplateByReportTemplateId = null;
				}
				else
				{
					this.ReportTemplateId = value.Id;
					this._UpToReportTemplateByReportTemplateId = value;
					this.SetPreSave("UpToReportTemplateByReportTemplateId", this._UpToReportTemplateByReportTemplateId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
				}
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
			get
			{
				// Uses the same lazy pattern as the template parent, keyed by DocTypeFieldId.
				// Details reads this property for DocTypeField segments.
				if(this._UpToDocTypeFieldByDocTypeFieldId == null && DocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

				bool changed = this._UpToDocTypeFieldByDocTypeFieldId != value;

				if(value == null)
				{
					this.DocTypeFieldId = null;
					this._UpToDocTypeFieldByDocTypeFieldId = null;
				}
				else
				{
					this.DocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				}
			}
		}
		#endregion
		

		#region Foreign Key Properties

		/// <summary>
		/// Returns an empty list, so the segment exposes no child collections.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			return props;
		}
		
		override protected void ApplyPreSaveKeys()
		{
			// Both keys are refreshed from their cached parents independently, and only for
			// entities not marked deleted. A parent assigned before its own Id was set therefore
			// still yields the right key at save time.
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null			)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToReportTemplateByReportTemplateId != null)
			{
				this.ReportTemplateId = this._UpToReportTemplateByReportTemplateId.Id;
			}
		}

		#endregion

		#region Foreign Key Cascade Delete Preparations

		override protected void ApplyPostSaveKeys()
		{
		}
		
		override protected void ApplyPostOneSaveKeys()
		{
		}
		
		#endregion

		
		public ReportSegment()
		{			
		}
	
		public ReportSegment(DataRow row) : base(row)
		{		
		}

		#region Query Logic
		protected override IMetadata Meta
		{
			get { return ReportSegmentMetadata.Meta(); }
		}

		protected override esReportSegmentQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportSegmentQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion
		
		#region Ad Hoc Query Source 
		[System.ComponentModel.Browsable(false)]
		public ReportSegmentQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportSegmentQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		} 
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportSegmentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		private ReportSegmentQuery query;
	}
}
