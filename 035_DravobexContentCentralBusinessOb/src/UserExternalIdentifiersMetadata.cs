/*
 * Describes the UserExternalIdentifiers table to EntitySpaces: a Guid key column UserId and a
 * nullable Guid column QuickBooksOnlineSub, plus a default provider map naming the table and its
 * stored procedures. One shared instance is made when the type is initialized. The initializer of
 * _esDefault runs RegisterDelegateesDefault, which builds the instance, registers its esDefault
 * builder in mapDelegates under "esDefault" and calls it once so the map is cached. Meta() hands
 * out that instance, and GetProviderMetadata returns the cached map by name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	public class UserExternalIdentifiersMetadata : esMetadata, IMetadata
	{
		#region Static Methods
		private static UserExternalIdentifiersMetadata meta;
		/// <summary>
		/// Maps a map name to the method that builds that provider map; "esDefault" is the one name
		/// registered here.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;

		public static UserExternalIdentifiersMetadata Meta()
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
		#endregion

		/// <summary>
		/// Looks up the builder by name and calls it; a name that was never registered makes the
		/// dictionary indexer throw KeyNotFoundException before the null check is reached.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

		#region Private Methods - Static
		
		/// <summary>
		/// Runs under a lock on the type. A second call would reach mapDelegates.Add with the
		/// existing "esDefault" key and throw ArgumentException, so it must run once.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserExternalIdentifiersMetadata))
			{
                if (UserExternalIdentifiersMetadata.mapDelegates == null)
                {
                    UserExternalIdentifiersMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				
                if (UserExternalIdentifiersMetadata.meta == null)
                {
                    UserExternalIdentifiersMetadata.meta = new UserExternalIdentifiersMetadata();
                }
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Calling the builder right away means the map already sits in
				// _providerMetadataMaps when GetProviderMetadata first asks for it.
				mapDelegate("esDefault");
			}
			return 0;
		}

		#endregion

		/// <summary>
		/// Builds the map on the first call and stores it in _providerMetadataMaps under
		/// "esDefault"; later calls return that same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("QuickBooksOnlineSub", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.Source = "UserExternalIdentifiers";
				meta.Destination = "UserExternalIdentifiers";
				
				meta.spInsert = "proc_UserExternalIdentifiersInsert";				
				meta.spUpdate = "proc_UserExternalIdentifiersUpdate";		
				meta.spDelete = "proc_UserExternalIdentifiersDelete";
				meta.spLoadAll = "proc_UserExternalIdentifiersLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserExternalIdentifiersLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#region Static Private Members
		/// <summary>
		/// Initializing this field runs the registration when the type is initialized, so meta is
		/// set before Meta() reads it.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	#endregion

		/// <summary>
		/// Ordinals 0 and 1 fix the column order; UserId is the primary key and QuickBooksOnlineSub
		/// is the nullable column.
		/// </summary>
		protected UserExternalIdentifiersMetadata()
		{
			base._columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(UserExternalIdentifiersMetadata.ColumnNames.UserId, 0, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = UserExternalIdentifiersMetadata.PropertyNames.UserId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			base._columns.Add(c);
			
			c = new esColumnMetadata(UserExternalIdentifiersMetadata.ColumnNames.QuickBooksOnlineSub, 1, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = UserExternalIdentifiersMetadata.PropertyNames.QuickBooksOnlineSub;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			base._columns.Add(c);
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 			
            public const string UserId = "UserId";
            public const string QuickBooksOnlineSub = "QuickBooksOnlineSub";
		}
		#endregion

		#region PropertyNames
		public class PropertyNames
		{ 			
            public const string UserId = "UserId";
            public const string QuickBooksOnlineSub = "QuickBooksOnlineSub";
		}
		#endregion
	}
}
