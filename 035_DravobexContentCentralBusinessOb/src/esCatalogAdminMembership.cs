/*
 * Base entity for one CatalogAdminMembership row with Guid columns Id, CatalogId and UserId, whose
 * names come from CatalogAdminMembershipMetadata.ColumnNames. Typed properties read and write the
 * row through the base Guid getter and setter, and the two foreign key setters drop the cached
 * Catalog or User when the key changes. SetProperty passes loose values either through the
 * esStrings text wrapper or into the typed properties. Primary key loads use either a dynamic
 * query from GetDynamicQuery, fed back through OnQueryLoaded, or the procedure named in
 * es.spLoadByPrimaryKey.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalogAdminMembership : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		#region Virtual Query Methods

		/// <summary>
		/// Returns null here, so subclasses must supply the query for the DynamicSQL path;
		/// otherwise query.Where throws NullReferenceException.
		/// </summary>
		virtual protected esCatalogAdminMembershipQuery GetDynamicQuery
		(
		)
		{
			return null;
		}

		#endregion

		/// <summary>
		/// Parent caches. The CatalogId and UserId setters reset them to null when the key value
		/// changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		/// <summary>
		/// Built lazily by str and not serialized, so it is rebuilt after deserialization.
		/// </summary>
		[NonSerialized]
		private esCatalogAdminMembership.esStrings esstrings;
	
		public esCatalogAdminMembership()
		{
		}

		public esCatalogAdminMembership(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// The connection's SqlAccessType decides: DynamicSQL uses a query, and any other value
		/// uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);

		}

		/// <summary>
		/// Same choice, but from the access type the caller passes.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		#endregion

		/// <summary>
		/// Filters on Id only. OnQueryLoaded throws if more than one row comes back.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esCatalogAdminMembershipQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// The key is passed as the parameter "Id".
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		#region esQueryItem

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
        {
            // Adds a row first when the entity has none.
            if (this.Row == null) this.AddNew();


            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // Null also lands here, and the string setters map null and "" to null, so null
                // clears a known property.
                if (value == null || value.GetType().ToString() == "System.String")
                {
		            switch (name)
		            {
                        case "Id": this.str.Id = (string)value; break;
                        case "CatalogId": this.str.CatalogId = (string)value; break;
                        case "UserId": this.str.UserId = (string)value; break;
                    }
                }
                else
                {
		            // Only values whose runtime type is exactly Guid are assigned. Any other type
		            // is dropped without error.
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
                        case "UserId":
				            if (value == null || value.GetType().ToString() == "System.Guid")
					            this.UserId = (System.Nullable<System.Guid>)value;
				            break;
			            default:
				            break;
		            }
                }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // The name is in the DataTable but not in the metadata, so the value is written to
                // the row unconverted.
                this.Row[name] = value;
            }
            else
            {
                // Throws for a name found in neither the metadata nor the row's table.
                throw new Exception("SetProperty Error: '" + name + "' not found");            
            }
        }

		#endregion

		#region Properties

		public virtual System.Nullable<System.Guid> Id
        {
            get
            {
                return base.GetSystemGuid(CatalogAdminMembershipMetadata.ColumnNames.Id);
            }
            
            set
            {
                if (base.SetSystemGuid(CatalogAdminMembershipMetadata.ColumnNames.Id, value))
				{
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
            }
        }
		
		public virtual System.Nullable<System.Guid> CatalogId
        {
            get
            {
                return base.GetSystemGuid(CatalogAdminMembershipMetadata.ColumnNames.CatalogId);
            }
            
            set
            {
                if (base.SetSystemGuid(CatalogAdminMembershipMetadata.ColumnNames.CatalogId, value))
				{
					// A changed CatalogId invalidates the cached Catalog, and listeners hear about
					// UpToCatalogByCatalogId before CatalogId.
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CatalogId"));
				}
            }
        }
		
		public virtual System.Nullable<System.Guid> UserId
        {
            get
            {
                return base.GetSystemGuid(CatalogAdminMembershipMetadata.ColumnNames.UserId);
            }
            
            set
            {
                if (base.SetSystemGuid(CatalogAdminMembershipMetadata.ColumnNames.UserId, value))
				{
					// Same for the cached User when UserId changes.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
				}
            }
        }
		
		#endregion

		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esCatalogAdminMembership.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esCatalogAdminMembership.esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Text view of the three Guid properties. Getters return "" for null, and setters turn
		/// null or "" into null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCatalogAdminMembership entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
					{
						// Text that is not a GUID makes new Guid throw FormatException before
						// anything is assigned.
						entity.Id = new System.Guid(value);
					}
				}
			}
				
			public System.String CatalogId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CatalogId;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.CatalogId = null;
					else 
					{
						entity.CatalogId = new System.Guid(value);
					}
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? String.Empty : Convert.ToString(data);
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
			

			private esCatalogAdminMembership entity;
		}
		#endregion

		#region Query Logic
		/// <summary>
		/// Routes the query's loaded table into this entity and shares this entity's connection
		/// with the query.
		/// </summary>
		protected void InitQuery(esCatalogAdminMembershipQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates first, then throws if more than one row was loaded, so the entity already
			// holds data when the exception is thrown.
			bool val = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esCatalogAdminMembership can only hold one record of data");
			}
			return val;
		}
		#endregion
	}
}
