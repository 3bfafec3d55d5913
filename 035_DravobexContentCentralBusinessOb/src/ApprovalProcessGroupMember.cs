/*
 * An EntitySpaces entity for one row that links an approval process to an approval process group,
 * loadable by that pair of keys. It lazily builds two child collections, document approval
 * processes and post-scan document approval processes, and registers them to be saved after this
 * row. It also lazily loads two parents, the approval process and the group, and registers them to
 * be saved before this row. Once the parents are saved, ApplyPreSaveKeys copies their Ids into
 * this row's foreign keys. Once this row is saved, ApplyPostSaveKeys copies its Id into newly
 * added children, and deleting the row through Save marks both child collections deleted first.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Security.Permissions;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessGroupMember : esApprovalProcessGroupMember
	{
        #region "Methods - LoadByX"
        /// <summary>
        /// Puts an AND of both foreign-key conditions on the cached query object and loads through
        /// it, returning the load result. Conditions go onto that cached object, which QueryReset
        /// discards, so reset it before reusing this instance for a different load.
        /// </summary>
        public bool LoadByApprovalProcessAndApprovalProcessGroup(Guid approvalProcessId, Guid approvalProcessGroupId)
        {
            this.Query.Where(this.Query.And(this.Query.ApprovalProcessId.Equal(approvalProcessId),
                                            this.Query.ApprovalProcessGroupId.Equal(approvalProcessGroupId)));
            return this.Query.Load();
        }
        #endregion

        /// <summary>
        /// Saves the entity to the database.
        /// </summary>
        public override void Save()
        {
            // RejectChanges undoes the pending delete so this row's values, including Id, can be
            // read by the child getters below. MarkAsDeleted then applies the delete again. Other
            // unsaved edits to the row are discarded along the way.
            if (this.es.RowState == DataRowState.Deleted)
            {
                this.RejectChanges();
                // Reading the property loads the children whose ApprovalProcessGroupMemberId
                // equals this Id and registers them for saving, so marking them deleted here makes
                // base.Save remove them together with this row.
                this.DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.MarkAllAsDeleted();
                this.PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.MarkAllAsDeleted();

                this.MarkAsDeleted();
            }

            // Persists this row together with whatever parents and child collections have been
            // registered through SetPreSave and SetPostSave.
            base.Save();
        }

        /// <summary>
        /// Built on the first read and cached. The connection name is copied so the child load uses
        /// the same connection, and the collection is registered as a post-save dependent. Rows are
        /// loaded only when Id has a value, so a new unsaved row starts with an empty collection.
        /// The fks entry records the parent key on the collection.
        /// </summary>
        [XmlIgnore]
        public DocumentApprovalProcessCollection DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId
        {
            get
            {
                if (this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId == null)
                {
                    this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId = new DocumentApprovalProcessCollection();
                    this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId", this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId);

                    if (this.Id.HasValue)
                    {
                        this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.Query.Where(this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.Query.ApprovalProcessGroupMemberId == this.Id);
                        this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.Query.Load();

                        this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.fks.Add("ApprovalProcessGroupMemberId", this.Id);
                    }
                }

                return this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId;
            }

            // Only null is accepted and any other value throws. Null drops the cached collection
            // and its post-save registration, so the next read loads again from the database. The
            // change event is raised only if a collection was cached.
            set
            {
                if (value != null)
                    throw new Exception("'value' Must be null");

                if (this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId != null)
                {
                    this.RemovePostSave("DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId");
                    this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId = null;

                    this.OnPropertyChanged("DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId");
                }
            }
        }

        /// <summary>
        /// Null until the first read, and again after the setter is given null.
        /// </summary>
        private DocumentApprovalProcessCollection _DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId;

        /// <summary>
        /// Follows the same lazy load, post-save registration and null-only setter rules as the
        /// document approval process collection above, for the post-scan child table.
        /// </summary>
        [XmlIgnore]
        public PostScanDocumentApprovalProcessCollection PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId
        {
            get
            {
                if (this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId == null)
                {
                    this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId = new PostScanDocumentApprovalProcessCollection();
                    this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId", this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId);

                    if (this.Id.HasValue)
                    {
                        this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.Query.Where(this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.Query.ApprovalProcessGroupMemberId == this.Id);
                        this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.Query.Load();

                        this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId.fks.Add("ApprovalProcessGroupMemberId", this.Id);
                    }
                }

                return this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId;
            }

            set
            {
                if (value != null)
                    throw new Exception("'value' Must be null");

                if (this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId != null)
                {
                    this.RemovePostSave("PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId");
                    this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId = null;

                    this.OnPropertyChanged("PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId");
                }
            }
        }

        private PostScanDocumentApprovalProcessCollection _PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId;

		/// <summary>
		/// Loaded on first read only when ApprovalProcessId is set, otherwise this returns null.
		/// The parent is registered as a pre-save dependent so it is saved before this row.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				if(this._UpToApprovalProcessByApprovalProcessId == null && this.ApprovalProcessId != null)
				{
					this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Load();
				}
				
				return this._UpToApprovalProcessByApprovalProcessId;
			}
			
			// The old pre-save registration is removed first so a replaced parent is no longer
			// saved with this row. The change test is by reference, so assigning the same instance
			// again raises no event. A new parent whose Id is still null leaves ApprovalProcessId
			// null until ApplyPreSaveKeys copies the Id that saving gives it.
			set
			{
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
				
				bool changed = !object.ReferenceEquals(this._UpToApprovalProcessByApprovalProcessId, value);

				if(value == null)
				{
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
				}
				
				if(changed)
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
			}
		}
		/// <summary>
		/// Mirrors UpToApprovalProcessByApprovalProcessId for the group foreign key, including lazy
		/// loading, pre-save registration and the by-reference change test.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroup UpToApprovalProcessGroupByApprovalProcessGroupId
		{
			get
			{
				if(this._UpToApprovalProcessGroupByApprovalProcessGroupId == null && this.ApprovalProcessGroupId != null)
				{
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = new ApprovalProcessGroup();
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Where(this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Id == this.ApprovalProcessGroupId);
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Load();
				}
				
				return this._UpToApprovalProcessGroupByApprovalProcessGroupId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessGroupByApprovalProcessGroupId");
				
				bool changed = !object.ReferenceEquals(this._UpToApprovalProcessGroupByApprovalProcessGroupId, value);

				if(value == null)
				{
					this.ApprovalProcessGroupId = null;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
				}
				else
				{
					this.ApprovalProcessGroupId = value.Id;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = value;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);
				}
				
				if(changed)
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
			}
		}
		
		/// <summary>
		/// Not serialized, so a deserialized entity builds a fresh query the next time one is
		/// needed.
		/// </summary>
		[NonSerialized]
		private ApprovalProcessGroupMemberQuery query;
		
		
		/// <summary>
		/// Describes the two child collections for hierarchical binding. Each descriptor pairs the
		/// property name with its collection type and a blank item of that type.
		/// </summary>
		protected override  List< esPropertyDescriptor>  GetHierarchicalProperties()	
		{
			List< esPropertyDescriptor> props = new List< esPropertyDescriptor>();

			props.Add(new esPropertyDescriptor(this, "DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId", typeof(DocumentApprovalProcessCollection), new DocumentApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId", typeof(PostScanDocumentApprovalProcessCollection), new PostScanDocumentApprovalProcess()));
			return props;		
		}
		
		#region ParentChangedHandler
			
		/// <summary>
		/// Runs after the parents have been saved. For example, a new ApprovalProcess assigned
		/// through the setter left ApprovalProcessId null, and here its newly saved Id is copied
		/// in. This step is skipped when the row is deleted.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
			if (!this.es.IsDeleted && this._UpToApprovalProcessGroupByApprovalProcessGroupId != null)
			{
				this.ApprovalProcessGroupId = this._UpToApprovalProcessGroupByApprovalProcessGroupId.Id;
			}
		}
			
		/// <summary>
		/// Only children in the added state receive this row's Id, because existing children
		/// already carry it. Collections that were never read stay null and are skipped.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId != null)
			{
				foreach(DocumentApprovalProcess obj in this._DocumentApprovalProcessCollectionByApprovalProcessGroupMemberId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupMemberId = this.Id;
					}
				}
			}
			if(this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId != null)
			{
				foreach(PostScanDocumentApprovalProcess obj in this._PostScanDocumentApprovalProcessCollectionByApprovalProcessGroupMemberId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessGroupMemberId = this.Id;
					}
				}
			}
		}		
		/// <summary>
		/// There are no one-to-one dependents, so nothing is applied here.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion
		
				
		/// <summary>
		/// Initializes a new instance of the <see cref="ApprovalProcessGroupMember"/> class.
		/// </summary>
		public ApprovalProcessGroupMember()
			: base()
		{
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalProcessGroupMember"/> class.
        /// </summary>
        /// <param name="row">The row.</param>
        public ApprovalProcessGroupMember(DataRow row)
            : base(row)
		{
        }
	

        /// <summary>
        /// Supplies the column and table metadata the base class uses to map this entity.
        /// </summary>
        override protected IMetadata Meta
        {
            get { return ApprovalProcessGroupMemberMetadata.Meta(); }
        }
	
        /// <summary>
        /// Returns the same cached object as the Query property, so the base class and callers
        /// build on one query.
        /// </summary>
        override protected esApprovalProcessGroupMemberQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ApprovalProcessGroupMemberQuery();
			    this.InitQuery(query);
            }

			return this.query;
        }

				
		#region Query Logic
		
        [BrowsableAttribute( false )]
        public ApprovalProcessGroupMemberQuery Query
        {
            get
            {
				if (this.query == null)
				{
					this.query = new ApprovalProcessGroupMemberQuery();
					this.InitQuery(query);
				}
                return this.query;
            }
        }
		
        /// <summary>
		/// Discards the current query so that a new one is created on next use.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

        
	    /// <returns>Returns true if the method call successfully loads the entity, otherwise false.</returns>
		public bool Load(ApprovalProcessGroupMemberQuery query)
		{
            // Replaces the cached query with the caller's, initializes it for this entity and
            // loads it. Later reads of Query return the passed object.
            this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

    }
}
