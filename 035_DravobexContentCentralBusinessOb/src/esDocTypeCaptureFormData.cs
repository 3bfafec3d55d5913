/*
 * Abstract entity base that represents one DocTypeCaptureFormData row. Typed properties read and
 * write the row through esEntity's column accessors and raise PropertyChanged only when a setter
 * reports a change. SetProperty maps assignment by name onto those properties or the str helper.
 * LoadByPrimaryKey takes either a dynamic query, which needs a derived GetDynamicQuery, or the
 * stored procedure named in es.spLoadByPrimaryKey. InitQuery wires a query's load callback to
 * OnQueryLoaded, which fills the entity and rejects any result of more than one row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeCaptureFormData : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so DynamicSQL
		/// loading needs a derived class that overrides this.
		/// </summary>
		protected virtual esDocTypeCaptureFormDataQuery GetDynamicQuery()
		{
			
			return null;
		}

		public esDocTypeCaptureFormData()
		{

		}
		
		public esDocTypeCaptureFormData(DataRow row)
			: base(row)
		{
			
		}

		/// <summary>
		/// The path follows the connection's SqlAccessType; every value other than DynamicSQL uses
		/// the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid docTypeCaptureFormId)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeCaptureFormId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeCaptureFormId);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid docTypeCaptureFormId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeCaptureFormId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeCaptureFormId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid docTypeCaptureFormId)
		{
			
            esDocTypeCaptureFormDataQuery query = this.GetDynamicQuery();
            query.Where(query.DocTypeCaptureFormId == docTypeCaptureFormId);
            return query.Load();

		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid docTypeCaptureFormId)
		{
			esParameters parms = new esParameters();
			parms.Add("DocTypeCaptureFormId", docTypeCaptureFormId);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called by all propertie's setters. 
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Routes a named value to the matching typed setter, so change events and string parsing
		/// apply. Names without column metadata can still write extra columns in the row's table,
		/// and unknown names throw.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists before writing, so the first SetProperty on an empty entity
			// starts a new record.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings take the text path. Only DocTypeCaptureFormId has a text form,
				// so ItemData given null or a string changes nothing; SetProperty("ItemData",
				// null), for example, leaves the bytes as they were.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocTypeCaptureFormId":
							this.str.DocTypeCaptureFormId = (string)value;
							break;
						
						default:
							break;
					}
				}
				else
				{
					// Other values are assigned only when their runtime type name matches exactly;
					// an Int32 passed for DocTypeCaptureFormId is ignored without error.
					switch (name)
					{
						case "DocTypeCaptureFormId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeCaptureFormId = (System.Nullable<System.Guid>)value;
							break;
						case "ItemData":
							
							if (value == null || value.GetType().ToString() == "System.Byte[]")
								this.ItemData = (System.Byte[])value;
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
		/// Maps to DocTypeCaptureFormData.DocTypeCaptureFormId
		/// </summary>
		virtual public System.Nullable<System.Guid> DocTypeCaptureFormId
		{
			get
			{
				return base.GetSystemGuid(DocTypeCaptureFormDataMetadata.ColumnNames.DocTypeCaptureFormId);
			}
			
			set
			{
				// OnPropertyChanged runs only when SetSystemGuid returns true.
				if(base.SetSystemGuid(DocTypeCaptureFormDataMetadata.ColumnNames.DocTypeCaptureFormId, value))
					this.OnPropertyChanged("DocTypeCaptureFormId");
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeCaptureFormData.ItemData
		/// </summary>
		virtual public System.Byte[] ItemData
		{
			get
			{
				return base.GetSystemByteArray(DocTypeCaptureFormDataMetadata.ColumnNames.ItemData);
			}
			
			set
			{
				if(base.SetSystemByteArray(DocTypeCaptureFormDataMetadata.ColumnNames.ItemData, value))
					this.OnPropertyChanged("ItemData");
			}
		}		
		
		#region String Properties
		
		/// <summary>
		/// Created on first use; because the field is NonSerialized, the helper is created again
		/// after deserialization.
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
		public sealed class esStrings
		{
			public esStrings(esDocTypeCaptureFormData entity)
			{
				this.entity = entity;
			}
			
			public System.String DocTypeCaptureFormId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeCaptureFormId;
					// A null key reads as an empty string; otherwise it is the Guid's standard
					// text form.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears the key; any other text must parse as a Guid, or
					// the Guid constructor throws FormatException.
					if(value == null || value.Length == 0)
						entity.DocTypeCaptureFormId = null;
					else
						entity.DocTypeCaptureFormId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}

			private esDocTypeCaptureFormData entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esDocTypeCaptureFormDataQuery query)
		{
			// Routes the loaded table to OnQueryLoaded and gives the query this entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// Fills the entity from the loaded table first, then throws if more than one row came
		/// back; it returns PopulateEntity's result.
		/// </summary>
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
		    {
				throw new Exception("esDocTypeCaptureFormData can only hold one record of data");
			}

			return val;
		}
		#endregion
		
	}
}
