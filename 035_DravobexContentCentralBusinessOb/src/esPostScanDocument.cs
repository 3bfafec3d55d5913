/*
 * Base entity for one PostScanDocument row, built on the EntitySpaces esEntity. Its typed
 * properties read and write row columns through the base getters and setters, and raise
 * PropertyChanged whenever a setter reports true. Loading by primary key goes either through a
 * dynamic query from GetDynamicQuery, which a subclass must override, or through the stored
 * procedure named in es.spLoadByPrimaryKey. SetProperty assigns by name: strings and nulls go
 * through the esStrings wrapper, which parses text, and other values go through type-checked
 * casts. Query loads pass through OnQueryLoaded, which refuses more than one row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocument : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Exposes the metadata's column name constants through the entity type.
		/// </summary>
		public class ColumnNames : PostScanDocumentMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here, so a subclass has to override it, because LoadByPrimaryKeyDynamic
		/// calls Where on the result.
		/// </summary>
		protected virtual esPostScanDocumentQuery GetDynamicQuery()
		{
			return null;
		}

		public esPostScanDocument()
		{

		}

		public esPostScanDocument(DataRow row)
			: base(row)
		{

		}

		/// <summary>
		/// Loads an entity by primary key.  Currently !!! DOES NOT !!! auto load the following:
		/// 		
		/// - Many To Rela<see cref="Dravobex.ContentCentral.BusinessObjects.DocType"/> 
		/// - Many To Rela<see cref="Dravobex.ContentCentral.BusinessObjects.User"/> 
		/// - Many To Rela<see cref="Dravobex.ContentCentral.BusinessObjects.User"/> 
		/// </summary>
		/// <returns>Returns true upon success, false upon failure.</returns>
		/// <exception cref="Exception">Throws an exception when a Source is indicated on an esFileMap (only tables can be used to load esEntities).</exception>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Picks the load path from the connection's configured access type; every value other
			// than DynamicSQL goes through the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key.  Currently !!! DOES NOT !!! auto load the following:
		/// 		
		/// - Many To Rela<see cref="Dravobex.ContentCentral.BusinessObjects.DocType"/> 
		/// - Many To Rela<see cref="Dravobex.ContentCentral.BusinessObjects.User"/> 
		/// - Many To Rela<see cref="Dravobex.ContentCentral.BusinessObjects.User"/> 
		/// </summary>
		/// <param name="sqlAccessType">An enum designating the access method to use, if it is DynamicSQL Load all fields regardless of the Query and considers the Database Column Default Value (if it has one) and if StoredProcedure will exclude fields from the Load and use the Stored Procedure SqlDefault </param>
		/// <returns>Returns true upon success, false upon failure.</returns>
		/// <exception cref="Exception">Throws an exception when a Source is indicated on an esFileMap (only tables can be used to load esEntities).</exception>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same split as the overload above, but the caller's sqlAccessType is used instead of
			// the connection setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Filters on Id only. When the query was prepared with InitQuery, its loaded table
			// reaches OnQueryLoaded, which throws if more than one row comes back.
			esPostScanDocumentQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The key is passed under the name "Id", so it has to match the parameter name of the
			// load-by-key stored procedure.
			esParameters parms = new esParameters();
			parms.Add("Id",id);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		
		/// <summary>
		/// Raises PropertyChanged for the given name and does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            
		}

		/// <summary>
		/// Assigns each key through SetProperty in enumeration order, so an unknown key throws
		/// partway through and leaves the earlier assignments in place.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Sets a value by property name, creating a row first if there is none. Names not found in
		/// the metadata fall back to a raw column of the underlying DataTable if one exists;
		/// otherwise an exception is thrown.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and string values go through the str wrappers, which parse the text. For
				// example, SetProperty("PagesCaptured", "12") stores 12 via Convert.ToInt32, while
				// SetProperty("PagesCaptured", 12L) is skipped silently because System.Int64 does
				// not match System.Int32.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// A null value arrives in these cases as a null string, which each wrapper
						// turns into a null column value.
						case "Id": this.str.Id = (string)value; break; 
						case "DocumentPath": this.str.DocumentPath = (string)value; break; 
						case "UserId": this.str.UserId = (string)value; break; 
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break; 
						case "QueueType": this.str.QueueType = (string)value; break; 
						case "DocTypeId": this.str.DocTypeId = (string)value; break; 
						case "CaptureSource": this.str.CaptureSource = (string)value; break; 
						case "CreatedByUserId": this.str.CreatedByUserId = (string)value; break; 
						case "CreatedByDomainUserName": this.str.CreatedByDomainUserName = (string)value; break; 
						case "MakeSearchableAsIsStoreOcr": this.str.MakeSearchableAsIsStoreOcr = (string)value; break; 
						case "PagesCaptured": this.str.PagesCaptured = (string)value; break; 
					}
				}
				else
				{
					// The runtime type name must match exactly. DocumentPath, QueueType,
					// CaptureSource and CreatedByDomainUserName have no case here, so a non-string
					// value for them falls to default and is ignored.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						case "CreatedByUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CreatedByUserId = (System.Nullable<System.Guid>)value;
							break;
						case "MakeSearchableAsIsStoreOcr":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.MakeSearchableAsIsStoreOcr = (System.Nullable<System.Boolean>)value;
							break;
						case "PagesCaptured":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.PagesCaptured = (System.Nullable<System.Int32>)value;
							break;
						default:
							break;
					}
				}
			}
			else if(this.Row.Table.Columns.Contains(name))
			{
				// Covers a column that exists in the DataTable but has no entry in the metadata;
				// the value is stored without conversion.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocument.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when the base setter returns true.
				if(base.SetSystemGuid(PostScanDocumentMetadata.ColumnNames.Id, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("Id"));
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.DocumentPath
		/// </summary>
		virtual public System.String DocumentPath
		{
			get
			{
				return base.GetSystemString(PostScanDocumentMetadata.ColumnNames.DocumentPath);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentMetadata.ColumnNames.DocumentPath, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("DocumentPath"));
			}
		}		

		/// <summary>
		/// Cached DocType for DocTypeId, cleared by the DocTypeId setter. CLSCompliant(false) is
		/// needed because a visible member whose name starts with an underscore is not
		/// CLS-compliant.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;

		/// <summary>
		/// Cached User for UserId, cleared by the UserId setter.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		
		/// <summary>
		/// Maps to PostScanDocument.UserId
		/// </summary>
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// When the base setter returns true, the cached User is dropped so it no longer
				// reflects the old id, and notifications go out first for UpToUserByUserId and
				// then for UserId.
				if(base.SetSystemGuid(PostScanDocumentMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("UserId"));
				}
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.CreatedUtc
		/// </summary>
		virtual public System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(PostScanDocumentMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(PostScanDocumentMetadata.ColumnNames.CreatedUtc, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("CreatedUtc"));
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.QueueType
		/// </summary>
		virtual public System.String QueueType
		{
			get
			{
				return base.GetSystemString(PostScanDocumentMetadata.ColumnNames.QueueType);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentMetadata.ColumnNames.QueueType, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("QueueType"));
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.DocTypeId
		/// </summary>
		virtual public System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				// Same invalidation as UserId, for the cached DocType.
				if(base.SetSystemGuid(PostScanDocumentMetadata.ColumnNames.DocTypeId, value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("DocTypeId"));
				}
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.CaptureSource
		/// </summary>
		virtual public System.String CaptureSource
		{
			get
			{
				return base.GetSystemString(PostScanDocumentMetadata.ColumnNames.CaptureSource);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentMetadata.ColumnNames.CaptureSource, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("CaptureSource"));
			}
		}		

		/// <summary>
		/// Cached User for CreatedByUserId, kept apart from _UpToUserByUserId because the two ids
		/// are set independently.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByCreatedByUserId;
		
		/// <summary>
		/// Maps to PostScanDocument.CreatedByUserId
		/// </summary>
		virtual public System.Nullable<System.Guid> CreatedByUserId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentMetadata.ColumnNames.CreatedByUserId);
			}
			
			set
			{
				// Same invalidation as UserId, for the creator's cached User.
				if(base.SetSystemGuid(PostScanDocumentMetadata.ColumnNames.CreatedByUserId, value))
				{
					this._UpToUserByCreatedByUserId = null;
					this.OnPropertyChanged("UpToUserByCreatedByUserId");
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("CreatedByUserId"));
				}
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.CreatedByDomainUserName
		/// </summary>
		virtual public System.String CreatedByDomainUserName
		{
			get
			{
				return base.GetSystemString(PostScanDocumentMetadata.ColumnNames.CreatedByDomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentMetadata.ColumnNames.CreatedByDomainUserName, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("CreatedByDomainUserName"));
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.MakeSearchableAsIsStoreOcr
		/// </summary>
		virtual public System.Nullable<System.Boolean> MakeSearchableAsIsStoreOcr
		{
			get
			{
				return base.GetSystemBoolean(PostScanDocumentMetadata.ColumnNames.MakeSearchableAsIsStoreOcr);
			}
			
			set
			{
				if(base.SetSystemBoolean(PostScanDocumentMetadata.ColumnNames.MakeSearchableAsIsStoreOcr, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("MakeSearchableAsIsStoreOcr"));
			}
		}		
		
		/// <summary>
		/// Maps to PostScanDocument.PagesCaptured
		/// </summary>
		virtual public System.Nullable<System.Int32> PagesCaptured
		{
			get
			{
				return base.GetSystemInt32(PostScanDocumentMetadata.ColumnNames.PagesCaptured);
			}
			
			set
			{
				if(base.SetSystemInt32(PostScanDocumentMetadata.ColumnNames.PagesCaptured, value))
					if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("PagesCaptured"));
			}
		}		
	
		#region String Properties

		/// <summary>
		/// Text view of the entity's columns, created on first access; Browsable(false) hides it
		/// from designers and property grids.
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
		
		#region Private class esStrings
		
		/// <summary>
		/// Wraps an entity so each column can be read and written as text. Getters return
		/// String.Empty for null and otherwise Convert.ToString of the value. Setters treat null or
		/// empty input as null and otherwise parse it into the typed property, which applies the
		/// normal change notification.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esPostScanDocument entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
					{
						// new Guid throws FormatException for text that is not a valid GUID.
						entity.Id = new System.Guid(value);
					}
				}
			}
			
			public System.String DocumentPath
			{
				get
				{
					System.String data = entity.DocumentPath;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocumentPath = null;
					else
					{
						entity.DocumentPath = System.Convert.ToString(value);
					}
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else
					{
						entity.UserId = new System.Guid(value);
					}
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedUtc = null;
					else
					{
						// Convert.ToDateTime parses using the current culture, as Convert.ToString
						// formats it in the getter, so a round trip through this property depends
						// on the thread's culture.
						entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}
			
			public System.String QueueType
			{
				get
				{
					System.String data = entity.QueueType;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.QueueType = null;
					else
					{
						entity.QueueType = System.Convert.ToString(value);
					}
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else
					{
						entity.DocTypeId = new System.Guid(value);
					}
				}
			}
			
			public System.String CaptureSource
			{
				get
				{
					System.String data = entity.CaptureSource;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CaptureSource = null;
					else
					{
						entity.CaptureSource = System.Convert.ToString(value);
					}
				}
			}
			
			public System.String CreatedByUserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CreatedByUserId;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedByUserId = null;
					else
					{
						entity.CreatedByUserId = new System.Guid(value);
					}
				}
			}
			
			public System.String CreatedByDomainUserName
			{
				get
				{
					System.String data = entity.CreatedByDomainUserName;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedByDomainUserName = null;
					else
					{
						entity.CreatedByDomainUserName = System.Convert.ToString(value);
					}
				}
			}
			
			public System.String MakeSearchableAsIsStoreOcr
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.MakeSearchableAsIsStoreOcr;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.MakeSearchableAsIsStoreOcr = null;
					else
					{
						// Convert.ToBoolean accepts "True" or "False" in any letter case, ignoring
						// surrounding white space; any other text throws FormatException.
						entity.MakeSearchableAsIsStoreOcr = Convert.ToBoolean(value);
					}
				}
			}
			
			public System.String PagesCaptured
			{
				get
				{
					System.Nullable<System.Int32> data = entity.PagesCaptured;
					if (data == null)
						return String.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.PagesCaptured = null;
					else
					{
						// Convert.ToInt32 throws FormatException for non-numeric text and
						// OverflowException beyond the Int32 range, for example "3000000000".
						entity.PagesCaptured = Convert.ToInt32(value);
					}
				}
			}

			private esPostScanDocument entity;
		}
		#endregion
		
		/// <summary>
		/// Not serialized, so after deserialization it is null and str builds a new wrapper on the
		/// next access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;

		#region Query Logic
		/// <summary>
		/// Connects a query to this entity: the loaded table is delivered to OnQueryLoaded, and the
		/// query runs on this entity's connection.
		/// </summary>
		protected void InitQuery(esPostScanDocumentQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger step over this method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The table is populated first, so when more than one row arrives, the entity already
			// holds those rows by the time the exception is thrown.
			bool retVal = base.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esPostScanDocument can only hold one record of data");
            }

			return retVal;
		}		
		#endregion
	}
}
