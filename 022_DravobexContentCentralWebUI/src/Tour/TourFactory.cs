/*
 * Builds the JavaScript source for six guided tours as C# strings. Every public
 * Get...TourScriptContent method works in the same order. GetTour declares var tour with shared
 * options and optional onStart/onEnd callbacks, GetTourStep appends one tour.addStep call per step
 * with localized text from Properties.Resources, and GetTourInitAndStart appends the init and
 * start calls unless the user's settings turn the tour off. Callback strings are emitted as bare
 * JavaScript identifiers, so the functions they name must exist on the page when the script runs.
 */
using System;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Tour
{
    public static class TourFactory
    {
        /// <summary>
        /// Steps are numbered from 0 in the order they are added; here the toolbar is step 0 and
        /// power search is step 5, which carries a duration of 3500 ms.
        /// </summary>
        public static string GetGeneralTourScriptContent()
        {
            string script = GetTour("tour_general", "tour_general_end", "tour_general_start");

            script += GetTourStep(content: Properties.Resources.tour_general_toolbar, element: "#__toolbar",
                placement: "bottom", reflex: false, orphan: false, durationInMS: null,
                onShowFunction: "tour_general_dashboard_show");

            script += GetTourStep(content: Properties.Resources.tour_general_hamburger, element: "#__toolbar_hamburger",
                placement: "bottom", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_general_hamburger_show", onNextFunction: "tour_general_hamburger_next");

            script += GetTourStep(content: Properties.Resources.tour_general_capturenew, element: "#menuitem_Capture",
                placement: "bottom", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_general_capturenew_show",
                onPrevFunction: "tour_general_capturenew_prev", onNextFunction: "tour_general_capturenew_next");

            script += GetTourStep(content: Properties.Resources.tour_folderbrowser_intro, element: "#menuitem_FolderBrowser",
                placement: "bottom", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_general_folderbrowser_show");

            script += GetTourStep(content: Properties.Resources.tour_general_workareas, element: "#menuitem_WorkAreas",
                placement: "bottom", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_general_workareas_show");

            script += GetTourStep(content: Properties.Resources.tour_powersearch_intro, element: "#menuitem_PowerSearch",
                placement: "top", reflex: true, orphan: false, durationInMS: 3500,
                onShowFunction: "tour_general_powersearch_show", onShownFunction: "tour_general_powersearch_shown");

            script += GetTourInitAndStart();

            return script;
        }

        public static string GetDirectScanTourScriptContent()
        {
            string script = GetTour("tour_directscan", "tour_directscan_end", "tour_directscan_start");

            // The content is passed positionally and every other setting keeps GetTourStep's
            // defaults, so only content, orphan, reflex: false and onNext are emitted.
            script += GetTourStep(Properties.Resources.tour_directscan_intro, orphan: true, onNextFunction: "tour_directscan_intro_next");

            // The resource text is a format string whose {0} receives a link to the scan agent
            // download. Its quotes are written as \" in the output, so they stay escaped once
            // GetTourStep wraps the content in JavaScript double quotes.
            string dl = String.Format(Properties.Resources.tour_directscan_dl_format,
                "<a class=\\\"__tourLink\\\" href=\\\"../downloads/DirectScanAgentSetup.ashx\\\">" +
                Properties.Resources.tour_directscan_dl_DirectScanAgent + "</a>");

            script += GetTourStep(content: dl, orphan: true, onNextFunction: "tour_directscan_dl_next");

            // Both neighbours are set to -1, which is not the index of any step, so this step
            // emits prev: -1 and next: -1 instead of pointing at step 1 or step 3.
            script += GetTourStep(Properties.Resources.tour_directscan_postdl, orphan: true,
                onShownFunction: "tour_directscan_postdl_shown", prevStepIndex: -1, nextStepIndex: -1);

            // Step 3 goes back to step 0, skipping the download steps 1 and 2, and forward to step
            // 4, the play/stop controls.
            script += GetTourStep(content: Properties.Resources.tour_directscan_choosedevice, element: "#odcb_device_tourbox",
                placement: "top", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_directscan_choosedevice_show", onPrevFunction: "tour_directscan_choosedevice_prev",
                onNextFunction: "tour_directscan_choosedevice_next", prevStepIndex: 0, nextStepIndex: 4);

            script += GetTourStep(content: Properties.Resources.tour_directscan_playstop, element: "#__dsInactiveCaptureControls",
                placement: "left", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_directscan_playstop_show");

            script += GetTourStep(content: Properties.Resources.tour_directscan_hover, element: "#__output",
                placement: "left", reflex: false, orphan: false, durationInMS: null,
                onNextFunction: "tour_directscan_hover_next");

            script += GetTourStep(content: Properties.Resources.tour_directscan_finish, element: "#button_captureSubmit",
                placement: "top", reflex: true, orphan: false, durationInMS: 3000,
                onShowFunction: "tour_directscan_finish_show", onShownFunction: "tour_directscan_finish_shown");

            script += GetTourInitAndStart();

            return script;
        }

        /// <summary>
        /// Five steps: an orphan intro tied to no element, then doc type choice, fields, the file
        /// chooser and the upload button.
        /// </summary>
        public static string GetElectronicTourScriptContent()
        {
            string script = GetTour("tour_electronic", "tour_electronic_end", "tour_electronic_start");

            script += GetTourStep(content: Properties.Resources.tour_electronic_intro, orphan: true);

            // This step shares its element and callbacks with the forms tour's doc type step, so
            // both tours depend on the same page functions.
            script += GetTourStep(content: Properties.Resources.tour_capture_choosecatalogdoctype, element: "#catalogDocType_tourbox",
                placement: "bottom", reflex: false, orphan: false, durationInMS: null,
                onShowFunction: "tour_capture_choosecatalogdoctype_show",
                onPrevFunction: "tour_capture_choosecatalogdoctype_prev",
                onNextFunction: "tour_capture_choosecatalogdoctype_next");

            script += GetTourStep(content: Properties.Resources.tour_capture_fields, element: "#docProp_Content",
                placement: "top", reflex: false, orphan: false, durationInMS: null,
                onShowFunction: "tour_capture_fields_show");

            script += GetTourStep(content: Properties.Resources.tour_electronic_choosefile, element: "#__upload_ChooseFileContainer",
                placement: "top", reflex: false, orphan: false, durationInMS: null,
                onShowFunction: "tour_electronic_choosefile_show");

            script += GetTourStep(content: Properties.Resources.tour_electronic_upload, element: "#button_upload",
                placement: "top", reflex: true, orphan: false, durationInMS: 3000,
                onShowFunction: "tour_electronic_upload_show", onShownFunction: "tour_electronic_upload_shown");

            script += GetTourInitAndStart();

            return script;
        }

        /// <summary>
        /// Indices are 0 intro, 1 doc type, 2 form choice, 3 fields, 4 submit, 5 preview, 6 legacy
        /// completion and 7 new-form completion. Explicit prev/next values route between two
        /// branches instead of following plain sequence.
        /// </summary>
        public static string GetFormTourScriptContent()
        {
            string script = GetTour("tour_form", "tour_form_end", "tour_form_start");

            script += GetTourStep(content: Properties.Resources.tour_form_intro, orphan: true);

            script += GetTourStep(content: Properties.Resources.tour_form_catalogdoctype, element: "#catalogDocType_tourbox",
                placement: "bottom", reflex: false, orphan: false, durationInMS: null,
                onShowFunction: "tour_capture_choosecatalogdoctype_show",
                onPrevFunction: "tour_capture_choosecatalogdoctype_prev",
                onNextFunction: "tour_capture_choosecatalogdoctype_next");

            script += GetTourStep(content: Properties.Resources.tour_form_chooseform, element: "#odcb_captureForm_tourbox",
                placement: "bottom", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_capture_chooseform_show",
                onPrevFunction: "tour_capture_chooseform_prev",
                onNextFunction: "tour_capture_chooseform_next");

            script += GetTourStep(content: Properties.Resources.tour_form_fields, element: "#docProp_Content",
                placement: "top", reflex: false, orphan: false, durationInMS: null,
                onShowFunction: "tour_capture_fields_show",
                onNextFunction: "tour_form_fields_next");

            // From submit (4), next jumps to 6, the legacy completion step, skipping preview at 5.
            script += GetTourStep(content: Properties.Resources.tour_form_go, element: "#button_captureSubmit",
                placement: "top", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_capture_captureSubmit_show", nextStepIndex: 6);

            // Preview (5) steps back to fields at 3 and forward to the new-form completion at 7,
            // skipping steps 4 and 6.
            script += GetTourStep(content: Properties.Resources.tour_form_preview, element: "#button_preview",
                placement: "top", reflex: true, orphan: false, durationInMS: null,
                onShowFunction: "tour_form_preview_show", prevStepIndex: 3, nextStepIndex: 7);

            // nextStepIndex null leaves next out of the emitted step, and element null with orphan
            // true leaves it unattached; back leads to submit at 4.
            script += GetTourStep(content: Properties.Resources.tour_legacyform_complete, element: null,
                placement: null, reflex: false, orphan: true, durationInMS: 5000,
                onShownFunction: "tour_form_legacycomplete_shown", onNextFunction: "tour_form_legacycomplete_next",
                prevStepIndex: 4, nextStepIndex: null);

            script += GetTourStep(content: Properties.Resources.tour_newform_complete, element: null,
                placement: null, reflex: false, orphan: true, durationInMS: 5000,
                onShownFunction: "tour_form_newformcomplete_shown", onNextFunction: null,
                prevStepIndex: 5, nextStepIndex: null);

            script += GetTourInitAndStart();

            return script;
        }

        public static string GetPowerSearchTourScriptContent()
        {
            // No start or end callbacks are given, so the tour object gets no onStart or onEnd.
            string script = GetTour("tour_powersearch");

            script += GetTourStep(content: Properties.Resources.tour_powersearch_fulltext, element: "#_fts",
                placement: "bottom", reflex: false, orphan: false, durationInMS: null);

            script += GetTourStep(content: Properties.Resources.tour_powersearch_catalogdoctype, element: "#__catalogs_groupheader",
                placement: "right", reflex: false, orphan: true, durationInMS: null);

            // No element or placement is emitted for this step, only content, orphan and reflex.
            script += GetTourStep(content: Properties.Resources.tour_powersearch_fields, element: null,
                placement: null, reflex: false, orphan: true, durationInMS: null);

            script += GetTourStep(content: Properties.Resources.tour_powersearch_go, element: "#button_GO",
                placement: "top", reflex: false, orphan: true, durationInMS: 3000,
                onShowFunction: "tour_powersearch_go_show", onShownFunction: "tour_powersearch_go_shown");

            script += GetTourInitAndStart();

            return script;
        }

        public static string GetFolderBrowserTourScriptContent()
        {
            string script = GetTour("tour_folderbrowser");

            script += GetTourStep(content: Properties.Resources.tour_folderbrowser_foldersdocuments,
                orphan: true);

            script += GetTourStep(content: Properties.Resources.tour_folderbrowser_segments,
                element: "#__toolbar", placement: "bottom", reflex: false, orphan: true, durationInMS: 3500,
                onShownFunction: "tour_folderbrowsersegments_shown");

            script += GetTourInitAndStart();

            return script;
        }

        /// <summary>
        /// Returns the opening of the script: var tour = new Tour({...}); with the shared options,
        /// the tour name set to localStorageId, and storage in window.localStorage.
        /// </summary>
        private static string GetTour(string localStorageId, string tourEndFunction = null, string tourStartFunction = null)
        {
            // In string.Format, doubled braces come out as single ones, and in the verbatim
            // literal a doubled double quote yields one; the backslashes continue the JavaScript
            // single-quoted template across lines. The End and Back buttons sit inside HTML
            // comments, so only Next is rendered, though {1} and {2} are still filled in. The
            // literal stops after the template property's trailing comma so that callbacks can
            // follow.
            string tour = string.Format(@"
var tour = new Tour({{
    name: '{0}',
    container: 'body',
    autoscroll: false,
    smartPlacement: true,
    keyboard: true,
    storage: window.localStorage,
    debug: false,
    backdrop: true,
    delay: 250,
    backdropContainer: 'body',
    backdropPadding: 0,
    redirect: true,
    orphan: false,
    duration: false,
    template: '\
    <div class=""popover tour"">\
        <div class=""arrow""></div>\
        <!--<h3 class=""popover-title""></h3>-->\
        <div class=""popover-content""></div>\
        <div class=""popover-navigation"">\
            <!--<button class=""btn btn-default"" data-role=""end"">{1}</button>-->\
            <!--<button class=""btn btn-default"" data-role=""prev"">{2}</button>-->\
            <button class=""btn btn-default"" data-role=""next"">{3}</button>\
        </div>\
    </div>\
    ',
", localStorageId,
    Properties.Resources.button_ENDTOUR,
    Properties.Resources.button_BACK,
    Properties.Resources.button_NEXT);

            if (!string.IsNullOrEmpty(tourStartFunction))
            {
                // For example, tourStartFunction tour_general_start adds the line onStart:
                // tour_general_start, which refers to the function by name.
                tour += $"onStart: {tourStartFunction},\r\n";
            }

            if (!string.IsNullOrEmpty(tourEndFunction))
            {
                tour += $"onEnd: {tourEndFunction},\r\n";
            }

            // Closes the options object and the constructor call; steps are added after this.
            tour += "});";

            return tour;
        }

        /// <summary>
        /// Same options as GetTour, but the End, Back and Next buttons are all live in the
        /// template, there are no callback parameters, and the object is closed inside the format
        /// string itself.
        /// </summary>
        private static string GetTourActionBox(string localStorageId)
        {
            string tour = string.Format(@"
var tour = new Tour({{
    name: '{0}',
    container: 'body',
    autoscroll: false,
    smartPlacement: true,
    keyboard: true,
    storage: window.localStorage,
    debug: false,
    backdrop: true,
    delay: 250,
    backdropContainer: 'body',
    backdropPadding: 0,
    redirect: true,
    orphan: false,
    duration: false,
    template: '\
    <div class=""popover tour"">\
        <div class=""arrow""></div>\
        <!--<h3 class=""popover-title""></h3>-->\
        <div class=""popover-content""></div>\
        <div class=""popover-navigation"">\
            <button class=""btn btn-default"" data-role=""end"">{1}</button>\
            <button class=""btn btn-default"" data-role=""prev"">{2}</button>\
            <button class=""btn btn-default"" data-role=""next"">{3}</button>\
        </div>\
    </div>\
    ',
}});", localStorageId,
                    Properties.Resources.button_ENDTOUR,
                    Properties.Resources.button_BACK,
                    Properties.Resources.button_NEXT);

            return tour;
        }


        /// <summary>
        /// When DisableFirstRunGuidedTour is set in a new UserSettings, nothing is appended, so the
        /// tour is defined with its steps but never initialised or started.
        /// </summary>
        private static string GetTourInitAndStart()
        {
            var ucs = new UserSettings();

            return ucs.DisableFirstRunGuidedTour ? "" : $"tour.init(); tour.start();";
        }

        /// <summary>
        /// Returns a call to a page-side tour_restart function, or an empty string under the same
        /// setting.
        /// </summary>
        public static string GetTourRestart()
        {
            var ucs = new UserSettings();

            return ucs.DisableFirstRunGuidedTour ? "" : $"tour_restart();";
        }

        /// <summary>
        /// Emits one tour.addStep({...}); call. Booleans are lowercased because bool.ToString gives
        /// True/False, which JavaScript would not read as literals. Each emitted property ends in a
        /// comma except next, which is always last. For example, GetTourStep("Hi", orphan: true)
        /// yields tour.addStep({content: "Hi",orphan: true,reflex: false,});.
        /// </summary>
        private static string GetTourStep(string content, string element = null, string placement = null,
            bool reflex = false, bool orphan = false, int? durationInMS = null, string onShowFunction = null,
            string onShownFunction = null, string onPrevFunction = null, string onNextFunction = null,
            int? prevStepIndex = null, int? nextStepIndex = null)
        {
            string step = @"tour.addStep({";

            // content is placed between double quotes as given, so any double quote or line break
            // in it must already be escaped for JavaScript, as in the download link step.
            step += $"content: \"{content}\",";

            if (!string.IsNullOrEmpty(element)) step += $"element: \"{element}\",";

            step += $"orphan: {orphan.ToString().ToLowerInvariant()},";

            if (!string.IsNullOrEmpty(placement)) step += $"placement: \"{placement}\",";

            step += $"reflex: {reflex.ToString().ToLowerInvariant()},";

            // durationInMS is written as a bare number of milliseconds; 3000 gives duration:
            // 3000,.
            if (durationInMS.HasValue) step += $"duration: {durationInMS.Value.ToString()},";

            if (!string.IsNullOrEmpty(onShowFunction)) step += $"onShow: {onShowFunction},";

            if (!string.IsNullOrEmpty(onShownFunction)) step += $"onShown: {onShownFunction},";

            if (!string.IsNullOrEmpty(onPrevFunction)) step += $"onPrev: {onPrevFunction},";

            if (!string.IsNullOrEmpty(onNextFunction)) step += $"onNext: {onNextFunction},";

            // Null indices are left out entirely, and any int, including -1, is written as is.
            if (prevStepIndex.HasValue) step += $"prev: {prevStepIndex.Value},";

            if (nextStepIndex.HasValue) step += $"next: {nextStepIndex.Value}";

            step += "});";

            return step;
        }
    }
}
