/*
 * Abstract entity base for one PostScanDocumentApprovalProcess row. It exposes each column as a
 * nullable typed property that reads and writes the underlying row through esEntity's getters and
 * setters. A setter raises PropertyChanged only when the base setter returns true; for foreign-key
 * columns it also clears the cached related object and announces that change too. The nested
 * esStrings class gives string views of the same columns, and SetProperty sends string or null
 * input through it and other values to the typed properties. Loading goes either through a dynamic
 * query, whose OnQueryLoaded callback fills the entity and allows only one row, or through a
 * stored procedure.
 */
using System;
using System.Data;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esPostScanDocumentApprovalProcess : esEntity, INotifyPropertyChanged
	{		
		/// <summary>
		/// Cached related objects, one per foreign key. The matching column setter resets its cache
		/// to null whenever the key value changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcessGroup _UpToApprovalProcessGroupByApprovalProcessGroupId = null;
		[CLSCompliant(false)]
		protected internal ApprovalProcessGroupMember _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = null;
		[CLSCompliant(false)]
		protected internal PostScanDocument _UpToPostScanDocumentByPostScanDocumentId = null;
		[CLSCompliant(false)]
		protected internal User _UpToUserByApprovalProcessGroupMemberUserId = null;
		/// <summary>
		/// Created lazily by str. Because it is marked NonSerialized, it is null after
		/// deserialization and is rebuilt on the next access.
		/// </summary>
		[NonSerialized] private esPostScanDocumentApprovalProcess.esStrings esstrings;

		#region Dynamic Query
		/// <summary>
		/// Subclasses return a query bound to this entity. The base returns null, so the dynamic
		/// load path needs an override.
		/// </summary>
		protected virtual esPostScanDocumentApprovalProcessQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		public esPostScanDocumentApprovalProcess()
		{
		}
		
		public esPostScanDocumentApprovalProcess(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Loads an entity by primary key.
		/// Loads using the current es.Connection.SqlAccessType.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Chooses the load path from the connection's SqlAccessType: DynamicSQL uses the query
			// object, and every other value uses the stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Loads an entity by primary key.
		/// </summary>
		/// <remarks>
		/// 	<para>
		/// 		Loading through DynamicSQL offers:
		/// 		A) more flexibility
		/// 		B) supports queries without a Where parameter
		/// 		C) doesn't use Stored Procedures
		/// 	</para>
		/// 	<para>
		/// 		Loading through SQLStoredProcedures offers:
		/// 		A) more security (where ad-hoc dynamic sql is not allowed)
		/// 		B) DBA can tune your queries if needed.
		/// 	</para>
		/// </remarks>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Filters on Id equal to the key and loads. The rows reach the entity through the query's
		/// load callback, which InitQuery sets to OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esPostScanDocumentApprovalProcessQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// Passes the key as the parameter "Id" to the procedure named by
			// es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members
		
		/// <summary>
		/// Event will fire when any property of the entity has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Used by the foreign-key setters to announce the cleared UpTo property names; when no
		/// handlers are attached, nothing is raised.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies each key in dictionary order through SetProperty. A non-string key throws
			// InvalidCastException at the foreach cast, and an unknown name throws partway
			// through, leaving the earlier values already set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first when the entity has none, so calling SetProperty on a new entity
			// starts a new record.
			if (this.Row == null) this.AddNew();
			
			// Looks up metadata by property name; a name outside the metadata falls through to the
			// raw column check below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str, which parses text. For example, "" or
				// null sets the column to null, while text that is not a valid Guid makes new Guid
				// throw FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the string property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "PostScanDocumentId": this.str.PostScanDocumentId = (string)value; break;							
						case "ApprovalProcessGroupId": this.str.ApprovalProcessGroupId = (string)value; break;							
						case "ApprovalProcessGroupMemberId": this.str.ApprovalProcessGroupMemberId = (string)value; break;							
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;							
						case "ApprovalProcessGroupMemberUserId": this.str.ApprovalProcessGroupMemberUserId = (string)value; break;														
						default: break;
					}
				}
				else
				{ // Use the strong type property
					// Non-string values are assigned only when their runtime type matches exactly.
					// For example, SetProperty("Id", 5) finds the column, sees System.Int32 rather
					// than System.Guid, and changes nothing without raising an error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "PostScanDocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PostScanDocumentId = (System.Nullable<System.Guid>)value;
							break;
						case "ApprovalProcessGroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessGroupId = (System.Nullable<System.Guid>)value;
							break;
						case "ApprovalProcessGroupMemberId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessGroupMemberId = (System.Nullable<System.Guid>)value;
							break;
						case "ModifiedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (System.Nullable<System.DateTime>)value;
							break;
						case "ApprovalProcessGroupMemberUserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessGroupMemberUserId = (System.Nullable<System.Guid>)value;
							break;
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column present in the DataTable but not in the metadata is written straight to
				// the row, with no type conversion and no change event.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocumentApprovalProcess.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.Id, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(PostScanDocumentApprovalProcessMetadata.PropertyNames.Id));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocumentApprovalProcess.PostScanDocumentId
		/// </summary>
		virtual public System.Nullable<System.Guid> PostScanDocumentId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.PostScanDocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.PostScanDocumentId, value))
				{
					// Dropping the cached PostScanDocument keeps it from standing in for the old
					// key. The UpTo property name is announced before the column's own name.
					this._UpToPostScanDocumentByPostScanDocumentId = null;
					this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(PostScanDocumentApprovalProcessMetadata.PropertyNames.PostScanDocumentId));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocumentApprovalProcess.ApprovalProcessGroupId
		/// </summary>
		virtual public System.Nullable<System.Guid> ApprovalProcessGroupId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupId, value))
				{
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(PostScanDocumentApprovalProcessMetadata.PropertyNames.ApprovalProcessGroupId));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocumentApprovalProcess.ApprovalProcessGroupMemberId
		/// </summary>
		virtual public System.Nullable<System.Guid> ApprovalProcessGroupMemberId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberId);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberId, value))
				{
					this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = null;
					this.OnPropertyChanged("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(PostScanDocumentApprovalProcessMetadata.PropertyNames.ApprovalProcessGroupMemberId));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocumentApprovalProcess.ModifiedUtc
		/// </summary>
		virtual public System.Nullable<System.DateTime> ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(PostScanDocumentApprovalProcessMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				// ModifiedUtc has no related object, so only its own change is announced.
				if(base.SetSystemDateTime(PostScanDocumentApprovalProcessMetadata.ColumnNames.ModifiedUtc, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(PostScanDocumentApprovalProcessMetadata.PropertyNames.ModifiedUtc));
					}
				}
			}
		}
		
		/// <summary>
		/// Maps to PostScanDocumentApprovalProcess.ApprovalProcessGroupMemberUserId
		/// </summary>
		virtual public System.Nullable<System.Guid> ApprovalProcessGroupMemberUserId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberUserId);
			}
			
			set
			{
				if(base.SetSystemGuid(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberUserId, value))
				{
					this._UpToUserByApprovalProcessGroupMemberUserId = null;
					this.OnPropertyChanged("UpToUserByApprovalProcessGroupMemberUserId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs(PostScanDocumentApprovalProcessMetadata.PropertyNames.ApprovalProcessGroupMemberUserId));
					}
				}
			}
		}
		
		[BrowsableAttribute( false )]
		public esPostScanDocumentApprovalProcess.esStrings str
		{
			get
			{
				// Creates one esStrings per entity on first access and reuses it afterwards.
				if (esstrings == null)
				{
					esstrings = new esPostScanDocumentApprovalProcess.esStrings(this);
				}
				return esstrings;
			}
		}	

		#region Query Logic
		protected void InitQuery(esPostScanDocumentApprovalProcessQuery query)
		{
			// Sends the loaded DataTable to OnQueryLoaded and gives the query this entity's
			// connection, so it runs with the same connection settings.
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is filled before the row count is checked, so a result of two or more
			// rows has already populated it when the exception is thrown.
			bool retVal = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esPostScanDocumentApprovalProcess can only hold one record of data");
			}
			return retVal;
		}		
		#endregion
		
		[Serializable]
		public sealed class esStrings
		{		
			/// <summary>
			/// Every property reads and writes through the entity's typed properties, so change
			/// events and cache resets still happen.
			/// </summary>
			public esStrings(esPostScanDocumentApprovalProcess entity)
			{
				this.entity = entity;
			}	
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null becomes an empty string; a value is formatted by Convert.ToString,
					// which gives a Guid in its hyphenated 36-character form.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					// Null or empty text clears the column; any other text must parse as a Guid,
					// or the Guid constructor throws FormatException.
					entity.Id = value == null || value.Length == 0? (System.Nullable<System.Guid>)null: new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			public System.String PostScanDocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.PostScanDocumentId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.PostScanDocumentId = value == null || value.Length == 0? (System.Nullable<System.Guid>)null: new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			public System.String ApprovalProcessGroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessGroupId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ApprovalProcessGroupId = value == null || value.Length == 0? (System.Nullable<System.Guid>)null: new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			public System.String ApprovalProcessGroupMemberId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessGroupMemberId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ApprovalProcessGroupMemberId = value == null || value.Length == 0? (System.Nullable<System.Guid>)null: new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			
			public System.String ModifiedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ModifiedUtc;
					// Convert.ToString formats the DateTime in the current culture, so the same
					// value can produce different text on machines set to different cultures.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					// Convert.ToDateTime parses with the current culture, so text written in a
					// day-then-month order can read as a different date under a month-then-day
					// culture; unparseable text throws FormatException.
					entity.ModifiedUtc = value == null || value.Length == 0? (System.Nullable<System.DateTime>)null: new System.Nullable<System.DateTime>(Convert.ToDateTime(value));
				}
			}
			
			public System.String ApprovalProcessGroupMemberUserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ApprovalProcessGroupMemberUserId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				set
				{
					entity.ApprovalProcessGroupMemberUserId = value == null || value.Length == 0? (System.Nullable<System.Guid>)null: new System.Nullable<System.Guid>(new System.Guid(value));
				}
			}
			private esPostScanDocumentApprovalProcess entity;
		}
	}
}
