using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Dravobex.ContentCentral.CaptureService.ResourceFiles;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    /// <summary>
    /// Performs zonal recognition on a pages using a particular doc type.
    /// </summary>
    public class ZonalRecognitionProcessor
    {
        // attributes
        private ZonalOcrProcessor _zonalOcrProcessor;
        private ZonalBarcodeProcessor _zonalBarcodeProcessor;
        private WriteEventLogEntryDelegate _writeEventLog;

        public ZonalRecognitionProcessor(
            ZonalOcrProcessor zonalOcrProcessor,
            ZonalBarcodeProcessor zonalBarcodeProcessor,
            WriteEventLogEntryDelegate writeEventLog)
        {
            _zonalOcrProcessor = zonalOcrProcessor;
            _zonalBarcodeProcessor = zonalBarcodeProcessor;
            _writeEventLog = writeEventLog;
        }

        public RecognitionZoneCollection PerformZonalRecognition(
            Guid docTypeId,
            CaptureJobSinglePageImageItemCollection pages,
            Dictionary<Guid, string> currentFieldsToUpdate,
            bool validateResults)
        {
            RecognitionZoneCollection results = new RecognitionZoneCollection();

            // find the zones for this doc type
            DocTypeFieldRecognitionZoneCollection docTypeFieldZones =
                new DocTypeFieldRecognitionZoneCollection();
            docTypeFieldZones.LoadZonesByDocType(docTypeId, true);

            // load the OCR settings
            OcrSettings ocrSettings = new OcrSettings();
            // Read once per call; it also decides below whether checksum-verified barcodes may
            // override existing field values.
            bool adaptiveEnabled = ocrSettings.AdvancedImagePreparationEnabled;
            _zonalBarcodeProcessor.AdvancedImagePreparationEnabled = adaptiveEnabled;
            _zonalBarcodeProcessor.BarcodeEngine = ocrSettings.BarcodeEngine;

            // tracks zonal OCR fields populated on this page chain (for multi-zone conflict handling)
            List<Guid> zonalOcrFieldsProcessed = new List<Guid>();
            // Bitonal-fallback constraint: barcode-field IDs whose zone
            // already decoded with checksum-verifying symbologies; their zone-retry passes
            // skip the fallback to avoid double image processing.
            HashSet<Guid> enhancedCheckSatisfiedFieldIds = new HashSet<Guid>();

            foreach (DocTypeFieldRecognitionZone dtfrz in docTypeFieldZones)
            {
                // Zone conditions are checked against currentFieldsToUpdate as it is being filled,
                // so earlier zones' results can enable or disable later zones.
                if (ShouldProcessZone(dtfrz, currentFieldsToUpdate))
                {
                    // get the associated page
                    int page = dtfrz.PageNumber.Value;
                    // PageNumber is 1-based; a zone on a page beyond the supplied pages is skipped
                    // with no result and no log entry, e.g. page 3 with 2 pages.
                    if (page <= pages.Count)
                    {
                        CaptureJobSinglePageImageItem csji = new Dravobex.ContentCentral.BusinessObjects.CaptureJobSinglePageImageItem();
                        csji.LoadByPrimaryKey(pages[page - 1].Id.Value);

                        // perform the recognition
                        RecognitionZone rz = null;
                        try
                        {
                            switch (dtfrz.RecognitionTypeEnum)
                            {
                                case ZonalRecognitionType.Barcode:
                                    // Set before every barcode zone because the processor instance
                                    // is shared across zones; stale state from a previous field
                                    // would otherwise carry over.
                                    _zonalBarcodeProcessor.SkipBitonalFallback =
                                        adaptiveEnabled &&
                                        enhancedCheckSatisfiedFieldIds.Contains(dtfrz.DocTypeFieldId.Value);
                                    rz = _zonalBarcodeProcessor.PerformZonalRecognition(dtfrz, csji);
                                    break;
                                case ZonalRecognitionType.Ocr:
                                    rz = _zonalOcrProcessor.PerformZonalRecognition(dtfrz, csji);
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // if an exception is thrown, then write it to the event log and continue;
                            // this should allow processing of subsequent zones to proceed
                            string msg = LocalizedResources.SR_CaptureService_UnexpectedError;
                            // The zone yields no result and the loop continues with the next zone;
                            // the full inner-exception chain is appended so the root cause reaches
                            // the event log.
                            msg += Environment.NewLine + Environment.NewLine;
                            msg += "== " + LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
                            msg += ex.ToString() + Environment.NewLine + Environment.NewLine;
                            while (ex.InnerException != null)
                            {
                                ex = ex.InnerException;
                                msg += "== " + LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
                                msg += ex.ToString() + Environment.NewLine + Environment.NewLine;
                            }
                            _writeEventLog(msg, EventLogEntryType.Error);
                        }

                        if (rz != null)
                        {
                            // store the result of the recognition
                            results.Add(rz);

                            // Barcode field decoded with a checksum-verified symbology — skip its
                            // remaining Bitonal-fallback zone passes.
                            if (adaptiveEnabled &&
                                dtfrz.RecognitionTypeEnum == ZonalRecognitionType.Barcode &&
                                rz.HasChecksum &&
                                !string.IsNullOrEmpty(rz.Result))
                            {
                                // Only a non-empty, checksum-verified decode marks the field, so
                                // later zones for the same field skip the bitonal fallback from
                                // then on.
                                enhancedCheckSatisfiedFieldIds.Add(dtfrz.DocTypeFieldId.Value);
                            }

                            // zonal OCR fields: if the field already holds a non-empty value that was not
                            // set by a zonal OCR zone here, keep the original; otherwise update so the
                            // latest result is used.
                            if (dtfrz.RecognitionTypeEnum == ZonalRecognitionType.Ocr)
                            {
                                if (currentFieldsToUpdate.ContainsKey(dtfrz.DocTypeFieldId.Value))
                                {
                                    // A zonal OCR result replaces the current value only if that
                                    // value is empty or was itself written by an earlier OCR zone
                                    // in this call; a value supplied by the caller is kept and
                                    // this result dropped.
                                    if (string.IsNullOrEmpty(currentFieldsToUpdate[dtfrz.DocTypeFieldId.Value]) ||
                                        zonalOcrFieldsProcessed.Contains(dtfrz.DocTypeFieldId.Value))
                                    {
                                        currentFieldsToUpdate[dtfrz.DocTypeFieldId.Value] = rz.Result;
                                        if (!zonalOcrFieldsProcessed.Contains(dtfrz.DocTypeFieldId.Value))
                                        {
                                            zonalOcrFieldsProcessed.Add(dtfrz.DocTypeFieldId.Value);
                                        }
                                    }
                                    else
                                    {
                                        // keep previous non-empty value; remove this result
                                        results.Remove(rz);
                                    }
                                }
                                else
                                {
                                    // A field absent from the dictionary is added here, so the
                                    // caller's dictionary gains new keys as a side effect.
                                    currentFieldsToUpdate[dtfrz.DocTypeFieldId.Value] = rz.Result;
                                    if (!zonalOcrFieldsProcessed.Contains(dtfrz.DocTypeFieldId.Value))
                                    {
                                        zonalOcrFieldsProcessed.Add(dtfrz.DocTypeFieldId.Value);
                                    }
                                }
                            }
                            else if (!adaptiveEnabled)
                            {
                                // without adaptive image preparation the latest result always wins
                                currentFieldsToUpdate[dtfrz.DocTypeFieldId.Value] = rz.Result;
                            }
                            else
                            {
                                // Adaptive mode: a later zone overrides an existing non-empty value
                                // only when its barcode is checksum-verified.
                                bool existing = currentFieldsToUpdate.TryGetValue(
                                    dtfrz.DocTypeFieldId.Value, out string existingValue)
                                    && !string.IsNullOrEmpty(existingValue);

                                // A missing or empty existing value is always filled, even by an
                                // unverified barcode.
                                if (!existing)
                                {
                                    currentFieldsToUpdate[dtfrz.DocTypeFieldId.Value] = rz.Result;
                                }
                                else if (rz.HasChecksum)
                                {
                                    // Checksum-verified symbology: trust the new value.
                                    if (existingValue != rz.Result)
                                    {
                                        _writeEventLog(string.Format(
                                            "Adaptive image preparation: checksum-verified barcode overrode field value '{0}' -> '{1}'.",
                                            existingValue, rz.Result), EventLogEntryType.Information);
                                    }
                                    // When the value is unchanged no log entry is written, but the
                                    // assignment still runs.
                                    currentFieldsToUpdate[dtfrz.DocTypeFieldId.Value] = rz.Result;
                                }
                                else
                                {
                                    // Unverified barcode: does NOT override — keep the existing value.
                                    results.Remove(rz);
                                }
                            }
                        }
                    }
                }
            }

            // Trimming happens only after all conflict decisions, so comparisons above use
            // untrimmed text, and the dictionary keeps untrimmed values.
            foreach (RecognitionZone zf in results)
            {
                // trim the recognition result
                zf.Result = zf.Result.Trim();
            }

            // validation
            if (validateResults) results.ValidateResults();

            return results;
        }

        protected bool ShouldProcessZone(
            DocTypeFieldRecognitionZone dtfrz,
            Dictionary<Guid, string> currentFields)
        {
            // the zone must be enabled
            if (!dtfrz.Enabled.Value) return false;

            // get the doc type field id and a value indicating if the doc type set a field condition
            Guid ctrlDocTypeFieldId = dtfrz.DocTypeFieldRecognitionZoneCondition.DocTypeFieldId.Value;
            // An empty condition field id means the zone is unconditional.
            if (ctrlDocTypeFieldId == Guid.Empty) return true;

            // will need to search the current fields; and if the field is not present, then this
            // zone should not be processed
            string currentFieldValue = null;
            currentFields.TryGetValue(ctrlDocTypeFieldId, out currentFieldValue);
            // A condition on a field missing from the current values fails the zone; an empty
            // string is still compared.
            if (currentFieldValue == null) return false;

            switch (dtfrz.DocTypeFieldRecognitionZoneCondition.ConditionOperatorEnum)
            {
                case RecognitionZoneConditionOperator.Equals:
                    // Equality ignores case using invariant culture, so "ABC" matches "abc".
                    if (String.Compare(currentFieldValue, dtfrz.DocTypeFieldRecognitionZoneCondition.DocTypeFieldValue, StringComparison.InvariantCultureIgnoreCase) == 0)
                        return true;
                    break;

                case RecognitionZoneConditionOperator.Contains:
                    // Both sides are lowercased invariantly to make the substring test
                    // case-insensitive; an empty condition value matches any present field.
                    string condition = dtfrz.DocTypeFieldRecognitionZoneCondition.DocTypeFieldValue.ToLowerInvariant();
                    string fieldValue = currentFieldValue.ToLowerInvariant();
                    if (fieldValue.Contains(condition))
                        return true;
                    break;

                default:
                    break;
            }

            // Unknown operators never let the zone run.
            return false;
        }
    }
}
