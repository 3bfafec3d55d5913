/*
 * An abstract EntitySpaces entity base that holds one document record and exposes its columns as
 * typed, nullable properties. It loads a row by primary key, using either a dynamic query or a
 * stored procedure depending on the connection's access type or the caller's choice. Typed setters
 * write into the underlying DataRow through the base SetSystem* helpers and raise PropertyChanged
 * only when the helper reports a change. Foreign-key setters also drop the cached related object
 * and announce it. The nested esStrings wrapper converts every column to and from text, and
 * SetProperty uses it to apply string or null values by name. InitQuery attaches a query to this
 * entity so that loaded rows come back through OnQueryLoaded, which accepts at most one row.
 */
using System;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
		/// <summary>
		/// This is the DocumentS base business object.
		/// </summary>
	[Serializable]
	abstract public class esDocumentS : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Re-exposes the metadata column-name constants so callers can reach them through
		/// esDocumentS.ColumnNames.
		/// </summary>
		public class ColumnNames : DocumentSMetadata.ColumnNames { }
		#region Expandable Properties
		
		/// <summary>
		/// Cached Catalog for CatalogId; the CatalogId setter sets it back to null whenever the key
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;
		/// <summary>
		/// Cached DocType for DocTypeId; the DocTypeId setter clears it when the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		/// <summary>
		/// Cached DocumentVersion for CurrentDocumentVersionId; that setter clears it when the key
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocumentVersion _UpToDocumentVersionByCurrentDocumentVersionId;
		/// <summary>
		/// Cached User for CreatedByUserId; that setter clears it when the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal User _UpToUserByCreatedByUserId;
		#endregion

		/// <summary>
		/// Lazily created by the str property and excluded from serialization, so after
		/// deserialization it is null until str is next read.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
			
		#region Dynamic Query Methods
		
		/// <summary>
		/// Returns the esDocumentSQuery object, which is used to dynamically load the 
		/// record.
		/// </summary>
		/// <returns>An esDocumentSQuery object.</returns>
		protected virtual esDocumentSQuery GetDynamicQuery()
		{
			// At this level no query exists, so LoadByPrimaryKeyDynamic works with whatever a
			// derived override returns.
			return null;
		}

		#endregion

		/// <summary>
		/// Row stays null until a load or AddNew; SetProperty calls AddNew itself when it finds no
		/// row.
		/// </summary>
		public esDocumentS()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, so the properties read and write that row directly.
		/// </summary>
		public esDocumentS(DataRow row)
			: base(row)
		{
		}
			
		#region Loading Methods
		
		/// <summary>
		/// Loads the instance based on the table's primary key.
		/// </summary>
		/// <param name="documentId">PK.</param>
		/// <returns>Returns true if successfull, false otherwise.</returns>
		/// <remarks>
		/// Uses Dynamic Queries if the esSqlAccessType is set to Dynamic otherwise
		/// calls LoadByPrimaryKeyStoredProcedure. TransactionMgr.ThreadTransactionMgr() 
		/// is automatically checked for inclusion. If a transaction is pending
		/// the query will automatically be enlisted.
		/// </remarks>
		public virtual bool LoadByPrimaryKey(System.Guid documentId)
		{
			// Only DynamicSQL selects the dynamic path; every other access type on the connection
			// falls through to the stored procedure.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(documentId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(documentId);
		}
		
		/// <summary>
		/// Loads the instance based on the table's primary key asynchronously.
		/// </summary>
		/// <param name="sqlAccessType">DynamicSQL, StoredProcedure or CallerDefault.</param>
		/// <param name="documentId">PK.</param>
		/// <returns>Returns true if successfull, false otherwise.</returns>
		/// <remarks>
		/// TransactionMgr.ThreadTransactionMgr() is automatically checked for inclusion. 
		/// If a transaction is pending the query will automatically be enlisted.
		/// </remarks>
		/// <code>
		/// esDocument entity = new esDocument();
		/// 
		/// // Load by the PK
		/// entity.LoadByPrimaryKey(esSqlAccessType.StoredProcedure, documentId);
		/// </code>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid documentId)
		{
			// The caller's value wins over the connection setting; as in the other overload, any
			// value except DynamicSQL, CallerDefault included, goes to the stored procedure.
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(documentId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(documentId);
		}
		
	
		/// <summary>
		/// Loads the instance based on the table's primary key with the Dynamic API.
		/// </summary>
		/// <param name="documentId">PK.</param>
		/// <returns>Returns true if successfull, false otherwise.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid documentId)
		{
			// Rows reach this entity through the query's OnLoadDelegate, which InitQuery points at
			// OnQueryLoaded.
			esDocumentSQuery query = this.GetDynamicQuery();
			// Filters on equality with the primary key, so at most one row is expected to match.
			query.Where(query.DocumentId == documentId);
			// The result is whatever Load reports, which through OnQueryLoaded is whether
			// PopulateEntity found data.
			return query.Load();
		}
		/// <summary>
		/// Loads the instance based on the table's primary key with the SP API.
		/// </summary>
		/// <param name="documentId">PK.</param>
		/// <returns>Returns true if successfull, false otherwise.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentId)
		{
			// The parameter name "DocumentId" has to match the procedure's parameter name for the
			// key to bind.
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("DocumentId", documentId);
			// The procedure name comes from es.spLoadByPrimaryKey rather than being fixed here.
			return this.Load((EntitySpaces.Interfaces.esQueryType.StoredProcedure), this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged
		/// <summary>
		/// Raised by OnPropertyChanged after a setter changes a value, and also for the cached
		/// related-object names when a foreign key changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the delegate is null, so the check prevents a
			// NullReferenceException.
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region SetProperties
		/// <summary>
		/// Applies each entry through SetProperty in the dictionary's enumeration order. Every key
		/// must be a string or the foreach cast throws. If one name is unknown, SetProperty throws
		/// and the entries already applied stay applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// This is necessary to keep this object from calling esEntity.CascadePropertyChange
			// which resets the keys causing data not to save
			foreach(string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		#endregion
		
		#region SetProperty
		
		/// <summary>
		/// Resolves a property name to a column and assigns the value. Strings and null go through
		/// the str wrapper, values of a matching CLR type go to the typed property, names known
		/// only to the DataTable get a raw assignment, and anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Creating a row here means setting a property on a fresh entity turns it into a new
			// record instead of failing on a null Row.
			if(this.Row == null) this.AddNew();

			// Looks the column up by property name in the metadata; a miss falls through to the
			// raw DataTable check below.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// The type is matched by its full name string. A null value also takes this
				// branch: (string)null reaches the str setter, which stores null. For example,
				// SetProperty("CurrentFileSize", "42") goes to str.CurrentFileSize, which calls
				// Convert.ToInt64("42") and sets 42. Unparsable text throws from the Guid,
				// DateTime or integer conversion, and a name missing from this switch is ignored
				// without error.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "DocCreatedUtc": this.str.DocCreatedUtc = (string)value; break;							
						case "DocFolder": this.str.DocFolder = (string)value; break;							
						case "CurrentBaseName": this.str.CurrentBaseName = (string)value; break;							
						case "CurrentDocName": this.str.CurrentDocName = (string)value; break;							
						case "CurrentFileSize": this.str.CurrentFileSize = (string)value; break;							
						case "CreatedByUserId": this.str.CreatedByUserId = (string)value; break;							
						case "CreatedByDomainUserName": this.str.CreatedByDomainUserName = (string)value; break;							
						case "CatalogId": this.str.CatalogId = (string)value; break;							
						case "CatalogName": this.str.CatalogName = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "DocTypeName": this.str.DocTypeName = (string)value; break;							
						case "CurrentDocumentVersionId": this.str.CurrentDocumentVersionId = (string)value; break;							
						case "CurrentDocVersionCreatedUtc": this.str.CurrentDocVersionCreatedUtc = (string)value; break;							
						case "CurrentVersionMajor": this.str.CurrentVersionMajor = (string)value; break;							
						case "CurrentDomainUserName": this.str.CurrentDomainUserName = (string)value; break;							
						case "CurrentPagesCaptured": this.str.CurrentPagesCaptured = (string)value; break;							
						case "DocFolderHash": this.str.DocFolderHash = (string)value; break;							
					}
				}
				else
				{
					// The value's runtime type must equal the column's type exactly or the
					// assignment is skipped without error. For example, an Int32 42 passed for
					// CurrentFileSize fails the "System.Int64" test and changes nothing. String
					// columns are absent because strings never reach this branch.
					switch (name)
					{
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Nullable<System.Guid>)value;
							break;
						
						case "DocCreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.DocCreatedUtc = (System.Nullable<System.DateTime>)value;
							break;
						
						case "CurrentFileSize":
							if (value == null || value.GetType().ToString() == "System.Int64")
								this.CurrentFileSize = (System.Nullable<System.Int64>)value;
							break;
						
						case "CreatedByUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CreatedByUserId = (System.Nullable<System.Guid>)value;
							break;
						
						case "CatalogId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Nullable<System.Guid>)value;
							break;
						
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						
						case "CurrentDocumentVersionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CurrentDocumentVersionId = (System.Nullable<System.Guid>)value;
							break;
						
						case "CurrentDocVersionCreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CurrentDocVersionCreatedUtc = (System.Nullable<System.DateTime>)value;
							break;
						
						case "CurrentVersionMajor":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.CurrentVersionMajor = (System.Nullable<System.Int32>)value;
							break;
						
						case "CurrentPagesCaptured":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.CurrentPagesCaptured = (System.Nullable<System.Int32>)value;
							break;
						
						case "DocFolderHash":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.DocFolderHash = (System.Nullable<System.Int32>)value;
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
				// The name matches neither a metadata property nor a table column.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Each property reads and writes its column through the base Get/SetSystem* helper for its
		/// type. PropertyChanged fires only when the setter helper returns true.
		/// </summary>
		virtual public System.Nullable<System.Guid> DocumentId
		{
			get
			{
				return base.GetSystemGuid(DocumentSMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentSMetadata.ColumnNames.DocumentId, value))
				{
					OnPropertyChanged("DocumentId");
				}
			}
		}
		
		virtual public System.Nullable<System.DateTime> DocCreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(DocumentSMetadata.ColumnNames.DocCreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocumentSMetadata.ColumnNames.DocCreatedUtc, value))
				{
					OnPropertyChanged("DocCreatedUtc");
				}
			}
		}
		
		virtual public System.String DocFolder
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.DocFolder);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.DocFolder, value))
				{
					OnPropertyChanged("DocFolder");
				}
			}
		}
		
		virtual public System.String CurrentBaseName
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.CurrentBaseName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.CurrentBaseName, value))
				{
					OnPropertyChanged("CurrentBaseName");
				}
			}
		}
		
		virtual public System.String CurrentDocName
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.CurrentDocName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.CurrentDocName, value))
				{
					OnPropertyChanged("CurrentDocName");
				}
			}
		}
		
		virtual public System.Nullable<System.Int64> CurrentFileSize
		{
			get
			{
				return base.GetSystemInt64(DocumentSMetadata.ColumnNames.CurrentFileSize);
			}
			
			set
			{
				if(base.SetSystemInt64(DocumentSMetadata.ColumnNames.CurrentFileSize, value))
				{
					OnPropertyChanged("CurrentFileSize");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> CreatedByUserId
		{
			get
			{
				return base.GetSystemGuid(DocumentSMetadata.ColumnNames.CreatedByUserId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentSMetadata.ColumnNames.CreatedByUserId, value))
				{
					// The cache is cleared before notifying, so a listener that reads the related
					// user does not get the object for the previous key.
					this._UpToUserByCreatedByUserId = null;
					// Announces the related-object name first, then the key itself.
					OnPropertyChanged("UpToUserByCreatedByUserId");
					OnPropertyChanged("CreatedByUserId");
				}
			}
		}
		
		virtual public System.String CreatedByDomainUserName
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.CreatedByDomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.CreatedByDomainUserName, value))
				{
					OnPropertyChanged("CreatedByDomainUserName");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> CatalogId
		{
			get
			{
				return base.GetSystemGuid(DocumentSMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentSMetadata.ColumnNames.CatalogId, value))
				{
					// Same pattern as CreatedByUserId: clear the cached catalog, then notify both
					// names.
					this._UpToCatalogByCatalogId = null;
					OnPropertyChanged("UpToCatalogByCatalogId");
					OnPropertyChanged("CatalogId");
				}
			}
		}
		
		virtual public System.String CatalogName
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.CatalogName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.CatalogName, value))
				{
					OnPropertyChanged("CatalogName");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocumentSMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentSMetadata.ColumnNames.DocTypeId, value))
				{
					// Clears the cached doc type so it no longer corresponds to the old key.
					this._UpToDocTypeByDocTypeId = null;
					OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		virtual public System.String DocTypeName
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.DocTypeName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.DocTypeName, value))
				{
					OnPropertyChanged("DocTypeName");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> CurrentDocumentVersionId
		{
			get
			{
				return base.GetSystemGuid(DocumentSMetadata.ColumnNames.CurrentDocumentVersionId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentSMetadata.ColumnNames.CurrentDocumentVersionId, value))
				{
					// Clears the cached current version when the version key changes.
					this._UpToDocumentVersionByCurrentDocumentVersionId = null;
					OnPropertyChanged("UpToDocumentVersionByCurrentDocumentVersionId");
					OnPropertyChanged("CurrentDocumentVersionId");
				}
			}
		}
		
		virtual public System.Nullable<System.DateTime> CurrentDocVersionCreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(DocumentSMetadata.ColumnNames.CurrentDocVersionCreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocumentSMetadata.ColumnNames.CurrentDocVersionCreatedUtc, value))
				{
					OnPropertyChanged("CurrentDocVersionCreatedUtc");
				}
			}
		}
		
		virtual public System.Nullable<System.Int32> CurrentVersionMajor
		{
			get
			{
				return base.GetSystemInt32(DocumentSMetadata.ColumnNames.CurrentVersionMajor);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentSMetadata.ColumnNames.CurrentVersionMajor, value))
				{
					OnPropertyChanged("CurrentVersionMajor");
				}
			}
		}
		
		virtual public System.String CurrentDomainUserName
		{
			get
			{
				return base.GetSystemString(DocumentSMetadata.ColumnNames.CurrentDomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentSMetadata.ColumnNames.CurrentDomainUserName, value))
				{
					OnPropertyChanged("CurrentDomainUserName");
				}
			}
		}
		
		virtual public System.Nullable<System.Int32> CurrentPagesCaptured
		{
			get
			{
				return base.GetSystemInt32(DocumentSMetadata.ColumnNames.CurrentPagesCaptured);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentSMetadata.ColumnNames.CurrentPagesCaptured, value))
				{
					OnPropertyChanged("CurrentPagesCaptured");
				}
			}
		}
		
		virtual public System.Nullable<System.Int32> DocFolderHash
		{
			get
			{
				return base.GetSystemInt32(DocumentSMetadata.ColumnNames.DocFolderHash);
			}
			
			set
			{
				if(base.SetSystemInt32(DocumentSMetadata.ColumnNames.DocFolderHash, value))
				{
					OnPropertyChanged("DocFolderHash");
				}
			}
		}
		
		#endregion

		#region String Properties

		
		/// <summary>
		/// Hidden from designers and property grids. Created on first read and reused afterwards,
		/// since the wrapper holds only a reference back to this entity.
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
		
		/// <summary>
		/// A text view of every column: getters turn null into String.Empty, and setters turn null
		/// or empty text into null before parsing into the typed property. Because of that, an
		/// empty string is never stored even in text columns.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps the owning entity, so every read and write goes straight to that entity's row.
			/// </summary>
			public esStrings(esDocumentS entity)
			{
				this.entity = entity;
			}
				
			private esDocumentS entity;
			
			public System.String DocumentId
			{
				get
				{
					// A boxed Guid formats through Guid.ToString(), giving the hyphenated
					// 36-character form.
					System.Nullable<System.Guid> data = entity.DocumentId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					// Empty text clears the key; any other text must be a form the Guid
					// constructor accepts or it throws.
					if(String.IsNullOrEmpty(value))
						this.entity.DocumentId = null;
					else
						this.entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String DocCreatedUtc
			{
				get
				{
					// Convert.ToString and Convert.ToDateTime both use the current culture, so a
					// value written as text on one culture can read back differently or fail to
					// parse on another.
					System.Nullable<System.DateTime> data = entity.DocCreatedUtc;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.DocCreatedUtc = null;
					else
						this.entity.DocCreatedUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String DocFolder
			{
				get
				{
					// Text columns pass through unchanged except that null reads as "" and ""
					// writes as null.
					System.String data = entity.DocFolder;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.DocFolder = null;
					else
						this.entity.DocFolder = Convert.ToString(value);
				}
			}
			
			public System.String CurrentBaseName
			{
				get
				{
					System.String data = entity.CurrentBaseName;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentBaseName = null;
					else
						this.entity.CurrentBaseName = Convert.ToString(value);
				}
			}
			
			public System.String CurrentDocName
			{
				get
				{
					System.String data = entity.CurrentDocName;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentDocName = null;
					else
						this.entity.CurrentDocName = Convert.ToString(value);
				}
			}
			
			public System.String CurrentFileSize
			{
				get
				{
					System.Nullable<System.Int64> data = entity.CurrentFileSize;
					if (data == null) return String.Empty;
					// For example, a stored 1024 reads back as "1024".
					return Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt64 throws FormatException on non-numeric text and
					// OverflowException beyond the Int64 range.
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentFileSize = null;
					else
						this.entity.CurrentFileSize = Convert.ToInt64(value);
				}
			}
			
			public System.String CreatedByUserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CreatedByUserId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CreatedByUserId = null;
					else
						this.entity.CreatedByUserId = new System.Guid(value);
				}
			}
			
			public System.String CreatedByDomainUserName
			{
				get
				{
					System.String data = entity.CreatedByDomainUserName;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CreatedByDomainUserName = null;
					else
						this.entity.CreatedByDomainUserName = Convert.ToString(value);
				}
			}
			
			public System.String CatalogId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CatalogId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CatalogId = null;
					else
						this.entity.CatalogId = new System.Guid(value);
				}
			}
			
			public System.String CatalogName
			{
				get
				{
					System.String data = entity.CatalogName;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CatalogName = null;
					else
						this.entity.CatalogName = Convert.ToString(value);
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.DocTypeId = null;
					else
						this.entity.DocTypeId = new System.Guid(value);
				}
			}
			
			public System.String DocTypeName
			{
				get
				{
					System.String data = entity.DocTypeName;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.DocTypeName = null;
					else
						this.entity.DocTypeName = Convert.ToString(value);
				}
			}
			
			public System.String CurrentDocumentVersionId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CurrentDocumentVersionId;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentDocumentVersionId = null;
					else
						this.entity.CurrentDocumentVersionId = new System.Guid(value);
				}
			}
			
			public System.String CurrentDocVersionCreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CurrentDocVersionCreatedUtc;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentDocVersionCreatedUtc = null;
					else
						this.entity.CurrentDocVersionCreatedUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String CurrentVersionMajor
			{
				get
				{
					System.Nullable<System.Int32> data = entity.CurrentVersionMajor;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 accepts only whole numbers in Int32 range; "3.5" throws
					// FormatException.
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentVersionMajor = null;
					else
						this.entity.CurrentVersionMajor = Convert.ToInt32(value);
				}
			}

			public System.String CurrentDomainUserName
			{
				get
				{
					System.String data = entity.CurrentDomainUserName;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentDomainUserName = null;
					else
						this.entity.CurrentDomainUserName = Convert.ToString(value);
				}
			}
			
			public System.String CurrentPagesCaptured
			{
				get
				{
					System.Nullable<System.Int32> data = entity.CurrentPagesCaptured;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						this.entity.CurrentPagesCaptured = null;
					else
						this.entity.CurrentPagesCaptured = Convert.ToInt32(value);
				}
			}
			
			public System.String DocFolderHash
			{
				get
				{
					System.Nullable<System.Int32> data = entity.DocFolderHash;
					if (data == null) return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					// Non-numeric text throws here instead of clearing the value.
					if(String.IsNullOrEmpty(value))
						this.entity.DocFolderHash = null;
					else
						this.entity.DocFolderHash = Convert.ToInt32(value);
				}
			}

		}
		#endregion	
		
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives it this entity's connection.
		/// </summary>
		protected void InitQuery(esDocumentSQuery query)
		{
			// Without this delegate the query's results would not populate this entity.
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Sharing the connection keeps the query on the same connection settings as the
			// entity.
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates the entity before the count check, so when the check below throws, the
			// rows are already loaded.
			bool dataFound = this.PopulateEntity(table);

			// The entity represents a single record, so a query returning two or more rows is
			// rejected.
			if (this.RowCount > 1)
			{
				throw new Exception("esDocumentS can only hold one record of data");
			}
			
			// True when PopulateEntity found data; with no matching row the result is false and no
			// exception is thrown.
			return dataFound;
		}
		#endregion
	}
}
