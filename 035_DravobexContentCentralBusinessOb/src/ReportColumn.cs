/*
 * Describes one column of a report template. Its kind is stored as text in Type and read back
 * through TypeEnum, while SystemFieldTypeKey, SegmentTypeKey and ReportTypeKey name the specific
 * item for each kind. Details turns those keys into a display label. It picks an enum family by
 * TypeEnum and, for report-type columns, by the in-memory ReportType, which must be set first. Two
 * lazily loaded parents, the doc type field and the report template, are registered with
 * SetPreSave. ApplyPreSaveKeys copies their ids into the foreign keys before a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery.Sql;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportColumn : esReportColumn
	{
        #region Helpers
        /// <summary>
        /// Enum.Parse is case-sensitive here and also accepts numeric text. A null, empty or
        /// unknown Type is caught and read as ReportType, so a column with bad data falls into the
        /// ReportType branch of Details.
        /// </summary>
        public ReportTemplate.ReportColumnType TypeEnum
        {
            get
            {
                ReportTemplate.ReportColumnType t;
                try
                {
                    t = (ReportTemplate.ReportColumnType)
                        Enum.Parse(typeof(ReportTemplate.ReportColumnType), this.Type);
                }
                catch
                {
                    return ReportTemplate.ReportColumnType.ReportType;
                }

                return t;
            }
            // Stores the enum member's name, which the getter parses back.
            set
            {
                this.Type = value.ToString();
                return;
            }
        }

        /// <summary>
        /// Null for every column whose TypeEnum is not SystemField. For SystemField the parse is
        /// unguarded, so a missing or unknown key throws instead of returning null.
        /// </summary>
        public ReportTemplate.ReportColumnSystemField? SystemFieldTypeKeyEnum
        {
            get
            {
                if (TypeEnum == ReportTemplate.ReportColumnType.SystemField)
                {
                    ReportTemplate.ReportColumnSystemField t = (ReportTemplate.ReportColumnSystemField)
                        Enum.Parse(typeof(ReportTemplate.ReportColumnSystemField), this.SystemFieldTypeKey);
                    return t;
                }
                else
                {
                    return null;
                }
            }
            // Assigning null stores an empty string, because ToString on an empty nullable returns
            // "".
            set
            {
                this.SystemFieldTypeKey = value.ToString();
                return;
            }
        }

        /// <summary>
        /// Same pattern as SystemFieldTypeKeyEnum: null unless TypeEnum is Segment, and an
        /// unparsable SegmentTypeKey throws.
        /// </summary>
        public ReportTemplate.ReportSegmentType? SegmentTypeKeyEnum
        {
            get
            {
                if (TypeEnum == ReportTemplate.ReportColumnType.Segment)
                {
                    ReportTemplate.ReportSegmentType t = (ReportTemplate.ReportSegmentType)
                        Enum.Parse(typeof(ReportTemplate.ReportSegmentType), this.SegmentTypeKey);
                    return t;
                }
                else
                {
                    return null;
                }
            }
            // A null value is stored as an empty string.
            set
            {
                this.SegmentTypeKey = value.ToString();
                return;
            }
        }
        #endregion

        /// <summary>
        /// A plain field, not one of the entity's column accessors. It holds the enum's zero value
        /// until a caller sets it, and it decides which key enum Details uses to parse
        /// ReportTypeKey.
        /// </summary>
        private ReportTemplate.ReportType _ReportType;
        public ReportTemplate.ReportType ReportType
        {
            get { return _ReportType; }
            set { _ReportType = value; }
        }
        /// <summary>
        /// Fallback text, returned only when Details finds no computed label.
        /// </summary>
        string _Details = "";
        public string Details
        {
            // Each branch parses a stored key and localises it. The DocTypeField, SystemField and
            // Segment branches always return. The two report-type branches return only for the six
            // listed report types and otherwise fall through to _Details.
            get
            {
                string desc = "";
                switch (TypeEnum)
                {
                    case ReportTemplate.ReportColumnType.DocTypeField:
                        // A column matched by name shows the localized label plus the name and
                        // does not load the parent. Otherwise DocTypeFieldId must be set, because
                        // the parent is dereferenced without a null check.
                        if (!string.IsNullOrEmpty(DocTypeFieldName))
                        {
                            return LocalizedResources.SR_LikeNamedFieldColonSpace + DocTypeFieldName;
                        }
                        else if (this.UpToDocTypeFieldByDocTypeFieldId.GlobalDocTypeFieldId != null)
                        {
                            // Built as catalog::doc type::field, for example
                            // "Finance::Invoice::Total". The catalog is reached through two more
                            // lazy parent loads.
                            return UpToDocTypeFieldByDocTypeFieldId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name
                                + "::" + UpToDocTypeFieldByDocTypeFieldId.UpToDocTypeByDocTypeId.Name
                                + "::" + UpToDocTypeFieldByDocTypeFieldId.Name;
                        }
                        else
                        {
                            // Reached when GlobalDocTypeFieldId is null.
                            return LocalizedResources.SR_GlobalFieldColonSpace + UpToDocTypeFieldByDocTypeFieldId.Name;
                        }
                    case ReportTemplate.ReportColumnType.SystemField:
                        // The cast never sees a null here, because SystemFieldTypeKeyEnum either
                        // parses or throws when TypeEnum is SystemField.
                        return ((ReportTemplate.ReportColumnSystemField)this.SystemFieldTypeKeyEnum).ToLocalizedString<ReportTemplate.ReportColumnSystemField>();
                    case ReportTemplate.ReportColumnType.Segment:
                        desc = ((ReportTemplate.ReportSegmentType)this.SegmentTypeKeyEnum).ToLocalizedString<ReportTemplate.ReportSegmentType>();
                        // Only doc-type-field segments get the field name appended, giving
                        // "<segment label> - <field name>". Without a DocTypeFieldId the segment
                        // label stands alone.
                        if (this.SegmentTypeKeyEnum == ReportTemplate.ReportSegmentType.DocTypeField)
                        {
                            if (DocTypeFieldId != null)
                            {
                                desc += " - " + this.UpToDocTypeFieldByDocTypeFieldId.Name;
                            }
                        }
                        return desc;
                    // ReportTypeKey is parsed with the TypeRequired enum that matches ReportType.
                    // An unparsable key throws.
                    case ReportTemplate.ReportColumnType.ReportTypeRequired:
                        switch (this.ReportType)
                        {
                            case ReportTemplate.ReportType.ApprovalProcessDocuments:
                                return ((ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired>();
                            case ReportTemplate.ReportType.WorkQueueDocuments:
                                return ((ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired>();
                            case ReportTemplate.ReportType.CapturedDocuments:
                                return ((ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired>();
                            case ReportTemplate.ReportType.CapturedPages:
                                return ((ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired>();
                            case ReportTemplate.ReportType.Documents:
                                return ((ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired>();
                            case ReportTemplate.ReportType.IncompletePackets:
                                return ((ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired>();
                        }
                        // A report type with no case here ends up returning _Details.
                        break;
                    case ReportTemplate.ReportColumnType.ReportType:
                        switch (this.ReportType)
                        {
                            case ReportTemplate.ReportType.ApprovalProcessDocuments:
                                desc = ((ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType>();
                                // Only approval-process columns carry a stage. Stage 2, for
                                // example, yields "<label>; <Stage text> 2".
                                if (this.ApprovalProcessStage != null)
                                {
                                    desc += "; " + LocalizedResources.SR_Stage + " " + this.ApprovalProcessStage.Value.ToString();
                                }
                                return desc;
                            case ReportTemplate.ReportType.WorkQueueDocuments:
                                return ((ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType>();
                            case ReportTemplate.ReportType.CapturedDocuments:
                                return ((ReportTemplate.ReportColumnReportTypeDocumentsCapturedType)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedType), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeDocumentsCapturedType>();
                            case ReportTemplate.ReportType.CapturedPages:
                                return ((ReportTemplate.ReportColumnReportTypePagesCapturedType)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedType), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypePagesCapturedType>();
                            case ReportTemplate.ReportType.Documents:
                                return ((ReportTemplate.ReportColumnReportTypeDocumentsType)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsType), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeDocumentsType>();
                            case ReportTemplate.ReportType.IncompletePackets:
                                return ((ReportTemplate.ReportColumnReportTypeIncompletePacketsType)
                                    Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsType), this.ReportTypeKey)).ToLocalizedString<ReportTemplate.ReportColumnReportTypeIncompletePacketsType>();
                        }
                        break;
                }
                return _Details;
            }
            // Setting this changes nothing for columns whose branch computes a label.
            set { _Details = value; }
        }

        #region ADDITIONAL ConstraintHelper Properties
        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            // One load attempt on first read, on the same named connection. The result is cached
            // even if no row matched, and the getter returns null while DocTypeFieldId is null.
            get
            {
                if (this._UpToDocTypeFieldByDocTypeFieldId == null
                    && DocTypeFieldId != null)
                {
                    this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                    this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
                    this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
                    this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                }

                return this._UpToDocTypeFieldByDocTypeFieldId;
            }
            
            // Writes DocTypeFieldId at once, so the key matches before any save. PropertyChanged
            // fires only when != finds the new value different from the cached one.
            set
            {
                this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

                bool changed = this._UpToDocTypeFieldByDocTypeFieldId != value;

                if (value == null)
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

        #region ADDITIONAL ConstraintHelper Properties
        [System.Xml.Serialization.XmlIgnore]
        public ReportTemplate UpToReportTemplateByReportTemplateId
        {
            // Loads the owning template by ReportTemplateId once and caches it, in the same way as
            // the doc type field parent.
            get
            {
                if (this._UpToReportTemplateByReportTemplateId == null
                    && ReportTemplateId != null)
                {
                    this._UpToReportTemplateByReportTemplateId = new ReportTemplate();
                    this._UpToReportTemplateByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToReportTemplateByReportTemplateId", this._UpToReportTemplateByReportTemplateId);
                    this._UpToReportTemplateByReportTemplateId.Query.Where(this._UpToReportTemplateByReportTemplateId.Query.Id == this.ReportTemplateId);
                    this._UpToReportTemplateByReportTemplateId.Query.Load();
                }

                return this._UpToReportTemplateByReportTemplateId;
            }
            
            // Keeps ReportTemplateId in step with the assigned template, and clears both on null.
            set
            {
                this.RemovePreSave("UpToReportTemplateByReportTemplateId");

                bool changed = this._UpToReportTemplateByReportTemplateId != value;

                if (value == null)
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
        #endregion

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		/// <summary>
		/// Reads each cached parent's Id again just before saving. A parent whose Id changed after
		/// it was linked still ends up in the foreign key. Deleted entities are left alone.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToReportTemplateByReportTemplateId != null)
			{
				this.ReportTemplateId = this._UpToReportTemplateByReportTemplateId.Id;
			}
		}
		
	
		
		
		
		
		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}
		
		
        public ReportColumn()
        {
        }
		
        public ReportColumn(DataRow row) : base(row)
        {
        }
		
		
		
		override protected IMetadata Meta
		{
			get
			{
				return ReportColumnMetadata.Meta();
			}
		}
		
		/// <summary>
		/// Shares the query field with Query and creates it on first need.
		/// </summary>
		override protected esReportColumnQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ReportColumnQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}		
		
		[BrowsableAttribute( false )]
		public ReportColumnQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportColumnQuery();
					base.InitQuery(this.query);
				}
				
				return this.query;
			}
		}
				
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// The passed query becomes the stored one before loading, so Query returns it afterwards.
		/// </summary>
		public bool Load(ReportColumnQuery query)
		{
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		
		private ReportColumnQuery query;
	}
}
