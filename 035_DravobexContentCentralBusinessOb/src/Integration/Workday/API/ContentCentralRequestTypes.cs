using System;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API
{
    /// <summary>
    /// An enumerator for the versions of the Workday API.
    /// </summary>
    public enum Versions
    {
        /// <summary>
        /// Facilities: Version 29.1
        /// </summary>
        v29_1,  
        /// <summary>
        /// Version 31.2 of the Workday API; members are listed oldest first.
        /// </summary>
        v31_2
    }

    /// <summary>
    /// Why a Workday supplier invoice submission failed; General covers any case not matched by a
    /// more specific reason.
    /// </summary>
    public enum WorkdaySubmissionExceptionReason
    {   
        /// <summary>
        /// An Unspecified exception reason 
        /// </summary>
        General,
        /// <summary>
        /// Typically does not contain a Workday Reference attribute, signifies that the Purchase Order submitted was invalid.
        /// </summary>
        InvalidPurchaseOrderNumber,
        /// <summary>
        /// Signifies that an existing Supplier Invoice with this Reference exists in Workday already.
        /// </summary>
        InvoiceAlreadySubmitted
    }
}
