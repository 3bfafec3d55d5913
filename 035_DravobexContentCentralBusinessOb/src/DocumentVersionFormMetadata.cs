/*
 * Describes the DocumentVersionForm table to EntitySpaces: its twenty columns with their types,
 * sizes, defaults and key, plus a provider map that names the table, the database type of each
 * column and the stored procedures for insert, update, delete and loads. One instance is built
 * during type initialization by the static _esDefault field. That field creates the delegate
 * dictionary, constructs the instance and runs esDefault once, so the provider map is cached
 * before any caller asks for it. Meta() hands out that instance, and GetProviderMetadata looks up
 * a map by name through the registered delegates. ColumnNames and PropertyNames supply the string
 * keys that tie columns, properties and type maps together.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersionFormMetadata : esMetadata, IMetadata
	{
		#region Protected Static Fields
		
		/// <summary>
		/// Process-wide singleton, assigned only inside RegisterDelegateesDefault, so Meta()
		/// returns it once type initialization has run.
		/// </summary>
		static private DocumentVersionFormMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its metadata; this file adds only
		/// "esDefault".
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#endregion
		
		#region Protected Static Methods
		/// <summary>
		/// Touching this static method first runs the static initializers, so the instance returned
		/// is already built and its provider map cached.
		/// </summary>
		static public DocumentVersionFormMetadata Meta()
		{
			return meta;
		}

        /// <summary>
        /// This initializer exists for its side effect: evaluating it during static initialization
        /// builds the singleton and registers the delegate, and the returned 0 carries no meaning.
        /// </summary>
        private static int _esDefault = RegisterDelegateesDefault();
		#endregion
		
		/// <summary>
		/// Protected, so within this file the instance comes only from RegisterDelegateesDefault.
		/// Each column gets its name, a zero-based ordinal from 0 to 19 in table order, its .NET
		/// type and its EntitySpaces type.
		/// </summary>
		protected DocumentVersionFormMetadata()
		{
			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.DocumentVersionId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.DocumentVersionId;
			// DocumentVersionId is the only key column, so a load by primary key needs just this
			// Guid.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.FormType, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.FormType;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Default holds the database default expression as text: ('') is an empty string, and
			// ((0)) on later columns is zero, which for the bit columns means false.
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SubmitButtonName, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SubmitButtonName;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SubmitButtonVisibility, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SubmitButtonVisibility;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.FormFieldsXml, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.FormFieldsXml;
			// FormFieldsXml allows a far longer value than the 50 characters of the other string
			// columns.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.AllowSubmitRevisions, 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.AllowSubmitRevisions;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.AllowFieldUpdatesFromDocuments, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.AllowFieldUpdatesFromDocuments;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.IsDynamicSubmitOnlyForm;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SupportAnnotationField, 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SupportAnnotationField;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SupportSignatureField, 9, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SupportSignatureField;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SignatureCount, 10, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SignatureCount;
			// Precision 10 on the Int32 columns is the digit count of the largest Int32,
			// 2147483647.
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SubmitLeft, 11, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SubmitLeft;
			// Precision 7 with scale 2 leaves five digits before the point and two after, so the
			// largest value is 99999.99; the same holds for SubmitTop, SubmitWidth and
			// SubmitHeight.
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SubmitTop, 12, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SubmitTop;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SubmitWidth, 13, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SubmitWidth;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.SubmitHeight, 14, typeof(System.Decimal), esSystemType.Decimal);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.SubmitHeight;
			c.NumericPrecision = 7;
			c.NumericScale = 2;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.ExpirationMultiplier, 15, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.ExpirationMultiplier;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.ExpirationInterval, 16, typeof(System.String), esSystemType.String);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.ExpirationInterval;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.AllowRevisionsByAnnotationsOnly, 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.AllowRevisionsByAnnotationsOnly;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.MinimumAnnotations, 18, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.MinimumAnnotations;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
			c = new esColumnMetadata(DocumentVersionFormMetadata.ColumnNames.AllowSubmissionByEmailRecipients, 19, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = DocumentVersionFormMetadata.PropertyNames.AllowSubmissionByEmailRecipients;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			
		}
		
		#region ColumnNames
		/// <summary>
		/// Column names as stored in the table; the constructor and esDocumentVersionFormQuery
		/// refer to columns through these constants.
		/// </summary>
		public class ColumnNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string FormType = "FormType";
			public const string SubmitButtonName = "SubmitButtonName";
			public const string SubmitButtonVisibility = "SubmitButtonVisibility";
			public const string FormFieldsXml = "FormFieldsXml";
			public const string AllowSubmitRevisions = "AllowSubmitRevisions";
			public const string AllowFieldUpdatesFromDocuments = "AllowFieldUpdatesFromDocuments";
			public const string IsDynamicSubmitOnlyForm = "IsDynamicSubmitOnlyForm";
			public const string SupportAnnotationField = "SupportAnnotationField";
			public const string SupportSignatureField = "SupportSignatureField";
			public const string SignatureCount = "SignatureCount";
			public const string SubmitLeft = "SubmitLeft";
			public const string SubmitTop = "SubmitTop";
			public const string SubmitWidth = "SubmitWidth";
			public const string SubmitHeight = "SubmitHeight";
			public const string ExpirationMultiplier = "ExpirationMultiplier";
			public const string ExpirationInterval = "ExpirationInterval";
			public const string AllowRevisionsByAnnotationsOnly = "AllowRevisionsByAnnotationsOnly";
			public const string MinimumAnnotations = "MinimumAnnotations";
			public const string AllowSubmissionByEmailRecipients = "AllowSubmissionByEmailRecipients";
		}
		#endregion
		
		#region PropertyNames
		/// <summary>
		/// Entity property names, paired one to one with ColumnNames in the constructor; here every
		/// pair holds the same text.
		/// </summary>
		public class PropertyNames
		{ 
			public const string DocumentVersionId = "DocumentVersionId";
			public const string FormType = "FormType";
			public const string SubmitButtonName = "SubmitButtonName";
			public const string SubmitButtonVisibility = "SubmitButtonVisibility";
			public const string FormFieldsXml = "FormFieldsXml";
			public const string AllowSubmitRevisions = "AllowSubmitRevisions";
			public const string AllowFieldUpdatesFromDocuments = "AllowFieldUpdatesFromDocuments";
			public const string IsDynamicSubmitOnlyForm = "IsDynamicSubmitOnlyForm";
			public const string SupportAnnotationField = "SupportAnnotationField";
			public const string SupportSignatureField = "SupportSignatureField";
			public const string SignatureCount = "SignatureCount";
			public const string SubmitLeft = "SubmitLeft";
			public const string SubmitTop = "SubmitTop";
			public const string SubmitWidth = "SubmitWidth";
			public const string SubmitHeight = "SubmitHeight";
			public const string ExpirationMultiplier = "ExpirationMultiplier";
			public const string ExpirationInterval = "ExpirationInterval";
			public const string AllowRevisionsByAnnotationsOnly = "AllowRevisionsByAnnotationsOnly";
			public const string MinimumAnnotations = "MinimumAnnotations";
			public const string AllowSubmissionByEmailRecipients = "AllowSubmissionByEmailRecipients";
		}
		#endregion
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false; esDefault is the only provider map this class registers.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }

		}
		
		#region MAP esProviderSpecific

		/// <summary>
		/// mapName must already be a key in mapDelegates, because the dictionary indexer throws
		/// KeyNotFoundException for an unregistered name before the null check runs. For
		/// "esDefault" this returns the map that esDefault cached.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#endregion
		
	
		#region MAP esDefault
		/// <summary>
		/// Runs once, from the _esDefault initializer. The lock and null checks guard creation of
		/// the dictionary and the singleton, and Add would throw ArgumentException if "esDefault"
		/// were registered twice. Invoking mapMethod at once fills _providerMetadataMaps, so the
		/// first lookup finds the map already built.
		/// </summary>
		private static int RegisterDelegateesDefault() 
		{
			lock (typeof(DocumentVersionFormMetadata))
			{
				if(DocumentVersionFormMetadata.mapDelegates == null)
				{
					DocumentVersionFormMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (meta == null)
				{
					meta = new DocumentVersionFormMetadata();
				}
				
				// The delegate is bound to the singleton instance, so every later
				// GetProviderMetadata call reads that instance's cache.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}		
		
		/// <summary>
		/// Builds the provider map on the first call and returns the cached one after that. The
		/// presence check uses mapName, but the store and the return use the literal "esDefault";
		/// the two agree because that is the only name registered for this delegate.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
            if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local meta hides the static singleton field of the same name for the rest
				// of the block.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each type map pairs a column with its database type name and .NET type. These
				// column names repeat ColumnNames as literal strings, so renaming a column means
				// changing both places.
				meta.AddTypeMap("DocumentVersionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FormType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SubmitButtonName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SubmitButtonVisibility", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FormFieldsXml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("AllowSubmitRevisions", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("AllowFieldUpdatesFromDocuments", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("IsDynamicSubmitOnlyForm", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SupportAnnotationField", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SupportSignatureField", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SignatureCount", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SubmitLeft", new esTypeMap("decimal", "System.Decimal"));
				meta.AddTypeMap("SubmitTop", new esTypeMap("decimal", "System.Decimal"));
				meta.AddTypeMap("SubmitWidth", new esTypeMap("decimal", "System.Decimal"));
				meta.AddTypeMap("SubmitHeight", new esTypeMap("decimal", "System.Decimal"));
				meta.AddTypeMap("ExpirationMultiplier", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ExpirationInterval", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("AllowRevisionsByAnnotationsOnly", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("MinimumAnnotations", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("AllowSubmissionByEmailRecipients", new esTypeMap("bit", "System.Boolean"));				
				// Source is the table read from and Destination the table written to; here both
				// are DocumentVersionForm.
				meta.Source = "DocumentVersionForm";
				meta.Destination = "DocumentVersionForm";
				
				// Procedure names used when data is accessed through stored procedures rather than
				// dynamic SQL.
				meta.spInsert = "proc_DocumentVersionFormInsert";				
				meta.spUpdate = "proc_DocumentVersionFormUpdate";		
				meta.spDelete = "proc_DocumentVersionFormDelete";
				meta.spLoadAll = "proc_DocumentVersionFormLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentVersionFormLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
	}
}
