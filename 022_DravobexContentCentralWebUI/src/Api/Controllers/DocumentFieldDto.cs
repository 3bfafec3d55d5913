/*
 * Describes one field of an existing document. It holds the field's value and type plus the
 * display and formatting hints seen on capture fields. It also carries read-only state, the id of
 * a field it depends on, and an optional balance-check line-item field id.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocumentFieldDto
    {
        /// <summary>
        /// Written out in full because this file imports only System and not the Helpers namespace.
        /// </summary>
        public Dravobex.ContentCentral.WebUI.Api.Helpers.FieldSelectionValueDto SelectionValue { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public bool MultiLineText { get; set; }
        public int? MultiLineTextHeight { get; set; }
        public bool IsRequired { get; set; }
        public bool IsReadOnly { get; set; }
        public string[] Options { get; set; }
        public bool UseEntryList { get; set; }
        public bool AllowNewEntry { get; set; }
        public bool AddNewEntry { get; set; }
        public string Format { get; set; }
        public bool UseCustomMask { get; set; }
        public bool LeftPad { get; set; }
        public string LeftPadChar { get; set; }
        public bool RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool IsKeyField { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>
        /// A string reference, so it is null when no field id is given.
        /// </summary>
        public string DependsOnFieldId { get; set; }
        public bool HasDependentChoices { get; set; }
        public bool AllowMultiSelect { get; set; }
        public string BalanceCheckLineItemFieldId { get; set; }
    }
}
