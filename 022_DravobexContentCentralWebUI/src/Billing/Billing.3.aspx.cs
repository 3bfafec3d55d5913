/*
 * Runs the administrator billing page. On a normal request it confirms the signed-in account is an
 * administrator, then either applies an enable/disable billing request from the form data or loads
 * the subscription account into the view. On an Ajax request, Ajax_GetContent repeats the admin
 * check and hands off to Ajax_UpdateAndReturnContent. That method validates the posted fields,
 * saves contact and address data, settles the card, pushes the result to the CRM through
 * BillingManager, saves again and returns client script. _subAccount is the shared state; each
 * path refills it from BillingManager before using it.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.Billing
{
    public class BillingPresenter : MaterialDesignPresenter
    {
        // ********************************************************************
        // Private Variables
        BillingView_I _localView;
        /// <summary>
        /// Serves two roles: it pads the stored last four digits for display, and a submitted card
        /// number that starts with it is taken to be that unchanged masked value rather than a new
        /// card.
        /// </summary>
        const char _cardMaskCharacter = '*';
        /// <summary>
        /// Form-data keys read by ProcessQueryStringAndReturnIfShouldContinue; enable and syncAdmin
        /// are read as integers and compared with 1.
        /// </summary>
        const string _keyEnable = "enable";
        const string _keyEmail = "email";
        const string _keySyncAdmin = "syncAdmin";
        /// <summary>
        /// Starts as an empty account so it is not null before a load; BillingManager calls replace
        /// it through out parameters.
        /// </summary>
        BusinessObjects.SubscriptionAccount _subAccount = new BusinessObjects.SubscriptionAccount();
        //***********************************************************************
        /// Public Methods

        public BillingPresenter(BillingView_I view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;
            view._formData = formData;
            try
            {
                // Any exception from this call or from the steps below lands in the catch at the
                // end, which logs and shows it, so no later setup step runs.
                AppCode.SqlTester.TestSQL();
                // Ajax requests skip all of this setup; Ajax_GetContent does its own admin check
                // on each request.
                if (!isAjax)
                {
                    //check authentication
                    if (!_localView.AuthenticatedAccount_Id.HasValue || !VerifyUserIsAdmin(_localView.AuthenticatedAccount_Id.Value))
                    {
                        // An unauthenticated or non-admin account is sent away before any billing
                        // data is read or changed.
                        _localView.RedirectForAuthentication();
                        return;
                    }
                    //process querystring
                    if (!ProcessQueryStringAndReturnIfShouldContinue())
                        return;
                    //initialize
                    if (!InitalizePageAndReturnIfShouldContinue())
                        return;
                }
            }
            catch (Exception ex) { _localView.LogAndShowException(ex, false); }
        }

        /// <summary>
        /// True only when the user row loads for this id and that user is an administrator; a
        /// failed load returns false without checking the role.
        /// </summary>
        private bool VerifyUserIsAdmin(Guid userId)
        {
            var user = new BusinessObjects.User();
            return (user.LoadByPrimaryKey(userId) && user.IsAdministrator());
        }

        /// <summary>
        /// Returns false when the request has been fully handled here (a read error, or an
        /// enable/disable request), telling the constructor to skip page initialization.
        /// </summary>
        bool ProcessQueryStringAndReturnIfShouldContinue()
        {
            int? queryStringEnable = null;
            int? queryStringSyncAdmin = null;
            string queryStringEmail = null;
            try
            {
                queryStringEnable = BusinessObjects.Web.KeyValueUtility.GetIntFromCollectionByKey(_formData, _keyEnable);
                queryStringEmail = BusinessObjects.Web.KeyValueUtility.GetStringFromCollectionByKey(_formData, _keyEmail);
                queryStringSyncAdmin = BusinessObjects.Web.KeyValueUtility.GetIntFromCollectionByKey(_formData, _keySyncAdmin);
            }
            catch (Exception ex)
            {
                // If reading any of the three values throws, processing ends with this message and
                // no billing change is attempted.
                _localView.LogAndShowException(ex, false, "Please re-open the Billing page to return to your back office");
                return false;
            }
            // Only the presence of enable triggers the switch: enable=1 turns billing on, any
            // other integer turns it off, and a missing syncAdmin counts as 0, so enable=1&email=x
            // gives EnableBilling(true, "x", false, ...).
            if (queryStringEnable.HasValue)
            {
                var manager = new BusinessObjects.BillingManager();
                // The manager receives three callbacks: one logs errors, one shows the
                // billing-enabled message and one shows the billing-disabled message; which of
                // them run is up to EnableBilling.
                manager.EnableBilling(queryStringEnable.Value == 1, queryStringEmail, (queryStringSyncAdmin.GetValueOrDefault() == 1), out _subAccount, ex =>
                {
                    Base.Utility.Utility.LogException(ex);
                }, () =>
                {
                    _localView.ShowStartupMessage(Properties.Resources.md_MessageBox_Title_Success, Properties.Resources.messagebox_body_SubscriptionBillingEnabled, false, true); //no redirect
                }, () =>
                {
                    _localView.ShowStartupMessage(Properties.Resources.md_MessageBox_Title_Success, Properties.Resources.messagebox_body_SubscriptionBillingDisabled, true, false); //redirect
                });
                // Returning false even after the switch keeps
                // InitalizePageAndReturnIfShouldContinue from running on this request.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the subscription account and copies its contact, address and card fields into the
        /// view; a load failure shows the message and returns false.
        /// </summary>
        bool InitalizePageAndReturnIfShouldContinue()
        {
            try
            {
                var manager = new BusinessObjects.BillingManager();
                manager.LoadSubscriptionAccount(out _subAccount, true);
            }
            catch (Exception ex) { _localView.LogAndShowException(ex, false, "Please re-open the Billing page to return to your back office"); return false; }
            _localView.Email = _subAccount.Email;
            _localView.BusinessName = _subAccount.BusinessName;
            _localView.ContactFirstName = _subAccount.ContactFirstName;
            _localView.ContactLastName = _subAccount.ContactLastName;
            _localView.Phone = _subAccount.Phone;
            _localView.BillingAddress1 = _subAccount.BillingAddress1;
            _localView.BillingCity = _subAccount.BillingCity;
            _localView.BillingState = _subAccount.BillingState;
            _localView.BillingPostalCode = _subAccount.BillingPostalCode;
            // The country combo is set only for a non-empty code and is otherwise left as it is.
            if (!string.IsNullOrEmpty(_subAccount.BillingCountry))
                _localView.BillingCountry = new ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBoxValue(_subAccount.BillingCountry);
            _localView.BillingCardholder = _subAccount.BillingCardholder;
            // The view gets only the masked last four digits, e.g. 1234 becomes ********1234, and
            // that leading mask character later marks the number as unchanged on submit.
            if (!string.IsNullOrEmpty(_subAccount.BillingCardLast4))
                _localView.BillingCardNumber = GetMaskedCardLast4(_subAccount.BillingCardLast4);
            return true;
        }

        /// <summary>
        /// PadLeft to a total width of 12 adds eight mask characters to a four-digit value; a value
        /// already 12 or more characters long comes back unchanged.
        /// </summary>
        string GetMaskedCardLast4(string cardLast4)
        {
            return cardLast4.PadLeft(12, _cardMaskCharacter);
        }
        // ********************************************************************
        // Ajax Handling

        string Ajax_UpdateAndReturnContent()
        {
            // Collects the client script to return: country reset, textbox refresh and success box
            // are appended in that order, while the invalid-country path overwrites it and returns
            // early.
            string result = string.Empty;
            // Every posted field is screened before any is used; one failing value aborts the
            // whole update with a single generic message.
            if (!BusinessObjects.Security.StringIsXssSafe(_localView.BusinessName) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.ContactFirstName) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.ContactLastName) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.Phone) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.Email) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingAddress1) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingCity) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingState) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingPostalCode) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingCountry.Value) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingCardholder) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingCardNumber) ||
                !BusinessObjects.Security.StringIsXssSafe(_localView.BillingCardExpiration))
            {
                throw new Exception(Properties.Resources.exception_PotentiallyUnsafeValues);
            }
            var manager = new BusinessObjects.BillingManager();
            // Reloads the stored account so fields not on the form keep their saved values and the
            // card checks below compare against stored data.
            manager.LoadSubscriptionAccount(out _subAccount, true);
            // Required fields are checked in the order email, business name, first name, last
            // name, phone; the first empty one throws, and nothing has been saved at that point.
            if (string.IsNullOrEmpty(_localView.Email))
            {
                throw new Exception(Properties.Resources.exception_billing_EmailRequired);
            }
            else if (string.IsNullOrEmpty(_localView.BusinessName))
            {
                throw new Exception(Properties.Resources.exception_billing_BusinessNameRequired);
            }
            else
            {
                _subAccount.BusinessName = _localView.BusinessName;
            }
            if (string.IsNullOrEmpty(_localView.ContactFirstName))
            {
                throw new Exception(Properties.Resources.exception_billing_ContactFirstNameRequired);
            }
            else
            {
                _subAccount.ContactFirstName = _localView.ContactFirstName;
            }
            if (string.IsNullOrEmpty(_localView.ContactLastName))
            {
                throw new Exception(Properties.Resources.exception_billing_ContactLastNameRequired);
            }
            else
            {
                _subAccount.ContactLastName = _localView.ContactLastName;
            }
            if (string.IsNullOrEmpty(_localView.Phone))
            {
                throw new Exception(Properties.Resources.exception_billing_PhoneRequired);
            }
            else
            {
                _subAccount.Phone = _localView.Phone;
            }
            // Address fields are copied as posted with no required check; they are demanded only
            // further down, when card data is involved.
            _subAccount.BillingAddress1 = _localView.BillingAddress1;
            _subAccount.BillingCity = _localView.BillingCity;
            _subAccount.BillingState = _localView.BillingState;
            _subAccount.BillingPostalCode = _localView.BillingPostalCode;
            var billingCountry = _localView.BillingCountry;
            // Both value and display text empty means the user cleared the country on purpose.
            if (string.IsNullOrEmpty(billingCountry.Value) && string.IsNullOrEmpty(billingCountry.DisplayText))
            {
                //fine, they want it to be blank
                _subAccount.BillingCountry = "";
            }
            else if (string.IsNullOrEmpty(billingCountry.Value) || string.IsNullOrEmpty(billingCountry.DisplayText))
            {
                // Only one of the two being set means a half-typed or half-cleared selection, so
                // the country is blanked and script is added to reset the combo in the browser.
                _subAccount.BillingCountry = "";
                result += HtmlHelper.GetScriptElementAsString(GetCountryResetScriptContent());
            }
            else
            {
                // With both present, the value must map to exactly that display text in the
                // country list; a mismatch returns a reset plus an error box without saving
                // anything.
                var ds = _localView.GetBillingCountriesDataSource();
                var displayText = ds.GetDisplayTextFromValue(billingCountry.Value);
                if (string.IsNullOrEmpty(displayText) || displayText != billingCountry.DisplayText)
                {
                    result = HtmlHelper.GetScriptElementAsString(
                        GetCountryResetScriptContent() + //reset control
                        ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowExceptionMessageBoxScriptContent(Properties.Resources.exception_billing_SelectValidCountry, string.Empty));
                    return result;
                }
                else
                {
                    _subAccount.BillingCountry = billingCountry.Value;
                }
            }
            // Saves contact, address and country before card handling, so these changes persist
            // even if a card check below throws.
            _subAccount.Save();
            //billing card, if provided
            var cardholder = _localView.BillingCardholder;
            var cardNumber = _localView.BillingCardNumber;
            // Expiration is read as MM/YYYY: the month is the first two characters whenever there
            // are at least two, the year is characters 3 to 6 only when the length is exactly 7,
            // and otherwise each is empty.
            var cardExpMo = _localView.BillingCardExpiration.Length >= 2 ? _localView.BillingCardExpiration.Substring(0, 2) : string.Empty;
            var cardExpYr = _localView.BillingCardExpiration.Length == 7 ? _localView.BillingCardExpiration.Substring(3, 4) : string.Empty;
            bool updateCardInfo = false;
            // An empty card number clears the stored cardholder and last four digits and still
            // flags card info for the CRM update.
            if (string.IsNullOrEmpty(cardNumber))
            {
                //they want this cleared
                _subAccount.BillingCardholder = null;
                _subAccount.BillingCardLast4 = null;
                updateCardInfo = true;
            }
            else if (cardNumber.Substring(0, 1) == _cardMaskCharacter.ToString())
            {
                //they didn't re-enter their card number, so abandon all card modifications now--see if they just made other updates
                VerifySubAccountBillingAddressFieldsExist();
                // With the masked number left in place, the stored address must be complete, and a
                // changed cardholder or any expiration text is refused because those edits require
                // the full number to be re-entered.
                if ((!string.IsNullOrEmpty(cardholder) && cardholder != _subAccount.BillingCardholder) || !string.IsNullOrEmpty(cardExpMo) || !string.IsNullOrEmpty(cardExpYr))
                {
                    throw new Exception(Properties.Resources.exception_billing_CardNumberMustBeReentered);
                }
            }
            else
            {
                // A new number needs at least 12 characters and a passing mod 10 check, then a
                // cardholder, a 7-character expiration with month at most 12 and year not before
                // the current UTC year, and all five address fields.
                if (cardNumber.Length < 12 || !Mod10CheckReturnsCardIsValid(cardNumber))
                {
                    throw new Exception(Properties.Resources.exception_billing_CardNumberInvalid);
                }
                else if (string.IsNullOrEmpty(cardholder) || string.IsNullOrEmpty(_localView.BillingCardExpiration) || _localView.BillingCardExpiration.Length < 7 ||
                    Convert.ToInt32(cardExpMo) < 0 || Convert.ToInt32(cardExpMo) > 12 || Convert.ToInt32(cardExpYr) < DateTime.UtcNow.Year) //they applied changes and entered a card, but didn't enter a valid cardholder and/or expiration date
                {
                    throw new Exception(Properties.Resources.exception_billing_AllCardInfoRequiredForUpdate);
                }
                else if (string.IsNullOrEmpty(_subAccount.BillingAddress1) || string.IsNullOrEmpty(_subAccount.BillingCity) || string.IsNullOrEmpty(_subAccount.BillingState) || string.IsNullOrEmpty(_subAccount.BillingPostalCode) || string.IsNullOrEmpty(_subAccount.BillingCountry))
                {
                    throw new Exception(Properties.Resources.exception_billing_AddressFieldsRequired);
                }
                //valid new card information
                _subAccount.BillingCardholder = cardholder;
                // Only the last four characters are kept on the account; the full number is passed
                // to the CRM push below and is not stored on the account.
                _subAccount.BillingCardLast4 = cardNumber.Substring(cardNumber.Length - 4);
                updateCardInfo = true;
            }

            try
            {
                // Any failure, including the retry inside the push, is logged and replaced with a
                // generic message; the first save stands, but the card fields set above are not
                // saved.
                PushBillingInfoToZohoCrm(_subAccount, updateCardInfo, cardNumber, cardExpMo, cardExpYr);
            }
            catch (Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
                throw new Exception(Properties.Resources.exception_billing_FailedToStoreBillingInfo_Error104);
            }
            // Refreshes the card textboxes with the cardholder and masked last four (empty after a
            // clear) and empties the expiration box; String.Format renders null as an empty
            // string.
            result += HtmlHelper.GetScriptElementAsString(
                String.Format("textbox_setValue('{0}', '{1}');", _localView.GetIdForBillingCardholder(), _subAccount.BillingCardholder) +
                String.Format("textbox_setValue('{0}', '{1}');", _localView.GetIdForBillingCardNumber(), !string.IsNullOrEmpty(_subAccount.BillingCardLast4) ? GetMaskedCardLast4(_subAccount.BillingCardLast4) : null) +
                String.Format("textbox_setValue('{0}', '{1}');", _localView.GetIdForBillingCardExpiration(), null));
            try
            {
                // This second save persists the card fields and any CRM account id looked up
                // during the push.
                _subAccount.Save();
            }
            catch (Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
                throw new Exception(Properties.Resources.exception_billing_FailedToStoreBillingInfo_Error105);
            }
            result += ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScript(Properties.Resources.md_MessageBox_Title_Success, Properties.Resources.messagebox_body_BillingDetailsUpdated);
            return result;
        }

        /// <summary>
        /// Both calls address the country combo by its client id, first clearing the selection and
        /// then resetting the control.
        /// </summary>
        string GetCountryResetScriptContent()
        {
            return String.Format("_ODCB_ClearSelectedValue('{0}');", _localView.GetIdForBillingCountry()) +
                   String.Format("_ODCB_ResetToInitialState('{0}');", _localView.GetIdForBillingCountry());
        }

        /// <summary>
        /// Called on the masked-number path, so an account that keeps its stored card still has all
        /// five address fields.
        /// </summary>
        void VerifySubAccountBillingAddressFieldsExist()
        {
            if (string.IsNullOrEmpty(_subAccount.BillingAddress1) || string.IsNullOrEmpty(_subAccount.BillingCity) || string.IsNullOrEmpty(_subAccount.BillingState) || string.IsNullOrEmpty(_subAccount.BillingPostalCode) || string.IsNullOrEmpty(_subAccount.BillingCountry))
            {
                throw new Exception(Properties.Resources.exception_billing_AddressFieldsRequired);
            }
        }

        /// <summary>
        /// Works on the _subAccount field rather than the subAccount parameter; the one caller
        /// passes that same object. A missing CRM id is looked up by email first. If the update
        /// throws, the error is logged, the id is looked up by email again and the update is
        /// retried once, and a second failure propagates to the caller.
        /// </summary>
        void PushBillingInfoToZohoCrm(BusinessObjects.SubscriptionAccount subAccount, bool updateCardInfo, string cardNumber, string cardExpMo, string cardExpYr)
        {
            var manager = new BusinessObjects.BillingManager();
            if (string.IsNullOrEmpty(_subAccount.ZohoCrmAccountId))
                _subAccount.ZohoCrmAccountId = manager.GetZohoCrmAccountIdByEmail(_subAccount);
            try
            {
                manager.UpdateZohoCrmByAccountId(_subAccount, updateCardInfo, cardNumber, cardExpMo, cardExpYr);
            }
            catch (Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
                _subAccount.ZohoCrmAccountId = manager.GetZohoCrmAccountIdByEmail(_subAccount);
                manager.UpdateZohoCrmByAccountId(_subAccount, updateCardInfo, cardNumber, cardExpMo, cardExpYr);
            }
        }

        /// <summary>
        /// Luhn (mod 10) check over the digit characters only: from the right, every second digit
        /// is doubled and each product's digits are summed. For example, with "59" the 9 stays 9
        /// and the 5 doubles to 10, giving 1, for a total of 10, so it is valid. Text with no
        /// digits sums to 0 and also passes, so callers check length first.
        /// </summary>
        public static bool Mod10CheckReturnsCardIsValid(string cardNumber)
        {
            if (string.IsNullOrEmpty(cardNumber))
                return false;
            var sum = cardNumber.Where(e => e >= '0' && e <= '9')
                                .Reverse()
                                .Select((e, i) => (e - 48) * (i % 2 == 0 ? 1 : 2))
                                .Sum(e => e / 10 + e % 10);
            return sum % 10 == 0;
        }

        /// <summary>
        /// Returns true unconditionally; access is instead checked by the admin test in the
        /// constructor and in Ajax_GetContent.
        /// </summary>
        protected override bool VerifyLogin()
        {
            return true;
        }

        /// <summary>
        /// This presenter has no paging, so next-page requests are rejected.
        /// </summary>
        public override string Ajax_GetNextPage()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Each Ajax request rechecks admin rights because the Ajax constructor path skips that
        /// check, and a failing account gets redirect script instead of an update.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            //check authentication
            if (!_localView.AuthenticatedAccount_Id.HasValue || !VerifyUserIsAdmin(_localView.AuthenticatedAccount_Id.Value))
            {
                return _localView.GetScriptContentForAuthenticationRedirect();
            }
            else
            {
                return Ajax_UpdateAndReturnContent();
            }
        }
    }
}
