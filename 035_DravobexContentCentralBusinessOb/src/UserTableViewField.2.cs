/*
 * Supplies the abstract base classes for a typed collection and a single entity over
 * UserTableViewField rows, which are keyed by UserId plus FieldName. Both link a query to
 * themselves through InitQuery, which gives the query their connection and sets OnQueryLoaded as
 * the callback that fills them from the returned DataTable. The entity loads by key either through
 * a dynamic query from GetDynamicQuery or through the stored procedure named by
 * es.spLoadByPrimaryKey, chosen by SqlAccessType. Values can be set through the typed Nullable
 * properties, through the esStrings wrapper that parses and formats text, or through SetProperty,
 * which routes by name and runtime type. Each property raises PropertyChanged when its base setter
 * returns true.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esUserTableViewFieldCollection : esEntityCollection
	{
		public esUserTableViewFieldCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "UserTableViewFieldCollection";
		}

		#region Query Logic

		/// <summary>
		/// Shares this collection's connection with the query and makes OnQueryLoaded receive its
		/// result table.
		/// </summary>
		protected void InitQuery(esUserTableViewFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when at least one row was loaded; an empty table yields false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            return this.RowCount > 0;
		}

		/// <summary>
		/// The as cast gives null for any other query type, and InitQuery then throws
		/// NullReferenceException, so only esUserTableViewFieldQuery instances may be passed.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query) 
		{
			this.InitQuery(query as esUserTableViewFieldQuery);
		}

		#endregion
		
		virtual public UserTableViewField DetachEntity(UserTableViewField entity)
		{
            return base.DetachEntity(entity) as UserTableViewField;
		}
		
		virtual public UserTableViewField AttachEntity(UserTableViewField entity)        
		{
			return base.AttachEntity(entity) as UserTableViewField;
		}
		
		virtual public void Combine(UserTableViewFieldCollection collection)
		{
		    base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer with a typed one; the as cast returns null if the stored element
		/// is not a UserTableViewField.
		/// </summary>
		public new UserTableViewField this[int index]
		{
			get
			{
				return base[index] as UserTableViewField;
			}
		}
		
	
		public override Type GetEntityType()
		{
			return typeof(UserTableViewField);
		}
	}



	[Serializable]
	abstract public class esUserTableViewField : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Cached related User object; the UserId setter clears it whenever SetSystemGuid returns
		/// true.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		/// <summary>
		/// Returns null here, so a dynamic key load needs a subclass override; otherwise
		/// query.Where in LoadByPrimaryKeyDynamic throws NullReferenceException.
		/// </summary>
		virtual protected esUserTableViewFieldQuery GetDynamicQuery()
		{
			return null;
		}

		public esUserTableViewField()
		{
		}
	
		public esUserTableViewField(DataRow row)
			: base(row)
		{
		}
		
		#region Load By Primary Key
		/// <summary>
		/// Any access type other than DynamicSQL takes the stored procedure path.
		/// </summary>
		virtual public bool LoadByPrimaryKey( string fieldName, System.Guid userId)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic( fieldName, userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure( fieldName, userId);
		}
		
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, string fieldName, System.Guid userId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic( fieldName, userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure( fieldName, userId);

		}
		
		private bool LoadByPrimaryKeyDynamic(string fieldName, System.Guid userId)
		{
			esUserTableViewFieldQuery query = this.GetDynamicQuery();
			// Both key conditions are passed in a single Where call, so only a row matching
			// FieldName and UserId together is loaded.
			query.Where(query.FieldName == fieldName, query.UserId == userId);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure( string fieldName, System.Guid userId)
		{
			esParameters parms = new esParameters();
			// Parameter names must match the stored procedure's parameters, since the values are
			// bound by these names.
			parms.Add("FieldName",fieldName);
			parms.Add("UserId",userId);
		    
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion
		
		#region SetParameters
		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so the writes below always have one to change.
			if(this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // Null and string values go through str, which parses text. For example,
                // SetProperty("FieldWidth", "120") sets FieldWidth to 120, and
                // SetProperty("FieldWidth", null) clears it.
                if(value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the string property
				    switch (name)
				    {
					    case "UserId": this.str.UserId = (string)value; break;
					    case "FieldName": this.str.FieldName = (string)value; break;
					    case "FieldOrder": this.str.FieldOrder = (string)value; break;
					    case "FieldEnabled": this.str.FieldEnabled = (string)value; break;
					    case "FieldWidth": this.str.FieldWidth = (string)value; break;
										
					    default:
						    break;
				    }
                }
                else
                {
                    // Use the strongly typed property
                    switch (name)
                    {
                        // The typed branch needs an exact runtime type match, so
                        // SetProperty("FieldOrder", 5L), an Int64, matches no case and changes
                        // nothing. FieldName has no case here, so a non-string value for it is
                        // ignored the same way.
                        case "UserId": if (value == null || value.GetType().ToString() == "System.Guid") this.UserId = (System.Nullable<System.Guid>)value; break;
                        case "FieldOrder": if (value == null || value.GetType().ToString() == "System.Int32") this.FieldOrder = (System.Nullable<System.Int32>)value; break;
                        case "FieldEnabled": if (value == null || value.GetType().ToString() == "System.Boolean") this.FieldEnabled = (System.Nullable<System.Boolean>)value; break;
                        case "FieldWidth": if (value == null || value.GetType().ToString() == "System.Int32") this.FieldWidth = (System.Nullable<System.Int32>)value; break;
                        default:
                            break;
                    }
                }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // Names missing from the metadata but present as a column of the row's table are
                // written straight into the row, with no conversion.
                this.Row[name] = value;
            }
            else
            {
                // A name found in neither the metadata nor the row's table is rejected.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
		}
		
		#endregion

		/// <summary>
		/// When the value is set, the cached User is cleared and PropertyChanged is raised for both
		/// UpToUserByUserId and UserId.
		/// </summary>
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");
			}
			
			set
			{
				if(base.SetSystemGuid("UserId", value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged( "UpToUserByUserId" );
							if (this.PropertyChanged != null)
								this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
				}
			}
		}
		
		/// <summary>
		/// PropertyChanged fires only when SetSystemString returns true and a handler is attached;
		/// the other typed setters follow the same rule.
		/// </summary>
		virtual public System.String FieldName
		{
			get
			{
				return base.GetSystemString("FieldName");
			}
			
			set
			{
				if (base.SetSystemString("FieldName", value) && this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldName"));
                }
			}
		}
		
		virtual public System.Nullable<System.Int32> FieldOrder
		{
			get
			{
				return base.GetSystemInt32("FieldOrder");
			}
			
			set
			{
				if (base.SetSystemInt32("FieldOrder", value) && this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldOrder"));
                }
			}
		}
		
		virtual public System.Nullable<System.Boolean> FieldEnabled
		{
			get
			{

				return base.GetSystemBoolean("FieldEnabled");
			}
			
			set
			{
				if (base.SetSystemBoolean("FieldEnabled", value) && this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldEnabled"));
                }
			}
		}
		
		virtual public System.Nullable<System.Int32> FieldWidth
		{
			get
			{
				return base.GetSystemInt32("FieldWidth");
			}
			
			set
			{
				if (base.SetSystemInt32("FieldWidth", value) && this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldWidth"));
                }
			}
		}
		
		/// <summary>
		/// Not serialized; after deserialization the field is null, and str creates a new wrapper
		/// on first use.
		/// </summary>
		[System.NonSerialized]
		private esStrings esstrings;

		[System.ComponentModel.Browsable(false)]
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
		
		#region String Properties

		/// <summary>
		/// Text view over the entity. Getters return String.Empty for null, and setters turn null
		/// or "" into null before parsing.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUserTableViewField entity)
			{
				this.entity = entity;
			}
			
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException for malformed text.
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else
						entity.UserId = new Guid(value);
				}
			}
				
			public System.String FieldName
			{
				get
				{
					System.String data = entity.FieldName;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldName = null;
					else
						entity.FieldName = Convert.ToString(value);
				}
			}
				
			public System.String FieldOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FieldOrder;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException beyond Int32, for example "3000000000".
					if(value == null || value.Length == 0) 
						entity.FieldOrder = null;
					else
						entity.FieldOrder = Convert.ToInt32(value);
				}
			}
				
			public System.String FieldEnabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.FieldEnabled;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "True" or "False" in any letter case and throws
					// FormatException otherwise.
					if(value == null || value.Length == 0) 
						entity.FieldEnabled = null;
					else
						entity.FieldEnabled = Convert.ToBoolean(value);
				}
			}
				
			public System.String FieldWidth
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FieldWidth;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.FieldWidth = null;
					else
						entity.FieldWidth = Convert.ToInt32(value);
				}
			}
			

			private esUserTableViewField entity;
		}
		#endregion
		
		#region Query Logic

		protected void InitQuery(esUserTableViewFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
            // The entity is populated before the row count is checked, so a query matching two
            // rows fills it and then throws.
            bool dataFound = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esUserTableViewField can only hold one record of data");
			}
		
			return dataFound;
		}
		#endregion		
		
	}
}
