/*
 * Provides the typed base entity for one UserDirectScanSettings record keyed by UserId, holding
 * scanner device preferences as nullable columns. A load by key goes either through a dynamic
 * query supplied by a subclass or through the stored procedure named in the metadata. The path is
 * chosen by the connection's SQL access type or by an explicit argument. Typed properties read and
 * write the underlying row through the base class and raise PropertyChanged when the write reports
 * a change. The nested esStrings wrapper exposes the same columns as text, and SetProperty uses it
 * for untyped input, while InitQuery and OnQueryLoaded route query loads back into this entity.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDirectScanSettings : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so the dynamic load path works only when a subclass overrides this to
		/// return a query for the entity.
		/// </summary>
		virtual protected esUserDirectScanSettingsQuery GetDynamicQuery()
		{
			return null;
		}
	
		public esUserDirectScanSettings()
		{
		}

		public esUserDirectScanSettings(DataRow row)
			: base(row)
		{
		}
		
			
		/// <summary>
		/// Uses the access type configured on the entity's connection, while the overload below
		/// lets the caller force one path. Both return whatever the chosen load reports.
		/// </summary>
		virtual public bool LoadByPrimaryKey(Guid userId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(userId);
		}
		
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid userId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(userId);
		}

		private bool LoadByPrimaryKeyDynamic(Guid userId)
		{
			// The query from the override is expected to be hooked to this entity, so that Load
			// fills it through OnQueryLoaded.
			esUserDirectScanSettingsQuery query = this.GetDynamicQuery();
			query.Where(query.UserId == userId);
			return query.Load();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised only by the property setters, and only when the base setter reports true.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private bool LoadByPrimaryKeyStoredProcedure(Guid userId)
		{
			// The parameter name "UserId" has to match the stored procedure's parameter, and the
			// procedure name comes from the entity's metadata.
			esParameters parms = new esParameters();
			parms.Add("UserId", userId);
			return this.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}

		/// <summary>
		/// Applies each key/value pair through SetProperty in enumeration order. An unknown key
		/// throws partway through, leaving the earlier pairs already applied.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row first if the entity has none, so this also works on a fresh entity. Names
		/// found in the metadata go through the typed setters, names present only in the row's
		/// table are written raw, and any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values take the string route, so null clears the column and text
				// is parsed. For example, SetProperty("UseDeviceSoftware", "true") goes to
				// str.UseDeviceSoftware, which calls Convert.ToBoolean and stores true, while ""
				// stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "UserId":				this.str.UserId = (string)value; break;
						case "DeviceSourceName":				this.str.DeviceSourceName = (string)value; break;
						case "UseDeviceSoftware":				this.str.UseDeviceSoftware = (string)value; break;
						case "DeviceResolution":				this.str.DeviceResolution = (string)value; break;
						case "DeviceSize":				this.str.DeviceSize = (string)value; break;
						case "DevicePixelType":				this.str.DevicePixelType = (string)value; break;
						case "DeviceInputSource":				this.str.DeviceInputSource = (string)value; break;
						case "DeviceDuplexType":				this.str.DeviceDuplexType = (string)value; break;
					}
				}
				else
				{
					// Only UserId given a Guid and UseDeviceSoftware given a Boolean are written
					// here. Any other non-string value, including one for a string column, leaves
					// the row unchanged and raises no error.
					switch (name)
					{
						
						case "UserId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (Guid?)value;
							break;

						case "UseDeviceSoftware":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.UseDeviceSoftware = (Boolean?)value;
							break;

						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		

		/// <summary>
		/// Maps to UserDirectScanSettings.UserId
		/// </summary>
		virtual public Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserDirectScanSettingsMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true. The other typed
				// setters below follow the same pattern with their own base helpers.
				if(base.SetSystemGuid(UserDirectScanSettingsMetadata.ColumnNames.UserId, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.UserId);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.DeviceSourceName
		/// </summary>
		virtual public System.String DeviceSourceName
		{
			get
			{
				return base.GetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceSourceName);
			}
			
			set
			{
				if(base.SetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceSourceName, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.DeviceSourceName);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.UseDeviceSoftware
		/// </summary>
		virtual public System.Boolean? UseDeviceSoftware
		{
			get
			{
				return base.GetSystemBoolean(UserDirectScanSettingsMetadata.ColumnNames.UseDeviceSoftware);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserDirectScanSettingsMetadata.ColumnNames.UseDeviceSoftware, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.UseDeviceSoftware);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.DeviceResolution
		/// </summary>
		virtual public System.String DeviceResolution
		{
			get
			{
				return base.GetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceResolution);
			}
			
			set
			{
				if(base.SetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceResolution, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.DeviceResolution);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.DeviceSize
		/// </summary>
		virtual public System.String DeviceSize
		{
			get
			{
				return base.GetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceSize);
			}
			
			set
			{
				if(base.SetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceSize, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.DeviceSize);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.DevicePixelType
		/// </summary>
		virtual public System.String DevicePixelType
		{
			get
			{
				return base.GetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DevicePixelType);
			}
			
			set
			{
				if(base.SetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DevicePixelType, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.DevicePixelType);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.DeviceInputSource
		/// </summary>
		virtual public System.String DeviceInputSource
		{
			get
			{
				return base.GetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceInputSource);
			}
			
			set
			{
				if(base.SetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceInputSource, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.DeviceInputSource);
			}
		}
		
		/// <summary>
		/// Maps to UserDirectScanSettings.DeviceDuplexType
		/// </summary>
		virtual public System.String DeviceDuplexType
		{
			get
			{
				return base.GetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceDuplexType);
			}
			
			set
			{
				if(base.SetSystemString(UserDirectScanSettingsMetadata.ColumnNames.DeviceDuplexType, value))
					this.OnPropertyChanged(UserDirectScanSettingsMetadata.ColumnNames.DeviceDuplexType);
			}
		}
		

		/// <summary>
		/// Created on first access and then reused. BrowsableAttribute(false) hides it from
		/// property grids.
		/// </summary>
		[BrowsableAttribute( false )]
		public esUserDirectScanSettings.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUserDirectScanSettings.esStrings(this);
				}
				return esstrings;
			}
		}
		
		/// <summary>
		/// NonSerialized, so after deserialization the field is null and the str getter rebuilds
		/// the wrapper on its next use.
		/// </summary>
		[NonSerialized]
		private esUserDirectScanSettings.esStrings esstrings = null;
	
		/// <summary>
		/// Gives a string view over the entity. Each getter turns null into String.Empty, and each
		/// setter turns null or "" into null before converting and assigning through the entity's
		/// typed property, so change notification still fires.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserDirectScanSettings entity)
			{
				this.entity = entity;
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					// Convert.ToString on a Guid gives its default hyphenated form of 32 hex
					// digits in 8-4-4-4-12 groups.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.UserId = null;
				    else
				    	entity.UserId = new Guid(value);
				}
			}
				
			public System.String DeviceSourceName
			{
				get
				{
					System.String data = entity.DeviceSourceName;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.DeviceSourceName = null;
				    else
				    	entity.DeviceSourceName = Convert.ToString(value);
				}
			}
				
			public System.String UseDeviceSoftware
			{
				get
				{
					System.Boolean? data = entity.UseDeviceSoftware;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.UseDeviceSoftware = null;
				    else
				    	entity.UseDeviceSoftware = Convert.ToBoolean(value);
				}
			}
				
			public System.String DeviceResolution
			{
				get
				{
					System.String data = entity.DeviceResolution;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.DeviceResolution = null;
				    else
				    	entity.DeviceResolution = Convert.ToString(value);
				}
			}
				
			public System.String DeviceSize
			{
				get
				{
					System.String data = entity.DeviceSize;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.DeviceSize = null;
				    else
				    	entity.DeviceSize = Convert.ToString(value);
				}
			}
				
			public System.String DevicePixelType
			{
				get
				{
					System.String data = entity.DevicePixelType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.DevicePixelType = null;
				    else
				    	entity.DevicePixelType = Convert.ToString(value);
				}
			}
				
			public System.String DeviceInputSource
			{
				get
				{
					System.String data = entity.DeviceInputSource;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.DeviceInputSource = null;
				    else
				    	entity.DeviceInputSource = Convert.ToString(value);
				}
			}
				
			public System.String DeviceDuplexType
			{
				get
				{
					System.String data = entity.DeviceDuplexType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
				    if (value == null || value.Length == 0) 
				    	entity.DeviceDuplexType = null;
				    else
				    	entity.DeviceDuplexType = Convert.ToString(value);
				}
			}
			
		
			private esUserDirectScanSettings entity;
		}

		#region Query Logic
		/// <summary>
		/// Must run before the query loads, so that results flow into this entity through
		/// OnQueryLoaded and the query uses the entity's connection.
		/// </summary>
		protected void InitQuery(esUserDirectScanSettingsQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;			
		}
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over this method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the row count is checked, so a result of two or more
			// rows throws after the data has already been loaded into it. Zero rows returns
			// whatever PopulateEntity reports.
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esUserDirectScanSettings can only hold one record of data");
			}
			return val;
		}

		#endregion
	}
}
