/*
 * Keeps a locally stored subscription account in step with the Zoho CRM and can optionally tie the
 * built-in admin login to it. EnableBilling is the entry point. It creates the subscription
 * record, pulls billing and contact fields from the CRM into that record, and either renames the
 * admin user to the billing email or, on disable, resets that user and deletes the record. Each
 * CRM call runs through SendRequestAndReturnString and carries a bearer header built from a fresh
 * OAuth access token. UpdateZohoCrmByAccountId sends local fields back to the CRM and needs
 * ZohoCrmAccountId to be set already, which the pull step does.
 */
#region --------------- NAMESPACES --------------

using System;
using System.Collections.Specialized;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using Newtonsoft.Json.Linq;
#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
    public class BillingManager
    {
        #region ============= STATIC METHODS: SubscriptionAccount =============

        /// <summary>
        /// OAuth client credentials and refresh token used only by GetNewZohoCrmAccessToken to get
        /// a short-lived access token.
        /// </summary>
        private const string _zohoCrmClientId = "YOUR_ZOHO_CRM_CLIENT_ID";
        private const string _zohoCrmClientSecret = "YOUR_ZOHO_CRM_CLIENT_SECRET";
        private const string _zohoCrmRefreshToken = "YOUR_ZOHO_CRM_REFRESH_TOKEN";


        /// <summary>
        /// Username of the built-in admin account. On enable it is looked up and renamed to the
        /// billing email, and on disable the linked admin user gets this name back.
        /// </summary>
        private const string _adminUserName = "Admin";


        /// <summary>
        /// Turns billing on or off and optionally syncs the admin user. Both the enabling branch
        /// and the disabling branch are gated, so enable=true with a null or empty email does
        /// nothing and invokes neither callback. The out parameter is a fresh, unloaded
        /// SubscriptionAccount on the enable path; only the disable path replaces it with the
        /// loaded record.
        /// </summary>
        public void EnableBilling(bool enable, string email, bool? syncAdmin, out SubscriptionAccount subscriptionAccount,
           Action<Exception> exceptionLogger_optional = null,
           Action enabledAction_optional = null,
           Action disabledAction_optional = null)
        {
            subscriptionAccount = new SubscriptionAccount();
            if (enable && !string.IsNullOrEmpty(email))
            {
                SubscriptionAccount.CreateEnabledSubscriptionAccount(email);

                // Loads the record just created and fills it from the CRM search by email. A null
                // result means the record did not load or the CRM lookup or parsing failed, and
                // the code below then skips the name copy and the AdminUserId link.
                var account = UpdateSubscriptionAccountFieldsFromZohoCrmAndReturnSubcriptionAccount();

                // On enable the admin sync runs only for an explicit true; null and false both
                // skip it.
                if (syncAdmin.HasValue && syncAdmin.Value)
                {
                    // sync admin email and names
                    var adminUser = new User();
                    // The admin is located by the fixed username, so this matches only while the
                    // account still carries that name. After a sync has renamed it to an email, a
                    // later enable will not find it here.
                    if (adminUser.LoadByOptionalDomainAndUsername(null, _adminUserName))
                    {
                        if (adminUser.IsAdministrator())
                        {
                            //update the username to match the email, this assumes no special logins
                            //making the Admin:Admin username:password combo invalid moving forward
                            adminUser.UserName = email;

                            // CRM names are copied only when non-empty, so blank CRM values leave
                            // the existing first and last names in place.
                            if (account != null)
                            {
                                if (!string.IsNullOrEmpty(account.ContactFirstName))
                                {
                                    adminUser.FirstName = account.ContactFirstName;
                                }

                                if (!string.IsNullOrEmpty(account.ContactLastName))
                                {
                                    adminUser.LastName = account.ContactLastName;
                                }
                            }
                            adminUser.Email = email;

                            // The user must be saved before its Id is read for AdminUserId below.
                            adminUser.Save();

                            //save admin id to subscription
                            if (account != null)
                            {
                                account.AdminUserId = adminUser.Id.Value;
                                account.Save();
                            }
                        }
                    }
                }
                enabledAction_optional?.Invoke();
            }
            else if (!enable)
            {
                // LoadSubscriptionAccount with failOnDisabled=false either returns true or throws
                // when no record loads, so a missing record surfaces as an exception here rather
                // than skipping the block.
                if (LoadSubscriptionAccount(out subscriptionAccount, false))
                {
                    try
                    {
                        if (subscriptionAccount.AdminUserId != null)
                        {
                            // Unlike the enable path, the admin reset runs when syncAdmin is null
                            // or true and is skipped only for an explicit false.
                            if (!syncAdmin.HasValue || syncAdmin.Value)
                            {
                                var user = new User();
                                // Reverts the linked user to the default admin username and clears
                                // its email and names. This runs inside the catch-all below, so a
                                // failure here still lets the record be deleted.
                                if (user.LoadByPrimaryKey(subscriptionAccount.AdminUserId.Value))
                                {
                                    user.UserName = _adminUserName;
                                    user.Email = string.Empty;
                                    user.FirstName = string.Empty;
                                    user.LastName = string.Empty;
                                    user.Save();
                                }
                            }
                        }
                    }
                    catch { } // don't want to fail the disable process here

                    // The record is deleted even if the admin reset failed or was skipped.
                    subscriptionAccount.MarkAsDeleted();
                    subscriptionAccount.Save();
                }
                disabledAction_optional?.Invoke();
            }
        }

        /// <summary>
        /// Returns true when the record loads and, when failOnDisabled is true, is also enabled. In
        /// every other case it throws with the resource message instead of returning false. With
        /// failOnDisabled=true, Enabled must have a value, because .Value is read.
        /// </summary>
        public bool LoadSubscriptionAccount(out SubscriptionAccount subscriptionAccount, bool failOnDisabled = true)
        {
            subscriptionAccount = new SubscriptionAccount();

            if (!subscriptionAccount.LoadSubscriptionAccount() || (failOnDisabled && !subscriptionAccount.Enabled.Value))
            {
                throw new Exception(Resources.exception_SubscriptionBillingNotEnabled);
            }

            return true;
        }

        #endregion

        #region ============= zoho crm methods =============
        #region ============= private methods =============

        /// <summary>
        /// Common HTTP helper for every CRM call. GET sends parameters as a query string. Other
        /// methods send jsonBody as the raw body with parameters in the query string, or, without a
        /// body, send parameters as form fields. The reply is decoded as ASCII. HTTP error statuses
        /// become an HttpException with the server's code and description. Any other WebException
        /// becomes an HttpException with status 500 and the message of its innermost inner
        /// exception.
        /// </summary>
        private string SendRequestAndReturnString(string endpoint, System.Net.Http.HttpMethod method, string jsonBody = null,
           NameValueCollection parameters = null, NameValueCollection headers = null)
        {
            string resultAsString = string.Empty;
            using (WebClient client = new WebClient())
            {
                try
                {
                    var url = new Uri(endpoint);

                    // Headers are optional; the token request sends none, while API calls pass the
                    // bearer header.
                    if (headers != null && headers.Count > 0)
                    {
                        client.Headers.Add(headers);
                    }

                    byte[] responseBytes;
                    if (method == System.Net.Http.HttpMethod.Get)
                    {
                        client.QueryString.Add(parameters);
                        responseBytes = client.DownloadData(url);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(jsonBody))
                        {
                            if (parameters != null)
                            {
                                client.QueryString.Add(parameters);
                            }

                            // The body is encoded as ASCII, so any character outside that range is
                            // sent as '?', for example an accented letter in a street name.
                            responseBytes = client.UploadData(url, method.Method, System.Text.Encoding.ASCII.GetBytes(jsonBody));
                        }
                        else
                        {
                            // The form-field branch is the one the token request takes, since it
                            // passes parameters and no body.
                            responseBytes = client.UploadValues(url, method.Method, parameters); //will post or put
                        }
                    }
                    resultAsString = System.Text.Encoding.ASCII.GetString(responseBytes);
                }
                catch (WebException ex)
                {
                    // REST API errors will be thrown as WebException, so catch them here
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                    {
                        // get a specified response code to return
                        HttpWebResponse errorResponse = (HttpWebResponse)ex.Response;
                        var responseCode = (int)errorResponse.StatusCode;
                        var responseReason = errorResponse.StatusDescription;
                        throw new System.Web.HttpException(responseCode, responseReason);
                    }
                    else
                    {
                        // for all other issues
                        var exceptionToThrow = (Exception)ex;
                        // Walks down to the deepest inner exception so the 500 message reports the
                        // root cause, such as a name-resolution failure, rather than the outer
                        // wrapper text.
                        while (exceptionToThrow.InnerException != null)
                        {
                            exceptionToThrow = exceptionToThrow.InnerException;
                        }
                        throw new System.Web.HttpException(500, exceptionToThrow.Message);
                    }
                }
            }
            return resultAsString;
        }

        /// <summary>
        /// Uses the OAuth refresh-token grant to get a new access token on every call, with no
        /// caching. Each CRM API call therefore makes two HTTP requests.
        /// </summary>
        private string GetNewZohoCrmAccessToken()
        {
            var tokenParams = new NameValueCollection();
            tokenParams.Add("client_id", _zohoCrmClientId);
            tokenParams.Add("client_secret", _zohoCrmClientSecret);
            tokenParams.Add("refresh_token", _zohoCrmRefreshToken);
            tokenParams.Add("grant_type", "refresh_token");

            var jsonResponseString = SendRequestAndReturnString("https://accounts.zoho.com/oauth/v2/token",
               System.Net.Http.HttpMethod.Post, null, tokenParams);

            // If the reply has no access_token field, the dynamic read yields null and the bearer
            // header ends up as just "Bearer ".
            dynamic jsonResponse = JObject.Parse(jsonResponseString);

            // if failed json parse this will explode
            return jsonResponse.access_token;
        }

        /// <summary>
        /// Builds a new header collection per request, so each caller gets its own freshly issued
        /// token.
        /// </summary>
        private NameValueCollection GetZohoCrmAuthHeaders()
        {
            var authHeader = new NameValueCollection();
            authHeader.Add("Authorization", "Bearer " + GetNewZohoCrmAccessToken());

            return authHeader;
        }

        public string GetJsonResponseForZohoCrmAccountByEmail(SubscriptionAccount subAccount)
        {
            var apiParams = new NameValueCollection();
            apiParams.Add("criteria", $"(Content_Central_Email:equals:{subAccount.Email.Trim()})");

            var getResponse = SendRequestAndReturnString("https://www.zohoapis.com/crm/v2/Accounts/search",
               System.Net.Http.HttpMethod.Get, null, apiParams, GetZohoCrmAuthHeaders());

            return getResponse;
        }

        /// <summary>
        /// Loads the local record, copies fields from the first search hit, and truncates each one
        /// to the column limit shown before saving. For example, a 60-character account name keeps
        /// its first 50 characters. Any exception, including no hit, a parse error or a failed
        /// save, is passed to the optional logger and yields null. The caller in EnableBilling
        /// passes no logger, so there these failures are silent.
        /// </summary>
        private SubscriptionAccount UpdateSubscriptionAccountFieldsFromZohoCrmAndReturnSubcriptionAccount(Action<Exception> exceptionLogger_optional = null)
        {
            var subAccount = new SubscriptionAccount();
            // With no local record there is nothing to update, so the CRM is not contacted.
            if (!subAccount.LoadSubscriptionAccount())
            {
                return null;
            }

            try
            {
                var foundingResponse = GetJsonResponseForZohoCrmAccountByEmail(subAccount);

                dynamic jResponse = JObject.Parse(foundingResponse);

                // data[0] takes the first match only; if several CRM accounts share the email, the
                // rest are ignored.
                subAccount.ZohoCrmAccountId = jResponse.data[0].id;
                if (!string.IsNullOrEmpty(subAccount.ZohoCrmAccountId) && subAccount.ZohoCrmAccountId.Length > 50)
                {
                    subAccount.ZohoCrmAccountId = subAccount.ZohoCrmAccountId.Substring(0, 50);
                }

                subAccount.BusinessName = jResponse.data[0].Account_Name;
                if (!string.IsNullOrEmpty(subAccount.BusinessName) && subAccount.BusinessName.Length > 50)
                {
                    subAccount.BusinessName = subAccount.BusinessName.Substring(0, 50);
                }

                subAccount.ContactFirstName = jResponse.data[0].Billing_First_Name;
                if (!string.IsNullOrEmpty(subAccount.ContactFirstName) && subAccount.ContactFirstName.Length > 25)
                {
                    subAccount.ContactFirstName = subAccount.ContactFirstName.Substring(0, 25);
                }

                subAccount.ContactLastName = jResponse.data[0].Billing_Last_Name;
                if (!string.IsNullOrEmpty(subAccount.ContactLastName) && subAccount.ContactLastName.Length > 25)
                {
                    subAccount.ContactLastName = subAccount.ContactLastName.Substring(0, 25);
                }

                subAccount.Phone = jResponse.data[0].Phone;
                if (!string.IsNullOrEmpty(subAccount.Phone) && subAccount.Phone.Length > 21)
                {
                    subAccount.Phone = subAccount.Phone.Substring(0, 21);
                }

                subAccount.BillingAddress1 = jResponse.data[0].Billing_Street;
                if (!string.IsNullOrEmpty(subAccount.BillingAddress1) && subAccount.BillingAddress1.Length > 30)
                {
                    subAccount.BillingAddress1 = subAccount.BillingAddress1.Substring(0, 30);
                }

                subAccount.BillingCity = jResponse.data[0].Billing_City;
                if (!string.IsNullOrEmpty(subAccount.BillingCity) && subAccount.BillingCity.Length > 30)
                {
                    subAccount.BillingCity = subAccount.BillingCity.Substring(0, 30);
                }

                subAccount.BillingState = jResponse.data[0].Billing_State;
                if (!string.IsNullOrEmpty(subAccount.BillingState) && subAccount.BillingState.Length > 30)
                {
                    subAccount.BillingState = subAccount.BillingState.Substring(0, 30);
                }

                subAccount.BillingPostalCode = jResponse.data[0].Billing_Code;
                if (!string.IsNullOrEmpty(subAccount.BillingPostalCode) && subAccount.BillingPostalCode.Length > 10)
                {
                    subAccount.BillingPostalCode = subAccount.BillingPostalCode.Substring(0, 10);
                }

                subAccount.BillingCountry = jResponse.data[0].Billing_Country;
                // Country is not truncated like the other fields. Any value longer than two
                // characters, such as "USA", is replaced with an empty string, so only two-letter
                // codes are kept.
                if (!string.IsNullOrEmpty(subAccount.BillingCountry) && subAccount.BillingCountry.Length > 2)
                {
                    subAccount.BillingCountry = string.Empty;
                }

                subAccount.BillingCardholder = jResponse.data[0].CC_Holder;
                if (!string.IsNullOrEmpty(subAccount.BillingCardholder) && subAccount.BillingCardholder.Length > 30)
                {
                    subAccount.BillingCardholder = subAccount.BillingCardholder.Substring(0, 30);
                }

                //grab card last 4; assume the crm will always return complete number in this field
                var cardNumber = (string)jResponse.data[0].CC_Number;
                // Only the last four characters of the CRM card field are stored. A value of four
                // characters or fewer stores an empty string, for example "1234" gives "" while
                // "4111111111111111" gives "1111".
                if (!string.IsNullOrEmpty(cardNumber) && cardNumber.Length > 4)
                {
                    subAccount.BillingCardLast4 = cardNumber.Substring(cardNumber.Length - 4);
                }
                else
                {
                    subAccount.BillingCardLast4 = string.Empty;
                }

                // The save happens only after every field is set; an exception partway through
                // skips it and leaves the stored record unchanged.
                subAccount.Save();

                return subAccount;
            }
            catch (Exception ex)
            {
                exceptionLogger_optional?.Invoke(ex);
                return null;
            }
        }

        #endregion

        #region ============= CRM CUSTOMER SEARCH / UPDATE =============
        /// <summary>
        /// Unlike the private update path, failures are thrown to the caller. A parse error
        /// propagates directly, and a missing data array or id is turned into null and reported as
        /// "Account not found".
        /// </summary>
        public string GetZohoCrmAccountIdByEmail(SubscriptionAccount subAccount)
        {
            var foundingResponse = GetJsonResponseForZohoCrmAccountByEmail(subAccount);

            dynamic jResponse = JObject.Parse(foundingResponse);

            string accountId;
            try
            {
                accountId = (string)jResponse.data[0].id;
            }
            catch
            {
                accountId = null;
            }

            if (string.IsNullOrEmpty(accountId))
            {
                throw new Exception("Account not found");
            }

            return accountId;
        }

        /// <summary>
        /// Pushes local contact and billing fields to the CRM account with the stored id, adding
        /// card fields only when updateCardInfo is true. The card data comes from the arguments
        /// rather than the record, except the holder name.
        /// </summary>
        public void UpdateZohoCrmByAccountId(SubscriptionAccount subAccount, bool updateCardInfo,
           string cardNumber, string cardExpMo, string cardExpYr)
        {
            if (string.IsNullOrEmpty(subAccount.ZohoCrmAccountId))
            {
                throw new Exception("Account Id is missing");
            }

            // Declared dynamic so it can later hold the derived card-info type; the array built
            // below is also dynamic, and JSON serialization writes the properties of whichever
            // type is held.
            dynamic account = new ZohoCrmAccountBase
            {
                Company = subAccount.BusinessName,

                Billing_First_Name = subAccount.ContactFirstName,
                Billing_Last_Name = subAccount.ContactLastName,
                Phone = subAccount.Phone,

                Billing_Street = subAccount.BillingAddress1,
                Billing_City = subAccount.BillingCity,
                Billing_State = subAccount.BillingState,
                Billing_Code = subAccount.BillingPostalCode,
                Billing_Country = subAccount.BillingCountry,
            };

            if (updateCardInfo)
            {
                // Copies the base fields into the derived type through its constructor, then sets
                // the card fields, so one object carries both sets.
                account = new ZohoCrmAccountWithCardInfo(account)
                {
                    CC_Holder = subAccount.BillingCardholder,
                    CC_Number = cardNumber,
                    CC_ExpMo = cardExpMo,
                    CC_ExpYr = cardExpYr
                };
            }

            // Wraps the single record in a data array, the shape the CRM expects:
            // {"data":[{...}]}.
            var crmRecords = new ZohoCrmRecordsDataWrapper
            {
                data = new[] { account }
            };

            var json = JObject.FromObject(crmRecords).ToString();

            // PUT with a JSON body takes the raw-body branch of the helper; HTTP error statuses
            // surface there as an HttpException, before this verification step.
            var updateResponse = SendRequestAndReturnString("https://www.zohoapis.com/crm/v2/Accounts/" + subAccount.ZohoCrmAccountId,
               System.Net.Http.HttpMethod.Put, json, null, GetZohoCrmAuthHeaders());

            // Any problem reading the reply, including the not-SUCCESS exception thrown inside, is
            // rethrown with a "Response could not be verified." prefix, so callers see one message
            // shape.
            try
            {
                dynamic jResponse = JObject.Parse(updateResponse);

                if (jResponse.data[0].code != "SUCCESS")
                {
                    throw new Exception("code missing or not SUCCESS");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Response could not be verified. " + ex.Message);
            }
        }

        #region ============= transfer classes =============
        /// <summary>
        /// Serialization shape for the CRM Accounts update. The property names must match the CRM
        /// field API names exactly, because they become the JSON keys.
        /// </summary>
        private class ZohoCrmAccountBase
        {
            public string Company { get; set; }

            public string Billing_First_Name { get; set; }
            public string Billing_Last_Name { get; set; }
            public string Phone { get; set; }

            public string Billing_Street { get; set; }
            public string Billing_City { get; set; }
            public string Billing_State { get; set; }
            public string Billing_Code { get; set; }
            public string Billing_Country { get; set; }
        }

        /// <summary>
        /// Adds the card fields, which are serialized only when card info is being updated.
        /// </summary>
        private class ZohoCrmAccountWithCardInfo : ZohoCrmAccountBase
        {
            //card info
            public string CC_Holder { get; set; }
            public string CC_Number { get; set; }
            public string CC_ExpMo { get; set; }
            public string CC_ExpYr { get; set; }

            /// <summary>
            /// Copy constructor, so the base object built first can be extended with card data. A
            /// field added to the base class must also be copied here, or it will be dropped from
            /// card updates.
            /// </summary>
            public ZohoCrmAccountWithCardInfo(ZohoCrmAccountBase z)
            {
                this.Company = z.Company;

                this.Billing_First_Name = z.Billing_First_Name;
                this.Billing_Last_Name = z.Billing_Last_Name;
                this.Phone = z.Phone;

                this.Billing_Street = z.Billing_Street;
                this.Billing_City = z.Billing_City;
                this.Billing_State = z.Billing_State;
                this.Billing_Code = z.Billing_Code;
                this.Billing_Country = z.Billing_Country;
            }
        }

        /// <summary>
        /// Lower-case data gives the lower-case "data" key the CRM request body requires.
        /// </summary>
        private class ZohoCrmRecordsDataWrapper
        {
            public dynamic[] data { get; set; }
        }
        #endregion
        #endregion
        #endregion
    }
}
