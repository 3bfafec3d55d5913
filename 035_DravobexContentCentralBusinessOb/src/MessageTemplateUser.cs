/*
 * Entity for one row of the MessageTemplateUser table, which links a message template to a user
 * through the MessageTemplateId and UserId keys. Each key has a navigation property. Its getter
 * loads the related MessageTemplate or User on first read and caches it, and its setter updates
 * the key and the cache together. Related objects are registered with SetPreSave. ApplyPreSaveKeys
 * copies their Id back into the keys while the row is being saved. Query and GetDynamicQuery share
 * one lazily created query.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'MessageTemplateUser' table
	/// </summary>

	[Serializable]
	public class MessageTemplateUser : esMessageTemplateUser
	{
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
				// The template is loaded only once, when nothing is cached and MessageTemplateId
				// is set; otherwise the getter returns null. A later direct change to
				// MessageTemplateId does not reload a cached template.
				if(this._UpToMessageTemplateByMessageTemplateId == null)
				{
					if(this.MessageTemplateId != null)
					{
						this._UpToMessageTemplateByMessageTemplateId = new MessageTemplate();

						// The lookup uses this entity's connection name, so it reads through the
						// same connection.
						this._UpToMessageTemplateByMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
						// Registered so ApplyPreSaveKeys can copy the template's Id into
						// MessageTemplateId.
						this.SetPreSave("UpToMessageTemplateByMessageTemplateId", this._UpToMessageTemplateByMessageTemplateId);
						this._UpToMessageTemplateByMessageTemplateId.Query.Where(this._UpToMessageTemplateByMessageTemplateId.Query.Id == this.MessageTemplateId);
						this._UpToMessageTemplateByMessageTemplateId.Query.Load();
					}
				}
					
				return this._UpToMessageTemplateByMessageTemplateId;
			}
			
			set
			{
				// Any earlier registration is dropped first and added back below only for a
				// non-null value.
				this.RemovePreSave("UpToMessageTemplateByMessageTemplateId");
				
				// Compared by reference before the assignment, so the change event fires only when
				// the object actually changes.
				bool shouldFireChanged = ( _UpToMessageTemplateByMessageTemplateId != value );
				
				if(value == null)
				{
					// Setting null clears the foreign key together with the cache.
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
		
		#region UpTo___ByUserId - Many To One

		/// <summary>
		/// <para>Maps to table: 'User'.</para>
		/// </summary>
		/// <remarks>
		/// Many To One
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(this._UpToUserByUserId == null)
				{
					// Same rule for the user: one load, only when nothing is cached and UserId is
					// set.
					if(this.UserId != null)
					{
						this._UpToUserByUserId = new User();

						this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
						this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
						this._UpToUserByUserId.Query.Load();
					}
				}
					
				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				bool shouldFireChanged = ( _UpToUserByUserId != value );
				
				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					// The key is taken from the assigned user at once and refreshed from it again
					// in ApplyPreSaveKeys.
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if(shouldFireChanged) this.OnPropertyChanged("UpToUserByUserId");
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
			// Keys of deleted rows are left alone. Otherwise each cached related object overwrites
			// its key with its current Id.
			if(!this.es.IsDeleted && this._UpToMessageTemplateByMessageTemplateId != null)
			{
				this.MessageTemplateId = this._UpToMessageTemplateByMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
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

        public MessageTemplateUser()
        {
        }

        /// <summary>
        /// Fills the entity from an already loaded row through the base constructor.
        /// </summary>
        public MessageTemplateUser(DataRow row) : base(row)
        {
        }
		#endregion
	
		#region Esoteric

		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return MessageTemplateUserMetadata.Meta();
			}
		}
		#endregion
		
		#region Query Logic
		override protected esMessageTemplateUserQuery GetDynamicQuery()
		{
			// Created on first use in the same field that Query returns.
			if (this.query == null)
			{
				this.query = new MessageTemplateUserQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		[System.ComponentModel.Browsable(false)]
		public  MessageTemplateUserQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new MessageTemplateUserQuery();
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
		
		
		public bool Load(MessageTemplateUserQuery query)
		{
			// Replaces the cached query, initializes it for this entity and runs it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		private MessageTemplateUserQuery query;
	}
}
