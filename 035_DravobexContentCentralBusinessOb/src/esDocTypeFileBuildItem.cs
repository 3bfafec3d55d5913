/*
 * Abstract base for an entity holding one DocTypeFileBuildItem row, keyed by Id, with an item
 * type, text, an integer order and links to a DocType and a DocTypeField. Typed nullable
 * properties read and write the row through base helpers and raise PropertyChanged only when a
 * helper reports a change; changing either link id also clears the matching cached parent object.
 * The str wrapper exposes every column as text and parses text back, and SetProperty uses it for
 * null and string input. Loading by Id runs a dynamic query supplied by a subclass or the stored
 * procedure named in the metadata, and OnQueryLoaded rejects more than one row.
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
	/// Encapsulates the 'DocTypeFileBuildItem' table
	/// </summary>

	[Serializable]
	abstract public class esDocTypeFileBuildItem : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Cached parents for DocTypeId and DocTypeFieldId; each is cleared by its id setter when
		/// that value changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic uses the result without a check, so the
		/// dynamic path needs a subclass override.
		/// </summary>
		protected virtual esDocTypeFileBuildItemQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocTypeFileBuildItem()
		{
		}

		public esDocTypeFileBuildItem(DataRow row) : base(row)
		{
		}		
		
		#region LoadByPrimaryKey

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="id">PK: SQL maps to GUID(0,0)</param>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="sqlAccessType">An override of the default sql access type</param>
		/// <param name="id">PK: SQL maps to GUID(0,0)</param>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Uses the access type given by the caller instead of the connection's setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypeFileBuildItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// Passes the key as parameter Id to the procedure named by the metadata's
			// spLoadByPrimaryKey.
			parms.Add("Id", id);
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
			// Adds a row when none exists, so values can be set on a new entity before any load.
			if (this.Row == null) AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if(col != null)
			{
				// Null and string input goes through str: SetProperty("ItemOrder", "7") stores 7,
				// null or zero-length text stores null, and text that does not parse throws from
				// Convert.ToInt32 or the Guid constructor.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "ItemType": this.str.ItemType = (string)value; break;							
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;							
						case "ItemText": this.str.ItemText = (string)value; break;							
						case "ItemOrder": this.str.ItemOrder = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						default: break;
					}
				}
				else
				{
					// Typed input is accepted only on an exact runtime type match:
					// SetProperty("ItemOrder", 7L) passes a long, not System.Int32, so nothing is
					// set. ItemType and ItemText have no case here, so non-string values for them
					// are ignored too.
					switch (name)
					{				
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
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
		/// Maps to DocTypeFileBuildItem.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeFileBuildItemMetadata.ColumnNames.Id);
			}
			
			set
			{		
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(DocTypeFileBuildItemMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFileBuildItem.ItemType
		/// </summary>
		virtual public System.String ItemType
		{
			get
			{
				return base.GetSystemString(DocTypeFileBuildItemMetadata.ColumnNames.ItemType);
			}
			
			set
			{		
				if(base.SetSystemString(DocTypeFileBuildItemMetadata.ColumnNames.ItemType, value))
				{
					OnPropertyChanged("ItemType");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFileBuildItem.DocTypeFieldId
		/// </summary>
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged("DocTypeFieldId");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFileBuildItem.ItemText
		/// </summary>
		virtual public System.String ItemText
		{
			get
			{
				return base.GetSystemString(DocTypeFileBuildItemMetadata.ColumnNames.ItemText);
			}
			
			set
			{		
				if(base.SetSystemString(DocTypeFileBuildItemMetadata.ColumnNames.ItemText, value))
				{
					OnPropertyChanged("ItemText");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFileBuildItem.ItemOrder
		/// </summary>
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeFileBuildItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{		
				// Setting null clears the order; the event fires only when SetSystemInt32 reports
				// a change.
				if(base.SetSystemInt32(DocTypeFileBuildItemMetadata.ColumnNames.ItemOrder, value))
				{
					OnPropertyChanged("ItemOrder");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeFileBuildItem.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeId, value))
				{
					// Clears the cached DocType tied to the old id and raises a change for it
					// before the change for DocTypeId.
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}		
		#region String Properties

		/// <summary>
		/// Built lazily because esstrings is NonSerialized; after deserialization the field is
		/// null, and the next read here recreates the wrapper.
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
		private esDocTypeFileBuildItem.esStrings esstrings;
		
		#endregion
		
		#region esStrings Sub-Class
		/// <summary>
		/// The esStrings subclass is nested inside of the 
		/// esDocTypeFileBuildItem.
		/// It is used for accessing properties of the
		/// entity using strings, so if you don't want to use
		/// strongly typed properties, you also have that option.
		/// <see cref="esDocTypeFileBuildItem"/>
		/// </summary>		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeFileBuildItem entity)
			{
				this.entity = entity;
			}
			
		
	        public System.String Id
	        {
				get
				{
					System.Guid? data = entity.Id;
					// Returns an empty string for null, otherwise the Guid in its 36-character
					// hyphenated form.
					return data == null ? String.Empty : Convert.ToString(data);
				}

	            set
	            {
					// Null or zero-length text clears Id; anything else must parse as a Guid, or
					// the constructor throws FormatException.
					if(value == null || value.Length == 0) 
					{
						entity.Id = null;
					}
					else
					{
						entity.Id = new System.Guid(value);						
					}
	            }
	        }		
		
			public System.String ItemType
			{
				get
				{
					System.String data = entity.ItemType;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
					{
						entity.ItemType = null;
					}
					else
					{
						entity.ItemType = Convert.ToString(value);						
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
		
			public System.String ItemText
			{
				get
				{
					System.String data = entity.ItemText;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
					{
						entity.ItemText = null;
					}
					else
					{
						entity.ItemText = Convert.ToString(value);						
					}
				}
			}
		
	        public System.String ItemOrder
	        {
				get
				{
					System.Int32? data = entity.ItemOrder;
					// Null becomes an empty string; a stored 12 comes back as "12".
					return data == null ? String.Empty : Convert.ToString(data);
				}

	            set
	            {
					if(value == null || value.Length == 0) 
					{
						entity.ItemOrder = null;
					}
					else
					{
						// Convert.ToInt32 uses the current culture; it throws FormatException for
						// text like "1.5" and OverflowException for text beyond the Int32 range,
						// such as "3000000000".
						entity.ItemOrder = Convert.ToInt32(value);						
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
			
			private esDocTypeFileBuildItem entity;
		}
		#endregion	
		
		#region Query Logic
		protected void InitQuery(esDocTypeFileBuildItemQuery query)
		{
			// Routes a loaded query's result table to OnQueryLoaded and runs the query on this
			// entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{			
			// Rows are populated before the count check, so a query matching several rows throws
			// after the entity has already been filled.
			bool val = this.PopulateEntity(table);
	
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeFileBuildItem can only hold one record of data");
			}	
			
			return val;
		}
	    #endregion

	}
}
