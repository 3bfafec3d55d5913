/*
 * Defines the data-access layer for one signatory row of a signature session: an abstract entity
 * holding a single record, a query type exposing typed column expressions, and a metadata
 * singleton describing columns and the database mapping. A load by Id goes either through the
 * dynamic query returned by GetDynamicQuery or through a stored procedure. A query bound by
 * InitQuery hands its DataTable to OnQueryLoaded, which copies it into the entity. Property
 * setters write into the underlying row and raise PropertyChanged. The esStrings wrapper converts
 * every column to and from text. The metadata singleton and its esDefault map are built once by a
 * static field initializer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity over one row. ColumnNames re-exposes the metadata constants. The two UpTo fields
	/// cache the related SignatureSession and User, and the SignatureSessionId and UserId setters
	/// clear them whenever the matching key changes.
	/// </summary>
	[Serializable]
	abstract public class esSignatureSessionSignatory : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : SignatureSessionSignatoryMetadata.ColumnNames { }
		#region UpToSignatureSessionBySignatureSessionId - One To One
		[System.CLSCompliant(false)]
		protected internal SignatureSession _UpToSignatureSessionBySignatureSessionId;
		#endregion
		
		#region UpToUserByUserId - One To One
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		#endregion
		
		/// <summary>
		/// Returns null here, yet LoadByPrimaryKeyDynamic calls Where on the result. The dynamic
		/// load path therefore depends on an override that returns a query.
		/// </summary>
		virtual protected esSignatureSessionSignatoryQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esSignatureSessionSignatory()
		{
		}
		
		public esSignatureSessionSignatory(System.Data.DataRow row) : base(row)
		{
		}
		
		#region LoadBy Methods
		
		/// <remark>Auto-generated method.</remark>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The access type configured on the connection picks the path; any value other than
			// DynamicSQL uses the stored procedure.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <remark>Auto-generated method.</remark>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same choice as above, but the caller supplies the access type instead of it being
			// read from the connection.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <remark>Auto-generated method.</remark>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSignatureSessionSignatoryQuery query = this.GetDynamicQuery();
			// Filters on the primary key. Load reports whether a row was found; when the query was
			// bound with InitQuery, its rows reach this entity through OnQueryLoaded.
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <remark>Auto-generated method.</remark>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name Id is passed to the procedure named by spLoadByPrimaryKey in the
			// provider metadata, so the two must agree.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event when a property has been set.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			// Invoking an event that has no subscribers would throw NullReferenceException, so it
			// is checked first.
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region esDefault
		override public void SetProperties(System.Collections.IDictionary values)
		{
			// Each entry is applied through SetProperty in the dictionary's key order. An unknown
			// key throws partway through and leaves the earlier entries already applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}	
		
		override public void SetProperty(string name, object value)
		{
			// A new entity has no row yet, so one is added before any write.
			if (this.Row == null) this.AddNew();
			
			// Metadata is searched by property name. Columns found there get typed conversion;
			// other names fall back to raw row access below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings wrapper, which parses text into
				// the column type. For example, SetProperty("Submitted", "true") sets Submitted to
				// true, while an empty string sets it to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 						
						case "SignatureSessionId": this.str.SignatureSessionId = (string)value; break;
						case "Email": this.str.Email = (string)value; break; 						
						case "Submitted": this.str.Submitted = (string)value; break; 						
						case "SubmitUtc": this.str.SubmitUtc = (string)value; break; 						
						case "UserId": this.str.UserId = (string)value; break; 						
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type is exactly the
					// column type. Anything else is ignored without error, such as an Int32 1 for
					// Submitted or any non-string value for Email, which has no case here.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "SignatureSessionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.SignatureSessionId = (System.Nullable<System.Guid>)value;
							break;
						case "Submitted":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Submitted = (System.Nullable<System.Boolean>)value;
							break;
						case "SubmitUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.SubmitUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
							break;
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column that exists in the DataTable but not in the metadata is written as
				// given, without conversion.
				this.Row[name] = value;
			}
			else
			{
				// A name that is neither in the metadata nor in the table is rejected.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		#region Properties

		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return this.GetSystemGuid("Id");
			}
			
			set
			{
				// The event is raised only when SetSystemGuid returns true; the same pattern holds
				// for every setter below.
				if(this.SetSystemGuid("Id", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> SignatureSessionId
		{
			get
			{
				return this.GetSystemGuid("SignatureSessionId");
			}
			
			set
			{
				if(this.SetSystemGuid("SignatureSessionId", value))
				{
					// A new key no longer matches the cached SignatureSession, so the cache is
					// cleared. Listeners are then told that both the related object and the key
					// changed.
					this._UpToSignatureSessionBySignatureSessionId = null;
					this.OnPropertyChanged("UpToSignatureSessionBySignatureSessionId");
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SignatureSessionId"));
					}
				}
			}
		}
		
		public virtual System.String Email
		{
			get
			{
				return this.GetSystemString("Email");
			}
			
			set
			{
				if(this.SetSystemString("Email", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Email"));
					}
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> Submitted
		{
			get
			{
				return this.GetSystemBoolean("Submitted");
			}
			
			set
			{
				if(this.SetSystemBoolean("Submitted", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Submitted"));
					}
				}
			}
		}
		
		public virtual System.Nullable<System.DateTime> SubmitUtc
		{
			get
			{
				return this.GetSystemDateTime("SubmitUtc");
			}
			
			set
			{
				if(this.SetSystemDateTime("SubmitUtc", value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SubmitUtc"));
					}
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return this.GetSystemGuid("UserId");
			}
			
			set
			{
				if(this.SetSystemGuid("UserId", value))
				{
					// Same invalidation as for SignatureSessionId, applied to the cached User.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
					}
				}
			}
		}
		
		#endregion	
		
		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esSignatureSessionSignatory.esStrings str
		{
			get
			{
				// Created on first use. Because the field is NonSerialized, it is null after
				// deserialization and is rebuilt on the next access.
				if (esstrings == null)
				{
					esstrings = new esSignatureSessionSignatory.esStrings(this);
				}
				return esstrings;
			}
		}
		
		[NonSerialized]
		private esSignatureSessionSignatory.esStrings esstrings;
		
		/// <summary>
		/// Text view of the entity. Getters turn null into String.Empty, and setters turn null or
		/// empty text into null, so an empty string and a missing value come back identical.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esSignatureSessionSignatory entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
			
				set
				{
					// new Guid throws FormatException for text that is not a GUID, and Id is then
					// left unchanged.
					entity.Id = value == null || value.Length == 0 ? (System.Nullable<System.Guid>) null : new System.Guid(value);
				}
			}
			
			public System.String SignatureSessionId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.SignatureSessionId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
			
				set
				{
					entity.SignatureSessionId = value == null || value.Length == 0 ? (System.Nullable<System.Guid>) null : new System.Guid(value);
				}
			}
			
			public System.String Email
			{
				get
				{
					System.String data = entity.Email;
					return data == null ? String.Empty : Convert.ToString(data);
				}
			
				set
				{
					entity.Email = value == null || value.Length == 0 ? (System.String) null : Convert.ToString(value);
				}
			}
			
			public System.String Submitted
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Submitted;
					return data == null ? String.Empty : Convert.ToString(data);
				}
			
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any letter case and throws
					// FormatException for other text such as "1".
					entity.Submitted = value == null || value.Length == 0 ? (System.Nullable<System.Boolean>) null : Convert.ToBoolean(value);
				}
			}
			
			public System.String SubmitUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.SubmitUtc;
					// Formatting here and Convert.ToDateTime in the setter both use the current
					// culture. A value written under one culture may therefore fail to parse, or
					// parse differently, under another.
					return data == null ? String.Empty : Convert.ToString(data);
				}
			
				set
				{
					entity.SubmitUtc = value == null || value.Length == 0 ? (System.Nullable<System.DateTime>) null : Convert.ToDateTime(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
			
				set
				{
					entity.UserId = value == null || value.Length == 0 ? (System.Nullable<System.Guid>) null : new System.Guid(value);
				}
			}
			

			private esSignatureSessionSignatory entity;
		}
		#endregion
		
		#region IHierarchical Members
		/// <summary>
		/// Binds a query to this entity: its loaded table is delivered to OnQueryLoaded, and it
		/// uses the same connection as this entity.
		/// </summary>
		protected void InitQuery(esSignatureSessionSignatoryQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
					
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			// The rows are copied in before this check, so a multi-row result throws after
			// PopulateEntity has already run.
			if (this.RowCount > 1)
			{
				throw new Exception("esSignatureSessionSignatory can only hold one record of data");
			}

			return dataFound;
		}	
		#endregion
	}


	[Serializable]
	abstract public class esSignatureSessionSignatoryQuery : esDynamicQuery
	{
		/// <summary>
		/// Every query instance reads the shared metadata singleton.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return SignatureSessionSignatoryMetadata.Meta();
			}
		}
		
		
		
		public esQueryItem Id
		{
			get
			{
				// A new esQueryItem is built on every access. It carries the column name and type
				// that comparisons such as query.Id == id use.
				return new esQueryItem(this, "Id", esSystemType.Guid);
			}
		} 
		
		public esQueryItem SignatureSessionId
		{
			get
			{
				return new esQueryItem(this, "SignatureSessionId", esSystemType.Guid);
			}
		} 
		
		public esQueryItem Email
		{
			get
			{
				return new esQueryItem(this, "Email", esSystemType.String);
			}
		} 
		
		public esQueryItem Submitted
		{
			get
			{
				return new esQueryItem(this, "Submitted", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem SubmitUtc
		{
			get
			{
				return new esQueryItem(this, "SubmitUtc", esSystemType.DateTime);
			}
		} 
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, "UserId", esSystemType.Guid);
			}
		} 
		
	}



	/// <summary>
	/// Singleton metadata. Within this type the protected constructor is called only from
	/// RegisterDelegateesDefault, and Meta() returns that instance.
	/// </summary>
	[Serializable]
	public class SignatureSessionSignatoryMetadata : esMetadata, IMetadata
	{
		private static SignatureSessionSignatoryMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;

		#region Protected Constructor

		protected SignatureSessionSignatoryMetadata()
		{
			_columns = new esColumnMetadataCollection();
		    esColumnMetadata c;
	
			// Ordinals 0 to 5 fix the column order. Id is the only primary key column, and its
			// database-side default is stored as SQL text.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
	
				
			c = new esColumnMetadata("SignatureSessionId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "SignatureSessionId";			
			c.NumericPrecision = 0;
			_columns.Add(c);
	
				
			// Email is capped at 256 characters. Email, SubmitUtc and UserId are marked nullable;
			// SignatureSessionId is not.
			c = new esColumnMetadata("Email", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "Email";
			c.CharacterMaxLength = 256;					
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
	
				
			c = new esColumnMetadata("Submitted", 3, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "Submitted";			
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
	
				
			c = new esColumnMetadata("SubmitUtc", 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "SubmitUtc";			
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
	
				
			c = new esColumnMetadata("UserId", 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";			
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
	
		}
		#endregion
		
		static public SignatureSessionSignatoryMetadata Meta()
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
			public const string Id = "Id";
			public const string SignatureSessionId = "SignatureSessionId";
			public const string Email = "Email";
			public const string Submitted = "Submitted";
			public const string SubmitUtc = "SubmitUtc";
			public const string UserId = "UserId";
		}
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string SignatureSessionId = "SignatureSessionId";
			public const string Email = "Email";
			public const string Submitted = "Submitted";
			public const string SubmitUtc = "SubmitUtc";
			public const string UserId = "UserId";
		}
		#endregion	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for any unregistered name, and
			// only "esDefault" is registered here.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault

		/// <summary>
		/// Runs through the _esDefault static initializer. Under the type lock it creates the
		/// delegate table and the singleton if they are absent, registers esDefault, and calls it
		/// once so the provider map is built eagerly.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(SignatureSessionSignatoryMetadata))
			{
                if (SignatureSessionSignatoryMetadata.mapDelegates == null)
                {
                    SignatureSessionSignatoryMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }
				
				if (SignatureSessionSignatoryMetadata.meta == null)
				{
                    SignatureSessionSignatoryMetadata.meta = new SignatureSessionSignatoryMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Add throws ArgumentException if "esDefault" is already present, so this
				// registration must happen only once.
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only on the first call; later calls return the stored instance.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				
				// Each entry pairs a property with its database type name and its CLR type.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SignatureSessionId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Email", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Submitted", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SubmitUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));			
				
				
				
				meta.Source = "SignatureSessionSignatory";
				meta.Destination = "SignatureSessionSignatory";
				
				// Procedure names for each operation; spLoadByPrimaryKey is the name the
				// stored-procedure primary-key load reads.
				meta.spInsert = "proc_SignatureSessionSignatoryInsert";				
				meta.spUpdate = "proc_SignatureSessionSignatoryUpdate";		
				meta.spDelete = "proc_SignatureSessionSignatoryDelete";
				meta.spLoadAll = "proc_SignatureSessionSignatoryLoadAll";
				meta.spLoadByPrimaryKey = "proc_SignatureSessionSignatoryLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion		
		
		/// <summary>
		/// Static field initializer that runs the registration when the type is initialized. Its
		/// value is not read anywhere in this type.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
