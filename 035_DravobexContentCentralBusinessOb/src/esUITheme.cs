using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base for one UITheme row. A derived class supplies the dynamic query through
	/// GetDynamicQuery, and OnQueryLoaded keeps the entity to a single record.
	/// </summary>
	[Serializable]
	abstract public class esUITheme : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Used internally by EntitySpaces. Overridden to return a new esUIThemeQuery instance.
		/// </summary>
		virtual protected esUIThemeQuery GetDynamicQuery()
		{
			// Derived classes must override this, because LoadByPrimaryKeyDynamic uses the
			// returned query without a null check.
			return null;
		}

		public esUITheme()
		{
		}
		
		public esUITheme(DataRow row) : base(row)
		{
		}

		#region LoadBy... Methods

		/// <summary>
		/// Loads an <see cref="UITheme"/>, using the primary key to identify the <see cref="UITheme"/> to load.
		/// </summary>
		/// <param name="id">The identifier to load the <see cref="UITheme"/> by.</param>
		/// <returns>true, if the <see cref="UITheme"/> is found and successfully loaded; otherwise, false.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{ 
			// The connection's access type picks the path. Any value other than DynamicSQL uses
			// the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		} 

		/// <summary>
		/// Loads an <see cref="UITheme"/>, using the primary key to identify the <see cref="UITheme"/> to load.
		/// </summary>
		/// <param name="sqlAccessType">An <see cref="esSqlAccessType"/> enumeration that indicates whether a StoredProcedure or Dynamic Sql should be used for this operation.</param>
		/// <param name="id">The identifier to load the <see cref="UITheme"/> by.</param>
		/// <returns>true, if the <see cref="UITheme"/> is found and successfully loaded; otherwise, false.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		
		/// <summary>
		/// Loads an <see cref="UITheme"/>, using the primary key to identify the <see cref="UITheme"/> to load.
		/// Loads using Dynamic Queries.
		/// </summary>
		/// <param name="id">The identifier to load the <see cref="UITheme"/> by.</param>
		/// <returns>true, if the <see cref="UITheme"/> is found and successfully loaded; otherwise, false.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// The query from the override must be wired to this entity, as InitQuery does, so that
			// its results fill this object.
			esUIThemeQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);			
			return query.Load();
		}
		
		/// <summary>
		/// Loads an <see cref="UITheme"/>, using the primary key to identify the <see cref="UITheme"/> to load.
		/// Loads using the Stored Procedures.
		/// </summary>
		/// <param name="id">The identifier to load the <see cref="UITheme"/> by.</param>
		/// <returns>true, if the <see cref="UITheme"/> is found and successfully loaded; otherwise, false.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// "Id" must match the procedure's parameter name. The procedure name comes from the
			// provider map.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Sets the many columns.
		/// </summary>
		/// <param name="values">IDictionary object that contains Column - Value pairs</param>
		/// <remarks>
		/// Useful when you need to set a bunch of values in one table row
		/// </remarks>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets the specified property.
		/// </summary>
		/// <param name="name">Name of the property, or the column it is mapped to.</param>
		/// <param name="value">Value to set.</param>
		public override void SetProperty(string name, object value)
		{
			// An entity with no row gets a new one first, so setting a property on a fresh entity
			// starts a new record. The table lookup below also needs Row.
			if(this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Strings and null go through the str setters, which parse text and store an empty
				// string as null. For example, "" for Name stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Name": this.str.Name = (string)value; break;
						case "Xml": this.str.Xml = (string)value; break;						
						default: break;
					}
				}
				else
				{
					// Only Id accepts a typed non-string value. A non-string value for Name or
					// Xml, or a non-Guid value for Id, leaves the row unchanged.
					switch (name)
					{
						case "Id": if (value == null || value.GetType().ToString() == "System.Guid") this.Id = (System.Nullable<System.Guid>)value; break;					
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				// A name that matches neither a property nor a table column throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to UITheme.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UIThemeMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when the base setter reports that the value was set.
				if(base.SetSystemGuid(UIThemeMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(UIThemeMetadata.PropertyNames.Id);
				}
			}
		}
		
		/// <summary>
		/// Maps to UITheme.Name
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(UIThemeMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(UIThemeMetadata.ColumnNames.Name, value))
				{
					OnPropertyChanged(UIThemeMetadata.PropertyNames.Name);
				}
			}
		}
		
		/// <summary>
		/// Maps to UITheme.Xml
		/// </summary>
		virtual public System.String Xml
		{
			get
			{
				return base.GetSystemString(UIThemeMetadata.ColumnNames.Xml);
			}
			
			set
			{
				if(base.SetSystemString(UIThemeMetadata.ColumnNames.Xml, value))
				{
					OnPropertyChanged(UIThemeMetadata.PropertyNames.Xml);
				}
			}
		}		

		#region esStrings
		/// <summary>
		/// Provides access to the strongly typed properties.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUITheme entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null value reads as an empty string, which mirrors the setter's mapping of
					// empty text to null.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty text or null clears the key. Any other text must parse as a Guid, or
					// the Guid constructor throws FormatException.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
						
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.Name = value == null || value.Length == 0 ? (System.String)null : Convert.ToString(value);
				}
			}
						
			public System.String Xml
			{
				get
				{
					System.String data = entity.Xml;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.Xml = value == null || value.Length == 0 ? (System.String)null : Convert.ToString(value);
				}
			}
			
	
			private esUITheme entity;
		}
		#endregion
	
		/// <summary>
		/// This field is not serialized. After deserialization it is null, and str rebuilds it on
		/// first access.
		/// </summary>
		[NonSerialized]
   		private esStrings _esStrings;

		/// <summary>
		/// Provides access to the strongly typed properties.
		///</summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (_esStrings == null)
				{
					_esStrings = new esStrings(this);
				}
				
				return _esStrings;
			}
		}

		/// <summary>
		/// Prepares the query to load its results into this entity.
		/// </summary>
		protected void InitQuery(esUIThemeQuery query)
		{
			// Sends the query's results into this entity and makes the query use the entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

        /// <summary>
		/// If an <see cref="esUITheme"/> can only ever hold one record, then the OnQueryLoaded can be used
		/// to check for multiple records in the <see cref="esDynamicQuery"/> coming back and can
		/// throw and Exception.
		/// </summary>
        [DebuggerNonUserCode]
		protected bool OnQueryLoaded ( DataTable table )
		{
			// The entity is populated before the count check, so it already holds the rows when
			// more than one arrives and the exception is thrown.
			bool val = this.PopulateEntity(	table );
			
			if (this.RowCount > 1)
			{
			    throw new Exception("esUITheme can only hold one record of data");
			}
			
			return val;
		}
	}
}
