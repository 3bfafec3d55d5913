/*
 * Abstract base for an entity that holds one DocTypeFieldRecognitionZoneCondition row. Typed
 * nullable properties read and write the row's columns through base helpers keyed by ColumnNames,
 * and they raise PropertyChanged only when a helper reports a change. The str wrapper offers the
 * same values as text and parses text back, and SetProperty routes loosely typed input either to
 * that wrapper or to the typed setters. Loading by key goes through a dynamic query, which a
 * subclass must supply from GetDynamicQuery and wire with InitQuery, or through the stored
 * procedure named in the metadata. OnQueryLoaded rejects results with more than one row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Encapsulates the 'DocTypeFieldRecognitionZoneCondition' table
	/// </summary>

	[Serializable]
	abstract public class esDocTypeFieldRecognitionZoneCondition : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Cached related DocTypeField for this row's DocTypeFieldId; the DocTypeFieldId setter
		/// clears it whenever it changes the value, so a parent belonging to an old id is not kept.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result without a
		/// check, so dynamic loading needs a subclass override that returns a query.
		/// </summary>
		protected virtual esDocTypeFieldRecognitionZoneConditionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocTypeFieldRecognitionZoneCondition()
		{
		}

		public esDocTypeFieldRecognitionZoneCondition(DataRow row) : base(row)
		{
		}		
		
		#region LoadByPrimaryKey

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="docTypeFieldRecognitionZoneId">PK: SQL maps to GUID(0,0)</param>
		public virtual bool LoadByPrimaryKey(System.Guid docTypeFieldRecognitionZoneId)
		{
			// Chooses the loading path from the connection's configured access type; the overload
			// below lets a caller force one path instead.
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeFieldRecognitionZoneId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeFieldRecognitionZoneId);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="sqlAccessType">An override of the default sql access type</param>
		/// <param name="docTypeFieldRecognitionZoneId">PK: SQL maps to GUID(0,0)</param>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid docTypeFieldRecognitionZoneId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeFieldRecognitionZoneId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeFieldRecognitionZoneId);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid docTypeFieldRecognitionZoneId)
		{
			esDocTypeFieldRecognitionZoneConditionQuery query = this.GetDynamicQuery();
			// Filters on the key column; when the query was wired through InitQuery, its load
			// delegate passes the result to OnQueryLoaded, which fills this entity.
			query.Where(query.DocTypeFieldRecognitionZoneId == docTypeFieldRecognitionZoneId);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid docTypeFieldRecognitionZoneId)
		{
			esParameters parms = new esParameters();
			// Passes the key as parameter DocTypeFieldRecognitionZoneId to the procedure named by
			// the metadata's spLoadByPrimaryKey.
			parms.Add("DocTypeFieldRecognitionZoneId", docTypeFieldRecognitionZoneId);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region PropertyChanged
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		#endregion
		
		#region OnPropertyChanged
		
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		#region SetProperties
		
		/// <summary>
		/// Makes a null value safe assignment to Properties.
		/// </summary>
		/// <param name="values"></param>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		#endregion
		
		#region SetProperty
		
		/// <summary>
		/// Makes a null value safe assignment to a Property.
		/// </summary>
		/// <param name="name"></param>
		public override void SetProperty(string name, object value)
		{
			// Creates a row first so a freshly constructed entity can take values before any load.
			if (this.Row == null) AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if(col != null)
			{
				// Null and string values go through the str wrapper, which turns null or
				// zero-length text into null and parses other text, so SetProperty("DocTypeId",
				// "not-a-guid") throws a FormatException from the Guid constructor.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "DocTypeFieldRecognitionZoneId": this.str.DocTypeFieldRecognitionZoneId = (string)value; break;							
						case "DocTypeFieldValue": this.str.DocTypeFieldValue = (string)value; break;							
						case "ConditionOperator": this.str.ConditionOperator = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;							
						default: break;
					}
				}
				else
				{
					// Other values are set only when their runtime type is exactly System.Guid; a
					// non-string value for DocTypeFieldValue or ConditionOperator, or an Int32 for
					// a Guid column, matches no case and is dropped without error.
					switch (name)
					{				
						case "DocTypeFieldRecognitionZoneId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldRecognitionZoneId = (System.Guid?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						default: break;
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
		
	
		/// <summary>
		/// Maps to DocTypeFieldRecognitionZoneCondition.DocTypeFieldRecognitionZoneId
		/// </summary>
		virtual public System.Guid? DocTypeFieldRecognitionZoneId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldRecognitionZoneId);
			}
			
			set
			{		
				// The event fires only when SetSystemGuid returns true, so listeners see nothing
				// for assignments the helper does not report as changes.
				if(base.SetSystemGuid(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldRecognitionZoneId, value))
				{
					OnPropertyChanged("DocTypeFieldRecognitionZoneId");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFieldRecognitionZoneCondition.DocTypeFieldValue
		/// </summary>
		virtual public System.String DocTypeFieldValue
		{
			get
			{
				return base.GetSystemString(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldValue);
			}
			
			set
			{		
				if(base.SetSystemString(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldValue, value))
				{
					OnPropertyChanged("DocTypeFieldValue");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFieldRecognitionZoneCondition.ConditionOperator
		/// </summary>
		virtual public System.String ConditionOperator
		{
			get
			{
				return base.GetSystemString(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.ConditionOperator);
			}
			
			set
			{		
				if(base.SetSystemString(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.ConditionOperator, value))
				{
					OnPropertyChanged("ConditionOperator");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFieldRecognitionZoneCondition.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{		
				if(base.SetSystemGuid(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeId, value))
				{
					OnPropertyChanged("DocTypeId");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFieldRecognitionZoneCondition.DocTypeFieldId
		/// </summary>
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Clears the cached DocTypeField because it belonged to the old id, and raises
					// a change for it before the change for DocTypeFieldId.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged("DocTypeFieldId");
				}
			}
		}		
		#region String Properties

		/// <summary>
		/// Created lazily on first use and kept in esstrings, which is not serialized, so after
		/// deserialization the wrapper is rebuilt here on demand.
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
		
		[NonSerialized]
		private esDocTypeFieldRecognitionZoneCondition.esStrings esstrings;
		
		#endregion
		
		#region esStrings Sub-Class
		/// <summary>
		/// The esStrings subclass is nested inside of the 
		/// esDocTypeFieldRecognitionZoneCondition.
		/// It is used for accessing properties of the
		/// entity using strings, so if you don't want to use
		/// strongly typed properties, you also have that option.
		/// <see cref="esDocTypeFieldRecognitionZoneCondition"/>
		/// </summary>		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFieldRecognitionZoneCondition entity)
			{
				this.entity = entity;
			}
			
		
	        public System.String DocTypeFieldRecognitionZoneId
	        {
				get
				{
					System.Guid? data = entity.DocTypeFieldRecognitionZoneId;
					// Null becomes an empty string; a value is formatted by Guid.ToString in its
					// 36-character hyphenated form.
					return data == null ? String.Empty : Convert.ToString(data);
				}

	            set
	            {
					// Null or zero-length text clears the column; other text must parse as a Guid,
					// or the constructor throws FormatException.
					if(value == null || value.Length == 0) 
					{
						entity.DocTypeFieldRecognitionZoneId = null;
					}
					else
					{
						entity.DocTypeFieldRecognitionZoneId = new System.Guid(value);						
					}
	            }
	        }		
		
			public System.String DocTypeFieldValue
			{
				get
				{
					System.String data = entity.DocTypeFieldValue;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					// Any non-empty text is stored as is, while zero-length text is stored as null
					// rather than as an empty value.
					if(value == null || value.Length == 0) 
					{
						entity.DocTypeFieldValue = null;
					}
					else
					{
						entity.DocTypeFieldValue = Convert.ToString(value);						
					}
				}
			}
		
			public System.String ConditionOperator
			{
				get
				{
					System.String data = entity.ConditionOperator;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
					{
						entity.ConditionOperator = null;
					}
					else
					{
						entity.ConditionOperator = Convert.ToString(value);						
					}
				}
			}
		
	        public System.String DocTypeId
	        {
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? String.Empty : Convert.ToString(data);
				}

	            set
	            {
					if(value == null || value.Length == 0) 
					{
						entity.DocTypeId = null;
					}
					else
					{
						entity.DocTypeId = new System.Guid(value);						
					}
	            }
	        }
		
	        public System.String DocTypeFieldId
	        {
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? String.Empty : Convert.ToString(data);
				}

	            set
	            {
					if(value == null || value.Length == 0) 
					{
						entity.DocTypeFieldId = null;
					}
					else
					{
						entity.DocTypeFieldId = new System.Guid(value);						
					}
	            }
	        }
			
			private esDocTypeFieldRecognitionZoneCondition entity;
		}
		#endregion	
		
		#region Query Logic
		/// <summary>
		/// Wires a query so that its load hands the result table to OnQueryLoaded and runs on this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esDocTypeFieldRecognitionZoneConditionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{			
			// Populates first and checks the count afterwards, so when a query matches two rows
			// the entity already holds them when the exception is thrown.
			bool val = this.PopulateEntity(table);
	
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFieldRecognitionZoneCondition can only hold one record of data");
			}	
			
			return val;
		}
	    #endregion

	}
}
