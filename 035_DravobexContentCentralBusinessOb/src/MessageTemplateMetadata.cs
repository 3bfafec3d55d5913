/*
 * Describes the MessageTemplate table to the EntitySpaces framework. For each of its 22 columns it
 * records the ordinal, CLR type, length limit, nullability and SQL default expression. A provider
 * map pairs each column with its SQL Server type and also holds the table name and the stored
 * procedure names. A static initializer builds one shared instance, registers its esDefault map
 * builder in a static delegate dictionary, and runs it once so the map is cached before first use.
 * Callers reach the instance through Meta() and get provider details from GetProviderMetadata by
 * map name; the query class uses the ColumnNames constants as column keys.
 */
using System;
using System.Collections.Generic;
       
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Implements IMetadata on top of esMetadata. The constructor is protected, so the instance in
	/// use is the one the static initializer creates.
	/// </summary>
	[Serializable]
	public class MessageTemplateMetadata : esMetadata, IMetadata
	{
		#region Meta Data ReadOnly Properties
	
		/// <summary>
		/// Returns the inherited _dataID field; nothing shown in this class assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return _dataID; }
		}
	
		/// <summary>
		/// Always false; this class registers a single map, named esDefault.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		/// <summary>
		/// The column list the constructor fills in ordinal order, 0 to 21; the inherited _columns
		/// field is created there.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return this._columns; }
		}
	
		#region ColumnNames
		/// <summary>
		/// Database column names used as keys in the constructor, the type maps and the query
		/// items. Each constant here equals its PropertyNames counterpart.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Enabled = "Enabled";
			public const string Type = "Type";
			public const string DisableUIEdit = "DisableUIEdit";
			public const string Visibility = "Visibility";
			public const string Scope = "Scope";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string DocTypeId = "DocTypeId";
			public const string Sender = "Sender";
			public const string RecipientList = "RecipientList";
			public const string CopyRecipientList = "CopyRecipientList";
			public const string FaxTo = "FaxTo";
			public const string FaxCompany = "FaxCompany";
			public const string Subject = "Subject";
			public const string Body = "Body";
			public const string AllowCustomization = "AllowCustomization";
			public const string SendToDocTypeAdmins = "SendToDocTypeAdmins";
			public const string SendToAllAdmins = "SendToAllAdmins";
			public const string SendToApprovalProcessAdmins = "SendToApprovalProcessAdmins";
			public const string SendToSystemAdmins = "SendToSystemAdmins";
			public const string SendToDocumentCreatedByUser = "SendToDocumentCreatedByUser";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Entity property names, assigned to each column's PropertyName in the constructor;
		/// identical to ColumnNames for every column of this table.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Enabled = "Enabled";
			public const string Type = "Type";
			public const string DisableUIEdit = "DisableUIEdit";
			public const string Visibility = "Visibility";
			public const string Scope = "Scope";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string DocTypeId = "DocTypeId";
			public const string Sender = "Sender";
			public const string RecipientList = "RecipientList";
			public const string CopyRecipientList = "CopyRecipientList";
			public const string FaxTo = "FaxTo";
			public const string FaxCompany = "FaxCompany";
			public const string Subject = "Subject";
			public const string Body = "Body";
			public const string AllowCustomization = "AllowCustomization";
			public const string SendToDocTypeAdmins = "SendToDocTypeAdmins";
			public const string SendToAllAdmins = "SendToAllAdmins";
			public const string SendToApprovalProcessAdmins = "SendToApprovalProcessAdmins";
			public const string SendToSystemAdmins = "SendToSystemAdmins";
			public const string SendToDocumentCreatedByUser = "SendToDocumentCreatedByUser";
		}
		#endregion	
		
		/// <summary>
		/// Looks up the builder registered under mapName and invokes it. The Dictionary indexer
		/// throws KeyNotFoundException for a name that was never registered. The null branch is
		/// therefore reached only for a key stored with a null delegate, and only esDefault is
		/// registered.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];
			
			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}
		
		#endregion
		
		/// <summary>
		/// Runs once, from the initializer of _esDefault. Under a lock on the type object, it
		/// creates the delegate dictionary and the singleton if either is still null. It then binds
		/// the singleton's esDefault method as a MapToMeta delegate, registers it under esDefault,
		/// and calls it so the provider map is built and cached at once. The returned 0 only gives
		/// the static field a value. A second call would throw from Dictionary.Add because the key
		/// already exists.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(MessageTemplateMetadata))
			{
				if(MessageTemplateMetadata.mapDelegates == null)
				{
					MessageTemplateMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(MessageTemplateMetadata.meta == null)
				{
					MessageTemplateMetadata.meta = new MessageTemplateMetadata();
				}

				// The delegate is bound to the singleton meta, so the cache it fills lives on that
				// instance.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the provider map for this table on the first call and caches it in
		/// _providerMetadataMaps under the key esDefault. Later calls skip the build and return the
		/// cached map.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!this._providerMetadataMaps.ContainsKey(mapName))
			{
				// This local shadows the static field meta; the calls below configure only the new
				// provider map.
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				
				// Each entry pairs a column name with its SQL Server type and CLR type. These
				// agree with the constructor: for example, Id is uniqueidentifier here and
				// System.Guid there, and Enabled is bit here and System.Boolean there.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Enabled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DisableUIEdit", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("Visibility", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Scope", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Sender", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("RecipientList", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CopyRecipientList", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FaxTo", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FaxCompany", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Subject", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Body", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("AllowCustomization", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SendToDocTypeAdmins", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SendToAllAdmins", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SendToApprovalProcessAdmins", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SendToSystemAdmins", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SendToDocumentCreatedByUser", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				// The table read from and the table written to are both MessageTemplate.
				meta.Source = "MessageTemplate";
				meta.Destination = "MessageTemplate";
				
				// Stored procedure names for insert, update, delete, load-all and load-by-key,
				// kept on the same map as the type maps.
				meta.spInsert = "proc_MessageTemplateInsert";
				meta.spUpdate = "proc_MessageTemplateUpdate";
				meta.spDelete = "proc_MessageTemplateDelete";
				meta.spLoadAll = "proc_MessageTemplateLoadAll";
				meta.spLoadByPrimaryKey = "proc_MessageTemplateLoadByPrimaryKey";
				

				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// The single shared instance that Meta() returns.
		/// </summary>
		static private MessageTemplateMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static fields initialize in textual order. meta and mapDelegates have no initializer and
		/// stay null until RegisterDelegateesDefault, run from this initializer, creates them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	
		#region Constructor
		/// <summary>
		/// Builds the 22 column descriptions in ordinal order, matching the order of the constants
		/// above. Id is the only primary key column and takes the database default (newid()).
		/// Boolean columns default to ((0)) and most text columns to (''), all stored as SQL
		/// expression text. DocTypeId and Sender have no default and are the only nullable columns.
		/// </summary>
		protected MessageTemplateMetadata()
		{
			
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
	
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Enabled, 1, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Enabled;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Type, 2, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Type;
			// Length limits are 50 for Type, Visibility, Scope and Name, 128 for Description, and
			// 256 for Sender, FaxTo, FaxCompany and Subject. RecipientList, CopyRecipientList and
			// Body have no limit set.
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.DisableUIEdit, 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.DisableUIEdit;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Visibility, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Visibility;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Scope, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Scope;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Name, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Description, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Description;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.DocTypeId, 8, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.DocTypeId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Sender, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Sender;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.RecipientList, 10, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.RecipientList;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.CopyRecipientList, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.CopyRecipientList;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.FaxTo, 12, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.FaxTo;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.FaxCompany, 13, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.FaxCompany;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Subject, 14, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Subject;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.Body, 15, typeof(System.String), esSystemType.String);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.Body;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.AllowCustomization, 16, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.AllowCustomization;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.SendToDocTypeAdmins, 17, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.SendToDocTypeAdmins;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.SendToAllAdmins, 18, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.SendToAllAdmins;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.SendToApprovalProcessAdmins, 19, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.SendToApprovalProcessAdmins;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.SendToSystemAdmins, 20, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.SendToSystemAdmins;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(MessageTemplateMetadata.ColumnNames.SendToDocumentCreatedByUser, 21, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = MessageTemplateMetadata.PropertyNames.SendToDocumentCreatedByUser;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
		}
		#endregion
	
		/// <summary>
		/// Returns the singleton. It is non-null here because calling this static method first runs
		/// the static field initializers, including the one that creates it.
		/// </summary>
		static public MessageTemplateMetadata Meta()
		{
			return meta;
		}	
	}
}
