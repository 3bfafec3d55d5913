/*
 * Describes the MessageTemplateUser table to EntitySpaces: Guid columns Id (the primary key,
 * defaulting to newid()), MessageTemplateId and UserId, along with the table name and the stored
 * procedure names. The static field _esDefault runs RegisterDelegateesDefault during type
 * initialisation. That method creates the one shared instance, registers its esDefault
 * map-building delegate and invokes it, so the cached provider map already exists when Meta() or
 * GetProviderMetadata are first used by queries and entities.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MessageTemplateUserMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(); set only inside RegisterDelegateesDefault.
		/// </summary>
		static private MessageTemplateUserMetadata meta;
		/// <summary>
		/// Name-to-delegate lookup used by GetProviderMetadata; holds just the "esDefault" entry.
		/// </summary>
		static protected Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Meta Construction

		/// <summary>
		/// Ordinals 0 to 2 follow the order the columns are added.
		/// </summary>
		protected MessageTemplateUserMetadata()
		{	
	
		_columns = new esColumnMetadataCollection();
		esColumnMetadata c;
		
		c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "Id";
		c.IsInPrimaryKey = true;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		// Stored as SQL text, so Id is generated by the database when an insert omits it.
		c.Default = @"(newid())";
		_columns.Add(c);

			c = new esColumnMetadata("MessageTemplateId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "MessageTemplateId";
			c.NumericPrecision = 0;
		_columns.Add(c);

			c = new esColumnMetadata("UserId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";
			c.NumericPrecision = 0;
		_columns.Add(c);


		}
		#endregion
		
		static public MessageTemplateUserMetadata Meta()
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
		
		#region ProviderMetadata
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unknown mapName makes the dictionary indexer throw KeyNotFoundException instead
			// of producing null.
			esMetadata.MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		#endregion

		#region MAP esDefault

		static private int RegisterDelegateesDefault()
		{
			// Locking on the type object makes creation of the dictionary and the instance a
			// one-time step.
			lock(typeof(MessageTemplateUserMetadata))
			{
				if(MessageTemplateUserMetadata.mapDelegates == null)
				{
					MessageTemplateUserMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if(MessageTemplateUserMetadata.meta == null)
				{
					MessageTemplateUserMetadata.meta = new MessageTemplateUserMetadata();
				}
				
				MessageTemplateUserMetadata.MapToMeta mapMethod = new MessageTemplateUserMetadata.MapToMeta(MessageTemplateUserMetadata.meta.esDefault);
				// Add throws if "esDefault" is already registered, so this method may run only
				// once; the static initialiser ensures that.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate here builds the provider map and caches it eagerly.
				mapMethod("esDefault");
			}
			
			return 0;
		}	
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// After the first call the cached map is returned without rebuilding; the only
			// registered key is "esDefault", so mapName matches the stored key.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Every column is a uniqueidentifier in SQL Server, read as System.Guid.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("MessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));	
	
			
	
			
				// Reads and writes both target the MessageTemplateUser table.
				meta.Source = "MessageTemplateUser";
				meta.Destination = "MessageTemplateUser";
								
				// Procedure names used on the stored-procedure access path, for example by
				// LoadByPrimaryKeyStoredProcedure through es.spLoadByPrimaryKey.
				meta.spInsert = "proc_MessageTemplateUserInsert";				
				meta.spUpdate = "proc_MessageTemplateUserUpdate";		
				meta.spDelete = "proc_MessageTemplateUserDelete";
				meta.spLoadAll = "proc_MessageTemplateUserLoadAll";
				meta.spLoadByPrimaryKey = "proc_MessageTemplateUserLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Assigning this field triggers registration while the type initialises; the stored value
		/// 0 has no other use.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
		
		#region Properties

		/// <summary>
		/// Property names and column names are identical for this table.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string MessageTemplateId = "MessageTemplateId";
			public const string UserId = "UserId";
		}
		
		#endregion
		
		#region ColumnNames
		
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string MessageTemplateId = "MessageTemplateId";
			public const string UserId = "UserId";
		}
		
		#endregion
		
	}
}
