using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Internal implementation: Base class for implementing the view for filtering and sorting user controls/web forms,
    /// Implements shared methods and setup functionality for Filter and Sort.
    /// Note that you shouldn't directly implement this abstract base class.
    /// </summary>
    public abstract class FilterSortBase : UserControlViewBase
    {
        #region Form keys

        /// <summary>
        /// The presenters read these form keys as string literals, so renaming a constant here does
        /// not change what they read.
        /// </summary>
        internal static class Constants
        {
            #region Input Names

            public const string _FAS_FormKey_Request = "_FAS_Request";

            /// <summary>
            /// Type of object to return: filter criteria or sort order.
            /// </summary>
            public const string _FAS_FormKey_Type = "_FAS_Type";

            /// <summary>
            /// Each new filter row will have a unique suffix to associate client IDs to server-side controls.
            /// </summary>
            public const string _FAS_FormKey_NewSingleFilterIdSuffix = "_FAS_NewSingleFilterIdSuffix";

            /// <summary>
            /// A serialized string with the filter criteria to activate.
            /// </summary>
            public const string _FAS_FormKey_SelectedFilter = "_FAS_SelectedFilter";

            /// <summary>
            /// Column name to sort by.
            /// </summary>
            public const string _FAS_FormKey_SelectedSortColumn = "_FAS_SelectedSortColumn";

            /// <summary>
            /// Column sort direction (ASC or DSC) to sort by.
            /// </summary>
            public const string _FAS_FormKey_SelectedSortDirection = "_FAS_SelectedSortDirection";

            /// <summary>
            /// URL to return to after handling of the request.
            /// </summary>
            public const string _FAS_FormKey_OnApplyRedirectUrl = "_FAS_OnApplyRedirectUrl";

            /// <summary>
            /// Whether or not to propogate sorting to catalog via session data.
            /// </summary>
            public const string _FAS_FormKey_ApplyCatalogSort = "_FAS_ApplyCatalogSort";
            #endregion
        }

        /// <summary>
        /// Values are explicit so that each request type keeps its number if the members are
        /// reordered.
        /// </summary>
        protected enum _FAS_RequestType
        {
            None = 0,
            GetNewFilterRow = 1,
            ApplySort = 2,
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public FilterSortBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public FilterSortBase(NameValueCollection formData_optional) : this()
        {
        }

        #endregion

        #region Methods

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            base.Render(writer);

            // emit JavaScript that contains the absolute URL for making client-initiated requests
            string ajaxUrl =Page.Request.RawUrl.Substring(0, Page.Request.RawUrl.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase) + 5)
                + "/Ajax_GetContent";
            // These script globals are written after the control's own markup.
            HtmlHelper.RenderScriptElement(writer, $@"_FAS_ServerUrl = ""{ajaxUrl}""; _FAS_UserControlPath = ""{AppRelativeVirtualPath}"";");
        }

        #endregion
    }
}
