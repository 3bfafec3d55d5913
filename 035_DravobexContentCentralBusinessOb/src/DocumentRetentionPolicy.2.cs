/*
 * Provides the EntitySpaces data layer for the DocumentRetentionPolicy table through four types: a
 * typed collection base, an entity base, a query base and the table metadata. The entity and the
 * collection each attach to a query through InitQuery. InitQuery points the query's load callback
 * at their own OnQueryLoaded and hands over their connection, so query.Load() fills the caller.
 * Typed properties read and write the row through esEntity's GetSystem/SetSystem helpers and raise
 * PropertyChanged when the setter reports a change. The nested esStrings view converts each column
 * to and from text. Column types, defaults and stored procedure names come from
 * DocumentRetentionPolicyMetadata, built once during its type initialization.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Security.Principal;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;


////// Encapsulates the 'DocumentRetentionPolicy' table

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection base that narrows the untyped esEntityCollection members to
	/// DocumentRetentionPolicy with as casts, so an element of another type comes back as null
	/// rather than throwing.
	/// </summary>
	[Serializable]
	abstract public class esDocumentRetentionPolicyCollection : esEntityCollection
	{
		public esDocumentRetentionPolicyCollection()
		{
		}

        protected override string GetCollectionName()
        {
            return "DocumentRetentionPolicyCollection";
        }

		#region Query Logic
		/// <summary>
		/// Routes the DataTable a query loads into this collection's OnQueryLoaded and gives the
		/// query the collection's connection, so the query runs with the same connection settings
		/// as the collection.
		/// </summary>
		protected void InitQuery(esDocumentRetentionPolicyQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}	

		/// <summary>
		/// Fills the collection from the loaded table and returns true only when at least one row
		/// is present; an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
			return this.RowCount > 0;
		}
		
		/// <summary>
		/// A query of any type other than esDocumentRetentionPolicyQuery becomes null through the
		/// as cast, and InitQuery then throws NullReferenceException on it.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			InitQuery(query as esDocumentRetentionPolicyQuery);
		}
		
		#endregion

		virtual public DocumentRetentionPolicy DetachEntity(DocumentRetentionPolicy entity)
		{
			return base.DetachEntity(entity) as DocumentRetentionPolicy;
		}
		
		virtual public DocumentRetentionPolicy AttachEntity(DocumentRetentionPolicy entity)
		{
			return base.AttachEntity(entity) as DocumentRetentionPolicy;
		}
		
		/// <summary>
		/// Accepts only a DocumentRetentionPolicyCollection, so collections of another entity type
		/// are rejected at compile time.
		/// </summary>
		virtual public void Combine(DocumentRetentionPolicyCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocumentRetentionPolicy this[int index]
		{
			get
			{
				return base[index] as DocumentRetentionPolicy;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocumentRetentionPolicy);
		}
	}

	/// <summary>
	/// Entity base holding a single DocumentRetentionPolicy row; OnQueryLoaded throws if a load
	/// returns more than one.
	/// </summary>
	[Serializable]
	abstract public class esDocumentRetentionPolicy : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Re-exposes the metadata's column name constants on the entity type.
		/// </summary>
		public class ColumnNames : DocumentRetentionPolicyMetadata.ColumnNames { }

	    /// <summary>
	    /// Returns null in this base. LoadByPrimaryKeyDynamic calls Where on the result, so a
	    /// subclass has to override this with a real query before dynamic SQL loading can work.
	    /// </summary>
	    protected virtual esDocumentRetentionPolicyQuery GetDynamicQuery()
        {
			return null;
        }

		public esDocumentRetentionPolicy()
		{
		}
		
		public esDocumentRetentionPolicy(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Chooses the path from the connection's SqlAccessType: DynamicSQL builds a WHERE clause,
		/// and any other value calls the primary-key stored procedure. The result of the chosen
		/// load is returned unchanged.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid documentId)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(documentId); 
			else
				return this.LoadByPrimaryKeyStoredProcedure(documentId);
		}

		/// <summary>
		/// Same choice, except the caller's sqlAccessType decides for this one call and the
		/// connection setting is ignored.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(documentId); 
			else
				return this.LoadByPrimaryKeyStoredProcedure(documentId);
		}
		
		/// <summary>
		/// Filters on DocumentId equal to the given key and returns Load's result as is.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid documentId)
		{
			esDocumentRetentionPolicyQuery query = this.GetDynamicQuery();
			query.Where(query.DocumentId == documentId);
			return query.Load();
		}

		/// <summary>
		/// Sends the key as a parameter named "DocumentId" to the procedure named in
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentId)
		{
			
			esParameters parms = new esParameters();
			parms.Add("DocumentId",documentId);

			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached; each typed setter passes the
        /// PropertyNames constant of the property it changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

		#endregion
		
		/// <summary>
		/// Applies entries one by one through SetProperty in the dictionary's key order. A
		/// non-string key fails the foreach cast with InvalidCastException, and an unknown name
		/// stops the loop with SetProperty's exception, leaving earlier entries already applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a new row first if the entity has none. A name known to the metadata is routed
		/// by value type; a name found only as a DataTable column is written raw; any other name
		/// throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null values and strings go through the str view, which parses text. For example,
				// SetProperty("PeriodMultiplier", "12") ends as PeriodMultiplier = 12, while null
				// or "" clears the value to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "DomainUserName": this.str.DomainUserName = (string)value; break;							
						case "Disabled": this.str.Disabled = (string)value; break;							
						case "PeriodBase": this.str.PeriodBase = (string)value; break;							
						case "PeriodMultiplier": this.str.PeriodMultiplier = (string)value; break;							
						case "PeriodDescription": this.str.PeriodDescription = (string)value; break;							
					}
				}
				else
				{
					// Non-string values are assigned only when their runtime type matches the
					// column exactly, and are otherwise dropped without error. An int 5 for
					// PeriodBase is ignored because it is not a Decimal. DomainUserName and
					// PeriodDescription have no case here, so non-string values for them are
					// dropped as well.
					switch (name)
					{
						case "DocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						
						case "Disabled":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Disabled = (System.Boolean?)value;
							break;
						
						case "PeriodBase":
						
							if (value == null || value.GetType().ToString() == "System.Decimal")
								this.PeriodBase = (System.Decimal?)value;
							break;
						
						case "PeriodMultiplier":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.PeriodMultiplier = (System.Int32?)value;
							break;
						

						default:
							break;
						}
					}
				}
				else if (this.Row.Table.Columns.Contains(name))
				{
					// A column present in the DataTable but absent from the metadata is written
					// directly, with no type conversion or PropertyChanged event.
					this.Row[name] = value;
				}
				else
				{
					// Reached when the name is neither a metadata property nor a column of the
					// row's table.
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		

		/// <summary>
		/// Maps to DocumentRetentionPolicy.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(DocumentRetentionPolicyMetadata.ColumnNames.DocumentId);
			}
			
			// Raises PropertyChanged only when SetSystemGuid returns true; each of the six typed
			// setters in this class follows the same pattern.
			set
			{
				if(base.SetSystemGuid(DocumentRetentionPolicyMetadata.ColumnNames.DocumentId, value))
					OnPropertyChanged(DocumentRetentionPolicyMetadata.PropertyNames.DocumentId);
			}
		}
		
		/// <summary>
		/// Maps to DocumentRetentionPolicy.DomainUserName
		/// </summary>
		virtual public System.String DomainUserName
		{
			get
			{
				return base.GetSystemString(DocumentRetentionPolicyMetadata.ColumnNames.DomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentRetentionPolicyMetadata.ColumnNames.DomainUserName, value))
					OnPropertyChanged(DocumentRetentionPolicyMetadata.PropertyNames.DomainUserName);
			}
		}
		
		/// <summary>
		/// Maps to DocumentRetentionPolicy.Disabled
		/// </summary>
		virtual public System.Boolean? Disabled
		{
			get
			{
				return base.GetSystemBoolean(DocumentRetentionPolicyMetadata.ColumnNames.Disabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentRetentionPolicyMetadata.ColumnNames.Disabled, value))
					OnPropertyChanged(DocumentRetentionPolicyMetadata.PropertyNames.Disabled);
			}
		}
		
		/// <summary>
		/// Maps to DocumentRetentionPolicy.PeriodBase
		/// </summary>
		virtual public System.Decimal? PeriodBase
		{
			get
			{
				return base.GetSystemDecimal(DocumentRetentionPolicyMetadata.ColumnNames.PeriodBase);
			}
			
			set
			{
				if(base.SetSystemDecimal(DocumentRetentionPolicyMetadata.ColumnNames.PeriodBase, value))
					OnPropertyChanged(DocumentRetentionPolicyMetadata.PropertyNames.PeriodBase);
			}
		}
		
		/// <summary>
		/// Maps to DocumentRetentionPolicy.PeriodMultiplier
		/// </summary>
		virtual public System.Int32? PeriodMultiplier
		{
			get
			{
				return base.GetSystemInt32(DocumentRetentionPolicyMetadata.ColumnNames.PeriodMultiplier);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentRetentionPolicyMetadata.ColumnNames.PeriodMultiplier, value))
					OnPropertyChanged(DocumentRetentionPolicyMetadata.PropertyNames.PeriodMultiplier);
			}
		}
		
		/// <summary>
		/// Maps to DocumentRetentionPolicy.PeriodDescription
		/// </summary>
		virtual public System.String PeriodDescription
		{
			get
			{
				return base.GetSystemString(DocumentRetentionPolicyMetadata.ColumnNames.PeriodDescription);
			}
			
			set
			{
				if(base.SetSystemString(DocumentRetentionPolicyMetadata.ColumnNames.PeriodDescription, value))
					OnPropertyChanged(DocumentRetentionPolicyMetadata.PropertyNames.PeriodDescription);
			}
		}
		
		/// <summary>
		/// Creates the string view on first use and reuses it afterwards; BrowsableAttribute(false)
		/// keeps it out of property grids.
		/// </summary>
		[BrowsableAttribute(false)]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		/// <summary>
		/// NonSerialized, so after deserialization the field is null and str builds a fresh view
		/// over the deserialized entity.
		/// </summary>
		[System.NonSerialized]
		private esStrings esstrings = null;
		
		
		#region InitQuery
		/// <summary>
		/// Entity counterpart of the collection's InitQuery: it takes the connection through
		/// IEntity and routes loaded rows to the entity's own OnQueryLoaded.
		/// </summary>
		protected void InitQuery(esDocumentRetentionPolicyQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}	

		[System.Diagnostics.DebuggerNonUserCode]		
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentRetentionPolicy can only hold one record of data");
			}
			return val;
		}
		#endregion
		
		/// <summary>
		/// Text view over one entity. Each getter returns "" for null and otherwise
		/// Convert.ToString of the value. Each setter maps null or "" to null and otherwise parses
		/// the text before assigning through the typed property, so change notification still
		/// happens.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocumentRetentionPolicy entity)
			{
				this.entity = entity;
			}
			

			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				// new Guid(value) throws FormatException for text that is not a GUID, such as
				// "abc".
				set
				{
					if(value == null || value.Length == 0)
						entity.DocumentId = null;
					else
						entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String DomainUserName
			{
				get
				{
					System.String data = entity.DomainUserName;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.DomainUserName = null;
					else
						entity.DomainUserName = System.Convert.ToString(value);
				}
			}
			
			public System.String Disabled
			{
				get
				{
					System.Boolean? data = entity.Disabled;
					if (data == null) return string.Empty;
					// A boxed bool converts to "True" or "False".
					return System.Convert.ToString(data);
				}
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case and throws
					// FormatException for text such as "1" or "yes".
					if(value == null || value.Length == 0)
						entity.Disabled = null;
					else
						entity.Disabled = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String PeriodBase
			{
				get
				{
					System.Decimal? data = entity.PeriodBase;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					// Convert.ToDecimal parses with the current culture, so "1.5" reads as 1.5
					// only where the decimal separator is a dot; the getter formats with the same
					// culture.
					if(value == null || value.Length == 0)
						entity.PeriodBase = null;
					else
						entity.PeriodBase = System.Convert.ToDecimal(value);
				}
			}
			
			public System.String PeriodMultiplier
			{
				get
				{
					System.Int32? data = entity.PeriodMultiplier;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					// "12" becomes 12; non-numeric text throws FormatException, and text beyond
					// the Int32 range throws OverflowException.
					if(value == null || value.Length == 0)
						entity.PeriodMultiplier = null;
					else
						entity.PeriodMultiplier = System.Convert.ToInt32(value);
				}
			}
			
			public System.String PeriodDescription
			{
				get
				{
					System.String data = entity.PeriodDescription;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.PeriodDescription = null;
					else
						entity.PeriodDescription = System.Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// The entity whose typed properties every getter and setter of this view delegates to.
			/// </summary>
			private esDocumentRetentionPolicy entity;
		}
	}
	
	/// <summary>
	/// Query base: Meta returns the shared metadata. Each column property builds a new esQueryItem
	/// bound to this query with the column name and system type, so an expression such as
	/// query.DocumentId == documentId can be passed to Where.
	/// </summary>
	[Serializable]
	abstract public class esDocumentRetentionPolicyQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocumentRetentionPolicyMetadata.Meta();
			}
		}
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, DocumentRetentionPolicyMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DomainUserName
		{
			get
			{
				return new esQueryItem(this, DocumentRetentionPolicyMetadata.ColumnNames.DomainUserName, esSystemType.String);
			}
		} 
		
		public esQueryItem Disabled
		{
			get
			{
				return new esQueryItem(this, DocumentRetentionPolicyMetadata.ColumnNames.Disabled, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem PeriodBase
		{
			get
			{
				return new esQueryItem(this, DocumentRetentionPolicyMetadata.ColumnNames.PeriodBase, esSystemType.Decimal);
			}
		} 
		
		public esQueryItem PeriodMultiplier
		{
			get
			{
				return new esQueryItem(this, DocumentRetentionPolicyMetadata.ColumnNames.PeriodMultiplier, esSystemType.Int32);
			}
		} 
		
		public esQueryItem PeriodDescription
		{
			get
			{
				return new esQueryItem(this, DocumentRetentionPolicyMetadata.ColumnNames.PeriodDescription, esSystemType.String);
			}
		} 
		
	}
	
	/// <summary>
	/// Metadata for the DocumentRetentionPolicy table, created once by RegisterDelegateesDefault
	/// during type initialization and returned by Meta().
	/// </summary>
	[Serializable]
	public class DocumentRetentionPolicyMetadata : esMetadata, IMetadata
	{	
		static private DocumentRetentionPolicyMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;

        #region Protected Constructor
		
        protected DocumentRetentionPolicyMetadata()
        {
            _columns = new esColumnMetadataCollection();
            esColumnMetadata c;
            
            c = new esColumnMetadata(DocumentRetentionPolicyMetadata.ColumnNames.DocumentId, 0, typeof(System.Guid), esSystemType.Guid);
            c.PropertyName = DocumentRetentionPolicyMetadata.PropertyNames.DocumentId;
            // DocumentId is the only column marked IsInPrimaryKey, matching the single-argument
            // key used by LoadByPrimaryKey.
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new esColumnMetadata(DocumentRetentionPolicyMetadata.ColumnNames.DomainUserName, 1, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentRetentionPolicyMetadata.PropertyNames.DomainUserName;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            // Default holds the SQL Server default expression as text in its parenthesized form:
            // ('') for the two string columns, ((0)) for Disabled, and ((1)) for PeriodBase and
            // PeriodMultiplier.
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);

            c = new esColumnMetadata(DocumentRetentionPolicyMetadata.ColumnNames.Disabled, 2, typeof(System.Boolean), esSystemType.Boolean);
            c.PropertyName = DocumentRetentionPolicyMetadata.PropertyNames.Disabled;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"((0))";
            _columns.Add(c);

            c = new esColumnMetadata(DocumentRetentionPolicyMetadata.ColumnNames.PeriodBase, 3, typeof(System.Decimal), esSystemType.Decimal);
            c.PropertyName = DocumentRetentionPolicyMetadata.PropertyNames.PeriodBase;
            // Precision 8 with scale 4 leaves four digits before the decimal point and four after,
            // so the largest value is 9999.9999.
            c.NumericPrecision = 8;
            c.NumericScale = 4;
            c.HasDefault = true;
            c.Default = @"((1))";
            _columns.Add(c);

            c = new esColumnMetadata(DocumentRetentionPolicyMetadata.ColumnNames.PeriodMultiplier, 4, typeof(System.Int32), esSystemType.Int32);
            c.PropertyName = DocumentRetentionPolicyMetadata.PropertyNames.PeriodMultiplier;
            c.NumericPrecision = 10;
            c.HasDefault = true;
            c.Default = @"((1))";
            _columns.Add(c);

            c = new esColumnMetadata(DocumentRetentionPolicyMetadata.ColumnNames.PeriodDescription, 5, typeof(System.String), esSystemType.String);
            c.PropertyName = DocumentRetentionPolicyMetadata.PropertyNames.PeriodDescription;
            c.CharacterMaxLength = 50;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = @"('')";
            _columns.Add(c);
			
		}	
        #endregion
		
        static public DocumentRetentionPolicyMetadata Meta()
        {
            return meta;
        }	
        public Guid DataID 
		{ 
			get { return _dataID; } 
		}

		public bool MultiProviderMode 
		{
			get { return false; }
		}
        
		public esColumnMetadataCollection Columns 
		{	
			get { return _columns; }
		}

		#region ColumnNames
		public class ColumnNames
		{ 
			public const string DocumentId = "DocumentId";
			public const string DomainUserName = "DomainUserName";
			public const string Disabled = "Disabled";
			public const string PeriodBase = "PeriodBase";
			public const string PeriodMultiplier = "PeriodMultiplier";
			public const string PeriodDescription = "PeriodDescription";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string DocumentId = "DocumentId";
			public const string DomainUserName = "DomainUserName";
			public const string Disabled = "Disabled";
			public const string PeriodBase = "PeriodBase";
			public const string PeriodMultiplier = "PeriodMultiplier";
			public const string PeriodDescription = "PeriodDescription";
		}
		#endregion
		
		/// <summary>
		/// An unregistered name throws KeyNotFoundException from the dictionary indexer before the
		/// null check; "esDefault" is the only name registered.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
            MapToMeta mapDelegate = mapDelegates[mapName];

            if (mapDelegate != null)
                return mapDelegate(mapName);
            else
                return null;
		}
		
		#region MAP esDefault
        
		/// <summary>
		/// Runs once through the _esDefault initializer under a lock on the type object. It creates
		/// the singleton, registers the builder and calls it, so the provider map already exists
		/// when Meta() first returns.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
            lock (typeof(DocumentRetentionPolicyMetadata))
            {
		        if(DocumentRetentionPolicyMetadata.mapDelegates == null)
		        {
			        DocumentRetentionPolicyMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
		        }

		        if(DocumentRetentionPolicyMetadata.meta == null)
		        {
			        DocumentRetentionPolicyMetadata.meta = new DocumentRetentionPolicyMetadata();
		        }

                MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
		        mapDelegates.Add("esDefault", mapDelegate);
                mapDelegate("esDefault");
            }

            return 0;
		}

        private esProviderSpecificMetadata esDefault(string mapName)
        {
            // Builds the map only on the first call, then returns the cached object stored under
            // "esDefault", the same key the only caller passes.
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
                meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DomainUserName", new esTypeMap("nvarchar", "System.String"));
                // The bit column maps to Boolean, and the decimal column to Decimal.
                meta.AddTypeMap("Disabled", new esTypeMap("bit", "System.Boolean"));
                meta.AddTypeMap("PeriodBase", new esTypeMap("decimal", "System.Decimal"));
                meta.AddTypeMap("PeriodMultiplier", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("PeriodDescription", new esTypeMap("nvarchar", "System.String"));			

                meta.Source = "DocumentRetentionPolicy";
                meta.Destination = "DocumentRetentionPolicy";
                
                // Names of the stored procedures used for insert, update, delete, load-all and the
                // load by primary key that LoadByPrimaryKeyStoredProcedure relies on.
                meta.spInsert = "proc_DocumentRetentionPolicyInsert";				
                meta.spUpdate = "proc_DocumentRetentionPolicyUpdate";		
                meta.spDelete = "proc_DocumentRetentionPolicyDelete";
                meta.spLoadAll = "proc_DocumentRetentionPolicyLoadAll";
                meta.spLoadByPrimaryKey = "proc_DocumentRetentionPolicyLoadByPrimaryKey";
                
                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }
		#endregion
		
		/// <summary>
		/// Triggers registration when the type is initialized; the stored 0 is not read anywhere in
		/// this type.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
