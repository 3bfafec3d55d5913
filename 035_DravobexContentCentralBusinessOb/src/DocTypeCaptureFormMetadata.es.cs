/*
 * Describes the DocTypeCaptureForm table to EntitySpaces. One shared instance holds column
 * metadata for its 28 columns and a provider map that names the table and its stored procedures. A
 * static field initializer runs RegisterDelegateesDefault, which creates the delegate dictionary
 * and the single instance, registers that instance's esDefault method under the key "esDefault",
 * and calls it at once so the provider map is cached. Callers reach the instance through Meta()
 * and ask for the map by name through GetProviderMetadata. Each column name appears in the
 * constructor, in ColumnNames and PropertyNames, and as a literal key in esDefault, so adding or
 * renaming a column means editing all of them.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Implements IMetadata by handing out base-class fields. The only instance created in this
	/// code is the one built by RegisterDelegateesDefault.
	/// </summary>
	[Serializable]
	public class DocTypeCaptureFormMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor
	
		/// <summary>
		/// Builds the column list in ordinal order 0 to 27. Each esColumnMetadata gets the column
		/// name, its ordinal, the CLR type and the matching esSystemType, then its property name,
		/// size and default. The ordinals follow the order in which the columns are added.
		/// </summary>
		protected DocTypeCaptureFormMetadata()
		{
			// _columns is a field of the base esMetadata, and the Columns property returns this
			// same collection.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
		
			// Id is the only column marked IsInPrimaryKey. Its default is the SQL Server
			// expression newid(), so the database supplies a GUID when an insert gives no Id.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			// DocTypeId has neither a default nor IsNullable set, unlike the string and flag
			// columns that follow it.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.DocTypeId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// String columns record their maximum length, here 50 characters, and default to an
			// empty string written as the SQL literal ('').
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.Name, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.Description, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.FormType, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.FormType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SubmitButtonName, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SubmitButtonName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SubmitButtonVisibility, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SubmitButtonVisibility;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			// Boolean flags default to ((0)), the SQL form of false.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.Enabled, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.AllowSubmitRevisions, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.AllowSubmitRevisions;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.AllowFieldUpdatesFromDocuments, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.AllowFieldUpdatesFromDocuments;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm, 10, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.IsDynamicSubmitOnlyForm;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SupportAnnotationField, 11, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SupportAnnotationField;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SupportSignatureField, 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SupportSignatureField;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.IgnoreSignatureFieldOnCreate, 13, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.IgnoreSignatureFieldOnCreate;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// Precision 7 and scale 2 allow five digits before the decimal point and two after it:
			// 12345.67 fits, but 123456.00 does not. SubmitTop, SubmitWidth and SubmitHeight use
			// the same size.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SubmitLeft, 14, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SubmitLeft;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SubmitTop, 15, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SubmitTop;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SubmitWidth, 16, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SubmitWidth;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.SubmitHeight, 17, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.SubmitHeight;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// Int32 columns report NumericPrecision 10, the number of decimal digits in the
			// largest 32-bit integer, and default to 0.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.ExpirationMultiplier, 18, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.ExpirationMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// ExpirationInterval is stored as text of up to 50 characters, while its companion
			// ExpirationMultiplier is an Int32.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.ExpirationInterval, 19, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.ExpirationInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.AllowRevisionsByAnnotationsOnly, 20, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.AllowRevisionsByAnnotationsOnly;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.MinimumAnnotations, 21, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.MinimumAnnotations;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.DisableDelete, 22, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.DisableDelete;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.AllowSubmissionByEmailRecipients, 23, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.AllowSubmissionByEmailRecipients;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.IsLegacy, 24, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.IsLegacy;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// UserJavascript is the only column marked IsNullable, and it has no default. Its
			// CharacterMaxLength is far larger than that of any other string column.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.UserJavascript, 25, typeof(System.String), esSystemType.String);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.UserJavascript;
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// FlattenPDFAfterFirstSubmission is the one Boolean column with neither a default nor
			// IsNullable set.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.FlattenPDFAfterFirstSubmission, 26, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.FlattenPDFAfterFirstSubmission;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// RegenerateFromTemplateMode is the last column, at ordinal 27, so the collection
			// holds 28 entries.
			c = new esColumnMetadata(DocTypeCaptureFormMetadata.ColumnNames.RegenerateFromTemplateMode, 27, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeCaptureFormMetadata.PropertyNames.RegenerateFromTemplateMode;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Returns the single instance created during static initialization. Reading the static
		/// field meta makes the runtime run the static initializers first, including the _esDefault
		/// registration, so the result is set.
		/// </summary>
		static public DocTypeCaptureFormMetadata Meta()
		{
			return meta;
		}
		
		/// <summary>
		/// Reads the base-class field _dataID, which nothing in this class assigns.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Fixed at false; this metadata registers one provider map, esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		/// <summary>
		/// Returns the collection filled by the constructor.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names. They are passed as the first argument of each esColumnMetadata
		/// and are used by the query items in esDocTypeCaptureFormQuery.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string DocTypeId = "DocTypeId";
			 public const string Name = "Name";
			 public const string Description = "Description";
			 public const string FormType = "FormType";
			 public const string SubmitButtonName = "SubmitButtonName";
			 public const string SubmitButtonVisibility = "SubmitButtonVisibility";
			 public const string Enabled = "Enabled";
			 public const string AllowSubmitRevisions = "AllowSubmitRevisions";
			 public const string AllowFieldUpdatesFromDocuments = "AllowFieldUpdatesFromDocuments";
			 public const string IsDynamicSubmitOnlyForm = "IsDynamicSubmitOnlyForm";
			 public const string SupportAnnotationField = "SupportAnnotationField";
			 public const string SupportSignatureField = "SupportSignatureField";
			 public const string IgnoreSignatureFieldOnCreate = "IgnoreSignatureFieldOnCreate";
			 public const string SubmitLeft = "SubmitLeft";
			 public const string SubmitTop = "SubmitTop";
			 public const string SubmitWidth = "SubmitWidth";
			 public const string SubmitHeight = "SubmitHeight";
			 public const string ExpirationMultiplier = "ExpirationMultiplier";
			 public const string ExpirationInterval = "ExpirationInterval";
			 public const string AllowRevisionsByAnnotationsOnly = "AllowRevisionsByAnnotationsOnly";
			 public const string MinimumAnnotations = "MinimumAnnotations";
			 public const string DisableDelete = "DisableDelete";
			 public const string AllowSubmissionByEmailRecipients = "AllowSubmissionByEmailRecipients";
			 public const string IsLegacy = "IsLegacy";
			 public const string UserJavascript = "UserJavascript";
			 public const string FlattenPDFAfterFirstSubmission = "FlattenPDFAfterFirstSubmission";
			 public const string RegenerateFromTemplateMode = "RegenerateFromTemplateMode";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Entity property names, assigned to each column's PropertyName. They hold the same
		/// strings as ColumnNames, and the constructor pairs each column with the PropertyNames
		/// entry of the same member name.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string DocTypeId = "DocTypeId";
			 public const string Name = "Name";
			 public const string Description = "Description";
			 public const string FormType = "FormType";
			 public const string SubmitButtonName = "SubmitButtonName";
			 public const string SubmitButtonVisibility = "SubmitButtonVisibility";
			 public const string Enabled = "Enabled";
			 public const string AllowSubmitRevisions = "AllowSubmitRevisions";
			 public const string AllowFieldUpdatesFromDocuments = "AllowFieldUpdatesFromDocuments";
			 public const string IsDynamicSubmitOnlyForm = "IsDynamicSubmitOnlyForm";
			 public const string SupportAnnotationField = "SupportAnnotationField";
			 public const string SupportSignatureField = "SupportSignatureField";
			 public const string IgnoreSignatureFieldOnCreate = "IgnoreSignatureFieldOnCreate";
			 public const string SubmitLeft = "SubmitLeft";
			 public const string SubmitTop = "SubmitTop";
			 public const string SubmitWidth = "SubmitWidth";
			 public const string SubmitHeight = "SubmitHeight";
			 public const string ExpirationMultiplier = "ExpirationMultiplier";
			 public const string ExpirationInterval = "ExpirationInterval";
			 public const string AllowRevisionsByAnnotationsOnly = "AllowRevisionsByAnnotationsOnly";
			 public const string MinimumAnnotations = "MinimumAnnotations";
			 public const string DisableDelete = "DisableDelete";
			 public const string AllowSubmissionByEmailRecipients = "AllowSubmissionByEmailRecipients";
			 public const string IsLegacy = "IsLegacy";
			 public const string UserJavascript = "UserJavascript";
			 public const string FlattenPDFAfterFirstSubmission = "FlattenPDFAfterFirstSubmission";
			 public const string RegenerateFromTemplateMode = "RegenerateFromTemplateMode";
		}
		#endregion	
		
		/// <summary>
		/// Looks up the delegate registered under mapName and runs it, which returns the cached
		/// esProviderSpecificMetadata. Only "esDefault" is registered here, and the Dictionary
		/// indexer throws KeyNotFoundException for a key it does not hold, so another name does not
		/// return null.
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
		/// Maps to DocTypeCaptureForm
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(DocTypeCaptureFormMetadata))
			{
                // Creates the dictionary on the first run; the static fields start as null because
                // they have no initializers of their own.
                if(DocTypeCaptureFormMetadata.mapDelegates == null)
                {
                    DocTypeCaptureFormMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                // Creates the single instance only if none exists yet; its constructor builds all
                // the column metadata.
                if (DocTypeCaptureFormMetadata.meta == null)
                {
                    DocTypeCaptureFormMetadata.meta = new DocTypeCaptureFormMetadata();
                }

                // The delegate is bound to the meta instance, so esDefault fills that instance's
                // _providerMetadataMaps.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                // Dictionary.Add throws on a duplicate key, so this registration can succeed only
                // once per dictionary.
                mapDelegates.Add("esDefault", mapMethod);
                // Calling the delegate right away builds and caches the esDefault map, so later
                // GetProviderMetadata calls only read the cache.
                mapMethod("esDefault");
			}
			// The value 0 is stored in _esDefault and is not read anywhere in this class.
			return 0;
		}	
		
		/// <summary>
		/// Builds the provider map on the first call and caches it in the base field
		/// _providerMetadataMaps; later calls go straight to the final return.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The cache check uses mapName, while the store and the read use the literal key
			// "esDefault"; the only registered caller passes "esDefault".
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// Inside this block, the local meta hides the static field of the same name.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				// Each entry maps a column name to its SQL Server type and its CLR type. The keys
				// are literal strings that match ColumnNames.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("FormType", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("SubmitButtonName", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("SubmitButtonVisibility", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("AllowSubmitRevisions", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("AllowFieldUpdatesFromDocuments", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("IsDynamicSubmitOnlyForm", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("SupportAnnotationField", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("SupportSignatureField", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("IgnoreSignatureFieldOnCreate", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("SubmitLeft", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("SubmitTop", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("SubmitWidth", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("SubmitHeight", new esTypeMap("decimal", "System.Decimal"));			
				meta.AddTypeMap("ExpirationMultiplier", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("ExpirationInterval", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("AllowRevisionsByAnnotationsOnly", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("MinimumAnnotations", new esTypeMap("int", "System.Int32"));			
				meta.AddTypeMap("DisableDelete", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("AllowSubmissionByEmailRecipients", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("IsLegacy", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("UserJavascript", new esTypeMap("nvarchar", "System.String"));			
				meta.AddTypeMap("FlattenPDFAfterFirstSubmission", new esTypeMap("bit", "System.Boolean"));			
				meta.AddTypeMap("RegenerateFromTemplateMode", new esTypeMap("int", "System.Int32"));			

				// Source and Destination both name the DocTypeCaptureForm table.
				meta.Source = "DocTypeCaptureForm";
				meta.Destination = "DocTypeCaptureForm";
				
				// Names the stored procedures for insert, update, delete, load-all and
				// load-by-primary-key.
				meta.spInsert = "proc_DocTypeCaptureFormInsert";				
				meta.spUpdate = "proc_DocTypeCaptureFormUpdate";		
				meta.spDelete = "proc_DocTypeCaptureFormDelete";
				meta.spLoadAll = "proc_DocTypeCaptureFormLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocTypeCaptureFormLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			// Returns the cached entry, whether it was built on this call or an earlier one.
			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// The single instance, created by RegisterDelegateesDefault.
		/// </summary>
		private static DocTypeCaptureFormMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds it; it is filled only in
		/// RegisterDelegateesDefault.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Declared after meta and mapDelegates; its initializer runs the registration when the
		/// class's static fields are initialized.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
	}
}
