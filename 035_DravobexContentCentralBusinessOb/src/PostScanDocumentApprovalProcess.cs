/*
 * Wraps the approval-process row linking a post-scan document to an approval process group, one of
 * its members and a user. The entity caches one query object, so
 * `LoadByPostScanDocumentAndApprovalProcessGroup`, `Query`, `GetDynamicQuery` and `Load` all add
 * criteria to or replace that shared instance. The four UpTo properties lazily load the related
 * rows by their foreign-key values and register each loaded or assigned object as a pre-save
 * dependency. `ApplyPreSaveKeys` then copies their `Id` values back into the foreign-key columns
 * before this row is written. The collection and query classes supply typed loading, enumeration
 * and entity creation over the same metadata.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocumentApprovalProcess : esPostScanDocumentApprovalProcess
	{
		/// <summary>
		/// Lazily created query shared by `Query` and `GetDynamicQuery`; it is cleared only by
		/// `QueryReset` or replaced by `Load(query)`.
		/// </summary>
		private PostScanDocumentApprovalProcessQuery query;

		/// <summary>
		/// Returns the result of `Load` on the cached query, so a false result means no matching
		/// row was loaded.
		/// </summary>
		public bool LoadByPostScanDocumentAndApprovalProcessGroup(System.Guid postScanDocumentId, System.Guid approvalProcessGroupId)
		{
			// Both conditions go into one `Where` call and must match together. Because they are
			// added to the cached query, a second call on the same instance adds another pair
			// unless `QueryReset` runs first.
			this.Query.Where(this.Query.PostScanDocumentId == postScanDocumentId,
				this.Query.ApprovalProcessGroupId == approvalProcessGroupId);

			return this.Query.Load();
		}

        #region UpTo...

		#region UpToApprovalProcessGroupByApprovalProcessGroupId - One To One
		/// <summary>
		/// Maps to ApprovalProcessGroup.Id by foreign key
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessGroup UpToApprovalProcessGroupByApprovalProcessGroupId
		{
			get
			{
				// The related group is fetched once and then served from the cache. After the
				// first fetch, later changes to `ApprovalProcessGroupId` do not reload it unless
				// the setter is used.
				if(this._UpToApprovalProcessGroupByApprovalProcessGroupId == null)
				{
					// With no foreign-key value there is nothing to look up, so the getter returns
					// null and leaves the cache empty.
					if(this.ApprovalProcessGroupId != null)
					{
						this._UpToApprovalProcessGroupByApprovalProcessGroupId = new ApprovalProcessGroup();
						// The related entity reads through the same named connection as this one,
						// so both rows come from the same database.
						this._UpToApprovalProcessGroupByApprovalProcessGroupId.es.Connection.Name = this.es.Connection.Name;
						// Registering it as a pre-save object lets `ApplyPreSaveKeys` copy its
						// `Id` back into `ApprovalProcessGroupId` when this entity is saved.
						this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);
						this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Where(this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Id == this.ApprovalProcessGroupId);
						// The load result is ignored. If no row matches, the new, empty
						// `ApprovalProcessGroup` stays cached and is returned anyway.
						this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Load();
					}
				}

				return this._UpToApprovalProcessGroupByApprovalProcessGroupId;
			}

			set
			{
				// Any previous pre-save registration is dropped first, so only the newly assigned
				// object can feed its key back at save time.
				this.RemovePreSave("UpToApprovalProcessGroupByApprovalProcessGroupId");


				// Reference comparison: assigning the same instance again raises no change
				// notification.
				bool changed = this._UpToApprovalProcessGroupByApprovalProcessGroupId != value;

				// Clearing the navigation also nulls the foreign-key column, so the link is
				// removed when the row is saved.
				if(value == null)
				{
					this.ApprovalProcessGroupId = null;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
				}
				else
				{
					// The key is copied immediately and again by `ApplyPreSaveKeys` before save,
					// so a key that changes on `value` later is still picked up.
					this.ApprovalProcessGroupId = value.Id;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = value;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
				}
			}
		}
		#endregion
		

		#region UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId - One To One
		/// <summary>
		/// Maps to ApprovalProcessGroupMember.Id by foreign key
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessGroupMember UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId
		{
			get
			{
				// Same lazy-load pattern as the group property, keyed on
				// `ApprovalProcessGroupMemberId`: the fetched member is cached and also registered
				// for pre-save key copying.
				if(this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId == null)
				{
					if(this.ApprovalProcessGroupMemberId != null)
					{
						this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = new ApprovalProcessGroupMember();
						this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId", this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId);
						this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Query.Where(this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Query.Id == this.ApprovalProcessGroupMemberId);
						this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Query.Load();
					}
				}

				return this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId;
			}

			set
			{
				this.RemovePreSave("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId");


				// Only a different instance counts as a change. Assigning null when nothing is
				// cached sets the key to null but raises no notification.
				bool changed = this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId != value;

				if(value == null)
				{
					this.ApprovalProcessGroupMemberId = null;
					this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = null;
				}
				else
				{
					this.ApprovalProcessGroupMemberId = value.Id;
					this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId = value;
					this.SetPreSave("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId", this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId");
				}
			}
		}
		#endregion
		

		#region UpToPostScanDocumentByPostScanDocumentId - One To One
		/// <summary>
		/// Maps to PostScanDocument.Id by foreign key
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PostScanDocument UpToPostScanDocumentByPostScanDocumentId
		{
			get
			{
				// Loads the linked `PostScanDocument` by `PostScanDocumentId` on first access and
				// caches it; a null key yields null without a query.
				if(this._UpToPostScanDocumentByPostScanDocumentId == null)
				{
					if(this.PostScanDocumentId != null)
					{
						this._UpToPostScanDocumentByPostScanDocumentId = new PostScanDocument();
						this._UpToPostScanDocumentByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", this._UpToPostScanDocumentByPostScanDocumentId);
						this._UpToPostScanDocumentByPostScanDocumentId.Query.Where(this._UpToPostScanDocumentByPostScanDocumentId.Query.Id == this.PostScanDocumentId);
						this._UpToPostScanDocumentByPostScanDocumentId.Query.Load();
					}
				}

				return this._UpToPostScanDocumentByPostScanDocumentId;
			}

			set
			{
				this.RemovePreSave("UpToPostScanDocumentByPostScanDocumentId");


				bool changed = this._UpToPostScanDocumentByPostScanDocumentId != value;

				if(value == null)
				{
					this.PostScanDocumentId = null;
					this._UpToPostScanDocumentByPostScanDocumentId = null;
				}
				else
				{
					this.PostScanDocumentId = value.Id;
					this._UpToPostScanDocumentByPostScanDocumentId = value;
					this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", this._UpToPostScanDocumentByPostScanDocumentId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
				}
			}
		}
		#endregion
		

		#region UpToUserByApprovalProcessGroupMemberUserId - One To One
		/// <summary>
		/// Maps to User.Id by foreign key
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByApprovalProcessGroupMemberUserId
		{
			get
			{
				// The user is found through `ApprovalProcessGroupMemberUserId`, which is a column
				// on this row, not a lookup through the member entity.
				if(this._UpToUserByApprovalProcessGroupMemberUserId == null)
				{
					if(this.ApprovalProcessGroupMemberUserId != null)
					{
						this._UpToUserByApprovalProcessGroupMemberUserId = new User();
						this._UpToUserByApprovalProcessGroupMemberUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByApprovalProcessGroupMemberUserId", this._UpToUserByApprovalProcessGroupMemberUserId);
						this._UpToUserByApprovalProcessGroupMemberUserId.Query.Where(this._UpToUserByApprovalProcessGroupMemberUserId.Query.Id == this.ApprovalProcessGroupMemberUserId);
						this._UpToUserByApprovalProcessGroupMemberUserId.Query.Load();
					}
				}

				return this._UpToUserByApprovalProcessGroupMemberUserId;
			}

			set
			{
				this.RemovePreSave("UpToUserByApprovalProcessGroupMemberUserId");


				bool changed = this._UpToUserByApprovalProcessGroupMemberUserId != value;

				if(value == null)
				{
					this.ApprovalProcessGroupMemberUserId = null;
					this._UpToUserByApprovalProcessGroupMemberUserId = null;
				}
				else
				{
					this.ApprovalProcessGroupMemberUserId = value.Id;
					this._UpToUserByApprovalProcessGroupMemberUserId = value;
					this.SetPreSave("UpToUserByApprovalProcessGroupMemberUserId", this._UpToUserByApprovalProcessGroupMemberUserId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToUserByApprovalProcessGroupMemberUserId");
				}
			}
		}
		#endregion


		#endregion //UpTo...

		/// <summary>
		/// Returns an empty list, so this entity exposes no child collections as hierarchical
		/// properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Runs before this entity is saved. For each cached related object it overwrites the
		/// matching foreign-key column with that object's current `Id`; deleted rows are skipped so
		/// their keys are left as they are.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToApprovalProcessGroupByApprovalProcessGroupId != null)
			{
				this.ApprovalProcessGroupId = this._UpToApprovalProcessGroupByApprovalProcessGroupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId != null)
			{
				this.ApprovalProcessGroupMemberId = this._UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.Id;
			}
			if(!this.es.IsDeleted && this._UpToPostScanDocumentByPostScanDocumentId != null)
			{
				this.PostScanDocumentId = this._UpToPostScanDocumentByPostScanDocumentId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByApprovalProcessGroupMemberUserId != null)
			{
				this.ApprovalProcessGroupMemberUserId = this._UpToUserByApprovalProcessGroupMemberUserId.Id;
			}
		}

		/// <summary>
		/// Empty: this entity has no child collections whose keys would need updating after a save.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}


		public PostScanDocumentApprovalProcess()
		{
		}

		/// <summary>
		/// Builds an entity over an existing `DataRow`; the collection uses this for each loaded
		/// row.
		/// </summary>
		public PostScanDocumentApprovalProcess(DataRow row) : base(row)
		{
		}

		#region esParent
		[System.Xml.Serialization.XmlIgnore]
	    [System.ComponentModel.Browsable(false)]
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return PostScanDocumentApprovalProcessMetadata.Meta();
			}
		}	
		#endregion
		
		
		/// <summary>
		/// Returns the same instance as the `Query` property, creating and initialising it the
		/// first time either one is used.
		/// </summary>
		protected override esPostScanDocumentApprovalProcessQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PostScanDocumentApprovalProcessQuery();
				this.InitQuery(query);
			}
			return query;
		}
		
	    #region Query Logic
	    [System.ComponentModel.Browsable(false)]
		public PostScanDocumentApprovalProcessQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new PostScanDocumentApprovalProcessQuery();
					this.InitQuery(query);
				}
				
				return query;
			}
		}
		
		/// <summary>
		/// Dropping the cached query makes the next `Query` access start from a fresh, initialised
		/// query with no criteria.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's one and initialises it for this entity
		/// before loading, so later `Query` access returns the caller's object.
		/// </summary>
		public bool Load(PostScanDocumentApprovalProcessQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
		    return this.Query.Load();
		}
		
		#endregion		
	}

	/// <summary>
	/// Typed collection of approval-process rows; entities are created through
	/// `CreateEntityForCollection` and `CreateEntity`.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("PostScanDocumentApprovalProcessCollection")]
	public class PostScanDocumentApprovalProcessCollection : esPostScanDocumentApprovalProcessCollection, IEnumerable<PostScanDocumentApprovalProcess>
	{
		public PostScanDocumentApprovalProcessCollection()
		{
		}

	    #region Operators

	    /// <summary>
	    /// Copies the current items into a new list, so adding to or removing from the list does
	    /// not change the collection.
	    /// </summary>
	    public static implicit operator List<PostScanDocumentApprovalProcess>(PostScanDocumentApprovalProcessCollection coll)
        {
            List<PostScanDocumentApprovalProcess> list = new List<PostScanDocumentApprovalProcess>();
            
            foreach (PostScanDocumentApprovalProcess emp in coll)
            {
                list.Add(emp);
            }
            
            return list;
        }
        #endregion
        
		private PostScanDocumentApprovalProcessQuery query;

		#region esParent
		[System.Xml.Serialization.XmlIgnore]
	    [System.ComponentModel.Browsable(false)]
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return PostScanDocumentApprovalProcessMetadata.Meta();
			}
		}
		#endregion

		/// <summary>
		/// Shares the lazily created query with the collection's `Query` property.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PostScanDocumentApprovalProcessQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new PostScanDocumentApprovalProcess(row);
		}

		protected override esEntity CreateEntity()
		{
			return new PostScanDocumentApprovalProcess();
		}

	    #region Query Logic
	    [System.ComponentModel.Browsable(false)]
		public PostScanDocumentApprovalProcessQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new PostScanDocumentApprovalProcessQuery();
					this.InitQuery(query);
				}

				return query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(PostScanDocumentApprovalProcessQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		/// <summary>
		/// The base creates the entity through `CreateEntity`; the `as` cast returns it typed, or
		/// null if the base produces another type.
		/// </summary>
		public PostScanDocumentApprovalProcess AddNew()
		{
			PostScanDocumentApprovalProcess entity = base.AddNewEntity() as PostScanDocumentApprovalProcess;
			return entity;
		}

		/// <summary>
		/// Looks the key up through the base class; the cast gives null when nothing is found.
		/// </summary>
		public PostScanDocumentApprovalProcess FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as PostScanDocumentApprovalProcess;
		}

		#region IEnumerable<PostScanDocumentApprovalProcess> Members

		/// <summary>
		/// Adapts the non-generic enumerator to the typed interface; any item that is not a
		/// `PostScanDocumentApprovalProcess` is yielded as null rather than throwing.
		/// </summary>
		IEnumerator<PostScanDocumentApprovalProcess> IEnumerable<PostScanDocumentApprovalProcess>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as PostScanDocumentApprovalProcess;
			}
		}

		#endregion
	}
	
	[Serializable]
	public class PostScanDocumentApprovalProcessQuery : esPostScanDocumentApprovalProcessQuery
	{
		public PostScanDocumentApprovalProcessQuery()
		{

		}		
		
		/// <summary>
		/// The alias names this query when it is joined into another query.
		/// </summary>
		public PostScanDocumentApprovalProcessQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}	}

}
