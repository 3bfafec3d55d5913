/*
 * Maps one row of the WorkflowRule table onto an entity object built on EntitySpaces base types.
 * esWorkflowRule loads a record by its Guid key, either through a dynamic query or through a
 * stored procedure chosen by the access type. It exposes each column as a nullable typed property
 * that raises PropertyChanged when the base setter returns true. Its nested esStrings view
 * converts the same columns to and from text, and SetProperty uses that view for string and null
 * input. esWorkflowRuleQuery supplies typed column handles for building filters, and
 * WorkflowRuleMetadata describes the columns and the SQL type and procedure map, which a static
 * initializer builds once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract entity base holding a single record; OnQueryLoaded throws if a load yields more
	/// than one row.
	/// </summary>
	[Serializable]
	abstract public class esWorkflowRule : esEntity, INotifyPropertyChanged
	{
		#region QueryByPrimaryKey

		/// <summary>
		/// Returns null at this level, but LoadByPrimaryKeyDynamic calls Where and Load on the
		/// result, so the dynamic path works only where an override returns a query.
		/// </summary>
		virtual protected esWorkflowRuleQuery GetDynamicQuery()
		{
			return null;
		}

		public esWorkflowRule()
		{
		}

		/// <summary>
		/// Builds the entity over an existing DataRow through the base constructor instead of
		/// starting empty.
		/// </summary>
		public esWorkflowRule(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL builds a filtered
		/// query, and any other value calls the stored procedure. The result of that load is
		/// returned unchanged.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller's access type is used in place of the
		/// connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);

		}
	
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esWorkflowRuleQuery query = this.GetDynamicQuery();
			// Filters on Id, which the metadata marks as the primary key.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The key "Id" is the parameter name handed to the procedure, so it has to match the
			// procedure's own parameter.
			parms.Add("Id",id);

			// The procedure name comes from es.spLoadByPrimaryKey; the esDefault map below sets
			// spLoadByPrimaryKey to proc_WorkflowRuleLoadByPrimaryKey.
			return base.Load(esQueryType.SQL, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members


		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached; each typed setter calls this
		/// after its base setter returns true.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion
		
	
		#region SetProperty  - Generic Setter
		
		/// <summary>
		/// Applies the keys one at a time, so an unknown key throws partway through and leaves the
		/// earlier keys already set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Routes a value by its runtime type: null and strings go through the esStrings parsers,
		/// while Guid and Boolean values go straight to the typed properties. Names missing from
		/// the metadata but present as row columns are written raw, and anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Creates a row first so that the setters below have somewhere to write.
			if (this.Row == null)
				this.AddNew();

			// The lookup uses the property name, not the column name.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// The type is compared by its full name, so only an exact System.String takes this
				// branch. For example, ("Enabled", "true") parses to true, and ("Id", "") stores
				// null.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;						
						case "DocTypeId": this.str.DocTypeId = (string)value; break;						
						case "Enabled": this.str.Enabled = (string)value; break;						
						case "DisableUIEdit": this.str.DisableUIEdit = (string)value; break;						
						case "Name": this.str.Name = (string)value; break;						
						case "Description": this.str.Description = (string)value; break;						
						case "TriggerBoolean": this.str.TriggerBoolean = (string)value; break;						
						case "PrimaryWorkflowRuleTriggerId": this.str.PrimaryWorkflowRuleTriggerId = (string)value; break;						
						case "HideFromDocTypeScope": this.str.HideFromDocTypeScope = (string)value; break;						
					}
				}
				else
				{
					// The value's type must match the column exactly, such as a Guid for Id. A
					// mismatched type, such as an int for Enabled, or any non-string value for
					// Name, Description or TriggerBoolean, matches no case and is ignored without
					// error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
							break;
						case "DisableUIEdit":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisableUIEdit = (System.Boolean?)value;
							break;
						case "PrimaryWorkflowRuleTriggerId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PrimaryWorkflowRuleTriggerId = (System.Guid?)value;
							break;
						case "HideFromDocTypeScope":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.HideFromDocTypeScope = (System.Boolean?)value;
							break;
					default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Extra table columns are written directly, with no conversion and no
				// PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion
		
		#region WorkflowRule.Id

		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The notification fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(WorkflowRuleMetadata.ColumnNames.Id, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.Id);
			}
		}
		#endregion
		
		#region WorkflowRule.DocTypeId

		/// <summary>
		/// Cached related DocType for DocTypeId; the setter below clears it whenever the key is
		/// changed.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId = null;

		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleMetadata.ColumnNames.DocTypeId, value))
				{
					// Dropping the cache stops it from referring to the old key; notices then go
					// out for both the navigation name and the column property.
					this._UpToDocTypeByDocTypeId = null;
					OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.DocTypeId);
				}
			}
		}
		#endregion
		
		#region WorkflowRule.Enabled

		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean(WorkflowRuleMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				// Same pattern as Id: the notice is raised only when the base setter returns true.
				if(base.SetSystemBoolean(WorkflowRuleMetadata.ColumnNames.Enabled, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.Enabled);
			}
		}
		#endregion
		
		#region WorkflowRule.DisableUIEdit

		virtual public System.Boolean? DisableUIEdit
		{
			get
			{
				return base.GetSystemBoolean(WorkflowRuleMetadata.ColumnNames.DisableUIEdit);
			}
			
			set
			{
				if(base.SetSystemBoolean(WorkflowRuleMetadata.ColumnNames.DisableUIEdit, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.DisableUIEdit);
			}
		}
		#endregion
		
		#region WorkflowRule.Name

		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(WorkflowRuleMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowRuleMetadata.ColumnNames.Name, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.Name);
			}
		}
		#endregion
		
		#region WorkflowRule.Description

		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString(WorkflowRuleMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowRuleMetadata.ColumnNames.Description, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.Description);
			}
		}
		#endregion
		
		#region WorkflowRule.TriggerBoolean

		virtual public System.String TriggerBoolean
		{
			get
			{
				return base.GetSystemString(WorkflowRuleMetadata.ColumnNames.TriggerBoolean);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowRuleMetadata.ColumnNames.TriggerBoolean, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.TriggerBoolean);
			}
		}
		#endregion
		
		#region WorkflowRule.PrimaryWorkflowRuleTriggerId

		[CLSCompliant(false)]
		protected internal WorkflowRuleTrigger _UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId = null;

		virtual public System.Guid? PrimaryWorkflowRuleTriggerId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleMetadata.ColumnNames.PrimaryWorkflowRuleTriggerId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleMetadata.ColumnNames.PrimaryWorkflowRuleTriggerId, value))
				{
					// Clears the cache so it no longer refers to the old key, then notifies both
					// names, as DocTypeId does.
					this._UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId = null;
					OnPropertyChanged("UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId");
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.PrimaryWorkflowRuleTriggerId);
				}
			}
		}
		#endregion
		
		#region WorkflowRule.HideFromDocTypeScope

		virtual public System.Boolean? HideFromDocTypeScope
		{
			get
			{
				return base.GetSystemBoolean(WorkflowRuleMetadata.ColumnNames.HideFromDocTypeScope);
			}
			
			set
			{
				if(base.SetSystemBoolean(WorkflowRuleMetadata.ColumnNames.HideFromDocTypeScope, value))
					OnPropertyChanged(WorkflowRuleMetadata.PropertyNames.HideFromDocTypeScope);
			}
		}
		#endregion
		
		#region String Properties

		/// <summary>
		/// Browsable(false) hides this text view from designer property lists.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created on first use. The backing field is NonSerialized, so after
				// deserialization it is null and is rebuilt here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and hands the query this entity's
		/// connection, so query results populate this object.
		/// </summary>
		protected void InitQuery(esWorkflowRuleQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row count is checked only after PopulateEntity has run, and the exception
			// replaces the value it returned.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowRule can only hold one record of data");
			}

			return val;
		}
		#endregion

		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Text view over the entity's columns. Getters return "" for null, and setters treat null
		/// or "" as null and parse anything else.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esWorkflowRule entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString writes the Guid in its default hyphenated form.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.Id = null;
					else
					{
						// new Guid throws FormatException for text that is not a Guid.
						this.entity.Id = new System.Guid(value);
					}					
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.DocTypeId = null;
					else
					{
						this.entity.DocTypeId = new System.Guid(value);
					}					
				}
			}
			
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.Enabled = null;
					else
					{
						// Convert.ToBoolean accepts "True" or "false" in any case, while "1" or
						// "yes" throw FormatException.
						this.entity.Enabled = Convert.ToBoolean(value);
					}					
				}
			}
			
			public System.String DisableUIEdit
			{
				get
				{
					System.Boolean? data = entity.DisableUIEdit;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.DisableUIEdit = null;
					else
					{
						this.entity.DisableUIEdit = Convert.ToBoolean(value);
					}					
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					// For string columns, an empty value round-trips through null: the setter
					// stores null for "", and this getter shows "" again.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.Name = null;
					else
					{
						this.entity.Name = Convert.ToString(value);
					}					
				}
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.Description = null;
					else
					{
						this.entity.Description = Convert.ToString(value);
					}					
				}
			}
			
			public System.String TriggerBoolean
			{
				get
				{
					System.String data = entity.TriggerBoolean;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.TriggerBoolean = null;
					else
					{
						this.entity.TriggerBoolean = Convert.ToString(value);
					}					
				}
			}
			
			public System.String PrimaryWorkflowRuleTriggerId
			{
				get
				{
					System.Guid? data = entity.PrimaryWorkflowRuleTriggerId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.PrimaryWorkflowRuleTriggerId = null;
					else
					{
						this.entity.PrimaryWorkflowRuleTriggerId = new System.Guid(value);
					}					
				}
			}
			
			public System.String HideFromDocTypeScope
			{
				get
				{
					System.Boolean? data = entity.HideFromDocTypeScope;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						this.entity.HideFromDocTypeScope = null;
					else
					{
						this.entity.HideFromDocTypeScope = Convert.ToBoolean(value);
					}					
				}
			}
			

			private esWorkflowRule entity;
		}
	}
	
	/// <summary>
	/// Column handles for building queries. Each property returns a new esQueryItem bound to this
	/// query and tagged with the column's system type, as in query.Id == id.
	/// </summary>
	[Serializable]
	abstract public class esWorkflowRuleQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			// Uses the shared metadata singleton, so every query sees the same column list.
			get { return WorkflowRuleMetadata.Meta(); }
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.Enabled, esSystemType.Boolean); }
		} 
		
		public esQueryItem DisableUIEdit
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.DisableUIEdit, esSystemType.Boolean); }
		} 
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.Name, esSystemType.String); }
		} 
		
		public esQueryItem Description
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.Description, esSystemType.String); }
		} 
		
		public esQueryItem TriggerBoolean
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.TriggerBoolean, esSystemType.String); }
		} 
		
		public esQueryItem PrimaryWorkflowRuleTriggerId
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.PrimaryWorkflowRuleTriggerId, esSystemType.Guid); }
		} 
		
		public esQueryItem HideFromDocTypeScope
		{
			get { return new esQueryItem(this, WorkflowRuleMetadata.ColumnNames.HideFromDocTypeScope, esSystemType.Boolean); }
		} 
	}
	
	/// <summary>
	/// Describes the WorkflowRule table: its columns, their types and defaults, and the provider
	/// map with the table and procedure names.
	/// </summary>
	[Serializable]
	public class WorkflowRuleMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Singleton set during static initialization by RegisterDelegateesDefault and returned by
		/// Meta().
		/// </summary>
		static private WorkflowRuleMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds it; only "esDefault" is registered
		/// here.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Builds the column list in table order, with ordinals 0 to 8. Id is the only primary key
		/// column and has the database default newid(). The bit columns default to 0, and Name and
		/// Description default to ''.
		/// </summary>
		protected WorkflowRuleMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	
			
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);	
			
			c = new esColumnMetadata("DocTypeId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);	
			
			c = new esColumnMetadata("Enabled", 2, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);	
			
			c = new esColumnMetadata("DisableUIEdit", 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.DisableUIEdit;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);	
			
			c = new esColumnMetadata("Name", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.Name;
			// Length caps: Name allows 50 characters, Description 128 and TriggerBoolean 3.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);	
			
			c = new esColumnMetadata("Description", 5, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);	
			
			c = new esColumnMetadata("TriggerBoolean", 6, typeof(System.String), esSystemType.String);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.TriggerBoolean;
			c.CharacterMaxLength = 3;
			c.NumericPrecision = 0;
			// DocTypeId, TriggerBoolean and PrimaryWorkflowRuleTriggerId are the only columns
			// marked nullable.
			c.IsNullable = true;
			_columns.Add(c);	
			
			c = new esColumnMetadata("PrimaryWorkflowRuleTriggerId", 7, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.PrimaryWorkflowRuleTriggerId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);	
			
			c = new esColumnMetadata("HideFromDocTypeScope", 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = WorkflowRuleMetadata.PropertyNames.HideFromDocTypeScope;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);	
		}
	
		public static WorkflowRuleMetadata Meta()
		{
			return meta;
		}

		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used to read and write the row. PropertyNames below holds the
		/// names used for notifications and for the SetProperty lookup, and here the two match for
		/// every column.
		/// </summary>
		public class ColumnNames
		{ 
			 
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string Enabled = "Enabled";
			public const string DisableUIEdit = "DisableUIEdit";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string TriggerBoolean = "TriggerBoolean";
			public const string PrimaryWorkflowRuleTriggerId = "PrimaryWorkflowRuleTriggerId";
			public const string HideFromDocTypeScope = "HideFromDocTypeScope";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string Enabled = "Enabled";
			public const string DisableUIEdit = "DisableUIEdit";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string TriggerBoolean = "TriggerBoolean";
			public const string PrimaryWorkflowRuleTriggerId = "PrimaryWorkflowRuleTriggerId";
			public const string HideFromDocTypeScope = "HideFromDocTypeScope";
		} 
		#endregion	
		
		/// <summary>
		/// Looks up the delegate by map name and runs it. The dictionary indexer throws
		/// KeyNotFoundException for an unregistered name, so the null check covers only a stored
		/// null delegate.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Runs from the static field initializer _esDefault during type initialization, and the
		/// lock and null checks guard the shared statics. A second call would throw from
		/// Dictionary.Add on the duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowRuleMetadata))
			{
                if(WorkflowRuleMetadata.mapDelegates == null)
                {
                    WorkflowRuleMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				if(WorkflowRuleMetadata.meta == null)
				{
					WorkflowRuleMetadata.meta = new WorkflowRuleMetadata();
				}
				
				// The delegate is registered and then called at once, so the provider map exists
				// before first use.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
				
			}
			return 0;
		}

		/// <summary>
		/// Builds the map on the first call, caches it under "esDefault" and returns the cached map
		/// afterwards. The local meta here is a new provider map, not the static singleton.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
            if(!_providerMetadataMaps.ContainsKey(mapName))
            {
    		    esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

    			// Each entry pairs a column with its SQL type and CLR type; for example, Enabled
    			// maps bit to System.Boolean.
    			meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
    			meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
    			meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));			
    			meta.AddTypeMap("DisableUIEdit", new esTypeMap("bit", "System.Boolean"));			
    			meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));			
    			meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));			
    			meta.AddTypeMap("TriggerBoolean", new esTypeMap("nvarchar", "System.String"));			
    			meta.AddTypeMap("PrimaryWorkflowRuleTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));			
    			meta.AddTypeMap("HideFromDocTypeScope", new esTypeMap("bit", "System.Boolean"));			
    			
    			
    			
    			// Table name used both for reading and for writing.
    			meta.Source = "WorkflowRule";
    			meta.Destination = "WorkflowRule";
    			
                // Stored procedure names for each operation; LoadByPrimaryKeyStoredProcedure uses
                // the load-by-key one through es.spLoadByPrimaryKey.
                meta.spInsert = "proc_WorkflowRuleInsert";
    			meta.spUpdate = "proc_WorkflowRuleUpdate";		
    			meta.spDelete = "proc_WorkflowRuleDelete";
    			meta.spLoadAll = "proc_WorkflowRuleLoadAll";
    			meta.spLoadByPrimaryKey = "proc_WorkflowRuleLoadByPrimaryKey";
    			
    			this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Declared after meta and mapDelegates, so their initializers run first, since static
		/// fields initialize in textual order.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
