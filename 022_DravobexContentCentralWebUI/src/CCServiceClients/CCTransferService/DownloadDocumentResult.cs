#pragma warning disable 1591

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService
{
    /// <summary>
    /// Data contract enum; the name and namespace must match the service for values to deserialize.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="DownloadDocumentResult", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum DownloadDocumentResult
    {
        /// <summary>
        /// Each member needs EnumMember to be serialized; a value the service adds here will not
        /// deserialize without it.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMember]
        Success,
        [global::System.Runtime.Serialization.EnumMember]
        NoPermission,
        [global::System.Runtime.Serialization.EnumMember]
        NotFound,
    }
}
