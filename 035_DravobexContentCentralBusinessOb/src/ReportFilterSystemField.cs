/*
 * Entity for one system-field filter of a report template, built on the EntitySpaces base entity.
 * The stored SystemFieldKey string is exposed as an enum, and a data type is derived from that
 * enum. The entity links up to its ReportTemplate and down to its ReportFilterSystemFieldMatch
 * rows, and both are loaded on first access. Before a save, ApplyPreSaveKeys copies the template's
 * Id into ReportTemplateId. After a save, ApplyPostSaveKeys stamps this entity's Id on newly added
 * match rows.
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
	public class ReportFilterSystemField : esReportFilterSystemField
	{	
		#region SystemFieldKeyEnum Property
		
		public ReportTemplate.ReportFilterSystemFieldKeyType SystemFieldKeyEnum
		{
			get
			{
				ReportTemplate.ReportFilterSystemFieldKeyType result;
				
				// Enum.Parse is case-sensitive here. A null, empty or unknown key makes it throw,
				// and the catch returns DateCreated, so both a stored "datecreated" and a null key
				// read as DateCreated.
				try
				{
					result = (ReportTemplate.ReportFilterSystemFieldKeyType) Enum.Parse(typeof(ReportTemplate.ReportFilterSystemFieldKeyType), this.SystemFieldKey);
				}
				catch
				{
					return ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated;
				}

				return result;
			}
			
			set
			{
				// Stores the enum member name for the getter to parse back; an enum value with no
				// defined name is stored as its number.
				this.SystemFieldKey = value.ToString();
			}
		}
		#endregion
		
		#region DataTypeEnum Property
		
		public SystemFieldDataType DataTypeEnum
		{
			get
			{
				// Goes through SystemFieldKeyEnum, so an unparsable key falls back to DateCreated
				// and therefore yields Date.
				return SystemFieldDataTypeByKey(this.SystemFieldKeyEnum);
			}
		}

		public static SystemFieldDataType SystemFieldDataTypeByKey(
			ReportTemplate.ReportFilterSystemFieldKeyType systemFieldKey)
		{
			// Text is the default: DateCreated gives Date and every other key gives Text.
			var dataType = SystemFieldDataType.Text;

			// Make sure that if any more keys are added of a different data type that this method is
			// also updated!
			if (systemFieldKey == ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated)
				dataType = SystemFieldDataType.Date;

			return dataType;
		}
		#endregion
		
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.ReportFilterSystemFieldId
		/// </summary>
		[XmlIgnore]
		public ReportFilterSystemFieldMatchCollection ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId
		{
			get
			{
				// Built once and then cached. The new collection takes this entity's connection
				// name and is registered with SetPostSave under the property name, which is the
				// same key the setter removes.
				if(this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId == null)
				{
					this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId = new ReportFilterSystemFieldMatchCollection();
					this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId", this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId);
				
					// An entity without an Id gets an empty, unloaded collection; its added rows
					// receive the key later in ApplyPostSaveKeys.
					if(this.Id.HasValue)
					{
						this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.Query.Where(this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.Query.ReportFilterSystemFieldId == this.Id);
						this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId.fks.Add("ReportFilterSystemFieldId", this.Id);
					}
				}

				return this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId;
			}
			
			set
			{
				// Only null is accepted, and any other value throws. Assigning null drops the
				// cached collection and its post-save registration, so the next get builds and
				// reloads a fresh one.
				if (value != null) 		throw new Exception("'value' Must be null");
				if (this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId != null) 
				{
					this.RemovePostSave("ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId");
					this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId = null;
					this.OnPropertyChanged("ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId");
				}
			} 			
		}
		
		private ReportFilterSystemFieldMatchCollection _ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId;
		
		/// <summary>
		/// Maps to ReportTemplate.Id
		/// </summary>
		[XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				// Loads only when nothing is cached and ReportTemplateId is set; with a null key
				// it returns null. If no row matches, the returned template is still the new
				// object the getter created.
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
				
				// Compares references, so assigning the same instance again copies its Id again
				// but raises no PropertyChanged.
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

			props.Add(new esPropertyDescriptor(this, "ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId", typeof(ReportFilterSystemFieldMatchCollection), new ReportFilterSystemFieldMatch()));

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
			if(this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId != null)
			{
				// Only rows with IsAdded set get this Id, and loaded rows keep their key. Nothing
				// runs if the collection was never accessed.
				foreach(ReportFilterSystemFieldMatch obj in this._ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportFilterSystemFieldId = this.Id;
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
		public ReportFilterSystemField(DataRow row) : base(row) {}
		
		public ReportFilterSystemField() 
		{
		}

		protected override IMetadata Meta => ReportFilterSystemFieldMetadata.Meta();
		#endregion
		
	/// <summary>
	/// Shares the query field with Query, so the dynamic query the base class uses is the same
	/// object callers configure.
	/// </summary>
	protected override esReportFilterSystemFieldQuery GetDynamicQuery()
	{
		if (this.query == null)
		{
			this.query = new ReportFilterSystemFieldQuery();
			this.InitQuery(query);
		}

		return this.query;
	}		

	[Browsable(false)]
	public ReportFilterSystemFieldQuery Query
	{
		get
		{
			if (this.query == null)
			{
				this.query = new ReportFilterSystemFieldQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
	}

	/// <summary>
	/// Clears the cached query, so the next Query or GetDynamicQuery call starts from a new one.
	/// </summary>
	public void QueryReset()
	{
		this.query = null;
	}

	/// <summary>
	/// Replaces the cached query with the caller's and initializes it. It then loads through Query,
	/// which now returns that same instance.
	/// </summary>
	public bool Load(ReportFilterSystemFieldQuery query)
	{
		this.query = query;
		this.InitQuery(this.query);
		return this.Query.Load();
	}
	
		private ReportFilterSystemFieldQuery query;
	
	}
}
