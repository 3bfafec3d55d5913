/*
 * Maps one admin-permission record onto an EntitySpaces entity with three nullable Guid columns
 * (Id, GroupId, UserId) and sixteen nullable Boolean flags. Loading by primary key takes one of
 * two paths. The dynamic path uses a query object that a subclass supplies through GetDynamicQuery
 * and wires up with InitQuery. The other path calls a stored procedure. Either way the loaded
 * table comes back through OnQueryLoaded, which fills the entity and rejects more than one row.
 * Writes arrive through the typed properties, through the string view in str, or by name through
 * SetProperty, which forwards to one of those two. Each typed setter raises PropertyChanged only
 * when the base class reports that the stored value changed.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract entity base that subclasses extend; it is marked Serializable, so the string-view
	/// cache below is excluded from serialization and rebuilt after deserialization.
	/// </summary>
	[Serializable]
	public abstract class esAdminPermission : esEntity, INotifyPropertyChanged
	{
		#region protected members for association to higher level (aka parent) Entities

		/// <summary>
		/// Cached parent entities for the GroupId and UserId foreign keys; the key setters reset
		/// them to null so a stale parent is never paired with a new key. CLSCompliant(false) is
		/// needed because protected identifiers beginning with an underscore are not CLS-compliant.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Group _UpToGroupByGroupId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		#endregion

		#region Dynamic Query
		/// <summary>
		/// Returns null here, so the dynamic-SQL load path works only when a subclass overrides
		/// this to return a query already prepared with InitQuery.
		/// </summary>
		protected virtual esAdminPermissionQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Creates an empty entity with no row; the first SetProperty call adds one.
		/// </summary>
		public esAdminPermission()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, for example one taken from a collection's table.
		/// </summary>
		public esAdminPermission(DataRow row)
			: base(row)
		{
		}

		#endregion
	
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Picks the load path from the access type of the entity's connection: DynamicSQL builds a
		/// query, and every other value calls the stored procedure. Returns whether a row was
		/// found.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Same as the overload above, but the caller picks the access type instead of the
        /// connection, so one call can use a stored procedure even when the connection is
        /// configured for dynamic SQL.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        {
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
        }

		/// <summary>
		/// Builds a query with a single equality filter on Id and loads it; the results reach this
		/// entity through the OnLoadDelegate that InitQuery set on the query.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Gets the query from the subclass override; with the base implementation this is null
			// and the next line would throw.
			esAdminPermissionQuery query = GetDynamicQuery();		
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Loads by calling the procedure whose name comes from es.spLoadByPrimaryKey, passing the
		/// key as one parameter.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the parameter that the stored procedure declares.
			parms.Add("Id",id);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);		
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name only when at least one handler is attached.
        /// The foreign-key setters use it to announce their cleared parent properties.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
        }

		#endregion
		
		#region SetProperties
		/// <summary>
		/// Applies each key/value pair in dictionary order by calling SetProperty, so an unknown
		/// key throws partway through, and the earlier keys have already been applied.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Sets one value by property or column name. Null and string values go through the string
		/// view, which parses them. Other values are assigned only when their runtime type is
		/// exactly Guid or Boolean, as the column needs. Names with no column metadata fall back to
		/// a raw write on the row.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists before writing, so setting any value on a freshly constructed
			// entity adds a new row first.
			if (this.Row == null) this.AddNew();

			// The lookup is by property name in the entity's metadata. A null result means the
			// name is not a mapped property, though it may still be a column in the underlying
			// table.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also takes this branch, so SetProperty(name, null) clears the value through
				// the string view, which maps null to null. A string such as "true" is parsed to a
				// Boolean, and "1" makes Convert.ToBoolean throw a FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "GroupId": this.str.GroupId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						case "AllowExternalDataSources": this.str.AllowExternalDataSources = (string)value; break;							
						case "AllowUsers": this.str.AllowUsers = (string)value; break;							
						case "AllowGroups": this.str.AllowGroups = (string)value; break;							
						case "AllowGlobalFields": this.str.AllowGlobalFields = (string)value; break;							
						case "AllowCatalogs": this.str.AllowCatalogs = (string)value; break;							
						case "AllowPacketTemplates": this.str.AllowPacketTemplates = (string)value; break;							
						case "AllowWorkflow": this.str.AllowWorkflow = (string)value; break;							
						case "AllowMessageTemplates": this.str.AllowMessageTemplates = (string)value; break;							
						case "AllowCustomMenuItems": this.str.AllowCustomMenuItems = (string)value; break;							
						case "AllowReportTemplates": this.str.AllowReportTemplates = (string)value; break;							
						case "AllowExportDataTemplates": this.str.AllowExportDataTemplates = (string)value; break;							
						case "AllowThemes": this.str.AllowThemes = (string)value; break;							
						case "AllowEventViewer": this.str.AllowEventViewer = (string)value; break;							
						case "AllowSystemFields": this.str.AllowSystemFields = (string)value; break;							
						case "AllowUserMenus": this.str.AllowUserMenus = (string)value; break;							
						case "AllowIntegrations": this.str.AllowIntegrations = (string)value; break;							
						// A name that has metadata but no case here is ignored without error.
						default: break;
					}
				}
				else
				{
					// Non-string values are type-checked by full type name. For example, the int 1
					// passed for AllowUsers does not match "System.Boolean", so it is silently
					// dropped rather than converted.
					switch (name)
					{				
						case "Id":
							// A boxed non-null Guid? reports its type as System.Guid, so both Guid
							// and Guid? values pass this check.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "GroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Guid?)value;
							break;
							
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
							
						case "AllowExternalDataSources":
							// The same exact-type rule applies to every flag below: only a boxed
							// Boolean is assigned, and any other type leaves the flag unchanged.
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowExternalDataSources = (System.Boolean?)value;
							break;
							
						case "AllowUsers":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowUsers = (System.Boolean?)value;
							break;
							
						case "AllowGroups":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowGroups = (System.Boolean?)value;
							break;
							
						case "AllowGlobalFields":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowGlobalFields = (System.Boolean?)value;
							break;
							
						case "AllowCatalogs":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowCatalogs = (System.Boolean?)value;
							break;
							
						case "AllowPacketTemplates":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowPacketTemplates = (System.Boolean?)value;
							break;
							
						case "AllowWorkflow":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkflow = (System.Boolean?)value;
							break;
							
						case "AllowMessageTemplates":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowMessageTemplates = (System.Boolean?)value;
							break;
							
						case "AllowCustomMenuItems":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowCustomMenuItems = (System.Boolean?)value;
							break;
							
						case "AllowReportTemplates":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowReportTemplates = (System.Boolean?)value;
							break;
							
						case "AllowExportDataTemplates":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowExportDataTemplates = (System.Boolean?)value;
							break;
							
						case "AllowThemes":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowThemes = (System.Boolean?)value;
							break;
							
						case "AllowEventViewer":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowEventViewer = (System.Boolean?)value;
							break;
							
						case "AllowSystemFields":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowSystemFields = (System.Boolean?)value;
							break;
							
						case "AllowUserMenus":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowUserMenus = (System.Boolean?)value;
							break;
							
						case "AllowIntegrations":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowIntegrations = (System.Boolean?)value;
							break;
					
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Reached for extra columns present in the table but not in the metadata, such as
				// columns added by a custom query. The value is stored as given, with no
				// conversion and no change notification.
				this.Row[name] = value;
			}
			else
			{
				// Neither a mapped property nor a table column has this name, so the call fails
				// with the name in the message.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}		
		#endregion
		
		
		#region 0: Id
		/// <summary>
		/// Primary key. The setter raises PropertyChanged only when SetSystemGuid returns true,
		/// that is, when the stored value actually changed; assigning the same Guid again fires
		/// nothing.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
			        }
				}
			}
		}		
		#endregion
		

		#region 1: GroupId
		/// <summary>
		/// Foreign key to the parent group; the setter invalidates the cached group when the key
		/// changes.
		/// </summary>
		public virtual System.Guid? GroupId
		{
			get
			{
				return base.GetSystemGuid("GroupId");
			}
			
			set
			{
				if(base.SetSystemGuid("GroupId", value))
				{
					// Drops the cached parent so that the next access to the group association
					// resolves it for the new key instead of returning the old group.
					this._UpToGroupByGroupId = null;
					// Listeners bound to the parent association are told first, then the GroupId
					// change itself is raised below.
					this.OnPropertyChanged("UpToGroupByGroupId");
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("GroupId"));
			        }
				}
			}
		}		
		#endregion
		

		#region 2: UserId
		/// <summary>
		/// Foreign key to the parent user; it follows the same pattern as GroupId, with the cached
		/// user in place of the cached group.
		/// </summary>
		public virtual System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");
			}
			
			set
			{
				if(base.SetSystemGuid("UserId", value))
				{
					// Clears the cached user so it matches the new key, then announces
					// UpToUserByUserId before UserId.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
			        }
				}
			}
		}		
		#endregion
		

		#region 3: AllowExternalDataSources
		/// <summary>
		/// The first of the sixteen nullable permission flags. Each one reads and writes its column
		/// through the base Boolean helpers, and null means the column holds no value.
		/// </summary>
		public virtual System.Boolean? AllowExternalDataSources
		{
			get
			{
				return base.GetSystemBoolean("AllowExternalDataSources");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowExternalDataSources", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowExternalDataSources"));
			        }
				}
			}
		}		
		#endregion
		

		#region 4: AllowUsers
		public virtual System.Boolean? AllowUsers
		{
			get
			{
				return base.GetSystemBoolean("AllowUsers");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowUsers", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowUsers"));
			        }
				}
			}
		}		
		#endregion
		

		#region 5: AllowGroups
		public virtual System.Boolean? AllowGroups
		{
			get
			{
				return base.GetSystemBoolean("AllowGroups");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowGroups", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowGroups"));
			        }
				}
			}
		}		
		#endregion
		

		#region 6: AllowGlobalFields
		public virtual System.Boolean? AllowGlobalFields
		{
			get
			{
				return base.GetSystemBoolean("AllowGlobalFields");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowGlobalFields", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowGlobalFields"));
			        }
				}
			}
		}		
		#endregion
		

		#region 7: AllowCatalogs
		public virtual System.Boolean? AllowCatalogs
		{
			get
			{
				return base.GetSystemBoolean("AllowCatalogs");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowCatalogs", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowCatalogs"));
			        }
				}
			}
		}		
		#endregion
		

		#region 8: AllowPacketTemplates
		public virtual System.Boolean? AllowPacketTemplates
		{
			get
			{
				return base.GetSystemBoolean("AllowPacketTemplates");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowPacketTemplates", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowPacketTemplates"));
			        }
				}
			}
		}		
		#endregion
		

		#region 9: AllowWorkflow
		public virtual System.Boolean? AllowWorkflow
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkflow");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkflow", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowWorkflow"));
			        }
				}
			}
		}		
		#endregion
		

		#region 10: AllowMessageTemplates
		public virtual System.Boolean? AllowMessageTemplates
		{
			get
			{
				return base.GetSystemBoolean("AllowMessageTemplates");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowMessageTemplates", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowMessageTemplates"));
			        }
				}
			}
		}		
		#endregion
		

		#region 11: AllowCustomMenuItems
		public virtual System.Boolean? AllowCustomMenuItems
		{
			get
			{
				return base.GetSystemBoolean("AllowCustomMenuItems");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowCustomMenuItems", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowCustomMenuItems"));
			        }
				}
			}
		}		
		#endregion
		

		#region 12: AllowReportTemplates
		public virtual System.Boolean? AllowReportTemplates
		{
			get
			{
				return base.GetSystemBoolean("AllowReportTemplates");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowReportTemplates", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowReportTemplates"));
			        }
				}
			}
		}		
		#endregion
		

		#region 13: AllowExportDataTemplates
		public virtual System.Boolean? AllowExportDataTemplates
		{
			get
			{
				return base.GetSystemBoolean("AllowExportDataTemplates");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowExportDataTemplates", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowExportDataTemplates"));
			        }
				}
			}
		}		
		#endregion
		

		#region 14: AllowThemes
		public virtual System.Boolean? AllowThemes
		{
			get
			{
				return base.GetSystemBoolean("AllowThemes");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowThemes", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowThemes"));
			        }
				}
			}
		}		
		#endregion
		

		#region 15: AllowEventViewer
		public virtual System.Boolean? AllowEventViewer
		{
			get
			{
				return base.GetSystemBoolean("AllowEventViewer");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowEventViewer", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowEventViewer"));
			        }
				}
			}
		}		
		#endregion
		

		#region 16: AllowSystemFields
		public virtual System.Boolean? AllowSystemFields
		{
			get
			{
				return base.GetSystemBoolean("AllowSystemFields");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowSystemFields", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowSystemFields"));
			        }
				}
			}
		}		
		#endregion
		

		#region 17: AllowUserMenus
		public virtual System.Boolean? AllowUserMenus
		{
			get
			{
				return base.GetSystemBoolean("AllowUserMenus");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowUserMenus", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowUserMenus"));
			        }
				}
			}
		}		
		#endregion
		

		#region 18: AllowIntegrations
		public virtual System.Boolean? AllowIntegrations
		{
			get
			{
				return base.GetSystemBoolean("AllowIntegrations");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowIntegrations", value))
				{
			        if (this.PropertyChanged != null)
			        {
			        	this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AllowIntegrations"));
			        }
				}
			}
		}		
		#endregion
		

		#region String Properties
		/// <summary>
		/// String view over every typed property, used by SetProperty and by callers working with
		/// text. It renders null as an empty string and parses text back into Guid or Boolean, so
		/// null and "" both clear a value.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esAdminPermission entity)
			{
				this.entity = entity;
			}
			/// <summary>
			/// Reads convert a non-null Guid to its default hyphenated text form. Writes parse with
			/// the Guid constructor, which throws a FormatException for text that is not a valid
			/// Guid.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on the boxed Guid gives the hyphenated form, which the
					// setter's Guid constructor accepts back, so a value survives a read/write
					// round trip.
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					// Null and empty text both map to a null key; any other text must parse, or
					// the assignment throws before the entity changes.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}
			public System.String GroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.GroupId;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.GroupId = null;
					else
						entity.GroupId = new Guid(value);
				}
			}
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
						entity.UserId = new Guid(value);
				}
			}
			/// <summary>
			/// Boolean flags render as "True" or "False". Writes use Convert.ToBoolean, which
			/// accepts those words in any case and throws a FormatException for other text such as
			/// "yes" or "1".
			/// </summary>
			public System.String AllowExternalDataSources
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowExternalDataSources;
					// A null flag becomes "" here, so a caller cannot tell a null flag from one
					// that was never loaded by reading this string alone.
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					// Empty text clears the flag to null rather than setting it to false.
					if(value == null || value.Length == 0)
						entity.AllowExternalDataSources = null;
					else
						entity.AllowExternalDataSources = Convert.ToBoolean(value);
				}
			}
			public System.String AllowUsers
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowUsers;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowUsers = null;
					else
						entity.AllowUsers = Convert.ToBoolean(value);
				}
			}
			public System.String AllowGroups
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowGroups;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowGroups = null;
					else
						entity.AllowGroups = Convert.ToBoolean(value);
				}
			}
			public System.String AllowGlobalFields
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowGlobalFields;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowGlobalFields = null;
					else
						entity.AllowGlobalFields = Convert.ToBoolean(value);
				}
			}
			public System.String AllowCatalogs
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowCatalogs;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowCatalogs = null;
					else
						entity.AllowCatalogs = Convert.ToBoolean(value);
				}
			}
			public System.String AllowPacketTemplates
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowPacketTemplates;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowPacketTemplates = null;
					else
						entity.AllowPacketTemplates = Convert.ToBoolean(value);
				}
			}
			public System.String AllowWorkflow
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowWorkflow;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowWorkflow = null;
					else
						entity.AllowWorkflow = Convert.ToBoolean(value);
				}
			}
			public System.String AllowMessageTemplates
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowMessageTemplates;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowMessageTemplates = null;
					else
						entity.AllowMessageTemplates = Convert.ToBoolean(value);
				}
			}
			public System.String AllowCustomMenuItems
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowCustomMenuItems;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowCustomMenuItems = null;
					else
						entity.AllowCustomMenuItems = Convert.ToBoolean(value);
				}
			}
			public System.String AllowReportTemplates
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowReportTemplates;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowReportTemplates = null;
					else
						entity.AllowReportTemplates = Convert.ToBoolean(value);
				}
			}
			public System.String AllowExportDataTemplates
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowExportDataTemplates;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowExportDataTemplates = null;
					else
						entity.AllowExportDataTemplates = Convert.ToBoolean(value);
				}
			}
			public System.String AllowThemes
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowThemes;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowThemes = null;
					else
						entity.AllowThemes = Convert.ToBoolean(value);
				}
			}
			public System.String AllowEventViewer
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowEventViewer;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowEventViewer = null;
					else
						entity.AllowEventViewer = Convert.ToBoolean(value);
				}
			}
			public System.String AllowSystemFields
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowSystemFields;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowSystemFields = null;
					else
						entity.AllowSystemFields = Convert.ToBoolean(value);
				}
			}
			public System.String AllowUserMenus
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowUserMenus;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowUserMenus = null;
					else
						entity.AllowUserMenus = Convert.ToBoolean(value);
				}
			}
			public System.String AllowIntegrations
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowIntegrations;
					return data == null ? string.Empty : System.Convert.ToString(data);				
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowIntegrations = null;
					else
						entity.AllowIntegrations = Convert.ToBoolean(value);
				}
			}
			/// <summary>
			/// Back-reference to the owning entity; every string property reads and writes through
			/// its typed properties, so change notification still fires.
			/// </summary>
			private esAdminPermission entity;
		}

		/// <summary>
		/// Created lazily on first access and then reused. It is hidden from designers and property
		/// grids so that the string copies do not appear beside the typed properties.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{ 
				// After deserialization the NonSerialized cache is null again, and this check
				// recreates it.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		#endregion
		
		
		/// <summary>
		/// Excluded from serialization because it only wraps this entity and can be rebuilt on
		/// demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;		
		#region Query Logic
		
		/// <summary>
		/// Prepares a query for loading into this entity. The query must be passed here before
		/// Load, or its results have no route back to this entity and it may not run on the
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esAdminPermissionQuery query)
		{
			// Routes the loaded DataTable to OnQueryLoaded, which copies it into this entity.
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Shares the entity's connection settings with the query, so both load paths use the
			// same connection.
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// Callback run when a query finishes loading. It fills the entity from the table and then
		/// makes sure that at most one row arrived.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
	    protected bool OnQueryLoaded(DataTable table)
	    {
			// Population happens before the row-count check, so if the check fails the entity
			// already holds all the returned rows when the exception propagates.
			bool dataFound = this.PopulateEntity(table);
			// A single entity stands for exactly one record. A filter such as the primary-key
			// lookup returns 0 or 1 rows, while a broader query that returns 2 or more ends in an
			// exception.
			if (this.RowCount > 1)
            {
                throw new Exception("esAdminPermission can only hold one record of data");
            }
            // Returns true when the table supplied at least one row; an empty result returns
            // false, and the entity then holds no data.
            return dataFound;
	    }
	    #endregion
	}
}
