/*
 * Describes the SignatureSession table to the EntitySpaces data layer: its fourteen columns with
 * their types, key, nullability and database defaults, and one provider map that gives each column
 * a SQL Server type and names the table and the five stored procedures for insert, update, delete,
 * load-all and load-by-key. The single instance is built while the class's static fields are
 * initialized. RegisterDelegateesDefault creates the instance, records the esDefault builder under
 * that key and runs it once, so the map exists before Meta() is first used. GetProviderMetadata
 * then looks a map up by name, and ColumnNames and PropertyNames hold the same names as constants.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class SignatureSessionMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared instance returned by Meta(); it is assigned only inside
		/// RegisterDelegateesDefault, under the type lock.
		/// </summary>
		private static SignatureSessionMetadata meta;
		
		/// <summary>
		/// Maps a map name to its builder delegate; the shown code stores only the "esDefault"
		/// entry, and GetProviderMetadata reads through it.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		/// <summary>
		/// Static initializers run in textual order, so meta and mapDelegates are still null when
		/// this runs; the call is made for its side effects and simply returns 0.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
		
		/// <summary>
		/// Protected, so outside code reaches the instance through Meta(). Columns are added in
		/// ordinal order 0 to 13, and each ordinal passed to esColumnMetadata matches the column's
		/// position in the collection.
		/// </summary>
		protected SignatureSessionMetadata()
		{
			_columns = new esColumnMetadataCollection();
			 esColumnMetadata c;
		
			// Primary key with the database default (newid()), so a row can be inserted without a
			// Guid chosen by the client.
			c= new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";		
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"(newid())";		
			_columns.Add(c);
			
			
			// DocumentId, OriginatingUserId, SessionPurpose and
			// SendDocToRecipientsWhenSigningComplete are marked neither nullable nor defaulted;
			// every other non-key column is one or the other.
			c= new esColumnMetadata("DocumentId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentId";		
			c.NumericPrecision = 0;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("OriginatingUserId", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "OriginatingUserId";		
			c.NumericPrecision = 0;		
			_columns.Add(c);
			
			
			// Defaulted by getutcdate(), so when no value is supplied the stored time comes from
			// the database clock in UTC.
			c= new esColumnMetadata("CreatedUtc", 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "CreatedUtc";		
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"(getutcdate())";		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("Complete", 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "Complete";		
			c.NumericPrecision = 0;		
			c.HasDefault = true;
			c.Default = @"((0))";		
			_columns.Add(c);
			
			
			// Int columns carry NumericPrecision 10, the digit count of a 32-bit int (at most
			// 2147483647); the other types use 0.
			c= new esColumnMetadata("MinimumRequiredSignaturesPerSignatory", 5, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "MinimumRequiredSignaturesPerSignatory";		
			c.NumericPrecision = 10;		
			c.IsNullable = true;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("SessionPurpose", 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "SessionPurpose";		
			c.NumericPrecision = 10;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("SendDocToRecipientsWhenSigningComplete", 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "SendDocToRecipientsWhenSigningComplete";		
			c.NumericPrecision = 0;		
			_columns.Add(c);
			
			
			// Limited to 100 characters, while CustomRequestEmailBody below sets no
			// CharacterMaxLength.
			c= new esColumnMetadata("CustomRequestEmailSubject", 8, typeof(System.String), esSystemType.String);
			c.PropertyName = "CustomRequestEmailSubject";		
			c.CharacterMaxLength = 100;		
			c.NumericPrecision = 0;		
			c.IsNullable = true;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("CustomRequestEmailBody", 9, typeof(System.String), esSystemType.String);
			c.PropertyName = "CustomRequestEmailBody";		
			c.NumericPrecision = 0;		
			c.IsNullable = true;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("RequestEmailMessageTemplateId", 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "RequestEmailMessageTemplateId";		
			c.NumericPrecision = 0;		
			c.IsNullable = true;		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("PredefinedSignatureLocationsSource", 11, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = "PredefinedSignatureLocationsSource";		
			c.NumericPrecision = 10;		
			c.HasDefault = true;
			c.Default = @"((0))";		
			_columns.Add(c);
			
			
			c= new esColumnMetadata("PredefinedSignatureLocationsSourceDefinitionId", 12, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "PredefinedSignatureLocationsSourceDefinitionId";		
			c.NumericPrecision = 0;		
			c.IsNullable = true;		
			_columns.Add(c);
			
			
			// Capped at 4000 characters, the largest fixed length nvarchar allows.
			c= new esColumnMetadata("ServerUrl", 13, typeof(System.String), esSystemType.String);
			c.PropertyName = "ServerUrl";		
			c.CharacterMaxLength = 4000;		
			c.NumericPrecision = 0;		
			c.IsNullable = true;		
			_columns.Add(c);
			
		}
		
		public static SignatureSessionMetadata Meta()
		{
			return meta;
		}	
		
		public System.Guid DataID
		{
			get { return base._dataID; }
		}	
			
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		/// <summary>
		/// Looks up the delegate for mapName and runs it. An unknown name makes the Dictionary
		/// indexer throw KeyNotFoundException, so null is returned only when a null delegate was
		/// stored.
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
		/// Runs from the _esDefault initializer. The null checks make creation of the dictionary
		/// and instance repeatable, but Add throws ArgumentException if "esDefault" is already
		/// present, so this must run only once. Calling mapMethod here builds the provider map
		/// eagerly instead of on first request.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(SignatureSessionMetadata))
			{
                if(SignatureSessionMetadata.mapDelegates == null)
                {
                    SignatureSessionMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }
				
				if (SignatureSessionMetadata.meta == null)
				{
					SignatureSessionMetadata.meta = new SignatureSessionMetadata();
				}
				
				// Binds the delegate to the shared instance, so every later lookup fills and reads
				// that instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// Builds the provider map on the first call, caches it in the inherited
		/// _providerMetadataMaps and returns the cached map afterwards. The presence check uses
		/// mapName, but storing and returning use "esDefault"; both shown callers pass "esDefault",
		/// so the two agree.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				// Inside this block, this local meta hides the static field of the same name, so
				// the settings below go to the new provider map and not to the shared instance.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
					
   				// Each entry pairs a column name from the constructor with a SQL Server type and a
   				// CLR type; for example, "Id" maps to uniqueidentifier and System.Guid.
   				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("OriginatingUserId", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));	
					
   				meta.AddTypeMap("Complete", new esTypeMap("bit", "System.Boolean"));	
					
   				meta.AddTypeMap("MinimumRequiredSignaturesPerSignatory", new esTypeMap("int", "System.Int32"));	
					
   				meta.AddTypeMap("SessionPurpose", new esTypeMap("int", "System.Int32"));	
					
   				meta.AddTypeMap("SendDocToRecipientsWhenSigningComplete", new esTypeMap("bit", "System.Boolean"));	
					
   				meta.AddTypeMap("CustomRequestEmailSubject", new esTypeMap("nvarchar", "System.String"));	
					
   				meta.AddTypeMap("CustomRequestEmailBody", new esTypeMap("nvarchar", "System.String"));	
					
   				meta.AddTypeMap("RequestEmailMessageTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("PredefinedSignatureLocationsSource", new esTypeMap("int", "System.Int32"));	
					
   				meta.AddTypeMap("PredefinedSignatureLocationsSourceDefinitionId", new esTypeMap("uniqueidentifier", "System.Guid"));	
					
   				meta.AddTypeMap("ServerUrl", new esTypeMap("nvarchar", "System.String"));	
				
				
				
				// The same table serves as the source for reads and the destination for writes.
				meta.Source = "SignatureSession";
				meta.Destination = "SignatureSession";
				
				meta.spInsert = "proc_SignatureSessionInsert";				
				meta.spUpdate = "proc_SignatureSessionUpdate";		
				meta.spDelete = "proc_SignatureSessionDelete";
				meta.spLoadAll = "proc_SignatureSessionLoadAll";
				meta.spLoadByPrimaryKey = "proc_SignatureSessionLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Column-name constants. Each value equals the PropertyNames entry of the same name,
		/// because the constructor gives every column a property name identical to its column name.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string DocumentId = "DocumentId";
			public const string OriginatingUserId = "OriginatingUserId";
			public const string CreatedUtc = "CreatedUtc";
			public const string Complete = "Complete";
			public const string MinimumRequiredSignaturesPerSignatory = "MinimumRequiredSignaturesPerSignatory";
			public const string SessionPurpose = "SessionPurpose";
			public const string SendDocToRecipientsWhenSigningComplete = "SendDocToRecipientsWhenSigningComplete";
			public const string CustomRequestEmailSubject = "CustomRequestEmailSubject";
			public const string CustomRequestEmailBody = "CustomRequestEmailBody";
			public const string RequestEmailMessageTemplateId = "RequestEmailMessageTemplateId";
			public const string PredefinedSignatureLocationsSource = "PredefinedSignatureLocationsSource";
			public const string PredefinedSignatureLocationsSourceDefinitionId = "PredefinedSignatureLocationsSourceDefinitionId";
			public const string ServerUrl = "ServerUrl";
		}
		
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string DocumentId = "DocumentId";
			public const string OriginatingUserId = "OriginatingUserId";
			public const string CreatedUtc = "CreatedUtc";
			public const string Complete = "Complete";
			public const string MinimumRequiredSignaturesPerSignatory = "MinimumRequiredSignaturesPerSignatory";
			public const string SessionPurpose = "SessionPurpose";
			public const string SendDocToRecipientsWhenSigningComplete = "SendDocToRecipientsWhenSigningComplete";
			public const string CustomRequestEmailSubject = "CustomRequestEmailSubject";
			public const string CustomRequestEmailBody = "CustomRequestEmailBody";
			public const string RequestEmailMessageTemplateId = "RequestEmailMessageTemplateId";
			public const string PredefinedSignatureLocationsSource = "PredefinedSignatureLocationsSource";
			public const string PredefinedSignatureLocationsSourceDefinitionId = "PredefinedSignatureLocationsSourceDefinitionId";
			public const string ServerUrl = "ServerUrl";
		}
	}
}
