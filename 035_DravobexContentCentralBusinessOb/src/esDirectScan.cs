/*
 * Base entity for a single DirectScan row: its typed nullable properties read and write the
 * underlying DataRow through esEntity helpers and raise PropertyChanged when a setter reports a
 * change. Loading by primary key goes through a dynamic query, which a derived class supplies via
 * GetDynamicQuery, or through the stored procedure named in the metadata. SetProperty sends
 * loosely typed values to the typed properties or to the string facade str, which parses text.
 * InitQuery wires a query's load callback back to this entity, and OnQueryLoaded rejects results
 * with more than one row.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDirectScan : esEntity, System.ComponentModel.INotifyPropertyChanged // esDirectScan
	{
		/// <summary>
		/// Cached related QCard object; the QCardId setter clears it whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal QCard _UpToQCardByQCardId;
		#region Protected/Private Methods
	
		/// <summary>
		/// The base returns null, so the dynamic load path works only in a derived class that
		/// overrides this.
		/// </summary>
		virtual protected esDirectScanQuery GetDynamicQuery()
		{
			return null;
		}
		
		#endregion
	
		#region Public Methods
	
		public esDirectScan() {}
		
		public esDirectScan(DataRow row) : base(row) {}
			
		//=================================================================
		//  virtual public Boolean LoadByPrimaryKey(System.Guid id)
		//=================================================================
		//  Loads a single row from via the primary key
		//=================================================================
		virtual public Boolean LoadByPrimaryKey(System.Guid id)
		{
		
			// The connection's configured access type picks the path; the overload below lets the
			// caller choose it instead.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		virtual public Boolean LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
		
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private Boolean LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDirectScanQuery query = this.GetDynamicQuery();
			// query.Id is an esQueryItem, so the == builds a filter expression rather than
			// comparing two values.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private Boolean LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{	
		
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// Passes the key under the parameter name "Id" to the procedure configured as
			// spLoadByPrimaryKey, "proc_DirectScanLoadByPrimaryKey" in DirectScanMetadata.
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
	
		#region esPropertyChanged
		
		/// <summary>
		/// Declared with new, so it hides any base event; only handlers subscribed to this event
		/// are called by OnPropertyChanged.
		/// </summary>
		public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion esPropertyChanged
	
		#region Set/Get Methods
	
		#region SetProperties
		
        /// <summary>
        /// Applies each key through SetProperty in enumeration order, so an unknown key throws
        /// partway through and leaves the values set before it in place.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
				this.SetProperty(propertyName, values[propertyName]);
            } 
        }
		
		#endregion
		
		#region SetProperty
		
        public override void SetProperty(string name, object value)
        {
			// Ensures a row exists, so the writes below always have a target.
			if (this.Row == null)
				this.AddNew();
			
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
				// Null and string values go through str, which parses them: SetProperty("QCardId",
				// "42") stores 42, and SetProperty("QCardId", null) clears the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{	
						case "Id" : this.str.Id = (string)value; break;							
						case "QCardId" : this.str.QCardId = (string)value; break;							
						case "CreatedUtc" : this.str.CreatedUtc = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "Id":
						
							// Non-string values are applied only when the runtime type matches
							// exactly, so a long 42 for QCardId is skipped without error.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (Nullable<System.Guid>)value;
							break;
						
						case "QCardId":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.QCardId = (Nullable<System.Int32>)value;
							break;
						
						case "CreatedUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (Nullable<System.DateTime>)value;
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
		
		public virtual Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DirectScanMetadata.ColumnNames.Id);
			}
			
			set
			{
				if (base.SetSystemGuid(DirectScanMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(DirectScanMetadata.PropertyNames.Id);
				}
			}
		}
		
		public virtual Nullable<System.Int32> QCardId
		{
			get
			{
				return base.GetSystemInt32(DirectScanMetadata.ColumnNames.QCardId);
			}
			
			set
			{
				if (base.SetSystemInt32(DirectScanMetadata.ColumnNames.QCardId, value))
				{
					// Clears the cached QCard so it no longer reflects the old key, then notifies
					// listeners of both the relation and the key property.
					this._UpToQCardByQCardId = null;
					this.OnPropertyChanged("UpToQCardByQCardId");
					OnPropertyChanged(DirectScanMetadata.PropertyNames.QCardId);
				}
			}
		}
		
		public virtual Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(DirectScanMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if (base.SetSystemDateTime(DirectScanMetadata.ColumnNames.CreatedUtc, value))
				{
					OnPropertyChanged(DirectScanMetadata.PropertyNames.CreatedUtc);
				}
			}
		}
		#endregion
		
		#region String Properties
		
		#region esString Properties

		/// <summary>
		/// Created lazily; the backing field is NonSerialized, so after deserialization a fresh
		/// facade is made on first access.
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
		private esStrings esstrings;
		
		/// <summary>
		/// Text view of the entity's typed properties: getters return string.Empty for null, and
		/// setters treat null or empty as null and parse anything else, so "abc" throws a
		/// FormatException from Guid or Convert.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDirectScan entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.Id = value == null || value == string.Empty ? (System.Nullable<System.Guid>)null : new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			public System.String QCardId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.QCardId;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.QCardId = value == null || value == string.Empty ? (System.Nullable<System.Int32>)null : new System.Nullable<System.Int32>(Convert.ToInt32(value));
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.CreatedUtc = value == null || value == string.Empty ? (System.Nullable<System.DateTime>)null : new System.Nullable<System.DateTime>(Convert.ToDateTime(value));
				}
			}
			
			private esDirectScan entity;
		}
		#endregion
		
		#endregion
		

		#region Protected Methods
		/// <summary>
		/// Setting OnLoadDelegate makes the loaded table populate this entity, and the query shares
		/// this entity's connection.
		/// </summary>
		protected void InitQuery(esDirectScanQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);
			
			// The check runs after PopulateEntity, so a result of two or more rows throws instead
			// of returning.
			if(this.RowCount > 1)
			{
				throw new Exception("esDirectScan can only hold one record of data");
			}
			
			return retVal;
		}

		#endregion
		
    }
}
