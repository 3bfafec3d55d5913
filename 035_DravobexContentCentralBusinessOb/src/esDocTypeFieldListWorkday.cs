/*
 * Abstract EntitySpaces entity for one DocTypeFieldListWorkday row. Its typed properties read and
 * write row columns named in DocTypeFieldListWorkdayMetadata and raise PropertyChanged only on a
 * real change. LoadByPrimaryKey fills the entity either through a dynamic query, wired back by
 * InitQuery and OnQueryLoaded, or through the load-by-key stored procedure. SetProperty accepts
 * loosely typed values by name. Strings go through the nested esStrings wrapper, which converts
 * text to and from Guid, Int32 and DateTime.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeFieldListWorkday : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// The base returns null, so the dynamic load path needs a subclass override that returns a
		/// query already passed through InitQuery.
		/// </summary>
		protected virtual esDocTypeFieldListWorkdayQuery GetDynamicQuery()
		{
			return null;
		}
	
		#region Constructors
		
		public esDocTypeFieldListWorkday() {}
		public esDocTypeFieldListWorkday(DataRow row) : base(row) {}
		
		#endregion
		
		#region Dynamic Query Methods

		#region 1. LoadByPrimaryKey(params object[] values)
		
		/// <summary>
		/// The connection's SqlAccessType picks the path: DynamicSQL builds a query, and any other
		/// value calls the stored procedure named in the metadata.
		/// </summary>
		public virtual bool LoadByPrimaryKey(Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
        }

        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
        }

        /// <summary>
        /// Filters on Id and calls Load. Through InitQuery the result reaches OnQueryLoaded, which
        /// fills this entity and returns whether a row was found.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(Guid id)
        {
			esDocTypeFieldListWorkdayQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as a parameter named Id to the procedure in es.spLoadByPrimaryKey, which
		/// the metadata sets to proc_DocTypeFieldListWorkdayLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);

			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#endregion

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged when at least one handler is attached. The property setters call
		/// it only when the base setter returns true.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null) 
			{
			    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        #region Set/Get Methods
        
        /// <summary>
        /// Applies each key in order through SetProperty, so an unknown name throws partway and
        /// leaves earlier keys already set.
        /// </summary>
        override public void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }
        
        override public void SetProperty(string name, object value)
        {
            // If we don't have a row - let's create it
            if (this.Row == null)
                this.AddNew();

			// The lookup is by property name. Names that are not metadata columns but exist in the
			// row's table, such as extra columns from a joined query, take the raw-assignment
			// branch below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through esStrings, which parses text. For example,
				// SetProperty("ServiceType", "42") stores 42 through Convert.ToInt32, while null
				// or "" clears the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "IntegrationApplicationId": this.str.IntegrationApplicationId = (string)value; break;
						case "ServiceType": this.str.ServiceType = (string)value; break;
						case "Service": this.str.Service = (string)value; break;
						case "ServiceOperation": this.str.ServiceOperation = (string)value; break;
						case "ServiceField": this.str.ServiceField = (string)value; break;
						case "LastCacheRefreshUtc": this.str.LastCacheRefreshUtc = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type matches exactly.
					// SetProperty("ServiceType", 5L) passes an Int64 and is silently ignored.
					// Non-string values for the three String columns fall to default and are
					// ignored as well.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (Guid?)value;
							break;
						case "IntegrationApplicationId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (Guid?)value;
							break;
						case "ServiceType":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ServiceType = (Int32?)value;
							break;
						case "LastCacheRefreshUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.LastCacheRefreshUtc = (DateTime?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes straight into the DataRow, with no type conversion and no
				// PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				// The name is neither a metadata property nor a table column.
				throw new Exception("SetProperty Error: '" + name + "' not found");				
			}
        }
        #endregion
        
	
		/// <summary>
		/// Primary key, read and written through the base Guid helpers using the column name from
		/// the metadata.
		/// </summary>
		public virtual Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldListWorkdayMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldListWorkdayMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.Id);
				}
			}
		}
		
		/// <summary>
		/// Cached related IntegrationApplication. The IntegrationApplicationId setter clears it
		/// whenever the key actually changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal IntegrationApplication  _UpToIntegrationApplicationByIntegrationApplicationId;
		
		public virtual Guid? IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldListWorkdayMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				// On a real change, the cached IntegrationApplication reference is dropped and
				// listeners are told about both the reference and the key.
				if(base.SetSystemGuid(DocTypeFieldListWorkdayMetadata.ColumnNames.IntegrationApplicationId, value))
				{
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.IntegrationApplicationId);
				}
			}
		}
		
		public virtual Int32? ServiceType
		{
			get
			{
				return base.GetSystemInt32(DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceType);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceType, value))
				{
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.ServiceType);
				}
			}
		}
		
		public virtual String Service
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListWorkdayMetadata.ColumnNames.Service);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldListWorkdayMetadata.ColumnNames.Service, value))
				{
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.Service);
				}
			}
		}
		
		public virtual String ServiceOperation
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceOperation);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceOperation, value))
				{
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.ServiceOperation);
				}
			}
		}
		
		public virtual String ServiceField
		{
			get
			{
				return base.GetSystemString(DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceField);
			}
			
			set
			{
				if(base.SetSystemString(DocTypeFieldListWorkdayMetadata.ColumnNames.ServiceField, value))
				{
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.ServiceField);
				}
			}
		}
		
		public virtual DateTime? LastCacheRefreshUtc
		{
			get
			{
				return base.GetSystemDateTime(DocTypeFieldListWorkdayMetadata.ColumnNames.LastCacheRefreshUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocTypeFieldListWorkdayMetadata.ColumnNames.LastCacheRefreshUtc, value))
				{
					OnPropertyChanged(DocTypeFieldListWorkdayMetadata.PropertyNames.LastCacheRefreshUtc);
				}
			}
		}
		
		/// <summary>
		/// Created on first access. The backing field is NonSerialized, so after deserialization
		/// the wrapper is rebuilt on demand around this entity.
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
		/// Links a query to this entity: loading the query calls OnQueryLoaded, and the query uses
		/// this entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldListWorkdayQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// Fills the entity from the loaded table, then throws if more than one row arrived. A
		/// query used to load a single entity must therefore match at most one row.
		/// </summary>
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldListWorkday can only hold one record of data");
			}

			return dataFound;
		}
		
		#region esStrings
		/// <summary>
		/// Text view of the entity's columns. Getters turn null into an empty string, and setters
		/// turn null or empty into null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFieldListWorkday entity)
			{
				this.entity = entity;
			}
			#region String Properties
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					// new Guid(value) throws FormatException for text that is not a GUID. The
					// entity is then left unchanged.
					entity.Id = (value == null || value == string.Empty) ? (System.Guid?) null : new System.Guid(value);
				}
			}
			
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.IntegrationApplicationId = (value == null || value == string.Empty) ? (System.Guid?) null : new System.Guid(value);
				}
			}
			
			public System.String ServiceType
			{
				get
				{
					System.Int32? data = entity.ServiceType;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					// Convert.ToInt32 parses with the current culture and throws for non-numeric
					// text or values outside the Int32 range.
					entity.ServiceType = (value == null || value == string.Empty) ? (System.Int32?) null : Convert.ToInt32(value);
				}
			}
			
			public System.String Service
			{
				get
				{
					System.String data = entity.Service;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.Service = (value == null || value == string.Empty) ? null : Convert.ToString(value);
				}
			}
			
			public System.String ServiceOperation
			{
				get
				{
					System.String data = entity.ServiceOperation;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ServiceOperation = (value == null || value == string.Empty) ? null : Convert.ToString(value);
				}
			}
			
			public System.String ServiceField
			{
				get
				{
					System.String data = entity.ServiceField;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ServiceField = (value == null || value == string.Empty) ? null : Convert.ToString(value);
				}
			}
			
			public System.String LastCacheRefreshUtc
			{
				get
				{
					System.DateTime? data = entity.LastCacheRefreshUtc;
					// Formats and parses with the current culture, so a round trip through this
					// property depends on the culture staying the same.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.LastCacheRefreshUtc = (value == null || value == string.Empty) ? (System.DateTime?) null : Convert.ToDateTime(value);
				}
			}
			

			#endregion
			
			private esDocTypeFieldListWorkday entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
