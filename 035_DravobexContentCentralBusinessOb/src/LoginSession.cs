/*
 * Represents one login session row and picks the session to evict when a user is over a session
 * limit. LoadCustom and LoadOldestEvictableSession add Where clauses to the lazily created Query,
 * so conditions from earlier calls stay until QueryReset. SendOverLimitLogoutNotification reads
 * the session's user through UpToUserByUserId and writes a localized notice to each member of the
 * Administrators group. UpToUserByUserId and ApplyPreSaveKeys keep UserId in step with the related
 * User when the session is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class LoginSession : esLoginSession
	{
		/// <summary>
		/// Matches AspNetSessionId exactly; the Load result tells whether a row was found.
		/// </summary>
		public bool LoadCustom(string aspNetSessionId)
		{
			this.Query.Where(this.Query.AspNetSessionId.Equal(aspNetSessionId));
			return this.Query.Load();
		}
		public bool LoadOldestEvictableSession(User userToLogoutFirst, Guid? excludeLoginSessionId, bool includeSessionsMidRequest = false)
		{
			// Sessions already flagged IsLoggedOutForOverLimit are never candidates, so the same
			// session cannot be picked twice.
			this.Query.Where(this.Query.IsLoggedOutForOverLimit.Equal(false));
			// Normally pick the session that has been idle the longest. But when the caller is adding a new
			// session to reclaim a seat (e.g. C1Web logging in directly), the logged-in user just hit their limit
			// and has just made a request, so every one of their sessions looks "just active" by LastAccessedUtc.
			// Reclaiming by oldest LoginUtc instead evicts their own oldest session even though it is actively in use.
			if (!includeSessionsMidRequest)
			{
				this.Query.Where(this.Query.IsProcessingPage.Equal(false));
			}
			if (excludeLoginSessionId.HasValue)
			{
				// Keeps one session, chosen by the caller, out of the candidates.
				this.Query.Where(this.Query.Id.NotEqual(excludeLoginSessionId.Value));
			}
			if (userToLogoutFirst != null)
			{
				// A null user searches every user's sessions; otherwise userToLogoutFirst must
				// have an Id, because .Value is read.
				this.Query.Where(this.Query.UserId.Equal(userToLogoutFirst.Id.Value));
			}
			if (includeSessionsMidRequest)
			{
				this.Query.OrderBy(this.Query.LoginUtc.Ascending);
			}
			else
			{
				this.Query.OrderBy(this.Query.LastAccessedUtc.Ascending);
			}
			// Top 1 over the ascending order loads the single oldest match. With LastAccessedUtc
			// values of 10, 5 and 20 minutes ago, the 20-minute session is chosen.
			this.Query.es.Top = 1;
			return this.Query.Load();
		}
		/// <summary>
		/// The defaults make a new session count as logged in, not mid-request and just used. A
		/// LastAccessedUtc of now keeps it clear of DeleteLoggedInNotOverLimitSessionsOlderThan
		/// until it ages past that cutoff.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			AspNetSessionId = "";
			IPAddress = "0.0.0.0";
			LastAccessedUtc = DateTime.UtcNow;
			IsLoggedOutForOverLimit = false;
			IsProcessingPage = false;
			LoginUtc = DateTime.UtcNow;
			UserId = Guid.Empty;
		}
		public void SendOverLimitLogoutNotification()
		{
			// Read once, so every administrator's notice shows the same local time.
			DateTime now = DateTime.Now;

			User user = this.UpToUserByUserId;

			UserCollection userCollection = new UserCollection();
			Group group = new Group();
			// Loads the members of the Administrators group, selecting only their Id column; each
			// member then gets a notice.
			group.LoadCustom("Administrators");
			userCollection.Query.Select(userCollection.Query.Id);
			userCollection.LoadCustom(group.Id.Value);
			foreach (User iterUser in userCollection)
			{
				// Setup culture scope to manage culture correctly and safely.
				System.Globalization.CultureInfo cachedCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Globalization.CultureInfo cachedUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				// Inside the CultureScope the ResourceFiles strings resolve in the administrator's
				// own language.
				using (new CultureScope(iterUser.UserOptions.LanguageEnum))
				{
					// Plaintext: Subject, Body
					string cardNotificationSubject = "Content Central - " + ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Subject;
					string cardNotificationBody = ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Body + "\n\n" + ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Body2 + "\n\n" + ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Body3 + "\n\n" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "\n\n--Content Central";
					// The resource texts are format strings: {0} gets the signed-out user's
					// DomainUserName, {1} this session's IPAddress and {2} the time.
					cardNotificationBody = string.Format(cardNotificationBody, user.DomainUserName, this.IPAddress, now.ToString());

					// Html: Body
					string cardNotificationBodyHtml = "<p>" + ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Body + "</p><p>" + ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Body2 + "</p><p>" + ResourceFiles.LocalizedResources.SR_LoginSession_SendOverLimitLogoutNotification_Body3 + "</p><p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p><p>--Content Central</p>";
					cardNotificationBodyHtml = string.Format(cardNotificationBodyHtml, user.DomainUserName, this.IPAddress, now.ToString());

					// Html: Entire page
					string cardNotificationEntirePageHtml = @"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
						@"<html xmlns='http://www.w3.org/1999/xhtml'>" +
						@"<head>" +
						"\t<title>" + cardNotificationSubject + @"</title>" +
						"\t<style type='text/css'>" +
						"\t<!--" +
						"\t\tp {" +
						"\t\t\tcolor: #303030;" +
						"\t\t}" +
						"\t-->" +
						"\t</style>" +
						@"</head>" +
						@"<body>" + cardNotificationBodyHtml + @"</body>" +
						@"</html>";

					// Email
					if (iterUser.UserOptions.SendCopyToEmail != null)
					{
						// Email is sent only when SendCopyToEmail is set and true; a null value
						// sends none.
						if (iterUser.UserOptions.SendCopyToEmail.Value)
						{
							Chilkat.Email email = Messaging.CreateEmail(iterUser.Id.Value, Guid.Empty, (EmailRecipient)null, cardNotificationSubject, cardNotificationEntirePageHtml, cardNotificationBody);
							Messaging.SendEmailAsync(email);
						}
					}

					// UserMessage
					UserMessage userMessage = new UserMessage();
					// The in-app message is saved for every administrator, whether or not an email
					// went out.
					userMessage.AddNew();
					userMessage.UserId = iterUser.Id.Value;
					userMessage.FromName = "Content Central";
					userMessage.Subject = cardNotificationSubject;
					userMessage.BodyHtml = cardNotificationBodyHtml;
					userMessage.Save();
				}
			}
		}
		#region Expando Properties

		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			// On first read, loads the User through the same named connection as this session,
			// registers it with SetPreSave and caches it. Later reads return the cached object.
			get
			{
				if (_UpToUserByUserId == null)
				{
					if (this.UserId != null)
					{
						_UpToUserByUserId = new User();
						_UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
						_UpToUserByUserId.Query.Where(_UpToUserByUserId.Query.Id == this.UserId);
						_UpToUserByUserId.Query.Load();
					}
				}

				return _UpToUserByUserId;
			}

			// Assigning a User copies its Id into UserId and registers it again for pre-save;
			// assigning null clears both. PropertyChanged fires only when the reference changes.
			set
			{
				this.RemovePreSave("UpToUserByUserId");

				bool changed = _UpToUserByUserId != value;

				if (value == null)
				{
					this.UserId = null;
					_UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					_UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}

		#endregion
		#region Cascading Behavior

		protected override void ApplyPreSaveKeys()
		{
			// Right before a save, UserId takes the related User's current Id. Deleted rows are
			// left alone.
			if (!this.es.IsDeleted && this._UpToUserByUserId != null)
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
		public LoginSession() { }
		public LoginSession(System.Data.DataRow row) : base(row) { }
		protected override IMetadata Meta { get { return LoginSessionMetadata.Meta(); } }
		/// <summary>
		/// Returns the same lazily created object as Query. Load(LoginSessionQuery) replaces it
		/// with the caller's query.
		/// </summary>
		protected override esLoginSessionQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new LoginSessionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		#region Query Logic
		private LoginSessionQuery query;
		[Browsable(false)]
		public LoginSessionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new LoginSessionQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}
		public void QueryReset()
		{
			this.query = null;
		}
		public bool Load(LoginSessionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
