/*
 * Describes the PacketTemplate table to EntitySpaces: twelve columns with their .NET types,
 * ordinals, lengths, nullability and database default expressions, plus a provider map holding the
 * SQL Server native types, the table name and the stored procedure names. A static field
 * initializer builds one shared instance, registers its esDefault mapping delegate and runs it
 * once, so Meta() and GetProviderMetadata return data that is already built. The entity and query
 * classes take their column and property names from the nested constant classes here. Renaming a
 * column therefore means changing the constants, the column setup and the type map together.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Serializable. The constructor is protected, and this class creates its shared instance
	/// itself from RegisterDelegateesDefault.
	/// </summary>
	[Serializable]
	public class PacketTemplateMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		
		protected PacketTemplateMetadata()
		{
			// Builds the column list in ordinal order; the second constructor argument is the
			// ordinal. The strings given as Default are SQL Server default expressions kept as
			// text, not values.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	
		
			// Id is the primary key; its database default newid() lets the server generate the
			// Guid when an insert leaves it out.
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.Name, 1, typeof(System.String), esSystemType.String);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.Name;
			// Name holds at most 50 characters and defaults to an empty string in the database.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.Description, 2, typeof(System.String), esSystemType.String);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.Description;
			// Description holds at most 128 characters, with the same empty-string default.
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// No database default is declared for this reference column; the entity setter for it
			// also drops the cached related DocTypeField.
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId, 3, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.KeyDocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.Enabled, 4, typeof(System.Boolean), esSystemType.Boolean);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Flag defaults are written as ((0)), which is false for a SQL Server bit column.
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.PrimaryDocTypeId, 5, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.PrimaryDocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// Only the two sort-field ids and the two sort directions set IsNullable in this
			// constructor.
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.PrimarySortGlobalFieldId, 6, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.PrimarySortGlobalFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.PrimarySortNullsLast, 7, typeof(System.Boolean), esSystemType.Boolean);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.PrimarySortNullsLast;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.SecondarySortGlobalFieldId, 8, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.SecondarySortGlobalFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.SecondarySortNullsLast, 9, typeof(System.Boolean), esSystemType.Boolean);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.SecondarySortNullsLast;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// Four characters leave room for the default 'ASC', which the database supplies when
			// an insert leaves the direction out.
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.PrimarySortDirection, 10, typeof(System.String), esSystemType.String);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.PrimarySortDirection;
			c.CharacterMaxLength = 4;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('ASC')";
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(PacketTemplateMetadata.ColumnNames.SecondarySortDirection, 11, typeof(System.String), esSystemType.String);			
			c.PropertyName = PacketTemplateMetadata.PropertyNames.SecondarySortDirection;
			c.CharacterMaxLength = 4;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('ASC')";
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion	

		/// <summary>
		/// Returns the shared instance created during static initialization. Reading the static
		/// field makes the runtime run that initialization first, so the value is set before it is
		/// returned.
		/// </summary>
		static public PacketTemplateMetadata Meta()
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
		
        /// <summary>
        /// The collection filled by the constructor, in ordinal order 0 through 11.
        /// </summary>
        public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}	
		
		#region ColumnNames
		/// <summary>
		/// Database column names; the entity uses these to read and write row values.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string KeyDocTypeFieldId = "KeyDocTypeFieldId";
			public const string Enabled = "Enabled";
			public const string PrimaryDocTypeId = "PrimaryDocTypeId";
			public const string PrimarySortGlobalFieldId = "PrimarySortGlobalFieldId";
			public const string PrimarySortNullsLast = "PrimarySortNullsLast";
			public const string SecondarySortGlobalFieldId = "SecondarySortGlobalFieldId";
			public const string SecondarySortNullsLast = "SecondarySortNullsLast";
			public const string PrimarySortDirection = "PrimarySortDirection";
			public const string SecondarySortDirection = "SecondarySortDirection";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Property names, identical in text to the column names. The entity passes these to
		/// OnPropertyChanged, and Columns.FindByPropertyName matches against the PropertyName
		/// values set from them.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string KeyDocTypeFieldId = "KeyDocTypeFieldId";
			public const string Enabled = "Enabled";
			public const string PrimaryDocTypeId = "PrimaryDocTypeId";
			public const string PrimarySortGlobalFieldId = "PrimarySortGlobalFieldId";
			public const string PrimarySortNullsLast = "PrimarySortNullsLast";
			public const string SecondarySortGlobalFieldId = "SecondarySortGlobalFieldId";
			public const string SecondarySortNullsLast = "SecondarySortNullsLast";
			public const string PrimarySortDirection = "PrimarySortDirection";
			public const string SecondarySortDirection = "SecondarySortDirection";
		}
		#endregion	
		
		/// <summary>
		/// Looks up the delegate registered for mapName and runs it to get the provider map. Only
		/// "esDefault" is registered, so any other name makes the Dictionary indexer throw
		/// KeyNotFoundException rather than reach the null branch.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			esMetadata.MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
			
		#region MAP esDefault
		
		/// <summary>
		/// Reached from the initializer of _esDefault. It creates the dictionary and the shared
		/// instance if they are absent, registers the instance's esDefault method under
		/// "esDefault", and calls it so the provider map exists before first use. A second call
		/// would throw, because Dictionary.Add rejects a duplicate key.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(PacketTemplateMetadata))
			{
                if(PacketTemplateMetadata.mapDelegates == null)
                {
					PacketTemplateMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }
				if (PacketTemplateMetadata.meta == null)
				{
					PacketTemplateMetadata.meta = new PacketTemplateMetadata();
				}
				
				// The delegate is bound to the shared meta instance, so the map it builds is
				// cached in that instance's _providerMetadataMaps.
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}
			return 0;
		}	
				
		/// <summary>
		/// Builds the provider map on the first call and caches it under "esDefault"; later calls
		/// return the cached object. It is called with "esDefault" from the registration step and
		/// through GetProviderMetadata.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				
				// Native types per column: uniqueidentifier for the Guids, nvarchar for Name and
				// Description, varchar for the two sort directions, and bit for the flags.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("KeyDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("PrimaryDocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PrimarySortGlobalFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PrimarySortNullsLast", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SecondarySortGlobalFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SecondarySortNullsLast", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("PrimarySortDirection", new esTypeMap("varchar", "System.String"));
				meta.AddTypeMap("SecondarySortDirection", new esTypeMap("varchar", "System.String"));
				
				
				
				// Source and Destination name the table the data is read from and written to.
				meta.Source = "PacketTemplate";
				meta.Destination = "PacketTemplate";
				
				// Stored procedure names for insert, update, delete, load-all and load-by-key. The
				// entity's stored-procedure load passes one parameter named "Id".
				meta.spInsert = "proc_PacketTemplateInsert";
				meta.spUpdate = "proc_PacketTemplateUpdate";
				meta.spDelete = "proc_PacketTemplateDelete";
				meta.spLoadAll = "proc_PacketTemplateLoadAll";
				meta.spLoadByPrimaryKey = "proc_PacketTemplateLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
				
		#endregion
		
		/// <summary>
		/// Static field initializers run in textual order, so this one runs before meta and
		/// mapDelegates are reached. Those two fields must keep having no initializer, or it would
		/// reset them to null after registration. The stored 0 is not read in this class.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		
		static private PacketTemplateMetadata meta;
		
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
    }
}
