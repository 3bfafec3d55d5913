/*
 * Backs the billing web form. On each page load it finds its input controls by id, fills the state
 * and country combo boxes from XML lists held in fields, and then creates a BillingPresenter with
 * this page as its BillingView_I. The view property getters read submitted values through
 * _formData and the ids returned by the GetIdFor methods, while the setters write directly into
 * the controls that were found. Because of this, SetupControlReferences must run before any setter
 * is used. Public helpers register startup scripts that show message boxes, or inject a
 * client-side redirect to the login page. Ajax requests go through Ajax_GetPresenter instead,
 * which builds a presenter from posted form data.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml;

namespace Dravobex.ContentCentral.WebUI.Billing
{
    /// <summary>
    /// The page acts as the view for BillingPresenter. Each BillingView_I property is a get/set
    /// pair over one form control, and the remaining public methods turn requests into client-side
    /// script.
    /// </summary>
    public class Billing : MaterialDesignPage, BillingView_I
    {
        #region controls

        /// <summary>
        /// These private control fields are not wired by the designer. They stay null until
        /// SetupControlReferences assigns them by recursive id lookup, so any setter that runs
        /// earlier dereferences null.
        /// </summary>
        private TextBox textbox_email;
        private TextBox textbox_businessName;
        private TextBox textbox_contactFirstName;
        private TextBox textbox_contactLastName;
        private TextBox textbox_phone;
        private TextBox textbox_billingAddress1;
        private TextBox textbox_billingCity;
        /// <summary>
        /// The state and country inputs are OnDemandComboBox controls rather than text boxes. Their
        /// values are read through OnDemandComboBox.GetSelectedValueByFormDataAndId instead of
        /// ComponentHelper.
        /// </summary>
        private OnDemandComboBox odcb_billingState;
        private TextBox textbox_billingPostalCode;
        private OnDemandComboBox odcb_billingCountry;
        private TextBox textbox_billingCardholder;
        private TextBox textbox_billingCardNumber;
        private TextBox textbox_billingCardExpiration;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Core md_core;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ToolBar md_toolbar;
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentContainer md_contentcontainer;
        /// <summary>
        /// RedirectForAuthentication overwrites this container's inner HTML with a script element,
        /// so the login redirect runs in the browser when the page renders.
        /// </summary>
        protected HtmlGenericControl initialScriptsContainer;

        #endregion controls

        #region protected

        /// <summary>
        /// Runs base initialisation first and then copies the shared CSS version onto the content
        /// container during Init, which is earlier than OnLoad.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The value comes from ViewBase, so every page that sets it this way asks for the same
            // stylesheet version.
            md_contentcontainer.CssVersion = ViewBase.CssVersion;
        }

        /// <summary>
        /// The order matters. Controls are found first, then the base load runs, the layout and
        /// title are set, and the combo boxes are bound. The presenter is created last, so it
        /// starts with every control field assigned and both combo boxes already holding data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // This must precede everything below, because the layout, binding and presenter steps
            // all rely on the control fields being non-null.
            SetupControlReferences();

            base.OnLoad(e);

            md_contentcontainer.ContentMode = ContentContainer.ContentModeType.evenpadding;

            this.md_toolbar.SetTitle(Properties.Resources.md_ToolBar_Title_Billing);

            // Both XML lists are parsed again on every load, because they are instance fields and
            // are not cached.
            SetOnDemandComboBoxesDataSource();

            // Normal page requests pass the query string and false. Ajax_GetPresenter passes
            // posted form data and true instead.
            _presenter = new BillingPresenter(this, Request.QueryString, false);
        }

        /// <summary>
        /// The Ajax entry point builds the presenter over a new Billing instance. That instance has
        /// not gone through OnLoad, so its control fields are unassigned, and the presenter
        /// receives the posted form data with the flag set to true.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return new BillingPresenter(new Billing(), formData, true);
        }

        #endregion protected

        #region WebView Specific Methods For Presenter

        /// <summary>
        /// Aborts loading the Billing page and starts an authentication page redirect
        /// </summary>
        public void RedirectForAuthentication()
        {
            // The redirect happens on the client through md_redirectTo rather than as a
            // server-side response redirect. The rest of the page still renders around the
            // injected script.
            this.initialScriptsContainer.InnerHtml = GetScriptContentForAuthenticationRedirect();
        }
        /// <summary>
        /// The login URL carries the full address of this billing page, including any query string,
        /// in its loginRedirect parameter. For example, with scheme-and-server H, application path
        /// P and query string Q, the result is H + P + "/Login.aspx?loginRedirect=" + UrlEncode(H +
        /// P + "/Billing/Billing.aspx?" + Q). When Q is empty, neither the "?" nor Q is added to
        /// the inner address.
        /// </summary>
        public string GetScriptContentForAuthenticationRedirect()
        {
            // SchemeAndServer keeps the scheme, host and any non-default port, but drops the path,
            // so the application path is appended separately below.
            string hostName = HttpContext.Current.Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped);
            string relativeApplicationPath = HttpContext.Current.Request.ApplicationPath;

            // Only the inner return address is URL-encoded, so its own "?" and "&" characters
            // cannot be mistaken for parameters of Login.aspx.
            string redirectTargetUrl = hostName + relativeApplicationPath + string.Format("/Login.aspx?loginRedirect={0}",
                Server.UrlEncode(hostName + relativeApplicationPath + "/Billing/Billing.aspx" + (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString.ToString()) ? "?" + HttpContext.Current.Request.QueryString.ToString() : "")));

            // The md_redirectTo call text is handed to the helper, and the string it returns is
            // used directly as HTML by RedirectForAuthentication.
            return Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString(string.Format("md_redirectTo('{0}');", redirectTargetUrl), null);
        }
        /// <summary>
        /// The state combo binds a plain list of names. The country combo binds name/code pairs,
        /// which is why BillingCountry exposes a whole OnDemandComboBoxValue while BillingState
        /// exposes only a string.
        /// </summary>
        private void SetOnDemandComboBoxesDataSource()
        {
            this.odcb_billingState.DataSource = GetBillingStatesDataSource();
            this.odcb_billingState.DataBind();

            this.odcb_billingCountry.DataSource = GetBillingCountriesDataSource();
            this.odcb_billingCountry.DataBind();
        }
        /// <summary>
        /// Parses xmlCountriesString and copies each well-formed country element into a two-column
        /// table, with column 0 holding the trimmed name and column 1 the trimmed code. Rows keep
        /// the order in which they appear in the XML, and no sorting or de-duplication is done
        /// here.
        /// </summary>
        public OnDemandComboBox2dDataTableDataSource GetBillingCountriesDataSource()
        {
            DataTable opDataTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlCountriesString);

            // doc["countries"] returns the first child element with that name, and the loop walks
            // its direct children only.
            foreach (XmlNode node in doc["countries"])
            {
                // A child is kept only if it is a "country" element whose name and code attributes
                // both exist and are non-empty. Any other node, or an element missing either
                // attribute, is skipped without error.
                if (node.Name == "country"
                    && node.Attributes["name"] != null
                    && !string.IsNullOrEmpty(node.Attributes["name"].Value)
                    && node.Attributes["code"] != null
                    && !string.IsNullOrEmpty(node.Attributes["code"].Value))
                {
                    DataRow opRow = opDataTable.NewRow();
                    // The values are trimmed before storing, so an attribute such as " Chad "
                    // becomes "Chad" in the table.
                    opRow[0] = node.Attributes["name"].Value.Trim();
                    opRow[1] = node.Attributes["code"].Value.Trim();
                    opDataTable.Rows.Add(opRow);
                }
            }

            return new OnDemandComboBox2dDataTableDataSource(opDataTable);
        }
        /// <summary>
        /// Parses xmlStatesString and collects the trimmed name attribute of each state element.
        /// The code attribute is never read, so the combo box lists names only, and BillingState
        /// later returns a name rather than a code.
        /// </summary>
        public OnDemandComboBoxStringCollectionDataSource GetBillingStatesDataSource()
        {
            StringCollection opResults = new StringCollection();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlStatesString);

            foreach (XmlNode node in doc["states"])
            {
                // State elements with a missing or empty name are skipped, as are any child nodes
                // that are not named "state".
                if (node.Name == "state"
                    && node.Attributes["name"] != null
                    && !string.IsNullOrEmpty(node.Attributes["name"].Value))
                {
                    opResults.Add(node.Attributes["name"].Value.Trim());
                }
            }

            return new OnDemandComboBoxStringCollectionDataSource(opResults);
        }
        /// <summary>
        /// Logs the exception before building any script, so the log entry exists even if script
        /// registration fails afterwards.
        /// </summary>
        public void LogAndShowException(Exception ex, bool navigateAwayOnClose = false, string detailOptional = null)
        {
            Base.Utility.Utility.LogException(ex);

            // The detail text falls back in order: the caller's detailOptional, then the inner
            // exception's message, then an empty string. A non-null but empty detailOptional still
            // wins over the inner message, because the ?? operator only tests for null.
            string detail = detailOptional ?? (ex.InnerException != null ? ex.InnerException.Message : string.Empty);
            string script = string.Empty;
            // With navigateAwayOnClose set, closing the box runs the hamburger-click function from
            // GetNavigateAwayFunction. Otherwise the box just closes.
            if (navigateAwayOnClose)
            {
                script = Core.Ajax_GetShowExceptionMessageBoxWithCloseFunctionScript(ex.Message,
                    detail,
                    GetNavigateAwayFunction());
            }
            else
            {
                script = Core.Ajax_GetShowExceptionMessageBoxScript(ex.Message,
                    detail);
            }

            // ClientScript keeps only one startup script per type and key pair. A second exception
            // reported with "md_exception" in the same request therefore does not add another box.
            Page.ClientScript.RegisterStartupScript(this.GetType(),
                        "md_exception",
                        script);
        }
        /// <summary>
        /// When both flags are true, navigateToHamburgerOnClose takes precedence. The reload flag
        /// only applies when the hamburger flag is false.
        /// </summary>
        public void ShowStartupMessage(string title, string message, bool navigateToHamburgerOnClose = false, bool reloadWithoutQueryStringOnClose = false)
        {
            string script = string.Empty;
            if (navigateToHamburgerOnClose)
            {
                script = Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScript(title, message, string.Empty, Properties.Resources.button_CLOSE, GetNavigateAwayFunction());
            }
            else if (reloadWithoutQueryStringOnClose)
            {
                // AbsolutePath excludes the query string. For example, a request for
                // /app/Billing/Billing.aspx?x=1 reloads /app/Billing/Billing.aspx, so any
                // query-driven state is dropped on close.
                script = Core.Ajax_GetShowInfoMessageBoxWithCloseRedirectScript(title, message, string.Empty, Properties.Resources.button_CLOSE, Request.Url.AbsolutePath);
            }
            else
            {
                script = Core.Ajax_GetShowInfoMessageBoxScript(title, message);
            }

            // This uses a different key from LogAndShowException, so an info message and an
            // exception box can both be registered in the same request.
            Page.ClientScript.RegisterStartupScript(this.GetType(),
                        "md_message",
                        script);
        }
        /// <summary>
        /// Returns JavaScript source text for an anonymous function, not a C# delegate. The script
        /// helpers embed it as the close callback, where it invokes the toolbar's hamburger click
        /// handler.
        /// </summary>
        string GetNavigateAwayFunction()
        {
            return @"function () { toolbar_hamburger_click(); }";
        }
        /// <summary>
        /// These id methods are the single source for the ids of the state, country and card
        /// controls. SetupControlReferences uses them to find the controls and the getters use them
        /// to read form data, so renaming a control in the markup needs a change only here for
        /// these fields.
        /// </summary>
        public string GetIdForBillingState()
        {
            return "odcb_billingState";
        }
        public string GetIdForBillingCountry()
        {
            return "odcb_billingCountry";
        }
        public string GetIdForBillingCardholder()
        {
            return "textbox_billingCardholder";
        }
        public string GetIdForBillingCardNumber()
        {
            return "textbox_billingCardNumber";
        }
        public string GetIdForBillingCardExpiration()
        {
            return "textbox_billingCardExpiration";
        }
        /// <summary>
        /// Each lookup searches the whole control tree under the page by id. The ids must match the
        /// markup exactly, or the corresponding field is left without the intended control.
        /// </summary>
        public void SetupControlReferences()
        {
            this.textbox_email = this.FindControlRecursive<TextBox>("textbox_email");
            this.textbox_businessName = this.FindControlRecursive<TextBox>("textbox_businessName");
            this.textbox_contactFirstName = this.FindControlRecursive<TextBox>("textbox_contactFirstName");
            this.textbox_contactLastName = this.FindControlRecursive<TextBox>("textbox_contactLastName");
            this.textbox_phone = this.FindControlRecursive<TextBox>("textbox_phone");
            this.textbox_billingAddress1 = this.FindControlRecursive<TextBox>("textbox_billingAddress1");
            this.textbox_billingCity = this.FindControlRecursive<TextBox>("textbox_billingCity");
            this.odcb_billingState = this.FindControlRecursive<OnDemandComboBox>(GetIdForBillingState());
            this.textbox_billingPostalCode = this.FindControlRecursive<TextBox>("textbox_billingPostalCode");
            this.odcb_billingCountry = this.FindControlRecursive<OnDemandComboBox>(GetIdForBillingCountry());
            this.textbox_billingCardholder = this.FindControlRecursive<TextBox>(GetIdForBillingCardholder());
            this.textbox_billingCardNumber = this.FindControlRecursive<TextBox>(GetIdForBillingCardNumber());
            this.textbox_billingCardExpiration = this.FindControlRecursive<TextBox>(GetIdForBillingCardExpiration());
        }
        /// <summary>
        /// The cast goes through object to reach T. If the helper returns null, the result is null,
        /// but if it returns a control of a different type, the cast throws InvalidCastException.
        /// </summary>
        T FindControlRecursive<T>(string id) where T : Control
        {
            return (T)(object)Base.Utility.Utility.FindControlRecursive(this, id);
        }

        #endregion WebView Specific Methods For Presenter

        #region public BillingView_I Properties

        /// <summary>
        /// Every getter reads through this collection, but nothing in this class assigns it.
        /// Whatever supplies form data must set it before the getters are called.
        /// </summary>
        public NameValueCollection _formData { get; set; }
        /// <summary>
        /// Reads the authenticated user id from the session and returns null when the key is
        /// absent. A stored value that is not a Guid would make the cast throw.
        /// </summary>
        public Guid? AuthenticatedAccount_Id
        {
            get
            {
                return Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable] == null ? null : (Guid?)Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable];
            }
        }
        public string Email
        {
            get
            {
                // Each text getter passes the form data, the control, the control's id and true to
                // the same helper. The setter bypasses the form data and writes into the control
                // directly.
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_email, "textbox_email", true);
            }
            set
            {
                this.textbox_email.ValueAsString = value;
            }
        }
        public string BusinessName
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_businessName, "textbox_businessName", true);
            }
            set
            {
                this.textbox_businessName.ValueAsString = value;
            }
        }
        public string ContactFirstName
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_contactFirstName, "textbox_contactFirstName", true);
            }
            set
            {
                this.textbox_contactFirstName.ValueAsString = value;
            }
        }
        public string ContactLastName
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_contactLastName, "textbox_contactLastName", true);
            }
            set
            {
                this.textbox_contactLastName.ValueAsString = value;
            }
        }
        public string Phone
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_phone, "textbox_phone", true);
            }
            set
            {
                this.textbox_phone.ValueAsString = value;
            }
        }
        public string BillingAddress1
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_billingAddress1, "textbox_billingAddress1", true);
            }
            set
            {
                this.textbox_billingAddress1.ValueAsString = value;
            }
        }
        public string BillingCity
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_billingCity, "textbox_billingCity", true);
            }
            set
            {
                this.textbox_billingCity.ValueAsString = value;
            }
        }
        public string BillingState
        {
            get
            {
                // The selected value is looked up in the form data by control id rather than read
                // from the odcb_billingState field, so the getter does not need the control
                // reference.
                OnDemandComboBoxValue selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, GetIdForBillingState());

                // An empty or null selection maps to null, and anything else is trimmed. For
                // example, " Texas " is returned as "Texas", and an empty string is returned as
                // null.
                return !string.IsNullOrEmpty(selectedValue.Value) ? selectedValue.Value.Trim() : null;
            }
            set
            {
                // The setter wraps the plain string in a new OnDemandComboBoxValue with true as
                // its second argument before selecting it.
                this.odcb_billingState.SetSelectedValue(new OnDemandComboBoxValue(value, true));
            }
        }
        public string BillingPostalCode
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_billingPostalCode, "textbox_billingPostalCode", true);
            }
            set
            {
                this.textbox_billingPostalCode.ValueAsString = value;
            }
        }
        public OnDemandComboBoxValue BillingCountry
        {
            get
            {
                // Unlike BillingState, this getter returns the selection object untouched, without
                // trimming or mapping empty values to null.
                return OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, GetIdForBillingCountry());
            }
            set
            {
                this.odcb_billingCountry.SetSelectedValue(value);
            }
        }
        public string BillingCardholder
        {
            get
            {
                // The card fields use the GetIdFor methods for their ids instead of string
                // literals, which keeps them in step with SetupControlReferences.
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_billingCardholder, GetIdForBillingCardholder(), true);
            }
            set
            {
                this.textbox_billingCardholder.ValueAsString = value;
            }
        }
        public string BillingCardNumber
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_billingCardNumber, GetIdForBillingCardNumber(), true);
            }
            set
            {
                this.textbox_billingCardNumber.ValueAsString = value;
            }
        }
        public string BillingCardExpiration
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(_formData, this.textbox_billingCardExpiration, GetIdForBillingCardExpiration(), true);
            }
            set
            {
                this.textbox_billingCardExpiration.ValueAsString = value;
            }
        }

        #endregion public BillingView_I Properties

        #region string constants

        /// <summary>
        /// This XML list feeds GetBillingStatesDataSource. Each state element carries name and code
        /// attributes, but only name is read. It is an instance field, not a constant, so each page
        /// instance holds and parses its own copy.
        /// </summary>
        string xmlStatesString = @"<states>
<state name=""Alabama"" code=""AL"" />
<state name=""Alaska"" code=""AK"" />
<state name=""Arizona"" code=""AZ"" />
<state name=""Arkansas"" code=""AR"" />
<state name=""California"" code=""CA"" />
<state name=""Colorado"" code=""CO"" />
<state name=""Connecticut"" code=""CT"" />
<state name=""Delaware"" code=""DE"" />
<state name=""Florida"" code=""FL"" />
<state name=""Georgia"" code=""GA"" />
<state name=""Hawaii"" code=""HI"" />
<state name=""Idaho"" code=""ID"" />
<state name=""Illinois"" code=""IL"" />
<state name=""Indiana"" code=""IN"" />
<state name=""Iowa"" code=""IA"" />
<state name=""Kansas"" code=""KS"" />
<state name=""Kentucky"" code=""KY"" />
<state name=""Louisiana"" code=""LA"" />
<state name=""Maine"" code=""ME"" />
<state name=""Maryland"" code=""MD"" />
<state name=""Massachusetts"" code=""MA"" />
<state name=""Michigan"" code=""MI"" />
<state name=""Minnesota"" code=""MN"" />
<state name=""Mississippi"" code=""MS"" />
<state name=""Missouri"" code=""MO"" />
<state name=""Montana"" code=""MT"" />
<state name=""Nebraska"" code=""NE"" />
<state name=""Nevada"" code=""NV"" />
<state name=""New Hampshire"" code=""NH"" />
<state name=""New Jersey"" code=""NJ"" />
<state name=""New Mexico"" code=""NM"" />
<state name=""New York"" code=""NY"" />
<state name=""North Carolina"" code=""NC"" />
<state name=""North Dakota"" code=""ND"" />
<state name=""Ohio"" code=""OH"" />
<state name=""Oklahoma"" code=""OK"" />
<state name=""Oregon"" code=""OR"" />
<state name=""Pennsylvania"" code=""PA"" />
<state name=""Rhode Island"" code=""RI"" />
<state name=""South Carolina"" code=""SC"" />
<state name=""South Dakota"" code=""SD"" />
<state name=""Tennessee"" code=""TN"" />
<state name=""Texas"" code=""TX"" />
<state name=""Utah"" code=""UT"" />
<state name=""Vermont"" code=""VT"" />
<state name=""Virginia"" code=""VA"" />
<state name=""Washington"" code=""WA"" />
<state name=""West Virginia"" code=""WV"" />
<state name=""Wisconsin"" code=""WI"" />
<state name=""Wyoming"" code=""WY"" />
<state name=""American Samoa"" code=""AS"" />
<state name=""District of Columbia"" code=""DC"" />
<state name=""Federated States of Micronesia"" code=""FM"" />
<state name=""Guam"" code=""GU"" />
<state name=""Marshall Islands"" code=""MH"" />
<state name=""Northern Mariana Islands"" code=""MP"" />
<state name=""Palau"" code=""PW"" />
<state name=""Puerto Rico"" code=""PR"" />
<state name=""Virgin Islands"" code=""VI"" />
</states>
";

        /// <summary>
        /// This XML list feeds GetBillingCountriesDataSource, which reads both the name and code
        /// attributes of each country element. The rows keep this order in the combo box, and the
        /// whitespace around the elements does not affect parsing.
        /// </summary>
        string xmlCountriesString = @"<countries>
        <country name=""Afghanistan"" code=""AF"" />
<country name=""Aland Islands"" code=""AX"" />
<country name=""Albania"" code=""AL"" />
<country name=""Algeria"" code=""DZ"" />
<country name=""American Samoa"" code=""AS"" />
<country name=""Andorra"" code=""AD"" />
<country name=""Angola"" code=""AO"" />
<country name=""Anguilla"" code=""AI"" />
<country name=""Antarctica"" code=""AQ"" />
<country name=""Antigua and Barbuda"" code=""AG"" />
<country name=""Argentina"" code=""AR"" />
<country name=""Armenia"" code=""AM"" />
<country name=""Aruba"" code=""AW"" />
<country name=""Australia"" code=""AU"" />
<country name=""Austria"" code=""AT"" />
<country name=""Azerbaijan"" code=""AZ"" />
<country name=""Bahamas"" code=""BS"" />
<country name=""Bahrain"" code=""BH"" />
<country name=""Bangladesh"" code=""BD"" />
<country name=""Barbados"" code=""BB"" />
<country name=""Belarus"" code=""BY"" />
<country name=""Belgium"" code=""BE"" />
<country name=""Belize"" code=""BZ"" />
<country name=""Benin"" code=""BJ"" />
<country name=""Bermuda"" code=""BM"" />
<country name=""Bhutan"" code=""BT"" />
<country name=""Bolivia"" code=""BO"" />
<country name=""Bosnia and Herzegovina"" code=""BA"" />
<country name=""Botswana"" code=""BW"" />
<country name=""Bouvet Island"" code=""BV"" />
<country name=""Brazil"" code=""BR"" />
<country name=""British Virgin Islands"" code=""VG"" />
<country name=""British Indian Ocean Territory"" code=""IO"" />
<country name=""Brunei Darussalam"" code=""BN"" />
<country name=""Bulgaria"" code=""BG"" />
<country name=""Burkina Faso"" code=""BF"" />
<country name=""Burundi"" code=""BI"" />
<country name=""Cambodia"" code=""KH"" />
<country name=""Cameroon"" code=""CM"" />
<country name=""Canada"" code=""CA"" />
<country name=""Cape Verde"" code=""CV"" />
<country name=""Cayman Islands"" code=""KY"" />
<country name=""Central African Republic"" code=""CF"" />
<country name=""Chad"" code=""TD"" />
<country name=""Chile"" code=""CL"" />
<country name=""China"" code=""CN"" />
<country name=""Hong Kong, SAR China"" code=""HK"" />
<country name=""Macao, SAR China"" code=""MO"" />
<country name=""Christmas Island"" code=""CX"" />
<country name=""Cocos (Keeling) Islands"" code=""CC"" />
<country name=""Colombia"" code=""CO"" />
<country name=""Comoros"" code=""KM"" />
<country name=""Congo (Brazzaville)"" code=""CG"" />
<country name=""Congo, (Kinshasa)"" code=""CD"" />
<country name=""Cook Islands"" code=""CK"" />
<country name=""Costa Rica"" code=""CR"" />
<country name=""Côte d'Ivoire"" code=""CI"" />
<country name=""Croatia"" code=""HR"" />
<country name=""Cuba"" code=""CU"" />
<country name=""Cyprus"" code=""CY"" />
<country name=""Czech Republic"" code=""CZ"" />
<country name=""Denmark"" code=""DK"" />
<country name=""Djibouti"" code=""DJ"" />
<country name=""Dominica"" code=""DM"" />
<country name=""Dominican Republic"" code=""DO"" />
<country name=""Ecuador"" code=""EC"" />
<country name=""Egypt"" code=""EG"" />
<country name=""El Salvador"" code=""SV"" />
<country name=""Equatorial Guinea"" code=""GQ"" />
<country name=""Eritrea"" code=""ER"" />
<country name=""Estonia"" code=""EE"" />
<country name=""Ethiopia"" code=""ET"" />
<country name=""Falkland Islands (Malvinas)"" code=""FK"" />
<country name=""Faroe Islands"" code=""FO"" />
<country name=""Fiji"" code=""FJ"" />
<country name=""Finland"" code=""FI"" />
<country name=""France"" code=""FR"" />
<country name=""French Guiana"" code=""GF"" />
<country name=""French Polynesia"" code=""PF"" />
<country name=""French Southern Territories"" code=""TF"" />
<country name=""Gabon"" code=""GA"" />
<country name=""Gambia"" code=""GM"" />
<country name=""Georgia"" code=""GE"" />
<country name=""Germany"" code=""DE"" />
<country name=""Ghana"" code=""GH"" />
<country name=""Gibraltar"" code=""GI"" />
<country name=""Greece"" code=""GR"" />
<country name=""Greenland"" code=""GL"" />
<country name=""Grenada"" code=""GD"" />
<country name=""Guadeloupe"" code=""GP"" />
<country name=""Guam"" code=""GU"" />
<country name=""Guatemala"" code=""GT"" />
<country name=""Guernsey"" code=""GG"" />
<country name=""Guinea"" code=""GN"" />
<country name=""Guinea-Bissau"" code=""GW"" />
<country name=""Guyana"" code=""GY"" />
<country name=""Haiti"" code=""HT"" />
<country name=""Heard and Mcdonald Islands"" code=""HM"" />
<country name=""Holy See (Vatican City State)"" code=""VA"" />
<country name=""Honduras"" code=""HN"" />
<country name=""Hungary"" code=""HU"" />
<country name=""Iceland"" code=""IS"" />
<country name=""India"" code=""IN"" />
<country name=""Indonesia"" code=""ID"" />
<country name=""Iran, Islamic Republic of"" code=""IR"" />
<country name=""Iraq"" code=""IQ"" />
<country name=""Ireland"" code=""IE"" />
<country name=""Isle of Man"" code=""IM"" />
<country name=""Israel"" code=""IL"" />
<country name=""Italy"" code=""IT"" />
<country name=""Jamaica"" code=""JM"" />
<country name=""Japan"" code=""JP"" />
<country name=""Jersey"" code=""JE"" />
<country name=""Jordan"" code=""JO"" />
<country name=""Kazakhstan"" code=""KZ"" />
<country name=""Kenya"" code=""KE"" />
<country name=""Kiribati"" code=""KI"" />
<country name=""Korea (North)"" code=""KP"" />
<country name=""Korea (South)"" code=""KR"" />
<country name=""Kuwait"" code=""KW"" />
<country name=""Kyrgyzstan"" code=""KG"" />
<country name=""Lao PDR"" code=""LA"" />
<country name=""Latvia"" code=""LV"" />
<country name=""Lebanon"" code=""LB"" />
<country name=""Lesotho"" code=""LS"" />
<country name=""Liberia"" code=""LR"" />
<country name=""Libya"" code=""LY"" />
<country name=""Liechtenstein"" code=""LI"" />
<country name=""Lithuania"" code=""LT"" />
<country name=""Luxembourg"" code=""LU"" />
<country name=""Macedonia, Republic of"" code=""MK"" />
<country name=""Madagascar"" code=""MG"" />
<country name=""Malawi"" code=""MW"" />
<country name=""Malaysia"" code=""MY"" />
<country name=""Maldives"" code=""MV"" />
<country name=""Mali"" code=""ML"" />
<country name=""Malta"" code=""MT"" />
<country name=""Marshall Islands"" code=""MH"" />
<country name=""Martinique"" code=""MQ"" />
<country name=""Mauritania"" code=""MR"" />
<country name=""Mauritius"" code=""MU"" />
<country name=""Mayotte"" code=""YT"" />
<country name=""Mexico"" code=""MX"" />
<country name=""Micronesia, Federated States of"" code=""FM"" />
<country name=""Moldova"" code=""MD"" />
<country name=""Monaco"" code=""MC"" />
<country name=""Mongolia"" code=""MN"" />
<country name=""Montenegro"" code=""ME"" />
<country name=""Montserrat"" code=""MS"" />
<country name=""Morocco"" code=""MA"" />
<country name=""Mozambique"" code=""MZ"" />
<country name=""Myanmar"" code=""MM"" />
<country name=""Namibia"" code=""NA"" />
<country name=""Nauru"" code=""NR"" />
<country name=""Nepal"" code=""NP"" />
<country name=""Netherlands"" code=""NL"" />
<country name=""Netherlands Antilles"" code=""AN"" />
<country name=""New Caledonia"" code=""NC"" />
<country name=""New Zealand"" code=""NZ"" />
<country name=""Nicaragua"" code=""NI"" />
<country name=""Niger"" code=""NE"" />
<country name=""Nigeria"" code=""NG"" />
<country name=""Niue"" code=""NU"" />
<country name=""Norfolk Island"" code=""NF"" />
<country name=""Northern Mariana Islands"" code=""MP"" />
<country name=""Norway"" code=""NO"" />
<country name=""Oman"" code=""OM"" />
<country name=""Pakistan"" code=""PK"" />
<country name=""Palau"" code=""PW"" />
<country name=""Palestinian Territory"" code=""PS"" />
<country name=""Panama"" code=""PA"" />
<country name=""Papua New Guinea"" code=""PG"" />
<country name=""Paraguay"" code=""PY"" />
<country name=""Peru"" code=""PE"" />
<country name=""Philippines"" code=""PH"" />
<country name=""Pitcairn"" code=""PN"" />
<country name=""Poland"" code=""PL"" />
<country name=""Portugal"" code=""PT"" />
<country name=""Puerto Rico"" code=""PR"" />
<country name=""Qatar"" code=""QA"" />
<country name=""Réunion"" code=""RE"" />
<country name=""Romania"" code=""RO"" />
<country name=""Russian Federation"" code=""RU"" />
<country name=""Rwanda"" code=""RW"" />
<country name=""Saint-Barthélemy"" code=""BL"" />
<country name=""Saint Helena"" code=""SH"" />
<country name=""Saint Kitts and Nevis"" code=""KN"" />
<country name=""Saint Lucia"" code=""LC"" />
<country name=""Saint-Martin (French part)"" code=""MF"" />
<country name=""Saint Pierre and Miquelon"" code=""PM"" />
<country name=""Saint Vincent and Grenadines"" code=""VC"" />
<country name=""Samoa"" code=""WS"" />
<country name=""San Marino"" code=""SM"" />
<country name=""Sao Tome and Principe"" code=""ST"" />
<country name=""Saudi Arabia"" code=""SA"" />
<country name=""Senegal"" code=""SN"" />
<country name=""Serbia"" code=""RS"" />
<country name=""Seychelles"" code=""SC"" />
<country name=""Sierra Leone"" code=""SL"" />
<country name=""Singapore"" code=""SG"" />
<country name=""Slovakia"" code=""SK"" />
<country name=""Slovenia"" code=""SI"" />
<country name=""Solomon Islands"" code=""SB"" />
<country name=""Somalia"" code=""SO"" />
<country name=""South Africa"" code=""ZA"" />
<country name=""South Georgia and the South Sandwich Islands"" code=""GS"" />
<country name=""South Sudan"" code=""SS"" />
<country name=""Spain"" code=""ES"" />
<country name=""Sri Lanka"" code=""LK"" />
<country name=""Sudan"" code=""SD"" />
<country name=""Suriname"" code=""SR"" />
<country name=""Svalbard and Jan Mayen Islands"" code=""SJ"" />
<country name=""Swaziland"" code=""SZ"" />
<country name=""Sweden"" code=""SE"" />
<country name=""Switzerland"" code=""CH"" />
<country name=""Syrian Arab Republic (Syria)"" code=""SY"" />
<country name=""Taiwan, Republic of China"" code=""TW"" />
<country name=""Tajikistan"" code=""TJ"" />
<country name=""Tanzania, United Republic of"" code=""TZ"" />
<country name=""Thailand"" code=""TH"" />
<country name=""Timor-Leste"" code=""TL"" />
<country name=""Togo"" code=""TG"" />
<country name=""Tokelau"" code=""TK"" />
<country name=""Tonga"" code=""TO"" />
<country name=""Trinidad and Tobago"" code=""TT"" />
<country name=""Tunisia"" code=""TN"" />
<country name=""Turkey"" code=""TR"" />
<country name=""Turkmenistan"" code=""TM"" />
<country name=""Turks and Caicos Islands"" code=""TC"" />
<country name=""Tuvalu"" code=""TV"" />
<country name=""Uganda"" code=""UG"" />
<country name=""Ukraine"" code=""UA"" />
<country name=""United Arab Emirates"" code=""AE"" />
<country name=""United Kingdom"" code=""GB"" />
<country name=""United States of America"" code=""US"" />
<country name=""US Minor Outlying Islands"" code=""UM"" />
<country name=""Uruguay"" code=""UY"" />
<country name=""Uzbekistan"" code=""UZ"" />
<country name=""Vanuatu"" code=""VU"" />
<country name=""Venezuela (Bolivarian Republic)"" code=""VE"" />
<country name=""Viet Nam"" code=""VN"" />
<country name=""Virgin Islands, US"" code=""VI"" />
<country name=""Wallis and Futuna Islands"" code=""WF"" />
<country name=""Western Sahara"" code=""EH"" />
<country name=""Yemen"" code=""YE"" />
<country name=""Zambia"" code=""ZM"" />
<country name=""Zimbabwe"" code=""ZW"" />
</countries>
";
        #endregion string constants
    }
}
