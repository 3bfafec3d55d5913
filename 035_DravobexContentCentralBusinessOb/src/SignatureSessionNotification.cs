/*
 * Represents one notification record linking a signature session to a user, with lookup by that
 * pair and lazily loaded references to the parent session and user. Each reference getter queries
 * its parent once on the same connection name and caches it. Each setter keeps the cached object
 * and its foreign key column in step. Cached parents are registered for pre-save, so
 * ApplyPreSaveKeys can copy their ids back into the foreign keys before this row is written. A
 * single query object is created on demand and reused until QueryReset or Load replaces it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureSessionNotification : esSignatureSessionNotification
	{
		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery, the custom loaders and
		/// Load(query).
		/// </summary>
		private SignatureSessionNotificationQuery query;

		/// <summary>
		/// Returns the result of Load, so false means no matching row was read; both conditions are
		/// appended to the shared cached query from Query.
		/// </summary>
		public bool LoadBySignatureSessionAndUser(Guid signatureSessionId, Guid userId)
		{
			SignatureSessionNotificationQuery query = this.Query;
			query.Where(query.SignatureSessionId.Equal(signatureSessionId));
			query.Where(query.UserId.Equal(userId));
			return query.Load();
		}

		#region UpTo SignatureSession - Many To One
		/// <summary>
		/// Many to one association with table "SignatureSession".
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SignatureSession UpToSignatureSessionBySignatureSessionId
		{
			get
			{
				// Loads only once: later gets return the cached object. If SignatureSessionId is
				// null, nothing is queried and null is returned.
				if(this._UpToSignatureSessionBySignatureSessionId == null
					&& SignatureSessionId != null					)
				{
					this._UpToSignatureSessionBySignatureSessionId = new SignatureSession();
					// Copies the connection name so the parent is read through the same named
					// connection as this entity.
					this._UpToSignatureSessionBySignatureSessionId.es.Connection.Name = this.es.Connection.Name;
					// Registered before the load so ApplyPreSaveKeys can later copy the parent's
					// Id into SignatureSessionId.
					this.SetPreSave("UpToSignatureSessionBySignatureSessionId", this._UpToSignatureSessionBySignatureSessionId);
					this._UpToSignatureSessionBySignatureSessionId.Query.Where(this._UpToSignatureSessionBySignatureSessionId.Query.Id == this.SignatureSessionId);
					this._UpToSignatureSessionBySignatureSessionId.Query.Load();
				}

				return this._UpToSignatureSessionBySignatureSessionId;
			}
			
			set
			{
				// Drops any earlier registration first, so a replaced or cleared parent is no
				// longer handled at save time.
				this.RemovePreSave("UpToSignatureSessionBySignatureSessionId");
				

				// Computed before the field is overwritten; it drives the change notification at
				// the end.
				bool changed = this._UpToSignatureSessionBySignatureSessionId != value;

				if(value == null)
				{
					// Clearing the reference also clears the foreign key column.
					this.SignatureSessionId = null;
					this._UpToSignatureSessionBySignatureSessionId = null;
				}
				else
				{
					// The foreign key takes the parent's current Id; ApplyPreSaveKeys copies it
					// again at save time in case the parent gets its Id later.
					this.SignatureSessionId = value.Id;
					this._UpToSignatureSessionBySignatureSessionId = value;
					this.SetPreSave("UpToSignatureSessionBySignatureSessionId", this._UpToSignatureSessionBySignatureSessionId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToSignatureSessionBySignatureSessionId");
				}
			}
		}
		#endregion
		

		#region UpTo User - Many To One
		/// <summary>
		/// Many to one association with table "User".
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy pattern as the session reference: one query per instance, skipped
				// while UserId is null.
				if(this._UpToUserByUserId == null
					&& UserId != null					)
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
				// Setter mirrors the session reference: null clears UserId; an entity sets UserId
				// from its Id and re-registers it.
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
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		#endregion
		
		/// <summary>
		/// This entity exposes no child collections, so the list stays empty.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped; otherwise each cached parent's Id overwrites the foreign
			// key, covering parents whose Id was assigned after they were attached.
			if(!this.es.IsDeleted && this._UpToSignatureSessionBySignatureSessionId != null)
			{
				this.SignatureSessionId = this._UpToSignatureSessionBySignatureSessionId.Id;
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
		

				
		public SignatureSessionNotification()
		{
		}
	
		public SignatureSessionNotification(DataRow row)
			: base(row)
		{
		}
		
		protected override IMetadata Meta
		{
			get
			{
				return SignatureSessionNotificationMetadata.Meta();
			}
		}
		
		
		protected override esSignatureSessionNotificationQuery GetDynamicQuery()
		{
			// Shares the cached query with the Query property, so conditions added through either
			// are the same object.
			if(this.query == null) 
			{
				this.query = new SignatureSessionNotificationQuery();	
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public SignatureSessionNotificationQuery Query
		{
			get
			{
				if(this.query == null) 
				{
					this.query = new SignatureSessionNotificationQuery();	
				    this.InitQuery(query);
				}
				return this.query;
			}
		}
		
		public void QueryReset()
		{
            // The next access to Query or GetDynamicQuery builds and initializes a fresh query.
            this.query = null;
        }

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it for this entity, then loads
		/// through it; the query stays cached afterwards.
		/// </summary>
		public bool Load(SignatureSessionNotificationQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
