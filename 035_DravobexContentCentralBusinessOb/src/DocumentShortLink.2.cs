/*
 * Provides the EntitySpaces base types for the DocumentShortLink table: a typed collection, a
 * single-row entity, a query exposing column items, and the table metadata. Collections and
 * entities attach themselves to a query through InitQuery, which sets the query's load callback
 * and shares their connection, so loaded rows flow back through OnQueryLoaded. The entity reads
 * and writes columns through typed properties that raise PropertyChanged when a value changes. Its
 * str helper converts those values to and from text, which SetProperty uses for string input.
 * DocumentShortLinkMetadata holds the shared column and provider description that the query's Meta
 * property returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentShortLinkCollection : esEntityCollection
	{
		public esDocumentShortLinkCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocumentShortLinkCollection";
		}

		#region Protected Properties
		
		/// <summary>
		/// Sends the query's results into this collection and makes the query use the collection's
		/// connection; this must run before the query loads.
		/// </summary>
		protected void InitQuery(esDocumentShortLinkQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Fills the collection from the returned table and reports whether any row arrived; an
		/// empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// The base passes a general esDynamicQuery. The as-cast gives null unless it is an
		/// esDocumentShortLinkQuery, and InitQuery needs a non-null query.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentShortLinkQuery);
		}
		#endregion
				
		#region Overrides
		
		/// <summary>
		/// Typed wrappers over the base members; the as-cast returns null when the base result is
		/// not a DocumentShortLink.
		/// </summary>
		public virtual DocumentShortLink DetachEntity(DocumentShortLink entity)
		{
			return base.DetachEntity(entity) as DocumentShortLink;
		}
		
		public virtual DocumentShortLink AttachEntity(DocumentShortLink entity)
		{
			return base.AttachEntity(entity) as DocumentShortLink;
		}
		
		public virtual void Combine(DocumentShortLinkCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer so callers get the typed entity.
		/// </summary>
		new public DocumentShortLink this[int index]
		{
			get
			{
				return base[index] as DocumentShortLink;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocumentShortLink);
		}
		#endregion
	}	

	/// <summary>
	/// Encapsulates the 'DocumentShortLink' table
	/// </summary>

	[Serializable]
	abstract public class esDocumentShortLink : esEntity, INotifyPropertyChanged
	{		
		/// <summary>
		/// Not serialized; the str property recreates it on demand after deserialization.
		/// </summary>
		[System.NonSerialized]
		private esDocumentShortLink.esStrings esstrings = null;

		/// <summary>
		/// Cached Document related through DocumentId; the DocumentId setter clears it when the key
		/// changes.
		/// </summary>
		[CLSCompliant(false)] 
		protected internal Document _UpToDocumentByDocumentId = null;

		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so the dynamic
		/// path needs a derived class that returns a real query.
		/// </summary>
		virtual protected esDocumentShortLinkQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocumentShortLink()
		{
		}
		
		public esDocumentShortLink(DataRow row)
			: base(row)
		{
		}

		#region LoadBy Primary Key

		/// <summary>
		/// Chooses between dynamic SQL and the stored procedure from the connection's
		/// SqlAccessType; any value other than DynamicSQL uses the procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int64 shortLinkId)
		{

			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(shortLinkId);
			else
				return LoadByPrimaryKeyStoredProcedure(shortLinkId);
		}

		/// <summary>
		/// Makes the same choice, but from the access type the caller passes instead of the
		/// connection's setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int64 shortLinkId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(shortLinkId);
			else
				return LoadByPrimaryKeyStoredProcedure(shortLinkId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int64 shortLinkId)
		{
			esDocumentShortLinkQuery query = this.GetDynamicQuery();
			query.Where(query.ShortLinkId == shortLinkId);
			return query.Load();
		}
		
		/// <summary>
		/// The parameter name must match the procedure's ShortLinkId parameter; the procedure name
		/// comes from the metadata's spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Int64 shortLinkId)
		{
			esParameters parms = new esParameters();
			parms.Add("ShortLinkId", shortLinkId);
			return this.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion
		
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Sets several of an entity's properties. If there is no current row, one will be added first.
		/// </summary>
		/// <param name="values"></param>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets an entity's property value. If there is no current row, one will be added first.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public override void SetProperty(string name, object value)
		{
			
			// Adds a row first so the setters below have a row to write to.
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str, which parses text into the column type.
				// For example, SetProperty("ShortLinkId", "42") stores 42, and null or "" stores
				// null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed string property
					switch (name)
					{
						case "ShortLinkId": this.str.ShortLinkId = (string)value; break; 
						case "DocumentId": this.str.DocumentId = (string)value; break; 
						case "ShareToken": this.str.ShareToken = (string)value; break; 
					}
				}
				else
				{
					
					// Other values are assigned only when their runtime type matches exactly. A
					// boxed Int32 passed for ShortLinkId matches no branch and is ignored without
					// error.
					switch (name)
					{
						case "ShortLinkId":
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.ShortLinkId = (System.Int64?)value;
							break;
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (Guid?)value;
							break;
						case "ShareToken":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ShareToken = (Guid?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;				
			}
			else
			{
				// Any other name is rejected with an exception.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
			
		}
		
		virtual public System.Int64? ShortLinkId
		{
			get
			{
				return base.GetSystemInt64(DocumentShortLinkMetadata.ColumnNames.ShortLinkId);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemInt64 returns true.
				if(base.SetSystemInt64(DocumentShortLinkMetadata.ColumnNames.ShortLinkId, value))
					OnPropertyChanged("ShortLinkId");
			}
		}
		
		virtual public Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(DocumentShortLinkMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentShortLinkMetadata.ColumnNames.DocumentId, value))
				{
					// A new DocumentId drops the cached Document, so listeners are told about both
					// properties.
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					OnPropertyChanged("DocumentId");
				}
			}
		}
		
		virtual public Guid? ShareToken
		{
			get
			{
				return base.GetSystemGuid(DocumentShortLinkMetadata.ColumnNames.ShareToken);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentShortLinkMetadata.ColumnNames.ShareToken, value))
					OnPropertyChanged("ShareToken");
			}
		}
		
		[BrowsableAttribute( false )]
		public esDocumentShortLink.esStrings str
		{
			get
			{
				// Created on first use and then reused.
				if (esstrings == null)
				{
					esstrings = new esDocumentShortLink.esStrings(this);
				}
				return esstrings;
			}
		}
			
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocumentShortLink entity)
			{
				this.entity = entity;
			}
			
			public System.String ShortLinkId
			{
				get
				{
					System.Int64? data = entity.ShortLinkId;
					// Null reads back as String.Empty.
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					// Null or empty text clears the column. Other text goes through
					// Convert.ToInt64, which throws FormatException for non-numeric text and
					// OverflowException outside the Int64 range.
					entity.ShortLinkId = String.IsNullOrEmpty(value) ? null : (System.Int64?)System.Convert.ToInt64(value);
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					Guid? data = entity.DocumentId;
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					// new Guid(string) throws FormatException when the text is not a Guid.
					entity.DocumentId = String.IsNullOrEmpty(value) ? null : (Guid?) new Guid(value);
				}
			}
			
			public System.String ShareToken
			{
				get
				{
					Guid? data = entity.ShareToken;
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					entity.ShareToken = String.IsNullOrEmpty(value) ? null : (Guid?) new Guid(value);
				}
			}
			
			private esDocumentShortLink entity;
		}
			
		/// <summary>
		/// The entity's counterpart of the collection's InitQuery, using the entity's own
		/// connection.
		/// </summary>
		protected void InitQuery(esDocumentShortLinkQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Rows are loaded before the count check, so a query matching two rows fills the
			// entity and then throws.
			bool retVal = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentShortLink can only hold one record of data");
			}

			return retVal;
		}
	}

	[Serializable]
	abstract public class esDocumentShortLinkQuery : esDynamicQuery
	{
		/// <summary>
		/// All queries share the single metadata instance from DocumentShortLinkMetadata.Meta().
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocumentShortLinkMetadata.Meta();
			}
		}

		/// <summary>
		/// Each access builds a new item bound to this query; comparing it, as in query.ShortLinkId
		/// == shortLinkId, produces the condition passed to Where.
		/// </summary>
		public esQueryItem ShortLinkId
		{
			get { return new esQueryItem(this, DocumentShortLinkMetadata.ColumnNames.ShortLinkId, esSystemType.Int64); }
		}

		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, DocumentShortLinkMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		}

		public esQueryItem ShareToken
		{
			get { return new esQueryItem(this, DocumentShortLinkMetadata.ColumnNames.ShareToken, esSystemType.Guid); }
		}
	}
	
	
	/// <summary>
	/// Encapsulates the 'DocumentShortLink' table
	/// </summary>

	[Serializable]
	public class DocumentShortLinkMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		/// <summary>
		/// Defines three columns at ordinals 0 to 2. ShortLinkId is the bigint primary key and is
		/// marked auto-increment, and ShareToken defaults to newid().
		/// </summary>
		protected DocumentShortLinkMetadata()
		{
			_columns = new esColumnMetadataCollection();
            esColumnMetadata c;

			c = new esColumnMetadata("ShortLinkId", 0, typeof(System.Int64), esSystemType.Int64);
			c.PropertyName = "ShortLinkId";
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 19;
			_columns.Add(c);

			c = new esColumnMetadata("DocumentId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocumentId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata("ShareToken", 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "ShareToken";
			c.HasDefault = true;
			c.Default = @"(newid())";
			c.NumericPrecision = 0;
			_columns.Add(c);
		}
		#endregion

		static public DocumentShortLinkMetadata Meta()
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

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

        #region ColumnNames
		public class ColumnNames
		{ 
            public const string ShortLinkId = "ShortLinkId";
            public const string DocumentId = "DocumentId";
            public const string ShareToken = "ShareToken";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
            public const string ShortLinkId = "ShortLinkId";
            public const string DocumentId = "DocumentId";
            public const string ShareToken = "ShareToken";
		}
		#endregion

		/// <summary>
		/// The delegate registered under mapName builds or returns the cached map; a name that was
		/// never registered makes the Dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		static private DocumentShortLinkMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Runs once, from the _esDefault initializer. Under a lock it creates the shared instance
		/// and the delegate table, registers "esDefault" and builds that map at once.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			lock (typeof(DocumentShortLinkMetadata))
			{
				if (DocumentShortLinkMetadata.mapDelegates == null)
				{
					DocumentShortLinkMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				if (DocumentShortLinkMetadata.meta == null)
				{
					DocumentShortLinkMetadata.meta = new DocumentShortLinkMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// On the first call, builds the type maps, the table name and the stored procedure names,
		/// then caches them under "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				meta.AddTypeMap("ShortLinkId", new esTypeMap("bigint", "System.Int64"));
				meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ShareToken", new esTypeMap("uniqueidentifier", "System.Guid"));			

				meta.Source = "DocumentShortLink";
				meta.Destination = "DocumentShortLink";
				
				meta.spInsert = "proc_DocumentShortLinkInsert";				
				meta.spUpdate = "proc_DocumentShortLinkUpdate";		
				meta.spDelete = "proc_DocumentShortLinkDelete";
				meta.spLoadAll = "proc_DocumentShortLinkLoadAll";
				meta.spLoadByPrimaryKey = "proc_DocumentShortLinkLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		/// <summary>
		/// Declared after meta and mapDelegates, so registration fills those fields and no later
		/// initializer resets them.
		/// </summary>
		static private int _esDefault = DocumentShortLinkMetadata.RegisterDelegateesDefault();
	}
}
