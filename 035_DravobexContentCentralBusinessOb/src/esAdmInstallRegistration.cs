/*
 * Base entity for one AdmInstallRegistration row: typed properties read and write the underlying
 * row through esEntity helpers and raise PropertyChanged only when the helper setter returns true.
 * LoadByPrimaryKey picks between a dynamic query and a stored procedure by access type; the
 * dynamic path gets its query from GetDynamicQuery, and InitQuery wires a query's load callback to
 * OnQueryLoaded, which rejects more than one row. The nested esStrings view exposes every column
 * as text, and SetProperty routes null and string values through it so untyped name/value pairs
 * become typed column values.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esAdmInstallRegistration : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Supplies the query for the dynamic-SQL load path; the query type is abstract, so a
		/// concrete one must come from an override.
		/// </summary>
		protected virtual esAdmInstallRegistrationQuery GetDynamicQuery()
		{
			return null;
		}
	
		public esAdmInstallRegistration()
		{
	
		}
	
		/// <summary>
		/// Wraps an existing DataRow instead of starting with no row.
		/// </summary>
		public esAdmInstallRegistration(DataRow row) : base(row)
		{
	
		}

		    /// <summary>
		    /// Chooses the load path from the entity's connection setting and returns that load's
		    /// result.
		    /// </summary>
		    public virtual bool LoadByPrimaryKey(int id)
	    {
			if(this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
	
	    }
	
	    /// <summary>
	    /// Same as above, but the caller fixes the access type and the connection setting is
	    /// ignored.
	    /// </summary>
	    public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, int id)
	    {
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
	
	    }
	
	    private bool LoadByPrimaryKeyDynamic(int id)
	    {
			esAdmInstallRegistrationQuery query = this.GetDynamicQuery();
			// Filters on the key column; when the query was wired through InitQuery, OnQueryLoaded
			// enforces at most one row.
			query.Where(query.Id == id);
	        return query.Load();
	    }
	
	    private bool LoadByPrimaryKeyStoredProcedure(int id)
	    {
	        esParameters parms = new esParameters();
	        // The parameter is passed under the name Id to the entity's load-by-primary-key
	        // procedure.
	        parms.Add("Id",id);
	        return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
	
	    }
		#region INotifyPropertyChanged Members

		/// <summary>
		/// field: puts NonSerialized on the event's backing field, so subscribers are not
		/// serialized with the entity and the event is empty after deserialization.
		/// </summary>
		[field:NonSerializedAttribute()]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			// Skips raising when nothing is subscribed, since invoking a null delegate would
			// throw.
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		/// <summary>
		/// Applies keys in dictionary order; a name that matches nothing makes SetProperty throw
		/// partway, with earlier values already written.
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
			// Creates a row first so the writes below have a row to land in on a fresh entity.
			if (this.Row == null) this.AddNew();
	
	
			// Lookup is by property name; names missing from the metadata fall through to the raw
			// row columns below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
	
			if (col != null)
			{
				// Null and strings go through the esStrings setters, so "42" for Id becomes 42,
				// and null or "" clears the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{

					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "DeviceId": this.str.DeviceId = (string)value; break;
						case "CompanyName": this.str.CompanyName = (string)value; break;
						case "ContactEmail": this.str.ContactEmail = (string)value; break;
						case "ContactPhone": this.str.ContactPhone = (string)value; break;
						case "CapturedAtUtc": this.str.CapturedAtUtc = (string)value; break;
						case "SyncedToPhoneHomeUtc": this.str.SyncedToPhoneHomeUtc = (string)value; break;
						case "InstallId": this.str.InstallId = (string)value; break;
					}
				}
				else
				{
	
					// Other values are applied only when the runtime type matches exactly: Id
					// takes System.Int32 and the two dates take System.DateTime; a long 42 for Id,
					// or a non-string for a string column, is ignored without error.
					switch (name)
					{

						case "Id":

							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Id = (System.Nullable<System.Int32>)value;
							break;
						case "CapturedAtUtc":

							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CapturedAtUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "SyncedToPhoneHomeUtc":

							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.SyncedToPhoneHomeUtc = (System.Nullable<System.DateTime>)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns that exist in the row's table but not in the metadata are written as-is,
				// with no type conversion.
				this.Row[name] = value;
			}
			else
			{
				// Reached when the name is neither a mapped property nor a column of the row's
				// table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}	
		}

		/// <summary>
		/// Maps to AdmInstallRegistration.Id
		/// </summary>
		virtual public System.Nullable<System.Int32> Id
    {
			get
			{
				return base.GetSystemInt32(AdmInstallRegistrationMetadata.ColumnNames.Id);
    }
			
			set
			{
				// PropertyChanged fires only when SetSystemInt32 returns true; every column
				// property below follows the same pattern.
				if(base.SetSystemInt32(AdmInstallRegistrationMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.DeviceId
		/// </summary>
		virtual public System.String DeviceId
    {
			get
			{
				return base.GetSystemString(AdmInstallRegistrationMetadata.ColumnNames.DeviceId);
    }
			
			set
			{
				if(base.SetSystemString(AdmInstallRegistrationMetadata.ColumnNames.DeviceId, value))
					this.OnPropertyChanged("DeviceId");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.CompanyName
		/// </summary>
		virtual public System.String CompanyName
    {
			get
			{
				return base.GetSystemString(AdmInstallRegistrationMetadata.ColumnNames.CompanyName);
    }
			
			set
			{
				if(base.SetSystemString(AdmInstallRegistrationMetadata.ColumnNames.CompanyName, value))
					this.OnPropertyChanged("CompanyName");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.ContactEmail
		/// </summary>
		virtual public System.String ContactEmail
    {
			get
			{
				return base.GetSystemString(AdmInstallRegistrationMetadata.ColumnNames.ContactEmail);
    }
			
			set
			{
				if(base.SetSystemString(AdmInstallRegistrationMetadata.ColumnNames.ContactEmail, value))
					this.OnPropertyChanged("ContactEmail");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.ContactPhone
		/// </summary>
		virtual public System.String ContactPhone
    {
			get
			{
				return base.GetSystemString(AdmInstallRegistrationMetadata.ColumnNames.ContactPhone);
    }
			
			set
			{
				if(base.SetSystemString(AdmInstallRegistrationMetadata.ColumnNames.ContactPhone, value))
					this.OnPropertyChanged("ContactPhone");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.CapturedAtUtc
		/// </summary>
		virtual public System.Nullable<System.DateTime> CapturedAtUtc
    {
			get
			{
				return base.GetSystemDateTime(AdmInstallRegistrationMetadata.ColumnNames.CapturedAtUtc);
    }
			
			set
			{
				if(base.SetSystemDateTime(AdmInstallRegistrationMetadata.ColumnNames.CapturedAtUtc, value))
					this.OnPropertyChanged("CapturedAtUtc");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.SyncedToPhoneHomeUtc
		/// </summary>
		virtual public System.Nullable<System.DateTime> SyncedToPhoneHomeUtc
    {
			get
			{
				return base.GetSystemDateTime(AdmInstallRegistrationMetadata.ColumnNames.SyncedToPhoneHomeUtc);
    }
			
			set
			{
				if(base.SetSystemDateTime(AdmInstallRegistrationMetadata.ColumnNames.SyncedToPhoneHomeUtc, value))
					this.OnPropertyChanged("SyncedToPhoneHomeUtc");
			}
		}
		/// <summary>
		/// Maps to AdmInstallRegistration.InstallId
		/// </summary>
		virtual public System.String InstallId
    {
			get
			{
				return base.GetSystemString(AdmInstallRegistrationMetadata.ColumnNames.InstallId);
    }
			
			set
			{
				if(base.SetSystemString(AdmInstallRegistrationMetadata.ColumnNames.InstallId, value))
					this.OnPropertyChanged("InstallId");
			}
		}
		/// <summary>
		/// Created on first use and cached; its backing field is NonSerialized, so it is rebuilt on
		/// demand after deserialization.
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

		#region Query Logic
		/// <summary>
		/// Makes the query fill this entity when it loads and share the entity's connection; it has
		/// to be called before the query loads.
		/// </summary>
		protected void InitQuery(esAdmInstallRegistrationQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			// The entity holds a single row; a query returning two or more rows throws after
			// PopulateEntity has already run.
			if (this.RowCount > 1)
			{
				throw new Exception("esAdmInstallRegistration can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
		
		/// <summary>
		/// Text view of the entity: getters turn null into String.Empty and setters turn null or ""
		/// into null, so an empty string cannot be stored through it.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esAdmInstallRegistration entity)
			{
				this.entity = entity;
			}
    	
			public System.String Id	
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Id;
					// Convert.ToString formats with the current culture; an Id of 42 gives "42".
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = Convert.ToInt32(value);
				}
			}
				
			public System.String DeviceId	
			{
				get
				{
					System.String data = entity.DeviceId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.DeviceId = null;
					else
						entity.DeviceId = Convert.ToString(value);
				}
			}
				
			public System.String CompanyName	
			{
				get
				{
					System.String data = entity.CompanyName;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.CompanyName = null;
					else
						entity.CompanyName = Convert.ToString(value);
				}
			}
				
			public System.String ContactEmail	
			{
				get
				{
					System.String data = entity.ContactEmail;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.ContactEmail = null;
					else
						entity.ContactEmail = Convert.ToString(value);
				}
			}
				
			public System.String ContactPhone	
			{
				get
				{
					System.String data = entity.ContactPhone;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.ContactPhone = null;
					else
						entity.ContactPhone = Convert.ToString(value);
				}
			}
				
			public System.String CapturedAtUtc	
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CapturedAtUtc;
					// Dates are formatted with the current culture, so the text depends on the
					// thread's culture settings.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.CapturedAtUtc = null;
					else
						entity.CapturedAtUtc = Convert.ToDateTime(value);
				}
			}
				
			public System.String SyncedToPhoneHomeUtc	
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.SyncedToPhoneHomeUtc;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.SyncedToPhoneHomeUtc = null;
					else
						entity.SyncedToPhoneHomeUtc = Convert.ToDateTime(value);
				}
			}
				
			public System.String InstallId	
			{
				get
				{
					System.String data = entity.InstallId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
						entity.InstallId = null;
					else
						entity.InstallId = Convert.ToString(value);
				}
			}			
			/// <summary>
			/// The owning entity; every property reads and writes through it.
			/// </summary>
			private esAdmInstallRegistration entity;
		}
		
		[NonSerialized]
		private esStrings esstrings = null;
	}


}
