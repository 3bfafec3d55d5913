using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'ApprovalProcessGroupMember' table
	/// </summary>

	[Serializable]
	abstract public class esApprovalProcessGroupMember : esEntity, INotifyPropertyChanged
	{
		#region Connected EntitySpaces Classes
		/// <summary>
		/// Represents a connected EntitySpaces Class which has a many to one relationship via the 
		/// ApprovalProcess_ApprovalProcessGroupMember_FK Foreign Key.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		
		/// <summary>
		/// Represents a connected EntitySpaces Class which has a many to one relationship via the 
		/// ApprovalProcessGroup_ApprovalProcessGroupMember_FK Foreign Key.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcessGroup _UpToApprovalProcessGroupByApprovalProcessGroupId;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the esApprovalProcessGroupMember class.
		/// </summary>
		public esApprovalProcessGroupMember()
		{
					
		}
		
		/// <summary>
		/// Initializes a new instance of the esApprovalProcessGroupMember class from a DataRow.
		/// </summary>
		public esApprovalProcessGroupMember(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Retrieves by the primary key.
		/// </summary>
		/// <remarks>
		/// Retrieves by calling a Stored Procedure or dynamically via <see cref="GetDynamicQuery"/> based on the setting of 
		/// <see cref="esEntity.es"/> -> Connection -> SqlAccessType.
		/// </remarks>
		/// <returns>Returns true upon successful completion, false if unable to load the 'ApprovalProcessGroupMember'.</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Any access type other than DynamicSQL falls through to the stored procedure path.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Retrieves by the primary key.
		/// </summary>
		/// <remarks>
		/// Retrieves by calling a Stored Procedure or dynamically via <see cref="GetDynamicQuery"/> based on the sqlAccessType parameter.
		/// </remarks>
		/// <returns>Returns true upon successful completion, false if unable to load the 'ApprovalProcessGroupMember'.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// GetDynamicQuery returns null in this class, so this path needs a subclass override or
		/// the call to Where throws.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esApprovalProcessGroupMemberQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The key "Id" must match the stored procedure's parameter name.
			parms.Add("Id", id);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion		
		
		/// <summary>
		/// Sets the entity's properties from a dictionary of property names and values.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			// Keys are applied one at a time. An unknown key throws after the earlier keys have
			// already been set.
			foreach(string propertyName in values.Keys)
				this.SetProperty(propertyName, values[propertyName]);
		}
		
		/// <summary>
		/// Sets an <see cref="esEntity"/> property by name.
		/// </summary>
		/// <param name="name">A property name or column name.</param>
		/// <param name="value">The value to assign.</param>
		public override void SetProperty(string name, object value)
		{
			// A row is created on first write so the setters below have a target.
			if(this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if(col != null)
			{
				// Null and string values go through str. There, null or an empty string clears the
				// value, and any other string must parse as a Guid.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch(name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "ApprovalProcessGroupId": this.str.ApprovalProcessGroupId = (string)value; break;							
						case "ApprovalProcessId": this.str.ApprovalProcessId = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch(name)
					{				
						case "Id":
						
							// A value that is neither string nor Guid, such as an int, is ignored
							// without error.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						
						case "ApprovalProcessGroupId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessGroupId = (System.Nullable<System.Guid>)value;
							break;
						
						case "ApprovalProcessId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessId = (System.Nullable<System.Guid>)value;
							break;
						
						default: break;
					}
				}
			}
			else
			if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroupMember.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMemberMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The notification fires only when SetSystemGuid reports that a value was set.
				if(base.SetSystemGuid(ApprovalProcessGroupMemberMetadata.ColumnNames.Id, value))
					OnPropertyChanged(ApprovalProcessGroupMemberMetadata.PropertyNames.Id);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroupMember.ApprovalProcessGroupId
		/// </summary>
		virtual public System.Nullable<System.Guid> ApprovalProcessGroupId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessGroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessGroupId, value))
				{
					// The cached parent entity is dropped so that it is looked up again for the
					// new key. Bindings are told that both the reference and the id changed.
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
					OnPropertyChanged(ApprovalProcessGroupMemberMetadata.PropertyNames.ApprovalProcessGroupId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroupMember.ApprovalProcessId
		/// </summary>
		virtual public System.Nullable<System.Guid> ApprovalProcessId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessId, value))
				{
					this._UpToApprovalProcessByApprovalProcessId = null;
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
					OnPropertyChanged(ApprovalProcessGroupMemberMetadata.PropertyNames.ApprovalProcessId);
				}
			}
		}
		
		/// <summary>
		/// Provides string access to the entity's properties.
		/// </summary>
		[BrowsableAttribute( false )]		
		public esApprovalProcessGroupMember.esStrings str
		{
			get
			{
				// Created on first use. The field is not serialized, so after deserialization it
				// starts as null and is rebuilt here.
				if(esstrings == null)
				{
					esstrings = new esApprovalProcessGroupMember.esStrings(this);
				}
		
				return esstrings;
			}
		}
		
		#region String Properties

		#region esStrings
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esApprovalProcessGroupMember entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
	
    				// A null id gives an empty string. Otherwise the Guid is written in its
    				// 36-character form: 32 hex digits and 4 hyphens.
    				if (data == null)
						return String.Empty;
       				else
						return System.Convert.ToString(data); 
				}
				
				set
				{
	
			        // Use the strongly typed property
					if(value == null || value.Length == 0)
					    entity.Id = null;
					else
					{
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}
			}
	
			public System.String ApprovalProcessGroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessGroupId;
	
    				if (data == null)
						return String.Empty;
       				else
						return System.Convert.ToString(data); 
				}
				
				set
				{
	
			        // Use the strongly typed property
					if(value == null || value.Length == 0)
					    entity.ApprovalProcessGroupId = null;
					else
					{
						entity.ApprovalProcessGroupId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}
			}
	
			public System.String ApprovalProcessId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessId;
	
    				if (data == null)
						return String.Empty;
       				else
						return System.Convert.ToString(data); 
				}
				
				set
				{
	
			        // Use the strongly typed property
					if(value == null || value.Length == 0)
					    entity.ApprovalProcessId = null;
					else
					{
						entity.ApprovalProcessId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}
			}
			private esApprovalProcessGroupMember entity;
		}
		#endregion
		#endregion
		
		[NonSerialized]
		private esApprovalProcessGroupMember.esStrings esstrings;
		
		#region Dynamic Query Related
		/// <summary>
		/// This returns null here. Derived classes override it to supply a query for the dynamic
		/// load path.
		/// </summary>
		virtual protected esApprovalProcessGroupMemberQuery GetDynamicQuery()
		{
			return null;
		}
		
        #region Query Logic
        protected void InitQuery(esApprovalProcessGroupMemberQuery query)
        {
            query.OnLoadDelegate = OnQueryLoaded;
            // The query runs on this entity's connection, not on a default one.
            query.es.Connection = ((IEntity)this).Connection;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The rows are copied in before the count check, so a result with more than one row
			// throws after the entity has already been filled.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
				throw new Exception("esApprovalProcessGroupMember can only hold one record of data");
				
			return val;
		}
        #endregion		
		#endregion
	}
}
