/*
 * Carries a domain, user name and password as plain string members in a data contract, serialized
 * like any other member.
 */
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    [DataContract(Name = "RequesterCredentials", Namespace = "http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class RequesterCredentials
    {
        /// <summary>
        /// Written alphabetically by Name, as Domain, Password, Username.
        /// </summary>
        [DataMember(Name = "Domain")]
        public string Domain { get; set; }
		[DataMember(Name = "Password")]
        public string Password { get; set; }
		[DataMember(Name = "Username")]
        public string Username { get; set; }
    }
}
