/*
 * Skippable set-expiration view that receives item, document type and assignee texts and whether
 * set-all is allowed.
 */
using Dravobex.ContentCentral.WebUI.Action.Base;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.WorkQueue {

	public interface SetExpirationView_I : ISkippableActionView {
		string ItemName { set; }
		string DocType { set; }
		string AssigneeName { set; }
		string AssigneeLabel { set; }
		bool AllowSetAll { set; }
	}
}
