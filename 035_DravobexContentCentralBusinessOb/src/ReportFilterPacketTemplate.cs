/*
 * Gives a report filter packet template row lazily loaded links to its parent PacketTemplate and
 * ReportTemplate, plus the query plumbing for loading it. Each link getter fetches the parent by
 * its foreign key on first use, on the same named connection, and caches it; each setter keeps the
 * cached parent and the foreign key column in step. Both paths register the parent under the
 * property name with SetPreSave, and ApplyPreSaveKeys later copies each cached parent's Id back
 * into its foreign key before a save of a row that is not deleted.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterPacketTemplate : esReportFilterPacketTemplate
	{
		#region Navigation Properties
		
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			get
			{
				// Loads only once, and only when a key is set; with a null PacketTemplateId and
				// nothing cached the getter returns null.
				if (this._UpToPacketTemplateByPacketTemplateId == null
					&& PacketTemplateId != null					)
					{
						this._UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
						// Copying the connection name makes the parent load from the same database
						// as this row.
						this._UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
						this._UpToPacketTemplateByPacketTemplateId.Query.Where(this._UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
						this._UpToPacketTemplateByPacketTemplateId.Query.Load();
					}
			
				return this._UpToPacketTemplateByPacketTemplateId;
			}
			
			set
			{
				// The earlier registration is dropped first, so a replaced parent is no longer
				// tracked under this name.
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");
				
				// Compared before the field changes, so change notification fires only when a
				// different object, or null in place of one, is assigned.
				bool changed = !object.ReferenceEquals(this._UpToPacketTemplateByPacketTemplateId, value);

				if (value == null)
				{
					// Assigning null clears both the foreign key and the cached parent.
					this.PacketTemplateId = null;
					this._UpToPacketTemplateByPacketTemplateId = null;
				}
				else
				{
					this.PacketTemplateId = value.Id;
					this._UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
				}
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				// Same lazy pattern as the packet template link, keyed on ReportTemplateId.
				if (this._UpToReportTemplateByReportTemplateId == null
					&& ReportTemplateId != null					)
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
				
				bool changed = !object.ReferenceEquals(this._UpToReportTemplateByReportTemplateId, value);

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
		
		#region Collection Properties
		#endregion
		#region Derived Properties
		#endregion
		#region Protected Methods
		
		/// <summary>
		/// Returns an empty list because this entity exposes no child collections.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
		
			return props;
		}

		override protected void ApplyPreSaveKeys()
		{
			// Takes each parent's Id at save time rather than at link time, so an Id the parent
			// gets after being linked still reaches this row; deleted rows keep their keys
			// untouched.
			if(!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToReportTemplateByReportTemplateId != null)
			{
				this.ReportTemplateId = this._UpToReportTemplateByReportTemplateId.Id;
			}
		}
		
		override protected void ApplyPostSaveKeys()
		{
		}
		
		override protected void ApplyPostOneSaveKeys()
		{
		}		
		#endregion

		#region Deep Loading Methods

		#endregion

		#region Constructors
		
		///<summary>
		/// Default constructor for the ReportFilterPacketTemplate object.
		///</summary>
		public ReportFilterPacketTemplate()
		{
		}
		
		///<summary>
		/// Constructor which will load the ReportFilterPacketTemplate object from a DataRow.
		///</summary>
		public ReportFilterPacketTemplate(DataRow row) : base(row)
		{
		}
		#endregion
		
		#region QueryByIndex
		
		#endregion
		
		#region esDefault
		
		protected override IMetadata Meta
		{
			get { return ReportFilterPacketTemplateMetadata.Meta(); }
		}
		
		protected override esReportFilterPacketTemplateQuery GetDynamicQuery()
		{
			if (null == query)
			{
				query = new ReportFilterPacketTemplateQuery();
				this.InitQuery(query);
			}
			return query;
		}
		#endregion
		
		[BrowsableAttribute( false )]
		public ReportFilterPacketTemplateQuery Query
		{
			get
			{
				if (null == query)
				{
					query = new ReportFilterPacketTemplateQuery();
					this.InitQuery(query);
				}
			
				return query;
			}
		}
		
		/// <summary>
		/// The next Query access then starts from a new query without earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			query = null;
		}
		
		
		/// <summary>
		/// The caller's query replaces the cached one and is initialised for this entity before
		/// loading.
		/// </summary>
		public bool Load(ReportFilterPacketTemplateQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		private ReportFilterPacketTemplateQuery query;		
	}
}
