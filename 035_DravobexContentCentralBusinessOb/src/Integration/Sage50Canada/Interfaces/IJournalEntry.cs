namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces
{
    /// <summary>
    /// Represents an interface for a Sage50Canada.
    /// Used to aid in ensuring that all interfaced Accounting systems have the same amount of methods.
    /// </summary>
    interface IJournalEntry
    {
        /// <summary>
        /// Gets the journal entry number for a specific BOI_DRIV_JRNL instance.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>An A/P Invoice Journal Entry number.</returns>
        string GetJournalEntryNumber(string propertyName);
        
        /// <summary>
        /// Gets the vendor name for a specific BOI_DRIV_JRNL instance.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>A Vendor Name.</returns>
        string GetVendorName(string propertyName);
        
        /// <summary>
        /// Gets the invoice total for a specific BOI_DRIV_JRNL instance.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>The invoice total.</returns>
        int GetInvoiceTotal(string propertyName);
        
        /// <summary>
        /// Gets the vendor Id for a specific BOI_DRIV_JRNL instance.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>A Vendor Id.</returns>
        int GetVendorId(string propertyName);
	}
}
