using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'adm_LOAValidation' table
	/// </summary>

	[Serializable]
	public abstract class esAdmLOAValidation : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// The string accessor is not serialized. After deserialization this field is null, and the
		/// str getter builds a new accessor bound to this entity.
		/// </summary>
		[NonSerialized]
		private esAdmLOAValidation.esStrings esstrings;

		/// <summary>
		/// Query Factory for Dynamic Query API
		/// </summary>
		/// <returns></returns>
		protected virtual esAdmLOAValidationQuery GetDynamicQuery()
		{
			// Derived classes supply the query object. LoadByPrimaryKeyDynamic calls Where on the
			// result directly, so that path depends on an override returning a query.
			return null;
		}
		
		/// <summary>
		/// Constructor - creates an Empty Record
		/// </summary>
		public esAdmLOAValidation()
		{			
		}

		/// <summary>
		/// Constructor - creates the entity from an existing data row
		/// </summary>
		/// <param name="row"></param>
		public esAdmLOAValidation(DataRow row) : base(row)
		{			
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="id"></param>
		/// <returns>true if successful false if not</returns>
		public virtual bool LoadByPrimaryKey(System.Int32 id)
		{
			// Any access type other than DynamicSQL takes the stored procedure path, so the
			// connection's configured setting decides the route.
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <param name="sqlAccessType">Overrides the SQL Access Type set in the configuration file</param>
		/// <param name="id"></param>
		/// <returns>true if successful false if not</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 id)
		{
			// This is the same split as above, but the argument replaces the connection's setting
			// for this one load only.
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int32 id)
		{		
			esAdmLOAValidationQuery query = this.GetDynamicQuery();
			// The filter is on the Id query item, so at most one row is expected back for a key.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 id)
		{
			esParameters parms = new esParameters();
			// This parameter name has to match the key parameter of the procedure named by
			// es.spLoadByPrimaryKey.
			parms.Add("Id", id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Called when a property value has changed.  INotifyPropertyChanged
		/// </summary>
		/// <remarks>
		///		Allows Binding to Generated Entities
		/// </remarks>		
		/// <param name="propertyName"></param>
		protected void OnPropertyChanged(string propertyName)
		{
			// This is raised only from the property setters below, and only after the base setter
			// reports a change. With no subscribers nothing happens.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
	
		/// <summary>
		/// Sets the members of this entity from a key/value enumerable
		/// </summary>
		/// <param name="values"></param>
		public override void SetProperties(IDictionary values)
		{
			// Each key is cast to string as it is enumerated, so a non-string key throws
			// InvalidCastException. Pairs are applied one at a time in enumeration order. An
			// unknown name throws in SetProperty and leaves the earlier pairs already applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		
		/// <summary>
		/// Used to set a special or calculated columns value without knowing the datatype
		/// </summary>
		/// <remarks>
		/// Used to set a special or calculated columns value without knowing the datatype
		/// </remarks>
		/// <param name="name">String used to set members in columns collection" />.</param>
		/// <param name="value"> Gets the value.</param>
		public override void SetProperty(string name, object value)
		{
			// A value set on an entity with no row starts a new record first. Calling SetProperty
			// on an empty entity therefore always creates one.
			if(this.Row == null) this.AddNew();

			// The lookup is by property name, not by column name.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// Null and text values go through the str accessors, which parse text into the
				// column's type. Both null and an empty string end up as null in the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Text for numeric, date and Boolean columns is parsed here. Unparseable
						// text throws FormatException, and a number outside the Int32 range throws
						// OverflowException.
						case "Id": this.str.Id = (string)value; break;						
						case "Version": this.str.Version = (string)value; break;						
						case "UserLicenseKey": this.str.UserLicenseKey = (string)value; break;						
						case "DeviceId": this.str.DeviceId = (string)value; break;						
						case "LicenseId": this.str.LicenseId = (string)value; break;						
						case "ProductId": this.str.ProductId = (string)value; break;						
						case "LicenseStatus": this.str.LicenseStatus = (string)value; break;						
						case "MaintenanceEnd": this.str.MaintenanceEnd = (string)value; break;						
						case "MaintenanceOk": this.str.MaintenanceOk = (string)value; break;						
						case "FeaturesJson": this.str.FeaturesJson = (string)value; break;						
						case "LastPhoneHomeSuccessUtc": this.str.LastPhoneHomeSuccessUtc = (string)value; break;						
						case "LastPhoneHomeFailureUtc": this.str.LastPhoneHomeFailureUtc = (string)value; break;						
						case "LastPhoneHomeFailureCode": this.str.LastPhoneHomeFailureCode = (string)value; break;						
						case "RevId": this.str.RevId = (string)value; break;						
						case "LastEntitlementUpdatedUtc": this.str.LastEntitlementUpdatedUtc = (string)value; break;						
						case "TrialStartedUtc": this.str.TrialStartedUtc = (string)value; break;						
						case "LicenseStateSchemaVersion": this.str.LicenseStateSchemaVersion = (string)value; break;						
						case "EnforceMaintenance": this.str.EnforceMaintenance = (string)value; break;
					}
				}
				else
				{
					// A typed value is accepted only when its runtime type name matches exactly.
					// For example, a boxed Int64 or Int16 for Id falls through and leaves the
					// column unchanged without any error.
					switch (name)
					{
						case "Id":
							
								if (value == null || value.GetType().ToString() == "System.Int32")
									this.Id = (System.Int32?)value;
							break;
						case "Version":
							
								if (value == null || value.GetType().ToString() == "System.Int32")
									this.Version = (System.Int32?)value;
							break;
						case "MaintenanceEnd":
							
								if (value == null || value.GetType().ToString() == "System.DateTime")
									this.MaintenanceEnd = (System.DateTime?)value;
							break;
						case "MaintenanceOk":
							
								if (value == null || value.GetType().ToString() == "System.Boolean")
									this.MaintenanceOk = (System.Boolean?)value;
							break;
						case "LastPhoneHomeSuccessUtc":
							
								if (value == null || value.GetType().ToString() == "System.DateTime")
									this.LastPhoneHomeSuccessUtc = (System.DateTime?)value;
							break;
						case "LastPhoneHomeFailureUtc":
							
								if (value == null || value.GetType().ToString() == "System.DateTime")
									this.LastPhoneHomeFailureUtc = (System.DateTime?)value;
							break;
						case "RevId":
							
								if (value == null || value.GetType().ToString() == "System.Int32")
									this.RevId = (System.Int32?)value;
							break;
						case "EntitlementHash":
							
								if (value == null || value.GetType().ToString() == "System.Byte[]")
									this.EntitlementHash = (System.Byte[])value;
							break;
						case "LastEntitlementUpdatedUtc":
							
								if (value == null || value.GetType().ToString() == "System.DateTime")
									this.LastEntitlementUpdatedUtc = (System.DateTime?)value;
							break;
						case "TrialStartedUtc":
							
								if (value == null || value.GetType().ToString() == "System.DateTime")
									this.TrialStartedUtc = (System.DateTime?)value;
							break;
						case "LicenseStateSchemaVersion":
							
								if (value == null || value.GetType().ToString() == "System.Int32")
									this.LicenseStateSchemaVersion = (System.Int32?)value;
							break;
						case "EnforceMaintenance":
							
								if (value == null || value.GetType().ToString() == "System.Boolean")
									this.EnforceMaintenance = (System.Boolean?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns that are in the row's table but not in the metadata, such as extra
				// columns added by a query, are written raw. They get no type check and raise no
				// change event.
				this.Row[name] = value;
			}
			else
			{
				// A name known to neither the metadata nor the row's table fails here rather than
				// being ignored.
				throw new Exception("SetProperty Error: '" + name + "' not found");				
			}
		}
	
		/// <summary>
		/// Maps to adm_LOAValidation.Id
		/// </summary>
		virtual public System.Int32? Id
		{
			get
			{
				return base.GetSystemInt32(AdmLOAValidationMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when the base setter returns true. Every property
				// below follows the same pattern.
				if(base.SetSystemInt32(AdmLOAValidationMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.Id);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.Version
		/// </summary>
		virtual public System.Int32? Version
		{
			get
			{
				return base.GetSystemInt32(AdmLOAValidationMetadata.ColumnNames.Version);
			}
			
			set
			{
				if(base.SetSystemInt32(AdmLOAValidationMetadata.ColumnNames.Version, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.Version);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.UserLicenseKey
		/// </summary>
		virtual public System.String UserLicenseKey
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.UserLicenseKey);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.UserLicenseKey, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.UserLicenseKey);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.DeviceId
		/// </summary>
		virtual public System.String DeviceId
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.DeviceId);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.DeviceId, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.DeviceId);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LicenseId
		/// </summary>
		virtual public System.String LicenseId
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.LicenseId);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.LicenseId, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LicenseId);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.ProductId
		/// </summary>
		virtual public System.String ProductId
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.ProductId);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.ProductId, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.ProductId);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LicenseStatus
		/// </summary>
		virtual public System.String LicenseStatus
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.LicenseStatus);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.LicenseStatus, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LicenseStatus);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.MaintenanceEnd
		/// </summary>
		virtual public System.DateTime? MaintenanceEnd
		{
			get
			{
				return base.GetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.MaintenanceEnd);
			}
			
			set
			{
				if(base.SetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.MaintenanceEnd, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.MaintenanceEnd);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.MaintenanceOk
		/// </summary>
		virtual public System.Boolean? MaintenanceOk
		{
			get
			{
				return base.GetSystemBoolean(AdmLOAValidationMetadata.ColumnNames.MaintenanceOk);
			}
			
			set
			{
				if(base.SetSystemBoolean(AdmLOAValidationMetadata.ColumnNames.MaintenanceOk, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.MaintenanceOk);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.FeaturesJson
		/// </summary>
		virtual public System.String FeaturesJson
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.FeaturesJson);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.FeaturesJson, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.FeaturesJson);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LastPhoneHomeSuccessUtc
		/// </summary>
		virtual public System.DateTime? LastPhoneHomeSuccessUtc
		{
			get
			{
				return base.GetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeSuccessUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeSuccessUtc, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LastPhoneHomeSuccessUtc);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LastPhoneHomeFailureUtc
		/// </summary>
		virtual public System.DateTime? LastPhoneHomeFailureUtc
		{
			get
			{
				return base.GetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeFailureUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeFailureUtc, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LastPhoneHomeFailureUtc);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LastPhoneHomeFailureCode
		/// </summary>
		virtual public System.String LastPhoneHomeFailureCode
		{
			get
			{
				return base.GetSystemString(AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeFailureCode);
			}
			
			set
			{
				if(base.SetSystemString(AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeFailureCode, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LastPhoneHomeFailureCode);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.RevId
		/// </summary>
		virtual public System.Int32? RevId
		{
			get
			{
				return base.GetSystemInt32(AdmLOAValidationMetadata.ColumnNames.RevId);
			}
			
			set
			{
				if(base.SetSystemInt32(AdmLOAValidationMetadata.ColumnNames.RevId, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.RevId);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.EntitlementHash
		/// </summary>
		virtual public System.Byte[] EntitlementHash
		{
			get
			{
				return base.GetSystemByteArray(AdmLOAValidationMetadata.ColumnNames.EntitlementHash);
			}
			
			set
			{
				if(base.SetSystemByteArray(AdmLOAValidationMetadata.ColumnNames.EntitlementHash, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.EntitlementHash);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LastEntitlementUpdatedUtc
		/// </summary>
		virtual public System.DateTime? LastEntitlementUpdatedUtc
		{
			get
			{
				return base.GetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.LastEntitlementUpdatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.LastEntitlementUpdatedUtc, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LastEntitlementUpdatedUtc);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.TrialStartedUtc
		/// </summary>
		virtual public System.DateTime? TrialStartedUtc
		{
			get
			{
				return base.GetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.TrialStartedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(AdmLOAValidationMetadata.ColumnNames.TrialStartedUtc, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.TrialStartedUtc);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.LicenseStateSchemaVersion
		/// </summary>
		virtual public System.Int32? LicenseStateSchemaVersion
		{
			get
			{
				return base.GetSystemInt32(AdmLOAValidationMetadata.ColumnNames.LicenseStateSchemaVersion);
			}
			
			set
			{
				if(base.SetSystemInt32(AdmLOAValidationMetadata.ColumnNames.LicenseStateSchemaVersion, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.LicenseStateSchemaVersion);
			}
		}
		
		/// <summary>
		/// Maps to adm_LOAValidation.EnforceMaintenance
		/// </summary>
		virtual public System.Boolean? EnforceMaintenance
		{
			get
			{
				return base.GetSystemBoolean(AdmLOAValidationMetadata.ColumnNames.EnforceMaintenance);
			}
			
			set
			{
				if(base.SetSystemBoolean(AdmLOAValidationMetadata.ColumnNames.EnforceMaintenance, value))
					this.OnPropertyChanged(AdmLOAValidationMetadata.PropertyNames.EnforceMaintenance);
			}
		}
		

		/// <summary>
		/// Provides strongly typed access to all Columns in the collection for this entity.
		/// </summary>
		[BrowsableAttribute( false )]
		public esAdmLOAValidation.esStrings str
		{
			get 
			{ 
				// The accessor is built on first use and then kept, so each entity has one
				// instance.
				if(esstrings == null)
				{
					esstrings = new esAdmLOAValidation.esStrings(this);
				}
				return esstrings; 
			}
		}

		#region esStrings
		
		/// <summary>
		/// Used internally for retrieving AbstractEntity columns as strings.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="esStrings"/> class.
			/// </summary>
			/// <param name="entity">The entity.</param>
			public esStrings(esAdmLOAValidation entity)
			{
				// The accessor holds the entity itself, so reads and writes pass through the typed
				// properties and raise their change events.
				this.entity = entity;
			}	
			
			#region Private Fields
			
			private esAdmLOAValidation entity;
			#endregion
			

			
			/// <summary>
			/// Gets or sets the nullable Id.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String Id
			{
				get
				{
					System.Int32? data = entity.Id;
					// A null column reads as String.Empty, and the setter maps String.Empty back
					// to null. Writing back what was read keeps null as null.
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Int32.Parse uses the current culture. "42" gives 42, while "42.0" or "abc"
					// throw FormatException and "3000000000" throws OverflowException.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = System.Int32.Parse(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable Version.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String Version
			{
				get
				{
					System.Int32? data = entity.Version;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Version = null;
					else
						entity.Version = System.Int32.Parse(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable UserLicenseKey.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String UserLicenseKey
			{
				get
				{
					System.String data = entity.UserLicenseKey;
					// A stored empty string reads as "" here, and writing "" back stores null. The
					// text path cannot keep an empty string apart from null.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserLicenseKey = null;
					else
						entity.UserLicenseKey = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable DeviceId.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String DeviceId
			{
				get
				{
					System.String data = entity.DeviceId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DeviceId = null;
					else
						entity.DeviceId = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LicenseId.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LicenseId
			{
				get
				{
					System.String data = entity.LicenseId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LicenseId = null;
					else
						entity.LicenseId = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable ProductId.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String ProductId
			{
				get
				{
					System.String data = entity.ProductId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ProductId = null;
					else
						entity.ProductId = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LicenseStatus.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LicenseStatus
			{
				get
				{
					System.String data = entity.LicenseStatus;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LicenseStatus = null;
					else
						entity.LicenseStatus = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable MaintenanceEnd.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String MaintenanceEnd
			{
				get
				{
					System.DateTime? data = entity.MaintenanceEnd;
					// DateTime.ToString and Convert.ToDateTime both use the current culture, so
					// text read here parses back reliably only under the same culture.
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.MaintenanceEnd = null;
					else
						entity.MaintenanceEnd = Convert.ToDateTime(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable MaintenanceOk.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String MaintenanceOk
			{
				get
				{
					System.Boolean? data = entity.MaintenanceOk;
					// Boolean text reads as "True" or "False".
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any case, but throws
					// FormatException on "1" or "yes".
					if(value == null || value.Length == 0) 
						entity.MaintenanceOk = null;
					else
						entity.MaintenanceOk = Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable FeaturesJson.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String FeaturesJson
			{
				get
				{
					System.String data = entity.FeaturesJson;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FeaturesJson = null;
					else
						entity.FeaturesJson = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LastPhoneHomeSuccessUtc.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LastPhoneHomeSuccessUtc
			{
				get
				{
					System.DateTime? data = entity.LastPhoneHomeSuccessUtc;
					// The default text form has no fraction of a second and no zone marker. For
					// example, 10:15:30.750 UTC reads as 10:15:30, and parsing it back gives a
					// value of DateTimeKind.Unspecified.
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LastPhoneHomeSuccessUtc = null;
					else
						entity.LastPhoneHomeSuccessUtc = Convert.ToDateTime(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LastPhoneHomeFailureUtc.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LastPhoneHomeFailureUtc
			{
				get
				{
					System.DateTime? data = entity.LastPhoneHomeFailureUtc;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LastPhoneHomeFailureUtc = null;
					else
						entity.LastPhoneHomeFailureUtc = Convert.ToDateTime(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LastPhoneHomeFailureCode.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LastPhoneHomeFailureCode
			{
				get
				{
					System.String data = entity.LastPhoneHomeFailureCode;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LastPhoneHomeFailureCode = null;
					else
						entity.LastPhoneHomeFailureCode = Convert.ToString(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable RevId.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String RevId
			{
				get
				{
					System.Int32? data = entity.RevId;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.RevId = null;
					else
						entity.RevId = System.Int32.Parse(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LastEntitlementUpdatedUtc.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LastEntitlementUpdatedUtc
			{
				get
				{
					System.DateTime? data = entity.LastEntitlementUpdatedUtc;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LastEntitlementUpdatedUtc = null;
					else
						entity.LastEntitlementUpdatedUtc = Convert.ToDateTime(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable TrialStartedUtc.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String TrialStartedUtc
			{
				get
				{
					System.DateTime? data = entity.TrialStartedUtc;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.TrialStartedUtc = null;
					else
						entity.TrialStartedUtc = Convert.ToDateTime(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable LicenseStateSchemaVersion.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String LicenseStateSchemaVersion
			{
				get
				{
					System.Int32? data = entity.LicenseStateSchemaVersion;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.LicenseStateSchemaVersion = null;
					else
						entity.LicenseStateSchemaVersion = System.Int32.Parse(value);
				}
			}
			
			/// <summary>
			/// Gets or sets the nullable EnforceMaintenance.
			/// </summary>
			/// <value>
			/// A string representation of the value, or a String.Empty if the value is null.
			/// </value>
			public System.String EnforceMaintenance
			{
				get
				{
					System.Boolean? data = entity.EnforceMaintenance;
					return data == null ? System.String.Empty : data.Value.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EnforceMaintenance = null;
					else
						entity.EnforceMaintenance = Convert.ToBoolean(value);
				}
			}
		}
		#endregion		
		
		#region Query Logic
		protected void InitQuery(esAdmLOAValidationQuery query)
		{
			// The query hands its loaded table to OnQueryLoaded, so the results fill this entity
			// rather than a separate object.
			query.OnLoadDelegate = OnQueryLoaded;
			// The query runs on the entity's own connection.
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// The debugger steps over this method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Rows are copied in before the count check, so when several rows arrive the entity is
			// already filled at the moment the exception is thrown.
			bool val = this.PopulateEntity(table);

			// This entity holds one record, so a query that matches more than one row fails here
			// instead of keeping only the first.
			if (this.RowCount > 1)
			{
				throw new Exception("esAdmLOAValidation can only hold one record of data");
			}

			return val;
		}
		#endregion		
		
		
	}
}
