/*
 * Builds the editable field controls for the capture page from a packet template, either for the
 * header or for line items. CreateAndReturnCommonDocTypeFieldControls resolves the template and
 * gathers the key field and the common fields of the chosen kind into DocTypeFieldControl entries.
 * It then passes them to CreateAndReturnUpdatableDocTypeFieldControls, which drops hidden fields
 * and asks CreateAndReturnUpdatableDocFieldControl to build each control. Initial values come from
 * an auto-increment sequence, quick-link values, or prior values kept in the session. The methods
 * share _session, _formData and the lookup flags _atLeastOneKeyFieldIsShowing (set here) and
 * _quickLinksExistForSettingAtLeastOneFieldValue (only read here).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using static Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentProperties;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Services;
using Dravobex.NetExt;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable 108 //Override doesn't have the new text, hides base class inherited setting???

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        #region 
        /// <summary>
        /// Returns the DocTypeFieldControlCollection for a doctype.
        /// </summary>
        private FieldValuesControlCollection CreateAndReturnCommonDocTypeFieldControls(
            Guid currentDocTypeId,
            Dictionary<string, string> quickLinkFields,
            DocPropsSettings docPropSettings,
            CaptureUISettings captureUiSettings,
            bool resetValues,
            Guid? packetTemplateId,
            DocumentPropertiesHelper.TypeOfField typeOfField,
            out Dictionary<string, DocTypeField> docTypeFieldsByName)
        {
            // Maps each field name to its DocTypeField for the caller; when two fields share a
            // name, the first one added is kept.
            docTypeFieldsByName = new Dictionary<string, DocTypeField>();

            ControlCollection docTypeFieldControlCollection = new ControlCollection(new Control());

            //Only capture statements use a template, so only capture statements will get their packetTemplateId resolved.
            Guid? capStmtPacketTemplateId = GetCurrentPacketTemplateId();
            // A template id from GetCurrentPacketTemplateId takes precedence, so the caller's
            // packetTemplateId is only a fallback.
            if (capStmtPacketTemplateId != null) packetTemplateId = capStmtPacketTemplateId;

            // With neither source giving an id there is no template to read fields from, so
            // building stops here.
            if (packetTemplateId == null) // new header or line items with no template so throw an error
                throw new MissingFieldException(Resources.exception_CannotDeterminePacketTemplate);

            PacketTemplate template = new PacketTemplate();
            // LoadByPrimaryKey returning false means no template row matched, and the error
            // message carries the id that failed.
            if (!template.LoadByPrimaryKey(packetTemplateId.Value))
                throw new Exception(string.Format(Resources.exception_CannotLoadPacketTemplateFormat, packetTemplateId.Value));

            Guid? fieldToLoadFirst = template.PrimaryDocTypeId;

            // LineItems and NewLineItem both mean line-item mode; every other TypeOfField builds
            // header fields.
            bool isForLineItem = (typeOfField == DocumentPropertiesHelper.TypeOfField.LineItems
                || typeOfField == DocumentPropertiesHelper.TypeOfField.NewLineItem);

            IList<DocTypeField> commonFields = template.GetCommonCaptureFields();
            List<DocTypeFieldControl> dtfcCollection = new List<DocTypeFieldControl>();

            // The key field is added only in header mode, and before the loop, so it is always
            // first in the list.
            if (!isForLineItem)
            {
                // There is only ever one Key Doc Type Field per Packet Template so that's what we are getting in this block.
                var keyDocTypeField = template.UpToDocTypeFieldByKeyDocTypeFieldId;
                var keyFieldControl = new DocTypeFieldControl
                {
                    DocTypeField = keyDocTypeField,
                    ControlId = DocumentPropertiesHelper.GetDocTypeFieldControlId(keyDocTypeField.Id.Value)
                };

                keyFieldControl.LabelText = keyDocTypeField.DisplayName; // Initial value.


                // ShowField is set only for template fields that are not auto-capture dates; any
                // other field keeps its default ShowField, and the next method builds a control
                // only when ShowField is true.
                if (keyFieldControl.DocTypeField.TemplateField.Value)
                {
                    if (!keyDocTypeField.AutoCaptureDate.Value)
                    {
                        keyFieldControl.ShowField = true;
                    }
                }

                // The guard stops Dictionary.Add from throwing on a repeated name.
                if (!docTypeFieldsByName.ContainsKey(keyDocTypeField.Name))
                {
                    docTypeFieldsByName.Add(keyDocTypeField.Name, keyDocTypeField);
                }

                dtfcCollection.Add(keyFieldControl);
            }

            // The placeholder is used only in line-item control ids below; in header mode it is
            // computed but not used.
            string lineItemNumIdSuffixPlaceholder = DocumentPropertiesHelper.GetLineItemNumberIdSuffixPlaceholder(isForLineItem);

            // It's not a key field
            foreach (var field in commonFields.Where(field => field.IsLineItem == isForLineItem))
            {
                // The loop covers only common fields whose IsLineItem matches the mode, and it
                // skips the key field so that field is never added twice in header mode.
                if (field.Id.Value != template.KeyDocTypeFieldId.Value)
                {
                    // Header ids are built from the field id alone, while line-item ids also carry
                    // the placeholder suffix.
                    var fieldControl = new DocTypeFieldControl
                    {
                        DocTypeField = field,
                        ControlId = (!isForLineItem)
                            ? DocumentPropertiesHelper.GetDocTypeFieldControlId(field.Id.Value)
                            : DocumentPropertiesHelper.GetDocTypeFieldControlId(field.Id.Value,
                            isForLineItem: true,
                            lineItemNumberSuffix: lineItemNumIdSuffixPlaceholder)
                    };

                    fieldControl.LabelText = field.DisplayName; // Initial value.

                    //Always look for new dependent field choices for template fields
                    //Why?  Data can be dumped to a queue before the template fields have been loaded and the dependent fields won't be on the confirm page
                    if (fieldControl.DocTypeField.TemplateField.Value)
                    {
                        if (!field.AutoCaptureDate.Value)
                        {
                            fieldControl.ShowField = true;
                        }
                    }

                    if (!docTypeFieldsByName.ContainsKey(field.Name))
                    {
                        docTypeFieldsByName.Add(field.Name, field);
                    }

                    dtfcCollection.Add(fieldControl);
                }
            }

            // Line items start at row 0 and the header uses -1; the index matters only when the
            // type is LineItems, because NewLineItem passes a null row instead.
            int lineItemIndex = (isForLineItem) ? 0 : -1;

            // Passing null for both means the form-preview key handlers in
            // CreateAndReturnUpdatableDocFieldControl never apply on this path.
            CaptureType? type = null;
            Guid? selectedCaptureFormId = null;
            docTypeFieldControlCollection = CreateAndReturnUpdatableDocTypeFieldControls(typeOfField, lineItemIndex,
                currentDocTypeId, dtfcCollection, quickLinkFields, docPropSettings, captureUiSettings, resetValues, type,
                selectedCaptureFormId);

            FieldValuesControlCollection allFieldsCC = new FieldValuesControlCollection();

            if (isForLineItem)
            {
                allFieldsCC.Add((LineItemsFieldControlCollection)docTypeFieldControlCollection);
            }
            else
            {
                allFieldsCC.Add((RegularFieldControlCollection)docTypeFieldControlCollection);
            }

            return allFieldsCC;
        }

        /// <summary>
        /// Builds the visible controls in list order: it loads the lookup key ids, resolves the
        /// prior values, converts entries to line-item form when needed, filters them, then builds
        /// each one.
        /// </summary>
        private ControlCollection CreateAndReturnUpdatableDocTypeFieldControls(
            DocumentPropertiesHelper.TypeOfField typeOfField,
            int lineItemIndex,
            Guid currentDocTypeId,
            List<DocTypeFieldControl> dtfcCollection,
            Dictionary<string, string> quickLinkFields,
            DocPropsSettings docPropSettings,
            CaptureUISettings captureUiSettings,
            bool resetValues,
            CaptureType? captureType = null,
            Guid? selectedCaptureFormId = null)
        {
            var docTypeFieldControlCollection = new ControlCollection(new Control());
            // Ids of fields that feed ODBC lookups; together with the packet-lookup key ids they
            // decide which controls are marked as key fields.
            List<Guid> odbcInputFields = DocumentPropertiesHelper.GetOdbcLookupsDocTypeFieldIds(currentDocTypeId);
            // The new collection is passed in too, so this helper works on the same collection
            // that is returned.
            List<Guid> packetTemplateKeyFieldIds = DocumentPropertiesHelper.HandlePacketLookupsReturnKeyFieldIds(
                currentDocTypeId, _currentUser.Id.Value, typeOfField, docTypeFieldControlCollection);

            var priorValues = new Dictionary<string, object>();

            // When resetValues is true the session entry is removed, so later calls also start
            // without prior values; otherwise the stored dictionary is used as-is.
            if (_session[session_PriorValues] != null)
            {
                if (resetValues)
                {
                    _session.Remove(session_PriorValues);
                }
                else
                {
                    priorValues = _session[session_PriorValues] as Dictionary<string, object>;
                }
            }

            bool isForLineItem = typeOfField == DocumentPropertiesHelper.TypeOfField.LineItems
                                 || typeOfField == DocumentPropertiesHelper.TypeOfField.NewLineItem;

            // Create a dummy collection and populate with actual dtf objects
            List<DocTypeFieldControlBase> dummyDtfDtfCollection;
            // For NewLineItem, ToLineItem gets a null row; for LineItems it gets lineItemIndex,
            // which is 0 when called from the common-fields path.
            if (isForLineItem)
            {
                dummyDtfDtfCollection =
                    new List<DocTypeFieldControlBase>(
                        dtfcCollection.Select(
                            dtfc => dtfc.ToLineItem((typeOfField == DocumentPropertiesHelper.TypeOfField.NewLineItem)
                                ? new int?()
                                : lineItemIndex)));
            }
            else
            {
                dummyDtfDtfCollection = new List<DocTypeFieldControlBase>(dtfcCollection);
            }

            // Entries with ShowField false are skipped entirely, so no control is created for
            // them.
            foreach (var dtfc in dummyDtfDtfCollection)
            {
                if (dtfc.ShowField)
                {
                    bool showTheField = true;
                    // Do not show DEX1 & DEX2 if their Format is a Date
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name ==
                        CultureInfo.CreateSpecificCulture(Language.ES.ToCultureString()).Name &&
                        dtfc.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                    {
                        if (dtfc.DocTypeField.Format ==
                                "FormLongDateEncoded" ||
                            dtfc.DocTypeField.Format == "FormDateEncoded" ||
                            dtfc.DocTypeField.Format ==
                                "FormShortDateEncoded" ||
                            dtfc.DocTypeField.Format == "LongDateEncoded" ||
                            dtfc.DocTypeField.Format == "DateEncoded" ||
                            dtfc.DocTypeField.Format ==
                                "ShortDateEncoded" ||
                            dtfc.DocTypeField.Format == "LongDate" ||
                            dtfc.DocTypeField.Format == "Date")
                        {
                            showTheField = false;
                        }
                    }

                    if (showTheField)
                    {
                        var control = CreateAndReturnUpdatableDocFieldControl(dtfc, quickLinkFields, priorValues, odbcInputFields,
                            packetTemplateKeyFieldIds, docPropSettings, captureUiSettings, captureType,
                            selectedCaptureFormId);
                        // A null control is left out, not added as an empty slot.
                        if (control != null)
                        {
                            docTypeFieldControlCollection.Add(control);
                        }
                    }
                }
            }

            return docTypeFieldControlCollection;
        }
        /// <summary>
        /// Builds one field control: it works out the label, the lookup and change scripts and the
        /// dependent-choice trigger values, creates the control, and then seeds its value.
        /// </summary>
        private Control CreateAndReturnUpdatableDocFieldControl(DocTypeFieldControlBase dtfc,
            Dictionary<string, string> quickLinkFields,
            Dictionary<string, object> priorValues,
            List<Guid> odbcInputFields,
            List<Guid> packetTemplateKeyFieldIds,
            DocPropsSettings docPropSettings,
            CaptureUISettings captureUiSettings,
            CaptureType? captureType = null, Guid? selectedCaptureFormId = null)
        {
            string controlLabelText = dtfc.LabelText;
            string eventsForLookup = null;

            // A field counts as a key field when either lookup list has its id. Its label gets a
            // clickable indicator that calls performLookup, Enter in the field runs the lookup,
            // and the shared flag records that a key field is showing. Appending to a null string
            // yields the script alone.
            if (odbcInputFields.Contains(dtfc.DocTypeField.Id.Value) || packetTemplateKeyFieldIds.Contains(dtfc.DocTypeField.Id.Value))
            {
                controlLabelText += " <span class=\"keyFieldIndicator\" onclick=\"performLookup();\">" + Resources.docprop_KeyField + "</span>";
                _atLeastOneKeyFieldIsShowing = true;
                eventsForLookup += "if (event.keyCode == 13) performLookup();";
            }

            // Storing fieldOps on DocTypeField.Control makes the value assignments further down go
            // through this same operations object.
            var fieldOps = new DocTypeField.DocTypeFieldControlOperations(
                 dtfc.DocTypeField, dtfc.ControlId, controlLabelText, true, false, _formData);
            dtfc.DocTypeField.Control = fieldOps;

            string eventsForOnChange = null;
            // Only fields that other fields' choices depend on post back on change. For ControlId
            // "f1" the query string is "__eventInitiatorControlId=f1", and ids with the line-item
            // suffix add "&__lineItemFieldsOnly=true".
            if (dtfc.DocTypeField.GetCountOfFieldsDependentOnFieldChoices() > 0)
            {
                string qsForControlUpdate = $"__eventInitiatorControlId={dtfc.ControlId}";
                if (dtfc.ControlId.Contains(DocumentPropertiesHelper._dtfIdLineItemSuffix)) qsForControlUpdate += "&__lineItemFieldsOnly=true";
                eventsForOnChange = $"md_ajax_getContentForCaptureContentUpdate('fieldvaluechange', '{qsForControlUpdate}');";
            }

            string dependentFieldDependsOnTriggerValue = null;
            string dependentFieldDependsOnTriggerValueParentLevel = null;
            // Trigger values are looked up only for entry-list fields whose choices depend on
            // another field; in every other case both stay null.
            if (dtfc.DocTypeField.UseEntryList.Value)
            {
                if (dtfc.DocTypeField.FieldChoicesDependOnDocTypeFieldId.HasValue)
                {
                    DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromPriorValues(dtfc.DocTypeField, priorValues,
                        out dependentFieldDependsOnTriggerValueParentLevel, out dependentFieldDependsOnTriggerValue);
                }
            }

            // Form-preview handlers are added only for Form capture with a selected form that
            // loads and is not legacy. For a key field with both settings on, eventsForLookup ends
            // up holding the Enter lookup, the submit-button hide, a Tab (9) preview and an Enter
            // (13) preview, in that order.
            if (captureType != null
                && captureType.Value == CaptureType.Form
                && selectedCaptureFormId != null)
            {
                var form = new DocTypeCaptureForm();
                if (form.LoadByPrimaryKey(selectedCaptureFormId.Value))
                {
                    if (!form.IsLegacy.Value)
                    {
                        eventsForLookup += "ccweb_hideControl('button_captureSubmit');";

                        if (captureUiSettings.CaptureUIUpdateFormPreviewOnFieldTab)
                        {
                            eventsForLookup +=
                                "if (event.keyCode == 9) capture_form_previewSubmit();";
                        }
                        if (captureUiSettings.CaptureUIUpdateFormPreviewOnFieldEnter)
                        {
                            eventsForLookup +=
                                "if (event.keyCode == 13) capture_form_previewSubmit();";
                        }
                    }
                }
            }

            // The control is created before any value is set, and the values below are then
            // written through dtfc.DocTypeField.Control.
            Control fieldControl = fieldOps.GetControl((this._localView.GetPage()), true, dependentFieldDependsOnTriggerValueParentLevel, dependentFieldDependsOnTriggerValue, eventsForOnChange, eventsForLookup, null, null);

            // See if this field has an active auto-increment sequence
            if (((esDocTypeField)dtfc.DocTypeField).AutoIncrement.Value)
            {
                dtfc.DocTypeField.Control.ValueAsDecimal =
                    DocumentPropertiesHelper.GetSavedOrNewAutoIncrementValue(dtfc.DocTypeField, _session);
            }
            else
            {
                // If not auto-increment then set value from Quicklink if coming through that way
                if (quickLinkFields != null &&
                    quickLinkFields.ContainsKey(dtfc.DocTypeField.Name.ToLowerInvariant()))
                {
                    dtfc.DocTypeField.Control.Value = quickLinkFields[dtfc.DocTypeField.Name.ToLowerInvariant()];
                }
                else if (!_quickLinksExistForSettingAtLeastOneFieldValue &&
                         priorValues.ContainsKey(dtfc.DocTypeField.Name.ToLowerInvariant()) &&
                         priorValues[dtfc.DocTypeField.Name.ToLowerInvariant()] is string)
                {
                    dtfc.DocTypeField.Control.Value =
                        priorValues[dtfc.DocTypeField.Name.ToLowerInvariant()] as string;
                }
            }

            // The returned control is the one GetControl built, and its value was set through
            // fieldOps after it was created.
            return fieldControl;
        }
        #endregion
    }
}

#pragma warning restore 108
