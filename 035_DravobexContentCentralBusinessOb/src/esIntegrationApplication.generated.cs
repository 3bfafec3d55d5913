/*
 * Abstract EntitySpaces entity for one IntegrationApplication row, which has a Guid key Id and a
 * string Application. Loading by key picks dynamic SQL or a stored procedure from the connection's
 * access type. The dynamic path takes its query from GetDynamicQuery, and InitQuery wires
 * OnQueryLoaded into a query so that it fills this entity and refuses more than one row. Typed
 * properties read and write the row through the base class and raise PropertyChanged when the base
 * setter reports a change. The nested esStrings view converts each column to and from text and is
 * the route SetProperty takes for string input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Holds at most one row of data; OnQueryLoaded throws as soon as a load brings more.
	/// </summary>
	[Serializable]
	abstract public class esIntegrationApplication : esEntity, INotifyPropertyChanged
	{
		public esIntegrationApplication()
		{

		}	
	
		public esIntegrationApplication(DataRow row)
			: base(row)
		{
	
		}	

		/// <summary>
		/// The dynamic load path calls Where on whatever this returns, so with this base version
		/// returning null that path depends on a derived class overriding it.
		/// </summary>
		protected virtual esIntegrationApplicationQuery GetDynamicQuery()
		{
			return null;
		}	
	
		/// <summary>
		/// Loads an entity from the persistent storage by its primary key.
		/// </summary>
		/// <param name="id">The primary key value.</param>
		/// <returns>True on success, false on failure.</returns>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			// Any access type other than DynamicSQL goes to the stored procedure, not only an
			// explicit stored-procedure setting.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL) 
			{
				return LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
				
		}

		/// <summary>
		/// Loads an entity from the persistent storage by its primary key.
		/// </summary>
		/// <param name="sqlAccessType">Selects dynamic SQL or the stored procedure.</param>
		/// <param name="id">The primary key value.</param>
		/// <returns>True on success, false on failure.</returns>
		virtual public bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL) 
			{
				return LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
				
		}
		
		#region Dynamic Load By Primary Key
	
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esIntegrationApplicationQuery query = this.GetDynamicQuery();
			// Filters on the single key column Id and returns whatever query.Load reports.
			query.Where(query.Id == id);
			return query.Load();
		}

		#endregion
		
		#region Stored Procedure Load By Primary Key
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			// The parameter name Id has to match the name the stored procedure declares.
			parms.Add("Id", id);
					return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion

		#region INotifyPropertyChanged Members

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
		/// Entries are applied one at a time, so an unknown name throws partway through and leaves
		/// the earlier entries already written.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		override public void SetProperty(string name, object value)
		{
			// AddNew is called first so the writes below always have a row, even on a freshly
			// constructed entity.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata colMetadata = this.Meta.Columns.FindByPropertyName(name);
			if (colMetadata != null)
			{
				// Null and text go through the esStrings converters, so an Id given as text is
				// parsed into a Guid and an empty string clears it to null; names with no case
				// here are ignored.
				if (value == null || value.GetType().ToString() == "System.String")
				{					
					// Use the strongly typed property
					switch (name)
					{
						
						case "Id": this.str.Id = (string)value; break;
						                        
						case "Application": this.str.Application = (string)value; break;
				                        					
						default: break;
					}
				}				
				else
				{
					// Typed values are taken only when the runtime type matches exactly: an Id
					// given as a Guid is set, while any other non-string type, and any non-string
					// value for Application, is ignored without error.
					switch (name)
					{
						
						case "Id": 
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(IntegrationApplicationMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when the base setter returns true.
				if(base.SetSystemGuid(IntegrationApplicationMetadata.ColumnNames.Id, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationMetadata.PropertyNames.Id));
			}
		}
		
		/// <summary>
		/// Common Language Specification (CLS) Compliant: Maps to Application
		/// </summary>
		virtual public System.String Application
		{
			get
			{
				return base.GetSystemString(IntegrationApplicationMetadata.ColumnNames.Application);
			}
			
			set
			{
				if(base.SetSystemString(IntegrationApplicationMetadata.ColumnNames.Application, value))
					if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(IntegrationApplicationMetadata.PropertyNames.Application));
			}
		}
		
		/// <summary>
		/// Hidden from property browsers and created on first use; the backing field is not
		/// serialized, so it is rebuilt after deserialization.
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
		
		[NonSerialized]
		private esStrings esstrings;

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esIntegrationApplication entity)
			{
				this.entity = entity;
			}
			
				
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					if (data == null) 
					{
						return String.Empty;
					}
					
					// Convert.ToString on a Guid gives the hyphenated 32-digit form, which the
					// setter's Guid constructor can parse back.
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
				
			public System.String Application
			{
				get
				{
					System.String data = entity.Application;
					if (data == null) 
					{
						return String.Empty;
					}
					
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Application = null;
					else 
						entity.Application = Convert.ToString(value);
				}
			}
			

			private esIntegrationApplication entity;
		}
		
		///////////////////////////////////////////////////////////////////////////////
		/// Helper methods for retrieving the proper query object.
		///////////////////////////////////////////////////////////////////////////////
		protected void InitQuery(esIntegrationApplicationQuery query)
		{
			// The query gets this entity's connection, and its load callback is set to
			// OnQueryLoaded so that loaded data fills this entity.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
				
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the row count is checked, so a result with two rows
			// is loaded and then refused with the exception.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esIntegrationApplication can only hold one record of data");
			}

			return val;
		}
	}
}
