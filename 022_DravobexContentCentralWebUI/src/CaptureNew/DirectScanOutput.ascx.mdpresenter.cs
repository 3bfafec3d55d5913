/*
 * Answers the direct-scan client script's AJAX calls. It reads the event type and session ID from
 * the posted form data and first checks whether the scan agent reported an error, which takes
 * precedence. Otherwise it either builds a dsBeginScan call from the posted scan options, or saves
 * an uploaded page image to disk, renders a thumbnail content card for it and asks the client for
 * the next page. All results are returned to the client as a single script element.
 */
namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
	using System;
	using System.Collections.Specialized;
	using System.Drawing;
	using System.IO;
	using Dravobex.ASPNET.Controls.MaterialDesign.Base;
	using Dravobex.ASPNET.Controls.MaterialDesign.Components;
	using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
	using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
	using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
	using Dravobex.ContentCentral.BusinessObjects.Imaging.Thumbnails;
	using Dravobex.ContentCentral.BusinessObjects.Web;
	using Dravobex.ContentCentral.WebUI.Base.Utility;
	using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
	using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
	using Core = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
	using ContentCard = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCard;
	using ContentCardAction = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardAction;

	public class DirectScanOutputPresenter : LocalUserControlMaterialDesignPresenter
	{
		/// <summary>
		/// The posted event type must match one of these names exactly, because GetAjaxEventType
		/// uses the case-sensitive Enum.TryParse overload.
		/// </summary>
		public enum AjaxEventType
		{
			directscanbeginscan,
			directscanimageupload,
			directscancommunicationerror
		}

		private DirectScanOutputView_I _localView;

		/// <summary>
		/// _localView is assigned before the init steps run so that they can reach the view;
		/// InitalizeControl runs only for non-AJAX requests.
		/// </summary>
		public DirectScanOutputPresenter(DirectScanOutputView_I view, NameValueCollection formData = null, bool isAjax = false) : base (view, formData, isAjax)
		{
			_localView = view;

			InitalizeInstance();
			if (!isAjax)
			{
				InitalizeControl();
			}
		}

		private void InitalizeInstance()
		{
		}

		private void InitalizeControl()
		{
		}

		/// <summary>
		/// Returns null both when no event type was posted and when it does not parse, and
		/// Ajax_GetContent then renders nothing. A numeric string also parses, even to a number
		/// outside the three names, and the switch there then matches no case.
		/// </summary>
		private AjaxEventType? GetAjaxEventType()
		{
			string eventTypeString = KeyValueUtility.GetEventTypeFromCollection(_formData);

			if (string.IsNullOrEmpty(eventTypeString)) {
				return null;
			}

			AjaxEventType eventType;

			if (Enum.TryParse(eventTypeString, out eventType))
			{
				return eventType;
			}

			return null;
		}

		/// <summary>
		/// A missing key and the literal strings "null" and "undefined" all count as no error. Any
		/// other value is turned into an exception message-box script, and for a communication
		/// error the agent download instructions are appended to it.
		/// </summary>
		private string CheckForAgentErrorAndGetScriptContentIfExists(Guid sessionId, DirectScanOutputPresenter.AjaxEventType eventType)
		{
			string dsErrorMessageKey = "__dsErrorMessage";

			if (_formData[dsErrorMessageKey] != null && _formData[dsErrorMessageKey] != "null" && _formData[dsErrorMessageKey] != "undefined")
			{
				string extraMessage = string.Empty;

                if (eventType == DirectScanOutputPresenter.AjaxEventType.directscancommunicationerror)
				{
					extraMessage = Properties.Resources.exception_DirectScanDownloadAgentInstructionsFormat;
				}

				string result = Core.Ajax_GetShowExceptionMessageBoxScriptContent(_formData[dsErrorMessageKey], extraMessage);
				return (result);
			}

			return null;
		}

		private string GetDeviceSourceNameFromFormData()
		{
			return (GetOdcbValueFromFormData(_localView.Options.GetIdForDeviceSourceName(), true, Properties.Resources.exception_DirectScanDeviceSelectionCannotBeDetermined));
		}

		/// <summary>
		/// Throws when the control was not posted at all, whatever the flag says; an empty value
		/// throws only when throwExceptionOnMissingData is true. For example, an unselected
		/// resolution list yields "" rather than an exception.
		/// </summary>
		private string GetOdcbValueFromFormData(string controlId, bool throwExceptionOnMissingData = false, string notFoundExceptionMessage = null)
		{
			string result = string.Empty;

			OnDemandComboBoxValue odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, controlId);

			if (odcbValue == null || (string.IsNullOrEmpty(odcbValue.Value) && throwExceptionOnMissingData))
			{
				throw new MissingFieldException(notFoundExceptionMessage);
			}

			result = odcbValue.Value;
			return (result);
		}

		private bool GetCheckboxValueFromFormData(string controlId)
		{
			return (ComponentHelper.GetCheckBoxValue(_formData, null, controlId));
		}

		/// <summary>
		/// Only the device is required. The checkbox value becomes "true" or "false" and is emitted
		/// unquoted as a JS boolean. The remaining option values are JS-string-encoded and
		/// single-quoted, giving for example dsBeginScan('&lt;guid&gt;','Scanner
		/// A',false,'300','','','','');.
		/// </summary>
		private string Ajax_GetScriptContentForBeginScan(Guid sessionId)
		{
			string deviceName = GetDeviceSourceNameFromFormData();

			string useDeviceSoftwareCheckboxValueAsString = GetCheckboxValueFromFormData(_localView.Options.GetIdForUseDeviceSoftwareCheckbox()).ToString().ToLowerInvariant();
			string resolution = GetOdcbValueFromFormData(_localView.Options.GetIdForResolutionList());
			string size = GetOdcbValueFromFormData(_localView.Options.GetIdForSizeList());
			string pixelType = GetOdcbValueFromFormData(_localView.Options.GetIdForPixelTypeList());
			string inputSource = GetOdcbValueFromFormData(_localView.Options.GetIdForInputSourceList());
			string duplexType = GetOdcbValueFromFormData(_localView.Options.GetIdForDuplexTypeList());

			string scriptContent = string.Empty;
			scriptContent += string.Format("dsBeginScan('{0}','{1}',{2},'{3}','{4}','{5}','{6}','{7}');", sessionId, System.Web.HttpUtility.JavaScriptStringEncode(deviceName), useDeviceSoftwareCheckboxValueAsString, System.Web.HttpUtility.JavaScriptStringEncode(resolution), System.Web.HttpUtility.JavaScriptStringEncode(size), System.Web.HttpUtility.JavaScriptStringEncode(pixelType), System.Web.HttpUtility.JavaScriptStringEncode(inputSource), System.Web.HttpUtility.JavaScriptStringEncode(duplexType));
			return (scriptContent);
		}

		private string Ajax_ProcessDirectScanUploadAndReturnScriptContent(Guid sessionId)
		{
			// If the page number or the image data is missing, the method returns a script that
			// cancels the client capture and shows an error, instead of throwing.
			string resultScriptContent = string.Empty;

			// Verify out-bound parameters
			if (_formData["__dsPageNumber"] == null)
			{
                return (DirectScanHelper.GetScriptContentToCancelTwainCaptureAndShowError(sessionId, Properties.Resources.exception_DirectScanPageNumberMissing));
			}
			if (_formData["__dsImageDataBase64"] == null)
			{
                return (DirectScanHelper.GetScriptContentToCancelTwainCaptureAndShowError(sessionId, Properties.Resources.exception_DirectScanImageDataMissing));
			}

			string base64ImageDataStringThumbnail;
			Size thumbnailDimensions;
			int pageNumber;

            Guid contentCardId = Guid.NewGuid();
			string newContentCardHtml;

			try
			{
				// JPEG is the format used when the client posts no __dsImageFormat.
				string imageFormat = "JPEG";
				if (_formData["__dsImageFormat"] != null)
				{
					imageFormat = _formData["__dsImageFormat"];
				}
				DirectScanHelper.SaveFormatType format = DirectScanHelper.GetEnumFromDirectScanImageFormatString(imageFormat);
				string fileExtension = DirectScanHelper.GetFileExtensionFromFormat(format);

				// A non-numeric page number, invalid Base64 data or a failed file write all land
				// in the catch below, where they are logged and the capture is cancelled with the
				// write-issue message.
				pageNumber = Convert.ToInt32(_formData["__dsPageNumber"]);
                string fileName = DirectScanHelper.GetFullFileNameForPageNumber(sessionId, pageNumber, contentCardId, fileExtension);

				byte[] fileData = Convert.FromBase64String(_formData["__dsImageDataBase64"]);
				File.WriteAllBytes(fileName, fileData);

				base64ImageDataStringThumbnail = CreateBase64ThumbnailImageSource(fileData, out thumbnailDimensions);
			}
			catch (Exception ex)
			{
				Base.Utility.Utility.LogException(ex);

                return (DirectScanHelper.GetScriptContentToCancelTwainCaptureAndShowError(sessionId, Properties.Resources.exception_DirectScanWriteIssue));
			}

			// The client page counter is advanced only after the page has been stored and its
			// thumbnail created.
			resultScriptContent += "++_dsCurrentPageNumberForCapture;";

			// The same contentCardId is used in the stored file name, the card's element ID and
			// the form data sent by the card's actions.
			newContentCardHtml = GetNewContentCard(sessionId, pageNumber, contentCardId, base64ImageDataStringThumbnail);
			resultScriptContent += string.Format("dsAddContentCard('{0}', '{1}', {2}, {3});", System.Web.HttpUtility.JavaScriptStringEncode(newContentCardHtml), contentCardId, thumbnailDimensions.Width, thumbnailDimensions.Height);

			// The next image is requested only when __dsIsLastImage is present and parses as
			// false; if the flag is absent, the page chain stops here.
			if (_formData["__dsIsLastImage"] != null && !Convert.ToBoolean(_formData["__dsIsLastImage"]))
			{
				resultScriptContent += string.Format("dsGetNextImage('{0}');", sessionId);
			}

			return (resultScriptContent);
		}

        /// <summary>
        /// The sizing callback scales the shorter side to 400 and returns the thumbnail width.
        /// Portrait 3000x4000 gives a ratio of 0.75, so the thumbnail is 400x533 and the callback
        /// returns 400. Landscape 4000x3000 gives 533x400 and returns 533, and a square image gives
        /// 400x400. The dimensions reach the caller through the captured local, so they stay 0x0 if
        /// CreateJpeg never invokes the callback.
        /// </summary>
        public static string CreateBase64ThumbnailImageSource(byte[] imageFileData, out Size thumbnailDimensions)
        {
            Size thumbnailDimensionsLocal = new Size();
            string base64ImageDataString;

            using (ThumbnailCreator tc = new ThumbnailCreator())
            {
                var thumbnailSizingFunction = new Func<Size, int>((Size s) =>
                {
                    var minSize = 400;

                    double ratio = (double)s.Width / (double)s.Height;

                    thumbnailDimensionsLocal = new Size();
                    if (s.Height > s.Width)
                    {
                        thumbnailDimensionsLocal = new Size(minSize, Convert.ToInt32((double)minSize / ratio));
                        return (minSize);
                    }

                    thumbnailDimensionsLocal = new Size(Convert.ToInt32((double)minSize * ratio), minSize);
                    return (thumbnailDimensionsLocal.Width);
                });

				byte[] jpegImageData = tc.CreateJpeg(imageFileData, thumbnailSizingFunction);
				base64ImageDataString = Convert.ToBase64String(jpegImageData);
            }

            thumbnailDimensions = thumbnailDimensionsLocal;
            return ("data:image/jpeg;base64," + base64ImageDataString);
        }

		/// <summary>
		/// The card is created inside a page factory and rendered to an HTML string. A click opens
		/// the page-zoom action box, and the rotate and delete actions load their controls with the
		/// same content-item form data.
		/// </summary>
		private string GetNewContentCard(System.Guid sessionId, int pageNumber, System.Guid cardId, string jpegThumbnailImageBase64)
		{
			Func<System.Web.UI.Page, MaterialDesignUserControl> newContentCardFunc = new Func<System.Web.UI.Page, MaterialDesignUserControl>((p) =>
			{
                var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(p, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                contentCard.ID = ComponentHelper.GetContentCardIdForGuid(cardId);
                contentCard.ThumbnailLocation = jpegThumbnailImageBase64;
                contentCard.AllowSelect = true;

                string formDataToSend = KeyValueUtility.GetFormDataForContentItemId(cardId);
                contentCard.ClientEvents_OnClick = Core.Ajax_GetLoadActionBoxUserControlString("~/Capture/DirectScanPageZoom.ascx", formDataToSend);

                contentCard.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_rotate.svg", Properties.Resources.md_ContentCard_Action_Rotate, $"md_ajax_actionbox_getContentForReplaceByUserControlPath('~/Action/RotateDirectScanPage.ascx','{formDataToSend}',true);"));
                contentCard.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_remove.svg", Properties.Resources.md_ContentCard_Action_Delete, $"md_ajax_actionbox_getContentForReplaceByUserControlPath('~/Action/Delete.ascx','{formDataToSend}',true);"));

                return contentCard;
			});
			string result = MaterialDesignBaseUtility.Ajax_GetContentByUserControl(newContentCardFunc);

			return (result);
		}

		/// <summary>
		/// A missing session ID throws MissingFieldException, and a malformed one makes Guid.Parse
		/// throw. An agent error replaces the normal handling. A communicationerror event that
		/// carries no error message matches no case and yields an empty script element.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			AjaxEventType? eventTypeNullable = this.GetAjaxEventType();
			if (eventTypeNullable == null) {
				return (null);
			}
			AjaxEventType eventType = eventTypeNullable.Value;

			if (_formData["__dsSessionId"] == null)
			{
				throw new MissingFieldException(Properties.Resources.exception_DirectScanSessionIdMissing);
			}
			Guid sessionId = Guid.Parse(_formData["__dsSessionId"]);

			string scriptContentFromAgentError = CheckForAgentErrorAndGetScriptContentIfExists(sessionId, eventType);
			if (!string.IsNullOrEmpty(scriptContentFromAgentError))
			{
				return (HtmlHelper.GetScriptElementAsString(scriptContentFromAgentError));
			}

			string resultScriptContent = string.Empty;
			switch (eventType)
			{
				case DirectScanOutputPresenter.AjaxEventType.directscanbeginscan:
					resultScriptContent += this.Ajax_GetScriptContentForBeginScan(sessionId);
					break;
				case DirectScanOutputPresenter.AjaxEventType.directscanimageupload:
					resultScriptContent += this.Ajax_ProcessDirectScanUploadAndReturnScriptContent(sessionId);
					break;
			}

			return (HtmlHelper.GetScriptElementAsString(resultScriptContent));
		}
	}
}
