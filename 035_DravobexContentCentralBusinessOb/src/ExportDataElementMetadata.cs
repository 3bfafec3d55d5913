/*
 * Holds the column layout and SQL Server type mapping of the ExportDataElement table for
 * EntitySpaces. When the type is first used, the static field _esDefault runs
 * RegisterDelegateesDefault. That call creates the single metadata instance, registers its
 * esDefault builder under the key "esDefault", and calls it once so the provider map is built and
 * cached up front. Meta() hands out that instance, and GetProviderMetadata finds a map's builder
 * by name. The constructor fills Columns in ordinal order 0 to 8, and the ColumnNames and
 * PropertyNames constants tie those columns to entity properties and query items.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ExportDataElementMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Protected, so the only instance is the one RegisterDelegateesDefault creates. The
		/// ordinal passed to each esColumnMetadata (0 to 8) follows the order the columns are
		/// added; keep them in step if a column is inserted or removed.
		/// </summary>
		protected ExportDataElementMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// Id is the only primary key column. HasDefault with the newid() expression marks that
			// the database supplies a value when none is given.
			c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

            // ExportDataTemplateId and Sequence never set IsNullable, unlike the five columns
            // after them, so they are described as required.
            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.ExportDataTemplateId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.ExportDataTemplateId;
			c.NumericPrecision = 0;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.Sequence, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.Sequence;
			// Precision 10 is the number of decimal digits an Int32 can hold (at most 2147483647).
			c.NumericPrecision = 10;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.DocTypeFieldId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.SystemFieldKey, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.SystemFieldKey;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.Text, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.Text;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.Format, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.Format;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.Description, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

            c = new esColumnMetadata(ExportDataElementMetadata.ColumnNames.DataTargetSpecific, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = ExportDataElementMetadata.PropertyNames.DataTargetSpecific;
			// The limit is 2^30 − 1 characters, against 128 for Text, Format and Description, so
			// this column is meant for long free-form values.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

		}		
		#endregion
		
		/// <summary>
		/// Returns the singleton. Any access to this type first runs the static initializer of
		/// _esDefault, so the instance is already set when this returns.
		/// </summary>
		static public ExportDataElementMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// False because only the single "esDefault" map is registered.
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
		/// Database column names used to build column metadata and query items. They match
		/// PropertyNames one for one here.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string ExportDataTemplateId = "ExportDataTemplateId";
			public const string Sequence = "Sequence";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string SystemFieldKey = "SystemFieldKey";
			public const string Text = "Text";
			public const string Format = "Format";
			public const string Description = "Description";
			public const string DataTargetSpecific = "DataTargetSpecific";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Names of the entity properties, looked up through FindByPropertyName when values are set
		/// by name.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string ExportDataTemplateId = "ExportDataTemplateId";
			public const string Sequence = "Sequence";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string SystemFieldKey = "SystemFieldKey";
			public const string Text = "Text";
			public const string Format = "Format";
			public const string Description = "Description";
			public const string DataTargetSpecific = "DataTargetSpecific";
		}
		#endregion	
		
		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException for a map name that was never
		/// registered, so a null result comes only from a key registered with a null delegate.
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
		/// Maps to ExportDataElement
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map once and caches it. The check uses mapName but the store and read use
			// "esDefault"; the two agree because this method is registered only under "esDefault".
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each entry pairs a column's SQL Server native type with its CLR type, matching
				// the esSystemType given in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExportDataTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Sequence", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SystemFieldKey", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Text", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Format", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DataTargetSpecific", new esTypeMap("nvarchar", "System.String"));			
				// Source is the table read from and Destination the table written to; both are the
				// same table.
				meta.Source = "ExportDataElement";
				meta.Destination = "ExportDataElement";
				
				// Names of the stored procedures used for CRUD when the connection is not in
				// dynamic SQL mode, for example by the entity's LoadByPrimaryKeyStoredProcedure.
				meta.spInsert = "proc_ExportDataElementInsert";				
				meta.spUpdate = "proc_ExportDataElementUpdate";		
				meta.spDelete = "proc_ExportDataElementDelete";
				meta.spLoadAll = "proc_ExportDataElementLoadAll";
				meta.spLoadByPrimaryKey = "proc_ExportDataElementLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// Singleton returned by Meta(). It has no initializer, so it is still null when
		/// RegisterDelegateesDefault runs and is created there.
		/// </summary>
		static private ExportDataElementMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its metadata. It is filled only in
		/// RegisterDelegateesDefault.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// The lock on the type guards creation of the shared dictionary and instance.
		/// Dictionary.Add throws ArgumentException if "esDefault" is already present, so this must
		/// run only once, as the static initializer does. Calling the delegate at the end builds
		/// and caches the map before any caller asks for it. It returns 0 only so it can initialise
		/// an int field.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(ExportDataElementMetadata))
			{
				if (ExportDataElementMetadata.mapDelegates == null)
				{
					ExportDataElementMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ExportDataElementMetadata.meta == null)
				{
					ExportDataElementMetadata.meta = new ExportDataElementMetadata();
				}

				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// A static field initializer, so registration runs during type initialization before any
		/// static member of this class is used.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
