/*
 * Abstract base for an entity holding one Active Directory domain row with Id, Fqdn, FqdnUsername,
 * FqdnPassword and Enabled columns. Typed properties read and write the underlying row through the
 * base class and raise PropertyChanged only when the setter reports a change. The nested esStrings
 * class offers the same columns as strings, and SetProperty routes string or null input through
 * it. Loading goes by primary key, either through a dynamic query that a subclass supplies via
 * GetDynamicQuery or through the stored procedure named by es.spLoadByPrimaryKey. InitQuery ties a
 * query's results back to OnQueryLoaded, which rejects more than one row.
 */
#region using directives

using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esActiveDirectoryDomain : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : ActiveDirectoryDomainMetadata.ColumnNames { }
		public esActiveDirectoryDomain()
		{

		}
	
		public esActiveDirectoryDomain(DataRow row)
			: base(row)
		{

		}
		
		#region LoadBy Primary Key Functions
		
		/// <summary>
		/// Chooses the loading path from the connection's SqlAccessType; any value other than
		/// DynamicSQL uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as above, but the caller picks the access type instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// GetDynamicQuery returns null in this class, so this path relies on a subclass override.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esActiveDirectoryDomainQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		#region Query Logic
		protected virtual esActiveDirectoryDomainQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Applies each entry in turn through SetProperty, so an unknown key throws partway and
		/// leaves earlier entries applied.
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
			// Creates a row first so a new entity can be filled by name.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings wrapper, which parses them:
				// SetProperty("Enabled", "true") sets Enabled to true, and an empty string sets
				// the column to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 							
						case "Fqdn": this.str.Fqdn = (string)value; break; 							
						case "FqdnUsername": this.str.FqdnUsername = (string)value; break; 							
						case "FqdnPassword": this.str.FqdnPassword = (string)value; break; 							
						case "Enabled": this.str.Enabled = (string)value; break; 							
					}
				}
				else
				{
					// Only Id with a Guid and Enabled with a Boolean are handled for non-string
					// values; any other type or property, such as an int for Enabled, is ignored
					// without an error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
							break;
					}
				}
			}
			else
			{
				// A name that is not a mapped property may still be an extra column in the row's
				// table and is written directly; anything else throws.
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
		
	
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ActiveDirectoryDomainMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true; the other property
				// setters follow the same rule with their typed setters.
				if(base.SetSystemGuid(ActiveDirectoryDomainMetadata.ColumnNames.Id, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ActiveDirectoryDomainMetadata.PropertyNames.Id));
				}
			}
		}
		
		virtual public System.String Fqdn
		{
			get
			{
				return base.GetSystemString(ActiveDirectoryDomainMetadata.ColumnNames.Fqdn);
			}
			
			set
			{
				if(base.SetSystemString(ActiveDirectoryDomainMetadata.ColumnNames.Fqdn, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ActiveDirectoryDomainMetadata.PropertyNames.Fqdn));
				}
			}
		}
		
		virtual public System.String FqdnUsername
		{
			get
			{
				return base.GetSystemString(ActiveDirectoryDomainMetadata.ColumnNames.FqdnUsername);
			}
			
			set
			{
				if(base.SetSystemString(ActiveDirectoryDomainMetadata.ColumnNames.FqdnUsername, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ActiveDirectoryDomainMetadata.PropertyNames.FqdnUsername));
				}
			}
		}
		
		virtual public System.String FqdnPassword
		{
			get
			{
				return base.GetSystemString(ActiveDirectoryDomainMetadata.ColumnNames.FqdnPassword);
			}
			
			set
			{
				if(base.SetSystemString(ActiveDirectoryDomainMetadata.ColumnNames.FqdnPassword, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ActiveDirectoryDomainMetadata.PropertyNames.FqdnPassword));
				}
			}
		}
		
		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean(ActiveDirectoryDomainMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(ActiveDirectoryDomainMetadata.ColumnNames.Enabled, value))
				{
					if (this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ActiveDirectoryDomainMetadata.PropertyNames.Enabled));
				}
			}
		}
		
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
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esActiveDirectoryDomain entity)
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
					// A non-empty string that is not a valid Guid makes the Guid constructor throw
					// FormatException.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid?(new System.Guid(value));
				}
			}
			public System.String Fqdn
			{
				get
				{
					System.String data = entity.Fqdn;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.Fqdn = null;
					else
						entity.Fqdn = System.Convert.ToString(value);
				}
			}
			public System.String FqdnUsername
			{
				get
				{
					System.String data = entity.FqdnUsername;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.FqdnUsername = null;
					else
						entity.FqdnUsername = System.Convert.ToString(value);
				}
			}
			public System.String FqdnPassword
			{
				get
				{
					System.String data = entity.FqdnPassword;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					if(value == null || value.Length == 0) 
						entity.FqdnPassword = null;
					else
						entity.FqdnPassword = System.Convert.ToString(value);
				}
			}
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
			
				set
				{
					// Convert.ToBoolean accepts only "true" or "false" text, ignoring case and
					// surrounding whitespace; other text throws FormatException.
					if(value == null || value.Length == 0) 
						entity.Enabled = null;
					else
						entity.Enabled = System.Convert.ToBoolean(value);
				}
			}
			private esActiveDirectoryDomain entity;
		}
		
		#region Protected Properties
		/// <summary>
		/// Routes the query's loaded table to OnQueryLoaded and runs it on this entity's
		/// connection; needed before any query built for this entity is loaded.
		/// </summary>
		protected void InitQuery(esActiveDirectoryDomainQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		#endregion
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity first; the row-count check follows, so a query matching two domains
			// throws after populating.
			bool dataFound = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esActiveDirectoryDomain can only hold one record of data");
			}
			
			return dataFound;
		}
		
		[NonSerialized]
		private esActiveDirectoryDomain.esStrings esstrings = null;
	}
}
