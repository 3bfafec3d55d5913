/*
 * Defines the abstract entity for one SavedSearch row. Typed nullable properties read and write
 * the row's columns through the base accessors and raise PropertyChanged only when the base setter
 * returns true. Loading by key goes either through a dynamic query supplied by a subclass or
 * through a stored procedure, and OnQueryLoaded rejects results with more than one row. The nested
 * esStrings class gives a string view of each property, which SetProperty uses to parse string
 * input before assigning typed values.
 */
using System;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esSavedSearch : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so subclasses must override it: the dynamic load path calls Where on
		/// the returned query.
		/// </summary>
		protected virtual esSavedSearchQuery GetDynamicQuery()
		{
			return null;
		}

		public esSavedSearch()
		{

		}

		public esSavedSearch(DataRow row)
			: base(row)
		{

		}

		#region LoadByPrimaryKey
		public virtual bool LoadByPrimaryKey(System.Guid searchId)
		{
			// Any access type other than DynamicSQL takes the stored-procedure path.
			if ( this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL )
			{
				return LoadByPrimaryKeyDynamic(searchId);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(searchId);
			}
		}

		/// <summary>
		/// Makes the same choice as the overload above, but the caller picks the access type
		/// instead of the connection.
		/// </summary>
		public virtual System.Boolean LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid searchId)
		{
			if ( sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL )
			{
				return LoadByPrimaryKeyDynamic(searchId);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(searchId);
			}
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid searchId)
		{
			esSavedSearchQuery query = this.GetDynamicQuery();
			// The query item's == operator builds a filter condition rather than comparing values,
			// so this adds a SearchId match before loading.
			query.Where(query.SearchId == searchId);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid searchId)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("SearchId",searchId);
			return this.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		


		#region Properties


		public virtual System.Guid? SearchId
		{
			get
			{
				return base.GetSystemGuid(SavedSearchMetadata.ColumnNames.SearchId);
			}
			
			set
			{
				if(base.SetSystemGuid(SavedSearchMetadata.ColumnNames.SearchId, value))
					OnPropertyChanged("SearchId");
			}
		}
		/// <summary>
		/// Cached related User for Owner; the Owner setter clears it whenever Owner changes, so it
		/// never stays tied to the previous owner.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByOwner;
		
		public virtual System.Guid? Owner
		{
			get
			{
				return base.GetSystemGuid(SavedSearchMetadata.ColumnNames.Owner);
			}
			
			set
			{
				if(base.SetSystemGuid(SavedSearchMetadata.ColumnNames.Owner, value))
				{
					// Notifies UpToUserByOwner before Owner, so bound views also drop the stale
					// related user.
					this._UpToUserByOwner = null;
					this.OnPropertyChanged("UpToUserByOwner");
					OnPropertyChanged("Owner");
				}
			}
		}
		
		public virtual System.String SearchParameters
		{
			get
			{
				return base.GetSystemString(SavedSearchMetadata.ColumnNames.SearchParameters);
			}
			
			set
			{
				if(base.SetSystemString(SavedSearchMetadata.ColumnNames.SearchParameters, value))
					OnPropertyChanged("SearchParameters");
			}
		}
		
		public virtual System.Boolean? IsPublic
		{
			get
			{
				return base.GetSystemBoolean(SavedSearchMetadata.ColumnNames.IsPublic);
			}
			
			set
			{
				if(base.SetSystemBoolean(SavedSearchMetadata.ColumnNames.IsPublic, value))
					OnPropertyChanged("IsPublic");
			}
		}
		
		public virtual System.String Title
		{
			get
			{
				return base.GetSystemString(SavedSearchMetadata.ColumnNames.Title);
			}
			
			set
			{
				if(base.SetSystemString(SavedSearchMetadata.ColumnNames.Title, value))
					OnPropertyChanged("Title");
			}
		}
		#endregion

		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created on first use; the field is not serialized, so after deserialization a
				// new wrapper is made here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Text view over the entity. Getters turn null into an empty string. Setters turn null or
		/// empty text into null and otherwise parse it, so malformed input throws from the parser.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esSavedSearch entity)
			{
				this.entity = entity;
			}
			

			public System.String SearchId
			{
				get
				{
					System.Guid? data = entity.SearchId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					// Example: "" sets SearchId to null, while a non-GUID string such as "abc"
					// makes the Guid constructor throw FormatException.
					if(value == null || value.Length == 0)
						entity.SearchId = null;
					else
						entity.SearchId = new System.Guid(value);
				}
			}
			
			public System.String Owner
			{
				get
				{
					System.Guid? data = entity.Owner;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.Owner = null;
					else
						entity.Owner = new System.Guid(value);
				}
			}
			
			public System.String SearchParameters
			{
				get
				{
					System.String data = entity.SearchParameters;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.SearchParameters = null;
					else
						entity.SearchParameters = System.Convert.ToString(value);
				}
			}
			
			public System.String IsPublic
			{
				get
				{
					System.Boolean? data = entity.IsPublic;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					// Convert.ToBoolean accepts "True" or "false" in any letter case; text such as
					// "1" or "yes" throws FormatException.
					if(value == null || value.Length == 0)
						entity.IsPublic = null;
					else
						entity.IsPublic = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String Title
			{
				get
				{
					System.String data = entity.Title;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.Title = null;
					else
						entity.Title = System.Convert.ToString(value);
				}
			}
			

			private esSavedSearch entity;
		}
		#endregion

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// No event is raised when nothing has subscribed.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region IDictionary Members

		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Each key must be a string or the loop's cast throws; values go through SetProperty
			// one at a time, in the dictionary's key order.
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)	
		{
			// A row is added first so that a fresh entity can take values.
			if (this.Row == null) 
			{
				this.AddNew();
			}
				
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Strings and null go through the esStrings parsers. Example:
				// SetProperty("IsPublic", "True") sets IsPublic to true, and SetProperty("Owner",
				// null) clears Owner.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "SearchId" :
							this.str.SearchId = (string)value;
							break;
						case "Owner" :
							this.str.Owner = (string)value;
							break;
						case "SearchParameters" :
							this.str.SearchParameters = (string)value;
							break;
						case "IsPublic" :
							this.str.IsPublic = (string)value;
							break;
						case "Title" :
							this.str.Title = (string)value;
							break;
					}
				}
				else
				{
					// Typed values are assigned only when their runtime type matches exactly; any
					// other value, such as an int for IsPublic or a non-string for Title, is
					// ignored without error.
					switch (name)
					{

						case "SearchId" :
		
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.SearchId = (System.Guid?)value;
							break;
						case "Owner" :
		
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Owner = (System.Guid?)value;
							break;
						case "IsPublic" :
		
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsPublic = (System.Boolean?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Names that have no property metadata but match a column in the row's table are
				// written straight into the row, without change notification.
				this.Row[name] = value;
			}
			else
			{
				// Any other name is an error.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion

		protected void InitQuery(esSavedSearchQuery query)
		{
			// Routes the query's loaded table back into this entity and makes the query use the
			// entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populating first lets RowCount reflect the loaded table; a result of two or more
			// rows throws instead of returning.
			bool val = this.PopulateEntity(table);

			if ( this.RowCount > 1 )
			{
				throw new Exception("esSavedSearch can only hold one record of data");
			}

			return val;
		}		

		#region Housekeeping methods

		[NonSerialized]
		private esStrings esstrings = null;
		#endregion

	}
}
