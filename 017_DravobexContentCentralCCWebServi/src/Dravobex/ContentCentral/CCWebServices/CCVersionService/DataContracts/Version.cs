/*
 * A four-part version sent in version replies. Each part is an int defaulting to 0, which is what
 * GetVersionInfo returns for a product it cannot load.
 */
using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.CCVersionService.DataContracts
{
    [DataContract(Name = "Version",
        Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/DataContracts/")]
    public class Version
    {
        [DataMember(Name = "Major")]
        public int Major { get; set; }

        [DataMember(Name = "Minor")]
        public int Minor { get; set; }

        [DataMember(Name = "Build")]
        public int Build { get; set; }

        [DataMember(Name = "Revision")]
        public int Revision { get; set; }
    }
}
