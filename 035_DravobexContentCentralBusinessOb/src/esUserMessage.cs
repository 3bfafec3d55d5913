using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base for one UserMessage row. It holds at most one record and caches the related
	/// User for UserId.
	/// </summary>
	[Serializable]
	abstract public class esUserMessage : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Used internally by EntitySpaces. Overridden to return a new esUserMessageQuery instance.
		/// </summary>
		virtual protected esUserMessageQuery GetDynamicQuery()
		{
			// Derived classes must override this, because LoadByPrimaryKeyDynamic uses the
			// returned query without a null check.
			return null;
		}

		public esUserMessage()
		{
		}
		
		public esUserMessage(DataRow row) : base(row)
		{
		}

		#region LoadBy... Methods

		/// <summary>
		/// Loads an <see cref="UserMessage"/>, using the primary key to identify the <see cref="UserMessage"/> to load.
		/// </summary>
		/// <param name="id">The identifier to load the <see cref="UserMessage"/> by.</param>
		/// <returns>true, if the <see cref="UserMessage"/> is found and successfully loaded; otherwise, false.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{ 
			// The connection's access type picks the path. Any value other than DynamicSQL uses
			// the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		} 

		/// <summary>
		/// Loads an <see cref="UserMessage"/>, using the primary key to identify the <see cref="UserMessage"/> to load.
		/// </summary>
		/// <param name="sqlAccessType">An <see cref="esSqlAccessType"/> enumeration that indicates whether a StoredProcedure or Dynamic Sql should be used for this operation.</param>
		/// <param name="id">The identifier to load the <see cref="UserMessage"/> by.</param>
		/// <returns>true, if the <see cref="UserMessage"/> is found and successfully loaded; otherwise, false.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		
		/// <summary>
		/// Loads an <see cref="UserMessage"/>, using the primary key to identify the <see cref="UserMessage"/> to load.
		/// Loads using Dynamic Queries.
		/// </summary>
		/// <param name="id">The identifier to load the <see cref="UserMessage"/> by.</param>
		/// <returns>true, if the <see cref="UserMessage"/> is found and successfully loaded; otherwise, false.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// The query from the override must be wired to this entity, as InitQuery does, so that
			// its results fill this object.
			esUserMessageQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);			
			return query.Load();
		}
		
		/// <summary>
		/// Loads an <see cref="UserMessage"/>, using the primary key to identify the <see cref="UserMessage"/> to load.
		/// Loads using the Stored Procedures.
		/// </summary>
		/// <param name="id">The identifier to load the <see cref="UserMessage"/> by.</param>
		/// <returns>true, if the <see cref="UserMessage"/> is found and successfully loaded; otherwise, false.</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// "Id" must match the procedure's parameter name. The procedure name comes from the
			// provider map.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Sets the many columns.
		/// </summary>
		/// <param name="values">IDictionary object that contains Column - Value pairs</param>
		/// <remarks>
		/// Useful when you need to set a bunch of values in one table row
		/// </remarks>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets the specified property.
		/// </summary>
		/// <param name="name">Name of the property, or the column it is mapped to.</param>
		/// <param name="value">Value to set.</param>
		public override void SetProperty(string name, object value)
		{
			// An entity with no row gets a new one first, so setting a property on a fresh entity
			// starts a new record. The table lookup below also needs Row.
			if(this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Strings and null go through the str setters, and empty text becomes null. IsRead
				// parses with Convert.ToBoolean, so "true" or "False" work, while "1" throws
				// FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "UserId": this.str.UserId = (string)value; break;
						case "ReceivedUtc": this.str.ReceivedUtc = (string)value; break;
						case "FromName": this.str.FromName = (string)value; break;
						case "Subject": this.str.Subject = (string)value; break;
						case "BodyHtml": this.str.BodyHtml = (string)value; break;						
						case "IsRead": this.str.IsRead = (string)value; break;
						default: break;
					}
				}
				else
				{
					// FromName, Subject and BodyHtml take only strings. A value of the wrong type
					// for any property leaves the row unchanged.
					switch (name)
					{
						case "Id": if (value == null || value.GetType().ToString() == "System.Guid") this.Id = (System.Nullable<System.Guid>)value; break;
						case "UserId": if (value == null || value.GetType().ToString() == "System.Guid") this.UserId = (System.Nullable<System.Guid>)value; break;
						case "ReceivedUtc": if (value == null || value.GetType().ToString() == "System.DateTime") this.ReceivedUtc = (System.Nullable<System.DateTime>)value; break;						
						case "IsRead": if (value == null || value.GetType().ToString() == "System.Boolean") this.IsRead = (System.Nullable<System.Boolean>)value; break;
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
				// A name that matches neither a property nor a table column throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to UserMessage.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserMessageMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when the base setter reports that the value was set.
				if(base.SetSystemGuid(UserMessageMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(UserMessageMetadata.PropertyNames.Id);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserMessage.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserMessageMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(UserMessageMetadata.ColumnNames.UserId, value))
				{
					// A new UserId drops the cached User so that it is looked up again for the new
					// key. Listeners hear about the related user before UserId.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged(UserMessageMetadata.PropertyNames.UserId);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserMessage.ReceivedUtc
		/// </summary>
		virtual public System.DateTime? ReceivedUtc
		{
			get
			{
				return base.GetSystemDateTime(UserMessageMetadata.ColumnNames.ReceivedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(UserMessageMetadata.ColumnNames.ReceivedUtc, value))
				{
					OnPropertyChanged(UserMessageMetadata.PropertyNames.ReceivedUtc);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserMessage.FromName
		/// </summary>
		virtual public System.String FromName
		{
			get
			{
				return base.GetSystemString(UserMessageMetadata.ColumnNames.FromName);
			}
			
			set
			{
				if(base.SetSystemString(UserMessageMetadata.ColumnNames.FromName, value))
				{
					OnPropertyChanged(UserMessageMetadata.PropertyNames.FromName);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserMessage.Subject
		/// </summary>
		virtual public System.String Subject
		{
			get
			{
				return base.GetSystemString(UserMessageMetadata.ColumnNames.Subject);
			}
			
			set
			{
				if(base.SetSystemString(UserMessageMetadata.ColumnNames.Subject, value))
				{
					OnPropertyChanged(UserMessageMetadata.PropertyNames.Subject);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserMessage.BodyHtml
		/// </summary>
		virtual public System.String BodyHtml
		{
			get
			{
				return base.GetSystemString(UserMessageMetadata.ColumnNames.BodyHtml);
			}
			
			set
			{
				if(base.SetSystemString(UserMessageMetadata.ColumnNames.BodyHtml, value))
				{
					OnPropertyChanged(UserMessageMetadata.PropertyNames.BodyHtml);
				}
			}
		}
		
		/// <summary>
		/// Maps to UserMessage.IsRead
		/// </summary>
		virtual public System.Boolean? IsRead
		{
			get
			{
				return base.GetSystemBoolean(UserMessageMetadata.ColumnNames.IsRead);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserMessageMetadata.ColumnNames.IsRead, value))
				{
					OnPropertyChanged(UserMessageMetadata.PropertyNames.IsRead);
				}
			}
		}		
	    
		/// <summary>
		/// Cache for the User referenced by UserId. The UserId setter clears it whenever the key
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;

		#region esStrings
		/// <summary>
		/// Provides access to the strongly typed properties.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUserMessage entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
						
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.UserId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
						
			public System.String ReceivedUtc
			{
				get
				{
					System.DateTime? data = entity.ReceivedUtc;
					// Convert.ToString formats with the current culture, so the text form of
					// ReceivedUtc depends on the culture.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty text clears the value. Other text must parse with Convert.ToDateTime
					// under the current culture, or it throws FormatException. The parsed value is
					// stored with no conversion to UTC.
					entity.ReceivedUtc = value == null || value.Length == 0 ? (System.DateTime?)null : Convert.ToDateTime(value);
				}
			}
						
			public System.String FromName
			{
				get
				{
					System.String data = entity.FromName;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.FromName = value == null || value.Length == 0 ? (System.String)null : Convert.ToString(value);
				}
			}
						
			public System.String Subject
			{
				get
				{
					System.String data = entity.Subject;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.Subject = value == null || value.Length == 0 ? (System.String)null : Convert.ToString(value);
				}
			}
						
			public System.String BodyHtml
			{
				get
				{
					System.String data = entity.BodyHtml;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.BodyHtml = value == null || value.Length == 0 ? (System.String)null : Convert.ToString(value);
				}
			}
						
			public System.String IsRead
			{
				get
				{
					System.Boolean? data = entity.IsRead;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty text clears the flag. For example, "True" stores true, and text that
					// is not a boolean throws FormatException.
					entity.IsRead = value == null || value.Length == 0 ? (System.Boolean?)null : Convert.ToBoolean(value);
				}
			}
			
	
			private esUserMessage entity;
		}
		#endregion
	
		/// <summary>
		/// This field is not serialized. After deserialization it is null, and str rebuilds it on
		/// first access.
		/// </summary>
		[NonSerialized]
   		private esStrings _esStrings;

		/// <summary>
		/// Provides access to the strongly typed properties.
		///</summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (_esStrings == null)
				{
					_esStrings = new esStrings(this);
				}
				
				return _esStrings;
			}
		}

		/// <summary>
		/// Prepares the query to load its results into this entity.
		/// </summary>
		protected void InitQuery(esUserMessageQuery query)
		{
			// Sends the query's results into this entity and makes the query use the entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

        /// <summary>
		/// If an <see cref="esUserMessage"/> can only ever hold one record, then the OnQueryLoaded can be used
		/// to check for multiple records in the <see cref="esDynamicQuery"/> coming back and can
		/// throw and Exception.
		/// </summary>
        [DebuggerNonUserCode]
		protected bool OnQueryLoaded ( DataTable table )
		{
			// The entity is populated before the count check, so it already holds the rows when
			// more than one arrives and the exception is thrown.
			bool val = this.PopulateEntity(	table );
			
			if (this.RowCount > 1)
			{
			    throw new Exception("esUserMessage can only hold one record of data");
			}
			
			return val;
		}
	}
}
