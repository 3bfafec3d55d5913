/*
 * Describes the DocTypeDefaultUserSearchField table to EntitySpaces: its five columns, their CLR
 * types, SQL Server types and defaults, and the stored procedures for each operation. When the
 * type initializes, the static field _esDefault runs RegisterDelegateesDefault. That creates the
 * one shared instance (which runs the constructor to build the column list), registers its
 * esDefault builder under "esDefault", and calls it once so the provider map is cached. After
 * that, Meta() returns the shared instance and GetProviderMetadata finds the builder by map name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultUserSearchFieldMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance Meta() returns. It is created inside the lock in
		/// RegisterDelegateesDefault, so it is set once type initialization has finished.
		/// </summary>
		private static DocTypeDefaultUserSearchFieldMetadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds that provider's metadata; the only entry
		/// added here is "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		/// <summary>
		/// Protected, so outside code reaches the instance through Meta(). The second constructor
		/// argument is each column's ordinal, 0 to 4, and PropertyName ties each column to the
		/// entity property of the same name.
		/// </summary>
		protected DocTypeDefaultUserSearchFieldMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata(DocTypeDefaultUserSearchFieldMetadata.ColumnNames.Id,0,typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultUserSearchFieldMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// Defaults are kept as SQL Server expression text: newid() for the key, 0 for
			// FieldOrder and 1 for FromAdmin. UserId and DocTypeFieldId have none.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchFieldMetadata.ColumnNames.UserId,1,typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultUserSearchFieldMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchFieldMetadata.ColumnNames.FieldOrder,2,typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeDefaultUserSearchFieldMetadata.PropertyNames.FieldOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchFieldMetadata.ColumnNames.FromAdmin,3,typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeDefaultUserSearchFieldMetadata.PropertyNames.FromAdmin;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultUserSearchFieldMetadata.ColumnNames.DocTypeFieldId,4,typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultUserSearchFieldMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		#endregion
		static public DocTypeDefaultUserSearchFieldMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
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
			 public const string UserId = "UserId";
			 public const string FieldOrder = "FieldOrder";
			 public const string FromAdmin = "FromAdmin";
			 public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string UserId = "UserId";
			 public const string FieldOrder = "FieldOrder";
			 public const string FromAdmin = "FromAdmin";
			 public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion	
	
		public  EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// A name that was never registered makes the dictionary indexer throw
			// KeyNotFoundException. The null test only covers a key stored with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		static private int RegisterDelegateesDefault()
		{
			// The type lock guards the lazy creation of the shared dictionary and instance. Add
			// throws if "esDefault" is already present, so this runs a single time, from the
			// static field at the end.
			lock (typeof(DocTypeDefaultUserSearchFieldMetadata))
			{
				if(DocTypeDefaultUserSearchFieldMetadata.mapDelegates == null)
				{
					DocTypeDefaultUserSearchFieldMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (DocTypeDefaultUserSearchFieldMetadata.meta == null)
				{
					DocTypeDefaultUserSearchFieldMetadata.meta = new DocTypeDefaultUserSearchFieldMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the builder here fills the cache before any caller asks for it.
				mapMethod("esDefault");
			}
			return 0;
		}				

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map on the first call and stores it in _providerMetadataMaps, so later
			// calls return the same object. Each type map pairs a SQL Server type with a CLR type,
			// for example bit with System.Boolean.
			if(!this._providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FieldOrder", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("FromAdmin", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				// Source and Destination name the same table. The sp fields name one stored
				// procedure for insert, update, delete, load-all and load-by-key.
				meta.Source = "DocTypeDefaultUserSearchField";
				meta.Destination = "DocTypeDefaultUserSearchField";
				
				meta.spInsert = "proc_DocTypeDefaultUserSearchFieldInsert";				
				meta.spUpdate = "proc_DocTypeDefaultUserSearchFieldUpdate";		
				meta.spDelete = "proc_DocTypeDefaultUserSearchFieldDelete";
				meta.spLoadAll = "proc_DocTypeDefaultUserSearchFieldLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeDefaultUserSearchFieldLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// Static initializer that triggers registration when the type initializes. The stored
		/// value is always 0; only the call matters.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
