/*
 * Maps rows of the DocTypeDefaultAdminSearchResultField table (Id, FieldOrder, DocTypeFieldId)
 * onto an EntitySpaces entity, a dynamic query type and a metadata class. The entity loads by
 * primary key in one of two ways: through the query that a derived class's GetDynamicQuery
 * supplies, or through the stored procedure named in the metadata. Its load callback rejects any
 * result with more than one row. The typed and string setters write into the base row and raise
 * PropertyChanged only when the base setter returns true. The metadata class builds its one shared
 * instance and its provider map in a static initializer, and the query type reads its columns from
 * that instance.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeDefaultAdminSearchResultField' table
	/// </summary>

	[Serializable]
	public abstract class esDocTypeDefaultAdminSearchResultField : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached DocTypeField for the DocTypeFieldId foreign key. The DocTypeFieldId setter clears
		/// it whenever the key changes, so it is not kept for the old key.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;

		/// <summary>
		/// Lazily created string view returned by str. It is left out of serialization and rebuilt
		/// by str on the next access after deserialization.
		/// </summary>
		[NonSerialized]
		private esDocTypeDefaultAdminSearchResultField.esStrings esstrings;

		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so the dynamic
		/// load path needs a derived class to override this and supply a query.
		/// </summary>
		protected virtual esDocTypeDefaultAdminSearchResultFieldQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Creates an entity with no row. SetProperty adds one through AddNew on first use.
		/// </summary>
		public esDocTypeDefaultAdminSearchResultField()
		{
		}

		public esDocTypeDefaultAdminSearchResultField(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Loads an entity from the database based upon the fields that make up the Primary Key.
		/// </summary>
		/// <returns>Returns true or false depending upon whether the load succeeded.</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Picks the load path from the connection's access type. DynamicSQL builds a WHERE
			// query, and any other value calls the spLoadByPrimaryKey stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity from the database based upon the fields that make up the Primary Key.
		/// </summary>
		/// <param name="sqlAccessType">An <see cref="esSqlAccessType"/> enum which represent the SQL Access type to be used.</param>
		/// <returns>Returns true or false depending upon whether the load succeeded.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Makes the same choice as the other overload, but the caller's access type takes
			// precedence over the connection setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeDefaultAdminSearchResultFieldQuery query = this.GetDynamicQuery();
			// Filters on the Id primary key column. If more than one row comes back, OnQueryLoaded
			// throws.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The key is passed to the procedure as a parameter named Id.
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		/// <remarks>
		/// Occurs after a value is set on any IEntity property.
		/// </remarks>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, raising the event is a no-op.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

		#endregion

		/// <summary>
		/// Applies each pair through SetProperty in the dictionary's enumeration order. Keys must
		/// be strings. An unknown key throws partway through, and the pairs applied before it stay
		/// applied.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Adds a row first, so a brand-new entity can be set by name.
			if (this.Row == null) this.AddNew();

			// Matches by property name. Names without column metadata fall through to raw columns
			// of the row's table.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str converters, so "" clears the field and
				// other text is parsed. For example, "7" for FieldOrder becomes 7.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;						
						case "FieldOrder": this.str.FieldOrder = (string)value; break;						
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
					}
				}
				else
				{
					// Other values are assigned only when their runtime type matches the column
					// type exactly. For example, 7L for FieldOrder is System.Int64, so it is
					// skipped without error.
					switch (name)
					{
						case "Id":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;

						case "FieldOrder":

							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Nullable<int>)value;
							break;

						case "DocTypeFieldId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Nullable<System.Guid>)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns that exist in the DataTable but not in the metadata are written
				// directly, with no change notification.
				this.Row[name] = value;
			}
			else
			{
				// Names that are neither a mapped property nor a table column are rejected.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		// Attribute Properties

		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The notification fires only when the base setter returns true.
				if(base.SetSystemGuid(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(DocTypeDefaultAdminSearchResultFieldMetadata.PropertyNames.Id);
				}
			}
		}

		public virtual System.Nullable<System.Int32> FieldOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.FieldOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.FieldOrder, value))
				{
					OnPropertyChanged(DocTypeDefaultAdminSearchResultFieldMetadata.PropertyNames.FieldOrder);
				}
			}
		}

		// Foreign Key Properties
		
		public virtual System.Nullable<System.Guid> DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				// On a key change the cached DocTypeField is dropped. Then the navigation property
				// name and DocTypeFieldId are announced, in that order.
				if(base.SetSystemGuid(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged(DocTypeDefaultAdminSearchResultFieldMetadata.PropertyNames.DocTypeFieldId);
				}
			}
		}
		

		#region String Properties

		/// <summary>
		/// Hidden from designers. It is created on first access and reused afterward, bound to this
		/// entity.
		/// </summary>
		[BrowsableAttribute( false )]
		public esDocTypeDefaultAdminSearchResultField.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esDocTypeDefaultAdminSearchResultField.esStrings(this);
				}

				return esstrings;
			}
		}
		#endregion

		#region Query Logic
		/// <summary>
		/// Wires a query to this entity: loaded tables are routed to OnQueryLoaded, and the query
		/// uses this entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeDefaultAdminSearchResultFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;			
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the row-count check, so the data is already loaded when
			// the exception below is thrown.
			bool dataFound = this.PopulateEntity(table);

			// Example: a query that matched two rows leaves RowCount at 2 and throws instead of
			// returning true.
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeDefaultAdminSearchResultField can only hold one record of data");
			}

			return dataFound;
		}
		#endregion


		
		
		/// <summary>
		/// Presents each column as text for binding and for SetProperty's string path. Reads return
		/// "" for null, and writes of null or "" store null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeDefaultAdminSearchResultField entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;

					// Convert.ToString on a Guid gives its standard hyphenated form.
					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// new Guid throws FormatException for text that is not a recognized GUID
						// format.
						entity.Id = new System.Guid(value);					
					}
				}
			}

			public System.String FieldOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FieldOrder;

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FieldOrder = null;
					else
					{
						// Convert.ToInt32 parses decimal text, so "12" becomes 12. Text outside
						// the Int32 range throws OverflowException.
						entity.FieldOrder = Convert.ToInt32(value);					
					}
				}
			}

			public System.String DocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeFieldId;

					return (data != null) ? System.Convert.ToString(data) : System.String.Empty;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
					{
						entity.DocTypeFieldId = new System.Guid(value);					
					}
				}
			}
			private esDocTypeDefaultAdminSearchResultField entity;
		}
	}



	/// <summary>
	/// Column accessors for building dynamic queries against this table. Each getter creates a
	/// fresh esQueryItem bound to this query, so comparisons such as Id == id become WHERE terms.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeDefaultAdminSearchResultFieldQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			get
			{
				// Points every query of this type at the one shared metadata instance.
				return DocTypeDefaultAdminSearchResultFieldMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem FieldOrder
		{
			get
			{
				return new esQueryItem(this, DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.FieldOrder, esSystemType.Int32);
			}
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		}

		protected esDocTypeDefaultAdminSearchResultFieldQuery()
		{
		}		
	}



	/// <summary>
	/// Describes the table's columns and the provider mapping that supplies table and stored
	/// procedure names. One shared instance is created by the static initializer and returned by
	/// Meta().
	/// </summary>
	[Serializable]
	public class DocTypeDefaultAdminSearchResultFieldMetadata : esMetadata, IMetadata
	{
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		/// <summary>
		/// This initializer runs RegisterDelegateesDefault once, when the type is first
		/// initialized. The stored 0 is not read anywhere in this class.
		/// </summary>
		private static int _esDefault = RegisterDelegateesDefault();
		#region ColumnNames

		/// <summary>
		/// Database column names. They equal PropertyNames here, while SetProperty looks columns up
		/// by property name.
		/// </summary>
		public class ColumnNames
        {
			public const string Id = "Id";
			public const string FieldOrder = "FieldOrder";
			public const string DocTypeFieldId = "DocTypeFieldId";		
		}
		#endregion

		#region PropertyNames

		public class PropertyNames
		{
			public const string Id = "Id";
			public const string FieldOrder = "FieldOrder";
			public const string DocTypeFieldId = "DocTypeFieldId";
		}
		#endregion
        private static DocTypeDefaultAdminSearchResultFieldMetadata meta;
        public static DocTypeDefaultAdminSearchResultFieldMetadata Meta()
        {
			return meta;
		}
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Builds the column list with ordinals 0 to 2. Id is the only primary key column.
		/// </summary>
		protected DocTypeDefaultAdminSearchResultFieldMetadata()
		{
			base._columns = new esColumnMetadataCollection();
			esColumnMetadata c;	

			c = new esColumnMetadata(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultAdminSearchResultFieldMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Server-side default: SQL Server's newid() generates the key when none is supplied.
			c.Default = @"(newid())";
			base._columns.Add(c);

			c = new esColumnMetadata(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.FieldOrder, 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = DocTypeDefaultAdminSearchResultFieldMetadata.PropertyNames.FieldOrder;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			// FieldOrder defaults to 0 on the server.
			c.Default = @"((0))";
			base._columns.Add(c);

			// DocTypeFieldId has no default and is not part of the key.
			c = new esColumnMetadata(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = DocTypeDefaultAdminSearchResultFieldMetadata.PropertyNames.DocTypeFieldId;
			c.NumericPrecision = 0;
			base._columns.Add(c);
		}

		#region Properties	

		public bool MultiProviderMode
		{
			get 
			{
				// False, so only the esDefault map is registered and used.
				return false;
			}
		}

		public esColumnMetadataCollection Columns
		{
			get 
			{
				return base._columns; 
			}
		}

		#endregion

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch covers only a null delegate stored under a known
			// name.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

        #region MAP esDefault

        /// <summary>
        /// Creates the dictionary and the shared instance if they are absent, registers esDefault,
        /// and calls it at once so the provider metadata is built before first use.
        /// </summary>
        private static int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(DocTypeDefaultAdminSearchResultFieldMetadata))
            {
                if (DocTypeDefaultAdminSearchResultFieldMetadata.mapDelegates == null)
                {
					DocTypeDefaultAdminSearchResultFieldMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
                }
                if (meta == null)
                {
                    meta = new DocTypeDefaultAdminSearchResultFieldMetadata();
                }
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                // Dictionary.Add throws ArgumentException if esDefault is already registered.
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");

            }
            return 0;
        }


        /// <summary>
        /// Checks for the given map name, but always stores and returns the entry under esDefault,
        /// the only name registered.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


                // Each type map pairs a column with its SQL Server type and its .NET type.
                meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));
                meta.AddTypeMap(@"FieldOrder", new esTypeMap(@"int", @"System.Int32"));
                meta.AddTypeMap(@"DocTypeFieldId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));			



                // Source
                meta.Source = @"DocTypeDefaultAdminSearchResultField";
                // Source and Destination name the same table, so reads and writes both target it.
                meta.Destination = @"DocTypeDefaultAdminSearchResultField";

                // spInsert
                meta.spInsert = @"proc_DocTypeDefaultAdminSearchResultFieldInsert";

                // spUpdate
                meta.spUpdate = @"proc_DocTypeDefaultAdminSearchResultFieldUpdate";

                // spDelete
                meta.spDelete = @"proc_DocTypeDefaultAdminSearchResultFieldDelete";
				// spLoadAll
				meta.spLoadAll = "proc_DocTypeDefaultAdminSearchResultFieldLoadAll";

                // spLoadByPrimaryKey
                meta.spLoadByPrimaryKey = @"proc_DocTypeDefaultAdminSearchResultFieldLoadByPrimaryKey";

				



                // Caching here means the map is built once per metadata instance.
                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }
        #endregion
          	
	}

}
