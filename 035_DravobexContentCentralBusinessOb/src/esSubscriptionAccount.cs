/*
 * Represents one SubscriptionAccount row as an EntitySpaces entity with typed properties, a string
 * view of the same properties, and a setter that works by name. Each typed property reads and
 * writes the current row through the base class's GetSystemX and SetSystemX helpers, using column
 * names from SubscriptionAccountMetadata. It raises PropertyChanged under the matching property
 * name only when the base setter returns true. LoadByPrimaryKey picks a dynamic query or the
 * load-by-key stored procedure. The dynamic path needs a query from GetDynamicQuery, and InitQuery
 * wires a query so its rows fill this entity through OnQueryLoaded, which rejects more than one
 * row. SetProperty sends text and null through the esStrings view, which converts them, and other
 * values straight to the typed properties.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'SubscriptionAccount' table
	/// </summary>

	[Serializable]
	abstract public class esSubscriptionAccount : esEntity, INotifyPropertyChanged
	{	
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result at once, so the
		/// dynamic load path works only when a derived class overrides this to return a query.
		/// </summary>
		virtual protected esSubscriptionAccountQuery GetDynamicQuery()
		{
			return null;
		}

		#pragma warning disable 1591

		public esSubscriptionAccount()
		{
		
		}
	
		/// <summary>
		/// Wraps an existing DataRow by handing it to the base entity.
		/// </summary>
		public esSubscriptionAccount(System.Data.DataRow row)
			: base(row)
		{
		
		}

		#pragma warning restore 1591

		/// <summary>
		/// Loads an entity by the primary key
		/// </summary>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false on failure.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{		
			// The connection's SqlAccessType picks the path: DynamicSQL builds a query on Id, and
			// any other value calls the procedure named by es.spLoadByPrimaryKey.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by the primary key
		/// </summary>
		/// <param name="sqlAccessType">An overriding Sql Access Type</param>
		/// <param name="id"></param>
		/// <returns>Returns true on success, false on failure.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{		
			// Makes the same choice, but the caller's access type replaces the connection setting
			// for this one load.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSubscriptionAccountQuery query = this.GetDynamicQuery();
			// Filters on Id only. When the query was prepared by InitQuery, loading it fills this
			// entity through OnQueryLoaded.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter is named "Id" with no prefix, and the stored procedure's parameter
			// must match that name.
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#pragma warning disable 1591

		#region INotifyPropertyChanged Members

		/// <summary>
		/// NonSerialized, so subscribed handlers are not written out with the entity. After
		/// deserialization the field is null, and OnPropertyChanged raises nothing until handlers
		/// subscribe again.
		/// </summary>
		[NonSerialized]
		private PropertyChangedEventHandler propertyChanged;     
		
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				propertyChanged += value;
			}
			remove
			{
				propertyChanged -= value;
			}
		}
		
		protected void OnPropertyChanged(string propertyName)
		{
			// Skips raising the event when no handler is subscribed.
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		public override void SetProperties(IDictionary values)
		{
			// The foreach casts each key to string, so a non-string key throws
			// InvalidCastException. Values are applied one at a time in the dictionary's
			// enumeration order, so a failure part way through leaves the earlier ones applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}	
		}

		/// <summary>
		/// Sets the value for the property with the given name, using the provided value. 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public override void SetProperty(string name, object value)
		{
			// Adds a row first when the entity has none, so the writes below and the Row.Table
			// lookup have a row to use.
			if(this.Row == null) this.AddNew();
			
			// The lookup matches by property name, not by column name.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Compares the runtime type's full name, so only an exact string takes this
				// branch. Null lands here too, and every esStrings setter turns null into a null
				// property.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Text goes through the esStrings setters, which convert it. For example,
						// "true" for Enabled becomes true via Convert.ToBoolean, Guid text for Id
						// is parsed by the Guid constructor, and "" stores null. A property name
						// missing from this switch is ignored without error.
						case "Id": this.str.Id = (string)value; break; 							
						case "Enabled": this.str.Enabled = (string)value; break; 							
						case "Email": this.str.Email = (string)value; break; 							
						case "ZohoCrmAccountId": this.str.ZohoCrmAccountId = (string)value; break; 							
						case "BusinessName": this.str.BusinessName = (string)value; break; 							
						case "ContactFirstName": this.str.ContactFirstName = (string)value; break; 							
						case "ContactLastName": this.str.ContactLastName = (string)value; break; 							
						case "Phone": this.str.Phone = (string)value; break; 							
						case "BillingAddress1": this.str.BillingAddress1 = (string)value; break; 							
						case "BillingAddress2": this.str.BillingAddress2 = (string)value; break; 							
						case "BillingCity": this.str.BillingCity = (string)value; break; 							
						case "BillingState": this.str.BillingState = (string)value; break; 							
						case "BillingPostalCode": this.str.BillingPostalCode = (string)value; break; 							
						case "BillingCountry": this.str.BillingCountry = (string)value; break; 							
						case "BillingCardholder": this.str.BillingCardholder = (string)value; break; 							
						case "BillingCardLast4": this.str.BillingCardLast4 = (string)value; break; 							
						case "AdminUserId": this.str.AdminUserId = (string)value; break; 							
					}
				}
				else
				{
					// Non-string values are assigned only for the three non-string properties, and
					// only when the runtime type is exactly Guid or Boolean. An int 1 for Enabled,
					// or any non-string value for Email, matches no assigning case and is dropped
					// silently.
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
					
						case "AdminUserId":
					
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AdminUserId = (System.Guid?)value;
							break;
						default:
							break;					
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name without column metadata can still be written raw when the row's table has
				// a column of that name, skipping conversion and change notification.
				this.Row[name] = value;
			}
			else
			{
				// A name found in neither the metadata nor the table fails with a plain Exception
				// that names it.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		
		/// <summary>
		/// Maps to SubscriptionAccount.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(SubscriptionAccountMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Storage is keyed by ColumnNames and the event by PropertyNames. PropertyChanged
				// fires only when SetSystemGuid returns true; a write the base class does not
				// report raises nothing.
				if(base.SetSystemGuid(SubscriptionAccountMetadata.ColumnNames.Id, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.Id);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.Enabled
		/// </summary>
		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean(SubscriptionAccountMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				// Same pattern for the Boolean column: the event depends on SetSystemBoolean
				// returning true.
				if(base.SetSystemBoolean(SubscriptionAccountMetadata.ColumnNames.Enabled, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.Enabled);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.Email
		/// </summary>
		virtual public System.String Email
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.Email);
			}
			
			set
			{
				// Every string property from here on has the same shape through GetSystemString
				// and SetSystemString; only the column and property name change.
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.Email, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.Email);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.ZohoCrmAccountId
		/// </summary>
		virtual public System.String ZohoCrmAccountId
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.ZohoCrmAccountId);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.ZohoCrmAccountId, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.ZohoCrmAccountId);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BusinessName
		/// </summary>
		virtual public System.String BusinessName
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BusinessName);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BusinessName, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BusinessName);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.ContactFirstName
		/// </summary>
		virtual public System.String ContactFirstName
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.ContactFirstName);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.ContactFirstName, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.ContactFirstName);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.ContactLastName
		/// </summary>
		virtual public System.String ContactLastName
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.ContactLastName);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.ContactLastName, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.ContactLastName);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.Phone
		/// </summary>
		virtual public System.String Phone
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.Phone);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.Phone, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.Phone);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingAddress1
		/// </summary>
		virtual public System.String BillingAddress1
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingAddress1);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingAddress1, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingAddress1);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingAddress2
		/// </summary>
		virtual public System.String BillingAddress2
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingAddress2);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingAddress2, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingAddress2);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingCity
		/// </summary>
		virtual public System.String BillingCity
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCity);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCity, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingCity);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingState
		/// </summary>
		virtual public System.String BillingState
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingState);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingState, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingState);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingPostalCode
		/// </summary>
		virtual public System.String BillingPostalCode
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingPostalCode);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingPostalCode, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingPostalCode);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingCountry
		/// </summary>
		virtual public System.String BillingCountry
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCountry);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCountry, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingCountry);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingCardholder
		/// </summary>
		virtual public System.String BillingCardholder
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCardholder);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCardholder, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingCardholder);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.BillingCardLast4
		/// </summary>
		virtual public System.String BillingCardLast4
		{
			get
			{
				return base.GetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCardLast4);
			}
			
			set
			{
				if(base.SetSystemString(SubscriptionAccountMetadata.ColumnNames.BillingCardLast4, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.BillingCardLast4);
			}
		}
		
		/// <summary>
		/// Maps to SubscriptionAccount.AdminUserId
		/// </summary>
		virtual public System.Guid? AdminUserId
		{
			get
			{
				return base.GetSystemGuid(SubscriptionAccountMetadata.ColumnNames.AdminUserId);
			}
			
			set
			{
				// AdminUserId is the second Guid property and follows the same rule as Id.
				if(base.SetSystemGuid(SubscriptionAccountMetadata.ColumnNames.AdminUserId, value))
					OnPropertyChanged(SubscriptionAccountMetadata.PropertyNames.AdminUserId);
			}
		}		
		#pragma warning restore 1591

		//----------------------------------------------------------------
		// 								String Properties
		//----------------------------------------------------------------
		
		#region String Properties
			
		/// <summary>
		/// Provides strongly typed access to all the properties as strings. 
		/// When the database engine is not returning a proper Type for 
		/// a specialized column.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// The view is created on first access and then reused. Because the backing field
				// is NonSerialized, a deserialized entity builds a fresh view the next time it is
				// read.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}
			
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		/// <summary>
		/// Shows each typed property as text. Getters turn null into string.Empty, so null and an
		/// empty value look the same. Setters turn null or empty text into null and convert any
		/// other text.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esSubscriptionAccount entity)
			{
				this.entity = entity;
			}

			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on the boxed Guid gives its standard hyphenated form, which
					// the setter below can parse back.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// The Guid constructor throws FormatException on text that is not a valid
					// Guid, and Id is then left unchanged.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					// Booleans print as "True" or "False", and Convert.ToBoolean reads them back
					// regardless of case, so true round-trips through "True".
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Any other text, such as "1" or "yes", makes Convert.ToBoolean throw
					// FormatException.
					if (value == null || value.Length == 0)
						entity.Enabled = null;
					else
						entity.Enabled = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String Email
			{
				get
				{
					System.String data = entity.Email;
					// For string properties the conversion returns the same text, so this getter
					// differs from the typed property only by mapping null to string.Empty.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Setting "" stores null, so an empty string cannot be stored through this
					// view.
					if (value == null || value.Length == 0)
						entity.Email = null;
					else
						entity.Email = System.Convert.ToString(value);
				}
			}
			
			public System.String ZohoCrmAccountId
			{
				get
				{
					System.String data = entity.ZohoCrmAccountId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ZohoCrmAccountId = null;
					else
						entity.ZohoCrmAccountId = System.Convert.ToString(value);
				}
			}
			
			public System.String BusinessName
			{
				get
				{
					System.String data = entity.BusinessName;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BusinessName = null;
					else
						entity.BusinessName = System.Convert.ToString(value);
				}
			}
			
			public System.String ContactFirstName
			{
				get
				{
					System.String data = entity.ContactFirstName;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ContactFirstName = null;
					else
						entity.ContactFirstName = System.Convert.ToString(value);
				}
			}
			
			public System.String ContactLastName
			{
				get
				{
					System.String data = entity.ContactLastName;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ContactLastName = null;
					else
						entity.ContactLastName = System.Convert.ToString(value);
				}
			}
			
			public System.String Phone
			{
				get
				{
					System.String data = entity.Phone;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Phone = null;
					else
						entity.Phone = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingAddress1
			{
				get
				{
					System.String data = entity.BillingAddress1;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingAddress1 = null;
					else
						entity.BillingAddress1 = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingAddress2
			{
				get
				{
					System.String data = entity.BillingAddress2;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingAddress2 = null;
					else
						entity.BillingAddress2 = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingCity
			{
				get
				{
					System.String data = entity.BillingCity;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingCity = null;
					else
						entity.BillingCity = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingState
			{
				get
				{
					System.String data = entity.BillingState;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingState = null;
					else
						entity.BillingState = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingPostalCode
			{
				get
				{
					System.String data = entity.BillingPostalCode;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingPostalCode = null;
					else
						entity.BillingPostalCode = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingCountry
			{
				get
				{
					System.String data = entity.BillingCountry;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingCountry = null;
					else
						entity.BillingCountry = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingCardholder
			{
				get
				{
					System.String data = entity.BillingCardholder;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingCardholder = null;
					else
						entity.BillingCardholder = System.Convert.ToString(value);
				}
			}
			
			public System.String BillingCardLast4
			{
				get
				{
					System.String data = entity.BillingCardLast4;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.BillingCardLast4 = null;
					else
						entity.BillingCardLast4 = System.Convert.ToString(value);
				}
			}
			
			public System.String AdminUserId
			{
				get
				{
					System.Guid? data = entity.AdminUserId;
					// Uses the same hyphenated Guid text as Id.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Uses the same parsing rule as Id: malformed text throws FormatException from
					// the Guid constructor.
					if (value == null || value.Length == 0)
						entity.AdminUserId = null;
					else
						entity.AdminUserId = new System.Guid(value);
				}
			}
			

			/// <summary>
			/// The entity passed at construction. Every accessor reads or writes through it, and
			/// the view holds no values of its own.
			/// </summary>
			private esSubscriptionAccount entity;
		}
		
		#region Query Logic
		protected void InitQuery(esSubscriptionAccountQuery query)
		{
			// Routes the query's loaded table into OnQueryLoaded, so loading the query fills this
			// entity.
			query.OnLoadDelegate = OnQueryLoaded;
			// Hands the query this entity's connection, so the query runs against it.
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
		    // Populates first and counts afterward, so when several rows come back the entity is
		    // already filled at the moment the exception is thrown.
		    bool val = this.PopulateEntity(table);
		    
		    if (this.RowCount > 1)
		    {
		        // The entity holds a single row. Two or more rows, for example from a filter that
		        // matches several accounts, end in this exception instead of a boolean result.
		        throw new Exception("esSubscriptionAccount can only hold one record of data");
		    }
		    
		    // For zero or one row, returns what PopulateEntity reported.
		    return val;
		}        
		#endregion
	}
}
