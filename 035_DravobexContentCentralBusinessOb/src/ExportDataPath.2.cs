/*
 * Describes the ExportDataPath table to the EntitySpaces layer. esExportDataPathQuery exposes its
 * four columns as typed query items. ExportDataPathMetadata holds the column definitions and a
 * provider map of database types, table names and stored procedure names. A static initializer
 * creates one shared metadata instance under a lock, then registers the "esDefault" map and builds
 * it at once, so Meta() and GetProviderMetadata can be used as soon as the class is touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDataPathQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return ExportDataPathMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each access creates a new esQueryItem bound to this query and named by the ColumnNames
		/// constant, so query text and metadata use the same column name.
		/// </summary>
		public esQueryItem Id 
		{ 
			get { return new esQueryItem(this, ExportDataPathMetadata.ColumnNames.Id, esSystemType.Guid); } 
		} 
		
		public esQueryItem Name 
		{ 
			get { return new esQueryItem(this, ExportDataPathMetadata.ColumnNames.Name, esSystemType.String); } 
		} 
		
		public esQueryItem Description 
		{ 
			get { return new esQueryItem(this, ExportDataPathMetadata.ColumnNames.Description, esSystemType.String); } 
		} 
		
		public esQueryItem Path 
		{ 
			get { return new esQueryItem(this, ExportDataPathMetadata.ColumnNames.Path, esSystemType.String); } 
		} 
		
	}
	
	[Serializable]
	public class ExportDataPathMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Defines the four columns in ordinal order 0 to 3. Id is the primary key and is filled by
		/// the database default newid(). Description is the only nullable column, and the text
		/// columns are capped at 50, 128 and 260 characters.
		/// </summary>
		protected ExportDataPathMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);			c.PropertyName = PropertyNames.Id;			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;			c.HasDefault = true;			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.Name, 1, typeof(string), esSystemType.String);			c.PropertyName = PropertyNames.Name;			c.CharacterMaxLength = 50;			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.Description, 2, typeof(string), esSystemType.String);			c.PropertyName = PropertyNames.Description;			c.CharacterMaxLength = 128;			c.NumericPrecision = 0;			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(ColumnNames.Path, 3, typeof(string), esSystemType.String);			c.PropertyName = PropertyNames.Path;			c.CharacterMaxLength = 260;			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
		
		static public ExportDataPathMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
	
		/// <summary>
		/// False means one provider map serves every connection, so callers ask only for
		/// "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get { return base._columns; }
		}
		
		
		
#region ColumnNames
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Name = "Name";
			 public const string Description = "Description";
			 public const string Path = "Path";
		}
		#endregion
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Name = "Name";
			 public const string Description = "Description";
			 public const string Path = "Path";
		}
		#endregion
		
		/// <summary>
		/// Looks the delegate up by map name and runs it to get the cached provider metadata. The
		/// name must already be registered, because Dictionary's indexer throws
		/// KeyNotFoundException for an unknown key.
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
		/// Maps to ExportDataPath.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the provider map on the first call and stores it under "esDefault"; later
			// calls return that stored object, so the type maps, table names and procedure names
			// are set up once.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("Path", new esTypeMap("nvarchar", "System.String"));			
			
		
				
				meta.Source = "ExportDataPath";
				meta.Destination = "ExportDataPath";
				
		
				meta.spInsert = "proc_ExportDataPathInsert";
				meta.spUpdate = "proc_ExportDataPathUpdate";		
				meta.spDelete = "proc_ExportDataPathDelete";
				meta.spLoadAll = "proc_ExportDataPathLoadAll";
				meta.spLoadByPrimaryKey = "proc_ExportDataPathLoadByPrimaryKey";
				
	
				this._providerMetadataMaps["esDefault"] = meta;
			}
	
			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Running RegisterDelegateesDefault as a static field initializer performs the
		/// registration when the class is first initialized.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ExportDataPathMetadata))
			{
                // meta and mapDelegates have no initializers, so the values assigned here are not
                // overwritten by later static field initialization.
                if(ExportDataPathMetadata.mapDelegates == null)
				{
					ExportDataPathMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(ExportDataPathMetadata.meta == null)
				{
					ExportDataPathMetadata.meta = new ExportDataPathMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate once builds and caches the "esDefault" map before any
				// caller asks for it.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Shared instance returned by Meta(), assigned once inside the registration lock.
		/// </summary>
		static private ExportDataPathMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
