/*
 * Turns the settings of an info bar user control into markup attributes and client script. A page
 * sets the public Enable flags, handler strings, titles and counts, and
 * SetControlAttributesFromLocalProperties then turns them into markup. It shows each enabled
 * section by replacing its class, fills labels from GlobalResources, and copies handler strings
 * that are not empty into onclick attributes. Render writes the base markup and then adds two
 * script calls that pass TotalFiles and TotalFolders to the browser. The static
 * GetScriptContentToSetPdfStreamingButtons builds a separate script string that binds handlers to
 * the PDF streaming buttons by element id, and a caller must write it out.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public partial class InfoBar : MaterialDesignUserControl
    {
        /// <summary>
        /// Render passes this number to client script. When PrimaryInfoVersion is 1, a value of 0
        /// also hides the visible-count element.
        /// </summary>
        public int TotalFiles { get; set; }
        /// <summary>
        /// Render passes this number to client script. The server-side code in this file uses it
        /// nowhere else.
        /// </summary>
        public int TotalFolders { get; set; }

        public bool EnablePrimaryInfo { get; set; }
        /// <summary>
        /// Stored in the hidden input __infobar_primaryinfo_version rather than in a field, so the
        /// number goes out with the page as a string. The getter parses that string back with
        /// Convert.ToInt32, so a value that is not numeric throws when
        /// SetControlAttributesFromLocalProperties reads it. Only value 1 selects the first layout;
        /// every other value selects the second.
        /// </summary>
        public int PrimaryInfoVersion
        {
            private get => Convert.ToInt32(__infobar_primaryinfo_version.Value);
            set => __infobar_primaryinfo_version.Value = value.ToString();
        }
        
        public bool EnableFilter { get; set; }
        /// <summary>
        /// The *_OnClick strings are client script copied as they are into an element's onclick
        /// attribute. When a string is null or empty, no attribute is written and the element keeps
        /// whatever the markup gives it.
        /// </summary>
        public string Filter_OnClick { get; set; }
        /// <summary>
        /// Has an effect only when EnableFilter is true. When it is true, Filter_BubbleContent goes
        /// into a Literal inside the bubble container.
        /// </summary>
        public bool   Filter_BubbleIsVisible { get; set; }
        public string Filter_BubbleContent { get; set; }

        public bool EnableSort { get; set; }
        public string Sort_OnClick { get; set; }
        public bool   Sort_BubbleIsVisible { get; set; }
        public string Sort_BubbleContent { get; set; }

        public bool EnableCopy { get; set; }
        public string Copy_OnClick { get; set; }

        public bool EnableCut { get; set; }
        public string Cut_OnClick { get; set; }

        public bool EnablePaste { get; set; }
        public string Paste_OnClick { get; set; }

        public bool EnableSelectAllNone { get; set; }

        public bool EnablePrevNext { get; set; }
        public string Previous_OnClick { get; set; }
        public string Next_OnClick { get; set; }
        /// <summary>
        /// Position text is written only when both PrevNextCurrent and PrevNextTotal have values.
        /// If either is null, the position element keeps its markup content.
        /// </summary>
        public int? PrevNextCurrent { get; set; }
        public int? PrevNextTotal { get; set; }

        public bool EnableApproveReject { get; set; }
        public string Approve_OnClick { get; set; }
        /// <summary>
        /// Approve_Text and Reject_Text override the resource labels used as alt and title text on
        /// the buttons. Approve_Icon and Reject_Icon replace the image sources when they are not
        /// empty.
        /// </summary>
        public string Approve_Text { get; set; }
        public string Approve_Icon { get; set; }
        public string Reject_OnClick { get; set; }
        public string Reject_Text { get; set; }
        public string Reject_Icon { get; set; }
        /// <summary>
        /// Not guarded by any Enable flag: a non-empty ItemName alone makes the item-name section
        /// visible.
        /// </summary>
        public string ItemName { get; set; }

        public bool EnableChangeView { get; set; }

        public bool   EnableExportResults { get; set; }
        public string ExportResults_OnClick { get; set; }

        public bool EnableDownload { get; set; }
        public string Download_OnClick { get; set; }

        public bool EnableAdmin { get; set; }
        /// <summary>
        /// AdminTitle, ReviewTitle, HistoryTitle and SignaturesAwaitingTitle each replace the
        /// resource label in the button image's alt and title. When one is empty, the matching
        /// GlobalResources string is used instead.
        /// </summary>
        public string AdminTitle { get; set; }
        public string Admin_OnClick { get; set; }

        public bool EnableReview { get; set; }
        public string ReviewTitle { get; set; }
        public string Review_OnClick { get; set; }

        public bool EnableHistory { get; set; }
        public string HistoryTitle { get; set; }
        public string History_OnClick { get; set; }

        public bool EnableChangePacket { get; set; }
        public string ChangePacket_OnClick { get; set; }

        public bool EnableSignaturesAwaiting { get; set; }
        public string SignaturesAwaitingTitle { get; set; }
        public string SignaturesAwaiting_OnClick { get; set; }

        public string LeftSideText { get; set; }
        /// <summary>
        /// Checked only when LeftSideText is not empty. It then swaps the text element's class for
        /// the selectable variant.
        /// </summary>
        public bool LeftSideTextIsSelectable { get; set; }

        public string RightSideText { get; set; }

        /// <summary>
        /// Each value listed here is also the language default for its type. TotalFolders and
        /// EnableSignaturesAwaiting are not listed but still start at 0 and false, so every feature
        /// starts off until a page turns it on.
        /// </summary>
        public InfoBar()
        {
            TotalFiles = 0;
            EnablePrimaryInfo = false;
            EnableFilter = false;
            EnableSort = false;
            EnableSelectAllNone = false;
            EnablePrevNext = false;
            EnableChangeView = false;
            EnableExportResults = false;
            EnableDownload = false;
            EnableAdmin = false; 
            EnableReview = false;
            EnableHistory = false;
            EnableChangePacket = false;
            EnableCopy = false;
            EnableCut = false;
            EnablePaste = false;
            EnableApproveReject = false;
            LeftSideTextIsSelectable = false;
        }

        /// <summary>
        /// Calls the base first, then handles each feature in its own block. An enabled feature has
        /// its container's class replaced by a visible class name. A disabled feature is left
        /// untouched, so its elements keep the class written in the markup. Assigning
        /// Attributes["class"] replaces the whole attribute value rather than appending to it.
        /// </summary>
        public override void SetControlAttributesFromLocalProperties()
        {
            base.SetControlAttributesFromLocalProperties();

            // Version 1 keeps the first layout's classes from the markup and hides the second
            // layout. Any other version, such as 2 or a parsed 0, hides the first layout and shows
            // the second. In the first layout, TotalFiles of 0 also hides the visible-count
            // element.
            if (PrimaryInfoVersion == 1)
            {
                if (TotalFiles == 0)
                {
                    __infobar_primaryinfo_numbervisible.Attributes["class"] = "__infobar_primaryinfo_numbervisible_hidden";
                }

                __infobar_primaryinfo_v2.Attributes["class"] = "__infobar_primaryinfo_hidden";
            }
            else
            {
                __infobar_primaryinfo_v1.Attributes["class"] = "__infobar_primaryinfo_hidden";
                __infobar_primaryinfo_v2.Attributes["class"] = "__infobar_primaryinfo_v2_visible";
            }

            // These labels are filled on every call, whatever the Enable flags. That covers the
            // totals text, the second layout's separators, and the six PDF streaming buttons,
            // whose handlers come only from GetScriptContentToSetPdfStreamingButtons.
            __infobar_primaryinfo_numbertotal_text.InnerHtml = GlobalResources.infobar_total;
            __infobar_primaryinfo_v2_foldersfractionseparator.InnerHtml = GlobalResources.infobar_PrimaryInfo_V2_FractionSeparator;
            __infobar_primaryinfo_v2_folderstotal_text.InnerHtml = GlobalResources.infobar_PrimaryInfo_V2_Folders;
            __infobar_primaryinfo_v2_filesfractionseparator.InnerHtml = GlobalResources.infobar_PrimaryInfo_V2_FractionSeparator;
            __infobar_primaryinfo_v2_filestotal_number_text.InnerHtml = GlobalResources.infobar_PrimaryInfo_V2_Files;
            __infobar_previous5_text.InnerHtml = GlobalResources.infobar_Previous5;
            __infobar_previouspage_text.InnerHtml = GlobalResources.infobar_PreviousPage;
            __infobar_nextpage_text.InnerHtml = GlobalResources.infobar_NextPage;
            __infobar_next5_text.InnerHtml = GlobalResources.infobar_Next5;
            __infobar_range_text.InnerHtml = GlobalResources.infobar_Range;
            __infobar_original_text.InnerHtml = GlobalResources.infobar_Original;

            // The visible and selected labels are filled only here, so with EnablePrimaryInfo
            // false they keep their markup content.
            if (EnablePrimaryInfo)
            {
                __infobar_primaryinfo.Attributes["class"] = "__infobar_primaryinfo_visible";
                __infobar_primaryinfo_numbervisible_text.InnerHtml = GlobalResources.infobar_visible;
                __infobar_secondaryinfo_numberselected_text.InnerHtml = GlobalResources.infobar_selected;
            }

            if (EnableFilter)
            {
                __infobar_actionbutton_container_filter.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_filter_text.InnerHtml = GlobalResources.infobar_Filter;

                // The handler goes on the container itself, so a click anywhere in the filter area
                // runs it. Copy, cut and paste instead put theirs on the inner button element.
                if (!string.IsNullOrEmpty(Filter_OnClick))
                {
                    __infobar_actionbutton_container_filter.Attributes["onclick"] = Filter_OnClick;
                }

                // The bubble's class and content are set only when the bubble is requested.
                // Otherwise the Literal keeps its markup text.
                if (Filter_BubbleIsVisible)
                {
                    __infobar_actionbutton_filter_bubblecontent_container.Attributes["class"] = " __infobar_actionbutton_bubblecontent_container_visible";
                    literal_filter_bubble_content.Text = Filter_BubbleContent;
                }
            }

            if (EnableSort)
            {
                __infobar_actionbutton_container_sort.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_sort_text.InnerHtml = GlobalResources.infobar_Sort;

                if (!string.IsNullOrEmpty(Sort_OnClick))
                {
                    __infobar_actionbutton_container_sort.Attributes["onclick"] = Sort_OnClick;
                }

                if (Sort_BubbleIsVisible)
                {
                    __infobar_actionbutton_sort_bubblecontent_container.Attributes["class"] = " __infobar_actionbutton_bubblecontent_container_visible";
                    literal_sort_bubble_content.Text = Sort_BubbleContent;
                }
            }

            if (EnableCopy)
            {
                __infobar_actionbutton_container_copy.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_copy_image.Alt = GlobalResources.infobar_Copy;
                // The same resource string goes into both alt and title, so the icon has a tooltip
                // as well as alternative text.
                __infobar_actionbutton_copy_image.Attributes.Add("title", GlobalResources.infobar_Copy);

                if (!string.IsNullOrEmpty(Copy_OnClick))
                {
                    __infobar_actionbutton_copy.Attributes["onclick"] = Copy_OnClick;
                }
            }

            if (EnableCut)
            {
                __infobar_actionbutton_container_cut.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_cut_image.Alt = GlobalResources.infobar_Cut;
                __infobar_actionbutton_cut_image.Attributes.Add("title", GlobalResources.infobar_Cut);

                if (!string.IsNullOrEmpty(Cut_OnClick))
                {
                    __infobar_actionbutton_cut.Attributes["onclick"] = Cut_OnClick;
                }
            }

            if (EnablePaste)
            {
                __infobar_actionbutton_container_paste.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_paste_image.Alt = GlobalResources.infobar_Paste;
                __infobar_actionbutton_paste_image.Attributes.Add("title", GlobalResources.infobar_Paste);

                if (!string.IsNullOrEmpty(Paste_OnClick))
                {
                    __infobar_actionbutton_paste.Attributes["onclick"] = Paste_OnClick;
                }
            }

            if (EnableSelectAllNone)
            {
                __infobar_actionbutton_container_selectallnone.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_selectall_text.InnerHtml = GlobalResources.infobar_SelectAll;
                __infobar_actionbutton_none_text.InnerHtml = GlobalResources.infobar_None;
            }

            // The item name is written as-is into the element's inner HTML and uses no resource
            // fallback.
            if (!string.IsNullOrEmpty(ItemName))
            {
                __infobar_actionbutton_container_itemname.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_itemname_text.InnerHtml = ItemName;
            }

            if (EnableApproveReject)
            {
                __infobar_actionbutton_container_approvereject.Attributes["class"] = "__infobar_actionbutton_container_visible";

                // An empty Approve_Text or Reject_Text falls back to the resource label. The
                // chosen text then goes into both alt and title of the matching image.
                var approveTitleText = !string.IsNullOrEmpty(Approve_Text) ? Approve_Text : GlobalResources.infobar_Approve;
                var rejectTitleText  = !string.IsNullOrEmpty(Reject_Text) ? Reject_Text : GlobalResources.infobar_Reject;

                __infobar_actionbutton_approve_image.Alt = approveTitleText;
                __infobar_actionbutton_approve_image.Attributes.Add("title", approveTitleText);
                __infobar_actionbutton_reject_image.Alt = rejectTitleText;
                __infobar_actionbutton_reject_image.Attributes.Add("title", rejectTitleText);

                // ResolveUrl turns an application-relative path such as one starting with ~/ into
                // a URL the browser can load. Without a custom icon, the image source from the
                // markup stays.
                if (!string.IsNullOrEmpty(Approve_Icon))
                {
                    __infobar_actionbutton_approve_image.Src = this.ResolveUrl(Approve_Icon);
                }
                if (!string.IsNullOrEmpty(Reject_Icon))
                {
                    __infobar_actionbutton_reject_image.Src = this.ResolveUrl(Reject_Icon);
                }

                if (!string.IsNullOrEmpty(Approve_OnClick))
                {
                    __infobar_actionbutton_approve.Attributes["onclick"] = Approve_OnClick;
                }
                if (!string.IsNullOrEmpty(Reject_OnClick))
                {
                    __infobar_actionbutton_reject.Attributes["onclick"] = Reject_OnClick;
                }
            }

            if (EnablePrevNext)
            {
                __infobar_actionbutton_container_prevnext.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_previous_text.InnerHtml = GlobalResources.infobar_Previous;
                __infobar_actionbutton_next_text.InnerHtml = GlobalResources.infobar_Next;

                // Argument 0 of the format resource receives PrevNextCurrent and argument 1
                // receives PrevNextTotal. For example, current 3 and total 10 fill those two slots
                // with 3 and 10.
                if (PrevNextCurrent.HasValue)
                {
                    if (PrevNextTotal.HasValue)
                    {
                        __infobar_actionbutton_position_text.InnerHtml = string.Format(GlobalResources.infobar_ItemXofYFormat, PrevNextCurrent, PrevNextTotal);
                    }
                }

                // A missing handler does not hide the button; it gets the disabled class instead.
                // This replaces any class the markup gave that button.
                if (!string.IsNullOrEmpty(Previous_OnClick))
                {
                    __infobar_actionbutton_previous.Attributes["onclick"] = Previous_OnClick;
                }
                else
                {
                    __infobar_actionbutton_previous.Attributes["class"] = "__infobar_actionbutton_disabled";
                }

                if (!string.IsNullOrEmpty(Next_OnClick))
                {
                    __infobar_actionbutton_next.Attributes["onclick"] = Next_OnClick;
                }
                else
                {
                    __infobar_actionbutton_next.Attributes["class"] = "__infobar_actionbutton_disabled";
                }
            }

            if (EnableChangeView)
            {
                __infobar_actionbutton_container_changeview.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_cardview_image.Alt = GlobalResources.infobar_CardView;
                __infobar_actionbutton_cardview_image.Attributes.Add("title", GlobalResources.infobar_CardView);
                __infobar_actionbutton_listview_image.Alt = GlobalResources.infobar_ListView;
                __infobar_actionbutton_listview_image.Attributes.Add("title", GlobalResources.infobar_ListView);
                __infobar_actionbutton_minimalview_image.Alt = GlobalResources.infobar_MinimalView;
                __infobar_actionbutton_minimalview_image.Attributes.Add("title", GlobalResources.infobar_MinimalView);
            }

            // Export and download share one container, which is shown if either flag is set. Each
            // button inside is then shown separately. With only EnableDownload true, the container
            // and the download button get visible classes while the export button keeps its markup
            // class.
            if (EnableExportResults || EnableDownload)
            {
                __infobar_actionbutton_container_exportresults_or_download.Attributes["class"] = "__infobar_actionbutton_container_visible";
            }

            if (EnableExportResults)
            {
                __infobar_actionbutton_exportresults_image.Alt = GlobalResources.infobar_ExportResults;
                __infobar_actionbutton_exportresults_image.Attributes.Add("title", GlobalResources.infobar_ExportResults);
                __infobar_actionbutton_exportresults.Attributes["class"] = "__infobar_actionbutton_visible";

                if (!string.IsNullOrEmpty(ExportResults_OnClick))
                {
                    __infobar_actionbutton_exportresults.Attributes["onclick"] = ExportResults_OnClick;
                }
            }

            if (EnableDownload)
            {
                __infobar_actionbutton_download_image.Alt = GlobalResources.infobar_Download;
                __infobar_actionbutton_download_image.Attributes.Add("title", GlobalResources.infobar_Download);
                __infobar_actionbutton_download.Attributes["class"] = "__infobar_actionbutton_visible";

                if (!string.IsNullOrEmpty(Download_OnClick))
                {
                    __infobar_actionbutton_download.Attributes["onclick"] = Download_OnClick;
                }
            }

            if (EnableAdmin)
            {
                __infobar_actionbutton_container_admin.Attributes["class"] = "__infobar_actionbutton_container_visible";

                if (!string.IsNullOrEmpty(AdminTitle))
                {
                    __infobar_actionbutton_admin_image.Alt = AdminTitle;
                    __infobar_actionbutton_admin_image.Attributes.Add("title", AdminTitle);
                }
                else
                {
                    __infobar_actionbutton_admin_image.Alt = GlobalResources.infobar_Admin;
                    __infobar_actionbutton_admin_image.Attributes.Add("title", GlobalResources.infobar_Admin);
                }

                if (!string.IsNullOrEmpty(Admin_OnClick))
                {
                    __infobar_actionbutton_admin.Attributes["onclick"] = Admin_OnClick;
                }
            }

            if (EnableReview)
            {
                __infobar_actionbutton_container_review.Attributes["class"] = "__infobar_actionbutton_container_visible";

                if (!string.IsNullOrEmpty(ReviewTitle))
                {
                    __infobar_actionbutton_review_image.Alt = ReviewTitle;
                    __infobar_actionbutton_review_image.Attributes.Add("title", ReviewTitle);
                }
                else
                {
                    __infobar_actionbutton_review_image.Alt = GlobalResources.infobar_Review;
                    __infobar_actionbutton_review_image.Attributes.Add("title", GlobalResources.infobar_Review);
                }

                if (!string.IsNullOrEmpty(Review_OnClick))
                {
                    __infobar_actionbutton_review.Attributes["onclick"] = Review_OnClick;
                }
            }

            if (EnableHistory)
            {
                __infobar_actionbutton_container_history.Attributes["class"] = "__infobar_actionbutton_container_visible";

                if (!string.IsNullOrEmpty(HistoryTitle))
                {
                    __infobar_actionbutton_history_image.Alt = HistoryTitle;
                    __infobar_actionbutton_history_image.Attributes.Add("title", HistoryTitle);
                }
                else
                {
                    __infobar_actionbutton_history_image.Alt = GlobalResources.infobar_History;
                    __infobar_actionbutton_history_image.Attributes.Add("title", GlobalResources.infobar_History);
                }

                if (!string.IsNullOrEmpty(History_OnClick))
                {
                    __infobar_actionbutton_history.Attributes["onclick"] = History_OnClick;
                }
            }

            if (EnableChangePacket)
            {
                __infobar_actionbutton_container_changepacket.Attributes["class"] = "__infobar_actionbutton_container_visible";
                __infobar_actionbutton_changepacket_text.InnerHtml = GlobalResources.infobar_ChangePacket;

                if (!string.IsNullOrEmpty(ChangePacket_OnClick))
                {
                    __infobar_actionbutton_changepacket.Attributes["onclick"] = ChangePacket_OnClick;
                }
            }

            if (EnableSignaturesAwaiting)
            {
                __infobar_actionbutton_container_signatures_awaiting.Attributes["class"] = "__infobar_actionbutton_container_visible";

                if (!string.IsNullOrEmpty(SignaturesAwaitingTitle))
                {
                    __infobar_actionbutton_signatures_awaiting_image.Alt = SignaturesAwaitingTitle;
                    __infobar_actionbutton_signatures_awaiting_image.Attributes.Add("title", SignaturesAwaitingTitle);
                }
                else
                {
                    __infobar_actionbutton_signatures_awaiting_image.Alt = GlobalResources.infobar_SignaturesAwaiting;
                    __infobar_actionbutton_signatures_awaiting_image.Attributes.Add("title", GlobalResources.infobar_SignaturesAwaiting);
                }

                if (!string.IsNullOrEmpty(SignaturesAwaiting_OnClick))
                {
                    __infobar_actionbutton_signatures_awaiting.Attributes["onclick"] = SignaturesAwaiting_OnClick;
                }
            }

            // The left-side section becomes visible only when LeftSideText is not empty. The text
            // is written after the optional class change, so the two steps do not depend on each
            // other's order.
            if (!string.IsNullOrEmpty(LeftSideText))
            {
                __infobar_container_leftsidetextwithdivider.Attributes["class"] = "__infobar_actionbutton_container_visible";

                if (LeftSideTextIsSelectable)
                {
                    __infobar_actionbutton_leftsidetextwithdivider_text.Attributes["class"] = "__infobar_actionbutton_textonly_selectable";
                }

                __infobar_actionbutton_leftsidetextwithdivider_text.InnerHtml = LeftSideText;
            }

            // The right-side text uses the container-visible class directly on the text element,
            // with no separate container.
            if (!string.IsNullOrEmpty(RightSideText))
            {
                __infobar_rightsidetext.InnerHtml = RightSideText;
                __infobar_rightsidetext.Attributes["class"] = "__infobar_actionbutton_container_visible";
            }
        }

        /// <summary>
        /// The scripts are written after base.Render, so in the output they follow the control's
        /// markup. For example, TotalFiles 12 produces a script element containing
        /// infobar_primaryinfo_totalfiles_set(12);. Both calls are written on every render, even
        /// when EnablePrimaryInfo is false.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            HtmlHelper.RenderScriptElement(writer, "infobar_primaryinfo_totalfiles_set(" + TotalFiles.ToString() + ");", null);
            HtmlHelper.RenderScriptElement(writer, "infobar_primaryinfo_totalfolders_set(" + TotalFolders.ToString() + ");", null);
        }

        /// <summary>
        /// Returns script text for the caller to emit and changes nothing on the control. The
        /// result always starts with the enable call. Each handler that is not empty then adds one
        /// registration, with its text wrapped as the body of an anonymous function and bound to
        /// the element id of the matching button.
        /// </summary>
        public static string GetScriptContentToSetPdfStreamingButtons(
            string prev5_onClick,
            string previous_onClick,
            string next_onClick,
            string next5_onClick,
            string range_onClick,
            string original_onClick)
        {
            // For example, with only next_onClick set to go(), the result is
            // infobar_enablePdfStreamingButtons(); followed by
            // infobar_setPdfStreamingButtonOnClick('__infobar_nextpage', function () { go() });. A
            // handler's text is pasted into a function body, so it must be valid script
            // statements.
            string scriptText = "infobar_enablePdfStreamingButtons();";

            if (!string.IsNullOrEmpty(prev5_onClick))
            {
                scriptText += "infobar_setPdfStreamingButtonOnClick('__infobar_previous5', function () { " + prev5_onClick + " });";
            }
            if (!string.IsNullOrEmpty(previous_onClick))
            {
                scriptText += "infobar_setPdfStreamingButtonOnClick('__infobar_previouspage', function () { " + previous_onClick + " });";
            }
            if (!string.IsNullOrEmpty(next_onClick))
            {
                scriptText += "infobar_setPdfStreamingButtonOnClick('__infobar_nextpage', function () { " + next_onClick + " });";
            }
            if (!string.IsNullOrEmpty(next5_onClick))
            {
                scriptText += "infobar_setPdfStreamingButtonOnClick('__infobar_next5', function () { " + next5_onClick + " });";
            }
            if (!string.IsNullOrEmpty(range_onClick))
            {
                scriptText += "infobar_setPdfStreamingButtonOnClick('__infobar_range', function () { " + range_onClick + " });";
            }
            if (!string.IsNullOrEmpty(original_onClick))
            {
                scriptText += "infobar_setPdfStreamingButtonOnClick('__infobar_original', function () { " + original_onClick + " });";
            }
            
            // With every argument empty, only the enable call is returned.
            return scriptText;
        }
    }
}
