/*
 * Holds one Document row as a typed EntitySpaces entity. Nullable properties read and write the
 * row through the base GetSystem and SetSystem helpers, and raise PropertyChanged only when the
 * base setter returns true. Loading by key uses either a query from an override of GetDynamicQuery
 * or the stored procedure named by es.spLoadByPrimaryKey, depending on the access type.
 * SetProperty and the nested esStrings class let callers set columns by name or from text, which
 * is parsed into the typed properties. Query results arrive through OnQueryLoaded, which rejects
 * more than one row.
 */
using System;
using System.Data;
using System.Collections;
using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]

	public abstract class esDocument : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : DocumentMetadata.ColumnNames { }
		/// <summary>
		/// Leaves the entity without a row; SetProperty calls AddNew when Row is null.
		/// </summary>
		public esDocument()
		{}

		/// <summary>
		/// Wraps an existing DataRow instead of creating one.
		/// </summary>
		public esDocument(System.Data.DataRow row)
			: base(row)
		{ }
		#region LoadByPrimaryKey

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType. Any value other than DynamicSQL
		/// takes the stored-procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Makes the same choice, but with the access type given by the caller instead of read from
		/// the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Filters on the Id column and returns whatever Load reports.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocumentQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a single parameter named Id to the procedure named by
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);

			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion
		
		#region INotifyPropertyChange Members

		/// <summary>
		/// Event is raised when a public property value has been Changed.
		/// </summary>
		[field: NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Checks for subscribers first, because invoking a null event delegate throws
			// NullReferenceException.
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		/// <summary>
		///  Sets the many column names at one time.
		/// </summary>
		/// <param name="values">A dictionary of property names and the values to set them to.</param>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies the keys in enumeration order through SetProperty. A key that is neither a
			// known property nor a table column throws partway through, and the keys before it
			// stay set.
			foreach(string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Sets the value for one of the columns supported by this class' table.
		/// </summary>
		/// <param name="name">The name of the integrating programming environment's property to set.
		/// NOT the name of the database column.</param>
		/// <param name="value">The value to set the column to.</param>
		public override void SetProperty(string name, object value)
		{
			// Creates a row on first use, so a new entity can be filled by name.
			if (this.Row == null) this.AddNew();
			
			// The lookup is by property name; here property names and column names coincide.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and text both go through esStrings, which parses the text. For example,
				// "true" for RequiresIndexing becomes true through Convert.ToBoolean, while null
				// or "" sets the column to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "ImportDocFieldData": this.str.ImportDocFieldData = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;
						case "RequiresIndexing": this.str.RequiresIndexing = (string)value; break;
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
						case "CreatedByUserId": this.str.CreatedByUserId = (string)value; break;
						case "CreatedByDomainUserName": this.str.CreatedByDomainUserName = (string)value; break;
						case "CreatedFromCaptureFormTemplateId": this.str.CreatedFromCaptureFormTemplateId = (string)value; break;
						default: break;
					}
				}
				else
				{
					// A non-string value is written only if its runtime type is exactly the
					// column's CLR type. An int 1 for RequiresIndexing, or any value for a name
					// without a case here, passes through with no change and no error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "ImportDocFieldData":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.ImportDocFieldData = (System.Nullable<System.Boolean>)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "ModifiedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "RequiresIndexing":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RequiresIndexing = (System.Nullable<System.Boolean>)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						case "CreatedByUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CreatedByUserId = (System.Nullable<System.Guid>)value;
							break;
						case "CreatedFromCaptureFormTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CreatedFromCaptureFormTemplateId = (System.Nullable<System.Guid>)value;
							break;
						default:
							break;
					}
				}
			}
			else
			{
				// A name outside the metadata may still be a column of the row's table; such
				// values are written raw. Any other name throws.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}	
		
		#region esDynamicQuery Crosswire
	
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic uses whatever an override returns.
		/// </summary>
		protected virtual esDocumentQuery GetDynamicQuery()
		{
			return null;
		}
	
		#endregion

		#region UpTo Properties	

		/// <summary>
		/// Cached related DocType. The DocTypeId setter clears it whenever that key changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;

		/// <summary>
		/// Cached related User. The CreatedByUserId setter clears it whenever that key changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByCreatedByUserId;
				
		#endregion
			
		#region 	Id property. 	

		/// <summary>
		/// Primary key. PropertyChanged is raised only when SetSystemGuid returns true.
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocumentMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentMetadata.ColumnNames.Id, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.Id));
				}
			}
		}
		
		#endregion
		
		#region 	ImportDocFieldData property. 	

		public virtual System.Nullable<System.Boolean> ImportDocFieldData
		{
			get
			{
				return base.GetSystemBoolean(DocumentMetadata.ColumnNames.ImportDocFieldData);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentMetadata.ColumnNames.ImportDocFieldData, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.ImportDocFieldData));
				}
			}
		}
		
		#endregion
		
		#region 	CreatedUtc property. 	

		public virtual System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(DocumentMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocumentMetadata.ColumnNames.CreatedUtc, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.CreatedUtc));
				}
			}
		}
		
		#endregion
		
		#region 	ModifiedUtc property. 	

		public virtual System.Nullable<System.DateTime> ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(DocumentMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(DocumentMetadata.ColumnNames.ModifiedUtc, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.ModifiedUtc));
				}
			}
		}
		
		#endregion
		
		#region 	RequiresIndexing property. 	

		public virtual System.Nullable<System.Boolean> RequiresIndexing
		{
			get
			{
				return base.GetSystemBoolean(DocumentMetadata.ColumnNames.RequiresIndexing);
			}
			
			set
			{
				if(base.SetSystemBoolean(DocumentMetadata.ColumnNames.RequiresIndexing, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.RequiresIndexing));
				}
			}
		}
		
		#endregion
		
		#region 	DocTypeId property. 	

		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocumentMetadata.ColumnNames.DocTypeId);
			}
			
			// When the key changes, the cached DocType is cleared first, then
			// UpToDocTypeByDocTypeId is announced, then DocTypeId itself. Listeners reading the
			// related object during either event therefore see the reset cache.
			set
			{
				if(base.SetSystemGuid(DocumentMetadata.ColumnNames.DocTypeId, value))
				{	
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");	
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.DocTypeId));
				}
			}
		}
		
		#endregion
		
		#region 	CreatedByUserId property. 	

		public virtual System.Nullable<System.Guid> CreatedByUserId
		{
			get
			{
				return base.GetSystemGuid(DocumentMetadata.ColumnNames.CreatedByUserId);
			}
			
			// Same pattern as DocTypeId, but for the cached User.
			set
			{
				if(base.SetSystemGuid(DocumentMetadata.ColumnNames.CreatedByUserId, value))
				{	
					this._UpToUserByCreatedByUserId = null;
					this.OnPropertyChanged("UpToUserByCreatedByUserId");	
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.CreatedByUserId));
				}
			}
		}
		
		#endregion
		
		#region 	CreatedByDomainUserName property. 	

		/// <summary>
		/// The only reference-typed property. Through str, both null and "" become a null column
		/// value.
		/// </summary>
		public virtual System.String CreatedByDomainUserName
		{
			get
			{
				return base.GetSystemString(DocumentMetadata.ColumnNames.CreatedByDomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(DocumentMetadata.ColumnNames.CreatedByDomainUserName, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.CreatedByDomainUserName));
				}
			}
		}
		
		#endregion
		
		#region 	CreatedFromCaptureFormTemplateId property. 	

		public virtual System.Nullable<System.Guid> CreatedFromCaptureFormTemplateId
		{
			get
			{
				return base.GetSystemGuid(DocumentMetadata.ColumnNames.CreatedFromCaptureFormTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentMetadata.ColumnNames.CreatedFromCaptureFormTemplateId, value))
				{
					if(PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(DocumentMetadata.PropertyNames.CreatedFromCaptureFormTemplateId));
				}
			}
		}
		
		#endregion
		
		#region String Properties

		/// <summary>
		/// Created lazily. The backing field is NonSerialized, so after deserialization it is null
		/// and is rebuilt on the next access. Browsable(false) hides it from designers.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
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
		/// A text view over the entity. Getters format values with Convert.ToString and return
		/// String.Empty for null. Setters turn null or an empty string into null and parse any
		/// other text.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esDocument entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					// Convert.ToString on the boxed Guid gives its default hyphenated format.
					System.Nullable<System.Guid> data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid(value) throws FormatException for text that is not a recognised
					// GUID format.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}
			
			public System.String ImportDocFieldData
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.ImportDocFieldData;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any letter case and throws
					// FormatException for other text, such as "1".
					if(value == null || value.Length == 0) 
						entity.ImportDocFieldData = null;
					else
						entity.ImportDocFieldData = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToDateTime parses with the current culture, so text from the getter
					// converts back reliably only under the same culture.
					if(value == null || value.Length == 0) 
						entity.CreatedUtc = null;
					else
						entity.CreatedUtc = System.Convert.ToDateTime(value);
				}
			}
			
			public System.String ModifiedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ModifiedUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ModifiedUtc = null;
					else
						entity.ModifiedUtc = System.Convert.ToDateTime(value);
				}
			}
			
			public System.String RequiresIndexing
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.RequiresIndexing;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.RequiresIndexing = null;
					else
						entity.RequiresIndexing = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new Guid(value);
				}
			}
			
			public System.String CreatedByUserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CreatedByUserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedByUserId = null;
					else
						entity.CreatedByUserId = new Guid(value);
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
					// A whitespace-only string is stored as it is; only null or a zero-length
					// string becomes null.
					if(value == null || value.Length == 0) 
						entity.CreatedByDomainUserName = null;
					else
						entity.CreatedByDomainUserName = System.Convert.ToString(value);
				}
			}
			
			public System.String CreatedFromCaptureFormTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CreatedFromCaptureFormTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedFromCaptureFormTemplateId = null;
					else
						entity.CreatedFromCaptureFormTemplateId = new Guid(value);
				}
			}
			
			/// <summary>
			/// The owning entity; every property reads and writes through it.
			/// </summary>
			private esDocument entity;
		}
		
		#endregion
		
		#region Query Logic
		
		/// <summary>
		/// Wires the query so its results go to OnQueryLoaded and it runs on this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esDocumentQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;			
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates first and checks afterwards. A two-row result fills the entity and then
			// throws, so the caller gets the exception rather than a false return.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esDocument can only hold one record of data");
			}

			return val;
		}

		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
