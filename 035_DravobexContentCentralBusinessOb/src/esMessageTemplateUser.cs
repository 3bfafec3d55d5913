/*
 * Base entity holding one MessageTemplateUser row, with Id, MessageTemplateId and UserId as
 * nullable Guids. LoadByPrimaryKey picks between a dynamic query from GetDynamicQuery and the
 * stored procedure named in the metadata. By default that choice follows the connection's access
 * type. SetProperty sends string or null values through the esStrings wrapper, which parses them
 * to Guid, and sends Guid values to the typed setters. Those setters raise PropertyChanged only
 * when the base reports a change, and they drop the cached related MessageTemplate or User when a
 * foreign key changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Diagnostics;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateUser : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, but LoadByPrimaryKeyDynamic uses the result directly, so a subclass
		/// must override this before the dynamic SQL path can work.
		/// </summary>
		virtual protected esMessageTemplateUserQuery GetDynamicQuery()
		{
			return null;
		}

		[CLSCompliant(false)]
		protected internal MessageTemplate _UpToMessageTemplateByMessageTemplateId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		public esMessageTemplateUser()
		{

		}
		
		public esMessageTemplateUser(DataRow row)
			: base(row)
		{
				
		}

		#region LoadByPrimaryKey
		
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{		
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		/// <summary>
		/// Lets the caller choose the access path explicitly instead of taking the connection's
		/// setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{		
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esMessageTemplateUserQuery query = this.GetDynamicQuery();
			// The == operator on esQueryItem builds a WHERE condition rather than comparing
			// values.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match what the procedure named by es.spLoadByPrimaryKey
			// expects.
			parms.Add("Id",id);
					
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		#region INotifyPropertyChanged Members
		
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, so nothing is raised.
			if(this.PropertyChanged != null)
			{
			    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
		
		
		#region SetProperties Method

		/// <summary>
		/// Keys are applied one at a time, so an unknown name throws after the earlier keys have
		/// already been set.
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
			// Ensures a row exists for the setters to write into.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);	
			if (col != null)
			{
				// Strings go through the str wrapper, so "" clears the value and Guid text is
				// parsed into a Guid.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "MessageTemplateId": this.str.MessageTemplateId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						default: break;
					}
				}
				else
				{
					// Non-string values are applied only when they are Guids; for example,
					// SetProperty("UserId", 5) changes nothing and throws nothing.
					switch (name)
					{
						case "Id": 
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "MessageTemplateId": 
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.MessageTemplateId = (System.Nullable<System.Guid>)value;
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
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion
			

		#region Query Logic
		
		protected void InitQuery(esMessageTemplateUserQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;		
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated first and then checked, so a multi-row result has already
			// been loaded when the exception below is thrown.
			bool retVal = this.PopulateEntity(table);
			
			// The query must match at most one record, because this entity represents a single
			// row.
			if (this.RowCount > 1)
			{
				throw new Exception("esMessageTemplateUser can only hold one record of data");
			}

			return retVal;
		}		
		#endregion
		
		

		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateUserMetadata.ColumnNames.Id);
			}
			
			set
			{
					
				if(base.SetSystemGuid(MessageTemplateUserMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
		public virtual System.Nullable<System.Guid> MessageTemplateId
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateUserMetadata.ColumnNames.MessageTemplateId);
			}
			
			set
			{
					
				if(base.SetSystemGuid(MessageTemplateUserMetadata.ColumnNames.MessageTemplateId, value))
				{
					// Clearing the cache and notifying for UpToMessageTemplateByMessageTemplateId
					// lets bindings see that the related object changed as well.
					this._UpToMessageTemplateByMessageTemplateId = null;
					this.OnPropertyChanged("UpToMessageTemplateByMessageTemplateId");
					this.OnPropertyChanged("MessageTemplateId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateUserMetadata.ColumnNames.UserId);
			}
			
			set
			{
					
				if(base.SetSystemGuid(MessageTemplateUserMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}
		
		[BrowsableAttribute( false )]
		public esMessageTemplateUser.esStrings str
		{
			get
			{
				// Created lazily; the field is NonSerialized, so after deserialisation it is
				// rebuilt on first access.
				if (esstrings == null)
				{
					esstrings = new esMessageTemplateUser.esStrings(this);
				}
				return esstrings;
			}
		}
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esMessageTemplateUser entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null becomes an empty string; otherwise the Guid is formatted as hyphenated
					// hex text.
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					// Null or "" sets the property to null; any other text must be a valid Guid,
					// or the Guid constructor throws FormatException.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}
			
			public System.String MessageTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.MessageTemplateId;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.MessageTemplateId = null;
					else
						entity.MessageTemplateId = new Guid(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
						entity.UserId = new Guid(value);
				}
			}
			
			private esMessageTemplateUser entity;
		}
		
		[NonSerialized]
		private esMessageTemplateUser.esStrings esstrings = null;
		
	}
}
