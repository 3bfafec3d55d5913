namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.Financial_Management.Interfaces
{
    /// <summary>
    /// Contract for reading the payment term names of a Workday tenant.
    /// </summary>
    public interface IGet_Payment_Terms
    {
        /// <summary>
        /// Returns the names of all payment terms.
        /// </summary>
        string[] Get_Payment_Terms();
    }
}
