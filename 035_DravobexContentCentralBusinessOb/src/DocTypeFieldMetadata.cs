/*
 * Describes the DocTypeField database table to the EntitySpaces framework: the ordered column list
 * with types, sizes, defaults and nullability, plus the SQL Server type names, table name and
 * stored procedure names used for database access. A static field initializer runs once when the
 * type is initialized. It creates the single shared instance and registers the "esDefault" map
 * builder under that name. It then calls the builder at once, so the provider map is cached before
 * any caller asks for it. Callers reach the shared instance through Meta() and fetch provider data
 * by map name through GetProviderMetadata.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Metadata for one table, built once and shared. The column list and the provider map live in
	/// fields inherited from esMetadata, which this class fills in its constructor and in
	/// esDefault.
	/// </summary>
	[Serializable]
	public class DocTypeFieldMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Fills the inherited column collection in table order, ordinal 0 to 61. Each column's
		/// ordinal, database name, CLR type and esSystemType must agree with the matching entries
		/// in ColumnNames and PropertyNames and with the type maps in esDefault. A column added
		/// here without those entries leaves the lookups out of step.
		/// </summary>
		protected DocTypeFieldMetadata()
		{
			// A fresh collection is assigned before any column is added. One shared variable c is
			// reused for each column, and every block ends by adding c, so each column object is
			// added once.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// The only primary key column. Its default expression text asks the server for a new
			// GUID, so the metadata marks it HasDefault rather than nullable.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);

			// Default expressions are kept as SQL Server expression text, here an empty string
			// literal in parentheses. 50 is the character limit for this column.
			c = new esColumnMetadata("Name", 1, typeof(System.String), esSystemType.String);
			c.PropertyName = "Name";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);

			// Unlike the columns around it, this one is marked neither HasDefault nor IsNullable.
			c = new esColumnMetadata("DisplayName", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "DisplayName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// A string default other than empty: the literal 'Text' in parentheses.
			c = new esColumnMetadata("DataType", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "DataType";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('Text')";
			_columns.Add(c);

			c = new esColumnMetadata("Format", 4, typeof(System.String), esSystemType.String);
			c.PropertyName = "Format";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);

			// Int32 columns carry precision 10, the digit count of Int32.MaxValue, 2147483647.
			// Their defaults are written as ((0)), a zero in double parentheses.
			c = new esColumnMetadata("Length", 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "Length";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("MultiLineText", 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "MultiLineText";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("MultiLineTextHeight", 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "MultiLineTextHeight";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("MultiLineTextWrap", 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "MultiLineTextWrap";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			// One of the bit columns whose default is ((1)) rather than ((0)). The others with
			// ((1)) are UseFreeTextSearchInput, PrintEntry and KeepFieldChoicesSorted.
			c = new esColumnMetadata("UseNumberGroupSeparator", 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "UseNumberGroupSeparator";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((1))";
			_columns.Add(c);

			c = new esColumnMetadata("DecimalLength", 10, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "DecimalLength";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("ZeroFillDecimal", 11, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "ZeroFillDecimal";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("AutoCaptureDate", 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AutoCaptureDate";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("UseFreeTextSearchInput", 13, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "UseFreeTextSearchInput";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((1))";
			_columns.Add(c);

			c = new esColumnMetadata("UseEntryList", 14, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "UseEntryList";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("AllowNewEntry", 15, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowNewEntry";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("AddNewEntry", 16, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AddNewEntry";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("RequiredEntry", 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "RequiredEntry";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("PrintEntry", 18, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "PrintEntry";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((1))";
			_columns.Add(c);

			c = new esColumnMetadata("TemplateField", 19, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "TemplateField";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("TemplateFieldOrder", 20, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "TemplateFieldOrder";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			// This string column's length limit is far above the 50, 100, 256 or 1 used by the
			// other string columns. Its default is still an empty string.
			c = new esColumnMetadata("DefaultEntryValue", 21, typeof(System.String), esSystemType.String);
			c.PropertyName = "DefaultEntryValue";
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "('')";
			_columns.Add(c);

			c = new esColumnMetadata("DefaultCurrentDate", 22, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "DefaultCurrentDate";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("KeepFieldChoicesSorted", 23, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "KeepFieldChoicesSorted";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((1))";
			_columns.Add(c);

			c = new esColumnMetadata("UseCustomMask", 24, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "UseCustomMask";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("LeftPad", 25, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "LeftPad";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			// A one-character column that is nullable and whose default expression is NULL.
			// RightPadChar repeats the same settings.
			c = new esColumnMetadata("LeftPadChar", 26, typeof(System.String), esSystemType.String);
			c.PropertyName = "LeftPadChar";
			c.CharacterMaxLength = 1;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(NULL)";
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("RightPad", 27, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "RightPad";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("RightPadChar", 28, typeof(System.String), esSystemType.String);
			c.PropertyName = "RightPadChar";
			c.CharacterMaxLength = 1;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(NULL)";
			c.IsNullable = true;
			_columns.Add(c);

			// Nullable GUID with no default. The GUID columns after it, apart from Id, follow the
			// same pattern: IsNullable set and HasDefault left unset.
			c = new esColumnMetadata("DocTypeId", 29, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("GlobalDocTypeFieldId", 30, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "GlobalDocTypeFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("RequiredEntryDependsOnDocTypeFieldId", 31, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "RequiredEntryDependsOnDocTypeFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// Nullable string of up to 256 characters with an explicit NULL default, stored next
			// to the GUID column before it.
			c = new esColumnMetadata("RequiredEntryDependsOnValue", 32, typeof(System.String), esSystemType.String);
			c.PropertyName = "RequiredEntryDependsOnValue";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(NULL)";
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("CheckForDuplicateValue", 33, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "CheckForDuplicateValue";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("AutoIncrement", 34, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AutoIncrement";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			// The only Int64 column. Precision 19 is the digit count of Int64.MaxValue,
			// 9223372036854775807. It has a ((0)) default and is also nullable.
			c = new esColumnMetadata("StartValue", 35, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = "StartValue";
			c.NumericPrecision = 19;
			c.HasDefault = true;
			c.Default = "((0))";
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("AllowIncrementOverride", 36, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowIncrementOverride";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("RequireUniqueValue", 37, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "RequireUniqueValue";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("DuplicateValueDependsOnDocTypeFieldId", 38, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DuplicateValueDependsOnDocTypeFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("ExternalDataSource", 39, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "ExternalDataSource";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("ExternalDataTable", 40, typeof(System.String), esSystemType.String);
			c.PropertyName = "ExternalDataTable";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("ExternalDataColumn", 41, typeof(System.String), esSystemType.String);
			c.PropertyName = "ExternalDataColumn";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("MapToOutlookField", 42, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "MapToOutlookField";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("OutlookFieldName", 43, typeof(System.String), esSystemType.String);
			c.PropertyName = "OutlookFieldName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("AllowMultiSelect", 44, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AllowMultiSelect";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("FieldChoicesDependOnDocTypeFieldId", 45, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "FieldChoicesDependOnDocTypeFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("HideFieldInUI", 46, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "HideFieldInUI";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("IntegrationDataSource", 47, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "IntegrationDataSource";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("IntegrationDataSourceType", 48, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "IntegrationDataSourceType";
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

			// A bit column marked neither HasDefault nor IsNullable, unlike every other bit column
			// in the list.
			c = new esColumnMetadata("IsLineItem", 49, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "IsLineItem";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("ChoiceListFromExternalDataSource", 50, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "ChoiceListFromExternalDataSource";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("ChoiceListFromIntegration", 51, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "ChoiceListFromIntegration";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("FiePredictable", 52, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "FiePredictable";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("FieContextField", 53, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "FieContextField";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			c = new esColumnMetadata("BalanceCheckFieldId", 54, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "BalanceCheckFieldId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			// Among the bit columns this is the only one that has a ((0)) default and is also
			// nullable.
			c = new esColumnMetadata("CheckForQuickBooksDuplicateValue", 55, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "CheckForQuickBooksDuplicateValue";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			c.IsNullable = true;
			_columns.Add(c);

			// The database column name has an underscore that the property name drops. This holds
			// for all four columns ordinals 56 to 59, so lookups must use ColumnNames for the
			// database side and PropertyNames for the object side.
			c = new esColumnMetadata("QBFieldMapping_Vendor", 56, typeof(System.String), esSystemType.String);
			c.PropertyName = "QBFieldMappingVendor";
			c.CharacterMaxLength = 100;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("QBFieldMapping_RefNumber", 57, typeof(System.String), esSystemType.String);
			c.PropertyName = "QBFieldMappingRefNumber";
			c.CharacterMaxLength = 100;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("QBFieldMapping_TxnDate", 58, typeof(System.String), esSystemType.String);
			c.PropertyName = "QBFieldMappingTxnDate";
			c.CharacterMaxLength = 100;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("QBFieldMapping_Amount", 59, typeof(System.String), esSystemType.String);
			c.PropertyName = "QBFieldMappingAmount";
			c.CharacterMaxLength = 100;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata("FieLineItemContext", 60, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "FieLineItemContext";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);

			// The final column, ordinal 61, bringing the list to 62 columns. A new column would
			// take ordinal 62.
			c = new esColumnMetadata("ChoiceListDependencyMode", 61, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "ChoiceListDependencyMode";
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion

		/// <summary>
		/// Returns the shared instance created by RegisterDelegateesDefault. Because that runs from
		/// a static field initializer, the instance already exists by the time this static method
		/// can be called.
		/// </summary>
		static public DocTypeFieldMetadata Meta()
		{
			return meta;
		}

		/// <summary>
		/// Passes through the base class's _dataID. Nothing in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false, so callers treat this metadata as having the single "esDefault" provider
		/// map.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// Exposes the collection built in the constructor, in ordinal order 0 to 61.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		/// <summary>
		/// Looks up the registered builder by name and calls it, so the result comes from
		/// esDefault's cache. The only registered name is "esDefault".
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a name that was never
			// registered. The null test below applies only to a name present in the dictionary
			// with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region ColumnNames
		/// <summary>
		/// Database column names, one constant per column. They match the first argument of each
		/// esColumnMetadata and the type-map keys in esDefault.
		/// </summary>
		public class ColumnNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string DisplayName = "DisplayName";
            public const string DataType = "DataType";
            public const string Format = "Format";
            public const string Length = "Length";
            public const string MultiLineText = "MultiLineText";
            public const string MultiLineTextHeight = "MultiLineTextHeight";
            public const string MultiLineTextWrap = "MultiLineTextWrap";
            public const string UseNumberGroupSeparator = "UseNumberGroupSeparator";
            public const string DecimalLength = "DecimalLength";
            public const string ZeroFillDecimal = "ZeroFillDecimal";
            public const string AutoCaptureDate = "AutoCaptureDate";
            public const string UseFreeTextSearchInput = "UseFreeTextSearchInput";
            public const string UseEntryList = "UseEntryList";
            public const string AllowNewEntry = "AllowNewEntry";
            public const string AddNewEntry = "AddNewEntry";
            public const string RequiredEntry = "RequiredEntry";
            public const string PrintEntry = "PrintEntry";
            public const string TemplateField = "TemplateField";
            public const string TemplateFieldOrder = "TemplateFieldOrder";
            public const string DefaultEntryValue = "DefaultEntryValue";
            public const string DefaultCurrentDate = "DefaultCurrentDate";
            public const string KeepFieldChoicesSorted = "KeepFieldChoicesSorted";
            public const string UseCustomMask = "UseCustomMask";
            public const string LeftPad = "LeftPad";
            public const string LeftPadChar = "LeftPadChar";
            public const string RightPad = "RightPad";
            public const string RightPadChar = "RightPadChar";
            public const string DocTypeId = "DocTypeId";
            public const string GlobalDocTypeFieldId = "GlobalDocTypeFieldId";
            public const string RequiredEntryDependsOnDocTypeFieldId = "RequiredEntryDependsOnDocTypeFieldId";
            public const string RequiredEntryDependsOnValue = "RequiredEntryDependsOnValue";
            public const string CheckForDuplicateValue = "CheckForDuplicateValue";
            public const string AutoIncrement = "AutoIncrement";
            public const string StartValue = "StartValue";
            public const string AllowIncrementOverride = "AllowIncrementOverride";
            public const string RequireUniqueValue = "RequireUniqueValue";
            public const string DuplicateValueDependsOnDocTypeFieldId = "DuplicateValueDependsOnDocTypeFieldId";
            public const string ExternalDataSource = "ExternalDataSource";
            public const string ExternalDataTable = "ExternalDataTable";
            public const string ExternalDataColumn = "ExternalDataColumn";
            public const string MapToOutlookField = "MapToOutlookField";
            public const string OutlookFieldName = "OutlookFieldName";
            public const string AllowMultiSelect = "AllowMultiSelect";
            public const string FieldChoicesDependOnDocTypeFieldId = "FieldChoicesDependOnDocTypeFieldId";
            public const string HideFieldInUI = "HideFieldInUI";
            public const string IntegrationDataSource = "IntegrationDataSource";
            public const string IntegrationDataSourceType = "IntegrationDataSourceType";
            public const string IsLineItem = "IsLineItem";
            public const string ChoiceListFromExternalDataSource = "ChoiceListFromExternalDataSource";
            public const string ChoiceListFromIntegration = "ChoiceListFromIntegration";
            public const string FiePredictable = "FiePredictable";
            public const string FieContextField = "FieContextField";
            public const string BalanceCheckFieldId = "BalanceCheckFieldId";
            public const string CheckForQuickBooksDuplicateValue = "CheckForQuickBooksDuplicateValue";
            /// <summary>
            /// The underscore spelling is the database name. PropertyNames holds the same four
            /// without it.
            /// </summary>
            public const string QBFieldMappingVendor = "QBFieldMapping_Vendor";
            public const string QBFieldMappingRefNumber = "QBFieldMapping_RefNumber";
            public const string QBFieldMappingTxnDate = "QBFieldMapping_TxnDate";
            public const string QBFieldMappingAmount = "QBFieldMapping_Amount";
            public const string FieLineItemContext = "FieLineItemContext";
            public const string ChoiceListDependencyMode = "ChoiceListDependencyMode";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Object property names, matching each column's PropertyName. They equal ColumnNames
		/// except for the four QBFieldMapping entries.
		/// </summary>
		public class PropertyNames
		{ 
            public const string Id = "Id";
            public const string Name = "Name";
            public const string DisplayName = "DisplayName";
            public const string DataType = "DataType";
            public const string Format = "Format";
            public const string Length = "Length";
            public const string MultiLineText = "MultiLineText";
            public const string MultiLineTextHeight = "MultiLineTextHeight";
            public const string MultiLineTextWrap = "MultiLineTextWrap";
            public const string UseNumberGroupSeparator = "UseNumberGroupSeparator";
            public const string DecimalLength = "DecimalLength";
            public const string ZeroFillDecimal = "ZeroFillDecimal";
            public const string AutoCaptureDate = "AutoCaptureDate";
            public const string UseFreeTextSearchInput = "UseFreeTextSearchInput";
            public const string UseEntryList = "UseEntryList";
            public const string AllowNewEntry = "AllowNewEntry";
            public const string AddNewEntry = "AddNewEntry";
            public const string RequiredEntry = "RequiredEntry";
            public const string PrintEntry = "PrintEntry";
            public const string TemplateField = "TemplateField";
            public const string TemplateFieldOrder = "TemplateFieldOrder";
            public const string DefaultEntryValue = "DefaultEntryValue";
            public const string DefaultCurrentDate = "DefaultCurrentDate";
            public const string KeepFieldChoicesSorted = "KeepFieldChoicesSorted";
            public const string UseCustomMask = "UseCustomMask";
            public const string LeftPad = "LeftPad";
            public const string LeftPadChar = "LeftPadChar";
            public const string RightPad = "RightPad";
            public const string RightPadChar = "RightPadChar";
            public const string DocTypeId = "DocTypeId";
            public const string GlobalDocTypeFieldId = "GlobalDocTypeFieldId";
            public const string RequiredEntryDependsOnDocTypeFieldId = "RequiredEntryDependsOnDocTypeFieldId";
            public const string RequiredEntryDependsOnValue = "RequiredEntryDependsOnValue";
            public const string CheckForDuplicateValue = "CheckForDuplicateValue";
            public const string AutoIncrement = "AutoIncrement";
            public const string StartValue = "StartValue";
            public const string AllowIncrementOverride = "AllowIncrementOverride";
            public const string RequireUniqueValue = "RequireUniqueValue";
            public const string DuplicateValueDependsOnDocTypeFieldId = "DuplicateValueDependsOnDocTypeFieldId";
            public const string ExternalDataSource = "ExternalDataSource";
            public const string ExternalDataTable = "ExternalDataTable";
            public const string ExternalDataColumn = "ExternalDataColumn";
            public const string MapToOutlookField = "MapToOutlookField";
            public const string OutlookFieldName = "OutlookFieldName";
            public const string AllowMultiSelect = "AllowMultiSelect";
            public const string FieldChoicesDependOnDocTypeFieldId = "FieldChoicesDependOnDocTypeFieldId";
            public const string HideFieldInUI = "HideFieldInUI";
            public const string IntegrationDataSource = "IntegrationDataSource";
            public const string IntegrationDataSourceType = "IntegrationDataSourceType";
            public const string IsLineItem = "IsLineItem";
            public const string ChoiceListFromExternalDataSource = "ChoiceListFromExternalDataSource";
            public const string ChoiceListFromIntegration = "ChoiceListFromIntegration";
            public const string FiePredictable = "FiePredictable";
            public const string FieContextField = "FieContextField";
            public const string BalanceCheckFieldId = "BalanceCheckFieldId";
            public const string CheckForQuickBooksDuplicateValue = "CheckForQuickBooksDuplicateValue";
            /// <summary>
            /// No underscore here, matching the PropertyName set in the constructor, not the column
            /// name.
            /// </summary>
            public const string QBFieldMappingVendor = "QBFieldMappingVendor";
            public const string QBFieldMappingRefNumber = "QBFieldMappingRefNumber";
            public const string QBFieldMappingTxnDate = "QBFieldMappingTxnDate";
            public const string QBFieldMappingAmount = "QBFieldMappingAmount";
            public const string FieLineItemContext = "FieLineItemContext";
            public const string ChoiceListDependencyMode = "ChoiceListDependencyMode";
		}
		#endregion

		/// <summary>
		/// Static field initializers run in textual order, so this one runs during type
		/// initialization and fills meta and mapDelegates. Those two fields have no initializers.
		/// One added to them, running after this line, would overwrite the values set here.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		#region Protected Members

		/// <summary>
		/// The single shared instance, set once inside RegisterDelegateesDefault and returned by
		/// Meta().
		/// </summary>
		private static DocTypeFieldMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds it. Only "esDefault" is registered.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		#endregion

		/// <summary>
		/// Creates the dictionary and the instance if they are missing, registers esDefault and
		/// builds its map once.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Serializes this setup on the type object. The null checks inside make the creation
			// steps take effect at most once each.
			lock (typeof(DocTypeFieldMetadata))
			{
				if (DocTypeFieldMetadata.mapDelegates == null)
				{
					DocTypeFieldMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				// The constructor runs here, filling the column list before the map builder is
				// bound to this instance.
				if (meta == null)
				{
					meta = new DocTypeFieldMetadata();
				}
				
				MapToMeta mapDel;
				
					// The delegate is bound to the shared instance, so every later call caches
					// into that instance's _providerMetadataMaps.
					mapDel = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws ArgumentException on a duplicate key. This works because
				// the method runs once, from the static initializer.
				mapDelegates.Add("esDefault", mapDel);
					// Called at once so the "esDefault" provider map is built and cached during
					// type initialization. Later calls then take the cached path in esDefault.
					mapDel("esDefault");
			}
			
			// The value only exists so the method can serve as the initializer of _esDefault.
			return 0;
		}
		
		/// <summary>
		/// Builds the provider-specific map on the first call and returns the cached one after
		/// that. Both callers pass mapName as "esDefault", so the key it tests matches the key it
		/// stores under.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// _providerMetadataMaps is inherited. On a miss the whole map is built and stored. On
			// a hit this block is skipped and no work is repeated.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
			esProviderSpecificMetadata pms = new esProviderSpecificMetadata();
			// Type maps are keyed by database column name and pair each SQL Server type with a CLR
			// type name. For example, Id maps to uniqueidentifier and System.Guid, agreeing with
			// its column entry.
			pms.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("DisplayName", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("DataType", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("Format", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("Length", new esTypeMap("int", "System.Int32"));
			pms.AddTypeMap("MultiLineText", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("MultiLineTextHeight", new esTypeMap("int", "System.Int32"));
			pms.AddTypeMap("MultiLineTextWrap", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("UseNumberGroupSeparator", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("DecimalLength", new esTypeMap("int", "System.Int32"));
			pms.AddTypeMap("ZeroFillDecimal", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("AutoCaptureDate", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("UseFreeTextSearchInput", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("UseEntryList", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("AllowNewEntry", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("AddNewEntry", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("RequiredEntry", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("PrintEntry", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("TemplateField", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("TemplateFieldOrder", new esTypeMap("int", "System.Int32"));
			pms.AddTypeMap("DefaultEntryValue", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("DefaultCurrentDate", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("KeepFieldChoicesSorted", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("UseCustomMask", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("LeftPad", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("LeftPadChar", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("RightPad", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("RightPadChar", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("GlobalDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("RequiredEntryDependsOnDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("RequiredEntryDependsOnValue", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("CheckForDuplicateValue", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("AutoIncrement", new esTypeMap("bit", "System.Boolean"));
			// bigint pairs with System.Int64, the same type given to StartValue in the column
			// list.
			pms.AddTypeMap("StartValue", new esTypeMap("bigint", "System.Int64"));
			pms.AddTypeMap("AllowIncrementOverride", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("RequireUniqueValue", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("DuplicateValueDependsOnDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("ExternalDataSource", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("ExternalDataTable", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("ExternalDataColumn", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("MapToOutlookField", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("OutlookFieldName", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("AllowMultiSelect", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("FieldChoicesDependOnDocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("HideFieldInUI", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("IntegrationDataSource", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("IntegrationDataSourceType", new esTypeMap("int", "System.Int32"));
			pms.AddTypeMap("IsLineItem", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("ChoiceListFromExternalDataSource", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("ChoiceListFromIntegration", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("FiePredictable", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("FieContextField", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("BalanceCheckFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
			pms.AddTypeMap("CheckForQuickBooksDuplicateValue", new esTypeMap("bit", "System.Boolean"));
			// Keys use the underscore column names, not the property names, matching the
			// esColumnMetadata names in the constructor.
			pms.AddTypeMap("QBFieldMapping_Vendor", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("QBFieldMapping_RefNumber", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("QBFieldMapping_TxnDate", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("QBFieldMapping_Amount", new esTypeMap("nvarchar", "System.String"));
			pms.AddTypeMap("FieLineItemContext", new esTypeMap("bit", "System.Boolean"));
			pms.AddTypeMap("ChoiceListDependencyMode", new esTypeMap("int", "System.Int32"));			
			// The same table name is used as both source and destination, so reads and writes go
			// to one table.
			pms.Source = "DocTypeField";
			pms.Destination = "DocTypeField";
			
			// Stored procedure names for insert, update, delete, load-all and load-by-key.
			pms.spInsert = "proc_DocTypeFieldInsert";
			pms.spUpdate = "proc_DocTypeFieldUpdate";		
			pms.spDelete = "proc_DocTypeFieldDelete";
			pms.spLoadAll = "proc_DocTypeFieldLoadAll";
			pms.spLoadByPrimaryKey = "proc_DocTypeFieldLoadByPrimaryKey";
				
				// Stored under the literal "esDefault" whatever mapName was passed. The return
				// below reads the same key.
				this._providerMetadataMaps["esDefault"] = pms;
			}
			
			// On both the first and later calls the result comes from the cache, so every caller
			// gets the same map object.
			return this._providerMetadataMaps["esDefault"];
		}
		
	}
}
