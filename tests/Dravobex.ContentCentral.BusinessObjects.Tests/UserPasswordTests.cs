/*
 * Stores users in the FakeDatabase with a clear-text password and checks what User.Authenticate
 * reports. The cases are success, failure for a wrong password or unknown name, a disabled
 * account, and an expired password once the saved login policy sets a maximum age.
 */
using System;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class UserPasswordTests
	{
		/// <summary>
		/// The optional change runs after the password is set and before the row is stored. It can
		/// therefore overwrite fields the password setter filled, such as PasswordModifiedUtc.
		/// </summary>
		private static User StoreUser(FakeDatabase database, string userName, string password, Action<User> change = null)
		{
			User user = new User();
			user.AddNew();
			user.Id = Guid.NewGuid();
			user.UserName = userName;
			user.PassWordClearText = password;
			if (change != null)
				change(user);
			database.Add(user);
			return user;
		}

		[Fact]
		public void A_password_set_on_a_user_is_stored_as_a_salted_hash_that_sign_in_checks()
		{
			FakeDatabase database = FakeDatabase.Install();
			User user = StoreUser(database, "alice", "s3cret!");

			Assert.DoesNotContain("s3cret!", user.UserPass);
			Assert.True(user.PasswordModifiedUtc.HasValue);
			Assert.Equal(AuthenticationResult.Success, User.Authenticate(null, "alice", "s3cret!"));
			Assert.Equal(AuthenticationResult.Failure, User.Authenticate(null, "alice", "s3cret?"));
			Assert.Equal(AuthenticationResult.Failure, User.Authenticate(null, "bob", "s3cret!"));
		}

		[Fact]
		public void Sign_in_refuses_disabled_accounts_and_reports_passwords_past_the_policy_age()
		{
			FakeDatabase database = FakeDatabase.Install();
			StoreUser(database, "old", "pw-old-1", user => user.PasswordModifiedUtc = DateTime.UtcNow.AddDays(-40));
			StoreUser(database, "gone", "pw-gone-1", user => user.Disabled = true);

			XmlKeyedSection.LoginLogoutSettings settings = new XmlKeyedSection.LoginLogoutSettings();
			settings.PasswordPolicyEnabled = true;
			settings.PasswordPolicyExpirationDays = 30;
			// The settings are saved because Authenticate is not given them and must find the
			// policy on its own.
			settings.SaveSettings();

			// With a 30-day limit, a password changed 40 days ago is reported as expired, while a
			// wrong password for the same account is still a plain failure.
			Assert.Equal(AuthenticationResult.PasswordExpired, User.Authenticate(null, "old", "pw-old-1"));
			Assert.Equal(AuthenticationResult.Failure, User.Authenticate(null, "old", "pw-old-2"));
			Assert.Equal(AuthenticationResult.AccountDisabled, User.Authenticate(null, "gone", "pw-gone-1"));
		}
	}
}
