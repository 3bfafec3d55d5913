/*
 * Abstract entity base that exposes one MakeSearchable record as typed, nullable properties over a
 * single DataRow, reading and writing through the base class's GetSystem/SetSystem helpers. Each
 * setter raises PropertyChanged only when the base setter reports success. Foreign-key setters
 * also drop the cached related entity. The nested esStrings class offers a text view of the same
 * columns, and SetProperty routes loosely typed values to either that view or the typed setters.
 * Loading by primary key goes through a dynamic query or the stored procedure, and OnQueryLoaded
 * rejects any result holding more than one row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMakeSearchable : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Creates an entity with no row yet; SetProperty adds one on first use.
		/// </summary>
		public esMakeSearchable()
		{

		}
	
		/// <summary>
		/// Wraps an existing DataRow, for example a row already held by a collection.
		/// </summary>
		public esMakeSearchable(DataRow row)
			: base(row)
		{
		}
	
		#region LoadBy Methods

		
		/// <summary>
        /// Loads an entity by primary key
		/// using either the LoadByPrimaryKey stored procedure or a dynamic query.
		/// This method is controlled by esWeb_config sqlAccessType setting
		/// which can be overridden directly by calling LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        /// </summary>
        /// <param name="id"></param>
        /// <returns>true if the entity is successfully loaded, otherwise false</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The connection's configured access type decides the route; any value other than
			// DynamicSQL goes through the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// using either the LoadByPrimaryKey stored procedure or a dynamic query.
		/// This override must be called with esSqlAccessType value.
		/// esSqlAccessType.StoredProcedure is faster but less flexible than DynamicSQL
		/// </summary>
		/// <param name="sqlAccessType"></param>
		/// <param name="id"></param>
		/// <returns>true if the entity is successfully loaded, otherwise false</returns>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same choice as above, but the caller picks the access type instead of the connection
			// setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
        
        /// <summary>
        /// Relies on a subclass overriding GetDynamicQuery, because the version in this class
        /// returns null.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esMakeSearchableQuery q = this.GetDynamicQuery();
			// Filters on the primary key, so at most one row should match; OnQueryLoaded enforces
			// that limit when the query is wired through InitQuery.
			q.Where(q.Id == id);
			return q.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
            // The parameter name "Id" must match the stored procedure's parameter; the procedure
            // name comes from the entity's provider metadata.
            esParameters parms = new esParameters();
            parms.Add("Id", id);
            return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		/// <summary>
		/// Returns null here; a derived class supplies the real query, which it can connect to this
		/// entity with InitQuery.
		/// </summary>
		virtual protected esMakeSearchableQuery GetDynamicQuery()
		{
			return null;
		}

		
		#region Protected Internal Properties for Columns and _UpToTableByForeignKey
		
		/// <summary>
		/// Cached related entities. The matching foreign-key setters reset each one to null so it
		/// is not reused after the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByExistingDocumentId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
	
		#endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event only when there are subscribers; the foreign-key setters use it to
		/// announce the UpTo properties.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Each key is cast to string and forwarded to SetProperty in enumeration order. An unknown
		/// name throws partway through, which leaves the earlier values already set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		/// <summary>
		/// Columns known to the metadata go through the str view or the typed setters. Names found
		/// only in the row's table are written raw, and any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
            // Adds a row first, so that both the typed setters and the raw row write have a row to
            // work on.
            if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
		    if (col != null)
			{			
			    // Null also takes this branch, so a null clears the column through its str setter.
			    // Strings are parsed by esStrings, for example "" becomes null. The byte-array
			    // column has no case here, so a null or a string for it is ignored.
			    if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case MakeSearchableMetadata.ColumnNames.Id: this.str.Id = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.UserId: this.str.UserId = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.ExistingDocumentId: this.str.ExistingDocumentId = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocumentName: this.str.ElectronicCaptureDocumentName = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.FieldsXml: this.str.FieldsXml = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.MakeSearchableAction: this.str.MakeSearchableAction = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.CreatedUtc: this.str.CreatedUtc = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.DocTypeId: this.str.DocTypeId = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.ApprovalProcessesXml: this.str.ApprovalProcessesXml = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.CodingTime: this.str.CodingTime = (string)value; break;
						case MakeSearchableMetadata.ColumnNames.QueueType: this.str.QueueType = (string)value; break;
					}
				}
				else
				{
					// A value is assigned only when its runtime type name matches the column type
					// exactly; otherwise it is dropped without error. For example, an int passed
					// for CreatedUtc changes nothing, and the text columns have no case in this
					// switch.
					switch (name)
					{
						case MakeSearchableMetadata.ColumnNames.Id:
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case MakeSearchableMetadata.ColumnNames.UserId:
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						case MakeSearchableMetadata.ColumnNames.ExistingDocumentId:
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExistingDocumentId = (System.Guid?)value;
							break;
						case MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocument:
							if (value == null || value.GetType().ToString() == "System.Byte[]")
								this.ElectronicCaptureDocument = (System.Byte[])value;
							break;
						case MakeSearchableMetadata.ColumnNames.CreatedUtc:
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
						case MakeSearchableMetadata.ColumnNames.DocTypeId:
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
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
	
		/// <summary>
		/// Like every typed property here, it reads through the base getter and raises
		/// PropertyChanged only when the base setter returns true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(MakeSearchableMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(MakeSearchableMetadata.ColumnNames.Id, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		public virtual System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(MakeSearchableMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(MakeSearchableMetadata.ColumnNames.UserId, value))
				{
                    // Drops the cached related User so that a stale entity is not served for the
                    // new key, then announces UpToUserByUserId before UserId.
                    _UpToUserByUserId = null;
                    OnPropertyChanged("UpToUserByUserId");
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
					}
				}
			}
		}
		
		public virtual System.Guid? ExistingDocumentId
		{
			get
			{
				return base.GetSystemGuid(MakeSearchableMetadata.ColumnNames.ExistingDocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(MakeSearchableMetadata.ColumnNames.ExistingDocumentId, value))
				{
                    // Same pattern for the related Document: clear the cache, notify it, then
                    // notify ExistingDocumentId.
                    _UpToDocumentByExistingDocumentId = null;
                    OnPropertyChanged("UpToDocumentByExistingDocumentId");
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExistingDocumentId"));
					}
				}
			}
		}
		
		public virtual System.String ElectronicCaptureDocumentName
		{
			get
			{
				return base.GetSystemString(MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocumentName);
			}
			
			set
			{
				if(base.SetSystemString(MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocumentName, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ElectronicCaptureDocumentName"));
					}
				}
			}
		}
		
		/// <summary>
		/// Stores the raw document bytes. The str view has no counterpart for it, so it can only be
		/// set with a byte array.
		/// </summary>
		public virtual System.Byte[] ElectronicCaptureDocument
		{
			get
			{
				return base.GetSystemByteArray(MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocument);
			}
			
			set
			{
				if(base.SetSystemByteArray(MakeSearchableMetadata.ColumnNames.ElectronicCaptureDocument, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ElectronicCaptureDocument"));
					}
				}
			}
		}
		
		public virtual System.String FieldsXml
		{
			get
			{
				return base.GetSystemString(MakeSearchableMetadata.ColumnNames.FieldsXml);
			}
			
			set
			{
				if(base.SetSystemString(MakeSearchableMetadata.ColumnNames.FieldsXml, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldsXml"));
					}
				}
			}
		}
		
		public virtual System.String MakeSearchableAction
		{
			get
			{
				return base.GetSystemString(MakeSearchableMetadata.ColumnNames.MakeSearchableAction);
			}
			
			set
			{
				if(base.SetSystemString(MakeSearchableMetadata.ColumnNames.MakeSearchableAction, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MakeSearchableAction"));
					}
				}
			}
		}
		
		public virtual System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(MakeSearchableMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(MakeSearchableMetadata.ColumnNames.CreatedUtc, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
					}
				}
			}
		}
		
		public virtual System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(MakeSearchableMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(MakeSearchableMetadata.ColumnNames.DocTypeId, value))
				{
                    // Same pattern for the related DocType: clear the cache, notify it, then
                    // notify DocTypeId.
                    _UpToDocTypeByDocTypeId = null;
                    OnPropertyChanged("UpToDocTypeByDocTypeId");
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeId"));
					}
				}
			}
		}
		
		public virtual System.String ApprovalProcessesXml
		{
			get
			{
				return base.GetSystemString(MakeSearchableMetadata.ColumnNames.ApprovalProcessesXml);
			}
			
			set
			{
				if(base.SetSystemString(MakeSearchableMetadata.ColumnNames.ApprovalProcessesXml, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessesXml"));
					}
				}
			}
		}
		
		public virtual System.String CodingTime
		{
			get
			{
				return base.GetSystemString(MakeSearchableMetadata.ColumnNames.CodingTime);
			}
			
			set
			{
				if(base.SetSystemString(MakeSearchableMetadata.ColumnNames.CodingTime, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CodingTime"));
					}
				}
			}
		}
		
		public virtual System.String QueueType
		{
			get
			{
				return base.GetSystemString(MakeSearchableMetadata.ColumnNames.QueueType);
			}
			
			set
			{
				if(base.SetSystemString(MakeSearchableMetadata.ColumnNames.QueueType, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QueueType"));
					}
				}
			}
		}
		
		/// <summary>
		/// Created lazily and cached in a NonSerialized field, so after deserialization the field
		/// is null and the view is rebuilt on next access.
		/// </summary>
		[Browsable(false)]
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
		/// Text view over the entity. Each getter returns "" for null, and each setter turns null
		/// or "" into null. Guid columns are parsed with new Guid, which throws FormatException on
		/// bad text; CreatedUtc goes through Convert.ToDateTime.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esMakeSearchable entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// The boxed Guid is formatted with its default ToString, giving 32 hex digits
					// with hyphens, which new Guid in the setter parses back.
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
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String ExistingDocumentId
			{
				get
				{
					System.Guid? data = entity.ExistingDocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ExistingDocumentId = null;
					else
						entity.ExistingDocumentId = new System.Guid(value);
				}
			}
			
			public System.String ElectronicCaptureDocumentName
			{
				get
				{
					System.String data = entity.ElectronicCaptureDocumentName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ElectronicCaptureDocumentName = null;
					else
						entity.ElectronicCaptureDocumentName = System.Convert.ToString(value);
				}
			}
		
			public System.String FieldsXml
			{
				get
				{
					System.String data = entity.FieldsXml;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldsXml = null;
					else
						entity.FieldsXml = System.Convert.ToString(value);
				}
			}

			public System.String MakeSearchableAction
			{
				get
				{
					System.String data = entity.MakeSearchableAction;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.MakeSearchableAction = null;
					else
						entity.MakeSearchableAction = System.Convert.ToString(value);
				}
			}
		
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// Formatting and parsing both use the current culture, so this text
					// round-trips reliably only under the same culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedUtc = null;
					else
						entity.CreatedUtc = System.Convert.ToDateTime(value);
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
			
			public System.String ApprovalProcessesXml
			{
				get
				{
					System.String data = entity.ApprovalProcessesXml;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalProcessesXml = null;
					else
						entity.ApprovalProcessesXml = System.Convert.ToString(value);
				}
			}
			
			public System.String CodingTime
			{
				get
				{
					System.String data = entity.CodingTime;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CodingTime = null;
					else
						entity.CodingTime = System.Convert.ToString(value);
				}
			}
		
			public System.String QueueType
			{
				get
				{
					System.String data = entity.QueueType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.QueueType = null;
					else
						entity.QueueType = System.Convert.ToString(value);
				}
			}

			/// <summary>
			/// Back-reference to the entity whose properties this view reads and writes.
			/// </summary>
			private esMakeSearchable entity;
		}

		/// <summary>
		/// Sends the query's loaded table to OnQueryLoaded and makes the query use the entity's own
		/// connection; a query needs both before it is loaded.
		/// </summary>
		protected void InitQuery(esMakeSearchableQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
        	// The entity is populated before the count is checked. For example, a result of two
        	// rows fills the entity and then throws, while zero rows just return PopulateEntity's
        	// result.
        	bool retVal = this.PopulateEntity(table);

			if (this.RowCount > 1) 
			{
                throw new Exception("esMakeSearchable can only hold one record of data");
			}

            return retVal;
		}
		
		/// <summary>
		/// Excluded from serialization; str rebuilds it when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
	}
}
