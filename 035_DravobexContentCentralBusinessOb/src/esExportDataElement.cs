using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDataElement : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached DocTypeField for this row's DocTypeFieldId. It is reset to null whenever
		/// DocTypeFieldId changes so stale data is not reused.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		/// <summary>
		/// Cached ExportDataTemplate for ExportDataTemplateId. It is cleared by that property's
		/// setter when the id changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ExportDataTemplate _UpToExportDataTemplateByExportDataTemplateId;
		
		/// <summary>
		/// Returns null here, so a subclass must override it before dynamic SQL loading can work;
		/// otherwise LoadByPrimaryKeyDynamic fails at query.Where.
		/// </summary>
		protected virtual esExportDataElementQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esExportDataElement()
		{
		}
		
		public esExportDataElement(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// The access mode comes from the entity's connection settings; the overload below lets the
		/// caller force a mode.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

        private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esExportDataElementQuery query = this.GetDynamicQuery();
			// Filters on the primary key, so at most one row should match; Load's result is
			// returned as the success flag.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the one the primary-key stored procedure declares.
			parms.Add("Id",id);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
        
		#region INotifyPropertyChanged Members

		[field:NonSerializedAttribute()]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
        
		/// <summary>
		/// Applies the keys one at a time through SetProperty. An unknown key throws partway
		/// through, leaving the keys set before it already applied.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{	
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Routes a value by name to the right setter. Null and string values are parsed by the
		/// esStrings wrapper; typed values go to the typed property only when their runtime type
		/// matches exactly.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			// Makes sure a row exists for the setters to write into.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// For example, a value of "42" for Sequence goes through str.Sequence, which
				// stores 42, while "" or null stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
                    // Use the strongly typed property
                    switch (name)
                    {
						case "Id":						this.str.Id = (string)value; break;
						case "ExportDataTemplateId":	this.str.ExportDataTemplateId = (string)value; break;
						case "Sequence":				this.str.Sequence = (string)value; break;
						case "DocTypeFieldId":			this.str.DocTypeFieldId = (string)value; break;
						case "SystemFieldKey":			this.str.SystemFieldKey = (string)value; break;
						case "Text":					this.str.Text = (string)value; break;
						case "Format":					this.str.Format = (string)value; break;
						case "Description":				this.str.Description = (string)value; break;
						case "DataTargetSpecific":		this.str.DataTargetSpecific = (string)value; break;
					}
				}	
                else
                {
					// Only the Guid and Int32 columns are handled here, and the type is compared
					// by exact name. A boxed long for Sequence, or a non-string value for a string
					// column, is ignored without any change.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "ExportDataTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExportDataTemplateId = (System.Guid?)value;
							break;
						case "Sequence":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Sequence = (System.Int32?)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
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
                // A name that matches neither a property nor a table column is an error.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
		}
		
		/// <summary>
		/// SetSystemGuid returns true only when the stored value changes, so setting the same value
		/// raises no event.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value))
					OnPropertyChanged("Id");
			}
		}
		
		virtual public System.Guid? ExportDataTemplateId
		{
			get
			{
				return base.GetSystemGuid("ExportDataTemplateId");
			}
			
			set
			{
				// On a real change the cached template is dropped, and the relation's change is
				// raised before the id's.
				if(base.SetSystemGuid("ExportDataTemplateId", value))
				{
					this._UpToExportDataTemplateByExportDataTemplateId = null;
					OnPropertyChanged("UpToExportDataTemplateByExportDataTemplateId");
					OnPropertyChanged("ExportDataTemplateId");
				}
			}
		}
		
		virtual public System.Int32? Sequence
		{
			get
			{
				return base.GetSystemInt32("Sequence");
			}
			
			set
			{
				if(base.SetSystemInt32("Sequence", value))
					OnPropertyChanged("Sequence");
			}
		}
		
		virtual public System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("DocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeFieldId", value))
				{
					// Same pattern as ExportDataTemplateId: clear the cached DocTypeField, then
					// notify for the relation and for the id.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged("DocTypeFieldId");
				}
			}
		}
		
		virtual public System.String SystemFieldKey
		{
			get
			{
				return base.GetSystemString("SystemFieldKey");
			}
			
			set
			{
				if(base.SetSystemString("SystemFieldKey", value))
					OnPropertyChanged("SystemFieldKey");
			}
		}
		
		virtual public System.String Text
		{
			get
			{
				return base.GetSystemString("Text");
			}
			
			set
			{
				if(base.SetSystemString("Text", value))
					OnPropertyChanged("Text");
			}
		}
		
		virtual public System.String Format
		{
			get
			{
				return base.GetSystemString("Format");
			}
			
			set
			{
				if(base.SetSystemString("Format", value))
					OnPropertyChanged("Format");
			}
		}
		
		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString("Description");
			}
			
			set
			{
				if(base.SetSystemString("Description", value))
					OnPropertyChanged("Description");
			}
		}
		
		virtual public System.String DataTargetSpecific
		{
			get
			{
				return base.GetSystemString("DataTargetSpecific");
			}
			
			set
			{
				if(base.SetSystemString("DataTargetSpecific", value))
					OnPropertyChanged("DataTargetSpecific");
			}
		}
		
		/// <summary>
		/// Created lazily on first use. Its backing field is not serialized, so a deserialized
		/// entity gets a new wrapper the next time it is used.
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
		
		/// <summary>
		/// Presents each column as a string for binding and text input. Reads return "" for null;
		/// writes map "" or null back to null and parse other text into the column type.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esExportDataElement entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on a Guid gives the 36-character hyphenated form, which new
					// Guid(string) in the setter accepts.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Text that is not a valid Guid makes new Guid throw FormatException.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String ExportDataTemplateId
			{
				get
				{
					System.Guid? data = entity.ExportDataTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ExportDataTemplateId = null;
					else
						entity.ExportDataTemplateId = new System.Guid(value);
				}
			}
			
			public System.String Sequence
			{
				get
				{
					System.Int32? data = entity.Sequence;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text such as "abc",
					// and OverflowException outside the Int32 range, for example "3000000000".
					if (value == null || value.Length == 0)
						entity.Sequence = null;
					else
						entity.Sequence = System.Convert.ToInt32(value);
				}
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String SystemFieldKey
			{
				get
				{
					System.String data = entity.SystemFieldKey;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty string is stored as null, so an empty value cannot be kept through
					// this wrapper; reading null back then yields "".
					if (value == null || value.Length == 0)
						entity.SystemFieldKey = null;
					else
						entity.SystemFieldKey = System.Convert.ToString(value);
				}
			}
			
			public System.String Text
			{
				get
				{
					System.String data = entity.Text;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Text = null;
					else
						entity.Text = System.Convert.ToString(value);
				}
			}
			
			public System.String Format
			{
				get
				{
					System.String data = entity.Format;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Format = null;
					else
						entity.Format = System.Convert.ToString(value);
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
						entity.Description = null;
					else
						entity.Description = System.Convert.ToString(value);
				}
			}
			
			public System.String DataTargetSpecific
			{
				get
				{
					System.String data = entity.DataTargetSpecific;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DataTargetSpecific = null;
					else
						entity.DataTargetSpecific = System.Convert.ToString(value);
				}
			}
			
			private esExportDataElement entity;
		}
		
		/// <summary>
		/// Excluded from serialization; the str getter recreates it when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Routes the query's loaded table back into this entity and makes the query use this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esExportDataElementQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row is populated before the count is checked, so on failure the entity already
			// holds the rows loaded.
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1) 
			{
				throw (new Exception("esExportDataElement can only hold one record of data"));
			}
			return val;
		}
	}
}
