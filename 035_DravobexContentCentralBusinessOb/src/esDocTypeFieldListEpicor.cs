/*
 * Abstract entity for a single row of the table described by DocTypeFieldListEpicorMetadata. It
 * loads by primary key through either a dynamic query or a stored procedure, exposes the five
 * columns as typed properties that raise PropertyChanged only on a real change, and offers a
 * string view through str. SetProperty routes name/value pairs to the typed setters or the string
 * converters. Results from dynamic queries come back through the delegate set in InitQuery to
 * OnQueryLoaded, which rejects more than one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListEpicor : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, yet LoadByPrimaryKeyDynamic calls Where on the result, so the
		/// dynamic-SQL path needs a derived class that returns a query, set up through InitQuery.
		/// </summary>
		virtual protected esDocTypeFieldListEpicorQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeFieldListEpicor()
		{
		}

		public esDocTypeFieldListEpicor(System.Data.DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Chooses the load path from the connection's SqlAccessType: DynamicSQL builds a query
		/// filtered on Id, and any other setting calls the load-by-key stored procedure named in
		/// the metadata.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldListEpicorQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			// Load hands the returned table to OnQueryLoaded through the delegate set in
			// InitQuery, which fills this entity.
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
		/// Writes one property by name and first adds a row if the entity has none. Names in the
		/// metadata go through the typed setters so change events fire; other names that still
		/// exist as DataTable columns are written raw, and anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and strings go through the str converters: for example "" or null for Id
				// sets Id to null, while a malformed GUID string makes the Guid constructor throw
				// FormatException.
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
					// Non-string values apply only when their runtime type matches exactly; an int
					// passed for Id, or any non-string for ResourceType or ResourceField, reaches
					// no setter and is ignored.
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
				return base.GetSystemGuid(DocTypeFieldListEpicorMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The event fires only when SetSystemGuid returns true.
				if( base.SetSystemGuid(DocTypeFieldListEpicorMetadata.ColumnNames.Id, value) && PropertyChanged != null )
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
				return base.GetSystemGuid(DocTypeFieldListEpicorMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				// A changed key invalidates the cached parent IntegrationApplication, so the field
				// is cleared and listeners hear of both the navigation property and the key.
				if( base.SetSystemGuid(DocTypeFieldListEpicorMetadata.ColumnNames.IntegrationApplicationId, value) )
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
				return base.GetSystemString(DocTypeFieldListEpicorMetadata.ColumnNames.ResourceType);
			}
			
			set
			{
				if( base.SetSystemString(DocTypeFieldListEpicorMetadata.ColumnNames.ResourceType, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResourceType"));
				}
			}
		}
		
		public virtual System.String ResourceField
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListEpicorMetadata.ColumnNames.ResourceField);
			}
			
			set
			{
				if( base.SetSystemString(DocTypeFieldListEpicorMetadata.ColumnNames.ResourceField, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResourceField"));
				}
			}
		}
		
		public virtual System.DateTime? LastCacheRefreshUtc
		{
			get
			{
				return base.GetSystemDateTime(DocTypeFieldListEpicorMetadata.ColumnNames.LastCacheRefreshUtc);
			}
			
			set
			{
				if( base.SetSystemDateTime(DocTypeFieldListEpicorMetadata.ColumnNames.LastCacheRefreshUtc, value) && PropertyChanged != null )
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LastCacheRefreshUtc"));
				}
			}
		}
		/// <summary>
		/// Created on first use; the backing field is not serialized, so a deserialized entity
		/// builds a fresh one.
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
			public esStrings(esDocTypeFieldListEpicor entity)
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
					// Convert.ToString and Convert.ToDateTime run without a format provider, so
					// dates are formatted and parsed in the current culture and a string written
					// under one culture may not parse under another.
					entity.LastCacheRefreshUtc = value == null || value.Length == 0 ? (System.DateTime?)null : System.Convert.ToDateTime(value);
				}
			}
			
			private esDocTypeFieldListEpicor entity;
		}
		#region Query Logic
		/// <summary>
		/// Ties a query to this entity: its results return through OnQueryLoaded, and it runs on
		/// the entity's own connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldListEpicorQuery query)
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
				throw new Exception("esDocTypeFieldListEpicor can only hold one record of data");
			}
			return dataFound;
		}
		#endregion
	}
}
