/*
 * Runs the capture page for every capture type. On a full page load, the constructor works out the
 * capture type and picks a starting coding stage from those not excluded. It then initializes
 * document properties and queues startup scripts and guided tours, and for electronic and most
 * direct-scan types it creates a QCard and a DirectScan session record up front. On an ajax
 * request, the constructor skips all of this.
 * Ajax_CreateQCardOrFormOrDirectScanSessionAndReturnContent then validates the posted fields,
 * creates or updates a QCard, and branches by capture type to link a QCard view, finish a scan
 * session, submit or preview a form, or open a legacy form session. Results return as JavaScript
 * wrapped in a script element, and values stored during the full load are reused by the
 * direct-scan setup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.IO;
using System.Collections.Specialized;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

using Dravobex.ContentCentral.WebUI.Base.Utility;

using Dravobex.NetExt;

using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System.Linq;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        bool _quickLinksExistForSettingAtLeastOneFieldValue = false;

        private const string _captureTypeKey = "captureType";

        private Guid? _initialCatalogId;
        private Guid? _initialDocTypeId;
        /// <summary>
        /// Stays null unless the constructor resolves a coding time; the direct-scan setup reads it
        /// on full page loads instead of recomputing it from the form.
        /// </summary>
        private QCardCodingTime? _initialCodingTime;
        /// <summary>
        /// Assigned in the constructor before the direct-scan setup runs, which depends on that
        /// order to read a filled value rather than the enum default.
        /// </summary>
        private QCardQueueType _initialCodingQueueDestination;
        private bool _atLeastOneKeyFieldIsShowing;

        private CapturePageView_I _localView { get; set; }
        /// <summary>
        /// Cached once from the view in the constructor; some methods still fetch the session again
        /// through _localView.GetSessionState().
        /// </summary>
        private HttpSessionState _session { get; set; }

        private readonly string session_PriorValues = "session_PriorValues";

        public CapturePagePresenter(CapturePageView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            _session = _localView.GetSessionState();

            // All non-ajax setup runs inside this one try, so a failure at any step skips every
            // later step and lands in the catch below.
            try
            {
                // Ajax requests leave the presenter with only the view, session and form data
                // wired; their work happens in the ajax handler methods.
                if (isAjax == false)
                {
                    CaptureType? captureType = GetCaptureType();

                    // A missing capture type becomes an exception here, which the catch turns into
                    // hidden content plus a logged, displayed error.
                    if (captureType.HasValue == false)
                        throw new MissingFieldException(Resources.exception_CannotDetermineCaptureType);

                    SetTitle(captureType.Value);

                    QCardCodingTime[] excludedCodingTimes = GetExcludedQCardCodingTimes();
                    // The valid stages are every QCardCodingTime member not in the excluded list;
                    // for example, with PreCapture excluded but PostCapture allowed, the chain
                    // below starts at PostCapture.
                    QCardCodingTime[] validCodingTimes = Enum.GetValues(typeof(QCardCodingTime)).Cast<QCardCodingTime>().Where(x => !excludedCodingTimes.Contains(x)).ToArray();

                    QCardCodingTime? initialCodingTime;
                    // The starting stage is picked in this order: PreCapture, then
                    // PostCapture, then Versatile. OcrOnly is used when none of them is
                    // allowed.
                    if (validCodingTimes.Contains(QCardCodingTime.PreCapture))
                        initialCodingTime = QCardCodingTime.PreCapture;
                    else if (validCodingTimes.Contains(QCardCodingTime.PostCapture))
                        initialCodingTime = QCardCodingTime.PostCapture;
                    else if (validCodingTimes.Contains(QCardCodingTime.Versatile))
                        initialCodingTime = QCardCodingTime.Versatile;
                    else
                        initialCodingTime = QCardCodingTime.OcrOnly;

                    bool? isLegacyForm;
                    // The fallback stage goes through GetCodingTime, which has the final say on
                    // the stage. isLegacyForm is filled only by DocPropInit and may stay null,
                    // which the "== true" test below treats like false.
                    DocPropInit(captureType.Value, GetCodingTime(captureType.Value, initialCodingTime), out isLegacyForm);

                    switch (captureType.Value)
                    {
                        case CaptureType.Electronic:
                            // Only Electronic capture relabels the coding-time control, and it
                            // shows index fields instead.
                            _localView.CodingTimeLabelText = Resources.capture_IndexFields;
                            _localView.AddElectronicTour();
                            break;

                        case CaptureType.DirectScan:
                            _localView.AddDirectScanTour();
                            break;

                        case CaptureType.Form:
                            // Non-legacy forms, and forms whose legacy status is unknown, get no
                            // tour.
                            if (isLegacyForm == true)
                                _localView.AddFormTour();
                            break;
                    }

                    bool pageCountConstrained;
                    // The out flag decides whether any fixed-page-count script is queued; an
                    // unconstrained request adds none and ignores the returned count.
                    int fixedPageCount = GetFixedPageCount(out pageCountConstrained);
                    if (pageCountConstrained == true)
                        _localView.AddScriptContentToInitialScriptsContainer(GetSetFixedPageCountScriptContent(pageCountConstrained, fixedPageCount));

                    _localView.AddScriptContentToInitialScriptsContainer(GetCommonVisibilityScriptContent
                    (
                        captureType.Value,
                        GetCodingTime(captureType.Value, initialCodingTime),
                        isLegacyForm,
                        null
                    ));

                    // When no stage resolves, the combo box keeps its default and
                    // _initialCodingTime stays null, and that null later reaches the QCard built
                    // by the direct-scan setup.
                    QCardCodingTime? initialCodingTimeSelectedValue = GetCodingTime(captureType.Value, initialCodingTime);
                    if (initialCodingTimeSelectedValue.HasValue == true)
                    {
                        _initialCodingTime = initialCodingTimeSelectedValue;
                        _localView.SetCodingTimeSelectedValue(new OnDemandComboBoxValue(initialCodingTimeSelectedValue.Value.ToString(), false));
                    }

                    // The queue destination is always stored and selected, unlike the coding time,
                    // which is only set when one resolves.
                    _initialCodingQueueDestination = GetCodingQueueDestination();

                    _localView.SetCodingQueueDestinationSelectedValue(new OnDemandComboBoxValue(_initialCodingQueueDestination.ToString(), false));

                    // Electronic shares the device setup with zonal, append and replace, but plain
                    // DirectScan is not in this list. The returned string is dropped because a
                    // full page load gets an empty string and talks to the view directly.
                    if (captureType.Value == CaptureType.Electronic || captureType.Value == CaptureType.DirectScanZonal || captureType.Value == CaptureType.DirectScanAppend || captureType.Value == CaptureType.DirectScanReplace)
                    {
                        SetupInitialDirectScanDeviceOptionsAndReturnScriptContent(captureType.Value);
                        DirectScanHelper.CleanUpCompletedDirectScanSessionFilesAsync();

                        if (captureType.Value == CaptureType.DirectScanAppend || captureType.Value == CaptureType.DirectScanReplace)
                        {
                            // Append and replace first check that the existing document's file
                            // type allows the operation, and only then default the append
                            // position.
                            EnsureFileTypeIsCompatibleWithAppendReplace();
                            SetupInitialDirectScanAppendReplaceOptions();
                        }
                    }

                    // Resets the duplicate-value warning flag so each fresh page load warns again
                    // when duplicate values are entered.
                    DocumentPropertiesHelper.SetUserAlreadyWarnedOfDuplicateValues(_session, false);

                    // A posted execute=1 makes the page call ExecuteNow() as soon as its startup
                    // scripts run.
                    if (_formData["execute"] != null && _formData["execute"] == "1")
                        _localView.AddScriptContentToInitialScriptsContainer($"ExecuteNow();");
                }
            }
            catch (Exception e)
            {
                // On failure, the all-content visibility script is queued with false before the
                // error is logged and shown.
                _localView.AddScriptContentToInitialScriptsContainer(_localView.GetAllContentVisibilityScriptAsString(false));
                _localView.LogAndShowException(e);
            }
        }

        private void EnsureFileTypeIsCompatibleWithAppendReplace()
        {
            // Calling .Value on the nullable id throws when the form data carries no document id,
            // so this requires append/replace requests to include one.
            Guid docId = KeyValueUtility.GetDocumentGuidFromCollection(_formData).Value;
            AppendReplaceHelper.EnsureFileTypeIsCompatibleWithAppendReplace(docId);
        }

        private string SetupInitialDirectScanDeviceOptionsAndReturnScriptContent(CaptureType captureType)
        {
            if (_isAjax == false)    // Don't set up a site cookie from an ajax event.
            {
                // The cookie is created only on a visit that lacks it and lasts a year, so
                // SetOptionsVisibility() is queued on that first visit only and skipped on later
                // ones.
                HttpCookie notFirstVisitCookie = HttpContext.Current.Request.Cookies["NotFirstDirectScanVisit"];
                if (notFirstVisitCookie == null) // First visit.
                {
                    notFirstVisitCookie = new HttpCookie("NotFirstDirectScanVisit");
                    notFirstVisitCookie.Expires = DateTime.Now.AddDays(365);
                    HttpContext.Current.Response.Cookies.Add(notFirstVisitCookie);
                    _localView.AddScriptContentToInitialScriptsContainer("SetOptionsVisibility();");
                }
            }

            var packetTemplateId = _isAjax ? (Guid?)null : null;
            // Ajax requests resolve the doc type and packet template from the current posted form,
            // overwriting packetTemplateId through the out parameter; full loads reuse the stored
            // initial doc type.
            var docTypeId = _isAjax ? (Guid?)Ajax_GetDocTypeIdAndPacketTemplateId(captureType, out packetTemplateId) : _initialDocTypeId;

            // The same split applies here: ajax reads the posted values, while a full load uses
            // what the constructor stored.
            var codingTime = _isAjax ? GetCodingTime(captureType, null) : _initialCodingTime;
            var codingQueueDestination = _isAjax ? GetCodingQueueDestination() : _initialCodingQueueDestination;
            var fixedPageCount = GetFixedPageCount();
            var performLookupAtCapture = GetPerformLookupAtCapture();
            // The QCard for a scan session is created with empty field values and lookup
            // destinations. The true argument is the only one that differs from the call in the
            // ajax handler.
            var destinationIdsByLookupGroupId = new Dictionary<Guid, Guid>();
            var destinationIdsByLookupFieldId = new Dictionary<Guid, Guid>();

            var fieldValuesByDocTypeFieldId = new Dictionary<Guid, string>();
            QCardCollection qcards;

            var qcard = CreateOrUpdateQCard(captureType, docTypeId, packetTemplateId, codingTime, codingQueueDestination, fixedPageCount, performLookupAtCapture, fieldValuesByDocTypeFieldId, destinationIdsByLookupGroupId, destinationIdsByLookupFieldId, true, out qcards);

            DirectScan directScan = new DirectScan(); // We need this before we create the external DirectScan session Id to pass into the EL.
            // The record is saved before its Id is read, because the session id handed to the page
            // is the saved primary key.
            directScan.AddNew();
            directScan.QCardId = qcard.Id.Value;
            directScan.Save();
            Guid directScanSessionId = directScan.Id.Value;

            string resultScriptContent = "";
            if (_isAjax == true)
            {
                // On ajax, the page receives only a script that swaps in the new session id and
                // clears the previous output.
                resultScriptContent = "dsUpdateDirectScanSessionIdAndResetOutput('" + directScanSessionId.ToString() + "');";
            }
            else
            {
                _localView.SetDirectScanSessionId(directScanSessionId.ToString());
                // The capture button starts the scan through an ajax call carrying this session
                // id, and the stop button's mouse-down cancels TWAIN capture for the same session.
                _localView.SetDirectScanCaptureClickEvent($"md_ajax_getContentForDirectScanBeginScan('{directScanSessionId}');");
                _localView.SetDirectScanStopMouseDownEvent(DirectScanHelper.GetScriptContentToCancelTwainCapturing(directScanSessionId));
                _localView.AddScriptContentToInitialScriptsContainer("dsSetCapabilityControlsVisibility();");
            }

            return resultScriptContent;
        }

        private void SetupInitialDirectScanAppendReplaceOptions()
        {
            _localView.SetDirectScanAppendPositionSelectedValue(new OnDemandComboBoxValue(DirectScanAppendPosition.After.ToString(), false));
        }

        /// <summary>
        /// Handles capture ajax events such as submit, preview and download. When validation fails,
        /// it returns early with a review-fields message and creates no QCard. Otherwise it builds
        /// a script that displays, downloads or confirms the result, advances auto-increment fields
        /// and clears stored duplicate-check values.
        /// </summary>
        private string Ajax_CreateQCardOrFormOrDirectScanSessionAndReturnContent(CaptureType captureType, AjaxEventType eventType)
        {
            string scriptContent = string.Empty;

            Guid? packetTemplateId;
            // Throws when no doc type can be resolved, before any stage or field handling.
            Guid docTypeId = Ajax_GetDocTypeIdAndPacketTemplateId(captureType, out packetTemplateId);
            var isDirectScan = captureType == CaptureType.DirectScanAppend || captureType == CaptureType.DirectScanReplace || captureType == CaptureType.DirectScanReplace;
            QCardCodingTime? codingTime = GetCodingTime(captureType);

            // Only types in the isDirectScan set may lack a coding time; all others must resolve
            // one here.
            if (codingTime.HasValue == false && isDirectScan == false)
                throw new MissingFieldException(Resources.capture_CannotDetermineCodingTime);

            if (isDirectScan == true)
                codingTime = null;

            if (captureType == CaptureType.Electronic)
            {
                // The throw above guarantees a coding time here, because Electronic is not a
                // direct-scan type. Single-document post-capture is a direct-scan stage, so the
                // Electronic path uses batch post-capture instead.
                if (codingTime.Value == QCardCodingTime.PostCaptureDS)
                {
                    codingTime = QCardCodingTime.PostCapture;
                }
            }

            // Zonal capture is not in the isDirectScan set, so it reaches this point with whatever
            // stage the form posted. It is forced to PreCapture because zonal OCR reads the
            // capture form's fields.
            if (captureType == CaptureType.DirectScanZonal) // Zonal OCR on the EL is defined in terms of the capture form on the fly.
            {
                codingTime = QCardCodingTime.PreCapture;
            }

            // These settings are read from the posted form on every event, independent of the
            // capture type.
            QCardQueueType codingQueueDestination = GetCodingQueueDestination();
            int fixedPageCount = GetFixedPageCount();
            bool performLookupAtCapture = GetPerformLookupAtCapture();
            bool includeEODQCard = GetIncludeEODQCard();

            DocTypeCaptureForm form = null;
            Guid? formId = GetCurrentCaptureFormId();
            bool captureFormLoaded = false;
            // The form record is loaded only for Form capture with a posted id. A failed load
            // leaves captureFormLoaded false, which the Form case turns into an exception.
            if (captureType == CaptureType.Form && formId.HasValue == true)
            {
                form = new DocTypeCaptureForm();
                captureFormLoaded = form.LoadByPrimaryKey(formId.Value);
            }

            var fieldValuesByDocTypeFieldId = new Dictionary<Guid, string>();
            var lineItemsDictionary = new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();
            bool lineItemsLoaded = false;
            var destinationIdsByLookupGroupId = new Dictionary<Guid, Guid>();
            var destinationIdsByLookupFieldId = new Dictionary<Guid, Guid>();

            // DocTypeQCard, zonal and the isDirectScan types skip validation and go on with empty
            // field and lookup dictionaries. Every other type has a coding time here because of
            // the earlier throw, so codingTime.Value is safe.
            if (captureType != CaptureType.DocTypeQCard && captureType != CaptureType.DirectScanZonal && isDirectScan == false)
            {
                bool allFieldsValid = false;
                if (codingTime.Value == QCardCodingTime.PostCapture)
                {
                    allFieldsValid = true; // No fields are shown on this page in this coding stage.
                }
                else
                {
                    // The duplicate check runs only at PreCapture, and never when previewing a
                    // non-legacy form.
                    bool performDupeCheck = codingTime.Value == QCardCodingTime.PreCapture;
                    if (captureType == CaptureType.Form && eventType == AjaxEventType.preview && form != null && form.IsLegacy.Value == false)
                        performDupeCheck = false;
                    allFieldsValid = AreAllFieldsValid(captureType, eventType, out fieldValuesByDocTypeFieldId, out lineItemsDictionary, out lineItemsLoaded, docTypeId, performDupeCheck, ref scriptContent);
                }

                // Runs even when field validation failed, so messages from both checks build up in
                // scriptContent before the early return. The third argument is true for every
                // stage except PreCapture.
                bool allAncillaryProcessingGroupSelectionsValid = DocumentPropertiesHelper.AreAllAPGroupSelectionsValid
                (
                    out destinationIdsByLookupGroupId,
                    out destinationIdsByLookupFieldId,
                    codingTime.Value != QCardCodingTime.PreCapture,
                    _formData,
                    _session,
                    ref scriptContent
                );

                if (allFieldsValid == false || allAncillaryProcessingGroupSelectionsValid == false)
                {
                    scriptContent += Core.Ajax_GetShowInfoMessageBoxScriptContent(Resources.messagebox_title_ReviewFieldValues, Resources.messagebox_body_ReviewFieldValues, string.Empty, Resources.button_CLOSE);
                    // Returning here skips QCard creation and the clearing of duplicate-check
                    // values at the end of the method.
                    return HtmlHelper.GetScriptElementAsString(scriptContent);
                }
            }

            // Only packet capture resolves doc type fields to their underlying global fields when
            // serializing line items.
            MergeLineItemsIntoFieldsCollection(fieldValuesByDocTypeFieldId, lineItemsLoaded, lineItemsDictionary, docTypeId, captureType == CaptureType.QCardPacket);

            QCardCollection subQCards = null;
            // Every type that reaches this point gets a QCard. For packets, the sub-QCards come
            // back through subQCards and are used to build the packet link.
            var qcard = CreateOrUpdateQCard(captureType, docTypeId, packetTemplateId, codingTime, codingQueueDestination, fixedPageCount, performLookupAtCapture, fieldValuesByDocTypeFieldId, destinationIdsByLookupGroupId, destinationIdsByLookupFieldId, false, out subQCards);

            UrlParams queryString = null;
            // The MIME type is used only when embedding the result in the page, not for download.
            string mimeType = "application/pdf";
            DateTime nowUtc = DateTime.UtcNow;

            switch (captureType)
            {
                case CaptureType.QCard:
                case CaptureType.DocTypeQCard:
                    queryString = new UrlParams("~/ViewQCardHandler");
                    // A QCard is addressed in the view link by its barcode, not by its Id.
                    queryString["id"] = qcard.Barcode;

                    if (includeEODQCard == true)
                        queryString["eod"] = "1";

                    break;

                case CaptureType.QCardPacket:
                    queryString = new UrlParams("~/ViewQCardHandler");
                    queryString["packet"] = "1";

                    if (includeEODQCard == true)
                        queryString["eod"] = "1";

                    // Each sub-QCard adds a numbered id parameter; for example, three sub-QCards
                    // give id0, id1 and id2 next to packet=1.
                    for (int index = 0; index < subQCards.Count; index++)
                        queryString["id" + index.ToString()] = subQCards[index].Barcode;

                    break;

                case CaptureType.DirectScan:
                case CaptureType.DirectScanZonal:
                case CaptureType.DirectScanAppend:
                case CaptureType.DirectScanReplace:
                    DirectScan directScan = new DirectScan();
                    // The scan session id must be in the posted form, or the request fails.
                    // queryString stays null in this case, so no output object is embedded
                    // afterward.
                    Guid? directScanSessionId = KeyValueUtility.GetDirectScanSessionGuidFromCollection(_formData);
                    if (directScanSessionId.HasValue == true)
                        directScan.LoadByPrimaryKey(directScanSessionId.Value);
                    else
                        throw new MissingFieldException(Resources.exception_DirectScanSessionCannotBeDetermined);

                    scriptContent += Ajax_FinishDirectScanSessionAndReturnScriptContent(directScan.Id.Value, captureType);

                    break;

                case CaptureType.Form:
                    // Both guards run before the form object is used, so form is non-null past
                    // this point.
                    if (formId.HasValue == false)
                        throw new MissingFieldException(Resources.capture_CannotDetermineCaptureForm);
                    if (captureFormLoaded == false)
                        throw new Exception(Resources.exception_CannotLoadForm);

                    queryString = new UrlParams("~/Capture/PdfFormShow.aspx");

                    if (form.IsLegacy.Value == false)
                    {
                        switch (eventType)
                        {
                            case AjaxEventType.submit:
                                {
                                    // Clearing queryString means a submitted form neither opens a
                                    // download nor embeds any output; the user sees only the
                                    // success message.
                                    queryString = null;

                                    Document doc;
                                    // The flattened PDF is built from the validated field values,
                                    // and its length and page count go into the capture. The
                                    // stream is disposed once the document is created.
                                    using (MemoryStream formPDFStream = form.TryGetFlattenedPdf(fieldValuesByDocTypeFieldId, out var formPdfPageCount))
                                    {
                                        doc = Document.CaptureElectronicDocument
                                        (
                                            null,
                                            form.DocTypeId.Value,
                                            "form.pdf",
                                            formPDFStream,
                                            fieldValuesByDocTypeFieldId,
                                            destinationIdsByLookupGroupId,
                                            destinationIdsByLookupFieldId,
                                            _currentUser,
                                            _localView.AuthenticatedUser_IpAddress, null, null, formPDFStream.Length,
                                            WorkflowTrigger.TriggerType.CaptureSourceType.CaptureFormSubmission,
                                            false,
                                            LogEntry.CaptureActionType.CaptureForm,
                                            QCardCodingTime.PreCapture,
                                            ContentCentralEdition.Enterprise,
                                            true,
                                            formPdfPageCount,
                                            form.Id.Value
                                        );
                                    }

                                    scriptContent += Core.Ajax_GetShowInfoMessageBoxScriptContent(Resources.md_MessageBox_Title_Success, Resources.capture_SucessfullyCreatedDocumentFromForm, string.Empty, Resources.button_CLOSE);
                                    scriptContent += _localView.GetSubmitButtonVisibilityScriptContent(false);
                                }
                                break;

                            case AjaxEventType.preview:
                                // Stores the field values in the session for the preview handler
                                // to read, and the link carries the form id as 32 hex digits
                                // without hyphens.
                                _session.Add(WebSessionKeys.WebSession_CaptureForm_FieldsDict, fieldValuesByDocTypeFieldId);
                                queryString["dtcfid"] = form.Id.Value.ToString("N");
                                break;
                        }
                    }
                    else // Legacy.
                    {
                        // Legacy forms call CreateOrUpdateQCard again with the same arguments, and
                        // this result's Id is what the capture form session links to.
                        qcard = CreateOrUpdateQCard(captureType, docTypeId, packetTemplateId, codingTime, codingQueueDestination, fixedPageCount, performLookupAtCapture, fieldValuesByDocTypeFieldId, destinationIdsByLookupGroupId, destinationIdsByLookupFieldId, false, out subQCards);

                        CaptureFormSession captureFormSession = new CaptureFormSession();
                        captureFormSession.AddNew();
                        captureFormSession.DocTypeCaptureFormId = formId.Value;
                        captureFormSession.QCardId = qcard.Id.Value;
                        captureFormSession.CreatedUtc = nowUtc;

                        // The expiration is counted from the same nowUtc used for CreatedUtc,
                        // using the form's own multiplier and interval.
                        if (form.IsLegacy.Value == true)
                            captureFormSession.SetExpiration(nowUtc, captureFormSession.UpToDocTypeCaptureFormByDocTypeCaptureFormId.ExpirationMultiplier.Value, captureFormSession.UpToDocTypeCaptureFormByDocTypeCaptureFormId.ExpirationIntervalEnum);
                        else
                            captureFormSession.SetExpiration(nowUtc, 999999, DocTypeCaptureForm.ExpirationIntervalType.Day);

                        captureFormSession.Save();

                        // The legacy form viewer receives the saved session's id, which ties the
                        // form to the QCard.
                        queryString["cfsid"] = captureFormSession.Id.Value.ToString("N");
                    }
                    break;
            }

            if (captureType != CaptureType.DocTypeQCard && captureType != CaptureType.DirectScanZonal)
            {
                // Auto-increment fields advance only for PreCapture and Versatile. A null stage
                // from the direct-scan types compares false here, so no values advance for them.
                if (codingTime == QCardCodingTime.Versatile || codingTime == QCardCodingTime.PreCapture)
                {
                    DocType docType = new DocType();
                    if (docType.LoadByPrimaryKey(docTypeId) == true)
                    {
                        var fieldValuesByGuidForIncrementedFields = DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(docType, _session);
                        // Each newly incremented value is written back into its field control, so
                        // the page shows the next value for the following capture.
                        foreach (var fieldValue in fieldValuesByGuidForIncrementedFields)
                            scriptContent += $"UpdateFieldValueById('{DocumentPropertiesHelper.GetDocTypeFieldControlId(fieldValue.Key)}','{fieldValue.Value.ToString()}');";
                    }
                }
            }

            if (queryString != null && eventType == AjaxEventType.download)
            {
                queryString["download"] = "1";
                // Download opens the URL with download=1 in a window named _formDownload instead
                // of embedding it in the page.
                scriptContent += $"window.open('{queryString.Url}', '_formDownload');";
            }
            else if (queryString != null)
            {
                // Backslashes are escaped before quotes so the markup survives inside a
                // single-quoted JavaScript string; for example, it's becomes it\'s.
                scriptContent += $"ReplaceOutputContentPrimary('{Base.Utility.Utility.GetNewObjectControlForDocumentDisplayAsString(queryString.Url, mimeType, string.Format("width:100%;")).Replace(@"\", @"\\").Replace("'", @"\'")}');";
            }

            // Every event except preview clears the stored prior values that the duplicate check
            // compares against.
            if (eventType != AjaxEventType.preview)
                DocumentPropertiesHelper.ClearPreviousValuesForDupeCheck(_localView.GetSessionState());

            return HtmlHelper.GetScriptElementAsString(scriptContent);
        }

        private static void MergeLineItemsIntoFieldsCollection(Dictionary<Guid, string> dFields, bool lineItemsLoaded, Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValues, Guid docTypeId, bool resolveDocTypeFieldsToTheirUnderlyingGlobalField)
        {
            // Line items are serialized in fieldValuesByDocTypeFieldId via the ConvertLineItemFieldsToXml() method. Compare to GetFieldValuesByDocTypeFieldId.
            if (lineItemsLoaded == true)
            {
                // Dictionary.Add throws ArgumentException if a line-item field id is already in
                // dFields, so each id may come from only one source.
                var lineItemFieldValuesByDocTypeFieldId = DocumentPropertiesCommon.ConvertLineItemFieldsToXml(docTypeId, dLineItemFieldsAndValues, resolveDocTypeFieldsToTheirUnderlyingGlobalField);
                foreach (var kvp in lineItemFieldValuesByDocTypeFieldId)
                    dFields.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Resolves the doc type in one of three ways: packets use the template's primary doc type,
        /// append/replace use the existing document's type, and all other types read it from the
        /// posted doc type list. packetTemplateId is non-null only for packets.
        /// </summary>
        private Guid Ajax_GetDocTypeIdAndPacketTemplateId(CaptureType captureType, out Guid? packetTemplateId)
        {
            Guid? docTypeId = null;

            if (captureType == CaptureType.QCardPacket)
            {
                packetTemplateId = GetCurrentPacketTemplateId();
                if (packetTemplateId.HasValue == false)
                    throw new MissingFieldException(Resources.exception_CannotDeterminePacketTemplate);

                PacketTemplate packetTemplate = new PacketTemplate();
                if (packetTemplate.LoadByPrimaryKey(packetTemplateId.Value) == false)
                    throw new Exception(string.Format(Resources.exception_CannotLoadPacketTemplateFormat, packetTemplateId.Value));

                // The template's primary doc type may be null, in which case the shared check
                // below throws.
                docTypeId = packetTemplate.PrimaryDocTypeId;
            }
            else if (captureType == CaptureType.DirectScanAppend || captureType == CaptureType.DirectScanReplace)
            {
                Document doc = GetDirectScanAppendReplaceDocument();
                docTypeId = doc.DocTypeId.Value;
                packetTemplateId = null;
            }
            else
            {
                docTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList());
                packetTemplateId = null;
            }

            if (docTypeId.HasValue == false)
                throw new MissingFieldException(Resources.capture_CannotDetermineDocType);

            return docTypeId.Value;
        }
    }
}
