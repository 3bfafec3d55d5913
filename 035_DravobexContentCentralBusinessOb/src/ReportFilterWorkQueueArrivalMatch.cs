/*
 * EntitySpaces entity with a lazily loaded link to its parent ReportFilterWorkQueueArrival through
 * ReportFilterWorkQueueArrivalId. The parent property keeps the cached parent and the foreign key
 * in step, and it registers the parent under a pre-save name. ApplyPreSaveKeys copies the parent's
 * Id back into the key just before saving. Query access uses one lazily created query field, the
 * same pattern as the collection classes.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterWorkQueueArrivalMatch : esReportFilterWorkQueueArrivalMatch
	{
		private ReportFilterWorkQueueArrivalMatchQuery query;

		#region Parents

		[System.Xml.Serialization.XmlIgnore]
		public ReportFilterWorkQueueArrival UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId
		{
			get
			{
				// Loads only on first access and only when the key is set. The parent reuses this
				// entity's connection name so it reads the same database. If no row matches, the
				// empty new entity is still cached and returned, so later reads do not query again
				// until the setter replaces it.
				if(this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId == null && ReportFilterWorkQueueArrivalId != null)
				{
					this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId = new ReportFilterWorkQueueArrival();
					this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId", this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId);
					this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId.Query.Where(this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId.Query.Id == this.ReportFilterWorkQueueArrivalId);
					this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId.Query.Load();
				}

				return this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId;
			}
			
			set
			{
				// Drops the old pre-save registration first, so a replaced parent is no longer
				// tied to this entity's save.
				this.RemovePreSave("UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId");

				// This is a reference comparison. Assigning the same object again still rewrites
				// the key but raises no PropertyChanged.
				bool changed = this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId != value;

				if(value == null)
				{
					this.ReportFilterWorkQueueArrivalId = null;
					this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId = null;
				}
				else
				{
					// Copies value.Id now. If the parent has no Id yet, ApplyPreSaveKeys fills it
					// in at save time from the registered parent.
					this.ReportFilterWorkQueueArrivalId = value.Id;
					this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId = value;
					this.SetPreSave("UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId", this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId");
				}
			}
		}
		#endregion
		

		#region Foreign Key Properties

		/// <summary>
		/// Returns an empty list, so no child collections are offered as hierarchical properties.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			return props;
		}
		
		override protected void ApplyPreSaveKeys()
		{
			// Skipped for deleted entities. Otherwise a loaded or assigned parent's Id overrides
			// any key that was set directly.
			if(!this.es.IsDeleted && this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId != null)
			{
				this.ReportFilterWorkQueueArrivalId = this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId.Id;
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

		
		public ReportFilterWorkQueueArrivalMatch()
		{			
		}
	
		public ReportFilterWorkQueueArrivalMatch(DataRow row) : base(row)
		{		
		}

		#region Query Logic
		protected override IMetadata Meta
		{
			get { return ReportFilterWorkQueueArrivalMatchMetadata.Meta(); }
		}

		protected override esReportFilterWorkQueueArrivalMatchQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ReportFilterWorkQueueArrivalMatchQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion
		
		#region Ad Hoc Query Source 
		[System.ComponentModel.Browsable(false)]
		public ReportFilterWorkQueueArrivalMatchQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportFilterWorkQueueArrivalMatchQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		} 
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ReportFilterWorkQueueArrivalMatchQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
