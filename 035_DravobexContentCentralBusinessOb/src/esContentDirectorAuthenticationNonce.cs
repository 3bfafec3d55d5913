/*
 * Holds one ContentDirectorAuthenticationNonce row as an EntitySpaces entity, exposing Id, Nonce
 * and CreatedUtc as typed properties that raise change notifications. LoadByPrimaryKey chooses
 * between a dynamic query from GetDynamicQuery and the load-by-key stored procedure, based on the
 * access type. Dynamic results reach OnQueryLoaded through the delegate InitQuery installs; it
 * populates the entity and throws when more than one row comes back. SetProperty converts string
 * input through esStrings and passes typed input to the matching property. The query class
 * provides one esQueryItem per column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esContentDirectorAuthenticationNonce : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null unless a subclass overrides it, and the dynamic load path dereferences the
		/// result without checking.
		/// </summary>
		virtual protected esContentDirectorAuthenticationNonceQuery GetDynamicQuery()
		{
			return null;
		}

		public esContentDirectorAuthenticationNonce()
		{
		}

		public esContentDirectorAuthenticationNonce(System.Data.DataRow row) : base(row)
		{
		}

		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Uses the dynamic query only when the connection's SqlAccessType is DynamicSQL; every
			// other setting goes to the stored procedure.
			if(es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else

				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Lets the caller force the access type rather than taking it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// using a Dynamic query.
		/// Loads a single row from the database that matches the expression,
		/// and loads the data into the current instance.
		/// </summary>
		/// <returns>Returns true if success, otherwise false.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esContentDirectorAuthenticationNonceQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The key is passed as parameter "Id" to the procedure whose name
			// es.spLoadByPrimaryKey supplies.
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id",id);
			
			return base.Load(esQueryType.StoredProcedure, 
						es.spLoadByPrimaryKey, 
						parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Sets each dictionary entry in turn; an unknown name throws partway through, and
			// entries already applied stay set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// A fresh entity gets a row before any column is written.
			if (this.Row == null) this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Strings and nulls go through esStrings. For example, "" for CreatedUtc becomes
				// null, and "2020-01-02" is parsed by Convert.ToDateTime under the current
				// culture.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Nonce": this.str.Nonce = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
					}
				}
				else
				{
					// Typed values are accepted only when the runtime type matches. Nonce has no
					// case, so a non-string value for it is silently dropped.
					switch (name)
					{
						case "Id":
							 if (value == null || value.GetType().ToString() == "System.Guid")
							 	this.Id = (System.Guid?)value;
							 break;

						case "CreatedUtc":
							 if (value == null || value.GetType().ToString() == "System.DateTime")
							 	this.CreatedUtc = (System.DateTime?)value;
							 break;

						default:
							break;
					}
				}
			}
			else
			{
				// Falls back to a raw DataTable column for names the metadata does not know, and
				// throws if the table lacks one too.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					throw new System.Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}
		
		/// <summary>
		/// Maps to ContentDirectorAuthenticationNonce.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when SetSystemGuid reports true.
				if(base.SetSystemGuid(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// Maps to ContentDirectorAuthenticationNonce.Nonce
		/// </summary>
		virtual public System.String Nonce
		{
			get
			{
				return base.GetSystemString(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Nonce);
			}
			
			set
			{
				// Notification follows the same rule: raised only when SetSystemString returns
				// true.
				if(base.SetSystemString(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Nonce, value))
				{
					OnPropertyChanged("Nonce");
				}
			}
		}
		
		/// <summary>
		/// Maps to ContentDirectorAuthenticationNonce.CreatedUtc
		/// </summary>
		/// <summary>
		/// UTC date/time the nonce was generated
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(ContentDirectorAuthenticationNonceMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				// Raises CreatedUtc only when SetSystemDateTime returns true.
				if(base.SetSystemDateTime(ContentDirectorAuthenticationNonceMetadata.ColumnNames.CreatedUtc, value))
				{
					OnPropertyChanged("CreatedUtc");
				}
			}
		}

		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Built lazily; because the field is marked NonSerialized, a deserialized entity
				// recreates it here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esContentDirectorAuthenticationNonce entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
				
					if (data == null) return string.Empty;
					// A null key reads as an empty string, and any other key reads as the GUID's
					// standard text.
					return System.Convert.ToString(data);
				}
				
				set
				{
					// Empty or null text clears Id, and other text must be a valid GUID or the
					// constructor throws.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?) null : new System.Guid(value);
				}
			}
			
			public System.String Nonce
			{
				get
				{
					System.String data = entity.Nonce;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty nonce string is stored as null.
					entity.Nonce = value == null || value.Length == 0 ? null : System.Convert.ToString(value);
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
				
					if (data == null) return string.Empty;
					// Formats with Convert.ToString under the current culture, and the setter
					// parses with the current culture too, so round-tripping depends on the
					// culture staying the same.
					return System.Convert.ToString(data);
				}
				
				set
				{
					entity.CreatedUtc = value == null || value.Length == 0 ? (System.DateTime?) null : System.Convert.ToDateTime(value);
				}
			}
			

			private esContentDirectorAuthenticationNonce entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;
		
		protected void InitQuery(esContentDirectorAuthenticationNonceQuery query)
		{
			// Sends query results to OnQueryLoaded and shares this entity's connection with the
			// query.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;	
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates from the table, then throws if more than one row arrived.
			bool retVal = base.PopulateEntity(table);
			if(this.RowCount > 1)
			{
				throw new Exception("esContentDirectorAuthenticationNonce can only hold one record of data");
			}
			return retVal;
		}
	}

	[Serializable]
	public abstract class esContentDirectorAuthenticationNonceQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				// Column and provider details for the query come from the shared metadata
				// singleton.
				return ContentDirectorAuthenticationNonceMetadata.Meta();
			}
		}

		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get
			{
				// Each read creates a new query item for the Id column, typed as GUID.
				return new EntitySpaces.Interfaces.esQueryItem(this, ContentDirectorAuthenticationNonceMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem Nonce
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, ContentDirectorAuthenticationNonceMetadata.ColumnNames.Nonce, EntitySpaces.Interfaces.esSystemType.String);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem CreatedUtc
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, ContentDirectorAuthenticationNonceMetadata.ColumnNames.CreatedUtc, EntitySpaces.Interfaces.esSystemType.DateTime);
			}
		}
		
	}
}
