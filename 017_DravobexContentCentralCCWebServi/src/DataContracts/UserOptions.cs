/*
 * Holds one user's preference settings as a data contract: notification flags, document opening
 * and printing behaviour, language, default capture catalog, display modes, signature text and
 * fonts, and a free-form XML string. Members have no logic and none sets an Order, so the
 * serializer writes them alphabetically by Name, whatever their declaration order.
 */
using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    [DataContract(Name = "UserOptions", Namespace = "http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class UserOptions
    {
        /// <summary>
        /// IsRequired is not set, so any missing element leaves its default: Guid.Empty, false or
        /// null.
        /// </summary>
        [DataMember(Name = "UserId")]
        public Guid UserId { get; set; }
        [DataMember(Name = "SendCopyToEmail")]
        public bool SendCopyToEmail { get; set; }
        [DataMember(Name = "NotifyApprovalQueue")]
        public bool NotifyApprovalQueue { get; set; }
        [DataMember(Name = "NotifyWorkQueue")]
        public bool NotifyWorkQueue { get; set; }
        [DataMember(Name = "NotifyZonalRecognition")]
        public bool NotifyZonalRecognition { get; set; }
        [DataMember(Name = "NotifyUnprocessed")]
        public bool NotifyUnprocessed { get; set; }
        [DataMember(Name = "AutoOpenFirstDoc")]
        public bool AutoOpenFirstDoc { get; set; }
        [DataMember(Name = "DoubleClickOpen")]
        public bool DoubleClickOpen { get; set; }
        /// <summary>
        /// This and Language are nullable enums, so a null can be sent for either instead of the
        /// enum's zero value.
        /// </summary>
        [DataMember(Name = "AutoPrintQCard")]
        public AutoPrintQCardOnOpen? AutoPrintQCard { get; set; }
        [DataMember(Name = "Language")]
        public Language? Language {get; set; }
        /// <summary>
        /// Nullable, so null can be sent here, unlike the non-nullable UserId.
        /// </summary>
        [DataMember(Name = "DefaultCaptureCatalogId")]
        public Guid? DefaultCaptureCatalogId {get; set; }
        /// <summary>
        /// Kept as one string; this class neither parses nor checks the XML inside it.
        /// </summary>
        [DataMember(Name = "XmlKeyValuePairs")]
        public string XmlKeyValuePairs { get; set; }
        [DataMember(Name = "RefreshGridOnDocPropChange")]
        public bool RefreshGridOnDocPropChange { get; set; }
        [DataMember(Name = "DisablePDFStreaming")]
        public bool DisablePDFStreaming { get; set; }
        [DataMember(Name = "EnableSubstitute")]
        public bool EnableSubstitute { get; set; }
        /// <summary>
        /// A free string rather than an enum, so the contract places no limit on its values.
        /// </summary>
        [DataMember(Name = "ContentMode")]
        public string ContentMode { get; set; }
        [DataMember(Name = "UseClassicMode")]
        public bool UseClassicMode { get; set; }
        /// <summary>
        /// The six Signature_ members pair each text with its font name; nothing here requires both
        /// of a pair to be set.
        /// </summary>
        [DataMember(Name = "Signature_SignatureText")]
        public string Signature_SignatureText { get; set; }
        [DataMember(Name = "Signature_SignatureTextFontName")]
        public string Signature_SignatureTextFontName { get; set; }
        [DataMember(Name = "Signature_PrintedName")]
        public string Signature_PrintedName { get; set; }
        [DataMember(Name = "Signature_PrintedNameFontName")]
        public string Signature_PrintedNameFontName { get; set; }
        [DataMember(Name = "Signature_Initials")]
        public string Signature_Initials { get; set; }
        [DataMember(Name = "Signature_InitialsFontName")]
        public string Signature_InitialsFontName { get; set; }
    }
}
