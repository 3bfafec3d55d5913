/*
 * Decides whether a capture form is rebuilt from its template. One method compares two id-to-value
 * maps and returns the ids whose values differ. The other weighs the regeneration mode, whether
 * the document is signed, and whether any changed field name belongs to the template. A null map
 * or name list is treated as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class CaptureFormTemplateRegenerationPolicy
    {
        public static HashSet<Guid> ChangedFieldIds(
            IDictionary<Guid, string> originalValues,
            IDictionary<Guid, string> currentValues)
        {
            var changedIds = new HashSet<Guid>();
            originalValues = originalValues ??
                new Dictionary<Guid, string>();
            currentValues = currentValues ??
                new Dictionary<Guid, string>();

            // Iterating the union catches fields present on only one side. A missing key reads as
            // null, which is compared as empty, so a field absent before and now "" is not counted
            // as changed.
            foreach (Guid fieldId in originalValues.Keys.Union(currentValues.Keys))
            {
                string original;
                originalValues.TryGetValue(fieldId, out original);
                string current;
                currentValues.TryGetValue(fieldId, out current);
                // Values are compared ordinally, so "abc" becoming "ABC" counts as a change.
                if (!string.Equals(original ?? string.Empty,
                    current ?? string.Empty, StringComparison.Ordinal))
                {
                    changedIds.Add(fieldId);
                }
            }

            return changedIds;
        }

        public static bool ShouldRegenerate(
            DocTypeCaptureForm.RegenerateFromTemplateModeType mode,
            bool documentHasBeenSigned,
            bool originalValuesKnown,
            IEnumerable<string> changedFieldNames,
            IEnumerable<string> templateFieldNames)
        {
            if (mode == DocTypeCaptureForm.RegenerateFromTemplateModeType.Never)
            {
                return false;
            }

            if (mode == DocTypeCaptureForm.RegenerateFromTemplateModeType.UntilSigned &&
                documentHasBeenSigned)
            {
                return false;
            }

            // Without original values no diff is possible, so every mode not already excluded
            // above regenerates.
            if (!originalValuesKnown)
            {
                return true;
            }

            // Names match case-insensitively, so a change to "Title" triggers on a template field
            // "TITLE". An empty change list yields false.
            var templateFields = new HashSet<string>(
                templateFieldNames ?? Enumerable.Empty<string>(),
                StringComparer.OrdinalIgnoreCase);
            return (changedFieldNames ?? Enumerable.Empty<string>())
                .Any(templateFields.Contains);
        }
    }
}
