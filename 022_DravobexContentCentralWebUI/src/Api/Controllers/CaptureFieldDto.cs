/*
 * Describes one field on a capture form. It carries the field's identity (GlobalFieldId, Id, Name,
 * DisplayName) and its data Type, plus input hints such as multi-line text, options and entry
 * lists. It also holds formatting rules such as mask, padding and date format. The type only holds
 * values. SelectionValue uses FieldSelectionValueDto from the imported Helpers namespace.
 */
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class CaptureFieldDto
    {
        public FieldSelectionValueDto SelectionValue { get; set; }
        public string GlobalFieldId { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Type { get; set; }
        public bool MultiLineText { get; set; }
        /// <summary>
        /// Nullable, so an omitted height stays null rather than becoming 0.
        /// </summary>
        public int? MultiLineTextHeight { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }
        public string[] Options { get; set; }
        public bool UseEntryList { get; set; }
        public bool AllowNewEntry { get; set; }
        public bool AddNewEntry { get; set; }
        /// <summary>
        /// Nullable, so null means no length was given, which is different from a length of 0.
        /// </summary>
        public int? MaxLength { get; set; }
        public bool AutoCaptureDate { get; set; }
        public string DateFormat { get; set; }
        public bool IsKeyField { get; set; }
        public string Format { get; set; }
        public bool UseCustomMask { get; set; }
        public bool LeftPad { get; set; }
        /// <summary>
        /// LeftPadChar and RightPadChar are strings, not chars, so they can be null or longer than
        /// one character; they are paired with the LeftPad and RightPad flags.
        /// </summary>
        public string LeftPadChar { get; set; }
        public bool RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool AutoIncrement { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool IsHidden { get; set; }
        public bool HasDependentChoices { get; set; }
    }
}
