/*
 * Detects possible duplicate bills by matching four mapped field values (vendor, reference number,
 * transaction date and amount), first against stored Content Central documents and then, only if
 * none match there, against bills returned by a QuickBooks Desktop lookup. CheckForDuplicates is
 * the entry point: it reads the trigger field's mappings, pulls the four values from the submitted
 * field values and calls QueryContentCentral. If that finds nothing, it calls
 * ResolveQuickBooksIntegration and then QueryQuickBooks. One diagnostic list is created in
 * CheckForDuplicates and shared with QueryQuickBooks and the returned result, so every step
 * appends to the same log. Each of the four static methods catches its own exceptions, logs them
 * and returns null or an empty result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using System.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class QuickBooksDuplicateDetector
    {
        /// <summary>
        /// Outcome of a duplicate check. The constructor starts every list empty so callers can
        /// enumerate without null checks. When FoundInContentCentral is true, QuickBooksMatches
        /// stays empty because the QuickBooks step is skipped.
        /// </summary>
        public class DuplicateResult
        {
            public bool FoundInContentCentral { get; set; }
            public bool FoundInQuickBooks { get; set; }
            /// <summary>
            /// Documents whose four index values all match, loaded by primary key, with the
            /// document being checked left out.
            /// </summary>
            public List<Document> ContentCentralMatches { get; set; }
            /// <summary>
            /// Each dictionary is one QuickBooks row keyed by returned field name, as requested in
            /// QueryQuickBooks.
            /// </summary>
            public List<Dictionary<string, string>> QuickBooksMatches { get; set; }
            /// <summary>
            /// Human-readable trace of the check; lines starting with EXIT: mark an early return
            /// and RESULT: marks the final outcome.
            /// </summary>
            public List<string> DiagnosticLog { get; set; }

            public DuplicateResult()
            {
                ContentCentralMatches = new List<Document>();
                QuickBooksMatches = new List<Dictionary<string, string>>();
                DiagnosticLog = new List<string>();
            }
        }

        /// <summary>
        /// Find the QuickBooks integration that should be queried for duplicate detection.
        /// Resolves the integration from a field's QuickBooks list or from its selective field choices.
        /// </summary>
        public static IntegrationApplication ResolveQuickBooksIntegration(Guid docTypeId, Dictionary<string, string> fieldValues)
        {
            try
            {
                var fields = new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCollection();
                var query = fields.Query;
                query.Where(query.DocTypeId == docTypeId);
                query.Load();

                // Fields are scanned in load order, and the first one that leads to a QuickBooks
                // Desktop integration wins. Each field is tried two ways: its own QuickBooks list
                // configuration, then its dependent selective choices.
                foreach (var field in fields)
                {
                    var listCheck = new DocTypeFieldListQuickBooksDesktop();
                    // A field has a QuickBooks list configuration when a
                    // DocTypeFieldListQuickBooksDesktop row has the field's Id as its primary key.
                    // An integration of any other type is ignored, and the search goes on.
                    if (listCheck.LoadByPrimaryKey(field.Id.Value))
                    {
                        if (listCheck.IntegrationApplicationId.HasValue)
                        {
                            var integration = new IntegrationApplication();
                            if (integration.LoadByPrimaryKey(listCheck.IntegrationApplicationId.Value) &&
                                integration.ApplicationEnum == IntegrationApplication.ApplicationType.QuickBooksDesktop)
                            {
                                return integration;
                            }
                        }
                    }

                    // Second path for fields whose choices depend on a parent field. It needs the
                    // parent's current value, found in fieldValues under the parent field's Name
                    // and non-empty.
                    if (field.FieldChoicesDependOnDocTypeFieldId.HasValue)
                    {
                        var parentField = new DocTypeField();
                        if (parentField.LoadByPrimaryKey(field.FieldChoicesDependOnDocTypeFieldId.Value))
                        {
                            if (fieldValues.TryGetValue(parentField.Name, out string parentValue) && !string.IsNullOrEmpty(parentValue))
                            {
                                // Shared fields keep their selective choices under the global
                                // field id, so that id is used when present; otherwise the field's
                                // own Id is used.
                                var globalFieldId = field.GlobalDocTypeFieldId.HasValue
                                    ? field.GlobalDocTypeFieldId.Value
                                    : field.Id.Value;

                                var selectiveQb = new DocTypeFieldSelectiveFieldChoices();
                                // First tries the row keyed by the single-choice-list trigger
                                // constant and the parent value. If that fails, each of the
                                // parent's choices is tried in turn as the parent trigger value,
                                // stopping at the first one that loads.
                                if (!selectiveQb.LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue(
                                    globalFieldId,
                                    DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList,
                                    parentValue))
                                {
                                    var choiceList = parentField.GetLocalOrSharedFieldChoices(null, null, null);
                                    var parentChoices = parentField.GetFieldChoicesAsList(choiceList);
                                    foreach (var choice in parentChoices)
                                    {
                                        if (selectiveQb.LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue(
                                            globalFieldId, choice, parentValue))
                                        {
                                            break;
                                        }
                                    }
                                }

                                // The search ends only when the selective-choice row carries an
                                // integration id that loads as a QuickBooks Desktop integration.
                                if (selectiveQb.IntegrationApplicationId.HasValue)
                                {
                                    var integration = new IntegrationApplication();
                                    if (integration.LoadByPrimaryKey(selectiveQb.IntegrationApplicationId.Value) &&
                                        integration.ApplicationEnum == IntegrationApplication.ApplicationType.QuickBooksDesktop)
                                    {
                                        return integration;
                                    }
                                }
                            }
                        }
                    }

                }

                // No field led to a QuickBooks Desktop integration; the caller treats null as
                // "skip the QuickBooks check".
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex, TraceEventType.Error, "QuickBooksDesktopIntegration");
                return null;
            }
        }

        /// <summary>
        /// Check for duplicates in both Content Central documents and QuickBooks bills.
        /// Returns a result containing matches from either source.
        /// </summary>
        public static DuplicateResult CheckForDuplicates(
            Dravobex.ContentCentral.BusinessObjects.DocTypeField triggerField,
            Guid docTypeId,
            Dictionary<string, string> fieldValues,
            Guid? currentDocumentId)
        {
            var diag = new List<string>();

            try
            {
                // Precondition: the trigger field must have all four duplicate mappings
                // configured, otherwise the result holds only the log.
                if (!triggerField.HasAllQBDuplicateMappings())
                {
                    diag.Add("EXIT: HasAllQBDuplicateMappings() returned false for field: " + triggerField.Name);
                    return new DuplicateResult { DiagnosticLog = diag };
                }

                // Maps the keys Vendor, RefNumber, TxnDate and Amount to field names, which are
                // then used as keys into fieldValues.
                var mappings = triggerField.GetQBDuplicateMappings();
                diag.Add($"Mappings: Vendor={mappings["Vendor"]}, RefNumber={mappings["RefNumber"]}, TxnDate={mappings["TxnDate"]}, Amount={mappings["Amount"]}");

                // Each of the four values must be present and non-empty. The first missing one
                // ends the check with no matches, and the log names which one; only the vendor
                // exit also lists the keys that were supplied.
                if (!fieldValues.TryGetValue(mappings["Vendor"], out string vendorValue) || string.IsNullOrEmpty(vendorValue))
                {
                    diag.Add("EXIT: Vendor value missing. Available keys: " + string.Join(", ", fieldValues.Keys));
                    return new DuplicateResult { DiagnosticLog = diag };
                }

                if (!fieldValues.TryGetValue(mappings["RefNumber"], out string refNumberValue) || string.IsNullOrEmpty(refNumberValue))
                {
                    diag.Add("EXIT: RefNumber value missing");
                    return new DuplicateResult { DiagnosticLog = diag };
                }

                if (!fieldValues.TryGetValue(mappings["TxnDate"], out string txnDateValue) || string.IsNullOrEmpty(txnDateValue))
                {
                    diag.Add("EXIT: TxnDate value missing");
                    return new DuplicateResult { DiagnosticLog = diag };
                }

                if (!fieldValues.TryGetValue(mappings["Amount"], out string amountValue) || string.IsNullOrEmpty(amountValue))
                {
                    diag.Add("EXIT: Amount value missing");
                    return new DuplicateResult { DiagnosticLog = diag };
                }

                diag.Add($"Values: Vendor={vendorValue}, RefNumber={refNumberValue}, TxnDate={txnDateValue}, Amount={amountValue}");

                // The result holds the same diag list, so entries added later still show up in the
                // returned log.
                var result = new DuplicateResult { DiagnosticLog = diag };

                // Query Content Central
                var ccMatches = QueryContentCentral(docTypeId, mappings, vendorValue, refNumberValue, txnDateValue, amountValue, currentDocumentId);
                diag.Add("CC matches: " + (ccMatches != null ? ccMatches.Count.ToString() : "null"));
                // A Content Central hit returns at once, so QuickBooks is not contacted at all.
                if (ccMatches != null && ccMatches.Count > 0)
                {
                    result.FoundInContentCentral = true;
                    result.ContentCentralMatches = ccMatches;
                    diag.Add("RESULT: FoundInCC=True, skipping QB check");
                    return result;
                }

                // Query QuickBooks
                var qbIntegration = ResolveQuickBooksIntegration(docTypeId, fieldValues);
                diag.Add("QB integration resolved: " + (qbIntegration != null ? qbIntegration.Id.Value.ToString() : "NULL (no integration found)"));
                // With no integration resolved, FoundInQuickBooks stays false and the check still
                // returns normally.
                if (qbIntegration != null)
                {
                    var qbMatches = QueryQuickBooks(qbIntegration, vendorValue, refNumberValue, txnDateValue, amountValue, diag);
                    diag.Add("QB filtered matches: " + (qbMatches != null ? qbMatches.Count.ToString() : "null"));
                    if (qbMatches != null && qbMatches.Count > 0)
                    {
                        result.FoundInQuickBooks = true;
                        result.QuickBooksMatches = qbMatches;
                    }
                }

                diag.Add($"RESULT: FoundInCC={result.FoundInContentCentral}, FoundInQB={result.FoundInQuickBooks}");
                return result;
            }
            catch (Exception ex)
            {
                // The returned log keeps every entry added before the failure, followed by the
                // exception text.
                diag.Add("EXCEPTION: " + ex.ToString());
                LogHelper.Log(ex, TraceEventType.Error, "QuickBooksDesktopIntegration");
                return new DuplicateResult { DiagnosticLog = diag };
            }
        }

        /// <summary>
        /// Finds other documents of the given type whose four index field texts equal the supplied
        /// values exactly. The comparison is plain string equality on IndexFieldText, so
        /// differently formatted amounts or dates do not match.
        /// </summary>
        private static List<Document> QueryContentCentral(
            Guid docTypeId,
            Dictionary<string, string> mappings,
            string vendorValue,
            string refNumberValue,
            string txnDateValue,
            string amountValue,
            Guid? currentDocumentId)
        {
            try
            {
                // Look up field IDs by name (the stored values are display names, not GUIDs)
                var fieldCollection = new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldCollection();
                var fieldQuery = fieldCollection.Query;
                fieldQuery.Where(fieldQuery.DocTypeId == docTypeId);
                fieldQuery.Load();

                // If two fields of the type share a mapped name, the one loaded last supplies the
                // id.
                Guid? vendorFieldId = null, refNumberFieldId = null, txnDateFieldId = null, amountFieldId = null;
                foreach (var f in fieldCollection)
                {
                    if (f.Name == mappings["Vendor"]) vendorFieldId = f.Id;
                    if (f.Name == mappings["RefNumber"]) refNumberFieldId = f.Id;
                    if (f.Name == mappings["TxnDate"]) txnDateFieldId = f.Id;
                    if (f.Name == mappings["Amount"]) amountFieldId = f.Id;
                }

                // If any mapped name has no field in this document type, nothing can match, and no
                // document field queries are run.
                if (!vendorFieldId.HasValue || !refNumberFieldId.HasValue || !txnDateFieldId.HasValue || !amountFieldId.HasValue)
                {
                    return new List<Document>();
                }

                // Intersect the document IDs matched by each of the 4 field queries.
                // Each query selects only the distinct DocumentId column.

                var vendorFields = new DocumentFieldCollection();
                var vendorQuery = vendorFields.Query;
                vendorQuery.es.Distinct = true;
                vendorQuery.Select(vendorQuery.DocumentId);
                vendorQuery.Where(vendorQuery.DocTypeFieldId == vendorFieldId.Value);
                vendorQuery.Where(vendorQuery.IndexFieldText == vendorValue);
                vendorQuery.Load();

                // The vendor query seeds the candidate set; if it returns nothing, the other three
                // queries are skipped.
                if (vendorFields.Count == 0)
                {
                    return new List<Document>();
                }

                var docIdSet = new HashSet<Guid>();
                foreach (var df in vendorFields)
                {
                    docIdSet.Add(df.DocumentId.Value);
                }

                var refNumberFields = new DocumentFieldCollection();
                var refNumberQuery = refNumberFields.Query;
                refNumberQuery.es.Distinct = true;
                refNumberQuery.Select(refNumberQuery.DocumentId);
                refNumberQuery.Where(refNumberQuery.DocTypeFieldId == refNumberFieldId.Value);
                refNumberQuery.Where(refNumberQuery.IndexFieldText == refNumberValue);
                refNumberQuery.Load();

                var refNumberSet = new HashSet<Guid>();
                foreach (var df in refNumberFields)
                {
                    refNumberSet.Add(df.DocumentId.Value);
                }

                // Each later query narrows the candidates. For example, vendor matches {A,B,C} and
                // reference matches {B,C,D} leave {B,C}; date matches {C} then leave {C}. An empty
                // set returns before the next query runs.
                docIdSet.IntersectWith(refNumberSet);
                if (docIdSet.Count == 0) return new List<Document>();

                var txnDateFields = new DocumentFieldCollection();
                var txnDateQuery = txnDateFields.Query;
                txnDateQuery.es.Distinct = true;
                txnDateQuery.Select(txnDateQuery.DocumentId);
                txnDateQuery.Where(txnDateQuery.DocTypeFieldId == txnDateFieldId.Value);
                txnDateQuery.Where(txnDateQuery.IndexFieldText == txnDateValue);
                txnDateQuery.Load();

                var txnDateSet = new HashSet<Guid>();
                foreach (var df in txnDateFields)
                {
                    txnDateSet.Add(df.DocumentId.Value);
                }

                docIdSet.IntersectWith(txnDateSet);
                if (docIdSet.Count == 0) return new List<Document>();

                var amountFields = new DocumentFieldCollection();
                var amountQuery = amountFields.Query;
                amountQuery.es.Distinct = true;
                amountQuery.Select(amountQuery.DocumentId);
                amountQuery.Where(amountQuery.DocTypeFieldId == amountFieldId.Value);
                amountQuery.Where(amountQuery.IndexFieldText == amountValue);
                amountQuery.Load();

                var amountSet = new HashSet<Guid>();
                foreach (var df in amountFields)
                {
                    amountSet.Add(df.DocumentId.Value);
                }

                docIdSet.IntersectWith(amountSet);

                // Exclude the current document being indexed
                if (currentDocumentId.HasValue)
                {
                    // Keeps the document being indexed from matching itself; Remove does nothing
                    // if the id is not in the set.
                    docIdSet.Remove(currentDocumentId.Value);
                }

                if (docIdSet.Count == 0) return new List<Document>();

                var matchedDocs = new List<Document>();
                foreach (var docId in docIdSet)
                {
                    var doc = new Document();
                    // Ids whose document fails to load are skipped, so the list can be shorter
                    // than the set. Its order follows HashSet enumeration, which is not defined.
                    if (doc.LoadByPrimaryKey(docId))
                    {
                        matchedDocs.Add(doc);
                    }
                }

                return matchedDocs;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex, TraceEventType.Error, "QuickBooksDesktopIntegration");
                return new List<Document>();
            }
        }

        /// <summary>
        /// Asks QuickBooks for bills whose vendor and reference number equal the given values, then
        /// filters the returned rows locally by transaction date. It appends its progress to the
        /// caller's diag list.
        /// </summary>
        private static List<Dictionary<string, string>> QueryQuickBooks(
            IntegrationApplication qbIntegration,
            string vendorValue,
            string refNumberValue,
            string txnDateValue,
            string amountValue,
            List<string> diag)
        {
            try
            {
                // Only vendor and reference number are sent as criteria; TxnDate and AmountDue
                // come back as return fields for local inspection.
                var matchParams = new Dictionary<string, string>
                {
                    { "VendorRef", vendorValue },
                    { "RefNumber", refNumberValue }
                };

                var operators = new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>
                {
                    { "VendorRef", DocTypeFieldExternalLookupItem.OperatorType.EQ },
                    { "RefNumber", DocTypeFieldExternalLookupItem.OperatorType.EQ }
                };

                var returnFields = new List<string> { "VendorRef", "RefNumber", "TxnDate", "AmountDue" };

                List<Dictionary<string, string>> qbResults;
                var proxy = new QuickBooksDesktopProxy(qbIntegration.Id.Value);
                // The lookup runs on the thread pool so that the wait below can be limited to 30
                // seconds.
                var qbTask = Task.Run(() => proxy.PerformLookup(
                    "IBillQuery", matchParams, operators, returnFields, 100));
                // The timeout only stops the waiting; the lookup task is not cancelled and is left
                // to finish by itself.
                if (!qbTask.Wait(TimeSpan.FromSeconds(30)))
                {
                    diag.Add("QB lookup timed out after 30 seconds");
                    return new List<Dictionary<string, string>>();
                }
                // If the lookup threw, Result rethrows it wrapped in an AggregateException, which
                // the catch below logs.
                qbResults = qbTask.Result;
                diag.Add("QB GetLookupResults returned: " + (qbResults != null ? qbResults.Count.ToString() + " rows" : "null"));
                if (qbResults == null || qbResults.Count == 0)
                {
                    return new List<Dictionary<string, string>>();
                }

                // Dump raw QB results for diagnostics
                foreach (var row in qbResults)
                {
                    // Each row is logged as key=value pairs joined by "; ", with null values shown
                    // as (null).
                    var keys = new List<string>();
                    foreach (var kvp in row)
                    {
                        keys.Add(kvp.Key + "=" + (kvp.Value ?? "(null)"));
                    }
                    diag.Add("QB row: " + string.Join("; ", keys));
                }

                // Filter by TxnDate — parse as DateTime and compare only the date part
                diag.Add($"Filtering with CC values: TxnDate={txnDateValue}, Amount={amountValue}");
                var filtered = new List<Dictionary<string, string>>();
                // A row is kept only when it has a TxnDate, both its date and the Content Central
                // date parse, and their calendar days are equal; any time of day is ignored.
                // DateTime.TryParse uses the current culture, so the server culture decides how
                // both strings are read.
                foreach (var row in qbResults)
                {
                    if (row.TryGetValue("TxnDate", out string qbTxnDate))
                    {
                        if (DateTime.TryParse(qbTxnDate, out DateTime qbDate) &&
                            DateTime.TryParse(txnDateValue, out DateTime ccDate))
                        {
                            if (qbDate.Date != ccDate.Date)
                            {
                                diag.Add($"TxnDate mismatch: QB='{qbTxnDate}' vs CC='{txnDateValue}'");
                                continue;
                            }
                        }
                        else
                        {
                            diag.Add($"TxnDate parse failed: QB='{qbTxnDate}' vs CC='{txnDateValue}'");
                            continue;
                        }
                    }
                    else
                    {
                        diag.Add("TxnDate key missing from QB result");
                        continue;
                    }

                    filtered.Add(row);
                }

                // Rows that survive the date filter; the caller treats a non-empty list as a
                // QuickBooks duplicate.
                return filtered;
            }
            catch (Exception ex)
            {
                diag.Add("QB EXCEPTION: " + ex.ToString());
                LogHelper.Log(ex, TraceEventType.Error, "QuickBooksDesktopIntegration");
                return new List<Dictionary<string, string>>();
            }
        }
    }
}
