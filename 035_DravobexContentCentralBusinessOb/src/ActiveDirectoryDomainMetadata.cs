/*
 * Describes the ActiveDirectoryDomain table for the EntitySpaces framework: five columns with
 * their types, keys and database defaults, plus one provider map naming the table and its stored
 * procedures. The _esDefault field initializer creates a single shared instance during type
 * initialization, registers the "esDefault" map delegate and builds that map at once. Callers get
 * the instance through Meta() and fetch provider metadata by map name through GetProviderMetadata,
 * which runs the registered delegate.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ActiveDirectoryDomainMetadata : esMetadata, IMetadata
	{
		static private ActiveDirectoryDomainMetadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds its provider metadata; filled under the type
		/// lock.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Protected, so the shared instance comes only from static registration. Columns get
		/// ordinals 0 to 4 in ColumnNames order, and Default holds the database default expression
		/// as SQL text.
		/// </summary>
		protected ActiveDirectoryDomainMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// Id is the only primary key column, defaulted by the database to a new GUID via
			// newid().
			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ActiveDirectoryDomainMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
					
			c = new esColumnMetadata(ColumnNames.Fqdn, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = ActiveDirectoryDomainMetadata.PropertyNames.Fqdn;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
					
			c = new esColumnMetadata(ColumnNames.FqdnUsername, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = ActiveDirectoryDomainMetadata.PropertyNames.FqdnUsername;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
					
			c = new esColumnMetadata(ColumnNames.FqdnPassword, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = ActiveDirectoryDomainMetadata.PropertyNames.FqdnPassword;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
					
			c = new esColumnMetadata(ColumnNames.Enabled, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ActiveDirectoryDomainMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
		}
		#endregion
		
		/// <summary>
		/// Reading the static field runs type initialization first, so the instance exists by the
		/// time this returns.
		/// </summary>
		static public ActiveDirectoryDomainMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID { get { return base._dataID; } }
		public bool MultiProviderMode { get { return false; } }

		public esColumnMetadataCollection Columns 
		{ 
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Fqdn = "Fqdn";
			public const string FqdnUsername = "FqdnUsername";
			public const string FqdnPassword = "FqdnPassword";
			public const string Enabled = "Enabled";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Fqdn = "Fqdn";
			public const string FqdnUsername = "FqdnUsername";
			public const string FqdnPassword = "FqdnPassword";
			public const string Enabled = "Enabled";
		}
		#endregion	
		
		/// <summary>
		/// An unregistered name makes the dictionary indexer throw KeyNotFoundException; a
		/// registered one runs its builder, which returns the cached map.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
			
		/// <summary>
		/// Called only from the _esDefault initializer. Invoking the new delegate immediately
		/// builds the provider map eagerly. A second call would throw from Dictionary.Add, because
		/// "esDefault" is already present.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ActiveDirectoryDomainMetadata))
			{
				if(ActiveDirectoryDomainMetadata.mapDelegates == null)
				{
					ActiveDirectoryDomainMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ActiveDirectoryDomainMetadata.meta == null)
				{
					ActiveDirectoryDomainMetadata.meta = new ActiveDirectoryDomainMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map once and caches it under "esDefault" in the base class, so later
			// calls return the same object.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				// Pairs each property with its SQL Server column type and CLR type.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Fqdn", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FqdnUsername", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FqdnPassword", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				meta.Source = "ActiveDirectoryDomain";
				meta.Destination = "ActiveDirectoryDomain";
				
				meta.spInsert = "proc_ActiveDirectoryDomainInsert";				
				meta.spUpdate = "proc_ActiveDirectoryDomainUpdate";		
				meta.spDelete = "proc_ActiveDirectoryDomainDelete";
				meta.spLoadAll = "proc_ActiveDirectoryDomainLoadAll";
				meta.spLoadByPrimaryKey = "proc_ActiveDirectoryDomainLoadByPrimaryKey";
					
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// The stored value is unused; the initializer exists for its registration side effect at
		/// type initialization.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
		#endregion
		
	}
}
