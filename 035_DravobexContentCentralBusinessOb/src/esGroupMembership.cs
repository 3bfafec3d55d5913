/*
 * Abstract base entity for a single GroupMembership row. It loads by primary key through dynamic
 * SQL or a stored procedure, and exposes the three Guid columns as nullable properties that raise
 * PropertyChanged only on real changes. A string view, str, parses and formats those Guids.
 * SetProperty routes untyped values to the typed or string properties using
 * GroupMembershipMetadata columns. A derived class supplies the query through GetDynamicQuery, and
 * InitQuery points such a query's results at OnQueryLoaded, which rejects more than one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esGroupMembership : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : GroupMembershipMetadata.ColumnNames { }
		[CLSCompliant(false)]
		protected internal Group _UpToGroupByGroupId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

        /// <summary>
        /// The base returns null, so the dynamic-SQL load path works only in a derived class that
        /// overrides this.
        /// </summary>
        protected virtual esGroupMembershipQuery GetDynamicQuery()
        {
            return null;
        }
		public esGroupMembership()
		{
		}
		
		public esGroupMembership(DataRow row)
			: base(row)
		{
		}
		

		
		#region LoadByPrimaryKey
		public virtual bool LoadByPrimaryKey( System.Guid id)
		{
			// Any access type other than DynamicSQL takes the stored-procedure path.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);

		}

        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType,  System.Guid id)
        {
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
        }

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esGroupMembershipQuery query = this.GetDynamicQuery();
            // Builds a WHERE Id = id filter; if the query was wired through InitQuery, Load hands
            // its rows to OnQueryLoaded.
            query.Where(query.Id == id);
            return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The key is passed by name as "Id" to the procedure named by es.spLoadByPrimaryKey.
			parms.Add("Id",id);

            return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion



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

		#region SetProperties
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// AddNew gives an empty entity a row first, so setting a value on a fresh object
			// creates the record.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str, which parses text: SetProperty("GroupId",
				// "") sets GroupId to null, and a malformed Guid string makes the Guid constructor
				// throw FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "GroupId": this.str.GroupId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						// A non-string value is written only when its runtime type is exactly
						// System.Guid; any other type is ignored without error.
						case "Id": if (value == null || value.GetType().ToString() == "System.Guid") this.Id = (System.Nullable<System.Guid>)value; break;								
						case "GroupId": if (value == null || value.GetType().ToString() == "System.Guid") this.GroupId = (System.Nullable<System.Guid>)value; break;								
						case "UserId": if (value == null || value.GetType().ToString() == "System.Guid") this.UserId = (System.Nullable<System.Guid>)value; break;								
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not a mapped property but exists as a column in the row's table
				// is written straight into the row.
				this.Row[name] = value;
			}
			else
			{
                throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(GroupMembershipMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(GroupMembershipMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged(GroupMembershipMetadata.PropertyNames.Id);
				}
			}
		}		
		
		public virtual System.Nullable<System.Guid> GroupId
		{
			get
			{
				return base.GetSystemGuid(GroupMembershipMetadata.ColumnNames.GroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(GroupMembershipMetadata.ColumnNames.GroupId, value))
				{
					// A new key clears the cached Group, then notifies listeners of the relation
					// and then of the key.
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					this.OnPropertyChanged(GroupMembershipMetadata.PropertyNames.GroupId);
				}
			}
		}		
		
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(GroupMembershipMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(GroupMembershipMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged(GroupMembershipMetadata.PropertyNames.UserId);
				}
			}
		}		
		



		#region String Properties

        [System.ComponentModel.Browsable(false)]
		public esGroupMembership.esStrings str
		{
			get
			{
				// Created on first use; esstrings is NonSerialized, so a deserialized entity
				// rebuilds it here.
				if (esstrings == null)
				{
					esstrings = new esGroupMembership.esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
		[NonSerialized]
        private esGroupMembership.esStrings esstrings;
		
        #region esDynamicQuery
        protected void InitQuery(esGroupMembershipQuery query)
        {
            // Sends the query's loaded rows into this entity and reuses the entity's connection.
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection; 
        }
        #endregion 

        #region esDynamicQuery

		[System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            bool val = this.PopulateEntity(table);

            // A single entity may hold at most one row, and this check runs after PopulateEntity
            // has taken the table.
            if (this.RowCount > 1)
                throw new Exception("esGroupMembership can only hold one record of data");

			return val;
        }
        #endregion
		
        [Serializable]
		public sealed class esStrings
		{
			public esStrings(esGroupMembership entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
                    System.Nullable<System.Guid> data = entity.Id;
					// Null becomes an empty string; otherwise the Guid is formatted by its
					// ToString, as 32 hex digits in hyphenated groups.
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    // Empty or null text clears the value; any other text must be a form the Guid
				    // constructor accepts.
				    if (value == string.Empty || value == null)
						entity.Id = null;
				    else
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
						
			public System.String GroupId
			{
				get
				{
                    System.Nullable<System.Guid> data = entity.GroupId;
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    if (value == string.Empty || value == null)
						entity.GroupId = null;
				    else
						entity.GroupId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
						
			public System.String UserId
			{
				get
				{
                    System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    if (value == string.Empty || value == null)
						entity.UserId = null;
				    else
						entity.UserId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			


			/// <summary>
			/// Entity whose typed properties this string view reads and writes.
			/// </summary>
			private esGroupMembership entity;
		}
	}
}
