using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101
{
    /// <summary>
    /// Members serialize by name, so renaming one changes the wire text, while the explicit numbers
    /// keep ordinal values fixed. A zero-initialized value reads as UNKNOWN_DESTINATION_TYPE, not
    /// UNKNOWN, which is 7.
    /// </summary>
    [DataContract]
    public enum CCWebServiceFaults
    {
        /// <summary>
        /// The destination type does not exist.
        /// </summary>
        [EnumMember]
        UNKNOWN_DESTINATION_TYPE = 0,
        /// <summary>
        /// The processing type is not specified.
        /// </summary>
        [EnumMember]
        UNKNOWN_PROCESSING_TYPE = 1,
        /// <summary>
        /// The provided document identifier does not exist.
        /// </summary>
        [EnumMember]
        DOCUMENT_ID_DOES_NOT_EXIST = 2,
        /// <summary>
        /// The provided document token is invalid.
        /// </summary>
        [EnumMember]
        DOCUMENT_TOKEN_IS_INVALID = 3,
        /// <summary>
        /// The provided files were not found by Content Central.
        /// </summary>
        [EnumMember]
        FILES_NOT_FOUND = 4,
        /// <summary>
        /// There was a error with one or more file names.
        /// </summary>
        [EnumMember]
        FILE_NAME_ERROR = 5,
        /// <summary>
        /// The number of documents provided does not match the number of files
        /// that were sent.
        /// </summary>
        [EnumMember]
        DOCUMENT_COUNT_INCORRECT = 6,
        /// <summary>
        /// We encountered an unknown error.
        /// </summary>
        [EnumMember]
        UNKNOWN = 7,
        /// <summary>
        /// The user passthrough is not currently supported.
        /// </summary>
        [EnumMember]
        USER_PASSTHROUGH_ERROR = 8,
        /// <summary>
        /// The Enable Billing field is not supported.
        /// </summary>
        [EnumMember]
        ENABLEBILLING_ERROR = 9
    }
}
