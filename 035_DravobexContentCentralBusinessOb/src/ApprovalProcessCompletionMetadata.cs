/*
 * Describes the ApprovalProcessCompletion table to EntitySpaces: eight columns with their CLR
 * types, key and database defaults, plus one provider map named "esDefault" that holds SQL Server
 * type names, the table name and the stored procedure names. RegisterDelegateesDefault builds a
 * single shared instance during static initialisation. It also records a delegate under each map
 * name. GetProviderMetadata later finds that delegate by name, and the delegate builds its map
 * once and caches it. The query and entity classes take column names and this shared instance from
 * here.
 */
using System;
using System.Collections.Generic;

using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessCompletionMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		/// <summary>
		/// Ordinals 0 to 7 follow the order in which columns are added. The name strings must match
		/// ColumnNames, PropertyNames and the type-map keys in esDefault, because all of them are
		/// looked up by string.
		/// </summary>
		protected ApprovalProcessCompletionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
		
			// Column: Id
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			// Id is the only column flagged as key, which is why both LoadByPrimaryKey paths take
			// a single Guid. Its default is the SQL Server newid() expression.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			
			_columns.Add(c);
				
		
			// Column: DocumentId
			c = new esColumnMetadata("DocumentId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentId";
			c.NumericPrecision = 0;
			
			_columns.Add(c);
				
		
			// Column: DocTypeId
			c = new esColumnMetadata("DocTypeId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";
			c.NumericPrecision = 0;
			
			_columns.Add(c);
				
		
			// Column: ApprovalProcessName
			c = new esColumnMetadata("ApprovalProcessName", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "ApprovalProcessName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			
			_columns.Add(c);
				
		
			// Column: CompletionType
			c = new esColumnMetadata("CompletionType", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = "CompletionType";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			
			_columns.Add(c);
				
		
			// Column: CompletionDomainUserName
			c = new esColumnMetadata("CompletionDomainUserName", 5, typeof(System.String), esSystemType.String);
			c.PropertyName = "CompletionDomainUserName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			
			_columns.Add(c);
				
		
			// Column: StartDateUtc
			c = new esColumnMetadata("StartDateUtc", 6, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "StartDateUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Both date columns share the default expression getutcdate(), which is the server's
			// current UTC time; the three text columns default to an empty string literal.
			c.Default = @"(getutcdate())";
			
			_columns.Add(c);
				
		
			// Column: EndDateUtc
			c = new esColumnMetadata("EndDateUtc", 7, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "EndDateUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			
			_columns.Add(c);
				
			
		}		
		#endregion
		
		/// <summary>
		/// This returns the instance created by _esDefault's initializer, which the runtime runs
		/// before this static field is first read.
		/// </summary>
		static public ApprovalProcessCompletionMetadata Meta()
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
		/// <summary>
		/// ColumnNames holds database column names and PropertyNames holds entity property names;
		/// for this table each pair has the same text.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentId = "DocumentId";
			 public const string DocTypeId = "DocTypeId";
			 public const string ApprovalProcessName = "ApprovalProcessName";
			 public const string CompletionType = "CompletionType";
			 public const string CompletionDomainUserName = "CompletionDomainUserName";
			 public const string StartDateUtc = "StartDateUtc";
			 public const string EndDateUtc = "EndDateUtc";
		}
		#endregion
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentId = "DocumentId";
			 public const string DocTypeId = "DocTypeId";
			 public const string ApprovalProcessName = "ApprovalProcessName";
			 public const string CompletionType = "CompletionType";
			 public const string CompletionDomainUserName = "CompletionDomainUserName";
			 public const string StartDateUtc = "StartDateUtc";
			 public const string EndDateUtc = "EndDateUtc";
		}
		#endregion
		
		/// <summary>
		/// Finds the delegate registered for mapName and calls it with that name; for "esDefault"
		/// this returns meta's cached provider map.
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
		/// Runs once, from the initializer of _esDefault. It creates the dictionary and the shared
		/// instance if they are absent. It binds esDefault on that instance under the key
		/// "esDefault" and calls it once, so the map exists before any query asks for it.
		/// Dictionary.Add throws if the same key is added twice.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ApprovalProcessCompletionMetadata))
			{
				if(ApprovalProcessCompletionMetadata.mapDelegates == null)
				{
					ApprovalProcessCompletionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ApprovalProcessCompletionMetadata.meta == null)
				{
					ApprovalProcessCompletionMetadata.meta = new ApprovalProcessCompletionMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}			
		
		/// <summary>
		/// Builds the map on the first call and always stores it under the fixed key "esDefault".
		/// Later calls find it in the cache and return the same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata entry = new esProviderSpecificMetadata();
				
				
				entry.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				entry.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				entry.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				entry.AddTypeMap("ApprovalProcessName", new esTypeMap("nvarchar", "System.String"));
				entry.AddTypeMap("CompletionType", new esTypeMap("nvarchar", "System.String"));
				entry.AddTypeMap("CompletionDomainUserName", new esTypeMap("nvarchar", "System.String"));
				entry.AddTypeMap("StartDateUtc", new esTypeMap("datetime", "System.DateTime"));
				entry.AddTypeMap("EndDateUtc", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				
				entry.Source = "ApprovalProcessCompletion";
				entry.Destination = "ApprovalProcessCompletion";
				
				
				
				
				entry.spInsert = "proc_ApprovalProcessCompletionInsert";
				entry.spUpdate = "proc_ApprovalProcessCompletionUpdate";
				entry.spDelete = "proc_ApprovalProcessCompletionDelete";
				entry.spLoadAll = "proc_ApprovalProcessCompletionLoadAll";
				entry.spLoadByPrimaryKey = "proc_ApprovalProcessCompletionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = entry;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		/// <summary>
		/// Static initializers run in textual order. meta and mapDelegates below have no
		/// initializer, so the values set by this call survive; adding an initializer such as =
		/// null to either field would wipe them out after registration.
		/// </summary>
		static private int _esDefault = ApprovalProcessCompletionMetadata.RegisterDelegateesDefault();
		#endregion
		
		static private ApprovalProcessCompletionMetadata meta;
		
		protected static Dictionary<string, MapToMeta> mapDelegates;
	}
}
