using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
   /// <summary>
   /// Helpers for carrying field selection snapshots alongside scalar field values.
   /// </summary>
   public static class FieldSelectionSnapshotTransfer
   {
      // Keeps the scalar text of numeric and date fields in step with the
      // snapshot projection, so the snapshot still matches its text projection.
      internal static void UpdateScalarProjection(
         DocumentPropertiesCommon.IIndexFieldDataItem field,
         DocTypeField definition, FieldSelectionValue value,
         bool onlySetValueIfFieldDataHasContent)
      {
         // Nothing is written when the text already equals the projection; a null field text is
         // compared as empty.
         if (string.Equals(field.GetIndexFieldText() ?? string.Empty, value.Projection,
             StringComparison.Ordinal)) return;
         // Only numeric and date fields are rewritten, since their stored text may be formatted
         // differently from the projection; other types are left as they are.
         if (definition.DataTypeEnum != DocTypeFieldDataType.Numeric &&
             definition.DataTypeEnum != DocTypeFieldDataType.Date) return;
         DocumentPropertiesCommon.SetIndexFieldData(field, definition,
            value.Projection, onlySetValueIfFieldDataHasContent, false, true, null);
      }

      /// <summary>
      /// Returns the snapshots whose projection exactly matches the effective field value.
      /// A snapshot is discarded when the final metadata has a different exact value.
      /// </summary>
      public static Dictionary<Guid, FieldSelectionValue> MatchEffectiveValues(
         IDictionary<Guid, FieldSelectionValue> snapshots,
         IDictionary<Guid, string> effectiveValues)
      {
         if (effectiveValues == null) throw new ArgumentNullException("effectiveValues");
         // A null snapshot map returns null rather than an empty map, while a null effective map
         // is an error.
         if (snapshots == null) return null;
         return snapshots
            .Where(pair => pair.Value != null && effectiveValues.ContainsKey(pair.Key) &&
               string.Equals(effectiveValues[pair.Key] ?? string.Empty, pair.Value.Projection,
                  StringComparison.Ordinal))
            .ToDictionary(pair => pair.Key, pair => pair.Value);
      }
   }
}
