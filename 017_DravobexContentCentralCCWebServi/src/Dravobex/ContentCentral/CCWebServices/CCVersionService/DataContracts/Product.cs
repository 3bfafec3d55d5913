/*
 * Product names sent in version requests. Members serialize by name and start at 1, so an unset
 * value of 0 matches none and fails the service's conversion.
 */
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.CCVersionService.DataContracts
{
    [DataContract(Name = "Product",
        Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/DataContracts/")]
    public enum Product
    {
        [EnumMember(Value = "ContentDirector")]
        ContentDirector = 1,
        [EnumMember(Value = "RicohConnector")]
        RicohConnector = 2,
        [EnumMember(Value = "OfficeIntegration")]
        OfficeIntegration = 3
    }
}
