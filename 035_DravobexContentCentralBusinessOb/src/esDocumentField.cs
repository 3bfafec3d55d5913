/*
 * Holds one DocumentField record on top of the EntitySpaces esEntity base. Typed nullable
 * properties read and write named columns of the entity's current DataRow, and each changed value
 * raises INotifyPropertyChanged. Loading by primary key goes either through a dynamic query built
 * from esDocumentFieldQuery or through the connection's load-by-key stored procedure. SetProperty
 * gives callers a name-based setter that sends text through the nested esStrings converter and
 * typed values straight to the typed properties. Changing either foreign key drops the cached
 * related Document or DocTypeField object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract, so callers work with a concrete derived entity; serialization covers the row data
	/// and the cached related objects, while the string helper and the event subscribers are marked
	/// to be skipped.
	/// </summary>
	[Serializable]
	abstract public class esDocumentField : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the column-name constants from DocumentFieldMetadata so they can also be
		/// reached as esDocumentField.ColumnNames.
		/// </summary>
		public class ColumnNames : DocumentFieldMetadata.ColumnNames { }
		/// <summary>
		/// Cached related DocTypeField; the DocTypeFieldId setter resets it to null whenever that
		/// key actually changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		/// <summary>
		/// Cached related Document; the DocumentId setter resets it to null whenever that key
		/// actually changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		/// <summary>
		/// Built lazily by the str property; because it is not serialized, a deserialized entity
		/// has null here until str is next read and creates a new helper.
		/// </summary>
		[NonSerialized]
		private esDocumentField.esStrings esstrings;
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		virtual protected esDocumentFieldQuery GetDynamicQuery()
		{
			// The base version returns no query, while LoadByPrimaryKeyDynamic calls Where on the
			// result, so the dynamic load path needs a derived class that overrides this to return
			// a query.
			return null;
		}
		
		/// <summary>
		/// Leaves the entity without a row; SetProperty calls AddNew on first use when Row is null.
		/// </summary>
		public esDocumentField() : base()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow so the typed properties read and write that row's columns.
		/// </summary>
		public esDocumentField(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <overloads>
		/// Loads an entity by primary key in the default manner specified by the esDefault.SqlAccessType property.  To specify the 
		/// manner in which the procedure is accomplished, use the overload that takes the esSqlAccessType as a parameter.
		/// </overloads>
		/// <param name="id">PK value for DocumentField which to load</param>
		/// <returns>Success</returns>
		/// <seealso cref="esSqlAccessType"/>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The choice comes from the connection's SqlAccessType: DynamicSQL builds a query
			// filtered on Id, and any other value calls the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="sqlAccessType">The manner in which the stored procedure is accomplished, overriding the esDefault.SqlAccessType</param>
		/// <param name="id">PK value for DocumentField which to load</param>
		/// <returns>Success</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same choice as the one-argument overload, but driven by the caller's sqlAccessType
			// rather than the connection setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key using Dynamic SQL
		/// </summary>
		/// <param name="id">PK value for DocumentField which to load</param>
		/// <returns>Success</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocumentFieldQuery query = this.GetDynamicQuery();		
			// Filters on the Id column with a Guid comparison built from the query's Id item, then
			// returns the success flag of Load.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Loads an entity by primary key using the entity's load-by-primary-key stored procedure.
		/// </summary>
		/// <param name="id">PK value for DocumentField which to load</param>
		/// <returns>Success</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name Id has to match the stored procedure's parameter; the procedure
			// name itself comes from es.spLoadByPrimaryKey.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		/// <summary>
		/// Subscribers are kept out of serialization, so a deserialized entity starts with no
		/// listeners.
		/// </summary>
		[field:NonSerializedAttribute]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Used by the two key setters to announce the related-object property names; the column
		/// setters raise the event inline instead.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null) this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		
		/// <summary>
		/// Applies each dictionary key through SetProperty in enumeration order; an unknown key
		/// throws partway through, and the keys applied before it stay set.
		/// </summary>
		override public void SetProperties( IDictionary values )
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		override public void SetProperty( string name, object value )
		{
			// Adds a new row first, so a fresh entity can be filled entirely through SetProperty;
			// the Row.Table check further down needs a row to exist.
			if (this.Row == null) this.AddNew();

			// Known columns are matched by property name in the metadata; names not in the
			// metadata fall through to the raw DataRow check below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and text both go through the esStrings converters. Null or empty text
				// stores null, and other text is parsed, so "12.5" for IndexFieldNumeric becomes
				// 12.5m through Convert.ToDecimal.
				if (value == null || value.GetType().ToString() == "System.String")
				{	
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "IndexFieldText": this.str.IndexFieldText = (string)value; break;							
						case "MemoFieldText": this.str.MemoFieldText = (string)value; break;							
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;							
						case "IndexFieldNumeric": this.str.IndexFieldNumeric = (string)value; break;							
						case "IndexFieldDate": this.str.IndexFieldDate = (string)value; break;							
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;							
						case "LineItems": this.str.LineItems = (string)value; break;							
						case "IndexFieldTextHash": this.str.IndexFieldTextHash = (string)value; break;							
						case "MemoFieldTextHash": this.str.MemoFieldTextHash = (string)value; break;							
					}
				}
				else
				{			
					// A non-string value is applied only when its runtime type name exactly
					// matches the column type. An Int32 5 given for IndexFieldNumeric matches no
					// check and is ignored without error. The same happens to any non-string value
					// for IndexFieldText, MemoFieldText or LineItems, which have no case here.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
							
						case "DocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
							
						case "DocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
							
						case "IndexFieldNumeric":
						
							if (value == null || value.GetType().ToString() == "System.Decimal")
								this.IndexFieldNumeric = (decimal?)value;
							break;
							
						case "IndexFieldDate":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.IndexFieldDate = (DateTime?)value;
							break;
							
						case "ModifiedUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (DateTime?)value;
							break;
							
						case "IndexFieldTextHash":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.IndexFieldTextHash = (int?)value;
							break;
							
						case "MemoFieldTextHash":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.MemoFieldTextHash = (int?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
		      	// A column that is present in the underlying table but missing from the metadata
		      	// is written as given, with no type check and no change event.
		      	this.Row[name] = value;  
			}
			else
			{
				// A name found neither in the metadata nor in the table throws, so a misspelled
				// name is not silently dropped.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to DocumentField.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// The event fires only when SetSystemGuid returns true. Every column property
				// below uses the same pattern with its matching typed getter and setter.
				if(base.SetSystemGuid("Id", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid("DocumentId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocumentId", value))
				{
					// The cached Document is cleared before any event fires, so handlers never see
					// the new key together with the old cached object. Listeners are told about
					// UpToDocumentByDocumentId first, then about DocumentId.
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocumentId"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.IndexFieldText
		/// </summary>
		virtual public string IndexFieldText
		{
			get
			{
				return base.GetSystemString("IndexFieldText");
			}
			
			set
			{
				if(base.SetSystemString("IndexFieldText", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IndexFieldText"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.MemoFieldText
		/// </summary>
		virtual public string MemoFieldText
		{
			get
			{
				return base.GetSystemString("MemoFieldText");
			}
			
			set
			{
				if(base.SetSystemString("MemoFieldText", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MemoFieldText"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.DocTypeFieldId
		/// </summary>
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("DocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeFieldId", value))
				{
					// Same order as DocumentId: clear the cached DocTypeField, announce
					// UpToDocTypeFieldByDocTypeFieldId, then announce the key itself.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeFieldId"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.IndexFieldNumeric
		/// </summary>
		virtual public System.Decimal? IndexFieldNumeric
		{
			get
			{
				return base.GetSystemDecimal("IndexFieldNumeric");
			}
			
			set
			{
				if(base.SetSystemDecimal("IndexFieldNumeric", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IndexFieldNumeric"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.IndexFieldDate
		/// </summary>
		virtual public System.DateTime? IndexFieldDate
		{
			get
			{
				return base.GetSystemDateTime("IndexFieldDate");
			}
			
			set
			{
				if(base.SetSystemDateTime("IndexFieldDate", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IndexFieldDate"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.ModifiedUtc
		/// </summary>
		virtual public System.DateTime? ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime("ModifiedUtc");
			}
			
			set
			{
				if(base.SetSystemDateTime("ModifiedUtc", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ModifiedUtc"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.LineItems
		/// </summary>
		virtual public string LineItems
		{
			get
			{
				return base.GetSystemString("LineItems");
			}
			
			set
			{
				if(base.SetSystemString("LineItems", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LineItems"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.IndexFieldTextHash
		/// </summary>
		virtual public System.Int32? IndexFieldTextHash
		{
			get
			{
				return base.GetSystemInt32("IndexFieldTextHash");
			}
			
			set
			{
				if(base.SetSystemInt32("IndexFieldTextHash", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IndexFieldTextHash"));
				}
			}
		}
		
		/// <summary>
		/// Maps to DocumentField.MemoFieldTextHash
		/// </summary>
		virtual public System.Int32? MemoFieldTextHash
		{
			get
			{
				return base.GetSystemInt32("MemoFieldTextHash");
			}
			
			set
			{
				if(base.SetSystemInt32("MemoFieldTextHash", value))
				{
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MemoFieldTextHash"));
				}
			}
		}
		
		[Browsable(false)]
		public esDocumentField.esStrings str
		{
			get
			{
				// Created once per entity on first read and reused after that; the helper keeps a
				// reference back to this entity, not a snapshot of its values.
				if (esstrings == null)
				{
					esstrings = new esDocumentField.esStrings(this);
				}
				return esstrings;
			}
		}
		
		protected void InitQuery(esDocumentFieldQuery query)
		{
			// Sends the query's loaded DataTable back into this entity through OnQueryLoaded and
			// makes the query use this entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The table is copied into the entity before the row count is checked, so a query that
			// matches two rows throws only after the entity has already been populated.
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1)
				throw new Exception("esDocumentField can only hold one record of data");
			return val;
		}
		
		/// <summary>
		/// Text view over the entity's typed properties. Getters turn null into an empty string and
		/// render values with Convert.ToString, and setters turn null or empty text into null and
		/// parse any other text.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocumentField entity)
			{
				this.entity = entity;
			}
			
			private esDocumentField entity;
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// new Guid(value) throws FormatException for text that is not a Guid, and in
					// that case the entity is left unchanged.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocumentId = null;
					else
						entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String IndexFieldText
			{
				get
				{
					System.String data = entity.IndexFieldText;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.IndexFieldText = null;
					else
						entity.IndexFieldText = Convert.ToString(value);
				}
			}
			
			public System.String MemoFieldText
			{
				get
				{
					System.String data = entity.MemoFieldText;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.MemoFieldText = null;
					else
						entity.MemoFieldText = Convert.ToString(value);
				}
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String IndexFieldNumeric
			{
				get
				{
					System.Decimal? data = entity.IndexFieldNumeric;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToString and Convert.ToDecimal use the current culture, so text
					// written out under one culture may not parse back under another, for example
					// a comma decimal separator.
					if (value == null || value.Length == 0)
						entity.IndexFieldNumeric = null;
					else
						entity.IndexFieldNumeric = Convert.ToDecimal(value);
				}
			}
			
			public System.String IndexFieldDate
			{
				get
				{
					System.DateTime? data = entity.IndexFieldDate;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToDateTime parses with the current culture, so "03/04/2020" can be
					// read as either March or April depending on that setting.
					if (value == null || value.Length == 0)
						entity.IndexFieldDate = null;
					else
						entity.IndexFieldDate = Convert.ToDateTime(value);
				}
			}
			
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Parsed the same way as IndexFieldDate; no time-zone conversion is applied
					// here.
					if (value == null || value.Length == 0)
						entity.ModifiedUtc = null;
					else
						entity.ModifiedUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String LineItems
			{
				get
				{
					System.String data = entity.LineItems;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.LineItems = null;
					else
						entity.LineItems = Convert.ToString(value);
				}
			}
			
			public System.String IndexFieldTextHash
			{
				get
				{
					System.Int32? data = entity.IndexFieldTextHash;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws for non-numeric text and for values outside the Int32
					// range, such as "3000000000".
					if (value == null || value.Length == 0)
						entity.IndexFieldTextHash = null;
					else
						entity.IndexFieldTextHash = Convert.ToInt32(value);
				}
			}
			
			public System.String MemoFieldTextHash
			{
				get
				{
					System.Int32? data = entity.MemoFieldTextHash;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.MemoFieldTextHash = null;
					else
						entity.MemoFieldTextHash = Convert.ToInt32(value);
				}
			}
			
			
		}
	}
}
