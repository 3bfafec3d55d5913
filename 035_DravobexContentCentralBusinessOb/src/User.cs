using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.NetExt.Security.Cryptography;
using Dravobex.ContentCentral.BusinessObjects.AdUserSync;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// A Content Central account: a local user (password checked here) or an Active Directory user
	/// (password checked by the domain), with its group, admin and document type rights.
	/// </summary>
	[Serializable]
	public partial class User : esUser
	{
		#region Validation Expressions

		/// <summary>
		/// Default password policy: at least DefaultMinimumPasswordLength characters.
		/// </summary>
		public const string regxPassword = @"^.{6,}$";

		/// <summary>
		/// Names may not contain the characters a Windows account name rejects.
		/// </summary>
		public const string regxUserName = @"^[^\\/""\[\]:;|=,+*?<>@]+$";

		public const string regxUserNameAllowedText = @"Names cannot contain any of these characters: \ / "" [ ] : ; | = , + * ? < > @";

		public const string regxEmail = @"^[\w!#$%&'*+/=?^`{|}~-]+(\.[\w!#$%&'*+/=?^`{|}~-]+)*@([\w-]+\.)+[\w-]{2,}$";

		private const int DefaultMinimumPasswordLength = 6;

		/// <summary>
		/// The configured minimum when a custom password policy sets one, never below the default.
		/// </summary>
		public static int GetMinimumPasswordLength()
		{
			XmlKeyedSection.LoginLogoutSettings settings = new XmlKeyedSection.LoginLogoutSettings();
			if (!settings.UseDefaultPasswordPolicy && settings.PasswordPolicyMinimumLength.HasValue)
				return Math.Max(settings.PasswordPolicyMinimumLength.Value, DefaultMinimumPasswordLength);
			return DefaultMinimumPasswordLength;
		}

		#endregion

		#region Credentials

		/// <summary>
		/// Stores the salted PBKDF2 hash of the given password and stamps PasswordModifiedUtc.
		/// </summary>
		public string PassWordClearText
		{
			set
			{
				this.UserPass = PBKDF2.GetHash(value);
				this.PasswordModifiedUtc = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Stores the PIN as the SHA-1 hash the approval screens compare against.
		/// </summary>
		public string PinClearText
		{
			set { this.Pin = SHA1.GetHash(value); }
		}

		/// <summary>
		/// Assigns a random password that meets the configured policy and returns it in clear text.
		/// Directory users never sign in with it, so theirs is longer.
		/// </summary>
		public string GenerateAndAssignRandomPassword(bool activeDirectoryUser)
		{
			const string lower = "abcdefghijkmnopqrstuvwxyz";
			const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
			const string digits = "23456789";
			const string special = "!#$%*+-=?@";
			string all = lower + upper + digits + special;
			int length = Math.Max(activeDirectoryUser ? 32 : 12, GetMinimumPasswordLength());

			XmlKeyedSection.LoginLogoutSettings settings = new XmlKeyedSection.LoginLogoutSettings();
			List<char> chars = new List<char>();
			using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				Func<int, int> next = delegate(int max)
				{
					byte[] b = new byte[4];
					rng.GetBytes(b);
					return (int)(BitConverter.ToUInt32(b, 0) % (uint)max);
				};
				// Enough of each class for the complexity rules, then random characters up to the length.
				foreach (KeyValuePair<string, int?> rule in new[] {
					new KeyValuePair<string, int?>(lower, settings.PasswordPolicyComplexityLowerCaseCount),
					new KeyValuePair<string, int?>(upper, settings.PasswordPolicyComplexityUpperCaseCount),
					new KeyValuePair<string, int?>(digits, settings.PasswordPolicyComplexityNumberCount),
					new KeyValuePair<string, int?>(special, settings.PasswordPolicyComplexitySpecialCharCount) })
				{
					for (int i = 0; i < Math.Max(1, rule.Value ?? 0); i++) chars.Add(rule.Key[next(rule.Key.Length)]);
				}
				while (chars.Count < length) chars.Add(all[next(all.Length)]);
				// Shuffle so the class order is not predictable.
				for (int i = chars.Count - 1; i > 0; i--)
				{
					int j = next(i + 1);
					char t = chars[i]; chars[i] = chars[j]; chars[j] = t;
				}
			}

			string password = new string(chars.ToArray());
			this.PassWordClearText = password;
			return password;
		}

		/// <summary>
		/// Checks the credentials of a local or directory user. A failed local attempt counts
		/// towards the lockout limit of the login settings; reaching it disables the account.
		/// </summary>
		public static AuthenticationResult Authenticate(string domain, string username, string password)
		{
			User user = new User();
			if (string.IsNullOrEmpty(username) || !user.LoadByOptionalDomainAndUsername(domain, username))
				return AuthenticationResult.Failure;

			XmlKeyedSection.LoginLogoutSettings settings = new XmlKeyedSection.LoginLogoutSettings();
			if (user.Disabled == true)
				return AuthenticationResult.AccountDisabled;
			if (settings.LockUserAccountsAfterFailedAttempts
				&& (user.FailedLoginAttempts ?? 0) >= settings.LockUserAccountsAfterFailedAttemptsCount)
				return AuthenticationResult.AccountDisabled;

			bool valid = user.ActiveDirectoryDomainId.HasValue
				? user.VerifyDirectoryPassword(password)
				: user.VerifyLocalPassword(password);

			if (!valid)
			{
				if (settings.LockUserAccountsAfterFailedAttempts)
				{
					user.FailedLoginAttempts = (user.FailedLoginAttempts ?? 0) + 1;
					if (user.FailedLoginAttempts >= settings.LockUserAccountsAfterFailedAttemptsCount)
						user.Disabled = true;
					user.Save();
				}
				return AuthenticationResult.Failure;
			}

			if ((user.FailedLoginAttempts ?? 0) != 0)
			{
				user.FailedLoginAttempts = 0;
				user.Save();
			}

			// Expiry applies to local passwords only; the directory enforces its own.
			if (!user.ActiveDirectoryDomainId.HasValue
				&& settings.PasswordPolicyEnabled
				&& settings.EnforcePasswordPolicyExpirationDays
				&& user.PasswordModifiedUtc.HasValue
				&& user.PasswordModifiedUtc.Value.AddDays(settings.PasswordPolicyExpirationDays.Value) < DateTime.UtcNow)
				return AuthenticationResult.PasswordExpired;

			return AuthenticationResult.Success;
		}

		private bool VerifyLocalPassword(string password)
		{
			if (string.IsNullOrEmpty(this.UserPass) || password == null)
				return false;
			try
			{
				return PBKDF2.VerifyTextAgainstHash(password, this.UserPass);
			}
			catch (FormatException)
			{
				return false;
			}
			catch (IndexOutOfRangeException)
			{
				return false;
			}
		}

		private bool VerifyDirectoryPassword(string password)
		{
			if (string.IsNullOrEmpty(password))
				return false;
			ActiveDirectoryDomain domain = this.UpToActiveDirectoryDomainByActiveDirectoryDomainId;
			if (domain == null || !domain.Id.HasValue || domain.Enabled == false)
				return false;
			try
			{
				using (System.DirectoryServices.DirectoryEntry entry = domain.GetRootEntry(domain.Fqdn + "\\" + this.UserName, password))
				{
					// Reading the native object forces the bind, which fails on wrong credentials.
					object bound = entry.NativeObject;
					return bound != null;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region Loading

		/// <summary>
		/// Loads a local user when no domain is given, otherwise the user of that directory domain.
		/// </summary>
		public bool LoadByOptionalDomainAndUsername(string domain, string username)
		{
			if (string.IsNullOrEmpty(domain))
			{
				this.Query.Where(this.Query.UserName == username, this.Query.ActiveDirectoryDomainId.IsNull());
				return this.Query.Load();
			}

			Guid? domainId = ActiveDirectoryDomain.GetId(domain);
			if (!domainId.HasValue)
				return false;
			this.Query.Where(this.Query.UserName == username, this.Query.ActiveDirectoryDomainId == domainId.Value);
			return this.Query.Load();
		}

		public bool LoadByActiveDirectoryId(Guid activeDirectoryId)
		{
			this.Query.Where(this.Query.ActiveDirectoryId == activeDirectoryId);
			return this.Query.Load();
		}

		public bool LoadByActiveDirectoryIdAndDomainUserName(Guid activeDirectoryId, string domainUserName)
		{
			this.Query.Where(this.Query.ActiveDirectoryId == activeDirectoryId, this.Query.DomainUserName == domainUserName);
			return this.Query.Load();
		}

		public static Guid? GetId(string domain, string username)
		{
			User user = new User();
			return user.LoadByOptionalDomainAndUsername(domain, username) ? user.Id : null;
		}

		public static bool Exists(string domain, string username)
		{
			return GetId(domain, username).HasValue;
		}

		/// <summary>
		/// Splits "domain\user" at the last backslash; a name without one is a local user name.
		/// </summary>
		public static void SplitDomainUserName(string domainUserName, out string domain, out string username)
		{
			domain = null;
			username = domainUserName;
			if (string.IsNullOrEmpty(domainUserName))
				return;
			int index = domainUserName.LastIndexOf('\\');
			if (index >= 0)
			{
				domain = domainUserName.Substring(0, index);
				username = domainUserName.Substring(index + 1);
			}
		}

		public void SetDomainUserName(string domainUserName)
		{
			this.DomainUserName = domainUserName;
		}

		/// <summary>
		/// Enabled accounts, which are the ones a named-user licence counts.
		/// </summary>
		public static int TotalLicensableUserCount()
		{
			User user = new User();
			string sql = string.Format("SELECT COUNT(*) FROM [{0}] WHERE ISNULL([{1}], 0) = 0",
				user.es.Source, User.ColumnNames.Disabled);
			return Convert.ToInt32(user.ExecuteScalar(esQueryType.Text, sql, new esParameters()));
		}

		/// <summary>
		/// Enabled accounts that are not bound to a directory domain.
		/// </summary>
		public static int TotalLocalActiveUserCount()
		{
			User user = new User();
			string sql = string.Format("SELECT COUNT(*) FROM [{0}] WHERE ISNULL([{1}], 0) = 0 AND [{2}] IS NULL",
				user.es.Source, User.ColumnNames.Disabled, User.ColumnNames.ActiveDirectoryDomainId);
			return Convert.ToInt32(user.ExecuteScalar(esQueryType.Text, sql, new esParameters()));
		}

		/// <summary>
		/// Keeps DomainUserName in the form FQDN\UserName (or UserName for local users), as
		/// UserCollection.Save does, and refuses changes to accounts that back an API connection.
		/// </summary>
		public override void Save()
		{
			if ((this.es.RowState == DataRowState.Modified || this.es.RowState == DataRowState.Deleted))
			{
				object originalId = this.GetOriginalColumnValue(User.ColumnNames.Id, DataRowVersion.Original);
				if (originalId != null && originalId != DBNull.Value
					&& new Integration.CapturePoint.IntegrationClientManager().IsBackingServiceUser((Guid)originalId))
				{
					throw new InvalidOperationException(this.es.RowState == DataRowState.Deleted
						? "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained."
						: "This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.");
				}
			}

			if (this.es.RowState != DataRowState.Deleted && this.Row != null)
			{
				if (this.ActiveDirectoryDomainId.HasValue)
					this.SetDomainUserName(ActiveDirectoryDomain.GetName(this.ActiveDirectoryDomainId.Value) + "\\" + this.UserName);
				else
					this.SetDomainUserName(this.UserName);
			}

			base.Save();
		}

		#endregion

		#region Groups and Permissions

		public bool IsGuest
		{
			get { return this.Guest == true; }
		}

		public bool IsAdministrator()
		{
			return this.Id.HasValue && IsAdministrator(this.Id.Value);
		}

		/// <summary>
		/// The same check bounded by a command timeout and a cancellation token.
		/// </summary>
		public bool IsAdministrator(int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
		{
			if (!this.Id.HasValue)
				return false;
			esParameters parms;
			string sql = AdministratorCountSql(this.Id.Value, out parms);
			DataTable table = BoundedSqlQuery.Load(sql, parms, timeoutSeconds, cancellationToken);
			return table.Rows.Count > 0 && Convert.ToInt32(table.Rows[0][0]) > 0;
		}

		/// <summary>
		/// Administrators are the members of the Administrators group.
		/// </summary>
		public static bool IsAdministrator(Guid userId)
		{
			esParameters parms;
			string sql = AdministratorCountSql(userId, out parms);
			return Convert.ToInt32(new GroupMembership().ExecuteScalar(esQueryType.Text, sql, parms)) > 0;
		}

		private static string AdministratorCountSql(Guid userId, out esParameters parms)
		{
			Group group = new Group();
			GroupMembership membership = new GroupMembership();
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", membership.es.Source);
			sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				group.es.Source, membership.es.Source, GroupMembership.ColumnNames.GroupId, Group.ColumnNames.Id);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @groupName AND [{2}].[{3}] = @userId",
				group.es.Source, Group.ColumnNames.Name, membership.es.Source, GroupMembership.ColumnNames.UserId);

			parms = new esParameters();
			parms.Add("groupName", Group.AdminGroupName);
			parms.Add("userId", userId);
			return sql.ToString();
		}

		public bool IsMemberOfAnyGroup
		{
			get { return this.GroupMembershipCollectionByUserId.Count > 0; }
		}

		public bool IsMemberOfGroup(Guid groupId)
		{
			return this.GroupMembershipCollectionByUserId.Cast<GroupMembership>().Any(m => m.GroupId == groupId);
		}

		/// <summary>
		/// True when the two users share at least one group.
		/// </summary>
		public static bool CurrentUserHasLinkToUserByGroupMembership(Guid currentUserId, Guid userId)
		{
			GroupMembership membership = new GroupMembership();
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", membership.es.Source);
			sql.AppendFormat(" INNER JOIN [{0}] AS [CurrentUserGroupMembership] ON [{0}].[{1}] = [CurrentUserGroupMembership].[{1}]",
				membership.es.Source, GroupMembership.ColumnNames.GroupId);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @userId AND [CurrentUserGroupMembership].[{1}] = @currentUserId",
				membership.es.Source, GroupMembership.ColumnNames.UserId);

			esParameters parms = new esParameters();
			parms.Add("userId", userId);
			parms.Add("currentUserId", currentUserId);
			return Convert.ToInt32(membership.ExecuteScalar(esQueryType.Text, sql.ToString(), parms)) > 0;
		}

		public AdminPermission AdminPermissionByUserId
		{
			get
			{
				if (this.AdminPermissionCollectionByUserId.Count > 0)
					return this.AdminPermissionCollectionByUserId[0];
				else
					return null;
			}
		}

		/// <summary>
		/// Every given admin permission must be granted to the user or one of their groups.
		/// </summary>
		public bool HasSpecifiedAdminPermissions(params AdminPermission.PermissionType[] permissionTypes)
		{
			return this.Id.HasValue && AdminPermission.UserHasSpecifiedPermissions(this.Id.Value, permissionTypes);
		}

		/// <summary>
		/// Administrators and users holding any admin menu permission of the edition.
		/// </summary>
		public bool HasPermissionForAdminMenu
		{
			get { return this.Id.HasValue && AdminPermission.UserHasSpecifiedPermissions(this.Id.Value); }
		}

		/// <summary>
		/// The administration entry is shown to admin menu users, catalog administrators and
		/// document type administrators.
		/// </summary>
		public bool HasPermissionForAdminButton
		{
			get
			{
				return this.HasPermissionForAdminMenu
					|| this.IsCatalogAdministrator
					|| this.HasSpecifiedPermissionForAnyDocType(DocTypePermission.ColumnNames.AllowDocTypeAdmin, false);
			}
		}

		private bool IsCatalogAdministrator
		{
			get
			{
				if (!this.Id.HasValue) return false;
				CatalogAdminMembershipCollection memberships = new CatalogAdminMembershipCollection();
				memberships.Query.Where(memberships.Query.UserId == this.Id.Value);
				memberships.Query.es.Top = 1;
				return memberships.Query.Load();
			}
		}

		public bool IsAdminOrCatalogAdminForCatalog(Guid catalogId)
		{
			return this.IsAdministrator()
				|| (this.Id.HasValue && CatalogAdminMembership.UserHasPermissionToCatalog(this.Id.Value, catalogId));
		}

		/// <summary>
		/// Administrators, catalog administrators and document type administrators may edit
		/// document type membership.
		/// </summary>
		public bool CanEditCatalogMembership
		{
			get
			{
				return this.IsAdministrator()
					|| this.IsCatalogAdministrator
					|| this.HasSpecifiedPermissionForAnyDocType(DocTypePermission.ColumnNames.AllowDocTypeAdmin, false);
			}
		}

		/// <summary>
		/// True when the user administers the document type through its permissions alone, without
		/// being a catalog administrator of its catalog.
		/// </summary>
		public bool IsDocTypeAdminByDocTypeAdminOnly(Guid catalogId, Guid docTypeId)
		{
			return this.Id.HasValue
				&& DocTypePermissionCollection.UserIsMemberOfDocType(this.Id.Value, docTypeId, DocTypePermission.ColumnNames.AllowDocTypeAdmin, false)
				&& !CatalogAdminMembership.UserHasPermissionToCatalog(this.Id.Value, catalogId);
		}

		/// <summary>
		/// Administrators and document type administrators change permissions without the catalog
		/// administrator restrictions.
		/// </summary>
		public bool CanUpdateDocTypePermissionsWithoutException(Guid catalogId, Guid docTypeId)
		{
			return this.IsAdministrator() || this.IsDocTypeAdminByDocTypeAdminOnly(catalogId, docTypeId);
		}

		/// <summary>
		/// permission is a DocTypePermission column such as "AllowDocView".
		/// </summary>
		public bool HasSpecifiedPermissionForAnyDocType(string permission, bool includeCreator)
		{
			return new DocTypeCollection().LoadBySpecifiedPermission(this, permission, includeCreator);
		}

		public bool HasSpecifiedPermissionForAnyDocTypeInCatalog(string permission, Guid catalogId, bool includeCreator)
		{
			return new DocTypeCollection().LoadByCatalogAndSpecifiedPermission(catalogId, this, permission, includeCreator);
		}

		/// <summary>
		/// A guest sees only the documents shared with them through a work queue.
		/// </summary>
		public bool IsGuestAndDocumentIsShared(Guid documentId)
		{
			if (!this.IsGuest || !this.Id.HasValue)
				return false;
			WorkQueueDocumentCollection shared = new WorkQueueDocumentCollection();
			shared.Query.Where(shared.Query.DocumentId == documentId, shared.Query.UserId == this.Id.Value, shared.Query.Shared == true);
			shared.Query.es.Top = 1;
			return shared.Query.Load();
		}

		/// <summary>
		/// Guests see their shared documents; others need view rights on the document type, or,
		/// in the approval queue, the approval queue view right and a step of their own on the
		/// document.
		/// </summary>
		public bool CanViewDocument(Guid documentId, DocTypePermission permission, GridColumn.TypeOfGrid? gridType)
		{
			if (this.IsGuest)
				return this.IsGuestAndDocumentIsShared(documentId);
			if (permission == null)
				return false;
			if (permission.AllowDocView == true)
				return true;
			if (gridType == GridColumn.TypeOfGrid.ApprovalQueue && permission.AllowDocViewInApprovalQueue == true && this.Id.HasValue)
			{
				ApprovalProcessStepCollection steps = new ApprovalProcessStepCollection();
				steps.Query.Where(steps.Query.DocumentId == documentId, steps.Query.UserId == this.Id.Value);
				steps.Query.es.Top = 1;
				return steps.Query.Load();
			}
			return false;
		}

		#endregion

		#region Multi-Factor Authentication

		public bool IsMfaEnabled
		{
			get { return this.MfaEnabled == true && !string.IsNullOrEmpty(this.MfaSecret); }
		}

		/// <summary>
		/// Does not save; callers save the user afterwards.
		/// </summary>
		public void EnableMfa(string encryptedSecret, string[] hashedRecoveryCodes)
		{
			this.MfaSecret = encryptedSecret;
			this.SetHashedRecoveryCodes(hashedRecoveryCodes);
			this.MfaEnabled = true;
			this.MfaEnabledUtc = DateTime.UtcNow;
		}

		public void DisableMfa()
		{
			this.MfaEnabled = false;
			this.MfaSecret = null;
			this.MfaRecoveryCodes = null;
			this.MfaEnabledUtc = null;
		}

		public string[] GetHashedRecoveryCodes()
		{
			if (string.IsNullOrEmpty(this.MfaRecoveryCodes))
				return new string[0];
			return this.MfaRecoveryCodes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public void SetHashedRecoveryCodes(string[] hashedRecoveryCodes)
		{
			this.MfaRecoveryCodes = (hashedRecoveryCodes == null || hashedRecoveryCodes.Length == 0)
				? null
				: string.Join(",", hashedRecoveryCodes);
		}

		#endregion

		#region Signatures

		private string FullName
		{
			get
			{
				string name = string.Join(" ", new[] { this.FirstName, this.LastName }.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
				return name.Length > 0 ? name : this.UserName;
			}
		}

		/// <summary>
		/// The signature text of the user's options, or the user's name.
		/// </summary>
		public string GetSignatureTextForUser()
		{
			string text = this.UserOptions.SignatureSignatureText;
			return string.IsNullOrWhiteSpace(text) ? this.FullName : text;
		}

		public string GetSignaturePrintedNameForUser()
		{
			string text = this.UserOptions.SignaturePrintedName;
			return string.IsNullOrWhiteSpace(text) ? this.FullName : text;
		}

		/// <summary>
		/// The initials of the user's options, or the first letters of the user's names.
		/// </summary>
		public string GetSignatureInitialsForUser()
		{
			string text = this.UserOptions.SignatureInitials;
			if (!string.IsNullOrWhiteSpace(text))
				return text;
			return new string(this.FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(part => char.ToUpperInvariant(part[0])).ToArray());
		}

		#endregion

		#region Active Directory Synchronisation

		/// <summary>
		/// Compares the directory-owned values of a linked user with the directory entry and
		/// returns a snapshot to apply, or null when nothing differs.
		/// </summary>
		public static AdSyncSnapshot DetectAdDrift(User user, User adUser)
		{
			if (user == null || adUser == null || !user.Id.HasValue
				|| !user.ActiveDirectoryDomainId.HasValue || !user.ActiveDirectoryId.HasValue)
				return null;

			bool drift = !string.Equals(user.UserName ?? "", adUser.UserName ?? "", StringComparison.Ordinal)
				|| !string.Equals(user.FirstName ?? "", adUser.FirstName ?? "", StringComparison.Ordinal)
				|| !string.Equals(user.LastName ?? "", adUser.LastName ?? "", StringComparison.Ordinal)
				|| !string.Equals(user.Email ?? "", adUser.Email ?? "", StringComparison.Ordinal)
				|| (user.Disabled == true) != (adUser.Disabled == true);
			if (!drift)
				return null;

			return new AdSyncSnapshot(user.Id.Value, user.ActiveDirectoryDomainId.Value, user.ActiveDirectoryId.Value,
				adUser.UserName, adUser.FirstName, adUser.LastName, adUser.Email, adUser.Disabled == true);
		}

		/// <summary>
		/// Writes the snapshot's values to the user, provided it is still linked to the same
		/// directory object.
		/// </summary>
		public static void ApplyAdSync(AdSyncSnapshot snapshot)
		{
			if (snapshot == null)
				return;
			User user = new User();
			if (!user.LoadByPrimaryKey(snapshot.UserId)
				|| user.ActiveDirectoryDomainId != snapshot.ActiveDirectoryDomainId
				|| user.ActiveDirectoryId != snapshot.ActiveDirectoryObjectId)
				return;

			if (snapshot.AdUserName.Length > 0)
				user.UserName = snapshot.AdUserName;
			user.FirstName = snapshot.AdFirstName;
			user.LastName = snapshot.AdLastName;
			user.Email = snapshot.AdEmail;
			user.Disabled = snapshot.AdDisabled;
			user.Save();
		}

		#endregion
	}
}
