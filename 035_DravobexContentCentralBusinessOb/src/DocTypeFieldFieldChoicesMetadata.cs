/*
 * Describes the two columns of the DocTypeFieldFieldChoices table: DocTypeFieldId as the Guid
 * primary key and FieldChoices as unbounded text. It also supplies the SQL Server type map and
 * stored procedure names for that table. A single instance is created, and its esDefault map
 * cached, during static initialization. After that, Meta() returns the instance and
 * GetProviderMetadata serves the map by name.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;
#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldFieldChoicesMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		protected DocTypeFieldFieldChoicesMetadata()
		{	
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;
			
			// No default is set for the key, and it is the only column the entity's
			// LoadByPrimaryKey searches on.
			c = new esColumnMetadata(DocTypeFieldFieldChoicesMetadata.ColumnNames.DocTypeFieldId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeFieldFieldChoicesMetadata.PropertyNames.DocTypeFieldId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
			c = new esColumnMetadata(DocTypeFieldFieldChoicesMetadata.ColumnNames.FieldChoices, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeFieldFieldChoicesMetadata.PropertyNames.FieldChoices;
			// 1073741823 is the nvarchar(max) character limit; a row inserted without a value gets
			// an empty string from the server default.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);


		}		
		#endregion
		
		static public DocTypeFieldFieldChoicesMetadata Meta()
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
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string FieldChoices = "FieldChoices";
		}
		#endregion	

		#region PropertyNames
		public class PropertyNames
		{
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string FieldChoices = "FieldChoices";
		}
		#endregion	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// An unknown name throws KeyNotFoundException from the indexer, and only "esDefault"
			// is registered.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		/// <summary>
		/// Executed through the _esDefault initializer. It creates the shared instance and
		/// mapDelegates under the type lock, registers esDefault and calls it once so the map is
		/// cached.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeFieldFieldChoicesMetadata))
			{
				if(DocTypeFieldFieldChoicesMetadata.mapDelegates == null)
				{
					DocTypeFieldFieldChoicesMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocTypeFieldFieldChoicesMetadata.meta == null)
				{
					DocTypeFieldFieldChoicesMetadata.meta = new DocTypeFieldFieldChoicesMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only when mapName is missing from the cache, and always stores and
			// returns the "esDefault" entry.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FieldChoices", new esTypeMap("nvarchar", "System.String"));			
				meta.Source = "DocTypeFieldFieldChoices";
				meta.Destination = "DocTypeFieldFieldChoices";
				
				// Names of the procedures for insert, update, delete, load all and load by key.
				meta.spInsert = "proc_DocTypeFieldFieldChoicesInsert";				
				meta.spUpdate = "proc_DocTypeFieldFieldChoicesUpdate";		
				meta.spDelete = "proc_DocTypeFieldFieldChoicesDelete";
				meta.spLoadAll = "proc_DocTypeFieldFieldChoicesLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldFieldChoicesLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		static private DocTypeFieldFieldChoicesMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
