/*
 * Describes the PacketTemplateDocType table to EntitySpaces: its eight columns with types, keys,
 * defaults and nullability, plus a provider map of database types, table name and stored procedure
 * names. One shared instance is built during static initialization. The _esDefault field
 * initializer calls RegisterDelegateesDefault, which creates that instance, registers the
 * esDefault map delegate and runs it once to build and cache the provider metadata. Meta() hands
 * out the instance, and GetProviderMetadata finds the map delegate by name so callers get the
 * cached provider metadata.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PacketTemplateDocTypeMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Protected, so instances come only from this class or a subclass;
		/// RegisterDelegateesDefault creates the shared one. Columns get ordinals 0 to 7 in table
		/// order, and each is tied to its property name through the matching PropertyNames
		/// constant.
		/// </summary>
		protected PacketTemplateDocTypeMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
 
			// Id is the only column marked as primary key; its default is recorded as SQL text,
			// not as a .NET value.
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			this._columns.Add(c);
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			this._columns.Add(c);
			// The two bit columns and ItemOrder carry defaults kept as SQL text:
			// RequiredForCompletion 0, LookupFieldValues 1, ItemOrder 0.
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.RequiredForCompletion;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.LookupFieldValues, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.LookupFieldValues;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((1))";
			this._columns.Add(c);
			// ItemOrder is the only column with a NumericPrecision other than 0; every other
			// column sets it to 0.
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.ItemOrder, 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);
			// Only the last two columns are marked nullable, and FinalSortDir also holds at most 4
			// characters.
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDocTypeFieldId, 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.FinalSortDocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);
			c = new esColumnMetadata(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDir, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = PacketTemplateDocTypeMetadata.PropertyNames.FinalSortDir;
			c.CharacterMaxLength = 4;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			this._columns.Add(c);
		}
		#endregion
	
		/// <summary>
		/// Returns the instance built by the static initializer, which runs before any caller can
		/// reach this method.
		/// </summary>
		static public PacketTemplateDocTypeMetadata Meta()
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
		/// <summary>
		/// Database column names; each equals its PropertyNames counterpart, and the constructor
		/// pairs them column by column.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string DocTypeId = "DocTypeId";
			public const string RequiredForCompletion = "RequiredForCompletion";
			public const string LookupFieldValues = "LookupFieldValues";
			public const string ItemOrder = "ItemOrder";
			public const string FinalSortDocTypeFieldId = "FinalSortDocTypeFieldId";
			public const string FinalSortDir = "FinalSortDir";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string DocTypeId = "DocTypeId";
			public const string RequiredForCompletion = "RequiredForCompletion";
			public const string LookupFieldValues = "LookupFieldValues";
			public const string ItemOrder = "ItemOrder";
			public const string FinalSortDocTypeFieldId = "FinalSortDocTypeFieldId";
			public const string FinalSortDir = "FinalSortDir";
		}
		#endregion		
	
		/// <summary>
		/// Calls the delegate registered under mapName. Only esDefault is registered, and a name
		/// missing from the dictionary makes the indexer throw KeyNotFoundException.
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
		/// Runs from the _esDefault field initializer. Under the lock, mapDelegates and meta are
		/// created only if still null. The final call builds and caches the esDefault provider
		/// metadata up front. A second run would make Dictionary.Add throw ArgumentException,
		/// because esDefault is already a key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(PacketTemplateDocTypeMetadata))
			{
				if(PacketTemplateDocTypeMetadata.mapDelegates == null)
				{
					PacketTemplateDocTypeMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
				}
				
				if (PacketTemplateDocTypeMetadata.meta == null)
				{
					PacketTemplateDocTypeMetadata.meta = new PacketTemplateDocTypeMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	
	
		/// <summary>
		/// Builds the provider metadata on the first call and stores it in _providerMetadataMaps
		/// under esDefault; later calls return that stored object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				// Pairs each property name with its database type name and its .NET type.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("RequiredForCompletion", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("LookupFieldValues", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("FinalSortDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("FinalSortDir", new esTypeMap("varchar", "System.String"));			
				
				
				
				// Table name used both for reading and for writing.
				meta.Source = "PacketTemplateDocType";
				meta.Destination = "PacketTemplateDocType";
				
				// Stored procedure names for each operation; the entity's stored-procedure load
				// path reads spLoadByPrimaryKey through es.
				meta.spInsert = "proc_PacketTemplateDocTypeInsert";				
				meta.spUpdate = "proc_PacketTemplateDocTypeUpdate";		
				meta.spDelete = "proc_PacketTemplateDocTypeDelete";
				meta.spLoadAll = "proc_PacketTemplateDocTypeLoadAll";
				meta.spLoadByPrimaryKey = "proc_PacketTemplateDocTypeLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private PacketTemplateDocTypeMetadata meta;
		static protected System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers of their own, so
		/// RegisterDelegateesDefault finds both null and fills them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
