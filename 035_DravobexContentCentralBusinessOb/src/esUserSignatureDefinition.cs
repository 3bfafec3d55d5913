/*
 * Abstract base for an entity holding one UserSignatureDefinition row: Guid columns Id (the load
 * key), DocTypeId and UserId, and a string Name. LoadByPrimaryKey filters on Id in one of two
 * ways. It can use a dynamic query, which a derived class supplies via GetDynamicQuery and wires
 * with InitQuery so OnQueryLoaded fills the entity, or it can use the key stored procedure. Typed
 * setters raise PropertyChanged when the base setter reports a change, and the UserId setter also
 * drops the cached related User. esStrings converts every column to and from text, and SetProperty
 * dispatches by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Diagnostics;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserSignatureDefinition : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Null here; the DynamicSQL load path calls Where on the result, so it needs an override.
		/// </summary>
		protected virtual esUserSignatureDefinitionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esUserSignatureDefinition()
		{

		}
	
		public esUserSignatureDefinition(DataRow row)
			: base(row)
		{}
		
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Lets the caller choose the path instead of the connection; any value but DynamicSQL uses
		/// the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUserSignatureDefinitionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// The key goes in as parameter "Id"; the procedure name comes from es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Each key is cast to string in the foreach and applied through SetProperty.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Adds a row when none exists. Text or null goes through str for all four properties, and
		/// Guid values go to Id, DocTypeId or UserId. Other types, including a non-string for Name,
		/// are not applied. Example: SetProperty("DocTypeId", someGuid) sets the column, while
		/// SetProperty("Name", 7) leaves it unchanged. Names outside the metadata are written
		/// straight to a matching table column, or throw.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id":						this.str.Id = (string)value; break;							
						case "DocTypeId":						this.str.DocTypeId = (string)value; break;							
						case "UserId":						this.str.UserId = (string)value; break;							
						case "Name":						this.str.Name = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						case "Id":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "DocTypeId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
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
		/// Maps to UserSignatureDefinition.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(UserSignatureDefinitionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// SetSystemGuid's return value decides whether PropertyChanged fires.
				if(base.SetSystemGuid(UserSignatureDefinitionMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged("Id");
				}
			}
		}

		/// <summary>
		/// Maps to UserSignatureDefinition.DocTypeId
		/// </summary>
		virtual public System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(UserSignatureDefinitionMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(UserSignatureDefinitionMetadata.ColumnNames.DocTypeId, value))
				{
					this.OnPropertyChanged("DocTypeId");
				}
			}
		}

		/// <summary>
		/// Maps to UserSignatureDefinition.UserId
		/// </summary>
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid(UserSignatureDefinitionMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// On a change, the cached related User is cleared and both UpToUserByUserId and
				// UserId are announced.
				if(base.SetSystemGuid(UserSignatureDefinitionMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}

		/// <summary>
		/// Maps to UserSignatureDefinition.Name
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(UserSignatureDefinitionMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(UserSignatureDefinitionMetadata.ColumnNames.Name, value))
				{
					this.OnPropertyChanged("Name");
				}
			}
		}


		#region Related Entities
		
		/// <summary>
		/// Related User for the current UserId; reset whenever UserId changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;
		#endregion

		[BrowsableAttribute( false )]
		public esUserSignatureDefinition.esStrings str
		{
			get
			{
				// Created on first access and kept for the life of the entity; after
				// deserialization it is rebuilt, since the field is not serialized.
				if (esstrings == null)
				{
					esstrings = new esUserSignatureDefinition.esStrings(this);
				}
				return esstrings;
			}
		}

		[NonSerialized]
		private esUserSignatureDefinition.esStrings esstrings;

		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserSignatureDefinition entity)
			{
				this.entity = entity;
			}

			private esUserSignatureDefinition entity;
			
			/// <summary>
			/// Each Guid property reads null as "" and writes null or "" as null; other text is
			/// parsed by the Guid constructor, which throws FormatException on bad input.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						this.entity.Id = null;
					else
						this.entity.Id = new Guid(value);
				}
			}

			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						this.entity.DocTypeId = null;
					else
						this.entity.DocTypeId = new Guid(value);
				}
			}

			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						this.entity.UserId = null;
					else
						this.entity.UserId = new Guid(value);
				}
			}

			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					if (data == null)
						return String.Empty;
					return Convert.ToString(data);
				}
				
				// Empty text becomes null, so Name cannot be set to "" through this view.
				set
				{
					if(value == null || value.Length == 0)
						this.entity.Name = null;
					else
						this.entity.Name = Convert.ToString(value);
				}
			}

		}

		/// <summary>
		/// Routes query results to OnQueryLoaded and makes the query use this entity's connection.
		/// </summary>
		protected void InitQuery(esUserSignatureDefinitionQuery query)
		{
			query.OnLoadDelegate =  this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		

		/// <summary>
		/// Populates first, then throws if more than one row came back; otherwise it returns what
		/// PopulateEntity returned.
		/// </summary>
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esUserSignatureDefinition can only hold one record of data");
            }

			return dataFound;
		}
	}
}
