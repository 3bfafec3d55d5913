/*
 * Plain data holders with no logic of their own. FieldPrediction is a public result for a target
 * field: its value, counts, confidence and specificity. AssociationTuple is an internal record
 * pairing a context hash and its fields with a target field value.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public class FieldPrediction
    {
        public Guid TargetFieldId { get; set; }
        public string TargetFieldName { get; set; }
        public string Value { get; set; }
        public int HitCount { get; set; }
        public int OverrideCount { get; set; }
        public float Confidence { get; set; }
        public int Specificity { get; set; }
    }

    internal class AssociationTuple
    {
        public string ContextHash;
        public string ContextFields;
        public int Specificity;
        public string TargetFieldName;
        public string TargetFieldValue;
    }
}
