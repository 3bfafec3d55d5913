/*
 * Defines the CategoryLog link entity, which holds a CategoryLogID key plus CategoryID and LogID
 * references, along with its typed collection, its dynamic query and its singleton metadata for
 * EntitySpaces. The collection and the entity each point a query's load callback at themselves
 * through InitQuery, so loaded rows land in the collection or in the single entity. Changing
 * CategoryID or LogID drops the cached related Category or Log object and announces that before
 * the column's own change. CategoryLogMetadata is built once by a static initializer and supplies
 * column descriptions, SQL type maps and stored procedure names.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection base whose members wrap or hide the untyped esEntityCollection members, so
	/// callers get CategoryLog items back.
	/// </summary>
	[Serializable()]
	abstract public class esCategoryLogCollection : esEntityCollection
	{
		public esCategoryLogCollection()
		{
		}

		override protected string GetCollectionName()
		{
			return "CategoryLogCollection";
		}

		/// <summary>
		/// Makes this collection the receiver of the query's loaded table and gives the query the
		/// collection's connection.
		/// </summary>
		protected void InitQuery(esCategoryLogQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}				
		
		/// <summary>
		/// Fills the collection from the loaded table and reports success only when at least one
		/// row arrived, so an empty result returns false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}

		/// <summary>
		/// The as cast gives null for a query that is not an esCategoryLogQuery, and InitQuery then
		/// fails when it sets OnLoadDelegate on that null.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esCategoryLogQuery);
		}		
		
		#region Overrides

		/// <summary>
		/// The as cast yields null if the base returns an entity that is not a CategoryLog.
		/// </summary>
		public virtual CategoryLog DetachEntity(CategoryLog entity)
		{
			return base.DetachEntity(entity) as CategoryLog;
		}

		public virtual CategoryLog AttachEntity(CategoryLog entity)
		{
			return base.AttachEntity(entity) as CategoryLog;
		}
		
		public virtual void Combine(CategoryLogCollection collection)
		{
			base.Combine(collection);
		}

        /// <returns>CategoryLog</returns>
	    public new CategoryLog this[int index]
		{
			get
			{
				return base[index] as CategoryLog;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(CategoryLog);
		}
		#endregion
	}

    [Serializable()]
	abstract public class esCategoryLog : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        [NonSerialized]
        private esCategoryLog.esStrings esstrings;

        /// <summary>
        /// Caches for the related Category and Log objects; the CategoryID and LogID setters reset
        /// them to null so an old related object is not kept after its key changes.
        /// </summary>
        [CLSCompliant(false)]
        protected internal Category _UpToCategoryByCategoryID;
		[CLSCompliant(false)]
		protected internal Log _UpToLogByLogID;

		virtual protected esCategoryLogQuery GetDynamicQuery()
		{
			return null;
		}

		public esCategoryLog()
		{
		}

		public esCategoryLog(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// The connection's SqlAccessType decides between a dynamic WHERE query and the stored
		/// procedure in es.spLoadByPrimaryKey.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int categoryLogID)
		{
			if (base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(categoryLogID);
			else
				return LoadByPrimaryKeyStoredProcedure(categoryLogID);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int categoryLogID)	
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(categoryLogID);
			else
				return LoadByPrimaryKeyStoredProcedure(categoryLogID);
		}
		
		private bool LoadByPrimaryKeyDynamic(int categoryLogID)
		{
			// Null unless a subclass overrides GetDynamicQuery, and the next line calls Where on
			// it.
			esCategoryLogQuery query = this.GetDynamicQuery();
			query.Where(query.CategoryLogID == categoryLogID);
			return query.Load();
		}
	
		private bool LoadByPrimaryKeyStoredProcedure(int categoryLogID)
		{
			esParameters parms = new esParameters();
			// The name CategoryLogID must match the stored procedure's parameter name.
			parms.Add("CategoryLogID", categoryLogID);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}	
		
		#region Events

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
		#region SetProperties/SetProperty Methods

		/// <summary>
		/// Each key goes through SetProperty in dictionary order; the first failing key throws and
		/// leaves earlier keys applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
	
		/// <summary>
		/// Adds a row first when the entity has none. Strings and null for a known column are
		/// parsed through str, so "7" for LogID sets 7 and "" sets null. Other objects are stored
		/// only when they are exactly Int32 for one of the three columns; anything else is silently
		/// ignored. Unknown property names fall back to a raw row column, or throw when the table
		/// lacks one.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
		    if (col != null)
			{			
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "CategoryLogID": this.str.CategoryLogID = (string)value; break;
						case "CategoryID": this.str.CategoryID = (string)value; break;
						case "LogID": this.str.LogID = (string)value; break;
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "CategoryLogID":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.CategoryLogID = (System.Nullable<System.Int32>)value;
							break;
						case "CategoryID":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.CategoryID = (System.Nullable<System.Int32>)value;
							break;
						case "LogID":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.LogID = (System.Nullable<System.Int32>)value;
							break;
						default: break;
					}
				}
			}
			else
			{
				if (this.Row.Table.Columns.Contains(name))
					this.Row[name] = value;
				else
					throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion
		
		#region Entity Properties 

		public virtual System.Nullable<System.Int32> CategoryLogID
		{
			get
			{
				return base.GetSystemInt32(CategoryLogMetadata.ColumnNames.CategoryLogID);
			}
			
			set
			{
				if(base.SetSystemInt32(CategoryLogMetadata.ColumnNames.CategoryLogID, value))
				{
					OnPropertyChanged(CategoryLogMetadata.PropertyNames.CategoryLogID);
				}
			}
		}
		
		public virtual System.Nullable<System.Int32> CategoryID
		{
			get
			{
				return base.GetSystemInt32(CategoryLogMetadata.ColumnNames.CategoryID);
			}
			
			set
			{
				// The cached Category is cleared before the notifications, so a listener reacting
				// to UpToCategoryByCategoryID already sees the reset reference.
				if(base.SetSystemInt32(CategoryLogMetadata.ColumnNames.CategoryID, value))
				{
					this._UpToCategoryByCategoryID = null;
					this.OnPropertyChanged("UpToCategoryByCategoryID");
					OnPropertyChanged(CategoryLogMetadata.PropertyNames.CategoryID);
				}
			}
		}
		
		public virtual System.Nullable<System.Int32> LogID
		{
			get
			{
				return base.GetSystemInt32(CategoryLogMetadata.ColumnNames.LogID);
			}
			
			set
			{
				// Same order as for CategoryID: drop the cached Log, announce UpToLogByLogID, then
				// announce LogID.
				if(base.SetSystemInt32(CategoryLogMetadata.ColumnNames.LogID, value))
				{
					this._UpToLogByLogID = null;
					this.OnPropertyChanged("UpToLogByLogID");
					OnPropertyChanged(CategoryLogMetadata.PropertyNames.LogID);
				}
			}
		}
		
		#endregion
		
		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esCategoryLog.esStrings str
		{
			// Built on first access; because the field is NonSerialized, a deserialized entity
			// rebuilds it here.
			get
			{
				if (esstrings == null)
				{
                    esstrings = new esCategoryLog.esStrings(this);
				}
					
				return esstrings;
			}
		}
		
		/// <summary>
		/// Text view of the three key columns: null reads as "", and null or "" written back stores
		/// null, so a blank value round-trips.
		/// </summary>
		[Serializable()]
		public sealed class esStrings
		{
			public esStrings(esCategoryLog entity)
			{
				this.entity = entity;
			}
			
			public System.String CategoryLogID 
			{
				get
				{
					System.Nullable<System.Int32> data = entity.CategoryLogID;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// "15" stores 15, while text Convert.ToInt32 cannot parse, or a value beyond
					// Int32 range, throws and leaves the column unchanged.
					if(value == null || value.Length == 0) 
						entity.CategoryLogID = null;
					else 
						entity.CategoryLogID = System.Convert.ToInt32(value);
				}
			}
			
			public System.String CategoryID 
			{
				get
				{
					System.Nullable<System.Int32> data = entity.CategoryID;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CategoryID = null;
					else 
						entity.CategoryID = System.Convert.ToInt32(value);
				}
			}
			
			public System.String LogID 
			{
				get
				{
					System.Nullable<System.Int32> data = entity.LogID;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LogID = null;
					else 
						entity.LogID = System.Convert.ToInt32(value);
				}
			}
			
			private esCategoryLog entity;
		}

		#endregion

		/// <summary>
		/// Routes the query's loaded table into this entity and shares this entity's connection
		/// with the query.
		/// </summary>
		protected void InitQuery(esCategoryLogQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;			
			query.es.Connection = ((IEntity)this).Connection;
		}

        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
		{
            // Populates first and checks afterwards, so a result with two rows throws after both
            // have been loaded into the entity.
            bool val = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esCategoryLog can only hold one record of data");
            }

            return val;
		}
	}


    [Serializable()]
    abstract public class esCategoryLogQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return CategoryLogMetadata.Meta(); }
		}
	
		public esQueryItem CategoryLogID
		{
			get { return new esQueryItem(this, CategoryLogMetadata.ColumnNames.CategoryLogID, esSystemType.Int32); }
		}

        public esQueryItem CategoryID
        {
            get { return new esQueryItem(this, CategoryLogMetadata.ColumnNames.CategoryID, esSystemType.Int32); }
        }

        public esQueryItem LogID
        {
            get { return new esQueryItem(this, CategoryLogMetadata.ColumnNames.LogID, esSystemType.Int32); }
        }
	}

	[Serializable()]
	public class CategoryLogMetadata : esMetadata, IMetadata
	{

		#region Singleton Implementation

		private static CategoryLogMetadata meta;
		
		/// <summary>
		/// Returns the singleton created by RegisterDelegateesDefault when the type is initialized.
		/// </summary>
		static public CategoryLogMetadata Meta()
		{
			return CategoryLogMetadata.meta;
		}
		
		/// <summary>
		/// Only CategoryLogID is marked as primary key and auto-increment; CategoryID and LogID are
		/// plain Int32 columns with ordinals 1 and 2, matching the order they are added.
		/// </summary>
		protected CategoryLogMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// CategoryLogID
			c = new esColumnMetadata("CategoryLogID", 0, System.Type.GetType("System.Int32"), esSystemType.Int32);
			c.PropertyName = "CategoryLogID";
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;

			_columns.Add(c);
			
			// CategoryID
			c = new esColumnMetadata("CategoryID", 1, System.Type.GetType("System.Int32"), esSystemType.Int32);
			c.PropertyName = "CategoryID";
			c.NumericPrecision = 10;

			_columns.Add(c);
			
			// LogID
			c = new esColumnMetadata("LogID", 2, System.Type.GetType("System.Int32"), esSystemType.Int32);
			c.PropertyName = "LogID";
			c.NumericPrecision = 10;

			_columns.Add(c);

		}
		#endregion	

		public Guid DataID
		{
			get { return _dataID; }
		}	

		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{	
			get	{ return _columns; }
		}

		#region Column Properties
		
		public class ColumnNames
		{
			public const string CategoryLogID = "CategoryLogID";
			public const string CategoryID = "CategoryID";
			public const string LogID = "LogID";
		};
		
		public class PropertyNames
		{
			public const string CategoryLogID = "CategoryLogID";
			public const string CategoryID = "CategoryID";
			public const string LogID = "LogID";
		}
		
		#endregion Column Properties
						
		#region Provider Specific Metadata
		
		/// <summary>
		/// Only "esDefault" is registered, and the dictionary indexer throws KeyNotFoundException
		/// for any other name before the null check.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
				
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#endregion

		/// <summary>
		/// Invoked only by the _esDefault field initializer. It creates the singleton, registers
		/// esDefault and calls it at once so the default map exists up front; calling it again
		/// would throw on the duplicate "esDefault" key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CategoryLogMetadata))
			{
				if(CategoryLogMetadata.mapDelegates == null)
				{
					CategoryLogMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CategoryLogMetadata.meta == null)
				{
					CategoryLogMetadata.meta = new CategoryLogMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds and caches the default map on first call: int type maps for all three columns,
		/// the CategoryLog table as source and destination, and the stored procedure names used for
		/// writes and loads.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap("CategoryLogID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CategoryID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LogID", new esTypeMap("int", "System.Int32"));			
				meta.Source = "CategoryLog";
				meta.Destination = "CategoryLog";
				
				meta.spInsert = "proc_CategoryLogInsert";
				meta.spUpdate = "proc_CategoryLogUpdate";		
				meta.spDelete = "proc_CategoryLogDelete";
				meta.spLoadAll = "proc_CategoryLogLoadAll";
				meta.spLoadByPrimaryKey = "proc_CategoryLogLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		static private int _esDefault = RegisterDelegateesDefault();
		/// <summary>
		/// Without an initializer, this field keeps the dictionary set by RegisterDelegateesDefault
		/// even though it is declared after _esDefault.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
