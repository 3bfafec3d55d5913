/*
 * Base entity for one MessageTemplate row in EntitySpaces. It loads a record by its Guid key
 * through either a dynamic query or a stored procedure, and exposes each column as a typed
 * nullable property. Each setter raises PropertyChanged only when the base setter reports a
 * change, and the nested esStrings wrapper mirrors every column as text. SetProperty and
 * SetProperties take loosely typed values by name: strings are parsed through esStrings, while
 * Guid or Boolean values go straight to the typed properties. Queries wired by InitQuery report
 * back through OnQueryLoaded, which fills this entity and rejects more than one row. A concrete
 * subclass supplies the query object by overriding GetDynamicQuery.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplate : esEntity, INotifyPropertyChanged
	{	
		/// <summary>
		/// Returns null here, yet the dynamic-SQL load path calls Where on the result. That path
		/// therefore works only when a subclass overrides this to return a query object.
		/// </summary>
		protected virtual esMessageTemplateQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esMessageTemplate()
		{
		}
		
		public esMessageTemplate(DataRow row)
			: base(row)
		{
		}
		
		#region LoadByPrimaryKey
		
		public virtual bool LoadByPrimaryKey(Guid id)
		{
			// The connection's access type picks the path: DynamicSQL builds a query, and any
			// other value calls the load-by-primary-key stored procedure. Returns whatever the
			// chosen load reports as found.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
		{
			// Same choice, but the caller sets the access type for this one call instead of using
			// the connection setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(Guid id)
		{
			esMessageTemplateQuery query = this.GetDynamicQuery();
			// Filters on the Id column and loads. For a query set up through InitQuery, the result
			// flows into OnQueryLoaded.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" has to match the stored procedure's parameter; the procedure
			// name comes from es.spLoadByPrimaryKey.
			parms.Add("Id",id);
			
			return base.Load(esQueryType.StoredProcedure, 
						this.es.spLoadByPrimaryKey, 
						parms);
		}
		
		#endregion
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised by the typed property setters; the DocTypeId setter also raises it for
		/// UpToDocTypeByDocTypeId.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null and nothing is raised.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion		
		
		#region esDefault

		override public void SetProperties(IDictionary values)
		{
			// Applies each key in enumeration order through SetProperty, so an unknown name throws
			// and leaves the keys before it already applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		override public void SetProperty(string name, object value)
		{			
			// Creating a row first gives the assignments below a row to write into.
			if (this.Row == null)
				this.AddNew();
			
			// Only names with column metadata take the typed paths; any other name falls back to
			// the raw row or throws.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Example: ("Enabled", "true") goes through str.Enabled and Convert.ToBoolean to
				// true. ("Enabled", true) matches "System.Boolean" below and is assigned directly.
				// ("Enabled", 1) has type System.Int32, matches neither branch and changes
				// nothing, with no error.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						// Each case uses the esStrings wrapper of the same name; null or an empty
						// string clears the column, other text is parsed. A name with metadata but
						// no case is ignored.
						case "Id": this.str.Id = (string)value; break;							
						case "Enabled": this.str.Enabled = (string)value; break;							
						case "Type": this.str.Type = (string)value; break;							
						case "DisableUIEdit": this.str.DisableUIEdit = (string)value; break;							
						case "Visibility": this.str.Visibility = (string)value; break;							
						case "Scope": this.str.Scope = (string)value; break;							
						case "Name": this.str.Name = (string)value; break;							
						case "Description": this.str.Description = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "Sender": this.str.Sender = (string)value; break;							
						case "RecipientList": this.str.RecipientList = (string)value; break;							
						case "CopyRecipientList": this.str.CopyRecipientList = (string)value; break;							
						case "FaxTo": this.str.FaxTo = (string)value; break;							
						case "FaxCompany": this.str.FaxCompany = (string)value; break;							
						case "Subject": this.str.Subject = (string)value; break;							
						case "Body": this.str.Body = (string)value; break;							
						case "AllowCustomization": this.str.AllowCustomization = (string)value; break;							
						case "SendToDocTypeAdmins": this.str.SendToDocTypeAdmins = (string)value; break;							
						case "SendToAllAdmins": this.str.SendToAllAdmins = (string)value; break;							
						case "SendToApprovalProcessAdmins": this.str.SendToApprovalProcessAdmins = (string)value; break;							
						case "SendToSystemAdmins": this.str.SendToSystemAdmins = (string)value; break;							
						case "SendToDocumentCreatedByUser": this.str.SendToDocumentCreatedByUser = (string)value; break;						
						default: break;
					}
				}
				else
				{
					// Non-string values are assigned only when their runtime type name matches the
					// column type exactly. Text columns such as Name have no case here, so a
					// non-string value for them is ignored.
					switch (name)
					{				
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;						
						case "Enabled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Nullable<System.Boolean>)value;
							break;						
						case "DisableUIEdit":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisableUIEdit = (System.Nullable<System.Boolean>)value;
							break;						
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;						
						case "AllowCustomization":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowCustomization = (System.Nullable<System.Boolean>)value;
							break;						
						case "SendToDocTypeAdmins":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendToDocTypeAdmins = (System.Nullable<System.Boolean>)value;
							break;						
						case "SendToAllAdmins":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendToAllAdmins = (System.Nullable<System.Boolean>)value;
							break;						
						case "SendToApprovalProcessAdmins":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendToApprovalProcessAdmins = (System.Nullable<System.Boolean>)value;
							break;						
						case "SendToSystemAdmins":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendToSystemAdmins = (System.Nullable<System.Boolean>)value;
							break;						
						case "SendToDocumentCreatedByUser":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendToDocumentCreatedByUser = (System.Nullable<System.Boolean>)value;
							break;
						default: break;
					}
				}	
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column present in the row's table but absent from the metadata is written raw,
				// with no conversion and no PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				// Raised for a name found in neither the metadata nor the row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		/// <summary>
		/// Maps to MessageTemplate.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				// Every getter reads through the base accessor, keyed by the column name constant
				// from MessageTemplateMetadata.ColumnNames.
				return base.GetSystemGuid(MessageTemplateMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Notification depends on the base setter's result: when it returns false, no
				// PropertyChanged is raised. The other typed setters below follow the same rule.
				if(base.SetSystemGuid(MessageTemplateMetadata.ColumnNames.Id, value))
					OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Enabled
		/// </summary>
		virtual public System.Nullable<System.Boolean> Enabled
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.Enabled, value))
					OnPropertyChanged("Enabled");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Type
		/// </summary>
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Type, value))
					OnPropertyChanged("Type");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.DisableUIEdit
		/// </summary>
		virtual public System.Nullable<System.Boolean> DisableUIEdit
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.DisableUIEdit);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.DisableUIEdit, value))
					OnPropertyChanged("DisableUIEdit");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Visibility
		/// </summary>
		virtual public System.String Visibility
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Visibility);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Visibility, value))
					OnPropertyChanged("Visibility");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Scope
		/// </summary>
		virtual public System.String Scope
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Scope);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Scope, value))
					OnPropertyChanged("Scope");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Name
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Name, value))
					OnPropertyChanged("Name");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Description
		/// </summary>
		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Description, value))
					OnPropertyChanged("Description");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.DocTypeId
		/// </summary>
		virtual public System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				// A changed key clears the cached DocType so that it cannot refer to the old
				// DocTypeId. It then notifies UpToDocTypeByDocTypeId before DocTypeId.
				if (base.SetSystemGuid(MessageTemplateMetadata.ColumnNames.DocTypeId, value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}	
		
		/// <summary>
		/// Maps to MessageTemplate.Sender
		/// </summary>
		virtual public System.String Sender
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Sender);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Sender, value))
					OnPropertyChanged("Sender");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.RecipientList
		/// </summary>
		virtual public System.String RecipientList
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.RecipientList);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.RecipientList, value))
					OnPropertyChanged("RecipientList");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.CopyRecipientList
		/// </summary>
		virtual public System.String CopyRecipientList
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.CopyRecipientList);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.CopyRecipientList, value))
					OnPropertyChanged("CopyRecipientList");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.FaxTo
		/// </summary>
		virtual public System.String FaxTo
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.FaxTo);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.FaxTo, value))
					OnPropertyChanged("FaxTo");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.FaxCompany
		/// </summary>
		virtual public System.String FaxCompany
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.FaxCompany);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.FaxCompany, value))
					OnPropertyChanged("FaxCompany");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Subject
		/// </summary>
		virtual public System.String Subject
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Subject);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Subject, value))
					OnPropertyChanged("Subject");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.Body
		/// </summary>
		virtual public System.String Body
		{
			get
			{
				return base.GetSystemString(MessageTemplateMetadata.ColumnNames.Body);
			}
			
			set
			{
				if(base.SetSystemString(MessageTemplateMetadata.ColumnNames.Body, value))
					OnPropertyChanged("Body");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.AllowCustomization
		/// </summary>
		virtual public System.Nullable<System.Boolean> AllowCustomization
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.AllowCustomization);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.AllowCustomization, value))
					OnPropertyChanged("AllowCustomization");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.SendToDocTypeAdmins
		/// </summary>
		virtual public System.Nullable<System.Boolean> SendToDocTypeAdmins
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToDocTypeAdmins);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToDocTypeAdmins, value))
					OnPropertyChanged("SendToDocTypeAdmins");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.SendToAllAdmins
		/// </summary>
		virtual public System.Nullable<System.Boolean> SendToAllAdmins
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToAllAdmins);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToAllAdmins, value))
					OnPropertyChanged("SendToAllAdmins");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.SendToApprovalProcessAdmins
		/// </summary>
		virtual public System.Nullable<System.Boolean> SendToApprovalProcessAdmins
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToApprovalProcessAdmins);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToApprovalProcessAdmins, value))
					OnPropertyChanged("SendToApprovalProcessAdmins");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.SendToSystemAdmins
		/// </summary>
		virtual public System.Nullable<System.Boolean> SendToSystemAdmins
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToSystemAdmins);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToSystemAdmins, value))
					OnPropertyChanged("SendToSystemAdmins");
			}
		}
		
		/// <summary>
		/// Maps to MessageTemplate.SendToDocumentCreatedByUser
		/// </summary>
		virtual public System.Nullable<System.Boolean> SendToDocumentCreatedByUser
		{
			get
			{
				return base.GetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToDocumentCreatedByUser);
			}
			
			set
			{
				if(base.SetSystemBoolean(MessageTemplateMetadata.ColumnNames.SendToDocumentCreatedByUser, value))
					OnPropertyChanged("SendToDocumentCreatedByUser");
			}
		}
		
		/// <summary>
		/// Cached DocType reference that the DocTypeId setter clears. CLSCompliant(false) is needed
		/// because this member is visible to derived types outside the assembly and its name starts
		/// with an underscore, which CLS naming rules do not allow.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;
		
		#endregion
				
		#region String Properties
		
		[BrowsableAttribute(false)]
		public esStrings str
		{
			// Created on first access and then reused. The backing field is not serialized, so it
			// is null after deserialization and is rebuilt on the next read.
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}
			
		#region esStrings
	
		/// <summary>
		/// Text view of the entity: every getter returns an empty string for null, and every setter
		/// maps null or empty input to null, so null and "" both end up as null. All reads and
		/// writes go through the entity's typed properties, so change notification still fires.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esMessageTemplate entity)
			{
				this.entity = entity;
			}
	
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return (data == null) ? System.String.Empty : ((System.Guid)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// new Guid(value) throws for text that is not a valid Guid, and the entity
						// is then left unchanged.
						System.Guid? dataValue = new System.Guid(value);
						entity.Id = dataValue;
					}
				}
			}
			
			public System.String Enabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Enabled;
					// Boolean.ToString gives "True" or "False", and Convert.ToBoolean accepts both
					// back.
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Enabled = null;
					else
					{
						// Convert.ToBoolean takes "true" or "false" in any letter case and throws
						// FormatException for other text such as "1" or "yes".
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.Enabled = dataValue;
					}
				}
			}
			
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					// Text columns pass through unchanged, except that null becomes an empty
					// string.
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Type = null;
					else
					{
						// Convert.ToString returns a string argument as is; an empty string never
						// reaches this line because the branch above stores it as null.
						System.String dataValue = Convert.ToString(value);
						entity.Type = dataValue;
					}
				}
			}
			
			public System.String DisableUIEdit
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.DisableUIEdit;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DisableUIEdit = null;
					else
					{
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.DisableUIEdit = dataValue;
					}
				}
			}
			
			public System.String Visibility
			{
				get
				{
					System.String data = entity.Visibility;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Visibility = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Visibility = dataValue;
					}
				}
			}
			
			public System.String Scope
			{
				get
				{
					System.String data = entity.Scope;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Scope = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Scope = dataValue;
					}
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Name = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Name = dataValue;
					}
				}
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Description = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Description = dataValue;
					}
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return (data == null) ? System.String.Empty : ((System.Guid)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
					{
						// Goes through entity.DocTypeId, so a parsed key also clears the cached
						// DocType.
						System.Guid? dataValue = new System.Guid(value);
						entity.DocTypeId = dataValue;
					}
				}
			}
			
			public System.String Sender
			{
				get
				{
					System.String data = entity.Sender;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Sender = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Sender = dataValue;
					}
				}
			}
			
			public System.String RecipientList
			{
				get
				{
					System.String data = entity.RecipientList;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.RecipientList = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.RecipientList = dataValue;
					}
				}
			}
			
			public System.String CopyRecipientList
			{
				get
				{
					System.String data = entity.CopyRecipientList;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CopyRecipientList = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.CopyRecipientList = dataValue;
					}
				}
			}
			
			public System.String FaxTo
			{
				get
				{
					System.String data = entity.FaxTo;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FaxTo = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.FaxTo = dataValue;
					}
				}
			}
			
			public System.String FaxCompany
			{
				get
				{
					System.String data = entity.FaxCompany;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FaxCompany = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.FaxCompany = dataValue;
					}
				}
			}
			
			public System.String Subject
			{
				get
				{
					System.String data = entity.Subject;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Subject = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Subject = dataValue;
					}
				}
			}
			
			public System.String Body
			{
				get
				{
					System.String data = entity.Body;
					return (data == null) ? System.String.Empty : (System.String)data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Body = null;
					else
					{
						System.String dataValue = Convert.ToString(value);
						entity.Body = dataValue;
					}
				}
			}
			
			public System.String AllowCustomization
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowCustomization;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.AllowCustomization = null;
					else
					{
						// Same parsing as Enabled; a value Convert.ToBoolean rejects throws before
						// anything is assigned.
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.AllowCustomization = dataValue;
					}
				}
			}
			
			public System.String SendToDocTypeAdmins
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.SendToDocTypeAdmins;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SendToDocTypeAdmins = null;
					else
					{
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.SendToDocTypeAdmins = dataValue;
					}
				}
			}
			
			public System.String SendToAllAdmins
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.SendToAllAdmins;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SendToAllAdmins = null;
					else
					{
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.SendToAllAdmins = dataValue;
					}
				}
			}
			
			public System.String SendToApprovalProcessAdmins
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.SendToApprovalProcessAdmins;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SendToApprovalProcessAdmins = null;
					else
					{
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.SendToApprovalProcessAdmins = dataValue;
					}
				}
			}
			
			public System.String SendToSystemAdmins
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.SendToSystemAdmins;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SendToSystemAdmins = null;
					else
					{
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.SendToSystemAdmins = dataValue;
					}
				}
			}
			
			public System.String SendToDocumentCreatedByUser
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.SendToDocumentCreatedByUser;
					return (data == null) ? System.String.Empty : ((System.Boolean)data).ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SendToDocumentCreatedByUser = null;
					else
					{
						System.Boolean? dataValue = Convert.ToBoolean(value);
						entity.SendToDocumentCreatedByUser = dataValue;
					}
				}
			}
			
			/// <summary>
			/// Back-reference set once in the constructor; the wrapper holds no other state.
			/// </summary>
			private esMessageTemplate entity;
		}
		#endregion
		
		/// <summary>
		/// Excluded from serialization; the str getter recreates it when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
		#endregion	
		
		#region Query Logic
		protected void InitQuery(esMessageTemplateQuery query)
		{
			// Points the query's load callback at this entity and runs the query on the entity's
			// connection, so loading the query fills this object.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the row check, so a two-row result is already loaded into
			// the entity when the exception is thrown.
			bool dataFound = this.PopulateEntity(table);

			// An entity holds a single record: more than one row throws, otherwise the method
			// returns what PopulateEntity reported.
			if (this.RowCount > 1)
			{
				throw new Exception("esMessageTemplate can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
	}
}
