/*
 * Maps one row of the SystemField table to a strongly typed entity, with a matching query class
 * and a metadata class that describes its columns and provider mapping. LoadByPrimaryKey fills the
 * entity either through a dynamic query or through a stored procedure. On the dynamic path,
 * OnQueryLoaded receives the result table once the query has been wired up through InitQuery.
 * Typed properties read and write row columns through base helpers and raise PropertyChanged only
 * when a helper reports a change. The nested esStrings class offers a string view of the same
 * columns, and SetProperty uses it to parse string input. SystemFieldMetadata is built once, by a
 * static field initializer, and then shared by the entity and the query classes.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSystemField : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{		
		/// <summary>
		/// Holds an ApprovalProcess object tied to this row. The ApprovalProcessId setter sets it
		/// back to null whenever the id actually changes, so it cannot stay paired with an old key.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;

		/// <summary>
		/// Holds a PacketTemplate object tied to this row. The PacketTemplateId setter sets it back
		/// to null whenever that id actually changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal PacketTemplate _UpToPacketTemplateByPacketTemplateId;

		/// <summary>
		/// Not serialized, so it is null after deserialization; the str getter creates it again on
		/// first use.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// This base version returns null. LoadByPrimaryKeyDynamic uses whatever it returns
		/// directly, so the dynamic load path needs an override that supplies a real query.
		/// </summary>
		virtual protected esSystemFieldQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public esSystemField()
		{
		}

		/// <summary>
		/// Constructor used by the row factory methods.
		/// </summary>
		/// <param name="row"></param>
		public esSystemField(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Loads a single row from the database.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			// The connection's access type picks the path. Any value other than DynamicSQL falls
			// through to the stored procedure path.
			if(base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads a single row from the database.
		/// </summary>
		/// <param name="sqlAccessType"></param>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same as the overload above, but the caller's access type overrides the connection
			// setting.
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads a single row from the database using a ad hoc SQL statement.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSystemFieldQuery query = this.GetDynamicQuery();
			// Restricts the query to the single primary key value, so a successful load yields at
			// most one row.
			query.Where(query.Id == id);
			// When the query has been set up through InitQuery, the loaded table is handed to
			// OnQueryLoaded, which throws if more than one row comes back.
			return query.Load();
		}

		/// <summary>
		/// Loads a single row from the database using a stored procedure.
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false otherwise.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the stored procedure's parameter name. The
			// procedure name comes from the provider metadata, which esDefault fills with
			// proc_SystemFieldLoadByPrimaryKey.
			parms.Add("Id", id);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region Properties
	
        /// <summary>
        /// Occurs when a new property value is being set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        protected void OnPropertyChanged(String propertyName)
        {
            // Copies the delegate to a local first, so a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		
		/// <summary>
		/// Set the value for the specified property.
		/// </summary>
		/// <param name="values">An IDictionary instance containing the properties to set.</param>
		public override void SetProperties(IDictionary values)
		{
			// Keys are applied one at a time, in enumeration order. A non-string key fails the
			// foreach cast, and an unknown name throws inside SetProperty after the earlier keys
			// have already been written.
			foreach(string key in values.Keys)
			{
				this.SetProperty(key, values[key]);
			}
		}

		/// <summary>
		/// Set the specified parameter.
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">The new value of the property to set.</param>
		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so the property setters and the Row.Table check below always
			// have a row to work on.
			if(this.Row == null) this.AddNew();

            // The lookup is by property name, not column name. The two happen to be identical for
            // every column here.
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if(col != null)
			{
				// Null and string values go through the str wrappers, which parse text. For
				// example, "42" for FieldOrder becomes 42 via Convert.ToInt32, and null clears the
				// column. Because null always takes this branch, the null checks in the typed
				// switch below can never be true.
				if(value == null || value.GetType().ToString() == "System.String") 
				{
					// Use the strongly typed property
					switch (name)
					{				
						// Name and FieldType appear only in this string switch. A non-string value
						// for either reaches the default case below and is ignored without error.
						case "Id":					str.Id = (string)value; break;							
						case "Name":					str.Name = (string)value; break;							
						case "FieldType":					str.FieldType = (string)value; break;							
						case "AllowUserAccess":					str.AllowUserAccess = (string)value; break;							
						case "AllowSearch":					str.AllowSearch = (string)value; break;							
						case "ApprovalProcessId":					str.ApprovalProcessId = (string)value; break;							
						case "FieldOrder":					str.FieldOrder = (string)value; break;							
						case "PacketTemplateId":					str.PacketTemplateId = (string)value; break;							
                        default:
                            break;
					}
				}
				else
				{
					// The typed branch needs the exact runtime type. For example, a long 5 for
					// FieldOrder reports "System.Int64", so nothing is set and no error is raised.
					switch (name)
					{
					
						case "Id":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "AllowUserAccess":

							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowUserAccess = (System.Boolean?)value;
							break;
							
						case "AllowSearch":

							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowSearch = (System.Boolean?)value;
							break;
							
						case "ApprovalProcessId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessId = (System.Guid?)value;
							break;
							
						case "FieldOrder":

							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Int32?)value;
							break;
							
						case "PacketTemplateId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						
						default:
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
				// Reached only when the name matches neither the metadata nor a column in the
				// row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}


		/// <summary>
		/// Id
		/// </summary>
		virtual public System.Guid? Id
		{
            get
            {
                // Reads the column through the base helper, which returns a nullable Guid, so a
                // database null comes back as null.
                return base.GetSystemGuid(SystemFieldMetadata.ColumnNames.Id);
            }

			set
			{
                // The event is raised only when the helper returns true, so a write it reports as
                // no change raises nothing.
                if (base.SetSystemGuid(SystemFieldMetadata.ColumnNames.Id, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.Id));
                    }
                }
			}
		}		
		
		/// <summary>
		/// Name
		/// </summary>
		virtual public System.String Name
		{
            get
            {
                // Reads the Name column, which the metadata limits to 50 characters and marks
                // nullable.
                return base.GetSystemString(SystemFieldMetadata.ColumnNames.Name);
            }

			set
			{
                if (base.SetSystemString(SystemFieldMetadata.ColumnNames.Name, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.Name));
                    }
                }
			}
		}		
		
		/// <summary>
		/// FieldType
		/// </summary>
		virtual public System.String FieldType
		{
            get
            {
                // Reads the FieldType column, whose database default is an empty string.
                return base.GetSystemString(SystemFieldMetadata.ColumnNames.FieldType);
            }

			set
			{
                if (base.SetSystemString(SystemFieldMetadata.ColumnNames.FieldType, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.FieldType));
                    }
                }
			}
		}		
		
		/// <summary>
		/// AllowUserAccess
		/// </summary>
		virtual public System.Boolean? AllowUserAccess
		{
            get
            {
                // Reads the AllowUserAccess bit column as a nullable Boolean.
                return base.GetSystemBoolean(SystemFieldMetadata.ColumnNames.AllowUserAccess);
            }

			set
			{
                if (base.SetSystemBoolean(SystemFieldMetadata.ColumnNames.AllowUserAccess, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.AllowUserAccess));
                    }
                }
			}
		}		
		
		/// <summary>
		/// AllowSearch
		/// </summary>
		virtual public System.Boolean? AllowSearch
		{
            get
            {
                return base.GetSystemBoolean(SystemFieldMetadata.ColumnNames.AllowSearch);
            }

			set
			{
                if (base.SetSystemBoolean(SystemFieldMetadata.ColumnNames.AllowSearch, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.AllowSearch));
                    }
                }
			}
		}

		/// <summary>
		/// ApprovalProcessId
		/// </summary>
		virtual public System.Guid? ApprovalProcessId
		{
            get
            {
                return base.GetSystemGuid(SystemFieldMetadata.ColumnNames.ApprovalProcessId);
            }

			set
			{
                if (base.SetSystemGuid(SystemFieldMetadata.ColumnNames.ApprovalProcessId, value))
                {
					// Clears the related object before any notification, so a handler reacting to
					// either event sees the stale ApprovalProcess gone. Two events follow: first
					// for the related property name, then for ApprovalProcessId.
					this._UpToApprovalProcessByApprovalProcessId = null;
                    this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
                    
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.ApprovalProcessId));
                    }
                }
			}
		}		
		
		/// <summary>
		/// FieldOrder
		/// </summary>
		virtual public System.Int32? FieldOrder
		{
            get
            {
                // Reads FieldOrder as a nullable Int32. The database default is 0, but an unsaved
                // new row can still return null here.
                return base.GetSystemInt32(SystemFieldMetadata.ColumnNames.FieldOrder);
            }

			set
			{
                if (base.SetSystemInt32(SystemFieldMetadata.ColumnNames.FieldOrder, value))
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.FieldOrder));
                    }
                }
			}
		}

		/// <summary>
		/// PacketTemplateId
		/// </summary>
		virtual public System.Guid? PacketTemplateId
		{
            get
            {
                return base.GetSystemGuid(SystemFieldMetadata.ColumnNames.PacketTemplateId);
            }

			set
			{
                if (base.SetSystemGuid(SystemFieldMetadata.ColumnNames.PacketTemplateId, value))
                {
					// Same pattern as ApprovalProcessId: the cached PacketTemplate is dropped and
					// two PropertyChanged events are raised.
					this._UpToPacketTemplateByPacketTemplateId = null;
                    this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
                    
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(SystemFieldMetadata.ColumnNames.PacketTemplateId));
                    }
                }
			}
		}		
		#endregion
		
		#region String Properties

		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created lazily and kept, so repeated str access returns the same wrapper bound
				// to this entity.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		/// <summary>
		/// String view of each column. Getters return an empty string for null, and setters turn
		/// null or empty input into null before calling the typed property, so change events still
		/// fire.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esSystemField entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A boxed Guid converts in the standard hyphenated 36-character form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
		
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty string is stored as null, so "" cannot be written through this
					// view. Reading null back then gives "", so the round trip is stable.
					if(value == null || value.Length == 0) 
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
				}
			}
			
		
			public System.String FieldType
			{
				get
				{
					System.String data = entity.FieldType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldType = null;
					else
						entity.FieldType = System.Convert.ToString(value);
				}
			}
			
		
			public System.String AllowUserAccess
			{
				get
				{
					System.Boolean? data = entity.AllowUserAccess;
					// Booleans convert to "True" or "False".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowUserAccess = null;
					else
						entity.AllowUserAccess = System.Convert.ToBoolean(value);
				}
			}
			
		
			public System.String AllowSearch
			{
				get
				{
					System.Boolean? data = entity.AllowSearch;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowSearch = null;
					else
						entity.AllowSearch = System.Convert.ToBoolean(value);
				}
			}
			
		
			public System.String ApprovalProcessId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalProcessId = null;
					else
						entity.ApprovalProcessId = new System.Guid(value);
				}
			}
			
		
			public System.String FieldOrder
			{
				get
				{
					System.Int32? data = entity.FieldOrder;
					// The number is formatted with the current culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldOrder = null;
					else
						entity.FieldOrder = System.Convert.ToInt32(value);
				}
			}
			
		
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.PacketTemplateId = null;
					else
						entity.PacketTemplateId = new System.Guid(value);
				}
			}
			

			/// <summary>
			/// Back-reference to the owning entity. Every getter and setter above reads or writes
			/// through it.
			/// </summary>
			private esSystemField entity;
		}
		#endregion

		#region OnQuerySelect Method
		/// <summary>
		/// Hooks the query's load handler and connection to this entity.
		/// </summary>
		/// <param name="query">The query to initialize.</param>
		protected void InitQuery(esSystemFieldQuery query)
		{	
			// Routes the query's load result into this entity's OnQueryLoaded, and makes the query
			// use this entity's connection.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		#region Private Method OnQueryLoaded
		/// <summary>
		/// Called after a Dynamic Query uses the PopulateDelegate property of a Query.
		/// </summary>
		/// <param name="table">A <see cref="System.Data.DataTable"/> that is the result of a query.</param>
		/// <returns>True if the method has been handled.</returns>
        [DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates the entity first and checks the row count afterwards. When more than one
			// row arrives, the exception is thrown after the data has already been loaded into the
			// entity.
			bool retVal = this.PopulateEntity(table);
			
			if(this.RowCount > 1)
			{
				throw new Exception("esSystemField can only hold one record of data");
			}
			return retVal;
		}

		#endregion
		
		#endregion
	}
	
	[Serializable]
	abstract public class esSystemFieldQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				// Every query instance shares the single metadata object built by the static
				// initializer.
				return SystemFieldMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get
			{
				// Each access builds a new query item bound to this query, tagged with the column
				// name and its system type.
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.Name, esSystemType.String);
			}
		}
		
		public esQueryItem FieldType
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.FieldType, esSystemType.String);
			}
		}
		
		public esQueryItem AllowUserAccess
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.AllowUserAccess, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowSearch
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.AllowSearch, esSystemType.Boolean);
			}
		}
		
		public esQueryItem ApprovalProcessId
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.ApprovalProcessId, esSystemType.Guid);
			}
		}
		
		public esQueryItem FieldOrder
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.FieldOrder, esSystemType.Int32);
			}
		}
		
		public esQueryItem PacketTemplateId
		{
			get
			{
				return new esQueryItem(this, SystemFieldMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid);
			}
		}
		
	}
	
	#region SystemFieldMetadata

    /// <summary>
    /// Represents the metadata properties for SystemField implementation in SQL Server Database.  This class may be inherited.
    /// </summary>
	[Serializable]
	public class SystemFieldMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

        /// <summary>
        /// Wires up the metadata for SystemField SQL Server Database Implementation.
        /// </summary>
		protected SystemFieldMetadata()
		{
			// Each column is added with its ordinal, 0 through 7, and a property name.
			// Columns.FindByPropertyName in SetProperty searches this collection.
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.Id;					
			// Id is the only primary key column, and the database default newid() supplies it when
			// none is given.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.Name, 1, typeof(System.String), esSystemType.String);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.Name;					
			// Name is limited to 50 characters and is nullable.
			c.CharacterMaxLength = 50;			
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.FieldType, 2, typeof(System.String), esSystemType.String);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.FieldType;					
			c.CharacterMaxLength = 50;			
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// FieldType has an empty-string database default, while the str setter turns "" into
			// null.
			c.Default = @"('')";
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.AllowUserAccess, 3, typeof(System.Boolean), esSystemType.Boolean);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.AllowUserAccess;					
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// Both bit columns default to 0, that is false, in the database.
			c.Default = @"((0))";
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.AllowSearch, 4, typeof(System.Boolean), esSystemType.Boolean);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.AllowSearch;					
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.ApprovalProcessId, 5, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.ApprovalProcessId;					
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.FieldOrder, 6, typeof(System.Int32), esSystemType.Int32);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.FieldOrder;					
			// FieldOrder is the only column with a numeric precision above zero: 10 digits for a
			// SQL int.
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
			

			c = new esColumnMetadata(SystemFieldMetadata.ColumnNames.PacketTemplateId, 7, typeof(System.Guid), esSystemType.Guid);			
			c.PropertyName = SystemFieldMetadata.PropertyNames.PacketTemplateId;					
			c.NumericPrecision = 0;		
			c.IsNullable = true;
			_columns.Add(c);
			
		}
		#endregion
	
		static public SystemFieldMetadata Meta()
		{
			// Returns the instance created in RegisterDelegateesDefault, which the static field
			// _esDefault runs when the type is initialized.
			return meta;
		}
		
	
		#region MapToMeta Delegate
		static int RegisterDelegateesDefault()
		{
			// The lock on the type object serializes registration. Dictionary.Add would throw if
			// "esDefault" were ever registered twice.
			lock (typeof(SystemFieldMetadata))
			{
				if(SystemFieldMetadata.mapDelegates == null)
				{
					SystemFieldMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(SystemFieldMetadata.meta == null)
				{
					SystemFieldMetadata.meta = new SystemFieldMetadata();
				}
				
				MapToMeta mapMethod = new MapToMeta(SystemFieldMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Invokes the map once right away, so the provider metadata is built eagerly
				// instead of on first lookup.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{	
			// The check uses mapName, but the result is stored and returned under the fixed key
			// "esDefault". Since "esDefault" is the only registered name, the two always agree.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				// Each entry pairs a column with its SQL Server type and the .NET type it reads
				// into.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));				
				meta.AddTypeMap("FieldType", new esTypeMap("nvarchar", "System.String"));				
				meta.AddTypeMap("AllowUserAccess", new esTypeMap("bit", "System.Boolean"));				
				meta.AddTypeMap("AllowSearch", new esTypeMap("bit", "System.Boolean"));				
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				meta.AddTypeMap("FieldOrder", new esTypeMap("int", "System.Int32"));				
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				
				// Both reads and writes target the SystemField table.
				meta.Source = "SystemField";
				meta.Destination = "SystemField";
				
				// These stored procedure names are used whenever the stored procedure access path
				// is chosen. LoadByPrimaryKeyStoredProcedure uses spLoadByPrimaryKey.
				meta.spInsert = "proc_SystemFieldInsert";				
				meta.spUpdate = "proc_SystemFieldUpdate";		
				meta.spDelete = "proc_SystemFieldDelete";
				meta.spLoadAll = "proc_SystemFieldLoadAll";
				meta.spLoadByPrimaryKey = "proc_SystemFieldLoadByPrimaryKey";
			
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}

		#endregion

		/// <summary>
		/// Holds the database column names. The typed property getters and setters pass these to
		/// the base helpers.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";public const string Name = "Name";public const string FieldType = "FieldType";public const string AllowUserAccess = "AllowUserAccess";public const string AllowSearch = "AllowSearch";public const string ApprovalProcessId = "ApprovalProcessId";public const string FieldOrder = "FieldOrder";public const string PacketTemplateId = "PacketTemplateId";
		}		
		
		public class PropertyNames
		{
			/// <summary>
			/// Holds the property names, identical to the column names here. SetProperty's switch
			/// cases and FindByPropertyName match against these.
			/// </summary>
			public const string Id = "Id";public const string Name = "Name";public const string FieldType = "FieldType";public const string AllowUserAccess = "AllowUserAccess";public const string AllowSearch = "AllowSearch";public const string ApprovalProcessId = "ApprovalProcessId";public const string FieldOrder = "FieldOrder";public const string PacketTemplateId = "PacketTemplateId";
		}		
		#region ColumnProperties

		public System.Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			// Always false, so only the single "esDefault" provider map is used.
			get { return false; }
		}
        public esColumnMetadataCollection Columns
        {
            get	{ return base._columns; }
        }
		#endregion
		
		static private SystemFieldMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// This initializer performs the whole metadata registration, so Meta() and
		/// GetProviderMetadata depend on it having run.
		/// </summary>
		static private int _esDefault = SystemFieldMetadata.RegisterDelegateesDefault();

		#region Interfaces
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for an unregistered name, so the
			// null branch below is reached only if a null delegate had been stored.
			MapToMeta mapMethod = mapDelegates[mapName];
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#endregion		
	}
	#endregion
}
