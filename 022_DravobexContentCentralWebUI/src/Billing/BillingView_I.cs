/*
 * Billing page view contract that stands alone rather than extending IViewBase, so it repeats the
 * posted form data member. It redirects for authentication or returns the script for that
 * redirect, supplies the billing country list source, and reports errors and startup messages.
 * Contact, address, country and card fields are read and written, and separate methods return the
 * control ids for the country and card fields.
 */
using System;
using System.Collections.Specialized;

using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.Billing
{
    public interface BillingView_I
    {
        /// <summary>
        /// Redirects for authentication directly, while the next method returns the script content
        /// for that redirect instead.
        /// </summary>
        void RedirectForAuthentication();
        string GetScriptContentForAuthenticationRedirect();

        OnDemandComboBox2dDataTableDataSource GetBillingCountriesDataSource();

        /// <summary>
        /// Optionally navigates away once the error is closed; detailOptional replaces the inner
        /// exception's message as the detail text.
        /// </summary>
        void LogAndShowException(Exception ex, bool navigateAwayOnClose = false, string detailOptional = null);
        /// <summary>
        /// Both close options default to false, so a plain call sets neither.
        /// </summary>
        void ShowStartupMessage(string title, string message, bool navigateToHamburgerOnClose = false, bool reloadWithoutQueryStringOnClose = false);

        /// <summary>
        /// Return control ids for the country and the three card fields that follow.
        /// </summary>
        string GetIdForBillingCountry();
        string GetIdForBillingCardholder();
        string GetIdForBillingCardNumber();
        string GetIdForBillingCardExpiration();

        //
        // Replication of view base
        //
        NameValueCollection _formData
        {
            get;
            set;
        }
        //

        //
        // Properties
        //
        Guid? AuthenticatedAccount_Id
        {
            get;
        }
        string Email
        {
            get;
            set;
        }
        string BusinessName
        {
            get;
            set;
        }
        string ContactFirstName
        {
            get;
            set;
        }
        string ContactLastName
        {
            get;
            set;
        }
        string Phone
        {
            get;
            set;
        }

        string BillingAddress1
        {
            get;
            set;
        }
        string BillingCity
        {
            get;
            set;
        }
        string BillingState
        {
            get;
            set;
        }
        string BillingPostalCode
        {
            get;
            set;
        }

        /// <summary>
        /// Country is a combo box value, not a string like the other address fields.
        /// </summary>
        OnDemandComboBoxValue BillingCountry
        {
            get;
            set;
        }

        string BillingCardholder
        {
            get;
            set;
        }
        /// <summary>
        /// Card number and expiration are plain strings, with no format fixed by this contract.
        /// </summary>
        string BillingCardNumber
        {
            get;
            set;
        }
        string BillingCardExpiration
        {
            get;
            set;
        }
        //
    }
}
