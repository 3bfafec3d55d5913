/*
 * Base class for a single address-book row: each column is a typed property over the underlying
 * DataRow, and PropertyChanged is raised whenever a setter reports a change. Loading by key goes
 * either through a dynamic query from GetDynamicQuery or through the load-by-key stored procedure,
 * chosen by the SQL access type. SetProperty and the nested esStrings class let callers set and
 * read every column as text, converting Guids and mapping empty strings to null. Queries wired to
 * this entity call back into OnQueryLoaded, which fills the row and rejects results with more than
 * one record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserAddressBookItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached parent User for UserId; the UserId setter clears it whenever the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		/// <summary>
		/// Returns null here, so dynamic-SQL loading works only when a subclass overrides this to
		/// return a query wired to this entity.
		/// </summary>
		virtual protected esUserAddressBookItemQuery GetDynamicQuery()
		{
			return null;
		}

		public esUserAddressBookItem()
		{

		}

		public esUserAddressBookItem(DataRow row)
			: base(row)
		{

		}

		#region LoadBy
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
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
			esUserAddressBookItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a single parameter named "Id" to the stored procedure named by
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region QueryByCollection

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Applies entries one at a time through SetProperty in the dictionary's key order. An
		/// unknown name therefore throws partway through, and the entries before it stay set.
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
			// Creates a new row first, so a fresh entity can be filled by name without an explicit
			// AddNew.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
                // Null or string values go through the text converters in esStrings. For example,
                // "Id" with "" sets Id to null, and a malformed Guid string makes new Guid throw
                // FormatException.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    switch (name)
                    {
                        case "Id": this.str.Id = (string)value; break;
                       
                        case "UserId": this.str.UserId = (string)value; break;
                       
                        case "Email": this.str.Email = (string)value; break;
                       
                        case "Fax": this.str.Fax = (string)value; break;
                       
                        case "ContactName": this.str.ContactName = (string)value; break;
                       
                        case "CompanyName": this.str.CompanyName = (string)value; break;
                      
                    }
                }
                else
                {
                    // Non-string values are applied only to Id and UserId, and only when their
                    // runtime type is exactly System.Guid. Any other combination, such as an int
                    // for Email, leaves the entity unchanged.
                    switch (name)
                    {
                        case "Id":

                            if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

                        case "UserId":

                            if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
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
		
		/// <summary>
		/// Maps to UserAddressBookItem.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserAddressBookItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if (base.SetSystemGuid(UserAddressBookItemMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged(UserAddressBookItemMetadata.PropertyNames.Id);
				}
			}
		}
		/// <summary>
		/// Maps to UserAddressBookItem.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserAddressBookItemMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// A successful change drops the cached parent User, which no longer matches the
				// new key. It then notifies listeners of both the navigation property and UserId.
				if (base.SetSystemGuid(UserAddressBookItemMetadata.ColumnNames.UserId, value))
				{
                    this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged(UserAddressBookItemMetadata.PropertyNames.UserId);
				}
			}
		}
		/// <summary>
		/// Maps to UserAddressBookItem.Email
		/// </summary>
		virtual public System.String Email
		{
			get
			{
				return base.GetSystemString(UserAddressBookItemMetadata.ColumnNames.Email);
			}
			
			set
			{
				if (base.SetSystemString(UserAddressBookItemMetadata.ColumnNames.Email, value))
				{
					this.OnPropertyChanged(UserAddressBookItemMetadata.PropertyNames.Email);
				}
			}
		}
		/// <summary>
		/// Maps to UserAddressBookItem.Fax
		/// </summary>
		virtual public System.String Fax
		{
			get
			{
				return base.GetSystemString(UserAddressBookItemMetadata.ColumnNames.Fax);
			}
			
			set
			{
				if (base.SetSystemString(UserAddressBookItemMetadata.ColumnNames.Fax, value))
				{
					this.OnPropertyChanged(UserAddressBookItemMetadata.PropertyNames.Fax);
				}
			}
		}
		/// <summary>
		/// Maps to UserAddressBookItem.ContactName
		/// </summary>
		virtual public System.String ContactName
		{
			get
			{
				return base.GetSystemString(UserAddressBookItemMetadata.ColumnNames.ContactName);
			}
			
			set
			{
				if (base.SetSystemString(UserAddressBookItemMetadata.ColumnNames.ContactName, value))
				{
					this.OnPropertyChanged(UserAddressBookItemMetadata.PropertyNames.ContactName);
				}
			}
		}
		/// <summary>
		/// Maps to UserAddressBookItem.CompanyName
		/// </summary>
		virtual public System.String CompanyName
		{
			get
			{
				return base.GetSystemString(UserAddressBookItemMetadata.ColumnNames.CompanyName);
			}
			
			set
			{
				if (base.SetSystemString(UserAddressBookItemMetadata.ColumnNames.CompanyName, value))
				{
					this.OnPropertyChanged(UserAddressBookItemMetadata.PropertyNames.CompanyName);
				}
			}
		}

		/// <summary>
		/// Created on first access and reused for later calls.
		/// </summary>
		[Browsable(false)]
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
			
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives the query this entity's
		/// connection, so loading the query fills this object.
		/// </summary>
		protected void InitQuery(esUserAddressBookItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row is populated before the count check, so when two or more records come back
			// the exception is thrown after the entity already holds them.
			bool result = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esUserAddressBookItem can only hold one record of data");
			}
				
			return result;
		}			
		#endregion

		/// <summary>
		/// Each getter returns String.Empty for null, and each setter turns null or "" into null,
		/// so empty text and a database null are treated alike. Guid text is parsed with new
		/// Guid(string).
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserAddressBookItem entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
		  			System.Guid? data = entity.Id;
		  			// Convert.ToString on a Guid yields its standard hyphenated 36-character form.
		  			return data == null ? String.Empty : System.Convert.ToString((System.Guid)data);
				}
				
				set
				{
		  			// Non-empty text that is not a valid Guid format makes the constructor throw
		  			// FormatException, and Id keeps its old value.
		  			if (value == null || value.Length == 0)
		  				entity.Id = null;
		  			else
		  				entity.Id = new System.Guid(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
		  			System.Guid? data = entity.UserId;
		  			return data == null ? String.Empty : System.Convert.ToString((System.Guid)data);
				}
				
				set
				{
		  			if (value == null || value.Length == 0)
		  				entity.UserId = null;
		  			else
		  				entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String Email
			{
				get
				{
		  			System.String data = entity.Email;
		  			return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
            		if (value == null || value.Length == 0)
            			entity.Email = null;
            		else
            			entity.Email = System.Convert.ToString(value);
				}
			}
			
			public System.String Fax
			{
				get
				{
		  			System.String data = entity.Fax;
		  			return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
            		if (value == null || value.Length == 0)
            			entity.Fax = null;
            		else
            			entity.Fax = System.Convert.ToString(value);
				}
			}
			
			public System.String ContactName
			{
				get
				{
		  			System.String data = entity.ContactName;
		  			return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
            		if (value == null || value.Length == 0)
            			entity.ContactName = null;
            		else
            			entity.ContactName = System.Convert.ToString(value);
				}
			}
			
			public System.String CompanyName
			{
				get
				{
		  			System.String data = entity.CompanyName;
		  			return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
            		if (value == null || value.Length == 0)
            			entity.CompanyName = null;
            		else
            			entity.CompanyName = System.Convert.ToString(value);
				}
			}

			private esUserAddressBookItem entity;
		}
		/// <summary>
		/// Not serialized, so after deserialization the str getter creates a new one on its next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
