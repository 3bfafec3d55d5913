/*
 * Holds plain mutable data with no behaviour: a field description, a filing definition, and the
 * filing items that the filing definition keeps in two lists, one for folders and one for files.
 * Nothing is validated or initialised here, so every string and list property starts as null.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    public sealed class IntegrationFieldDefinition
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ValueType { get; set; }
        public bool Required { get; set; }
        public bool Multiple { get; set; }
        public string ValueOwner { get; set; }
        /// <summary>
        /// Nullable, so null means no value was set, which stays distinct from zero.
        /// </summary>
        public int? MaximumLength { get; set; }
        public int? DecimalPlaces { get; set; }
        public IList<string> Choices { get; set; }
        public Guid? LineItemGroupId { get; set; }
        public int? LineItemOrder { get; set; }
        public bool Hidden { get; set; }
        public bool Extractable { get; set; }
        public IList<string> Warnings { get; set; }

        /// <summary>
        /// Internal, so code outside this assembly can neither read nor set it.
        /// </summary>
        internal string BuilderDateFormat { get; set; }
    }

    public sealed class IntegrationFilingDefinition
    {
        public bool FolderBuildingEnabled { get; set; }
        public bool FileBuildingEnabled { get; set; }
        public string EmptyFieldText { get; set; }
        public string InvalidCharacterReplacement { get; set; }
        /// <summary>
        /// Both item lists start as null until assigned, so readers must allow for that.
        /// </summary>
        public IList<IntegrationFilingItem> FolderItems { get; set; }
        public IList<IntegrationFilingItem> FileItems { get; set; }
    }

    public sealed class IntegrationFilingItem
    {
        public string Kind { get; set; }
        public Guid? FieldId { get; set; }
        public string Literal { get; set; }
        public string DatePart { get; set; }
        /// <summary>
        /// Null here leaves the count unset, distinct from zero.
        /// </summary>
        public int? MaximumCharacters { get; set; }
    }
}
