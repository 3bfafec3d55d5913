/*
 * Describes the stored-item table: the query class exposes Id and Contents as items for building
 * filters, and the metadata class lists both columns and the default provider mapping.
 * Initialising the metadata type runs RegisterDelegateesDefault once, which creates the single
 * metadata instance, registers the esDefault map method and runs it. As a result, the table name,
 * type maps and stored procedure names are ready before any query reaches them through Meta().
 */
using System;
using System.Collections.Generic;

using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	public abstract class esUIThemev7StorageQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return UIThemev7StorageMetadata.Meta();
			}
		}
		
		/// <summary>
		/// Each access returns a new item bound to this query, so query.Id == id compares the Id
		/// column as a Guid.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, UIThemev7StorageMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		} 
		
		public esQueryItem Contents
		{
			get
			{
				return new esQueryItem(this, UIThemev7StorageMetadata.ColumnNames.Contents, EntitySpaces.Interfaces.esSystemType.ByteArray);
			}
		} 
		
	}



	[Serializable]
	public class UIThemev7StorageMetadata : esMetadata, IMetadata
	{

		#region Protected Constructor
		
		protected UIThemev7StorageMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			

			c = new esColumnMetadata(UIThemev7StorageMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UIThemev7StorageMetadata.PropertyNames.Id;
			// Id is the only column marked as part of the primary key, and it is the column
			// LoadByPrimaryKey filters on.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(UIThemev7StorageMetadata.ColumnNames.Contents, 1, typeof(System.Byte[]), esSystemType.ByteArray);
			c.PropertyName = UIThemev7StorageMetadata.PropertyNames.Contents;
			// Set to Int32.MaxValue, the largest value the int property can hold.
			c.CharacterMaxLength = 2147483647;
			c.NumericPrecision = 0;
			_columns.Add(c);

		}
		
		#endregion

		public static UIThemev7StorageMetadata Meta()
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

		#region Private Fields
		private static UIThemev7StorageMetadata meta;
		#endregion

		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for an unregistered name, so the
			// null branch covers only a name registered with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Contents = "Contents";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Contents = "Contents";
		}


		#endregion		


		#region utility MapDelegates
		
		private static int _esDefault = RegisterDelegateesDefault();
		
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UIThemev7StorageMetadata))
			{
				if (UIThemev7StorageMetadata.mapDelegates == null)
				{
					UIThemev7StorageMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (UIThemev7StorageMetadata.meta == null)
				{
					UIThemev7StorageMetadata.meta = new UIThemev7StorageMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Running the delegate at once builds the provider map now; registering again
				// would throw, because Dictionary.Add rejects a duplicate key.
				mapMethod("esDefault");
			}
			return 0;
		}
			
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only once and is stored under esDefault whatever name arrives,
			// which works because esDefault is the only registered name.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Contents", new esTypeMap("varbinary", "System.Byte[]"));

				meta.Source = "UIThemev7Storage";
				meta.Destination = "UIThemev7Storage";
				
				meta.spInsert = "proc_UIThemev7StorageInsert";				
				meta.spUpdate = "proc_UIThemev7StorageUpdate";		
				meta.spDelete = "proc_UIThemev7StorageDelete";
				meta.spLoadAll = "proc_UIThemev7StorageLoadAll";
				meta.spLoadByPrimaryKey = "proc_UIThemev7StorageLoadByPrimaryKey";
				

				_providerMetadataMaps["esDefault"] = meta;
			}
			
			return _providerMetadataMaps["esDefault"];
		}
				
		#endregion
		
	}
}
