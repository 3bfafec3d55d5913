/*
 * Base entity for one SignatureSessionNotification row. Its typed nullable properties read and
 * write the row through inherited Get/Set helpers keyed by the metadata's column names, and raise
 * PropertyChanged only when a set reports a change. Loading by key uses either a dynamic query
 * from an override of GetDynamicQuery or the stored procedure named by es.spLoadByPrimaryKey.
 * InitQuery points a query's load callback at OnQueryLoaded, which rejects results with more than
 * one row. SetProperty and the nested esStrings class let callers assign values by name or as
 * text, converting strings to Guid or Boolean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public partial class esSignatureSessionNotification : esEntity, INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged with the given name; when there are no subscribers, nothing
		/// happens.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Routes the query's loaded table into this entity and gives the query this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esSignatureSessionNotificationQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// Fills the entity from the table, then throws if more than one row arrived; the rows are
		/// already populated when the throw happens. Otherwise it returns PopulateEntity's result.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
		    bool val = this.PopulateEntity(table);
		    
		    if (this.RowCount > 1)
		    {
		        throw new Exception("esSignatureSessionNotification can only hold one record of data");
		    }
		    
		    return val;
		}
		#endregion
		
		/// <summary>
		/// Returns null here; LoadByPrimaryKeyDynamic calls Where on the result, so dynamic-SQL
		/// loading depends on an override that returns a query.
		/// </summary>
		virtual protected esSignatureSessionNotificationQuery GetDynamicQuery()
		{
			return null;
		}
		
		/// <summary>
		/// Cached related SignatureSession; the SignatureSessionId setter clears it whenever the
		/// key changes.
		/// </summary>
		[System.CLSCompliant(false)]
		internal protected SignatureSession _UpToSignatureSessionBySignatureSessionId;
		/// <summary>
		/// Cached related User; the UserId setter clears it whenever the key changes.
		/// </summary>
		[System.CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		
		public esSignatureSessionNotification()
		{

		}
	
		/// <summary>
		/// Wraps an existing DataRow instead of starting empty.
		/// </summary>
		public esSignatureSessionNotification(DataRow row)
			: base(row)
		{

		}
		
		#region Load Methods	
		/// <summary>
		/// Picks the path from the connection's SqlAccessType; any value other than DynamicSQL
		/// takes the stored-procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice, but the caller supplies the access type instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Adds WHERE Id = id to the query from GetDynamicQuery and returns what its Load reports.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSignatureSessionNotificationQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// Passes the key as a parameter named "Id" to the procedure named in
			// es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);	
		}
		#endregion

        /// <summary>
        /// Assigns a value to the specified field database column via the field's name.
        /// </summary>
		public override void SetProperties(IDictionary values)
		{
			// Applies each pair through SetProperty in key order; if one name throws, the loop
			// stops and the earlier assignments stay.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);			
			}
		}

        /// <summary>
        /// Assigns the value of a flexible type to a given field.
        /// </summary>
        /// <param name="name">The name of the field to be assigned the value.</param>
        /// <param name="value">The value to assign to the specified field. Any data type is permissible.</param>
		public override void SetProperty(string name, object value)
		{
            // Creates a row first so the assignment has a place to go.
            if (this.Row == null) this.AddNew();
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {                
                // Null and string values go through the str wrappers, which parse text: null or ""
                // becomes null, "true" becomes true, and invalid Guid or Boolean text throws
                // FormatException.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
				        case "Id": this.str.Id = (string)value; break;
				        case "SignatureSessionId": this.str.SignatureSessionId = (string)value; break;
				        case "UserId": this.str.UserId = (string)value; break;
				        case "NotifyOnCompletion": this.str.NotifyOnCompletion = (string)value; break;
					
			
                        default:
                            break;
                    }
                }
                else
                {
                    // Any other value is assigned only when its runtime type name exactly matches
                    // the column type; for example, an int given for NotifyOnCompletion is ignored
                    // without error.
                    switch (name)
                    {
				        case "Id":
				            if (value == null || value.GetType().ToString() == "System.Guid")
				                this.Id = (System.Guid?)value;
				            break;
				        case "SignatureSessionId":
				            if (value == null || value.GetType().ToString() == "System.Guid")
				                this.SignatureSessionId = (System.Guid?)value;
				            break;
				        case "UserId":
				            if (value == null || value.GetType().ToString() == "System.Guid")
				                this.UserId = (System.Guid?)value;
				            break;
				        case "NotifyOnCompletion":
				            if (value == null || value.GetType().ToString() == "System.Boolean")
				                this.NotifyOnCompletion = (System.Boolean?)value;
				            break;
					
			
                        default:
                            break;
                    }
                }
            }
            else
            {
                // A name absent from the metadata is still written raw if the row's table has such
                // a column; otherwise the method throws.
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
		
		/// <summary>
		/// Maps to SignatureSessionNotification.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(SignatureSessionNotificationMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(SignatureSessionNotificationMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// Maps to SignatureSessionNotification.SignatureSessionId
		/// </summary>
		virtual public System.Guid? SignatureSessionId
		{
			get
			{
				return base.GetSystemGuid(SignatureSessionNotificationMetadata.ColumnNames.SignatureSessionId);
			}
			
			set
			{
				// When the key changes, the cached SignatureSession is dropped and its property
				// name is announced before SignatureSessionId itself.
				if(base.SetSystemGuid(SignatureSessionNotificationMetadata.ColumnNames.SignatureSessionId, value))
				{
					this._UpToSignatureSessionBySignatureSessionId = null;
					this.OnPropertyChanged("UpToSignatureSessionBySignatureSessionId");
					OnPropertyChanged("SignatureSessionId");
				}
			}
		}
		
		/// <summary>
		/// Maps to SignatureSessionNotification.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(SignatureSessionNotificationMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// Same pattern: dropping the cached User keeps it from staying attached after
				// UserId changes.
				if(base.SetSystemGuid(SignatureSessionNotificationMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		/// <summary>
		/// Maps to SignatureSessionNotification.NotifyOnCompletion
		/// </summary>
		virtual public System.Boolean? NotifyOnCompletion
		{
			get
			{
				return base.GetSystemBoolean(SignatureSessionNotificationMetadata.ColumnNames.NotifyOnCompletion);
			}
			
			set
			{
				if(base.SetSystemBoolean(SignatureSessionNotificationMetadata.ColumnNames.NotifyOnCompletion, value))
				{
					OnPropertyChanged("NotifyOnCompletion");
				}
			}
		}
		
		/// <summary>
		/// Hidden from designers; the string wrapper is created on first access and then reused.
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
		
		#region String Properties

		/// <summary>
		/// Text view of the entity's properties. Getters return "" for null and otherwise
		/// Convert.ToString, so a Guid comes back as 32 hex digits with hyphens and a Boolean as
		/// "True" or "False"; setters treat null or "" as null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esSignatureSessionNotification entity)
			{
				this.entity = entity;
			}
			
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException when the text is not a valid Guid.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String SignatureSessionId
			{
				get
				{
					System.Guid? data = entity.SignatureSessionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.SignatureSessionId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.UserId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
			
			public System.String NotifyOnCompletion
			{
				get
				{
					System.Boolean? data = entity.NotifyOnCompletion;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case and throws
					// FormatException for other text.
					entity.NotifyOnCompletion = value == null || value.Length == 0 ? (System.Boolean?)null : System.Convert.ToBoolean(value);
				}
			}
			
			private esSignatureSessionNotification entity;
		}
		#endregion
		
		/// <summary>
		/// Not serialized, so after deserialization it is null and str rebuilds it on the next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
