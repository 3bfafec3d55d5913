/*
 * Abstract entity base for one ReportFilterWorkQueueArrival row. Typed properties read and write
 * columns through esEntity helpers and raise PropertyChanged only when the setter helper returns
 * true. LoadByPrimaryKey chooses between a dynamic query from GetDynamicQuery and a stored
 * procedure. A query prepared by InitQuery hands its DataTable to OnQueryLoaded, which fills the
 * entity and rejects more than one row. The str wrapper converts text to and from typed values,
 * and SetProperty routes untyped input through it or through the typed properties.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterWorkQueueArrival : esEntity , System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The base returns null and LoadByPrimaryKeyDynamic calls Where on the result, so the
		/// dynamic path needs a subclass that overrides this.
		/// </summary>
		protected virtual esReportFilterWorkQueueArrivalQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterWorkQueueArrival()
		{
		}
    
    public esReportFilterWorkQueueArrival(DataRow row)
        : base(row)
    {
    }
		

		#region LoadByPrimaryKey
		
		/// <summary>
		/// Returns true when a row was loaded; the SqlAccessType on the entity's connection picks
		/// the dynamic query or the load-by-key procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{		
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{		
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportFilterWorkQueueArrivalQuery query = this.GetDynamicQuery();            
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// Passes the key as a single parameter named Id.
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region IPropertyable Members
    
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
    protected void OnPropertyChanged(string propertyName)
    {
      if(PropertyChanged != null)
      {
        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// An entity without a row gets a new one first, so SetProperty can fill a new record.
			if(this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
      if (col != null)
      {
    	  // Null and text go through str: "" for ReportTemplateId stores null, and text that is
    	  // not a Guid makes new Guid throw FormatException.
    	  if (value == null || value.GetType().ToString() == "System.String")
    	  {
    		  // Use the strongly typed property
    		  switch (name)
		      {
            case "Id":					this.str.Id = (string)value; break; 						
            case "ReportTemplateId":	this.str.ReportTemplateId = (string)value; break; 						
            case "WorkQueueArrivalKey":	this.str.WorkQueueArrivalKey = (string)value; break; 
          }
		    }
    	  else
    	  {
    		  switch (name)
		      {
            case "Id":
              // Only Guid values are accepted for the key columns; an int such as 5, or any
              // non-string value for WorkQueueArrivalKey, is ignored without error.
              if (value == null || value.GetType().ToString() == "System.Guid")
                this.Id = (System.Nullable<System.Guid>)value;
              break;
            case "ReportTemplateId":
              if (value == null || value.GetType().ToString() == "System.Guid")
                this.ReportTemplateId = (System.Nullable<System.Guid>)value;
              break;
            default:
              break;
          }
        }
      }
      else if (this.Row.Table.Columns.Contains(name))
      {
    	  // A name missing from the metadata but present as a column of the row's table is written
    	  // as is, with no conversion and no change event.
    	  this.Row[name] = value;
      }
      else
      {
    	  throw new Exception("SetProperty Error: '" + name + "' not found");
      }
    }
    
	    public virtual System.Nullable<System.Guid> Id
	    {
		    get
		    {
			    return base.GetSystemGuid(ReportFilterWorkQueueArrivalMetadata.ColumnNames.Id);
		    }
		    set
		    {
			    if(base.SetSystemGuid(ReportFilterWorkQueueArrivalMetadata.ColumnNames.Id, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMetadata.PropertyNames.Id);
		    }
	    }		
	    
        // Foreign Key Property _UpToReportTemplateByReportTemplateId
        [CLSCompliant(false)]
        internal protected ReportTemplate _UpToReportTemplateByReportTemplateId;
	    public virtual System.Nullable<System.Guid> ReportTemplateId
	    {
		    get
		    {
			    return base.GetSystemGuid(ReportFilterWorkQueueArrivalMetadata.ColumnNames.ReportTemplateId);
		    }
		    set
		    {
			    if(base.SetSystemGuid(ReportFilterWorkQueueArrivalMetadata.ColumnNames.ReportTemplateId, value))
			    {
				    // The cached ReportTemplate belonged to the old key, so it is dropped, and
				    // listeners hear that both the navigation property and the key changed.
				    this._UpToReportTemplateByReportTemplateId = null;
				    this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMetadata.PropertyNames.ReportTemplateId);
			    }
		    }
	    }		
	    
	    public virtual System.String WorkQueueArrivalKey
	    {
		    get
		    {
			    return base.GetSystemString(ReportFilterWorkQueueArrivalMetadata.ColumnNames.WorkQueueArrivalKey);
		    }
		    set
		    {
			    if(base.SetSystemString(ReportFilterWorkQueueArrivalMetadata.ColumnNames.WorkQueueArrivalKey, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMetadata.PropertyNames.WorkQueueArrivalKey);
		    }
	    }		
		#endregion

		#region String Properties
		/// <summary>
		/// Created on first use; esstrings is NonSerialized, so a deserialized entity rebuilds the
		/// wrapper here.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterWorkQueueArrival entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null reads as an empty string; otherwise the value is the Guid text from
					// Convert.ToString.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.Id = (value == null || value == string.Empty) ? default(System.Nullable<System.Guid>) : new System.Guid(value);
				}
			}
			
	
			public System.String ReportTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ReportTemplateId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ReportTemplateId = (value == null || value == string.Empty) ? default(System.Nullable<System.Guid>) : new System.Guid(value);
				}
			}
			
	
			public System.String WorkQueueArrivalKey
			{
				get
				{
					System.String data = entity.WorkQueueArrivalKey;
					return data == null ? String.Empty : data;
				}
				set
				{
					// Empty text is stored as null and null reads back as "", so through str the
					// two look the same.
					entity.WorkQueueArrivalKey = (value == null || value == string.Empty) ? null : value;
				}
			}
			
			private esReportFilterWorkQueueArrival entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;

		protected void InitQuery(esReportFilterWorkQueueArrivalQuery query)
		{
			// Routes the query's loaded table to OnQueryLoaded and makes the query use this
			// entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
	#region Query Logic
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool rowExists = this.PopulateEntity(table);
			
			// Checked after populating: a load that brings more than one row throws, since this
			// entity holds one record; otherwise the result says whether a row existed.
			if(this.RowCount > 1)
			{
				throw new Exception("esReportFilterWorkQueueArrival can only hold one record of data");
			}
			
			return rowExists;
		}
		#endregion
		
	
	}
}
