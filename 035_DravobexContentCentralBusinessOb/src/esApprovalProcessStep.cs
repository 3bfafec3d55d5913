/*
 * Wraps one approval-process-step row as an EntitySpaces entity with typed accessors.
 * LoadByPrimaryKey chooses between a dynamic query from GetDynamicQuery and a stored procedure;
 * query results come back through OnQueryLoaded, which rejects more than one row. Each typed
 * setter writes through a base SetSystem* helper and raises PropertyChanged. Foreign-key setters
 * also clear the cached related object held in the matching _UpTo field. The nested esStrings
 * view, reached through str, converts each column to and from text, and SetProperty uses it for
 * string or null input given by name.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
namespace Dravobex.ContentCentral.BusinessObjects 
{
	[Serializable]
	abstract public class esApprovalProcessStep : EntitySpaces.Core.esEntity, INotifyPropertyChanged
	{		
		/// <summary>
		/// Column-name constants are inherited unchanged from the metadata class, so callers can
		/// reach them through the entity type.
		/// </summary>
		public class ColumnNames : ApprovalProcessStepMetadata.ColumnNames { }
		#region esDynamicQuery
			
		/// <summary>
		/// Returns null here; because it is virtual, a derived type can return a query object, and
		/// LoadByPrimaryKeyDynamic calls Where on whatever comes back without checking for null.
		/// </summary>
		protected virtual esApprovalProcessStepQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion
		
		#region Load Methods

		public esApprovalProcessStep()
		{
			
		}

		/// <summary>
		/// Builds the entity over an existing DataRow through the base constructor instead of
		/// loading it from the database.
		/// </summary>
		public esApprovalProcessStep(DataRow row) : base(row)
		{
			
		}

		/// <summary>
		/// Picks the load path from the connection's access type: DynamicSQL builds a Where query,
		/// and any other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same dispatch as the other overload, but the caller's access type replaces the
		/// connection setting for this call only.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// Filters on the Id column only; the rows are delivered to whatever OnLoadDelegate
			// InitQuery attached, and Load's result is returned unchanged.
			esApprovalProcessStepQuery query = this.GetDynamicQuery();		
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The single key is passed under the parameter name "Id"; the procedure name comes
			// from es.spLoadByPrimaryKey.
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id",id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	
		/// <summary>
		/// Raises PropertyChanged only when at least one handler is attached; every typed setter
		/// below calls this after the base write reports true.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		/// <summary>
		/// Applies the keys one at a time through SetProperty, so the first unknown name throws and
		/// leaves the earlier keys already applied.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		override public void SetProperty(string name, object value)
		{
			// Creates a row first, so that setting a property on a freshly constructed entity has
			// somewhere to write.
			if (this.Row == null) this.AddNew();
			// Looks up by property name; a miss falls through to the raw row-column check further
			// down.
			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null or string values go through the esStrings converters, which parse text into
				// the column's real type: SetProperty("Priority", "42") reaches str.Priority,
				// which calls Convert.ToInt32 and stores 42, while "" or null stores null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "ApprovalProcessId": this.str.ApprovalProcessId = (string)value; break;							
						case "ApprovalProcessMemberId": this.str.ApprovalProcessMemberId = (string)value; break;							
						case "Note": this.str.Note = (string)value; break;							
						case "CurrentNote": this.str.CurrentNote = (string)value; break;							
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;							
						case "Priority": this.str.Priority = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						case "PacketTemplateId": this.str.PacketTemplateId = (string)value; break;							
						case "PacketTemplateKeyFieldValue": this.str.PacketTemplateKeyFieldValue = (string)value; break;							
						case "AssigningUserId": this.str.AssigningUserId = (string)value; break;							
						case "ApprovalSignatureTargetDocumentId": this.str.ApprovalSignatureTargetDocumentId = (string)value; break;							
						case "AssigningUserName": this.str.AssigningUserName = (string)value; break;							
						case "ActingUserName": this.str.ActingUserName = (string)value; break;							
						case "Direction": this.str.Direction = (string)value; break;	
					}
				}
				else
				{	
					// Non-string values are assigned only when their runtime type name matches the
					// column type exactly: an Int64 5 for "Priority" fails the System.Int32 test
					// and is dropped without error. A non-string value for a string column such as
					// Note also reaches default and is ignored.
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
						case "ApprovalProcessId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessId = (System.Guid?)value;
							break;
						case "ApprovalProcessMemberId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessMemberId = (System.Guid?)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
						case "Priority":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Priority = (System.Int32?)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						case "PacketTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						case "AssigningUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AssigningUserId = (System.Guid?)value;
							break;
						case "ApprovalSignatureTargetDocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalSignatureTargetDocumentId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// The name is not in the metadata but is a column of the row's table, so it is
				// written directly, with no conversion and no change notification.
				this.Row[name] = value;
			}
			else
			{
				// Neither the metadata nor the underlying table knows the name, so the call fails
				// with a generic Exception that includes it.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Typed accessor over the Id column; listeners are notified only when SetSystemGuid
		/// returns true.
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
					this.OnPropertyChanged("Id");
			}
		}
		
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid("DocumentId");
			}
			
			set
			{
				// Drops the cached Document tied to the old key, then notifies listeners of both
				// the related-object property and the key itself.
				if(base.SetSystemGuid("DocumentId", value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					this.OnPropertyChanged("DocumentId");
				}
			}
		}
		
		virtual public System.Guid? ApprovalProcessId
		{
			get
			{
				return base.GetSystemGuid("ApprovalProcessId");
			}
			
			set
			{
				// Same pattern as DocumentId: clears the cached ApprovalProcess and raises both
				// notifications.
				if(base.SetSystemGuid("ApprovalProcessId", value))
				{
					this._UpToApprovalProcessByApprovalProcessId = null;
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
					this.OnPropertyChanged("ApprovalProcessId");
				}
			}
		}
		
		virtual public System.Guid? ApprovalProcessMemberId
		{
			get
			{
				return base.GetSystemGuid("ApprovalProcessMemberId");
			}
			
			set
			{
				// Same pattern: clears the cached ApprovalProcessMember and raises both
				// notifications.
				if(base.SetSystemGuid("ApprovalProcessMemberId", value))
				{
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
					this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
					this.OnPropertyChanged("ApprovalProcessMemberId");
				}
			}
		}
		
		virtual public System.String Note
		{
			get
			{
				return base.GetSystemString("Note");
			}
			
			set
			{
				if(base.SetSystemString("Note", value))
					this.OnPropertyChanged("Note");
			}
		}
		
		virtual public System.String CurrentNote
		{
			get
			{
				return base.GetSystemString("CurrentNote");
			}
			
			set
			{
				if(base.SetSystemString("CurrentNote", value))
					this.OnPropertyChanged("CurrentNote");
			}
		}
		
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime("CreatedUtc");
			}
			
			set
			{
				// The value is passed straight to SetSystemDateTime; this class applies no
				// time-zone conversion.
				if(base.SetSystemDateTime("CreatedUtc", value))
					this.OnPropertyChanged("CreatedUtc");
			}
		}
		
		virtual public System.Int32? Priority
		{
			get
			{
				return base.GetSystemInt32("Priority");
			}
			
			set
			{
				if(base.SetSystemInt32("Priority", value))
					this.OnPropertyChanged("Priority");
			}
		}
		
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");
			}
			
			set
			{
				// Same pattern: clears the cached User and raises both notifications.
				if(base.SetSystemGuid("UserId", value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}
		
		virtual public System.Guid? PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid("PacketTemplateId");
			}
			
			set
			{
				// Same pattern: clears the cached PacketTemplate and raises both notifications.
				if(base.SetSystemGuid("PacketTemplateId", value))
				{
					this._UpToPacketTemplateByPacketTemplateId = null;
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
					this.OnPropertyChanged("PacketTemplateId");
				}
			}
		}
		
		virtual public System.String PacketTemplateKeyFieldValue
		{
			get
			{
				return base.GetSystemString("PacketTemplateKeyFieldValue");
			}
			
			set
			{
				if(base.SetSystemString("PacketTemplateKeyFieldValue", value))
					this.OnPropertyChanged("PacketTemplateKeyFieldValue");
			}
		}
		
		virtual public System.Guid? AssigningUserId
		{
			get
			{
				return base.GetSystemGuid("AssigningUserId");
			}
			
			set
			{
				// No cached related object exists for this key, so unlike UserId only its own
				// change is raised.
				if(base.SetSystemGuid("AssigningUserId", value))
					this.OnPropertyChanged("AssigningUserId");
			}
		}
		
		virtual public System.Guid? ApprovalSignatureTargetDocumentId
		{
			get
			{
				return base.GetSystemGuid("ApprovalSignatureTargetDocumentId");
			}
			
			set
			{
				// This key also has no cached Document field, so unlike DocumentId only its own
				// change is raised.
				if(base.SetSystemGuid("ApprovalSignatureTargetDocumentId", value))
					this.OnPropertyChanged("ApprovalSignatureTargetDocumentId");
			}
		}
		
		virtual public System.String AssigningUserName
		{
			get
			{
				return base.GetSystemString("AssigningUserName");
			}
			
			set
			{
				if(base.SetSystemString("AssigningUserName", value))
					this.OnPropertyChanged("AssigningUserName");
			}
		}
		
		virtual public System.String ActingUserName
		{
			get
			{
				return base.GetSystemString("ActingUserName");
			}
			
			set
			{
				if(base.SetSystemString("ActingUserName", value))
					this.OnPropertyChanged("ActingUserName");
			}
		}
		
		virtual public System.String Direction
		{
			get
			{
				return base.GetSystemString("Direction");
			}
			
			set
			{
				if(base.SetSystemString("Direction", value))
					this.OnPropertyChanged("Direction");
			}
		}

		#region String Properties

		/// <summary>
		/// Hidden from property browsers.
		/// </summary>
		[BrowsableAttribute( false )]		
		public esStrings str
		{
			get
			{
				// Built lazily on first access; the backing field is NonSerialized, so after
				// deserialization it is null and a new wrapper is built on the next access.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}
			
		/// <summary>
		/// Text view of the entity: each getter maps null to String.Empty and each setter maps null
		/// or "" to null. A round trip therefore turns an empty-string column such as Note into
		/// null: the getter returns "", and setting "" back stores null.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esApprovalProcessStep entity)
			{
				this.entity = entity;
			}
				
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A Guid is rendered in its default form of 32 hex digits in hyphenated
					// groups.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Non-empty text must be in a format the Guid(string) constructor accepts;
					// otherwise it throws FormatException before the entity is touched.
					if(value == null || value.Length == 0) 
						this.entity.Id = null;
					else
						this.entity.Id = new System.Guid(value);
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
					if(value == null || value.Length == 0) 
						this.entity.DocumentId = null;
					else
						this.entity.DocumentId = new System.Guid(value);
				}
			}
				
			public System.String ApprovalProcessId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.ApprovalProcessId = null;
					else
						this.entity.ApprovalProcessId = new System.Guid(value);
				}
			}
				
			public System.String ApprovalProcessMemberId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessMemberId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.ApprovalProcessMemberId = null;
					else
						this.entity.ApprovalProcessMemberId = new System.Guid(value);
				}
			}
				
			public System.String Note
			{
				get
				{
					System.String data = entity.Note;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.Note = null;
					else
						this.entity.Note = Convert.ToString(value);
				}
			}
				
			public System.String CurrentNote
			{
				get
				{
					System.String data = entity.CurrentNote;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.CurrentNote = null;
					else
						this.entity.CurrentNote = Convert.ToString(value);
				}
			}
				
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// DateTime.ToString uses the current culture, so the text produced may not
					// parse back under a different culture.
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToDateTime also parses with the current culture, so the same text
					// can give different dates under different cultures; unparseable text throws
					// FormatException.
					if(value == null || value.Length == 0) 
						this.entity.CreatedUtc = null;
					else
						this.entity.CreatedUtc = Convert.ToDateTime(value);
				}
			}
				
			public System.String Priority
			{
				get
				{
					System.Int32? data = entity.Priority;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException outside the Int32 range, for example "3000000000".
					if(value == null || value.Length == 0) 
						this.entity.Priority = null;
					else
						this.entity.Priority = Convert.ToInt32(value);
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
					if(value == null || value.Length == 0) 
						this.entity.UserId = null;
					else
						this.entity.UserId = new System.Guid(value);
				}
			}
				
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.PacketTemplateId = null;
					else
						this.entity.PacketTemplateId = new System.Guid(value);
				}
			}
				
			public System.String PacketTemplateKeyFieldValue
			{
				get
				{
					System.String data = entity.PacketTemplateKeyFieldValue;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.PacketTemplateKeyFieldValue = null;
					else
						this.entity.PacketTemplateKeyFieldValue = Convert.ToString(value);
				}
			}
				
			public System.String AssigningUserId
			{
				get
				{
					System.Guid? data = entity.AssigningUserId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.AssigningUserId = null;
					else
						this.entity.AssigningUserId = new System.Guid(value);
				}
			}
				
			public System.String ApprovalSignatureTargetDocumentId
			{
				get
				{
					System.Guid? data = entity.ApprovalSignatureTargetDocumentId;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.ApprovalSignatureTargetDocumentId = null;
					else
						this.entity.ApprovalSignatureTargetDocumentId = new System.Guid(value);
				}
			}
				
			public System.String AssigningUserName
			{
				get
				{
					System.String data = entity.AssigningUserName;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.AssigningUserName = null;
					else
						this.entity.AssigningUserName = Convert.ToString(value);
				}
			}
				
			public System.String ActingUserName
			{
				get
				{
					System.String data = entity.ActingUserName;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.ActingUserName = null;
					else
						this.entity.ActingUserName = Convert.ToString(value);
				}
			}
				
			public System.String Direction
			{
				get
				{
					System.String data = entity.Direction;
					return data == null ? System.String.Empty : data.ToString();
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						this.entity.Direction = null;
					else
						this.entity.Direction = Convert.ToString(value);
				}
			}			

			/// <summary>
			/// The owning entity; each wrapper property reads and writes through it, so the wrapper
			/// stores no values of its own.
			/// </summary>
			private esApprovalProcessStep entity;
		}
		#endregion

		#region Where Clause Members

		/// <summary>
		/// Cached related objects, one per foreign key; the matching key setters set them to null
		/// when the key changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		[CLSCompliant(false)]
		protected internal ApprovalProcessMember _UpToApprovalProcessMemberByApprovalProcessMemberId;
		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		[CLSCompliant(false)]
		protected internal PacketTemplate _UpToPacketTemplateByPacketTemplateId;
		[CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		/// <summary>
		/// Not serialized, so the str accessor rebuilds it on demand.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
		#endregion
		
		#region Housekeeping methods
		protected void InitQuery(esApprovalProcessStepQuery query)
		{
			// Routes the query's loaded DataTable to OnQueryLoaded and makes the query use this
			// entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// An entity holds one record: with zero or one row, PopulateEntity's result is
			// returned; with two or more, the exception is thrown after PopulateEntity has already
			// run.
			bool retVal = base.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esApprovalProcessStep can only hold one record of data");
			}
			
			return retVal;
		}		
		#endregion
	}
}
