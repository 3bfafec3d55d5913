/*
 * Describes the DirectScan table to the EntitySpaces framework as a process-wide singleton. It
 * holds column metadata for Id, QCardId and CreatedUtc, plus one provider map that names the table
 * and its stored procedures. The static initializer registers the "esDefault" map delegate and
 * builds that map at once. GetProviderMetadata later looks up a delegate by name and invokes it to
 * get the cached map, and query classes reach this data through Meta().
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DirectScanMetadata : esMetadata, IMetadata
	{
		#region Singleton
		/// <summary>
		/// Returns the instance created during static initialization by RegisterDelegateesDefault,
		/// so it is non-null once the type is initialized.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static DirectScanMetadata Meta()
		{
			return meta;
		}
		#endregion
		
				
		
		/// <summary>
		/// Runs once, from the _esDefault static initializer, and creates the dictionary and the
		/// singleton before registering the map; the returned 0 only gives that field a value.
		/// Calling it a second time would throw from Dictionary.Add on the duplicate "esDefault"
		/// key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
		
			// Locking on the type object serializes creation of the shared dictionary and
			// instance.
			lock (typeof(DirectScanMetadata))
			{
				if(DirectScanMetadata.mapDelegates == null)
				{
					DirectScanMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (DirectScanMetadata.meta == null)
				{
					DirectScanMetadata.meta = new DirectScanMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate here builds and caches the provider map right away instead
				// of on first lookup.
				mapMethod("esDefault");
			}		
			return 0;
		}
	
		/// <summary>
		/// Builds the provider map on the first call and caches it in _providerMetadataMaps under
		/// "esDefault", so later calls return the same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{ 	
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{  	
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("QCardId", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				
				
				
				meta.Source = "DirectScan";
				meta.Destination = "DirectScan";
				
				meta.spInsert = "proc_DirectScanInsert";				
				meta.spUpdate = "proc_DirectScanUpdate";		
				meta.spDelete = "proc_DirectScanDelete";
				meta.spLoadAll = "proc_DirectScanLoadAll";
				meta.spLoadByPrimaryKey = "proc_DirectScanLoadByPrimaryKey";
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		/// <summary>
		/// Static field initializers run in textual order, so this call runs before the
		/// declarations of meta and mapDelegates below; those fields must keep no initializer, or
		/// they would overwrite what this call set.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
		/// <summary>
		/// Ordinals 0, 1 and 2 fix the column order, and each Default holds a SQL Server default
		/// expression, so the database supplies a value for any of these columns left unset on
		/// insert.
		/// </summary>
		protected DirectScanMetadata()
		{

			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(DirectScanMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DirectScanMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(DirectScanMetadata.ColumnNames.QCardId, 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DirectScanMetadata.PropertyNames.QCardId;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DirectScanMetadata.ColumnNames.CreatedUtc, 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = DirectScanMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				

		}
		
		static private DirectScanMetadata meta;
		static protected Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		#region Properties	
			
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
		
		#endregion		
		
		#region Public Methods
		
		/// <summary>
		/// An unregistered map name makes the Dictionary indexer throw KeyNotFoundException;
		/// "esDefault" is the only name registered.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			return (mapMethod != null) ? mapMethod(mapName) : null;
		}
		
		#endregion		
		
		#region MetadataTypeConstructor
		
		public class ColumnNames
		{
            public const string Id = "Id";
            public const string QCardId = "QCardId";
            public const string CreatedUtc = "CreatedUtc";
		}
		
		public class PropertyNames
		{
            public const string Id = "Id";
            public const string QCardId = "QCardId";
            public const string CreatedUtc = "CreatedUtc";
		}
		#endregion
	}
}
