using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.Resource_Management.Interfaces
{
	/// <summary>
	/// Contract for the Workday supplier invoice link. Submission takes one header parameter set
	/// and one parameter set per invoice line. Each lookup returns Workday IDs as strings, and the
	/// property name passed in is sent to Workday. Callers should expect an empty array when
	/// nothing matches. The file name and the interface name differ, so search by the interface
	/// name.
	/// </summary>
	public interface IResource_Management
	{
        /// <summary>
        /// Submits a Supplier Invoice to the API using a RequestParam object containing our required properties.
        /// </summary>
        /// <param name="parameters">The supplier invoice mapping parameters.</param>
        /// <param name="lineItemParameters">The supplier invoice line mapping parameters.</param>
		void   SubmitSupplierInvoice(RequestParams parameters, RequestParams[] lineItemParameters);

        /// <summary>
        /// Returns a string array containing all of the Ids' of the Workday connection settings.
        /// </summary>
        /// <returns>A string array containing Connection IDs.</returns>
		string[] GetSupplierConnectionIds();

        /// <summary>
        /// Returns a string array containing all of the WIDs of the Workday suppliers.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>A string array containing Supplier Workday IDs.</returns>
        string[] GetSuppliers(string propertyName);

        /// <summary>
        /// Returns a string array containing all of the Ids' of the Workday purchase orders.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>A string array containing Purchase Order Workday IDs.</returns>
        string[] GetPurchaseOrders(string propertyName);

        /// <summary>
        /// Gets the Supplier contracts from Workday.
        /// </summary>
        /// <param name="propertyName">The name of the property to be sent to the interfaced system.</param>
        /// <returns>A string array containing the supplier contract WIDs.</returns>
        string[] GetSupplierContracts(string propertyName);
	}
}
