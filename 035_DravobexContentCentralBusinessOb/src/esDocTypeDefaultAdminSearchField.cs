/*
 * Abstract entity base for one DocTypeDefaultAdminSearchField row with three typed columns: Id,
 * FieldOrder and DocTypeFieldId. Setters write through esEntity and raise PropertyChanged only on
 * an actual change. Changing DocTypeFieldId also drops the cached related DocTypeField and
 * announces it. SetProperty and the str helper convert text or typed values by name.
 * LoadByPrimaryKey runs either a dynamic query, which needs an overriding GetDynamicQuery, or the
 * configured stored procedure. OnQueryLoaded, wired through InitQuery, accepts at most one row.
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
	abstract public class esDocTypeDefaultAdminSearchField : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The dynamic load path calls Where on this result, so DynamicSQL loading requires a
		/// derived class that returns a real query.
		/// </summary>
		protected virtual esDocTypeDefaultAdminSearchFieldQuery GetDynamicQuery()
		{
			
			return null;
		}

		public esDocTypeDefaultAdminSearchField()
		{

		}
		
		public esDocTypeDefaultAdminSearchField(DataRow row)
			: base(row)
		{
			
		}

		/// <summary>
		/// Any SqlAccessType other than DynamicSQL on the current connection selects the stored
		/// procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			
            esDocTypeDefaultAdminSearchFieldQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();

		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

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

		#endregion
		
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Writes a named value through the typed setters so that change events and conversions
		/// apply. Column names that have no metadata but exist in the row's table are written
		/// directly, and anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Creates a row first if none exists, so setting a value on an empty entity starts a
			// new record.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through str, which parses them. SetProperty("FieldOrder",
				// "12") stores 12, and SetProperty("Id", null) clears the key.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id":
							this.str.Id = (string)value;
							break;
						
						case "FieldOrder":
							this.str.FieldOrder = (string)value;
							break;
						
						case "DocTypeFieldId":
							this.str.DocTypeFieldId = (string)value;
							break;
						
						default:
							break;
					}
				}
				else
				{
					// Non-string values are applied only when their runtime type name matches
					// exactly; a long 5 for FieldOrder, for example, is ignored silently.
					switch (name)
					{
						case "Id":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "FieldOrder":
							
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.FieldOrder = (System.Nullable<System.Int32>)value;
							break;
						case "DocTypeFieldId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (Nullable<Guid>)value;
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
		/// Maps to DocTypeDefaultAdminSearchField.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The event is raised only when SetSystemGuid returns true.
				if(base.SetSystemGuid(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeDefaultAdminSearchField.FieldOrder
		/// </summary>
		virtual public System.Nullable<System.Int32> FieldOrder
		{
			get
			{
				return base.GetSystemInt32(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.FieldOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.FieldOrder, value))
					this.OnPropertyChanged("FieldOrder");
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeDefaultAdminSearchField.DocTypeFieldId
		/// </summary>
		virtual public System.Nullable<System.Guid> DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if (base.SetSystemGuid(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// The cached related object is cleared so it is not left paired with the old
					// id, and listeners hear about both the relation and the id.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					this.OnPropertyChanged("DocTypeFieldId");
				}
			}
		}

		/// <summary>
		/// An identifier starting with an underscore is not CLS-compliant, so this protected field
		/// is marked as such.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		
		#region String Properties
		
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
				   // Built on first use; being NonSerialized, it is rebuilt after deserialization.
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
			public esStrings(esDocTypeDefaultAdminSearchField entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty or null text clears the value; other text must parse as a Guid, or
					// FormatException is thrown.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			public System.String FieldOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FieldOrder;
					// Null reads as an empty string, and a value is formatted with the current
					// culture.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Non-empty text goes through Convert.ToInt32 with the current culture: "7"
					// becomes 7, "abc" throws FormatException and "3000000000" throws
					// OverflowException.
					if(value == null || value.Length == 0)
						entity.FieldOrder = null;
					else
						entity.FieldOrder = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
				}
			}		
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeFieldId;
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Goes through the DocTypeFieldId setter, so a changed id here also clears the
					// cached related DocTypeField.
					if(value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}

			private esDocTypeDefaultAdminSearchField entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esDocTypeDefaultAdminSearchFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the row check, so the check sees the loaded result; more
			// than one row throws, and otherwise PopulateEntity's result is returned.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
		    {
				throw new Exception("esDocTypeDefaultAdminSearchField can only hold one record of data");
			}

			return val;
		}
		#endregion
		
	}
}
