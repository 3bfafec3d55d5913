/*
 * Holds one DocTypeRetentionPolicy row as an entity with typed nullable properties, a text view of
 * the same values, and loading by primary key. LoadByPrimaryKey chooses dynamic SQL or a stored
 * procedure from the access type. On the dynamic path a query comes from GetDynamicQuery, and the
 * load callback that InitQuery sets passes its rows back through OnQueryLoaded into this entity.
 * SetProperty routes each name and value either through esStrings, which parses text, or directly
 * to the typed properties. Those properties raise PropertyChanged only when the base setter
 * returns true.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{ 
	/// <summary>
	/// Encapsulates the 'DocTypeRetentionPolicy' table
	/// </summary>

	[Serializable]
	public abstract class esDocTypeRetentionPolicy : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized; the str getter rebuilds it on demand, so a deserialized entity still has
		/// a working text view.
		/// </summary>
		[System.NonSerialized]
		private esDocTypeRetentionPolicy.esStrings esstrings;
		/// <summary>
		/// Returns null in this class. LoadByPrimaryKeyDynamic calls Where on the result, so the
		/// DynamicSQL path needs a subclass that overrides this method.
		/// </summary>
		protected virtual esDocTypeRetentionPolicyQuery GetDynamicQuery()
		{
			return null;
		}

		public esDocTypeRetentionPolicy()
		{
		}

		public esDocTypeRetentionPolicy(System.Data.DataRow row) : base(row)
		{
		}

		#region LoadByPrimaryKey
		/// <summary>
		/// Takes the path from the connection's configured access type; the overload below lets the
		/// caller choose the path instead. Both overloads return the result of the chosen load.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid docTypeId)
		{
            if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
            {
				return LoadByPrimaryKeyDynamic(docTypeId);
            }
            else
            {
				return LoadByPrimaryKeyStoredProcedure(docTypeId);
            }
		}

        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid docTypeId)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
            {
				return LoadByPrimaryKeyDynamic(docTypeId);
            }
            else
            {
				return LoadByPrimaryKeyStoredProcedure(docTypeId);
            }
        }

		/// <summary>
		/// Loads an entity by primary key
		/// using Dynamic SQL, typically used to
		/// get around SQL Schema Security
		/// </summary>
		/// <returns>Returns true on success, false on failure</returns>

		private bool LoadByPrimaryKeyDynamic(System.Guid docTypeId)
		{
			esDocTypeRetentionPolicyQuery query = this.GetDynamicQuery();
			// Filters on the key alone; if more than one row comes back, OnQueryLoaded throws
			// rather than keep them.
			query.Where(query.DocTypeId == docTypeId);
			return query.Load();
		}

		/// <summary>
		/// Loads an entity by primary key
		/// using a Stored Procedure
		/// </summary>
		/// <returns>Returns true on success, false on failure</returns>

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid docTypeId)
		{
			esParameters parms = new esParameters();
			parms.Add("DocTypeId", docTypeId);

			// The procedure name comes from es.spLoadByPrimaryKey; the key is passed as the
			// parameter named DocTypeId.
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region Properties

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}	

		/// <summary>
		/// Sets each key in the order the dictionary yields them, so an unknown key throws partway
		/// through and the entries already set stay applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row on the first set so that the writes below have a row to go into.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values both go through esStrings, which turns null or "" into a
				// null property and parses any other text. For example, "3" for PeriodMultiplier
				// becomes 3, and "abc" throws FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Enabled":
							this.str.Enabled = (string)value;
							break;
						case "PeriodBase":
							this.str.PeriodBase = (string)value;
							break;
						case "PeriodMultiplier":
							this.str.PeriodMultiplier = (string)value;
							break;
						case "PeriodDescription":
							this.str.PeriodDescription = (string)value;
							break;
						case "ProcessInterval":
							this.str.ProcessInterval = (string)value;
							break;
						case "ProcessStartDay":
							this.str.ProcessStartDay = (string)value;
							break;
						case "ProcessStartHour":
							this.str.ProcessStartHour = (string)value;
							break;
						case "DocTypeId":
							this.str.DocTypeId = (string)value;
							break;
					}
				}
				else if (value == null || value.GetType().ToString() == col.Type.ToString())
				{
					switch (name)
					{
						case "Enabled":
							this.Enabled = (System.Nullable<bool>)value;
							break;
						case "PeriodBase":
							this.PeriodBase = (System.Nullable<decimal>)value;
							break;
						case "PeriodMultiplier":
							this.PeriodMultiplier = (System.Nullable<int>)value;
							break;
						case "ProcessStartDay":
							this.ProcessStartDay = (System.Nullable<int>)value;
							break;
						case "ProcessStartHour":
							this.ProcessStartHour = (System.Nullable<int>)value;
							break;
						case "DocTypeId":
							this.DocTypeId = (System.Nullable<System.Guid>)value;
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
		/// Like each typed property below, this raises PropertyChanged only when the base SetSystem
		/// call returns true.
		/// </summary>
		public virtual System.Nullable<bool> Enabled
		{
			get
			{
				return base.GetSystemBoolean("Enabled");
			}
			
			set
			{
				if(base.SetSystemBoolean("Enabled", value))
					OnPropertyChanged("Enabled");
			}
		}
		
		public virtual System.Nullable<decimal> PeriodBase
		{
			get
			{
				return base.GetSystemDecimal("PeriodBase");
			}
			
			set
			{
				if(base.SetSystemDecimal("PeriodBase", value))
					OnPropertyChanged("PeriodBase");
			}
		}
		
		public virtual System.Nullable<int> PeriodMultiplier
		{
			get
			{
				return base.GetSystemInt32("PeriodMultiplier");
			}
			
			set
			{
				if(base.SetSystemInt32("PeriodMultiplier", value))
					OnPropertyChanged("PeriodMultiplier");
			}
		}
		
		public virtual System.String PeriodDescription
		{
			get
			{
				return base.GetSystemString("PeriodDescription");
			}
			
			set
			{
				if(base.SetSystemString("PeriodDescription", value))
					OnPropertyChanged("PeriodDescription");
			}
		}
		
		public virtual System.String ProcessInterval
		{
			get
			{
				return base.GetSystemString("ProcessInterval");
			}
			
			set
			{
				if(base.SetSystemString("ProcessInterval", value))
					OnPropertyChanged("ProcessInterval");
			}
		}
		
		public virtual System.Nullable<int> ProcessStartDay
		{
			get
			{
				return base.GetSystemInt32("ProcessStartDay");
			}
			
			set
			{
				if(base.SetSystemInt32("ProcessStartDay", value))
					OnPropertyChanged("ProcessStartDay");
			}
		}
		
		public virtual System.Nullable<int> ProcessStartHour
		{
			get
			{
				return base.GetSystemInt32("ProcessStartHour");
			}
			
			set
			{
				if(base.SetSystemInt32("ProcessStartHour", value))
					OnPropertyChanged("ProcessStartHour");
			}
		}
		
		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
					OnPropertyChanged("DocTypeId");
			}
		}
		#endregion
		
		#region String Properties

		/// <summary>
		/// Creates one esStrings per entity the first time it is read; Browsable(false) hides it
		/// from designers.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esDocTypeRetentionPolicy.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esDocTypeRetentionPolicy.esStrings(this);
				}
			
				return esstrings;
			}
		}
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esDocTypeRetentionPolicy entity)
			{
				this.entity = entity;
			}
			
			/// <summary>
			/// Each getter returns "" for null and otherwise uses Convert.ToString, which formats
			/// with the current culture. Each setter turns null or "" back into a null property.
			/// </summary>
			public System.String Enabled
			{
				get
				{
					System.Nullable<bool> data = entity.Enabled;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts only "True" or "False" in any case, with
					// surrounding spaces allowed; text such as "1" or "yes" throws
					// FormatException.
					entity.Enabled = value == null || value.Length == 0 ? (System.Nullable<bool>)null : new System.Nullable<bool>(System.Convert.ToBoolean(value));
				}
			}
			
			public System.String PeriodBase
			{
				get
				{
					System.Nullable<decimal> data = entity.PeriodBase;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Parsing uses the current culture, so "2.5" reads as 2.5 only where the
					// decimal separator is a period.
					entity.PeriodBase = value == null || value.Length == 0 ? (System.Nullable<decimal>)null : new System.Nullable<decimal>(System.Convert.ToDecimal(value));
				}
			}
			
			public System.String PeriodMultiplier
			{
				get
				{
					System.Nullable<int> data = entity.PeriodMultiplier;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.PeriodMultiplier = value == null || value.Length == 0 ? (System.Nullable<int>)null : new System.Nullable<int>(System.Convert.ToInt32(value));
				}
			}
			
			public System.String PeriodDescription
			{
				get
				{
					System.String data = entity.PeriodDescription;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.PeriodDescription = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String ProcessInterval
			{
				get
				{
					System.String data = entity.ProcessInterval;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ProcessInterval = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String ProcessStartDay
			{
				get
				{
					System.Nullable<int> data = entity.ProcessStartDay;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ProcessStartDay = value == null || value.Length == 0 ? (System.Nullable<int>)null : new System.Nullable<int>(System.Convert.ToInt32(value));
				}
			}
			
			public System.String ProcessStartHour
			{
				get
				{
					System.Nullable<int> data = entity.ProcessStartHour;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ProcessStartHour = value == null || value.Length == 0 ? (System.Nullable<int>)null : new System.Nullable<int>(System.Convert.ToInt32(value));
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Parsed by the Guid constructor, which throws FormatException for text that
					// is not a valid GUID.
					entity.DocTypeId = value == null || value.Length == 0 ? (System.Nullable<System.Guid>)null : new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			private esDocTypeRetentionPolicy entity;
		}
		#endregion
		
	
		/// <summary>
		/// Ties a query to this entity: the query returns its rows through OnQueryLoaded and runs
		/// on this entity's own connection.
		/// </summary>
		protected void InitQuery(esDocTypeRetentionPolicyQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool rowExists = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeRetentionPolicy can only hold one record of data");
			}
			
			return rowExists;
		}
	}
}
