/*
 * Describes the DocumentVersion table to the EntitySpaces framework. The constructor builds one
 * esColumnMetadata per column, recording its ordinal, CLR type, key flag, precision, length,
 * nullability and database default. esDefault builds the provider map of SQL type names, source
 * and destination table, and stored procedure names. A static field initializer calls
 * RegisterDelegateesDefault when the type is initialized. That call creates the singleton returned
 * by Meta(), registers esDefault under "esDefault" in the shared delegate dictionary, and invokes
 * it once so the map is built and cached before any lookup through GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Schema;

using System.Security.Permissions;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersionMetadata : esMetadata, IMetadata
	{
		#region Camel Case Properties

		/// <summary>
		/// Protected, so within the shown code the only instance is the one
		/// RegisterDelegateesDefault creates. The ordinals 0 through 10 passed to each
		/// esColumnMetadata match the order of the Add calls, and the type maps in esDefault list
		/// the columns in that same order.
		/// </summary>
		protected DocumentVersionMetadata()
		{			
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

		
			// Id is the only column flagged IsInPrimaryKey, so it alone identifies a row.
			// LoadByPrimaryKey in esDocumentVersion filters or passes a parameter on this column.
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0; 
			c.HasDefault = true;
			// Default strings hold the SQL default expression text exactly as written, parentheses
			// included, not a CLR value.
			c.Default = @"(newid())";
			_columns.Add(c);		
		
			// DocumentId and XmlKeyValuePairs are the only two columns with no database default.
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.DocumentId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.DocumentId;
			c.NumericPrecision = 0; 
			_columns.Add(c);			
		
			// VersionMajor and VersionMinor carry database defaults of 1 and 0, so the database
			// can fill them when a row is inserted without them.
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.VersionMajor, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.VersionMajor;
			c.NumericPrecision = 10; 
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.VersionMinor, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.VersionMinor;
			c.NumericPrecision = 10; 
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.DomainUserName, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.DomainUserName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0; 
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.ActionType, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.ActionType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0; 
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);		
		
			// XmlKeyValuePairs is the only column marked IsNullable; every other column keeps the
			// default nullability.
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.XmlKeyValuePairs, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.XmlKeyValuePairs;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0; 
			c.IsNullable = true;
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.CreatedUtc, 7, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.CreatedUtc;
			c.NumericPrecision = 0; 
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.IsCaptureForm, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.IsCaptureForm;
			c.NumericPrecision = 0; 
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.PagesCaptured, 9, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.PagesCaptured;
			c.NumericPrecision = 10; 
			c.HasDefault = true;
			c.Default = @"((1))";
			_columns.Add(c);		
		
			c = new esColumnMetadata(DocumentVersionMetadata.ColumnNames.CreatedByWorkflow, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionMetadata.PropertyNames.CreatedByWorkflow;
			c.NumericPrecision = 0; 
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);		
	
		}		
		#endregion

		/// <summary>
		/// Returns the singleton created during type initialization; esDocumentVersionQuery.Meta
		/// reads it through this method.
		/// </summary>
		static public DocumentVersionMetadata Meta()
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
			get	
			{ 
				return base._columns; 
			}
		}
	
		#region ColumnNames
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentId = "DocumentId";
			 public const string VersionMajor = "VersionMajor";
			 public const string VersionMinor = "VersionMinor";
			 public const string DomainUserName = "DomainUserName";
			 public const string ActionType = "ActionType";
			 public const string XmlKeyValuePairs = "XmlKeyValuePairs";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string IsCaptureForm = "IsCaptureForm";
			 public const string PagesCaptured = "PagesCaptured";
			 public const string CreatedByWorkflow = "CreatedByWorkflow";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocumentId = "DocumentId";
			 public const string VersionMajor = "VersionMajor";
			 public const string VersionMinor = "VersionMinor";
			 public const string DomainUserName = "DomainUserName";
			 public const string ActionType = "ActionType";
			 public const string XmlKeyValuePairs = "XmlKeyValuePairs";
			 public const string CreatedUtc = "CreatedUtc";
			 public const string IsCaptureForm = "IsCaptureForm";
			 public const string PagesCaptured = "PagesCaptured";
			 public const string CreatedByWorkflow = "CreatedByWorkflow";
		}
		#endregion	

		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException for a name that was never registered,
		/// so the null branch is reached only when a null delegate was stored. In the shown code
		/// "esDefault" is the only registered name.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];
			
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		/// <summary>
		/// The singleton is shared by all callers. It is set once inside the lock in
		/// RegisterDelegateesDefault.
		/// </summary>
		static private DocumentVersionMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds that map. The dictionary is shared
		/// and filled under the same lock.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region MAP esDefault
	
		/// <summary>
		/// Runs from the static initializer of _esDefault. The null checks let it reuse a
		/// dictionary or instance that already exists. Add would throw ArgumentException if
		/// "esDefault" were registered a second time.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocumentVersionMetadata))
			{
                if(DocumentVersionMetadata.mapDelegates == null)
                {
                    DocumentVersionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (DocumentVersionMetadata.meta == null)
                {
                    DocumentVersionMetadata.meta = new DocumentVersionMetadata();
                }			
			
				// The delegate is bound to the singleton instance, so its cached map lives in that
				// instance's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				// Invoking the delegate right away builds and caches the provider map during type
				// initialization rather than on first use.
				mapDelegate("esDefault");
			}
			return 0;
		}		
	
		/// <summary>
		/// Builds the map only when _providerMetadataMaps has no entry for mapName, and always
		/// stores and returns it under the fixed key "esDefault". When called with "esDefault", the
		/// second and later calls return the same cached instance.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
			

				// Each entry pairs a SQL Server type name with the CLR type that the constructor
				// gave the column of the same name.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("VersionMajor", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("VersionMinor", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("DomainUserName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("ActionType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("XmlKeyValuePairs", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));			
				meta.AddTypeMap("IsCaptureForm", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("PagesCaptured", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("CreatedByWorkflow", new esTypeMap("bit", "System.Boolean"));			
				
				
			
				meta.Source = "DocumentVersion";
				meta.Destination = "DocumentVersion";
				
				// These stored procedure names serve the stored-procedure access path;
				// LoadByPrimaryKeyStoredProcedure in esDocumentVersion passes
				// es.spLoadByPrimaryKey to Load.
				meta.spInsert = "proc_DocumentVersionInsert";
				meta.spUpdate = "proc_DocumentVersionUpdate";
				meta.spDelete = "proc_DocumentVersionDelete";
				meta.spLoadAll = "proc_DocumentVersionLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// The value 0 is never read; the field exists so that its initializer triggers
		/// registration. meta and mapDelegates have no initializers of their own, so nothing resets
		/// them after this runs.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
	
	}
}
