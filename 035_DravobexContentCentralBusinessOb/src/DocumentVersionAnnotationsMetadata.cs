/*
 * Describes one table of two columns, a Guid primary key and an annotation string, for the
 * persistence framework. Type initialization runs RegisterDelegateesDefault through the _esDefault
 * initializer. That creates the single shared instance, registers its esDefault map under the name
 * "esDefault", and calls the map once so the provider mapping is built before any lookup. Queries
 * get the shared instance through Meta(), and GetProviderMetadata then returns the mapping by its
 * name.
 */
#region Using directives

using System;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersionAnnotationsMetadata : esMetadata, IMetadata
	{
		#region Constructor
		/// <summary>
		/// Columns are added at ordinals 0 and 1; DocumentVersionId is the only primary-key column,
		/// which matches the single-Guid LoadByPrimaryKey.
		/// </summary>
		protected DocumentVersionAnnotationsMetadata()
		{
			_columns = new esColumnMetadataCollection();
		
			esColumnMetadata c;
		
			c = new esColumnMetadata( ColumnNames.DocumentVersionId,0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PropertyNames.DocumentVersionId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata( ColumnNames.Annotation,1, typeof(System.String), esSystemType.String);
			c.PropertyName = PropertyNames.Annotation;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		#endregion
		
		public static DocumentVersionAnnotationsMetadata Meta()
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
			get { return base._columns; }
		}

		/// <summary>
		/// Resolves the mapping through the delegate registered under mapName; in this code only
		/// "esDefault" is registered.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region Map To Property Enum
		/// <summary>
		/// The lock serializes creating the delegate table and the shared instance, and each is
		/// created only if still null.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(DocumentVersionAnnotationsMetadata))
			{
				if(DocumentVersionAnnotationsMetadata.mapDelegates == null)
				{
					DocumentVersionAnnotationsMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (DocumentVersionAnnotationsMetadata.meta == null)
				{
					DocumentVersionAnnotationsMetadata.meta = new DocumentVersionAnnotationsMetadata();
				}

				// The delegate is bound to the shared instance, so calling it here fills that
				// instance's provider map cache.
				MapToMeta mapMethod = new MapToMeta(DocumentVersionAnnotationsMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the type maps, table names and stored-procedure names once and caches them under
		/// "esDefault"; later calls return that same cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Annotation", new esTypeMap("nvarchar", "System.String"));			
				

				
				meta.Source = "DocumentVersionAnnotations";
				meta.Destination = "DocumentVersionAnnotations";
				
				
				
				meta.spInsert = "proc_DocumentVersionAnnotationsInsert";				
				meta.spUpdate = "proc_DocumentVersionAnnotationsUpdate";		
				meta.spDelete = "proc_DocumentVersionAnnotationsDelete";
				meta.spLoadAll = "proc_DocumentVersionAnnotationsLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionAnnotationsLoadByPrimaryKey";
		
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// The value is unused; the initializer exists to run registration during type
		/// initialization.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		#endregion
		
		/// <summary>
		/// These two fields have no initializers; one added here would run after _esDefault's and
		/// overwrite what registration stored.
		/// </summary>
		static private DocumentVersionAnnotationsMetadata meta;
		static protected Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string Annotation = "Annotation";
		}
		#endregion	

		#region PropertyNames
		public class PropertyNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string Annotation = "Annotation";
		}
		#endregion		
	}
}
