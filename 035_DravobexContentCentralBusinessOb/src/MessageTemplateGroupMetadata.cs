/*
 * Describes the MessageTemplateGroup table to EntitySpaces: three Guid columns with Id as primary
 * key, the SQL Server types, the table name and the stored procedure names. One shared instance is
 * built while the static field _esDefault is being initialised. That initialiser calls
 * RegisterDelegateesDefault, which creates the instance, registers its esDefault map under the
 * "esDefault" key and calls it once, so the provider map is cached before any query needs it.
 * Meta() hands out that shared instance, and GetProviderMetadata finds a map delegate by name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class MessageTemplateGroupMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance, created once in RegisterDelegateesDefault and returned by Meta(); it is
		/// null until the type's static initialisation has run.
		/// </summary>
		static private MessageTemplateGroupMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds it; the shown code registers only
		/// "esDefault".
		/// </summary>
		static protected Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Meta Construction

		/// <summary>
		/// Each column's ordinal (0, 1, 2) matches the order it is added to the collection.
		/// </summary>
		protected MessageTemplateGroupMetadata()
		{	
	
		_columns = new esColumnMetadataCollection();
		esColumnMetadata c;
		
		c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
		c.PropertyName = "Id";
		c.IsInPrimaryKey = true;
		c.NumericPrecision = 0;
		c.HasDefault = true;
		// The default is the SQL expression text "(newid())", so the database supplies Id when an
		// insert leaves it out.
		c.Default = @"(newid())";
		_columns.Add(c);

			c = new esColumnMetadata("MessageTemplateId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "MessageTemplateId";
			c.NumericPrecision = 0;
		_columns.Add(c);

			c = new esColumnMetadata("GroupId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "GroupId";
			c.NumericPrecision = 0;
		_columns.Add(c);


		}
		#endregion
		
		static public MessageTemplateGroupMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode
		{
			// False means there is one provider map, "esDefault", rather than one per provider.
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ProviderMetadata
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for an unregistered mapName, so
			// the null branch is reached only if a null delegate was stored.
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
			// The lock and the null checks make the dictionary and the instance get created once.
			lock(typeof(MessageTemplateGroupMetadata))
			{
				if(MessageTemplateGroupMetadata.mapDelegates == null)
				{
					MessageTemplateGroupMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if(MessageTemplateGroupMetadata.meta == null)
				{
					MessageTemplateGroupMetadata.meta = new MessageTemplateGroupMetadata();
				}
				
				MessageTemplateGroupMetadata.MapToMeta mapMethod = new MessageTemplateGroupMetadata.MapToMeta(MessageTemplateGroupMetadata.meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this registration must run only
				// once; the static field initialiser guarantees that.
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate now builds the "esDefault" provider map and caches it on
				// the instance.
				mapMethod("esDefault");
			}
			
			return 0;
		}	
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built on the first call and then reused from _providerMetadataMaps; the
			// only registered name is "esDefault", so the checked key and the stored key match.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each column is mapped from SQL Server uniqueidentifier to System.Guid.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("MessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("GroupId", new esTypeMap("uniqueidentifier", "System.Guid"));	
	
			
	
			
				// Source and Destination both name the same MessageTemplateGroup table.
				meta.Source = "MessageTemplateGroup";
				meta.Destination = "MessageTemplateGroup";
								
				// These are the procedures used when an entity works through stored procedures
				// instead of dynamic SQL.
				meta.spInsert = "proc_MessageTemplateGroupInsert";				
				meta.spUpdate = "proc_MessageTemplateGroupUpdate";		
				meta.spDelete = "proc_MessageTemplateGroupDelete";
				meta.spLoadAll = "proc_MessageTemplateGroupLoadAll";
				meta.spLoadByPrimaryKey = "proc_MessageTemplateGroupLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// The initialiser exists only for its side effect of running registration during type
		/// initialisation; the returned 0 is unused.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
		
		#region Properties

		/// <summary>
		/// Property names equal the column names, so either set of constants can key the metadata
		/// for this table.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string MessageTemplateId = "MessageTemplateId";
			public const string GroupId = "GroupId";
		}
		
		#endregion
		
		#region ColumnNames
		
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string MessageTemplateId = "MessageTemplateId";
			public const string GroupId = "GroupId";
		}
		
		#endregion
		
	}
}
