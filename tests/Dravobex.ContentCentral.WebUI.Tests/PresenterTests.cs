/*
 * Checks two presenters' input rules without any database. A registration view whose setters all
 * discard their values lets RegisterPresenter run on its own, and a small reader wraps the
 * signature-settings form field so each case passes raw JSON and a session purpose. The asserts
 * fix the exact error texts that are returned or thrown for blank, malformed and overlong input.
 */
using System;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Signatures;
using Xunit;

namespace Dravobex.ContentCentral.WebUI.Tests
{
	/// <summary>Rules the pages' presenters apply before anything reaches the database.</summary>
	public class PresenterTests
	{
		/// <summary>
		/// Stub view whose every setter throws the value away, so only the SubmitResult that
		/// HandleSubmit returns carries what the test checks.
		/// </summary>
		private sealed class RegisterPage : Register_View_I
		{
			public string Headline { set { } }
			public string BodyText { set { } }
			public string ErrorMessage { set { } }
			public string InfoMessage { set { } }
			public bool ShowDeviceIdNotReadyMessage { set { } }
			public string CompanyName { set { } }
			public string ContactEmail { set { } }
			public string ContactPhone { set { } }
			public bool ReadOnly { set { } }
			public bool ShowBackToLoginLink { set { } }
		}

		[Fact]
		public void Registration_is_refused_without_a_company_or_with_a_malformed_email_or_overlong_phone()
		{
			RegisterPresenter presenter = new RegisterPresenter(new RegisterPage());

			// A company of only spaces counts as missing, and the result does not ask for a
			// redirect to the login page.
			RegisterPresenter.SubmitResult result = presenter.HandleSubmit("  ", "ann@example.test", "");
			Assert.False(result.ShouldRedirectToLogin);
			Assert.Equal("Please enter a company or organization name.", result.ErrorMessage);
			Assert.Equal("Please enter a valid email address.", presenter.HandleSubmit("Acme", "ann at example", "").ErrorMessage);
			// The expected message here is the phone's: 51 characters is one more than the 50 it
			// names, even though the email is padded with spaces.
			Assert.Equal("Contact phone must be 50 characters or fewer.", presenter.HandleSubmit("Acme", " ann@example.test ", new string('5', 51)).ErrorMessage);
		}

		[Fact]
		public void A_signature_definition_session_needs_settings_with_a_name_and_only_user_ids_in_its_workflow()
		{
			// A null json leaves the form field out altogether, which differs from sending it with
			// an empty value.
			Func<string, SignatureSession.SessionPurposeType, SignaturesPresenter.ClientSignatureSessionSettingsData> read = (json, purpose) =>
				SignaturesPresenter.GetClientSignatureSessionSettingsDataFromFormDataAndValidate(
					json == null ? new NameValueCollection() : new NameValueCollection { { "_Signatures_SignatureSessionSettings", json } }, purpose);
			const SignatureSession.SessionPurposeType Definition = SignatureSession.SessionPurposeType.SignatureDefinition;

			// With no settings field, a regular session yields null rather than an error; only the
			// definition purpose requires settings.
			Assert.Null(read(null, SignatureSession.SessionPurposeType.Regular));
			Assert.Equal("The signature session settings are not valid.", Assert.ThrowsAny<Exception>(() => read(null, Definition)).Message);
			Assert.Equal("The signature definition name is not valid.",
				Assert.ThrowsAny<Exception>(() => read("{\"definitionSettings\":{\"name\":\" \",\"workflow\":[]}}", Definition)).Message);
			// The first workflow entry is a user id and the second is empty, so one blank entry is
			// enough to refuse the whole list.
			Assert.Equal("All workflow entries are required to save.",
				Assert.ThrowsAny<Exception>(() => read("{\"definitionSettings\":{\"name\":\"Approval\",\"workflow\":[\"" + Guid.NewGuid() + "\",\"\"]}}", Definition)).Message);

			Guid signer = Guid.NewGuid();
			// The id comes back in its string form, so the workflow keeps its entries as strings.
			Assert.Equal(signer.ToString(), read("{\"definitionSettings\":{\"name\":\"Approval\",\"workflow\":[\"" + signer + "\"]}}", Definition).definitionSettings.workflow[0]);
		}
	}
}
