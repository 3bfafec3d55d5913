/*
 * Abstract entity for a single row of the table described by
 * DocTypeFieldListQuickBooksDesktopMetadata, with the same five columns and the same mechanics as
 * its sibling entity. LoadByPrimaryKey uses a dynamic query or a stored procedure, depending on
 * the connection or the caller. Typed properties raise PropertyChanged only when the base setter
 * reports a change, and str offers a string view of them. Dynamic query results come back through
 * the delegate that InitQuery sets and land in OnQueryLoaded, which allows at most one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListQuickBooksDesktop : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Null in this class, while LoadByPrimaryKeyDynamic uses the result right away; dynamic
		/// loading therefore needs an override that returns a query prepared with InitQuery.
		/// </summary>
		virtual protected esDocTypeFieldListQuickBooksDesktopQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeFieldListQuickBooksDesktop()
		{
		}

		public esDocTypeFieldListQuickBooksDesktop(System.Data.DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Uses dynamic SQL only when the connection's SqlAccessType is DynamicSQL; every other
		/// value goes to the stored procedure stored as spLoadByPrimaryKey.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Same dispatch as the overload above, but the access type comes from the caller rather
		/// than from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldListQuickBooksDesktopQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			// The delegate installed by InitQuery feeds the result to OnQueryLoaded, and its
			// return value comes back from Load.
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		
		#endregion

		#region SetProperties Method
		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets one value by property name, adding a row first when the entity is empty. Metadata
		/// properties go through typed or string setters so notifications fire, other names that
		/// are real DataTable columns are assigned directly, and unknown names throw.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// String and null inputs use the str converters: "" for LastCacheRefreshUtc stores
				// null, and a string such as "2020-01-31" is parsed by Convert.ToDateTime.
				if (value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "IntegrationApplicationId": this.str.IntegrationApplicationId = (string)value; break;							
						case "ResourceType": this.str.ResourceType = (string)value; break;							
						case "ResourceField": this.str.ResourceField = (string)value; break;							
						case "LastCacheRefreshUtc": this.str.LastCacheRefreshUtc = (string)value; break;	
					}
				}
				else
				{
					// Typed values are applied only on an exact runtime type match, so a
					// DateTimeOffset for LastCacheRefreshUtc or a non-string value for either
					// string column changes nothing and raises no error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;							
						case "IntegrationApplicationId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (System.Guid?)value;
							break;							
						case "LastCacheRefreshUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.LastCacheRefreshUtc = (System.DateTime?)value;
							break;							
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion
		
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true.
				if( base.SetSystemGuid(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.Id, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}
		[CLSCompliant(false)]
		internal protected IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;
		
		public virtual System.Guid? IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				// When the foreign key changes, the cached IntegrationApplication parent no longer
				// applies, so it is cleared and a notification for the navigation property
				// precedes the one for the key.
				if( base.SetSystemGuid(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.IntegrationApplicationId, value) )
				{
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
					if ( PropertyChanged != null )
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IntegrationApplicationId"));
					}
				}
			}
		}
		
		public virtual System.String ResourceType
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.ResourceType);
			}
			
			set
			{
				if( base.SetSystemString(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.ResourceType, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResourceType"));
				}
			}
		}
		
		public virtual System.String ResourceField
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.ResourceField);
			}
			
			set
			{
				if( base.SetSystemString(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.ResourceField, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResourceField"));
				}
			}
		}
		
		public virtual System.DateTime? LastCacheRefreshUtc
		{
			get
			{
				return base.GetSystemDateTime(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.LastCacheRefreshUtc);
			}
			
			set
			{
				if( base.SetSystemDateTime(DocTypeFieldListQuickBooksDesktopMetadata.ColumnNames.LastCacheRefreshUtc, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LastCacheRefreshUtc"));
				}
			}
		}
		/// <summary>
		/// Built on first access; the field is marked NonSerialized, so after deserialization it is
		/// rebuilt instead of restored.
		/// </summary>
		[System.ComponentModel.Browsable( false )]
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
		
		[NonSerialized]
		private esStrings esstrings = null;
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFieldListQuickBooksDesktop entity)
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
					// new Guid(value) throws FormatException for a malformed string, and the
					// entity is left unchanged.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.IntegrationApplicationId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String ResourceType
			{
				get
				{
					System.String data = entity.ResourceType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ResourceType = value == null || value.Length == 0? (System.String)null : value;
				}
			}
			
			public System.String ResourceField
			{
				get
				{
					System.String data = entity.ResourceField;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ResourceField = value == null || value.Length == 0? (System.String)null : value;
				}
			}
			
			public System.String LastCacheRefreshUtc
			{
				get
				{
					System.DateTime? data = entity.LastCacheRefreshUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Parsing and the getter's formatting both use the current culture, because no
					// format provider is passed.
					entity.LastCacheRefreshUtc = value == null || value.Length == 0 ? (System.DateTime?)null : System.Convert.ToDateTime(value);
				}
			}
			
			private esDocTypeFieldListQuickBooksDesktop entity;
		}
		#region Query Logic
		/// <summary>
		/// Connects a query to this entity so its table reaches OnQueryLoaded and it shares the
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldListQuickBooksDesktopQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			if(this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldListQuickBooksDesktop can only hold one record of data");
			}
			return dataFound;
		}
		#endregion
	}
}
