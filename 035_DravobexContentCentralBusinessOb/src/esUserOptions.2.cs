/*
 * Describes the UserOptions table to the EntitySpaces framework. An abstract dynamic-query class
 * exposes one typed query item per column. A metadata class holds the column list, the column and
 * property name tables, and the SQL Server provider map. The two meet at the singleton returned by
 * UserOptionsMetadata.Meta(), which the query class reads through its Meta property. That
 * singleton is built during type initialization, when the static _esDefault field initializer
 * calls RegisterDelegateesDefault; that method creates the instance, registers the esDefault
 * delegate and invokes it at once. Later calls to GetProviderMetadata therefore find the type
 * maps, table name and stored procedure names already cached.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region DAL

	#region esUserOptionsQuery	
	/// <summary>
	/// Abstract base for typed UserOptions queries: each property hands the framework an
	/// esQueryItem tied to one column, so callers can build query clauses without spelling column
	/// strings. Being abstract, it is used through a derived class.
	/// </summary>
	[Serializable]
	abstract public class esUserOptionsQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the shared metadata singleton, so every query of this type sees the same column
		/// list and provider map. Reading it forces the metadata type's static initialization if
		/// that has not yet run.
		/// </summary>
		override protected IMetadata Meta
		{
			get{return UserOptionsMetadata.Meta();}
		}
		
		
		
		/// <summary>
		/// Each access builds a new esQueryItem bound to this query, so items are not shared
		/// between queries. The column name and esSystemType given here must agree with the
		/// matching column entry in UserOptionsMetadata's constructor.
		/// </summary>
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem SendCopyToEmail
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SendCopyToEmail, esSystemType.Boolean); }
		} 
		
		public esQueryItem NotifyApprovalQueue
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.NotifyApprovalQueue, esSystemType.Boolean); }
		} 
		
		public esQueryItem NotifyWorkQueue
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.NotifyWorkQueue, esSystemType.Boolean); }
		} 
		
		public esQueryItem NotifyZonalRecognition
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.NotifyZonalRecognition, esSystemType.Boolean); }
		} 
		
		public esQueryItem NotifyUnprocessed
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.NotifyUnprocessed, esSystemType.Boolean); }
		} 
		
		public esQueryItem AutoOpenFirstDoc
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.AutoOpenFirstDoc, esSystemType.Boolean); }
		} 
		
		public esQueryItem DoubleClickOpen
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.DoubleClickOpen, esSystemType.Boolean); }
		} 
		
		public esQueryItem AutoPrintQCard
		{
			// Typed as String to match its nvarchar column, even though most option columns around
			// it are Boolean.
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.AutoPrintQCard, esSystemType.String); }
		} 
		
		public esQueryItem Language
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.Language, esSystemType.String); }
		} 
		
		public esQueryItem DefaultCaptureCatalogId
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.DefaultCaptureCatalogId, esSystemType.Guid); }
		} 
		
		public esQueryItem XmlKeyValuePairs
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.XmlKeyValuePairs, esSystemType.String); }
		} 
		
		public esQueryItem RefreshGridOnDocPropChange
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.RefreshGridOnDocPropChange, esSystemType.Boolean); }
		} 
		
		public esQueryItem DisablePDFStreaming
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.DisablePDFStreaming, esSystemType.Boolean); }
		} 
		
		public esQueryItem EnableSubstitute
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.EnableSubstitute, esSystemType.Boolean); }
		} 
		
		public esQueryItem ContentMode
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.ContentMode, esSystemType.String); }
		} 
		
		public esQueryItem UseClassicMode
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.UseClassicMode, esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// The Signature query items pass ColumnNames values, which keep an underscore
		/// (Signature_SignatureText), not the PropertyNames values, because query items name
		/// database columns.
		/// </summary>
		public esQueryItem SignatureSignatureText
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignatureSignatureText, esSystemType.String); }
		} 
		
		public esQueryItem SignaturePrintedName
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignaturePrintedName, esSystemType.String); }
		} 
		
		public esQueryItem SignatureInitials
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignatureInitials, esSystemType.String); }
		} 
		
		public esQueryItem SignatureTitle
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignatureTitle, esSystemType.String); }
		} 
		
		public esQueryItem SignatureSignatureTextFontName
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignatureSignatureTextFontName, esSystemType.String); }
		} 
		
		public esQueryItem SignaturePrintedNameFontName
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignaturePrintedNameFontName, esSystemType.String); }
		} 
		
		public esQueryItem SignatureInitialsFontName
		{
			get { return new esQueryItem(this, UserOptionsMetadata.ColumnNames.SignatureInitialsFontName, esSystemType.String); }
		} 
		
	}
	#endregion
	
	#region UserOptionsMetadata Class
	/// <summary>
	/// Encapsulates the 'UserOptions' table
	/// </summary>

	[Serializable]
	public class UserOptionsMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Singleton shared by every user of this table's metadata. It has no initializer of its
		/// own and stays null until RegisterDelegateesDefault runs from the _esDefault field
		/// initializer.
		/// </summary>
		static private UserOptionsMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its metadata; the only key added in
		/// this class is "esDefault".
		/// </summary>
		static protected Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor
		/// <summary>
		/// Protected so the single instance comes from RegisterDelegateesDefault. It lists the
		/// columns with ordinals 0 to 23 in table order. A new column needs the next ordinal plus
		/// matching entries in ColumnNames, PropertyNames, esDefault and the query class.
		/// </summary>
		protected UserOptionsMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			// UserId is the sole primary-key column, a Guid with neither IsNullable nor HasDefault
			// set here.
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.UserId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserOptionsMetadata.PropertyNames.UserId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// Each Boolean flag column sets HasDefault and stores the database default expression
			// verbatim as text; IsNullable is not set on any of them.
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SendCopyToEmail, 1, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SendCopyToEmail;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.NotifyApprovalQueue, 2, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.NotifyApprovalQueue;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.NotifyWorkQueue, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.NotifyWorkQueue;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.NotifyZonalRecognition, 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.NotifyZonalRecognition;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.NotifyUnprocessed, 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.NotifyUnprocessed;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.AutoOpenFirstDoc, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.AutoOpenFirstDoc;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.DoubleClickOpen, 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.DoubleClickOpen;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			// AutoPrintQCard is a defaulted string capped at 50 characters. The other 50-character
			// strings, Language and ContentMode, are instead nullable and have no default.
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.AutoPrintQCard, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.AutoPrintQCard;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.Language, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.Language;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.DefaultCaptureCatalogId, 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserOptionsMetadata.PropertyNames.DefaultCaptureCatalogId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// No CharacterMaxLength is set here, so no length limit is recorded for this column in
			// the metadata.
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.XmlKeyValuePairs, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.XmlKeyValuePairs;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.RefreshGridOnDocPropChange, 12, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.RefreshGridOnDocPropChange;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.DisablePDFStreaming, 13, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.DisablePDFStreaming;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.EnableSubstitute, 14, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.EnableSubstitute;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.ContentMode, 15, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.ContentMode;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.UseClassicMode, 16, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = UserOptionsMetadata.PropertyNames.UseClassicMode;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignatureSignatureText, 17, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignatureSignatureText;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignaturePrintedName, 18, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignaturePrintedName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			// Capped at 3 characters, while the other signature text and font-name columns allow
			// 256.
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignatureInitials, 19, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignatureInitials;
			c.CharacterMaxLength = 3;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignatureTitle, 20, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignatureTitle;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignatureSignatureTextFontName, 21, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignatureSignatureTextFontName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignaturePrintedNameFontName, 22, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignaturePrintedNameFontName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(UserOptionsMetadata.ColumnNames.SignatureInitialsFontName, 23, typeof(System.String), esSystemType.String);
			c.PropertyName = UserOptionsMetadata.PropertyNames.SignatureInitialsFontName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion
	
		/// <summary>
		/// Returns the singleton built during type initialization; reading the static field forces
		/// that initialization first, so callers receive the instance RegisterDelegateesDefault
		/// created.
		/// </summary>
		static public UserOptionsMetadata Meta()
		{
			return meta;
		}
		
		/// <summary>
		/// Exposes the identifier held in the esMetadata base; nothing in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}
		
		/// <summary>
		/// Fixed at false: this metadata serves the single esDefault provider map.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// The collection the constructor filled, read back from the base field.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names. They equal the property names except for the seven Signature
		/// columns, which keep an underscore after the Signature prefix.
		/// </summary>
		public class ColumnNames
		{ 
			 public const string UserId = "UserId";
			 public const string SendCopyToEmail = "SendCopyToEmail";
			 public const string NotifyApprovalQueue = "NotifyApprovalQueue";
			 public const string NotifyWorkQueue = "NotifyWorkQueue";
			 public const string NotifyZonalRecognition = "NotifyZonalRecognition";
			 public const string NotifyUnprocessed = "NotifyUnprocessed";
			 public const string AutoOpenFirstDoc = "AutoOpenFirstDoc";
			 public const string DoubleClickOpen = "DoubleClickOpen";
			 public const string AutoPrintQCard = "AutoPrintQCard";
			 public const string Language = "Language";
			 public const string DefaultCaptureCatalogId = "DefaultCaptureCatalogId";
			 public const string XmlKeyValuePairs = "XmlKeyValuePairs";
			 public const string RefreshGridOnDocPropChange = "RefreshGridOnDocPropChange";
			 public const string DisablePDFStreaming = "DisablePDFStreaming";
			 public const string EnableSubstitute = "EnableSubstitute";
			 public const string ContentMode = "ContentMode";
			 public const string UseClassicMode = "UseClassicMode";
			 public const string SignatureSignatureText = "Signature_SignatureText";
			 public const string SignaturePrintedName = "Signature_PrintedName";
			 public const string SignatureInitials = "Signature_Initials";
			 public const string SignatureTitle = "Signature_Title";
			 public const string SignatureSignatureTextFontName = "Signature_SignatureTextFontName";
			 public const string SignaturePrintedNameFontName = "Signature_PrintedNameFontName";
			 public const string SignatureInitialsFontName = "Signature_InitialsFontName";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Assigned as each column's PropertyName in the constructor, linking an entity property
		/// name to its column name.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string UserId = "UserId";
			 public const string SendCopyToEmail = "SendCopyToEmail";
			 public const string NotifyApprovalQueue = "NotifyApprovalQueue";
			 public const string NotifyWorkQueue = "NotifyWorkQueue";
			 public const string NotifyZonalRecognition = "NotifyZonalRecognition";
			 public const string NotifyUnprocessed = "NotifyUnprocessed";
			 public const string AutoOpenFirstDoc = "AutoOpenFirstDoc";
			 public const string DoubleClickOpen = "DoubleClickOpen";
			 public const string AutoPrintQCard = "AutoPrintQCard";
			 public const string Language = "Language";
			 public const string DefaultCaptureCatalogId = "DefaultCaptureCatalogId";
			 public const string XmlKeyValuePairs = "XmlKeyValuePairs";
			 public const string RefreshGridOnDocPropChange = "RefreshGridOnDocPropChange";
			 public const string DisablePDFStreaming = "DisablePDFStreaming";
			 public const string EnableSubstitute = "EnableSubstitute";
			 public const string ContentMode = "ContentMode";
			 public const string UseClassicMode = "UseClassicMode";
			 public const string SignatureSignatureText = "SignatureSignatureText";
			 public const string SignaturePrintedName = "SignaturePrintedName";
			 public const string SignatureInitials = "SignatureInitials";
			 public const string SignatureTitle = "SignatureTitle";
			 public const string SignatureSignatureTextFontName = "SignatureSignatureTextFontName";
			 public const string SignaturePrintedNameFontName = "SignaturePrintedNameFontName";
			 public const string SignatureInitialsFontName = "SignatureInitialsFontName";
		}
		#endregion	

		/// <summary>
		/// Looks up the delegate registered under mapName and runs it; for "esDefault" this returns
		/// the map cached during type initialization.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch below is reached only for a key mapped to a null
			// delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region Private Methods
		/// <summary>
		/// Called from the _esDefault field initializer; it returns an int only so that a field
		/// initializer can call it.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserOptionsMetadata))
			{
				// Both static fields start null because they have no initializers; these checks
				// create them under the lock.
				if(UserOptionsMetadata.mapDelegates == null)
				{
					UserOptionsMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (meta == null)
				{
					meta = new UserOptionsMetadata();
				}
				
				// The delegate is bound to the singleton instance, so the cache that esDefault
				// fills lives in that instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws ArgumentException when "esDefault" is already present, so
				// this registration depends on the method running a single time.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoked right away so the provider map is built and cached before any query asks
				// for it.
				mapMethod("esDefault");
			}
			return 0;
		}			
		
		/// <summary>
		/// Builds the provider map for UserOptions on first call and caches it on this instance.
		/// The existence check uses mapName, but both the store and the read use the fixed key
		/// "esDefault". The registered caller passes "esDefault", so the first call builds the map
		/// and each later call returns the same object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// This local named meta hides the static singleton field of the same name; inside
				// this block meta is the provider map being built.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();			
				
				
				// Each entry pairs a column name with its SQL Server type name and CLR type:
				// uniqueidentifier to Guid, bit to Boolean and nvarchar to String. These agree
				// with the esSystemType values set in the constructor.
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.UserId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SendCopyToEmail, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.NotifyApprovalQueue, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.NotifyWorkQueue, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.NotifyZonalRecognition, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.NotifyUnprocessed, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.AutoOpenFirstDoc, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.DoubleClickOpen, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.AutoPrintQCard, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.Language, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.DefaultCaptureCatalogId, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.XmlKeyValuePairs, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.RefreshGridOnDocPropChange, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.DisablePDFStreaming, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.EnableSubstitute, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.ContentMode, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.UseClassicMode, new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignatureSignatureText, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignaturePrintedName, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignatureInitials, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignatureTitle, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignatureSignatureTextFontName, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignaturePrintedNameFontName, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(UserOptionsMetadata.ColumnNames.SignatureInitialsFontName, new esTypeMap("nvarchar", "System.String"));			
				
				
				
				// Reads and writes both name the UserOptions table.
				meta.Source = "UserOptions";
				meta.Destination = "UserOptions";
				
				// Names of the stored procedures recorded for the insert, update, delete, load-all
				// and load-by-primary-key operations on this table.
				meta.spInsert = "proc_UserOptionsInsert";				
				meta.spUpdate = "proc_UserOptionsUpdate";		
				meta.spDelete = "proc_UserOptionsDelete";
				meta.spLoadAll = "proc_UserOptionsLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserOptionsLoadByPrimaryKey";
				
				// Stored under "esDefault" so later calls with that name skip the rebuild above.
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// This initializer calls RegisterDelegateesDefault during type initialization. That call
		/// is what creates the singleton and the esDefault map before Meta() can return them.
		/// </summary>
		static private int _esDefault = UserOptionsMetadata.RegisterDelegateesDefault();
	}
	#endregion

	#endregion
}
