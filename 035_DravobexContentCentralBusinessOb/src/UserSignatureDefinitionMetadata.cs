/*
 * Describes the UserSignatureDefinition table to EntitySpaces. It holds four columns with their
 * ordinals, CLR types and property names, plus one provider map named esDefault that carries the
 * SQL types, the table name and the stored procedure names. The static field initializer builds a
 * single shared instance, registers the esDefault map method and runs it right away, so that map's
 * metadata is cached before any lookup. Meta() hands out that instance, and GetProviderMetadata
 * turns a map name into the cached provider metadata through the registered delegates.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserSignatureDefinitionMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		/// <summary>
		/// Builds the column list in order. The second argument of each esColumnMetadata is the
		/// column's position, 0 to 3 here.
		/// </summary>
		protected UserSignatureDefinitionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(UserSignatureDefinitionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserSignatureDefinitionMetadata.PropertyNames.Id;
			// Id is the only primary-key column. HasDefault with the newid() default records that
			// the database fills it when no value is given.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserSignatureDefinitionMetadata.ColumnNames.DocTypeId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserSignatureDefinitionMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(UserSignatureDefinitionMetadata.ColumnNames.UserId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserSignatureDefinitionMetadata.PropertyNames.UserId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(UserSignatureDefinitionMetadata.ColumnNames.Name, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = UserSignatureDefinitionMetadata.PropertyNames.Name;
			// Name holds at most 50 characters and maps to the nvarchar column in the esDefault
			// map.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Returns the instance created during type initialization, so every caller shares the same
		/// columns and provider maps.
		/// </summary>
		static public UserSignatureDefinitionMetadata Meta()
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
			 public const string DocTypeId = "DocTypeId";
			 public const string UserId = "UserId";
			 public const string Name = "Name";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string UserId = "UserId";
			public const string Name = "Name";
		}
		#endregion
		
		/// <summary>
		/// Looks the map name up in the delegates registered during type initialization and runs
		/// that builder, which returns the cached provider metadata. Only esDefault is registered
		/// here.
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
		/// Runs once, from the initializer of _esDefault, while the type is initialized. It creates
		/// the delegate dictionary and the shared instance if they are absent, registers the
		/// esDefault builder bound to that instance, and calls the builder once so the provider
		/// metadata is cached up front.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserSignatureDefinitionMetadata))
			{
                if(UserSignatureDefinitionMetadata.mapDelegates == null)
                {
                    UserSignatureDefinitionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (UserSignatureDefinitionMetadata.meta == null)
                {
                    UserSignatureDefinitionMetadata.meta = new UserSignatureDefinitionMetadata();
                }
                
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);

				mapMethod ("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the esDefault provider metadata on the first call and stores it in
		/// _providerMetadataMaps; later calls return the stored object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Pairs each column name with its SQL Server type and its CLR type.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				// Reads and writes use the UserSignatureDefinition table; the sp names are used
				// when access goes through stored procedures.
				meta.Source = "UserSignatureDefinition";
				meta.Destination = "UserSignatureDefinition";
				meta.spInsert = "proc_UserSignatureDefinitionInsert";				
				meta.spUpdate = "proc_UserSignatureDefinitionUpdate";		
				meta.spDelete = "proc_UserSignatureDefinitionDelete";
				meta.spLoadAll = "proc_UserSignatureDefinitionLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserSignatureDefinitionLoadByPrimaryKey";
				
				
				_providerMetadataMaps["esDefault"] = meta;
			}
			
			return _providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Neither static field has an initializer, so the values set by RegisterDelegateesDefault
		/// are not overwritten later in type initialization.
		/// </summary>
		static private UserSignatureDefinitionMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Exists to run RegisterDelegateesDefault during static initialization; the value it holds
		/// is always 0.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
	}
}
