/*
 * Holds one UserMenuItem row as an entity. Typed nullable properties read and write the row
 * through base helpers, and raise PropertyChanged only when a setter helper returns true.
 * LoadByPrimaryKey fetches by Id, either with a dynamic query from GetDynamicQuery or with the
 * stored procedure named in es.spLoadByPrimaryKey. InitQuery installs OnQueryLoaded as a query's
 * load callback, and OnQueryLoaded rejects results with more than one row. The nested esStrings
 * class, reached through str, converts each property to and from text; SetProperty uses it for
 * null and string values, while typed values go straight to the properties.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserMenuItem : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, yet LoadByPrimaryKeyDynamic calls Where on the result. Dynamic
		/// loading therefore needs an override that returns a query.
		/// </summary>
		virtual protected esUserMenuItemQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esUserMenuItem()
		{

		}
	
		public esUserMenuItem(DataRow row)
			: base(row)
		{
		
		}
		#region LoadByPrimaryKey
		
		/// <summary>
		/// The access type comes from the entity's connection. Any value other than DynamicSQL
		/// takes the stored procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Makes the same choice as the overload above, but the caller supplies the access type
		/// instead of the connection.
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
			esUserMenuItemQuery query = this.GetDynamicQuery();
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
		
		#region Properties

		#region NotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for any name. This includes names of related objects that are not
		/// columns, as the CustomMenuItemId setter shows.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		/// <summary>
		/// Applies each key in turn through SetProperty. An unknown key throws, which stops the
		/// remaining keys; keys already applied stay set.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Creates a new row first, so the writes below have a row to change and Row.Table
			// exists for the fallback branch.
			if (this.Row == null) 
				this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str, which parses text. For example,
				// SetProperty("Index", "42") sets Index to 42, and SetProperty("Index", "") sets
				// it to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 						
						case "UserMenuType": this.str.UserMenuType = (string)value; break; 						
						case "UserMenuItemType": this.str.UserMenuItemType = (string)value; break; 						
						case "Index": this.str.Index = (string)value; break; 						
						case "Enabled": this.str.Enabled = (string)value; break; 						
						case "CustomMenuItemId": this.str.CustomMenuItemId = (string)value; break; 												
						case "SubMenuPath": this.str.SubMenuPath = (string)value; break; 						
					}
				}
				else
				{
					// A typed value must match the exact CLR type name. For instance, an Int64
					// value for Index fails the check and is ignored without error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "Index":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Index = (System.Int32?)value;
							break;	
							
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
							break;	
							
						case "CustomMenuItemId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CustomMenuItemId = (System.Guid?)value;
							break;	
					}
				}
			}
			else
			{
				// Names not found in the metadata can still be set when the row's table has a
				// column of that name. Otherwise an exception names the missing property.
				if (this.Row.Table.Columns.Contains(name))
					this.Row[name] = value;
				else
					throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserMenuItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The event is gated on SetSystemGuid's result, so PropertyChanged fires only when
				// the helper returns true.
				if(base.SetSystemGuid(UserMenuItemMetadata.ColumnNames.Id, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}		
		
		public virtual System.String UserMenuType
		{
			get
			{
				return base.GetSystemString(UserMenuItemMetadata.ColumnNames.UserMenuType);
			}
			
			set
			{
				if(base.SetSystemString(UserMenuItemMetadata.ColumnNames.UserMenuType, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserMenuType"));
				}
			}
		}		
		
		public virtual System.String UserMenuItemType
		{
			get
			{
				return base.GetSystemString(UserMenuItemMetadata.ColumnNames.UserMenuItemType);
			}
			
			set
			{
				if(base.SetSystemString(UserMenuItemMetadata.ColumnNames.UserMenuItemType, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserMenuItemType"));
				}
			}
		}		
		
		public virtual System.Int32? Index
		{
			get
			{
				return base.GetSystemInt32(UserMenuItemMetadata.ColumnNames.Index);
			}
			
			set
			{
				if(base.SetSystemInt32(UserMenuItemMetadata.ColumnNames.Index, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Index"));
				}
			}
		}		
		
		public virtual System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean(UserMenuItemMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserMenuItemMetadata.ColumnNames.Enabled, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Enabled"));
				}
			}
		}		
		
		public virtual System.Guid? CustomMenuItemId
		{
			get
			{
				return base.GetSystemGuid(UserMenuItemMetadata.ColumnNames.CustomMenuItemId);
			}
			
			set
			{
				// When the key helper returns true, the cached related CustomMenuItem is dropped
				// so it cannot belong to the old key. Change notice goes out for the navigation
				// name first, then for CustomMenuItemId.
				if(base.SetSystemGuid(UserMenuItemMetadata.ColumnNames.CustomMenuItemId, value))
				{
					this._UpToCustomMenuItemByCustomMenuItemId = null;
					OnPropertyChanged("UpToCustomMenuItemByCustomMenuItemId");
					if (PropertyChanged != null)
					{						
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CustomMenuItemId"));
					}					
				}
			}
		}
		/// <summary>
		/// Cache of the related CustomMenuItem for the current CustomMenuItemId. The
		/// CustomMenuItemId setter clears it.
		/// </summary>
		[System.CLSCompliant(false)]		
		internal protected CustomMenuItem _UpToCustomMenuItemByCustomMenuItemId;
		
		public virtual System.String SubMenuPath
		{
			get
			{
				return base.GetSystemString(UserMenuItemMetadata.ColumnNames.SubMenuPath);
			}
			
			set
			{
				if(base.SetSystemString(UserMenuItemMetadata.ColumnNames.SubMenuPath, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SubMenuPath"));
				}
			}
		}
		#endregion
	
		#region String Properties
		
		/// <summary>
		/// Created on first access and reused afterwards. Browsable(false) hides it from property
		/// grids and designers.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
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
		/// Text view of the entity. Getters return an empty string for null. Setters turn null or
		/// empty text into null and parse any other text into the column type.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserMenuItem entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString gives the Guid's default hyphenated form, which new Guid in
					// the setter accepts back.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException for text that is not a valid GUID.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			public System.String UserMenuType
			{
				get
				{
					System.String data = entity.UserMenuType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserMenuType = null;
					else
						entity.UserMenuType = System.Convert.ToString(value);
				}
			}
			public System.String UserMenuItemType
			{
				get
				{
					System.String data = entity.UserMenuItemType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserMenuItemType = null;
					else
						entity.UserMenuItemType = System.Convert.ToString(value);
				}
			}
			public System.String Index
			{
				get
				{
					System.Int32? data = entity.Index;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text, and
					// OverflowException for text beyond the Int32 range, such as "3000000000".
					if(value == null || value.Length == 0)
						entity.Index = null;
					else
						entity.Index = System.Convert.ToInt32(value);
				}
			}
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					// A stored true comes back as the text True.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts True or False in any letter case. Text such as 1
					// throws FormatException.
					if(value == null || value.Length == 0)
						entity.Enabled = null;
					else
						entity.Enabled = System.Convert.ToBoolean(value);
				}
			}
			public System.String CustomMenuItemId
			{
				get
				{
					System.Guid? data = entity.CustomMenuItemId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CustomMenuItemId = null;
					else
						entity.CustomMenuItemId = new System.Guid(value);
				}
			}
			public System.String SubMenuPath
			{
				get
				{
					System.String data = entity.SubMenuPath;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.SubMenuPath = null;
					else
						entity.SubMenuPath = System.Convert.ToString(value);
				}
			}
			/// <summary>
			/// The entity that every getter and setter here reads and writes.
			/// </summary>
			private esUserMenuItem entity;
		}
		
		/// <summary>
		/// Not serialized, so it is null after deserialization and str recreates it on first use.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		/// <summary>
		/// Installs OnQueryLoaded as the query's load callback and gives the query this entity's
		/// connection. A query prepared here therefore reads through the same connection and fills
		/// this entity.
		/// </summary>
		protected void InitQuery(esUserMenuItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the count check, so by the time the exception is thrown
			// the rows are already in the entity.
			bool val = this.PopulateEntity(table);

			// A result of two or more rows throws. Zero or one row returns the PopulateEntity
			// result.
			if (this.RowCount > 1)
			{
				throw new Exception("esUserMenuItem can only hold one record of data");
			}

			return val;
		}
	}
}
