/*
 * Abstract base for a single workflow-trigger record held in an EntitySpaces row. Its typed
 * nullable properties read and write the row's columns and raise PropertyChanged when the base
 * setter reports true; foreign-key properties also drop their cached related object. The nested
 * esStrings view converts each column to and from text. SetProperty routes string or null values
 * through that view, while other values must match the column's type exactly. Loading by primary
 * key runs either a dynamic query or the stored procedure named in the metadata, and OnQueryLoaded
 * rejects a result with more than one row.
 */
using System;
using System.ComponentModel;
using System.Collections;

using System.Data;
using System.Data.Common;
using System.Xml;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowTrigger : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached related objects reached through the foreign-key columns; each is set to null when
		/// its key property reports a change, so the cache never stays paired with a key it no
		/// longer matches.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		[CLSCompliant(false)]
		protected internal ApprovalProcessGroup _UpToApprovalProcessGroupByApprovalProcessGroupId;
		[CLSCompliant(false)]
		protected internal ApprovalProcessMember _UpToApprovalProcessMemberByApprovalProcessMemberId;
		[CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		[CLSCompliant(false)]
		protected internal PacketTemplate _UpToPacketTemplateByPacketTemplateId;
		
        /// <summary>
        /// Virtual hook used by the dynamic-SQL load path; this version returns null, so that path
        /// needs a derived type to supply the query.
        /// </summary>
        virtual protected esWorkflowTriggerQuery GetDynamicQuery()
        {
            return null;
        }
		
		public esWorkflowTrigger()
		{
		}
	
		public esWorkflowTrigger(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey
		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL filters a query on
		/// Id, and any other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice, but the caller names the access type instead of taking it from the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Id is the only filter; the result is whatever query.Load reports.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esWorkflowTriggerQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The parameter is named "Id", so the procedure named by es.spLoadByPrimaryKey has to
			// take a parameter of that name.
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region Properties

	
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Applies each key in turn through SetProperty, so an unknown key throws partway and the
		/// keys before it stay applied. A key that is not a string throws InvalidCastException in
		/// the foreach.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);			
			}
		}


		#endregion
		
		#region Override SetProperty And Try/Catch
		public override void SetProperty(string name, object value)
		{
			// A fresh entity with no row gets one first, so setting any property starts a new
			// record.
			if (this.Row == null) this.AddNew();

			// Names known to the metadata are converted below; other names fall through to raw row
			// access or an exception.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings both take the text route. Null clears the column through
				// esStrings, and "7" for ProcessStartDay is parsed by Convert.ToInt32 into 7.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{ 
						case "Id": this.str.Id = (string)value; break; 
						case "Type": this.str.Type = (string)value; break; 
						case "SubType": this.str.SubType = (string)value; break; 
						case "IsScheduled": this.str.IsScheduled = (string)value; break; 
						case "DisableUIEdit": this.str.DisableUIEdit = (string)value; break; 
						case "ProcessInterval": this.str.ProcessInterval = (string)value; break; 
						case "ProcessStartDay": this.str.ProcessStartDay = (string)value; break; 
						case "ProcessStartHour": this.str.ProcessStartHour = (string)value; break; 
						case "ProcessStartMinute": this.str.ProcessStartMinute = (string)value; break; 
						case "Xml": this.str.Xml = (string)value; break; 
						case "CatalogId": this.str.CatalogId = (string)value; break; 
						case "DocTypeId": this.str.DocTypeId = (string)value; break; 
						case "ApprovalProcessId": this.str.ApprovalProcessId = (string)value; break; 
						case "ApprovalProcessMemberId": this.str.ApprovalProcessMemberId = (string)value; break; 
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break; 
						case "Name": this.str.Name = (string)value; break; 
						case "Description": this.str.Description = (string)value; break; 
						case "ApprovalProcessGroupId": this.str.ApprovalProcessGroupId = (string)value; break; 
						case "PacketTemplateId": this.str.PacketTemplateId = (string)value; break; 
					}
				}
				else
				{
					// Non-string values are accepted only when the runtime type name matches
					// exactly. A boxed long for ProcessStartDay gives "System.Int64", so no case
					// assigns it and the call returns with no change and no error. Non-string
					// values for text columns such as Name reach default and are also ignored.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "IsScheduled":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.IsScheduled = (System.Boolean?)value;
							break;
						case "DisableUIEdit":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.DisableUIEdit = (System.Boolean?)value;
							break;
						case "ProcessStartDay":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ProcessStartDay = (System.Int32?)value;
							break;
						case "ProcessStartHour":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ProcessStartHour = (System.Int32?)value;
							break;
						case "ProcessStartMinute":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ProcessStartMinute = (System.Int32?)value;
							break;
						case "CatalogId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Guid?)value;
							break;
						case "DocTypeId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						case "ApprovalProcessId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessId = (System.Guid?)value;
							break;
						case "ApprovalProcessMemberId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessMemberId = (System.Guid?)value;
							break;
						case "DocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;
						case "ApprovalProcessGroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessGroupId = (System.Guid?)value;
							break;
						case "PacketTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns in the row's table but not in the metadata are written as raw objects,
				// with no conversion and no change event.
				this.Row[name] = value;
			}
			else
			{
				// Reached when neither the metadata nor the row's table knows the name.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion

		
		/// <summary>
		/// Every typed property follows this shape: read through the matching base getter, and
		/// raise PropertyChanged only when the base setter returns true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		
		public virtual System.String Type
		{
			get
			{
				return base.GetSystemString(WorkflowTriggerMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowTriggerMetadata.ColumnNames.Type, value))
				{
					OnPropertyChanged("Type");
				}
			}
		}
		
		public virtual System.String SubType
		{
			get
			{
				return base.GetSystemString(WorkflowTriggerMetadata.ColumnNames.SubType);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowTriggerMetadata.ColumnNames.SubType, value))
				{
					OnPropertyChanged("SubType");
				}
			}
		}
		
		/// <summary>
		/// Nullable flag: null is a third state distinct from false, and esStrings shows it as an
		/// empty string.
		/// </summary>
		public virtual System.Boolean? IsScheduled
		{
			get
			{
				return base.GetSystemBoolean(WorkflowTriggerMetadata.ColumnNames.IsScheduled);
			}
			
			set
			{
				if(base.SetSystemBoolean(WorkflowTriggerMetadata.ColumnNames.IsScheduled, value))
				{
					OnPropertyChanged("IsScheduled");
				}
			}
		}
		
		public virtual System.Boolean? DisableUIEdit
		{
			get
			{
				return base.GetSystemBoolean(WorkflowTriggerMetadata.ColumnNames.DisableUIEdit);
			}
			
			set
			{
				if(base.SetSystemBoolean(WorkflowTriggerMetadata.ColumnNames.DisableUIEdit, value))
				{
					OnPropertyChanged("DisableUIEdit");
				}
			}
		}
		
		/// <summary>
		/// Held as free text, unlike the numeric start day, hour and minute; nothing in this class
		/// checks its content or the numeric ranges.
		/// </summary>
		public virtual System.String ProcessInterval
		{
			get
			{
				return base.GetSystemString(WorkflowTriggerMetadata.ColumnNames.ProcessInterval);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowTriggerMetadata.ColumnNames.ProcessInterval, value))
				{
					OnPropertyChanged("ProcessInterval");
				}
			}
		}
		
		public virtual System.Int32? ProcessStartDay
		{
			get
			{
				return base.GetSystemInt32(WorkflowTriggerMetadata.ColumnNames.ProcessStartDay);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowTriggerMetadata.ColumnNames.ProcessStartDay, value))
				{
					OnPropertyChanged("ProcessStartDay");
				}
			}
		}
		
		public virtual System.Int32? ProcessStartHour
		{
			get
			{
				return base.GetSystemInt32(WorkflowTriggerMetadata.ColumnNames.ProcessStartHour);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowTriggerMetadata.ColumnNames.ProcessStartHour, value))
				{
					OnPropertyChanged("ProcessStartHour");
				}
			}
		}
		
		public virtual System.Int32? ProcessStartMinute
		{
			get
			{
				return base.GetSystemInt32(WorkflowTriggerMetadata.ColumnNames.ProcessStartMinute);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowTriggerMetadata.ColumnNames.ProcessStartMinute, value))
				{
					OnPropertyChanged("ProcessStartMinute");
				}
			}
		}
		
		public virtual System.String Xml
		{
			get
			{
				return base.GetSystemString(WorkflowTriggerMetadata.ColumnNames.Xml);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowTriggerMetadata.ColumnNames.Xml, value))
				{
					OnPropertyChanged("Xml");
				}
			}
		}
		
		/// <summary>
		/// Foreign-key setters share this pattern. After the base setter reports true, the cached
		/// Catalog is cleared, then notifications go out for the navigation name and then the key.
		/// </summary>
		public virtual System.Guid? CatalogId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.CatalogId, value))
				{
					if (_UpToCatalogByCatalogId != null)
					{
						_UpToCatalogByCatalogId = null;
					}
					this.OnPropertyChanged("UpToCatalogByCatalogId");
					OnPropertyChanged("CatalogId");
				}
			}
		}
		
		public virtual System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.DocTypeId, value))
				{
					if (_UpToDocTypeByDocTypeId != null)
					{
						_UpToDocTypeByDocTypeId = null;
					}
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		public virtual System.Guid? ApprovalProcessId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessId, value))
				{
					if (_UpToApprovalProcessByApprovalProcessId != null)
					{
						_UpToApprovalProcessByApprovalProcessId = null;
					}
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
					OnPropertyChanged("ApprovalProcessId");
				}
			}
		}
		
		public virtual System.Guid? ApprovalProcessMemberId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessMemberId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessMemberId, value))
				{
					if (_UpToApprovalProcessMemberByApprovalProcessMemberId != null)
					{
						_UpToApprovalProcessMemberByApprovalProcessMemberId = null;
					}
					this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
					OnPropertyChanged("ApprovalProcessMemberId");
				}
			}
		}
		
		public virtual System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.DocTypeFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.DocTypeFieldId, value))
				{
					if (_UpToDocTypeFieldByDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByDocTypeFieldId = null;
					}
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged("DocTypeFieldId");
				}
			}
		}
		
		public virtual System.String Name
		{
			get
			{
				return base.GetSystemString(WorkflowTriggerMetadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowTriggerMetadata.ColumnNames.Name, value))
				{
					OnPropertyChanged("Name");
				}
			}
		}
		
		public virtual System.String Description
		{
			get
			{
				return base.GetSystemString(WorkflowTriggerMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowTriggerMetadata.ColumnNames.Description, value))
				{
					OnPropertyChanged("Description");
				}
			}
		}
		
		public virtual System.Guid? ApprovalProcessGroupId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessGroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessGroupId, value))
				{
					if (_UpToApprovalProcessGroupByApprovalProcessGroupId != null)
					{
						_UpToApprovalProcessGroupByApprovalProcessGroupId = null;
					}
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
					OnPropertyChanged("ApprovalProcessGroupId");
				}
			}
		}
		
		public virtual System.Guid? PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid(WorkflowTriggerMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowTriggerMetadata.ColumnNames.PacketTemplateId, value))
				{
					if (_UpToPacketTemplateByPacketTemplateId != null)
					{
						_UpToPacketTemplateByPacketTemplateId = null;
					}
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
					OnPropertyChanged("PacketTemplateId");
				}
			}
		}
		
		/// <summary>
		/// Hidden from property browsers; created on first access and reused after that, with
		/// esstrings as the backing field.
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
		/// Text view of the owning entity. Getters turn null into an empty string, and setters turn
		/// null or an empty string into null, so an unset column stays unset through a round trip.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			/// <summary>
			/// Every read and write goes to the wrapped entity's typed properties, so change events
			/// and foreign-key cache clearing still apply.
			/// </summary>
			public esStrings(esWorkflowTrigger entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on a Guid gives the hyphenated 36-character form, which new
					// Guid accepts back in the setter.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// new Guid throws FormatException for text that is not a recognised GUID
					// format, and SetProperty lets that exception pass to its caller.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.Type = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String SubType
			{
				get
				{
					System.String data = entity.SubType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.SubType = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String IsScheduled
			{
				get
				{
					System.Boolean? data = entity.IsScheduled;
					// Produces "True" or "False", which Convert.ToBoolean reads back without
					// regard to case.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts only "True" or "False" in any case, with
					// surrounding white space allowed; text such as "1" or "yes" throws
					// FormatException.
					entity.IsScheduled = value == null || value.Length == 0 ? (System.Boolean?)null : System.Convert.ToBoolean(value);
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
					entity.DisableUIEdit = value == null || value.Length == 0 ? (System.Boolean?)null : System.Convert.ToBoolean(value);
				}
			}
			
			public System.String ProcessInterval
			{
				get
				{
					System.String data = entity.ProcessInterval;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ProcessInterval = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			public System.String ProcessStartDay
			{
				get
				{
					System.Int32? data = entity.ProcessStartDay;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 parses with the current culture. Non-numeric text throws
					// FormatException, and numbers outside the Int32 range throw
					// OverflowException.
					entity.ProcessStartDay = value == null || value.Length == 0 ? (System.Int32?)null : System.Convert.ToInt32(value);
				}
			}
			
			public System.String ProcessStartHour
			{
				get
				{
					System.Int32? data = entity.ProcessStartHour;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ProcessStartHour = value == null || value.Length == 0 ? (System.Int32?)null : System.Convert.ToInt32(value);
				}
			}
			
			public System.String ProcessStartMinute
			{
				get
				{
					System.Int32? data = entity.ProcessStartMinute;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.ProcessStartMinute = value == null || value.Length == 0 ? (System.Int32?)null : System.Convert.ToInt32(value);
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
					entity.Xml = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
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
					entity.CatalogId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.DocTypeId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.ApprovalProcessId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.ApprovalProcessMemberId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.DocTypeFieldId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.Name = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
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
					entity.Description = value == null || value.Length == 0 ? (System.String)null : System.Convert.ToString(value);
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
					entity.ApprovalProcessGroupId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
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
					entity.PacketTemplateId = value == null || value.Length == 0 ? (System.Guid?)null : new System.Guid(value);
				}
			}
	
	     	/// <summary>
	     	/// Set once by the constructor and not reassigned in this class.
	     	/// </summary>
	     	private esWorkflowTrigger entity;
		}

		/// <summary>
		/// Left out of serialization; after deserialization it is null, so the str getter rebuilds
		/// it on first use.
		/// </summary>
		[NonSerialized]
		private	esStrings			esstrings;

		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives the query this entity's
		/// connection, so the loaded table fills this object.
		/// </summary>
		protected void InitQuery(esWorkflowTriggerQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row count is checked only after PopulateEntity. A table of two rows throws
			// instead of returning, while zero or one row returns PopulateEntity's result.
			bool result = base.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowTrigger can only hold one record of data");
			}

			return result;
		}
		#endregion
	}
}
