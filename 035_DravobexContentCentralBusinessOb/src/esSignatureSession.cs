/*
 * Defines abstract EntitySpaces base classes for a signature session record: an entity that holds
 * one row, and a query that filters on its columns. Loading by primary key takes one of two
 * routes, chosen by SQL access type. One is a dynamic query whose loaded table comes back through
 * OnQueryLoaded; the other is a stored procedure call on the base entity. Typed properties read
 * and write row columns and raise PropertyChanged when the base setter reports a change, and two
 * of them also drop a cached related object. The str wrapper converts each column to and from
 * text, and SetProperty sends name/value pairs through either str or the typed properties.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The entity holds at most one signature session row, because OnQueryLoaded throws when a load
	/// yields more. Dynamic loads rely on a subclass overriding GetDynamicQuery, since this base
	/// returns null.
	/// </summary>
	[Serializable]
	abstract public class esSignatureSession : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Empty subclass that makes the metadata column-name constants reachable through the
		/// entity type itself.
		/// </summary>
		public class ColumnNames : SignatureSessionMetadata.ColumnNames { }
		#region Delegate and Events

		#endregion
		/// <summary>
		/// LoadByPrimaryKeyDynamic calls Where and Load on whatever this returns, so the dynamic
		/// route depends on an override supplying a query.
		/// </summary>
		virtual protected esSignatureSessionQuery GetDynamicQuery()
		{
			return null;
		}

		public esSignatureSession()
		{
		}

		/// <summary>
		/// Hands an existing DataRow to the base entity instead of starting with no row.
		/// </summary>
		public esSignatureSession(DataRow row) : base(row)
		{
		}
		#region Load Methods

		/// <summary>
		/// The route comes from the connection's configured access type: DynamicSQL builds a where
		/// clause on Id, and any other value calls the stored procedure. The bool from whichever
		/// loader runs is returned unchanged.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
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
		/// Same as the overload above, except the caller's access type is used for this call in
		/// place of the connection setting.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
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

		/// <summary>
		/// Filters on Id equal to the key and loads. When the query was prepared with InitQuery,
		/// its result table is passed to OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esSignatureSessionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// The key travels as a single parameter named Id to the procedure named by
		/// es.spLoadByPrimaryKey, and the base Load runs it as a stored procedure.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion

		#region Properties
	
		/// <summary>
		/// Nullable, so an unset column reads as null. Every typed setter below follows this
		/// pattern: OnPropertyChanged fires only when the base Set method returns true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return this.GetSystemGuid(SignatureSessionMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(SignatureSessionMetadata.ColumnNames.Id, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.Id);
				}
			}
		}		
		
		public virtual System.Guid? DocumentId
		{
			get
			{
				return this.GetSystemGuid(SignatureSessionMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				// When the key changes, the cached Document is cleared because it belonged to the
				// old key. Listeners are told that both the navigation property and the key
				// changed.
				if(base.SetSystemGuid(SignatureSessionMetadata.ColumnNames.DocumentId, value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.DocumentId);
				}
			}
		}		
		
		public virtual System.Guid? OriginatingUserId
		{
			get
			{
				return this.GetSystemGuid(SignatureSessionMetadata.ColumnNames.OriginatingUserId);
			}
			
			set
			{
				if(base.SetSystemGuid(SignatureSessionMetadata.ColumnNames.OriginatingUserId, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.OriginatingUserId);
				}
			}
		}		
		
		public virtual System.DateTime? CreatedUtc
		{
			get
			{
				return this.GetSystemDateTime(SignatureSessionMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(SignatureSessionMetadata.ColumnNames.CreatedUtc, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.CreatedUtc);
				}
			}
		}		
		
		public virtual System.Boolean? Complete
		{
			get
			{
				return this.GetSystemBoolean(SignatureSessionMetadata.ColumnNames.Complete);
			}
			
			set
			{
				if(base.SetSystemBoolean(SignatureSessionMetadata.ColumnNames.Complete, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.Complete);
				}
			}
		}		
		
		/// <summary>
		/// Stored as a plain nullable Int32 with no range check here, so zero or negative values
		/// reach the row unchanged.
		/// </summary>
		public virtual System.Int32? MinimumRequiredSignaturesPerSignatory
		{
			get
			{
				return this.GetSystemInt32(SignatureSessionMetadata.ColumnNames.MinimumRequiredSignaturesPerSignatory);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureSessionMetadata.ColumnNames.MinimumRequiredSignaturesPerSignatory, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.MinimumRequiredSignaturesPerSignatory);
				}
			}
		}		
		
		/// <summary>
		/// Held as a raw Int32; this class applies no mapping to its values.
		/// </summary>
		public virtual System.Int32? SessionPurpose
		{
			get
			{
				return this.GetSystemInt32(SignatureSessionMetadata.ColumnNames.SessionPurpose);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureSessionMetadata.ColumnNames.SessionPurpose, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.SessionPurpose);
				}
			}
		}		
		
		public virtual System.Boolean? SendDocToRecipientsWhenSigningComplete
		{
			get
			{
				return this.GetSystemBoolean(SignatureSessionMetadata.ColumnNames.SendDocToRecipientsWhenSigningComplete);
			}
			
			set
			{
				if(base.SetSystemBoolean(SignatureSessionMetadata.ColumnNames.SendDocToRecipientsWhenSigningComplete, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.SendDocToRecipientsWhenSigningComplete);
				}
			}
		}		
		
		public virtual System.String CustomRequestEmailSubject
		{
			get
			{
				return this.GetSystemString(SignatureSessionMetadata.ColumnNames.CustomRequestEmailSubject);
			}
			
			set
			{
				if(base.SetSystemString(SignatureSessionMetadata.ColumnNames.CustomRequestEmailSubject, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.CustomRequestEmailSubject);
				}
			}
		}		
		
		public virtual System.String CustomRequestEmailBody
		{
			get
			{
				return this.GetSystemString(SignatureSessionMetadata.ColumnNames.CustomRequestEmailBody);
			}
			
			set
			{
				if(base.SetSystemString(SignatureSessionMetadata.ColumnNames.CustomRequestEmailBody, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.CustomRequestEmailBody);
				}
			}
		}		
		
		public virtual System.Guid? RequestEmailMessageTemplateId
		{
			get
			{
				return this.GetSystemGuid(SignatureSessionMetadata.ColumnNames.RequestEmailMessageTemplateId);
			}
			
			set
			{
				// Same cache reset as DocumentId: a changed template key drops the cached
				// MessageTemplate and raises change events for both names.
				if(base.SetSystemGuid(SignatureSessionMetadata.ColumnNames.RequestEmailMessageTemplateId, value))
				{
					this._UpToMessageTemplateByRequestEmailMessageTemplateId = null;
					this.OnPropertyChanged("UpToMessageTemplateByRequestEmailMessageTemplateId");
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.RequestEmailMessageTemplateId);
				}
			}
		}		
		
		public virtual System.Int32? PredefinedSignatureLocationsSource
		{
			get
			{
				return this.GetSystemInt32(SignatureSessionMetadata.ColumnNames.PredefinedSignatureLocationsSource);
			}
			
			set
			{
				if(base.SetSystemInt32(SignatureSessionMetadata.ColumnNames.PredefinedSignatureLocationsSource, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.PredefinedSignatureLocationsSource);
				}
			}
		}		
		
		public virtual System.Guid? PredefinedSignatureLocationsSourceDefinitionId
		{
			get
			{
				return this.GetSystemGuid(SignatureSessionMetadata.ColumnNames.PredefinedSignatureLocationsSourceDefinitionId);
			}
			
			set
			{
				if(base.SetSystemGuid(SignatureSessionMetadata.ColumnNames.PredefinedSignatureLocationsSourceDefinitionId, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.PredefinedSignatureLocationsSourceDefinitionId);
				}
			}
		}		
		
		/// <summary>
		/// Stored as plain text; no URL check happens in this class.
		/// </summary>
		public virtual System.String ServerUrl
		{
			get
			{
				return this.GetSystemString(SignatureSessionMetadata.ColumnNames.ServerUrl);
			}
			
			set
			{
				if(base.SetSystemString(SignatureSessionMetadata.ColumnNames.ServerUrl, value))
				{
					this.OnPropertyChanged(SignatureSessionMetadata.PropertyNames.ServerUrl);
				}
			}
		}		
		#endregion
		
		#region String Properties

		/// <summary>
		/// Created on first use and then reused. The backing field is not serialized, so after
		/// deserialization it is rebuilt on the next access.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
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
		/// A text view over the entity. Each getter returns String.Empty for null and the converted
		/// value otherwise. Each setter turns null or empty text into null and otherwise parses the
		/// text and assigns the typed property, so change events and cache clearing still happen.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esSignatureSession entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Id reads as an empty string. A set Guid reads in its default
					// hyphenated form of 32 hex digits.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null and empty text both clear the column.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						System.Guid tmpValue;
						// The Guid constructor throws FormatException for text it cannot parse as
						// a Guid, and the property keeps its old value.
						tmpValue = new System.Guid(value);
						entity.Id = tmpValue;
					}
				}
			}
		
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocumentId = null;
					else
					{
						System.Guid tmpValue;
						tmpValue = new System.Guid(value);
						entity.DocumentId = tmpValue;
					}
				}
			}
		
			public System.String OriginatingUserId
			{
				get
				{
					System.Guid? data = entity.OriginatingUserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.OriginatingUserId = null;
					else
					{
						System.Guid tmpValue;
						tmpValue = new System.Guid(value);
						entity.OriginatingUserId = tmpValue;
					}
				}
			}
		
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// Convert.ToString on a DateTime formats with the current culture, and
					// Convert.ToDateTime in the setter parses with it too. A text round trip
					// therefore depends on the thread's culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CreatedUtc = null;
					else
					{
						System.DateTime tmpValue;						
						tmpValue = System.Convert.ToDateTime(value);
						entity.CreatedUtc = tmpValue;
					}
				}
			}
		
			public System.String Complete
			{
				get
				{
					System.Boolean? data = entity.Complete;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Complete = null;
					else
					{
						System.Boolean tmpValue;						
						// Convert.ToBoolean on text accepts "True" or "false" in any letter case.
						// Text such as "1" or "yes" throws FormatException.
						tmpValue = System.Convert.ToBoolean(value);
						entity.Complete = tmpValue;
					}
				}
			}
		
			public System.String MinimumRequiredSignaturesPerSignatory
			{
				get
				{
					System.Int32? data = entity.MinimumRequiredSignaturesPerSignatory;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.MinimumRequiredSignaturesPerSignatory = null;
					else
					{
						System.Int32 tmpValue;						
						// Convert.ToInt32 turns "42" into 42. "4.5" throws FormatException, and
						// "3000000000" throws OverflowException because it exceeds Int32.MaxValue.
						tmpValue = System.Convert.ToInt32(value);
						entity.MinimumRequiredSignaturesPerSignatory = tmpValue;
					}
				}
			}
		
			public System.String SessionPurpose
			{
				get
				{
					System.Int32? data = entity.SessionPurpose;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SessionPurpose = null;
					else
					{
						System.Int32 tmpValue;						
						tmpValue = System.Convert.ToInt32(value);
						entity.SessionPurpose = tmpValue;
					}
				}
			}
		
			public System.String SendDocToRecipientsWhenSigningComplete
			{
				get
				{
					System.Boolean? data = entity.SendDocToRecipientsWhenSigningComplete;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.SendDocToRecipientsWhenSigningComplete = null;
					else
					{
						System.Boolean tmpValue;						
						tmpValue = System.Convert.ToBoolean(value);
						entity.SendDocToRecipientsWhenSigningComplete = tmpValue;
					}
				}
			}
		
			public System.String CustomRequestEmailSubject
			{
				get
				{
					System.String data = entity.CustomRequestEmailSubject;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty subject is stored as null. Reading it back through str gives
					// String.Empty, but the typed property returns null.
					if (value == null || value.Length == 0)
						entity.CustomRequestEmailSubject = null;
					else
					{
						System.String tmpValue;						
						// Convert.ToString of a string returns the same text, so the value passes
						// through unchanged.
						tmpValue = System.Convert.ToString(value);
						entity.CustomRequestEmailSubject = tmpValue;
					}
				}
			}
		
			public System.String CustomRequestEmailBody
			{
				get
				{
					System.String data = entity.CustomRequestEmailBody;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.CustomRequestEmailBody = null;
					else
					{
						System.String tmpValue;						
						tmpValue = System.Convert.ToString(value);
						entity.CustomRequestEmailBody = tmpValue;
					}
				}
			}
		
			public System.String RequestEmailMessageTemplateId
			{
				get
				{
					System.Guid? data = entity.RequestEmailMessageTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.RequestEmailMessageTemplateId = null;
					else
					{
						System.Guid tmpValue;
						tmpValue = new System.Guid(value);
						entity.RequestEmailMessageTemplateId = tmpValue;
					}
				}
			}
		
			public System.String PredefinedSignatureLocationsSource
			{
				get
				{
					System.Int32? data = entity.PredefinedSignatureLocationsSource;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.PredefinedSignatureLocationsSource = null;
					else
					{
						System.Int32 tmpValue;						
						tmpValue = System.Convert.ToInt32(value);
						entity.PredefinedSignatureLocationsSource = tmpValue;
					}
				}
			}
		
			public System.String PredefinedSignatureLocationsSourceDefinitionId
			{
				get
				{
					System.Guid? data = entity.PredefinedSignatureLocationsSourceDefinitionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.PredefinedSignatureLocationsSourceDefinitionId = null;
					else
					{
						System.Guid tmpValue;
						tmpValue = new System.Guid(value);
						entity.PredefinedSignatureLocationsSourceDefinitionId = tmpValue;
					}
				}
			}
		
			public System.String ServerUrl
			{
				get
				{
					System.String data = entity.ServerUrl;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ServerUrl = null;
					else
					{
						System.String tmpValue;						
						tmpValue = System.Convert.ToString(value);
						entity.ServerUrl = tmpValue;
					}
				}
			}
			

			/// <summary>
			/// The wrapped entity. Every accessor reads and writes through it, so this view holds
			/// no values of its own.
			/// </summary>
			private esSignatureSession entity;
		}

		/// <summary>
		/// Excluded from serialization; the str getter recreates it when it is needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		#region Source Foreign Key Navigate Properties

		/// <summary>
		/// Cached Document for DocumentId, reset to null by that setter whenever the key changes.
		/// It is marked non-CLS-compliant because a visible member name starts with an underscore.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Document _UpToDocumentByDocumentId;
		/// <summary>
		/// Cached MessageTemplate for RequestEmailMessageTemplateId, reset by that setter when the
		/// key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected MessageTemplate _UpToMessageTemplateByRequestEmailMessageTemplateId;
		#endregion
		
		#region IInity Members

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Applying NonSerialized to the event's backing field keeps subscribers out of
		/// serialization, so a deserialized entity starts with no listeners.
		/// </summary>
		[field:NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if(this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
		#endregion

		#region esIEntity Refactor
		/// <summary>
		/// Applies the entries in the dictionary's key order. A key that is not a string fails the
		/// cast. A name SetProperty cannot place throws, but entries already applied stay set.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Starts a new row first if none exists. Names with property metadata take the typed
		/// route, names that exist only as row columns are written raw, and any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (base.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null also takes this branch, so (string)null reaches the str setter and clears
				// the column. Example: SetProperty("Complete", "True") calls str.Complete,
				// Convert.ToBoolean gives true, and the Complete setter stores it.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "Id": this.str.Id = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "OriginatingUserId": this.str.OriginatingUserId = (string)value; break;							
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;							
						case "Complete": this.str.Complete = (string)value; break;							
						case "MinimumRequiredSignaturesPerSignatory": this.str.MinimumRequiredSignaturesPerSignatory = (string)value; break;							
						case "SessionPurpose": this.str.SessionPurpose = (string)value; break;							
						case "SendDocToRecipientsWhenSigningComplete": this.str.SendDocToRecipientsWhenSigningComplete = (string)value; break;							
						case "CustomRequestEmailSubject": this.str.CustomRequestEmailSubject = (string)value; break;							
						case "CustomRequestEmailBody": this.str.CustomRequestEmailBody = (string)value; break;							
						case "RequestEmailMessageTemplateId": this.str.RequestEmailMessageTemplateId = (string)value; break;							
						case "PredefinedSignatureLocationsSource": this.str.PredefinedSignatureLocationsSource = (string)value; break;							
						case "PredefinedSignatureLocationsSourceDefinitionId": this.str.PredefinedSignatureLocationsSourceDefinitionId = (string)value; break;							
						case "ServerUrl": this.str.ServerUrl = (string)value; break;							
						default:
							break;
					}
				}
				else
				{
					// Type checks compare full type names, so only the exact type passes.
					// SetProperty("SessionPurpose", 3L) sees System.Int64, matches no condition,
					// and changes nothing without raising an error. The three string columns have
					// no case here, so non-string values for them are ignored.
					switch (name)
					{				
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						case "OriginatingUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.OriginatingUserId = (System.Guid?)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
						case "Complete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Complete = (System.Boolean?)value;
							break;
						case "MinimumRequiredSignaturesPerSignatory":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.MinimumRequiredSignaturesPerSignatory = (System.Int32?)value;
							break;
						case "SessionPurpose":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.SessionPurpose = (System.Int32?)value;
							break;
						case "SendDocToRecipientsWhenSigningComplete":
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.SendDocToRecipientsWhenSigningComplete = (System.Boolean?)value;
							break;
						case "RequestEmailMessageTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.RequestEmailMessageTemplateId = (System.Guid?)value;
							break;
						case "PredefinedSignatureLocationsSource":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.PredefinedSignatureLocationsSource = (System.Int32?)value;
							break;
						case "PredefinedSignatureLocationsSourceDefinitionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PredefinedSignatureLocationsSourceDefinitionId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Set the value even though we don't have strongly typed property for this 'Custom' property
				this.Row[name] = value;
			}
			else
			{
				// Reached only when the name has no property metadata and no matching column in
				// the row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		#endregion

		/// <summary>
		/// Connects a query to this entity: its loaded table goes to OnQueryLoaded, and it runs on
		/// the entity's own connection.
		/// </summary>
		protected void InitQuery(esSignatureSessionQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// DebuggerNonUserCode makes the debugger treat this method as non-user code, so Just My
		/// Code steps over it.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated from the table before the row count is checked, so the
			// exception below is raised after population.
			bool val = base.PopulateEntity(table);

			// Example: a where clause that matches two rows gives RowCount 2 and throws. Zero or
			// one row returns PopulateEntity's result.
			if (this.RowCount > 1)
			{
				throw new Exception("esSignatureSession can only hold one record of data");
			}

			return val;
		}
	}

	/// <summary>
	/// Column handles for building dynamic queries against the signature session table.
	/// </summary>
	[Serializable]
	abstract public class esSignatureSessionQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the table metadata this query uses, taken from SignatureSessionMetadata.Meta().
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return SignatureSessionMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Each access returns a new esQueryItem tagged with the column name and its system type.
		/// That is how query.Id == id in LoadByPrimaryKeyDynamic builds a comparison on this
		/// column.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem OriginatingUserId
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.OriginatingUserId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem Complete
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.Complete, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem MinimumRequiredSignaturesPerSignatory
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.MinimumRequiredSignaturesPerSignatory, esSystemType.Int32);
			}
		} 
		
		public esQueryItem SessionPurpose
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.SessionPurpose, esSystemType.Int32);
			}
		} 
		
		public esQueryItem SendDocToRecipientsWhenSigningComplete
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.SendDocToRecipientsWhenSigningComplete, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem CustomRequestEmailSubject
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.CustomRequestEmailSubject, esSystemType.String);
			}
		} 
		
		public esQueryItem CustomRequestEmailBody
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.CustomRequestEmailBody, esSystemType.String);
			}
		} 
		
		public esQueryItem RequestEmailMessageTemplateId
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.RequestEmailMessageTemplateId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem PredefinedSignatureLocationsSource
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.PredefinedSignatureLocationsSource, esSystemType.Int32);
			}
		} 
		
		public esQueryItem PredefinedSignatureLocationsSourceDefinitionId
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.PredefinedSignatureLocationsSourceDefinitionId, esSystemType.Guid);
			}
		} 
		
		/// <summary>
		/// As with every handle here, the system type matches the entity's typed property, String
		/// in this case.
		/// </summary>
		public esQueryItem ServerUrl
		{
			get
			{
				return new esQueryItem(this, SignatureSessionMetadata.ColumnNames.ServerUrl, esSystemType.String);
			}
		} 
		
	}
}
