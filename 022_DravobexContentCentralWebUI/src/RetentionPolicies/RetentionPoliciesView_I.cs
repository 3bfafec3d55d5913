using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.RetentionPolicies
{
	/// <summary>
	/// The list of documents under retention policies.
	/// </summary>
	public interface RetentionPoliciesView_I : IViewBase
	{
	}
}
