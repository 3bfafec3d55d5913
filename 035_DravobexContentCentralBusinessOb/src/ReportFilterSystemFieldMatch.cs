/*
 * Entity for one match row under a ReportFilterSystemField, built on the EntitySpaces base entity.
 * Its only relation is up to the parent field. The getter loads that parent on first access by
 * ReportFilterSystemFieldId, and the setter keeps the key and the cached parent in step.
 * ApplyPreSaveKeys copies the parent's Id into the key before a save. It has no child collections,
 * so GetHierarchicalProperties returns an empty list. Query, GetDynamicQuery and Load share one
 * query field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ReportFilterSystemFieldMatch : esReportFilterSystemFieldMatch
	{
		/// <summary>
		/// Maps to ReportFilterSystemField.Id
		/// </summary>
		[XmlIgnore]
		public ReportFilterSystemField UpToReportFilterSystemFieldByReportFilterSystemFieldId
		{
			get
			{
				// Loads only when nothing is cached and ReportFilterSystemFieldId is set. It first
				// copies the connection name and registers the parent with SetPreSave; a null key
				// returns null.
				if(this._UpToReportFilterSystemFieldByReportFilterSystemFieldId == null
					&& ReportFilterSystemFieldId != null					)
				{
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId = new ReportFilterSystemField();
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToReportFilterSystemFieldByReportFilterSystemFieldId", this._UpToReportFilterSystemFieldByReportFilterSystemFieldId);
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId.Query.Where(this._UpToReportFilterSystemFieldByReportFilterSystemFieldId.Query.Id == this.ReportFilterSystemFieldId);
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId.Query.Load();
				}
				
				return this._UpToReportFilterSystemFieldByReportFilterSystemFieldId;
			}
			
			set
			{
				// Clears the old registration first. A null value clears both the key and the
				// cache; otherwise the key takes value.Id and the new parent is registered.
				// PropertyChanged fires only when the instance differs from the cached one.
				this.RemovePreSave("UpToReportFilterSystemFieldByReportFilterSystemFieldId");
				
				bool changed = this._UpToReportFilterSystemFieldByReportFilterSystemFieldId != value;

				if(value == null)
				{
					this.ReportFilterSystemFieldId = null;
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId = null;
				}
				else
				{
					this.ReportFilterSystemFieldId = value.Id;
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId = value;
					this.SetPreSave("UpToReportFilterSystemFieldByReportFilterSystemFieldId", this._UpToReportFilterSystemFieldByReportFilterSystemFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToReportFilterSystemFieldByReportFilterSystemFieldId");
				}
			}
		}

		#region Extra Relationship Properties
		// Some tables don't have references and only ther tables reference them. 
		// That being the case the __hierarchicalProperties cannot get populated
		// in the generated base classes.   This fragment overides the property
		// generatedin the base class to provide late loaded Collections.

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		#endregion

	
		override protected void ApplyPreSaveKeys()
		{
			// Deleted rows keep their key. Otherwise the cached parent's current Id is copied, so
			// a parent that got its Id after it was assigned still links up.
			if(!this.es.IsDeleted && this._UpToReportFilterSystemFieldByReportFilterSystemFieldId != null)
			{
				this.ReportFilterSystemFieldId = this._UpToReportFilterSystemFieldByReportFilterSystemFieldId.Id;
			}
		}
		
		override protected void ApplyPostSaveKeys()
		{		
		}
		
		override protected void ApplyPostOneSaveKeys()
		{
		}
		
		#region Constructors
		
		/// <summary>
		/// 	Used by QueryReader and related methods.
		/// </summary>
		public ReportFilterSystemFieldMatch(DataRow row) : base(row) {}
		
		public ReportFilterSystemFieldMatch() 
		{
		}

		protected override IMetadata Meta => ReportFilterSystemFieldMatchMetadata.Meta();
		#endregion
		
	protected override esReportFilterSystemFieldMatchQuery GetDynamicQuery()
	{
		if (this.query == null)
		{
			this.query = new ReportFilterSystemFieldMatchQuery();
			this.InitQuery(query);
		}

		return this.query;
	}		

	[Browsable(false)]
	public ReportFilterSystemFieldMatchQuery Query
	{
		get
		{
			if (this.query == null)
			{
				this.query = new ReportFilterSystemFieldMatchQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
	}

	/// <summary>
	/// Dropping the cached query makes the next access build a fresh one without earlier
	/// conditions.
	/// </summary>
	public void QueryReset()
	{
		this.query = null;
	}

	/// <summary>
	/// The caller's query replaces the cached one before loading, so later Query calls return it.
	/// </summary>
	public bool Load(ReportFilterSystemFieldMatchQuery query)
	{
		this.query = query;
		this.InitQuery(this.query);
		return this.Query.Load();
	}
	
		private ReportFilterSystemFieldMatchQuery query;
	
	}
}
