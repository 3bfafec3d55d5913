/*
 * Describes the DocTypeFieldRecognitionZoneCondition table to the entity framework: five columns
 * with their ordinals, types, key and defaults, and one provider map naming the SQL Server types
 * and the stored procedures for insert, update, delete, load-all and load-by-key. The static
 * initializer builds a single shared instance. It also registers the esDefault map builder in a
 * static delegate dictionary and runs it once, so the map is cached before any caller asks for it.
 * Meta() returns that instance, and GetProviderMetadata looks up a builder by map name and returns
 * the map it produces.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldRecognitionZoneConditionMetadata : esMetadata, IMetadata
	{

	#region Protected Constructor

		/// <summary>
		/// Builds the column list in table order, giving each column its ordinal 0 to 4 and its
		/// property name from PropertyNames, which entities use to find a column by property name.
		/// </summary>
		protected DocTypeFieldRecognitionZoneConditionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	

			c = new esColumnMetadata(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldRecognitionZoneId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldRecognitionZoneConditionMetadata.PropertyNames.DocTypeFieldRecognitionZoneId;
		
			// The only key column; its database default of newid() lets the server generate the
			// value when none is supplied.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldValue, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldRecognitionZoneConditionMetadata.PropertyNames.DocTypeFieldValue;
		
			// Capped at 256 characters, and the only column flagged as nullable; its database
			// default is NULL.
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(NULL)";
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.ConditionOperator, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldRecognitionZoneConditionMetadata.PropertyNames.ConditionOperator;
		
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// DocTypeId and DocTypeFieldId declare no default and are not flagged nullable here.
			c = new esColumnMetadata(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldRecognitionZoneConditionMetadata.PropertyNames.DocTypeId;
		
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldId, 4, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldRecognitionZoneConditionMetadata.PropertyNames.DocTypeFieldId;
		
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion
	
	static public DocTypeFieldRecognitionZoneConditionMetadata Meta()
	{
		return meta;
	}
	
	public Guid DataID
	{
		get { return base._dataID; }
	}
	
	/// <summary>
	/// Returns false because only the single esDefault provider map is registered.
	/// </summary>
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
			 public const string DocTypeFieldRecognitionZoneId = "DocTypeFieldRecognitionZoneId";
			 public const string DocTypeFieldValue = "DocTypeFieldValue";
			 public const string ConditionOperator = "ConditionOperator";
			 public const string DocTypeId = "DocTypeId";
			 public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion	
	
	#region PropertyNames
		public class PropertyNames
		{ 
			 public const string DocTypeFieldRecognitionZoneId = "DocTypeFieldRecognitionZoneId";
			 public const string DocTypeFieldValue = "DocTypeFieldValue";
			 public const string ConditionOperator = "ConditionOperator";
			 public const string DocTypeId = "DocTypeId";
			 public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion	

		/// <summary>
		/// Looks up the registered builder delegate by map name and returns the map it produces;
		/// with the registration shown, "esDefault" is the only name present.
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
		/// Maps to DocTypeFieldRecognitionZoneCondition
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
        {		
			// Builds the map only on the first call and stores it under "esDefault", so later
			// calls return the same cached instance.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("DocTypeFieldRecognitionZoneId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ConditionOperator", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			

				
				meta.Source = "DocTypeFieldRecognitionZoneCondition";
				meta.Destination = "DocTypeFieldRecognitionZoneCondition";
				
				// Entities use these procedure names when the access type is not dynamic SQL, for
				// example LoadByPrimaryKeyStoredProcedure through es.spLoadByPrimaryKey.
				meta.spInsert = "proc_DocTypeFieldRecognitionZoneConditionInsert";				
				meta.spUpdate = "proc_DocTypeFieldRecognitionZoneConditionUpdate";		
				meta.spDelete = "proc_DocTypeFieldRecognitionZoneConditionDelete";
				meta.spLoadAll = "proc_DocTypeFieldRecognitionZoneConditionLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldRecognitionZoneConditionLoadByPrimaryKey";

				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// Runs from the initializer of _esDefault, so it executes during type initialization,
		/// before Meta() can return a value.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldRecognitionZoneConditionMetadata))
			{
				if(DocTypeFieldRecognitionZoneConditionMetadata.mapDelegates == null)
				{
					DocTypeFieldRecognitionZoneConditionMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}

				if (DocTypeFieldRecognitionZoneConditionMetadata.meta == null)
				{
					DocTypeFieldRecognitionZoneConditionMetadata.meta = new DocTypeFieldRecognitionZoneConditionMetadata();
				}
				
				// The delegate is bound to the shared instance, so every call through mapDelegates
				// fills and reads that one instance's cache; invoking it here builds the map up
				// front.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}				
	
		#region MapDelegates
		static protected Dictionary<string, MapToMeta> mapDelegates;
		#endregion
		
		#region Meta
		static private DocTypeFieldRecognitionZoneConditionMetadata meta;
		#endregion
		
	/// <summary>
	/// Its initializer triggers registration during type initialization.
	/// </summary>
	static private int _esDefault = RegisterDelegateesDefault();
	
	}
}
