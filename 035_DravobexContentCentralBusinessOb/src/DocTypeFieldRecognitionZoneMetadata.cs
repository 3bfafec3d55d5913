/*
 * Describes the DocTypeFieldRecognitionZone table to EntitySpaces. The constructor builds one
 * column descriptor per table column. A provider map adds the database type names, the table name
 * and the stored procedures used to insert, update, delete and load rows. A single shared instance
 * is created during type initialization by RegisterDelegateesDefault, which also registers the
 * esDefault delegate under the key "esDefault" and runs it once, so the provider map is built
 * before any caller asks for it. Meta() hands out that instance, and GetProviderMetadata looks the
 * delegate up by name and returns its cached result.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldRecognitionZoneMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(). It has no initializer, so it stays null until
		/// RegisterDelegateesDefault sets it under a lock on the type.
		/// </summary>
		static private DocTypeFieldRecognitionZoneMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata. The only key added in
		/// this class is "esDefault". It stays null until RegisterDelegateesDefault creates it.
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		
		/// <summary>
		/// Protected, so outside code cannot create instances, and the shared one comes from
		/// RegisterDelegateesDefault. It fills _columns in ordinal order 0 to 21, and each column's
		/// ordinal equals its position in the collection. Each Default is stored as the text of a
		/// database expression, such as "((0))", not as a CLR value.
		/// </summary>
		protected DocTypeFieldRecognitionZoneMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			// DocTypeFieldRecognitionZone.Id
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			// Id is the only column flagged as part of the primary key. Its default has the
			// database generate a new GUID when no value is supplied.
			c.IsInPrimaryKey = true;

			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.Enabled
			c = new esColumnMetadata("Enabled", 1, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "Enabled";


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.LeftPosition
			c = new esColumnMetadata("LeftPosition", 2, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = "LeftPosition";


			// Precision 7 with scale 2 leaves five digits before the point, so the largest value
			// is 99999.99: 12345.67 fits, while 123456 does not. TopPosition, Width, Height and
			// both tolerances use the same size.
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.TopPosition
			c = new esColumnMetadata("TopPosition", 3, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = "TopPosition";


			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.Width
			c = new esColumnMetadata("Width", 4, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = "Width";


			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.Height
			c = new esColumnMetadata("Height", 5, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = "Height";


			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.PageNumber
			c = new esColumnMetadata("PageNumber", 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "PageNumber";


			c.NumericPrecision = 10;
			c.HasDefault = true;
			// PageNumber is the only integer column whose default is 1 rather than 0.
			c.Default = "((1))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.ItemOrder
			c = new esColumnMetadata("ItemOrder", 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "ItemOrder";


			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.DocTypeId
			c = new esColumnMetadata("DocTypeId", 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";


			// DocTypeId and DocTypeFieldId set neither HasDefault nor IsNullable here, so this
			// metadata supplies no fallback value for them.
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.DocTypeFieldId
			c = new esColumnMetadata("DocTypeFieldId", 9, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeFieldId";


			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.RecognitionType
			c = new esColumnMetadata("RecognitionType", 10, typeof(System.String), esSystemType.String);
			c.PropertyName = "RecognitionType";
			// Limits the string to 50 characters. CustomBarcodeType has the same limit, while
			// RegularExpression allows 1500.
			c.CharacterMaxLength = 50;


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.DocBreakOnZonal
			c = new esColumnMetadata("DocBreakOnZonal", 11, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "DocBreakOnZonal";


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.DocBreakOnZonalNewValue
			c = new esColumnMetadata("DocBreakOnZonalNewValue", 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "DocBreakOnZonalNewValue";


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.CustomBarcodeType
			c = new esColumnMetadata("CustomBarcodeType", 13, typeof(System.String), esSystemType.String);
			c.PropertyName = "CustomBarcodeType";
			c.CharacterMaxLength = 50;


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.CustomBarcodeMinLength
			c = new esColumnMetadata("CustomBarcodeMinLength", 14, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "CustomBarcodeMinLength";


			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.CustomBarcodeMaxLength
			c = new esColumnMetadata("CustomBarcodeMaxLength", 15, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "CustomBarcodeMaxLength";


			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.ZonalRemovePage
			c = new esColumnMetadata("ZonalRemovePage", 16, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "ZonalRemovePage";


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.UseRegularExpression
			c = new esColumnMetadata("UseRegularExpression", 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "UseRegularExpression";


			c.NumericPrecision = 0;
			// UseRegularExpression and RegularExpression are the only two columns marked nullable,
			// and neither has a default, so a row may hold null in both.
			c.IsNullable = true;
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.RegularExpression
			c = new esColumnMetadata("RegularExpression", 18, typeof(System.String), esSystemType.String);
			c.PropertyName = "RegularExpression";
			c.CharacterMaxLength = 1500;


			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.HorizontalTolerance
			c = new esColumnMetadata("HorizontalTolerance", 19, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = "HorizontalTolerance";


			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			// Both tolerance columns default to 0.5, inside the same precision 7, scale 2 range as
			// the position columns.
			c.Default = "((0.5))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.VerticalTolerance
			c = new esColumnMetadata("VerticalTolerance", 20, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = "VerticalTolerance";


			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = "((0.5))";
			_columns.Add(c);
				
			// DocTypeFieldRecognitionZone.RemoveSpaces
			c = new esColumnMetadata("RemoveSpaces", 21, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "RemoveSpaces";


			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Calling this static method first forces the type's static initializers to run, and those
		/// call RegisterDelegateesDefault. So the instance has been created by the time this
		/// returns.
		/// </summary>
		static public DocTypeFieldRecognitionZoneMetadata Meta()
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
		/// Returns the collection the constructor filled. Every call gets the same collection
		/// object, not a copy.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Column names as constants, so code such as the query class can name columns without
		/// repeating literals. Each value equals the name passed to esColumnMetadata in the
		/// constructor.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string Enabled = "Enabled";
			 public const string LeftPosition = "LeftPosition";
			 public const string TopPosition = "TopPosition";
			 public const string Width = "Width";
			 public const string Height = "Height";
			 public const string PageNumber = "PageNumber";
			 public const string ItemOrder = "ItemOrder";
			 public const string DocTypeId = "DocTypeId";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string RecognitionType = "RecognitionType";
			 public const string DocBreakOnZonal = "DocBreakOnZonal";
			 public const string DocBreakOnZonalNewValue = "DocBreakOnZonalNewValue";
			 public const string CustomBarcodeType = "CustomBarcodeType";
			 public const string CustomBarcodeMinLength = "CustomBarcodeMinLength";
			 public const string CustomBarcodeMaxLength = "CustomBarcodeMaxLength";
			 public const string ZonalRemovePage = "ZonalRemovePage";
			 public const string UseRegularExpression = "UseRegularExpression";
			 public const string RegularExpression = "RegularExpression";
			 public const string HorizontalTolerance = "HorizontalTolerance";
			 public const string VerticalTolerance = "VerticalTolerance";
			 public const string RemoveSpaces = "RemoveSpaces";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Every PropertyName set in the constructor equals its column name, so this class holds
		/// the same strings as ColumnNames.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string Enabled = "Enabled";
			 public const string LeftPosition = "LeftPosition";
			 public const string TopPosition = "TopPosition";
			 public const string Width = "Width";
			 public const string Height = "Height";
			 public const string PageNumber = "PageNumber";
			 public const string ItemOrder = "ItemOrder";
			 public const string DocTypeId = "DocTypeId";
			 public const string DocTypeFieldId = "DocTypeFieldId";
			 public const string RecognitionType = "RecognitionType";
			 public const string DocBreakOnZonal = "DocBreakOnZonal";
			 public const string DocBreakOnZonalNewValue = "DocBreakOnZonalNewValue";
			 public const string CustomBarcodeType = "CustomBarcodeType";
			 public const string CustomBarcodeMinLength = "CustomBarcodeMinLength";
			 public const string CustomBarcodeMaxLength = "CustomBarcodeMaxLength";
			 public const string ZonalRemovePage = "ZonalRemovePage";
			 public const string UseRegularExpression = "UseRegularExpression";
			 public const string RegularExpression = "RegularExpression";
			 public const string HorizontalTolerance = "HorizontalTolerance";
			 public const string VerticalTolerance = "VerticalTolerance";
			 public const string RemoveSpaces = "RemoveSpaces";
		}
		#endregion
		
		/// <summary>
		/// Looks up the delegate by name and calls it. An unknown name makes the Dictionary indexer
		/// throw KeyNotFoundException before the null check runs, so null comes back only when a
		/// null delegate is stored under that name. Example: "esDefault" runs esDefault, which
		/// returns the map it cached during type initialization.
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
		/// Maps to DocTypeFieldRecognitionZone.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// Builds the map only on the first call. RegisterDelegateesDefault makes that call
			// during type initialization, so later calls return the cached object. The check uses
			// mapName, while the store and the read use the literal "esDefault". Since "esDefault"
			// is the only registered key, the two agree on every path through GetProviderMetadata.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Pairs each column with its database type name and CLR type, using the same names
				// as the constructor's columns.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("LeftPosition", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("TopPosition", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("Width", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("Height", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("PageNumber", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("ItemOrder", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("RecognitionType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("DocBreakOnZonal", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("DocBreakOnZonalNewValue", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("CustomBarcodeType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("CustomBarcodeMinLength", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("CustomBarcodeMaxLength", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("ZonalRemovePage", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("UseRegularExpression", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("RegularExpression", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("HorizontalTolerance", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("VerticalTolerance", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("RemoveSpaces", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				
				// Source and Destination name the same table.
				meta.Source = "DocTypeFieldRecognitionZone";
				meta.Destination = "DocTypeFieldRecognitionZone";
				
				// Stored procedure names for insert, update, delete, loading all rows, and loading
				// one row by primary key.
				meta.spInsert = "proc_DocTypeFieldRecognitionZoneInsert";				
				meta.spUpdate = "proc_DocTypeFieldRecognitionZoneUpdate";		
				meta.spDelete = "proc_DocTypeFieldRecognitionZoneDelete";
				meta.spLoadAll = "proc_DocTypeFieldRecognitionZoneLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeFieldRecognitionZoneLoadByPrimaryKey";
				
				_providerMetadataMaps["esDefault"] = meta;
			}

			return _providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Runs from the _esDefault initializer during type initialization. The lock on the type
		/// object serializes the body. Dictionary.Add throws ArgumentException if "esDefault" is
		/// already present, so this must not run twice against the same dictionary. Calling the
		/// delegate right away builds and caches the provider map. The returned 0 is stored in
		/// _esDefault and used nowhere else in this class.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(DocTypeFieldRecognitionZoneMetadata))
			{
				if(DocTypeFieldRecognitionZoneMetadata.mapDelegates == null)
				{
					DocTypeFieldRecognitionZoneMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (meta == null)
				{
					meta = new DocTypeFieldRecognitionZoneMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}				
		
		/// <summary>
		/// Initializing this field triggers registration. The runtime runs it before the first
		/// access to a static field such as meta, so Meta() finds the instance already built.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
