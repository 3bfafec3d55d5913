/*
 * Describes the SignatureDefinition table to EntitySpaces: three columns (Id, DocTypeId, Name) and
 * a provider map that names the source and destination table and the insert, update, delete and
 * load stored procedures. A single shared instance is built by a static field initializer. That
 * initializer also registers esDefault as the map delegate under the key "esDefault" and invokes
 * it once, so the provider map is cached before first use. GetProviderMetadata later finds a
 * delegate by map name and calls it.
 */
using System;
using System.Collections.Generic;


using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureDefinitionMetadata : esMetadata, IMetadata
	{
		#region Private Constructor, singleton pattern
		/// <summary>
		/// The one shared instance, created inside RegisterDelegateesDefault and handed out by
		/// Meta().
		/// </summary>
		private static SignatureDefinitionMetadata meta;
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		protected SignatureDefinitionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// The second constructor argument is the column ordinal (0, 1, 2 in declaration
			// order). Id is the only primary-key column and carries the database default
			// (newid()), so a row can be inserted without setting it.
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add( c );

			c = new esColumnMetadata(ColumnNames.DocTypeId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add( c );

			c = new esColumnMetadata(ColumnNames.Name, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add( c );

		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built on the first call and stored under "esDefault"; later calls skip
			// the block and return the stored map.
			if (!this._providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata p = new esProviderSpecificMetadata();

				p.AddTypeMap( "Id", new esTypeMap( "uniqueidentifier", "System.Guid") );			
				p.AddTypeMap( "DocTypeId", new esTypeMap( "uniqueidentifier", "System.Guid") );			
				p.AddTypeMap( "Name", new esTypeMap( "nvarchar", "System.String") );			

				p.Source = "SignatureDefinition";
				p.Destination = "SignatureDefinition";
				
				p.spInsert = "proc_SignatureDefinitionInsert";
				p.spUpdate = "proc_SignatureDefinitionUpdate";
				p.spDelete = "proc_SignatureDefinitionDelete";
				p.spLoadAll = "proc_SignatureDefinitionLoadAll";
				p.spLoadByPrimaryKey = "proc_SignatureDefinitionLoadByPrimaryKey";
								
				this._providerMetadataMaps["esDefault"] = p;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		
		static public SignatureDefinitionMetadata Meta()
		{
			return meta;
		}
		
		
		/// <summary>
		/// The static field initializer forces registration when the type is initialized, so meta
		/// and mapDelegates exist before Meta() or GetProviderMetadata can run.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
		static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(SignatureDefinitionMetadata))
			{
				if(SignatureDefinitionMetadata.mapDelegates == null)
				{
					SignatureDefinitionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (SignatureDefinitionMetadata.meta == null)
				{
					SignatureDefinitionMetadata.meta = new SignatureDefinitionMetadata();
				}
				
                MapToMeta mapMethod = new MapToMeta(SignatureDefinitionMetadata.meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this line relies on the
				// registration running once per type initialization.
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate now builds and caches the provider map eagerly instead of
				// on first lookup.
				mapMethod("esDefault");
			}
			return 0;
		}		

		#endregion
		
		
		#region Properties		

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
		
		public  esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so any other name makes the indexer throw
			// KeyNotFoundException; the null check below only covers a registered null delegate.
			MapToMeta mapDelegate = mapDelegates[mapName];
			if (mapDelegate != null)
			{				
				return mapDelegate(mapName);
			}

			return null;
		}


		#endregion
		
	 	#region ColumnNames
        /// <summary>
        /// Database column names. The constructor pairs each of them with the matching entry in
        /// PropertyNames; here both sets of names are identical.
        /// </summary>
        public class ColumnNames
        {
            public const string Id = "Id";
            public const string DocTypeId = "DocTypeId";
            public const string Name = "Name";
        }
		#endregion

        #region PropertyNames
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string DocTypeId = "DocTypeId";
            public const string Name = "Name";
        }
		#endregion


	}
}
