/*
 * Represents one workflow action record as an EntitySpaces entity backed by a single DataRow, with
 * a nullable typed property for each column. A record is loaded by primary key either through a
 * dynamic WHERE query or through a stored procedure, depending on the access type. SetProperty and
 * SetProperties take name/value pairs: string values go through the nested esStrings view, which
 * parses text into Guid or Boolean, and values that are already the right type are assigned
 * directly. Property setters raise PropertyChanged only when the typed Set call returns true.
 * Foreign-key setters also drop the cached related entity for that key and raise a second
 * notification under the related slot's name. A query must be prepared with InitQuery so its
 * results come back through OnQueryLoaded, which rejects more than one row.
 */
using System;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.LoadSave;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base that holds at most one record. It is serializable, but its esStrings cache is
	/// excluded from serialization and rebuilt on demand. Concrete subclasses supply the query
	/// object through GetDynamicQuery.
	/// </summary>
	[Serializable]
	abstract public class esWorkflowAction : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so a subclass used
		/// with DynamicSQL access must override this to return a query object. InitQuery is the
		/// helper that wires such a query back to this entity.
		/// </summary>
		virtual protected esWorkflowActionQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Creates an entity with no row. The first SetProperty call adds one through AddNew.
		/// </summary>
		public esWorkflowAction() : base()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, as when an entity is built from a row already present in a
		/// table.
		/// </summary>
		public esWorkflowAction(DataRow row) : base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Chooses the load path from the access type configured on this entity's connection.
		/// DynamicSQL builds a WHERE query, and any other value runs the stored procedure named by
		/// es.spLoadByPrimaryKey. The boolean from the chosen load call is returned unchanged.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same dispatch as the one-argument overload, except the caller picks the access type.
		/// This ignores the connection's setting for this one call only.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Filters the subclass's query on Id equal to the given key and returns the result of
		/// Load. If the query was prepared by InitQuery, its OnLoadDelegate points at
		/// OnQueryLoaded, which fills this entity from the table.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esWorkflowActionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a single parameter named "Id". The stored procedure's parameter name
		/// has to match this string, or the key is not bound.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised by every property setter with that property's name, and by foreign-key setters
		/// also with the name of the related-entity slot they cleared.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, so the call is skipped instead of
			// throwing.
			if (this.PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		#region SetProperties
		/// <summary>
		/// Applies every key of the dictionary through SetProperty, in the dictionary's enumeration
		/// order. Each key must be a string, or the foreach cast throws InvalidCastException. A
		/// name that matches neither metadata nor a table column throws partway through, and any
		/// keys applied before it stay applied.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets one value by property name. The name is resolved against the metadata column's
		/// property name first, then against a raw DataTable column of exactly that name. If
		/// neither matches, an exception is thrown.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Makes sure a row exists before any write. Without it, the typed setters and the
			// Row.Table lookup below would have no row to work on.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings both take the string path, so a null for a Guid or Boolean
				// column is cleared through the esStrings setter, which maps null or empty to
				// null. The check compares full type names, so only exactly System.String matches.
				if(value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Text is parsed by the esStrings setter for that column. For example,
						// "Global" with "true" runs Convert.ToBoolean and stores true. A Guid
						// column given "abc" throws FormatException from new Guid. A property
						// known to metadata but missing from this switch is left unchanged.
						case "Id": this.str.Id = (string)value; break;						
						case "Name": this.str.Name = (string)value; break;						
						case "Description": this.str.Description = (string)value; break;						
						case "Type": this.str.Type = (string)value; break;						
						case "Global": this.str.Global = (string)value; break;						
						case "GlobalForCatalogDocTypes": this.str.GlobalForCatalogDocTypes = (string)value; break;						
						case "CreatingDocTypeId": this.str.CreatingDocTypeId = (string)value; break;						
						case "DisableUIEdit": this.str.DisableUIEdit = (string)value; break;						
						case "Xml": this.str.Xml = (string)value; break;						
						case "CatalogId": this.str.CatalogId = (string)value; break;						
						case "DocTypeId": this.str.DocTypeId = (string)value; break;						
						case "DocumentFolderId": this.str.DocumentFolderId = (string)value; break;						
						case "ApprovalProcessId": this.str.ApprovalProcessId = (string)value; break;						
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;						
						case "DocTypeFieldId2": this.str.DocTypeFieldId2 = (string)value; break;						
						case "DocTypeFieldId3": this.str.DocTypeFieldId3 = (string)value; break;						
						case "UserId": this.str.UserId = (string)value; break;						
						case "WorkflowRuleId": this.str.WorkflowRuleId = (string)value; break;						
						case "MessageTemplateId": this.str.MessageTemplateId = (string)value; break;						
						case "NewCatalogId": this.str.NewCatalogId = (string)value; break;						
						case "NewDocTypeId": this.str.NewDocTypeId = (string)value; break;						
						case "ExternalApplicationId": this.str.ExternalApplicationId = (string)value; break;						
						case "HideFromDocTypeScope": this.str.HideFromDocTypeScope = (string)value; break;						
						case "ApprovalProcessMemberId": this.str.ApprovalProcessMemberId = (string)value; break;						
						case "ApprovalProcessGroupId": this.str.ApprovalProcessGroupId = (string)value; break;						
						case "PacketTemplateId": this.str.PacketTemplateId = (string)value; break;						
						case "DocTypeFieldExternalLookupId": this.str.DocTypeFieldExternalLookupId = (string)value; break;						
						case "ExportDataTemplateId": this.str.ExportDataTemplateId = (string)value; break;						
						case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;						
						case "IntegrationApplicationId": this.str.IntegrationApplicationId = (string)value; break;						
					}
				}
				else
				{
					// Non-string values are assigned only when their runtime type is exactly the
					// column's type, Guid or Boolean. A value of any other type, such as an int
					// for Global, is dropped without error. Name, Description, Type and Xml have
					// no case here, so a non-string value for them reaches default and changes
					// nothing.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "Global":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Global = (System.Boolean?)value;
							break;
						
						case "GlobalForCatalogDocTypes":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.GlobalForCatalogDocTypes = (System.Boolean?)value;
							break;
						
						case "CreatingDocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CreatingDocTypeId = (System.Guid?)value;
							break;
						
						case "DisableUIEdit":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisableUIEdit = (System.Boolean?)value;
							break;
						
						case "CatalogId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Guid?)value;
							break;
						
						case "DocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						
						case "DocumentFolderId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentFolderId = (System.Guid?)value;
							break;
						
						case "ApprovalProcessId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessId = (System.Guid?)value;
							break;
						
						case "DocTypeFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						
						case "DocTypeFieldId2":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId2 = (System.Guid?)value;
							break;
						
						case "DocTypeFieldId3":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId3 = (System.Guid?)value;
							break;
						
						case "UserId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						
						case "WorkflowRuleId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowRuleId = (System.Guid?)value;
							break;
						
						case "MessageTemplateId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.MessageTemplateId = (System.Guid?)value;
							break;
						
						case "NewCatalogId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.NewCatalogId = (System.Guid?)value;
							break;
						
						case "NewDocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.NewDocTypeId = (System.Guid?)value;
							break;
						
						case "ExternalApplicationId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExternalApplicationId = (System.Guid?)value;
							break;
						
						case "HideFromDocTypeScope":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.HideFromDocTypeScope = (System.Boolean?)value;
							break;
						
						case "ApprovalProcessMemberId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessMemberId = (System.Guid?)value;
							break;
						
						case "ApprovalProcessGroupId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessGroupId = (System.Guid?)value;
							break;
						
						case "PacketTemplateId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						
						case "DocTypeFieldExternalLookupId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldExternalLookupId = (System.Guid?)value;
							break;
						
						case "ExportDataTemplateId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ExportDataTemplateId = (System.Guid?)value;
							break;
						
						case "ReportTemplateId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportTemplateId = (System.Guid?)value;
							break;
						
						case "IntegrationApplicationId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Fallback for columns in the row's table that metadata does not map to a
				// property, such as extra columns brought in by a custom query. The value is
				// written raw, with no type check and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Reached when the name is neither a mapped property nor a column of the row's
				// table. The message carries the offending name.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
	
		#region Properties
	
			/// <summary>
			/// Each property reads and writes the row column named in
			/// WorkflowActionMetadata.ColumnNames. The getter returns a nullable type, so an empty
			/// column can surface as null rather than a default Guid.
			/// </summary>
			public virtual System.Guid? Id
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.Id);
				}
				
				set
				{
					// Notification fires only when SetSystemGuid returns true. Listeners therefore
					// see no event when the call reports that nothing was set.
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.Id, value))
						this.OnPropertyChanged("Id");
				}
			}
			
			/// <summary>
			/// String columns follow the same pattern through GetSystemString and SetSystemString.
			/// Text arriving through esStrings has already had empty strings turned into null.
			/// </summary>
			public virtual System.String Name
			{
				get
				{
					return this.GetSystemString(WorkflowActionMetadata.ColumnNames.Name);
				}
				
				set
				{
					if(this.SetSystemString(WorkflowActionMetadata.ColumnNames.Name, value))
						this.OnPropertyChanged("Name");
				}
			}
			
			public virtual System.String Description
			{
				get
				{
					return this.GetSystemString(WorkflowActionMetadata.ColumnNames.Description);
				}
				
				set
				{
					if(this.SetSystemString(WorkflowActionMetadata.ColumnNames.Description, value))
						this.OnPropertyChanged("Description");
				}
			}
			
			public virtual System.String Type
			{
				get
				{
					return this.GetSystemString(WorkflowActionMetadata.ColumnNames.Type);
				}
				
				set
				{
					if(this.SetSystemString(WorkflowActionMetadata.ColumnNames.Type, value))
						this.OnPropertyChanged("Type");
				}
			}
			
			/// <summary>
			/// Boolean? gives three states: true, false, or null for no stored value. The esStrings
			/// view shows null as an empty string.
			/// </summary>
			public virtual System.Boolean? Global
			{
				get
				{
					return this.GetSystemBoolean(WorkflowActionMetadata.ColumnNames.Global);
				}
				
				set
				{
					if(this.SetSystemBoolean(WorkflowActionMetadata.ColumnNames.Global, value))
						this.OnPropertyChanged("Global");
				}
			}
			
			public virtual System.Boolean? GlobalForCatalogDocTypes
			{
				get
				{
					return this.GetSystemBoolean(WorkflowActionMetadata.ColumnNames.GlobalForCatalogDocTypes);
				}
				
				set
				{
					if(this.SetSystemBoolean(WorkflowActionMetadata.ColumnNames.GlobalForCatalogDocTypes, value))
						this.OnPropertyChanged("GlobalForCatalogDocTypes");
				}
			}
			
			/// <summary>
			/// Foreign-key setter pattern: on a change, clear the cached related object for this
			/// key, notify under the related slot's name, then notify the key itself.
			/// </summary>
			public virtual System.Guid? CreatingDocTypeId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.CreatingDocTypeId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.CreatingDocTypeId, value))
					{
						// Cleared so a DocType cached for the old key is not handed out for the
						// new key.
						this._UpToDocTypeByCreatingDocTypeId = null;
						// The related slot is announced before the key, so listeners that react to
						// the key already see the slot reset.
						this.OnPropertyChanged("UpToDocTypeByCreatingDocTypeId");
						this.OnPropertyChanged("CreatingDocTypeId");
					}
				}
			}
			
			public virtual System.Boolean? DisableUIEdit
			{
				get
				{
					return this.GetSystemBoolean(WorkflowActionMetadata.ColumnNames.DisableUIEdit);
				}
				
				set
				{
					if(this.SetSystemBoolean(WorkflowActionMetadata.ColumnNames.DisableUIEdit, value))
						this.OnPropertyChanged("DisableUIEdit");
				}
			}
			
			/// <summary>
			/// Stored as an ordinary string column; nothing here parses or checks the markup.
			/// </summary>
			public virtual System.String Xml
			{
				get
				{
					return this.GetSystemString(WorkflowActionMetadata.ColumnNames.Xml);
				}
				
				set
				{
					if(this.SetSystemString(WorkflowActionMetadata.ColumnNames.Xml, value))
						this.OnPropertyChanged("Xml");
				}
			}
			
			/// <summary>
			/// Clears only the CatalogId cache; the NewCatalogId cache is separate and is not
			/// touched.
			/// </summary>
			public virtual System.Guid? CatalogId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.CatalogId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.CatalogId, value))
					{
						this._UpToCatalogByCatalogId = null;
						this.OnPropertyChanged("UpToCatalogByCatalogId");
						this.OnPropertyChanged("CatalogId");
					}
				}
			}
			
			/// <summary>
			/// DocTypeId, CreatingDocTypeId and NewDocTypeId each clear their own DocType cache, so
			/// changing one key leaves the other two cached objects in place.
			/// </summary>
			public virtual System.Guid? DocTypeId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeId, value))
					{
						this._UpToDocTypeByDocTypeId = null;
						this.OnPropertyChanged("UpToDocTypeByDocTypeId");
						this.OnPropertyChanged("DocTypeId");
					}
				}
			}
			
			public virtual System.Guid? DocumentFolderId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.DocumentFolderId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.DocumentFolderId, value))
					{
						this._UpToDocumentFolderByDocumentFolderId = null;
						this.OnPropertyChanged("UpToDocumentFolderByDocumentFolderId");
						this.OnPropertyChanged("DocumentFolderId");
					}
				}
			}
			
			public virtual System.Guid? ApprovalProcessId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.ApprovalProcessId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.ApprovalProcessId, value))
					{
						this._UpToApprovalProcessByApprovalProcessId = null;
						this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
						this.OnPropertyChanged("ApprovalProcessId");
					}
				}
			}
			
			public virtual System.Guid? DocTypeFieldId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldId, value))
					{
						this._UpToDocTypeFieldByDocTypeFieldId = null;
						this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
						this.OnPropertyChanged("DocTypeFieldId");
					}
				}
			}
			
			/// <summary>
			/// The second and third field keys each own a DocTypeField cache slot, independent of
			/// DocTypeFieldId.
			/// </summary>
			public virtual System.Guid? DocTypeFieldId2
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldId2);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldId2, value))
					{
						this._UpToDocTypeFieldByDocTypeFieldId2 = null;
						this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId2");
						this.OnPropertyChanged("DocTypeFieldId2");
					}
				}
			}
			
			public virtual System.Guid? DocTypeFieldId3
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldId3);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldId3, value))
					{
						this._UpToDocTypeFieldByDocTypeFieldId3 = null;
						this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId3");
						this.OnPropertyChanged("DocTypeFieldId3");
					}
				}
			}
			
			public virtual System.Guid? UserId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.UserId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.UserId, value))
					{
						this._UpToUserByUserId = null;
						this.OnPropertyChanged("UpToUserByUserId");
						this.OnPropertyChanged("UserId");
					}
				}
			}
			
			public virtual System.Guid? WorkflowRuleId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.WorkflowRuleId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.WorkflowRuleId, value))
					{
						this._UpToUserByWorkflowRuleId = null;
						this.OnPropertyChanged("UpToUserByWorkflowRuleId");
						this.OnPropertyChanged("WorkflowRuleId");
					}
				}
			}
			
			public virtual System.Guid? MessageTemplateId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.MessageTemplateId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.MessageTemplateId, value))
					{
						this._UpToMessageTemplateByMessageTemplateId = null;
						this.OnPropertyChanged("UpToMessageTemplateByMessageTemplateId");
						this.OnPropertyChanged("MessageTemplateId");
					}
				}
			}
			
			/// <summary>
			/// NewCatalogId has its own Catalog cache slot, distinct from the one paired with
			/// CatalogId, so the two catalog references change independently.
			/// </summary>
			public virtual System.Guid? NewCatalogId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.NewCatalogId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.NewCatalogId, value))
					{
						this._UpToCatalogByNewCatalogId = null;
						this.OnPropertyChanged("UpToCatalogByNewCatalogId");
						this.OnPropertyChanged("NewCatalogId");
					}
				}
			}
			
			public virtual System.Guid? NewDocTypeId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.NewDocTypeId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.NewDocTypeId, value))
					{
						this._UpToDocTypeByNewDocTypeId = null;
						this.OnPropertyChanged("UpToDocTypeByNewDocTypeId");
						this.OnPropertyChanged("NewDocTypeId");
					}
				}
			}
			
			public virtual System.Guid? ExternalApplicationId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.ExternalApplicationId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.ExternalApplicationId, value))
					{
						this._UpToExternalApplicationByExternalApplicationId = null;
						this.OnPropertyChanged("UpToExternalApplicationByExternalApplicationId");
						this.OnPropertyChanged("ExternalApplicationId");
					}
				}
			}
			
			/// <summary>
			/// Plain flag with no related entity, so only its own name is announced.
			/// </summary>
			public virtual System.Boolean? HideFromDocTypeScope
			{
				get
				{
					return this.GetSystemBoolean(WorkflowActionMetadata.ColumnNames.HideFromDocTypeScope);
				}
				
				set
				{
					if(this.SetSystemBoolean(WorkflowActionMetadata.ColumnNames.HideFromDocTypeScope, value))
						this.OnPropertyChanged("HideFromDocTypeScope");
				}
			}
			
			/// <summary>
			/// ApprovalProcessMemberId and ApprovalProcessGroupId clear separate caches, although
			/// both sit beside ApprovalProcessId.
			/// </summary>
			public virtual System.Guid? ApprovalProcessMemberId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.ApprovalProcessMemberId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.ApprovalProcessMemberId, value))
					{
						this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
						this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
						this.OnPropertyChanged("ApprovalProcessMemberId");
					}
				}
			}
			
			public virtual System.Guid? ApprovalProcessGroupId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.ApprovalProcessGroupId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.ApprovalProcessGroupId, value))
					{
						this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
						this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
						this.OnPropertyChanged("ApprovalProcessGroupId");
					}
				}
			}
			
			public virtual System.Guid? PacketTemplateId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.PacketTemplateId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.PacketTemplateId, value))
					{
						this._UpToPacketTemplateByPacketTemplateId = null;
						this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
						this.OnPropertyChanged("PacketTemplateId");
					}
				}
			}
			
			public virtual System.Guid? DocTypeFieldExternalLookupId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldExternalLookupId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.DocTypeFieldExternalLookupId, value))
					{
						this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = null;
						this.OnPropertyChanged("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");
						this.OnPropertyChanged("DocTypeFieldExternalLookupId");
					}
				}
			}
			
			public virtual System.Guid? ExportDataTemplateId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.ExportDataTemplateId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.ExportDataTemplateId, value))
					{
						this._UpToExportDataTemplateByExportDataTemplateId = null;
						this.OnPropertyChanged("UpToExportDataTemplateByExportDataTemplateId");
						this.OnPropertyChanged("ExportDataTemplateId");
					}
				}
			}
			
			public virtual System.Guid? ReportTemplateId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.ReportTemplateId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.ReportTemplateId, value))
					{
						this._UpToReportTemplateByReportTemplateId = null;
						this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
						this.OnPropertyChanged("ReportTemplateId");
					}
				}
			}
			
			public virtual System.Guid? IntegrationApplicationId
			{
				get
				{
					return this.GetSystemGuid(WorkflowActionMetadata.ColumnNames.IntegrationApplicationId);
				}
				
				set
				{
					if(this.SetSystemGuid(WorkflowActionMetadata.ColumnNames.IntegrationApplicationId, value))
					{
						this._UpToIntegrationApplicationByIntegrationApplicationId = null;
						this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
						this.OnPropertyChanged("IntegrationApplicationId");
					}
				}
			}
			
		#endregion
		
		#region String Properties
		
		#region esStrings
		
		/// <summary>
		/// Creates the esStrings view on first access and reuses it afterwards. The backing field
		/// is NonSerialized, so a deserialized entity starts with null here and gets a fresh view.
		/// Browsable(false) keeps it out of property grids.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute( false )]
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
		/// String-typed facade over the entity's properties for text input and binding. Getters
		/// turn null into an empty string. Setters turn null or empty into null and parse any other
		/// text into the column's type, so writing back an empty string read from a null column
		/// keeps it null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps a reference to the owning entity. All reads and writes go through the entity's
			/// typed properties, so change notification and related-cache clearing still happen.
			/// </summary>
			public esStrings(esWorkflowAction entity)
			{
				this.entity = entity;
			}

			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on a Guid gives the standard hyphenated 36-character form.
					// A null key reads as an empty string rather than null.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid accepts the standard textual formats and throws FormatException on
					// anything else. Whitespace-only text is not empty, so it reaches the parser
					// and throws.
					if(String.IsNullOrEmpty(value))
						entity.Id = null;
					else
						entity.Id = new Guid(value);
				}
			}
						
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					// For a string column the conversion returns the same text, so only the
					// null-to-empty mapping has an effect.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty string is stored as null, so an empty text value cannot be kept in
					// the column through this facade.
					if(String.IsNullOrEmpty(value))
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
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
					if(String.IsNullOrEmpty(value))
						entity.Description = null;
					else
						entity.Description = System.Convert.ToString(value);
				}
			}
						
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.Type = null;
					else
						entity.Type = System.Convert.ToString(value);
				}
			}
						
			public System.String Global
			{
				get
				{
					System.Boolean? data = entity.Global;
					// A stored Boolean reads back as "True" or "False"; null reads as an empty
					// string.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case and throws
					// FormatException for text such as "1" or "yes".
					if(String.IsNullOrEmpty(value))
						entity.Global = null;
					else
						entity.Global = System.Convert.ToBoolean(value);
				}
			}
						
			public System.String GlobalForCatalogDocTypes
			{
				get
				{
					System.Boolean? data = entity.GlobalForCatalogDocTypes;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.GlobalForCatalogDocTypes = null;
					else
						entity.GlobalForCatalogDocTypes = System.Convert.ToBoolean(value);
				}
			}
						
			public System.String CreatingDocTypeId
			{
				get
				{
					System.Guid? data = entity.CreatingDocTypeId;
					// Reads the key through the entity property, so the text always reflects the
					// current row value.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.CreatingDocTypeId = null;
					else
						entity.CreatingDocTypeId = new Guid(value);
				}
			}
						
			public System.String DisableUIEdit
			{
				get
				{
					System.Boolean? data = entity.DisableUIEdit;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.DisableUIEdit = null;
					else
						entity.DisableUIEdit = System.Convert.ToBoolean(value);
				}
			}
						
			public System.String Xml
			{
				get
				{
					System.String data = entity.Xml;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.Xml = null;
					else
						entity.Xml = System.Convert.ToString(value);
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
					if(String.IsNullOrEmpty(value))
						entity.CatalogId = null;
					else
						entity.CatalogId = new Guid(value);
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
					if(String.IsNullOrEmpty(value))
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new Guid(value);
				}
			}
						
			public System.String DocumentFolderId
			{
				get
				{
					System.Guid? data = entity.DocumentFolderId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.DocumentFolderId = null;
					else
						entity.DocumentFolderId = new Guid(value);
				}
			}
						
			public System.String ApprovalProcessId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.ApprovalProcessId = null;
					else
						entity.ApprovalProcessId = new Guid(value);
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
					if(String.IsNullOrEmpty(value))
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new Guid(value);
				}
			}
						
			public System.String DocTypeFieldId2
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId2;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.DocTypeFieldId2 = null;
					else
						entity.DocTypeFieldId2 = new Guid(value);
				}
			}
						
			public System.String DocTypeFieldId3
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId3;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.DocTypeFieldId3 = null;
					else
						entity.DocTypeFieldId3 = new Guid(value);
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
					if(String.IsNullOrEmpty(value))
						entity.UserId = null;
					else
						entity.UserId = new Guid(value);
				}
			}
						
			public System.String WorkflowRuleId
			{
				get
				{
					System.Guid? data = entity.WorkflowRuleId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.WorkflowRuleId = null;
					else
						entity.WorkflowRuleId = new Guid(value);
				}
			}
						
			public System.String MessageTemplateId
			{
				get
				{
					System.Guid? data = entity.MessageTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.MessageTemplateId = null;
					else
						entity.MessageTemplateId = new Guid(value);
				}
			}
						
			public System.String NewCatalogId
			{
				get
				{
					System.Guid? data = entity.NewCatalogId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.NewCatalogId = null;
					else
						entity.NewCatalogId = new Guid(value);
				}
			}
						
			public System.String NewDocTypeId
			{
				get
				{
					System.Guid? data = entity.NewDocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.NewDocTypeId = null;
					else
						entity.NewDocTypeId = new Guid(value);
				}
			}
						
			public System.String ExternalApplicationId
			{
				get
				{
					System.Guid? data = entity.ExternalApplicationId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.ExternalApplicationId = null;
					else
						entity.ExternalApplicationId = new Guid(value);
				}
			}
						
			public System.String HideFromDocTypeScope
			{
				get
				{
					System.Boolean? data = entity.HideFromDocTypeScope;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.HideFromDocTypeScope = null;
					else
						entity.HideFromDocTypeScope = System.Convert.ToBoolean(value);
				}
			}
						
			public System.String ApprovalProcessMemberId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessMemberId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.ApprovalProcessMemberId = null;
					else
						entity.ApprovalProcessMemberId = new Guid(value);
				}
			}
						
			public System.String ApprovalProcessGroupId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessGroupId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.ApprovalProcessGroupId = null;
					else
						entity.ApprovalProcessGroupId = new Guid(value);
				}
			}
						
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.PacketTemplateId = null;
					else
						entity.PacketTemplateId = new Guid(value);
				}
			}
						
			public System.String DocTypeFieldExternalLookupId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldExternalLookupId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.DocTypeFieldExternalLookupId = null;
					else
						entity.DocTypeFieldExternalLookupId = new Guid(value);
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
					if(String.IsNullOrEmpty(value))
						entity.ExportDataTemplateId = null;
					else
						entity.ExportDataTemplateId = new Guid(value);
				}
			}
						
			public System.String ReportTemplateId
			{
				get
				{
					System.Guid? data = entity.ReportTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.ReportTemplateId = null;
					else
						entity.ReportTemplateId = new Guid(value);
				}
			}
						
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(String.IsNullOrEmpty(value))
						entity.IntegrationApplicationId = null;
					else
						entity.IntegrationApplicationId = new Guid(value);
				}
			}
			

			/// <summary>
			/// The owning entity, set once in the constructor and never replaced.
			/// </summary>
			private esWorkflowAction entity;
		}
		#endregion
		#endregion
		
		#region Related Entities

		#region UpToApprovalProcessByApprovalProcessId - one to many relationship
		
		/// <summary>
		/// Cache slots for related entities, one per foreign key. The matching key setter nulls a
		/// slot whenever that key changes. They are protected internal, so code elsewhere in the
		/// assembly can read or fill them.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		#endregion

		#region UpToApprovalProcessGroupByApprovalProcessGroupId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal ApprovalProcessGroup _UpToApprovalProcessGroupByApprovalProcessGroupId;
		#endregion

		#region UpToApprovalProcessMemberByApprovalProcessMemberId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal ApprovalProcessMember _UpToApprovalProcessMemberByApprovalProcessMemberId;
		#endregion

		#region UpToCatalogByCatalogId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;
		#endregion

		#region UpToCatalogByNewCatalogId - one to many relationship
		
		/// <summary>
		/// Second Catalog slot, tied to NewCatalogId rather than CatalogId.
		/// </summary>
		[CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByNewCatalogId;
		#endregion

		#region UpToDocTypeByNewDocTypeId - one to many relationship
		
		/// <summary>
		/// One of three DocType slots, each paired with a different key: NewDocTypeId,
		/// CreatingDocTypeId and DocTypeId.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByNewDocTypeId;
		#endregion

		#region UpToDocTypeByCreatingDocTypeId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByCreatingDocTypeId;
		#endregion

		#region UpToDocTypeByDocTypeId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId - one to many relationship
		
		/// <summary>
		/// Three DocTypeField slots follow, matching DocTypeFieldId, DocTypeFieldId2 and
		/// DocTypeFieldId3 in turn.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId2 - one to many relationship
		
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId2;
		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId3 - one to many relationship
		
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId3;
		#endregion

		#region UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal DocTypeFieldExternalLookup _UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId;
		#endregion

		#region UpToDocumentFolderByDocumentFolderId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal DocumentFolder _UpToDocumentFolderByDocumentFolderId;
		#endregion

		#region UpToExportDataTemplateByExportDataTemplateId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal ExportDataTemplate _UpToExportDataTemplateByExportDataTemplateId;
		#endregion

		#region UpToExternalApplicationByExternalApplicationId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal ExternalApplication _UpToExternalApplicationByExternalApplicationId;
		#endregion

		#region UpToIntegrationApplicationByIntegrationApplicationId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;
		#endregion

		#region UpToMessageTemplateByMessageTemplateId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal MessageTemplate _UpToMessageTemplateByMessageTemplateId;
		#endregion

		#region UpToPacketTemplateByPacketTemplateId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal PacketTemplate _UpToPacketTemplateByPacketTemplateId;
		#endregion

		#region UpToReportTemplateByReportTemplateId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;
		#endregion

		#region UpToUserByUserId - one to many relationship
		
		/// <summary>
		/// Two User-typed slots exist, cleared by the UserId and WorkflowRuleId setters
		/// respectively.
		/// </summary>
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		#endregion

		#region UpToUserByWorkflowRuleId - one to many relationship
		
		[CLSCompliant(false)]
		protected internal User _UpToUserByWorkflowRuleId;
		#endregion

		#endregion

		/// <summary>
		/// Left out of serialization; the str getter recreates it on first use after
		/// deserialization.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Prepares a query for this entity. It points the query's load callback at OnQueryLoaded
		/// so results fill this object. It also gives the query this entity's connection, so both
		/// use the same connection settings. Call it before running a load through the query.
		/// </summary>
		protected void InitQuery(esWorkflowActionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// Fills the entity from the returned table, then rejects a result with more than one row.
		/// The rows are already populated when the exception is thrown. Otherwise PopulateEntity's
		/// return value is passed back to the query.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);
			
			// A primary-key load gives zero or one row and passes. A filter that matches two or
			// more rows reaches this throw.
			if(this.RowCount > 1)
			{
				throw new Exception("esWorkflowAction can only hold one record of data");
			}

			return retVal;			
		}
	}
}
