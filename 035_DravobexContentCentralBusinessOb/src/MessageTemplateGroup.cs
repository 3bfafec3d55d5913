/*
 * Entity for one row of the MessageTemplateGroup table, which links a message template to a group
 * through the GroupId and MessageTemplateId keys. Each key has a navigation property. Its getter
 * loads the related Group or MessageTemplate on first read and caches it, and its setter writes
 * the key and the cache together. Loaded or assigned objects are registered with SetPreSave.
 * ApplyPreSaveKeys then copies their Id back into the keys while the row is being saved. Query and
 * GetDynamicQuery share one lazily created query.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'MessageTemplateGroup' table
	/// </summary>

	[Serializable]
	public class MessageTemplateGroup : esMessageTemplateGroup
	{
		#region UpTo___ByGroupId - Many To One

		/// <summary>
		/// <para>Maps to table: 'Group'.</para>
		/// </summary>
		/// <remarks>
		/// Many To One
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				// The group is loaded only once, when nothing is cached and GroupId is set. With a
				// null GroupId the getter returns null. Assigning GroupId directly afterwards does
				// not reload a group that is already cached.
				if(this._UpToGroupByGroupId == null)
				{
					if(this.GroupId != null)
					{
						this._UpToGroupByGroupId = new Group();

						// The lookup uses this entity's connection name, so it reads through the
						// same connection.
						this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
						// Registered before loading so ApplyPreSaveKeys can copy the group's Id
						// into GroupId.
						this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
						this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
						this._UpToGroupByGroupId.Query.Load();
					}
				}
					
				return this._UpToGroupByGroupId;
			}
			
			set
			{
				// Any earlier registration is dropped first; it is added back below only when the
				// new group is not null.
				this.RemovePreSave("UpToGroupByGroupId");
				
				// Compared by reference before the assignment, so the change event fires only when
				// a different object, or null, replaces the cached one.
				bool shouldFireChanged = ( _UpToGroupByGroupId != value );
				
				if(value == null)
				{
					// Setting null clears the foreign key as well, which keeps the key and the
					// cache in agreement.
					this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
					this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
				}
				
				if(shouldFireChanged) this.OnPropertyChanged("UpToGroupByGroupId");
			}
		}
		#endregion
		
		#region UpTo___ByMessageTemplateId - Many To One

		/// <summary>
		/// <para>Maps to table: 'MessageTemplate'.</para>
		/// </summary>
		/// <remarks>
		/// Many To One
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public MessageTemplate UpToMessageTemplateByMessageTemplateId
		{
			get
			{
				// Same lazy, load-once rule as the group: nothing is loaded when MessageTemplateId
				// is null.
				if(this._UpToMessageTemplateByMessageTemplateId == null)
				{
					if(this.MessageTemplateId != null)
					{
						this._UpToMessageTemplateByMessageTemplateId = new MessageTemplate();

						this._UpToMessageTemplateByMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToMessageTemplateByMessageTemplateId", this._UpToMessageTemplateByMessageTemplateId);
						this._UpToMessageTemplateByMessageTemplateId.Query.Where(this._UpToMessageTemplateByMessageTemplateId.Query.Id == this.MessageTemplateId);
						this._UpToMessageTemplateByMessageTemplateId.Query.Load();
					}
				}
					
				return this._UpToMessageTemplateByMessageTemplateId;
			}
			
			set
			{
				this.RemovePreSave("UpToMessageTemplateByMessageTemplateId");
				
				// Compared by reference before the assignment, so setting the same template again
				// raises no change event.
				bool shouldFireChanged = ( _UpToMessageTemplateByMessageTemplateId != value );
				
				if(value == null)
				{
					this.MessageTemplateId = null;
					this._UpToMessageTemplateByMessageTemplateId = null;
				}
				else
				{
					this.MessageTemplateId = value.Id;
					this._UpToMessageTemplateByMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByMessageTemplateId", this._UpToMessageTemplateByMessageTemplateId);
				}
				
				if(shouldFireChanged) this.OnPropertyChanged("UpToMessageTemplateByMessageTemplateId");
			}
		}
		#endregion 
	
		#region IHierarchical Members

		override protected List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			// No child collections are exposed, so this list is always empty.
			List<EntitySpaces.Core.esPropertyDescriptor> props = new List<EntitySpaces.Core.esPropertyDescriptor>();
			
			return props;
		}

		#endregion

	
		#region Foreign Key Save Override for EntitySpaces
		/// <summary>
		/// Handles keys saving for EntitySpaces
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			// Deleted rows keep their keys. Otherwise each cached related object overwrites its
			// key with its current Id, so a key follows an Id that changed after the object was
			// assigned.
			if(!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				this.GroupId = this._UpToGroupByGroupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToMessageTemplateByMessageTemplateId != null)
			{
				this.MessageTemplateId = this._UpToMessageTemplateByMessageTemplateId.Id;
			}
		}

		override protected void ApplyPostSaveKeys()
		{
		}

		override protected void ApplyPostOneSaveKeys()
		{
		}
		#endregion
	

		
        #region Constructor

        public MessageTemplateGroup()
        {
        }

        /// <summary>
        /// Fills the entity from an already loaded row through the base constructor.
        /// </summary>
        public MessageTemplateGroup(DataRow row) : base(row)
        {
        }
		#endregion
	
		#region Esoteric

		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return MessageTemplateGroupMetadata.Meta();
			}
		}
		#endregion
		
		#region Query Logic
		override protected esMessageTemplateGroupQuery GetDynamicQuery()
		{
			// Created on first use and stored in the same field that Query returns.
			if (this.query == null)
			{
				this.query = new MessageTemplateGroupQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		[System.ComponentModel.Browsable(false)]
		public  MessageTemplateGroupQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new MessageTemplateGroupQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}		
		
		public void QueryReset()
		{
			// The next access to Query builds a fresh query.
			this.query = null;
		}
		
		
		public bool Load(MessageTemplateGroupQuery query)
		{
			// Replaces the cached query, initializes it for this entity and runs it, returning the
			// result of Load.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		private MessageTemplateGroupQuery query;
	}
}
