/*
 * Wraps one row that holds a report-template key and an approval-process key, adding a lazily
 * loaded parent object for each key and one cached query. Each parent getter loads the referenced
 * row on first read through that parent's own query, on the same named connection, and caches it.
 * Each setter keeps the cached object and its key column in step. Before a save, ApplyPreSaveKeys
 * copies each cached parent's current Id back into the key columns. Query, GetDynamicQuery and
 * Load all share the one query field, which QueryReset clears.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcess : esReportFilterApprovalProcess
	{
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				// Loads only when nothing is cached and ApprovalProcessId is set; a null key
				// returns null. The Load result is not checked, so the new object is cached and
				// returned whether or not a row matched. Once cached, it is not reloaded when
				// ApprovalProcessId is later changed directly.
				if(this._UpToApprovalProcessByApprovalProcessId == null && ApprovalProcessId != null)
				{
					this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Load();
				}

				return this._UpToApprovalProcessByApprovalProcessId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
				

				// Compared before the fields change, so reassigning the parent that is already
				// cached raises no change notification.
				bool changed = this._UpToApprovalProcessByApprovalProcessId != value;

				// Null clears both the key and the cache. Otherwise the key takes value.Id and the
				// object is registered for pre-save again, replacing the registration removed
				// above.
				if(value == null)
				{
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
				}
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				// Same lazy pattern as the approval-process parent: a null key gives null, and the
				// first read loads by Id and caches the result.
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
				this.RemovePreSave("UpToReportTemplateByReportTemplateId");
				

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
				
				if(changed)
				{
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
				}
			}
		}
		

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped. Otherwise each cached parent's Id is read here, so a
			// change to that Id since its setter ran is picked up.
			if(!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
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


		public ReportFilterApprovalProcess()
		{
		}

		public ReportFilterApprovalProcess(System.Data.DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return ReportFilterApprovalProcessMetadata.Meta(); }
		}

		protected override esReportFilterApprovalProcessQuery GetDynamicQuery()
		{
			// GetDynamicQuery and Query create and initialize the same field, so both return one
			// shared query object.
			if(this.query == null)
			{
				this.query = new ReportFilterApprovalProcessQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public ReportFilterApprovalProcessQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterApprovalProcessQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			// The next read of Query or GetDynamicQuery builds and initializes a fresh query.
			this.query = null;
		}


		public bool Load(ReportFilterApprovalProcessQuery query)
		{
			// Replaces the shared query with the caller's one and initializes it, then loads
			// through it, because Query now returns this non-null field.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		
		
		private ReportFilterApprovalProcessQuery query;		
	}
}
