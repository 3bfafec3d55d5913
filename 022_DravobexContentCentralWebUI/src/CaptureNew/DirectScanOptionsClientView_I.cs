/*
 * Gives the client ids of the direct-scan device controls; DirectScanOutputView_I.Options reuses
 * this set.
 */
namespace Dravobex.ContentCentral.WebUI.CaptureNew {
	public interface DirectScanOptionsClientView_I {
		string GetIdForDeviceSourceName();
		string GetIdForUseDeviceSoftwareCheckbox();
		string GetIdForResolutionList();
		string GetIdForSizeList();
		string GetIdForPixelTypeList();
		string GetIdForInputSourceList();
		string GetIdForDuplexTypeList();
	}
}
