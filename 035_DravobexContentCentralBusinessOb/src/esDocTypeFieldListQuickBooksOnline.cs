/*
 * Wraps a single row of the field-list table, whose five columns are read and written through
 * typed, change-notifying properties, including an IntegrationApplicationId foreign key.
 * LoadByPrimaryKey chooses dynamic SQL or a stored procedure. On the dynamic path the query comes
 * from GetDynamicQuery, and its loaded table reaches OnQueryLoaded through the delegate that
 * InitQuery sets. SetProperty and SetProperties take untyped values: strings go through the
 * esStrings view, which parses them, and other values go through the typed setters. Changing
 * IntegrationApplicationId also drops the cached related IntegrationApplication.
 */
using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract EntitySpaces entity holding one DocTypeFieldListQuickBooksOnline row. Loads that find more than one row
	/// throw in OnQueryLoaded, so an instance never carries more than one record.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldListQuickBooksOnline : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the metadata's column-name members so they can be referenced through this
		/// entity type.
		/// </summary>
		public class ColumnNames : DocTypeFieldListQuickBooksOnlineMetadata.ColumnNames { }

		/// <summary>
		/// Derived classes must override this to return a query. The dynamic load path calls Where
		/// on the result without checking for null.
		/// </summary>
		protected virtual esDocTypeFieldListQuickBooksOnlineQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeFieldListQuickBooksOnline()
		{
		}
		
		public esDocTypeFieldListQuickBooksOnline(System.Data.DataRow row) : base(row)
		{
		}
	
		/// <summary>
		/// Loads an entity by primary key. If the key does not exist the entity stays empty and
		/// RowCount is 0; otherwise RowCount is 1.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Any access type other than DynamicSQL goes to the stored procedure path.
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller's sqlAccessType replaces the
		/// connection's setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFieldListQuickBooksOnlineQuery query = this.GetDynamicQuery();
			// Filtering on the key column should match at most one row, and OnQueryLoaded throws
			// if more than one comes back.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The key is sent as a parameter named Id, and the procedure name comes from
			// es.spLoadByPrimaryKey.
			parms.Add("Id", id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// The subscriber check comes first because raising an event with no handlers would
			// throw.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Entries are applied in key order, and each key must be a string or the foreach cast
			// throws. If one entry fails, the loop stops and the entries before it stay applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Adds a row first so that a fresh entity can be filled entirely through SetProperty.
			if (this.Row == null) this.AddNew();

			// Names are matched against the metadata's property names first. Names it does not
			// know fall through to raw row columns, or to the exception below.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
				
			if (col != null)
			{
				// Null and strings go through str, which parses the text into the column type. For
				// example, "" or null for LastCacheRefreshUtc clears it, while text that is not a
				// date throws from Convert.ToDateTime.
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
					// A non-string value is assigned only when its runtime type matches the column
					// exactly, so a DateTime passed for Id changes nothing. ResourceType and
					// ResourceField have no case here, so a non-string value for either is also
					// left unapplied.
					switch (name)
					{
						case "Id":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "IntegrationApplicationId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (System.Nullable<System.Guid>)value;
							break;
						case "LastCacheRefreshUtc":
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.LastCacheRefreshUtc = (System.Nullable<System.DateTime>)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Writes straight into the DataRow with no type check and no PropertyChanged
				// event.
				this.Row[name] = value;
			}
			else
			{
				throw new System.Exception("SetProperty Error: '" + name + "' not found");
			}				
		}

		/// <summary>
		/// Each typed property reads and writes the row column of the same name. Its setter raises
		/// PropertyChanged only when the base Set call returns true.
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");	
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}		

		virtual public System.Nullable<System.Guid> IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid("IntegrationApplicationId");	
			}
			
			set
			{
				if(base.SetSystemGuid("IntegrationApplicationId", value))
				{
					// Dropping the cached related entity keeps it from pointing at the old key.
					// Listeners are told about both the relation and the id.
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
					this.OnPropertyChanged("IntegrationApplicationId");
				}
			}
		}		

		virtual public string ResourceType
		{
			get
			{
				return base.GetSystemString("ResourceType");	
			}
			
			set
			{
				if(base.SetSystemString("ResourceType", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResourceType"));
				}
			}
		}		

		virtual public string ResourceField
		{
			get
			{
				return base.GetSystemString("ResourceField");	
			}
			
			set
			{
				if(base.SetSystemString("ResourceField", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResourceField"));
				}
			}
		}		

		virtual public System.Nullable<System.DateTime> LastCacheRefreshUtc
		{
			get
			{
				return base.GetSystemDateTime("LastCacheRefreshUtc");	
			}
			
			set
			{
				if(base.SetSystemDateTime("LastCacheRefreshUtc", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LastCacheRefreshUtc"));
				}
			}
		}		

		/// <summary>
		/// Caches the related IntegrationApplication, and the IntegrationApplicationId setter
		/// resets it to null whenever the id actually changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;


		[Browsable(false)]
		public esDocTypeFieldListQuickBooksOnline.esStrings str
		{
			get
			{
				// The view is created on first use and then reused.
				if (esstrings == null)
				{
					esstrings = new esDocTypeFieldListQuickBooksOnline.esStrings(this);
				}

				return esstrings;
			}
		}
		
		/// <summary>
		/// This field is not serialized, so after deserialization it is null until str recreates
		/// it.
		/// </summary>
		[System.NonSerialized]
		private esDocTypeFieldListQuickBooksOnline.esStrings esstrings = null;
	
		/// <summary>
		/// Routes loaded rows through OnQueryLoaded and makes the query run on this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldListQuickBooksOnlineQuery query)
		{
            query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
            query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
            
		}


		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// PopulateEntity runs before the count check, so when more than one row arrives the
			// entity is already filled by the time the exception is thrown.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new System.Exception("esDocTypeFieldListQuickBooksOnline can only hold one record of data");
			}

			return val;
		}
	
		
		/// <summary>
		/// String view of the entity. Getters return an empty string for null. Setters treat null
		/// or "" as null and parse any other text, throwing when the text is not valid for the
		/// column type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Every read and write passes straight through to the owning entity's typed
			/// properties, so this view holds no values of its own.
			/// </summary>
			public esStrings(esDocTypeFieldListQuickBooksOnline entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString gives a Guid in its standard hyphenated form, which the
					// setter's new Guid(string) accepts back.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.Id = null;
					}
				}
			}
			
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.IntegrationApplicationId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.IntegrationApplicationId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.IntegrationApplicationId = null;
					}
				}
			}
			
			public System.String ResourceType
			{
				get
				{
					System.String data = entity.ResourceType;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Text is stored as given; only null and "" become null.
						entity.ResourceType = System.Convert.ToString(value);
					}
					else
					{
						entity.ResourceType = null;
					}
				}
			}
			
			public System.String ResourceField
			{
				get
				{
					System.String data = entity.ResourceField;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.ResourceField = System.Convert.ToString(value);
					}
					else
					{
						entity.ResourceField = null;
					}
				}
			}
			
			public System.String LastCacheRefreshUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.LastCacheRefreshUtc;
					// The date is formatted with the current culture, and the setter parses with
					// Convert.ToDateTime, also in the current culture. The round trip therefore
					// depends on the culture staying the same.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.LastCacheRefreshUtc = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
					}
					else
					{
						entity.LastCacheRefreshUtc = null;
					}
				}
			}
			

			/// <summary>
			/// Points back to the entity this view reads and writes.
			/// </summary>
			private esDocTypeFieldListQuickBooksOnline entity;
		}
	}
}
