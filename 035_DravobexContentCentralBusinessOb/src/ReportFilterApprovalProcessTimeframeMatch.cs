/*
 * Wraps one match row that points at a parent timeframe through
 * ReportFilterApprovalProcessTimeframeId. The parent loads lazily on first read and is cached. Its
 * setter keeps the cached object and the key column in step, and ApplyPreSaveKeys copies the
 * parent's current Id into the key before save. The timeframe's ApplyPostSaveKeys also fills this
 * key for added matches, so either side can supply it. Query, GetDynamicQuery and Load share one
 * query field.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessTimeframeMatch : esReportFilterApprovalProcessTimeframeMatch
	{
		[System.Xml.Serialization.XmlIgnore]
		public ReportFilterApprovalProcessTimeframe UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId
		{
			get
			{
				// Loads only when no parent is cached and the key is set; a null key returns null.
				// Because the Load result is unchecked, the new object is cached even when no row
				// matched.
				if(this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId == null && ReportFilterApprovalProcessTimeframeId != null)
				{
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId = new ReportFilterApprovalProcessTimeframe();
					// Uses the same named connection as this row.
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId", this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId);
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId.Query.Where(this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId.Query.Id == this.ReportFilterApprovalProcessTimeframeId);
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId.Query.Load();
				}

				return this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId;
			}
			
			set
			{
				this.RemovePreSave("UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId");
				

				// Compared before anything is overwritten, so assigning the already cached parent
				// again raises no notification.
				bool changed = this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId != value;

				// Null clears the key and the cache. Otherwise the key takes value.Id and the
				// parent is registered for pre-save again, since that registration was removed
				// above.
				if(value == null)
				{
					this.ReportFilterApprovalProcessTimeframeId = null;
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId = null;
				}
				else
				{
					this.ReportFilterApprovalProcessTimeframeId = value.Id;
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId = value;
					this.SetPreSave("UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId", this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId");
				}
			}
		}
		

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// There are no child collections, so the hierarchy list is empty.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted rows. The cached parent's Id is read again here, so a change to
			// it since the setter ran is picked up.
			if(!this.es.IsDeleted && this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId != null)
			{
				this.ReportFilterApprovalProcessTimeframeId = this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId.Id;
			}
		}
		
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}


		public ReportFilterApprovalProcessTimeframeMatch()
		{
		}

		public ReportFilterApprovalProcessTimeframeMatch(System.Data.DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return ReportFilterApprovalProcessTimeframeMatchMetadata.Meta(); }
		}

		protected override esReportFilterApprovalProcessTimeframeMatchQuery GetDynamicQuery()
		{
			// Creates and initializes the same field Query uses, so both return one query object
			// until QueryReset clears it.
			if(this.query == null)
			{
				this.query = new ReportFilterApprovalProcessTimeframeMatchQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public ReportFilterApprovalProcessTimeframeMatchQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportFilterApprovalProcessTimeframeMatchQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(ReportFilterApprovalProcessTimeframeMatchQuery query)
		{
			// Swaps in the caller's query, initializes it and loads through it; the Query getter
			// then returns this object.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		
		
		private ReportFilterApprovalProcessTimeframeMatchQuery query;		
	}
}
