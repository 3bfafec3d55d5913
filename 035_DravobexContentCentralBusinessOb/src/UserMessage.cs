/*
 * Entity for a message addressed to a user, built on the EntitySpaces generated base class. It
 * gives new rows defaults and exposes the owning User as a related object that loads on first
 * read. The User's Id is copied back into UserId before saving. Each instance caches one
 * UserMessageQuery for loading.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserMessage : esUserMessage
	{
		private UserMessageQuery query;

		// Apply BO logic here
		#region Applied Business Rules

		public override void AddNew()
		{
			// The defaults are set after the base call, so they overwrite whatever the base AddNew
			// leaves. UserId becomes Guid.Empty, not null, so the UpToUserByUserId getter will run
			// a query for that empty id.
			base.AddNew();
			this.UserId     = Guid.Empty;
			this.ReceivedUtc= DateTime.UtcNow;
			this.FromName   = "";
			this.Subject    = "";
			this.BodyHtml   = "";
			this.IsRead     = false;
		}

		#endregion
		
		// Individual property set/get wrappers
		#region One To One

		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Loads once and caches the result. When UserId is null, nothing is loaded and
				// null is returned, and a later read tries again.
				if (this._UpToUserByUserId == null)
				{
					if (this.UserId.HasValue)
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
				// Drops the old pre-save registration first, so a cleared User is no longer
				// registered.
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
		
 
		#region Data Properties

		#endregion
		
		#region Query Logic

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
			// Copies the related User's Id in just before save, so UserId matches the User's Id at
			// save time even if that Id changed after assignment. Deleted rows skip this.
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

		public UserMessage()
		{
		}

		public UserMessage(DataRow row) : base(row)
		{
		}
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get { return UserMessageMetadata.Meta(); }
		}	

		protected override esUserMessageQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserMessageQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		
		[Browsable(false)]
		public UserMessageQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserMessageQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
				
		public void QueryReset()
		{
			this.query = null;
		}
				
		/// <summary>
		/// Replaces the cached query with the caller's, so later reads of Query return it until
		/// QueryReset is called.
		/// </summary>
		public bool Load(UserMessageQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
