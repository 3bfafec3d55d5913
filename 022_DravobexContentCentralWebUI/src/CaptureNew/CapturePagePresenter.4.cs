/*
 * Presenter logic for the capture page. It reads capture settings out of the request form data,
 * builds the client-side script that shows or hides page controls, and writes direct-scan images
 * into a capture job. The settings readers check short quick-link keys ("ct", "cm", "dq", "fpc",
 * "eod") before the posted control values and fall back to defaults when neither gives a usable
 * value. They all share the _formData collection and the _localView, whose element ids link posted
 * values to the controls on the page. Saving direct-scan images reads the files from the session's
 * app-data directory and stores them, plus QCard cover PDFs in non-zonal mode, inside one database
 * transaction.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using EntitySpaces.Core;
using O2S.Components.PDF4NET;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using static Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;
using static Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        #region methods

        /// <summary>
        /// Turns the image files of a direct-scan session into input items of the doc type's
        /// capture job and returns the number of image files stored. The returned count leaves out
        /// the QCard PDFs added around the images in non-zonal mode.
        /// </summary>
        private int SaveImagesToDirectScanCaptureJobAndReturnImagesCaptured(DirectScan directScanSession, bool isZonal)
        {
            var qcard = directScanSession.UpToQCardByQCardId;
            // Builds the name prefix for the generated QCard PDFs. The date part comes from the
            // UTC creation time and the time part from that value converted to local time.
            var dateStr = ((esDirectScan)directScanSession).CreatedUtc.Value.ToString("yyyy-MM-dd") + "_" + ((esDirectScan)directScanSession).CreatedUtc.Value.ToLocalTime().ToString("HH-mm-ss");
            // In non-zonal mode this counter names the QCard PDFs. The first PDF is named _0.pdf.
            // Each image adds one to the counter, so with 3 images the closing PDF is named
            // _4.pdf. The images keep their own file names.
            var pageNumber = 0;
            var appLocalDataDir = DirectScanHelper.GetAppDataDirectoryForDirectScanSession(((esDirectScan)directScanSession).Id.Value);
            var pages = new DirectoryInfo(appLocalDataDir).GetFiles();
            // An empty directory returns 0 before the transaction opens, so no job items are
            // created.
            if (pages.Length == 0)
            {
                return 0;
            }
            // Every Save below runs inside this scope. Complete is reached only after all items
            // are saved, so an exception on any item leaves the scope without Complete.
            using (var tscope = new DatabaseTransactionScope())
            {
                var captureJob = new CaptureJob();
                // Zonal and QCard sessions load different capture jobs for the same doc type.
                // Every item below is attached to the job loaded here.
                if (isZonal)
                    captureJob.LoadDatabaseZonalCaptureJob(qcard.DocTypeId.Value);
                else
                    captureJob.LoadDatabaseQCardCaptureJob(qcard.DocTypeId.Value);

                // Non-zonal jobs get a leading item that is a PDF of the session's own QCard. The
                // images that follow are grouped behind this card.
                if (!isZonal)
                {
                    var firstCaptureJobInputItem = new CaptureJobInputItem();
                    firstCaptureJobInputItem.AddNew();
                    firstCaptureJobInputItem.CaptureJobId = captureJob.Id;
                    // Every item of the session shares the direct-scan session id as ItemGroup, so
                    // the job can treat the cover, the images and the stop card as one group.
                    firstCaptureJobInputItem.ItemGroup = ((esDirectScan)directScanSession).Id;
                    firstCaptureJobInputItem.LastItemInGroup = false;
                    firstCaptureJobInputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    firstCaptureJobInputItem.Name = dateStr + "_" + pageNumber.ToString("D") + ".pdf";
                    firstCaptureJobInputItem.QCardId = qcard.Id;
                    firstCaptureJobInputItem.Priority = captureJob.Priority.Value;
                    pageNumber++;

                    // The QCard PDF is rendered into memory and then copied into the item's data
                    // bytes. Position is reset to 0 so the reader starts at the beginning of what
                    // was written.
                    using (var ms = new MemoryStream())
                    {
                        var qpdf = new QCardPdf();
                        qpdf.CreateQCardPdf(qcard, ms, null, AutoPrintQCardOnOpen.NoPrint);
                        ms.Position = 0;
                        using (var br = new BinaryReader(ms))
                        {
                            firstCaptureJobInputItem.CaptureJobInputItemData.ItemData = br.ReadBytes((int)br.BaseStream.Length);
                        }
                    }
                    firstCaptureJobInputItem.Save();
                }

                for (int i = 0; i < pages.Length; i++)
                {
                    pageNumber++;
                    var captureJobInputItem = new CaptureJobInputItem();
                    captureJobInputItem.AddNew();
                    captureJobInputItem.CaptureJobId = captureJob.Id;
                    // In zonal mode there is no closing stop card, so the last image itself is
                    // flagged as the last page and the last item in the group. In QCard mode these
                    // flags are left false because the stop card carries them.
                    captureJobInputItem.DirectScanLastPage = isZonal ? i == pages.Length - 1 : false;
                    captureJobInputItem.ItemGroup = ((esDirectScan)directScanSession).Id;
                    captureJobInputItem.LastItemInGroup = isZonal ? i == pages.Length - 1 : false;
                    captureJobInputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    captureJobInputItem.Name = pages[i].Name;
                    captureJobInputItem.Priority = captureJob.Priority.Value;
                    // The whole file is read into memory and stored as the item's data.
                    captureJobInputItem.CaptureJobInputItemData.ItemData = File.ReadAllBytes(pages[i].FullName);
                    captureJobInputItem.Save();
                }

                // Non-zonal jobs end with a PDF of the reserved SystemStop QCard, which marks the
                // end of the session's group.
                if (!isZonal)
                {
                    var lastItemQCard = new QCard();
                    lastItemQCard.LoadCustom(QCardReserved.SystemStop);

                    var lastCaptureJobInputItem = new CaptureJobInputItem();
                    lastCaptureJobInputItem.AddNew();
                    lastCaptureJobInputItem.CaptureJobId = captureJob.Id;
                    lastCaptureJobInputItem.DirectScanLastPage = true;
                    lastCaptureJobInputItem.ItemGroup = ((esDirectScan)directScanSession).Id;
                    lastCaptureJobInputItem.LastItemInGroup = true;
                    lastCaptureJobInputItem.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    lastCaptureJobInputItem.Name = dateStr + "_" + pageNumber.ToString("D") + ".pdf";
                    lastCaptureJobInputItem.QCardId = lastItemQCard.Id;
                    lastCaptureJobInputItem.Priority = captureJob.Priority.Value;
                    pageNumber++;

                    using (var ms = new MemoryStream())
                    {
                        var qpdf = new QCardPdf();
                        qpdf.CreateQCardPdf(lastItemQCard, ms, null, AutoPrintQCardOnOpen.NoPrint);
                        ms.Position = 0;
                        using (var br = new BinaryReader(ms))
                        {
                            lastCaptureJobInputItem.CaptureJobInputItemData.ItemData = br.ReadBytes((int)br.BaseStream.Length);
                        }
                    }
                    lastCaptureJobInputItem.Save();
                }

                // Reached only when every item saved without throwing.
                tscope.Complete();
            }


            return pages.Length;
        }

        /// <summary>
        /// Removes the session's stored images by passing the call straight to DirectScanHelper.
        /// throwExceptions is passed through unchanged.
        /// </summary>
        private void Ajax_CleanImagesForSession(Guid sessionId, bool throwExceptions)
        {
            DirectScanHelper.CleanImagesForSession(sessionId, throwExceptions);
        }

        /// <summary>
        /// Sets the toolbar title from a resource string chosen by the capture type. A capture type
        /// not listed in the switch leaves the current title as it is.
        /// </summary>
        private void SetTitle(CapturePagePresenter.CaptureType captureType)
        {
            switch (captureType)
            {
                case CapturePagePresenter.CaptureType.DirectScan:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_DirectScan;
                    break;
                case CapturePagePresenter.CaptureType.DirectScanZonal:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_DirectScanZonal;
                    break;
                case CapturePagePresenter.CaptureType.DirectScanAppend:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_DirectScanAppend;
                    break;
                case CapturePagePresenter.CaptureType.DirectScanReplace:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_DirectScanReplace;
                    break;
                case CapturePagePresenter.CaptureType.QCard:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_CreateQCard;
                    break;
                case CapturePagePresenter.CaptureType.QCardPacket:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_CreateQCardPacket;
                    break;
                case CapturePagePresenter.CaptureType.DocTypeQCard:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_CreateDocTypeQCard;
                    break;
                case CapturePagePresenter.CaptureType.Electronic:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_Electronic;
                    break;
                case CapturePagePresenter.CaptureType.Form:
                    _localView.Toolbar_Title = Properties.Resources.md_ToolBar_Title_Form;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns script that sets the fixed-page-count checkbox and the textbox on the client.
        /// </summary>
        private string GetSetFixedPageCountScriptContent(bool isChecked, int pageCount)
        {
            StringBuilder builder = new StringBuilder();
            // The doubled braces are format escapes that produce a JavaScript block. bool.ToString
            // gives "True", so it is lower-cased to form a JavaScript literal. onchange is called
            // by hand because setting checked from script does not fire the change handler. That
            // keeps the dependent controls in step with the new checkbox state.
            builder.Append(string.Format( @"
{{
    var fixedPageCountCheckBox = document.getElementById('{0}');
    fixedPageCountCheckBox.checked = {1};
    if (fixedPageCountCheckBox.onchange)
        fixedPageCountCheckBox.onchange();
}}
", _localView.GetIdForFixedPageCountCheckbox(), isChecked.ToString().ToLowerInvariant()));

            // pageCount is written without quotes, so the textbox gets a numeric literal, for
            // example value = 5.
            builder.Append(string.Format("document.getElementById('{0}').value = {1};", _localView.GetIdForFixedPageCountTextbox(), pageCount.ToString()));

            return builder.ToString();
        }

        /// <summary>
        /// Joins the visibility scripts for every capture-page control into one JavaScript string,
        /// driven by capture type, coding time and the selected form style. Example: for
        /// DirectScanAppend, both flags below are true. The coding-time list, queue destination and
        /// reset button are then hidden, the options button is shown, and the submit text becomes
        /// FINISH.
        /// </summary>
        private string GetCommonVisibilityScriptContent(CapturePagePresenter.CaptureType captureType, QCardCodingTime? codingTime, bool? selectedCaptureFormIsLegacy, AjaxEventType? eventType = null)
        {
            bool isDirectScanAppendOrReplace = (captureType == CaptureType.DirectScanAppend || captureType == CaptureType.DirectScanReplace);
            // isDirectScan covers all four direct-scan variants, including append and replace.
            bool isDirectScan = (captureType == CaptureType.DirectScan || captureType == CaptureType.DirectScanZonal) || isDirectScanAppendOrReplace;

            var x = string.Empty;
            x += _localView.GetCodingTimeListVisibilityScriptContent(captureType != CaptureType.QCardPacket && captureType != CaptureType.DocTypeQCard && captureType != CaptureType.DirectScanZonal && captureType != CaptureType.Form && !isDirectScanAppendOrReplace);
            // The queue destination list is shown only for Versatile coding time, and never for
            // append or replace.
            x += _localView.GetCodingQueueDestinationListVisibilityScriptContent(codingTime == QCardCodingTime.Versatile && !isDirectScanAppendOrReplace);
            x += _localView.GetOptionsButtonVisibilityScriptContent((captureType == CaptureType.QCard || captureType == CaptureType.QCardPacket) || isDirectScan);
            x += _localView.GetPerformLookupAtCaptureTimeVisibilityScriptContent(captureType == CaptureType.QCard || captureType == CaptureType.QCardPacket);
            x += _localView.GetIncludeEODQCardVisibilityScriptContent(captureType == CaptureType.QCard || captureType == CaptureType.QCardPacket);
            x += _localView.GetFixedPageCountVisibilityScriptContent(captureType == CaptureType.QCard || captureType == CaptureType.DirectScan);
            // Reads the _atLeastOneKeyFieldIsShowing field, which is set outside this method, so
            // its value depends on when this method is called.
            x += _localView.GetPerformLookupButtonVisibilityScriptContent(_atLeastOneKeyFieldIsShowing);
            x += _localView.GetUploadControlVisibilityScriptContent(captureType == CaptureType.Electronic);
            x += _localView.GetResetButtonVisibilityScriptContent(captureType != CaptureType.DirectScanZonal && captureType != CaptureType.DocTypeQCard && !isDirectScanAppendOrReplace);
            // The download button is for legacy forms and the preview button is for new-style
            // forms. When no form is selected (null), both are hidden.
            x += _localView.GetDownloadButtonVisibilityScriptContent(captureType == CaptureType.Form && selectedCaptureFormIsLegacy.HasValue && selectedCaptureFormIsLegacy.Value);
            x += _localView.GetPreviewButtonVisibilityScriptContent(captureType == CaptureType.Form && selectedCaptureFormIsLegacy.HasValue && !selectedCaptureFormIsLegacy.Value);

            // The info bar is set on the view directly, so it is done only on full page requests.
            // Ajax responses rely on the returned script.
            if (!_isAjax)
            {
                _localView.SetInfoBarPrimaryAndSelectAllNoneVisibility(isDirectScan);
            }

            if (isDirectScan || (captureType == CaptureType.Form && selectedCaptureFormIsLegacy.HasValue && !selectedCaptureFormIsLegacy.Value))
            {
                x += _localView.GetSubmitButtonTextSettingScriptContent(Resources.button_FINISH);
            }

            // On Ajax direct-scan requests the script stops here, after the submit text. The tour
            // flag, output reset, direct-scan controls and submit visibility are not sent.
            if (_isAjax && isDirectScan)
                return x;

            // Gives the client tour script a flag that is true when the selected form is
            // new-style.
            if (selectedCaptureFormIsLegacy.HasValue)
                x += string.Format("_tour_form_isNewStyle = {0};", (!selectedCaptureFormIsLegacy.Value).ToString().ToLowerInvariant());

            // A selected new-style form triggers a preview at once. Otherwise, Ajax events that
            // change the reset, catalog, doc type or form clear the primary output area.
            if (captureType == CaptureType.Form && selectedCaptureFormIsLegacy.HasValue && !selectedCaptureFormIsLegacy.Value)
                x += "capture_form_previewSubmit();";
            else if (_isAjax && eventType.HasValue)
            {
                if (eventType.Value == AjaxEventType.reset || eventType.Value == AjaxEventType.catalogchange || eventType.Value == AjaxEventType.doctypechange || eventType.Value == AjaxEventType.formchange)
                    x += "ReplaceOutputContentPrimary('<br />');";
            }

            x += _localView.GetDirectScanRelatedVisibilityScriptContent(isDirectScan, isDirectScanAppendOrReplace, captureType == CaptureType.DirectScanAppend);

            // Submit is hidden for Electronic, for every direct-scan type, and for a selected
            // new-style form. A Form capture with no selection still shows it.
            x += _localView.GetSubmitButtonVisibilityScriptContent(captureType != CaptureType.Electronic && !isDirectScan && (captureType != CaptureType.Form || !selectedCaptureFormIsLegacy.HasValue || selectedCaptureFormIsLegacy.Value));

            return x;
        }

        /// <summary>
        /// Resolves the capture type, or returns null if the form data is empty or holds no
        /// parseable value. The "ct" quick-link key is tried first, even on Ajax requests. Then the
        /// value stored under _captureTypeKey is used.
        /// </summary>
        private CapturePagePresenter.CaptureType? GetCaptureType()
        {
            if (_formData == null || _formData.Count == 0)
                return null;
            CapturePagePresenter.CaptureType result;
            qlCaptureType qlctValue;
            // Enum.TryParse without an ignore-case flag matches case-sensitively. A "ct" value
            // that fails to parse, or that is not one of the six mapped cases, falls through to
            // _captureTypeKey.
            if (!string.IsNullOrEmpty(_formData["ct"]) && Enum.TryParse<CapturePagePresenter.qlCaptureType>(_formData["ct"], out qlctValue))
            {
                switch (qlctValue)
                {
                    case CapturePagePresenter.qlCaptureType.directscan:
                        return new CapturePagePresenter.CaptureType?(CapturePagePresenter.CaptureType.DirectScan);
                    case CapturePagePresenter.qlCaptureType.directscanzonal:
                        return new CapturePagePresenter.CaptureType?(CapturePagePresenter.CaptureType.DirectScanZonal);
                    case CapturePagePresenter.qlCaptureType.qcard:
                        return new CapturePagePresenter.CaptureType?(CapturePagePresenter.CaptureType.QCard);
                    case CapturePagePresenter.qlCaptureType.qcardpacket:
                        return new CapturePagePresenter.CaptureType?(CapturePagePresenter.CaptureType.QCardPacket);
                    case CapturePagePresenter.qlCaptureType.electronic:
                        return new CapturePagePresenter.CaptureType?(CapturePagePresenter.CaptureType.Electronic);
                    case CapturePagePresenter.qlCaptureType.form:
                        return new CapturePagePresenter.CaptureType?(CapturePagePresenter.CaptureType.Form);
                    default:
                        break;
                }
            }

            // DirectScanAppend, DirectScanReplace and DocTypeQCard have no quick-link mapping, so
            // they can only come from this key.
            if (_formData[_captureTypeKey] == null)
                return null;
            if (!Enum.TryParse<CapturePagePresenter.CaptureType>(_formData[_captureTypeKey], out result))
                return null;
            return new CapturePagePresenter.CaptureType?(result);
        }

        /// <summary>
        /// Works out the coding time in this order: values fixed by capture type, then the "cm"
        /// quick link on non-Ajax requests, then the coding-time combo box. defaultCodingTime is
        /// returned when none of these gives a usable value.
        /// </summary>
        private QCardCodingTime? GetCodingTime(CapturePagePresenter.CaptureType captureType, QCardCodingTime? defaultCodingTime = null)
        {
            // Packet, doc-type QCard and form captures always use PreCapture whatever is posted.
            // Append and replace have no coding time at all.
            if (captureType == CaptureType.QCardPacket || captureType == CaptureType.DocTypeQCard || captureType == CaptureType.Form)
                return QCardCodingTime.PreCapture;
            if (captureType == CaptureType.DirectScanAppend || captureType == CaptureType.DirectScanReplace)
                return null;
            if (_formData == null || _formData.Count == 0)
                return defaultCodingTime;
            // The quick link is ignored on Ajax requests so the user's later choices in the list
            // take effect.
            if (!_isAjax && !string.IsNullOrEmpty(_formData["cm"]))
            {
                qlCodingMethod qlcmValue;
                if (Enum.TryParse<CapturePagePresenter.qlCodingMethod>(_formData["cm"], out qlcmValue))
                {
                    switch (qlcmValue)
                    {
                        case qlCodingMethod.pre:
                            return QCardCodingTime.PreCapture;
                        case qlCodingMethod.post:
                            return QCardCodingTime.PostCapture;
                        case qlCodingMethod.versatile:
                            return QCardCodingTime.Versatile;
                        case qlCodingMethod.ocronly:
                        // Both ocronly and captureonly map to OcrOnly.
                        case qlCodingMethod.captureonly:
                            return QCardCodingTime.OcrOnly;
                        default:
                            break;
                    }
                }
            }

            // Reads the selected value of the coding-time combo box from the posted data, using
            // the view's control id. A missing, empty or unparseable value gives the default.
            var qccodingTimeString = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, _localView.GetIdForCodingTimeList());
            if (qccodingTimeString == null || string.IsNullOrEmpty(qccodingTimeString.Value))
                return defaultCodingTime;
            QCardCodingTime qccodingTime;
            if (!Enum.TryParse(qccodingTimeString.Value, out qccodingTime))
                return defaultCodingTime;
            return qccodingTime;
        }

        /// <summary>
        /// Resolution order matches GetCodingTime: quick-link "dq" on non-Ajax requests, then the
        /// list. User is the fallback.
        /// </summary>
        private QCardQueueType GetCodingQueueDestination()
        {
            if (_formData == null || _formData.Count == 0)
                return QCardQueueType.User;
            if (!_isAjax && !string.IsNullOrEmpty(_formData["dq"]))
            {
                qlQueueType qlqtValue;
                if (Enum.TryParse<CapturePagePresenter.qlQueueType>(_formData["dq"], out qlqtValue))
                {
                    switch (qlqtValue)
                    {
                        // personal maps to the User queue and shared maps to the Catalog queue.
                        // Any other parsed quick-link value falls through to the list.
                        case qlQueueType.personal:
                            return QCardQueueType.User;
                        case qlQueueType.shared:
                            return QCardQueueType.Catalog;
                        default:
                            break;
                    }
                }
            }

            var qcQueueTypeString = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, _localView.GetIdForCodingQueueDestinationList());
            if (qcQueueTypeString == null || string.IsNullOrEmpty(qcQueueTypeString.Value))
                return QCardQueueType.User;
            QCardQueueType qcQueueType;
            // An empty or unparseable list value also gives User.
            if (!Enum.TryParse(qcQueueTypeString.Value, out qcQueueType))
                return QCardQueueType.User;
            return qcQueueType;
        }

        /// <summary>
        /// Used when the caller does not need to know whether the value came from the quick link.
        /// </summary>
        private int GetFixedPageCount()
        {
            bool dishardCode;
            return GetFixedPageCount(out dishardCode);
        }

        /// <summary>
        /// Returns the fixed page count, where 0 means the feature is off. quicklinkSpecified is
        /// true only when "fpc" supplied the value.
        /// </summary>
        private int GetFixedPageCount(out bool quicklinkSpecified)
        {
            if (!string.IsNullOrEmpty(_formData["fpc"]))
            {
                var fpcValue = 0;
                // Only a positive integer from "fpc" wins. A value of 0, a negative number or
                // non-numeric text falls through to the checkbox and textbox.
                if(int.TryParse(_formData["fpc"], out fpcValue))
                {
                    if (fpcValue > 0) {
                        quicklinkSpecified = true;
                        return fpcValue;
                    }
                }
            }

            quicklinkSpecified = false;

            var fixedPageCount = ComponentHelper.GetCheckBoxValue(_formData, null, _localView.GetIdForFixedPageCountCheckbox());
            // If the checkbox is unchecked, the count is 0 whatever the textbox holds.
            if (!fixedPageCount)
                return 0;

            var strValue = _formData[_localView.GetIdForFixedPageCountTextbox()];
            if (string.IsNullOrEmpty(strValue.Trim()))
                return 0;

            // NumberStyles.AllowThousands alone allows no surrounding whitespace or sign, so the
            // value is trimmed first. "1,200" parses to 1200 with the current culture's group
            // separator. Text such as "-5" or "abc" makes int.Parse throw a FormatException.
            return int.Parse(strValue.Trim(), System.Globalization.NumberStyles.AllowThousands);
        }

        /// <summary>
        /// Returns whether the perform-lookup-at-capture checkbox was posted as checked. It has no
        /// quick-link override.
        /// </summary>
        private bool GetPerformLookupAtCapture()
        {
            var performLookupAtCapture = ComponentHelper.GetCheckBoxValue(_formData, null, _localView.GetIdForPerformLookupAtCaptureCheckbox());
            return performLookupAtCapture;
        }
        /// <summary>
        /// Returns true if the "eod" quick link equals "1" or the include-EOD checkbox is checked.
        /// Any other "eod" value falls back to the checkbox, so the quick link can turn the option
        /// on but never off.
        /// </summary>
        private bool GetIncludeEODQCard()
        {
            if (!string.IsNullOrEmpty(_formData["eod"]))
            {
                var includeEODQCardValue = _formData["eod"];
                if (includeEODQCardValue == "1")
                    return true;
            }

            var includeEODQCard = ComponentHelper.GetCheckBoxValue(_formData, null, _localView.GetIdForIncludeEODQCardCheckbox());
            return includeEODQCard;
        }

        /// <summary>
        /// PostCaptureDS is always excluded; the other coding times are excluded when the capture UI
        /// settings hide them.
        /// </summary>
        public static Dravobex.ContentCentral.BusinessObjects.QCardCodingTime[] GetExcludedQCardCodingTimes()
        {
            // PostCaptureDS is added first and without any condition. The other entries follow the
            // order of the settings checks.
            List<QCardCodingTime> result = new List<QCardCodingTime>();

            result.Add(QCardCodingTime.PostCaptureDS);

            // A fresh CaptureUISettings is created on each call, so changes to the settings show
            // up the next time this is called.
            var captureUISettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.CaptureUISettings();

            if (!captureUISettings.CaptureUIShowMethodPreCapture)
            {
                result.Add(QCardCodingTime.PreCapture);
            }

            if (!captureUISettings.CaptureUIShowMethodPostCapture)
            {
                result.Add(QCardCodingTime.PostCapture);
            }

            if (!captureUISettings.CaptureUIShowMethodVersatile)
            {
                result.Add(QCardCodingTime.Versatile);
            }

            if (!captureUISettings.CaptureUIShowMethodOcrOnly)
            {
                result.Add(QCardCodingTime.OcrOnly);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Supplies the choices for an on-demand combo box that belongs to a doc type field. It
        /// returns null when the id lacks the doc-type-field prefix or no field matches the id's
        /// Guid.
        /// </summary>
        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            if (id.StartsWith(Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper._dtfIdPrefix))
            {
                Guid docTypeFieldGuid = Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper.GetGuidFromDocTypeFieldControlId(id);

                DocTypeField docTypeField = new DocTypeField();
                if (docTypeField.LoadByPrimaryKey(docTypeFieldGuid))
                {
                    // A field that comes from a global field is reloaded as the global definition.
                    // All later checks and the choice lookup then use the global field's settings.
                    if (docTypeField.FromGlobalField)
                        docTypeField.LoadByPrimaryKey(docTypeField.GlobalDocTypeFieldId.Value);

                    string choices = string.Empty;
                    // Dependent fields get choices only when the master field has a trigger value
                    // in the form data. Without one, choices stays empty and the box gets a single
                    // empty entry.
                    if (docTypeField.FieldChoicesDependOnDocTypeFieldId.HasValue)
                    {
                        string masterDocTypeFieldId = null;
                        string triggerValue = null;
                        GetTriggerValuesForDocTypeFieldFromFormData(
                            docTypeField,
                            out masterDocTypeFieldId,
                            out triggerValue);

                        if (triggerValue != null)
                        {
                            // Values of the other fields on the form are passed along so the
                            // choice lookup can use them.
                            var sourceFieldValues = BuildSourceFieldValuesFromFormData(_formData, id);
                            choices = docTypeField.GetLocalOrSharedFieldChoices(
                                masterDocTypeFieldId,
                                triggerValue,
                                null,
                                false,
                                sourceFieldValues);
                        }
                    }
                    else if (docTypeField.IntegrationDataSource.HasValue ||
                        docTypeField.FromGlobalField &&
                        docTypeField.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSource.HasValue &&
                        docTypeField.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSourceType.HasValue)
                    {
                        // Because && binds tighter than ||, this branch runs for a field with its
                        // own integration data source, or for a global field whose global
                        // definition has both a source and a source type. Only this branch passes
                        // the user's filter text from _ODCB_FilterDisplay to the lookup.
                        string filter = null;
                        if (_formData["_ODCB_FilterDisplay"] != null)
                            filter = _formData["_ODCB_FilterDisplay"];
                        
                        var sourceFieldValues = BuildSourceFieldValuesFromFormData(_formData, id);
                        choices = docTypeField.GetLocalOrSharedFieldChoices(
                            null,
                            null,
                            filter,
                            false,
                            sourceFieldValues);
                    }
                    else
                    {
                        // Plain fields get their full choice list with no master value and no
                        // filter.
                        var sourceFieldValues = BuildSourceFieldValuesFromFormData(_formData, id);
                        choices = docTypeField.GetLocalOrSharedFieldChoices(
                            null,
                            null,
                            null,
                            false,
                            sourceFieldValues);
                    }

                    // Split treats each character of Environment.NewLine as a separator on its
                    // own. A CR LF pair therefore produces an empty entry between two choices, for
                    // example "a\r\nb" becomes "a", "", "b".
                    return new OnDemandComboBoxStringArrayDataSource(
                        choices.Split(Environment.NewLine.ToCharArray()));
                }
            }

            return null;
        }
        #endregion
    }
}
