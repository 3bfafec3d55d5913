/*
 * Abstract EntitySpaces base for one CaptureFormSession row with five nullable columns: Id,
 * DocTypeCaptureFormId, QCardId, ExpirationUtc and CreatedUtc. A load runs either as a dynamic
 * query from the derived GetDynamicQuery, wired by InitQuery so its table passes through
 * OnQueryLoaded, or through the spLoadByPrimaryKey stored procedure. Values reach the row through
 * the typed properties, through the esStrings view returned by str, or by name through
 * SetProperty, which picks one of those two routes. The two foreign-key setters also drop their
 * cached related object.
 */
using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract EntitySpaces entity holding one CaptureFormSession row. Loads that find more than one row
	/// throw in OnQueryLoaded, so an instance never carries more than one record.
	/// </summary>
	[Serializable]
	public abstract class esCaptureFormSession : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the metadata's column-name constants, so callers can write
		/// esCaptureFormSession.ColumnNames.Id.
		/// </summary>
		public class ColumnNames : CaptureFormSessionMetadata.ColumnNames { }

		/// <summary>
		/// Derived classes must override this to return a query. The dynamic load path calls Where
		/// on the result without checking for null.
		/// </summary>
		protected virtual esCaptureFormSessionQuery GetDynamicQuery()
		{
			return null;
		}

		public esCaptureFormSession()
		{
		}
		
		public esCaptureFormSession(System.Data.DataRow row) : base(row)
		{
		}
	
		/// <summary>
		/// Loads an entity by primary key. If the key does not exist the entity stays empty and
		/// RowCount is 0; otherwise RowCount is 1.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The connection's access type picks the path; the overload below lets the caller
			// choose it instead.
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// For the loaded row to populate this entity, the returned query must already be wired
			// with InitQuery.
			esCaptureFormSessionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id", id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Checking for subscribers first avoids invoking a null delegate when nobody listens.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies entries one at a time, so an unknown key throws after earlier entries have
			// already been set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first so a set by name also works on an empty entity.
			if (this.Row == null) this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
				
			if (col != null)
			{
				// Null and string values go through str, which parses text into the column type:
				// SetProperty("QCardId", "42") stores 42, and SetProperty("QCardId", null) stores
				// null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "DocTypeCaptureFormId": this.str.DocTypeCaptureFormId = (string)value; break;
						case "QCardId": this.str.QCardId = (string)value; break;
						case "ExpirationUtc": this.str.ExpirationUtc = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
					}
				}
				else
				{
					// Other values are set only when their runtime type name matches the column
					// type exactly; SetProperty("QCardId", 42L) passes a System.Int64, matches
					// nothing and is ignored without error.
					switch (name)
					{
						case "Id":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "DocTypeCaptureFormId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeCaptureFormId = (System.Nullable<System.Guid>)value;
							break;
						case "QCardId":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.QCardId = (System.Nullable<int>)value;
							break;
						case "ExpirationUtc":
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ExpirationUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "CreatedUtc":
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.Nullable<System.DateTime>)value;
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
				throw new System.Exception("SetProperty Error: '" + name + "' not found");
			}				
		}

		/// <summary>
		/// Each typed property reads and writes the row column of the same name. Its setter raises
		/// PropertyChanged only when the base Set call returns true.
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");	
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}		

		virtual public System.Nullable<System.Guid> DocTypeCaptureFormId
		{
			get
			{
				return base.GetSystemGuid("DocTypeCaptureFormId");	
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeCaptureFormId", value))
				{
					// The cached DocTypeCaptureForm belongs to the old key, so it is cleared and
					// listeners hear that both the navigation property and the key changed.
					this._UpToDocTypeCaptureFormByDocTypeCaptureFormId = null;
					this.OnPropertyChanged("UpToDocTypeCaptureFormByDocTypeCaptureFormId");
					this.OnPropertyChanged("DocTypeCaptureFormId");
				}
			}
		}		

		virtual public System.Nullable<int> QCardId
		{
			get
			{
				return base.GetSystemInt32("QCardId");	
			}
			
			set
			{
				if(base.SetSystemInt32("QCardId", value))
				{
					// Likewise clears the QCard cached for the old key and raises both
					// notifications.
					this._UpToQCardByQCardId = null;
					this.OnPropertyChanged("UpToQCardByQCardId");
					this.OnPropertyChanged("QCardId");
				}
			}
		}		

		virtual public System.Nullable<System.DateTime> ExpirationUtc
		{
			get
			{
				return base.GetSystemDateTime("ExpirationUtc");	
			}
			
			set
			{
				if(base.SetSystemDateTime("ExpirationUtc", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExpirationUtc"));
				}
			}
		}		

		virtual public System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime("CreatedUtc");	
			}
			
			set
			{
				if(base.SetSystemDateTime("CreatedUtc", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
				}
			}
		}		

		[System.CLSCompliant(false)]
		protected internal DocTypeCaptureForm _UpToDocTypeCaptureFormByDocTypeCaptureFormId;

		[System.CLSCompliant(false)]
		protected internal QCard _UpToQCardByQCardId;


		/// <summary>
		/// Built on first use; esstrings is NonSerialized, so after deserialization it is null and
		/// this getter builds a new view.
		/// </summary>
		[Browsable(false)]
		public esCaptureFormSession.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esCaptureFormSession.esStrings(this);
				}

				return esstrings;
			}
		}
		
		[System.NonSerialized]
		private esCaptureFormSession.esStrings esstrings = null;
	
		/// <summary>
		/// Routes loaded rows through OnQueryLoaded and makes the query run on this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esCaptureFormSessionQuery query)
		{
            // Must run before the query loads: the delegate sends the loaded table to
            // OnQueryLoaded, and sharing the connection makes the query use this entity's
            // database.
            query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
            query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
            
		}


		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			// The entity is populated before the count check, so a load that returns two rows
			// throws with that data already in the entity.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new System.Exception("esCaptureFormSession can only hold one record of data");
			}

			return val;
		}
	
		
		/// <summary>
		/// String view of the entity. Getters return an empty string for null. Setters treat null
		/// or "" as null and parse any other text, throwing when the text is not valid for the
		/// column type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esCaptureFormSession entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on the boxed Guid gives its standard hyphenated form, which
					// the setter's new Guid parses back.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.Id = null;
					}
				}
			}
			
			public System.String DocTypeCaptureFormId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeCaptureFormId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.DocTypeCaptureFormId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.DocTypeCaptureFormId = null;
					}
				}
			}
			
			public System.String QCardId
			{
				get
				{
					System.Nullable<System.Int32> data = entity.QCardId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						// Convert.ToInt32 throws FormatException for non-numeric text and
						// OverflowException outside the Int32 range, for example "3000000000".
						entity.QCardId = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
					}
					else
					{
						entity.QCardId = null;
					}
				}
			}
			
			public System.String ExpirationUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ExpirationUtc;
					// Convert.ToString and Convert.ToDateTime both use the current culture, so
					// text written here parses back the same way only under that same culture.
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.ExpirationUtc = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
					}
					else
					{
						entity.ExpirationUtc = null;
					}
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.CreatedUtc = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
					}
					else
					{
						entity.CreatedUtc = null;
					}
				}
			}
			

			/// <summary>
			/// The entity this view reads and writes; every property goes through its typed
			/// property, so PropertyChanged still fires.
			/// </summary>
			private esCaptureFormSession entity;
		}
	}
}
