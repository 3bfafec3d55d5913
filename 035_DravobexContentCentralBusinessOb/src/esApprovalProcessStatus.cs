/*
 * Base entity for one ApprovalProcessStatus row, built on esEntity. Typed properties read and
 * write the row through base getters and setters, and raise PropertyChanged only when a setter
 * returns true. When a foreign key changes, its cached parent object is cleared. SetProperty
 * routes loosely typed values either through the esStrings wrapper, which parses text, or straight
 * into the typed properties. Loading by primary key uses either a dynamic query from
 * GetDynamicQuery, whose results come back through OnQueryLoaded, or the stored procedure named in
 * es.spLoadByPrimaryKey.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using EntitySpaces;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessStatus : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Repeats the metadata column name constants, OrderByApprovalProcessStatus included, under
		/// the entity type.
		/// </summary>
		public class ColumnNames : ApprovalProcessStatusMetadata.ColumnNames { }
		#region Virtual Query Methods

		/// <summary>
		/// Returns null here, so a subclass must override it for the DynamicSQL load path. Without
		/// an override, LoadByPrimaryKeyDynamic fails with a NullReferenceException at query.Where.
		/// </summary>
		virtual protected esApprovalProcessStatusQuery GetDynamicQuery
		(
		)
		{
			return null;
		}

		#endregion

		/// <summary>
		/// Cached parent objects. The ApprovalProcessId and DocumentId setters set them to null
		/// when the key value changes, so a parent loaded for the old key is not reused.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		[System.CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		/// <summary>
		/// Created lazily by str. Because it is NonSerialized, it is null after deserialization,
		/// and str then builds a new wrapper.
		/// </summary>
		[NonSerialized]
		private esApprovalProcessStatus.esStrings esstrings;
	
		public esApprovalProcessStatus()
		{
		}

		public esApprovalProcessStatus(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL builds a query, and
		/// any other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);

		}

		/// <summary>
		/// Makes the same choice, but from the access type the caller passes instead of the
		/// connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		#endregion

		/// <summary>
		/// Filters on Id alone. The result reaches this entity only if the query's load delegate
		/// points at OnQueryLoaded, which InitQuery sets up.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esApprovalProcessStatusQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as a parameter named "Id" to the procedure named by
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when there are no subscribers.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		#region esQueryItem

		/// <summary>
		/// Applies the entries through SetProperty in the dictionary's enumeration order. If one
		/// name is unknown, SetProperty throws and the keys applied before it stay applied.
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
            // Adds a new row first if the entity has none, so setting values on an empty entity
            // creates its row.
            if (this.Row == null) this.AddNew();


            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // Null also takes this branch. The string setters turn null and "" into null, so
                // passing null clears any known property; a GUID in text form for "Id" goes
                // through new Guid(text).
                if (value == null || value.GetType().ToString() == "System.String")
                {
		            switch (name)
		            {
                        case "Id": this.str.Id = (string)value; break;
                        case "ApprovalProcessId": this.str.ApprovalProcessId = (string)value; break;
                        case "ApprovalProcessMemberId": this.str.ApprovalProcessMemberId = (string)value; break;
                        case "DocumentId": this.str.DocumentId = (string)value; break;
                        case "StatusType": this.str.StatusType = (string)value; break;
                        case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
                    }
                }
                else
                {
		            // The runtime type name must match exactly. A boxed Guid for Id is assigned,
		            // but a value of another type, such as an int, is dropped without error.
		            // StatusType has no case here, so only strings or null can set it.
		            switch (name)
		            {
                        case "Id":
				            if (value == null || value.GetType().ToString() == "System.Guid")
					            this.Id = (System.Nullable<System.Guid>)value;
				            break;
                        case "ApprovalProcessId":
				            if (value == null || value.GetType().ToString() == "System.Guid")
					            this.ApprovalProcessId = (System.Nullable<System.Guid>)value;
				            break;
                        case "ApprovalProcessMemberId":
				            if (value == null || value.GetType().ToString() == "System.Guid")
					            this.ApprovalProcessMemberId = (System.Nullable<System.Guid>)value;
				            break;
                        case "DocumentId":
				            if (value == null || value.GetType().ToString() == "System.Guid")
					            this.DocumentId = (System.Nullable<System.Guid>)value;
				            break;
                        case "CreatedUtc":
				            if (value == null || value.GetType().ToString() == "System.DateTime")
					            this.CreatedUtc = (System.Nullable<System.DateTime>)value;
				            break;
			            default:
				            break;
		            }
                }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // The name is a column of the DataTable but not a metadata property. The value is
                // stored as given, with no conversion.
                this.Row[name] = value;
            }
            else
            {
                // Throws when the name is neither a metadata property nor a column of the row's
                // table.
                throw new Exception("SetProperty Error: '" + name + "' not found");            
            }
        }

		#endregion

		#region Properties

		public virtual System.Nullable<System.Guid> Id
        {
            get
            {
                return base.GetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.Id);
            }
            
            set
            {
                // Raises PropertyChanged only when SetSystemGuid returns true. The other setters
                // follow the same pattern.
                if (base.SetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.Id, value))
				{
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
            }
        }
		
		public virtual System.Nullable<System.Guid> ApprovalProcessId
        {
            get
            {
                return base.GetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId);
            }
            
            set
            {
                // When the key changes, the cached ApprovalProcess is dropped. Listeners are told
                // about UpToApprovalProcessByApprovalProcessId before ApprovalProcessId itself.
                if (base.SetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId, value))
				{
					this._UpToApprovalProcessByApprovalProcessId = null;
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessId"));
				}
            }
        }
		
		public virtual System.Nullable<System.Guid> ApprovalProcessMemberId
        {
            get
            {
                return base.GetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessMemberId);
            }
            
            set
            {
                if (base.SetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessMemberId, value))
				{
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessMemberId"));
				}
            }
        }
		
		public virtual System.Nullable<System.Guid> DocumentId
        {
            get
            {
                return base.GetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.DocumentId);
            }
            
            set
            {
                // Same pattern for the cached Document and UpToDocumentByDocumentId.
                if (base.SetSystemGuid(ApprovalProcessStatusMetadata.ColumnNames.DocumentId, value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocumentId"));
				}
            }
        }
		
		public virtual System.String StatusType
        {
            get
            {
                return base.GetSystemString(ApprovalProcessStatusMetadata.ColumnNames.StatusType);
            }
            
            set
            {
                if (base.SetSystemString(ApprovalProcessStatusMetadata.ColumnNames.StatusType, value))
				{
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("StatusType"));
				}
            }
        }
		
		public virtual System.Nullable<System.DateTime> CreatedUtc
        {
            get
            {
                return base.GetSystemDateTime(ApprovalProcessStatusMetadata.ColumnNames.CreatedUtc);
            }
            
            set
            {
                if (base.SetSystemDateTime(ApprovalProcessStatusMetadata.ColumnNames.CreatedUtc, value))
				{
					if(this.PropertyChanged != null)
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
				}
            }
        }
		
		#endregion

		#region String Properties

		/// <summary>
		/// Hidden from property browsers by Browsable(false). It returns one cached wrapper per
		/// entity.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esApprovalProcessStatus.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esApprovalProcessStatus.esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// String view of the entity. Getters return "" for null and the Convert.ToString text
		/// otherwise; setters store null for null or "", and parse any other text.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esApprovalProcessStatus entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// A Guid is rendered in its default form of 32 hex digits in 8-4-4-4-12
					// groups, which new Guid accepts back in the setter.
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
					{
						// new Guid throws FormatException for text that is not a GUID, and the
						// entity is left unchanged.
						entity.Id = new System.Guid(value);
					}
				}
			}
				
			public System.String ApprovalProcessId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessId;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalProcessId = null;
					else 
					{
						entity.ApprovalProcessId = new System.Guid(value);
					}
				}
			}
				
			public System.String ApprovalProcessMemberId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessMemberId;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalProcessMemberId = null;
					else 
					{
						entity.ApprovalProcessMemberId = new System.Guid(value);
					}
				}
			}
				
			public System.String DocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocumentId;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.DocumentId = null;
					else 
					{
						entity.DocumentId = new System.Guid(value);
					}
				}
			}
				
			public System.String StatusType
			{
				get
				{
					System.String data = entity.StatusType;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					// An empty string is stored as null, so "" and null cannot be told apart
					// through this wrapper.
					if(value == null || value.Length == 0) 
						entity.StatusType = null;
					else 
					{
						entity.StatusType = Convert.ToString(value);
					}
				}
			}
				
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					// Uses the current culture, as does Convert.ToDateTime in the setter. Text
					// written under one culture may fail to parse, or parse differently, under
					// another.
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0) 
						entity.CreatedUtc = null;
					else 
					{
						entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}
			

			private esApprovalProcessStatus entity;
		}
		#endregion

		#region Query Logic
		/// <summary>
		/// Points the query's load delegate at this entity and gives the query the same connection,
		/// so query.Load() fills this entity.
		/// </summary>
		protected void InitQuery(esApprovalProcessStatusQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			if(this.RowCount > 1)
			{
				throw new Exception("esApprovalProcessStatus can only hold one record of data");
			}
			return val;
		}
		#endregion
	}
}
