using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Base entity for one UserDefaultDocType row, which links UserId, CatalogId and DocTypeId
	/// under its own Id key. It holds at most one record.
	/// </summary>
	[Serializable]
	abstract public class esUserDefaultDocType : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// A subclass must override this to return a real query, because the dynamic-SQL load path
		/// calls members on the result.
		/// </summary>
		virtual protected esUserDefaultDocTypeQuery GetDynamicQuery()
		{
			return null;
		}

		public esUserDefaultDocType()
		{
		}

		public esUserDefaultDocType(System.Data.DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Uses dynamic SQL only when the connection says DynamicSQL; every other access type goes
		/// to the stored procedure. Returns whether a row was found.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
 				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same dispatch, but the caller picks the access type instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
 				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUserDefaultDocTypeQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the parameter of
			// proc_UserDefaultDocTypeLoadByPrimaryKey.
			parms.Add("Id",id);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Event that is fired whenever changes are made to public 
		/// properties via the Set accessor.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		#region ISetProperty Members

		/// <summary>
		/// Internal EntitySpaces function that assigns a series of key values
		/// to the entity object. This can be used to import data. It's the
		/// same as calling NewRow and setting fields.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Internal EntitySpaces function that assigns a value to
		/// a specific propertly, unlike the usual public Properties, if
		/// the row is null it WILL create a new row for this instance
		/// and perform the assignment. 
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// A row is added first so a fresh entity can be filled by SetProperties.
			if (this.Row == null)
				this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through str, where null or "" clears the column and any
				// other text must parse as a Guid.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "UserId": this.str.UserId = (string)value; break;
						case "CatalogId": this.str.CatalogId = (string)value; break;
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only if it is exactly a Guid; values of any
					// other type are ignored without error.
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
						case "CatalogId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Guid?)value;
							break;
						case "DocTypeId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Set the property
				this.Row[name] = value;
			}
			else
			{
				// A name that is neither a mapped property nor an extra column of the row's table
				// throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion

		#region Properties	
	
		/// <summary>
		/// Maps to UserDefaultDocType.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.Id);
			}
			set	
			{ 
				// Id has no cached related object, so only its own change is signalled.
				if(base.SetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		/// <summary>
		/// Maps to UserDefaultDocType.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.UserId);
			}
			set
			{
				// The cached User is dropped so it cannot belong to the previous UserId.
				if(base.SetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		/// <summary>
		/// Maps to UserDefaultDocType.CatalogId
		/// </summary>
		virtual public System.Guid? CatalogId
		{
			get
			{
				return base.GetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.CatalogId);
			}
			set	
			{ 
				// CatalogId has no cached related object to reset.
				if(base.SetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.CatalogId, value))
				{
					OnPropertyChanged("CatalogId");
				}
			}
		}
		/// <summary>
		/// Maps to UserDefaultDocType.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.DocTypeId);
			}
			set
			{
				// The cached DocType is dropped so it cannot belong to the previous DocTypeId.
				if(base.SetSystemGuid(UserDefaultDocTypeMetadata.ColumnNames.DocTypeId, value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		#endregion

		#region String Properties

		/// <summary>
		/// The UserDefaultDocType's esStrings, which makes all Getters and Setters
		/// work with strings.
		/// </summary>
		[BrowsableAttribute(false)]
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
		#endregion

		#region Query Logic
		protected void InitQuery(esUserDefaultDocTypeQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			// A key load must yield one row at most; more rows throw instead of one being kept
			// silently.
			if (this.RowCount > 1)
			{
				throw new Exception("esUserDefaultDocType can only hold one record of data");
			}

			return dataFound;
		}
		#endregion

		#region esStrings Class (Public)

		/// <summary>
		/// The esStrings will make all Getters and Setters return as
		/// strings; an empty string stands for a NULL value.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserDefaultDocType entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Null reads as ""; otherwise the Guid's default form, 32 hex digits in
					// 8-4-4-4-12 groups with hyphens.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Any text other than null or "" that is not a valid Guid makes the Guid
					// constructor throw FormatException.
					if(value == null || value.Length == 0) 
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
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			public System.String CatalogId
			{
				get
				{
					System.Guid? data = entity.CatalogId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.CatalogId = null;
					else
						entity.CatalogId = new System.Guid(value);
				}
			}
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Guid(value);
				}
			}
			private esUserDefaultDocType entity;
		}
		#endregion
		
		/// <summary>
		/// Not serialized; str rebuilds it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;

		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
	}
}
