/*
 * Abstract base entity for one ApprovalProcessMemberFieldPermission row. Each typed nullable
 * property reads and writes the row by its column name and raises PropertyChanged only when the
 * base setter returns true; changing either foreign key also drops the cached related object. The
 * nested esStrings view converts the same values to and from text, and SetProperty routes loose
 * name/value pairs to one view or the other. Loading by Id uses either a subclass's dynamic query
 * or the stored procedure in es.spLoadByPrimaryKey, and OnQueryLoaded rejects results with more
 * than one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessMemberFieldPermission : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Cached related ApprovalProcessMember and DocTypeField objects; each is set to null when
		/// its foreign key property changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcessMember _UpToApprovalProcessMemberByApprovalProcessMemberId;
        [CLSCompliant(false)]
        protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		/// <summary>
		/// Not serialized; str recreates it on demand when it is null.
		/// </summary>
		[NonSerialized]
		private esApprovalProcessMemberFieldPermission.esStrings esstrings;

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so a subclass
		/// must override this for the dynamic path to work.
		/// </summary>
		virtual protected esApprovalProcessMemberFieldPermissionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esApprovalProcessMemberFieldPermission()
		{
		}
		
		public esApprovalProcessMemberFieldPermission(DataRow row)
			: base(row)
		{
		}
		
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The connection's access type picks the path: DynamicSQL builds a query, and any
			// other value uses the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esApprovalProcessMemberFieldPermissionQuery query = this.GetDynamicQuery();
			query.Where(query.Id==id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);		
			// Passes the key as the parameter "Id" to the procedure named by es.spLoadByPrimaryKey
			// and returns what Load reports.
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
	
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

        public override void SetProperties(IDictionary values)
        {
            // The foreach casts each key to string, so a non-string key throws
            // InvalidCastException.
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        public override void SetProperty(string name, object value)
        {
            // With no row yet, AddNew creates one so the setters below have a row to write to.
            if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // Null and string values go through str, which parses text and turns null or ""
                // into a null column value; for example, "true" for AllowEdit becomes true.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
                        case "Id": this.str.Id = (string)value; break;
                        case "ApprovalProcessMemberId": this.str.ApprovalProcessMemberId = (string)value; break;
                        case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
                        case "AllowEdit": this.str.AllowEdit = (string)value; break;

                        default:
                            break;
                    }
                }
                else
                {
                    // Other values are assigned only when their runtime type is exactly the
                    // column's type, so an int passed for AllowEdit is silently ignored.
                    switch (name)
                    {
                        case "Id":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.Id = (System.Guid?)value;
                            break;
                        case "ApprovalProcessMemberId":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.ApprovalProcessMemberId = (System.Guid?)value;
                            break;
                        case "DocTypeFieldId":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.DocTypeFieldId = (System.Guid?)value;
                            break;
                        case "AllowEdit":
                            if (value == null || value.GetType().ToString() == "System.Boolean")
                                this.AllowEdit = (System.Boolean?)value;
                            break;

                        default:
                            break;
                    }
                }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // A name missing from the metadata but present in the row's table is written
                // straight to the row.
                this.Row[name] = value;
            }
            else
            {
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
        }
		
		/// <summary>
		/// Maps to ApprovalProcessMemberFieldPermission.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Column names address the row, while property names go into the change
				// notification.
				if(base.SetSystemGuid(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.Id, value)) 
					this.OnPropertyChanged(ApprovalProcessMemberFieldPermissionMetadata.PropertyNames.Id);
			}
		}

		/// <summary>
		/// Maps to ApprovalProcessMemberFieldPermission.ApprovalProcessMemberId
		/// </summary>
		virtual public System.Guid? ApprovalProcessMemberId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.ApprovalProcessMemberId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.ApprovalProcessMemberId, value))
				{
					// A new key makes the cached ApprovalProcessMember stale, so it is cleared,
					// and notifications are raised for both the related object and the key.
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
					this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
					this.OnPropertyChanged(ApprovalProcessMemberFieldPermissionMetadata.PropertyNames.ApprovalProcessMemberId);
				}
			}
		}

		/// <summary>
		/// Maps to ApprovalProcessMemberFieldPermission.DocTypeFieldId
		/// </summary>
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Follows the same pattern as ApprovalProcessMemberId: the cached DocTypeField
					// is dropped when the key changes.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					this.OnPropertyChanged(ApprovalProcessMemberFieldPermissionMetadata.PropertyNames.DocTypeFieldId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessMemberFieldPermission.AllowEdit
		/// </summary>
		virtual public System.Boolean? AllowEdit
		{
			get
			{
				return base.GetSystemBoolean(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.AllowEdit);
			}
			
			set
			{
				if(base.SetSystemBoolean(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.AllowEdit, value))
					this.OnPropertyChanged(ApprovalProcessMemberFieldPermissionMetadata.PropertyNames.AllowEdit);
			}
		}

		/// <summary>
		/// Provides strongly typed access to all columns on a rowset from a Load or FillDataTable method. 
		/// </summary>
		[BrowsableAttribute( false )]	
		public esApprovalProcessMemberFieldPermission.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esApprovalProcessMemberFieldPermission.esStrings(this);
				}
				return esstrings;
			}
		}
		
		protected void InitQuery(esApprovalProcessMemberFieldPermissionQuery query)
		{
			// Routes the query's loaded table back into this entity and makes the query use this
			// entity's connection.
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = this.Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// Fills the entity first and then fails if more than one row arrived; for example, a
			// query matching three rows throws after populating.
			bool retVal = base.PopulateEntity(table);

			if (this.RowCount > 1)
                throw new Exception("esApprovalProcessMemberFieldPermission can only hold one record of data");

            return retVal;
		}

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esApprovalProcessMemberFieldPermission entity)
			{
				this.entity = entity;
			}
			private esApprovalProcessMemberFieldPermission entity;
			/// <summary>
			/// The getter returns "" for null and otherwise the GUID's default text. The setter
			/// maps null or "" to null and parses anything else with new Guid, which throws
			/// FormatException on bad text.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.Id = null;
					}
					else
					{
						entity.Id = new Guid(value);
					}
				}
			}
				
			public System.String ApprovalProcessMemberId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessMemberId;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.ApprovalProcessMemberId = null;
					}
					else
					{
						entity.ApprovalProcessMemberId = new Guid(value);
					}
				}
			}
				
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.DocTypeFieldId = null;
					}
					else
					{
						entity.DocTypeFieldId = new Guid(value);
					}
				}
			}
				
			public System.String AllowEdit
			{
				get
				{
					System.Boolean? data = entity.AllowEdit;
					// Reads as "True" or "False". The setter uses Convert.ToBoolean, which accepts
					// "true" or "false" in any case and throws FormatException otherwise.
					return data == null ? string.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.AllowEdit = null;
					}
					else
					{
						entity.AllowEdit = Convert.ToBoolean(value);
					}
				}
			}
		}
	}
}
