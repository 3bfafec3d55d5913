/*
 * Wraps one timeframe row that points at a report template and owns a collection of match rows.
 * The string key column is exposed as an enum with a fallback, the parent template loads lazily on
 * first read, and the match collection loads lazily by this row's Id. Saving runs in two phases:
 * ApplyPreSaveKeys copies the template's Id into ReportTemplateId, and ApplyPostSaveKeys stamps
 * this row's Id onto match rows still flagged as added. Query, GetDynamicQuery and Load share one
 * query field.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterApprovalProcessTimeframe : esReportFilterApprovalProcessTimeframe
	{
		public ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType APTimeFrameKeyEnum
        {
            get
            {
                try
                {
                    // A stored key that is null, empty or names no member makes Enum.Parse throw,
                    // and the key is then read as Active. Parsing is case-sensitive, so a
                    // differently cased name also falls back. A numeric string parses to that
                    // number even when no member has it.
                    return (ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType), this.ApprovalProcessTimeframeKey);
                }
                catch
                {
                    return ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType.Active;
                }
            }
            set
            {
                // Stores the member name from ToString, which Enum.Parse in the getter reads back
                // to the same value.
                this.ApprovalProcessTimeframeKey = value.ToString();
            }
        }

		[System.Xml.Serialization.XmlIgnore]
		public ReportFilterApprovalProcessTimeframeMatchCollection ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId
		{
			get
			{
				// Created once and cached. When Id is still null, the collection stays empty and
				// is not queried, and it is not reloaded later once an Id exists.
				if(this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId == null)
				{
					this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId = new ReportFilterApprovalProcessTimeframeMatchCollection();
					this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId", this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId);
				
					if(this.Id != null)
					{
						this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.Query.Where(this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.Query.ReportFilterApprovalProcessTimeframeId == this.Id);
						this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId.fks.Add("ReportFilterApprovalProcessTimeframeId", this.Id);
					}
				}

				return this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId;
			}
			
			set 
			{ 
				// Only null is accepted. It drops the cached collection and its post-save
				// registration, so the next read builds and loads a fresh one. When nothing is
				// cached, the setter does nothing and raises no notification.
				if(value != null) throw new Exception("'value' Must be null"); 
			
				if(this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId != null) 
				{ 
					this.RemovePostSave("ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId"); 
					this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId = null;
					
					this.OnPropertyChanged("ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId"); 
				} 
			} 			
			
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				// Loads only when nothing is cached and ReportTemplateId is set. The Load result
				// is unchecked, so the object is cached whether or not a row matched.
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
				

				// Compared before the fields change. Null clears the key and the cache; otherwise
				// the key takes value.Id and the object is registered for pre-save again.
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
			// One descriptor exposes the match collection, with a new match entity passed as its
			// item.
			props.Add(new esPropertyDescriptor(this, "ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId", typeof(ReportFilterApprovalProcessTimeframeMatchCollection), new ReportFilterApprovalProcessTimeframeMatch()));
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped; otherwise the cached template's current Id is copied into
			// ReportTemplateId.
			if(!this.es.IsDeleted && this._UpToReportTemplateByReportTemplateId != null)
			{
				this.ReportTemplateId = this._UpToReportTemplateByReportTemplateId.Id;
			}
		}
		
		protected override void ApplyPostSaveKeys()
		{
			// Nothing happens unless the match collection was read at least once. Only rows
			// flagged IsAdded get this row's Id. For example, if two matches were added through
			// AddNew while Id was null, this loop sets both keys to the Id held at this point.
			if(this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId != null)
			{
				foreach(ReportFilterApprovalProcessTimeframeMatch obj in this._ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportFilterApprovalProcessTimeframeId = this.Id;
					}
				}
			}
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}


		public ReportFilterApprovalProcessTimeframe()
		{
		}

		public ReportFilterApprovalProcessTimeframe(System.Data.DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return ReportFilterApprovalProcessTimeframeMetadata.Meta(); }
		}

		protected override esReportFilterApprovalProcessTimeframeQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ReportFilterApprovalProcessTimeframeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public ReportFilterApprovalProcessTimeframeQuery Query
		{
			get
			{
				// Shares the field with GetDynamicQuery; QueryReset clears it, so the next read
				// builds a fresh, initialized query.
				if(this.query == null)
				{
					this.query = new ReportFilterApprovalProcessTimeframeQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(ReportFilterApprovalProcessTimeframeQuery query)
		{
			// Replaces the shared query and loads through it, since Query now returns this field.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		
		
		private ReportFilterApprovalProcessTimeframeMatchCollection _ReportFilterApprovalProcessTimeframeMatchCollectionByReportFilterApprovalProcessTimeframeId;
		private ReportFilterApprovalProcessTimeframeQuery query;		
	}
}
