/*
 * Describes the ExportDataTemplate table to the EntitySpaces framework. The constructor builds an
 * ordered column list with types, lengths, nullability, key and database defaults. esDefault
 * builds the provider map, which pairs each column with its SQL Server type and names the table
 * and the five stored procedures. Both are built once, during type initialization, when the static
 * field at the end calls RegisterDelegateesDefault. That call creates the single shared instance,
 * registers esDefault under "esDefault" and runs it, so Meta() and GetProviderMetadata hand out
 * ready-made data.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ExportDataTemplateMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared instance. RegisterDelegateesDefault sets it during type
		/// initialization, and Meta() returns it.
		/// </summary>
		private static ExportDataTemplateMetadata meta;
		
		/// <summary>
		/// Maps a map name to the delegate that builds it. Only the "esDefault" entry is ever
		/// added, and GetProviderMetadata reads it.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// Protected, so instances come only from RegisterDelegateesDefault or a subclass. Ordinals
		/// run 0 through 10 in the order the columns are added. Each PropertyName comes from
		/// PropertyNames, so lookups by property name find these entries.
		/// </summary>
		protected ExportDataTemplateMetadata()
		{
			_columns = new esColumnMetadataCollection();

			esColumnMetadata c;
			// The only primary-key column. HasDefault with the newid() expression records that the
			// database can supply a new Guid when none is given.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.Id;  
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			// Unlike Description, this column is not marked nullable, so a value of at most 50
			// characters is required.
			c = new esColumnMetadata("Name", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.Name;  
       		c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("Description", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.Description;  
       		c.CharacterMaxLength = 128;
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("ExportDataPathId", 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.ExportDataPathId;  
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("FileType", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.FileType;  
       		c.CharacterMaxLength = 10;
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// Required, with a database default of 0 (false) when no value is supplied.
			c = new esColumnMetadata("IncludeHeader", 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.IncludeHeader;  
            c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata("CatalogId", 6, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.CatalogId;  
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("DocTypeId", 7, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.DocTypeId;  
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("DocTypeFieldIdForFilenameAppend", 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.DocTypeFieldIdForFilenameAppend;  
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// A required integer. Precision 10 is recorded for this Int32 column, while every
			// other column records 0.
			c = new esColumnMetadata("TemplateType", 9, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.TemplateType;  
            c.NumericPrecision = 10;
			_columns.Add(c);

			c = new esColumnMetadata("DataTargetSpecific", 10, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataTemplateMetadata.PropertyNames.DataTargetSpecific;  
       		c.CharacterMaxLength = 1073741823;
            c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}
		
		/// <summary>
		/// Reading the static field triggers type initialization first, so the instance is already
		/// built when this returns.
		/// </summary>
		static public ExportDataTemplateMetadata Meta()
		{
			return meta;
		}	

        public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// False because only the single "esDefault" map is ever registered.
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
		/// <summary>
		/// Database column names. For this table they match PropertyNames one for one, but row
		/// access uses these and property lookups use the other set.
		/// </summary>
		public class ColumnNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string ExportDataPathId = "ExportDataPathId";
            public const string FileType = "FileType";
            public const string IncludeHeader = "IncludeHeader";
            public const string CatalogId = "CatalogId";
            public const string DocTypeId = "DocTypeId";
            public const string DocTypeFieldIdForFilenameAppend = "DocTypeFieldIdForFilenameAppend";
            public const string TemplateType = "TemplateType";
            public const string DataTargetSpecific = "DataTargetSpecific";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Description = "Description";
            public const string ExportDataPathId = "ExportDataPathId";
            public const string FileType = "FileType";
            public const string IncludeHeader = "IncludeHeader";
            public const string CatalogId = "CatalogId";
            public const string DocTypeId = "DocTypeId";
            public const string DocTypeFieldIdForFilenameAppend = "DocTypeFieldIdForFilenameAppend";
            public const string TemplateType = "TemplateType";
            public const string DataTargetSpecific = "DataTargetSpecific";
		}
		#endregion
        #region DelegateMethods
        /// <summary>
        /// Finds the delegate registered for mapName and runs it. For "esDefault" it returns the
        /// map cached at type initialization. A name that was never registered makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)
            {
                return mapMethod(mapName);
            }
            else
            {
                return null;

            }
          
        }
        #endregion       

        #region MAP esDefault
        /// <summary>
        /// Called once, from the static initializer of _esDefault. Under a lock on the type object,
        /// it creates the dictionary and the shared instance if they are absent. It then binds
        /// esDefault to that instance, registers it and calls it right away so the map is cached up
        /// front. A second call would make Dictionary.Add throw ArgumentException for the duplicate
        /// key.
        /// </summary>
        private static int RegisterDelegateesDefault()
        {

            lock (typeof(ExportDataTemplateMetadata))
            {

                if (ExportDataTemplateMetadata.mapDelegates == null)
                {
                    ExportDataTemplateMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }

                if (ExportDataTemplateMetadata.meta == null)
                {
                    ExportDataTemplateMetadata.meta = new ExportDataTemplateMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");

            }

            // The return value exists only to initialize the static int _esDefault.
            return 0;

        }
        /// <summary>
        /// Builds the map on the first call and stores it in the inherited _providerMetadataMaps
        /// under "esDefault". Later calls return the stored map. The delegate is only ever invoked
        /// with "esDefault", so the ContainsKey check and the stored key agree.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName)
        {

            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


                // Pairs each column with its SQL Server type name and .NET type, in the same order
                // as the column list.
                meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("ExportDataPathId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("FileType", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("IncludeHeader", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocTypeFieldIdForFilenameAppend", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("TemplateType", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("DataTargetSpecific", new esTypeMap("nvarchar", "System.String"));			


                // Source is the table read from and Destination the table written to; both are the
                // same table here.
                meta.Source = "ExportDataTemplate";
                meta.Destination = "ExportDataTemplate";
                
                // Procedure names for each operation, used when the connection works through
                // stored procedures rather than dynamic SQL.
                meta.spInsert = "proc_ExportDataTemplateInsert";                
                meta.spUpdate = "proc_ExportDataTemplateUpdate";
                meta.spDelete = "proc_ExportDataTemplateDelete";
                meta.spLoadAll = "proc_ExportDataTemplateLoadAll";
                meta.spLoadByPrimaryKey = "proc_ExportDataTemplateLoadByPrimaryKey";
                

                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }

        #endregion

        /// <summary>
        /// Exists only for the side effect of building the metadata at type initialization.
        /// </summary>
        static private int _esDefault = ExportDataTemplateMetadata.RegisterDelegateesDefault();
	}
}
