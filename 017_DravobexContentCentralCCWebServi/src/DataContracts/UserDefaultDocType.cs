/*
 * Links a user and a catalog to an optional document type as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    [DataContract(Name = "UserDefaultDocType", Namespace = "http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class UserDefaultDocType
    {
        [DataMember(Name = "UserId")]
        public Guid UserId { get; set; }
        [DataMember(Name = "CatalogId")]
        public Guid CatalogId {get; set; }
        /// <summary>
        /// Nullable, so null can be sent for this value, while both other ids read Guid.Empty when
        /// absent.
        /// </summary>
        [DataMember(Name = "DocTypeId")]
        public Guid? DocTypeId {get; set; }
    }
}
