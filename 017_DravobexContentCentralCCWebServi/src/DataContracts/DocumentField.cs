using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    /// <summary>
    /// This shares the namespace of Document, so both belong to the same dated contract set. No
    /// member sets Order, so HasMultipleValues is written before Value and Values on the wire.
    /// Nothing here checks that Values is filled only when HasMultipleValues is true.
    /// </summary>
    [DataContract(Name = "DocumentField", Namespace = "http://www.vendor.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class DocumentField
    {
        #region DocTypeFieldId

        /// <summary>
        /// This is the id of a docTypeField - specifies type of field
        /// </summary>
        [DataMember]
        public Guid DocTypeFieldId { get; set; }

        #endregion

        #region Value

        /// <summary>
        /// This is the value wanted for update. This will be XML for
        /// certian types and will require parsing.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        #endregion

        #region Values

        /// <summary>
        /// Contains multiple values for DocTypeFields that have HasMultipleValues set to true
        /// </summary>
        [DataMember]
        public string[] Values { get; set; }

        #endregion

        #region HasMultipleValues

        /// <summary>
        /// Used by lookup DocType fields when the DocTypefield's HasMultipleValues = true
        /// </summary>
        [DataMember]
        public bool HasMultipleValues { get; set; }

        #endregion
    }
}
