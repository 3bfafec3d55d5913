/*
 * Holds one group row through the EntitySpaces entity base and adds name lookups, membership
 * checks and a delete path that first clears the group's workflow links. Nine child collections
 * are each keyed by the group's Id. Each is loaded lazily on first read, registered to be saved
 * after the group, and given a foreign-key entry so that new items take the group's Id. Once the
 * group itself is saved, ApplyPostSaveKeys copies its Id into children added to any collection
 * that has already been read. One cached query object backs Query, GetDynamicQuery, Load and
 * LoadCustom, and it keeps its conditions until QueryReset or Load replaces it.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class Group : esGroup
	{
        /// <summary>
        /// Loads the group whose Name equals the argument into this entity and returns the result
        /// of Query.Load, which is true when a matching row came back.
        /// </summary>
        public bool LoadCustom(string name)
        {
            // The condition goes onto the query cached in the query field, so anything already set
            // on that query stays in effect for this load, such as the column choice made in
            // GetId.
            this.Query.Where(this.Query.Name == name);
            return this.Query.Load();
        }

        /// <summary>
        /// Gives a new group its defaults: empty Name and Description and a creation time in UTC
        /// rather than local time.
        /// </summary>
        public override void AddNew()
        {
            // base.AddNew must run first to create the new row that the three assignments below
            // write into.
            base.AddNew();
            this.Name           = "";
            this.Description    = "";
            this.CreatedUtc     = DateTime.UtcNow;
        }

        /// <summary>
        /// For a group marked for deletion, removes its workflow trigger and action links before
        /// the delete is written; any other row state goes straight to base.Save.
        /// </summary>
        public override void Save()
        {
            if (this.es.RowState == System.Data.DataRowState.Deleted)
            {
                // Undoes the pending delete so the group's values can be read again, including the
                // Id that the two workflow collections filter on while they are loaded for
                // removal.
                this.RejectChanges();
                // Only the two group-keyed collections can hold rows here; the four new, empty
                // collections fill the parameters for other record kinds, so nothing of those
                // kinds is removed through this call.
                WorkflowRule.RemoveAssociatedRecords(
                    new WorkflowTriggerCollection(),     // Does not apply to this Class
                    new WorkflowActionCollection(),      // Does not apply to this Class
                    new WorkflowTriggerUserCollection(), // Does not apply to this Class
                    this.WorkflowTriggerGroupCollectionByGroupId,
                    new WorkflowActionUserCollection(),  // Does not apply to this Class
                    this.WorkflowActionGroupCollectionByGroupId);
                // Marks the row as deleted again after the links are handled, so base.Save writes
                // the delete; without this the RejectChanges above would stay in effect and no
                // delete would be written.
                this.MarkAsDeleted();
            }
            base.Save();
        }

        // Do not allow the user to set the
        // name, 'Administrators' to something else
        public const string AdminGroupName = "Administrators";

        /// <summary>
        /// Adds a user to this group IF they are not already a member
        /// (TRUE is also returned if they are already a member)
        /// </summary>
        public bool AddUser(Guid userId)
        {
            // A group without an Id, a group whose Id is Guid.Empty, or an empty user Id returns
            // false without touching the database.
            if (this.Id == null || this.Id.Value == Guid.Empty || userId == Guid.Empty) return false;
            try {
                var groupmembers = new GroupMembership();
                // LoadCustom on the membership entity looks for an existing row for this group and
                // user; when one is found the call returns true and no duplicate row is added.
                if (groupmembers.LoadCustom(this.Id.Value, userId)) return true;

                // Otherwise a new membership row is filled and saved at once. Any exception from
                // the lookup or the save is caught and turned into false, so a failed database
                // call and invalid input both give false.
                groupmembers.AddNew();
                groupmembers.GroupId = this.Id;
                groupmembers.UserId  = userId;
                groupmembers.Save (); }
            catch (Exception) { return false; }
            // Reached only after a new membership row was saved without an exception.
            return true;
        }
        /// <summary>
        /// Returns whether a GroupMembership row exists for this group's Id and the given user. The
        /// group must have an Id, because reading Value on a null Nullable&lt;Guid&gt; throws
        /// InvalidOperationException.
        /// </summary>
        public bool HasUser(Guid userId)
        {
            var groupmembers = new GroupMembership();
            if (groupmembers.LoadCustom(this.Id.Value, userId)) return true;
            else return false;
        }

        /// <summary>
        /// Looks up a group's Id by its name. A null or empty name returns null at once, and a name
        /// that matches no group also yields null.
        /// </summary>
        public static Guid? GetId(string groupName) {
            Guid? groupId = null;
            if (!string.IsNullOrEmpty(groupName)) {
                var group = new Group();
                var query = group.Query;
                // Limits the query to the Id column before LoadCustom adds the name condition, so
                // only the key is fetched and the group's other columns stay unloaded.
                query.Select(query.Id);
                // group.Id is read only when the load found a row; otherwise groupId keeps its
                // initial null.
                if (group.LoadCustom(groupName)) groupId = group.Id; }
            return groupId; }

		/// <summary>
		/// Treats the zero-to-many admin permission relation as at most one record. Reading this
		/// property triggers the lazy load of AdminPermissionCollectionByGroupId and gives its
		/// first item, or null when that collection is empty, as it is for a group with no Id.
		/// </summary>
		public AdminPermission AdminPermissionByGroupId
		{
			get
			{
				if (this.AdminPermissionCollectionByGroupId.Count > 0)
					return this.AdminPermissionCollectionByGroupId[0];
				else
					return null;
			}
		}

        /// <summary>
        /// This function grabs a given user's groups (via GroupMembership)
        /// and performs a subquery and returns 1 or greater if the group being
        /// requested "links" to that group (0 if none)
        /// </summary>
        /// <param name="currentUserId">The user's Id to check with</param>
        /// <param name="groupId">The group we're trying to see if the user has a link to it</param>
        /// <returns>True or false depending if there is a link to the group or not</returns>
        public static bool CurrentUserHasLinkToGroupByGroupMembership(Guid currentUserId, Guid groupId)
        {
            // Both entities are created only to supply their table names through es.Source; the
            // query itself runs through groups.
            var groups = new Group();
            var groupMemberships = new GroupMembership();

            var sql = new System.Text.StringBuilder();
            // The text reads: IF ((SELECT TOP 1 COUNT(*) FROM group table INNER JOIN membership
            // table ... INNER JOIN membership table AS CurrentUserGroupMembership ... WHERE group
            // Id = @groupId) > 0) SELECT 1 ELSE SELECT 0. Table and column names come from
            // metadata and are bracketed, and both Ids are passed as parameters rather than
            // written into the text.
            sql.Append("IF ((");
            sql.AppendFormat("SELECT TOP 1 COUNT(*) FROM [{0}]", groups.es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMemberships.es.Source, groups.es.Source, Group.ColumnNames.Id, GroupMembership.ColumnNames.GroupId);
            // Worked example: group G has three memberships, one of them for user U. The first
            // join gives three rows for G, and the second join, limited to U by the AND below,
            // matches one membership for each of them, so COUNT(*) is 3 and 1 is returned. For a
            // user with no membership in G, the second join removes every row, COUNT(*) is 0 and 0
            // is returned. The result is therefore true only when the user has a membership row in
            // groupId itself.
            sql.AppendFormat(" INNER JOIN [{0}] AS [CurrentUserGroupMembership] ON [{1}].[{2}] = [CurrentUserGroupMembership].[{3}]", groupMemberships.es.Source, groups.es.Source, Group.ColumnNames.Id, GroupMembership.ColumnNames.GroupId);
            sql.AppendFormat("  AND [CurrentUserGroupMembership].[{0}] = @currentUserId", GroupMembership.ColumnNames.UserId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @groupId", groups.es.Source, Group.ColumnNames.Id);
            sql.Append(") > 0) SELECT 1");
            sql.Append(" ELSE SELECT 0");

            var parameters = new esParameters();
            parameters.Add("currentUserId", currentUserId);
            parameters.Add("groupId",       groupId);
            // ExecuteScalar returns the single 1 or 0, which Convert.ToBoolean maps to true or
            // false.
            return System.Convert.ToBoolean(groups.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parameters));
        }
    }


	public partial class Group : esGroup
	{
		#region AdminPermissionCollectionByGroupId - Zero To Many
		
		/// <summary>
		/// XmlIgnore keeps the child collection out of XML serialization of the group; the same
		/// holds for each collection property below.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public AdminPermissionCollection AdminPermissionCollectionByGroupId
		{
			// On first read, creates the collection and gives it the group's connection name so it
			// queries the same database. It registers the collection with SetPostSave under its
			// property name so saving the group also saves it afterwards. When the group has an
			// Id, it loads the rows whose GroupId equals that Id. Later reads return the cached
			// collection without querying again.
			get
			{
				if(this._AdminPermissionCollectionByGroupId == null)
				{
					this._AdminPermissionCollectionByGroupId = new AdminPermissionCollection();
					this._AdminPermissionCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("AdminPermissionCollectionByGroupId", this._AdminPermissionCollectionByGroupId);

					// Without an Id the collection stays empty and unfiltered, and no foreign-key
					// entry is added; ApplyPostSaveKeys later supplies the Id to items added to
					// it.
					if(this.Id != null)
					{
						this._AdminPermissionCollectionByGroupId.Query.Where(this._AdminPermissionCollectionByGroupId.Query.GroupId == this.Id);
						this._AdminPermissionCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._AdminPermissionCollectionByGroupId.fks.Add(AdminPermissionMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._AdminPermissionCollectionByGroupId;
			}
			
			// Accepts only null; any other value throws. Assigning null unregisters the post-save
			// entry, drops the cached collection and raises a change notification, so the next
			// read reloads from the database. When nothing is cached, assigning null does nothing.
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._AdminPermissionCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("AdminPermissionCollectionByGroupId"); 
					this._AdminPermissionCollectionByGroupId = null;
					
					this.OnPropertyChanged("AdminPermissionCollectionByGroupId");
				} 
			} 			
		}
		
		private AdminPermissionCollection _AdminPermissionCollectionByGroupId;
		#endregion

		#region ApprovalProcessMemberCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByGroupId
		{
			// Follows the same lazy load, connection sharing, post-save registration and GroupId
			// foreign key as the admin permission collection, for approval process member rows.
			get
			{
				if(this._ApprovalProcessMemberCollectionByGroupId == null)
				{
					this._ApprovalProcessMemberCollectionByGroupId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("ApprovalProcessMemberCollectionByGroupId", this._ApprovalProcessMemberCollectionByGroupId);

					if(this.Id != null)
					{
						this._ApprovalProcessMemberCollectionByGroupId.Query.Where(this._ApprovalProcessMemberCollectionByGroupId.Query.GroupId == this.Id);
						this._ApprovalProcessMemberCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberCollectionByGroupId.fks.Add(ApprovalProcessMemberMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._ApprovalProcessMemberCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ApprovalProcessMemberCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessMemberCollectionByGroupId"); 
					this._ApprovalProcessMemberCollectionByGroupId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByGroupId");
				} 
			} 			
		}
		
		private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByGroupId;
		#endregion

		#region DocTypePermissionCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public DocTypePermissionCollection DocTypePermissionCollectionByGroupId
		{
			// Follows the same lazy-load pattern for DocTypePermission rows keyed by this group's
			// Id.
			get
			{
				if(this._DocTypePermissionCollectionByGroupId == null)
				{
					this._DocTypePermissionCollectionByGroupId = new DocTypePermissionCollection();
					this._DocTypePermissionCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("DocTypePermissionCollectionByGroupId", this._DocTypePermissionCollectionByGroupId);

					if(this.Id != null)
					{
						this._DocTypePermissionCollectionByGroupId.Query.Where(this._DocTypePermissionCollectionByGroupId.Query.GroupId == this.Id);
						this._DocTypePermissionCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypePermissionCollectionByGroupId.fks.Add(DocTypePermissionMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._DocTypePermissionCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypePermissionCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("DocTypePermissionCollectionByGroupId"); 
					this._DocTypePermissionCollectionByGroupId = null;
					
					this.OnPropertyChanged("DocTypePermissionCollectionByGroupId");
				} 
			} 			
		}
		
		private DocTypePermissionCollection _DocTypePermissionCollectionByGroupId;
		#endregion

		#region DocTypePermissionSCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public DocTypePermissionSCollection DocTypePermissionSCollectionByGroupId
		{
			// Follows the same lazy-load pattern for DocTypePermissionS rows, a separate entity
			// type from DocTypePermission, also keyed by GroupId.
			get
			{
				if(this._DocTypePermissionSCollectionByGroupId == null)
				{
					this._DocTypePermissionSCollectionByGroupId = new DocTypePermissionSCollection();
					this._DocTypePermissionSCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("DocTypePermissionSCollectionByGroupId", this._DocTypePermissionSCollectionByGroupId);

					if(this.Id != null)
					{
						this._DocTypePermissionSCollectionByGroupId.Query.Where(this._DocTypePermissionSCollectionByGroupId.Query.GroupId == this.Id);
						this._DocTypePermissionSCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypePermissionSCollectionByGroupId.fks.Add(DocTypePermissionSMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._DocTypePermissionSCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypePermissionSCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("DocTypePermissionSCollectionByGroupId"); 
					this._DocTypePermissionSCollectionByGroupId = null;
					
					this.OnPropertyChanged("DocTypePermissionSCollectionByGroupId");
				} 
			} 			
		}
		
		private DocTypePermissionSCollection _DocTypePermissionSCollectionByGroupId;
		#endregion

		#region GroupMembershipCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public GroupMembershipCollection GroupMembershipCollectionByGroupId
		{
			// AddUser and HasUser query GroupMembership directly, so rows they add are not seen by
			// a collection already cached here until the setter resets it to null.
			get
			{
				if(this._GroupMembershipCollectionByGroupId == null)
				{
					this._GroupMembershipCollectionByGroupId = new GroupMembershipCollection();
					this._GroupMembershipCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("GroupMembershipCollectionByGroupId", this._GroupMembershipCollectionByGroupId);

					if(this.Id != null)
					{
						this._GroupMembershipCollectionByGroupId.Query.Where(this._GroupMembershipCollectionByGroupId.Query.GroupId == this.Id);
						this._GroupMembershipCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._GroupMembershipCollectionByGroupId.fks.Add(GroupMembershipMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._GroupMembershipCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._GroupMembershipCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("GroupMembershipCollectionByGroupId"); 
					this._GroupMembershipCollectionByGroupId = null;
					
					this.OnPropertyChanged("GroupMembershipCollectionByGroupId");
				} 
			} 			
		}
		
		private GroupMembershipCollection _GroupMembershipCollectionByGroupId;
		#endregion

		#region MessageTemplateGroupCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public MessageTemplateGroupCollection MessageTemplateGroupCollectionByGroupId
		{
			// Follows the same lazy-load pattern for MessageTemplateGroup rows keyed by this
			// group's Id.
			get
			{
				if(this._MessageTemplateGroupCollectionByGroupId == null)
				{
					this._MessageTemplateGroupCollectionByGroupId = new MessageTemplateGroupCollection();
					this._MessageTemplateGroupCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("MessageTemplateGroupCollectionByGroupId", this._MessageTemplateGroupCollectionByGroupId);

					if(this.Id != null)
					{
						this._MessageTemplateGroupCollectionByGroupId.Query.Where(this._MessageTemplateGroupCollectionByGroupId.Query.GroupId == this.Id);
						this._MessageTemplateGroupCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._MessageTemplateGroupCollectionByGroupId.fks.Add(MessageTemplateGroupMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._MessageTemplateGroupCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._MessageTemplateGroupCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("MessageTemplateGroupCollectionByGroupId"); 
					this._MessageTemplateGroupCollectionByGroupId = null;
					
					this.OnPropertyChanged("MessageTemplateGroupCollectionByGroupId");
				} 
			} 			
		}
		
		private MessageTemplateGroupCollection _MessageTemplateGroupCollectionByGroupId;
		#endregion

		#region WorkflowActionGroupCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowActionGroupCollection WorkflowActionGroupCollectionByGroupId
		{
			// Save reads this property while deleting a group, which loads the collection at that
			// point if it had not been read before.
			get
			{
				if(this._WorkflowActionGroupCollectionByGroupId == null)
				{
					this._WorkflowActionGroupCollectionByGroupId = new WorkflowActionGroupCollection();
					this._WorkflowActionGroupCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("WorkflowActionGroupCollectionByGroupId", this._WorkflowActionGroupCollectionByGroupId);

					if(this.Id != null)
					{
						this._WorkflowActionGroupCollectionByGroupId.Query.Where(this._WorkflowActionGroupCollectionByGroupId.Query.GroupId == this.Id);
						this._WorkflowActionGroupCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowActionGroupCollectionByGroupId.fks.Add(WorkflowActionGroupMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._WorkflowActionGroupCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowActionGroupCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("WorkflowActionGroupCollectionByGroupId"); 
					this._WorkflowActionGroupCollectionByGroupId = null;
					
					this.OnPropertyChanged("WorkflowActionGroupCollectionByGroupId");
				} 
			} 			
		}
		
		private WorkflowActionGroupCollection _WorkflowActionGroupCollectionByGroupId;
		#endregion

		#region WorkflowTriggerGroupCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowTriggerGroupCollection WorkflowTriggerGroupCollectionByGroupId
		{
			// Like the workflow action collection above, this is loaded by Save during a delete
			// and passed on for removal.
			get
			{
				if(this._WorkflowTriggerGroupCollectionByGroupId == null)
				{
					this._WorkflowTriggerGroupCollectionByGroupId = new WorkflowTriggerGroupCollection();
					this._WorkflowTriggerGroupCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("WorkflowTriggerGroupCollectionByGroupId", this._WorkflowTriggerGroupCollectionByGroupId);

					if(this.Id != null)
					{
						this._WorkflowTriggerGroupCollectionByGroupId.Query.Where(this._WorkflowTriggerGroupCollectionByGroupId.Query.GroupId == this.Id);
						this._WorkflowTriggerGroupCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowTriggerGroupCollectionByGroupId.fks.Add(WorkflowTriggerGroupMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._WorkflowTriggerGroupCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowTriggerGroupCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("WorkflowTriggerGroupCollectionByGroupId"); 
					this._WorkflowTriggerGroupCollectionByGroupId = null;
					
					this.OnPropertyChanged("WorkflowTriggerGroupCollectionByGroupId");
				} 
			} 			
		}
		
		private WorkflowTriggerGroupCollection _WorkflowTriggerGroupCollectionByGroupId;
		#endregion

		#region WorkQueueDocumentCollectionByGroupId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public WorkQueueDocumentCollection WorkQueueDocumentCollectionByGroupId
		{
			// Follows the same lazy-load pattern for WorkQueueDocument rows whose GroupId is this
			// group's Id.
			get
			{
				if(this._WorkQueueDocumentCollectionByGroupId == null)
				{
					this._WorkQueueDocumentCollectionByGroupId = new WorkQueueDocumentCollection();
					this._WorkQueueDocumentCollectionByGroupId.es.Connection.Name = this.es.Connection.Name;
					
					this.SetPostSave("WorkQueueDocumentCollectionByGroupId", this._WorkQueueDocumentCollectionByGroupId);

					if(this.Id != null)
					{
						this._WorkQueueDocumentCollectionByGroupId.Query.Where(this._WorkQueueDocumentCollectionByGroupId.Query.GroupId == this.Id);
						this._WorkQueueDocumentCollectionByGroupId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkQueueDocumentCollectionByGroupId.fks.Add(WorkQueueDocumentMetadata.ColumnNames.GroupId, this.Id);
					}
				}

				return this._WorkQueueDocumentCollectionByGroupId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkQueueDocumentCollectionByGroupId != null) 
				{ 
					this.RemovePostSave("WorkQueueDocumentCollectionByGroupId"); 
					this._WorkQueueDocumentCollectionByGroupId = null;
					
					this.OnPropertyChanged("WorkQueueDocumentCollectionByGroupId");
				} 
			} 			
		}
		
		private WorkQueueDocumentCollection _WorkQueueDocumentCollectionByGroupId;
		#endregion

		/// <summary>
		/// Describes the nine child collections as property descriptors, each paired with a new,
		/// empty item of its element type. The names given must match the property names above.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "AdminPermissionCollectionByGroupId", typeof(AdminPermissionCollection), new AdminPermission()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByGroupId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "DocTypePermissionCollectionByGroupId", typeof(DocTypePermissionCollection), new DocTypePermission()));
			props.Add(new esPropertyDescriptor(this, "DocTypePermissionSCollectionByGroupId", typeof(DocTypePermissionSCollection), new DocTypePermissionS()));
			props.Add(new esPropertyDescriptor(this, "GroupMembershipCollectionByGroupId", typeof(GroupMembershipCollection), new GroupMembership()));
			props.Add(new esPropertyDescriptor(this, "MessageTemplateGroupCollectionByGroupId", typeof(MessageTemplateGroupCollection), new MessageTemplateGroup()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionGroupCollectionByGroupId", typeof(WorkflowActionGroupCollection), new WorkflowActionGroup()));
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerGroupCollectionByGroupId", typeof(WorkflowTriggerGroupCollection), new WorkflowTriggerGroup()));
			props.Add(new esPropertyDescriptor(this, "WorkQueueDocumentCollectionByGroupId", typeof(WorkQueueDocumentCollection), new WorkQueueDocument()));
	
			
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Runs once the group row has been saved, so a group created in the same save now has
			// its Id. Each collection that has been read gets that Id written into items still in
			// the added state, and collections never read are still null and are skipped. Example:
			// a new group saved with two new memberships and one stored membership gets GroupId
			// set on the two new ones only.
			if(this._AdminPermissionCollectionByGroupId != null)
			{
				foreach(AdminPermission obj in this._AdminPermissionCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessMemberCollectionByGroupId != null)
			{
				foreach(ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._DocTypePermissionCollectionByGroupId != null)
			{
				foreach(DocTypePermission obj in this._DocTypePermissionCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._DocTypePermissionSCollectionByGroupId != null)
			{
				foreach(DocTypePermissionS obj in this._DocTypePermissionSCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._GroupMembershipCollectionByGroupId != null)
			{
				foreach(GroupMembership obj in this._GroupMembershipCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._MessageTemplateGroupCollectionByGroupId != null)
			{
				foreach(MessageTemplateGroup obj in this._MessageTemplateGroupCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._WorkflowActionGroupCollectionByGroupId != null)
			{
				foreach(WorkflowActionGroup obj in this._WorkflowActionGroupCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._WorkflowTriggerGroupCollectionByGroupId != null)
			{
				foreach(WorkflowTriggerGroup obj in this._WorkflowTriggerGroupCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
					}
				}
			}
			if(this._WorkQueueDocumentCollectionByGroupId != null)
			{
				foreach(WorkQueueDocument obj in this._WorkQueueDocumentCollectionByGroupId)
				{
					if(obj.es.IsAdded)
					{
						obj.GroupId = this.Id;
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
		}

		/// <summary>
		/// Creates an empty entity; AddNew or a load gives it a row.
		/// </summary>
		public Group()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow, passed on to the base class.
		/// </summary>
		public Group(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Supplies the table and column description from GroupMetadata, which the base class uses
		/// when building and running queries.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return GroupMetadata.Meta();
			}
		}

		/// <summary>
		/// Shares the query field with the Query property, creating and initializing it on first
		/// use, so loads started by the base class and by callers see the same conditions.
		/// </summary>
		protected override esGroupQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new GroupQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public GroupQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new GroupQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Discards the cached query so the next access builds a fresh one with no conditions from
		/// earlier loads.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it against this entity and runs
		/// it. The supplied query stays cached, so later calls to LoadCustom or Query add to it.
		/// </summary>
		public bool Load(GroupQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		private GroupQuery query;
	}
}
