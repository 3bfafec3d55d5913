/*
 * Provides the abstract entity base for a single PostScanDocumentField row, with nullable typed
 * properties that read and write the columns named in PostScanDocumentFieldMetadata. A property
 * setter raises PropertyChanged only when the base Set call returns true. The foreign-key setters
 * also clear the cached related object. The nested esStrings class gives string views of each
 * value for binding, and SetProperty routes values by name to either the string view or the typed
 * property. LoadByPrimaryKey runs either a dynamic query or a stored procedure; the dynamic query
 * comes from GetDynamicQuery, which a subclass overrides. OnQueryLoaded rejects results with more
 * than one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

using Dravobex.ContentCentral.BusinessObjects;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentField : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Exposes the metadata column-name constants through the entity type.
		/// </summary>
		public class ColumnNames : PostScanDocumentFieldMetadata.ColumnNames { }
		public esPostScanDocumentField()
		{	
	
		}
	
		public esPostScanDocumentField(DataRow row)
			: base(row)
		{	
	
		}

		#region LoadByPrimaryKey
		/// <summary>
		/// Uses the SQL access type of the entity's own connection to choose between dynamic SQL
		/// and the stored procedure.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Lets the caller choose the access type instead of using the connection's setting; any
		/// value other than DynamicSQL uses the stored procedure.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// GetDynamicQuery returns null in this class, so this path needs a subclass override; with
		/// null, the call to Where throws a NullReferenceException.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esPostScanDocumentFieldQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" is the name passed to the es.spLoadByPrimaryKey procedure.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}		
		#endregion
		
	
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, and raising it is skipped.
			if(this.PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}	
		#endregion
		
		
		/// <summary>
		/// Cached related records. They are set to null when the matching foreign-key property
		/// changes, so a stale parent is not returned.
		/// </summary>
		[CLSCompliant(false)]	
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		[CLSCompliant(false)]	
		protected internal PostScanDocument _UpToPostScanDocumentByPostScanDocumentId;

		
		#region SetProperties
		override public void SetProperties(System.Collections.IDictionary values)
		{
			// Every key must be a string; the foreach cast throws InvalidCastException for a key
			// of any other type.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		#endregion
		
		#region SetProperty
		/// <summary>
		/// Creates a row first if the entity is empty. Null and string values go through the str
		/// converters. For example, ("FieldNumeric", "12.5") becomes Convert.ToDecimal("12.5"). Any
		/// other value is assigned only if its runtime type exactly matches the column type, so an
		/// int 5 given for FieldNumeric is ignored without an error. A name that is not in the
		/// metadata but is a column of the row's table is written directly. Any other name throws
		/// an exception.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			if (this.Row == null)
				this.AddNew();
				
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null takes this branch too, and each str setter turns null into a null column
				// value.
				if (value == null || value.GetType().ToString() == "System.String")
				{				
					// Use the strongly typed property
					switch (name)
					{
						
						case "Id": this.str.Id = (string)value; break; 
						
						case "PostScanDocumentId": this.str.PostScanDocumentId = (string)value; break; 
						
						case "FieldText": this.str.FieldText = (string)value; break; 
						
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break; 
						
						case "FieldNumeric": this.str.FieldNumeric = (string)value; break; 
						
						case "FieldDate": this.str.FieldDate = (string)value; break; 
						
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break; 
						
						case "LineItems": this.str.LineItems = (string)value; break; 
						
					}
				}
				else
				{
					switch (name)
					{
						case "Id":
						
									if (value == null || value.GetType().ToString() == "System.Guid")
										this.Id = (System.Guid?)value;
									break;
						
						case "PostScanDocumentId":
						
									if (value == null || value.GetType().ToString() == "System.Guid")
										this.PostScanDocumentId = (System.Guid?)value;
									break;
						
						case "FieldText":
						
									if (value == null || value.GetType().ToString() == "System.String")
										this.FieldText = (System.String)value;
									break;
						
						case "DocTypeFieldId":
						
									if (value == null || value.GetType().ToString() == "System.Guid")
										this.DocTypeFieldId = (System.Guid?)value;
									break;
						
						case "FieldNumeric":
						
									if (value == null || value.GetType().ToString() == "System.Decimal")
										this.FieldNumeric = (System.Decimal?)value;
									break;
						
						case "FieldDate":
						
									if (value == null || value.GetType().ToString() == "System.DateTime")
										this.FieldDate = (System.DateTime?)value;
									break;
						
						case "ModifiedUtc":
						
									if (value == null || value.GetType().ToString() == "System.DateTime")
										this.ModifiedUtc = (System.DateTime?)value;
									break;
						
						case "LineItems":
						
									if (value == null || value.GetType().ToString() == "System.String")
										this.LineItems = (System.String)value;
									break;
						
						// A metadata property that is not listed in the switch is ignored.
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

		#region MyQuery
		virtual protected esPostScanDocumentFieldQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		#region Properties

		#region Id
		/// <summary>
		/// Each property below reads or writes the named column through the base accessors, and
		/// PropertyChanged is raised only when the base setter returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentFieldMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentFieldMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		#endregion
		
		#region PostScanDocumentId
		virtual public System.Guid? PostScanDocumentId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentFieldMetadata.ColumnNames.PostScanDocumentId, value))
				{
					// Clears the cached parent so the next access uses the new key, then announces
					// both the relation and the key.
					this._UpToPostScanDocumentByPostScanDocumentId = null;
					this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
					this.OnPropertyChanged("PostScanDocumentId");
				}
			}
		}
		#endregion
		
		#region FieldText
		virtual public System.String FieldText
		{
			get
			{
				return base.GetSystemString(PostScanDocumentFieldMetadata.ColumnNames.FieldText);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentFieldMetadata.ColumnNames.FieldText, value))
					this.OnPropertyChanged("FieldText");
			}
		}
		#endregion
		
		#region DocTypeFieldId
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Works like the PostScanDocumentId setter: it clears the cached DocTypeField
					// and raises two change events.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					this.OnPropertyChanged("DocTypeFieldId");
				}
			}
		}
		#endregion
		
		#region FieldNumeric
		virtual public System.Decimal? FieldNumeric
		{
			get
			{
				return base.GetSystemDecimal(PostScanDocumentFieldMetadata.ColumnNames.FieldNumeric);
			}
			
			set
			{
				if(base.SetSystemDecimal(PostScanDocumentFieldMetadata.ColumnNames.FieldNumeric, value))
					this.OnPropertyChanged("FieldNumeric");
			}
		}
		#endregion
		
		#region FieldDate
		virtual public System.DateTime? FieldDate
		{
			get
			{
				return base.GetSystemDateTime(PostScanDocumentFieldMetadata.ColumnNames.FieldDate);
			}
			
			set
			{
				if(base.SetSystemDateTime(PostScanDocumentFieldMetadata.ColumnNames.FieldDate, value))
					this.OnPropertyChanged("FieldDate");
			}
		}
		#endregion
		
		#region ModifiedUtc
		virtual public System.DateTime? ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(PostScanDocumentFieldMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(PostScanDocumentFieldMetadata.ColumnNames.ModifiedUtc, value))
					this.OnPropertyChanged("ModifiedUtc");
			}
		}
		#endregion
		
		#region LineItems
		virtual public System.String LineItems
		{
			get
			{
				return base.GetSystemString(PostScanDocumentFieldMetadata.ColumnNames.LineItems);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentFieldMetadata.ColumnNames.LineItems, value))
					this.OnPropertyChanged("LineItems");
			}
		}
		#endregion

		#endregion	
			
		#region String Properties
		
		/// <summary>
		/// Created on first access. esstrings is not serialized, so after deserialization a new
		/// wrapper is created on the next read.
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
        #region esStrings Class (Public)
		
		/// <summary>
		/// Gets and sets each column as text. The getters return an empty string for null, and the
		/// setters treat null or an empty string as null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esPostScanDocumentField entity)
			{
				this.entity = entity;
			}

			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// A string that is not a valid GUID throws FormatException from the Guid
					// constructor.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String PostScanDocumentId
			{
				get
				{
					System.Guid? data = entity.PostScanDocumentId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.PostScanDocumentId = null;
					else
						entity.PostScanDocumentId = new System.Guid(value);
				}
			}
			
			public System.String FieldText
			{
				get
				{
					System.String data = entity.FieldText;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FieldText = null;
					else
						entity.FieldText = Convert.ToString(value);
				}
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String FieldNumeric
			{
				get
				{
					System.Decimal? data = entity.FieldNumeric;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FieldNumeric = null;
					else
						entity.FieldNumeric = Convert.ToDecimal(value);
				}
			}
			
			public System.String FieldDate
			{
				get
				{
					System.DateTime? data = entity.FieldDate;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToDateTime parses using the current culture, so the same text can
					// give different dates on different machines.
					if (value == null || value.Length == 0)
						entity.FieldDate = null;
					else
						entity.FieldDate = Convert.ToDateTime(value);
				}
			}
			
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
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
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.LineItems = null;
					else
						entity.LineItems = Convert.ToString(value);
				}
			}
		

			/// <summary>
			/// The entity whose typed properties this wrapper reads and writes; it is set once in
			/// the constructor.
			/// </summary>
			private esPostScanDocumentField entity;
		}
		#endregion
		

		[NonSerialized]
		private esStrings esstrings = null;
		#endregion	
		
		#region Query Logic
		/// <summary>
		/// The query shares the entity's connection, and its results come back through
		/// OnQueryLoaded.
		/// </summary>
		protected void InitQuery(esPostScanDocumentFieldQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row is loaded before the count is checked, so when more than one row comes back,
			// the exception is thrown after the entity has already been filled.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esPostScanDocumentField can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
		
	}
}
