/*
 * Base collection and entity classes for FieldAssociation rows, built on EntitySpaces. The
 * collection and the entity each hook a query so its loaded DataTable comes back through their own
 * OnQueryLoaded, which fills many rows or exactly one. LoadByPrimaryKey uses either a dynamic
 * WHERE on Id or a stored procedure, depending on the SQL access type. Typed properties read and
 * write the row through the base Get/Set helpers and raise PropertyChanged only when the helper
 * reports a change. The nested esStrings class gives each column a string view with parsing, and
 * SetProperty routes null or string values through it and typed values through the typed
 * properties.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'FieldAssociation' table
	/// </summary>

	[Serializable]
	public abstract class esFieldAssociationCollection : esEntityCollection
	{
		public esFieldAssociationCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "FieldAssociationCollection";
		}

        #region Query Logic
		/// <summary>
		/// Must run before the query loads. It makes query results flow into OnQueryLoaded and has
		/// the query share this collection's connection.
		/// </summary>
		protected void InitQuery(esFieldAssociationQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Fills the collection from the table and returns false when the result is empty, true
		/// when it has at least one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);

			return (this.RowCount > 0);
		}
        #endregion
		
		/// <summary>
		/// The "as" cast gives null for a query of another type, and InitQuery then throws
		/// NullReferenceException on its first member access.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esFieldAssociationQuery);
		}
		
		#region Esoteric

		/// <summary>
		/// The base result is cast with "as", so anything that is not a FieldAssociation comes back
		/// as null.
		/// </summary>
		public virtual FieldAssociation DetachEntity(FieldAssociation entity)
		{
			return base.DetachEntity(entity) as FieldAssociation;
		}
		
		public virtual FieldAssociation AttachEntity(FieldAssociation entity)
		{
			return base.AttachEntity(entity) as FieldAssociation;
		}
		
		public virtual void Combine(FieldAssociationCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; an element of another type yields
		/// null.
		/// </summary>
		new public FieldAssociation this[int index]
		{
			get
			{
				return base[index] as FieldAssociation;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(FieldAssociation);
		}
		#endregion
	}
	
	[Serializable]
	public abstract class esFieldAssociation : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so LoadByPrimaryKeyDynamic throws NullReferenceException unless a
		/// derived class overrides this to supply a query.
		/// </summary>
		protected virtual esFieldAssociationQuery GetDynamicQuery()
		{
			return null;
		}

		public esFieldAssociation()
		{	
		}

		public esFieldAssociation(DataRow row) : base(row)
		{
		}

        /// <summary>
        /// Any access type other than DynamicSQL, read from the entity's connection, goes to the
        /// stored procedure path.
        /// </summary>
        public virtual bool LoadByPrimaryKey(System.Guid id)
        {
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
        }

        /// <summary>
        /// Same dispatch as above, but the caller chooses the access type instead of the
        /// connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
        {
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Adds the condition Id == id and returns whatever query.Load reports.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esFieldAssociationQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// The parameter name "Id" must match the stored procedure's parameter; the procedure name
		/// comes from es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised only when at least one handler is attached; otherwise this does nothing.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
		}
        #endregion

	    /// <summary>
	    /// Applies the entries in the dictionary's enumeration order. The foreach casts each key to
	    /// string, so a non-string key throws InvalidCastException.
	    /// </summary>
	    public override void SetProperties(IDictionary values)
	    {
	        foreach (string propertyName in values.Keys)
	        {
	            this.SetProperty(propertyName, values[propertyName]);
	        }
	    }

	    public override void SetProperty(string name, object value)
		{
			// An entity with no row gets one from AddNew first, so a fresh entity can be filled by
			// name.
			if (this.Row == null) this.AddNew();

            // Resolution order: a metadata property name first, then a raw DataRow column,
            // otherwise an exception.
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
			{
				// Null and string values go through esStrings, which parses them. For example "42"
				// for HitCount becomes 42 through Convert.ToInt32, and "" for any column sets
				// null. A name missing from this switch is silently ignored.
				if (value == null || value.GetType().ToString() == "System.String")
				{
				  // Use the strongly typed property
				  switch (name)
				  {				
					case "Id": this.str.Id = (string)value; break;							
					case "CatalogId": this.str.CatalogId = (string)value; break;							
					case "DocTypeId": this.str.DocTypeId = (string)value; break;								
					case "ContextHash": this.str.ContextHash = (string)value; break;								
					case "ContextFields": this.str.ContextFields = (string)value; break;							
					case "ContextSpecificity": this.str.ContextSpecificity = (string)value; break;								
					case "TargetFieldName": this.str.TargetFieldName = (string)value; break;								
					case "TargetFieldValue": this.str.TargetFieldValue = (string)value; break;							
					case "HitCount": this.str.HitCount = (string)value; break;							
					case "OverrideCount": this.str.OverrideCount = (string)value; break;							
					case "LastConfirmedUtc": this.str.LastConfirmedUtc = (string)value; break;							
					case "LastOverriddenUtc": this.str.LastOverriddenUtc = (string)value; break;							
					case "CreatedByUserId": this.str.CreatedByUserId = (string)value; break;							
					case "LastConfirmedByUserId": this.str.LastConfirmedByUserId = (string)value; break;
				  }
				}
				else
				{
				  // A non-string value is assigned only when its runtime type matches exactly. A
				  // long 5 for HitCount is System.Int64, so nothing is written. String columns
				  // such as ContextHash have no case and fall to default.
				  switch (name)
					{
					case "Id":
					
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.Id = (System.Nullable<System.Guid>)value;
							
						break;
						
					case "CatalogId":
					
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.CatalogId = (System.Nullable<System.Guid>)value;
							
						break;
						
					case "DocTypeId":
					
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.DocTypeId = (System.Nullable<System.Guid>)value;
							
						break;
						
					case "ContextSpecificity":
					
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.ContextSpecificity = (System.Nullable<System.Int32>)value;
							
						break;
						
					case "HitCount":
					
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.HitCount = (System.Nullable<System.Int32>)value;
							
						break;
						
					case "OverrideCount":
					
						if (value == null || value.GetType().ToString() == "System.Int32")
							this.OverrideCount = (System.Nullable<System.Int32>)value;
							
						break;
						
					case "LastConfirmedUtc":
					
						if (value == null || value.GetType().ToString() == "System.DateTime")
							this.LastConfirmedUtc = (System.Nullable<System.DateTime>)value;
							
						break;
						
					case "LastOverriddenUtc":
					
						if (value == null || value.GetType().ToString() == "System.DateTime")
							this.LastOverriddenUtc = (System.Nullable<System.DateTime>)value;
							
						break;
						
					case "CreatedByUserId":
					
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.CreatedByUserId = (System.Nullable<System.Guid>)value;
							
						break;
						
					case "LastConfirmedByUserId":
					
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.LastConfirmedByUserId = (System.Nullable<System.Guid>)value;
							
						break;
						
					default:
						break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column that is in the table but not in the metadata is written as-is, with no
				// type conversion and no PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				// The message includes the unmatched name.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		
		}	
		
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				// Each getter reads the named column through the base typed helper, so the column
				// name constant must exist in FieldAssociationMetadata.
				return base.GetSystemGuid(FieldAssociationMetadata.ColumnNames.Id);
			}
			
			set
			{
				// SetSystemGuid returns true only when it reports a change, so assigning an equal
				// value raises no PropertyChanged.
				if(base.SetSystemGuid(FieldAssociationMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}		
		
		public virtual System.Nullable<System.Guid> CatalogId
		{
			get
			{
				return base.GetSystemGuid(FieldAssociationMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				if(base.SetSystemGuid(FieldAssociationMetadata.ColumnNames.CatalogId, value))
					this.OnPropertyChanged("CatalogId");
			}
		}		
		
		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(FieldAssociationMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(FieldAssociationMetadata.ColumnNames.DocTypeId, value))
					this.OnPropertyChanged("DocTypeId");
			}
		}		
		
		public virtual System.String ContextHash
		{
			get
			{
				return base.GetSystemString(FieldAssociationMetadata.ColumnNames.ContextHash);
			}
			
			set
			{
				if(base.SetSystemString(FieldAssociationMetadata.ColumnNames.ContextHash, value))
					this.OnPropertyChanged("ContextHash");
			}
		}		
		
		public virtual System.String ContextFields
		{
			get
			{
				return base.GetSystemString(FieldAssociationMetadata.ColumnNames.ContextFields);
			}
			
			set
			{
				if(base.SetSystemString(FieldAssociationMetadata.ColumnNames.ContextFields, value))
					this.OnPropertyChanged("ContextFields");
			}
		}		
		
		public virtual System.Nullable<System.Int32> ContextSpecificity
		{
			get
			{
				return base.GetSystemInt32(FieldAssociationMetadata.ColumnNames.ContextSpecificity);
			}
			
			set
			{
				if(base.SetSystemInt32(FieldAssociationMetadata.ColumnNames.ContextSpecificity, value))
					this.OnPropertyChanged("ContextSpecificity");
			}
		}		
		
		public virtual System.String TargetFieldName
		{
			get
			{
				return base.GetSystemString(FieldAssociationMetadata.ColumnNames.TargetFieldName);
			}
			
			set
			{
				if(base.SetSystemString(FieldAssociationMetadata.ColumnNames.TargetFieldName, value))
					this.OnPropertyChanged("TargetFieldName");
			}
		}		
		
		public virtual System.String TargetFieldValue
		{
			get
			{
				return base.GetSystemString(FieldAssociationMetadata.ColumnNames.TargetFieldValue);
			}
			
			set
			{
				if(base.SetSystemString(FieldAssociationMetadata.ColumnNames.TargetFieldValue, value))
					this.OnPropertyChanged("TargetFieldValue");
			}
		}		
		
		public virtual System.Nullable<System.Int32> HitCount
		{
			get
			{
				return base.GetSystemInt32(FieldAssociationMetadata.ColumnNames.HitCount);
			}
			
			set
			{
				if(base.SetSystemInt32(FieldAssociationMetadata.ColumnNames.HitCount, value))
					this.OnPropertyChanged("HitCount");
			}
		}		
		
		public virtual System.Nullable<System.Int32> OverrideCount
		{
			get
			{
				return base.GetSystemInt32(FieldAssociationMetadata.ColumnNames.OverrideCount);
			}
			
			set
			{
				if(base.SetSystemInt32(FieldAssociationMetadata.ColumnNames.OverrideCount, value))
					this.OnPropertyChanged("OverrideCount");
			}
		}		
		
		public virtual System.Nullable<System.DateTime> LastConfirmedUtc
		{
			get
			{
				return base.GetSystemDateTime(FieldAssociationMetadata.ColumnNames.LastConfirmedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(FieldAssociationMetadata.ColumnNames.LastConfirmedUtc, value))
					this.OnPropertyChanged("LastConfirmedUtc");
			}
		}		
		
		public virtual System.Nullable<System.DateTime> LastOverriddenUtc
		{
			get
			{
				return base.GetSystemDateTime(FieldAssociationMetadata.ColumnNames.LastOverriddenUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(FieldAssociationMetadata.ColumnNames.LastOverriddenUtc, value))
					this.OnPropertyChanged("LastOverriddenUtc");
			}
		}		
		
		public virtual System.Nullable<System.Guid> CreatedByUserId
		{
			get
			{
				return base.GetSystemGuid(FieldAssociationMetadata.ColumnNames.CreatedByUserId);
			}
			
			set
			{
				if(base.SetSystemGuid(FieldAssociationMetadata.ColumnNames.CreatedByUserId, value))
					this.OnPropertyChanged("CreatedByUserId");
			}
		}		
		
		public virtual System.Nullable<System.Guid> LastConfirmedByUserId
		{
			get
			{
				return base.GetSystemGuid(FieldAssociationMetadata.ColumnNames.LastConfirmedByUserId);
			}
			
			set
			{
				if(base.SetSystemGuid(FieldAssociationMetadata.ColumnNames.LastConfirmedByUserId, value))
					this.OnPropertyChanged("LastConfirmedByUserId");
			}
		}
		
		#region String Properties

		/// <summary>
		/// Created lazily on first access. BrowsableAttribute(false) keeps it out of property
		/// grids.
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


        #region Query Logic
		/// <summary>
		/// Same wiring as the collection's InitQuery, but it uses the entity's own connection.
		/// </summary>
		protected void InitQuery(esFieldAssociationQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esFieldAssociation can only hold one record of data");
			}

			return val;
		}
        #endregion	

      /// <summary>
      /// Left out of serialization; after deserialization the field is null and str rebuilds the
      /// wrapper on first use.
      /// </summary>
      [NonSerialized]
      private esStrings esstrings = null;
      
      [Serializable]
      public sealed class esStrings
      {
      	public esStrings(esFieldAssociation entity)
      	{
      		this.entity = entity;
      	}
      	
      	private esFieldAssociation entity;
		
		public System.String Id
		{
			get
			{
				System.Nullable<System.Guid> data = entity.Id;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				// new Guid throws FormatException on malformed text; the getter uses
				// Convert.ToString on the boxed Guid, which gives its default format.
				if (value == null || value.Length == 0)
					entity.Id = null;
				else
					entity.Id = new System.Guid(value);
			}
		}
					
		public System.String CatalogId
		{
			get
			{
				System.Nullable<System.Guid> data = entity.CatalogId;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.CatalogId = null;
				else
					entity.CatalogId = new System.Guid(value);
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
				if (value == null || value.Length == 0)
					entity.DocTypeId = null;
				else
					entity.DocTypeId = new System.Guid(value);
			}
		}
					
		public System.String ContextHash
		{
			get
			{
				System.String data = entity.ContextHash;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				// For text columns an empty string cannot be stored through this view: it becomes
				// null.
				if (value == null || value.Length == 0)
					entity.ContextHash = null;
				else
					entity.ContextHash = System.Convert.ToString(value);
			}
		}
					
		public System.String ContextFields
		{
			get
			{
				System.String data = entity.ContextFields;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.ContextFields = null;
				else
					entity.ContextFields = System.Convert.ToString(value);
			}
		}
					
		public System.String ContextSpecificity
		{
			get
			{
				System.Nullable<System.Int32> data = entity.ContextSpecificity;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				// Convert.ToInt32 turns "12" into 12 and throws FormatException for non-numeric
				// text and OverflowException for values outside Int32.
				if (value == null || value.Length == 0)
					entity.ContextSpecificity = null;
				else
					entity.ContextSpecificity = System.Convert.ToInt32(value);
			}
		}
					
		public System.String TargetFieldName
		{
			get
			{
				System.String data = entity.TargetFieldName;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.TargetFieldName = null;
				else
					entity.TargetFieldName = System.Convert.ToString(value);
			}
		}
					
		public System.String TargetFieldValue
		{
			get
			{
				System.String data = entity.TargetFieldValue;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.TargetFieldValue = null;
				else
					entity.TargetFieldValue = System.Convert.ToString(value);
			}
		}
					
		public System.String HitCount
		{
			get
			{
				System.Nullable<System.Int32> data = entity.HitCount;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.HitCount = null;
				else
					entity.HitCount = System.Convert.ToInt32(value);
			}
		}
					
		public System.String OverrideCount
		{
			get
			{
				System.Nullable<System.Int32> data = entity.OverrideCount;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.OverrideCount = null;
				else
					entity.OverrideCount = System.Convert.ToInt32(value);
			}
		}
					
		public System.String LastConfirmedUtc
		{
			get
			{
				System.Nullable<System.DateTime> data = entity.LastConfirmedUtc;
				// Convert.ToString and Convert.ToDateTime both use the current culture, so text
				// round-trips only when read and written under the same culture.
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.LastConfirmedUtc = null;
				else
					entity.LastConfirmedUtc = System.Convert.ToDateTime(value);
			}
		}
					
		public System.String LastOverriddenUtc
		{
			get
			{
				System.Nullable<System.DateTime> data = entity.LastOverriddenUtc;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.LastOverriddenUtc = null;
				else
					entity.LastOverriddenUtc = System.Convert.ToDateTime(value);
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
				// Parsed with new Guid like Id, so malformed text throws FormatException.
				if (value == null || value.Length == 0)
					entity.CreatedByUserId = null;
				else
					entity.CreatedByUserId = new System.Guid(value);
			}
		}
					
		public System.String LastConfirmedByUserId
		{
			get
			{
				System.Nullable<System.Guid> data = entity.LastConfirmedByUserId;
				return data == null ? System.String.Empty : System.Convert.ToString(data);
			}

			set
			{
				if (value == null || value.Length == 0)
					entity.LastConfirmedByUserId = null;
				else
					entity.LastConfirmedByUserId = new System.Guid(value);
			}
		}			
      	
      }
	}
}
