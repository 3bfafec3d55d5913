/*
 * Wraps a single data row describing a document version's file, exposing each column as a nullable
 * typed property that reads and writes through the EntitySpaces GetSystemX/SetSystemX helpers.
 * PropertyChanged fires only when such a setter helper reports a change. LoadByPrimaryKey picks a
 * dynamic query or a stored procedure, and loaded tables come back through OnQueryLoaded, which
 * refuses more than one row. SetProperty routes null and string input through the nested esStrings
 * converters and other values through the typed properties. Setting a foreign-key property also
 * discards the matching cached related object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Serializable, but the esstrings cache is NonSerialized, so after deserialization the str
	/// accessor builds a new converter on first use.
	/// </summary>
	[Serializable]
	abstract public class esDocumentVersionFileCB : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the metadata's column name constants so callers can reach them through this
		/// entity type.
		/// </summary>
		public class ColumnNames : DocumentVersionFileCBMetadata.ColumnNames { }
		/// <summary>
		/// Returns null in this base class, and LoadByPrimaryKeyDynamic calls Where on the result
		/// directly, so the dynamic load path depends on a derived class overriding this to return
		/// a query.
		/// </summary>
		protected virtual esDocumentVersionFileCBQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocumentVersionFileCB()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base entity instead of starting empty.
		/// </summary>
		public esDocumentVersionFileCB(DataRow row)
			: base(row)
		{
		}

		#region Protected Internal Members For Load
		/// <summary>
		/// Cached related objects, one per foreign key; each matching key setter sets its field
		/// back to null so a related object for the old key is not kept beside a new key value.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByCreatedByUserId;
		#endregion

		#region LoadByPrimaryKey
		/// <summary>
		/// Loads an entity by primary key.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid documentVersionId)
		{
			// Uses the access type configured on the connection; the overload below lets the
			// caller choose per call instead.
			if(es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

		/// <summary>
		/// Loads an entity by primary key.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentVersionId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

		/// <summary>
		/// Builds a query filtered on the primary key and returns Load's result; if the query was
		/// prepared with InitQuery, the rows reach this entity through OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid documentVersionId)
		{
			esDocumentVersionFileCBQuery query = this.GetDynamicQuery();
			query.Where(query.DocumentVersionId == documentVersionId);
			return query.Load();
		}

		/// <summary>
		/// The parameter name must match what the stored procedure named by es.spLoadByPrimaryKey
		/// expects, since only this one parameter is passed.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentVersionId)
		{
			esParameters parms = new esParameters();
			parms.Add("DocumentVersionId", documentVersionId);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Checks for subscribers first, so raising with no handlers attached does nothing.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
				
		#region SetProperties Overrides
		
		/// <summary>
		/// Applies entries one at a time through SetProperty in the dictionary's key order; an
		/// unknown name throws partway through, leaving the earlier entries already set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row with AddNew when none exists, so setting a property on a fresh entity
		/// works. Names found in the metadata are converted and set, names only present in the
		/// row's table are stored raw, and anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null is sent down this branch too, so the str setter turns it into a null column
				// value. Example: "2048" for FileSize passes through Convert.ToInt64 and is stored
				// as 2048.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocumentVersionId": this.str.DocumentVersionId = (string)value; break;							
						case "DocFolder": this.str.DocFolder = (string)value; break;							
						case "BaseName": this.str.BaseName = (string)value; break;							
						case "DocName": this.str.DocName = (string)value; break;							
						case "FileSize": this.str.FileSize = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "CreatedByUserId": this.str.CreatedByUserId = (string)value; break;							
						case "CreatedByDomainUserName": this.str.CreatedByDomainUserName = (string)value; break;							
						case "CatalogId": this.str.CatalogId = (string)value; break;							
						case "CatalogName": this.str.CatalogName = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "DocTypeName": this.str.DocTypeName = (string)value; break;							
						case "DocCreatedUtc": this.str.DocCreatedUtc = (string)value; break;							
						case "DocVersionCreatedUtc": this.str.DocVersionCreatedUtc = (string)value; break;							
						case "DomainUserName": this.str.DomainUserName = (string)value; break;							
						case "PagesCaptured": this.str.PagesCaptured = (string)value; break;							
						case "VersionMajor": this.str.VersionMajor = (string)value; break;							
						case "IsCurrent": this.str.IsCurrent = (string)value; break;							
					}
				}
				else
				{
					// The runtime type name must match exactly, with no conversion. Example: a
					// boxed Int32 for FileSize fails the "System.Int64" test and nothing is set or
					// reported. Metadata columns with no case here, such as the string columns,
					// fall to default and are ignored.
					switch (name)
					{
						case "DocumentVersionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentVersionId = (System.Guid?)value;
							break;
						case "FileSize":
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.FileSize = (System.Int64?)value;
							break;
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						case "CreatedByUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CreatedByUserId = (System.Guid?)value;
							break;
						case "CatalogId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Guid?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "DocCreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.DocCreatedUtc = (System.DateTime?)value;
							break;
						case "DocVersionCreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.DocVersionCreatedUtc = (System.DateTime?)value;
							break;
						case "PagesCaptured":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.PagesCaptured = (System.Int32?)value;
							break;
						case "VersionMajor":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.VersionMajor = (System.Int32?)value;
							break;
						case "IsCurrent":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsCurrent = (System.Boolean?)value;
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}		
		}
		
		#endregion
		
		
		#region Public Properties
		
		/// <summary>
		/// Like every typed property here, the setter raises PropertyChanged only when the
		/// SetSystemX helper returns true.
		/// </summary>
		public virtual System.Guid? DocumentVersionId
		{
			get
			{
				return this.GetSystemGuid("DocumentVersionId");
			}
			
			set
			{
				if(this.SetSystemGuid("DocumentVersionId", value))
					this.OnPropertyChanged("DocumentVersionId");
			}
		}
		
		public virtual System.String DocFolder
		{
			get
			{
				return this.GetSystemString("DocFolder");
			}
			
			set
			{
				if(this.SetSystemString("DocFolder", value))
					this.OnPropertyChanged("DocFolder");
			}
		}
		
		public virtual System.String BaseName
		{
			get
			{
				return this.GetSystemString("BaseName");
			}
			
			set
			{
				if(this.SetSystemString("BaseName", value))
					this.OnPropertyChanged("BaseName");
			}
		}
		
		public virtual System.String DocName
		{
			get
			{
				return this.GetSystemString("DocName");
			}
			
			set
			{
				if(this.SetSystemString("DocName", value))
					this.OnPropertyChanged("DocName");
			}
		}
		
		public virtual System.Int64? FileSize
		{
			get
			{
				return this.GetSystemInt64("FileSize");
			}
			
			set
			{
				if(this.SetSystemInt64("FileSize", value))
					this.OnPropertyChanged("FileSize");
			}
		}
		
		public virtual System.Guid? DocumentId
		{
			get
			{
				return this.GetSystemGuid("DocumentId");
			}
			
			set
			{
				// Clears the cached Document, then raises change notices for the related object
				// and then the key.
				if(this.SetSystemGuid("DocumentId", value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					this.OnPropertyChanged("DocumentId");
				}
			}
		}
		
		public virtual System.Guid? CreatedByUserId
		{
			get
			{
				return this.GetSystemGuid("CreatedByUserId");
			}
			
			set
			{
				// Same pattern as DocumentId: drops the cached User before notifying.
				if(this.SetSystemGuid("CreatedByUserId", value))
				{
					this._UpToUserByCreatedByUserId = null;
					this.OnPropertyChanged("UpToUserByCreatedByUserId");
					this.OnPropertyChanged("CreatedByUserId");
				}
			}
		}
		
		public virtual System.String CreatedByDomainUserName
		{
			get
			{
				return this.GetSystemString("CreatedByDomainUserName");
			}
			
			set
			{
				if(this.SetSystemString("CreatedByDomainUserName", value))
					this.OnPropertyChanged("CreatedByDomainUserName");
			}
		}
		
		public virtual System.Guid? CatalogId
		{
			get
			{
				return this.GetSystemGuid("CatalogId");
			}
			
			set
			{
				// Same pattern: drops the cached Catalog before notifying.
				if(this.SetSystemGuid("CatalogId", value))
				{
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");
					this.OnPropertyChanged("CatalogId");
				}
			}
		}
		
		public virtual System.String CatalogName
		{
			get
			{
				return this.GetSystemString("CatalogName");
			}
			
			set
			{
				if(this.SetSystemString("CatalogName", value))
					this.OnPropertyChanged("CatalogName");
			}
		}
		
		public virtual System.Guid? DocTypeId
		{
			get
			{
				return this.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				// Same pattern: drops the cached DocType before notifying.
				if(this.SetSystemGuid("DocTypeId", value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					this.OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		public virtual System.String DocTypeName
		{
			get
			{
				return this.GetSystemString("DocTypeName");
			}
			
			set
			{
				if(this.SetSystemString("DocTypeName", value))
					this.OnPropertyChanged("DocTypeName");
			}
		}
		
		public virtual System.DateTime? DocCreatedUtc
		{
			get
			{
				return this.GetSystemDateTime("DocCreatedUtc");
			}
			
			set
			{
				if(this.SetSystemDateTime("DocCreatedUtc", value))
					this.OnPropertyChanged("DocCreatedUtc");
			}
		}
		
		public virtual System.DateTime? DocVersionCreatedUtc
		{
			get
			{
				return this.GetSystemDateTime("DocVersionCreatedUtc");
			}
			
			set
			{
				if(this.SetSystemDateTime("DocVersionCreatedUtc", value))
					this.OnPropertyChanged("DocVersionCreatedUtc");
			}
		}
		
		public virtual System.String DomainUserName
		{
			get
			{
				return this.GetSystemString("DomainUserName");
			}
			
			set
			{
				if(this.SetSystemString("DomainUserName", value))
					this.OnPropertyChanged("DomainUserName");
			}
		}
		
		public virtual System.Int32? PagesCaptured
		{
			get
			{
				return this.GetSystemInt32("PagesCaptured");
			}
			
			set
			{
				if(this.SetSystemInt32("PagesCaptured", value))
					this.OnPropertyChanged("PagesCaptured");
			}
		}
		
		public virtual System.Boolean? IsCurrent
		{
			get
			{
				return this.GetSystemBoolean("IsCurrent");
			}
			
			set
			{
				if(this.SetSystemBoolean("IsCurrent", value))
					this.OnPropertyChanged("IsCurrent");
			}
		}
		
		public virtual System.Int32? VersionMajor
		{
			get
			{
				return this.GetSystemInt32("VersionMajor");
			}
			
			set
			{
				if(this.SetSystemInt32("VersionMajor", value))
					this.OnPropertyChanged("VersionMajor");
			}
		}
		
		#endregion
		
		#region String Properties
		
		/// <summary>
		/// Hidden from designers; creates one esStrings per entity lazily and reuses it afterward.
		/// </summary>
		[BrowsableAttribute( false )]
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
		#endregion
		
		#region String Properties
		
		/// <summary>
		/// String view of every column: getters return an empty string for null and otherwise
		/// Convert.ToString; setters treat null or "" as null and otherwise parse, throwing on text
		/// that doesn't parse.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocumentVersionFileCB entity)
			{
				this.entity = entity;
			}
			
			public System.String DocumentVersionId
			{
				get
				{
					System.Guid? data = entity.DocumentVersionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid(value) throws FormatException on malformed text, leaving the column
					// unchanged.
					if(value == null || value.Length == 0)
						entity.DocumentVersionId = null;
					else
						entity.DocumentVersionId = new System.Guid(value);
				}
			}
			
			public System.String DocFolder
			{
				get
				{
					System.String data = entity.DocFolder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// For text columns "" is stored as null, and the getter returns "" for null,
					// so the two can't be told apart through str.
					if(value == null || value.Length == 0)
						entity.DocFolder = null;
					else
						entity.DocFolder = System.Convert.ToString(value);
				}
			}
			
			public System.String BaseName
			{
				get
				{
					System.String data = entity.BaseName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.BaseName = null;
					else
						entity.BaseName = System.Convert.ToString(value);
				}
			}
			
			public System.String DocName
			{
				get
				{
					System.String data = entity.DocName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocName = null;
					else
						entity.DocName = System.Convert.ToString(value);
				}
			}
			
			public System.String FileSize
			{
				get
				{
					System.Int64? data = entity.FileSize;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt64 rejects "12.5" with FormatException and out-of-range digits
					// with OverflowException.
					if(value == null || value.Length == 0)
						entity.FileSize = null;
					else
						entity.FileSize = System.Convert.ToInt64(value);
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocumentId = null;
					else
						entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String CreatedByUserId
			{
				get
				{
					System.Guid? data = entity.CreatedByUserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedByUserId = null;
					else
						entity.CreatedByUserId = new System.Guid(value);
				}
			}
			
			public System.String CreatedByDomainUserName
			{
				get
				{
					System.String data = entity.CreatedByDomainUserName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedByDomainUserName = null;
					else
						entity.CreatedByDomainUserName = System.Convert.ToString(value);
				}
			}
			
			public System.String CatalogId
			{
				get
				{
					System.Guid? data = entity.CatalogId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CatalogId = null;
					else
						entity.CatalogId = new System.Guid(value);
				}
			}
			
			public System.String CatalogName
			{
				get
				{
					System.String data = entity.CatalogName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CatalogName = null;
					else
						entity.CatalogName = System.Convert.ToString(value);
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Guid(value);
				}
			}
			
			public System.String DocTypeName
			{
				get
				{
					System.String data = entity.DocTypeName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeName = null;
					else
						entity.DocTypeName = System.Convert.ToString(value);
				}
			}
			
			public System.String DocCreatedUtc
			{
				get
				{
					System.DateTime? data = entity.DocCreatedUtc;
					// Convert.ToString formats the date with the current culture, so text read
					// here parses back reliably only under that same culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocCreatedUtc = null;
					else
						entity.DocCreatedUtc = System.Convert.ToDateTime(value);
				}
			}
			
			public System.String DocVersionCreatedUtc
			{
				get
				{
					System.DateTime? data = entity.DocVersionCreatedUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocVersionCreatedUtc = null;
					else
						entity.DocVersionCreatedUtc = System.Convert.ToDateTime(value);
				}
			}
			
			public System.String DomainUserName
			{
				get
				{
					System.String data = entity.DomainUserName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DomainUserName = null;
					else
						entity.DomainUserName = System.Convert.ToString(value);
				}
			}
			
			public System.String PagesCaptured
			{
				get
				{
					System.Int32? data = entity.PagesCaptured;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 follows the same rules as FileSize, but within Int32 range.
					if(value == null || value.Length == 0)
						entity.PagesCaptured = null;
					else
						entity.PagesCaptured = System.Convert.ToInt32(value);
				}
			}
			
			public System.String VersionMajor
			{
				get
				{
					System.Int32? data = entity.VersionMajor;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.VersionMajor = null;
					else
						entity.VersionMajor = System.Convert.ToInt32(value);
				}
			}
			
			public System.String IsCurrent
			{
				get
				{
					System.Boolean? data = entity.IsCurrent;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "false" in any case; "1" or "yes" throws
					// FormatException.
					if(value == null || value.Length == 0)
						entity.IsCurrent = null;
					else
						entity.IsCurrent = System.Convert.ToBoolean(value);
				}
			}
			
			
			/// <summary>
			/// Back reference to the owning entity; every getter and setter goes through its typed
			/// properties, so notifications and cache clearing still happen.
			/// </summary>
			private esDocumentVersionFileCB entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Routes the query's loaded table into this entity and gives the query this entity's
		/// connection, so a load fills this object and runs under the same connection.
		/// </summary>
		protected void InitQuery(esDocumentVersionFileCBQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// Populates the entity first and only then checks the row count, so a multi-row result has
		/// already been loaded into the entity when the exception is thrown. Returns whether
		/// PopulateEntity found data.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentVersionFileCB can only hold one record of data");
			}
			
			return dataFound;
		}
		#endregion
		
		/// <summary>
		/// Excluded from serialization; the str accessor recreates it when it is needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
