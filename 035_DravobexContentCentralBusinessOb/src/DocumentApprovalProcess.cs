/*
 * Entity for one document approval process row, which links a document to an approval process
 * group, a group member and a user. Each of the four UpTo properties loads its related entity on
 * first read, using this entity's connection name, and registers it as a pre-save entity.
 * ApplyPreSaveKeys then copies each cached parent's Id into the matching foreign key unless the
 * row is deleted. Setting one of these properties changes the cached object and the foreign key
 * together. One lazily built query object is shared by Query, GetDynamicQuery, Load and
 * LoadByDocumentAndApprovalProcessGroup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	/// <summary>
	/// Encapsulates the 'DocumentApprovalProcess' table
	/// </summary>
	
	public class DocumentApprovalProcess : esDocumentApprovalProcess
	{
		private DocumentApprovalProcessQuery query;
		
		
        /// <summary>
        /// Loads an entity from the Data Source using the specified <see param="documentId">documentId</see> and <see param="approvalProcessGroupId">approvalProcessGroupId</see>
        /// </summary>
        /// <param name="documentId">The Documen.Id</param>
        /// <param name="approvalProcessGroupId">The ApprovalProcessGroup.Id</param>
        /// <returns>True if the loading succed, false if there are no record matching the specified paramenters.</returns>
		public bool LoadByDocumentAndApprovalProcessGroup(Guid documentId, Guid approvalProcessGroupId)
		{
			// The condition goes onto the shared Query object rather than a fresh one, so anything
			// set on it since the last QueryReset is part of the same load; true means a matching
			// row was loaded.
			Query.Where(Query.And(Query.DocumentId.Equal(documentId), Query.ApprovalProcessGroupId.Equal(approvalProcessGroupId)));
			return Query.Load();
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.Id by FK_DocumentApprovalProcess_ApprovalProcessGroup
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroup UpToApprovalProcessGroupByApprovalProcessGroupId
		{
			get
			{
				// The getter queries only when nothing is cached and the key has a value; with a
				// null ApprovalProcessGroupId it returns null without touching the database.
				if(_UpToApprovalProcessGroupByApprovalProcessGroupId == null && ApprovalProcessGroupId != null)
				{
					_UpToApprovalProcessGroupByApprovalProcessGroupId = new ApprovalProcessGroup();
					// The related entity uses the same named connection, so the lookup reads from
					// the same database as this row.
					_UpToApprovalProcessGroupByApprovalProcessGroupId.es.Connection.Name = this.es.Connection.Name;
					// Registered under the property name, the same key the setter removes and adds
					// again when the parent is replaced.
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", _UpToApprovalProcessGroupByApprovalProcessGroupId);
					_UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Where(_UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Id == this.ApprovalProcessGroupId);
					// If no row matches, the new empty ApprovalProcessGroup stays cached and is
					// returned, not null, and later reads do not query again.
					_UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Load();
				}

				return _UpToApprovalProcessGroupByApprovalProcessGroupId;
			}
			
			set
			{
				// Drops the old registration first, so a replaced or cleared parent is no longer
				// held for the save of this row.
				this.RemovePreSave("UpToApprovalProcessGroupByApprovalProcessGroupId");
				

				// Assigning the instance already cached raises no PropertyChanged event, although
				// the key and registration are still rewritten.
				bool changed = _UpToApprovalProcessGroupByApprovalProcessGroupId != value;

				if(value == null)
				{
				
					// Clearing the parent also clears the foreign key, so the row no longer points
					// at any group.
					this.ApprovalProcessGroupId = null;
				
					_UpToApprovalProcessGroupByApprovalProcessGroupId = null;
				}
				else
				{

					this.ApprovalProcessGroupId = value.Id;
				
					_UpToApprovalProcessGroupByApprovalProcessGroupId = value;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", _UpToApprovalProcessGroupByApprovalProcessGroupId);
				}


				if(changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroupMember.Id by FK_DocumentApprovalProcess_ApprovalProcessGroupMember
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroupMember UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId
		{
			get
			{
				// Same lazy load as the group property, keyed on ApprovalProcessGroupMemberId; a
				// null key returns null and a missing row leaves an empty cached member.
				if(_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId == null && ApprovalProcessGroupMemberId != null)
				{
					_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = new ApprovalProcessGroupMember();
					_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId", _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId);
					_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Query.Where(_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Query.Id == this.ApprovalProcessGroupMemberId);
					_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Query.Load();
				}

				return _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId");
				

				bool changed = _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId != value;

				if(value == null)
				{
				
					this.ApprovalProcessGroupMemberId = null;
				
					_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = null;
				}
				else
				{

					this.ApprovalProcessGroupMemberId = value.Id;
				
					_UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = value;
					this.SetPreSave("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId", _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId);
				}


				if(changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId");
				}
			}
		}
		
		/// <summary>
		/// Maps to Document.Id by FK_DocumentApprovalProcess_Document
		/// </summary>
		[XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				// Same lazy load keyed on DocumentId; once cached, the document is not reloaded by
				// later reads.
				if(_UpToDocumentByDocumentId == null && DocumentId != null)
				{
					_UpToDocumentByDocumentId = new Document();
					_UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
					_UpToDocumentByDocumentId.Query.Where(_UpToDocumentByDocumentId.Query.Id == this.DocumentId);
					_UpToDocumentByDocumentId.Query.Load();
				}

				return _UpToDocumentByDocumentId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocumentByDocumentId");
				

				bool changed = _UpToDocumentByDocumentId != value;

				if(value == null)
				{
				
					this.DocumentId = null;
				
					_UpToDocumentByDocumentId = null;
				}
				else
				{

					this.DocumentId = value.Id;
				
					_UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
				}


				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}
		
		/// <summary>
		/// Maps to User.Id by FK_DocumentApprovalProcess_User
		/// </summary>
		[XmlIgnore]
		public User UpToUserByApprovalProcessGroupMemberUserId
		{
			get
			{
				// The user is found through ApprovalProcessGroupMemberUserId, a key stored on this
				// row itself, not read from the member entity.
				if(_UpToUserByApprovalProcessGroupMemberUserId == null && ApprovalProcessGroupMemberUserId != null)
				{
					_UpToUserByApprovalProcessGroupMemberUserId = new User();
					_UpToUserByApprovalProcessGroupMemberUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByApprovalProcessGroupMemberUserId", _UpToUserByApprovalProcessGroupMemberUserId);
					_UpToUserByApprovalProcessGroupMemberUserId.Query.Where(_UpToUserByApprovalProcessGroupMemberUserId.Query.Id == this.ApprovalProcessGroupMemberUserId);
					_UpToUserByApprovalProcessGroupMemberUserId.Query.Load();
				}

				return _UpToUserByApprovalProcessGroupMemberUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByApprovalProcessGroupMemberUserId");
				

				bool changed = _UpToUserByApprovalProcessGroupMemberUserId != value;

				if(value == null)
				{
				
					this.ApprovalProcessGroupMemberUserId = null;
				
					_UpToUserByApprovalProcessGroupMemberUserId = null;
				}
				else
				{

					this.ApprovalProcessGroupMemberUserId = value.Id;
				
					_UpToUserByApprovalProcessGroupMemberUserId = value;
					this.SetPreSave("UpToUserByApprovalProcessGroupMemberUserId", _UpToUserByApprovalProcessGroupMemberUserId);
				}


				if(changed)
				{
					this.OnPropertyChanged("UpToUserByApprovalProcessGroupMemberUserId");
				}
			}
		}

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{

			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Each cached parent's Id overwrites the matching foreign key. A parent assigned before
		/// its Id was known therefore still ends up linked when this row is saved. Deleted rows
		/// skip all four copies.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{

			if(!this.es.IsDeleted && _UpToApprovalProcessGroupByApprovalProcessGroupId != null)
			{
				this.ApprovalProcessGroupId = _UpToApprovalProcessGroupByApprovalProcessGroupId.Id;
			}

			if(!this.es.IsDeleted && _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId != null)
			{
				this.ApprovalProcessGroupMemberId = _UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Id;
			}

			if(!this.es.IsDeleted && _UpToDocumentByDocumentId != null)
			{
				this.DocumentId = _UpToDocumentByDocumentId.Id;
			}

			if(!this.es.IsDeleted && _UpToUserByApprovalProcessGroupMemberUserId != null)
			{
				this.ApprovalProcessGroupMemberUserId = _UpToUserByApprovalProcessGroupMemberUserId.Id;
			}
		}

		/// <summary>
		/// Both post-save hooks are empty; no child entity of this row takes its Id after a save.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}


		#region Housekeeping
		
		public DocumentApprovalProcess()
		{
		}

		public DocumentApprovalProcess(System.Data.DataRow row) : base(row)
		{
		}

		protected override IMetadata Meta
		{
			get { return DocumentApprovalProcessMetadata.Meta(); }
		}

		/// <summary>
		/// Returns the same lazily created object as Query, so the base class and callers build on
		/// one instance.
		/// </summary>
		protected override esDocumentApprovalProcessQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocumentApprovalProcessQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		[Browsable(false)] // this is for the IDE only
		public DocumentApprovalProcessQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentApprovalProcessQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Dropping the shared query makes the next Query access start fresh; do this before
		/// reusing the entity for another LoadByDocumentAndApprovalProcessGroup.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Adopts the caller's query as the shared one, initialises it for this entity and loads
		/// through it.
		/// </summary>
		public bool Load(DocumentApprovalProcessQuery query)
		{
			this.query = query;

			this.InitQuery(this.query);
			
			return this.Query.Load();
		}

		#endregion
				
		
	}
}
