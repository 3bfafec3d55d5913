/*
 * Maps one row of the CaptureJobSinglePageImageItemZonal table onto an EntitySpaces entity. The
 * row holds a ZonalValue string for a pair of CaptureJobSinglePageImageItemId and
 * DocTypeFieldRecognitionZoneId Guids. The abstract entity reads and writes columns through base
 * getters and setters keyed by CaptureJobSinglePageImageItemZonalMetadata.ColumnNames, and raises
 * PropertyChanged when a setter reports a change. Loading by key goes either through a dynamic
 * query built on esCaptureJobSinglePageImageItemZonalQuery or through a stored procedure named in
 * the metadata's esDefault map. The metadata singleton and its map are built once, when the
 * metadata type's static fields initialize, and the query type reaches that singleton through
 * Meta().
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.UI.WebControls;
using System.Web.UI;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region Abstract Entity
	/// <summary>
	/// This is an Abstract base class for <see cref="CaptureJobSinglePageImageItemZonal"/>.
	/// Allows you to extend the funcionality of the business entity 
	/// object and also override the default EntitySpaces behavior when required
	///
	///</summary>
	[Serializable]
	public abstract class esCaptureJobSinglePageImageItemZonal : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        /// <summary>
        /// Used internally by the entity's hierarchical properties.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal CaptureJobSinglePageImageItem _UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId;
        /// <summary>
        /// Cached related DocTypeFieldRecognitionZone. The DocTypeFieldRecognitionZoneId setter
        /// resets it to null whenever the key changes, just as the CaptureJobSinglePageImageItemId
        /// setter resets the cached item field above.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal DocTypeFieldRecognitionZone _UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId;


		#region esGetDynamicQuery
		/// <summary>
		/// This base version returns null. LoadByPrimaryKeyDynamic calls Where on the result with
		/// no check, so the dynamic load path needs a subclass override that returns a real query.
		/// </summary>
		protected virtual esCaptureJobSinglePageImageItemZonalQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

        public esCaptureJobSinglePageImageItemZonal()
        {
        }

        public esCaptureJobSinglePageImageItemZonal(DataRow row)
            : base(row)
        {
        }

		#region LoadByPrimaryKey
		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL builds a query in
		/// code, and any other value calls the load-by-key stored procedure. Either way the bool
		/// from the load is returned unchanged.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Dispatches the same way as the overload above, except that the caller's sqlAccessType
		/// replaces the connection setting for this one call.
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
			esCaptureJobSinglePageImageItemZonalQuery query = this.GetDynamicQuery();
			// query.Id == id builds a filter expression from the esQueryItem, not a bool. Load
			// then runs the filtered query.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter is named "Id" for the load-by-key procedure, and es.spLoadByPrimaryKey
			// supplies that procedure's name.
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		


		#region INotifyPropertyChanged Members

		/// <summary>
		/// This event fires after a property value changes
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	    protected void OnPropertyChanged(string propertyName)
		{
			// Checks for subscribers first, because invoking a null event delegate would throw.
			if(null != this.PropertyChanged)
			{
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
	
		/// <summary>
		/// Applies the keys one by one through SetProperty, so an unknown name throws after the
		/// earlier keys have already been written.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so that both the typed setters and the raw Row[name] write
			// below have a row to target.
			if (this.Row == null) this.AddNew();

			// The lookup is by property name; in this metadata each property name equals its
			// column name.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null) 
			{			
				// Strings and nulls go through str, which parses text. For example,
				// SetProperty("Id", "") clears Id to null, and a Guid string is parsed by new
				// Guid, which throws FormatException on malformed text.
				if (value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name) 
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "CaptureJobSinglePageImageItemId": this.str.CaptureJobSinglePageImageItemId = (string)value; break;							
						case "DocTypeFieldRecognitionZoneId": this.str.DocTypeFieldRecognitionZoneId = (string)value; break;							
						case "ZonalValue": this.str.ZonalValue = (string)value; break;
					}
				}
				else 
				{
					// Use the strongly typed property
					switch (name) 
					{
						// A non-string value is accepted only when its runtime type is exactly
						// System.Guid; any other type, such as an int, falls through and leaves
						// the property unchanged. ZonalValue has no case in this switch, so a
						// non-string value for it is also left unset.
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "CaptureJobSinglePageImageItemId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CaptureJobSinglePageImageItemId = (System.Guid?)value;
							break;
						case "DocTypeFieldRecognitionZoneId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldRecognitionZoneId = (System.Guid?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not an entity property but is a column of the row's table is
				// written raw, with no type check and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Any other name is rejected, so a misspelled property name surfaces as an
				// exception rather than being ignored.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to Meta.esCaptureJobSinglePageImageItemZonal.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The event is raised only when SetSystemGuid returns true.
				if(base.SetSystemGuid(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.Id, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemZonalMetadata.PropertyNames.Id);
			}
		}		
		
		/// <summary>
		/// Maps to Meta.esCaptureJobSinglePageImageItemZonal.CaptureJobSinglePageImageItemId
		/// </summary>
		virtual public System.Guid? CaptureJobSinglePageImageItemId
		{
			get
			{
				return base.GetSystemGuid(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.CaptureJobSinglePageImageItemId);
			}
			
			set
			{
				if(base.SetSystemGuid(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.CaptureJobSinglePageImageItemId, value))
				{
					// The cached related item is dropped before listeners are notified, so the
					// cache never holds the item for the old key while they react.
					this._UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId = null;
					// Two notifications follow: one for the navigation property name and one for
					// the key property itself.
					this.OnPropertyChanged("UpToCaptureJobSinglePageImageItemByCaptureJobSinglePageImageItemId");
					OnPropertyChanged(CaptureJobSinglePageImageItemZonalMetadata.PropertyNames.CaptureJobSinglePageImageItemId);
				}
			}
		}		
		
		/// <summary>
		/// Maps to Meta.esCaptureJobSinglePageImageItemZonal.DocTypeFieldRecognitionZoneId
		/// </summary>
		virtual public System.Guid? DocTypeFieldRecognitionZoneId
		{
			get
			{
				return base.GetSystemGuid(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.DocTypeFieldRecognitionZoneId);
			}
			
			set
			{
				if(base.SetSystemGuid(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.DocTypeFieldRecognitionZoneId, value))
				{
					// Same order as the item key setter: clear the cached zone, then notify for
					// the navigation name and then for the key.
					this._UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId = null;
					this.OnPropertyChanged("UpToDocTypeFieldRecognitionZoneByDocTypeFieldRecognitionZoneId");
					OnPropertyChanged(CaptureJobSinglePageImageItemZonalMetadata.PropertyNames.DocTypeFieldRecognitionZoneId);
				}
			}
		}		
		
		/// <summary>
		/// Maps to Meta.esCaptureJobSinglePageImageItemZonal.ZonalValue
		/// </summary>
		virtual public System.String ZonalValue
		{
			get
			{
				return base.GetSystemString(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.ZonalValue);
			}
			
			set
			{
				// Notification again depends on the setter's return value.
				if(base.SetSystemString(CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.ZonalValue, value))
					OnPropertyChanged(CaptureJobSinglePageImageItemZonalMetadata.PropertyNames.ZonalValue);
			}
		}		
		

		#region String Properties
		
		/// <summary>
		/// Hidden from designers. It gives a text view of every column, created on first use.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// The backing field is NonSerialized, so it is null after deserialization, and a
				// fresh esStrings is created here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
		#region String Data Type Mapping
		/// <summary>
		/// Converts between typed values and text. Null reads as an empty string, and null or empty
		/// text writes null.
		/// </summary>
		[Serializable]
		public sealed class esStrings 
		{
			public esStrings(esCaptureJobSinglePageImageItemZonal entity)
            {
                this.entity = entity;
            }
			
	
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// The Guid is formatted with its default ToString, which gives 32 hex digits
					// in hyphenated groups.
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Empty text clears the key. Any other text goes to new Guid(value), which
					// throws FormatException when the text cannot be parsed.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
	
			public System.String CaptureJobSinglePageImageItemId
			{
				get
				{
					System.Guid? data = entity.CaptureJobSinglePageImageItemId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CaptureJobSinglePageImageItemId = null;
					else
						entity.CaptureJobSinglePageImageItemId = new System.Guid(value);
				}
			}
			
	
			public System.String DocTypeFieldRecognitionZoneId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldRecognitionZoneId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldRecognitionZoneId = null;
					else
						entity.DocTypeFieldRecognitionZoneId = new System.Guid(value);
				}
			}
			
	
			public System.String ZonalValue
			{
				get
				{
					System.String data = entity.ZonalValue;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// An empty string is stored as null, so this view cannot store an empty
					// ZonalValue; reading null back gives an empty string again.
					if(value == null || value.Length == 0)
						entity.ZonalValue = null;
					else
						entity.ZonalValue = System.Convert.ToString(value);
				}
			}
			

			private esCaptureJobSinglePageImageItemZonal entity;
		}
		#endregion
		
		
		#region Query Logic
		/// <summary>
		/// Must run on a query before it loads. It points the query's load callback at
		/// OnQueryLoaded and gives it this entity's connection, so the results fill this entity.
		/// </summary>
		protected void InitQuery(esCaptureJobSinglePageImageItemZonalQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity fills the entity first and the row count is checked afterwards, so a
			// result of two or more rows throws after population. With zero rows, whatever
			// PopulateEntity reports is returned.
			bool val = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esCaptureJobSinglePageImageItemZonal can only hold one record of data");
			}

			return val;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;
	}
	#endregion
	
	#region Abstract Query
	/// <summary>
	/// Builds filter expressions against the same metadata singleton as the entity. Each property
	/// returns a new esQueryItem typed for its column, used in expressions such as query.Id == id.
	/// </summary>
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItemZonalQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return CaptureJobSinglePageImageItemZonalMetadata.Meta(); }
		}

		#region Convenience Properties
	    
		public esQueryItem Id
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
    
		public esQueryItem CaptureJobSinglePageImageItemId
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.CaptureJobSinglePageImageItemId, esSystemType.Guid); }
		}
    
		public esQueryItem DocTypeFieldRecognitionZoneId
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.DocTypeFieldRecognitionZoneId, esSystemType.Guid); }
		}
    
		public esQueryItem ZonalValue
		{
			get { return new esQueryItem(this, CaptureJobSinglePageImageItemZonalMetadata.ColumnNames.ZonalValue, esSystemType.String); }
		}
	    
		#endregion
		
	}
	#endregion
	

	#region CaptureJobSinglePageImageItemZonalMetadata Class

	[Serializable]
	public class CaptureJobSinglePageImageItemZonalMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Protected, so outside subclasses the instance comes from RegisterDelegateesDefault. Each
		/// column is registered with its ordinal position, 0 to 3, and its property name.
		/// </summary>
		protected CaptureJobSinglePageImageItemZonalMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
		
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PropertyNames.Id;
			// Id is the only primary key column. Its recorded default is the SQL Server newid()
			// expression, which generates a new uniqueidentifier.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
            c.Default = "(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.CaptureJobSinglePageImageItemId, 1, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PropertyNames.CaptureJobSinglePageImageItemId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.DocTypeFieldRecognitionZoneId, 2, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PropertyNames.DocTypeFieldRecognitionZoneId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(ColumnNames.ZonalValue, 3, typeof(System.String), esSystemType.String);			
			c.PropertyName = PropertyNames.ZonalValue;
			// ZonalValue records a character limit, a string default of ('') and, in the esDefault
			// map, the nvarchar type.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
            c.Default = "('')";
			_columns.Add(c);
		}
		#endregion
		
		/// <summary>
		/// Reads the static field meta, which the initializer of _esDefault fills during static
		/// initialization, before this method can read the field.
		/// </summary>
		static public CaptureJobSinglePageImageItemZonalMetadata Meta()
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
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string CaptureJobSinglePageImageItemId = "CaptureJobSinglePageImageItemId";
			public const string DocTypeFieldRecognitionZoneId = "DocTypeFieldRecognitionZoneId";
			public const string ZonalValue = "ZonalValue";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string CaptureJobSinglePageImageItemId = "CaptureJobSinglePageImageItemId";
			public const string DocTypeFieldRecognitionZoneId = "DocTypeFieldRecognitionZoneId";
            public const string ZonalValue = "ZonalValue";
		}
		#endregion	

		/// <summary>
		/// An unregistered name makes the Dictionary indexer throw KeyNotFoundException before the
		/// null check. Only "esDefault" is registered here.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;			
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Runs once, as the initializer of the static field _esDefault. Under a lock on the type
		/// object it creates the dictionary and the singleton, registers the esDefault delegate and
		/// calls it so the map is built eagerly. A second call would throw, since Dictionary.Add
		/// rejects a duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(CaptureJobSinglePageImageItemZonalMetadata))
			{
				if(CaptureJobSinglePageImageItemZonalMetadata.mapDelegates == null)
				{
					CaptureJobSinglePageImageItemZonalMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (CaptureJobSinglePageImageItemZonalMetadata.meta == null)
				{
					CaptureJobSinglePageImageItemZonalMetadata.meta = new CaptureJobSinglePageImageItemZonalMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider map on the first call and caches it. The check uses mapName, while
		/// storage and lookup use the "esDefault" key; the two agree for the only registered name.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{				
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta shadows the static singleton field of the same name.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


				
				// Pairs each column with its SQL Server type and its .NET type.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("CaptureJobSinglePageImageItemId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("DocTypeFieldRecognitionZoneId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("ZonalValue", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				// Source and Destination name the table that is read and written. The sp names are
				// the stored procedures for insert, update, delete, load all and load by key.
				meta.Source = "CaptureJobSinglePageImageItemZonal";
				meta.Destination = "CaptureJobSinglePageImageItemZonal";
				
				meta.spInsert = "proc_CaptureJobSinglePageImageItemZonalInsert";				
				meta.spUpdate = "proc_CaptureJobSinglePageImageItemZonalUpdate";		
				meta.spDelete = "proc_CaptureJobSinglePageImageItemZonalDelete";
				meta.spLoadAll = "proc_CaptureJobSinglePageImageItemZonalLoadAll";
				meta.spLoadByPrimaryKey = "proc_CaptureJobSinglePageImageItemZonalLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		static private CaptureJobSinglePageImageItemZonalMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// This initializer is what triggers RegisterDelegateesDefault when the type's static
		/// fields initialize.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
	#endregion
	
}
