/*
 * Signature view contract with initialization and recursive suffixed control ids; extends no view
 * base.
 */
namespace Dravobex.ContentCentral.WebUI.Signatures {
	public interface SignatureView_I {
		void Initialize();
		void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix);
	}
}
