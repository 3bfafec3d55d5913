/*
 * Defines the abstract Category entity, its dynamic query and its column metadata on top of
 * EntitySpaces. An entity loads one row by primary key, either through a dynamic query from
 * GetDynamicQuery or through the stored procedure in es.spLoadByPrimaryKey. OnQueryLoaded rejects
 * results with more than one row. Values arrive through typed properties, through the string
 * wrapper esStrings, or by name through SetProperty, and each typed setter raises PropertyChanged
 * when the base setter returns true. CategoryMetadata is a process-wide singleton built by a
 * static initializer and read by esCategoryQuery.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable()]
	abstract public class esCategory : esEntity, System.ComponentModel.INotifyPropertyChanged
	{

		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// Returns null here, but LoadByPrimaryKeyDynamic calls Where on the result, so the
		/// DynamicSQL path needs a subclass override that returns a real query.
		/// </summary>
		virtual protected esCategoryQuery GetDynamicQuery()
		{
			return null;
		}

		public esCategory()
		{
		}

		public esCategory(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// The connection's SqlAccessType picks the path: DynamicSQL builds a filtered query, and
		/// any other setting runs the stored procedure named in es.spLoadByPrimaryKey.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int categoryID)
		{
			if (base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(categoryID);
			else
				return LoadByPrimaryKeyStoredProcedure(categoryID);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller names the access type instead of the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int categoryID)	
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(categoryID);
			else
				return LoadByPrimaryKeyStoredProcedure(categoryID);
		}
		
		private bool LoadByPrimaryKeyDynamic(int categoryID)
		{
			esCategoryQuery query = this.GetDynamicQuery();
			// Adds an equality filter on the key column, e.g. categoryID 7 becomes CategoryID ==
			// 7, then returns whatever Load reports.
			query.Where(query.CategoryID == categoryID);
			return query.Load();
		}
	
		private bool LoadByPrimaryKeyStoredProcedure(int categoryID)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the stored procedure's parameter, which is CategoryID.
			parms.Add("CategoryID", categoryID);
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
		/// Applies each key through SetProperty in the dictionary's enumeration order; a key that
		/// throws stops the loop and leaves earlier keys already applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
	
		/// <summary>
		/// Creates a row with AddNew when none exists. For a known column, null or a string goes
		/// through the esStrings parser, so "42" for CategoryID becomes 42 and "" becomes null. Any
		/// other object is applied only when it is exactly an Int32 for CategoryID, so 42L, or a
		/// non-string CategoryName, is ignored without error. Names missing from the metadata are
		/// written straight into the row if the table has that column; otherwise an exception is
		/// thrown.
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
						case "CategoryID": this.str.CategoryID = (string)value; break;
						case "CategoryName": this.str.CategoryName = (string)value; break;
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "CategoryID":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.CategoryID = (System.Nullable<System.Int32>)value;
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
		
		public virtual System.Nullable<System.Int32> CategoryID
		{
			get
			{
				return base.GetSystemInt32(CategoryMetadata.ColumnNames.CategoryID);
			}
			
			set
			{
				if(base.SetSystemInt32(CategoryMetadata.ColumnNames.CategoryID, value))
				{
					OnPropertyChanged(CategoryMetadata.PropertyNames.CategoryID);
				}
			}
		}
		
		public virtual System.String CategoryName
		{
			get
			{
				return base.GetSystemString(CategoryMetadata.ColumnNames.CategoryName);
			}
			
			set
			{
				if(base.SetSystemString(CategoryMetadata.ColumnNames.CategoryName, value))
				{
					OnPropertyChanged(CategoryMetadata.PropertyNames.CategoryName);
				}
			}
		}
		
		#endregion
		
		#region String Properties

		[System.ComponentModel.Browsable(false)]		
		public esStrings str
		{
			// Created lazily. The field is NonSerialized, so after deserialization it is null and
			// a new wrapper is built on first access.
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
		/// String view over the entity: a null value reads as an empty string, and a null or empty
		/// string writes null, so a missing value round-trips through text.
		/// </summary>
		[Serializable()]
		public sealed class esStrings
		{
			public esStrings(esCategory entity)
			{
				this.entity = entity;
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
					// "15" stores 15, while text that Convert.ToInt32 cannot parse, or a number
					// outside Int32 range, throws before the entity is touched.
					if(value == null || value.Length == 0) 
						entity.CategoryID = null;
					else 
						entity.CategoryID = System.Convert.ToInt32(value);
				}
			}
			
			public System.String CategoryName 
			{
				get
				{
					System.String data = entity.CategoryName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CategoryName = null;
					else 
						entity.CategoryName = System.Convert.ToString(value);
				}
			}
			
			private esCategory entity;
		}
				
		#endregion

		/// <summary>
		/// Points the query's load callback at this entity and gives the query this entity's
		/// connection, so rows the query loads fill this entity.
		/// </summary>
		protected void InitQuery(esCategoryQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;			
			query.es.Connection = ((IEntity)this).Connection;
		}

        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
		{
            // The entity is populated before the count is checked, so when more than one row comes
            // back the exception is thrown after the rows are already loaded.
            bool val = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esCategory can only hold one record of data");
            }

            return val;
		}
	}


    [Serializable()]
	abstract public class esCategoryQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return CategoryMetadata.Meta(); }
		}
	
		public esQueryItem CategoryID
		{
			get { return new esQueryItem(this, CategoryMetadata.ColumnNames.CategoryID, esSystemType.Int32); }
		}

		public esQueryItem CategoryName
		{
			get { return new esQueryItem(this, CategoryMetadata.ColumnNames.CategoryName, esSystemType.String); }
		}
	}

	[Serializable()]
	public class CategoryMetadata : esMetadata, IMetadata
	{

		#region Singleton Implementation

		private static CategoryMetadata meta;
		
		/// <summary>
		/// Returns the singleton that RegisterDelegateesDefault creates during static
		/// initialization.
		/// </summary>
		static public CategoryMetadata Meta()
		{
			return CategoryMetadata.meta;
		}
		
		/// <summary>
		/// Column ordinals 0 and 1 follow the order the columns are added. CategoryID is the
		/// auto-increment primary key, and CategoryName holds up to 64 characters.
		/// </summary>
		protected CategoryMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// CategoryID
			c = new esColumnMetadata("CategoryID", 0, System.Type.GetType("System.Int32"), esSystemType.Int32);
			c.PropertyName = "CategoryID";
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;

			_columns.Add(c);
			
			// CategoryName
			c = new esColumnMetadata("CategoryName", 1, System.Type.GetType("System.String"), esSystemType.String);
			c.PropertyName = "CategoryName";
			c.CharacterMaxLength = 64;
			c.NumericPrecision = 0;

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
			public const string CategoryID = "CategoryID";
			public const string CategoryName = "CategoryName";
		};
		
		public class PropertyNames
		{
			public const string CategoryID = "CategoryID";
			public const string CategoryName = "CategoryName";
		}
		
		#endregion Column Properties
						
		#region Provider Specific Metadata
		
		/// <summary>
		/// Only "esDefault" is registered. For any other name, the dictionary indexer throws
		/// KeyNotFoundException before the null check is reached.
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
		/// Runs once, through the _esDefault static field initializer. It creates the singleton,
		/// then registers and immediately invokes esDefault so the default map is built up front. A
		/// second call would make Dictionary.Add throw on the duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CategoryMetadata))
			{
				if(CategoryMetadata.mapDelegates == null)
				{
					CategoryMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CategoryMetadata.meta == null)
				{
					CategoryMetadata.meta = new CategoryMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the default provider map on first use and caches it in _providerMetadataMaps. The
		/// map holds the SQL type of each column, the Category table as source and destination, and
		/// the stored procedure names for insert, update, delete and both loads.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				meta.AddTypeMap("CategoryID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CategoryName", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "Category";
				meta.Destination = "Category";
				
				meta.spInsert = "proc_CategoryInsert";
				meta.spUpdate = "proc_CategoryUpdate";		
				meta.spDelete = "proc_CategoryDelete";
				meta.spLoadAll = "proc_CategoryLoadAll";
				meta.spLoadByPrimaryKey = "proc_CategoryLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		static private int _esDefault = RegisterDelegateesDefault();
		/// <summary>
		/// Has no initializer, so it keeps the dictionary assigned by RegisterDelegateesDefault
		/// even though it is declared after _esDefault.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
