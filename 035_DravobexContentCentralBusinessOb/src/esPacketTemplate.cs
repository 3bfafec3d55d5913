using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract, so it is used through a derived class, and that class has to override
	/// GetDynamicQuery for the dynamic load path.
	/// </summary>
	[Serializable]
	abstract public class esPacketTemplate : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Makes the metadata column names reachable as esPacketTemplate.ColumnNames; the constants
		/// are inherited from the metadata class.
		/// </summary>
		public class ColumnNames : PacketTemplateMetadata.ColumnNames { }
		public esPacketTemplate()
		{}
	
		public esPacketTemplate(DataRow row)
			: base(row)
		{}
	
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic uses the result without a null check, so
		/// a derived class must override this to return a query. InitQuery is the helper that ties
		/// such a query to this entity.
		/// </summary>
		virtual protected esPacketTemplateQuery GetDynamicQuery()
		{
			return null;
		}
	
		/// <summary>
		/// Chooses the path from the connection's SqlAccessType: DynamicSQL uses the generated
		/// query, and every other value uses the stored procedure. Returns the bool from the load.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Same choice, except that the caller names the access type instead of taking it from the
		/// connection.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		#region LoadByPrimaryKey Methods - DYNAMIC
		
		/// <summary>
		/// Restricts the query to rows whose Id equals the given key and returns the bool from
		/// query.Load.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esPacketTemplateQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		#endregion
		
		#region LoadByPrimaryKey Methods - Store Procedures
		
		/// <summary>
		/// The parameter name "Id" has to match the stored procedure's parameter; the procedure
		/// name comes from es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region INotifyPropertyChanged Members
		 
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		 
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached; the property setters call it
		/// after a change.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		#region Properties
	
		/// <summary>
		/// Applies each entry through SetProperty in the dictionary's enumeration order. Every key
		/// must be a string, or the foreach cast throws InvalidCastException. An unknown name
		/// throws from SetProperty partway through, leaving the earlier entries applied.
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
			// An entity with no row gets one from AddNew first, so SetProperty also works on a
			// fresh entity.
			if (this.Row == null) this.AddNew();
	
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Nulls and strings go through the str wrapper, which parses them. For example,
				// ("Enabled", "true") becomes Convert.ToBoolean("true") = true, and ("Id", "")
				// sets Id to null. A malformed Guid string throws FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Name": this.str.Name = (string)value; break;
						case "Description": this.str.Description = (string)value; break;
						case "KeyDocTypeFieldId": this.str.KeyDocTypeFieldId = (string)value; break;
						case "Enabled": this.str.Enabled = (string)value; break;
						case "PrimaryDocTypeId": this.str.PrimaryDocTypeId = (string)value; break;
						case "PrimarySortGlobalFieldId": this.str.PrimarySortGlobalFieldId = (string)value; break;
						case "PrimarySortNullsLast": this.str.PrimarySortNullsLast = (string)value; break;
						case "SecondarySortGlobalFieldId": this.str.SecondarySortGlobalFieldId = (string)value; break;
						case "SecondarySortNullsLast": this.str.SecondarySortNullsLast = (string)value; break;
						case "PrimarySortDirection": this.str.PrimarySortDirection = (string)value; break;
						case "SecondarySortDirection": this.str.SecondarySortDirection = (string)value; break;
					}
				}
				else
				{
					// Other values are assigned only when their runtime type name matches exactly:
					// a Guid for the Guid columns and a Boolean for the flags. Anything else is
					// silently ignored because it matches no case, such as an int 1 for Enabled or
					// any non-string value for Name, Description or the sort directions.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "KeyDocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.KeyDocTypeFieldId = (System.Guid?)value;
							break;
						
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Boolean?)value;
							break;
						
						case "PrimaryDocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PrimaryDocTypeId = (System.Guid?)value;
							break;
						
						case "PrimarySortGlobalFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PrimarySortGlobalFieldId = (System.Guid?)value;
							break;
						
						case "PrimarySortNullsLast":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.PrimarySortNullsLast = (System.Boolean?)value;
							break;
						
						case "SecondarySortGlobalFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.SecondarySortGlobalFieldId = (System.Guid?)value;
							break;
						
						case "SecondarySortNullsLast":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SecondarySortNullsLast = (System.Boolean?)value;
							break;
						
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not an entity property but does exist as a column of the row's
				// DataTable is written to the row unchanged.
				this.Row[name] = value;
			}
			else
			{
				// Neither a property nor a row column, so a plain Exception naming the property is
				// thrown.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		
		/// <summary>
		/// Maps to PacketTemplate.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return this.GetSystemGuid(PacketTemplateMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true, and it uses the
				// property name rather than the column name.
				if(this.SetSystemGuid(PacketTemplateMetadata.ColumnNames.Id, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.Id);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.Name
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return this.GetSystemString(PacketTemplateMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(this.SetSystemString(PacketTemplateMetadata.ColumnNames.Name, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.Name);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.Description
		/// </summary>
		virtual public System.String Description
		{
			get
			{
				return this.GetSystemString(PacketTemplateMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(this.SetSystemString(PacketTemplateMetadata.ColumnNames.Description, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.Description);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.KeyDocTypeFieldId
		/// </summary>
		virtual public System.Guid? KeyDocTypeFieldId
		{
			get
			{
				return this.GetSystemGuid(PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId);
			}
			
			set
			{
				// A changed key clears the cached DocTypeField for the old key, then raises change
				// notices for both the related-object property and this property.
				if(this.SetSystemGuid(PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId, value))
				{
					this._UpToDocTypeFieldByKeyDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByKeyDocTypeFieldId");
					this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.KeyDocTypeFieldId);
				}
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.Enabled
		/// </summary>
		virtual public System.Boolean? Enabled
		{
			get
			{
				return this.GetSystemBoolean(PacketTemplateMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(this.SetSystemBoolean(PacketTemplateMetadata.ColumnNames.Enabled, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.Enabled);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.PrimaryDocTypeId
		/// </summary>
		virtual public System.Guid? PrimaryDocTypeId
		{
			get
			{
				return this.GetSystemGuid(PacketTemplateMetadata.ColumnNames.PrimaryDocTypeId);
			}
			
			set
			{
				// Same pattern for the cached DocType tied to PrimaryDocTypeId.
				if(this.SetSystemGuid(PacketTemplateMetadata.ColumnNames.PrimaryDocTypeId, value))
				{
					this._UpToDocTypeByPrimaryDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByPrimaryDocTypeId");
					this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.PrimaryDocTypeId);
				}
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.PrimarySortGlobalFieldId
		/// </summary>
		virtual public System.Guid? PrimarySortGlobalFieldId
		{
			get
			{
				return this.GetSystemGuid(PacketTemplateMetadata.ColumnNames.PrimarySortGlobalFieldId);
			}
			
			set
			{
				// The primary and secondary sort-field ids each have their own DocTypeField cache,
				// which is reset the same way.
				if(this.SetSystemGuid(PacketTemplateMetadata.ColumnNames.PrimarySortGlobalFieldId, value))
				{
					this._UpToDocTypeFieldByPrimarySortGlobalFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByPrimarySortGlobalFieldId");
					this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.PrimarySortGlobalFieldId);
				}
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.PrimarySortNullsLast
		/// </summary>
		virtual public System.Boolean? PrimarySortNullsLast
		{
			get
			{
				return this.GetSystemBoolean(PacketTemplateMetadata.ColumnNames.PrimarySortNullsLast);
			}
			
			set
			{
				if(this.SetSystemBoolean(PacketTemplateMetadata.ColumnNames.PrimarySortNullsLast, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.PrimarySortNullsLast);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.SecondarySortGlobalFieldId
		/// </summary>
		virtual public System.Guid? SecondarySortGlobalFieldId
		{
			get
			{
				return this.GetSystemGuid(PacketTemplateMetadata.ColumnNames.SecondarySortGlobalFieldId);
			}
			
			set
			{
				if(this.SetSystemGuid(PacketTemplateMetadata.ColumnNames.SecondarySortGlobalFieldId, value))
				{
					this._UpToDocTypeFieldBySecondarySortGlobalFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldBySecondarySortGlobalFieldId");
					this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.SecondarySortGlobalFieldId);
				}
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.SecondarySortNullsLast
		/// </summary>
		virtual public System.Boolean? SecondarySortNullsLast
		{
			get
			{
				return this.GetSystemBoolean(PacketTemplateMetadata.ColumnNames.SecondarySortNullsLast);
			}
			
			set
			{
				if(this.SetSystemBoolean(PacketTemplateMetadata.ColumnNames.SecondarySortNullsLast, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.SecondarySortNullsLast);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.PrimarySortDirection
		/// </summary>
		virtual public System.String PrimarySortDirection
		{
			get
			{
				return this.GetSystemString(PacketTemplateMetadata.ColumnNames.PrimarySortDirection);
			}
			
			set
			{
				if(this.SetSystemString(PacketTemplateMetadata.ColumnNames.PrimarySortDirection, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.PrimarySortDirection);
			}
		}		
		
		/// <summary>
		/// Maps to PacketTemplate.SecondarySortDirection
		/// </summary>
		virtual public System.String SecondarySortDirection
		{
			get
			{
				return this.GetSystemString(PacketTemplateMetadata.ColumnNames.SecondarySortDirection);
			}
			
			set
			{
				if(this.SetSystemString(PacketTemplateMetadata.ColumnNames.SecondarySortDirection, value)) this.OnPropertyChanged(PacketTemplateMetadata.PropertyNames.SecondarySortDirection);
			}
		}		
		#endregion

		#region String Properties

		/// <summary>
		/// The 'strongly typed' class that contains the String overloads for all of the 
		/// Properties of this object.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			// Created on first use and kept in a NonSerialized field, so after deserialization the
			// wrapper is rebuilt on the next access.
			get
			{   if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}	
		
		/// <summary>
		/// String view over the entity's typed properties. Reads turn null into String.Empty;
		/// writes turn null or an empty string into null and otherwise parse the text.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esPacketTemplate entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A Guid reads back as Convert.ToString gives it: the hyphenated 36-character
					// form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.Id = null;
					}
					else
					{
						// new Guid throws FormatException for text that is not in a Guid format.
						entity.Id = new System.Guid(value);
					}
				}
			}
			
		
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Writing "" stores null, not an empty string, and reading null gives back "",
					// so the two cannot be told apart through this wrapper.
					if (value == null || value.Length == 0)
					{
						entity.Name = null;
					}
					else
					{
						entity.Name = System.Convert.ToString(value);
					}
				}
			}
			
		
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.Description = null;
					}
					else
					{
						entity.Description = System.Convert.ToString(value);
					}
				}
			}
			
		
			public System.String KeyDocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.KeyDocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.KeyDocTypeFieldId = null;
					}
					else
					{
						entity.KeyDocTypeFieldId = new System.Guid(value);
					}
				}
			}
			
		
			public System.String Enabled
			{
				get
				{
					System.Boolean? data = entity.Enabled;
					// Flags read as "True" or "False".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.Enabled = null;
					}
					else
					{
						// Convert.ToBoolean accepts "true" or "false" in any case, with
						// surrounding white space; text such as "1" or "yes" throws
						// FormatException.
						entity.Enabled = System.Convert.ToBoolean(value);
					}
				}
			}
			
		
			public System.String PrimaryDocTypeId
			{
				get
				{
					System.Guid? data = entity.PrimaryDocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.PrimaryDocTypeId = null;
					}
					else
					{
						entity.PrimaryDocTypeId = new System.Guid(value);
					}
				}
			}
			
		
			public System.String PrimarySortGlobalFieldId
			{
				get
				{
					System.Guid? data = entity.PrimarySortGlobalFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.PrimarySortGlobalFieldId = null;
					}
					else
					{
						entity.PrimarySortGlobalFieldId = new System.Guid(value);
					}
				}
			}
			
		
			public System.String PrimarySortNullsLast
			{
				get
				{
					System.Boolean? data = entity.PrimarySortNullsLast;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.PrimarySortNullsLast = null;
					}
					else
					{
						entity.PrimarySortNullsLast = System.Convert.ToBoolean(value);
					}
				}
			}
			
		
			public System.String SecondarySortGlobalFieldId
			{
				get
				{
					System.Guid? data = entity.SecondarySortGlobalFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.SecondarySortGlobalFieldId = null;
					}
					else
					{
						entity.SecondarySortGlobalFieldId = new System.Guid(value);
					}
				}
			}
			
		
			public System.String SecondarySortNullsLast
			{
				get
				{
					System.Boolean? data = entity.SecondarySortNullsLast;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.SecondarySortNullsLast = null;
					}
					else
					{
						entity.SecondarySortNullsLast = System.Convert.ToBoolean(value);
					}
				}
			}
			
		
			public System.String PrimarySortDirection
			{
				get
				{
					System.String data = entity.PrimarySortDirection;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.PrimarySortDirection = null;
					}
					else
					{
						entity.PrimarySortDirection = System.Convert.ToString(value);
					}
				}
			}
			
		
			public System.String SecondarySortDirection
			{
				get
				{
					System.String data = entity.SecondarySortDirection;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.SecondarySortDirection = null;
					}
					else
					{
						entity.SecondarySortDirection = System.Convert.ToString(value);
					}
				}
			}
			

			/// <summary>
			/// Reference back to the owning entity; every property of the wrapper reads and writes
			/// through it.
			/// </summary>
			private esPacketTemplate entity;
		}
		#endregion

		#region Foreign Keys

		/// <summary>
		/// Cached related objects for the four reference columns, each reset to null by the setter
		/// of its key column. CLSCompliant(false) is set because visible names that start with an
		/// underscore are not CLS-compliant.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByPrimaryDocTypeId;		
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByKeyDocTypeFieldId;		
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByPrimarySortGlobalFieldId;		
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldBySecondarySortGlobalFieldId;

		#endregion				
	
		#region Query Logic
		
		/// <summary>
		/// Ties a query to this entity: the query's load result is handed to OnQueryLoaded, and the
		/// query runs on this entity's connection.
		/// </summary>
		protected void InitQuery(esPacketTemplateQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}	
		
		/// <summary>
		/// DebuggerNonUserCode lets the debugger step over this method. It fills the entity from
		/// the loaded table and then throws if more than one row arrived, so the rows are already
		/// populated when the exception is raised. Otherwise it returns PopulateEntity's result.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esPacketTemplate can only hold one record of data");
			}
			return val;
		}		
		#endregion

		/// <summary>
		/// NonSerialized: the wrapper holds only a reference back to this entity and is rebuilt
		/// through str.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
