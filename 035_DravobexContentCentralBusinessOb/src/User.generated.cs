/*
 * Ties a User row to its related records, each loaded lazily and cached in a private field: six
 * child collections and three single child records matched on their UserId column, plus one parent
 * ActiveDirectoryDomain matched on this user's ActiveDirectoryDomainId. On first access, each
 * getter creates its object, gives it this user's connection name and registers it with the base
 * class under the property's name. It runs a query only when the key it filters on is non-null.
 * The ApplyPreSaveKeys, ApplyPostSaveKeys and ApplyPostOneSaveKeys overrides then copy key values
 * across the cached objects: the parent's Id into ActiveDirectoryDomainId, and this user's Id into
 * UserId of newly added children. Query, GetDynamicQuery, QueryReset and Load all work on one
 * shared UserQuery field.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'User' table
	/// </summary>
	public partial class User : esUser
	{
		#region AdminPermissionCollectionByUserId - Zero To Many
		
		/// <summary>
		/// Child rows whose UserId equals this user's Id. The same lazy pattern repeats for every
		/// collection below; only the collection type and filter column change.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public AdminPermissionCollection AdminPermissionCollectionByUserId
		{
			get
			{
				// Runs only on first access. Later reads return the cached collection even if Id
				// has changed since, so its rows reflect the Id seen on first access until the
				// setter clears the field.
				if(this._AdminPermissionCollectionByUserId == null)
				{
					this._AdminPermissionCollectionByUserId = new AdminPermissionCollection();
					// Copying the connection name makes the child query run on the same named
					// connection as this user.
					this._AdminPermissionCollectionByUserId.es.Connection.Name = this.es.Connection.Name;
					// Registration happens before the Id check, so even the empty collection of an
					// unsaved user is tracked. Rows added to it get their UserId from
					// ApplyPostSaveKeys.
					this.SetPostSave("AdminPermissionCollectionByUserId", this._AdminPermissionCollectionByUserId);

					// A null Id means no query runs and the collection stays empty. Its foreign
					// key is then filled in later by ApplyPostSaveKeys rather than by fks.
					if(this.Id != null)
					{
						// Filters to rows whose UserId matches this Id, then loads them into the
						// cached collection.
						this._AdminPermissionCollectionByUserId.Query.Where(this._AdminPermissionCollectionByUserId.Query.UserId == this.Id);
						this._AdminPermissionCollectionByUserId.Query.Load();

						// Auto-hookup Foreign Keys
						this._AdminPermissionCollectionByUserId.fks.Add(AdminPermissionMetadata.ColumnNames.UserId, this.Id);
					}
				}

				return this._AdminPermissionCollectionByUserId;
			}
			
			// Only null is accepted, and any other value throws. Assigning null drops the cache so
			// the next read reloads from the database.
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				// When nothing is cached, assigning null does nothing and raises no change
				// notification.
				if(this._AdminPermissionCollectionByUserId != null) 
				{ 
					// Unregistering comes before clearing the field, so the discarded collection
					// is no longer tied to this user's save.
					this.RemovePostSave("AdminPermissionCollectionByUserId"); 
					this._AdminPermissionCollectionByUserId = null;
					
					this.OnPropertyChanged("AdminPermissionCollectionByUserId");
				} 
			} 			
		}
		
		private AdminPermissionCollection _AdminPermissionCollectionByUserId;
		#endregion

		#region ApprovalProcessMemberCollectionByUserId - Zero To Many
		
		/// <summary>
		/// Same lazy, cached pattern, filtered on ApprovalProcessMember's UserId column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByUserId
		{
			get
			{
				if(this._ApprovalProcessMemberCollectionByUserId == null)
				{
					this._ApprovalProcessMemberCollectionByUserId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessMemberCollectionByUserId", this._ApprovalProcessMemberCollectionByUserId);

					if(this.Id != null)
					{
						this._ApprovalProcessMemberCollectionByUserId.Query.Where(this._ApprovalProcessMemberCollectionByUserId.Query.UserId == this.Id);
						this._ApprovalProcessMemberCollectionByUserId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberCollectionByUserId.fks.Add(ApprovalProcessMemberMetadata.ColumnNames.UserId, this.Id);
					}
				}

				return this._ApprovalProcessMemberCollectionByUserId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ApprovalProcessMemberCollectionByUserId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessMemberCollectionByUserId"); 
					this._ApprovalProcessMemberCollectionByUserId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByUserId");
				} 
			} 			
		}
		
		private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByUserId;
		#endregion

		#region ApprovalProcessStepCollectionByUserId - Zero To Many
		
		/// <summary>
		/// Same lazy, cached pattern, filtered on ApprovalProcessStep's UserId column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessStepCollection ApprovalProcessStepCollectionByUserId
		{
			get
			{
				if(this._ApprovalProcessStepCollectionByUserId == null)
				{
					this._ApprovalProcessStepCollectionByUserId = new ApprovalProcessStepCollection();
					this._ApprovalProcessStepCollectionByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStepCollectionByUserId", this._ApprovalProcessStepCollectionByUserId);

					if(this.Id != null)
					{
						this._ApprovalProcessStepCollectionByUserId.Query.Where(this._ApprovalProcessStepCollectionByUserId.Query.UserId == this.Id);
						this._ApprovalProcessStepCollectionByUserId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessStepCollectionByUserId.fks.Add(ApprovalProcessStepMetadata.ColumnNames.UserId, this.Id);
					}
				}

				return this._ApprovalProcessStepCollectionByUserId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ApprovalProcessStepCollectionByUserId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessStepCollectionByUserId"); 
					this._ApprovalProcessStepCollectionByUserId = null;
					
					this.OnPropertyChanged("ApprovalProcessStepCollectionByUserId");
				} 
			} 			
		}
		
		private ApprovalProcessStepCollection _ApprovalProcessStepCollectionByUserId;
		#endregion

		#region GroupMembershipCollectionByUserId - Zero To Many
		
		/// <summary>
		/// Same lazy, cached pattern, filtered on GroupMembership's UserId column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public GroupMembershipCollection GroupMembershipCollectionByUserId
		{
			get
			{
				if(this._GroupMembershipCollectionByUserId == null)
				{
					this._GroupMembershipCollectionByUserId = new GroupMembershipCollection();
					this._GroupMembershipCollectionByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("GroupMembershipCollectionByUserId", this._GroupMembershipCollectionByUserId);

					if(this.Id != null)
					{
						this._GroupMembershipCollectionByUserId.Query.Where(this._GroupMembershipCollectionByUserId.Query.UserId == this.Id);
						this._GroupMembershipCollectionByUserId.Query.Load();

						// Auto-hookup Foreign Keys
						this._GroupMembershipCollectionByUserId.fks.Add(GroupMembershipMetadata.ColumnNames.UserId, this.Id);
					}
				}

				return this._GroupMembershipCollectionByUserId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._GroupMembershipCollectionByUserId != null) 
				{ 
					this.RemovePostSave("GroupMembershipCollectionByUserId"); 
					this._GroupMembershipCollectionByUserId = null;
					
					this.OnPropertyChanged("GroupMembershipCollectionByUserId");
				} 
			} 			
		}
		
		private GroupMembershipCollection _GroupMembershipCollectionByUserId;
		#endregion

		#region PostScanDocumentCollectionByUserId - Zero To Many
		
		/// <summary>
		/// Same lazy, cached pattern, filtered on PostScanDocument's UserId column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PostScanDocumentCollection PostScanDocumentCollectionByUserId
		{
			get
			{
				if(this._PostScanDocumentCollectionByUserId == null)
				{
					this._PostScanDocumentCollectionByUserId = new PostScanDocumentCollection();
					this._PostScanDocumentCollectionByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("PostScanDocumentCollectionByUserId", this._PostScanDocumentCollectionByUserId);

					if(this.Id != null)
					{
						this._PostScanDocumentCollectionByUserId.Query.Where(this._PostScanDocumentCollectionByUserId.Query.UserId == this.Id);
						this._PostScanDocumentCollectionByUserId.Query.Load();

						// Auto-hookup Foreign Keys
						this._PostScanDocumentCollectionByUserId.fks.Add(PostScanDocumentMetadata.ColumnNames.UserId, this.Id);
					}
				}

				return this._PostScanDocumentCollectionByUserId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._PostScanDocumentCollectionByUserId != null) 
				{ 
					this.RemovePostSave("PostScanDocumentCollectionByUserId"); 
					this._PostScanDocumentCollectionByUserId = null;
					
					this.OnPropertyChanged("PostScanDocumentCollectionByUserId");
				} 
			} 			
		}
		
		private PostScanDocumentCollection _PostScanDocumentCollectionByUserId;
		#endregion

		#region UserDocTypePermissionLimitingFieldValueCollectionByUserId - Zero To Many
		
		/// <summary>
		/// Same lazy, cached pattern, filtered on UserDocTypePermissionLimitingFieldValue's UserId
		/// column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public UserDocTypePermissionLimitingFieldValueCollection UserDocTypePermissionLimitingFieldValueCollectionByUserId
		{
			get
			{
				if(this._UserDocTypePermissionLimitingFieldValueCollectionByUserId == null)
				{
					this._UserDocTypePermissionLimitingFieldValueCollectionByUserId = new UserDocTypePermissionLimitingFieldValueCollection();
					this._UserDocTypePermissionLimitingFieldValueCollectionByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("UserDocTypePermissionLimitingFieldValueCollectionByUserId", this._UserDocTypePermissionLimitingFieldValueCollectionByUserId);

					if(this.Id != null)
					{
						this._UserDocTypePermissionLimitingFieldValueCollectionByUserId.Query.Where(this._UserDocTypePermissionLimitingFieldValueCollectionByUserId.Query.UserId == this.Id);
						this._UserDocTypePermissionLimitingFieldValueCollectionByUserId.Query.Load();

						// Auto-hookup Foreign Keys
						this._UserDocTypePermissionLimitingFieldValueCollectionByUserId.fks.Add(UserDocTypePermissionLimitingFieldValueMetadata.ColumnNames.UserId, this.Id);
					}
				}

				return this._UserDocTypePermissionLimitingFieldValueCollectionByUserId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._UserDocTypePermissionLimitingFieldValueCollectionByUserId != null) 
				{ 
					this.RemovePostSave("UserDocTypePermissionLimitingFieldValueCollectionByUserId"); 
					this._UserDocTypePermissionLimitingFieldValueCollectionByUserId = null;
					
					this.OnPropertyChanged("UserDocTypePermissionLimitingFieldValueCollectionByUserId");
				} 
			} 			
		}
		
		private UserDocTypePermissionLimitingFieldValueCollection _UserDocTypePermissionLimitingFieldValueCollectionByUserId;
		#endregion

		#region UserOptions - One To One
		
		/// <summary>
		/// Single child record keyed by UserId. It is registered with SetPostOneSave instead of
		/// SetPostSave, and no fks entry is added. ApplyPostOneSaveKeys supplies its UserId when it
		/// is newly added.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public UserOptions UserOptions
		{
			get
			{
				if(this._UserOptions == null)
				{
					this._UserOptions = new UserOptions();
					this._UserOptions.es.Connection.Name = this.es.Connection.Name;
					// The object is created and registered even when Id is null. A new user
					// therefore always has a UserOptions instance to fill in.
					this.SetPostOneSave("UserOptions", this._UserOptions);

					if(this.Id != null)
					{
						this._UserOptions.Query.Where(this._UserOptions.Query.UserId == this.Id);
						this._UserOptions.Query.Load();
					}
				}

				return this._UserOptions;
			}
			
			// Like the collection setters, this accepts only null, and it unregisters via
			// RemovePostOneSave before dropping the cache.
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				 
				if(this._UserOptions != null) 
				{ 
					this.RemovePostOneSave("UserOptions"); 
					this._UserOptions = null;
					
					this.OnPropertyChanged("UserOptions");
				} 
			}          
		}
		
		private UserOptions _UserOptions;
		#endregion

		#region UIThemeMember - One To One
		
		/// <summary>
		/// Same one-to-one pattern as UserOptions, filtered on UIThemeMember's UserId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public UIThemeMember UIThemeMember
		{
			get
			{
				if(this._UIThemeMember == null)
				{
					this._UIThemeMember = new UIThemeMember();
					this._UIThemeMember.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("UIThemeMember", this._UIThemeMember);

					if(this.Id != null)
					{
						this._UIThemeMember.Query.Where(this._UIThemeMember.Query.UserId == this.Id);
						this._UIThemeMember.Query.Load();
					}
				}

				return this._UIThemeMember;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				 
				if(this._UIThemeMember != null) 
				{ 
					this.RemovePostOneSave("UIThemeMember"); 
					this._UIThemeMember = null;
					
					this.OnPropertyChanged("UIThemeMember");
				} 
			}          
		}
		
		private UIThemeMember _UIThemeMember;
		#endregion

		#region UIThemev7Member - One To One
		
		/// <summary>
		/// Same one-to-one pattern as UserOptions, filtered on UIThemev7Member's UserId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public UIThemev7Member UIThemev7Member
		{
			get
			{
				if(this._UIThemev7Member == null)
				{
					this._UIThemev7Member = new UIThemev7Member();
					this._UIThemev7Member.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("UIThemev7Member", this._UIThemev7Member);

					if(this.Id != null)
					{
						this._UIThemev7Member.Query.Where(this._UIThemev7Member.Query.UserId == this.Id);
						this._UIThemev7Member.Query.Load();
					}
				}

				return this._UIThemev7Member;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				 
				if(this._UIThemev7Member != null) 
				{ 
					this.RemovePostOneSave("UIThemev7Member"); 
					this._UIThemev7Member = null;
					
					this.OnPropertyChanged("UIThemev7Member");
				} 
			}          
		}
		
		private UIThemev7Member _UIThemev7Member;
		#endregion

		#region UpToActiveDirectoryDomainByActiveDirectoryDomainId - Many To One

		/// <summary>
		/// Parent domain looked up by this user's ActiveDirectoryDomainId. If that key is null and
		/// nothing is cached, the getter returns null without querying.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ActiveDirectoryDomain UpToActiveDirectoryDomainByActiveDirectoryDomainId
		{
			get
			{
				// Once cached, the parent is not reloaded if ActiveDirectoryDomainId is later set
				// directly. On save, ApplyPreSaveKeys copies the cached parent's Id back over that
				// key unless the user is deleted.
				if(this._UpToActiveDirectoryDomainByActiveDirectoryDomainId == null
					&& ActiveDirectoryDomainId != null)
				{
					this._UpToActiveDirectoryDomainByActiveDirectoryDomainId = new ActiveDirectoryDomain();
					this._UpToActiveDirectoryDomainByActiveDirectoryDomainId.es.Connection.Name = this.es.Connection.Name;
					// Registered with SetPreSave, unlike the children, so ApplyPreSaveKeys can
					// read the parent's Id.
					this.SetPreSave("UpToActiveDirectoryDomainByActiveDirectoryDomainId", this._UpToActiveDirectoryDomainByActiveDirectoryDomainId);
					this._UpToActiveDirectoryDomainByActiveDirectoryDomainId.Query.Where(this._UpToActiveDirectoryDomainByActiveDirectoryDomainId.Query.Id == this.ActiveDirectoryDomainId);
					this._UpToActiveDirectoryDomainByActiveDirectoryDomainId.Query.Load();
				}

				return this._UpToActiveDirectoryDomainByActiveDirectoryDomainId;
			}
			
			// Unlike the child setters, this accepts a real object. The old registration is
			// removed first so a replaced parent stays no longer attached.
			set
			{
				this.RemovePreSave("UpToActiveDirectoryDomainByActiveDirectoryDomainId");

				if(value == null)
				{
					// Null clears both the foreign key and the cache, so the getter then returns
					// null.
					this.ActiveDirectoryDomainId = null;
					this._UpToActiveDirectoryDomainByActiveDirectoryDomainId = null;
				}
				else
				{
					// The key is copied now, but value.Id may still be null for a new parent.
					// Registering it lets ApplyPreSaveKeys copy the Id again once it has one.
					this.ActiveDirectoryDomainId = value.Id;
					this._UpToActiveDirectoryDomainByActiveDirectoryDomainId = value;
					this.SetPreSave("UpToActiveDirectoryDomainByActiveDirectoryDomainId", this._UpToActiveDirectoryDomainByActiveDirectoryDomainId);
				}
			}
		}
		#endregion

		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Only the six child collections are listed. The one-to-one records and the parent
			// domain are left out. Each entry pairs a property name with its collection type and a
			// new element instance.
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "AdminPermissionCollectionByUserId", typeof(AdminPermissionCollection), new AdminPermission()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByUserId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepCollectionByUserId", typeof(ApprovalProcessStepCollection), new ApprovalProcessStep()));
			props.Add(new esPropertyDescriptor(this, "GroupMembershipCollectionByUserId", typeof(GroupMembershipCollection), new GroupMembership()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentCollectionByUserId", typeof(PostScanDocumentCollection), new PostScanDocument()));
			props.Add(new esPropertyDescriptor(this, "UserDocTypePermissionLimitingFieldValueCollectionByUserId", typeof(UserDocTypePermissionLimitingFieldValueCollection), new UserDocTypePermissionLimitingFieldValue()));
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted users are skipped. Otherwise the cached parent's current Id overwrites
			// ActiveDirectoryDomainId, covering a parent whose Id was assigned after the setter
			// ran.
			if(!this.es.IsDeleted && this._UpToActiveDirectoryDomainByActiveDirectoryDomainId != null)
			{
				this.ActiveDirectoryDomainId = this._UpToActiveDirectoryDomainByActiveDirectoryDomainId.Id;
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Reads the private fields rather than the properties, so collections never accessed
			// stay null, are skipped and trigger no load. Example: a new user saved with Id 42 and
			// two newly added GroupMembership rows leaves both rows with UserId 42. Rows that were
			// loaded keep their UserId.
			if(this._AdminPermissionCollectionByUserId != null)
			{
				foreach(AdminPermission obj in this._AdminPermissionCollectionByUserId)
				{
					if(obj.es.IsAdded)
					{
						obj.UserId = this.Id;
					}
				}
			}
			// Same step for ApprovalProcessMember rows.
			if(this._ApprovalProcessMemberCollectionByUserId != null)
			{
				foreach(ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByUserId)
				{
					if(obj.es.IsAdded)
					{
						obj.UserId = this.Id;
					}
				}
			}
			// Same step for ApprovalProcessStep rows.
			if(this._ApprovalProcessStepCollectionByUserId != null)
			{
				foreach(ApprovalProcessStep obj in this._ApprovalProcessStepCollectionByUserId)
				{
					if(obj.es.IsAdded)
					{
						obj.UserId = this.Id;
					}
				}
			}
			// Same step for GroupMembership rows.
			if(this._GroupMembershipCollectionByUserId != null)
			{
				foreach(GroupMembership obj in this._GroupMembershipCollectionByUserId)
				{
					if(obj.es.IsAdded)
					{
						obj.UserId = this.Id;
					}
				}
			}
			// Same step for PostScanDocument rows.
			if(this._PostScanDocumentCollectionByUserId != null)
			{
				foreach(PostScanDocument obj in this._PostScanDocumentCollectionByUserId)
				{
					if(obj.es.IsAdded)
					{
						obj.UserId = this.Id;
					}
				}
			}
			// Same step for UserDocTypePermissionLimitingFieldValue rows.
			if(this._UserDocTypePermissionLimitingFieldValueCollectionByUserId != null)
			{
				foreach(UserDocTypePermissionLimitingFieldValue obj in this._UserDocTypePermissionLimitingFieldValueCollectionByUserId)
				{
					if(obj.es.IsAdded)
					{
						obj.UserId = this.Id;
					}
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			// One-to-one counterpart of ApplyPostSaveKeys. Only a cached, newly added record
			// receives this user's Id. A loaded record keeps its UserId, and one never accessed is
			// skipped.
			if(this._UserOptions != null)
			{
				if(this._UserOptions.es.IsAdded)
				{
					this._UserOptions.UserId = this.Id;
				}
			}
			if(this._UIThemeMember != null)
			{
				if(this._UIThemeMember.es.IsAdded)
				{
					this._UIThemeMember.UserId = this.Id;
				}
			}
			if(this._UIThemev7Member != null)
			{
				if(this._UIThemev7Member.es.IsAdded)
				{
					this._UIThemev7Member.UserId = this.Id;
				}
			}
		}

		/// <summary>
		/// Creates an empty user with no query and no related records cached.
		/// </summary>
		public User()
		{
		}

		/// <summary>
		/// Builds the user from an existing DataRow through the base constructor.
		/// </summary>
		public User(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Column metadata comes from UserMetadata.Meta() on each read.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return UserMetadata.Meta();
			}
		}

		/// <summary>
		/// Shares the query field with the Query property, so the base class and callers build on
		/// the same UserQuery.
		/// </summary>
		protected override esUserQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UserQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public UserQuery Query
		{
			get
			{
				// Created on first use and initialised through InitQuery. Conditions added
				// afterwards stay on it until QueryReset or Load replaces it.
				if(this.query == null)
				{
					this.query = new UserQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Drops the current query so the next access to Query or GetDynamicQuery builds and
		/// initialises a fresh one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the shared query with the caller's and initialises it before loading. Because
		/// the field is already set, Query returns that same object, and Load's boolean result is
		/// passed back.
		/// </summary>
		public bool Load(UserQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Lazily created UserQuery shared by Query, GetDynamicQuery, QueryReset and Load.
		/// </summary>
		private UserQuery query;
	}
}
