/*
 * User control for three challenge answers. Each question slot holds a nullable
 * UserChallengeItem.QuestionType that can be set and read, the matching answers are read-only, and
 * the heading texts are write-only.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
	public interface GetChallengeAnswersView_I : IUserControlViewBase
	{
		#region UI
		#region Controls
		string Purpose { set; }
		string Description { set; }
		string CloseButtonText { set; }
		Nullable<UserChallengeItem.QuestionType> Question1 { set; get; }
		Nullable<UserChallengeItem.QuestionType> Question2 { set; get; }
		Nullable<UserChallengeItem.QuestionType> Question3 { set; get; }
		string Answer1 { get; }
		string Answer2 { get; }
		string Answer3 { get; }
		#endregion
		#endregion
	}
}
