/*
 * Holds one QCard row as an entity and exposes each column as a typed nullable property whose
 * setter raises PropertyChanged only when the base setter returns true. Loading by primary key
 * goes either through a dynamic query obtained from GetDynamicQuery or through a stored procedure,
 * depending on the access type. SetProperties and SetProperty take untyped values: nulls and
 * strings go through the str wrapper, which parses text, while other values are assigned only when
 * their runtime type matches the column. Setters of the UserId, DocumentId and DocTypeId keys drop
 * the cached related object and notify listeners about it. InitQuery wires a query's load callback
 * to OnQueryLoaded, which fills this entity and rejects results with more than one row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract entity for a single QCard record; a derived class has to supply a real query from
	/// GetDynamicQuery for the dynamic-SQL load path to work.
	/// </summary>
	[Serializable]
	abstract public class esQCard : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result with no null
		/// check, so dynamic loading needs an override that returns a query.
		/// </summary>
		virtual protected esQCardQuery GetDynamicQuery()
		{
			return null;
		}

		public esQCard()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of loading one.
		/// </summary>
		public esQCard(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// The connection's SqlAccessType picks the path: DynamicSQL uses a built query, and every
		/// other value falls through to the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int32 id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller's sqlAccessType decides and the
		/// connection setting is ignored for this call.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Int32 id)
		{
			// The query comes from the overridable factory, so its connection and load callback
			// are whatever the derived class set up, for example through InitQuery.
			esQCardQuery query = this.GetDynamicQuery();
			// Filters on the Id column only; a result with more than one row is rejected later in
			// OnQueryLoaded.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 id)
		{
			// The parameter name "Id" has to match the parameter that the procedure named by
			// es.spLoadByPrimaryKey expects.
			esParameters parms = new esParameters();
			parms.Add("Id",id);

			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}


		#endregion

		#region SetProperties

		/// <summary>
		/// Keys are applied one at a time in the dictionary's enumeration order; an unknown key
		/// throws from SetProperty, so keys applied before it stay set.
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
			// When no row exists yet, AddNew is called so that the writes below have a row to land
			// in.
			if (this.Row == null) this.AddNew();

			// A null result means the name is not a mapped property, and the value is then handled
			// as a raw table column further down.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values are routed through the str wrapper, which turns empty or
				// null into null and parses the rest, e.g. "42" for Id becomes 42 via
				// Convert.ToInt32.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// A name that is in the metadata but has no case here is ignored without
					// error.
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Barcode": this.str.Barcode = (string)value; break;
						case "QCardVersion": this.str.QCardVersion = (string)value; break;
						case "Action": this.str.Action = (string)value; break;
						case "UserId": this.str.UserId = (string)value; break;
						case "DocumentId": this.str.DocumentId = (string)value; break;
						case "FieldsXml": this.str.FieldsXml = (string)value; break;
						case "FixedPageCount": this.str.FixedPageCount = (string)value; break;
						case "CodingTime": this.str.CodingTime = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
						case "LastUsedUtc": this.str.LastUsedUtc = (string)value; break;
						case "Disabled": this.str.Disabled = (string)value; break;
						case "QueueType": this.str.QueueType = (string)value; break;
						case "DocTypeId": this.str.DocTypeId = (string)value; break;
						case "CaptureSource": this.str.CaptureSource = (string)value; break;
						case "FolderOverride": this.str.FolderOverride = (string)value; break;
						case "BaseNameOverride": this.str.BaseNameOverride = (string)value; break;
						case "ApprovalProcessesXml": this.str.ApprovalProcessesXml = (string)value; break;
						case "SkipOdbcLookup": this.str.SkipOdbcLookup = (string)value; break;
						case "SkipWorkflowProcessing": this.str.SkipWorkflowProcessing = (string)value; break;
						case "ReservedDocumentId": this.str.ReservedDocumentId = (string)value; break;
					}
				}
				else
				{
					// Non-string values are assigned only when the runtime type name matches
					// exactly; a long 5 for Id, for instance, fails the "System.Int32" test and is
					// dropped silently. String columns such as Barcode have no case here, so any
					// non-string value for them is dropped.
					switch (name)
					{
						case "Id":
							if (value.GetType().ToString() == "System.Int32")
								this.Id = (System.Int32?)value;
							break;

						// Assigning through the typed property, not the row, keeps the change
						// notification and the reset of the cached related object.
						case "UserId":
							if (value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;

						case "DocumentId":
							if (value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;

						case "FixedPageCount":
							if (value.GetType().ToString() == "System.Int32")
								this.FixedPageCount = (System.Int32?)value;
							break;

						case "CreatedUtc":
							if (value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;

						case "LastUsedUtc":
							if (value.GetType().ToString() == "System.DateTime")
								this.LastUsedUtc = (System.DateTime?)value;
							break;

						// Boolean columns accept only a real bool here; text such as "true" goes
						// through the string branch above instead.
						case "Disabled":
							if (value.GetType().ToString() == "System.Boolean")
								this.Disabled = (System.Boolean?)value;
							break;

						case "DocTypeId":
							if (value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;

						case "SkipOdbcLookup":
							if (value.GetType().ToString() == "System.Boolean")
								this.SkipOdbcLookup = (System.Boolean?)value;
							break;

						case "SkipWorkflowProcessing":
							if (value.GetType().ToString() == "System.Boolean")
								this.SkipWorkflowProcessing = (System.Boolean?)value;
							break;

						case "ReservedDocumentId":
							if (value.GetType().ToString() == "System.Guid")
								this.ReservedDocumentId = (System.Guid?)value;
							break;

						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// The column exists on the underlying table but not in the metadata; the value is
				// written straight to the row, with no type check and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Thrown when the name is neither a mapped property nor a column of the row's
				// table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion
		
		#region Properties

		#region Id

		/// <summary>
		/// Maps to QCard.Id
		/// </summary>
		virtual public System.Int32? Id
		{
			get
			{
				return base.GetSystemInt32(QCardMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The event is raised only when SetSystemInt32 returns true; when it returns
				// false, listeners hear nothing.
				if(base.SetSystemInt32(QCardMetadata.ColumnNames.Id, value))
				{
					// The null check is needed because an event with no subscribers is null.
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		#endregion
		
		#region Barcode

		/// <summary>
		/// Maps to QCard.Barcode
		/// </summary>
		virtual public System.String Barcode
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.Barcode);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.Barcode, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Barcode"));
					}
				}
			}
		}
		#endregion
		
		#region QCardVersion

		/// <summary>
		/// Maps to QCard.QCardVersion
		/// </summary>
		virtual public System.String QCardVersion
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.QCardVersion);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.QCardVersion, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QCardVersion"));
					}
				}
			}
		}
		#endregion
		
		#region Action

		/// <summary>
		/// Maps to QCard.Action
		/// </summary>
		virtual public System.String Action
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.Action);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.Action, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Action"));
					}
				}
			}
		}
		#endregion
		
		#region UserId

		/// <summary>
		/// Maps to QCard.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				// Reads the key as a nullable Guid; str.UserId shows null as an empty string.
				return base.GetSystemGuid(QCardMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// A true result means the key was set, so everything tied to the old key is reset
				// below.
				if(base.SetSystemGuid(QCardMetadata.ColumnNames.UserId, value))
				{
					// The cached User belonged to the old key, so it is dropped, and listeners
					// bound to UpToUserByUserId are told before the UserId notification goes out.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Cached related User for the current UserId; the UserId setter sets it to null whenever
		/// the key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;

		#region DocumentId

		/// <summary>
		/// Maps to QCard.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(QCardMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(QCardMetadata.ColumnNames.DocumentId, value))
				{
					// Same reset as for UserId: the cached Document no longer matches the new key,
					// so it is dropped and UpToDocumentByDocumentId listeners are told first.
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocumentId"));
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Cached related Document for the current DocumentId; the DocumentId setter clears it on
		/// every change.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Document _UpToDocumentByDocumentId;

		#region FieldsXml

		/// <summary>
		/// Maps to QCard.FieldsXml
		/// </summary>
		virtual public System.String FieldsXml
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.FieldsXml);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.FieldsXml, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FieldsXml"));
					}
				}
			}
		}
		#endregion
		
		#region FixedPageCount

		/// <summary>
		/// Maps to QCard.FixedPageCount
		/// </summary>
		virtual public System.Int32? FixedPageCount
		{
			get
			{
				// Nullable, so a missing page count reads as null rather than zero.
				return base.GetSystemInt32(QCardMetadata.ColumnNames.FixedPageCount);
			}
			
			set
			{
				if(base.SetSystemInt32(QCardMetadata.ColumnNames.FixedPageCount, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FixedPageCount"));
					}
				}
			}
		}
		#endregion
		
		#region CodingTime

		/// <summary>
		/// Maps to QCard.CodingTime
		/// </summary>
		virtual public System.String CodingTime
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.CodingTime);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.CodingTime, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CodingTime"));
					}
				}
			}
		}
		#endregion
		
		#region CreatedUtc

		/// <summary>
		/// Maps to QCard.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				// Stored and returned as a plain DateTime; str.CreatedUtc formats it with the
				// current culture.
				return base.GetSystemDateTime(QCardMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(QCardMetadata.ColumnNames.CreatedUtc, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
					}
				}
			}
		}
		#endregion
		
		#region LastUsedUtc

		/// <summary>
		/// Maps to QCard.LastUsedUtc
		/// </summary>
		virtual public System.DateTime? LastUsedUtc
		{
			get
			{
				return base.GetSystemDateTime(QCardMetadata.ColumnNames.LastUsedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(QCardMetadata.ColumnNames.LastUsedUtc, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LastUsedUtc"));
					}
				}
			}
		}
		#endregion
		
		#region Disabled

		/// <summary>
		/// Maps to QCard.Disabled
		/// </summary>
		virtual public System.Boolean? Disabled
		{
			get
			{
				// Tri-state: null, true or false, so callers must handle the null case separately
				// from false.
				return base.GetSystemBoolean(QCardMetadata.ColumnNames.Disabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(QCardMetadata.ColumnNames.Disabled, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Disabled"));
					}
				}
			}
		}
		#endregion
		
		#region QueueType

		/// <summary>
		/// Maps to QCard.QueueType
		/// </summary>
		virtual public System.String QueueType
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.QueueType);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.QueueType, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("QueueType"));
					}
				}
			}
		}
		#endregion
		
		#region DocTypeId

		/// <summary>
		/// Maps to QCard.DocTypeId
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(QCardMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				if(base.SetSystemGuid(QCardMetadata.ColumnNames.DocTypeId, value))
				{
					// Changing the type key drops the cached DocType and raises
					// UpToDocTypeByDocTypeId ahead of the DocTypeId event.
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocTypeId"));
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Cached related DocType for the current DocTypeId; it is cleared whenever DocTypeId
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected DocType _UpToDocTypeByDocTypeId;

		#region CaptureSource

		/// <summary>
		/// Maps to QCard.CaptureSource
		/// </summary>
		virtual public System.String CaptureSource
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.CaptureSource);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.CaptureSource, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CaptureSource"));
					}
				}
			}
		}
		#endregion
		
		#region FolderOverride

		/// <summary>
		/// Maps to QCard.FolderOverride
		/// </summary>
		virtual public System.String FolderOverride
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.FolderOverride);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.FolderOverride, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FolderOverride"));
					}
				}
			}
		}
		#endregion
		
		#region BaseNameOverride

		/// <summary>
		/// Maps to QCard.BaseNameOverride
		/// </summary>
		virtual public System.String BaseNameOverride
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.BaseNameOverride);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.BaseNameOverride, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BaseNameOverride"));
					}
				}
			}
		}
		#endregion
		
		#region ApprovalProcessesXml

		/// <summary>
		/// Maps to QCard.ApprovalProcessesXml
		/// </summary>
		virtual public System.String ApprovalProcessesXml
		{
			get
			{
				return base.GetSystemString(QCardMetadata.ColumnNames.ApprovalProcessesXml);
			}
			
			set
			{
				if(base.SetSystemString(QCardMetadata.ColumnNames.ApprovalProcessesXml, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ApprovalProcessesXml"));
					}
				}
			}
		}
		#endregion
		
		#region SkipOdbcLookup

		/// <summary>
		/// Maps to QCard.SkipOdbcLookup
		/// </summary>
		virtual public System.Boolean? SkipOdbcLookup
		{
			get
			{
				return base.GetSystemBoolean(QCardMetadata.ColumnNames.SkipOdbcLookup);
			}
			
			set
			{
				if(base.SetSystemBoolean(QCardMetadata.ColumnNames.SkipOdbcLookup, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SkipOdbcLookup"));
					}
				}
			}
		}
		#endregion
		
		#region SkipWorkflowProcessing

		/// <summary>
		/// Maps to QCard.SkipWorkflowProcessing
		/// </summary>
		virtual public System.Boolean? SkipWorkflowProcessing
		{
			get
			{
				return base.GetSystemBoolean(QCardMetadata.ColumnNames.SkipWorkflowProcessing);
			}
			
			set
			{
				if(base.SetSystemBoolean(QCardMetadata.ColumnNames.SkipWorkflowProcessing, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SkipWorkflowProcessing"));
					}
				}
			}
		}
		#endregion
		
		#region ReservedDocumentId

		/// <summary>
		/// Maps to QCard.ReservedDocumentId
		/// </summary>
		virtual public System.Guid? ReservedDocumentId
		{
			get
			{
				return base.GetSystemGuid(QCardMetadata.ColumnNames.ReservedDocumentId);
			}
			
			set
			{
				// Unlike the other Guid keys, this setter keeps no related-object cache, so only
				// its own event is raised.
				if(base.SetSystemGuid(QCardMetadata.ColumnNames.ReservedDocumentId, value))
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ReservedDocumentId"));
					}
				}
			}
		}
		#endregion
		
		#endregion

		#region String Properties

		/// <summary>
		/// The esStrings collection is wrapper for any data that is defined as 
		/// either a numeric or a date data type within the database. This wrapper
		/// captures the numeric and date data types complete with null value logic.
		/// It returns an empty string in the Getter if the property==null and will
		/// attempt to convert an empty string assigned in the Setter to a null. Hence
		/// all numerics, dates, bit, and image/blob data in the EntitySpaces always 
		/// supports the concept of a null value for database persistence.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created on first use; the backing field is NonSerialized, so after
				// deserialization it is null and gets rebuilt here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		} // public esStrings str
		
		/// <summary>
		/// Not serialized; the wrapper only holds a reference back to the entity, so it can be
		/// rebuilt from that.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// This inner class is the set of esString properties that are bound to
		/// a database numeric or date column.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			/// <summary>
			/// All reads and writes go through the entity's typed properties, so change events and
			/// cache resets happen just as with direct assignment.
			/// </summary>
			public esStrings(esQCard entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Int32? data = entity.Id;
					// Null becomes an empty string; otherwise the nullable value's ToString is
					// used, e.g. 42 gives "42".
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Null or empty text clears the column. Other text goes to Convert.ToInt32,
					// which throws FormatException for "abc" and OverflowException for
					// "3000000000".
					if (value == null || value.Length == 0) this.entity.Id = null;
					else
					{
						this.entity.Id = Convert.ToInt32(value);
					}
				}
			}

			public System.String Barcode
			{
				get
				{
					System.String data = entity.Barcode;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// An empty string is stored as null, so a string column cannot be set to ""
					// through this wrapper.
					if (value == null || value.Length == 0) this.entity.Barcode = null;
					else
					{
						this.entity.Barcode = Convert.ToString(value);
					}
				}
			}

			public System.String QCardVersion
			{
				get
				{
					System.String data = entity.QCardVersion;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.QCardVersion = null;
					else
					{
						this.entity.QCardVersion = Convert.ToString(value);
					}
				}
			}

			public System.String Action
			{
				get
				{
					System.String data = entity.Action;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.Action = null;
					else
					{
						this.entity.Action = Convert.ToString(value);
					}
				}
			}

			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.UserId = null;
					else
					{
						// The Guid constructor throws FormatException for text that is not a valid
						// Guid, and the entity is left unchanged.
						this.entity.UserId = new Guid((System.String)value);
					}
				}
			}

			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.DocumentId = null;
					else
					{
						this.entity.DocumentId = new Guid((System.String)value);
					}
				}
			}

			public System.String FieldsXml
			{
				get
				{
					System.String data = entity.FieldsXml;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.FieldsXml = null;
					else
					{
						this.entity.FieldsXml = Convert.ToString(value);
					}
				}
			}

			public System.String FixedPageCount
			{
				get
				{
					System.Int32? data = entity.FixedPageCount;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.FixedPageCount = null;
					else
					{
						this.entity.FixedPageCount = Convert.ToInt32(value);
					}
				}
			}

			public System.String CodingTime
			{
				get
				{
					System.String data = entity.CodingTime;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.CodingTime = null;
					else
					{
						this.entity.CodingTime = Convert.ToString(value);
					}
				}
			}

			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// DateTime.ToString uses the current culture, so the text format differs
					// between machines.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.CreatedUtc = null;
					else
					{
						// Convert.ToDateTime parses with the current culture, so text such as
						// "03/04/2020" can give different dates under different cultures.
						this.entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}

			public System.String LastUsedUtc
			{
				get
				{
					System.DateTime? data = entity.LastUsedUtc;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.LastUsedUtc = null;
					else
					{
						this.entity.LastUsedUtc = Convert.ToDateTime(value);
					}
				}
			}

			public System.String Disabled
			{
				get
				{
					System.Boolean? data = entity.Disabled;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.Disabled = null;
					else
					{
						// Convert.ToBoolean on a string accepts only "True" or "False" in any
						// case; "1" or "yes" throws FormatException.
						this.entity.Disabled = Convert.ToBoolean(value);
					}
				}
			}

			public System.String QueueType
			{
				get
				{
					System.String data = entity.QueueType;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.QueueType = null;
					else
					{
						this.entity.QueueType = Convert.ToString(value);
					}
				}
			}

			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.DocTypeId = null;
					else
					{
						this.entity.DocTypeId = new Guid((System.String)value);
					}
				}
			}

			public System.String CaptureSource
			{
				get
				{
					System.String data = entity.CaptureSource;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.CaptureSource = null;
					else
					{
						this.entity.CaptureSource = Convert.ToString(value);
					}
				}
			}

			public System.String FolderOverride
			{
				get
				{
					System.String data = entity.FolderOverride;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.FolderOverride = null;
					else
					{
						this.entity.FolderOverride = Convert.ToString(value);
					}
				}
			}

			public System.String BaseNameOverride
			{
				get
				{
					System.String data = entity.BaseNameOverride;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.BaseNameOverride = null;
					else
					{
						this.entity.BaseNameOverride = Convert.ToString(value);
					}
				}
			}

			public System.String ApprovalProcessesXml
			{
				get
				{
					System.String data = entity.ApprovalProcessesXml;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.ApprovalProcessesXml = null;
					else
					{
						this.entity.ApprovalProcessesXml = Convert.ToString(value);
					}
				}
			}

			public System.String SkipOdbcLookup
			{
				get
				{
					System.Boolean? data = entity.SkipOdbcLookup;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.SkipOdbcLookup = null;
					else
					{
						this.entity.SkipOdbcLookup = Convert.ToBoolean(value);
					}
				}
			}

			public System.String SkipWorkflowProcessing
			{
				get
				{
					System.Boolean? data = entity.SkipWorkflowProcessing;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.SkipWorkflowProcessing = null;
					else
					{
						this.entity.SkipWorkflowProcessing = Convert.ToBoolean(value);
					}
				}
			}

			public System.String ReservedDocumentId
			{
				get
				{
					System.Guid? data = entity.ReservedDocumentId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0) this.entity.ReservedDocumentId = null;
					else
					{
						this.entity.ReservedDocumentId = new Guid((System.String)value);
					}
				}
			}


			/// <summary>
			/// The entity whose typed properties this wrapper reads and writes.
			/// </summary>
			private esQCard entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Call this on a new query before loading; it hooks loaded results back into this entity
		/// and shares this entity's connection.
		/// </summary>
		protected void InitQuery(esQCardQuery query)
		{
			// Rows the query loads are passed to OnQueryLoaded, which fills this entity.
			query.OnLoadDelegate = OnQueryLoaded;
			// Makes the query run on the same connection as this entity, which matters for
			// stored-procedure names and transactions.
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
            // Fills this entity first and keeps PopulateEntity's result to return after the
            // row-count check.
            bool val = this.PopulateEntity(table);

			// The entity holds one record, so a result with two or more rows throws, even though
			// the entity has already been filled.
			if (this.RowCount > 1)
			{
				throw new Exception("esQCard can only hold one record of data");
			}

            return val;
		}
		#endregion
		
		//===============================================
		// esPropertyChanged Event
		//================================================

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event for any property name; the setters use it for the UpTo notifications of
		/// cleared related objects.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
