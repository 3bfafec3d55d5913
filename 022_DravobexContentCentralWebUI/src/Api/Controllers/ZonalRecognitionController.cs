/*
 * Defines the data shapes for zonal recognition on a doc type. The response holds the doc type's
 * fields, its zones, option lists and a defaults object, and the update request sends the whole
 * zone list back at once. A zone is placed by a page number, four decimals and two tolerances, and
 * each zone can hold a regular expression, custom barcode length limits and one condition on
 * another field. The response types include display strings such as FieldName, ConditionFieldName
 * and ConditionSummary that the request types lack, so a request names fields by id only.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// The option lists are EnumOptionResponse Value/Label pairs. Defaults is a single object with
    /// no initializer, so it is null until assigned.
    /// </summary>
    public class ZonalRecognitionResponse
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public List<ZonalRecognitionFieldResponse> Fields { get; set; }
        public List<ZonalRecognitionZoneResponse> Zones { get; set; }
        public List<EnumOptionResponse> RecognitionTypes { get; set; }
        public List<EnumOptionResponse> ConditionOperators { get; set; }
        public List<EnumOptionResponse> BarcodeTypes { get; set; }
        public ZonalRecognitionDefaultsResponse Defaults { get; set; }
    }

    /// <summary>
    /// A field that a zone can target. FieldChoices is a list of strings beside the UseEntryList
    /// flag; they are separate properties.
    /// </summary>
    public class ZonalRecognitionFieldResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DataType { get; set; }
        public bool UseEntryList { get; set; }
        public List<string> FieldChoices { get; set; }
    }

    /// <summary>
    /// One zone as returned to a client. ItemOrder is a plain int, and ConditionSummary is a
    /// precomputed string beside the separate condition parts.
    /// </summary>
    public class ZonalRecognitionZoneResponse
    {
        public string Id { get; set; }
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public string RecognitionType { get; set; }
        public bool Enabled { get; set; }
        public int PageNumber { get; set; }
        public decimal LeftPosition { get; set; }
        public decimal TopPosition { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        /// <summary>
        /// HorizontalTolerance and VerticalTolerance are decimals kept apart from the rectangle;
        /// the type gives no unit for them.
        /// </summary>
        public decimal HorizontalTolerance { get; set; }
        public decimal VerticalTolerance { get; set; }
        public bool RemoveSpaces { get; set; }
        public bool RemovePageWhenQualified { get; set; }
        public bool BeginNewDocumentOnQualifiedZone { get; set; }
        public bool BeginNewDocumentOnlyIfValueChanges { get; set; }
        public bool UseRegularExpression { get; set; }
        public string RegularExpression { get; set; }
        public string CustomBarcodeType { get; set; }
        /// <summary>
        /// The barcode minimum and maximum lengths are plain ints, and both read 0 when unset.
        /// </summary>
        public int CustomBarcodeMinLength { get; set; }
        public int CustomBarcodeMaxLength { get; set; }
        public bool ConditionEnabled { get; set; }
        public string ConditionFieldId { get; set; }
        public string ConditionFieldName { get; set; }
        public string ConditionOperator { get; set; }
        public string ConditionValue { get; set; }
        public string ConditionSummary { get; set; }
        public int ItemOrder { get; set; }
    }

    /// <summary>
    /// Default values for a new zone. It has the zone's settings without Id, FieldId, FieldName,
    /// ConditionFieldId, ConditionFieldName, ConditionSummary or ItemOrder, so the defaults never
    /// name a target field.
    /// </summary>
    public class ZonalRecognitionDefaultsResponse
    {
        public bool Enabled { get; set; }
        public string RecognitionType { get; set; }
        public int PageNumber { get; set; }
        public decimal LeftPosition { get; set; }
        public decimal TopPosition { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal HorizontalTolerance { get; set; }
        public decimal VerticalTolerance { get; set; }
        public bool RemoveSpaces { get; set; }
        public bool RemovePageWhenQualified { get; set; }
        public bool BeginNewDocumentOnQualifiedZone { get; set; }
        public bool BeginNewDocumentOnlyIfValueChanges { get; set; }
        public bool UseRegularExpression { get; set; }
        public string RegularExpression { get; set; }
        public string CustomBarcodeType { get; set; }
        public int CustomBarcodeMinLength { get; set; }
        public int CustomBarcodeMaxLength { get; set; }
        public bool ConditionEnabled { get; set; }
        public string ConditionOperator { get; set; }
        public string ConditionValue { get; set; }
    }

    /// <summary>
    /// Carries the full list of zones in one body; a null Zones and an empty Zones are different
    /// values here.
    /// </summary>
    public class UpdateZonalRecognitionRequest
    {
        public List<UpdateZonalRecognitionZoneRequest> Zones { get; set; }
    }

    /// <summary>
    /// One zone to save. It has no ItemOrder, so the only order it conveys is its place in the
    /// Zones list, and it names fields only through FieldId and ConditionFieldId. Its value types
    /// are not nullable, so an omitted bool reads false and an omitted number reads 0.
    /// </summary>
    public class UpdateZonalRecognitionZoneRequest
    {
        public string Id { get; set; }
        public string FieldId { get; set; }
        public string RecognitionType { get; set; }
        public bool Enabled { get; set; }
        public int PageNumber { get; set; }
        public decimal LeftPosition { get; set; }
        public decimal TopPosition { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal HorizontalTolerance { get; set; }
        public decimal VerticalTolerance { get; set; }
        public bool RemoveSpaces { get; set; }
        public bool RemovePageWhenQualified { get; set; }
        public bool BeginNewDocumentOnQualifiedZone { get; set; }
        public bool BeginNewDocumentOnlyIfValueChanges { get; set; }
        public bool UseRegularExpression { get; set; }
        public string RegularExpression { get; set; }
        public string CustomBarcodeType { get; set; }
        public int CustomBarcodeMinLength { get; set; }
        public int CustomBarcodeMaxLength { get; set; }
        public bool ConditionEnabled { get; set; }
        public string ConditionFieldId { get; set; }
        public string ConditionOperator { get; set; }
        public string ConditionValue { get; set; }
    }
}
