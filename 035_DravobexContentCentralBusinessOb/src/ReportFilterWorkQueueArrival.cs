/*
 * Entity for one work-queue-arrival filter of a report template, built on the EntitySpaces base
 * entity. The stored WorkQueueArrivalKey string is exposed as an enum. The entity links up to its
 * ReportTemplate and down to its ReportFilterWorkQueueArrivalMatch rows, and both are loaded on
 * first access. Before a save, ApplyPreSaveKeys copies the template's Id into ReportTemplateId.
 * After a save, ApplyPostSaveKeys stamps this entity's Id on newly added match rows. Query,
 * GetDynamicQuery and Load share one query field.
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
	public class ReportFilterWorkQueueArrival : esReportFilterWorkQueueArrival
	{	
		#region WorkQueueArrivalKeyEnum Property
		
		public ReportTemplate.ReportFilterWorkQueueArrivalKeyType WorkQueueArrivalKeyEnum
		{
			get
			{
				ReportTemplate.ReportFilterWorkQueueArrivalKeyType result;
				
				// Enum.Parse is case-sensitive here. A null, empty or unknown WorkQueueArrivalKey
				// throws, and the catch returns ArrivalHour, so an unreadable key reads as
				// ArrivalHour.
				try
				{
					result = (ReportTemplate.ReportFilterWorkQueueArrivalKeyType) Enum.Parse(typeof(ReportTemplate.ReportFilterWorkQueueArrivalKeyType), this.WorkQueueArrivalKey);
				}
				catch
				{
					return ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour;
				}

				return result;
			}
			
			set
			{
				// Stores the member name for the getter to parse back; an enum value with no
				// defined name is stored as its number.
				this.WorkQueueArrivalKey = value.ToString();
			}
		}
		#endregion
		
		/// <summary>
		/// Maps to ReportFilterWorkQueueArrivalMatch.ReportFilterWorkQueueArrivalId
		/// </summary>
		[XmlIgnore]
		public ReportFilterWorkQueueArrivalMatchCollection ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId
		{
			get
			{
				// Built once and then cached. The new collection takes this entity's connection
				// name and is registered with SetPostSave under the property name, the same key
				// the setter removes.
				if(this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId == null)
				{
					this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId = new ReportFilterWorkQueueArrivalMatchCollection();
					this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId", this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId);
				
					// An entity without an Id gets an empty, unloaded collection; its added rows
					// get the key later in ApplyPostSaveKeys.
					if(this.Id.HasValue)
					{
						this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.Query.Where(this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.Query.ReportFilterWorkQueueArrivalId == this.Id);
						this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId.fks.Add("ReportFilterWorkQueueArrivalId", this.Id);
					}
				}

				return this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId;
			}
			
			set
			{
				// Only null is accepted, and any other value throws. Null drops the cached
				// collection and its post-save registration, so the next get builds and reloads
				// it.
				if (value != null) 		throw new Exception("'value' Must be null");
				if (this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId != null) 
				{
					this.RemovePostSave("ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId");
					this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId = null;
					this.OnPropertyChanged("ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId");
				}
			} 			
		}
		
		private ReportFilterWorkQueueArrivalMatchCollection _ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId;
		
		/// <summary>
		/// Maps to ReportTemplate.Id
		/// </summary>
		[XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				// Loads only when nothing is cached and ReportTemplateId is set; a null key
				// returns null. If no row matches, the new template object is still returned.
				if(this._UpToReportTemplateByReportTemplateId == null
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
				// Removes the old pre-save registration first, so only the newly assigned
				// template, if any, stays registered.
				this.RemovePreSave("UpToReportTemplateByReportTemplateId");
				
				// Compares references, so assigning the same instance again raises no
				// PropertyChanged.
				bool changed = this._UpToReportTemplateByReportTemplateId != value;

				if(value == null)
				{
					this.ReportTemplateId = null;
					this._UpToReportTemplateByReportTemplateId = null;
				}
				else
				{
					// The Id is copied when the template is assigned; ApplyPreSaveKeys copies it
					// again before saving, so an Id the template gets later is picked up.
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

		#region Extra Relationship Properties
		// Some tables don't have references and only ther tables reference them. 
		// That being the case the __hierarchicalProperties cannot get populated
		// in the generated base classes.   This fragment overides the property
		// generatedin the base class to provide late loaded Collections.

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			props.Add(new esPropertyDescriptor(this, "ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId", typeof(ReportFilterWorkQueueArrivalMatchCollection), new ReportFilterWorkQueueArrivalMatch()));

			return props;
		}
		#endregion

	
		override protected void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped. Otherwise the cached template's current Id overwrites
			// ReportTemplateId.
			if(!this.es.IsDeleted && this._UpToReportTemplateByReportTemplateId != null)
			{
				this.ReportTemplateId = this._UpToReportTemplateByReportTemplateId.Id;
			}
		}
		
		override protected void ApplyPostSaveKeys()
		{		
			if(this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId != null)
			{
				// Only rows with IsAdded set get this Id, and loaded rows keep theirs. Nothing
				// runs if the collection was never accessed.
				foreach(ReportFilterWorkQueueArrivalMatch obj in this._ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportFilterWorkQueueArrivalId = this.Id;
					}
				}
			}
		}
		
		override protected void ApplyPostOneSaveKeys()
		{
		}
		
		#region Constructors
		
		/// <summary>
		/// 	Used by QueryReader and related methods.
		/// </summary>
		public ReportFilterWorkQueueArrival(DataRow row) : base(row) {}
		
		public ReportFilterWorkQueueArrival() 
		{
		}

		protected override IMetadata Meta => ReportFilterWorkQueueArrivalMetadata.Meta();
		#endregion
		
	/// <summary>
	/// Shares the query field with Query, so the base class and callers work on the same query
	/// object.
	/// </summary>
	protected override esReportFilterWorkQueueArrivalQuery GetDynamicQuery()
	{
		if (this.query == null)
		{
			this.query = new ReportFilterWorkQueueArrivalQuery();
			this.InitQuery(query);
		}

		return this.query;
	}		

	[Browsable(false)]
	public ReportFilterWorkQueueArrivalQuery Query
	{
		get
		{
			if (this.query == null)
			{
				this.query = new ReportFilterWorkQueueArrivalQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
	}

	/// <summary>
	/// Clears the cached query, so the next access starts from a new one without earlier
	/// conditions.
	/// </summary>
	public void QueryReset()
	{
		this.query = null;
	}

	/// <summary>
	/// Replaces and initializes the cached query, then loads through Query, which now returns the
	/// caller's instance.
	/// </summary>
	public bool Load(ReportFilterWorkQueueArrivalQuery query)
	{
		this.query = query;
		this.InitQuery(this.query);
		return this.Query.Load();
	}
	
		private ReportFilterWorkQueueArrivalQuery query;
	
	}
}
