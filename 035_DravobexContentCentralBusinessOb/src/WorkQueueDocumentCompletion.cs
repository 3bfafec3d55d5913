/*
 * Represents one row that records a user's completion of a work-queue document, on top of the
 * esWorkQueueDocumentCompletion base. LoadByWorkQueueDocumentAndUser filters the entity's Query by
 * both keys and loads it. Two navigation properties lazily load the related User and
 * WorkQueueDocument on this entity's connection name. They also register those objects for
 * pre-save, so ApplyPreSaveKeys can copy their Ids into UserId and WorkQueueDocumentId before a
 * save. Query, GetDynamicQuery and Load(query) share one query field, which InitQuery wires to
 * this entity.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkQueueDocumentCompletion : esWorkQueueDocumentCompletion
	{
		#region Class Methods
		/// <summary>
		/// Adds a condition requiring both ids to match to the shared query field and loads it,
		/// returning Query.Load's bool; QueryReset clears that field beforehand if a fresh query is
		/// wanted.
		/// </summary>
		public bool LoadByWorkQueueDocumentAndUser(Guid workQueueDocumentId, Guid userId)
		{
			Query
				.Where(
					Query.And(
						Query.WorkQueueDocumentId.Equal(workQueueDocumentId),
						Query.UserId.Equal(userId)));

			return Query.Load();
		}
		#endregion

	    #region Class Properties
		[System.Xml.Serialization.XmlIgnore]
		public new User UpToUserByUserId
		{
			get
			{
				if(this._UpToUserByUserId == null)
				{
					if (this.UserId.HasValue)
					{
						this._UpToUserByUserId = new User();
						// Copies the connection name so the related User loads through the same
						// connection as this entity.
						this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name ;
						// Registers the object so ApplyPreSaveKeys copies its Id into UserId
						// before saving.
						this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
						this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
						this._UpToUserByUserId.Query.Load();
					}
				}

				return this._UpToUserByUserId;
			}
			
			set
			{
				// Drops the previous registration first, so a replaced or cleared User no longer
				// feeds ApplyPreSaveKeys.
				this.RemovePreSave("UpToUserByUserId");
				bool changed = this._UpToUserByUserId != value;

				if (value == null)
				{
					this.UserId = default(Guid?);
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
		
		#region Class Properties
		[System.Xml.Serialization.XmlIgnore]
		public new WorkQueueDocument UpToWorkQueueDocumentByWorkQueueDocumentId
		{
			get
			{
				if(this._UpToWorkQueueDocumentByWorkQueueDocumentId == null)
				{
					if (this.WorkQueueDocumentId.HasValue)
					{
						this._UpToWorkQueueDocumentByWorkQueueDocumentId = new WorkQueueDocument();
						this._UpToWorkQueueDocumentByWorkQueueDocumentId.es.Connection.Name = this.es.Connection.Name ;
						this.SetPreSave("UpToWorkQueueDocumentByWorkQueueDocumentId", this._UpToWorkQueueDocumentByWorkQueueDocumentId);
						this._UpToWorkQueueDocumentByWorkQueueDocumentId.Query.Where(this._UpToWorkQueueDocumentByWorkQueueDocumentId.Query.Id == this.WorkQueueDocumentId);
						this._UpToWorkQueueDocumentByWorkQueueDocumentId.Query.Load();
					}
				}

				return this._UpToWorkQueueDocumentByWorkQueueDocumentId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkQueueDocumentByWorkQueueDocumentId");
				bool changed = this._UpToWorkQueueDocumentByWorkQueueDocumentId != value;

				if (value == null)
				{
					this.WorkQueueDocumentId = default(Guid?);
					this._UpToWorkQueueDocumentByWorkQueueDocumentId = null;
				}
				else
				{
					this.WorkQueueDocumentId = value.Id;
					this._UpToWorkQueueDocumentByWorkQueueDocumentId = value;
					this.SetPreSave("UpToWorkQueueDocumentByWorkQueueDocumentId", this._UpToWorkQueueDocumentByWorkQueueDocumentId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToWorkQueueDocumentByWorkQueueDocumentId");
				}
			}
		}
		#endregion
		
		#region Protected Overrides
		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		/// <summary>
		/// Refreshes each foreign key from its attached related object unless this entity is marked
		/// deleted; an attached User whose Id is assigned after attaching still ends up in UserId
		/// here.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
			
			if(!this.es.IsDeleted && this._UpToWorkQueueDocumentByWorkQueueDocumentId != null)
			{
				this.WorkQueueDocumentId = this._UpToWorkQueueDocumentByWorkQueueDocumentId.Id;
			}
		}
		
		/// <summary>
		/// No keys need updating after a save.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion

        #region Constructors
        public WorkQueueDocumentCompletion() : base() { }
        public WorkQueueDocumentCompletion(DataRow row) : base(row) { }
        #endregion

		#region Query Logic
		protected override IMetadata Meta { get { return WorkQueueDocumentCompletionMetadata.Meta(); } }
		
		/// <summary>
		/// Lazily creates and wires the same query field that the Query property uses.
		/// </summary>
		protected override esWorkQueueDocumentCompletionQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkQueueDocumentCompletionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion
		
		#region Protected Properties
		[Browsable(false)]
		public WorkQueueDocumentCompletionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new WorkQueueDocumentCompletionQuery();
					this.InitQuery(this.query);
				}
	
				return this.query;
			}
		}
		#endregion
		
		private WorkQueueDocumentCompletionQuery query;

		/// <summary>
		/// Discards the cached query so the next access to Query builds a fresh one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		

		/// <summary>
		/// Adopts the caller's query in place of any cached one, wires it to this entity and loads
		/// it.
		/// </summary>
		public bool Load(WorkQueueDocumentCompletionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
		    return this.Query.Load();
		}

	}
}
