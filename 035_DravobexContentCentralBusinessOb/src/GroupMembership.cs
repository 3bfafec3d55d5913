/*
 * Entity for one row that links a user to a group. Save first runs
 * EnsureServiceIdentityRelationshipMutationAllowed, which throws when a user id the row touches is
 * reported by the integration client manager. After the base save it walks each doc type the group
 * holds permissions on and updates the user's per-doc-type defaults: on adds and edits it sets the
 * default doc type, on new rows it copies admin search defaults, and on deletes it removes
 * defaults the user no longer has rights to and deletes the user's work-queue completions.
 * MarkAsDeleted must run before a deleting Save, because it stores the ids that Save reads
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'GroupMembership' table
	/// </summary>

	[Serializable]
	public class GroupMembership : esGroupMembership
	{
		/// <summary>
		/// Set only by AddNew; Save reads it to decide whether to copy admin default search and
		/// result fields to the user.
		/// </summary>
		private bool _isNew = false;

		/// <summary>
		/// Ids taken in MarkAsDeleted; Save uses these instead of UserId and GroupId when the row
		/// was deleted.
		/// </summary>
		private System.Guid _deletedUserId;
		private System.Guid _deletedGroupId;

		GroupMembershipQuery query = null;

		public bool LoadCustom(System.Guid groupId, System.Guid userId)
		{
			// Both ids must match, joined with And; returns the result of Query.Load.
			this.Query.Where(this.Query.And(this.Query.GroupId.Equal(groupId), this.Query.UserId.Equal(userId)));
			return this.Query.Load();
		}

		/// <summary>
		/// 	Used internally by the entity's AddNew method.
		/// </summary>
		override public void AddNew()
		{
			// Defaults are set after base.AddNew; both ids start as Guid.Empty, so callers must
			// assign real ids before saving.
			base.AddNew();
			this._isNew = true;

			// Set defaults
			this.GroupId = System.Guid.Empty;
			this.UserId = System.Guid.Empty;
		}

		/// <summary>
		/// 	Used internally by the entity's MarkAsDeleted method.
		/// </summary>
		public override void MarkAsDeleted()
		{
			// UserId and GroupId are nullable, so .Value throws InvalidOperationException here if
			// either is null; the ids are captured before base.MarkAsDeleted runs.
			this._deletedUserId = this.UserId.Value;
			this._deletedGroupId = this.GroupId.Value;
			base.MarkAsDeleted();
		}	
		
		public override void Save()
		{
			// The guard runs before anything is written; it returns at once for Unchanged and
			// Deleted rows, so deletes are not checked.
			this.EnsureServiceIdentityRelationshipMutationAllowed();

			// Row state is read before base.Save because the post-save steps must know whether
			// this save was a delete.
			bool deleted = false;
			if (this.es.RowState == DataRowState.Deleted)
				deleted = true;
			base.Save();

			Guid userId = deleted ? this._deletedUserId : this.UserId.Value;
			Guid groupId = deleted ? this._deletedGroupId : this.GroupId.Value;

			// Finds the distinct doc types the group has permissions on; when the load finds none,
			// Save ends with no further changes.
			DocTypePermissionCollection perms = new DocTypePermissionCollection();
			DocTypePermissionQuery permQuery = perms.Query;
			permQuery.Select(permQuery.DocTypeId);
			permQuery.Where(permQuery.GroupId == groupId);
			permQuery.es.Distinct = true;
			if (!permQuery.Load())
				return;

			foreach (DocTypePermission item in perms)
			{
				Guid docTypeId = item.DocTypeId.Value;
				// Loads the group's own permission row for this doc type, which the flags below
				// are read from.
				DocTypePermission perm = new DocTypePermission();
                perm.LoadByDocTypeAndGuid(docTypeId, groupId,
                    GuidType.Group);
				// On inserts and edits, a group that may add documents to this doc type makes it
				// the user's default doc type.
				if (!deleted)
				{
					if (perm.AllowDocAdd.Value)
						perm.SetUserDefaultDocType(userId);
				}
				// Only for a membership created through AddNew on this instance: search and result
				// field defaults are copied from admin defaults when the group may search or view.
				if (this._isNew)
				{
					if (perm.AllowDocSearch.Value)
                        DocTypeDefaultUserSearchFieldCollection.
                            UpdateFieldsUsingAdminDefaults(docTypeId, userId);
                }
				if (this._isNew)
                {
					if (perm.AllowDocView.Value)
                        DocTypeDefaultUserSearchResultFieldCollection.
                            UpdateFieldsUsingAdminDefaults(docTypeId, userId);
				}
				// On a delete, defaults are removed only when UserIsMemberOfDocType finds no
				// remaining access for that flag. DeleteByUser runs inside the loop, once for each
				// doc type found.
				if (deleted && userId != Guid.Empty)
				{
					if (!DocTypePermissionCollection.UserIsMemberOfDocType
						(userId, docTypeId, DocTypePermissionMetadata.ColumnNames.AllowDocSearch, true))
					{
						DocTypeDefaultUserSearchFieldCollection.
							RemoveByDocTypeAndUser(docTypeId, userId);
					}
					if (!DocTypePermissionCollection.UserIsMemberOfDocType
						(userId, docTypeId, DocTypePermissionMetadata.ColumnNames.AllowDocView, true))
					{
						DocTypeDefaultUserSearchResultFieldCollection.
							RemoveByDocTypeAndUser(docTypeId, userId);
					}
					WorkQueueDocumentCompletionCollection.DeleteByUser(userId);
				}
			}
        }

		/// <summary>
		/// Collects the current user id and, for a Modified row, the original user id too, so
		/// moving a membership away from a service account is also refused. The HashSet stops one
		/// id from being checked twice when the user id did not change. Throws
		/// InvalidOperationException if any collected id is returned by GetBackingServiceUserIds.
		/// </summary>
		internal void EnsureServiceIdentityRelationshipMutationAllowed()
		{
			if (this.es.RowState == DataRowState.Unchanged || this.es.RowState == DataRowState.Deleted)
				return;

			var userIds = new System.Collections.Generic.HashSet<System.Guid>();
			if (this.UserId.HasValue)
				userIds.Add(this.UserId.Value);
			if (this.es.RowState == DataRowState.Modified)
			{
				var originalUserId = this.GetOriginalColumnValue(
					GroupMembershipMetadata.ColumnNames.UserId, DataRowVersion.Original);
				if (originalUserId != null && originalUserId != System.DBNull.Value)
					userIds.Add((System.Guid)originalUserId);
			}

			var manager = new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
			if (manager.GetBackingServiceUserIds(userIds).Count > 0)
			{
				throw new System.InvalidOperationException(
					"This account belongs to an API connection and cannot be edited. " +
					"Manage or revoke the connection from Administration > API Connections.");
			}
		}

		/// <summary>
		/// Does nothing when the group cannot be loaded or the user is already in it, so repeated
		/// calls add no duplicate membership.
		/// </summary>
		public static void AddUserToGroup(Guid userId, Guid groupId)
		{
			Group group = new Group();
			if( group.LoadByPrimaryKey(groupId) )
			{
				if (!group.HasUser(userId))
					group.AddUser(userId);
			}
		}

		#region UpTo___ByGroupId - Many To One

		/// <summary>
		/// Many to One
		/// </summary>
		[XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				// Loads the group once, on first access, on this entity's connection name and
				// registers it with SetPreSave; a null GroupId leaves it null.
				if(this._UpToGroupByGroupId == null && GroupId != null)
				{
					this._UpToGroupByGroupId = new Group();
					this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
					this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
					this._UpToGroupByGroupId.Query.Load();
				}

				return this._UpToGroupByGroupId;
			}
			set
			{
				// Clears the old registration, copies the new group's Id into GroupId or sets it
				// to null, and raises PropertyChanged only when the reference differs.
				this.RemovePreSave("UpToGroupByGroupId");
				
				bool changed = this._UpToGroupByGroupId != value;

				if(value == null)
				{
					this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
					this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
				}
				
				if (changed)
				{ 
					this.OnPropertyChanged("UpToGroupByGroupId"); 
				}
			}
		}
		#endregion
		
		#region UpTo___ByUserId - Many To One

		/// <summary>
		/// Many to One
		/// </summary>
		[XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy load and registration as the group property, keyed on UserId.
				if(this._UpToUserByUserId == null && UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if (changed)
				{ 
					this.OnPropertyChanged("UpToUserByUserId"); 
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		#region IHierarchical Members

		/// <summary>
		/// Before a save, copies the Id of each attached related entity into the matching foreign
		/// key, unless this row is deleted.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				this.GroupId = this._UpToGroupByGroupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

		public GroupMembership()
		{
		}

		/// <summary>
		/// Used by GroupMembershipCollection.CreateEntityForCollection to wrap each loaded row.
		/// </summary>
		public GroupMembership(DataRow row)
			: base(row)
		{
		}

		#region Housekeeping methods
		override protected IMetadata Meta
		{
			get
			{
				return GroupMembershipMetadata.Meta();
			}
		}	

		/// <summary>
		/// Shares the lazily built query field with Query, so both hand out the same instance.
		/// </summary>
		override protected esGroupMembershipQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new GroupMembershipQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		#endregion
		
		[Browsable(false)]
		public GroupMembershipQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new GroupMembershipQuery();
					this.InitQuery(query);
				}	
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it and loads through it.
		/// </summary>
		public bool Load(GroupMembershipQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
	}
}
