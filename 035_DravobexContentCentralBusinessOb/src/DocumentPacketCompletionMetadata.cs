/*
 * Describes the DocumentPacketCompletion table to EntitySpaces: its three columns, their database
 * types, and the stored procedures for insert, update, delete and loading. One instance is built
 * during static initialization. The _esDefault field initializer calls RegisterDelegateesDefault,
 * which creates that instance, registers the esDefault mapping delegate and runs it once so the
 * provider map is cached. Query classes reach the instance through Meta(), and the framework asks
 * GetProviderMetadata for a mapping by name.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentPacketCompletionMetadata : esMetadata, IMetadata
	{
		static private DocumentPacketCompletionMetadata meta;
		/// <summary>
		/// Maps a provider mapping name to the method that builds its metadata; only "esDefault" is
		/// ever added.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
	
		/// <summary>
		/// Protected so the only instance is the one RegisterDelegateesDefault creates. Ordinals 0
		/// to 2 give each column's position; DocumentId is the one column not marked nullable, and
		/// CompletionType is capped at 50 characters.
		/// </summary>
		protected DocumentPacketCompletionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			c = new esColumnMetadata(DocumentPacketCompletionMetadata.ColumnNames.DocumentId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentPacketCompletionMetadata.PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(DocumentPacketCompletionMetadata.ColumnNames.PacketTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentPacketCompletionMetadata.PropertyNames.PacketTemplateId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(DocumentPacketCompletionMetadata.ColumnNames.CompletionType, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentPacketCompletionMetadata.PropertyNames.CompletionType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}
		#endregion
		
		/// <summary>
		/// Reading meta forces the class's static initialization first, so the instance is already
		/// built when this returns.
		/// </summary>
		static public DocumentPacketCompletionMetadata Meta()
		{
			return meta;
		}
		
		
		
		#region Nested Structs
		public class ColumnNames
		{ 
			public const string DocumentId = "DocumentId";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string CompletionType = "CompletionType";
		}
		#endregion
	
		#region PropertyNames
		/// <summary>
		/// Entity property names, kept apart from ColumnNames even though every value here equals
		/// its column name.
		/// </summary>
		public class PropertyNames
		{
			public const string DocumentId = "DocumentId";
			public const string PacketTemplateId = "PacketTemplateId";
			public const string CompletionType = "CompletionType";
		}
		#endregion	
		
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
		/// <summary>
		/// Looks up the mapping delegate by name and runs it. Only "esDefault" is registered, so
		/// any other name makes the Dictionary indexer throw KeyNotFoundException instead of
		/// returning null.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];
			
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		#endregion

        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
			lock (typeof(DocumentPacketCompletionMetadata))
			{
                if(DocumentPacketCompletionMetadata.mapDelegates == null)
                {
                    DocumentPacketCompletionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
                
                if (DocumentPacketCompletionMetadata.meta == null)
                {
                    DocumentPacketCompletionMetadata.meta = new DocumentPacketCompletionMetadata();
				}

				// Binds the delegate to the instance's esDefault, and calling it at once builds
				// and caches the provider map. A second run of this method would make Add throw on
				// the duplicate key.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider map on the first call, stores it under "esDefault" and returns that
		/// cached object afterwards. The type maps pair each column with its SQL Server type
		/// (uniqueidentifier, nvarchar) and its .NET type.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

			
					meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
		  				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
		  				meta.AddTypeMap("CompletionType", new esTypeMap("nvarchar", "System.String"));			
				
				
					
					// Source is the table read from and Destination the table written to; here
					// both name the same table.
					meta.Source = "DocumentPacketCompletion";
					meta.Destination = "DocumentPacketCompletion";
					
					meta.spInsert = "proc_DocumentPacketCompletionInsert";				
					meta.spUpdate = "proc_DocumentPacketCompletionUpdate";		
					meta.spDelete = "proc_DocumentPacketCompletionDelete";
					meta.spLoadAll = "proc_DocumentPacketCompletionLoadAll";
					meta.spLoadByPrimaryKey = "proc_DocumentPacketCompletionLoadByPrimaryKey";
				
	
                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
		}
		
		static private int _esDefault = DocumentPacketCompletionMetadata.RegisterDelegateesDefault();
	}
}
