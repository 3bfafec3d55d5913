/*
 * Drives the Ajax entry points of MaterialDesign controls and pages with hand-built form posts and
 * checks the text they answer with. The answers covered are combo-box pages served as XML, a login
 * redirect script when the presenter rejects the login, and message-box scripts when the presenter
 * throws. Small host classes supply presenters with fixed behaviour. Each call receives a logging
 * callback, so the tests can see which exceptions were passed on for logging.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Xunit;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Tests
{
    public class PresenterAndComboBoxTests
    {
        /// <summary>
        /// A host control whose presenter treats a posted "expired" key as a lost login, fails when
        /// asked for content it does not know, and serves a string list to its combo boxes.
        /// </summary>
        private class HostControl : MaterialDesignUserControl
        {
            /// <summary>
            /// Each Ajax call builds a new presenter from the posted form data.
            /// </summary>
            public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData) => new HostPresenter(this, formData);
        }

        private class HostPresenter : MaterialDesignPresenter
        {
            public HostPresenter(object view, NameValueCollection formData) : base(view, formData, true) { }

            /// <summary>
            /// Any post carrying an "expired" key fails the login check.
            /// </summary>
            protected override bool VerifyLogin() => _formData["expired"] == null;

            /// <summary>
            /// The outer and inner messages both show up in the message box, as the error test
            /// asserts.
            /// </summary>
            public override string Ajax_GetContent(string targetTypeOptional) => throw new Exception("Folder is gone", new Exception("Deleted by admin"));

            public override string Ajax_GetNextPage() => throw new NotSupportedException();

            /// <summary>
            /// Six fixed fruit names serve as the combo box data source, whatever ID is asked for.
            /// </summary>
            public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id) =>
                new OnDemandComboBoxStringArrayDataSource(new[] { "apple", "banana", "blackberry", "blueberry", "boysenberry", "cherry" });
        }

        /// <summary>
        /// A page whose presenter has no next page and asks for a reload once the error box closes.
        /// </summary>
        private class HostPage : MaterialDesignPage
        {
            public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData) => new LastPagePresenter(this, formData);
        }

        private class LastPagePresenter : MaterialDesignPresenter
        {
            public LastPagePresenter(object view, NameValueCollection formData) : base(view, formData, true) { }

            protected override bool VerifyLogin() => true;

            public override string Ajax_GetContent(string targetTypeOptional) => throw new NotSupportedException();

            public override string Ajax_GetNextPage() => throw new WrapperExceptionWithCloseFunctionException(new Exception("No more pages"), "function () { md_reloadPage(); }");
        }

        /// <summary>
        /// Builds the form fields a combo box posts to ask for one page of matching items.
        /// </summary>
        private static NameValueCollection ComboPagePost(string page, string pageSize, string filter) => new NameValueCollection
        {
            { "_ODCB_Id", "fruit" }, { "_ODCB_Type", "GetPage" }, { "_ODCB_IsOnDemand", "true" },
            { "_ODCB_Page", page }, { "_ODCB_PageSize", pageSize }, { "_ODCB_FilterDisplay", filter },
        };

        [Fact]
        public void ComboBoxPostAnswersFilteredPageFromStringArray()
        {
            // Filter "b" matches banana, blackberry, blueberry and boysenberry. With page size 2,
            // page "1" holds the third and fourth of these, so pages count from zero and the
            // filter matches the start of each name. The error callback rethrows, so any failure
            // surfaces in the test.
            string xml = new HostControl().Ajax_GetContent(ComboPagePost("1", "2", "b"), typeof(OnDemandComboBox).FullName, ex => throw ex, "~/Login.aspx");

            Assert.Equal("<ODCB_Document><ODCB_Id>fruit</ODCB_Id><ListItems><ListItem>blueberry</ListItem><ListItem>boysenberry</ListItem></ListItems></ODCB_Document>", xml);
        }

        [Fact]
        public void ComboBoxPostAnswersContainsFilterFromDataTable()
        {
            DataTable table = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            table.Rows.Add("Accounts Payable", "AP");
            table.Rows.Add("Payroll", "PR");
            table.Rows.Add("Receiving", "RC");
            NameValueCollection post = ComboPagePost("0", "10", "pay");
            // With "Contains", the filter "pay" matches inside "Accounts Payable" and at the start
            // of "Payroll" despite the difference in case, while "Receiving" is left out.
            post["_ODCB_FilterStyle"] = "Contains";
            var comboBox = new OnDemandComboBox(null, null, post) { DataSource = new OnDemandComboBox2dDataTableDataSource(table) };
            comboBox.DataBind();

            // Rows from the data table come back as Display/Value pairs instead of plain text
            // items.
            string xml = comboBox.Ajax_GetContent(post, null, ex => throw ex, null);

            Assert.Equal("<ODCB_Document><ODCB_Id>fruit</ODCB_Id><ListItems>"
                + "<ListItem><Display>Accounts Payable</Display><Value>AP</Value></ListItem>"
                + "<ListItem><Display>Payroll</Display><Value>PR</Value></ListItem></ListItems></ODCB_Document>", xml);
        }

        [Fact]
        public void ExpiredLoginGivesTheLoginScript()
        {
            // Sets up a current request so that "~/Login.aspx" can resolve to "/Login.aspx".
            WebHost.StartRequest();
            var logged = new List<Exception>();

            string script = new HostControl().Ajax_GetContent(new NameValueCollection { { "expired", "1" } }, null, logged.Add, "~/Login.aspx");

            Assert.StartsWith("<script type=\"text/javascript\">", script);
            Assert.Contains("md_redirectTo(\"/Login.aspx\", false);", script);
            // A failed login check is answered with the redirect alone, and nothing is passed to
            // the logging callback.
            Assert.Empty(logged);
        }

        [Fact]
        public void ErrorIsLoggedAndShownInTheMessageBox()
        {
            var logged = new List<Exception>();

            string script = new HostControl().Ajax_GetContent(new NameValueCollection(), "SomeContent", logged.Add, "~/Login.aspx");

            // The exception message and its inner message fill the two text slots of the box.
            Assert.Contains("messagebox_showInformation('There seems to be a problem','Folder is gone','Deleted by admin','Close');", script);
            Assert.Equal("Folder is gone", Assert.Single(logged).Message);
        }

        [Fact]
        public void PageNextPageErrorRunsItsCloseFunctionAfterHidingTheBox()
        {
            WebHost.StartRequest();
            var logged = new List<Exception>();

            string script = new HostPage().Ajax_GetNextPage(new NameValueCollection(), logged.Add, "~/Login.aspx");

            // The presenter's close function is wrapped so that the box is hidden first and the
            // function then runs at once.
            Assert.Contains("messagebox_showInformationAndExecuteFunctionOnClose('There seems to be a problem','No more pages','','Close',"
                + "function() { messagebox_hide(); (function () { md_reloadPage(); })(); });", script);
            Assert.Equal("No more pages", Assert.Single(logged).Message);
        }
    }
}
