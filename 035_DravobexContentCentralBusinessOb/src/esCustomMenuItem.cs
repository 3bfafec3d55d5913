/*
 * Abstract base for a single CustomMenuItem record held in an EntitySpaces row. Typed properties
 * read and write the row's columns and raise PropertyChanged when the base setter reports a
 * change. The nested esStrings view exposes every column as text and parses text back.
 * LoadByPrimaryKey picks dynamic SQL or a stored procedure by access type. The dynamic path needs
 * a subclass to return a query from GetDynamicQuery, and InitQuery wires that query's load
 * callback to OnQueryLoaded, which fills this entity and rejects more than one row. SetProperty
 * routes loose name/value pairs through either the string view or the typed setters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Web;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCustomMenuItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null in this class. LoadByPrimaryKeyDynamic dereferences the result, so the
		/// dynamic path works only when a subclass overrides this method.
		/// </summary>
		protected virtual esCustomMenuItemQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esCustomMenuItem()
		{
		}
		
		public esCustomMenuItem(DataRow row) : base(row)
		{
		}

		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The access type comes from the entity's connection; any value other than DynamicSQL
			// takes the stored-procedure path.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esCustomMenuItemQuery query = this.GetDynamicQuery();
			// Filters on Id only. The return value comes from query.Load, which, once InitQuery
			// has wired the query, reports through OnQueryLoaded.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The parameter name Id matches the primary-key column name.
			parms.Add("Id",id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		[field:NonSerializedAttribute]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			// Listeners receive names from PropertyNames, the same names that SetProperty accepts.
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		
		#endregion
		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so a fresh entity can be filled by name before any load.
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null values and strings go through the esStrings setters, which parse text.
				// SetProperty("Enabled", "true") sets Enabled to true, while "" or null sets it to
				// null. A malformed Guid string for Id makes the Guid constructor throw
				// FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "Title": this.str.Title = (string)value; break;							
						case "ParentMenu": this.str.ParentMenu = (string)value; break;							
						case "SubMenuPath": this.str.SubMenuPath = (string)value; break;							
						case "Type": this.str.Type = (string)value; break;							
						case "Enabled": this.str.Enabled = (string)value; break;							
						case "XmlKeyValuePairs": this.str.XmlKeyValuePairs = (string)value; break;						
					}
				}
				else
				{
					// Non-string values are assigned only for Id as a Guid and for Enabled as a
					// Boolean. Any other type, or a non-string value for a string column, is left
					// unassigned without error.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "Enabled":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name absent from the metadata but present in the row's table is written
				// straight to the row, with no type conversion.
				this.Row[name] = value;
			}
			else
			{
				// A name found neither in the metadata nor in the row's table throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		/// <summary>
		/// Each typed property reads and writes through the column name. It raises PropertyChanged
		/// with the property name only when the base Set method returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(CustomMenuItemMetadata.ColumnNames.Id, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.Id);
			}
		}
		
		virtual public System.String Title
		{
			get
			{
				return base.GetSystemString(CustomMenuItemMetadata.ColumnNames.Title);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemMetadata.ColumnNames.Title, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.Title);
			}
		}
		
		virtual public System.String ParentMenu
		{
			get
			{
				return base.GetSystemString(CustomMenuItemMetadata.ColumnNames.ParentMenu);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemMetadata.ColumnNames.ParentMenu, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.ParentMenu);
			}
		}
		
		virtual public System.String SubMenuPath
		{
			get
			{
				return base.GetSystemString(CustomMenuItemMetadata.ColumnNames.SubMenuPath);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemMetadata.ColumnNames.SubMenuPath, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.SubMenuPath);
			}
		}
		
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString(CustomMenuItemMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemMetadata.ColumnNames.Type, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.Type);
			}
		}
		
		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean(CustomMenuItemMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(CustomMenuItemMetadata.ColumnNames.Enabled, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.Enabled);
			}
		}
		
		virtual public System.String XmlKeyValuePairs
		{
			get
			{
				return base.GetSystemString(CustomMenuItemMetadata.ColumnNames.XmlKeyValuePairs);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemMetadata.ColumnNames.XmlKeyValuePairs, value))
					OnPropertyChanged(CustomMenuItemMetadata.PropertyNames.XmlKeyValuePairs);
			}
		}

		/// <summary>
		/// Created lazily. The backing field is NonSerialized, so after deserialization a new view
		/// is built on first access.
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
		
		#region esStrings
		/// <summary>
		/// Text view of the entity. Getters turn null into an empty string, and setters turn null
		/// or empty into null, so "" cannot be stored in a string column through this view. For
		/// example, Enabled true reads as "True", and setting "False" calls Convert.ToBoolean and
		/// stores false.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCustomMenuItem entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Non-empty text goes to the Guid constructor, which throws FormatException
					// for text that is not a Guid.
					if(value == null || value.Length == 0 )
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String Title
			{
				get
				{
					System.String data = entity.Title;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0 )
						entity.Title = null;
					else
						entity.Title = value;
				}
			}
			
			public System.String ParentMenu
			{
				get
				{
					System.String data = entity.ParentMenu;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0 )
						entity.ParentMenu = null;
					else
						entity.ParentMenu = value;
				}
			}
			
			public System.String SubMenuPath
			{
				get
				{
					System.String data = entity.SubMenuPath;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0 )
						entity.SubMenuPath = null;
					else
						entity.SubMenuPath = value;
				}
			}
			
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0 )
						entity.Type = null;
					else
						entity.Type = value;
				}
			}
			
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0 )
						entity.Enabled = null;
					else
					entity.Enabled = Convert.ToBoolean(value);
				}
			}
			
			public System.String XmlKeyValuePairs
			{
				get
				{
					System.String data = entity.XmlKeyValuePairs;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0 )
						entity.XmlKeyValuePairs = null;
					else
						entity.XmlKeyValuePairs = value;
				}
			}
			
		
			private esCustomMenuItem entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;
		
		#region QueryLoadedHandler
		[MethodImpl( MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining )]
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity before checking the count, so a query matching two rows throws only
			// after the data has been populated.
			bool retVal = this.PopulateEntity(table);
			if (base.RowCount > 1)
			{
				throw new Exception("esCustomMenuItem can only hold one record of data");
			}		
			return retVal;
		}
		#endregion
		
		#region Dynamic Query Methods
		protected void InitQuery(esCustomMenuItemQuery query)
		{
			// The query reports its results through OnQueryLoaded and uses this entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		#endregion
	}
}
