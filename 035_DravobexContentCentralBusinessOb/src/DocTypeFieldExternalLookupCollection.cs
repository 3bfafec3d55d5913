#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [XmlType("DocTypeFieldExternalLookupCollection")]
    public class DocTypeFieldExternalLookupCollection : esDocTypeFieldExternalLookupCollection, System.Collections.Generic.IEnumerable<DocTypeFieldExternalLookup>
    {
        private DocTypeFieldExternalLookupQuery query;

        #region "public methods"

        public override bool LoadAll()
        {
            this.Query.OrderBy(this.Query.ItemOrder.Ascending);

            return base.LoadAll();
        }

        public bool LoadByDocTypeId(Guid DocTypeId, bool? enabled = null)
        {
            var query = this.Query;

            query.Where(query.DocTypeId == DocTypeId);

            if (enabled.HasValue)
                query.Where(query.Enabled == enabled.Value);

            query.OrderBy(query.ItemOrder.Ascending);

            return query.Load();
        }

        public bool LoadNonWorkflowByDocTypeId(Guid DocTypeId, bool? enabled)
        {
            var query = this.Query;

            query.Where(query.DocTypeId == DocTypeId);
            query.Where(query.WorkflowOnly == false);               // Don't lookup WorkflowOnly fields

            if (enabled.HasValue)
                query.Where(query.Enabled == enabled.Value);

            query.OrderBy(query.ItemOrder.Ascending);

            return query.Load();
        }

        [Obsolete]
        public System.Collections.Generic.Dictionary<Guid, string>[] PerformLookupsNoLineItems(System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, bool fromPreviewKeyFieldLookupUi, bool isUserInteractive, bool returnAllFields)
        {
            var currentLineItemFieldsAndValues = new System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>();
            LookupResult ph = PerformLookups(currentFieldsAndValues, currentLineItemFieldsAndValues, fromPreviewKeyFieldLookupUi, isUserInteractive, returnAllFields);
            var ret = (ph.PossibleValuesNeedingUserIntervention.Length == 0) ? new System.Collections.Generic.Dictionary<Guid, string>[] { ph.DeterminedValues } : ph.PossibleValuesNeedingUserIntervention;
            if (ret.Length == 0)
                ret = new System.Collections.Generic.Dictionary<Guid, string>[] { new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues) };
            return ret;
        }

        /// <summary>
        /// Performs external lookups
        /// </summary>
        /// <param name="returnAllFields">
        /// Indicates whether the result should include the field values currently set in <paramref name="currentFieldsAndValues"/>.
        /// If true, the initial set of fields is copied to the result and updated with the true lookup results,
        /// if false, the result will contain of the true lookup results (defined as not gettin overwritten when
        /// <see cref="DocTypeFieldExternalLookup.OverwriteFieldData"/> is set to false. 
        /// </param>
        private LookupResult PerformLookups(System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, bool fromPreviewKeyFieldLookupUi, bool isUserInteractive, bool returnAllFields)
        {
            // Nothing specified?
            if (this.Count == 0)
                return new LookupResult(new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues), ConvertLineItemsFieldValuesToReturnFormat(currentLineItemFieldsAndValues));

            // The general/optimized case, if no checkboxes, no need for iteration
            if (this.Count == 1 && (fromPreviewKeyFieldLookupUi || isUserInteractive))
                return PerformSingleLookupWithMultipleResults(this[0], currentFieldsAndValues, currentLineItemFieldsAndValues, true, returnAllFields);

            // Else we'll do it with the general codepath
            ILookupResult genrPh = PerformMultipleLookupsWithSingleResult(currentFieldsAndValues, currentLineItemFieldsAndValues, fromPreviewKeyFieldLookupUi, returnAllFields);
            LookupResult ret = (LookupResult)genrPh;
            return ret;
        }

        public LookupResult PerformLookupsInteractive(System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, bool returnAllFields, Guid? continuingMultipleLookupResolutionProcessWithLookupId)
        {
            // Nothing specified?
            int lookupsCount = this.Count;
            if (lookupsCount == 0)
                return new LookupResult(new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues), ConvertLineItemsFieldValuesToReturnFormat(currentLineItemFieldsAndValues));

            // The general/optimized case, if no checkboxes, no need for iteration
            if (lookupsCount == 1)
            {
                LookupResult ret = PerformSingleLookupWithMultipleResults(this[0], currentFieldsAndValues, currentLineItemFieldsAndValues, true, returnAllFields);
                return ret;
            }

            // Else we'll do it with the general codepath
            return PerformMultipleLookupsBreakWhenMultipleResultsExist(currentFieldsAndValues, currentLineItemFieldsAndValues, true, returnAllFields, continuingMultipleLookupResolutionProcessWithLookupId);
        }

        public static System.Collections.Generic.Dictionary<Guid, string>[] ConvertLineItemsFieldValuesToReturnFormat(System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues)
        {
            var lineItemArrRet = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<Guid, string>>();
            if (lineItemFieldsAndValues.Count > 0)
            {
                var lineItemCount = lineItemFieldsAndValues.First().Value.Count;
                for (int i = 0; i < lineItemCount; i++)
                    lineItemArrRet.Add(new System.Collections.Generic.Dictionary<Guid, string>());
                foreach (var kv in lineItemFieldsAndValues)
                {
                    var fieldId = kv.Key;
                    for (int i = 0; i < lineItemCount; i++)
                        lineItemArrRet[i][fieldId] = kv.Value.GetValueByRowIndex(i);
                }
            }
            return lineItemArrRet.ToArray();
        }

        /// <summary>
        /// Performs a single lookup in the collection and returns the results. This function is optimized for the
        /// situation where there is just a single lookup in the collection, or at least just a single lookup that requires user interaction.
        /// If the results of the lookup surfaces multiple possibilities, then this function will return a <see cref="LookupResult"/> value
        /// that has <see cref="LookupResult.PossibleValuesNeedingUserIntervention"/> set to an array of values (if the lookup just
        /// updates header fields), or <see cref="LookupResult.PossibleLineItemValuesNeedingUserIntervention"/>
        /// set to an array of arrays of values (if the lookup updates line item fields). The lookup is still deemed unresolved,
        /// the remaining lookups, if any, are not attempted., and the process is halted with the caller still responsible
        /// for determining the final values and for looping through any remaining lookups (using subsequent calls to this
        /// function).
        /// </summary>
        /// <param name="fel">The external lookup to execute</param>
        /// <param name="currentFieldsAndValues">
        /// The values of the current header fields. This variable lists the integration IDs of header fields,
        /// does not contain the integration IDs of line item fields, and is initialized by the document application
        /// prior to performing external lookups.
        /// </param>
        /// <param name="returnAllFields">
        /// Indicates whether the result should include the field values currently set in <paramref name="currentFieldsAndValues"/>.
        /// If true, the initial set of fields is copied to the result and updated with the true lookup results,
        /// if false, the result will contain of the true lookup results (defined as not getting overwritten when
        /// <see cref="DocTypeFieldExternalLookup.OverwriteFieldData"/> is set to false. 
        /// </param>
        private static LookupResult PerformSingleLookupWithMultipleResults(DocTypeFieldExternalLookup fel, System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, bool fromPreviewKeyFieldLookupUi, bool returnAllFields)
        {
            var outerRet = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<Guid, string>>();
            // Each entry in PossibleValuesNeedingUserIntervention is one candidate set of header
            // values. One entry means the header is determined; more than one means the user must
            // choose.
            var lookupResultPh = fel.PerformLookup(currentFieldsAndValues, currentLineItemFieldsAndValues, fromPreviewKeyFieldLookupUi, Guid.Empty);
            var singleLookupResultList = lookupResultPh.PossibleValuesNeedingUserIntervention;
            PerformSingleLookupWithMultipleResults_ProcessPossibilities(fel, currentFieldsAndValues, fromPreviewKeyFieldLookupUi, returnAllFields, outerRet, singleLookupResultList);

            var lookupResultLineItemListList = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<Guid, string>[]>();
            var singleLookupResultLineItemsListArr = lookupResultPh.PossibleLineItemValuesNeedingUserIntervention;
            // GetUpperBound(0) + 1 equals the array length, so an empty array gives 0 and skips
            // line item handling entirely.
            var perItemCount = singleLookupResultLineItemsListArr.GetUpperBound(0) + 1;
            if (perItemCount > 0)
            {
                if (lookupResultPh.CreateUpdateLineItemResultsHandler != null)
                {
                    // The handler may add or remove rows in currentLineItemFieldsAndValues, so the
                    // row count is read again from the dictionary instead of taken from the lookup
                    // result. The dictionary must hold at least one field here, or First() throws.
                    lookupResultPh.CreateUpdateLineItemResultsHandler(fromPreviewKeyFieldLookupUi, fel, currentLineItemFieldsAndValues, lookupResultPh);
                    perItemCount = currentLineItemFieldsAndValues.First().Value.Count;
                    for (int lineItemRowIndex = 0; lineItemRowIndex < perItemCount; lineItemRowIndex++)
                    {
                        // After the handler runs, each row is treated as already resolved: it
                        // becomes a one-element candidate array, so it lands in the determined
                        // line item values below.
                        var curRow = currentLineItemFieldsAndValues.ToDictionary(x => x.Key, x => x.Value.GetValueByRowIndex(lineItemRowIndex));
                        lookupResultLineItemListList.Add(new System.Collections.Generic.Dictionary<Guid, string>[] { curRow });
                    }
                }
                else
                {
                    for (int lineItemRowIndex = 0; lineItemRowIndex < perItemCount; lineItemRowIndex++)
                    {
                        var curRow = currentLineItemFieldsAndValues.ToDictionary(x => x.Key, x => x.Value.GetValueByRowIndex(lineItemRowIndex));
                        var cur = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<Guid, string>>();
                        // This indexes the candidates by row, so the lookup must return at least
                        // as many row entries as there are rows in currentLineItemFieldsAndValues.
                        var curPossibles = singleLookupResultLineItemsListArr[lineItemRowIndex];
                        PerformSingleLookupWithMultipleResults_ProcessPossibilities(fel, curRow, fromPreviewKeyFieldLookupUi, returnAllFields, cur, curPossibles);
                        lookupResultLineItemListList.Add(cur.ToArray());
                    }
                }
            }
            // A single candidate means the header is resolved. With zero or several candidates,
            // determinedValues is null, and the LookupResult constructor turns that into an empty
            // dictionary.
            var determinedValues = ((outerRet.Count == 1) ? outerRet[0] : null);
            var possibleValuesNeedingUserIntervention = ((outerRet.Count == 1) ? null : outerRet.ToArray());

            // Rows with exactly one candidate are taken as determined. Ambiguous rows get an empty
            // dictionary here, which keeps the row positions aligned with the candidates array.
            var possibleLineItemValuesNeedingUserIntervention = lookupResultLineItemListList.Select(x => x.Length == 1 ? x[0] : new System.Collections.Generic.Dictionary<Guid, string>()).ToArray();
            var ret = new LookupResult(determinedValues, possibleLineItemValuesNeedingUserIntervention, possibleValuesNeedingUserIntervention,
                    ((lookupResultPh.CreateUpdateLineItemResultsHandler != null && singleLookupResultLineItemsListArr.GetUpperBound(0) >= 0) ? new Dictionary<Guid, string>[0][] : lookupResultLineItemListList.Select(x => x.Length == 1 ? new Dictionary<Guid, string>[0] : x).ToArray()));
            return ret;
        }

        /// <summary>
        /// Adds one output dictionary per candidate row to ret. With returnAllFields, each output
        /// starts as a copy of the current values so it is a complete record. ret is never left
        /// empty.
        /// </summary>
        private static void PerformSingleLookupWithMultipleResults_ProcessPossibilities(DocTypeFieldExternalLookup fel,
                System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues,
                bool fromPreviewKeyFieldLookupUi, bool returnAllFields, System.Collections.Generic.List<System.Collections.Generic.Dictionary<Guid, string>> ret,
                System.Collections.Generic.Dictionary<Guid, string>[] possibleValuesNeedingUserIntervention)
        {
            foreach (var lookupResultRow in possibleValuesNeedingUserIntervention)
            {
                // Each candidate needs its own dictionary so that choices made for one candidate
                // do not leak into another.
                var curRet = (returnAllFields) ? new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues) : new System.Collections.Generic.Dictionary<Guid, string>();
                ret.Add(curRet);
                foreach (var lookupResultField in lookupResultRow)
                {
                    var lookupResultFieldId = lookupResultField.Key;

                    // If we are redisplaying PKF list, B/C this is usually a secondary lookup, do not override field(s) that already have a value
                    // Also, common in bulk index: override the header value unless OverwriteFieldDataOutsideUI is set to false.
                    if (currentFieldsAndValues.ContainsKey(lookupResultFieldId)
                            && !string.IsNullOrEmpty(currentFieldsAndValues[lookupResultFieldId])
                            && (fromPreviewKeyFieldLookupUi || !fel.OverwriteFieldDataOutsideUI!.Value)
                            && (!fromPreviewKeyFieldLookupUi || !fel.OverwriteFieldDataInsideUI!.Value))
                        continue;
                    // With returnAllFields the key usually exists already from the copy, so an
                    // indexer assignment would also work. Add is only reached for keys not yet
                    // present.
                    if (curRet.ContainsKey(lookupResultFieldId))
                        curRet[lookupResultFieldId] = lookupResultField.Value;
                    else
                        curRet.Add(lookupResultFieldId, lookupResultField.Value);
                }
            }
            // A lookup with no matches still yields one empty result, so callers see exactly one
            // candidate and treat the outcome as determined rather than as needing a choice.
            if (ret.Count == 0)
                ret.Add(new System.Collections.Generic.Dictionary<Guid, string>());
        }

        /// <summary>
        /// Performs all lookups in the collection and returns the results, assuming that each lookup will surface
        /// a single result and calling it in sequence.
        /// </summary>
        /// <param name="currentFieldsAndValues">
        /// The values of the current header fields. This variable lists the integration IDs of header fields,
        /// does not contain the integration IDs of line item fields, and is initialized by the document application
        /// prior to performing external lookups.
        /// </param>
        /// <param name="currentLineItemFieldsAndValues">
        /// The values of the current line item fields. This variable is structured as a single dictionary, each
        /// containing all of the related fields for one line item. The dictionary is organized by the integration
        /// IDs of linter item fields, and is initialized by the document application prior to performing external
        /// lookups, each Dictionary is all of the fields for that row, and the dictionaries are added in display order).
        /// </param>
        /// <param name="returnAllFields">
        /// Indicates whether the result should include the field values currently set in <paramref name="currentFieldsAndValues"/>.
        /// If true, the initial set of fields is copied to the result and updated with the true lookup results,
        /// if false, the result will contain of the true lookup results (defined as not getting overwritten when
        /// <see cref="DocTypeFieldExternalLookup.OverwriteFieldData"/> is set to false. 
        /// </param>
        private ILookupResult PerformMultipleLookupsWithSingleResult(System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, bool fromPreviewKeyFieldLookupUi, bool returnAllFields)
        {
            // Lookups run against this copy, so values set by earlier lookups become inputs for
            // later ones while the caller's dictionary stays untouched.
            var copyOfCurrentFieldsAndValues = new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues);
            var retHeaderFields = (returnAllFields) ? new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues) : new System.Collections.Generic.Dictionary<Guid, string>();
            var retLineItemFieldsCount = (currentLineItemFieldsAndValues.Count == 0) ? 0 : currentLineItemFieldsAndValues.First().Value.Count;
            // Without returnAllFields, only lookup output is returned, one empty dictionary per
            // existing line item row.
            var retLineItemFieldsList = (returnAllFields) ? ConvertLineItemsFieldValuesToReturnFormat(currentLineItemFieldsAndValues) : new System.Collections.Generic.Dictionary<Guid, string>[retLineItemFieldsCount];
            if (!returnAllFields)
            {
                for (int i = 0; i < retLineItemFieldsCount; i++)
                    retLineItemFieldsList[i] = new System.Collections.Generic.Dictionary<Guid, string>();
            }
            // Lookups run in ItemOrder, so an earlier lookup fills fields that later lookups then
            // see as already set.
            foreach (var fel in this)
            {
                var lookupResultPh = fel.PerformLookup(copyOfCurrentFieldsAndValues, currentLineItemFieldsAndValues, fromPreviewKeyFieldLookupUi, Guid.Empty);
                // Only the first candidate is used. This path never asks the user to choose.
                if (lookupResultPh.PossibleValuesNeedingUserIntervention.Length != 0)
                    PerformMultipleLookups_AddLookupResultsToOutputAndUpdateFieldCopies(currentFieldsAndValues, fromPreviewKeyFieldLookupUi, copyOfCurrentFieldsAndValues, retHeaderFields, fel, lookupResultPh.PossibleValuesNeedingUserIntervention[0]);
                var lookupResultPhLineItemsArr = lookupResultPh.PossibleLineItemValuesNeedingUserIntervention;
                // This indexes by the caller's row count, so the lookup must return an entry for
                // every row. Rows with no candidates are left unchanged.
                if (lookupResultPhLineItemsArr != null && lookupResultPhLineItemsArr.Length != 0)
                    for (int rowIndex = 0; rowIndex < retLineItemFieldsCount; rowIndex++)
                        if (lookupResultPhLineItemsArr[rowIndex].Length != 0)
                            PerformMultipleLookups_AddLookupResultsToOutputAndUpdateFieldCopies(currentFieldsAndValues, fromPreviewKeyFieldLookupUi, copyOfCurrentFieldsAndValues, retLineItemFieldsList[rowIndex], fel, lookupResultPhLineItemsArr[rowIndex][0]);
            }
            return new LookupResult(retHeaderFields, retLineItemFieldsList);
        }

        private LookupResult PerformMultipleLookupsBreakWhenMultipleResultsExist(System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, bool fromPreviewKeyFieldLookupUi, bool returnAllFields, Guid? startAtLookupWithId)
        {
            // The copies feed the lookups, but the overwrite rules below are still checked against
            // the caller's original currentFieldsAndValues.
            var copyOfCurrentFieldsAndValues = new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues);
            var copyOfCurrentLineItemFieldsAndValues = new System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(currentLineItemFieldsAndValues);
            var retLineItemFieldsCount = (currentLineItemFieldsAndValues.Count == 0) ? 0 : currentLineItemFieldsAndValues.First().Value.Count;
            var retHeaderFields = (returnAllFields) ? new System.Collections.Generic.Dictionary<Guid, string>(currentFieldsAndValues) : new System.Collections.Generic.Dictionary<Guid, string>();
            var retLineItemFieldsList = (returnAllFields) ? ConvertLineItemsFieldValuesToReturnFormat(currentLineItemFieldsAndValues) : new System.Collections.Generic.Dictionary<Guid, string>[retLineItemFieldsCount];
            if (!returnAllFields)
            {
                for (int i = 0; i < retLineItemFieldsCount; i++)
                    retLineItemFieldsList[i] = new System.Collections.Generic.Dictionary<Guid, string>();
            }

            // This tracks the position of fel so the id of the lookup after the one that stopped
            // the run can be returned.
            int i_of_fel = -1;
            bool seenLookupWithMultipleResults = false;
            System.Collections.Generic.Dictionary<Guid, string>[] singleLookupResultList = null;
            System.Collections.Generic.Dictionary<Guid, string>[][] singleLookupResultLineItemsListArr = null;
            Guid? idOfNextLookupInMultiLookupProcess = null;
            foreach (var fel in this)
            {
                i_of_fel++;
                // When the process is resumed, lookups before startAtLookupWithId are skipped.
                // Clearing it on the first match means every later lookup runs. An id that matches
                // nothing runs no lookups at all.
                if (startAtLookupWithId != null && fel.Id != startAtLookupWithId)
                    continue;
                startAtLookupWithId = null;
                var lookupResultPh = fel.PerformLookup(copyOfCurrentFieldsAndValues, copyOfCurrentLineItemFieldsAndValues, fromPreviewKeyFieldLookupUi, Guid.Empty);
                var tempSingleLookupResultList = lookupResultPh.PossibleValuesNeedingUserIntervention;
                // First perform lookup value copies for single results and those that do not require violating line item constraints
                if (tempSingleLookupResultList.Length != 0)
                {
                    if (tempSingleLookupResultList.Length == 1)
                    {
                        PerformMultipleLookups_AddLookupResultsToOutputAndUpdateFieldCopies(currentFieldsAndValues, fromPreviewKeyFieldLookupUi, copyOfCurrentFieldsAndValues, retHeaderFields, fel, tempSingleLookupResultList[0]);
                    }
                    else
                    {
                        // Only the candidates from the lookup that stopped the run are returned.
                        // Its single-valued fields have already been merged above.
                        singleLookupResultList = tempSingleLookupResultList;
                        seenLookupWithMultipleResults = true;
                    }
                }
                var tempSingleLookupResultLineItemsListArr = lookupResultPh.PossibleLineItemValuesNeedingUserIntervention;
                if (tempSingleLookupResultLineItemsListArr.Length != 0)
                {
                    // This is sized by the row count before the handler runs. Rows that never had
                    // several candidates stay null in this array.
                    singleLookupResultLineItemsListArr = new System.Collections.Generic.Dictionary<Guid, string>[retLineItemFieldsCount][];
                    if (lookupResultPh.CreateUpdateLineItemResultsHandler != null)
                    {
                        // The handler changes the caller's currentLineItemFieldsAndValues, not the
                        // copy, and the row count is then re-read from it. An empty dictionary
                        // would make First() throw.
                        lookupResultPh.CreateUpdateLineItemResultsHandler(fromPreviewKeyFieldLookupUi, fel, currentLineItemFieldsAndValues, lookupResultPh);
                        retLineItemFieldsCount = currentLineItemFieldsAndValues.First().Value.Count;
                        
                        // Array.Resize keeps the existing row dictionaries and leaves any new
                        // slots null, so those are filled in right after.
                        Array.Resize(ref retLineItemFieldsList, retLineItemFieldsCount);
                        for (int i = 0; i < retLineItemFieldsCount; i++)
                        {
                            if (retLineItemFieldsList[i] == null)
                                retLineItemFieldsList[i] = new Dictionary<Guid, string>();
                        }
                        for (int lineItemRowIndex = 0; lineItemRowIndex < retLineItemFieldsCount; lineItemRowIndex++)
                        {
                            var curRow = currentLineItemFieldsAndValues.ToDictionary(x => x.Key, x => x.Value.GetValueByRowIndex(lineItemRowIndex));
                            // Every row produced by the handler is merged as that row's result,
                            // with the same overwrite rules as a single candidate.
                            PerformMultipleLookups_AddLookupResultsToOutputAndUpdateFieldCopies(currentFieldsAndValues, fromPreviewKeyFieldLookupUi, copyOfCurrentFieldsAndValues, retLineItemFieldsList[lineItemRowIndex], fel, curRow);
                        }
                    }
                    else
                    {
                        for (int rowIndex = 0; rowIndex < retLineItemFieldsCount; rowIndex++)
                        {
                            var tempcurPossibles = tempSingleLookupResultLineItemsListArr[rowIndex];
                            if (tempcurPossibles.Length == 1)
                            {
                                PerformMultipleLookups_AddLookupResultsToOutputAndUpdateFieldCopies(currentFieldsAndValues, fromPreviewKeyFieldLookupUi, copyOfCurrentFieldsAndValues, retLineItemFieldsList[rowIndex], fel, tempcurPossibles[0]);
                            }
                            else
                            {
                                singleLookupResultLineItemsListArr[rowIndex] = tempcurPossibles;
                                // One ambiguous row stops the whole run after the current lookup.
                                // The other rows of this lookup are still processed first.
                                seenLookupWithMultipleResults = true;
                            }
                        }
                    }
                }
                if (seenLookupWithMultipleResults)
                {
                    // If the lookup that stopped the run is the last one, the next id is null. The
                    // caller then has no lookup left to resume with.
                    idOfNextLookupInMultiLookupProcess = (i_of_fel >= this.Count - 1) ? null : this[i_of_fel + 1].Id;
                    break;
                }
            }
            var ret = new LookupResult(retHeaderFields, retLineItemFieldsList, singleLookupResultList, singleLookupResultLineItemsListArr, idOfNextLookupInMultiLookupProcess);
            return ret;
        }

        /// <summary>
        /// Merges one chosen candidate into output. Fields that already have a value are kept
        /// unless the matching overwrite flag (inside or outside the UI) allows replacing them.
        /// Both flags are dereferenced, so they must not be null on this path.
        /// </summary>
        private static void PerformMultipleLookups_AddLookupResultsToOutputAndUpdateFieldCopies(System.Collections.Generic.Dictionary<Guid, string> currentFieldsAndValues, bool fromPreviewKeyFieldLookupUi, System.Collections.Generic.Dictionary<Guid, string> fieldCopies, System.Collections.Generic.Dictionary<Guid, string> output, DocTypeFieldExternalLookup fel, System.Collections.Generic.Dictionary<Guid, string> lookupResult)
        {
            foreach (var kv in lookupResult)
            {
                var fieldId = kv.Key;
                if (currentFieldsAndValues.TryGetValue(fieldId, out var curVal))
                {
                    // If fromPreviewKeyFieldLookupUi is true, only OverwriteFieldDataInsideUI
                    // decides; otherwise only OverwriteFieldDataOutsideUI decides. Empty current
                    // values are always overwritten.
                    if (!string.IsNullOrEmpty(curVal)
                            && (fromPreviewKeyFieldLookupUi || !fel.OverwriteFieldDataOutsideUI!.Value)
                            && (!fromPreviewKeyFieldLookupUi || !fel.OverwriteFieldDataInsideUI!.Value))
                        continue;
                    if (output.TryGetValue(fieldId, out var _))
                            output[fieldId] = kv.Value;
                    else
                        output.Add(fieldId, kv.Value);

                    // If value set here by lookup, also update copy so that additional lookups only make changes to unset fields.
                    // But only do this if the existing value would have been overwritten
                    fieldCopies[kv.Key] = kv.Value;
                }
                else
                    output[fieldId] = kv.Value;
            }
        }

        /// <summary>
        /// Retrieves the number of external lookups associated with a specified doc type.
        /// </summary>
        public static int GetCount(Guid docTypeId, bool? enabled = null)
        {
            var fel = new DocTypeFieldExternalLookup();
            var query = fel.Query;
            query.Where(query.DocTypeId == docTypeId);
            if (enabled.HasValue)
                query.Where(query.Enabled == enabled.Value);
            // CountAll turns the query into a COUNT, so ExecuteScalar returns a single number.
            query.es.CountAll = true;

            var ret = (int)query.ExecuteScalar()!;
            return ret;
        }

        #endregion

        #region "Implicit converters"

        /// <summary>
        /// For additional functionality from the List<> class.
        /// </summary>
        public static implicit operator System.Collections.Generic.List<DocTypeFieldExternalLookup>(DocTypeFieldExternalLookupCollection coll)
        {
            var list = new System.Collections.Generic.List<DocTypeFieldExternalLookup>();

            foreach (var value in coll)
                list.Add(value);

            return list;
        }

        #endregion

        #region "Properties"

        protected override IMetadata Meta
        {
            get { return DocTypeFieldExternalLookupMetadata.Meta(); }
        }

        protected override esDynamicQuery GetDynamicQuery()
        {
            // The query is created lazily and reused, so Where clauses from earlier Load calls
            // build up on the same instance until QueryReset is called.
            if (this.query == null)
            {
                this.query = new DocTypeFieldExternalLookupQuery();
                InitQuery(this.query);
            }

            return this.query;
        }

        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
        {
            return new DocTypeFieldExternalLookup(row);
        }

        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new DocTypeFieldExternalLookup();
        }

        [BrowsableAttribute(false)]
        public DocTypeFieldExternalLookupQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFieldExternalLookupQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(DocTypeFieldExternalLookupQuery query)
        {
            // This replaces any query built up through the Query property with the given one.
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }

        System.Collections.Generic.IEnumerator<DocTypeFieldExternalLookup> System.Collections.Generic.IEnumerable<DocTypeFieldExternalLookup>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
                yield return (enumerator.Current as DocTypeFieldExternalLookup)!;
        }

        #endregion

        #region "Query Logic"

        public DocTypeFieldExternalLookup AddNew()
        {
            var entity = base.AddNewEntity() as DocTypeFieldExternalLookup;
            return entity;
        }

        public DocTypeFieldExternalLookup FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as DocTypeFieldExternalLookup;
        }

        #endregion

        #region Helper Classes
        [Serializable]
        public class LookupResult : ILookupResult, ILookupResultWithPossibilities
        {
            public LookupResult(System.Collections.Generic.Dictionary<Guid, string> determinedValues,
                    System.Collections.Generic.Dictionary<Guid, string>[] determinedLineItemValues,
                    System.Collections.Generic.Dictionary<Guid, string>[] possibleValuesNeedingUserIntervention = null,
                    System.Collections.Generic.Dictionary<Guid, string>[][] possibleLineItemValuesNeedingUserIntervention = null,
                    Guid? idOfNextLookupInMultiLookupProcess = null)
            {
                DeterminedValues = determinedValues ?? new System.Collections.Generic.Dictionary<Guid, string>();
                DeterminedLineItemValues = determinedLineItemValues ?? new System.Collections.Generic.Dictionary<Guid, string>[0];

                PossibleValuesNeedingUserIntervention = possibleValuesNeedingUserIntervention ?? new System.Collections.Generic.Dictionary<Guid, string>[0];
                PossibleLineItemValuesNeedingUserIntervention = possibleLineItemValuesNeedingUserIntervention ?? new System.Collections.Generic.Dictionary<Guid, string>[0][];

                IdOfNextLookupInMultiLookupProcess = idOfNextLookupInMultiLookupProcess;
            }

            public System.Collections.Generic.Dictionary<Guid, string> DeterminedValues { get; private set; }
            public System.Collections.Generic.Dictionary<Guid, string>[] DeterminedLineItemValues { get; private set; }

            public System.Collections.Generic.Dictionary<Guid, string>[] PossibleValuesNeedingUserIntervention { get; private set; }
            public System.Collections.Generic.Dictionary<Guid, string>[][] PossibleLineItemValuesNeedingUserIntervention { get; private set; }

            public Guid? IdOfNextLookupInMultiLookupProcess { get; private set; }
            /// <summary>
            /// This is not set by the constructor and is left for callers to fill.
            /// </summary>
            public int? IndexOfNextLineItemRowInMultiLookupProcess { get; set; }

            public DocTypeFieldExternalLookup.CreateUpdateLineItemResultsHandler CreateUpdateLineItemResultsHandler { get; set; }
        }
        #endregion

        #region Interfaces
        public interface ILookupResult
        {
            System.Collections.Generic.Dictionary<Guid, string> DeterminedValues { get; }
            System.Collections.Generic.Dictionary<Guid, string>[] DeterminedLineItemValues { get; }
        }
        public interface ILookupResultWithPossibilities
        {
            System.Collections.Generic.Dictionary<Guid, string>[] PossibleValuesNeedingUserIntervention { get; }
            System.Collections.Generic.Dictionary<Guid, string>[][] PossibleLineItemValuesNeedingUserIntervention { get; }
            DocTypeFieldExternalLookup.CreateUpdateLineItemResultsHandler CreateUpdateLineItemResultsHandler { get; set; }
        }

        public interface ILookupSelection
        {
            IList lookupFieldValues { get; }
            System.Collections.Generic.List<string> lookupFieldNames { get; }
            System.Collections.Generic.List<DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperators { get; }
        }

        public class LookupSelection<TValue> : ILookupSelection
        {
            private System.Collections.Generic.List<TValue> _lookupFieldValues;
            public LookupSelection()
            {
                _lookupFieldValues = new System.Collections.Generic.List<TValue>();
                lookupFieldNames = new System.Collections.Generic.List<string>();
                comparisonOperators = new System.Collections.Generic.List<DocTypeFieldExternalLookupItem.OperatorType?>();
            }

            public IList lookupFieldValues { 
                get => _lookupFieldValues;
                // The cast throws if the assigned list is not a List of TValue.
                set => _lookupFieldValues = (System.Collections.Generic.List<TValue>)value;
            }
            public System.Collections.Generic.List<string> lookupFieldNames { get; private set; }
            public System.Collections.Generic.List<DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperators { get; private set; }
        }

        #endregion
    }
}
