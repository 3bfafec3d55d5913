/*
 * Adds to the client-id set a read-write direct-scan flag, a read-only session id and a script
 * sink, plus setters that attach client change handlers to the device, device-software and
 * capability controls.
 */
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public interface DirectScanOptionsView_I : IUserControlViewBase, DirectScanOptionsClientView_I {
		bool CaptureTypeIsDirectScan { get; set; }
		string DirectScanSessionId { get; }
		void AddScriptContentToInitialScriptsContainer(string scriptContent);
		void SetDeviceListOnChangeEvent(string onChangeEvent);
		void SetUseDeviceSoftwareOnChangeEvent(string onChangeEvent);
		void SetDeviceCapabilityControlsOnChangeEvent(string onChangeEvent);
	}
}
