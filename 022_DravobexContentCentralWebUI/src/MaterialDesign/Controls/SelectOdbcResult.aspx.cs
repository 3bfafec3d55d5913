/*
 * Shows the user the candidate results of an external field lookup and lets them pick one by
 * clicking a table row. All the work happens in the presenter constructor. It reads the lookup
 * result, the per-field setter and clearer scripts and the name of the continuation client method
 * from session state. It then chooses either the header-level candidates or the next line item row
 * that still needs a choice. Already-determined values are emitted as script elements, and each
 * candidate row gets an onclick script built by GetSetControlValueScript. The finished markup goes
 * into the view's action box, and nothing is rendered when session data or candidate rows are
 * missing.
 */
#region Using Directives

using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

#endregion

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    #region public class SelectOdbcResultPresenter : LocalUserControlMaterialDesignPresenter

    /// <summary>
    /// Presenter for the SelectOdbcResult view.
    /// </summary>
	public class SelectOdbcResultPresenter : LocalUserControlMaterialDesignPresenter
    {
        #region SelectOdbcResultPresenter constructor

        /// <summary>
        /// SelectOdbcResultPresenter constructor.
        /// </summary>
        /// <param name="view">The view to be associated with this presenter.</param>
        /// <param name="formData">The NameValueCollection representing the request form data</param>
        /// <param name="isAjax">True if request is asynchronous</param>
        public SelectOdbcResultPresenter(SelectOdbcResultView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            // Kept in its own typed field because the base presenter is given the view only as its
            // base type, and this code needs GetSessionState and AddContentToActionBoxBody.
            _localView = view;

            var session = _localView.GetSessionState();
            if (session == null) { return; }

            var lookupResult = session[WebSessionKeys.WebSession_MultiOdbcResults_LookupResult] as DocTypeFieldExternalLookupCollection.LookupResult;
            if (lookupResult == null) { return; }

            var valueSetters = session[WebSessionKeys.WebSession_MultiOdbcResultValueSetters_FieldValueSetterDict] as Dictionary<Guid, FieldValueSetter>;
            var valueClearers = session[WebSessionKeys.WebSession_MultiOdbcResultValueClearers_GuidStringDict] as Dictionary<Guid, string>;
            var continueClientScriptMethodName = session[WebSessionKeys.WebSession_MultiOdbcResults_ContinueMultiPassLookupClientMethodName] as string;

            var determinedValues = lookupResult.DeterminedValues;
            var determinedLineItemValues = lookupResult.DeterminedLineItemValues;
            var possibleValues = lookupResult.PossibleValuesNeedingUserIntervention;
            var possibleLineItemValues = lookupResult.PossibleLineItemValuesNeedingUserIntervention;
            var lineItemRowPassIndex = lookupResult.IndexOfNextLineItemRowInMultiLookupProcess;

            // Returns without rendering when neither header nor line item candidates exist but
            // setters were stored.
            if (possibleValues == null && possibleLineItemValues == null && valueSetters != null) { return; } // Something is very wrong.

            bool singlePass = false;
            int indexOfNextUserInterventionLineItemRow = -1;
            int? nextLineItemRowPassIndex = null;
            // Header values come first, then one dictionary per line item row, and each becomes
            // its own script element further down.
            List<Dictionary<Guid, string>> determinedValuesList = new List<Dictionary<Guid, string>>();
            if (determinedValues != null) { determinedValuesList.Add(determinedValues); }
            if (determinedLineItemValues != null) { determinedValuesList.AddRange(determinedLineItemValues); }
            
            // Header-level candidates take priority, and line item candidates are considered only
            // when there are none or the array is empty.
            var rowsToShow = (possibleValues != null && possibleValues.Length > 0) ? possibleValues : null;

            if (rowsToShow == null) // We'll be updating a line item
            {
                // Here singlePass means line item mode: setters are then limited to one row index,
                // and header cells get a row number prefix.
                singlePass = true;
                int totalLineItemRowCount;
                Dictionary<Guid, string>[] lineItemRowsWithUserIntervention;
                if (lineItemRowPassIndex.HasValue) { indexOfNextUserInterventionLineItemRow = lineItemRowPassIndex.Value; }
                else { indexOfNextUserInterventionLineItemRow = 0; }
                totalLineItemRowCount = possibleLineItemValues.Length;
                lineItemRowsWithUserIntervention = null;
                // Scans forward from the stored pass index for the first row with candidates.
                // Example: with 3 rows and a start index of 1, where row 1 is empty and row 2 is
                // not, row 2 is shown; 2 >= 2, so the next index is null. Had row 1 been
                // non-empty, the next index would be 2. If no row qualifies, rowsToShow stays null
                // and the next index stays null.
                for (; indexOfNextUserInterventionLineItemRow <= totalLineItemRowCount - 1; indexOfNextUserInterventionLineItemRow++)
                {
                    var lineItemRow = possibleLineItemValues[indexOfNextUserInterventionLineItemRow];
                    if (lineItemRow != null && lineItemRow.Length > 0)
                    {
                        lineItemRowsWithUserIntervention = possibleLineItemValues[indexOfNextUserInterventionLineItemRow];
                        if (indexOfNextUserInterventionLineItemRow >= totalLineItemRowCount - 1) { nextLineItemRowPassIndex = null; }
                        else { nextLineItemRowPassIndex = indexOfNextUserInterventionLineItemRow + 1; }
                        break;
                    }
                }
                rowsToShow = lineItemRowsWithUserIntervention;
            }
            lookupResult.IndexOfNextLineItemRowInMultiLookupProcess = nextLineItemRowPassIndex;
			
            if (rowsToShow == null) { return; }
            var sb = new StringBuilder();
            using (var htw = new HtmlTextWriter(new StringWriter(sb)))
            {
                int? lineItemRowIndex;
                // A null index makes GetSetControlValueScript apply line item setters to every row
                // in the form.
                if (singlePass) { lineItemRowIndex = indexOfNextUserInterventionLineItemRow; }
                else { lineItemRowIndex = null; }
                var determinedValuesCount = determinedValuesList.Count;
                if (determinedValuesCount > 0)
                {
                    // Each non-empty dictionary becomes a separate script element that is placed
                    // ahead of the table. Its setter calls are concatenated starting from null,
                    // which string concatenation treats as empty.
                    for (int i = 0; i < determinedValuesCount; i++)
                    {
                        var determinedValuesDictionary = determinedValuesList[i];
                        if (determinedValuesDictionary.Count > 0)
                        {
                            string inlineLineClientScript = null;
                            foreach (var keyValuePair in determinedValuesDictionary)
                            {
                                inlineLineClientScript += GetSetControlValueScript(valueSetters, keyValuePair.Key, keyValuePair.Value, lineItemRowIndex);
                            }
                            htw.Write(HtmlHelper.GetScriptElementAsString(inlineLineClientScript, null));
                        }
                    }
                }

                htw.AddAttribute("cellspacing", "0");
                htw.AddAttribute("cellpadding", "0");
                htw.RenderBeginTag(HtmlTextWriterTag.Table);
                bool firstRow = true;
                foreach (var row in rowsToShow)
                {
                    try
                    {
                        // The header row is built only from the first row's keys, which are
                        // DocTypeField ids. A field that fails to load still gets an empty cell,
                        // so the columns stay aligned.
                        if (firstRow)
                        {
                            firstRow = false;
                            htw.AddAttribute("class", "resultHeader");
                            htw.RenderBeginTag(HtmlTextWriterTag.Tr);
                            foreach (var fieldId in row)
                            {
                                htw.AddAttribute("class", "resultCell");
                                htw.RenderBeginTag(HtmlTextWriterTag.Td);
                                DocTypeField field = new DocTypeField();
                                if (field.LoadByPrimaryKey(fieldId.Key))
                                {
                                    // Converts the zero-based index to one-based, so index 2 is
                                    // shown as line item 3.
                                    if (singlePass) { htw.Write(string.Format(Properties.Resources.selectOdbcResult_LineItemNumberFormat, (indexOfNextUserInterventionLineItemRow + 1).ToString())); } // Prefix the field names with the 1 based line item index number.
                                    htw.WriteEncodedText(field.Name);
                                }
                                htw.RenderEndTag();
                            }
                            htw.RenderEndTag();
                        }
                    }
                    catch { }
                    htw.AddAttribute("class", "resultRow");
                    string onclick = string.Empty;
                    //Set some field values with the new data
                    foreach (var kvp in row)
                    {
                        // Only fields with a registered setter take part. An empty value runs that
                        // field's clearer script if one exists, and any other value runs a setter
                        // script.
                        if (valueSetters.ContainsKey(kvp.Key))
                        {
                            if (string.IsNullOrEmpty(kvp.Value))
                            {
                                if (valueClearers.ContainsKey(kvp.Key))
                                {
                                    onclick += valueClearers[kvp.Key];
                                }
                            }
                            else
                            {
                                onclick += GetSetControlValueScript(valueSetters, kvp.Key, kvp.Value, lineItemRowIndex);
                            }
                        }
                    }

                    // When no further lookup id and no further line item row are pending, a click
                    // just hides the action box. Otherwise it calls the continuation method with
                    // 'lookup' and a parameter string. That string is empty when only a line item
                    // pass remains, and otherwise carries the next lookup id as 32 hex digits
                    // (format "N").
                    if (!lookupResult.IdOfNextLookupInMultiLookupProcess.HasValue && !lookupResult.IndexOfNextLineItemRowInMultiLookupProcess.HasValue)
                    {
                        onclick += "actionbox_hide();";
                    }
                    else
                    {
                        string continueParametersString=null;
                        if (lookupResult.IdOfNextLookupInMultiLookupProcess.HasValue) { continueParametersString = "__lookupContinueMultiLookupAtId=" + lookupResult.IdOfNextLookupInMultiLookupProcess.Value.ToString("N"); }
                        onclick += continueClientScriptMethodName + "('lookup', '" + continueParametersString + "');";
                    }
                    htw.AddAttribute("onclick", onclick);
                    htw.RenderBeginTag(HtmlTextWriterTag.Tr);

                    //Now we write the rest of the rows
                    foreach (var fieldId in row)
                    {
                        htw.AddAttribute("class", "resultCell");
                        htw.RenderBeginTag(HtmlTextWriterTag.Td);
                        htw.WriteEncodedText(fieldId.Value);
                        htw.RenderEndTag();
                    }
                    htw.RenderEndTag();
                }
                htw.RenderEndTag();
                // InnerWriter is the StringWriter over sb, so this yields the table together with
                // the preceding script elements.
                _localView.AddContentToActionBoxBody(htw.InnerWriter.ToString());
            }
        }

        /// <summary>
        /// Builds the JavaScript that writes one value into a field's control(s) and then runs the
        /// clear-button script. The field id must be a key in valueSetters, because the dictionary
        /// indexer throws otherwise. The value is JavaScript-string encoded before it is placed
        /// into ValueSetterFormat. For a line item field without a row index, it covers rows 0 to
        /// the form's row count minus 1; with 3 rows that gives three setter-plus-clear pairs, and
        /// with 0 rows the loop does not run and null is returned. With a row index, only that row
        /// is set.
        /// </summary>
        private string GetSetControlValueScript(Dictionary<Guid, FieldValueSetter> valueSetters, Guid docTypeFieldId, string value, int? setOnlyOnLineItemRowWithIndex)
        {
            var valueSetter = valueSetters[docTypeFieldId];
            string returnScriptSetter = null;
            string javaScriptSetValue = HttpUtility.JavaScriptStringEncode(value);
            if (valueSetter.IsLineItemField)
            {
                int lineItemRowNumberFirstIndex = setOnlyOnLineItemRowWithIndex.HasValue ? setOnlyOnLineItemRowWithIndex.Value : 0;
                int lineItemRowNumberLastIndex = setOnlyOnLineItemRowWithIndex.HasValue ? setOnlyOnLineItemRowWithIndex.Value : DocumentPropertiesHelper.GetLineItemRowCountFromFormData(_formData) - 1;
                for (int lineItemRowIndex = lineItemRowNumberFirstIndex; lineItemRowIndex <= lineItemRowNumberLastIndex; lineItemRowIndex++)
                {
                    returnScriptSetter += string.Format(valueSetter.ValueSetterFormat, DocumentPropertiesHelper.GetDocTypeFieldControlId(docTypeFieldId, true, lineItemRowIndex), javaScriptSetValue);
                    returnScriptSetter += string.Format(DocumentPropertiesHelper._removeClearedItemAndShowClearButtonFunctionStringFormat, docTypeFieldId, DocumentProperties.GetClearFieldControlId(docTypeFieldId));
                }
            }
            else
            {
                returnScriptSetter = string.Format(valueSetter.ValueSetterFormat, DocumentPropertiesHelper.GetDocTypeFieldControlId(docTypeFieldId), javaScriptSetValue);
                returnScriptSetter += string.Format(DocumentPropertiesHelper._removeClearedItemAndShowClearButtonFunctionStringFormat, docTypeFieldId, DocumentProperties.GetClearFieldControlId(docTypeFieldId));
            }
            return returnScriptSetter;
        }
        #endregion

        private SelectOdbcResultView_I _localView { get; set; }

    }
    #endregion
}
