/*
 * Describes the ApprovalProcessStepHistory table to EntitySpaces in two classes: a query base
 * class with one typed query item per column, and a metadata singleton listing the nine columns
 * with their CLR types, key, defaults, lengths and nullability. The metadata instance is built
 * once, under a lock on the type, during static initialization. That same step registers the
 * "esDefault" map delegate and calls it at once, which caches the provider map with SQL Server
 * type names, table name and stored procedure names. The query and entity classes find columns
 * through the ColumnNames constants, so those strings must match the names passed to
 * esColumnMetadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Each property returns a new esQueryItem tied to this query, carrying the column name and
	/// esSystemType; comparisons such as query.Id == id in the entity's primary-key load are built
	/// from these items.
	/// </summary>
	[Serializable]
	abstract public class esApprovalProcessStepHistoryQuery : esDynamicQuery
	{
	
		/// <summary>
		/// Gives the library the shared metadata singleton, so queries see the same column list as
		/// the entity.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return ApprovalProcessStepHistoryMetadata.Meta(); }
		}
	
		public esQueryItem Id
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		} 
		
		public esQueryItem ApprovalProcessId
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid); }
		} 
		
		public esQueryItem CurrentStage
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.CurrentStage, esSystemType.Int32); }
		} 
		
		public esQueryItem Action
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.Action, esSystemType.String); }
		} 
		
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem UserDesc
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.UserDesc, esSystemType.String); }
		} 
		
		public esQueryItem Note
		{
			get { return new esQueryItem(this, ApprovalProcessStepHistoryMetadata.ColumnNames.Note, esSystemType.String); }
		} 
		
	}



	[Serializable]
	public class ApprovalProcessStepHistoryMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared instance, created in RegisterDelegateesDefault; Meta() returns
		/// whatever this holds.
		/// </summary>
		static private ApprovalProcessStepHistoryMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds that map; only "esDefault" is
		/// registered in this class.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region meta operations
		/// <summary>
		/// Protected, so instances come from RegisterDelegateesDefault. Ordinals 0 to 8 fix the
		/// column order, and only Id is marked as primary key.
		/// </summary>
		protected ApprovalProcessStepHistoryMetadata()
		{
			
			_columns = new esColumnMetadataCollection();
            esColumnMetadata c;

			c = new esColumnMetadata(ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			// Default holds the database default expression as text; this class records it as
			// metadata and never assigns it to a value.
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.DocumentId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocumentId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.ApprovalProcessId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.ApprovalProcessId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.CurrentStage, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = PropertyNames.CurrentStage;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.Action, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Action;
			// Character limits are 50 for Action, 250 for UserDesc and 256 for Note.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.CreatedUtc, 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PropertyNames.CreatedUtc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.UserId, 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.UserId;
			c.NumericPrecision = 0;
			// Only UserId and Note set IsNullable; DocumentId and ApprovalProcessId have neither a
			// default nor IsNullable.
			c.IsNullable = true;
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.UserDesc, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.UserDesc;
			c.CharacterMaxLength = 250;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			
			c = new esColumnMetadata(ColumnNames.Note, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Note;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}
		
		/// <summary>
		/// Returns the instance built during type initialization; it never creates one itself.
		/// </summary>
		static public ApprovalProcessStepHistoryMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false: this metadata offers the single provider map "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#endregion		

		#region MapDelegates

		/// <summary>
		/// Creates the delegate dictionary and the singleton if they are missing, registers the
		/// esDefault delegate and calls it once, so the provider map is cached before first use.
		/// The int return exists so a static field initializer can invoke it.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ApprovalProcessStepHistoryMetadata))
			{
				if(ApprovalProcessStepHistoryMetadata.mapDelegates == null)
				{
					ApprovalProcessStepHistoryMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ApprovalProcessStepHistoryMetadata.meta == null)
				{
					ApprovalProcessStepHistoryMetadata.meta = new ApprovalProcessStepHistoryMetadata();
				}
				
				// The delegate is bound to the meta instance, so later calls fill and read that
				// instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the map only when it is absent, then returns the cached "esDefault" entry, so
		/// repeat calls cost one dictionary lookup. The type maps pair SQL Server type names with
		/// CLR types, Source and Destination name the table, and the sp fields name the stored
		/// procedures used when access is not dynamic SQL.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
		    if(!base._providerMetadataMaps.ContainsKey(mapName))
		    {
			    esProviderSpecificMetadata metaData = new esProviderSpecificMetadata();


				metaData.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				metaData.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				metaData.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));
				metaData.AddTypeMap("CurrentStage", new esTypeMap("int", "System.Int32"));
				metaData.AddTypeMap("Action", new esTypeMap("nvarchar", "System.String"));
				metaData.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));
				metaData.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				metaData.AddTypeMap("UserDesc", new esTypeMap("nvarchar", "System.String"));
				metaData.AddTypeMap("Note", new esTypeMap("nvarchar", "System.String"));			
				
				
				
				metaData.Source = "ApprovalProcessStepHistory";
				metaData.Destination = "ApprovalProcessStepHistory";
				
				metaData.spInsert = "proc_ApprovalProcessStepHistoryInsert";				
				metaData.spUpdate = "proc_ApprovalProcessStepHistoryUpdate";		
				metaData.spDelete = "proc_ApprovalProcessStepHistoryDelete";
				metaData.spLoadAll = "proc_ApprovalProcessStepHistoryLoadAll";
				metaData.spLoadByPrimaryKey = "proc_ApprovalProcessStepHistoryLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = metaData;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// This initializer runs RegisterDelegateesDefault during type initialization, so meta and
		/// mapDelegates are set before Meta() or GetProviderMetadata read them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
		#endregion		
		
		 
		/// <summary>
		/// Looks up the delegate by name and invokes it. A name that is not in mapDelegates makes
		/// the Dictionary indexer throw KeyNotFoundException, so the null branch is reached only if
		/// a null delegate was stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
			
		}
		
		#region String Property Names
		/// <summary>
		/// Database column names, used for column metadata, query items and the entity's row
		/// getters and setters.
		/// </summary>
		public class ColumnNames
		{
            public const string Id = "Id";
            public const string DocumentId = "DocumentId";
            public const string ApprovalProcessId = "ApprovalProcessId";
            public const string CurrentStage = "CurrentStage";
            public const string Action = "Action";
            public const string CreatedUtc = "CreatedUtc";
            public const string UserId = "UserId";
            public const string UserDesc = "UserDesc";
            public const string Note = "Note";
		}
		#endregion
		
		#region Properties Names
		/// <summary>
		/// Entity property names, used by FindByPropertyName and PropertyChanged notifications.
		/// Today they equal the column names, but the two sets serve different lookups.
		/// </summary>
		public class PropertyNames
		{
            public const string Id = "Id";
            public const string DocumentId = "DocumentId";
            public const string ApprovalProcessId = "ApprovalProcessId";
            public const string CurrentStage = "CurrentStage";
            public const string Action = "Action";
            public const string CreatedUtc = "CreatedUtc";
            public const string UserId = "UserId";
            public const string UserDesc = "UserDesc";
            public const string Note = "Note";
		}
		#endregion
		
	}
}
