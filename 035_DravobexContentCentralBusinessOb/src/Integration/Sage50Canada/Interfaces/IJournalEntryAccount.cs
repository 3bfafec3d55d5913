namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Interfaces
{
    /// <summary>
    /// Represents an interface for a Sage50Canada.
    /// Used to aid in ensuring that all interfaced Accounting systems have the same amount of methods.
    /// </summary>
    interface IJournalEntryAccount
    {
        /// <summary>
        /// Returns the Journal Entry Account Line Items for a particular BOINST.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>A string array containing all of the Journal Entry Account Line Items.</returns>
        string[] GetJournalEntryAccountLineItems(string propertyName);
    }
}
