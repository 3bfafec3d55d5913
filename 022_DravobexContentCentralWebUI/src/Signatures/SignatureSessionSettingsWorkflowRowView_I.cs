/*
 * Workflow row view contract that re-suffixes its control ids recursively and reports its workflow
 * signature control id.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Signatures {
	public interface SignatureSessionSettingsWorkflowRowView_I : IUserControlViewBase {
		void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix);
		string GetIdForWorkflowSignatureOdbc();
	}
}
