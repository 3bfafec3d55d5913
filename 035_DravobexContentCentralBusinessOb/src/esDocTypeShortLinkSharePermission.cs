/*
 * Abstract base entity holding one DocTypeShortLinkSharePermission row. Loading by key uses either
 * a dynamic query, which a subclass supplies through GetDynamicQuery, or the load-by-primary-key
 * stored procedure. The choice comes from the connection's access type or from an explicit
 * argument. The typed properties read and write the row through the base Get/Set helpers and raise
 * PropertyChanged only when a setter reports a change. The nested esStrings class exposes the same
 * values as text. SetProperty routes name/value pairs to one of these two views, depending on the
 * value's runtime type.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Data.SqlTypes;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeShortLinkSharePermission : esEntity, INotifyPropertyChanged {
		[NonSerialized()]
		private esDocTypeShortLinkSharePermission.esStrings esstrings;
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so a subclass must
		/// override this for dynamic-SQL loading.
		/// </summary>
		protected virtual esDocTypeShortLinkSharePermissionQuery GetDynamicQuery()
		{
			return null;
		}
		public esDocTypeShortLinkSharePermission()
		{
		}
		
		public esDocTypeShortLinkSharePermission(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Any access type other than DynamicSQL takes the stored-procedure path.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid docTypeId)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeId);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid docTypeId)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(docTypeId);
			else
				return LoadByPrimaryKeyStoredProcedure(docTypeId);
		}
	
		private bool LoadByPrimaryKeyDynamic(System.Guid docTypeId)
		{
			esDocTypeShortLinkSharePermissionQuery query = this.GetDynamicQuery();
			// The query's Load result comes from its load delegate, which InitQuery points at
			// OnQueryLoaded.
			query.Where(query.DocTypeId == docTypeId);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid docTypeId)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the procedure's parameter.
			parms.Add("DocTypeId",docTypeId);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}		
		#region INotifyPropertyChanged Members (Dynamic Entities Only)

		/// <summary>
		/// Occurs when a property value changes
		/// </summary> 
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName) 
		{
			if(this.PropertyChanged != null) 
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Keys are applied one at a time. An unknown key throws, and any keys applied before it
		/// stay set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach(string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creating a row first lets a fresh entity accept values.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and string values go through esStrings, which parses them. For example,
				// "true" becomes true, and null clears the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
						case "AllowShortLinkSharing": this.str.AllowShortLinkSharing = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type matches exactly.
					// For example, an int 1 for AllowShortLinkSharing is ignored without an error.
					switch (name)
					{
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "AllowShortLinkSharing":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowShortLinkSharing = (System.Boolean?)value;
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
		/// Maps to DocTypeShortLinkSharePermission.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(DocTypeShortLinkSharePermissionMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{	if(base.SetSystemGuid(DocTypeShortLinkSharePermissionMetadata.ColumnNames.DocTypeId, value)) {
					OnPropertyChanged("DocTypeId");
				}
			}
		}		
		
		/// <summary>
		/// Maps to DocTypeShortLinkSharePermission.AllowShortLinkSharing
		/// </summary>
		virtual public System.Boolean? AllowShortLinkSharing
		{
			get
			{
				return base.GetSystemBoolean(DocTypeShortLinkSharePermissionMetadata.ColumnNames.AllowShortLinkSharing);
			}
			
			set
			{	if(base.SetSystemBoolean(DocTypeShortLinkSharePermissionMetadata.ColumnNames.AllowShortLinkSharing, value)) {
					OnPropertyChanged("AllowShortLinkSharing");
				}
			}
		}		
		
		[BrowsableAttribute( false )]
		public esDocTypeShortLinkSharePermission.esStrings str
		{
			get
			{
				// The wrapper is created lazily. The field is NonSerialized, so after
				// deserialization the wrapper is created again.
				if (esstrings == null)
				{
					esstrings = new esDocTypeShortLinkSharePermission.esStrings(this);
				}
				return esstrings;
			}
		}
		
		protected void InitQuery(esDocTypeShortLinkSharePermissionQuery query)
		{
			// Routes the query's loaded table into this entity and gives the query this entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the row count is checked, so a result with two rows
			// is loaded and then rejected with an exception.
			bool retVal = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypeShortLinkSharePermission can only hold one record of data");
			}
			return retVal;
		}

		#region String Properties

		[Serializable]
		public sealed class esStrings
		{		
			public esStrings(esDocTypeShortLinkSharePermission entity)
			{
				this.entity = entity;
			}
			
	
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					// Null becomes an empty string. A Guid is formatted in its default hyphenated
					// form, and a Boolean as "True" or "False".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears the value; malformed text makes the Guid
					// constructor throw FormatException.
					if(value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Guid(value);
				}
			}		
			
	
			public System.String AllowShortLinkSharing
			{
				get
				{
					System.Boolean? data = entity.AllowShortLinkSharing;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AllowShortLinkSharing = null;
					else
						entity.AllowShortLinkSharing = System.Convert.ToBoolean(value);
				}
			}			

			private esDocTypeShortLinkSharePermission entity;
		}
		#endregion
		

	}
}
