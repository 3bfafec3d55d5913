/*
 * Drives the direct-scan options control: it binds the page's client-side handlers and answers the
 * AJAX posts made while a user picks a scanning device and its capabilities. On a full page load
 * for the direct-scan capture type, the constructor queues scripts that start device enumeration
 * and bind the change events. Later AJAX posts carry an event name, the session Guid and JSON
 * dictionaries reported by the browser. Ajax_GetContent dispatches on the event and returns a
 * script element that reloads combo boxes, shows or hides controls, or requests the next round of
 * device data. The user's stored UserDirectScanSettings preselect entries and are updated when the
 * device or capability selections change.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Handlers read the posted form through the inherited _formData and act for the inherited
    /// _currentUser, whose Id must have a value, since every handler calls Id.Value.
    /// </summary>
    public class DirectScanOptionsPresenter : LocalUserControlMaterialDesignPresenter
    {
        private DirectScanOptionsView_I _localView;

        /// <summary>
        /// For other capture types, and for AJAX requests, construction only stores the view and
        /// runs the base setup.
        /// </summary>
        public DirectScanOptionsPresenter(DirectScanOptionsView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            // If not in twain mode, nothing more to handle
            if (!_localView.CaptureTypeIsDirectScan) return;

            // Handle presetting client data (not available via ajax)
            if (!isAjax)
            {
                Guid sessionId;
                // Every script queued below embeds this Guid, so a full page load without a
                // parsable session id fails here.
                if (!Guid.TryParse(view.DirectScanSessionId, out sessionId))
                {
                    throw new MissingFieldException(Resources.exception_DirectScanSessionCannotBeDetermined);
                }

                // Initiate loading device list
                _localView.AddScriptContentToInitialScriptsContainer("dsGetDevices('" + sessionId + "');");
                // Each bound handler embeds the session Guid in quotes. The device-software
                // checkbox also recomputes capability control visibility before making its AJAX
                // call.
                _localView.SetDeviceListOnChangeEvent("md_ajax_getContentForDirectScanDeviceSelectionChange('" + sessionId + "');");
                _localView.SetUseDeviceSoftwareOnChangeEvent("dsSetCapabilityControlsVisibility();md_ajax_getContentForDirectScanDeviceCapabilitiesSelectionUpdate('" + sessionId + "');");
                _localView.SetDeviceCapabilityControlsOnChangeEvent("md_ajax_getContentForDirectScanDeviceCapabilitiesSelectionUpdate('" + sessionId + "');");
                _localView.AddScriptContentToInitialScriptsContainer("dsSetCapabilityControlsVisibility();");
            }


        }

        /// <summary>
        /// Member names are the exact lowercase event strings expected from the client. Parsing is
        /// case-sensitive, so any other spelling counts as no event.
        /// </summary>
        public enum AjaxEventType
        {
            directscandevicelistquery,
            directscandeviceselectionchange,
            directscandevicecapabilitiesquery,
            directscandevicecapabilitiesupdate
        }

        #region Private Methods

        /// <summary>
        /// Returns null when no event is posted and when the text names no member. In both cases
        /// Ajax_GetContent returns null without checking anything else.
        /// </summary>
        private AjaxEventType? GetAjaxEventType()
        {
            string eventString = KeyValueUtility.GetEventTypeFromCollection(_formData);
            if (string.IsNullOrEmpty(eventString)) return null;

            AjaxEventType eventType;
            if (Enum.TryParse(eventString, out eventType))
            {
                return eventType;
            }

            return null;
        }

        /// <summary>
        /// Each entry becomes one row: the entry's value goes in column 0 and its key in column 1.
        /// Callers pass the key as the item to preselect.
        /// </summary>
        private OnDemandComboBox2dDataTableDataSource GetDataSourceForStringDictionary(Dictionary<string, string> dict)
        {
            DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            foreach (KeyValuePair<string, string> kvp in dict)
            {
                DataRow row = dt.NewRow();
                row[0] = kvp.Value;
                row[1] = kvp.Key;
                dt.Rows.Add(row);
            }

            return new OnDemandComboBox2dDataTableDataSource(dt);
        }

        /// <summary>
        /// Reads the JSON text posted under id. DataContractJsonSerializer's default dictionary
        /// form is an array of Key/Value objects, such as [{"Key":"A","Value":"Scanner A"}].
        /// Malformed JSON throws.
        /// </summary>
        private Dictionary<string, string> GetStringDictionaryFromFormData(string id, out KeyValuePair<string, string> firstKeyValuePair)
        {
            firstKeyValuePair = default(KeyValuePair<string, string>);

            string prefix = KeyValueUtility.GetStringFromCollectionByKey(_formData, id);
            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(Dictionary<string, string>));
            MemoryStream myStream = new MemoryStream(Encoding.UTF8.GetBytes(prefix));

            Dictionary<string, string> dict = (Dictionary<string, string>)deserializer.ReadObject(myStream);

            // Check if dictionary was returned
            if (dict == null)
            {
                // A JSON null gives an empty dictionary and leaves firstKeyValuePair at its
                // default, whose Key is null. An empty array gives the same result through
                // FirstOrDefault.
                dict = new Dictionary<string, string>();
            }
            else
            {
                firstKeyValuePair = dict.FirstOrDefault();
            }

            return dict;
        }

        private string GetOnDemandComboBoxReloadScriptContent(string controlId, ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.IOnDemandComboBoxDataSource ds
            , string firstItemKey)
        {
            // Builds one _ODCB_Reload call from the source's rows as a JavaScript array string
            // plus the key to preselect. The key is JavaScript-encoded, and a null key comes out
            // as an empty string.
            return String.Format(@"_ODCB_Reload('{0}','{1}','{2}');", controlId, ds.GetNextRowsAsJavascriptStringArray(0, 65535, false, false, null, ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox._ODCB_FilterStyle.StartsWith)
                , System.Web.HttpUtility.JavaScriptStringEncode(firstItemKey));
        }

        /// <summary>
        /// The show and hide helpers each emit a single client call that names the control id.
        /// </summary>
        private string GetShowControlScriptContent(string controlId)
        {
            return "ccweb_showControl('" + controlId + "');";
        }

        private string GetHideControlScriptContent(string controlId)
        {
            return "ccweb_hideControl('" + controlId + "');";
        }

        private string GetDeviceSourceNameFromFormData()
        {
            // A device name is mandatory on this path, so an absent or empty selection throws with
            // the device-selection message.
            return GetOdcbValueFromFormData(_localView.GetIdForDeviceSourceName(), true, Resources.exception_DirectScanDeviceSelectionCannotBeDetermined);
        }

        private string GetOdcbValueFromFormData(string controlId, bool throwExceptionOnMissingData = false, string notFoundExceptionMessage = null)
        {
            string val = string.Empty;

            var v = ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, controlId);

            // Check if a value was selected
            if ((v == null) || (string.IsNullOrEmpty(v.Value) && throwExceptionOnMissingData))
            {
                throw new MissingFieldException(notFoundExceptionMessage);
            }

            val = v.Value;

            return val;
        }

        private bool GetCheckboxValueFromFormData(string controlId)
        {
            return ComponentHelper.GetCheckBoxValue(_formData, null, controlId);
        }

        #endregion

        #region Ajax Handling - Internal Methods

        /// <summary>
        /// Handles the browser's device list. It reloads the device combo box, picks a device and
        /// then continues as if that device had been chosen, so the same response also requests
        /// that device's capabilities.
        /// </summary>
        private string Ajax_GetScriptContentForDeviceListQueryResult(Guid sessionId)
        {
            const string prefixKey = "__dsDeviceDict";
            // The device dictionary must be posted, even if empty. Only a missing field is an
            // error.
            if (_formData[prefixKey] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanDeviceKeyMissing);
            }

            string retVal = string.Empty;

            // Build Source/Device list
            KeyValuePair<string, string> firstItem = default(KeyValuePair<string, string>);
            var dataSourceForDeviceList = GetDataSourceForStringDictionary(GetStringDictionaryFromFormData(prefixKey, out firstItem));

            // Check to see if there's a manual override
            UserDirectScanSettings userSettings = UserDirectScanSettings.GetOrCreateUserDirectScanSettings(_currentUser.Id.Value);
            // A saved device name replaces the first listed device, even when that name is not in
            // the posted list.
            if (!string.IsNullOrEmpty(userSettings.DeviceSourceName))
            {
                firstItem = new KeyValuePair<string, string>(userSettings.DeviceSourceName, userSettings.DeviceSourceName);
            }

            retVal += GetOnDemandComboBoxReloadScriptContent(_localView.GetIdForDeviceSourceName(), dataSourceForDeviceList, firstItem.Key);

            // If the list is empty and no device is saved, the key passed on is null. The
            // selection-change handler then reads the combo box from the form and throws if
            // nothing is selected.
            retVal += Ajax_GetScriptContentForDeviceSelectionChange(sessionId, firstItem.Key);

            return retVal;
        }

        /// <summary>
        /// Serves both the override passed from the list query and a device change posted from the
        /// form.
        /// </summary>
        private string Ajax_GetScriptContentForDeviceSelectionChange(Guid sessionId, string deviceSourceNameOverride = null)
        {
            // Obtain the selected device
            string deviceSourceName = deviceSourceNameOverride;
            if (string.IsNullOrEmpty(deviceSourceName))
            {
                deviceSourceName = GetDeviceSourceNameFromFormData();
            }

            string retVal = string.Empty;

            // Querying device capabilities
            retVal += "dsGetDeviceCapabilities('" + sessionId + "','" + System.Web.HttpUtility.JavaScriptStringEncode(deviceSourceName) + "');";

            // Toggle device software usage only allowed if using a physical TWAIN device
            retVal += deviceSourceName == "___Folder_Device___" ? GetHideControlScriptContent(_localView.GetIdForUseDeviceSoftwareCheckbox() + "_container") : GetShowControlScriptContent(_localView.GetIdForUseDeviceSoftwareCheckbox() + "_container");


            // If it's a different device than was previously available, reset the user's preferred device capability settings
            UserDirectScanSettings userSettings = UserDirectScanSettings.GetOrCreateUserDirectScanSettings(_currentUser.Id.Value);
            // This comparison must come before SetDeviceSourceNameByUser. With "A" saved and "B"
            // chosen, the capability preferences are reset and then "B" is stored. Choosing "A"
            // again only stores "A" and keeps the preferences.
            if (deviceSourceName != userSettings.DeviceSourceName)
            {
                userSettings.ResetDeviceCapabilitiesSourceByUser(_currentUser.Id.Value);
            }
            userSettings.SetDeviceSourceNameByUser(_currentUser.Id.Value, deviceSourceName);

            return retVal;
        }

        /// <summary>
        /// Handles the browser's capability report. All five dictionaries are checked before any
        /// settings are read, so a missing one fails the request before any script is built.
        /// </summary>
        private string Ajax_GetScriptContentForDeviceCapabilitiesQueryResult(Guid sessionId)
        {
            const string prefixKeyResolution = "__dsResolutionDict";
            if (_formData[prefixKeyResolution] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanDeviceResolutionKeyMissing);
            }
            const string prefixKeySize = "__dsSizeDict";
            if (_formData[prefixKeySize] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanDeviceSizeKeyMissing);
            }
            const string prefixKeyPixelType = "__dsPixelTypeDict";
            if (_formData[prefixKeyPixelType] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanDevicePixelTypeKeyMissing);
            }
            const string prefixKeyInputSource = "__dsInputSourceDict";
            if (_formData[prefixKeyInputSource] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanDeviceInputSourceKeyMissing);
            }
            const string prefixKeyDuplexing = "__dsDuplexingDict";
            if (_formData[prefixKeyDuplexing] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanDeviceDuplexingKeyMissing);
            }


            string retVal = string.Empty;

            // Get the user's per-use settings
            UserDirectScanSettings userSettings = UserDirectScanSettings.GetOrCreateUserDirectScanSettings(_currentUser.Id.Value);
            if (userSettings.UseDeviceSoftware.HasValue)
            {
                // This applies only when a device-software choice has been stored. The bool prints
                // as True or False, so it is lowercased into a JavaScript literal.
                retVal += "dsSetUseDeviceSoftwareCheckedState(" + userSettings.UseDeviceSoftware.Value.ToString().ToLowerInvariant() + ");dsSetCapabilityControlsVisibility();";
            }


            // Build Resolution list
            KeyValuePair<string, string> firstItem = default(KeyValuePair<string, string>);
            // The same steps repeat for resolution, size, pixel type, input source and duplexing.
            // Preselect the first posted entry unless a saved value exists, then reload and show
            // the list, or hide it when the device reported no entries.
            Dictionary<string, string> stringDict = GetStringDictionaryFromFormData(prefixKeyResolution, out firstItem);

            // Check to see if there's a manual override
            if (!string.IsNullOrEmpty(userSettings.DeviceResolution))
            {
                firstItem = new KeyValuePair<string, string>(userSettings.DeviceResolution, userSettings.DeviceResolution);
            }

            // An empty dictionary hides the control instead of showing an empty list, and any
            // saved override for that list is not sent.
            if (stringDict.Count > 0)
            {
                retVal += GetOnDemandComboBoxReloadScriptContent(_localView.GetIdForResolutionList(), GetDataSourceForStringDictionary(stringDict), firstItem.Key)
                    + GetShowControlScriptContent(_localView.GetIdForResolutionList());
            }
            else
            {
                retVal += GetHideControlScriptContent(_localView.GetIdForResolutionList());
            }


            // Build Size list
            firstItem = default(KeyValuePair<string, string>);
            stringDict = GetStringDictionaryFromFormData(prefixKeySize, out firstItem);

            // Check to see if there's a manual override
            if (!string.IsNullOrEmpty(userSettings.DeviceSize))
            {
                firstItem = new KeyValuePair<string, string>(userSettings.DeviceSize, userSettings.DeviceSize);
            }

            if (stringDict.Count > 0)
            {
                retVal += GetOnDemandComboBoxReloadScriptContent(_localView.GetIdForSizeList(), GetDataSourceForStringDictionary(stringDict), firstItem.Key)
                    + GetShowControlScriptContent(_localView.GetIdForSizeList());
            }
            else
            {
                retVal += GetHideControlScriptContent(_localView.GetIdForSizeList());
            }


            // Build Pixel Type list
            firstItem = default(KeyValuePair<string, string>);
            stringDict = GetStringDictionaryFromFormData(prefixKeyPixelType, out firstItem);

            // Check to see if there's a manual override
            if (!string.IsNullOrEmpty(userSettings.DevicePixelType))
            {
                firstItem = new KeyValuePair<string, string>(userSettings.DevicePixelType, userSettings.DevicePixelType);
            }

            if (stringDict.Count > 0)
            {
                retVal += GetOnDemandComboBoxReloadScriptContent(_localView.GetIdForPixelTypeList(), GetDataSourceForStringDictionary(stringDict), firstItem.Key)
                    + GetShowControlScriptContent(_localView.GetIdForPixelTypeList());
            }
            else
            {
                retVal += GetHideControlScriptContent(_localView.GetIdForPixelTypeList());
            }


            // Build Input Source list
            firstItem = default(KeyValuePair<string, string>);
            stringDict = GetStringDictionaryFromFormData(prefixKeyInputSource, out firstItem);

            // Check to see if there's a manual override
            if (!string.IsNullOrEmpty(userSettings.DeviceInputSource))
            {
                firstItem = new KeyValuePair<string, string>(userSettings.DeviceInputSource, userSettings.DeviceInputSource);
            }

            if (stringDict.Count > 0)
            {
                retVal += GetOnDemandComboBoxReloadScriptContent(_localView.GetIdForInputSourceList(), GetDataSourceForStringDictionary(stringDict), firstItem.Key)
                    + GetShowControlScriptContent(_localView.GetIdForInputSourceList());
            }
            else
            {
                retVal += GetHideControlScriptContent(_localView.GetIdForInputSourceList());
            }


            // Build Duplexing list
            firstItem = default(KeyValuePair<string, string>);
            stringDict = GetStringDictionaryFromFormData(prefixKeyDuplexing, out firstItem);

            // Check to see if there's a manual override
            if (!string.IsNullOrEmpty(userSettings.DeviceDuplexType))
            {
                firstItem = new KeyValuePair<string, string>(userSettings.DeviceDuplexType, userSettings.DeviceDuplexType);
            }

            if (stringDict.Count > 0)
            {
                retVal += GetOnDemandComboBoxReloadScriptContent(_localView.GetIdForDuplexTypeList(), GetDataSourceForStringDictionary(stringDict), firstItem.Key)
                    + GetShowControlScriptContent(_localView.GetIdForDuplexTypeList());
            }
            else
            {
                retVal += GetHideControlScriptContent(_localView.GetIdForDuplexTypeList());
            }

            return retVal;
        }

        /// <summary>
        /// Stores every current selection as the user's preferences. Empty-value checks are off, so
        /// an empty selection is saved as empty. A combo box missing from the form still throws.
        /// The returned script is always empty.
        /// </summary>
        private string Ajax_GetScriptContentForDeviceCapabilitiesUpdate(Guid sessionId)
        {
            string retVal = string.Empty;


            // Store the user's preferred settings
            UserDirectScanSettings userSettings = UserDirectScanSettings.GetOrCreateUserDirectScanSettings(_currentUser.Id.Value);
            userSettings.DeviceSourceName = GetOdcbValueFromFormData(_localView.GetIdForDeviceSourceName());
            userSettings.UseDeviceSoftware = GetCheckboxValueFromFormData(_localView.GetIdForUseDeviceSoftwareCheckbox());
            userSettings.DeviceResolution = GetOdcbValueFromFormData(_localView.GetIdForResolutionList());
            userSettings.DeviceSize = GetOdcbValueFromFormData(_localView.GetIdForSizeList());
            userSettings.DevicePixelType = GetOdcbValueFromFormData(_localView.GetIdForPixelTypeList());
            userSettings.DeviceInputSource = GetOdcbValueFromFormData(_localView.GetIdForInputSourceList());
            userSettings.DeviceDuplexType = GetOdcbValueFromFormData(_localView.GetIdForDuplexTypeList());
            // Nothing is persisted until this single Save, so a throw in any read above leaves the
            // stored preferences unchanged.
            userSettings.Save();

            return retVal;
        }

        #endregion

        #region Ajax Handling - Functions
        /// <summary>
        /// Ajax - Return html content to be embedded on the client page via AJAX.
        /// </summary>
        /// <param name="targetTypeOptional">(Optional) Can be used to indicate a desired target element type, as this type may differ from that of the presented user control.</param>
        /// <returns>The html content to be embedded on the client page via AJAX, or none if the event coming in doesn't return html.</returns>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            AjaxEventType? eventType = GetAjaxEventType();
            // An absent or unknown event returns null before the session id is required.
            if (!eventType.HasValue) return null;

            const string sessionPrefix = "__dsSessionId";
            if (_formData[sessionPrefix] == null)
            {
                throw new MissingFieldException(Resources.exception_DirectScanSessionIdMissing);
            }
            // Only a missing field gets the resource message. Guid.Parse throws FormatException on
            // malformed text.
            Guid sessionId = Guid.Parse(_formData[sessionPrefix]);

            string script = string.Empty;
            // Every member has a case. Numeric event text naming no member parses but matches no
            // case, leaving the script empty.
            switch (eventType.Value)
            {
                case AjaxEventType.directscandevicelistquery:
                    script += Ajax_GetScriptContentForDeviceListQueryResult(sessionId);
                    break;

                case AjaxEventType.directscandeviceselectionchange:
                    script += Ajax_GetScriptContentForDeviceSelectionChange(sessionId);
                    break;

                case AjaxEventType.directscandevicecapabilitiesquery:
                    script += Ajax_GetScriptContentForDeviceCapabilitiesQueryResult(sessionId);
                    break;

                case AjaxEventType.directscandevicecapabilitiesupdate:
                    script += Ajax_GetScriptContentForDeviceCapabilitiesUpdate(sessionId);
                    break;
            }

            // Even an empty script, such as the one from the capabilities update, is returned
            // wrapped in a script element.
            return HtmlHelper.GetScriptElementAsString(script);
        }
        #endregion
    }
}
