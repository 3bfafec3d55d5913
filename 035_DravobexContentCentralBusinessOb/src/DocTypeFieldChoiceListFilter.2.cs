/*
 * Describes the DocTypeFieldChoiceListFilter table to EntitySpaces through two cooperating types.
 * The metadata class describes twelve columns, built once in its constructor. It also holds a
 * per-provider map that links each column name to its SQL and .NET types and names the table and
 * the stored procedures for insert, update, delete, load-all and load-by-key. A static field
 * initializer creates the singleton metadata instance and registers the "esDefault" mapping
 * delegate. The abstract query class reports that singleton as its metadata and exposes one query
 * item per column, each typed to match the column metadata.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

	
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base for typed dynamic queries over this table; each property getter builds a fresh
	/// esQueryItem bound to this query instance, so items are never shared between queries.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeFieldChoiceListFilterQuery : esDynamicQuery
	{		
		/// <summary>
		/// Hands the framework the shared singleton from
		/// DocTypeFieldChoiceListFilterMetadata.Meta(), so every query of this type describes its
		/// columns with the same metadata object.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldChoiceListFilterMetadata.Meta();
			}
		}	 
				
		#region QueryItem
		
		/// <summary>
		/// Query item for the primary-key column; the esSystemType given here must agree with the
		/// one given to the same column in the metadata constructor, Guid in this case.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem  Id
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  OwnerDocTypeFieldId
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.OwnerDocTypeFieldId, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  ExternalColumn
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.ExternalColumn, EntitySpaces.Interfaces.esSystemType.String);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  Type
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.Type, EntitySpaces.Interfaces.esSystemType.String);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  SourceDocTypeFieldId
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.SourceDocTypeFieldId, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  StaticValue
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.StaticValue, EntitySpaces.Interfaces.esSystemType.String);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  NewGroup
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.NewGroup, EntitySpaces.Interfaces.esSystemType.Int32);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  IgnoreEmptyFields
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.IgnoreEmptyFields, EntitySpaces.Interfaces.esSystemType.Boolean);
			}
		} 
		
		/// <summary>
		/// Despite its name, this column is typed String, up to 10 characters in the metadata;
		/// IgnoreEmptyFields is the only Boolean column.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem  Boolean
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.Boolean, EntitySpaces.Interfaces.esSystemType.String);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  Operator
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.Operator, EntitySpaces.Interfaces.esSystemType.String);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  Group
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.Group, EntitySpaces.Interfaces.esSystemType.Int32);
			}
		} 
		
		public EntitySpaces.Interfaces.esQueryItem  ItemOrder
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, DocTypeFieldChoiceListFilterMetadata.ColumnNames.ItemOrder, EntitySpaces.Interfaces.esSystemType.Int32);
			}
		} 
		
		#endregion
	
	}
	
	/// <summary>
	/// Holds the description of the table's columns and provider mappings; the constructor is
	/// protected, and RegisterDelegateesDefault creates the single instance.
	/// </summary>
	[Serializable]
	public class DocTypeFieldChoiceListFilterMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
		/// <summary>
		/// Builds the column collection in table order; the second constructor argument is the
		/// column's ordinal, 0 through 11, and each entry's PropertyName links it to the matching
		/// PropertyNames constant.
		/// </summary>
		protected DocTypeFieldChoiceListFilterMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
			EntitySpaces.Interfaces.esColumnMetadata c;
			
			
			// Id is the only primary-key column; it is not nullable and has a database-side
			// default, so an insert can leave it unset and let the database generate the Guid.
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true; 
			// Defaults are kept as the database's own default expressions in text form, wrapped in
			// parentheses, not as .NET values.
			c.Default = "(newid())";
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.OwnerDocTypeFieldId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.OwnerDocTypeFieldId;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.ExternalColumn, 2, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.ExternalColumn;
			// CharacterMaxLength records the column width, 128 characters here; the other string
			// columns use 50, 256 and 10.
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Type, 3, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.Type;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true; 
			// Type, Boolean and Operator are not nullable but default to an empty string, while
			// Group and ItemOrder default to zero.
			c.Default = "('')";
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.SourceDocTypeFieldId, 4, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.SourceDocTypeFieldId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.StaticValue, 5, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.StaticValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.NewGroup, 6, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.NewGroup;
			// Int32 columns carry a NumericPrecision of 10, the digit count of an int; every other
			// column uses 0.
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.IgnoreEmptyFields, 7, typeof(System.Boolean), EntitySpaces.Interfaces.esSystemType.Boolean);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.IgnoreEmptyFields;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Boolean, 8, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.Boolean;
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.HasDefault = true; 
			c.Default = "('')";
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Operator, 9, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.Operator;
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.HasDefault = true; 
			c.Default = "('')";
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.Group, 10, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.Group;
			c.NumericPrecision = 10;
			c.HasDefault = true; 
			c.Default = "((0))";
			_columns.Add(c);
			
			c = new EntitySpaces.Interfaces.esColumnMetadata(DocTypeFieldChoiceListFilterMetadata.ColumnNames.ItemOrder, 11, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = DocTypeFieldChoiceListFilterMetadata.PropertyNames.ItemOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true; 
			c.Default = "((0))";
			_columns.Add(c);
			
		}
		#endregion
	
		/// <summary>
		/// Returns the singleton built during the class's static initialization, which runs before
		/// this static method can read the field.
		/// </summary>
		static public DocTypeFieldChoiceListFilterMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Always false; this metadata is set up with the single "esDefault" provider map.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used by the query items and as the esColumnMetadata names, while
		/// PropertyNames feed each column's PropertyName; the two sets currently hold equal
		/// strings, and changing one set does not rename the other.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string OwnerDocTypeFieldId = "OwnerDocTypeFieldId";
			 public const string ExternalColumn = "ExternalColumn";
			 public const string Type = "Type";
			 public const string SourceDocTypeFieldId = "SourceDocTypeFieldId";
			 public const string StaticValue = "StaticValue";
			 public const string NewGroup = "NewGroup";
			 public const string IgnoreEmptyFields = "IgnoreEmptyFields";
			 public const string Boolean = "Boolean";
			 public const string Operator = "Operator";
			 public const string Group = "Group";
			 public const string ItemOrder = "ItemOrder";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string OwnerDocTypeFieldId = "OwnerDocTypeFieldId";
			 public const string ExternalColumn = "ExternalColumn";
			 public const string Type = "Type";
			 public const string SourceDocTypeFieldId = "SourceDocTypeFieldId";
			 public const string StaticValue = "StaticValue";
			 public const string NewGroup = "NewGroup";
			 public const string IgnoreEmptyFields = "IgnoreEmptyFields";
			 public const string Boolean = "Boolean";
			 public const string Operator = "Operator";
			 public const string Group = "Group";
			 public const string ItemOrder = "ItemOrder";
		}
		#endregion
		
		/// <summary>
		/// Looks up the mapping delegate by provider map name and runs it; a name never registered
		/// makes the Dictionary indexer throw KeyNotFoundException before the null check, which
		/// only covers a stored null delegate.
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
		/// Called from the _esDefault static field initializer; it creates the delegate dictionary
		/// and the singleton if absent, registers the "esDefault" delegate and calls it once. The
		/// returned 0 is stored in _esDefault and not otherwise used in this code.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Locks on the metadata type so that dictionary creation, singleton creation and
			// registration do not interleave across threads.
			lock (typeof(DocTypeFieldChoiceListFilterMetadata))
			{
				if(DocTypeFieldChoiceListFilterMetadata.mapDelegates == null)
				{
					DocTypeFieldChoiceListFilterMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}   
				
				if (DocTypeFieldChoiceListFilterMetadata.meta == null)
				{
					DocTypeFieldChoiceListFilterMetadata.meta = new DocTypeFieldChoiceListFilterMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(DocTypeFieldChoiceListFilterMetadata.meta.esDefault);    
				// Dictionary.Add throws on a duplicate key, so this registration must happen only
				// once per type, which running it from the static initializer provides.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate here builds and caches the "esDefault" provider metadata
				// immediately, not on the first GetProviderMetadata call.
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider-specific map on first use and caches it in _providerMetadataMaps.
		/// The cache check uses mapName while the store and return use the fixed key "esDefault",
		/// so they agree when mapName is "esDefault", the only name registered in this class.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Each type map pairs a column name with its SQL Server type and its .NET type;
				// these must stay consistent with the esSystemType used for the same column in the
				// constructor and the query items.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("OwnerDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ExternalColumn", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SourceDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("StaticValue", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("NewGroup", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("IgnoreEmptyFields", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Boolean", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Operator", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Group", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				
				
				
				// Source and Destination name the table read from and written to; both point at
				// the same table here.
				meta.Source = "DocTypeFieldChoiceListFilter";
				meta.Destination = "DocTypeFieldChoiceListFilter";
				
				// Stored procedure names used for the insert, update, delete, load-all and
				// load-by-primary-key operations.
				meta.spInsert = "proc_DocTypeFieldChoiceListFilterInsert";				
				meta.spUpdate = "proc_DocTypeFieldChoiceListFilterUpdate";		
				meta.spDelete = "proc_DocTypeFieldChoiceListFilterDelete";
				meta.spLoadAll = "proc_DocTypeFieldChoiceListFilterLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldChoiceListFilterLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Static fields initialize in textual order, so this call runs first; meta and
		/// mapDelegates below have no initializers, which keeps the values this call assigns from
		/// being overwritten afterwards.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		
		/// <summary>
		/// Singleton instance returned by Meta() and used as the target of the "esDefault"
		/// delegate.
		/// </summary>
		static private DocTypeFieldChoiceListFilterMetadata meta;
		/// <summary>
		/// Maps provider map names to the delegates that build their metadata; filled by
		/// RegisterDelegateesDefault and read by GetProviderMetadata.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
