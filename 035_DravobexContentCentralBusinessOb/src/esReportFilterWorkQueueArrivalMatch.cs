/*
 * Abstract entity base for one ReportFilterWorkQueueArrivalMatch row, whose columns are a Guid
 * key, a Guid link to a ReportFilterWorkQueueArrival, three text fields and an integer ItemOrder.
 * Typed properties go through esEntity's Get/Set helpers with
 * ReportFilterWorkQueueArrivalMatchMetadata column names and raise PropertyChanged when a setter
 * helper returns true. The str wrapper converts between text and typed values, and SetProperty and
 * SetProperties route loosely typed input through it or the typed properties. LoadByPrimaryKey
 * loads by Id through a dynamic query or a stored procedure, and OnQueryLoaded fills the entity
 * and refuses more than one row.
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
	abstract public class esReportFilterWorkQueueArrivalMatch : esEntity , System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The base returns null, and LoadByPrimaryKeyDynamic calls Where on the result, so dynamic
		/// loading works only in a subclass that overrides this.
		/// </summary>
		protected virtual esReportFilterWorkQueueArrivalMatchQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterWorkQueueArrivalMatch()
		{
		}
    
    public esReportFilterWorkQueueArrivalMatch(DataRow row)
        : base(row)
    {
    }
		

		#region LoadByPrimaryKey
		
		/// <summary>
		/// The connection's SqlAccessType picks the path; the result is true when a row with this
		/// Id was loaded.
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
		
		/// <summary>
		/// Lets the caller force dynamic SQL or the stored procedure regardless of the connection
		/// setting.
		/// </summary>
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
			esReportFilterWorkQueueArrivalMatchQuery query = this.GetDynamicQuery();            
            // Filters on the primary key alone, so at most one row is expected; OnQueryLoaded
            // enforces that when the query was set up by InitQuery.
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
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

		/// <summary>
		/// Applies each key through SetProperty in the dictionary's order, so an unknown name
		/// throws partway and leaves the earlier values set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Without a row there is nothing to write into, so a new one is added first.
			if(this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
      if (col != null)
      {
    	  // Text and null go through str, which converts per column: "7" for ItemOrder becomes 7,
    	  // "" becomes null, and text that is not a number throws FormatException from
    	  // Convert.ToInt32.
    	  if (value == null || value.GetType().ToString() == "System.String")
    	  {
    		  // Use the strongly typed property
    		  switch (name)
		      {
            case "Id":					this.str.Id = (string)value; break; 						
            case "ReportFilterWorkQueueArrivalId":	this.str.ReportFilterWorkQueueArrivalId = (string)value; break; 						
            case "MatchType":	this.str.MatchType = (string)value; break; 						
            case "MatchValue":	this.str.MatchValue = (string)value; break; 						
            case "MatchValue2":	this.str.MatchValue2 = (string)value; break; 						
            case "ItemOrder":	this.str.ItemOrder = (string)value; break; 
          }
		    }
    	  else
    	  {
    		  // Typed values are accepted only for the two Guid columns and ItemOrder. A boxed
    		  // long such as 7L, or any non-string value for MatchType, MatchValue or MatchValue2,
    		  // is ignored without error.
    		  switch (name)
		      {
            case "Id":
              if (value == null || value.GetType().ToString() == "System.Guid")
                this.Id = (System.Nullable<System.Guid>)value;
              break;
            case "ReportFilterWorkQueueArrivalId":
              if (value == null || value.GetType().ToString() == "System.Guid")
                this.ReportFilterWorkQueueArrivalId = (System.Nullable<System.Guid>)value;
              break;
            case "ItemOrder":
              if (value == null || value.GetType().ToString() == "System.Int32")
                this.ItemOrder = (System.Nullable<int>)value;
              break;
            default:
              break;
          }
        }
      }
      else if (this.Row.Table.Columns.Contains(name))
      {
    	  // Names that are not mapped properties but exist as columns of the row's table are
    	  // stored unconverted and raise no change event.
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
			    return base.GetSystemGuid(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.Id);
		    }
		    set
		    {
			    if(base.SetSystemGuid(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.Id, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMatchMetadata.PropertyNames.Id);
		    }
	    }		
	    
        // Foreign Key Property _UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId
        [CLSCompliant(false)]
        internal protected ReportFilterWorkQueueArrival _UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId;
	    public virtual System.Nullable<System.Guid> ReportFilterWorkQueueArrivalId
	    {
		    get
		    {
			    return base.GetSystemGuid(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.ReportFilterWorkQueueArrivalId);
		    }
		    set
		    {
			    if(base.SetSystemGuid(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.ReportFilterWorkQueueArrivalId, value))
			    {
				    // Changing the parent key drops the cached ReportFilterWorkQueueArrival so the
				    // old parent is not kept, then notifies both the navigation property and the
				    // key.
				    this._UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId = null;
				    this.OnPropertyChanged("UpToReportFilterWorkQueueArrivalByReportFilterWorkQueueArrivalId");
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMatchMetadata.PropertyNames.ReportFilterWorkQueueArrivalId);
			    }
		    }
	    }		
	    
	    public virtual System.String MatchType
	    {
		    get
		    {
			    return base.GetSystemString(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchType);
		    }
		    set
		    {
			    if(base.SetSystemString(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchType, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMatchMetadata.PropertyNames.MatchType);
		    }
	    }		
	    
	    public virtual System.String MatchValue
	    {
		    get
		    {
			    return base.GetSystemString(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchValue);
		    }
		    set
		    {
			    if(base.SetSystemString(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchValue, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMatchMetadata.PropertyNames.MatchValue);
		    }
	    }		
	    
	    public virtual System.String MatchValue2
	    {
		    get
		    {
			    return base.GetSystemString(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchValue2);
		    }
		    set
		    {
			    if(base.SetSystemString(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.MatchValue2, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMatchMetadata.PropertyNames.MatchValue2);
		    }
	    }		
	    
	    public virtual System.Nullable<System.Int32> ItemOrder
	    {
		    get
		    {
			    return base.GetSystemInt32(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.ItemOrder);
		    }
		    set
		    {
			    if(base.SetSystemInt32(ReportFilterWorkQueueArrivalMatchMetadata.ColumnNames.ItemOrder, value))
				    OnPropertyChanged(ReportFilterWorkQueueArrivalMatchMetadata.PropertyNames.ItemOrder);
		    }
	    }		
		#endregion

		#region String Properties
		/// <summary>
		/// Built lazily and kept in the NonSerialized esstrings field, so a deserialized entity
		/// builds a fresh wrapper on first access.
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
			public esStrings(esReportFilterWorkQueueArrivalMatch entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null becomes an empty string; otherwise the Guid is formatted by
					// Convert.ToString.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					// Null or empty text clears the value; any other text must parse as a Guid, or
					// new Guid throws.
					entity.Id = (value == null || value == string.Empty) ? default(System.Nullable<System.Guid>) : new System.Guid(value);
				}
			}
			
	
			public System.String ReportFilterWorkQueueArrivalId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ReportFilterWorkQueueArrivalId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ReportFilterWorkQueueArrivalId = (value == null || value == string.Empty) ? default(System.Nullable<System.Guid>) : new System.Guid(value);
				}
			}
			
	
			public System.String MatchType
			{
				get
				{
					System.String data = entity.MatchType;
					return data == null ? String.Empty : data;
				}
				set
				{
					// Empty text is stored as null, and the getter turns null back into "", so the
					// wrapper shows no difference between the two.
					entity.MatchType = (value == null || value == string.Empty) ? null : value;
				}
			}
			
	
			public System.String MatchValue
			{
				get
				{
					System.String data = entity.MatchValue;
					return data == null ? String.Empty : data;
				}
				set
				{
					entity.MatchValue = (value == null || value == string.Empty) ? null : value;
				}
			}
			
	
			public System.String MatchValue2
			{
				get
				{
					System.String data = entity.MatchValue2;
					return data == null ? String.Empty : data;
				}
				set
				{
					entity.MatchValue2 = (value == null || value == string.Empty) ? null : value;
				}
			}
			
	
			public System.String ItemOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ItemOrder;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					// Convert.ToInt32 parses the text: "3" gives 3, "3.5" or "x" throw
					// FormatException, and a value beyond the Int32 range throws
					// OverflowException.
					entity.ItemOrder = (value == null || value == string.Empty) ? default(System.Nullable<System.Int32>) : Convert.ToInt32(value);
				}
			}
			
			private esReportFilterWorkQueueArrivalMatch entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;

		/// <summary>
		/// Hooks this entity's OnQueryLoaded into the query and gives the query this entity's
		/// connection, so the query's load fills this entity.
		/// </summary>
		protected void InitQuery(esReportFilterWorkQueueArrivalMatchQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
	#region Query Logic
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// If PopulateEntity leaves more than one row the load throws; otherwise its result
			// becomes the load result.
			bool rowExists = this.PopulateEntity(table);
			
			if(this.RowCount > 1)
			{
				throw new Exception("esReportFilterWorkQueueArrivalMatch can only hold one record of data");
			}
			
			return rowExists;
		}
		#endregion
		
	
	}
}
