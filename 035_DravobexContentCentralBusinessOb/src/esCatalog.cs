/*
 * Abstract EntitySpaces entity that holds exactly one Catalog row. Typed nullable properties read
 * and write row columns through the base `GetSystem`/`SetSystem` helpers. They raise
 * `PropertyChanged` only when the helper reports a change. `esStrings` offers a string view of
 * every property that turns empty text into null and parses other text. `SetProperty` sends values
 * by name to either the string view or the typed properties. Loading by Id runs either a dynamic
 * query or a stored procedure. A query prepared by `InitQuery` reports back through
 * `OnQueryLoaded`, which refuses more than one row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalog : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : CatalogMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here. `LoadByPrimaryKeyDynamic` calls members on the result, so a subclass
		/// must override this before dynamic SQL loading can work.
		/// </summary>
		virtual protected esCatalogQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esCatalog()
		{

		}
	
		public esCatalog(DataRow row)
			: base(row)
		{
	
		}
		
		
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Takes the access mode from the entity's connection. Every value other than `DynamicSQL`
		/// goes to the stored procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{	
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same dispatch as the overload above, but the caller picks the access mode instead of the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{		
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Filters the subclass's query on Id and loads it. When the query was set up through
		/// `InitQuery`, the returned bool comes from `OnQueryLoaded`.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esCatalogQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as a parameter named "Id" to the procedure named in
		/// `es.spLoadByPrimaryKey`, which comes from the provider metadata.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
			
	
		#region Properties
	
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised by the property setters only when the base setter returns true. Assigning an
		/// unchanged value therefore notifies no listener.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	
	    /// <summary>
	    /// Applies every entry through `SetProperty`. Each key is cast to string, so a key of any
	    /// other type throws `InvalidCastException`.
	    /// </summary>
	    public override void SetProperties(IDictionary values)
	    {
			foreach (string propertyName in values.Keys)
				this.SetProperty(propertyName, values[propertyName]);
	    }

	    public override void SetProperty(string name, object value)
	    {
        	// A new row is added first so that the assignments below always have a row to write
        	// to.
        	if(this.Row == null) this.AddNew();

            // Looks the name up among the metadata property names. Names found there go to the
            // switches below; other names fall through to the raw row check.
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            
            if (null != col)
            {
				// Null or string values go through the string view, which parses the text. For
				// example, "15" for ScheduleHour becomes the integer 15, and "" or null clears the
				// column to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id" : this.str.Id = (string)value; break;							
						case "Name" : this.str.Name = (string)value; break;							
						case "Description" : this.str.Description = (string)value; break;							
						case "IndexPath" : this.str.IndexPath = (string)value; break;							
						case "CaptureBaseDestinationPath" : this.str.CaptureBaseDestinationPath = (string)value; break;
						case "ScheduleIntervalInMinutes" : this.str.ScheduleIntervalInMinutes = (string)value; break;							
						case "ScheduleHour" : this.str.ScheduleHour = (string)value; break;							
						case "ScheduleMinute" : this.str.ScheduleMinute = (string)value; break;							
						case "ScheduleEnable" : this.str.ScheduleEnable = (string)value; break;							
						case "IncludeFilters" : this.str.IncludeFilters = (string)value; break;							
						case "ExcludeFilters" : this.str.ExcludeFilters = (string)value; break;							
						case "DefaultDocTypeId" : this.str.DefaultDocTypeId = (string)value; break;
					}
				}
				else
				{
					// Typed values are assigned only when their runtime type matches exactly. A
					// long 5 for ScheduleHour, or any non-string value for Name, Description,
					// IndexPath, CaptureBaseDestinationPath, IncludeFilters or ExcludeFilters,
					// matches no check and is skipped without error.
					switch (name)
					{				
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "ScheduleIntervalInMinutes":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ScheduleIntervalInMinutes = (System.Int32?)value;
							break;
							
						case "ScheduleHour":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ScheduleHour = (System.Int32?)value;
							break;
							
						case "ScheduleMinute":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ScheduleMinute = (System.Int32?)value;
							break;
							
						case "ScheduleEnable":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ScheduleEnable = (System.Boolean?)value;
							break;
							
						case "DefaultDocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DefaultDocTypeId = (System.Guid?)value;
							break;
						
						default:
							break;
					}
				}
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
				// Lets callers set extra columns that the row's table holds beyond the metadata,
				// such as columns brought in by a custom query. The value is written to the row
				// as-is.
				this.Row[name] = value;
			}
			else
			{
				// The name is neither a known property nor a column of the current row.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Reads and writes the Id column as a nullable Guid. Every typed property below follows
		/// this pattern with the matching Get/Set helper for its type.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CatalogMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(CatalogMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.Id);
			}
		}		
		
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(CatalogMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(CatalogMetadata.ColumnNames.Name, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.Name);
			}
		}		
		
		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString(CatalogMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(CatalogMetadata.ColumnNames.Description, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.Description);
			}
		}		
		
		virtual public System.String IndexPath
		{
			get
			{
				return base.GetSystemString(CatalogMetadata.ColumnNames.IndexPath);
			}
			
			set
			{
				if(base.SetSystemString(CatalogMetadata.ColumnNames.IndexPath, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.IndexPath);
			}
		}		
		
		virtual public System.String CaptureBaseDestinationPath
		{
			get
			{
				return base.GetSystemString(CatalogMetadata.ColumnNames.CaptureBaseDestinationPath);
			}
			
			set
			{
				if(base.SetSystemString(CatalogMetadata.ColumnNames.CaptureBaseDestinationPath, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.CaptureBaseDestinationPath);
			}
		}		
		
		virtual public System.Int32? ScheduleIntervalInMinutes
		{
			get
			{
				return base.GetSystemInt32(CatalogMetadata.ColumnNames.ScheduleIntervalInMinutes);
			}
			
			set
			{
				if(base.SetSystemInt32(CatalogMetadata.ColumnNames.ScheduleIntervalInMinutes, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.ScheduleIntervalInMinutes);
			}
		}		
		
		virtual public System.Int32? ScheduleHour
		{
			get
			{
				return base.GetSystemInt32(CatalogMetadata.ColumnNames.ScheduleHour);
			}
			
			set
			{
				if(base.SetSystemInt32(CatalogMetadata.ColumnNames.ScheduleHour, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.ScheduleHour);
			}
		}		
		
		virtual public System.Int32? ScheduleMinute
		{
			get
			{
				return base.GetSystemInt32(CatalogMetadata.ColumnNames.ScheduleMinute);
			}
			
			set
			{
				if(base.SetSystemInt32(CatalogMetadata.ColumnNames.ScheduleMinute, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.ScheduleMinute);
			}
		}		
		
		virtual public System.Boolean? ScheduleEnable
		{
			get
			{
				return base.GetSystemBoolean(CatalogMetadata.ColumnNames.ScheduleEnable);
			}
			
			set
			{
				if(base.SetSystemBoolean(CatalogMetadata.ColumnNames.ScheduleEnable, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.ScheduleEnable);
			}
		}		
		
		virtual public System.String IncludeFilters
		{
			get
			{
				return base.GetSystemString(CatalogMetadata.ColumnNames.IncludeFilters);
			}
			
			set
			{
				if(base.SetSystemString(CatalogMetadata.ColumnNames.IncludeFilters, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.IncludeFilters);
			}
		}		
		
		virtual public System.String ExcludeFilters
		{
			get
			{
				return base.GetSystemString(CatalogMetadata.ColumnNames.ExcludeFilters);
			}
			
			set
			{
				if(base.SetSystemString(CatalogMetadata.ColumnNames.ExcludeFilters, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.ExcludeFilters);
			}
		}		
		
		virtual public System.Guid? DefaultDocTypeId
		{
			get
			{
				return base.GetSystemGuid(CatalogMetadata.ColumnNames.DefaultDocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(CatalogMetadata.ColumnNames.DefaultDocTypeId, value))
					this.OnPropertyChanged(CatalogMetadata.PropertyNames.DefaultDocTypeId);
			}
		}		

		#endregion
		
		#region String Properties

        /// <summary>
        /// Created lazily and cached in `esstrings`. That field is not serialized, so after
        /// deserialization a new wrapper is built on first access.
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
		
		/// <summary>
		/// String view of the entity. Getters return an empty string for null and
		/// `Convert.ToString` output otherwise. Setters store null for null or empty text and
		/// otherwise parse with `Convert` or the Guid constructor, which throw `FormatException` on
		/// malformed text.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCatalog entity)
			{
				this.entity = entity;
			}
			
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// `new Guid` accepts only recognised Guid text layouts. Anything else throws
					// and leaves Id unchanged.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
				
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
				}
			}
				
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Description = null;
					else
						entity.Description = System.Convert.ToString(value);
				}
			}
				
			public System.String IndexPath
			{
				get
				{
					System.String data = entity.IndexPath;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.IndexPath = null;
					else
						entity.IndexPath = System.Convert.ToString(value);
				}
			}
				
			public System.String CaptureBaseDestinationPath
			{
				get
				{
					System.String data = entity.CaptureBaseDestinationPath;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CaptureBaseDestinationPath = null;
					else
						entity.CaptureBaseDestinationPath = System.Convert.ToString(value);
				}
			}
				
			public System.String ScheduleIntervalInMinutes
			{
				get
				{
					System.Int32? data = entity.ScheduleIntervalInMinutes;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// `Convert.ToInt32` rejects non-numeric text with `FormatException` and
					// out-of-range text such as "99999999999" with `OverflowException`.
					if(value == null || value.Length == 0) 
						entity.ScheduleIntervalInMinutes = null;
					else
						entity.ScheduleIntervalInMinutes = System.Convert.ToInt32(value);
				}
			}
				
			public System.String ScheduleHour
			{
				get
				{
					System.Int32? data = entity.ScheduleHour;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ScheduleHour = null;
					else
						entity.ScheduleHour = System.Convert.ToInt32(value);
				}
			}
				
			public System.String ScheduleMinute
			{
				get
				{
					System.Int32? data = entity.ScheduleMinute;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ScheduleMinute = null;
					else
						entity.ScheduleMinute = System.Convert.ToInt32(value);
				}
			}
				
			public System.String ScheduleEnable
			{
				get
				{
					System.Boolean? data = entity.ScheduleEnable;
					// `Convert.ToString` on a bool gives "True" or "False". The setter's
					// `ToBoolean` accepts "true" or "false" in any case and throws
					// `FormatException` on other text such as "1".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ScheduleEnable = null;
					else
						entity.ScheduleEnable = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String IncludeFilters
			{
				get
				{
					System.String data = entity.IncludeFilters;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.IncludeFilters = null;
					else
						entity.IncludeFilters = System.Convert.ToString(value);
				}
			}
				
			public System.String ExcludeFilters
			{
				get
				{
					System.String data = entity.ExcludeFilters;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExcludeFilters = null;
					else
						entity.ExcludeFilters = System.Convert.ToString(value);
				}
			}
				
			public System.String DefaultDocTypeId
			{
				get
				{
					System.Guid? data = entity.DefaultDocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DefaultDocTypeId = null;
					else
						entity.DefaultDocTypeId = new System.Guid(value);
				}
			}
			

			private esCatalog entity;
		}
		#endregion
		
	    #region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives it the entity's connection.
		/// Loaded rows then populate this object through the same connection settings.
		/// </summary>
		protected void InitQuery(esCatalogQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			if(this.RowCount > 1)
			{
				throw new Exception("esCatalog can only hold one record of data");
			}
			
			return val;
		}
		#endregion		
		
		/// <summary>
		/// Kept out of serialization. The `str` getter rebuilds it when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
	}
}
