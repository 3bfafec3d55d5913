/*
 * Maps one stored document-type permission row onto typed nullable properties: Guid keys for the
 * record, group, user and document type, a string Type, and a set of nullable Boolean Allow flags.
 * Loading by primary key uses either a dynamic query or a stored procedure, depending on the
 * connection's SQL access type, and the query's load callback fills this entity's row. Values can
 * be written three ways: through the typed properties, through the esStrings wrapper that parses
 * and formats text, or by name through SetProperty, which routes strings to the wrapper and typed
 * values to the properties. Every typed setter raises PropertyChanged only when the base setter
 * reports true, and changing a foreign key clears the matching cached related object.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base for the permission entity. It holds at most one data row, which OnQueryLoaded
	/// enforces after every query load.
	/// </summary>
	[Serializable]
	abstract public class esDocTypePermission : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Exposes the column-name constants from DocTypePermissionMetadata under this entity's own
		/// type, so callers can name columns without referring to the metadata class.
		/// </summary>
		public class ColumnNames : DocTypePermissionMetadata.ColumnNames { }
		/// <summary>
		/// Cached related DocType for DocTypeId. The DocTypeId setter resets it to null whenever
		/// the key value changes, so it can never point at the previous document type.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;
		/// <summary>
		/// Cached related Group for GroupId. The GroupId setter resets it to null when the key
		/// changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Group _UpToGroupByGroupId;
		/// <summary>
		/// Cached related User for UserId. The UserId setter resets it to null when the key
		/// changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		/// <summary>
		/// LoadByPrimaryKeyDynamic calls Where on whatever this returns, so the dynamic load path
		/// works only when an override supplies a query. This base version returns null.
		/// </summary>
		protected virtual esDocTypePermissionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esDocTypePermission()
		{
		}
		
		/// <summary>
		/// Wraps an existing DataRow rather than creating a new one; the base constructor takes the
		/// row.
		/// </summary>
		public esDocTypePermission(DataRow row) : base(row) {}
		
		/// <summary>
		/// Picks the load path from the entity's current connection: DynamicSQL builds a query, and
		/// any other access type calls the stored procedure. The result is the bool returned by the
		/// chosen load.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}
		
		/// <summary>
		/// Same dispatch as the other overload, but the caller chooses the access type, so the
		/// connection setting is ignored for this call.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}
		
		/// <summary>
		/// Builds a WHERE on the Id column from the query that GetDynamicQuery returns. The query
		/// then loads, and its load delegate (set in InitQuery) fills this entity.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esDocTypePermissionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as a parameter named "Id" to the stored procedure named by
		/// es.spLoadByPrimaryKey. The parameter name has to match the procedure's parameter for the
		/// lookup to bind.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id",id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// The event's backing field is excluded from serialization, so subscribers (often UI
		/// objects) are not written along with the entity, and a deserialized copy starts with no
		/// handlers.
		/// </summary>
		[field: NonSerializedAttribute]
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Reads the event into no local copy, so the handler list is checked and then invoked in
		/// two separate steps.
		/// </summary>
		protected void OnPropertyChanged( string propertyName )
		{
			if(PropertyChanged != null)
			{
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
			}
		}
		#endregion
		
		/// <summary>
		/// Applies each key/value pair through SetProperty in the order the dictionary enumerates
		/// them. Any unknown name throws partway through, leaving the earlier pairs already
		/// applied.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			// The foreach casts every key to string, so a dictionary with a non-string key throws
			// InvalidCastException.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets one value by property or column name. Known properties go through the typed setters
		/// so change notification and key handling apply; otherwise a raw table column is written
		/// directly; otherwise it throws.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			// Creates a row on first use so that a brand-new entity can be filled by name without
			// an explicit AddNew call.
			if (this.Row == null) this.AddNew();

			// Lookup is by property name, not column name, so the switch cases below must match
			// property names exactly.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null values also take this branch, because each string wrapper setter turns null
				// or "" into a null column value. Strings are parsed here; for example, "true"
				// becomes true through Convert.ToBoolean.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// A non-empty string that is not a valid Guid format makes new Guid throw
						// FormatException, which propagates to the caller.
						case "Id": this.str.Id = (string)value; break;							
						case "GroupId": this.str.GroupId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						// Convert.ToBoolean(string) accepts only "True" or "False", in any case
						// and with surrounding spaces; "1" or "yes" throws FormatException.
						case "AllowDocView": this.str.AllowDocView = (string)value; break;							
						case "AllowDocSearch": this.str.AllowDocSearch = (string)value; break;							
						case "AllowDocBrowse": this.str.AllowDocBrowse = (string)value; break;							
						case "AllowDocAdd": this.str.AllowDocAdd = (string)value; break;							
						case "AllowDocEdit": this.str.AllowDocEdit = (string)value; break;							
						case "AllowDocMetaEdit": this.str.AllowDocMetaEdit = (string)value; break;							
						case "AllowDocDelete": this.str.AllowDocDelete = (string)value; break;							
						case "AllowApprovalProcessAssign": this.str.AllowApprovalProcessAssign = (string)value; break;							
						case "AllowWorkQueueAssign": this.str.AllowWorkQueueAssign = (string)value; break;							
						case "AllowRetentionOverride": this.str.AllowRetentionOverride = (string)value; break;							
						case "AllowDocTypeAdmin": this.str.AllowDocTypeAdmin = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "AllowApprovalProcessAdmin": this.str.AllowApprovalProcessAdmin = (string)value; break;							
						case "AllowWorkQueueAdmin": this.str.AllowWorkQueueAdmin = (string)value; break;							
						// Going through the wrapper means an empty string for Type is stored as
						// null, not as "".
						case "Type": this.str.Type = (string)value; break;							
						case "AllowDocShare": this.str.AllowDocShare = (string)value; break;							
						case "AllowDocViewInApprovalQueue": this.str.AllowDocViewInApprovalQueue = (string)value; break;							
						case "AllowAnnotationWrite": this.str.AllowAnnotationWrite = (string)value; break;							
						case "AllowAnnotationPrint": this.str.AllowAnnotationPrint = (string)value; break;							
						case "AllowDocDownload": this.str.AllowDocDownload = (string)value; break;							
						case "AllowApprovalProcessReview": this.str.AllowApprovalProcessReview = (string)value; break;							
						case "AllowDocEditInApprovalQueue": this.str.AllowDocEditInApprovalQueue = (string)value; break;							
						case "AllowFieldEditInApprovalQueue": this.str.AllowFieldEditInApprovalQueue = (string)value; break;							
					}
				}
				else
				{
					// Typed values are assigned only when their runtime type is exactly Guid or
					// Boolean. Any other type, such as an int 1 for a flag, matches no branch and
					// is ignored without error.
					switch (name)
					{
						case "Id":
							
							// The value reaching here is never null, because nulls take the string
							// branch, so the effective test is the exact type-name comparison.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "GroupId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Nullable<System.Guid>)value;
							break;
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Nullable<System.Guid>)value;
							break;
						case "AllowDocView":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocView = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocSearch":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocSearch = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocBrowse":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocBrowse = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocAdd":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocAdd = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocEdit":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocEdit = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocMetaEdit":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocMetaEdit = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocDelete":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocDelete = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowApprovalProcessAssign":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessAssign = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowWorkQueueAssign":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkQueueAssign = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowRetentionOverride":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowRetentionOverride = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocTypeAdmin":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocTypeAdmin = (System.Nullable<System.Boolean>)value;
							break;
						case "DocTypeId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Nullable<System.Guid>)value;
							break;
						case "AllowApprovalProcessAdmin":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessAdmin = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowWorkQueueAdmin":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowWorkQueueAdmin = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocShare":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocShare = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocViewInApprovalQueue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocViewInApprovalQueue = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowAnnotationWrite":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowAnnotationWrite = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowAnnotationPrint":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowAnnotationPrint = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocDownload":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocDownload = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowApprovalProcessReview":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowApprovalProcessReview = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowDocEditInApprovalQueue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowDocEditInApprovalQueue = (System.Nullable<System.Boolean>)value;
							break;
						case "AllowFieldEditInApprovalQueue":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AllowFieldEditInApprovalQueue = (System.Nullable<System.Boolean>)value;
							break;
						// Reached by the string column Type when given a non-string value, and by
						// any metadata column missing from the switch; the value is then dropped.
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column present in the table but absent from the metadata, for example one
				// added by a query join, is written straight to the row. No PropertyChanged is
				// raised for it.
				this.Row[name] = value;
			}
			else
			{
				// The message includes the requested name, which helps trace typos in data-binding
				// or dictionary keys.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}		
		
		/// <summary>
		/// The primary key. Reading returns null when the column holds no value.
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// Notification fires only when SetSystemGuid returns true, so assigning the
				// current value again raises no event.
				if(base.SetSystemGuid("Id", value)) OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Foreign key to the group. Changing it invalidates the cached Group.
		/// </summary>
		virtual public System.Nullable<System.Guid> GroupId
		{
			get
			{
				return base.GetSystemGuid("GroupId");
			}
			
			set
			{
				// Clearing the cache before raising the events means any handler that reads
				// UpToGroupByGroupId sees the new key rather than the stale object. The navigation
				// property's event fires before the key's own event.
				if(base.SetSystemGuid("GroupId", value)) 
				{
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					OnPropertyChanged("GroupId");
				}
			}
		}
		
		/// <summary>
		/// Foreign key to the user. It follows the same clear-then-notify sequence as GroupId, with
		/// _UpToUserByUserId.
		/// </summary>
		virtual public System.Nullable<System.Guid> UserId
		{
			get
			{
				return base.GetSystemGuid("UserId");
			}
			
			set
			{
				if(base.SetSystemGuid("UserId", value)) 
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		/// <summary>
		/// Nullable flag: null means the column has no value, which is distinct from false.
		/// </summary>
		virtual public System.Nullable<System.Boolean> AllowDocView
		{
			get
			{
				return base.GetSystemBoolean("AllowDocView");
			}
			
			set
			{
				// Every Boolean flag property below follows this pattern: read through
				// GetSystemBoolean, and notify only when SetSystemBoolean reports true.
				if(base.SetSystemBoolean("AllowDocView", value)) OnPropertyChanged("AllowDocView");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocSearch
		{
			get
			{
				return base.GetSystemBoolean("AllowDocSearch");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocSearch", value)) OnPropertyChanged("AllowDocSearch");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocBrowse
		{
			get
			{
				return base.GetSystemBoolean("AllowDocBrowse");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocBrowse", value)) OnPropertyChanged("AllowDocBrowse");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocAdd
		{
			get
			{
				return base.GetSystemBoolean("AllowDocAdd");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocAdd", value)) OnPropertyChanged("AllowDocAdd");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocEdit
		{
			get
			{
				return base.GetSystemBoolean("AllowDocEdit");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocEdit", value)) OnPropertyChanged("AllowDocEdit");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocMetaEdit
		{
			get
			{
				return base.GetSystemBoolean("AllowDocMetaEdit");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocMetaEdit", value)) OnPropertyChanged("AllowDocMetaEdit");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocDelete
		{
			get
			{
				return base.GetSystemBoolean("AllowDocDelete");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocDelete", value)) OnPropertyChanged("AllowDocDelete");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowApprovalProcessAssign
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessAssign");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessAssign", value)) OnPropertyChanged("AllowApprovalProcessAssign");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowWorkQueueAssign
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkQueueAssign");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkQueueAssign", value)) OnPropertyChanged("AllowWorkQueueAssign");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowRetentionOverride
		{
			get
			{
				return base.GetSystemBoolean("AllowRetentionOverride");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowRetentionOverride", value)) OnPropertyChanged("AllowRetentionOverride");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocTypeAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowDocTypeAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocTypeAdmin", value)) OnPropertyChanged("AllowDocTypeAdmin");
			}
		}
		
		/// <summary>
		/// Foreign key to the document type. Changing it clears _UpToDocTypeByDocTypeId and then
		/// notifies the navigation property before DocTypeId itself.
		/// </summary>
		virtual public System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value)) 
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowApprovalProcessAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessAdmin", value)) OnPropertyChanged("AllowApprovalProcessAdmin");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowWorkQueueAdmin
		{
			get
			{
				return base.GetSystemBoolean("AllowWorkQueueAdmin");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowWorkQueueAdmin", value)) OnPropertyChanged("AllowWorkQueueAdmin");
			}
		}
		
		/// <summary>
		/// The only string column. Unlike the flags and keys it is a reference type, so null is its
		/// empty state without Nullable.
		/// </summary>
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString("Type");
			}
			
			set
			{
				// Notification depends on SetSystemString's return value, so writing an identical
				// string raises nothing.
				if(base.SetSystemString("Type", value)) OnPropertyChanged("Type");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocShare
		{
			get
			{
				return base.GetSystemBoolean("AllowDocShare");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocShare", value)) OnPropertyChanged("AllowDocShare");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocViewInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowDocViewInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocViewInApprovalQueue", value)) OnPropertyChanged("AllowDocViewInApprovalQueue");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowAnnotationWrite
		{
			get
			{
				return base.GetSystemBoolean("AllowAnnotationWrite");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowAnnotationWrite", value)) OnPropertyChanged("AllowAnnotationWrite");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowAnnotationPrint
		{
			get
			{
				return base.GetSystemBoolean("AllowAnnotationPrint");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowAnnotationPrint", value)) OnPropertyChanged("AllowAnnotationPrint");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocDownload
		{
			get
			{
				return base.GetSystemBoolean("AllowDocDownload");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocDownload", value)) OnPropertyChanged("AllowDocDownload");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowApprovalProcessReview
		{
			get
			{
				return base.GetSystemBoolean("AllowApprovalProcessReview");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowApprovalProcessReview", value)) OnPropertyChanged("AllowApprovalProcessReview");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowDocEditInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowDocEditInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowDocEditInApprovalQueue", value)) OnPropertyChanged("AllowDocEditInApprovalQueue");
			}
		}
		
		virtual public System.Nullable<System.Boolean> AllowFieldEditInApprovalQueue
		{
			get
			{
				return base.GetSystemBoolean("AllowFieldEditInApprovalQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("AllowFieldEditInApprovalQueue", value)) OnPropertyChanged("AllowFieldEditInApprovalQueue");
			}
		}
		
		#region String Properties

		/// <summary>
		/// Hidden from property grids and designers via BrowsableAttribute(false), so bound UI
		/// shows the typed columns instead of this wrapper object.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created lazily on first access. Because the backing field is not serialized, a
				// deserialized entity rebuilds its wrapper here on first use.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion		

		#region String Properties

		/// <summary>
		/// Text view over the entity's typed properties. Getters format values as strings, and
		/// setters parse strings and assign through the typed properties, so notifications and
		/// foreign-key cache clearing still happen.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps a reference to the owning entity; every property reads and writes that
			/// entity's current row.
			/// </summary>
			public esStrings(esDocTypePermission entity)
			{
				this.entity = entity;
			}
			
			/// <summary>
			/// Round-trips with its setter: a Guid read out in its default hyphenated text form
			/// parses back to the same value.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null is reported as String.Empty, so callers cannot tell null from an empty
					// string. Any non-null Guid is formatted by Convert.ToString.
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null and "" both clear the column, which mirrors the getter's mapping of
					// null to String.Empty.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else 
						entity.Id = new Guid(value);
				}
			}
				
			public System.String GroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.GroupId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.GroupId = null;
					else 
						entity.GroupId = new Guid(value);
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else 
						entity.UserId = new Guid(value);
				}
			}
				
			/// <summary>
			/// Getter output "True" or "False" can be fed back to the setter unchanged, since
			/// Convert.ToBoolean parses those words.
			/// </summary>
			public System.String AllowDocView
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocView;
					// Convert.ToString on a boxed Boolean yields "True" or "False" with capital
					// first letters.
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty input maps to null, not false. Any other text must parse as a Boolean,
					// or FormatException is thrown.
					if(value == null || value.Length == 0) 
						entity.AllowDocView = null;
					else 
						entity.AllowDocView = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocSearch
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocSearch;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocSearch = null;
					else 
						entity.AllowDocSearch = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocBrowse
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocBrowse;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocBrowse = null;
					else 
						entity.AllowDocBrowse = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocAdd
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocAdd;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocAdd = null;
					else 
						entity.AllowDocAdd = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocEdit
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocEdit;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocEdit = null;
					else 
						entity.AllowDocEdit = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocMetaEdit
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocMetaEdit;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocMetaEdit = null;
					else 
						entity.AllowDocMetaEdit = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocDelete
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocDelete;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocDelete = null;
					else 
						entity.AllowDocDelete = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowApprovalProcessAssign
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowApprovalProcessAssign;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowApprovalProcessAssign = null;
					else 
						entity.AllowApprovalProcessAssign = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowWorkQueueAssign
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowWorkQueueAssign;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowWorkQueueAssign = null;
					else 
						entity.AllowWorkQueueAssign = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowRetentionOverride
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowRetentionOverride;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowRetentionOverride = null;
					else 
						entity.AllowRetentionOverride = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocTypeAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocTypeAdmin;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocTypeAdmin = null;
					else 
						entity.AllowDocTypeAdmin = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else 
						entity.DocTypeId = new Guid(value);
				}
			}
				
			public System.String AllowApprovalProcessAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowApprovalProcessAdmin;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowApprovalProcessAdmin = null;
					else 
						entity.AllowApprovalProcessAdmin = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowWorkQueueAdmin
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowWorkQueueAdmin;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowWorkQueueAdmin = null;
					else 
						entity.AllowWorkQueueAdmin = System.Convert.ToBoolean(value);
				}
			}
				
			/// <summary>
			/// For Type the conversions have no parsing effect, but the setter still changes ""
			/// into null.
			/// </summary>
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// This is where SetProperty's string path turns an empty Type into a null
					// column value.
					if(value == null || value.Length == 0) 
						entity.Type = null;
					else 
						entity.Type = System.Convert.ToString(value);
				}
			}
				
			public System.String AllowDocShare
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocShare;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocShare = null;
					else 
						entity.AllowDocShare = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocViewInApprovalQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocViewInApprovalQueue;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocViewInApprovalQueue = null;
					else 
						entity.AllowDocViewInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowAnnotationWrite
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowAnnotationWrite;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowAnnotationWrite = null;
					else 
						entity.AllowAnnotationWrite = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowAnnotationPrint
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowAnnotationPrint;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowAnnotationPrint = null;
					else 
						entity.AllowAnnotationPrint = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocDownload
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocDownload;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocDownload = null;
					else 
						entity.AllowDocDownload = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowApprovalProcessReview
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowApprovalProcessReview;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowApprovalProcessReview = null;
					else 
						entity.AllowApprovalProcessReview = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowDocEditInApprovalQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowDocEditInApprovalQueue;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowDocEditInApprovalQueue = null;
					else 
						entity.AllowDocEditInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
				
			public System.String AllowFieldEditInApprovalQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowFieldEditInApprovalQueue;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.AllowFieldEditInApprovalQueue = null;
					else 
						entity.AllowFieldEditInApprovalQueue = System.Convert.ToBoolean(value);
				}
			}
			
			/// <summary>
			/// Owning entity. It is assigned once in the constructor and is not replaced later.
			/// </summary>
			private esDocTypePermission entity;
		}
		#endregion

		/// <summary>
		/// Excluded from serialization; the str getter recreates it on demand.
		/// </summary>
		[NonSerialized]
		private esDocTypePermission.esStrings esstrings = null;

		/// <summary>
		/// Prepares a query for this entity. Both steps must happen before Load so that results
		/// land in this entity and run over the same connection.
		/// </summary>
		protected void InitQuery(esDocTypePermissionQuery query)
		{
			// Routes the loaded DataTable into OnQueryLoaded, which is how a query Load call ends
			// up populating this object.
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Shares the entity's connection so the query uses the same connection settings as the
			// entity.
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// DebuggerNonUserCode lets the debugger step over this callback when stepping through user
		/// code.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded( DataTable table ) 
		{
			// The table's rows are copied into the entity first, and retVal reports whether
			// population succeeded.
			bool retVal = this.PopulateEntity( table );  
			// The row-count check runs after PopulateEntity, so when a key or filter matches
			// several rows the rows are already loaded at the moment the exception is thrown; zero
			// or one row passes.
			if (this.RowCount > 1)
			{
				throw new Exception("esDocTypePermission can only hold one record of data");
			}
			return retVal;
		}				
	}
}
