/*
 * Base contract for full-page views hosted in a MaterialDesignPage. Identity, session and theme
 * values are read-only. The content container, toolbar, infobar, action drawer and pager settings
 * are mostly write-only, so callers push state in and cannot read it back; the exceptions are the
 * default and forced content modes and the grid location. Infobar groups pair an Enable flag with
 * OnClick strings, and some also take a title, text or icon. Page changes go through the content
 * methods listed near the end, and GetPage returns the hosting page.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentPager;
using IC = Infragistics.WebUI.WebDataInput;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ContentCentral.WebUI.Base
{
    public interface IViewBase
    {
        //
        // Readonly account/session properties
        //
        Guid? AuthenticatedUser_Id
        {
            get;
        }
        string AuthenticatedUser_DomainUserName
        {
            get;
        }
        string AuthenticatedUser_IpAddress
        {
            get;
        }
        string SessionId
        {
            get;
        }
        //

        NameValueCollection _formData
        {
            get;
            set;
        }

        //
        // Readonly theme properties
        //
        Guid? ThemeId
        {
            get;
        }
        HtmlLink ThemeCssLink
        {
            get;
        }
        string ThemeLogoImageLocation
        {
            get;
        }
        //

        bool VerifyLogin();

        //
        // ContentContainer properties
        //
        ContentModeType? ContentContainer_DefaultContentMode
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable and readable like the default mode, whereas ContentContainer_ContentMode below
        /// is not nullable and can only be written.
        /// </summary>
        ContentModeType? ContentContainer_ForcedContentMode
        {
            get;
            set;
        }
        /// <summary>
        /// Not nullable, so a concrete mode must be given whenever it is set.
        /// </summary>
        ContentModeType ContentContainer_ContentMode
        {
            set;
        }
        string ContentContainer_CustomThemeCssPath
        {
            set;
        }
        bool ContentContainer_RefreshContentOnBrowserBackButton
        {
            set;
        }
        //

        //
        // Toolbar properties
        //
        bool Toolbar_EnableSearch
        {
            set;
        }
        string Toolbar_Title
        {
            set;
        }
        //

        //
        // Infobar properties
        //
        #region TotalFiles/TotalFolders
        int Infobar_TotalFiles
        {
            set;
        }
        /// <summary>
        /// File and folder counts are plain ints with no range rule in this contract.
        /// </summary>
        int Infobar_TotalFolders
        {
            set;
        }
        #endregion TotalFiles/TotalFolders

        #region PrimaryInfo
        /// <summary>
        /// Paired with Infobar_PrimaryInfoVersion, a plain int whose values this contract does not
        /// restrict.
        /// </summary>
        bool Infobar_EnablePrimaryInfo
        {
            set;
        }
        int Infobar_PrimaryInfoVersion
        {
            set;
        }
        #endregion PrimaryInfo

        #region Filter
        /// <summary>
        /// Each OnClick property in the infobar takes the click handler as a string and is set
        /// alongside its Enable flag.
        /// </summary>
        bool Infobar_EnableFilter
        {
            set;
        }
        string Infobar_Filter_OnClick
        {
            set;
        }
        #endregion Filter

        #region Sort
        bool Infobar_EnableSort
        {
            set;
        }
        string Infobar_Sort_OnClick
        {
            set;
        }
        #endregion Sort

        #region Copy
        /// <summary>
        /// Copy, cut and paste each follow the same pattern as filter and sort: an Enable flag plus
        /// an OnClick string.
        /// </summary>
        bool Infobar_EnableCopy
        {
            set;
        }
        string Infobar_Copy_OnClick
        {
            set;
        }
        #endregion Copy

        #region Cut
        bool Infobar_EnableCut
        {
            set;
        }
        string Infobar_Cut_OnClick
        {
            set;
        }
        #endregion Cut

        #region Paste
        bool Infobar_EnablePaste
        {
            set;
        }
        string Infobar_Paste_OnClick
        {
            set;
        }
        #endregion Paste

        #region SelectAllNone
        /// <summary>
        /// Select all/none has only an Enable flag and no click string.
        /// </summary>
        bool Infobar_EnableSelectAllNone
        {
            set;
        }
        #endregion SelectAllNone

        #region ItemName
        string Infobar_ItemName
        {
            set;
        }
        #endregion ItemName

        #region PrevNext
        /// <summary>
        /// Previous and next share one Enable flag but take separate click strings.
        /// </summary>
        bool Infobar_EnablePrevNext
        {
            set;
        }
        string Infobar_Previous_OnClick
        {
            set;
        }
        string Infobar_Next_OnClick
        {
            set;
        }
        /// <summary>
        /// Current position and total are nullable ints, so either can be set without a value.
        /// </summary>
        int? Infobar_PrevNextCurrent
        {
            set;
        }
        int? Infobar_PrevNextTotal
        {
            set;
        }
        #endregion PrevNext

        #region ChangeView
        /// <summary>
        /// Change view, export results and download each expose only an Enable flag.
        /// </summary>
        bool Infobar_EnableChangeView
        {
            set;
        }
        #endregion ChangeView

        #region ExportResults
        bool Infobar_EnableExportResults
        {
            set;
        }
        #endregion ExportResults

        #region Download
        bool Infobar_EnableDownload
        {
            set;
        }
        #endregion Download

        #region Admin
        /// <summary>
        /// Admin, review, history and signatures-awaiting each add a title string to the Enable and
        /// OnClick pair.
        /// </summary>
        bool Infobar_EnableAdmin
        {
            set;
        }
        string Infobar_AdminTitle
        {
            set;
        }
        string Infobar_Admin_OnClick
        {
            set;
        }
        #endregion Admin

        #region Review
        bool Infobar_EnableReview
        {
            set;
        }
        string Infobar_ReviewTitle
        {
            set;
        }
        string Infobar_Review_OnClick
        {
            set;
        }
        #endregion Review

        #region History
        bool Infobar_EnableHistory
        {
            set;
        }
        string Infobar_HistoryTitle
        {
            set;
        }
        string Infobar_History_OnClick
        {
            set;
        }
        #endregion History

        #region ChangePacket
        /// <summary>
        /// ChangePacket has no title, only Enable and OnClick.
        /// </summary>
        bool Infobar_EnableChangePacket
        {
            set;
        }
        string Infobar_ChangePacket_OnClick
        {
            set;
        }
        #endregion ChangePacket

        #region SignaturesAwaiting
        bool Infobar_EnableSignaturesAwaiting
        {
            set;
        }
        string Infobar_SignaturesAwaitingTitle
        {
            set;
        }
        string Infobar_SignaturesAwaiting_OnClick
        {
            set;
        }
        #endregion SignaturesAwaiting

        #region LeftSideText
        /// <summary>
        /// Left-side text is set through two separate write-only strings, one plain and one
        /// selectable.
        /// </summary>
        string Infobar_LeftSideText
        {
            set;
        }
        string Infobar_SelectableLeftSideText
        {
            set;
        }
        #endregion LeftSideText

        #region RightSideText
        string Infobar_RightSideText
        {
            set;
        }
        #endregion RightSideText

        #region Approve/Reject
        /// <summary>
        /// Approve and reject share one Enable flag, but each has its own click string, text and
        /// icon.
        /// </summary>
        bool Infobar_EnableApproveReject
        {
            set;
        }
        string Infobar_Approve_OnClick
        {
            set;
        }
        string Infobar_Reject_OnClick
        {
            set;
        }
        string Infobar_Approve_Text
        {
            set;
        }
        string Infobar_Approve_Icon
        {
            set;
        }
        string Infobar_Reject_Text
        {
            set;
        }
        string Infobar_Reject_Icon
        {
            set;
        }
        #endregion Approve/Reject
        //

        //
        // ActionDrawer properties
        //
        bool ActionDrawer_ShowHandleOnLoad
        {
            set;
        }
        //

        //
        // ContentPager properties
        //
        PagerMode ContentPager_Mode
        {
            set;
        }
        /// <summary>
        /// Readable and writable here, while IUserControlViewBase exposes the same grid location as
        /// read-only.
        /// </summary>
        BusinessObjects.GridColumn.TypeOfGrid? ContentLocation
        {
            get;
            set;
        }
        //

        //
        // View content methods; these should be the only methods views are allowed to use to modify the page
        //
        void AddControlToContent(Control control);
        /// <summary>
        /// scriptId is optional and defaults to null; AddPostScript takes the same two arguments.
        /// </summary>
        void AddScriptToContent(string script, string scriptId = null);
        void AddPostScript(string script, string scriptId = null);
        /// <summary>
        /// Sets the content page number to start on, as a plain int.
        /// </summary>
        void SetInitialContentPageNumber(int pageNumber);
        /// <summary>
        /// Adds a whole content card collection in one call, instead of adding controls one by one.
        /// </summary>
        void AddContentCardCollectionToContent(IContentCardCollection contentCardCollection);
        //

        //
        // View page methods; these allow views to reference the page they are contained within
        //
        MaterialDesignPage GetPage();
        void InfoBar_SetCommonOptions();
        //

        void LogAndShowException(Exception ex);
        /// <summary>
        /// Fully qualified because System.Web.SessionState is not imported in this file.
        /// </summary>
        System.Web.SessionState.HttpSessionState GetSessionState();
    }
}
